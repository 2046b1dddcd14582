/*
 * An asset type that stores a layer stack, its storage objects and vertex cache entries. Each
 * cache entry keeps a Unity object reference, which can also be set from a VPaintObject.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Mivolia.VPaint
{
	[System.Serializable]
	public class VPaintVertexCache {
		public Object obj;
	    public VPaintObject vpaintObject 
	    {
	        set
	        {
	            obj = value;
	        }
	    }
	}
}
public class VPaintStorageCache : ScriptableObject 
{
    public Mivolia.VPaint.VPaintLayerStack layerStack;
	/// <summary>
	/// These fields are serialized but hidden in the inspector.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	 public List<VPaintStorageObject> storageObjects;	
	[SerializeField]
	[HideInInspector]
	 public List<Mivolia.VPaint.VPaintVertexCache> vertexCache;
}
