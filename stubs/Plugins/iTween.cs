// Stand-in for iTween (Bob Berkebile's tweening plugin), the part the game calls: RotateAdd adds
// an iTween component to the target that turns it by the given Euler angles (degrees, in its own
// space) over the given time on game time, with iTween's default easing (easeOutExpo), and then
// removes itself.
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 amount;
	Vector3 applied;
	float time;
	float runningTime;

	public static void RotateAdd(GameObject target, Vector3 amount, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.amount = amount;
		tween.time = time;
	}

	void Update()
	{
		runningTime += Time.deltaTime;
		float percentage = time > 0f ? Mathf.Clamp01(runningTime / time) : 1f;
		// easeOutExpo; the last step lands on the full amount.
		float eased = percentage >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * percentage);
		Vector3 now = amount * eased;
		transform.Rotate(now - applied, Space.Self);
		applied = now;
		if (percentage >= 1f)
		{
			enabled = false;
			Destroy(this);
		}
	}
}
