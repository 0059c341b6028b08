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
	/// <summary>
	/// The index here is the scene number that load and Application.LoadLevel take;
	/// Application.loadedLevelName reads its name from this array, and a number past the end prints
	/// as the number itself.
	/// </summary>
	public static readonly string[] SceneNames = { "title", "stage", "lost", "menu", "unlock", "story", "map", "menu2", "awards", "market", "leaderboard", "bonus" };

	/// <summary>A fresh player on the data folder, on the title scene.</summary>
	public static void Start(string dataPath, bool free)
	{
		Engine.Reset(dataPath);
		Engine.SceneNames = SceneNames;
		// This must be set before LoadLevelNow, because a load with no builder removes the old
		// objects and builds nothing.
		Engine.SceneBuilder = Scenes.Build;
		// The flag is the inverse of the argument, so passing free leaves isAdFree false.
		staticdatascript.isAdFree = !free;
		Engine.LoadLevelNow(0);
		// This first frame runs Start on the title scene's scripts, so the first command finds
		// them set up.
		Engine.Frame();
	}

	public const string Help = "commands: load N | click script.Method [arg] [@object] | type field text | touch x y | drag x y | release | escape | wait seconds | frames n | show | quit";

	/// <summary>One frame, with the given command in its Update phase; when it loaded a scene, one
	/// more, so the new scene has started, as a player sees it before touching it.</summary>
	static void Frame(Action update = null)
	{
		int built = Scenes.Built;
		Engine.Frame(update);
		// A LoadLevel call is only carried out at the end of a frame, so the new scene's scripts
		// get their Start in this second frame.
		if (Scenes.Built != built) Engine.Frame();
	}

	/// <summary>Runs one command; returns what it prints.</summary>
	public static string Run(string line)
	{
		// Runs of spaces count as one. An empty line, or a command missing its words, throws
		// instead of printing Help.
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			// The load waits for the end of the frame, and Frame then adds the frame that starts
			// the new scene.
			case "load": Application.LoadLevel(int.Parse(w[1])); Frame(); return "";
			case "click": return Click(w);
			case "type":
				GameObject field = GameObject.Find(w[1]);
				if (field == null) return "no field " + w[1] + "\n";
				// The words after the field name are joined again with single spaces.
				field.GetComponent<InputField>().text = string.Join(" ", w.Skip(2));
				Frame(); return "";
			// x and y are world units, turned into the screen point that a finger would touch.
			case "touch": Input.Press(ToScreen(w)); Frame(); return "";
			case "drag": Input.Move(ToScreen(w)); Frame(); return "";
			case "release": Input.Release(); Frame(); return "";
			case "escape": Input.PressKey(KeyCode.Escape); Frame(); return "";
			// Wait counts frames of 1/60 s and ignores the time scale, so it also ends while the
			// game is paused.
			case "wait": Engine.Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); return "";
			case "frames": for (int i = int.Parse(w[1]); i > 0; i--) Frame(); return "";
			case "show": return Show();
			// Quit only sets a flag, which stops a running wait early.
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
		// Only the first two parts are used, and a name with no dot throws here.
		string[] sm = w[1].Split('.');
		// A word starting with @ names the selected object; the first other word is the single
		// argument, and any further words are ignored.
		string objName = w.Skip(2).FirstOrDefault(a => a.StartsWith("@"));
		string arg = w.Skip(2).FirstOrDefault(a => !a.StartsWith("@"));
		// An unknown type name becomes typeof(void), which no component has, so GetComponent is
		// never given null.
		MonoBehaviour script = Engine.SceneObjects.Where(o => o.activeInHierarchy)
			.Select(o => (MonoBehaviour)o.GetComponent(Type.GetType(sm[0] + ", Assembly-CSharp") ?? typeof(void)))
			.FirstOrDefault(s => s != null);
		if (script == null) return "no " + sm[0] + " in this scene\n";
		// The method is matched by name and by its parameter count. If overloads share that count,
		// the first one GetMethods lists is used.
		MethodInfo m = script.GetType().GetMethods().FirstOrDefault(x => x.Name == sm[1] && x.GetParameters().Length == (arg == null ? 0 : 1));
		if (m == null) return "no method " + w[1] + "\n";
		// This sets the selection that a real button click would leave. An unknown @name selects
		// null.
		EventSystem.current.currentSelectedGameObject = objName != null ? GameObject.Find(objName.Substring(1)) : script.gameObject;
		// The argument is converted with the invariant culture, so "0.5" for a float parameter
		// gives 0.5. A failed conversion throws before any frame runs.
		object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
		// The method runs in the Update phase, before the scripts' own Update calls. An exception
		// it throws reaches Engine.Frame wrapped, and is logged there.
		Frame(() =>
		{
			object result = m.Invoke(script, args);
			// A coroutine method only builds its enumerator, so it is started here, as a button
			// would start it.
			if (result is System.Collections.IEnumerator) script.StartCoroutine((System.Collections.IEnumerator)result);
		});
		return "";
	}

	/// <summary>What the screen shows: the scene, the camera, active canvases, texts, button labels
	/// and colours, laser points.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("scene {0} ({1}), time x{2}\n", Application.loadedLevel, Application.loadedLevelName, Time.timeScale);
		Camera cam = Camera.main;
		// The rect is printed only when the viewport covers less than the whole screen.
		if (cam != null) sb.AppendFormat("  camera at {0}{1}\n", (Vector2)cam.transform.position, cam.rect.width < 1 || cam.rect.height < 1
			? string.Format(", rect x {0:F3} y {1:F3} width {2:F3} height {3:F3}", cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height) : "");
		StageLine(sb);
		// GameObject.Find gives null when there is no big monk, and the Where drops it.
		foreach (GameObject d in GameObject.FindGameObjectsWithTag("dragon").Concat(GameObject.FindGameObjectsWithTag("monk")).Concat(new[] { GameObject.Find("bigMonk(Clone)") }).Where(o => o != null))
			sb.AppendFormat("  {0} at {1} turned {2:F1}\n", d.name, (Vector2)d.transform.position, d.transform.eulerAngles.z);
		foreach (GameObject go in Engine.SceneObjects.Where(o => o.activeInHierarchy).ToArray())
		{
			if (go.transform.parent == null && go.name.ToLower().Contains("canvas")) sb.AppendFormat("[{0}]\n", go.name);
			Text t = go.GetComponent<Text>();
			// Objects named "Text" are skipped here because they are printed as button labels
			// below.
			if (t != null && t.text.Length > 0 && go.name != "Text") sb.AppendFormat("  {0}: {1}\n", go.name, t.text.Replace("\n", " / "));
			Image img = go.GetComponent<Image>();
			// A button is taken to be an Image with a "Text" child. Its colour is printed only
			// when it is not white.
			if (img != null && go.transform.Find("Text") != null)
				sb.AppendFormat("  ({0}) {1}{2}\n", go.name, go.transform.Find("Text").GetComponent<Text>().text, img.color != Color.white ? " " + img.color : "");
			Slider sl = go.GetComponent<Slider>();
			if (sl != null) sb.AppendFormat("  {0}: {1}\n", go.name, sl.value);
			AudioSource au = go.GetComponent<AudioSource>();
			if (au != null && au.clip != null && au.isPlaying) sb.AppendFormat("  music: {0} at {1}\n", au.clip.name, au.volume);
			TextMesh tm = go.GetComponent<TextMesh>();
			SpriteRenderer back = go.transform.parent != null ? go.transform.parent.GetComponent<SpriteRenderer>() : null;
			if (tm != null && tm.text.Length > 0) sb.AppendFormat("  {0} \"{1}\" at {2}{3}\n", go.transform.parent != null ? go.transform.parent.name : go.name, tm.text.Replace("\n", " / "), go.transform.position, back != null && back.sprite != null ? " " + back.sprite.name : "");
			LineRenderer lr = go.GetComponent<LineRenderer>();
			if (lr != null && lr.points.Length > 1 && lr.startWidth > 0)
				sb.AppendFormat("  laser {0} points: {1}\n", lr.points.Length, string.Join(" ", lr.points.Where((p, i) => i % 10 == 0 || i == lr.points.Length - 1).Select(p => ((Vector2)p).ToString())));
			Image row = go.tag == "rrate" ? go.transform.parent.GetComponent<Image>() : null;
			// A bar at scale 1 is not printed.
			if (row != null && go.transform.localScale.x != 1)
				sb.AppendFormat("  {0} rating bar {1}{2}\n", row.name, go.transform.localScale.x, row.color != Color.white ? ", highlighted" : "");
		}
		return sb.ToString();
	}

	/// <summary>A stage's objects, which hold no text: bricks, camera turn, cannon, castle (and the
	/// ruin fading in), ball, missile, reflectors.</summary>
	static void StageLine(StringBuilder sb)
	{
		GameObject cannon = GameObject.Find("cannon");
		// Both the cannon and a backGround object exist only on a stage scene.
		if (cannon == null || GameObject.FindWithTag("backGround") == null) return;
		sb.AppendFormat("  stage: {0} bricks, camera turned {1:F1}, cannon at {2} turned {3:F1}", GameObject.FindGameObjectsWithTag("brick").Length,
			Camera.main.transform.eulerAngles.z, (Vector2)cannon.transform.position, cannon.transform.eulerAngles.z);
		foreach (GameObject o in new[] { "enemy", "cannonball", "missile" }.Select(GameObject.Find).Concat(GameObject.FindGameObjectsWithTag("movable")).Where(o => o != null))
		{
			sb.AppendFormat(", {0} at {1}", o.name, (Vector2)o.transform.position);
			if (o.tag == "movable") sb.AppendFormat(" turned {0:F1} scale {1}", o.transform.eulerAngles.z, (Vector2)o.transform.localScale);
			SpriteRenderer part = o.name == "enemy" && o.transform.childCount > 0 ? o.transform.GetChild(0).GetComponent<SpriteRenderer>() : null;
			// The alpha shows how far the ruin has faded in.
			if (part != null && part.sprite != null) sb.AppendFormat(" showing {0} {1:F2}", part.sprite.name, part.color.a);
		}
		sb.Append("\n");
	}
}
