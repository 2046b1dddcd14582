using UnityEngine;

/// <summary>
/// The level's points and energy; its instance tells that a level runs them.
/// </summary>
public class PointsAndEnergy : MonoBehaviour
{
	public	static	PointsAndEnergy	instance;
	
	public void Initialise()
	{
		instance	=	this;
	}
}
