/*
 * An extra trigger volume that passes each gooPartA that enters it to the ShyGrassCore given in
 * Init; leaving the trigger does nothing.
 */
using UnityEngine;

public class ShyGrassTrigger : MonoBehaviour {

	ShyGrassCore parentScript;
	
	int stoneWithin = 0;

	public void Init (ShyGrassCore _script) {
		parentScript = _script;
	}
	
	void OnTriggerEnter (Collider gooCol) {
		
		if (gooCol.tag == "gooPartA") {
			parentScript.EnteredTrigger (gooCol.transform);
		}
		
	}
	
	void OnTriggerExit (Collider gooCol) {
	}
}
