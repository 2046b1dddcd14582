/*
 * Destroys the object in the first frame in which it has no child objects.
 */
using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour
{
	private void Update()
	{
		if (transform.childCount == 0)
			Destroy(gameObject);
	}
}
