using System.Collections.Generic;
using UnityEngine;

namespace Mivolia.VPaint
{
	/// <summary>
	/// Blends a list of layers, bottom first, onto an opaque white base for one object.
	/// </summary>
	public class VPaintLayerBlender
	{
		List<VPaintLayer> layers;

		public VPaintLayerBlender(List<VPaintLayer> layers)
		{
			this.layers = layers;
		}

		public Color[] GetBlendedColors(VPaintObject obj)
		{
			return GetBlendedColors(obj, obj.mesh.vertexCount);
		}

		/// <summary>
		/// The blended transparency ends up in each colour's alpha. Data whose arrays do not match
		/// the vertex count is left out.
		/// </summary>
		public Color[] GetBlendedColors(Object colorer, int vertexCount)
		{
			Color[] colors = new Color[vertexCount];
			float[] transparency = new float[vertexCount];
			for (int i = 0; i < vertexCount; i++)
			{
				colors[i] = Color.white;
				transparency[i] = 1f;
			}
			foreach (VPaintLayer layer in layers)
			{
				foreach (VPaintVertexData data in layer.paintData)
				{
					if (data.colorer != colorer || data.colors == null || data.colors.Length != vertexCount
						|| (data.transparency != null && data.transparency.Length != vertexCount))
						continue;
					VPaintUtility.MergeColors(data.colors, data.transparency, colors, transparency, layer.blendMode, layer.opacity, true, true, true, true);
				}
			}
			for (int i = 0; i < vertexCount; i++)
				colors[i].a = transparency[i];
			return colors;
		}
	}
}
