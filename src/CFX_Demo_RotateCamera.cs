/*
 * While the shared static flag is set, orbits the object around rotationCenter's vertical axis at
 * speed degrees per second.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour
{
	public float speed;
	public Transform rotationCenter;

	public static bool rotating = false;

	private void Update()
	{
		if (rotating)
			transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
	}
}
