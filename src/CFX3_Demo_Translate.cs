/*
 * Moves the object at speed along its starting forward direction, and makes the path curve under
 * physics gravity when gravity is set.
 */
using UnityEngine;

public class CFX3_Demo_Translate : MonoBehaviour
{
	public float speed;
	public bool gravity;
	private Vector3 velocity;

	private void Start()
	{
		velocity = transform.forward * speed;
	}

	private void Update()
	{
		if (gravity) velocity += Physics.gravity * Time.deltaTime;
		transform.position += velocity * Time.deltaTime;
	}
}
