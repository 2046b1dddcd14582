/*
 * Stores the deadly flag, and on true releases the rigidbody; only SetDeadlyOnly shows child 0.
 * While deadly, both collisions and trigger entries with KillTag objects call DestroyLater(true)
 * on the object's IngameObjects.
 */
using UnityEngine;

public class SpikeOfPlant_Animated : MonoBehaviour {

	bool isDeadly;
	
	public void SetDeadlyOnly() {
		GetComponent<Rigidbody>().isKinematic = false;
		transform.GetChild (0).gameObject.SetActive(true);
	}
	
	public void SetDeadly(bool val) {
		isDeadly = val;
		
		if (val == true) {
			GetComponent<Rigidbody>().isKinematic = false;
		}
	}

	void OnCollisionEnter (Collision col) {
		if (isDeadly == true) {
			if(col.gameObject.tag == "KillTag")
				col.gameObject.GetComponent<IngameObjects>().DestroyLater(true);
		}
	}
	
	void OnTriggerEnter (Collider col) {
		if (isDeadly == true) {
			if(col.gameObject.tag == "KillTag")
				col.gameObject.GetComponent<IngameObjects>().DestroyLater(true);
		}
	}
}
