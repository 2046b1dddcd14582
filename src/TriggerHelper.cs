/*
 * A component whose Start and Update are empty, so adding it adds no behaviour.
 */
using UnityEngine;

public class TriggerHelper : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}
}
