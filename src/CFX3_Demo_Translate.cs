using UnityEngine;

public class CFX3_Demo_Translate : MonoBehaviour
{
	public float speed;
	public bool gravity;

	/// <summary>
	/// Start runs once, before the first Update, after the object becomes active.
	/// </summary>
	private void Start()
	{
	}

	private void Update()
	{
	}
}
