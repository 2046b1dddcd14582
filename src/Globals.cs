using UnityEngine;

/// <summary>
/// The level's globals: the player's data, the game camera and whether the level is solved.
/// </summary>
public class Globals : MonoBehaviour
{
	public	static	Globals	globals;
	
	public	Data			data					=	new Data();
	public	IngameCamera	cgo;
	public	bool			levelIsOverallSolved;
	
	void Awake()
	{
		globals	=	this;
	}
}
