/*
 * Grass that shrinks when goo parts come near. A gooPartA entering this trigger, or one forwarded
 * by ShyGrassTrigger, starts the vanish animation once, tracks that goo transform and starts a
 * check every 0.1 s that drops transforms that have gone out of range. StaySmall freezes the clip
 * on its last frame and lets the tracked goo go, BecomeBig plays the reappear clip forward, and
 * StartAllOver clears all state. StartIngame must run before the range check starts, because
 * system is set only there.
 */
using UnityEngine;
using System.Collections;

public class ShyGrassCore : MonoBehaviour {

	public float maxSpeed;
	public WrapMode idleWrapMode;
	public float vanishAnimationSpeed, growAnimationSpeed, idleAnimationSpeed, eatenAnimationSpeed;
	public float distanceToVanish, reenableDistOffset;

	public AudioClip eatingSound;
	public AudioClip vanishSound;
	[SerializeField]
	public Sound.BrividorAudioSettings audioSettings;

	public AnimationOffset ao;

	public ParticleSystem eatenParticle;
	public ParticleSystem growParticle;
	public ParticleSystem vanishParticle;

	bool isActive;
	int nrWeCurrentlyCheck;
	bool startVanish;
	bool vanished;
	bool eaten;
	Transform[] currentlyChecking;
	bool animationIsPlaying;

	SystemInit system;

	// Use this for initialization
	void  Start () {
		// Three slots hold the tracked goo transforms; nrWeCurrentlyCheck counts how many are in
		// use.
		currentlyChecking = new Transform[3];
	}

	void StartIngame () {
		// If the System object has no SystemInit, the grass is destroyed.
		system = GameObject.FindGameObjectWithTag ("System").GetComponent<SystemInit> ();
		if (system == null) {
			Debug.LogError ("No System object found. Destroying ShyGrassCore " + gameObject.name);
			Destroy (gameObject);
		}

		GetComponent<SphereCollider>().enabled = true;
	}

	public void EnteredTrigger (Transform newGooTr) {
		// While animationIsPlaying is true, further entries are ignored and their transforms are
		// not tracked; StaySmall, BecomeBig and ReEnable clear the flag.
		if(animationIsPlaying == false) {
			animationIsPlaying = true;
			startVanish = true;
			vanished = false;
			eaten = true;
			
			// play animation, set boolean
			bool reversed = false;
			// reversed ends up true only when the current clip name is reappear or eaten; vanish
			// is then played with negative speed.
			if (ao.animation.clip.name == "vanish") {
				reversed = false;
			} else if (ao.animation.clip.name == "reappear" || ao.animation.clip.name == "eaten") {// Reverse them always
				reversed = !reversed;
			}
			
			ao.animation.clip.name = "vanish";
			ao.animation [ao.animation.clip.name].time = 0.0f;
			ao.animation.Play ();
			
			AddTrToCheck (newGooTr);
			
			StartCoroutine (CheckIfGooIsInRange ());
			
			if (reversed == true) {
				foreach (AnimationState curState in ao.animation) {
					curState.speed = -eatenAnimationSpeed;
				}
			} else {
				foreach (AnimationState curState in ao.animation) {
					curState.speed = eatenAnimationSpeed;
				}
			}
		}
	}

	public void StaySmall () {
		animationIsPlaying = false;

		string animationName = "vanish";

		ao.animation.clip.name = animationName;
		// Setting the time to the clip length with speed 0 holds the clip on its last frame.
		ao.animation [ao.animation.clip.name].time = ao.animation.clip.length;
		
		foreach(AnimationState curState in ao.animation) {
			curState.speed = 0.0f;
		}

		ao.animation.Play ();
		if (eatenParticle != null)
			StartCoroutine ("PlayEatenParticle", eatenParticle);
		startVanish = false;
		vanished = true;
		// the range check ends here, so the goo parts it still tracks are let go
		while (nrWeCurrentlyCheck > 0)
			RemoveTrToCheck (currentlyChecking [0]);
	}

	public void BecomeBig () {
		animationIsPlaying = false;

		string animationName = "reappear";

		ao.animation.clip.name = animationName;
		ao.animation[animationName].time = 0.0f;

		foreach(AnimationState curState in ao.animation) {
			curState.speed = 1.0f;
		}

		if(growParticle != null)			
			growParticle.Play ();
		ao.animation.Play ();
	}
	
	// my new code
	
	void AddTrToCheck(Transform trToAdd) {
		// The count is also the index of the next free slot, so at most three transforms fit.
		currentlyChecking [nrWeCurrentlyCheck] = trToAdd;
		
		nrWeCurrentlyCheck ++;
	}
	
	/// <summary>
	/// Each matching entry is removed and the last entry takes its slot, so the tracked ones stay
	/// within the count.
	/// </summary>
	void RemoveTrToCheck(Transform trToRemove) {
		int i = 0;
		while (i < nrWeCurrentlyCheck) {
			// E.g. [A, B, C] with count 3, removing A: the count becomes 2, C moves into slot 0
			// and slot 2 is cleared, giving [C, B]. The continue re-checks slot 0 without
			// advancing. The goo's PointHelperForGoo, if it has one, is told the grass is gone.
			if(currentlyChecking[i] == trToRemove) {
				Transform curChecking = currentlyChecking[i];
				PointHelperForGoo curCheckHelper = null;
				if(curChecking != null)
					curCheckHelper = curChecking.GetComponent<PointHelperForGoo>();
				if(curCheckHelper != null)
					curCheckHelper.ShyGrassGone(transform);
				nrWeCurrentlyCheck --;
				currentlyChecking[i] = currentlyChecking[nrWeCurrentlyCheck];
				currentlyChecking[nrWeCurrentlyCheck] = null;
				continue;
			}
			
			i ++;
		}
	}

	void ReEnable () {
		vanished = false;
		animationIsPlaying = false;
		if (vanishParticle != null)
			vanishParticle.Play ();
	}

	void OnTriggerEnter (Collider gooCol) {
		if (gooCol.tag == "gooPartA") {
			EnteredTrigger(gooCol.transform);
		}
	}

	#region CheckIfGooIsInRange
	IEnumerator CheckIfGooIsInRange() {
		// Runs until StaySmall or StartAllOver clears startVanish.
		while (startVanish == true) {
			bool stillInRange = false;

			int i = 0;
			while (i < nrWeCurrentlyCheck) {
				if(currentlyChecking[i] != null) {
					Transform trToCheck = currentlyChecking[i];
					float distAbs = Vector3.Distance (transform.position, trToCheck.position);
				
					Rigidbody gooBody = system.gameManager.goo.rigidbody;
					float gooVelo = gooBody.velocity.magnitude;
				
					// The range grows with goo speed; e.g. distanceToVanish 3 and speed 5 give 3 +
					// 5 * 0.2 = 4.
					if(distAbs < distanceToVanish+gooVelo*0.2f) {
						stillInRange = true;
					} else {
						RemoveTrToCheck(trToCheck);
					}
				} else {
					RemoveTrToCheck(currentlyChecking[i]);
				}
				i ++;
			}
			
			yield return new WaitForSeconds (0.1f);
		}
	}
	#endregion CheckIfGooIsInRange

	#region StartAllOver
	/// <summary>
	/// Resets every flag and gives a fresh three-slot array, then reactivates the object.
	/// </summary>
	public void StartAllOver() {
		isActive = false;
		nrWeCurrentlyCheck = 0;
		startVanish = false;
		vanished = false;
		eaten = false;
		currentlyChecking = new Transform[3];
		animationIsPlaying = false;

		gameObject.SetActive (true);
	}

	#endregion StartAllOver


	/// <summary>
	/// Each axis of the goo velocity is scaled by 5 and then clamped; e.g. maxSpeed 10 and x = 3
	/// gives 15, clamped to 10.
	/// </summary>
	void Eaten (Vector3 goosVelo) {
		Rigidbody curBody = GetComponent<Rigidbody> ();


		// addforce forward
		Vector3 eatForce = new Vector3(Mathf.Clamp(goosVelo.x * 5.0f, -maxSpeed, maxSpeed),
		                               Mathf.Clamp(goosVelo.y * 5.0f, -maxSpeed, maxSpeed),
		                               Mathf.Clamp(goosVelo.z * 5.0f, -maxSpeed, maxSpeed));
		
		curBody.velocity = eatForce;
	}

	/// <summary>
	/// The particle is unparented so it stays in place. It is stopped after 6 s, and after a
	/// further ps.duration it is re-parented under this grass's parent.
	/// </summary>
	IEnumerator PlayEatenParticle (ParticleSystem ps) {
		ps.transform.parent = null;
		ps.gameObject.SetActive (true);

		yield return new WaitForSeconds (6.0f);
		ps.Stop ();

		yield return new WaitForSeconds (ps.duration);

		ps.transform.parent = transform.parent;
	}
}
