// Stand-in for Unity's camera, renderer, mesh, material, texture, text mesh, collider, particle and audio components (no drawing, no sound).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5.68f, depth;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public Rect rect = new Rect(0, 0, 1, 1);
		float? asp;
		public float aspect { get { return asp ?? rect.width * Screen.width / (rect.height * Screen.height); } set { asp = value; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public static Camera[] allCameras
		{
			get { return Engine.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray(); }
		}
		public static Camera main { get { var a = allCameras; return a.FirstOrDefault(c => c.tag == "MainCamera") ?? a.FirstOrDefault(); } }
		public static Camera mainCamera { get { return main; } }
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			var t = transform;
			return t.position + t.right * ((v.x * 2 - 1) * orthographicSize * aspect) + t.up * ((v.y * 2 - 1) * orthographicSize) + new Vector3(0, 0, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			var t = transform; var d = w - t.position;
			return new Vector3((Vector3.Dot(d, t.right) / (orthographicSize * aspect) + 1) / 2, (Vector3.Dot(d, t.up) / orthographicSize + 1) / 2, d.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			var r = pixelRect;
			return ViewportToWorldPoint(new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var r = pixelRect; var v = WorldToViewportPoint(w);
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		bool inst;
		public Material sharedMaterial { get { return shared ?? (shared = new Material((Shader)null)); } set { shared = value; inst = false; } }
		public Material material
		{
			get { if (!inst) { shared = shared == null ? new Material((Shader)null) : new Material(shared) { name = shared.name + " (Instance)" }; inst = true; } return shared; }
			set { shared = value; inst = true; }
		}
		public Bounds bounds
		{
			get
			{
				var f = GetComponent<MeshFilter>();
				var m = f != null ? f.sharedMesh : null;
				var lb = m != null && m.vertices.Length > 0 ? m.bounds : new Bounds(Vector3.zero, new Vector3(1, 1, 0));
				var t = transform;
				var b = new Bounds(t.TransformPoint(lb.min), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? lb.max.x : lb.min.x, (i & 2) != 0 ? lb.max.y : lb.min.y, (i & 4) != 0 ? lb.max.z : lb.min.z)));
				return b;
			}
		}
	}
	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class Mesh : Object
	{
		Vector3[] v = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;
		public Vector3[] vertices { get { return v; } set { v = value ?? new Vector3[0]; RecalculateBounds(); } }
		public void RecalculateBounds()
		{
			if (v.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(v[0], Vector3.zero);
			foreach (var p in v) b.Encapsulate(p);
			bounds = b;
		}
		public void RecalculateNormals() { normals = v.Select(p => Vector3.back).ToArray(); }
		public void Clear() { v = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; normals = new Vector3[0]; bounds = new Bounds(); }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		Dictionary<string, object> p = new Dictionary<string, object>();
		public Shader shader;
		Material() : this((Shader)null) { }
		public Material(Shader s) { shader = s; name = s == null ? "Default-Material" : s.name; }
		public Material(Material m) { shader = m.shader; name = m.name; p = new Dictionary<string, object>(m.p); }
		T G<T>(string k, T def) { object o; return p.TryGetValue(k, out o) ? (T)o : def; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string n) { return G(n, Color.white); }
		public void SetColor(string n, Color c) { p[n] = c; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Texture GetTexture(string n) { return G<Texture>(n, null); }
		public void SetTexture(string n, Texture t) { p[n] = t; }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 GetTextureOffset(string n) { return G(n + "#off", Vector2.zero); }
		public void SetTextureOffset(string n, Vector2 v) { p[n + "#off"] = v; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public class Texture : Object
	{
		public int width, height;
	}
	public class Texture2D : Texture
	{
		public TextureFormat format;
		Texture2D() : this(2, 2) { }
		public Texture2D(int w, int h) : this(w, h, TextureFormat.RGBA32, true) { }
		public Texture2D(int w, int h, TextureFormat f, bool mipmap) { width = w; height = h; format = f; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public byte[] EncodeToPNG() { return new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center;
		public override Bounds bounds
		{
			get { var t = transform; var b = new Bounds(t.TransformPoint(center - size * 0.5f), Vector3.zero); b.Encapsulate(t.TransformPoint(center + size * 0.5f)); return b; }
		}
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { }
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute;
		bool playing;
		float start;
		public bool isPlaying { get { return playing && clip != null && (loop || Time.time < start + clip.length / Math.Max(Math.Abs(pitch), 1e-3f)); } }
		public void Play() { playing = true; start = Time.time; }
		public void Stop() { playing = false; }
	}
	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}
}
