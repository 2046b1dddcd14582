/*
 * Drops a copy of pieceToBreakDown when a goo enters: after 0.5 seconds a warning particle and
 * sound, after secondsUntilItBreak more a break particle, then DoPhysics builds the falling piece
 * once. The piece takes this object's MeshCollider mesh, a gravity-free rigidbody with the
 * configured mass and drags, and a RockBehaviour for landing or breaking.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider))]
public class TriggerPlattformFall : MonoBehaviour {

    // Object has to have a Mesh and a BoxCollider
    public GameObject pieceToBreakDown;

    public float rigidbodyMass;
    public float rigidbodyDrag;
    public float rigidbodyAngularDrag;

    public ParticleSystem visualizeWillBreakDown;
    public ParticleSystem visualizeDuringBreakingDown;

    public AudioClip audiolizeWillBreakDown;
    public AudioClip audioDuringBreakDown;

    public float secondsUntilItBreak;

    bool activated;
    bool physiced;
    bool justDoPhysicsOnTrigger;

    public CamShakeTrigger camShake;
    public Transform posForShakeCalc;

    void OnTriggerEnter(Collider cold)
    {
        if (activated || justDoPhysicsOnTrigger)
            return;

        if (cold.gameObject.GetComponent<GooControls>() != null)
        {
            activated = true;
            StartCoroutine(DelayNext());
        }
    }

    void DoPhysics()
    {
        if (audioDuringBreakDown)
        {
            AudioSource.PlayClipAtPoint(audioDuringBreakDown, Camera.main.transform.position);
        }

        // camShake must be assigned.
        camShake.ScriptCall(CamShakeTrigger.ShakeTypeEnum.mult_low, posForShakeCalc);

        GameObject target = (GameObject)Instantiate(pieceToBreakDown, gameObject.transform.position, new Quaternion(0, 0, 0, 0));

        // This object needs a MeshCollider besides the required BoxCollider; the copy's mesh is
        // set from it whether or not a MeshFilter had to be added.
        if(!target.GetComponent<MeshFilter>())
            target.AddComponent<MeshFilter>().mesh = gameObject.GetComponent<MeshCollider>().sharedMesh;

        target.GetComponent<MeshFilter>().mesh = gameObject.GetComponent<MeshCollider>().sharedMesh;
        Destroy(target.GetComponent<MeshCollider>());

        target.AddComponent<Rigidbody>().isKinematic = false;
        target.rigidbody.useGravity = false;
        target.rigidbody.mass = rigidbodyMass;
        target.rigidbody.drag = rigidbodyDrag;
        target.rigidbody.angularDrag = rigidbodyAngularDrag;

        target.AddComponent<RockBehaviour>();
    }

    IEnumerator DelayNext()
    {
        yield return new WaitForSeconds(0.5f);

        if (visualizeWillBreakDown != null)
        {
            GameObject go = (GameObject)Instantiate(visualizeWillBreakDown.gameObject, gameObject.transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));

            // Only the last pass's position stays, and y drops by 0.5 on every pass: an x scale of
            // 6 gives passes 0, 2 and 4, ending about 2.33 right of this object and 1.5 below the
            // spawn height.
            for (int i = 0; i < (int)(go.transform.localScale.x) - 1; i += 2)
            {
                go.transform.position = new Vector3(gameObject.transform.position.x + (1f + (1f / Mathf.Max(go.transform.localScale.x, 2f))) * i - (go.transform.localScale.x / 2f) + (1f / Mathf.Max(go.transform.localScale.x, 2f)) + 0.5f,
                                            go.transform.position.y - 0.5f, gameObject.transform.position.z);
            }
        }

        if (audiolizeWillBreakDown)
        {
            float volume = 0.4f*Mathf.Min(( 3 - ((Vector3.Distance(ScriptPlayer.Controls.MainGoo.position, gameObject.transform.position) / 50)+1)),1);
            AudioSource.PlayClipAtPoint(audiolizeWillBreakDown, Camera.main.transform.position, volume);

        }

        yield return new WaitForSeconds(secondsUntilItBreak);

        if (visualizeDuringBreakingDown != null)
        {
            // The break particle goes to a ShakeLocation sibling when the parent has one; a parent
            // is required.
            Transform shaker = transform.parent.Find("ShakeLocation");
            GameObject go;
            if (shaker)
                go = (GameObject)Instantiate(visualizeDuringBreakingDown.gameObject, shaker.position, Quaternion.Euler(new Vector3(0, 0, 0)));
            else
                go = (GameObject)Instantiate(visualizeDuringBreakingDown.gameObject, gameObject.transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));

            // Here y stays put; an x scale of 2 gives passes 0 and 1, ending 1 unit right of this
            // object.
            for (int i = 0; i < go.transform.localScale.x; i ++)
            {
                go.transform.position = new Vector3(gameObject.transform.position.x + (1f + (1f / Mathf.Max(go.transform.localScale.x, 2f))) * i - (go.transform.localScale.x / 2f) + (1f / Mathf.Max(go.transform.localScale.x, 2f)),
                                            go.transform.position.y, gameObject.transform.position.z);
            }
        }

        // physiced keeps DoPhysics to one piece.
        if (!physiced)
            DoPhysics();

        physiced = true;
    }
}
