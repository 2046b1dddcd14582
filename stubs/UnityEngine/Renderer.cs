// Stand-in for the Unity engine: Renderer, MeshRenderer, LineRenderer and MaterialPropertyBlock.
// Nothing is drawn. A renderer keeps its materials (material gives it its own copy of the shared
// one on first use, as the engine does), has world bounds from its mesh, and is tested against the
// main camera's view each frame: OnBecameVisible/OnBecameInvisible go to the object's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class MaterialPropertyBlock
	{
		internal Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetColor(string name, Color value) { values[name] = value; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public void SetVector(string name, Vector4 value) { values[name] = value; }
		public void SetTexture(string name, Texture value) { values[name] = value; }
		public void Clear() { values.Clear(); }
	}

	public partial class Renderer : Component
	{
		Material[] mats = new Material[0];
		Dictionary<string, object> block = new Dictionary<string, object>();
		bool visible;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public bool isVisible { get { return visible; } }

		internal override void OnCloned()
		{
			mats = (Material[])mats.Clone();
			block = new Dictionary<string, object>(block);
			visible = false;
		}

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set
			{
				if (mats.Length == 0) mats = new Material[1];
				mats[0] = value;
			}
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// The renderer's own copy of the shared material, made on first use.
		public Material material
		{
			get { return mats.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < mats.Length; i++) Own(i);
				return (Material[])mats.Clone();
			}
			set { sharedMaterials = value; }
		}
		Material Own(int i)
		{
			Material m = mats[i];
			if (!m || m.instanceOwner == this) return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.instanceOwner = this;
			mats[i] = copy;
			return copy;
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			block = properties == null ? new Dictionary<string, object>() : new Dictionary<string, object>(properties.values);
		}

		public Bounds bounds { get { return WorldBounds(); } }

		// The mesh's bounds through the transform; without a mesh, an empty box at the position.
		internal virtual Bounds WorldBounds()
		{
			MeshFilter f = gameObject.GetComponent<MeshFilter>();
			Mesh m = f != null ? f.sharedMesh : null;
			if (!m) return new Bounds(transform.position, Vector3.zero);
			return Through(m.bounds, transform.localToWorldMatrix);
		}

		internal static Bounds Through(Bounds b, Matrix4x4 m)
		{
			Vector3 c = m.MultiplyPoint3x4(b.center), e = b.extents;
			Vector3 ext = new Vector3(
				Mathf.Abs(m.m00) * e.x + Mathf.Abs(m.m01) * e.y + Mathf.Abs(m.m02) * e.z,
				Mathf.Abs(m.m10) * e.x + Mathf.Abs(m.m11) * e.y + Mathf.Abs(m.m12) * e.z,
				Mathf.Abs(m.m20) * e.x + Mathf.Abs(m.m21) * e.y + Mathf.Abs(m.m22) * e.z);
			return new Bounds(c, ext * 2f);
		}

		// Run by Engine.Step after LateUpdate: each renderer of the active scene is tested against the
		// main camera's view; a change sends OnBecameVisible/OnBecameInvisible to the object's scripts.
		// A disabled renderer is not drawn, so it counts as not visible.
		internal static void CheckVisibility()
		{
			Camera cam = Camera.main;
			foreach (GameObject go in Engine.SceneObjects())
			{
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is Renderer r) || r.destroyed) continue;
					if (!active) { r.visible = false; continue; }
					bool now = r.enabled && cam != null && cam.Sees(r.WorldBounds());
					if (now == r.visible) continue;
					r.visible = now;
					Engine.SendToObject(go, now ? "OnBecameVisible" : "OnBecameInvisible", null);
				}
			}
		}
	}

	public partial class MeshRenderer : Renderer
	{
	}

	public partial class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];
		float widthStart = 1f, widthEnd = 1f;

		public bool useWorldSpace { get; set; } = true;

		internal override void OnCloned()
		{
			base.OnCloned();
			points = (Vector3[])points.Clone();
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= points.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			points[index] = position;
		}
		public void SetWidth(float start, float end) { widthStart = start; widthEnd = end; }
		public void SetColors(Color start, Color end) { }

		internal override Bounds WorldBounds()
		{
			if (points.Length == 0) return new Bounds(transform.position, Vector3.zero);
			Matrix4x4 m = useWorldSpace ? Matrix4x4.identity : transform.localToWorldMatrix;
			Bounds b = new Bounds(m.MultiplyPoint3x4(points[0]), Vector3.zero);
			foreach (Vector3 p in points) b.Encapsulate(m.MultiplyPoint3x4(p));
			b.Expand(Mathf.Max(widthStart, widthEnd));
			return b;
		}
	}
}
