// Stand-in for the Unity engine: WWW, AssetBundle, textures, audio, animation, renderers, colliders, materials, TextMesh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		byte[] data = new byte[0];
		AssetBundle bundle;
		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return done; } }
		public byte[] bytes { get { return data; } }

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://") || url.StartsWith("https://"))
			{
				Task.Run(async () =>
				{
					try
					{
						HttpResponseMessage r = await http.GetAsync(url);
						data = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
					catch (Exception e) { error = e.Message; }
					done = true;
				});
				return;
			}
			string path = url.StartsWith("file://") ? "/" + url.Substring(7).TrimStart('/') : url;
			try { data = File.ReadAllBytes(path); }
			catch (Exception) { error = "Couldn't open file " + path; }
			done = true;
		}

		public string text
		{
			get { string s = Encoding.UTF8.GetString(data); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; }
		}
		// As in the engine, each read makes a new texture.
		public Texture2D texture
		{
			get { Texture2D tex = new Texture2D(8, 8) { name = Path.GetFileName(url) }; tex.LoadImage(data); return tex; }
		}
		public AssetBundle assetBundle
		{
			get
			{
				// Unlike Unity, which reads a binary bundle, this stub builds the bundle's objects
				// from the downloaded text with Prefab.Build.
				if (bundle == null && error == null && done) bundle = new AssetBundle { roots = Prefab.Build(text, true), name = Path.GetFileName(url) };
				return bundle;
			}
		}
		/// <summary>
		/// Unlike Unity, the downloaded audio bytes and threeD are ignored: the clip carries only a
		/// name, and its length stays 0.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD) { return new AudioClip { name = Path.GetFileName(url) }; }
	}

	public class AssetBundle : Object
	{
		internal List<Object> roots;
		public Object mainAsset { get { return roots.FirstOrDefault(); } }
		public void Unload(bool unloadAllLoadedObjects)
		{
			// Unload(false) does nothing here, while Unity still frees the bundle's own data.
			if (unloadAllLoadedObjects) foreach (Object o in roots) o.destroyed = true;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] px;
		Texture2D() : this(8, 8) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>
		/// Only the size is read, from a PNG or JPEG header; unlike Unity, no pixels are decoded,
		/// so GetPixel then gives zero colors, and data without a readable size leaves the texture
		/// at 8x8 and returns false.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			byte[] b = data;
			int Be(int i, int n) { int v = 0; for (int k = 0; k < n; k++) v = v << 8 | b[i + k]; return v; }
			if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G') { width = Be(16, 4); height = Be(20, 4); px = null; return true; }
			if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
				for (int i = 2; i + 9 < b.Length;)
				{
					if (b[i] != 0xFF) { i++; continue; }
					int m = b[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { height = Be(i + 5, 2); width = Be(i + 7, 2); px = null; return true; }
					i += m == 0xFF ? 1 : m == 0x01 || m >= 0xD0 && m <= 0xD9 ? 2 : 2 + Be(i + 2, 2);
				}
			width = height = 8;
			return false;
		}
		Color[] Px { get { return px != null && px.Length == width * height ? px : px = new Color[width * height]; } }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Px[y * width + x] = color; }
		/// <summary>
		/// Out-of-range coordinates give a zero color here, where Unity clamps or repeats them by
		/// the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? Px[y * width + x] : new Color(); }
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < width; x++) { Color c = GetPixel(x, y); foreach (float f in new[] { c.r, c.g, c.b, c.a }) z.WriteByte((byte)(Mathf.Clamp(f, 0, 1) * 255)); }
				}
			var o = new MemoryStream();
			o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			Chunk(o, "IHDR", Be32(width).Concat(Be32(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
			Chunk(o, "IDAT", raw.ToArray());
			Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static byte[] Be32(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
		static void Chunk(Stream o, string type, byte[] data)
		{
			byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint c = 0xFFFFFFFF;
			foreach (byte x in td) { c ^= x; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ c >> 1 : c >> 1; }
			o.Write(Be32(data.Length)); o.Write(td); o.Write(Be32((int)~c));
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Unlike Unity, isPlaying stays true until Stop or Pause, since no playback runs and the
		/// clip never ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public WrapMode wrapMode;
		public float length { get { return clip == null ? 0 : clip.length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public AnimationClip[] clips = new AnimationClip[0];
		public WrapMode wrapMode;
		List<AnimationState> states;
		AnimationState playing;
		float since;

		List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					foreach (AnimationClip c in clips.Concat(new[] { clip })) if (c != null && this[c.name] == null) AddClip(c, c.name);
				}
				return states;
			}
		}
		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return States.GetEnumerator(); }
		public void AddClip(AnimationClip clip, string newName)
		{
			States.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = clip ?? new AnimationClip { name = newName }, name = newName, wrapMode = clip == null ? WrapMode.Default : clip.wrapMode });
		}
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			playing = s; since = Time.time;
			return true;
		}
		public void Stop() { playing = null; }
		public bool isPlaying { get { return IsPlaying(playing?.name); } }
		public bool IsPlaying(string name)
		{
			if (playing == null || playing.name != name) return false;
			WrapMode w = playing.wrapMode != WrapMode.Default ? playing.wrapMode : wrapMode;
			return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || Time.time - since < playing.length;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		bool own;
		public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { m_Materials = new[] { value }; own = true; } }
		public Material[] materials
		{
			get
			{
				if (!own) { m_Materials = m_Materials.Length == 0 ? new[] { new Material((Shader)null) } : m_Materials.Select(m => m == null ? null : new Material(m)).ToArray(); own = true; }
				return m_Materials;
			}
			set { m_Materials = value; own = true; }
		}
	}
	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider { }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, while Unity returns null for a shader it can't find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Shader shader;
		Material() : this((Shader)null) { }
		public Material(Shader shader) { this.shader = shader ?? Shader.Find("Diffuse"); name = "Default-Material"; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; name = source.name; }
	}

	public class TextMesh : Component
	{
		public string text;
	}
}
