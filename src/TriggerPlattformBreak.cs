/*
 * Breaks the main goo apart once it enters: AddComponents and RemoveComponents on the goo bracket
 * a wait of secondsUntilItBreak, after which each child's rigidbody is set moving with mass 10,
 * drag 0.1 and angular drag 0.01. A warning particle and sound play at the start, and the ingame
 * inlays are hidden.
 */
using UnityEngine;
using System.Collections;

public class TriggerPlattformBreak : MonoBehaviour
{

    public Transform plattformToBreak;

    public ForceMode breakImpactForceMode;

    public ParticleSystem visualizeWillBreakDown;
    public ParticleSystem visualizeDuringBreakingDown;

    public AudioClip audiolizeWillBreakDown;
    public AudioClip audioDuringBreakDown;

    public float secondsUntilItBreak;

    bool activated;

    Rigidbody[] rgs;

    SystemInit system;

    CamShakeTrigger camShake;
    public Transform posForShakeCalc;

    void Awake()
    {
        enabled = false;
    }

    void OnTriggerEnter(Collider col)
    {

        if (activated)
            return;

        // Only the goo that is MainGoo counts, and only once.
        if (col.gameObject.GetComponent<GooControls>() != null && col.gameObject == ScriptPlayer.Controls.MainGoo.gameObject)
        {
            activated = true;
			rgs = new Rigidbody[col.transform.childCount];
			col.gameObject.AddComponents<Rigidbody>(out rgs);

            GameObject go = null;

            if (visualizeWillBreakDown != null)
                go = (GameObject)Instantiate(visualizeWillBreakDown.gameObject);

            if (audiolizeWillBreakDown)
            {
                // Volume is 0.4 up to 50 units from the main goo and falls to 0 at 100.
                float volume = 0.4f * Mathf.Min((3 - ((Vector3.Distance(ScriptPlayer.Controls.MainGoo.position, gameObject.transform.position) / 50) + 1)), 1);
                AudioSource.PlayClipAtPoint(audiolizeWillBreakDown, Camera.main.transform.position, volume);
            }

            // The child count is taken now; the children must still be there, each with a
            // rigidbody, when the wait ends.
            StartCoroutine(ActivatePhysics(secondsUntilItBreak, col.transform.childCount));

            if (go)
                go.AddComponent<ScaleObjectBySpecificWayAtField>().SpawnAtGao(plattformToBreak, Vector3.one * 2f, secondsUntilItBreak);

            IngameMenu.showInlays = false;
        }
    }

    IEnumerator ActivatePhysics(float waitForSeconds, int childCount)
    {
        yield return new WaitForSeconds(waitForSeconds);


        Rigidbody rg;

        ScriptPlayer.Controls.MainGoo.gameObject.RemoveComponents<Rigidbody>();

        for (int i = 0; i < childCount; i ++)
        {
            rg = ScriptPlayer.Controls.MainGoo.GetChild(i).rigidbody;
            rg.isKinematic = false;

            rg.mass = 10;
            rg.drag = 0.1f;
            rg.angularDrag = 0.01f;
        }
    }
}
