// The start's builders: Stage.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>Scenes 1 and 11: wallscript builds the stage of the stage file from the prefabs on
	/// the camera, which looks at the stage box; cannonscript runs the cannon and the canvases it
	/// finds in Start (all start active, it hides them). Bricks are 0.27 apart as wallscript lays
	/// them, trees 0.54, so both walls are closed.</summary>
	static void Stage()
	{
		// An index of -1 means no stage was picked, and stage 55 is built instead.
		StageInfo info = helperscript.GetStage(helperscript.currentStageIndex == -1 ? 55 : helperscript.currentStageIndex);
		// box.x bricks laid 0.27 apart span (box.x - 1) * 0.27 between the first and last centre.
		// For example, box (11, 20) puts the camera at (1.35, 2.7).
		GameObject cam = GameCamera((info.box.x - 1) * 0.27f / 2, info.box.y * 0.27f / 2);
		With<PerlinShake>(cam);
		wallscript wall = With<wallscript>(cam);
		With<SpriteRenderer>(Obj("background", null, 0, 0, "backGround"));
		foreach (string s in new[] { "click", "fireSound", "fireEff", "bounce", "coinSound", "itemSound", "blastSound", "smBlastSound", "wmusic", "missileSound", "gorrilaSound" })
			Sound(s);

		// The square's side is the spacing wallscript lays these at, so neighbouring colliders
		// touch.
		wall.brick = Solid(Prefab("brick", "brick"), 0.27f);
		// A tree is two brick steps wide.
		wall.tree = Solid(Prefab("tree", "brick"), 0.54f);
		wall.backG = Drawn(Prefab("backTile"));
		GameObject reflector = Prefab("reflector", "movable");
		With<BoxCollider2D>(Drawn(reflector)).size = new Vector2(1.4f, 0.2f);
		With<reflectorscript>(reflector);
		wall.reflectorL = reflector;
		wall.castle1 = Solid(Prefab("castle"), 0.6f);
		Drawn(Obj("part", wall.castle1.transform));
		GameObject blast = Blast("explosion", null, 0.8f, "ExplosionEnd");
		// At 0.3 s the enemy shows the ruin sprite given here, and at 1.6 s the effect ends.
		GameObject castleBlast = Blast("explosionCastle", Blank("ruin"), 0.3f, "ShowExplodedEnemy", 1.6f, "ExplosionEnd");
		// All balls share the same two effect prefabs and differ only in their collider radius.
		wall.canBall = Ball("ball1", 0.15f, blast, castleBlast);
		wall.canBall2 = Ball("ball2", 0.17f, blast, castleBlast);
		wall.canBall3 = Ball("ball3", 0.2f, blast, castleBlast);
		wall.canBallFire = Ball("fireball", 0.18f, blast, castleBlast);
		wall.missile = Drawn(Prefab("missile"));
		With<CircleCollider2D>(wall.missile).radius = 0.12f;
		With<Rigidbody2D>(wall.missile);
		missilescript ms = With<missilescript>(wall.missile);
		ms.blastExp = Blast("smallExp", null, 0.8f, "ExplosionEnd");
		ms.blastEnemy = castleBlast;
		wall.coin = Drawn(Prefab("coin", "coin"));
		With<CircleCollider2D>(wall.coin).radius = 0.15f;
		wall.roundColl = Prefab("roundColl");
		GameObject img = Drawn(Obj("img", wall.roundColl.transform, 0, 0, "rounds"));
		With<CircleCollider2D>(img).radius = 0.2f;
		With<TextMesh>(Obj("text", img.transform));
		wall.cann1 = Blank("cann1"); wall.cann2 = Blank("cann2");
		wall.desert = Blank("desert"); wall.jungle = Blank("jungle");

		GameObject cannon = Drawn(Obj("cannon", null, 0, 0, "turnable"));
		CircleCollider2D grip = With<CircleCollider2D>(cannon);
		// The grip is a trigger, so it can be touched but never knocks the ball.
		grip.radius = 0.4f; grip.isTrigger = true;
		cannonscript cs = With<cannonscript>(cannon);
		cs.canfire = Blast("flash", null, 0.2f, "DestroySelf");
		cs.msgBox = Drawn(Prefab("hintBox", "msg"));
		BoxCollider2D box = With<BoxCollider2D>(cs.msgBox);
		// The hint box is a trigger as well, so it never blocks shots.
		box.size = new Vector2(2.2f, 0.9f); box.isTrigger = true;
		With<TextMesh>(Obj("text", cs.msgBox.transform));
		cs.hand = Drawn(Prefab("hand", "hands"));

		Transform canvas = Obj("Canvas").transform;
		Label(canvas, "loading", "Loading ...");
		Label(canvas, "zoomMessage");
		Button(canvas, "timer", "00:00");
		Button(canvas, "scorer");
		Button(canvas, "shotCounter");
		Label(canvas, "firePLeftTxt");
		Button(canvas, "refillBtn", "+");
		foreach (string s in new[] { "st1", "st2", "st3" }) With<Image>(Obj(s, canvas));
		With<Image>(Obj("popArrow", canvas));
		Button(canvas, "Left", "<");
		Button(canvas, "Right", ">");
		Button(canvas, "ButtonFire", "Fire");
		Button(canvas, "ButtonFire2", "Missile");
		Button(canvas, "HelpBtn", "?");
		Button(canvas, "replay", "Replay");

		Transform intro = Obj("introCanvas").transform;
		Label(intro, "Text1Intro", "Aim at castle and shoot to destroy .");
		Button(intro, "introDone", "Done");

		Transform win = Obj("winCanvas").transform;
		foreach (string s in new[] { "star1", "star2", "star3" }) With<Image>(Obj(s, win));
		foreach (string s in new[] { "starCounter", "doneTime", "doneLevel", "doneLeft", "doneScore" }) Label(win, s);
		Label(win, "scoreCounter", "0");
		Button(win, "nextBtn", "Next");
		Button(win, "replayBtn", "Replay");
		Obj("offerStuff", win);
		Label(Obj("offerStuff2", win).transform, "offerProblemTxt");
		Label(Obj("offerRating", win).transform, "offerRateTxt");

		foreach (string s in new[] { "configCanvas", "featCanvas", "adOptionCanvas", "NameCanvas", "timerCanvas" }) Obj(s);
		StageExtras();
	}

	/// <summary>
	/// Each sprite is a blank one named after its object.
	/// </summary>
	static GameObject Drawn(GameObject go)
	{
		With<SpriteRenderer>(go).sprite = Blank(go.name);
		return go;
	}

	/// <summary>A brick-like prefab: a sprite and a square box of the given side.</summary>
	static GameObject Solid(GameObject go, float side)
	{
		With<BoxCollider2D>(Drawn(go)).size = new Vector2(side, side);
		return go;
	}

	static GameObject Ball(string name, float radius, GameObject blast, GameObject castleBlast)
	{
		GameObject ball = Drawn(Prefab(name));
		With<CircleCollider2D>(ball).radius = radius;
		// The drag is the same for all four balls.
		With<Rigidbody2D>(ball).drag = 0.5f;
		playerscript ps = With<playerscript>(ball);
		ps.blastExp = blast;
		ps.blastEnemy = castleBlast;
		return ball;
	}

	/// <summary>An effect prefab whose clip calls boomscript's methods at the given times (s).</summary>
	static GameObject Blast(string name, Sprite exploded, params object[] events)
	{
		GameObject go = Drawn(Prefab(name));
		Animator anim = With<Animator>(go);
		for (int i = 0; i < events.Length; i += 2)
			anim.clipEvents.Add(new KeyValuePair<float, string>((float)events[i], (string)events[i + 1]));
		With<boomscript>(go).ExplodedSprite = exploded;
		return go;
	}
}
