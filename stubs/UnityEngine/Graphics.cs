// Stand-in for the Unity engine: Graphics.DrawMesh, StaticBatchingUtility.Combine and
// Handheld.StartActivityIndicator. Nothing is drawn, batched or shown: these do nothing.
namespace UnityEngine
{
	public static partial class Graphics
	{
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
	}

	public static partial class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}

	public static partial class Handheld
	{
		public static void StartActivityIndicator() { }
	}
}
