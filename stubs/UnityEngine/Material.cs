// Stand-in for the Unity engine: Material and Shader. A material keeps its named properties
// (colors, floats, textures, vectors, texture offsets and scales); color is "_Color" and
// mainTexture "_MainTex", as in the engine's shaders. Shader.Find gives one named shader per name.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		// The queue the shader declares; Geometry (2000) unless the host says otherwise.
		public int renderQueue { get; internal set; } = 2000;

		public static Shader Find(string name)
		{
			if (name == null) return null;
			if (!found.TryGetValue(name, out Shader s) || !s)
			{
				s = new Shader();
				s.name = name;
				found[name] = s;
			}
			return s;
		}
	}

	public partial class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		int queue = -1;
		// The renderer that made this material as its own copy (Renderer.material), as the engine records it.
		internal Renderer instanceOwner;

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			// The main color of the engine's shaders starts white.
			colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			CopyPropertiesFromMaterial(source);
		}

		public void CopyPropertiesFromMaterial(Material source)
		{
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
			queue = source.queue;
		}

		internal override void OnCloned()
		{
			instanceOwner = null;
			CopyPropertiesFromMaterial(this);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		// -1 means the shader's queue, as in the engine.
		public int renderQueue
		{
			get { return queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000; }
			set { queue = value; }
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName)
		{
			return colors.TryGetValue(propertyName, out Color c) ? c : new Color(0f, 0f, 0f, 0f);
		}
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName)
		{
			return floats.TryGetValue(propertyName, out float f) ? f : 0f;
		}
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public Texture GetTexture(string propertyName)
		{
			return textures.TryGetValue(propertyName, out Texture t) ? t : null;
		}
		public void SetVector(string propertyName, Vector4 value) { vectors[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName)
		{
			return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero;
		}
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName)
		{
			return scales.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.one;
		}
	}
}
