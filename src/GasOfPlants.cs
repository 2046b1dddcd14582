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

    void SetDeadly(bool val)
    {
        deadlyTrigger.enabled = val;
    }

    void OnTriggerEnter(Collider col)
    {
        // A defence goo passes the check but has no GooControls, so calling Die on it would
        // dereference null.
        if ((col.gameObject.GetComponent<GooControls>() != null || col.gameObject.GetComponent<DefenceGooControls>()) && deadlyTrigger.enabled)
        {
            col.GetComponent<GooControls>().Die();
        }
    }

    void OnTriggerStay(Collider col)
    {
        if ((col.gameObject.GetComponent<GooControls>() != null || col.gameObject.GetComponent<DefenceGooControls>()) && deadlyTrigger.enabled)
        {
                // The activation is reported every frame the goo stays inside, and it is undone on
                // exit.
                system.TryToActivate(this.gameObject, col.gameObject, true);

            if (deadlyTrigger.enabled)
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
