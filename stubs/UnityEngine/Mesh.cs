// Stand-in for the Unity engine: Mesh, MeshFilter and CombineInstance. A mesh keeps its vertex
// arrays (copied on get and set, as the engine does) and its submeshes' triangles, computes its
// bounds and normals, and CombineMeshes really combines. MeshFilter.mesh gives the filter its own
// copy of the shared mesh on first use.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public sealed partial class Mesh : Object
	{
		// Arrays are never changed in place, only replaced, so copies of a mesh may share them.
		Vector3[] verts = new Vector3[0];
		Vector3[] norms = new Vector3[0];
		Vector4[] tans = new Vector4[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };
		Bounds box;
		// The MeshFilter that made this mesh as its own copy (MeshFilter.mesh).
		internal MeshFilter instanceOwner;

		public Mesh() { }

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name;
			m.verts = verts; m.norms = norms; m.tans = tans; m.uvs = uvs; m.cols = cols;
			m.subMeshes = new List<int[]>(subMeshes);
			m.box = box;
			return m;
		}

		internal override void OnCloned()
		{
			subMeshes = new List<int[]>(subMeshes);
			instanceOwner = null;
		}

		// A normal goes through the inverse transpose of the matrix.
		static Vector3 NormalThrough(Matrix4x4 inv, Vector3 n)
		{
			return new Vector3(
				inv.m00 * n.x + inv.m10 * n.y + inv.m20 * n.z,
				inv.m01 * n.x + inv.m11 * n.y + inv.m21 * n.z,
				inv.m02 * n.x + inv.m12 * n.y + inv.m22 * n.z).normalized;
		}

		static T[] Dup<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Dup(verts); } set { verts = Dup(value); RecalculateBounds(); } }
		public Vector3[] normals { get { return Dup(norms); } set { norms = Dup(value); } }
		public Vector4[] tangents { get { return Dup(tans); } set { tans = Dup(value); } }
		public Vector2[] uv { get { return Dup(uvs); } set { uvs = Dup(value); } }
		public Color[] colors { get { return Dup(cols); } set { cols = Dup(value); } }

		// All submeshes' triangles in one list; setting makes a single submesh.
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] t in subMeshes) all.AddRange(t);
				return all.ToArray();
			}
			set
			{
				subMeshes = new List<int[]> { Dup(value) };
				RecalculateBounds();
			}
		}

		public int vertexCount { get { return verts.Length; } }
		internal int[] SubMesh(int index) { return Dup(subMeshes[index]); }

		public Bounds bounds { get { return box; } set { box = value; } }

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { box = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = verts[0], max = verts[0];
			foreach (Vector3 v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			box = new Bounds((min + max) * 0.5f, max - min);
		}

		// Each vertex gets the normalized sum of the (area-weighted) normals of the triangles using it.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			foreach (int[] tris in subMeshes)
			{
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					int a = tris[i], b = tris[i + 1], c = tris[i + 2];
					if (a >= verts.Length || b >= verts.Length || c >= verts.Length) continue;
					Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
					n[a] += face; n[b] += face; n[c] += face;
				}
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}

		public void Clear()
		{
			verts = new Vector3[0]; norms = new Vector3[0]; tans = new Vector4[0];
			uvs = new Vector2[0]; cols = new Color[0];
			subMeshes = new List<int[]> { new int[0] };
			box = new Bounds(Vector3.zero, Vector3.zero);
		}

		// Only a hint to the engine's GPU upload.
		public void MarkDynamic() { }

		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<CombineInstance> parts = new List<CombineInstance>();
			foreach (CombineInstance ci in combine) if (ci.mesh) parts.Add(ci);
			bool anyNormals = false, anyTangents = false, anyUv = false, anyColors = false;
			foreach (CombineInstance ci in parts)
			{
				anyNormals |= ci.mesh.norms.Length > 0; anyTangents |= ci.mesh.tans.Length > 0;
				anyUv |= ci.mesh.uvs.Length > 0; anyColors |= ci.mesh.cols.Length > 0;
			}
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector4> t = new List<Vector4>();
			List<Vector2> u = new List<Vector2>();
			List<Color> c = new List<Color>();
			List<int> merged = new List<int>();
			List<int[]> separate = new List<int[]>();
			foreach (CombineInstance ci in parts)
			{
				Mesh m = ci.mesh;
				int offset = v.Count;
				Matrix4x4 mat = useMatrices ? ci.transform : Matrix4x4.identity;
				Matrix4x4 inv = mat.inverse;
				for (int i = 0; i < m.verts.Length; i++)
				{
					v.Add(mat.MultiplyPoint(m.verts[i]));
					if (anyNormals) n.Add(i < m.norms.Length ? NormalThrough(inv, m.norms[i]) : Vector3.zero);
					if (anyTangents)
					{
						Vector4 tan = i < m.tans.Length ? m.tans[i] : Vector4.zero;
						Vector3 dir = mat.MultiplyVector(new Vector3(tan.x, tan.y, tan.z)).normalized;
						t.Add(new Vector4(dir.x, dir.y, dir.z, tan.w));
					}
					if (anyUv) u.Add(i < m.uvs.Length ? m.uvs[i] : Vector2.zero);
					if (anyColors) c.Add(i < m.cols.Length ? m.cols[i] : Color.white);
				}
				int sub = Mathf.Clamp(ci.subMeshIndex, 0, m.subMeshes.Count - 1);
				int[] src = m.subMeshes[sub];
				int[] tris = new int[src.Length];
				for (int i = 0; i < src.Length; i++) tris[i] = src[i] + offset;
				if (mergeSubMeshes) merged.AddRange(tris); else separate.Add(tris);
			}
			verts = v.ToArray(); norms = n.ToArray(); tans = t.ToArray();
			uvs = u.ToArray(); cols = c.ToArray();
			subMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : separate;
			if (subMeshes.Count == 0) subMeshes.Add(new int[0]);
			RecalculateBounds();
		}
	}

	public sealed partial class MeshFilter : Component
	{
		public Mesh sharedMesh;

		// The filter's own copy of the shared mesh, made on first use, as the engine does.
		public Mesh mesh
		{
			get
			{
				if (!sharedMesh)
				{
					sharedMesh = new Mesh();
					sharedMesh.instanceOwner = this;
				}
				else if (sharedMesh.instanceOwner != this)
				{
					Mesh copy = sharedMesh.Copy();
					copy.name = sharedMesh.name + " Instance";
					copy.instanceOwner = this;
					sharedMesh = copy;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}
}
