using UnityEngine;

/// <summary>
/// Sits beside PointsAndEnergy.
/// </summary>
public class DotSpawner : MonoBehaviour
{
}
