using System.Collections.Generic;
using UnityEngine;

namespace Mivolia.VPaint
{
	/// <summary>
	/// One paint layer: per-object vertex colours and transparency, how they blend onto the layers
	/// below, and the adjustments its action makes.
	/// </summary>
	[System.Serializable]
	public class VPaintLayer
	{
		public VPaintBlendMode blendMode = VPaintBlendMode.SOURCE_ALPHA;
		public float opacity = 1f;
		public VPaintLayerAction action = new VPaintLayerAction();
		public List<VPaintVertexData> paintData = new List<VPaintVertexData>();
	}
}
