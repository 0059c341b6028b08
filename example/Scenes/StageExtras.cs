// The start's builders: what only the stage's extra jobs look up (pause, power-ups, refills, ad
// offers, name entry, the bonus medal, dragons and monks), set on the objects Stage() made.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void StageExtras()
	{
		cannonscript cs = GameObject.Find("cannon").GetComponent<cannonscript>();
		cs.dragonfab = Flyer(Prefab("dragon", "dragon"));
		cs.fireDragonfab = Flyer(Prefab("fireDragon", "dragon"));
		cs.monkfab = Flyer(Prefab("monk", "monk"));
		GameObject figure = Drawn(Prefab("bigMonk"));
		With<Animator>(figure);
		With<monkscript>(cs.monkfab).monkFab = figure;

		Transform config = GameObject.Find("configCanvas").transform;
		Button(config, "musicBtn");
		Button(config, "effBtn");
		With<Slider>(Obj("Slider", config));
		foreach (string s in new[] { "Resume", "Back", "Replay" }) Button(config, s + "Btn", s);

		Transform feat = GameObject.Find("featCanvas").transform;
		Label(feat, "featTxt");
		foreach (string s in new[] { "lsr", "shots2", "lsr2", "missile", "fireB" }) Button(feat, s + "Btn", s);
		foreach (string s in new[] { "shots2", "lsr2", "missile", "fireB" }) Label(feat, s + "Count");

		Transform ad = GameObject.Find("adOptionCanvas").transform;
		Label(ad, "adTime");
		Button(ad, "adYesBtn", "Watch video and continue");
		Button(ad, "adNoBtn", "No thanks");

		Transform name = GameObject.Find("NameCanvas").transform;
		Field(name, "InputField");
		Label(name, "extMsg");
		Button(name, "nameYesBtn", "OK");

		Transform timer = GameObject.Find("timerCanvas").transform;
		Label(timer, "fireBuyText");
		Label(timer, "adexception");
		Label(timer, "timerMenuBtn", "Main Menu");

		Transform win = GameObject.Find("winCanvas").transform;
		With<Image>(Obj("medal", win));
		Button(win, "fbShare", "Share");
		Button(GameObject.Find("offerStuff").transform, "coinsAdBtn", "Watch video: +300 coins");
		Button(GameObject.Find("offerStuff2").transform, "refillAdBtn", "Watch video: refill");
		Button(GameObject.Find("offerRating").transform, "rateBtn", "Rate us");
	}

	/// <summary>A dragon or monk: a sprite, an Animator and a solid circle.</summary>
	static GameObject Flyer(GameObject go)
	{
		With<Animator>(Drawn(go));
		With<CircleCollider2D>(go).radius = 0.35f;
		return go;
	}
}
