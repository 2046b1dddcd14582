/*
 * Checks every half second after each enable whether the particle system and its children have
 * finished playing. When they have, it deactivates or destroys the object and stops checking.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	private void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}

	private IEnumerator CheckIfAlive()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			if (!particleSystem.IsAlive(true))
			{
				// A deactivated object can be re-enabled, which starts the check again.
				if (OnlyDeactivate)
					gameObject.SetActive(false);
				else
					Destroy(gameObject);
				break;
			}
		}
	}
}
