using UnityEngine;

namespace Mivolia.VPaint
{
	/// <summary>
	/// A paintable object: its MeshFilter's mesh gets the blended vertex colours.
	/// </summary>
	public class VPaintObject : MonoBehaviour, IVPaintIdentifier
	{
		public Mesh mesh
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				return filter ? filter.mesh : null;
			}
		}

		/// <summary>
		/// A static object's mesh is batched while playing, so its colours cannot change then.
		/// </summary>
		public void RenderVertexData(Color[] colors)
		{
			if (gameObject.isStatic && Application.isPlaying)
				throw new VPaintObjectNotDynamicException();
			mesh.colors = colors;
		}
	}
}
