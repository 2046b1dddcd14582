using UnityEngine;

/// <summary>
/// The hints shown over the level's controls; the pause screen hides them and reads how much of
/// its buttons' width they take.
/// </summary>
public class CoachMarks : MonoBehaviour
{
	public	static	CoachMarks	instance;
	
	public	GameObject[]		coachMarks			=	new GameObject[0];
	public	float				FullSize_PauseButtons	=	0.2f;
	
	void Awake()
	{
		instance	=	this;
	}
	
	public void DisableCoachMarks()
	{
		foreach(GameObject go in coachMarks)
			go.SetActive(false);
	}
}
