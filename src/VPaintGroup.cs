using UnityEngine;

/// <summary>
/// Scene object that groups VPaintObjects painted together; a storage cache instance links it.
/// </summary>
public class VPaintGroup : MonoBehaviour
{
}
