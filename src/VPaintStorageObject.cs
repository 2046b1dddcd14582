using UnityEngine;

public class VPaintStorageObject : ScriptableObject, Mivolia.VPaint.IVPaintIdentifier
{
	/// <summary>
	/// Unity calls OnEnable when the asset loads. It is virtual so subclasses can extend it.
	/// </summary>
	public virtual void OnEnable()
	{
	}
}
