using UnityEngine;

/// <summary>
/// Turns points on an object into texture coordinates of its mesh.
/// </summary>
public static class PointsToUvs
{
	/// <summary>
	/// The point's place within the mesh's bounds (x and y, 0 to 1), as the one coordinate of the
	/// point that was hit.
	/// </summary>
	public static Vector2[] VectorsToUvs(Vector3 point, Transform tr)
	{
		Bounds bounds = tr.GetComponent<MeshFilter>().sharedMesh.bounds;
		Vector3 local = tr.InverseTransformPoint(point) - bounds.min;
		return new Vector2[] { new Vector2(local.x / bounds.size.x, local.y / bounds.size.y) };
	}
}
