// Stand-in for UnityEngine's Material, Texture, Texture2D, TextureFormat and Sprite (Unity is not
// available here): nothing is drawn; a material keeps its colour, textures and offsets by property name,
// and Texture2D.LoadImage reads the size of a PNG or JPEG from its header and keeps the bytes.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		/// <summary>The renderer that made this material as its own copy (Renderer.material).</summary>
		internal Renderer owner;
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Color color { get; set; } = Color.white;

		internal Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Texture GetTexture(string name) { return textures.TryGetValue(name, out var t) ? t : null; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out var o) ? o : Vector2.zero; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
	}

	public enum TextureFormat { RGBA32 = 4 }

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		protected Texture() { }
		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
	}

	public sealed class Texture2D : Texture
	{
		/// <summary>The image file given to LoadImage.</summary>
		internal byte[] data;
		Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

		/// <summary>Takes the size from a PNG's IHDR chunk or a JPEG's start-of-frame marker; false for anything else.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null) return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
				return Loaded(data, BigEndian(data, 16, 4), BigEndian(data, 20, 4));
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
				for (int i = 2; i + 9 < data.Length && data[i] == 0xFF;)
				{
					byte marker = data[i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
						return Loaded(data, BigEndian(data, i + 7, 2), BigEndian(data, i + 5, 2));
					i += 2 + BigEndian(data, i + 2, 2);
				}
			return false;
		}

		bool Loaded(byte[] bytes, int w, int h)
		{
			data = bytes;
			m_Width = w;
			m_Height = h;
			return true;
		}

		static int BigEndian(byte[] b, int at, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++) v = v << 8 | b[at + i];
			return v;
		}
	}

	public sealed class Sprite : Object
	{
		Texture2D m_Texture = new Texture2D(2, 2);
		Rect m_Rect = new Rect(0f, 0f, 2f, 2f);
		/// <summary>Pixels in one world unit (the renderer's size on screen).</summary>
		internal float pixelsPerUnit = 100f;
		Sprite() { }

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { m_Texture = texture, m_Rect = rect, pixelsPerUnit = pixelsPerUnit };
		}
	}
}
