using UnityEngine;

/// <summary>
/// Moves an object that a falling trigger set off by moveBy over duration, easing in.
/// </summary>
public class MovingObjectByLerp : MonoBehaviour
{
	public Vector3 moveBy = new Vector3(0, -20, 0);
	public float duration = 2.0f;

	Transform tr;
	Vector3 startPos;
	float timer;
	bool moving;

	public void StartMovement(string startedBy)
	{
		Debug.Log("MovingObjectByLerp: " + name + " moved by " + startedBy);
		tr = transform;
		startPos = tr.position;
		timer = 0;
		moving = true;
	}

	void Update()
	{
		if (!moving) return;

		timer += Time.deltaTime;
		float lerp = duration > 0 ? Mathf.Clamp01(timer / duration) : 1;
		tr.position = Vector3.Lerp(startPos, startPos + moveBy, lerp * lerp);

		if (lerp >= 1)
			moving = false;
	}
}
