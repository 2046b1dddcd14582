using UnityEngine;

/// <summary>
/// Puts an effect on a field (a platform) and scales it up over the given time, then removes it.
/// </summary>
public class ScaleObjectBySpecificWayAtField : MonoBehaviour
{
	Transform tr;
	Vector3 startScale, endScale;
	float duration, timer;

	public void SpawnAtGao(Transform field, Vector3 scaleTo, float time)
	{
		tr = transform;
		tr.position = field.position;
		tr.rotation = field.rotation;
		startScale = tr.localScale;
		endScale = scaleTo;
		duration = time;
		timer = 0;
		enabled = true;
	}

	void Update()
	{
		if (tr == null) return;

		timer += Time.deltaTime;
		float lerp = duration > 0 ? Mathf.Clamp01(timer / duration) : 1;
		tr.localScale = Vector3.Lerp(startScale, endScale, lerp);

		if (lerp >= 1)
			Destroy(gameObject);
	}
}
