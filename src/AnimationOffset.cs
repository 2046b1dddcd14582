using UnityEngine;
using System.Collections;

public class AnimationOffset : MonoBehaviour {

	public bool play = true;
	public bool playRandomClip = false;
	public bool randomOffset = false;
	public float notRandomOffset = 0;
	public float randomOffsetFrom = 0;
	public float randomOffsetTo = 1;
	public bool randomSpeed = false;
	public float notRandomSpeed = 1.0f;
	public float randomSpeedFrom = 1;
	public float randomSpeedTo = 1.0f;
	public bool randomStartTime = false;
	public float notRandomStartTime = 0;
	public float randomStartTimeFrom = 0;
	public float randomStartTimeTo = 10;
	public WrapMode wrapMode = WrapMode.Loop;
	public bool playOnBecomeVisible = false;
	public bool stopOnBecomeInvisible = false;
	public bool forceNoRigidbodyCreation = false;

	Animation anim;
	float offset = 0;
	float speed = 1;
	string clipName;
	
	string[] animationStack;
	float[] animationSpeedStack;
	WrapMode[] wrapStack;
	bool animationStacked = false;
	int stopPlayingLoop = 0;

	// The offset script on the object that carries the Animation: this one, or the child found in Awake.
	[HideInInspector] public AnimationOffset ao;
	// Set where a pad put to sleep must also rewind this clip.
	public bool INSTANTIATE = false;
	[HideInInspector] public Vector3 objectStartPos;
	[HideInInspector] public Quaternion objectStartRot;
	[HideInInspector] public AnimationState animationDetails;
	public bool playAnimation { get { return play; } set { play = value; } }


	void Awake() {
#if UNITY_EDITOR
		if (forceNoRigidbodyCreation == false) {
			if (GetComponent<Rigidbody>() == null) {
				gameObject.AddComponent<Rigidbody>();
				GetComponent<Rigidbody>().isKinematic = true;
			}
		}
#endif
		if (GetComponent<Animation>() == null) {
			foreach (Transform tr in transform.GetComponentsInChildren<Transform>())
			{
				if (tr.GetComponent<Animation>() != null && tr.GetComponent<Animation>().name == gameObject.name) {
					animationSpeedStack = tr.GetComponent<AnimationOffset>().animationSpeedStack;
					animationStack = tr.GetComponent<AnimationOffset>().animationStack;
					animationStacked = tr.GetComponent<AnimationOffset>().animationStacked;
					wrapStack = tr.GetComponent<AnimationOffset>().wrapStack;
					anim = tr.GetComponent<Animation>();
					break;
				}
			}
		}
		else anim = GetComponent<Animation>();
		objectStartPos = transform.localPosition;
		objectStartRot = transform.localRotation;
		ao = anim.GetComponent<AnimationOffset>();
		if (animationStack == null) StackClips();
		if (anim.clip != null) SetAnimation(anim.clip.name);

		int n = 0;
		foreach (AnimationState state in anim)
		{
			state.enabled = false;
			state.weight = 0;
			n++;
		}
		

		CalcValues();
		if (n > 0 && play) {
			if (playRandomClip == true) {
				if (FW.Script.Transform.hasInput(animationStack)) {
					int rnr = Random.Range(0, animationStack.Length);
					if (animationStack[rnr] == null) Debug.Log("CRITICAL ANIMATION BUG AT "+transform.name);
					anim[ animationStack[rnr] ].enabled = true;
					anim[ animationStack[rnr] ].weight = 1;
				}
				else {
                    Debug.Log("HAS NO INPUT");
					anim.enabled = true;
					anim.Play();
				}
			}
			else {
				anim.enabled = true;
				anim.Play(); // play first animation
			}
		}
	}
	
	void StackClips() {
		foreach (AnimationState state in anim)
		{
			animationStack = FW.Script.Transform.AddTo(animationStack, state.name);
			animationSpeedStack = FW.Script.Transform.AddTo(animationSpeedStack, state.speed);
			wrapStack = FW.Script.Transform.AddTo(wrapStack, state.wrapMode);
		}
		animationStacked = animationStack != null;
	}

	// Invoked by a pad when its clip has played back: hides what the clip showed.
	void HideAgain() {
		foreach (MeshRenderer mr in GetComponentsInChildren<MeshRenderer>())
			mr.enabled = false;
	}

	public void SetAnimation(string animationName) {
		clipName = animationName;
		if (anim != null) animationDetails = anim[clipName];
	}

	// Starts the chosen clip again from its offset, with the wrap mode its clip holds now.
	public void Init() {
		CalcValues();
		animationDetails.wrapMode = animationDetails.clip.wrapMode;
		anim.enabled = true;
		anim.Play(clipName);
	}

	void CalcValues() {
		if (randomOffset) offset = Random.Range(randomOffsetFrom, randomOffsetTo);
		else offset = notRandomOffset;
		if (randomSpeed) speed = Random.Range(randomSpeedFrom, randomSpeedTo);
		else speed = notRandomSpeed;

		float startTime;
		if (randomStartTime) startTime = Random.Range(randomStartTimeFrom, randomStartTimeTo);
		else startTime = notRandomStartTime;
		if (anim.clip != null) {
			offset = offset / (anim.clip.frameRate / 30); // recalc; this number should be at 30 fps
			startTime = startTime / (anim.clip.frameRate / 30);
		}
        
		foreach (AnimationState state in anim)
		{
			state.speed = speed;
			state.time = offset;
			state.wrapMode = wrapMode;
            if (startTime > 0) StartCoroutine(ActivateAfterTime(startTime, state));
            else state.enabled = true;

        }
		
	}
	IEnumerator ActivateAfterTime(float wait, AnimationState state) {
		yield return new WaitForSeconds(wait);
		state.enabled = true;
	}

	void ContinuePlaying() {
        play = true;
	}
	void ExecuteEvent(Object callingGo) {

    }
	void OnBecameVisible() { // do this only for legacy animation
		if (playOnBecomeVisible == false || anim == null) return;
		
		if (anim != null) {
            foreach (AnimationState state in anim)
			{
				state.enabled = true;
			}
			play = true;
		}
	}
	void OnBecameInvisible() { // do this only for legacy animation
		if (anim != null && stopOnBecomeInvisible) {
			stopPlayingLoop ++;
			StartCoroutine(DelayedStopPlaying(1.5f));
		}

	}
	IEnumerator DelayedStopPlaying(float wait) {
		yield return new WaitForSeconds(wait);
		if (stopPlayingLoop == 1 && !renderer.isVisible) { // because someone else can get on screen in that second, so we want the last one only
			foreach (AnimationState state in anim)
			{
				state.enabled = false;
			}
			SampleAnimation("Idle", notRandomOffset);
			play = false;
		}
		stopPlayingLoop--;
	}
	
	public void ScriptPlaying() {
        play = true;
        if (!playOnBecomeVisible) CalcValues();
	}
	
	public void ScriptStop() {
        play = false;
		foreach (AnimationState state in anim)
		{
             state.enabled = false;
		}
        SampleAnimation("Idle", notRandomOffset);
	}


	public void ScriptPlayingReverse() {
		SampleAnimation("Idle", randomOffsetTo);
        CalcValues();
        foreach (AnimationState state in anim)
		{
			state.time = state.length-0.1f;
            state.speed *= -1;
             state.enabled = true;
		}
	}
	
	
	public void SampleAnimation(string clipName, float lerpVal) {
		anim.Play();
		anim[clipName].time = lerpVal;
		anim.Sample();
		anim.Stop();
	}
	
	public void ResetStackedAnimtions() {
		ResetAnimationStack();
	}
	
	public void ResetAnimationStack() {
		foreach (AnimationState state in anim)
		{
			state.time = 0;
		}
		
		anim["Idle"].enabled = true;
		anim["Idle"].weight = 1;
	}
	
	
	public void EnableClip(string clipName) {
		anim[clipName].enabled = true;
		anim[clipName].weight = 1;
	}
}
