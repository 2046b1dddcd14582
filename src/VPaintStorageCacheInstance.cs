/*
 * A component holding a dirty flag, a storage cache asset and a VPaintGroup.
 */
using UnityEngine;

public class VPaintStorageCacheInstance : MonoBehaviour
{
	public bool isDirty;
	public VPaintStorageCache vpaintStorageCache;
	public VPaintGroup vpaintGroup;
}
