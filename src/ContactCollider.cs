using UnityEngine;

/// <summary>
/// The particle that a hard contact with this object spawns at the contact point.
/// </summary>
public class ContactCollider : MonoBehaviour
{
	public GameObject childrenInteractionParticle;
}
