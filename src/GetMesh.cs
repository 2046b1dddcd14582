using UnityEngine;

/// <summary>
/// Builds simple meshes in code.
/// </summary>
public static class GetMesh
{
	/// <summary>
	/// Fills mesh with a unit quad in the xy plane, centred on the origin and facing -z, and
	/// returns it.
	/// </summary>
	public static Mesh Basic48Mesh(ref Mesh mesh)
	{
		mesh.vertices	=	new Vector3[]
		{
			new Vector3(-0.5f, -0.5f, 0),
			new Vector3(-0.5f,  0.5f, 0),
			new Vector3( 0.5f,  0.5f, 0),
			new Vector3( 0.5f, -0.5f, 0)
		};
		mesh.uv			=	new Vector2[]
		{
			new Vector2(0, 0),
			new Vector2(0, 1),
			new Vector2(1, 1),
			new Vector2(1, 0)
		};
		mesh.triangles	=	new int[] { 0, 1, 2, 0, 2, 3 };
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}
}
