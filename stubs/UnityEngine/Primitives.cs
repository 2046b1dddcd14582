// Stand-in for the Unity engine: GameObject.CreatePrimitive and its built-in meshes. A primitive is
// an object with a MeshFilter holding the shared unit mesh of its kind (a 1x1x1 cube, a sphere of
// radius 0.5, a capsule and a cylinder 2 high, a 10x10 plane facing up, a 1x1 quad facing -z), a
// MeshRenderer with the shared default material, and the matching collider.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject
	{
		static readonly Dictionary<PrimitiveType, Mesh> primitiveMeshes = new Dictionary<PrimitiveType, Mesh>();
		static Material defaultMaterial;

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			Mesh mesh = PrimitiveMesh(type);
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			switch (type)
			{
				case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
				case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
				case PrimitiveType.Capsule:
				case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
				default: go.AddComponent<MeshCollider>().sharedMesh = mesh; break;
			}
			if (!defaultMaterial)
			{
				defaultMaterial = new Material(Shader.Find("Diffuse"));
				defaultMaterial.name = "Default-Diffuse";
			}
			go.AddComponent<MeshRenderer>().sharedMaterial = defaultMaterial;
			return go;
		}

		// One shared mesh per kind, as the engine's built-in meshes are.
		static Mesh PrimitiveMesh(PrimitiveType type)
		{
			if (primitiveMeshes.TryGetValue(type, out Mesh cached) && cached) return cached;
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			List<int> t = new List<int>();
			const int slices = 16;
			switch (type)
			{
				case PrimitiveType.Cube:
					foreach (Vector3 face in new[] { Vector3.back, Vector3.forward, Vector3.left, Vector3.right })
						Quad(v, n, uv, t, face * 0.5f, face, Vector3.up, 0.5f, 0.5f);
					Quad(v, n, uv, t, Vector3.up * 0.5f, Vector3.up, Vector3.forward, 0.5f, 0.5f);
					Quad(v, n, uv, t, Vector3.down * 0.5f, Vector3.down, Vector3.back, 0.5f, 0.5f);
					break;
				case PrimitiveType.Quad:
					Quad(v, n, uv, t, Vector3.zero, Vector3.back, Vector3.up, 0.5f, 0.5f);
					break;
				case PrimitiveType.Plane:
					for (int i = 0; i <= 10; i++)
					{
						for (int j = 0; j <= 10; j++)
						{
							v.Add(new Vector3(i - 5f, 0f, j - 5f));
							n.Add(Vector3.up);
							uv.Add(new Vector2(i / 10f, j / 10f));
						}
					}
					for (int i = 0; i < 10; i++)
					{
						for (int j = 0; j < 10; j++)
						{
							int a = i * 11 + j, b = a + 1, c = a + 11, d = c + 1;
							t.AddRange(new[] { a, b, c, c, b, d });
						}
					}
					break;
				case PrimitiveType.Sphere:
				{
					List<Vector4> p = new List<Vector4>();
					for (int i = 0; i <= 8; i++) p.Add(Arc(Mathf.PI * i / 8f, 0f));
					Lathe(v, n, uv, t, p, slices);
					break;
				}
				case PrimitiveType.Capsule:
				{
					List<Vector4> p = new List<Vector4>();
					for (int i = 0; i <= 4; i++) p.Add(Arc(Mathf.PI * i / 8f, 0.5f));
					for (int i = 4; i <= 8; i++) p.Add(Arc(Mathf.PI * i / 8f, -0.5f));
					Lathe(v, n, uv, t, p, slices);
					break;
				}
				case PrimitiveType.Cylinder:
					Lathe(v, n, uv, t, new List<Vector4> { new Vector4(0.5f, 1f, 1f, 0f), new Vector4(0.5f, -1f, 1f, 0f) }, slices);
					Lathe(v, n, uv, t, new List<Vector4> { new Vector4(0f, 1f, 0f, 1f), new Vector4(0.5f, 1f, 0f, 1f) }, slices);
					Lathe(v, n, uv, t, new List<Vector4> { new Vector4(0.5f, -1f, 0f, -1f), new Vector4(0f, -1f, 0f, -1f) }, slices);
					break;
			}
			Mesh mesh = new Mesh();
			mesh.name = type.ToString();
			mesh.vertices = v.ToArray();
			mesh.normals = n.ToArray();
			mesh.uv = uv.ToArray();
			mesh.triangles = t.ToArray();
			primitiveMeshes[type] = mesh;
			return mesh;
		}

		// A rectangle facing along normal, its "up" side along up; wound clockwise seen from the front.
		static void Quad(List<Vector3> v, List<Vector3> n, List<Vector2> uv, List<int> t, Vector3 center, Vector3 normal, Vector3 up, float halfWidth, float halfHeight)
		{
			Vector3 right = Vector3.Cross(normal, up) * halfWidth, top = up * halfHeight;
			int b = v.Count;
			v.Add(center - right - top); v.Add(center - right + top); v.Add(center + right - top); v.Add(center + right + top);
			uv.Add(new Vector2(0f, 0f)); uv.Add(new Vector2(0f, 1f)); uv.Add(new Vector2(1f, 0f)); uv.Add(new Vector2(1f, 1f));
			for (int i = 0; i < 4; i++) n.Add(normal);
			t.AddRange(new[] { b, b + 1, b + 2, b + 2, b + 1, b + 3 });
		}

		// A point of a half circle of radius 0.5 at angle theta from the top, raised by y: (radius, y, normal radial, normal y).
		static Vector4 Arc(float theta, float y)
		{
			float s = Mathf.Sin(theta), c = Mathf.Cos(theta);
			return new Vector4(0.5f * s, y + 0.5f * c, s, c);
		}

		// Turns a profile (top to bottom) around the y axis.
		static void Lathe(List<Vector3> v, List<Vector3> n, List<Vector2> uv, List<int> t, List<Vector4> profile, int slices)
		{
			int b = v.Count, ring = slices + 1;
			for (int i = 0; i < profile.Count; i++)
			{
				Vector4 p = profile[i];
				for (int k = 0; k <= slices; k++)
				{
					float phi = 2f * Mathf.PI * k / slices;
					Vector3 dir = new Vector3(Mathf.Cos(phi), 0f, Mathf.Sin(phi));
					v.Add(dir * p.x + Vector3.up * p.y);
					n.Add((dir * p.z + Vector3.up * p.w).normalized);
					uv.Add(new Vector2((float)k / slices, 1f - (float)i / (profile.Count - 1)));
				}
			}
			for (int i = 0; i + 1 < profile.Count; i++)
			{
				for (int k = 0; k < slices; k++)
				{
					int a = b + i * ring + k, c = a + 1, lower = a + ring, d = lower + 1;
					if (profile[i].x > 0f) t.AddRange(new[] { a, c, lower });
					if (profile[i + 1].x > 0f) t.AddRange(new[] { c, d, lower });
				}
			}
		}
	}
}
