using UnityEngine;

/// <summary>
/// RequireComponent guarantees a ParticleSystem. OnEnable runs again each time the object is
/// reactivated.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	private void OnEnable()
	{
	}
}
