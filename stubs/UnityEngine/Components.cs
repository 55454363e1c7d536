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

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public sealed class Sprite : Object
	{
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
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
		public Vector3 center { get; set; }
	}
}
