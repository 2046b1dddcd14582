using UnityEngine;

/// <summary>
/// On the main camera: shakes it. A shake is shakeQuantity kicks after delay, each of strength
/// times multiplier (set for one shake), fading out; slowEndingMultiplier sets how fast the last
/// offset eases back.
/// The offset is added on top of where the camera is put each frame.
/// </summary>
public class FadingLerpCam : MonoBehaviour
{
	public float delay;
	public float multiplier = 1;
	public int shakeQuantity = 5;
	public float slowEndingMultiplier = 20.0f;
	public float strength = 1;
	public float kickInterval = 0.05f;

	Transform tr;
	Vector3 offset, kickOffset, direction;
	int kicksLeft;
	float timer;
	float kickStrength;

	void Awake()
	{
		tr = transform;
	}

	/// <summary>
	/// Starts a shake along the direction (any direction when zero). A running shake is only
	/// replaced when overwrite is set.
	/// </summary>
	public void ShakeOnce(bool overwrite, Vector3 dir)
	{
		ShakeOnce(overwrite, dir, Vector3.zero, 1);
	}

	/// <summary>
	/// As above, with the strength scaled by lerpVal and, for a zero direction, the kicks pushed
	/// away from fromPos. The multiplier counts for this call only, a refused shake's too.
	/// </summary>
	public void ShakeOnce(bool overwrite, Vector3 dir, Vector3 fromPos, float lerpVal)
	{
		float shakeMultiplier = multiplier;
		multiplier = 1;
		if (kicksLeft > 0 && !overwrite) return;

		if (dir == Vector3.zero && fromPos != Vector3.zero)
			dir = (transform.position - fromPos).normalized;
		direction = dir;
		kickStrength = strength * shakeMultiplier * lerpVal;
		kicksLeft = shakeQuantity;
		timer = -delay;
	}

	void LateUpdate()
	{
		tr.position -= offset;

		if (kicksLeft > 0)
		{
			timer += Time.deltaTime;
			if (timer >= 0)
			{
				timer -= kickInterval;
				float fade = (float) kicksLeft / Mathf.Max(shakeQuantity, 1);
				Vector3 kickDir = direction == Vector3.zero ? Random.insideUnitSphere : direction * (kicksLeft % 2 == 0 ? 1 : -1);
				kickOffset = kickDir * kickStrength * fade;
				kicksLeft --;
			}
			offset = Vector3.Lerp(offset, kickOffset, 0.5f);
		}
		else
			offset = Vector3.Lerp(offset, Vector3.zero, Mathf.Clamp01(Time.deltaTime * slowEndingMultiplier));

		tr.position += offset;
	}
}
