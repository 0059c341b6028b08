// The start's builders: Title.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// Scene 0 (titlescript on its own object, since it hides the main Canvas and keeps running;
	// the camera carries adscript, unityanalytics and configscript, which titlescript reaches
	// through "Main Camera"). Every panel and the widgets found in Start begin active: titlescript
	// finds them first and hides them after. The counters and messages sit on hudCanvas, which
	// nothing hides, since titlescript writes them with the main Canvas or a panel open; the title
	// shop's msg on featCanvas (the page at x = 7 that GotoGetFeat clears it on).
	static void Title()
	{
		GameObject cam = GameCamera();
		GameObject player = Obj("singelton");
		With<AudioSource>(player);
		With<singeltonscript>(player);
		Sound("click");
		With<SpriteRenderer>(Obj("backsky")).sprite = Blank("backsky");
		With<SpriteRenderer>(Obj("cloud")).sprite = Blank("cloud");
		Label(null, "loading", "Loading ...");

		Transform hud = Obj("hudCanvas").transform;
		Button(hud, "urScore");
		Button(hud, "urFire");
		Label(hud, "countShots2");
		Label(hud, "countLsr2");
		Label(hud, "waitTimer");
		Label(hud, "backLoad");
		Label(hud, "waitTimerz");

		Button(Obj("Canvas").transform, "ButtonSound", "Music on");

		Transform conf = Obj("configCanvas").transform;
		Button(conf, "musicBtn");
		Button(conf, "effBtn");
		With<Slider>(Obj("Slider", conf));

		Button(Obj("moreCanvas").transform, "storeBtnSlide", "SlideMe");
		Label(Obj("helpCanvas").transform, "helpTxt");
		Label(Obj("CreditCanvas").transform, "credits", "Credits");
		Label(Obj("featCanvas").transform, "msg");
		Obj("rateCanvas");

		Transform timer = Obj("timerCanvas").transform;
		Label(timer, "remTimer");
		Button(timer, "adBtn", "Watch ad");
		Label(timer, "adexception");
		Button(timer, "inviteBtn", "Invite friends");
		Button(timer, "rateBuyBtn", "Rate us");
		Button(timer, "feedBuyBtn", "Feedback");

		Transform gift = Obj("giftCanvas").transform;
		With<Image>(Obj("giftImage", gift)).sprite = Blank("giftImage");
		Label(gift, "customgiftTitle");
		Label(gift, "gifttitle");
		Label(gift, "giftinfo");
		Button(gift, "dontBtn", "Update");

		Label(Obj("fbCanvas").transform, "fbIntText");

		Transform feedback = Obj("feedbackCanvas").transform;
		Label(feedback, "feedBackQuest");
		Label(feedback, "extraOpt");
		Button(feedback, "opt1");
		Button(feedback, "opt2");
		Button(feedback, "opt3");
		Field(feedback, "feedbackInput");

		With<titlescript>(Obj("title"));
	}
}
