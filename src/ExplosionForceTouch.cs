using UnityEngine;

/// <summary>
/// On the collider of a rock that broke: pushes away what still touches it, then goes.
/// </summary>
public class ExplosionForceTouch : MonoBehaviour
{
	public float force = 10;
	public float lifeTime = 1.0f;

	void Start()
	{
		Destroy(this, lifeTime);
	}

	void OnCollisionEnter(Collision col)
	{
		if (col.rigidbody == null) return;
		Vector3 dir = (col.transform.position - transform.position).normalized;
		col.rigidbody.AddForce(dir * force, ForceMode.Impulse);
	}
}
