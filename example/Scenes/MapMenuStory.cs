// The start's builders: Map StageSelect Story.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>Scene 6: middleLayerscript's map. The panels and buttons it finds and then hides
	/// start active.</summary>
	static void Map()
	{
		MainCamera();
		Sound("click");
		With<middleLayerscript>(Obj("middleLayer"));
		Transform canvas = Obj("Canvas").transform;
		Button(canvas, "ButtonDsrt", "Desert");
		Button(canvas, "ButtonFsrt", "Forest");
		Label(canvas, "lockImg", "Forest locked");
		Label(canvas, "emptyfrst", "hand");
		Button(canvas, "bonus1", "Bonus 1");
		Button(canvas, "bonus2", "Bonus 2");
		Button(canvas, "marketBtn", "Market");
		Transform panel = Obj("canv").transform;
		Button(panel, "cann1", "Cannon 1");
		Label(Button(panel, "cann2", "Cannon 2").transform, "hLock", "locked");
		Button(panel, "ball1", "Ball 1");
		Label(Button(panel, "ball2", "Ball 2").transform, "oLock", "locked");
		Label(Button(panel, "ball3", "Ball 3").transform, "pLock", "locked");
		Button(panel, "startBtn", "Start");
	}

	/// <summary>Scenes 3 and 7: menuscript's grid under ParentList, stage buttons as prefabs.</summary>
	static void StageSelect()
	{
		MainCamera(2.6f, 0);
		Sound("click");
		Obj("ParentList");
		Label(Obj("Canvas").transform, "moreStageText");
		menuscript menu = With<menuscript>(Obj("menu"));
		menu.btnFab = StageButton("btnFab", "stBtn");
		menu.btnFab1 = StageButton("btnFab1", "stBtn");
		menu.btnFab2 = StageButton("btnFab2", "stBtn");
		menu.btnFab3 = StageButton("btnFab3", "stBtn");
		menu.btnFabDrk = StageButton("btnFabDrk", null);
	}

	/// <summary>A stage button prefab: a box the point query hits, its number in a TextMesh child.
	/// Only the tag stBtn opens a stage, so the dark (locked) one goes untagged.</summary>
	static GameObject StageButton(string name, string tag)
	{
		GameObject b = Prefab(name, tag);
		b.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		With<SpriteRenderer>(b).sprite = Blank(name);
		With<BoxCollider2D>(b).size = new Vector2(1.2f, 1.2f);
		With<TextMesh>(Obj("num", b.transform));
		return b;
	}

	/// <summary>Scene 5: middleLayerscript's story pages, the picture "img" and its texts.</summary>
	static void Story()
	{
		MainCamera();
		Sound("click");
		middleLayerscript story = With<middleLayerscript>(Obj("middleLayer"));
		story.img1 = Blank("img1"); story.img2 = Blank("img2"); story.img3 = Blank("img3");
		story.img4 = Blank("img4"); story.img5 = Blank("img5"); story.img6 = Blank("img6");
		story.img7 = Blank("img7"); story.img8 = Blank("img8"); story.img9 = Blank("img9");
		story.imginfo = Blank("imginfo");
		With<SpriteRenderer>(Obj("img", null, 1.4f, 0)).sprite = story.img1;
		Transform canvas = Obj("Canvas").transform;
		Label(canvas, "stText");
		Label(canvas, "bText");
		Button(canvas, "btnNext", "Next");
	}
}
