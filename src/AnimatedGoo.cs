/*
 * Holds a position path and a rotation path for each animation clip, and starts or chains their
 * playback. Awake fills the paths either from the serialized arrays or, when a text asset is set,
 * from frames read through XMLReader. Play starts at once, or after delay through a coroutine. The
 * start methods set play, speed and a fresh flag array, and look up the particle and trail
 * components under the transform's parent. PlayNextAnimation moves currentAnimationNr forward and,
 * for onceAndNext clips, plays on from the clip it lands on.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class AnimatedGoo : MonoBehaviour {

    public TextAsset animationTextFile;
    [SerializeField]
	AnimatedGooIdles.PositionPath[] allPositions;
    [SerializeField]
	AnimatedGooIdles.RotationPath[] allRotations;

    /// <summary>
    /// Index into allPositions and animationType of the clip in play; StartPlaying resets it to 0
    /// only when fromFirstClip is set.
    /// </summary>
    int currentAnimationNr = 0;

    string txt;

    const float distForFullspeedPerFrame = 0.4f;
    const float checkGroundedDistance = 1.0f;
    /// <summary>
    /// Frame rate the paths were recorded at; CalcFramerateOnce divides it by the physics step
    /// rate.
    /// </summary>
    const float recordedFrameRate = 30f;

    IngameGooMovingParticle ps_moving;
    IngameGooStartJumpingParticle ps_jumping;
    IngameGooJumpingTrail tr_jumping;
    IngameGooLandingParticle ps_landing;

    Transform tr;

    bool lerpToNextAnimPos = false;

    bool play = false;

	public bool playIndependend = false;
    public float delay = 0;

    public enum AnimationType
    {
        once = 0,
        onceAndDestroy = 1,
        onceDestroyAndRepeat = 2,
        onceAndIdle = 3,
        onceAndNext = 4,
        pingPong = 10,
        pingPongWithDelay = 11,
        waitIdle = 20
    };
    public int playRandomIdle = -1;
    public AnimationType[] animationType;
    /// <summary>
    /// One slot longer than the clip count; every start method allocates a fresh all-false array.
    /// </summary>
    bool[] alreadyPlayNextAnimation;
    float standardFramerateMultiplier = 0.0f;
    RaycastHit rayHit;
    float frame;
    public int speed;


    // Use this for initialization
    void Awake () {
        tr = transform;
        // Runs in Awake, so the paths exist before any Play call.
        CreateAnimationClips();
    }

    /// <summary>
    /// playIndependend forces the delay to zero so this goo starts at once; otherwise a nonzero
    /// delay waits in a coroutine. A chained clip plays on from the current clip, not the first.
    /// </summary>
    public void Play(bool fromFirstClip = true)
	{
		if (playIndependend)
		{
			delay = 0;
		}
		if (delay == 0) StartPlaying(fromFirstClip);
		else StartCoroutine(DelayedPlaying(fromFirstClip));
    }

    /// <summary>
    /// Advances one clip and stops once the index passes the last clip. If the new clip is
    /// onceAndNext, the recursion advances again and Play(false) starts from wherever it ends. For
    /// example, with types [once, onceAndNext, once] and index 0, the index goes to 1, recurses to
    /// 2 (once, so the recursion stops), and playback starts at clip 2.
    /// </summary>
    public void PlayNextAnimation(bool _lerpToNextAnimPos) {
        lerpToNextAnimPos = _lerpToNextAnimPos;
        currentAnimationNr++;
        // animationType is read only after this bound check against allPositions.
        if (currentAnimationNr >= allPositions.Length) return;
        if (animationType[currentAnimationNr] == AnimationType.onceAndNext) { PlayNextAnimation(lerpToNextAnimPos); Play(false); }
    }

    void CreateAnimationClips() {
        AnimatedGooIdles.PositionPath tempPos;
        AnimatedGooIdles.RotationPath tempRot;
        // A null array becomes one slot holding null, so the copy loop below still runs once.
        if (allPositions == null)
        {
            allPositions = new AnimatedGooIdles.PositionPath[1];
        }
        if (allRotations == null)
        {
            allRotations = new AnimatedGooIdles.RotationPath[1];
        }
        int animationCount = allPositions.Length;
        
        Vector3[] pos = null;
        Vector3[] rot = null;
        // With a text asset, the clip count becomes the frame count of the file, and both arrays
        // are rebuilt at that length.
        if (animationTextFile != null)
        {
            XMLReader xmlr = new XMLReader();
            xmlr.ReadAnimationDataForTransformAsText(animationTextFile);
            animationCount = xmlr.animations.Length;
            pos = new Vector3[animationCount];
            rot = new Vector3[animationCount];
            for (int i = 0; i < animationCount; i++)
            {
                rot[i] = xmlr.animations[i].localAngle;
                pos[i] = xmlr.animations[i].localPosition;
            }
			allPositions = new AnimatedGooIdles.PositionPath[animationCount];
			allRotations = new AnimatedGooIdles.RotationPath[animationCount];
        }

        for (int i = 0; i < animationCount; i++)
        {
            // Every entry built here wraps the same two frame arrays, so a change to one path's
            // positions shows in all of them. Without file data, each entry is written back to
            // itself.
            if (pos != null && rot != null)
            {
                tempPos = new AnimatedGooIdles.PositionPath(pos);
                tempRot = new AnimatedGooIdles.RotationPath(rot);
            }
            else
            {
                tempPos = allPositions[i];
                tempRot = allRotations[i];
            }
			allPositions[i] = tempPos;
			allRotations[i] = tempRot;

        }
    }

    void CalcFramerateOnce() {
        // For example, fixedDeltaTime 0.02 gives 50 steps per second, so the multiplier is 30 / 50
        // = 0.6.
        standardFramerateMultiplier = recordedFrameRate/(1f/Time.fixedDeltaTime);
    }

    void StartPlaying(bool fromFirstClip)
	{
        play = true;
        frame = 0;
        if (fromFirstClip) currentAnimationNr = 0;
		speed = 4;
        alreadyPlayNextAnimation = new bool[allPositions.Length + 1];
        // The lookups go through tr.parent, so this needs the goo to have a parent; components
        // that are not found stay null.
        ps_moving = tr.parent.GetComponentInChildren<IngameGooMovingParticle>();
        ps_jumping = tr.parent.GetComponentInChildren<IngameGooStartJumpingParticle>();
        tr_jumping = tr.parent.GetComponentInChildren<IngameGooJumpingTrail>();
        ps_landing = tr.parent.GetComponentInChildren<IngameGooLandingParticle>();
    }

    void StartPlayingReverse()
    {
        play = true;
        alreadyPlayNextAnimation = new bool[allPositions.Length + 1];
    }

    void StartPlayingIdle(int randomIdle = -1)
    {
        play = true;
        ps_moving = tr.parent.GetComponentInChildren<IngameGooMovingParticle>();
        ps_jumping = tr.parent.GetComponentInChildren<IngameGooStartJumpingParticle>();
        tr_jumping = tr.parent.GetComponentInChildren<IngameGooJumpingTrail>();
        ps_landing = tr.parent.GetComponentInChildren<IngameGooLandingParticle>();
        // Past the last type, only play and the particle lookups take effect.
        if (currentAnimationNr >= animationType.Length) return;
        if (animationType[currentAnimationNr] == AnimationType.once ||
            animationType[currentAnimationNr] == AnimationType.onceAndDestroy ||
            animationType[currentAnimationNr] == AnimationType.onceDestroyAndRepeat)
        {
            // The moving particle plays only for the three once-style types, and only if it was
            // found.
            if (ps_moving) ps_moving.Play(1);
        }
        if (animationType[currentAnimationNr] == AnimationType.onceAndIdle)
        {
            // Passes -1, so no random idle is chosen.
            StartPlayingIdleReverse(-1);
        }
        else StartPlayingIdleReverse(randomIdle);
    }

    void StartPlayingIdleReverse(int randomIdle)
    {
        play = true;
        // Idle playback runs at speed 2, against 4 in StartPlaying.
        speed = 2;
        alreadyPlayNextAnimation = new bool[allPositions.Length+1];
    }

    void OnTriggerEnter(Collider col) {
        // Any trigger entry stops the legacy Animation on this object.
        tr.GetComponent<Animation>().Stop();
    }

    IEnumerator DelayedPlaying(bool fromFirstClip) {
        // The wait uses delay as it stands when the coroutine starts.
        yield return new WaitForSeconds(delay);
        StartPlaying(fromFirstClip);
    }
}
