using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	/// <summary>
	/// Private and not serialized, so it must be filled at runtime. OnEnable runs on every
	/// activation.
	/// </summary>
	private ParticleSystem[] systems;

	private void OnEnable()
	{
	}
}
