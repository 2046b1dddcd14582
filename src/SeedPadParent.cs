using UnityEngine;
using System.Collections;

/// <summary>
/// Seed pad that bursts the grass children out once all counted pads are active, and pulls them
/// back when every pad goes inactive.
/// </summary>
public class SeedPadParent : MonoBehaviour {
	
	public float activatingDuration;
	public float childActiveTime;
	public SeedPadChild[] childs;

	public float explosionDelay;
	public float explosionSpeed, preExplosionSpeed;
	public float inactiveSpeed, childGotActiveAnimationSpeed;
	public GameObject onceActivatedParticles;
	bool inactivePlaying;

	public AudioClip[] activateSound;
	public AudioClip[] explodeSound;
	[SerializeField]
	public Sound.BrividorAudioSettings audioSettings;

	IngameObjects[] grassToSeed;
	int nrWeNeed, nrWeHave;
	Transform tr;
	bool activatedOnce;
	private ParticleSystem[] pss;
	[HideInInspector] public SystemInit system;
	AnimationOffset ao;
	bool checkpoint_eatenStatus;


	
	// Use this for initialization
	void Start () {
		grassToSeed = GetComponentsInChildren<IngameObjects> (true);
		nrWeNeed = 0;

		// Only children with SplitHirach count toward nrWeNeed; all others are unparented at once.
		foreach (IngameObjects igo in grassToSeed) {
			if(igo.GetComponent<SplitHirach>() != null)
				nrWeNeed ++;
			else 
				igo.tr.parent = null;

			// also, hide the children again. otherwise flickering
			igo.gameObject.SetActive(false);
		}
		tr = transform;
		ao = GetComponentInChildren<AnimationOffset> ();
		pss = GetComponentsInChildren<ParticleSystem> (true);
	}

	void Unparent (IngameObjects[] igos) {
		foreach (IngameObjects igo in igos) {
			igo.tr.parent = null;
			igo.gameObject.SetActive(false);
		}
	}

	IEnumerator Explosion () {
		// play explosion sound
		if(audioSettings != null)
			system.soundScript.PlaySoundAtPos(explodeSound[Random.Range(0, explodeSound.Length)], tr.position,
		                                  audioSettings);

		inactivePlaying = true;
		// Invoke calls a parameterless method by name, so this call does not reach Unparent, which
		// takes an argument.
		Invoke("Unparent", 2.0f);

		foreach (ParticleSystem curPs in pss) {
			curPs.Play();
		}
		foreach (IngameObjects igo in grassToSeed)
			igo.gameObject.SetActive (true);
		
		yield return new WaitForSeconds (explosionDelay);
		
		float te01 = 0.0f;
		// The step uses one frame's deltaTime captured here, so the duration depends on the frame
		// rate at the start.
		float lerpSpeed = preExplosionSpeed * Time.deltaTime;
		while (te01 < 0.5f) {
			foreach (IngameObjects igo in grassToSeed) {
				// old version sets igo to igo, to get wider radius on explosion
				Vector3 posTo = Vector3.Lerp (igo.tr.localPosition, igo.explosionTr.localPosition, lerpSpeed);
				igo.tr.localPosition = posTo;
			}
			te01 += lerpSpeed;
			yield return new WaitForFixedUpdate ();
		}
		
		// Snaps to the exact target because the lerp only approaches it.
		foreach (IngameObjects igo in grassToSeed) {
			igo.tr.localPosition = igo.explosionTr.localPosition;
		}
		
		te01 = 0.5f;
		lerpSpeed = (explosionSpeed * 0.5f) * Time.deltaTime;
		while (te01 < 1.0f) {
			foreach (IngameObjects igo in grassToSeed) {
				// old version sets igo to igo, to get wider radius on explosion
				Vector3 posTo = Vector3.Lerp (igo.tr.localPosition, igo.endPointTr.localPosition, lerpSpeed);
				igo.tr.localPosition = posTo;
			}
			te01 += lerpSpeed;
			yield return new WaitForFixedUpdate ();
		}
		
		if (activatedOnce == false) {
			// Instantiate particle for first activation
			if (onceActivatedParticles != null)
				GameObject.Instantiate (onceActivatedParticles, tr.position, tr.rotation);
			activatedOnce = true;
			checkpoint_eatenStatus = false;
		}

		// register grass in manager
		foreach (IngameObjects igo in grassToSeed) {
			// World position is set because children may have been unparented, making
			// localPosition unreliable.
			igo.tr.position = igo.endPointTr.position;

			// eatenCounter instead of grassmanager because of problem of respawning
			if(igo.GetComponent<SplitHirach>() != null)
				system.grassManagerScript.eatenCounter ++;

			system.grassManagerScript.AddIgo (igo);
		}
	}

	public void GotActive () {
		nrWeHave ++;

		// Uses ==, so a count that overshoots nrWeNeed never explodes again until the count comes
		// back down.
		if (nrWeNeed == nrWeHave) {
			StartCoroutine("Explosion");
			
			ao.animation[ao.animation.clip.name].time = 0.0f;


			if(audioSettings != null)
				system.soundScript.PlaySoundAtPos(activateSound[Random.Range(0, activateSound.Length)], tr.position,
			                                       audioSettings);
			foreach (AnimationState curState in ao.animation) {
				curState.speed = 1.0f;
			}
			
			foreach (SeedPadChild child in childs) {
				child.CancelInvoke();
			}
		}
	}

	public void GotInactive () {
		nrWeHave --;
		// GotInactive decrements without a floor; extra calls push nrWeHave below zero and the ==
		// 0 check is then missed.
		if (nrWeHave == 0) {
			foreach (SeedPadChild child in childs) {
				child.Sleep();
			}
			
			StartCoroutine("Implosion");
		}
	}
	
	IEnumerator Implosion () {
		foreach (IngameObjects igo in grassToSeed)
			igo.gameObject.SetActive (true);
		if (inactivePlaying == true) {
			// Waits 1.8 s when an explosion has played, before unregistering the grass.
			yield return new WaitForSeconds (2.8f - 1.0f);
		}

		// register grass in manager
		foreach (IngameObjects igo in grassToSeed) {
			// eatenCounter instead of grassmanager because of problem of respawning
			if(igo.GetComponent<SplitHirach>() != null)
				system.grassManagerScript.eatenCounter --;

			igo.GetComponent<SphereCollider>().enabled = false;
			system.grassManagerScript.RemoveIgo(igo);
		}
		
		float te01 = 0.0f;
		float lerpSpeed = inactiveSpeed * Time.deltaTime;
		while (te01 < 1.0f) {
			foreach (IngameObjects igo in grassToSeed) {
				// old version sets igo to igo, to get wider radius on explosion
				Vector3 posTo = Vector3.Lerp (igo.tr.localPosition, igo.explosionTr.localPosition, lerpSpeed);
				igo.tr.localPosition = posTo;
			}
			te01 += lerpSpeed;
			yield return new WaitForFixedUpdate ();
		}
		
		foreach (IngameObjects igo in grassToSeed)
			igo.gameObject.SetActive (false);
		
		inactivePlaying = false;

	}

	public void SetCheckpoint () {
		// used to deactivate and activate melons by detection of checkpoint
		if (system != null)
			system.AddActiveCheckpoint (tr);
	}

	#region StartAllOver
	public void StartAllOver() {
		// Only when the checkpoint was stored as eaten; the counter rises by one however many
		// SplitHirach children exist.
		if (checkpoint_eatenStatus == true) {
			system.grassManagerScript.eatenCounter ++;

			foreach (IngameObjects igo in grassToSeed) {
				if(igo.GetComponent<SplitHirach>() != null) {
					igo.GetComponent<SphereCollider>().enabled = false;
					system.grassManagerScript.RemoveIgo(igo);

					igo.tr.localPosition = igo.endPointTr.localPosition;
					igo.gameObject.SetActive (true);
				}
			}
		}

	}

	#endregion StartAllOver

	/// <summary>
	/// Back to the start, as at a checkpoint: the grass is taken in and hidden, the pads sleep
	/// and none counts as active.
	/// </summary>
	public void ResetMe() {
		StopAllCoroutines();
		CancelInvoke();

		if (grassToSeed != null) {
			foreach (IngameObjects igo in grassToSeed) {
				system.grassManagerScript.RemoveIgo(igo);
				igo.gameObject.SetActive(false);
			}
		}
		// the pads put to sleep count down from none, so no implosion starts
		nrWeHave = 0;
		foreach (SeedPadChild child in childs)
			child.StartAllOver();

		nrWeHave = 0;
		inactivePlaying = false;
	}
}
