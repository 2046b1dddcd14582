/*
 * Breaks a platform in stages once a goo enters: objectsToFall is detached and made physical, each
 * child gets a rigidbody, a starting velocity and an ExplosionPhysicsForce, and DelayNext runs the
 * chain. DelayNext starts one delayed trigger per entry of shouldTriggerNextObj, waits for the
 * longest delay, shows warning particles and sound, waits until secondsUntilItBreak has passed,
 * spawns break particles over each child and finally makes every child fall on its own.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class TriggerObjFallWithParent : MonoBehaviour
{

    // Object has to have a Mesh and a BoxCollider
    public Transform objectsToFall;

    public float rigidbodyMass;
    public float rigidbodyDrag;
    public float rigidbodyAngularDrag;
    public ForceMode breakImpactForceMode;

    public float breakImpactExplosionForce;
    public float breakImpactExplosionRadius;
    public ForceMode breakImpactExplosionForceMode;

	public ParticleSystem[] visualizeWillBreakDown;
	public ParticleSystem[] visualizeDuringBreakingDown;

    public AudioClip audiolizeWillBreakDown;
    public AudioClip audioDuringBreakDown;

    [SerializeField]
    public Sound.BrividorAudioSettings audioSettings;

    public float secondsUntilItBreak;

    public Transform[] shouldTriggerNextObj;

    public float[] delayForNextObj;

    bool activated;
    bool physiced;
    bool justDoPhysicsOnTrigger;

    public CamShakeTrigger camShake;
    public Transform posForShakeCalc;
    public bool createRGsInEditor;

    void OnTriggerEnter(Collider cold)
    {
        if (activated || justDoPhysicsOnTrigger)
            return;

        if (cold.gameObject.GetComponent<GooControls>())
        {
            activated = true;
            // camShake must be assigned before a goo enters.
            camShake.ScriptCall(CamShakeTrigger.ShakeTypeEnum.mult_low, posForShakeCalc);

            DoPhysics(objectsToFall);

            
            StartCoroutine(DelayNext());
        }
    }

    void DoPhysics(Transform target)
    {
        Transform previousParent = target.parent;

        target.position = new Vector3(target.position.x, target.position.y, 1);
        target.parent = null;

        // One break particle per child, up to the number of prefabs, at the child's position plus
        // the old parent's x and z: parent (10, 4, 0) and child (2, 1, 0) give (12, 1, 0).
        for (int i = 0; i < target.childCount; i++)
        {
            if (i > visualizeDuringBreakingDown.Length - 1)
                break;

            Vector3 parentPos = previousParent ? previousParent.position : Vector3.zero;
            parentPos.y = 0;

            GameObject go = (GameObject)Instantiate(visualizeDuringBreakingDown[i].gameObject, target.GetChild(i).position + parentPos, Quaternion.identity);

            if (i == 0)
            {
                if (audioDuringBreakDown)
                {
                    // The during-break sound plays once, with the first particle.
                    AudioSource source = ScriptPlayer.Audio.CreateNewAudioSource("TriggerObjectFall_DuringBreak_FX", gameObject, audioSettings);
                    source.PlayOneShot(audioDuringBreakDown);
                }

                
            }
        }

        // a child that fell with its parent has its rigidbody already
        if (!target.rigidbody)
            target.gameObject.AddComponent<Rigidbody>();
        target.gameObject.rigidbody.isKinematic = false;
        target.gameObject.rigidbody.useGravity = false;
        target.gameObject.rigidbody.mass = rigidbodyMass;
        target.gameObject.rigidbody.drag = rigidbodyDrag;
        target.gameObject.rigidbody.angularDrag = rigidbodyAngularDrag;

        target.gameObject.AddComponent<RockBehaviour>();

        // add explosions
        for (int i = 0; i < target.childCount; i++)
        {
            Transform targetTransform = target.GetChild(i);
            Rigidbody targetRb = targetTransform.gameObject.AddComponent<Rigidbody>(); // Add a rigidbody to the child
            targetRb.useGravity = false; // Don't use gravity for this object
            targetRb.isKinematic = false;
            targetRb.mass = rigidbodyMass;
            targetRb.drag = rigidbodyDrag;
            targetRb.angularDrag = rigidbodyAngularDrag;


            // Create a plane of the collider
            var thisPlane = new Plane(targetTransform.position, gameObject.collider.bounds.ClosestPointOnBounds(targetTransform.position));
            targetRb.velocity = thisPlane.normal * breakImpactExplosionForce;

            // The explosion component gets the force, radius and mode configured here.
            var phys = targetTransform.gameObject.AddComponent<ExplosionPhysicsForce>();
            phys.forceMode = breakImpactExplosionForceMode;
            phys.radius = breakImpactExplosionRadius;
            phys.power = breakImpactExplosionForce;
            
        }
        
        

        target.gameObject.AddComponent<RockBehaviour>();
        
    }

    IEnumerator DelayNext()
    {
		if (delayForNextObj == null || delayForNextObj.Length == 0)
		{
			// An empty delay list becomes a single zero.
			delayForNextObj = new float[1];
			delayForNextObj[0] = 0;
		}

		float highestDelay = Mathf.Max (delayForNextObj);

		if (shouldTriggerNextObj != null)
		{
			for (int i = 0; i < shouldTriggerNextObj.Length; i ++)
			{
				// Targets beyond the end of the delay list are not triggered.
				if (i > delayForNextObj.Length - 1)
					break;

				StartCoroutine(DelayNextCo(i, delayForNextObj));

			}
		}

        yield return new WaitForSeconds(highestDelay);
        
        


		if (visualizeWillBreakDown != null)
		{
			for (int i = 0; i < visualizeWillBreakDown.Length; i++)
			{
				GameObject go = (GameObject)Instantiate(visualizeWillBreakDown[i].gameObject, gameObject.transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));
				
				go.transform.position = gameObject.transform.position;
			}
		}

        if (audiolizeWillBreakDown)
        {
            // Volume is 0.4 times min(2 - d / 50, 1) for distance d from the main goo: 0.4 up to
            // 50, 0.2 at 75, 0 at 100; the clip plays at the camera.
            float volume = 0.4f*Mathf.Min(( 3 - ((Vector3.Distance(ScriptPlayer.Controls.MainGoo.position, gameObject.transform.position) / 50)+1)),1);
            AudioSource.PlayClipAtPoint(audiolizeWillBreakDown, Camera.main.transform.position, volume);
        }


        // With the first wait, the break comes secondsUntilItBreak after the trigger.
        yield return new WaitForSeconds(secondsUntilItBreak - highestDelay);

        if (visualizeDuringBreakingDown != null && visualizeDuringBreakingDown.Length > 0)
        {
            for (int i = 0; i < visualizeDuringBreakingDown.Length; i++)
            {
                GameObject go = (GameObject)Instantiate(visualizeDuringBreakingDown[i].gameObject, gameObject.transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));

                go.transform.position = gameObject.transform.position;
            }

            // The counter starts past the end, so the first grid cell wraps it to prefab 0 and the
            // prefabs then repeat in order.
            int particleSpawnNr = visualizeDuringBreakingDown.Length;

            Transform plattform;

			for (int k = 0; k < objectsToFall.childCount; k++)
			{
				plattform = objectsToFall.GetChild(k);

                // The grid uses this collider's size minus 1 per axis and every 7th cell: a size
                // of (8, 3, 2) gives 14 cells, so cells 0 and 7 at offsets (-3.5, -1, -0.5) and
                // (-3.5, 0, -0.5) from the child.
                Vector3 colSize = gameObject.collider.bounds.size;
                colSize.x--;
                colSize.z--;
                colSize.y--;

				for (int i = 0; i < colSize.y * colSize.x * colSize.z; i += 7)
				{

					Vector3 pos = new Vector3(plattform.position.x - colSize.x / 2 + i % colSize.x,
										plattform.position.y - colSize.y / 2 + (Mathf.Floor(i / (colSize.x)) % (colSize.y)),
										plattform.position.z - colSize.z / 2 + Mathf.Floor(i / (colSize.x * colSize.y)));

					if (particleSpawnNr > visualizeDuringBreakingDown.Length - 1)
					{
						particleSpawnNr = 0;
					}

					GameObject go = (GameObject)Instantiate(visualizeDuringBreakingDown[particleSpawnNr].gameObject, pos, Quaternion.Euler(new Vector3(0, 0, 0)));


					particleSpawnNr++;

				}
			}

        }

        // each child leaves objectsToFall as it falls, so the next one is always the first
        while (objectsToFall.childCount > 0)
        {
            Transform target = objectsToFall.GetChild(0);

            DoPhysics(target);
        }

        
    }

	IEnumerator DelayNextCo(int i, float[] delay)
	{
		yield return new WaitForSeconds (delay [i]);

		// A target without children only serves as a delay.
		if (shouldTriggerNextObj [i].childCount == 0) // if delay is only for animation
			yield break;

        if (shouldTriggerNextObj[i].childCount == 1)
        {
            // A single child with a TriggerObjFall gets a new SphereCollider sent to its
            // OnTriggerEnter; one with a TriggerObjFallWithParent is entered directly with a
            // SphereCollider added to the target; any other child starts a MovingObjectByLerp.
            Component c = shouldTriggerNextObj[i].GetChild(0).GetComponent("TriggerObjFall");

            if (c != null)
            {
                c.SendMessage("OnTriggerEnter", shouldTriggerNextObj[i].GetChild(0).gameObject.AddComponent<SphereCollider>());
                Destroy(shouldTriggerNextObj[i].GetChild(0).gameObject.collider);
            }
            else
            {

                c = shouldTriggerNextObj[i].GetChild(0).GetComponent("TriggerObjFallWithParent");
                if (c != null)
                {
                    ((TriggerObjFallWithParent)c).OnTriggerEnter(shouldTriggerNextObj[i].gameObject.AddComponent<SphereCollider>());
                    Destroy(shouldTriggerNextObj[i].gameObject.collider);
                }
                else
                {
                   shouldTriggerNextObj[i].GetChild(0).gameObject.AddComponent<MovingObjectByLerp>().StartMovement(gameObject.name);
                }
            }
        }
        else
        {
            // Targets with several children move as a whole.
            shouldTriggerNextObj[i].gameObject.AddComponent<MovingObjectByLerp>().StartMovement(gameObject.name);
        }
	}
}
