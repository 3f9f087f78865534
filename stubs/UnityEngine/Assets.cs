// Stand-in for Unity's asset types (engine stand-in): Texture/Texture2D (real pixel buffer, PNG encoding), RenderTexture, Sprite, Material, Shader, Font. Nothing is drawn: ReadPixels fills with the camera's background colour.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RGB565 = 4, ARGB4444 = 5 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		Color32[] px;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { base.width = Math.Max(1, width); base.height = Math.Max(1, height); this.format = format; }
		Color32[] P => px ?? (px = Enumerable.Repeat(new Color32(255, 255, 255, 255), width * height).ToArray());

		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) P[y * width + x] = c; }
		public Color[] GetPixels(int x, int y, int w, int h)
		{
			if (x < 0 || y < 0 || x + w > width || y + h > height) throw new ArgumentException("Texture rectangle is out of bounds");
			var r = new Color[w * h];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = P[(y + j) * width + x + i];
			return r;
		}
		public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
		public void SetPixels(int x, int y, int w, int h, Color[] colors)
		{
			if (colors == null || colors.Length < w * h) throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
		}
		/// <summary>
		/// This does nothing, since the pixels live only in this array; Unity uploads them to the
		/// GPU here.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
		/// <summary>
		/// The pixels are dropped and come back white on next use, because P refills a null buffer.
		/// </summary>
		public bool Resize(int w, int h) { width = Math.Max(1, w); height = Math.Max(1, h); px = null; return true; }

		// Reads the "screen" (or RenderTexture.active): nothing is drawn, so the area takes the main camera's background colour.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			var cam = Camera.main;
			Color32 bg = cam != null ? cam.backgroundColor : Color.black; bg.a = 255;
			for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, bg);
		}

		public byte[] EncodeToPNG()
		{
			var ms = new MemoryStream();
			ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var hdr = new byte[13];
			BE(hdr, 0, width); BE(hdr, 4, height); hdr[8] = 8; hdr[9] = 6;
			Chunk(ms, "IHDR", hdr);
			var raw = new byte[(width * 4 + 1) * height];
			for (int y = 0; y < height; y++)
			{
				int o = y * (width * 4 + 1); raw[o++] = 0;
				for (int x = 0; x < width; x++) { var c = P[(height - 1 - y) * width + x]; raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a; }
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
			Chunk(ms, "IDAT", z.ToArray());
			Chunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}

		// Reads a PNG's size (pixels are not decoded and stay white); other data is refused.
		public bool LoadImage(byte[] data, bool markNonReadable = false)
		{
			// Any data that starts with the PNG signature's first two bytes is accepted, and its
			// width and height are read big-endian from the IHDR chunk at bytes 16-23; Unity also
			// decodes JPG and fills in the pixels.
			if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80) return false;
			Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
			return true;
		}

		static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var len = new byte[4]; BE(len, 0, data.Length); s.Write(len, 0, 4);
			var td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(td, 0, td.Length);
			uint crc = 0xFFFFFFFF;
			foreach (var b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			var cb = new byte[4]; BE(cb, 0, (int)~crc); s.Write(cb, 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { base.width = width; base.height = height; this.depth = depth; this.format = format; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
		{
			if (texture == null) throw new ArgumentNullException(nameof(texture));
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		}
		// A blank 100x100 sprite (1x1 world unit) named after an asset path's last part or a field.
		internal static Sprite Placeholder(string name)
		{
			var s = Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
			s.name = name;
			return s;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// This always gives a new shader with that name, unlike Unity, which gives null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string n, Color c) => props[n] = c;
		public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}
}
