// Stand-in for the Unity engine: rendering, animation, particles and physics only keep their values;
// textures, sprites and materials are blank.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { ARGB32, RGBA32 }

	public sealed class Texture2D : Texture
	{
		/// <summary>無い画像の代わり (空の画像)</summary>
		Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// The format and mipmap arguments are ignored here, while Unity stores the pixels in that
		/// format, with or without mip levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		Color[] pixels;
		Color[] Pixels { get { return pixels ?? (pixels = new Color[width * height]); } }
		public Color[] GetPixels() { return GetPixels(0, 0, width, height); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					if (x + i >= 0 && x + i < width && y + j >= 0 && y + j < height) block[j * blockWidth + i] = Pixels[(y + j) * width + x + i];
			return block;
		}
		/// <summary>
		/// Coordinates outside the texture are dropped here, while Unity's SetPixel clamps or
		/// repeats them by the texture's wrap mode.
		/// </summary>
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && x < width && y >= 0 && y < height) Pixels[y * width + x] = color; }
		public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					if (j * blockWidth + i < colors.Length) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		/// <summary>描画しないので何もしない</summary>
		public void Apply() { }
	}

	public sealed class Sprite : Object
	{
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, while Unity's Shader.Find gives null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get; set; } = Color.white;
		public int renderQueue { get; set; } = -1;
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
	}

	public class Renderer : Component
	{
		public Material material { get; set; } = new Material();
		public int sortingOrder { get; set; }
		public bool enabled { get; set; } = true;
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class Camera : Behaviour
	{
		public float depth { get; set; }
	}

	/// <summary>アニメーションは再生しない: パラメータを保持するだけ (アニメーションイベントはコンソールの send)</summary>
	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float startSize { get; set; } = 1f;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size { get; set; }
	}
}
