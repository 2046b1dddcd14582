// Stand-in for the Unity engine: Collider and its shapes BoxCollider, SphereCollider,
// CapsuleCollider and MeshCollider. Each shape gives world axis-aligned bounds (its local shape
// through the transform's scale, rotation and position); the physics step and the queries in
// Physics.cs test against those bounds.
using System;

namespace UnityEngine
{
	public partial class Collider : Component
	{
		bool enabledValue = true;

		internal override bool IsEnabled { get { return enabledValue; } }
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public bool isTrigger { get; set; }

		public Bounds bounds { get { return WorldBounds(); } }

		// The rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				if (gameObject == null) return null;
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		// Casts against this collider only; a ray that starts inside it does not hit it.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			float d;
			Vector3 normal;
			if (Physics.RayBox(WorldBounds(), ray, distance, out d, out normal))
			{
				hitInfo = new RaycastHit(ray.GetPoint(d), normal, d, this);
				return true;
			}
			hitInfo = new RaycastHit();
			return false;
		}

		// A local box (center, size) through the transform, as the world box that holds it.
		internal Bounds TransformBox(Vector3 center, Vector3 size)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 c = m.MultiplyPoint3x4(center);
			Vector3 e = size * 0.5f;
			Vector3 ext = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				ext[i] = Math.Abs(m[i, 0]) * Math.Abs(e.x) + Math.Abs(m[i, 1]) * Math.Abs(e.y) + Math.Abs(m[i, 2]) * Math.Abs(e.z);
			}
			return new Bounds(c, ext * 2f);
		}
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds WorldBounds() { return TransformBox(center, size); }
	}

	public partial class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
		}
	}

	public partial class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		// The axis of the capsule: 0 is X, 1 is Y, 2 is Z.
		public int direction { get; set; } = 1;

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			int axis = Mathf.Clamp(direction, 0, 2);
			float along = Math.Abs(s[axis]);
			float across = Math.Max(Math.Abs(s[(axis + 1) % 3]), Math.Abs(s[(axis + 2) % 3]));
			float r = Math.Abs(radius) * across;
			float half = Math.Max(0f, Math.Abs(height) * along * 0.5f - r);
			Vector3 local = Vector3.zero;
			local[axis] = 1f;
			Vector3 w = transform.rotation * local;
			Vector3 ext = new Vector3(Math.Abs(w.x) * half + r, Math.Abs(w.y) * half + r, Math.Abs(w.z) * half + r);
			return new Bounds(transform.TransformPoint(center), ext * 2f);
		}
	}

	public partial class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		internal override Bounds WorldBounds()
		{
			if (sharedMesh == null) return base.WorldBounds();
			Bounds b = sharedMesh.bounds;
			return TransformBox(b.center, b.size);
		}
	}
}
