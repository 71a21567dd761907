// Stand-in for the Unity engine (UnityEngine): Camera (orthographic math), Screen, Renderer, ParticleSystem, Material, Shader, textures, TextAsset and small engine components.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public sealed class Camera : Behaviour {
		float m_Aspect;
		bool m_AspectSet;

		public Camera() {
			orthographicSize = 5f;
			rect = new Rect(0f, 0f, 1f, 1f);
			backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1f);
			cullingMask = -1;
		}

		public float orthographicSize { get; set; }
		public Rect rect { get; set; }
		public Color backgroundColor { get; set; }
		public int cullingMask { get; set; }

		// Width over height of the camera's part of the screen, unless set.
		public float aspect {
			get {
				if (m_AspectSet) {
					return m_Aspect;
				}
				float h = Screen.height * rect.height;
				return h == 0f ? 1f : Screen.width * rect.width / h;
			}
			set {
				m_Aspect = value;
				m_AspectSet = true;
			}
		}

		// Viewport (0..1 across the view, z = distance in front) to world.
		public Vector3 ViewportToWorldPoint(Vector3 position) {
			// Always uses orthographic math and ignores the camera's rotation and projection,
			// unlike Unity, which converts through the camera's actual projection (perspective
			// too) and orientation.
			Vector3 c = transform.position;
			float size = orthographicSize;
			return new Vector3(c.x + (position.x - 0.5f) * 2f * size * aspect, c.y + (position.y - 0.5f) * 2f * size, c.z + position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 c = transform.position;
			float size = orthographicSize;
			float a = aspect;
			float x = size * a == 0f ? 0.5f : (position.x - c.x) / (2f * size * a) + 0.5f;
			float y = size == 0f ? 0.5f : (position.y - c.y) / (2f * size) + 0.5f;
			return new Vector3(x, y, position.z - c.z);
		}

		// Whether a point on the given layer is inside this camera's view.
		internal bool Sees(Vector3 point, int layer) {
			if (!isActiveAndEnabled || (cullingMask & (1 << layer)) == 0) {
				return false;
			}
			Vector3 v = WorldToViewportPoint(point);
			return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
		}
	}

	public static class Screen {
		internal static int s_Width = 1280;
		internal static int s_Height = 720;
		internal static float s_Dpi = 96f;
		static bool s_FullScreen = true;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static float dpi { get { return s_Dpi; } }

		public static bool fullScreen {
			get { return s_FullScreen; }
			set { s_FullScreen = value; }
		}

		// The display modes offered, smallest first, always with the current one.
		public static Resolution[] resolutions {
			get {
				List<Resolution> list = new List<Resolution>();
				int[,] modes = { { 1024, 768 }, { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
				for (int i = 0; i < modes.GetLength(0); i++) {
					list.Add(Mode(modes[i, 0], modes[i, 1]));
				}
				if (!list.Exists(r => r.width == s_Width && r.height == s_Height)) {
					list.Add(Mode(s_Width, s_Height));
				}
				list.Sort((a, b) => a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height));
				return list.ToArray();
			}
		}

		static Resolution Mode(int w, int h) {
			Resolution r = new Resolution();
			r.width = w;
			r.height = h;
			r.refreshRate = 60;
			return r;
		}

		/// <summary>
		/// The new size takes effect at once here; in Unity the switch happens when the current
		/// frame ends, so Screen.width keeps the old value until then.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) {
			s_Width = width;
			s_Height = height;
			s_FullScreen = fullscreen;
		}

		internal static void ResetState() {
			s_Width = 1280;
			s_Height = 720;
			s_Dpi = 96f;
			s_FullScreen = true;
		}
	}

	public class Renderer : Component {
		Material m_Material;
		bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		// The renderer's own material, made on first use.
		public Material material {
			get {
				if (m_Material == null) {
					m_Material = new Material(Shader.Find("Sprites/Default"));
					m_Material.name = name + " (Instance)";
				}
				return m_Material;
			}
			set { m_Material = value; }
		}

		// Seen while enabled, active and its position is inside an active camera's view.
		public bool isVisible {
			get {
				// Only the transform's position is tested against the cameras, unlike Unity, which
				// counts a renderer visible when its bounds are drawn by any camera.
				if (!m_Enabled || m_Destroyed || !gameObject.activeInHierarchy) {
					return false;
				}
				Vector3 p = transform.position;
				int layer = gameObject.layer;
				List<Camera> cams = World.cameras;
				for (int i = 0; i < cams.Count; i++) {
					if (cams[i].Sees(p, layer)) {
						return true;
					}
				}
				return false;
			}
		}
	}

	// Particles are not simulated: the system keeps its settings.
	public sealed class ParticleSystem : Component {
		public ParticleSystem() {
			startColor = Color.white;
			startLifetime = 5f;
			enableEmission = true;
			emissionRate = 10f;
			maxParticles = 1000;
			loop = true;
		}

		public Color startColor { get; set; }
		public float startLifetime { get; set; }
		public bool enableEmission { get; set; }
		public float emissionRate { get; set; }
		public int maxParticles { get; set; }
		public bool loop { get; set; }
		public float time { get; set; }

		public void Play() {
		}

		public void Clear() {
			time = 0f;
		}
	}

	public class Material : Object {
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Material(Shader shader) {
			this.shader = shader;
		}

		public Shader shader { get; set; }

		public void SetTexture(string name, Texture value) {
			m_Textures[name] = value;
		}

		public Texture GetTexture(string name) {
			Texture t;
			return m_Textures.TryGetValue(name, out t) ? t : null;
		}

		internal override Object CloneAsset() {
			Material copy = new Material(shader);
			foreach (KeyValuePair<string, Texture> kv in m_Textures) {
				copy.m_Textures[kv.Key] = kv.Value;
			}
			return copy;
		}
	}

	public sealed class Shader : Object {
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		Shader() {
		}

		// The shader of that name (the same object for the same name).
		public static Shader Find(string name) {
			// Any name, even an unknown or null one, gives a shader here, unlike Unity, which
			// returns null when no shader of that name exists.
			Shader s;
			if (!s_Shaders.TryGetValue(name ?? "", out s)) {
				s = new Shader();
				s.name = name ?? "";
				s_Shaders[s.name] = s;
			}
			return s;
		}
	}

	public class Texture : Object {
		internal int m_Width;
		internal int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed class Texture2D : Texture {
		Color[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) {
		}

		/// <summary>
		/// textureFormat and mipChain are ignored: pixels are always kept as Color values and no
		/// mipmaps exist, unlike Unity, which stores the data in the given format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color[width * height];
			filterMode = FilterMode.Bilinear;
		}

		// Pixels outside the texture are ignored.
		public void SetPixel(int x, int y, Color color) {
			if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) {
				m_Pixels[y * m_Width + x] = color;
			}
		}

		public Color GetPixel(int x, int y) {
			// Out-of-range coordinates are always clamped, whatever wrapMode says, unlike Unity,
			// which clamps or repeats them by the texture's wrap mode.
			x = Math.Max(0, Math.Min(m_Width - 1, x));
			y = Math.Max(0, Math.Min(m_Height - 1, y));
			return m_Pixels[y * m_Width + x];
		}

		// Row by row from the bottom; the array must hold width * height colors.
		public void SetPixels(Color[] colors) {
			if (colors == null || colors.Length != m_Pixels.Length) {
				Debug.LogError("Texture2D.SetPixels: array size does not match texture size.");
				return;
			}
			Array.Copy(colors, m_Pixels, colors.Length);
		}

		// Uploads to the graphics card in the engine; there is none here.
		public void Apply() {
		}

		internal override Object CloneAsset() {
			Texture2D copy = new Texture2D(m_Width, m_Height);
			copy.filterMode = filterMode;
			copy.wrapMode = wrapMode;
			Array.Copy(m_Pixels, copy.m_Pixels, m_Pixels.Length);
			return copy;
		}

		// An uncompressed RGBA PNG of the pixels (top row first, as PNG stores them).
		public byte[] EncodeToPNG() {
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true)) {
				for (int y = m_Height - 1; y >= 0; y--) {
					z.WriteByte(0);
					for (int x = 0; x < m_Width; x++) {
						Color c = m_Pixels[y * m_Width + x];
						z.WriteByte(ToByte(c.r));
						z.WriteByte(ToByte(c.g));
						z.WriteByte(ToByte(c.b));
						z.WriteByte(ToByte(c.a));
					}
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			PutInt(header, 0, m_Width);
			PutInt(header, 4, m_Height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float f) {
			return (byte)Math.Round(Math.Max(0f, Math.Min(1f, f)) * 255f);
		}

		static void PutInt(byte[] b, int at, int v) {
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void WriteChunk(Stream s, string type, byte[] data) {
			byte[] head = new byte[8];
			PutInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) {
				head[4 + i] = (byte)type[i];
			}
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFFu;
			crc = Crc(crc, head, 4, 4);
			crc = Crc(crc, data, 0, data.Length);
			byte[] tail = new byte[4];
			PutInt(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
			s.Write(tail, 0, 4);
		}

		static uint[] s_CrcTable;

		static uint Crc(uint crc, byte[] data, int start, int count) {
			if (s_CrcTable == null) {
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++) {
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					t[n] = c;
				}
				s_CrcTable = t;
			}
			for (int i = start; i < start + count; i++) {
				crc = s_CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc;
		}
	}

	public class TextAsset : Object {
		readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes) {
			m_Bytes = bytes;
		}

		// Decoded as UTF-8 (or as its byte order mark says), without the mark.
		public string text {
			get {
				using (StreamReader r = new StreamReader(new MemoryStream(m_Bytes), System.Text.Encoding.UTF8, true)) {
					return r.ReadToEnd();
				}
			}
		}
	}

	public sealed class AudioListener : Behaviour {
	}

	public sealed class Animation : Behaviour {
	}

	public static class Cursor {
		static bool s_Visible = true;

		public static bool visible {
			get { return s_Visible; }
			set { s_Visible = value; }
		}

		internal static void ResetState() {
			s_Visible = true;
		}
	}

	public static class SystemInfo {
		public static string deviceModel { get { return "Stand-in PC"; } }
	}
}
