/*
 * Sets a flag when the Start button goes down and, every frame it stays set, starts Calibrate,
 * which clears the flag after the frame ends.
 */
using UnityEngine;
using System.Collections;

public class MenuCalibrate : MonoBehaviour
{
	private bool start		=	false;
	private int	startTouchCount;
	
	void Update()
	{
		if(Input.GetButtonDown("Start"))
		{
			start	=	true;
		}
		if(start)
		{
			StartCoroutine(Calibrate());
		}
	}
	
	IEnumerator Calibrate()
	{
		yield return	new WaitForEndOfFrame();
		
		start	=	false;
	}
}
