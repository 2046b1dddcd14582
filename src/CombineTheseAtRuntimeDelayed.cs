using UnityEngine;
using System.Collections;

/// <summary>
/// Merges the renderers in combineThese into one mesh on this object after a delay, then can start
/// the same routine on another instance through callAfterwards.
/// </summary>
public class CombineTheseAtRuntimeDelayed : MonoBehaviour {

	public class BrividorShadowSettings {
		public bool recieve;
		public bool cast;

		public BrividorShadowSettings (bool rec, bool ca) {	
			recieve = rec;
			cast = ca;
		}
	}

	public MeshRenderer[] combineThese;
	public CombineTheseAtRuntimeDelayed callAfterwards;
	bool checkForSameMaterial;
	public float delay;
	public bool createCollider;

	public int yieldEveryFrame;
	int frame;
	int[] layerWas;
	BrividorShadowSettings[] brividorShadowSettings;

	// Use this for initialization
	void Start () {
		StartCoroutine (CombineDelayed ());
	}

	IEnumerator CombineDelayed () {
		yield return new WaitForSeconds (delay);
		// Index 0 is used as the material reference below, so combineThese must hold at least one
		// entry.
		combineThese [0].gameObject.SetActive (true);

		layerWas = new int[combineThese.Length];
		brividorShadowSettings = new BrividorShadowSettings[combineThese.Length];

		// 1st pass: check if mesh has same material and everything is okay
		checkForSameMaterial = true;
		Material [] materials = combineThese [0].sharedMaterials;
		// Each renderer is compared with index 0 on its own, so only a mismatching one is dropped.
		for(int i = 0, q=combineThese.Length; i < q; i++) {	
			if(i > 0) {
				checkForSameMaterial = true;
				Material [] materialsOfOther = combineThese [i].sharedMaterials;
				if(materials.Length != materialsOfOther.Length) 
					checkForSameMaterial = false;

				for(int m2 = 0, anz=Mathf.Min(materials.Length, materialsOfOther.Length); m2 < anz; m2++) {
					if(materials [m2] != materialsOfOther [m2])
						checkForSameMaterial = false;
				}
			}

			bool hasNotTheSameMat = checkForSameMaterial == false;
			bool activeSelf = combineThese[i].gameObject.activeSelf;
			
			// Inactive renderers are kept even when their materials differ.
			if(hasNotTheSameMat && activeSelf == true) {
				combineThese[i] = null;
			}
		}

		yield return new WaitForFixedUpdate ();

		for (int i = 0, q=combineThese.Length; i < q; i++) {
			if(combineThese[i] != null) {
				layerWas[i] = combineThese[i].gameObject.layer;
				// Layer 8 is restored from layerWas after combining.
				combineThese[i].gameObject.layer = 8; // set him to unused layer

				combineThese[i].gameObject.SetActive(false);

				brividorShadowSettings[i] = new BrividorShadowSettings(combineThese[i].receiveShadows,
				                                                 combineThese[i].castShadows);
			}
		}

		// Shadow flags are cleared here; the second pass combines every kept renderer all the same.
		foreach (BrividorShadowSettings shadowSettings in brividorShadowSettings) {
			if(shadowSettings == null)
				continue;
			shadowSettings.cast = false;
			shadowSettings.recieve = false;
		}


	
		yield return new WaitForSeconds (0.1f);



		{
			// 2nd pass: work material and copy vertex/uv etc. data
			CombineInstance[] combine = new CombineInstance[combineThese.Length];
			int j = 0;
			
			// Null slots stay empty in combine here; they are left out before combining.
			while (j < combineThese.Length) {
				if(combineThese[j] == null) {
					j ++;
				} else {
					if(brividorShadowSettings[j] != null) {
						combine [j].mesh = ((MeshFilter)combineThese [j].gameObject.GetComponent (typeof(MeshFilter))).sharedMesh;

						combine [j].transform = transform.worldToLocalMatrix * combineThese [j].gameObject.transform.localToWorldMatrix;
						
						Object.Destroy (combineThese [j].GetComponent (typeof(MeshFilter)));
						Object.Destroy (combineThese [j]);
					}
					j ++;
				}
			}
			
			frame = 0;
			MeshFilter filter = (MeshFilter)transform.GetComponent (typeof(MeshFilter));
			if (!filter)filter = (MeshFilter)gameObject.AddComponent (typeof(MeshFilter));
			filter.mesh = new Mesh();
			combine = System.Array.FindAll(combine, c => c.mesh != null);
			// mergeSubMeshes true yields a single submesh, which relies on all kept renderers
			// sharing the same materials.
			filter.mesh.CombineMeshes (combine, true, true);
		}

		// set back to original layer
		for (int i = 0, q=combineThese.Length; i < q; i++) {
			if(combineThese[i] != null) {
				combineThese[i].gameObject.layer = layerWas[i];
				combineThese [i].gameObject.SetActive (false);
			}

		}

		foreach (BrividorShadowSettings shadowSettings in brividorShadowSettings) {
			if(shadowSettings == null)
				continue;
			shadowSettings.cast = true;
			shadowSettings.recieve = true;
		}

		gameObject.SetActive (true);

		if(callAfterwards != null)
			StartCoroutine(callAfterwards.CombineDelayed());
	}
}
