/*
 * When Cache is chosen from the component's context menu, copies the shared mesh's tangents and
 * triangles into serialized fields.
 */
using UnityEngine;

public class VertexDataCache : MonoBehaviour
{
	[HideInInspector]
	public Vector4[] tangents;
	[HideInInspector]
	public int[] triangles;

	[ContextMenu("Cache")]
	public void Cache()
	{
		Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
		tangents = mesh.tangents;
		triangles = mesh.triangles;
	}
}
