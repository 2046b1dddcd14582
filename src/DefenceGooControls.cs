using UnityEngine;

/// <summary>
/// Marks a defence goo, which plants and triggers react to like a goo of the player.
/// </summary>
public class DefenceGooControls : MonoBehaviour
{
}
