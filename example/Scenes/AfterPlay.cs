// The start's builders: Lost Unlock Market Awards.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// Scene 2 (middleLayerscript's lost branch): both canvases and the offer's four buttons start
	// active, since CanvasInit finds them before it hides them.
	static void Lost()
	{
		GameCamera();
		Sound("click");
		Transform canv = Obj("Canvas").transform;
		Label(canv, "doneLevel");
		Label(canv, "doneLeft");
		Label(canv, "stageLeft");
		Transform offer = Obj("CanvasOffer").transform;
		Label(offer, "header");
		Label(offer, "content");
		Button(offer, "yesBtn", "Yes");
		Button(offer, "noBtn", "No");
		Button(offer, "okBtn", "Ok");
		Button(offer, "cancelBtn", "Cancel");
		With<middleLayerscript>(Obj("middleLayer"));
	}

	// Scene 4: the unlock message (winmenuscript).
	static void Unlock()
	{
		GameCamera();
		Sound("click");
		Sound("winmusic");
		Transform canv = Obj("Canvas").transform;
		Label(canv, "Txt");
		Label(canv, "backLoad");
		Button(canv, "inviteBtn", "Invite friends");
		With<winmenuscript>(Obj("winmenu"));
	}

	// Scene 9: the market (marketscript); its three canvases and adwatch start active.
	static void Market()
	{
		GameCamera();
		Sound("click");
		Transform canv = Obj("Canvas").transform;
		Button(canv, "urScore");
		Button(canv, "urFire");
		Label(canv, "msg");
		Button(canv, "ButtonSound", "Music on");
		Transform basic = Obj("getbasicCanvas").transform;
		Button(basic, "adwatch", "Watch ad");
		Label(basic, "waitTimer");
		Label(basic, "fbIntText");
		Transform feat = Obj("getFeatCanvas").transform;
		Label(feat, "countShots2");
		Label(feat, "countLsr2");
		Label(feat, "countMsl");
		Label(feat, "countFireB");
		Obj("getunlockCanvas");
		With<marketscript>(Obj("market"));
	}

	// Scene 8: the awards (achievementscript); both canvases start active.
	static void Awards()
	{
		GameCamera();
		GameObject btn = Obj("awardBtn");
		With<Image>(btn);
		Label(btn.transform, "awardBtnTxt", "medals");
		Obj("badgeCanvas");
		Obj("medalCanvas");
		With<achievementscript>(Obj("awards"));
	}

}
