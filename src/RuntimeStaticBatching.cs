/*
 * Static-batches this object's children through StaticBatchingUtility.Combine, at Start when
 * executeItself is set, or whenever Execute is called.
 */
using UnityEngine;

public class RuntimeStaticBatching : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (executeItself == true)
			StaticBatchingUtility.Combine (gameObject);
	}

	public void Execute() {
		StaticBatchingUtility.Combine (gameObject);
	}

	public bool executeItself;
}
