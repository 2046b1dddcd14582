/*
 * A spike that can become deadly. SetDeadly(true) makes it non-kinematic and shows child 0, and
 * false only hides child 0. SetDeadlyOnly releases the spike without changing isDeadly. While
 * deadly, hitting a KillTag object calls DestroyLater(true) on it.
 */
using UnityEngine;

public class SpikeOfPlant : MonoBehaviour {

	bool isDeadly;

	public void SetDeadlyOnly() {
		GetComponent<Rigidbody>().isKinematic = false;
		transform.GetChild (0).gameObject.SetActive(true);
	}

	public void SetDeadly(bool val) {
		isDeadly = val;

		if (val == true) {
			GetComponent<Rigidbody>().isKinematic = false;
			transform.GetChild (0).gameObject.SetActive(true);
		} else {
			transform.GetChild (0).gameObject.SetActive(false);
		}
	}

	void OnCollisionEnter (Collision col) {
		if (isDeadly == true) {
			if(col.gameObject.tag == "KillTag")
				col.gameObject.GetComponent<IngameObjects>().DestroyLater(true);
		}
	}
}
