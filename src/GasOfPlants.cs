/*
 * Cycles a gas cloud frame by frame: a timer drives the alpha of a shared material, and whether
 * that alpha has reached alphaToBecomeDeadly switches the box trigger on or off. While the trigger
 * is on, goos with GooControls inside it die, and goos or defence goos inside are reported to
 * SystemInit through TryToActivate; leaving reports them as inactive. A start sound plays at each
 * cycle start and a looping sound runs only while the gas is deadly.
 */
using UnityEngine;

public class GasOfPlants : MonoBehaviour
{

    public float fadeFrom;
    public float fadeTo;

    public float fadeInDuration;
    public float fadeOutDuration;

    public float alphaToBecomeDeadly;

    public Material matToFade;

    public float stayActiveDuration;
    public float stayInactivDuration;
    public AudioClip[] gasStartsComing;
    public AudioClip gasActiveLoop;
    AudioSource loopSource;
    [SerializeField]
    public Sound.BrividorAudioSettings audioSettings;

    public bool justStayActive;

    BoxCollider deadlyTrigger;

    float timer;
    
    float multiplier;

    SystemInit system;

	Transform tr;

	void Start ()
	{
		tr = transform;
	}

    /// <summary>
    /// The BoxCollider on this object is required, since Update reads its enabled flag every frame.
    /// </summary>
    void Awake()
    {
        deadlyTrigger = GetComponent<BoxCollider>();
        system = SystemInit.GetInstance();
    }

    /// <summary>
    /// The gas comes and goes: its material fades from fadeFrom to fadeTo, and from
    /// alphaToBecomeDeadly on the trigger kills; it stays stayActiveDuration, fades back and stays
    /// away stayInactivDuration, then comes again. With justStayActive it comes once and stays.
    /// </summary>
    void Update()
    {
        // The timer is exactly 0 only on the first frame and on the frame after the reset at the
        // end of the inactive phase, so the start sound plays once per cycle; with justStayActive
        // the timer never resets and it plays once.
        if (timer == 0)
        {
            if (gasStartsComing != null && gasStartsComing.Length > 0)
                AudioSource.PlayClipAtPoint(gasStartsComing[Random.Range(0, gasStartsComing.Length)], transform.position);
        }
        timer += Time.deltaTime;

        // Example: fadeIn 2, stayActive 3, fadeOut 1 and stayInactiv 4 give a 10 second cycle; at
        // timer 5.5 the alpha is halfway back from fadeTo to fadeFrom.
        float fadeOutStart = fadeInDuration + stayActiveDuration;
        float alpha;
        if (timer < fadeInDuration)
            alpha = Mathf.Lerp(fadeFrom, fadeTo, timer / fadeInDuration);
        else if (justStayActive || timer < fadeOutStart)
            alpha = fadeTo;
        else if (timer < fadeOutStart + fadeOutDuration)
            alpha = Mathf.Lerp(fadeTo, fadeFrom, (timer - fadeOutStart) / fadeOutDuration);
        else
        {
            alpha = fadeFrom;
            if (timer >= fadeOutStart + fadeOutDuration + stayInactivDuration)
                timer = 0;
        }

        if (matToFade != null)
        {
            Color col = matToFade.color;
            col.a = alpha;
            matToFade.color = col;
        }

        // The trigger's enabled flag doubles as the deadly state, so SetDeadly and the loop sound
        // change only on the frame the threshold is crossed.
        bool deadly = alpha >= alphaToBecomeDeadly;
        if (deadly != deadlyTrigger.enabled)
        {
            SetDeadly(deadly);
            if (gasActiveLoop != null)
            {
                // The loop source is added on first need and reused afterwards.
                if (loopSource == null)
                    loopSource = gameObject.AddComponent<AudioSource>();
                loopSource.clip = gasActiveLoop;
                loopSource.loop = true;
                if (deadly) loopSource.Play(); else loopSource.Stop();
            }
        }
    }

    void SetDeadly(bool val)
    {
        deadlyTrigger.enabled = val;
    }

    void OnTriggerEnter(Collider col)
    {
        // A defence goo passes the check but has no GooControls, so only a goo with GooControls
        // dies.
        if ((col.gameObject.GetComponent<GooControls>() != null || col.gameObject.GetComponent<DefenceGooControls>()) && deadlyTrigger.enabled)
        {
            if (col.GetComponent<GooControls>() != null)
                col.GetComponent<GooControls>().Die();
        }
    }

    void OnTriggerStay(Collider col)
    {
        if ((col.gameObject.GetComponent<GooControls>() != null || col.gameObject.GetComponent<DefenceGooControls>()) && deadlyTrigger.enabled)
        {
                // Runs on every physics step a goo stays inside while the gas is deadly.
                system.TryToActivate(this.gameObject, col.gameObject, true);

            if (deadlyTrigger.enabled && col.GetComponent<GooControls>() != null)
                col.GetComponent<GooControls>().Die();
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.GetComponent<GooControls>() != null || col.gameObject.GetComponent<DefenceGooControls>())
        {
            system.TryToActivate(this.gameObject, col.gameObject, false);
        }
    }
}
