using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	/// <summary>
	/// Private and not serialized, so it must be filled at runtime. OnEnable runs on every
	/// activation.
	/// </summary>
	private ParticleSystem[] systems;

	private void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in systems)
			ps.Stop(false);
		StartCoroutine(WaitFrame());
	}

	// Starts the systems one frame after activation, once the object is fully set up.
	private IEnumerator WaitFrame()
	{
		yield return null;
		foreach (ParticleSystem ps in systems)
			ps.Play(false);
	}
}
