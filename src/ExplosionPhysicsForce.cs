using UnityEngine;

/// <summary>
/// Pushes the bodies around this object away once, with power falling off to the radius.
/// </summary>
public class ExplosionPhysicsForce : MonoBehaviour
{
	public ForceMode forceMode = ForceMode.Impulse;
	public float power = 10;
	public float radius = 5;

	void Start()
	{
		Vector3 pos = transform.position;
		foreach (Collider col in Physics.OverlapSphere(pos, radius))
		{
			Rigidbody rg = col.attachedRigidbody;
			if (rg != null && rg.gameObject != gameObject)
				rg.AddExplosionForce(power, pos, radius, 0, forceMode);
		}
		Destroy(this);
	}
}
