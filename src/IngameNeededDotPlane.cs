using UnityEngine;

/// <summary>
/// The dots over an eatable object that show how many goos it needs. Each object gets its own
/// copy of a shared plane; the copy follows its object while it is on screen and shows one dot
/// (a child of the plane) per goo still needed, none once nothing is needed.
/// </summary>
public class IngameNeededDotPlane : MonoBehaviour
{
	public Vector3 offset = new Vector3(0, 2, 0);
	[HideInInspector] public bool becameVisible;

	Transform tr;
	Transform target;
	int dotsShown;

	public void Init(SystemInit sys, int goosNeeded, Transform follow)
	{
		tr = transform;
		target = follow;
		tr.position = target.position + offset;

		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			r.gameObject.AddComponent<InformAboutVisibility>().Init(this);

		OneDot(goosNeeded);
	}

	public void OneDot(int goosNeeded)
	{
		dotsShown = Mathf.Max(goosNeeded, 0);
		for (int i = 0; i < tr.childCount; i++)
			tr.GetChild(i).gameObject.SetActive(i < dotsShown);
		gameObject.SetActive(dotsShown > 0);
	}

	void LateUpdate()
	{
		if (becameVisible && target != null)
			tr.position = target.position + offset;
	}
}
