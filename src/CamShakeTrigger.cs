/*
 * Starts camera shakes on the main camera's FadingLerpCam, from script calls, from an Update loop,
 * or from a trigger entry. CallCameraShakeTrigger sets the shake settings, optionally plays a
 * sound, and hands off to ShakeAfterWait. That coroutine picks a strength from the camera distance
 * and calls ShakeOnce after a short wait.
 */
using UnityEngine;
using System.Collections;

public class CamShakeTrigger : MonoBehaviour {

	public bool maingooDistDependend = false;
	public float maxStrengthDist = 10;
	public bool overwriteShakeStrength = false;
	public int shakeQuantity = 5;
	public float slowEndingMultiplier = 20.0f;
	public float shakeDelay = 0;
	public bool isTriggerItself = false;
    
	public AudioClip audioClip;
    [SerializeField]
    public Sound.BrividorAudioSettings audioSettings;


    public enum ShakeTypeEnum
	{
		once = 10,
		repeating = 20,
		mult_low = 30,
	}
    /// <summary>
    /// Fetched in Start; when null, no sound plays.
    /// </summary>
    SystemInit sys;

	// Set by the level scripts: while isActive the trigger shakes once, and again every
	// repeatInterval while doCameraShake stays on. The shake comes from trOne, or from between
	// trOne and the player when between2Transforms; a player (playerCol) farther than a set
	// triggerRadius gets none.
	[HideInInspector] public bool isActive;
	[HideInInspector] public bool doCameraShake;
	[HideInInspector] public bool between2Transforms;
	[HideInInspector] public Transform trOne;
	[HideInInspector] public Collider playerCol;
	[HideInInspector] public float triggerRadius;
	public float repeatInterval = 0.5f;
	float nextShake;

	/// <summary>
	/// A script asks for a shake from a position: once, repeating while doCameraShake, or once
	/// at a low strength.
	/// </summary>
	public void ScriptCall(ShakeTypeEnum type, Transform from)
	{
		// trOne is set before the type check, so the repeating shakes in Update also start from
		// it.
		trOne = from;
		if (type == ShakeTypeEnum.repeating)
		{
			doCameraShake = true;
			isActive = true;
			return;
		}

		// The multiplier is reset first only when maingooDistDependend is set; otherwise each
		// mult_low call scales the value already there.
		CallCameraShakeTrigger(from != null ? from.position : transform.position);
		FadingLerpCam cam = Camera.main.GetComponent<FadingLerpCam>();
		if (cam != null && type == ShakeTypeEnum.mult_low)
			cam.multiplier *= 0.3f;
	}

	void Update() {
		// nextShake starts at 0, so the first active frame shakes at once and later ones wait
		// repeatInterval.
		if (!isActive || Time.time < nextShake)
			return;
		// Without doCameraShake, this shake is the last one.
		if (!doCameraShake)
			isActive = false;
		nextShake = Time.time + repeatInterval;

		Vector3 from = trOne != null ? trOne.position : transform.position;
		Vector3 player = playerCol != null ? playerCol.transform.position : Camera.main.transform.position;
		if (between2Transforms)
			from = Vector3.Lerp(from, player, 0.5f);
		// Range is checked only with a player collider and a positive radius.
		if (playerCol != null && triggerRadius > 0 && Vector3.Distance(from, player) > triggerRadius)
			return;

		CallCameraShakeTrigger(from);
	}

    void Start() {
        sys = SystemInit.GetInstance();
    }
    public void CallCameraShakeTrigger (Vector3 fromPos) {
        if (Camera.main.GetComponent<FadingLerpCam>() != null)
        {
            Vector3 dir = Vector3.zero;
            // dir stays zero unless the strength depends on distance.
            if (maingooDistDependend)
            {
                dir = transform.position - fromPos;
                float dist = dir.magnitude;
                dir = dir.normalized;
                // Strength falls with squared distance: with maxStrengthDist 10 and a distance of
                // 5, the multiplier is 1 - 25/100 = 0.75; past 10 it is 0.
                float multiplier = 1 - ((dist*dist)/(maxStrengthDist*maxStrengthDist));
                if (dist > maxStrengthDist)
                    multiplier = 0;
                Camera.main.GetComponent<FadingLerpCam>().multiplier = multiplier;
            }

            Camera.main.GetComponent<FadingLerpCam>().shakeQuantity = shakeQuantity;
            Camera.main.GetComponent<FadingLerpCam>().slowEndingMultiplier = slowEndingMultiplier;

            Camera.main.GetComponent<FadingLerpCam>().delay = shakeDelay;
            // dir is passed as the pos argument, and lerpVal keeps its default of 1.
            StartCoroutine(ShakeAfterWait(fromPos, dir));

            // A sound plays only when SystemInit was found and a clip is set.
            if (sys != null && audioClip != null)
            {
                AudioSource audioS = Sound.BrividorAudioSource.instance.PlayOneShot(transform, audioClip, audioSettings.soundType);
                Sound.BrividorAudioSource.instance.SetupWithAudioSettings(audioS, audioSettings);
            }
        }
	}
	
	IEnumerator ShakeAfterWait(Vector3 fromPos, Vector3 pos, float lerpVal = 1) {
        // Camera distances below 160 give 1.8, above 199 give 0.7, and 160 to 199 give 1.05.
        float dist = Vector3.Distance(Camera.main.transform.position, transform.position);
        if (dist < 160.0f) {
            Camera.main.GetComponent<FadingLerpCam>().strength = 1.8f;
        }
        else if (dist > 199.0f) {
            Camera.main.GetComponent<FadingLerpCam>().strength = 0.7f;
        }
        else { Camera.main.GetComponent<FadingLerpCam>().strength = 1.05f; }
    

        if (lerpVal > 0f)
        {
            // With lerpVal 1, the shake comes 0.15 s after the call.
            yield return new WaitForSeconds(0.15f * lerpVal);
            if (Camera.main.GetComponent<FadingLerpCam>() != null)
            {

                // A zero origin picks the overload without a position.
                if (fromPos == Vector3.zero)
                    Camera.main.GetComponent<FadingLerpCam>().ShakeOnce(overwriteShakeStrength, pos);
                else Camera.main.GetComponent<FadingLerpCam>().ShakeOnce(overwriteShakeStrength, pos, fromPos, lerpVal);

            }
        }
    }

        void OnTriggerEnter(Collider col) {
		// Only a trigger flagged isTriggerItself shakes, and from its own position.
		if (isTriggerItself) CallCameraShakeTrigger(transform.position);
	}
}
