// Stand-in for the Unity engine: Physics. The queries (Raycast, RaycastAll, Linecast,
// OverlapSphere) test the enabled colliders of active scene objects by their world axis-aligned
// bounds, with layer masks. Simulate is the fixed step that Engine.Step runs: it moves the
// rigidbodies, then finds the overlapping pairs (at least one side with a rigidbody, their layers
// not ignored by IgnoreLayerCollision, the project's layer collision matrix), pushes a
// dynamic body out of a static collider along the axis of least penetration and sends
// OnTriggerEnter/Stay/Exit and OnCollisionEnter/Stay/Exit to both sides.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;

		static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get; set; } = defaultGravity;

		// A touching pair, a having the lower instance id; normal points from b towards a.
		class Contact
		{
			public Collider a, b;
			public Rigidbody bodyA, bodyB;
			public bool trigger, touched;
			public Vector3 point, normal, relative;
		}
		enum Phase { Enter, Stay, Exit }
		struct Pending { public Phase phase; public Contact contact; }

		static readonly List<Contact> contacts = new List<Contact>();
		static readonly Dictionary<long, Contact> contactByPair = new Dictionary<long, Contact>();

		// bit b of ignoredLayers[a]: layers a and b do not meet
		static readonly int[] ignoredLayers = new int[32];

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignoredLayers[layer1] |= 1 << layer2;
			ignoredLayers[layer2] |= 1 << layer1;
		}

		internal static void ResetState()
		{
			Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
			contacts.Clear();
			contactByPair.Clear();
			gravity = defaultGravity;
		}

		// ---- queries ----

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}
		// The nearest hit along the ray within distance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in LiveColliders(layerMask))
			{
				RaycastHit h;
				if (c.Raycast(ray, out h, distance) && (!found || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}

		// Every hit along the ray within distance, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders(layerMask))
			{
				RaycastHit h;
				if (c.Raycast(ray, out h, distance)) hits.Add(h);
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(new Ray(origin, direction), distance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
		}

		// The colliders whose bounds touch the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in LiveColliders(layerMask))
			{
				if (c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		// Enabled colliders on active scene objects whose layer is in the mask.
		static List<Collider> LiveColliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
				{
					if (c is Collider col && col.enabled && !col.destroyed) list.Add(col);
				}
			}
			return list;
		}

		// Slab test of a ray against a box: where it enters (not from inside) and the face it enters by.
		internal static bool RayBox(Bounds box, Ray ray, float maxDistance, out float distance, out Vector3 normal)
		{
			Vector3 o = ray.origin, d = ray.direction, lo = box.min, hi = box.max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			float side = 0f;
			distance = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tmin) { tmin = t1; axis = i; side = d[i] > 0f ? -1f : 1f; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f || tmin > maxDistance) return false;
			distance = tmin;
			normal[axis] = side;
			return true;
		}

		// ---- the fixed step ----

		internal static void Simulate(float dt)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c is Rigidbody rb && !rb.destroyed) rb.Integrate(dt);
				}
			}

			List<Collider> cols = LiveColliders(AllLayers);
			int n = cols.Count;
			Bounds[] boxes = new Bounds[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				boxes[i] = cols[i].WorldBounds();
				bodies[i] = cols[i].attachedRigidbody;
			}

			foreach (Contact k in contacts) k.touched = false;
			List<Pending> events = new List<Pending>();
			for (int i = 0; i < n; i++)
			{
				for (int j = i + 1; j < n; j++)
				{
					int ia = i, ib = j;
					if (cols[ia].id > cols[ib].id) { ia = j; ib = i; }
					Rigidbody ra = bodies[ia], rb = bodies[ib];
					if (ra == null && rb == null || ra == rb) continue;
					if ((ignoredLayers[cols[ia].gameObject.layer] & 1 << cols[ib].gameObject.layer) != 0) continue;
					if (!boxes[ia].Intersects(boxes[ib])) continue;
					bool trigger = cols[ia].isTrigger || cols[ib].isTrigger;
					bool dynA = ra != null && ra.IsDynamic, dynB = rb != null && rb.IsDynamic;
					if (!trigger && !dynA && !dynB) continue;

					Vector3 normal, point;
					float depth;
					Penetration(boxes[ia], boxes[ib], out normal, out depth, out point);
					Vector3 relative = Velocity(rb) - Velocity(ra);
					if (!trigger)
					{
						if (dynA && !dynB) PushOut(ra, normal, depth, bodies, boxes);
						else if (dynB && !dynA) PushOut(rb, -normal, depth, bodies, boxes);
					}

					long key = ((long)cols[ia].id << 32) | (uint)cols[ib].id;
					Contact k;
					if (contactByPair.TryGetValue(key, out k) && k.trigger != trigger)
					{
						events.Add(new Pending { phase = Phase.Exit, contact = k });
						contacts.Remove(k);
						contactByPair.Remove(key);
						k = null;
					}
					if (k == null)
					{
						k = new Contact { a = cols[ia], b = cols[ib], trigger = trigger };
						contacts.Add(k);
						contactByPair[key] = k;
						events.Add(new Pending { phase = Phase.Enter, contact = k });
						if (!trigger)
						{
							if (dynA) ra.Wake();
							if (dynB) rb.Wake();
						}
					}
					else
					{
						events.Add(new Pending { phase = Phase.Stay, contact = k });
					}
					k.touched = true;
					k.bodyA = ra;
					k.bodyB = rb;
					k.point = point;
					k.normal = normal;
					k.relative = relative;
				}
			}
			foreach (Contact k in contacts.ToArray())
			{
				if (k.touched) continue;
				k.relative = Velocity(k.bodyB) - Velocity(k.bodyA);
				events.Add(new Pending { phase = Phase.Exit, contact = k });
				contacts.Remove(k);
				contactByPair.Remove(((long)k.a.id << 32) | (uint)k.b.id);
			}

			foreach (Pending e in events) Dispatch(e.phase, e.contact);
		}

		static Vector3 Velocity(Rigidbody rb) { return rb == null || rb.isKinematic ? Vector3.zero : rb.velocity; }

		// The overlap of two boxes: the axis of least penetration (normal from b towards a), its
		// depth, and the centre of the overlapping region as the contact point.
		static void Penetration(Bounds a, Bounds b, out Vector3 normal, out float depth, out Vector3 point)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			Vector3 lo = Vector3.Max(amin, bmin), hi = Vector3.Min(amax, bmax);
			point = (lo + hi) * 0.5f;
			int axis = 0;
			depth = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float overlap = hi[i] - lo[i];
				if (overlap < depth) { depth = overlap; axis = i; }
			}
			normal = Vector3.zero;
			normal[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
			// The point lies on b's face that a presses into.
			point[axis] = normal[axis] > 0f ? bmax[axis] : bmin[axis];
		}

		// Moves a dynamic body out of a static collider along normal and stops its motion into the surface.
		static void PushOut(Rigidbody body, Vector3 normal, float depth, Rigidbody[] bodies, Bounds[] boxes)
		{
			Vector3 shift = normal * depth;
			body.transform.position += shift;
			body.StopInto(normal);
			for (int i = 0; i < bodies.Length; i++)
			{
				if (bodies[i] == (object)body) boxes[i].center += shift;
			}
		}

		static void Dispatch(Phase phase, Contact k)
		{
			if (k.trigger)
			{
				string name = "OnTrigger" + phase;
				SendTo(k.a, k.bodyA, name, k.b);
				SendTo(k.b, k.bodyB, name, k.a);
				return;
			}
			string message = "OnCollision" + phase;
			bool exit = phase == Phase.Exit;
			ContactPoint[] forA = exit ? new ContactPoint[0] : new[] { new ContactPoint(k.point, k.normal, k.a, k.b) };
			ContactPoint[] forB = exit ? new ContactPoint[0] : new[] { new ContactPoint(k.point, -k.normal, k.b, k.a) };
			SendTo(k.a, k.bodyA, message, new Collision(k.b, k.bodyB, k.relative, forA));
			SendTo(k.b, k.bodyB, message, new Collision(k.a, k.bodyA, -k.relative, forB));
		}

		// To the scripts of the collider's object and of its rigidbody's object, when those are still in the scene.
		static void SendTo(Collider c, Rigidbody body, string message, object arg)
		{
			GameObject go = c.gameObject;
			if (go != null && go.activeInHierarchy) Engine.SendToObject(go, message, arg);
			if (!ReferenceEquals(body, null) && body.gameObject != go && body.gameObject != null && body.gameObject.activeInHierarchy)
			{
				Engine.SendToObject(body.gameObject, message, arg);
			}
		}
	}
}
