// Stand-in for the Unity engine's plain components: Camera, renderers, sprites, LineRenderer,
// TextMesh, Animator (with clip events) and AudioSource. Nothing is drawn or heard; what they
// hold is kept so the start can show it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, p.z);
		}

		/// <summary>Start's member: where a world point lands on the screen.</summary>
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, 0);
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material(Shader shader) { name = shader == null ? "" : shader.name; }
		public Material() { }
	}

	public class Renderer : Component
	{
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
		public string sortingLayerName;
		public int sortingOrder;
		internal override void Reset() { if (mat != null) mat = new Material { color = mat.color, name = mat.name }; }
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = "sprite" }; }
		/// <summary>Start's member: a blank sprite standing for missing art.</summary>
		public static Sprite Blank(string name) { return new Sprite { texture = new Texture2D(4, 4), name = name }; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace;
		public Vector3[] points = new Vector3[0];
		public float startWidth;
		public void SetVertexCount(int count) { Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; }
		public void SetColors(Color start, Color end) { }
		internal override void Reset() { base.Reset(); points = (Vector3[])points.Clone(); }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	/// <summary>Keeps its speed (a trigger starts no clip here); the start names a clip's events
	/// (time, method), fired by SendMessage as the clip plays in scaled time.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public List<KeyValuePair<float, string>> clipEvents = new List<KeyValuePair<float, string>>();
		float clock;
		int next;

		public void SetTrigger(string name) { }

		internal override void Reset() { clock = 0; next = 0; }

		internal void Tick(float dt)
		{
			clock += dt * speed;
			while (next < clipEvents.Count && clipEvents[next].Key <= clock)
				gameObject.SendMessage(clipEvents[next++].Value, null);
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
