using System;
using UnityEngine;
using System.Collections.Generic;

namespace Mivolia.VPaint
{

	/// <summary>
	/// Serializable, so it is stored inline in whatever asset or component holds it.
	/// </summary>
	[System.Serializable]
	public class VPaintLayerStack
	{
		public List<VPaintLayer> layers;
		public int currentLayer;

		public void Clear()
		{
		}

		public void Collapse()
		{
		}

		public void Sanitize()
		{
		}

		public void Sanitize(List<IVPaintIdentifier> colorers)
		{
		}
	}

	[System.Serializable]
	public class VPaintVertexData
	{
	    /// <summary>
	    /// Set-only properties are not serialized; only the public fields persist.
	    /// </summary>
	    public IVPaintIdentifier identifier 
	    {
	        set
	        {
	        }
	    }

	    public VPaintObject vpaintObject 
	    {
	        set
	        {
	        }
	    }
		public UnityEngine.Object colorer;
		public float[] transparency;
	}
}
