/*
 * An animated spike plant that cycles from anticipation to attack to reset and back. Start loops
 * the anticipation clip and this object's sound. A qualifying trigger entry runs Explode: it plays
 * the attack clip, plays a sound, starts the camera shake and stops the loop, then invokes Reset
 * after one clip length. Reset plays the reset clip and restarts anticipation later. Explode runs
 * only once unless spikeRepeating is set.
 */
using UnityEngine;
using System.Collections;

public class SpikePlant_Animated : MonoBehaviour {

	public bool explode;
	public float anticipationSpeed, waitBeforeAttack, explosionSpeed;
	public float timeToReset, resetSpeed;
	public ParticleSystem anticipationParticle, attackParticle;
	public bool alwaysActive;
	public bool spikeRepeating;
	public float timeToRepeat;

	bool activatedAlready;

	public AudioClip attackSound, relaxSound, anticipateSound;
	AudioSource soundSource;
	[SerializeField]
	public Sound.BrividorAudioSettings audioSettings;

	float sphereRadius;
	SphereCollider triggerCollider;
	int spikesCount;
	public CamShakeTrigger camShake, camShakeHitGoo;
	public Transform particleTr;
	Transform tr;
	AnimationOffset ao;
	public GameObject spikeRoot;
	SpikeOfPlant_Animated[] spikeScripts;
	
	// Use this for initialization
	void Start () {
		tr = transform;
		triggerCollider = GetComponent<SphereCollider>();
		// false means only active spike scripts under spikeRoot are collected.
		spikeScripts = spikeRoot.GetComponentsInChildren<SpikeOfPlant_Animated>(false);
		StartAnimation ();
	}

	void StartAnimation () {
		ao = GetComponentInChildren<AnimationOffset>();

		ao.animation.clip.name = "anticipation";
		ao.animation["anticipation"].time = 0.0f;

		foreach(AnimationState curState in ao.animation) {
			// Each animation state is set to play at anticipationSpeed.
			curState.speed = anticipationSpeed;
		}
		ao.animation.Play ();

		audio.loop = true;
		audio.Play ();
	}
	
	void Explode () {
		// Equivalent to: not yet fired, or repeating allowed.
		if (activatedAlready == false || (activatedAlready == true && spikeRepeating == true)) {
			activatedAlready = true;
			if (alwaysActive == true) {
				if(anticipationParticle != null)
					anticipationParticle.Stop ();
			}

			if(attackParticle != null)
				attackParticle.gameObject.SetActive(true);


			ao.animation.clip.name = "attack";
			ao.animation["attack"].time = 0.0f;

			foreach(AnimationState curState in ao.animation) {
				curState.speed = explosionSpeed;
			}
			ao.animation.Play ();


			if(audioSettings != null) {
				GameObject go = GameObject.FindGameObjectWithTag("System");
				SystemInit system = go.GetComponent<SystemInit>();
				system.soundScript.PlaySoundAtPos(attackSound, transform.position, audioSettings);
			}

			camShake.isActive = true;

			audio.loop = false;
			audio.Stop ();
			
			// The wait is the clip length in seconds, not scaled by explosionSpeed; e.g. a 1 s
			// clip at speed 2 plays in 0.5 s and Reset comes at 1 s.
			Invoke ("Reset", ao.animation.clip.length);
		}
	}

	void Reset () {
		ao.animation.clip.name = "reset";
		ao.animation["reset"].time = 0.0f;
		
		foreach(AnimationState curState in ao.animation) {
			curState.speed = resetSpeed;
		}
		ao.animation.Play ();
		
		if (alwaysActive == true) {
			if(anticipationParticle != null)
				anticipationParticle.Play ();
		}
		
		// e.g. anticipationSpeed 0.5 restarts anticipation after 1.5 s.
		Invoke ("StartAnimation", anticipationSpeed*3.0f);
	}

	public void StopCurrentAnimation () {
		// Does nothing before Start sets ao.
		if (ao != null) {
			ao.CancelInvoke ();
			ao.animation.Stop();
		}
	}

	public void HitGoo (ref IngameSchwarm igs, Transform tr) {
		if(igs != null) {
			igs.DetachAndDestroy();
		
			igs.DestroyLater(true);
		} else
			Destroy(tr.gameObject);
	}

	void OnTriggerEnter (Collider col) {
		if (col.gameObject.tag == "PlayerUnit") {
			HarmPlayer playScript;
			playScript = col.gameObject.GetComponent<HarmPlayer>();
			IngameSchwarm schwarm;
			schwarm = col.gameObject.GetComponent<IngameSchwarm>();
			// With a HarmPlayer, an attached swarm makes every spike SetDeadlyOnly, and a player
			// tagged PlayerA turns every spike's deadly flag off; both can apply to the same
			// entry.
			if(playScript != null) {
				if(schwarm != null && schwarm.attachedTo != null){
					for(int i = 0; i < spikeScripts.Length; i ++) {
						spikeScripts[i].SetDeadlyOnly();
					}
					
				}
				if(playScript.player.tag == "PlayerA") {
					for(int i = 0; i < spikeScripts.Length; i ++) {
						spikeScripts[i].SetDeadly(false);
					}
				}
			}
			
			camShake.isActive = true;
			// The camera shake is set up around this trigger's radius.
			camShake.triggerRadius = triggerCollider.radius;
			camShake.between2Transforms = false;
			camShake.playerCol = null;
		}
		
		// Unlike SpikePlant, the speed threshold here is fixed at 0.5; the entering collider must
		// have a Rigidbody.
		float velo = col.GetComponent<Rigidbody>().velocity.magnitude;
		if (((velo >= 0.5f && alwaysActive == false)
			|| alwaysActive == true)) {
			// play sound only if it did not play before
			
			if(audioSettings != null && anticipateSound != null) {
				// Sounds play only before the first explosion.
				GameObject go = GameObject.FindGameObjectWithTag("System");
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
				StartCoroutine(HitGooNextFrame(igs, col.transform));
				
				CancelInvoke();
			}

			// after the above, because spikes change collider of camShakeHitGoo
			camShakeHitGoo.isActive = false;

			Explode();
		}
	}

	IEnumerator HitGooNextFrame (IngameSchwarm igs, Transform tr) {
		// Waiting one fixed step lets this trigger callback finish before the goo is destroyed.
		yield return new WaitForFixedUpdate ();
		
		if(igs != null) {
			igs.DetachAndDestroy();
			
			igs.DestroyLater(true);
		} else
			Destroy(tr.gameObject);
	}
}
