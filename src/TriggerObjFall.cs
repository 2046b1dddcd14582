/*
 * Makes an object fall when a goo enters: DoPhysics detaches it, gives it a gravity-free rigidbody
 * with the configured mass and drags, enables this component and adds a RockBehaviour, which then
 * handles landing or breaking. The component is disabled in Awake until that happens.
 */
using UnityEngine;

public class TriggerObjFall : MonoBehaviour
{

    // Object has to have a Mesh and a BoxCollider
    public Transform[] objectsToCheck;
    public BoxCollider objBecomeActiveWithinThisCollider;

    public float rigidbodyMass;
    public float rigidbodyDrag;
    public float rigidbodyAngularDrag;
    public ForceMode breakImpactForceMode;

    public ParticleSystem visualizeWillBreakDown;
    public ParticleSystem visualizeDuringBreakingDown;

    public AudioClip audiolizeWillBreakDown;
    public AudioClip audioDuringBreakDown;

    public float secondsUntilItBreak;

    public float heightToDeactivate;
    public TriggerObjFall shouldTriggerNextObj;
    public float delayForNextObj;

    bool activated;
    bool physiced;
    bool justDoPhysicsOnTrigger;

    SystemInit system;

    CamShakeTrigger camShake;
    public Transform posForShakeCalc;

    void Awake()
    {
        enabled = false;
        system = SystemInit.GetInstance();
    }

    void OnTriggerEnter(Collider cold)
    {
        if (activated || !objBecomeActiveWithinThisCollider)
            return;

        if (cold.gameObject.GetComponent<GooControls>() != null)
        {
            // The fall happens here only with justDoPhysicsOnTrigger set and no warning particle,
            // and it takes the first entry of objectsToCheck.
            if (!visualizeWillBreakDown && justDoPhysicsOnTrigger)
                DoPhysics(objectsToCheck[0]);


            if (system)
            {
                system.TryToActivate(gameObject, objBecomeActiveWithinThisCollider.gameObject, true);
                // The activation collider's object needs a TriggerObjFall; it receives this
                // trigger's during-break sound.
                objBecomeActiveWithinThisCollider.gameObject.GetComponent<TriggerObjFall>().audioDuringBreakDown = audioDuringBreakDown;
            }
        }
    }

    void DoPhysics(Transform target)
    {
        // Moves the object to z 1 and detaches it from its parent.
        target.position = new Vector3(target.position.x, target.position.y, 1);
        target.parent = null;

        if (objBecomeActiveWithinThisCollider)
            objBecomeActiveWithinThisCollider.enabled = true;

        target.gameObject.AddComponent<Rigidbody>().isKinematic = false;
        target.gameObject.rigidbody.useGravity = false;
        target.gameObject.rigidbody.mass = rigidbodyMass;
        target.gameObject.rigidbody.drag = rigidbodyDrag;
        target.gameObject.rigidbody.angularDrag = rigidbodyAngularDrag;

        enabled = true;

        // RockBehaviour.StartRock casts the object's collider to BoxCollider.
        target.gameObject.AddComponent<RockBehaviour>();
    }

}
