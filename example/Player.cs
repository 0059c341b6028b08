// The start's player: the scene list, the frame loop and the typed commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
	public static readonly string[] SceneNames = { "title", "stage", "lost", "menu", "unlock", "story", "map", "menu2", "awards", "market", "leaderboard", "bonus" };

	/// <summary>A fresh player on the data folder, on the title scene.</summary>
	public static void Start(string dataPath, bool free)
	{
		Engine.Reset(dataPath);
		Engine.SceneNames = SceneNames;
		Engine.SceneBuilder = Scenes.Build;
		staticdatascript.isAdFree = !free;
		Engine.LoadLevelNow(0);
		Engine.Frame();
	}

	public const string Help = "commands: load N | click script.Method [arg] [@object] | type field text | touch x y | drag x y | release | escape | wait seconds | frames n | show | quit";

	/// <summary>Runs one command; returns what it prints.</summary>
	public static string Run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "load": Application.LoadLevel(int.Parse(w[1])); Engine.Frame(); return "";
			case "click": return Click(w);
			case "type":
				GameObject field = GameObject.Find(w[1]);
				if (field == null) return "no field " + w[1] + "\n";
				field.GetComponent<InputField>().text = string.Join(" ", w.Skip(2));
				Engine.Frame(); return "";
			case "touch": Input.Press(ToScreen(w)); Engine.Frame(); return "";
			case "drag": Input.Move(ToScreen(w)); Engine.Frame(); return "";
			case "release": Input.Release(); Engine.Frame(); return "";
			case "escape": Input.PressKey(KeyCode.Escape); Engine.Frame(); return "";
			case "wait": Engine.Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); return "";
			case "frames": for (int i = int.Parse(w[1]); i > 0; i--) Engine.Frame(); return "";
			case "show": return Show();
			case "quit": Application.Quit(); return "";
			default: return Help + "\n";
		}
	}

	static Vector2 ToScreen(string[] w)
	{
		Vector3 p = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0);
		return Camera.main.WorldToScreenPoint(p);
	}

	/// <summary>A UI button press: script.Method on the scene's script, with one argument, the
	/// named object (or the script's own) selected.</summary>
	static string Click(string[] w)
	{
		string[] sm = w[1].Split('.');
		string objName = w.Skip(2).FirstOrDefault(a => a.StartsWith("@"));
		string arg = w.Skip(2).FirstOrDefault(a => !a.StartsWith("@"));
		MonoBehaviour script = Engine.SceneObjects.Where(o => o.activeInHierarchy)
			.Select(o => (MonoBehaviour)o.GetComponent(Type.GetType(sm[0] + ", Assembly-CSharp") ?? typeof(void)))
			.FirstOrDefault(s => s != null);
		if (script == null) return "no " + sm[0] + " in this scene\n";
		MethodInfo m = script.GetType().GetMethods().FirstOrDefault(x => x.Name == sm[1] && x.GetParameters().Length == (arg == null ? 0 : 1));
		if (m == null) return "no method " + w[1] + "\n";
		EventSystem.current.currentSelectedGameObject = objName != null ? GameObject.Find(objName.Substring(1)) : script.gameObject;
		object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
		object result = m.Invoke(script, args);
		if (result is System.Collections.IEnumerator) script.StartCoroutine((System.Collections.IEnumerator)result);
		Engine.Frame();
		return "";
	}

	/// <summary>What the screen shows: the scene, active canvases, texts, button labels, laser points.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("scene {0} ({1}), time x{2}\n", Application.loadedLevel, Application.loadedLevelName, Time.timeScale);
		foreach (GameObject go in Engine.SceneObjects.Where(o => o.activeInHierarchy).ToArray())
		{
			if (go.transform.parent == null && go.name.ToLower().Contains("canvas")) sb.AppendFormat("[{0}]\n", go.name);
			Text t = go.GetComponent<Text>();
			if (t != null && t.text.Length > 0 && go.name != "Text") sb.AppendFormat("  {0}: {1}\n", go.name, t.text.Replace("\n", " / "));
			if (go.GetComponent<Image>() != null && go.transform.Find("Text") != null)
				sb.AppendFormat("  ({0}) {1}\n", go.name, go.transform.Find("Text").GetComponent<Text>().text);
			TextMesh tm = go.GetComponent<TextMesh>();
			if (tm != null && tm.text.Length > 0) sb.AppendFormat("  {0} \"{1}\" at {2}\n", go.transform.parent != null ? go.transform.parent.name : go.name, tm.text, go.transform.position);
			LineRenderer lr = go.GetComponent<LineRenderer>();
			if (lr != null && lr.points.Length > 1 && lr.startWidth > 0)
				sb.AppendFormat("  laser {0} points: {1}\n", lr.points.Length, string.Join(" ", lr.points.Where((p, i) => i % 10 == 0 || i == lr.points.Length - 1).Select(p => ((Vector2)p).ToString())));
		}
		return sb.ToString();
	}
}
