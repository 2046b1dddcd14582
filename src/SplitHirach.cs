using UnityEngine;

/// <summary>
/// Marks the grass of a seed pad that counts toward the pads needed to burst it.
/// </summary>
public class SplitHirach : MonoBehaviour
{
}
