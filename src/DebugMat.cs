using UnityEngine;

/// <summary>
/// The debug lines: the target line, coloured by the frame rate, and the wall line of the swarm.
/// </summary>
public class DebugMat : MonoBehaviour
{
	public	static	DebugMat	debug;
	
	public	LineRenderer		lineRendererTarget;
	public	LineRenderer		lineRendererWall;
	
	void Awake()
	{
		debug	=	this;
	}
}
