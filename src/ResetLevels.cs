using UnityEngine;

/// <summary>
/// Places the reset button of a locked level on the level map.
/// </summary>
public class ResetLevels : MonoBehaviour
{
	public	Transform	resetButton;
	
	/// <summary>
	/// Moves the reset button (a child of this level button, made when missing) to localPos.
	/// </summary>
	public void SetResetButton(Vector3 localPos)
	{
		if(resetButton == null)
		{
			resetButton			=	new GameObject("ResetButton").transform;
			resetButton.parent	=	transform;
		}
		resetButton.localPosition	=	localPos;
	}
}
