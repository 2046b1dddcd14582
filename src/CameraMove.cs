using UnityEngine;

/// <summary>
/// A camera's movement settings: the transform it lerps to, its borders and its focus position;
/// the checkpoints set them back when the swarm starts over.
/// </summary>
public class CameraMove : MonoBehaviour
{
	public	Transform	transformToLerpTo;
	public	float		setChangeableBorderToOutside;
	public	Vector3		min, max, focusPos;
	Vector3				startMin, startMax;
	
	void Awake()
	{
		startMin	=	min;
		startMax	=	max;
		ResetFocusPos();
	}
	
	public void ResetMinMax()
	{
		min	=	startMin;
		max	=	startMax;
	}
	
	public void ResetFocusPos()
	{
		focusPos	=	transform.position;
	}
}
