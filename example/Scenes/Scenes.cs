// The start's scene list: one builder a scene makes the objects its scripts look up, with the
// components those lookups read, the scripts it runs and their inspector fields. Scenes and art are
// not written: sprites are blank.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public static int Built;

	public static void Build(int level)
	{
		Built++;
		switch (level)
		{
			case 0: Title(); break;
			case 1: case 11: Stage(); break;
			case 2: Lost(); break;
			case 3: case 7: StageSelect(); break;
			case 4: Unlock(); break;
			case 5: Story(); break;
			case 6: Map(); break;
			case 8: Awards(); break;
			case 9: Market(); break;
			case 10: Leaderboard(); break;
		}
	}

	// Building blocks shared by the scene builders.

	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		if (tag != null) go.tag = tag;
		return go;
	}

	/// <summary>A prefab: kept out of the scene until a script instantiates it.</summary>
	public static GameObject Prefab(string name, string tag = null)
	{
		GameObject go = GameObject.Prefab(name);
		if (tag != null) go.tag = tag;
		return go;
	}

	public static T With<T>(GameObject go) where T : Component, new() { return go.GetComponent<T>() ?? go.AddComponent<T>(); }

	public static GameObject Label(Transform parent, string name, string text = "")
	{
		GameObject go = Obj(name, parent);
		With<Text>(go).text = text;
		return go;
	}

	/// <summary>A UI button: an Image with a child "Text".</summary>
	public static GameObject Button(Transform parent, string name, string label = "")
	{
		GameObject go = Obj(name, parent);
		With<Image>(go);
		With<Button>(go);
		Label(go.transform, "Text", label);
		return go;
	}

	public static GameObject Field(Transform parent, string name)
	{
		GameObject go = Obj(name, parent);
		With<InputField>(go);
		return go;
	}

	/// <summary>An object with an AudioSource, for musicscript.Play's sound names.</summary>
	public static GameObject Sound(string name)
	{
		GameObject go = Obj(name);
		With<AudioSource>(go);
		return go;
	}

	public static Sprite Blank(string name) { return Sprite.Blank(name); }

	/// <summary>The main camera: tag MainCamera, orthographic, at (x, y, -10).</summary>
	public static GameObject MainCamera(float x = 0, float y = 0, float size = 5f)
	{
		GameObject cam = Obj("Main Camera", null, x, y, "MainCamera");
		cam.transform.position = new Vector3(x, y, -10);
		With<Camera>(cam).orthographicSize = size;
		return cam;
	}

	/// <summary>The game's cameras also carry adscript, unityanalytics and configscript.</summary>
	public static GameObject GameCamera(float x = 0, float y = 0)
	{
		GameObject cam = MainCamera(x, y);
		With<adscript>(cam);
		With<unityanalytics>(cam);
		With<configscript>(cam);
		return cam;
	}
}
