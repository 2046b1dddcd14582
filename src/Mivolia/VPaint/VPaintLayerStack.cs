/*
 * Holds an ordered list of paint layers and the index of the selected one. Sanitize repairs the
 * list in place: it fills in missing actions and data lists, drops unusable entries and keeps the
 * index in range. Collapse runs Sanitize first, then uses VPaintLayerBlender to blend all layers
 * into a single NORMAL layer. VPaintVertexData ties one object's per-vertex colours and optional
 * transparency to that object through colorer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Mivolia.VPaint
{

	[System.Serializable]
	public class VPaintLayerStack
	{
		public List<VPaintLayer> layers;
		public int currentLayer;

		public void Clear()
		{
			// After this, currentLayer 0 points at no layer until one is added.
			layers = new List<VPaintLayer>();
			currentLayer = 0;
		}

		/// <summary>
		/// Replaces the stack by one layer holding each object's blended result.
		/// </summary>
		public void Collapse()
		{
			Sanitize();
			if (layers.Count == 0)
				return;
			VPaintLayerBlender blender = new VPaintLayerBlender(layers);
			VPaintLayer merged = new VPaintLayer();
			merged.blendMode = VPaintBlendMode.NORMAL;
			foreach (VPaintLayer layer in layers)
			{
				foreach (VPaintVertexData data in layer.paintData)
				{
					// An object painted on several layers is blended only once, at its first
					// appearance.
					if (merged.paintData.Exists(m => m.colorer == data.colorer))
						continue;
					VPaintVertexData result = new VPaintVertexData();
					result.colorer = data.colorer;
					// The vertex count comes from the first layer that holds data for this object.
					result.colors = blender.GetBlendedColors(data.colorer, data.colors.Length);
					result.transparency = new float[result.colors.Length];
					for (int i = 0; i < result.colors.Length; i++)
						result.transparency[i] = result.colors[i].a;
					merged.paintData.Add(result);
				}
			}
			layers = new List<VPaintLayer> { merged };
			currentLayer = 0;
		}

		/// <summary>
		/// Drops missing layers and vertex data without an owner or colours, or with a transparency
		/// array of another length.
		/// </summary>
		public void Sanitize()
		{
			if (layers == null)
				layers = new List<VPaintLayer>();
			layers.RemoveAll(l => l == null);
			foreach (VPaintLayer layer in layers)
			{
				if (layer.action == null)
					layer.action = new VPaintLayerAction();
				if (layer.paintData == null)
					layer.paintData = new List<VPaintVertexData>();
				// The test !d.colorer uses Unity's object truth test, so an owner that has been
				// destroyed counts as missing.
				layer.paintData.RemoveAll(d => d == null || !d.colorer || d.colors == null
					|| (d.transparency != null && d.transparency.Length != d.colors.Length));
			}
			// Example: with 3 layers an index of 5 becomes 2; with no layers it becomes 0.
			currentLayer = Mathf.Clamp(currentLayer, 0, Mathf.Max(0, layers.Count - 1));
		}

		/// <summary>
		/// Also drops vertex data whose owner is not one of colorers.
		/// </summary>
		public void Sanitize(List<IVPaintIdentifier> colorers)
		{
			Sanitize();
			foreach (VPaintLayer layer in layers)
				layer.paintData.RemoveAll(d => !colorers.Contains(d.colorer as IVPaintIdentifier));
		}
	}

	[System.Serializable]
	public class VPaintVertexData
	{
	    public IVPaintIdentifier identifier 
	    {
	        set
	        {
	            // An identifier that is not a Unity object is stored as null.
	            colorer = value as UnityEngine.Object;
	        }
	    }

	    public VPaintObject vpaintObject 
	    {
	        set
	        {
	            colorer = value;
	        }
	    }
		public UnityEngine.Object colorer;
		public Color[] colors;
		public float[] transparency;
	}
}
