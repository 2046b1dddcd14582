using UnityEngine;

public class VPaintStorageObject : ScriptableObject, Mivolia.VPaint.IVPaintIdentifier
{
	/// <summary>
	/// Unity calls OnEnable when the asset loads. It is virtual so subclasses can extend it.
	/// </summary>
	public virtual void OnEnable()
	{
		// Stored objects live inside the cache asset and are not listed on their own.
		hideFlags = HideFlags.HideInHierarchy;
	}
}
