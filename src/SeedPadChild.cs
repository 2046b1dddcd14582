/*
 * A pad that reacts to goo parts and reports to its SeedPadParent. Init stores the parent and its
 * system, puts the pad to sleep and builds an animation event that re-enables the sphere collider.
 * When a gooPartA enters, the pad sets the parent's checkpoint, plays a sound, restarts its
 * animations and counts itself active with the parent. Sleep hides the pad's renderers, counts it
 * inactive with the parent and strips the clip events. StartAllOver does the same and then re-adds
 * the event, so the pad is ready to be touched again.
 */
using UnityEngine;

public class SeedPadChild : MonoBehaviour {

	public AudioClip[] activateSound;
	public AudioClip[] bobbelSound;
	[SerializeField]
	public Sound.BrividorAudioSettings audioSettings;

	public AnimationOffset[] animations;
	public LineRenderer line;

	public float lineLerpInSpeedMultiplier; // if player near, more speedl
	public float lineLerpOutSpeedMultiplier; // if player not near, less speedl

	
	Material lineMat;
	
	Transform tr;
	SeedPadParent parentScript;
	float durationTimer;
	bool isActive, stillActive;
	SystemInit system;
	AnimationEvent finishEvent;
	
	/// <summary>
	/// Init has to run before any trigger entry, since tr, system and finishEvent are set only
	/// here; the Sleep call already reports GotInactive to the parent.
	/// </summary>
	public void Init(SeedPadParent _s) {
		parentScript = _s;
		system = _s.system;
		tr = transform;
		lineMat = line.material;
		Sleep ();

		finishEvent = new AnimationEvent();
		
		// AnimationEventCalled is found by name and fires 0.6333 seconds into each clip the event
		// is added to.
		finishEvent.time = 0.6333f;
		finishEvent.functionName = "AnimationEventCalled";
	}
	
	void OnTriggerEnter (Collider other) {
		if(other.tag == "gooPartA" ) {
			parentScript.SetCheckpoint(); // for respawning
			StartBehaviour ();
		}
	}
	
	void StartBehaviour() {
		// isActive tells a repeated touch (bobbel sound) from the first one (activate sound);
		// either sound plays only when the parent has audio settings.
		if (isActive == true) {
			if(parentScript.audioSettings != null)
				system.soundScript.PlaySoundAtPos(bobbelSound[Random.Range(0, bobbelSound.Length)], tr.position,
			                                  parentScript.audioSettings);
		} else {
			if(parentScript.audioSettings != null)
				system.soundScript.PlaySoundAtPos(activateSound[Random.Range(0, activateSound.Length)], tr.position,
			                                  parentScript.audioSettings);
		}

		isActive = true;
		stillActive = true;
		
		foreach(AnimationOffset curAni in animations) {
			curAni.transform.gameObject.SetActive (true);
			curAni.ao.CancelInvoke();
			curAni.transform.localScale = Vector3.one;


			curAni.ao.animation[curAni.ao.animation.clip.name].time = 0.0f;
			// The playback speed makes the clip last childGotActiveAnimationSpeed seconds; e.g. a
			// 2 s clip with value 4 gets speed 0.5, so it plays for 4 s.
			float speedOfAni = curAni.ao.animation.clip.length / parentScript.childGotActiveAnimationSpeed;
			foreach(AnimationState curState in curAni.ao.animation) {
				curState.speed = speedOfAni;
			}
			curAni.ao.animation.clip.AddEvent(finishEvent);

			// The collider stays off until finishEvent calls AnimationEventCalled, so a further
			// touch is not received mid-animation.
			GetComponent<SphereCollider>().enabled = false;

			MeshRenderer[] mrs = curAni.transform.GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer mr in mrs)
				mr.enabled = true;
		}

		if (parentScript != null)
			parentScript.GotActive ();
	}

	/// <summary>
	/// With finished false, every MeshRenderer under this pad is hidden, the parent is told
	/// GotInactive and the collider is turned back on. With finished true, the animations play
	/// backwards and HideAgain is scheduled on each one. Both paths clear isActive and
	/// durationTimer.
	/// </summary>
	void Deactivate(bool finished) {
		bool animStillPlaying = false;

		if (finished == false) {
			foreach (AnimationOffset curAni in animations) {
				curAni.ao.animation [curAni.ao.animation.clip.name].time = 0.0f;

				// Both branches hide the same renderers; INSTANTIATE adds only the Rewind.
				if (curAni.ao.INSTANTIATE == true) {
					curAni.ao.animation.Rewind ();
					Component[] sampleComponents = GetComponentsInChildren (typeof(MeshRenderer));
					
					int l = sampleComponents.Length;
					int i = 0;
					while (i < l) 		{
						
						MeshRenderer renderer = (MeshRenderer)sampleComponents [i];
						renderer.enabled = false;
						
						i++;
					}
				} else {
					
					Component[] sampleComponents = GetComponentsInChildren (typeof(MeshRenderer));
					
					int l = sampleComponents.Length;
					int i = 0;
					while (i < l) 		{
						
						MeshRenderer renderer = (MeshRenderer)sampleComponents [i];
						renderer.enabled = false;
						
						i++;
					}
					
					
				}
			}

			if(parentScript != null)
				parentScript.GotInactive();
			GetComponent<Collider>().enabled = true;
		} else {
			foreach (AnimationOffset curAni in animations) {
				curAni.ao.CancelInvoke();
				curAni.ao.Invoke ("HideAgain", curAni.ao.animation.clip.length);

				curAni.ao.animation [curAni.ao.animation.clip.name].time = 0.0f;
				if (curAni.ao != null) {
					float speedOfAni = curAni.ao.animation.clip.length / parentScript.childGotActiveAnimationSpeed;
					foreach(AnimationState curState in curAni.ao.animation) {
						curState.speed = -speedOfAni;
					}

					if(curAni.ao.animation[curAni.ao.animation.clip.name].time != 0.0f)
						animStillPlaying = true;
				}
			}
			
			// The parent is told at once when no animation is still running; otherwise Disable is
			// invoked one second later.
			if(parentScript != null) {
				if(animStillPlaying == false)
					parentScript.GotInactive();
				else 
					Invoke("Disable", 1.0f);
			}
		}
		
		isActive = false;
		durationTimer = 0.0f;
	}

	/// <summary>
	/// The start and end widths are each lerped between the x and y of the two vectors.
	/// </summary>
	void LerpLineWidth01(Vector2 from, Vector2 to, float lerpVal) {
		Vector2 lerppedVec = Vector2.Lerp (from, to, lerpVal);
		line.SetWidth (lerppedVec.x, lerppedVec.y);
	}

	/// <summary>
	/// Only the alpha of the material colour changes; RGB is kept.
	/// </summary>
	void LerpMatColor01(ref Material mat, float from, float to, float lerpVal) {
		float lerppedVal = Mathf.Lerp (from, to, lerpVal);
		Color newCol = mat.color;
		newCol.a = lerppedVal;
		mat.color = newCol;
	}

	void ActivateVisualisation() {
		tr.gameObject.SetActive (true);
	}

	/// <summary>
	/// Called by finishEvent; this turns back on the collider that StartBehaviour switched off.
	/// </summary>
	void AnimationEventCalled () {
		GetComponent<SphereCollider>().enabled = true;
	}

	/// <summary>
	/// Removing every event from each clip stops finishEvent from firing while the pad sleeps.
	/// </summary>
	public void Sleep() {
		Deactivate (false);
		foreach (AnimationOffset curAni in animations) {
			curAni.ao.animation.clip.RemoveEvents();
		}
	}

	/// <summary>
	/// The event is re-added after Sleep stripped it, so the next activation can re-enable the
	/// collider again.
	/// </summary>
	public void StartAllOver() {
		Sleep ();
		foreach (AnimationOffset curAni in animations) {
			curAni.ao.animation.clip.AddEvent(finishEvent);
		}
	}
}
