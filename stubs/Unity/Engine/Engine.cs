// Stand-in for the Unity player: the frame loop (scripts, coroutines, fixed steps, deferred destroy
// and scene loads), Time, Application, Screen, Input, PlayerPrefs, Resources and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>The player loop that the start drives, one frame at a time.</summary>
	public static class Engine
	{
		/// <summary>
		/// Each frame lasts exactly FrameTime times timeScale in this stub; in Unity deltaTime
		/// follows the real time each frame took.
		/// </summary>
		public const float FrameTime = 1f / 60f, FixedStep = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static float fixedAccum;
		static int pendingLevel = -1;

		/// <summary>Builds scene N after every object but the kept ones has gone.</summary>
		public static Action<int> SceneBuilder;
		public static string[] SceneNames = new string[0];
		public static bool QuitRequested;

		/// <summary>A fresh player: no objects, time at 0, the given data folder.</summary>
		public static void Reset(string dataPath)
		{
			foreach (GameObject go in objects.ToArray()) go.destroyed = true;
			objects.Clear(); destroyQueue.Clear();
			fixedAccum = 0; pendingLevel = -1; QuitRequested = false;
			Time.Reset();
			Input.Clear();
			Application.persistentDataPath = dataPath;
			Application.loadedLevel = 0;
			PlayerPrefs.Load();
			UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject = null;
		}

		public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(o => !o.destroyed); } }

		public static void LoadLevelNow(int level)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.root.gameObject.keepOnLoad == false) Kill(go);
			Application.loadedLevel = level;
			if (SceneBuilder != null) SceneBuilder(level);
		}

		internal static void RequestLoad(int level) { pendingLevel = level; }

		/// <summary>One frame: Start, fixed steps with physics, Update (the start's command first, as a
		/// button press), coroutines, animators, then the end of the frame (destroys, scene load) and
		/// the input reset.</summary>
		public static void Frame(Action update = null)
		{
			Time.Advance();
			StartPending();
			fixedAccum += Time.deltaTime;
			while (fixedAccum >= FixedStep - 1e-6f)
			{
				fixedAccum -= FixedStep;
				foreach (MonoBehaviour mb in Live()) Call(mb, "FixedUpdate");
				Physics2D.Simulate(FixedStep);
			}
			if (update != null)
				try { update(); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			foreach (MonoBehaviour mb in Live()) { if (!mb.started) continue; Call(mb, "Update"); }
			foreach (MonoBehaviour mb in Live())
				foreach (Coroutine c in mb.coroutines.ToArray()) if (Ready(c)) Step(c);
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy && !go.destroyed) { Animator a = go.GetComponent<Animator>(); if (a != null) a.Tick(Time.deltaTime); }
			EndOfFrame();
			Input.EndFrame();
		}

		/// <summary>Frames of 1/60 s for this many seconds (so it ends when time is paused too).</summary>
		public static void Wait(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime);
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		static void StartPending()
		{
			foreach (MonoBehaviour mb in Live())
				if (!mb.started) { mb.started = true; Call(mb, "Start"); }
		}

		internal static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.enabled && !mb.destroyed) list.Add(mb);
					}
			return list;
		}

		static bool Ready(Coroutine c)
		{
			if (c.done) return false;
			if (c.waitFor is WaitForSeconds) return Time.time >= c.resumeAt;
			if (c.waitFor is WWW) return ((WWW)c.waitFor).Finish();
			if (c.waitFor is Coroutine) return ((Coroutine)c.waitFor).done;
			return true;
		}

		internal static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (c.done) return;
			if (!more) { c.done = true; c.owner.coroutines.Remove(c); return; }
			c.waitFor = c.routine.Current;
			if (c.waitFor is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)c.waitFor).seconds;
		}

		static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queue)
				{
					if (o is GameObject) Kill((GameObject)o);
					else if (o is Component) { o.destroyed = true; ((Component)o).gameObject.components.Remove((Component)o); }
				}
			}
			if (pendingLevel >= 0) { int l = pendingLevel; pendingLevel = -1; LoadLevelNow(l); }
		}

		static void Kill(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
			objects.Remove(go);
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Calls a script's method by name, public or private, with no or one argument.</summary>
		internal static void Call(MonoBehaviour mb, string name, object arg = null)
		{
			Type t = mb.GetType();
			string key = t.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type k = t; k != null && m == null; k = k.BaseType)
					m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				methods[key] = m;
			}
			if (m == null) return;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
			object result;
			try { result = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
			if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Here this is simply deltaTime; Unity's smoothDeltaTime is a smoothed average over recent
		/// frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; timeScale = 1f; }
		internal static void Advance() { frameCount++; deltaTime = Engine.FrameTime * timeScale; time += deltaTime; }
	}

	public enum RuntimePlatform { Android, WindowsWebPlayer, OSXWebPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get { return loadedLevel < Engine.SceneNames.Length ? Engine.SceneNames[loadedLevel] : loadedLevel.ToString(); } }
		public static string persistentDataPath { get; internal set; }
		/// <summary>
		/// Always Android in this stub; Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>
		/// A plain field fixed at local-network reach unless set; Unity's read-only property
		/// reports the device's real connection.
		/// </summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static readonly List<string> OpenedURLs = new List<string>();
		public static void LoadLevel(int level) { Engine.RequestLoad(level); }
		/// <summary>
		/// Only records and prints the address, where Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { OpenedURLs.Add(url); Console.WriteLine("open url: " + url); }
		/// <summary>
		/// Only raises QuitRequested, which stops Wait, and prints; Unity's Quit closes the player.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; Console.WriteLine("quit"); }
	}

	public static class Screen
	{
		/// <summary>
		/// Settable fields with fixed defaults here; Unity's read-only width and height give the
		/// real screen size.
		/// </summary>
		public static int width = 600, height = 1020;
	}

	public static class Debug
	{
		public static bool Echo = false;
		/// <summary>
		/// Prints only when Echo is set, and LogWarning takes the same path with no warning mark;
		/// Unity always logs both, the warning as a warning.
		/// </summary>
		public static void Log(object message) { if (Echo) Console.WriteLine("log: " + message); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }
	public enum KeyCode { Escape }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int fingerId { get; set; }
	}

	public static class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static bool mouseUp;
		static Vector2 pointer;

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButton(int button) { return button == 0 && touches.Count > 0 && touches[0].phase != TouchPhase.Ended; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>The mouse is the finger: where it was last pressed or dragged.</summary>
		public static Vector3 mousePosition { get { return pointer; } }

		/// <summary>Start's members: feed a finger at a screen point for the next frame.</summary>
		public static void Press(Vector2 screen) { pointer = screen; touches.Clear(); touches.Add(new Touch { position = screen, phase = TouchPhase.Began }); }
		public static void Move(Vector2 screen) { pointer = screen; if (touches.Count > 0) touches[0] = new Touch { position = screen, phase = TouchPhase.Moved }; }
		public static void Release() { if (touches.Count > 0) { touches[0] = new Touch { position = touches[0].position, phase = TouchPhase.Ended }; mouseUp = true; } }
		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		internal static void Clear() { touches.Clear(); keysDown.Clear(); mouseUp = false; }
		internal static void EndFrame()
		{
			keysDown.Clear(); mouseUp = false;
			if (touches.Count == 0) return;
			if (touches[0].phase == TouchPhase.Ended) touches.Clear();
			else touches[0] = new Touch { position = touches[0].position, phase = TouchPhase.Stationary };
		}
	}

	/// <summary>Kept in prefs.json in the data folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

		internal static void Load()
		{
			values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		}
		static void Save() { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(FilePath, JsonSerializer.Serialize(values)); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v; int i; return values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		/// <summary>
		/// Each Set writes the whole prefs.json at once, where Unity keeps changes in memory until
		/// PlayerPrefs.Save or quit, in its own platform store.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value.ToString(); Save(); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; Save(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object { }

	/// <summary>Reads the Resources folder beside the program: text as TextAsset, audio as AudioClip.</summary>
	public static class Resources
	{
		static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			if (!Directory.Exists(Folder)) return null;
			// Matches only file names directly inside the Resources folder, so a path with a
			// folder part never finds anything; Unity accepts paths into subfolders.
			string file = Directory.GetFiles(Folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path);
			if (file == null) return null;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".wav": case ".ogg": case ".mp3": return new AudioClip { name = path };
				default: return new TextAsset { name = path, text = File.ReadAllText(file) };
			}
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}
}
