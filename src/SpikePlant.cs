/*
 * A spike plant set off by a trigger entry. When the entering body is fast enough, or alwaysActive
 * is set, it plays its sounds before the first explosion and schedules destruction of a gooPartA
 * one fixed step later. Explode then fires the spikes. Each spike coroutine pushes its spike
 * outward and drives the camera shake until the spike leaves half the trigger radius.
 * activatedAlready makes the explosion happen only once.
 */
using UnityEngine;
using System.Collections;

public class SpikePlant : MonoBehaviour {

	public bool explode;
	public float forcePower, forceToStart;
	public float waitBeforeAttack;
	public ForceMode forceMode;
	public float timeToReset;
	public ParticleSystem anticipationParticle, attackParticle;
	public bool alwaysActive;

	public bool spikeRepeating;
	public float timeToRepeat;

	public AudioClip attackSound, relaxSound;
	AudioSource soundSource;
	[SerializeField]
	public Sound.BrividorAudioSettings audioSettings;

	float sphereRadius;
	SphereCollider triggerCollider;
	Transform[] spikes;
	int spikesCount, activeSpikes;
	bool activatedAlready;

	public CamShakeTrigger camShake;

	public Transform posForShakeCalc;
	
	// Use this for initialization
	void Start () {
		triggerCollider = GetComponent<SphereCollider>();
		// The array from GetComponentsInChildren includes this object's own transform.
		spikes = GetComponentsInChildren<Transform> ();
		foreach (Transform curTr in spikes) {
			if(curTr == transform) {
				activeSpikes ++;
				break;
			}
		}

		if (activeSpikes > 0) {
			for (int i = activeSpikes-1, q=spikes.Length; i < q; i ++) {
				Destroy(spikes[i].gameObject);
			}
		}
	}
	
	void Explode () {
		if (activatedAlready == false) {
			activatedAlready = true;
			if (alwaysActive == true) {
				if(anticipationParticle != null)
					anticipationParticle.Stop ();
			}

			if(attackParticle != null)
				attackParticle.gameObject.SetActive(true);

			if(audioSettings != null) {
				GameObject go = GameObject.FindGameObjectWithTag("System");
				SystemInit system = go.GetComponent<SystemInit>();
				system.soundScript.PlaySoundAtPos(attackSound, transform.position, audioSettings);
			}

			int i = 0;
			while (i < activeSpikes) {
				// One FireSpike coroutine per counted spike, taken from the start of spikes.
				StartCoroutine("FireSpike", spikes[i]);

				i ++;
			}

			// camShake is set in the inspector, triggerCollider at Start.
			camShake.isActive = true;
		}
	}

	IEnumerator FireSpike(Transform spike) {
		Transform tr = transform;
		camShake.doCameraShake = true;

		float sphereRadius = triggerCollider.radius*0.5f;
		Vector3 dir = (spike.position-tr.position).normalized;
		// Lerp from zero by 0.1 scales the direction; e.g. forcePower 50 gives 5 units/s outward.
		spike.GetComponent<Rigidbody>().velocity = Vector3.Lerp(Vector3.zero, dir, 0.1f)*forcePower;
		camShake.between2Transforms = false;
		camShake.trOne = posForShakeCalc;

		// While the spike is inside the radius, the shake measures between two transforms; this is
		// switched off once the spike leaves.
		while(Vector3.Distance(spike.position, tr.position) < sphereRadius) {
			yield return new WaitForFixedUpdate();
			
			if(camShake.between2Transforms == false) {
				camShake.between2Transforms = true;
			}
		}

		if (camShake.between2Transforms == true)
			camShake.between2Transforms = false;

		spike.GetComponent<Rigidbody>().velocity = dir*forcePower*0.1f;
		
		// The shake keeps going for one more second.
		yield return new WaitForSeconds (1.0f);
		camShake.doCameraShake = false;
	}

	public void HitGoo (ref IngameSchwarm igs, Transform tr) {
		if(igs != null) {
			igs.DetachAndDestroy();
		
			igs.DestroyLater(true);
		} else
			Destroy(tr.gameObject);
	}
	
	void OnTriggerEnter (Collider col) {
		float velo = col.GetComponent<Rigidbody>().velocity.magnitude;
		// Fires when speed reaches forceToStart, or at any speed when alwaysActive is set; the
		// entering collider must have a Rigidbody.
		if ((velo >= forceToStart && alwaysActive == false) || alwaysActive == true) {
			// play sound only if it did not play before
			if(audioSettings != null && attackSound != null) {
				GameObject go = GameObject.FindGameObjectWithTag("System");
				// Sounds play only before the first explosion. The relax sound goes through the
				// delayed routine with zero delay, so it gets that routine's volume and pitch
				// steps.
				if(activatedAlready == false) {
					go.GetComponent<SystemInit>().soundScript.PlaySoundAtPos(
							attackSound, transform.position, audioSettings);

					if(relaxSound != null) {
						go.GetComponent<SystemInit>().soundScript.PlaySoundAtPosDelayed(
								relaxSound, 
								transform.position, 
								audioSettings,
								0.0f);
					}
				}
			}

			if (col.gameObject.tag == "gooPartA") {
				IngameSchwarm igs = col.GetComponent<IngameSchwarm>();
				// The goo is destroyed one fixed step later, and pending invokes on this plant are
				// cancelled.
				StartCoroutine(HitGooNextFrame(igs, col.transform));

				CancelInvoke();
			}
			Explode();
		}
	}

	IEnumerator HitGooNextFrame (IngameSchwarm igs, Transform tr) {
		yield return new WaitForFixedUpdate ();
		if (igs != null) {
			igs.DetachAndDestroy ();

			igs.DestroyLater (true);
		} else
			Destroy (tr.gameObject);
	}
}
