// Stand-in for the Unity engine: Camera and Screen. Nothing is drawn, but a camera projects for
// real: it looks along its transform's +z, perspective (fieldOfView) or orthographic
// (orthographicSize), through its viewport rect on a screen of Screen.width x Screen.height
// pixels, for the Screen/Viewport/World conversions, the rays and the renderers' visibility test.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Screen
	{
		static int widthValue = 480, heightValue = 800;

		public static int width { get { return widthValue; } }
		public static int height { get { return heightValue; } }

		// The start and the tests set the screen size through this, as a player sets it on a desktop.
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			widthValue = width;
			heightValue = height;
		}
	}

	public partial class Camera : Behaviour
	{
		// Cameras enabled on active objects, in the order they were enabled.
		static readonly List<Camera> enabledCameras = new List<Camera>();

		Rect viewport = new Rect(0f, 0f, 1f, 1f);
		float fixedAspect = -1f;

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;

		internal override void DoEnable() { base.DoEnable(); if (!enabledCameras.Contains(this)) enabledCameras.Add(this); }
		internal override void DoDisable() { base.DoDisable(); enabledCameras.Remove(this); }

		static List<Camera> Live()
		{
			enabledCameras.RemoveAll(c => c.destroyed || c.gameObject.destroyed);
			return enabledCameras.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
		}

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Live()) if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera[] allCameras { get { return Live().ToArray(); } }

		// The viewport rect, kept inside 0..1 as the engine does.
		public Rect rect
		{
			get { return viewport; }
			set
			{
				float x0 = Mathf.Clamp01(value.xMin), y0 = Mathf.Clamp01(value.yMin);
				float x1 = Mathf.Clamp01(value.xMax), y1 = Mathf.Clamp01(value.yMax);
				viewport = new Rect(x0, y0, Mathf.Max(0f, x1 - x0), Mathf.Max(0f, y1 - y0));
			}
		}
		public Rect pixelRect
		{
			get { return new Rect(viewport.x * Screen.width, viewport.y * Screen.height, viewport.width * Screen.width, viewport.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public float aspect
		{
			get
			{
				if (fixedAspect > 0f) return fixedAspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { fixedAspect = value; }
		}

		// ---- projection ----

		// Camera space: x right, y up, z the distance in front of the camera (scale does not count).
		Vector3 ToView(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromView(Vector3 view) { return transform.position + transform.rotation * view; }

		// Half the height of the view at distance z.
		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = ToView(position);
			float hh = HalfHeight(v.z), hw = hh * aspect;
			return new Vector3(0.5f + 0.5f * v.x / hw, 0.5f + 0.5f * v.y / hh, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeight(position.z), hw = hh * aspect;
			return FromView(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		// A ray from the near plane through the point (straight ahead for an orthographic camera).
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, dir);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		// Whether a world box reaches into the view volume: it is out when all its corners lie
		// outside one of the six planes.
		internal bool Sees(Bounds b)
		{
			Vector3 min = b.min, max = b.max;
			Vector3[] v = new Vector3[8];
			for (int i = 0; i < 8; i++)
			{
				v[i] = ToView(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z));
			}
			float ty = orthographic ? 0f : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), tx = ty * aspect;
			float hh = orthographicSize, hw = hh * aspect;
			for (int plane = 0; plane < 6; plane++)
			{
				bool allOut = true;
				foreach (Vector3 p in v)
				{
					float inside;
					switch (plane)
					{
						case 0: inside = p.z - nearClipPlane; break;
						case 1: inside = farClipPlane - p.z; break;
						case 2: inside = (orthographic ? hw : p.z * tx) - p.x; break;
						case 3: inside = (orthographic ? hw : p.z * tx) + p.x; break;
						case 4: inside = (orthographic ? hh : p.z * ty) - p.y; break;
						default: inside = (orthographic ? hh : p.z * ty) + p.y; break;
					}
					if (inside >= 0f) { allOut = false; break; }
				}
				if (allOut) return false;
			}
			return true;
		}
	}
}
