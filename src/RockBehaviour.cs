/*
 * Handles a falling rock: StartRock caches its box collider, rigidbody, own colliders and a layer
 * mask, and collisions and trigger entries call TestUpwardsCollision, which casts a ray downwards
 * for ground that is not part of the rock. On the first such hit the rock either breaks, when its
 * vertical velocity reaches forceToBeDeadly, or is set down kinematic and loses its rigidbody.
 * BreakToPieces frees the children as loose pieces, hides the rock, plays effects and destroys it
 * a second later.
 */
using UnityEngine;
using System.Collections;

public class RockBehaviour : MonoBehaviour
{
    float velocityToSleep;
    public float heightToDestroy;
    public float forceToBeDeadly;
    public float forceToBreak;

    public float fractureImpactForce;
    public ForceMode fracturImpactForceMode;

    bool didCollide;
    bool initiated;

    Collision collision;
    Collider[] ownCols;
    Collider col;
    bool doIntersect;

    Rigidbody rg;

    bool end;
    bool breaked;

    [HideInInspector]
    public bool onceAslept;
    public bool doNotFreezeRigidbodyLikeRock;

    public bool debug;

    public AudioClip[] breakAudioClip;
    [SerializeField]
    public Sound.BrividorAudioSettings audioSettings;

    CamShakeTrigger camShake;
    public CamShakeTrigger.ShakeTypeEnum shakeType;
    public int camShakeCallInterval;


	Transform trForShake;

	Ray ray;
	RaycastHit rayHit;

	float checkHitDistance = 0.5f;


	int layerMask;

    public GameObject particlePrefab1;
    public GameObject particlePrefab2;

    void OnDrawGizmos()
    {
        // Wakes the rigidbody whenever gizmos are drawn in the editor.
        if (Application.isEditor)
            GetComponent<Rigidbody>().WakeUp();
    }

	void Start()
	{
		StartRock();
	}

	public void StartRock()
	{
		initiated = true;

		// Bits 10 and 12 to 16, the value 128000.
		layerMask = 1 << 10 | 1 << 12 | 1 << 13 | 1 << 14 | 1 << 15 | 1 << 16;

		// The cast throws unless the object's collider is a BoxCollider.
		col = (BoxCollider)gameObject.collider;

		rg = gameObject.rigidbody;
		
		
		// Includes the rock's own collider as well as its children's.
		ownCols = gameObject.GetComponentsInChildren<Collider>();



	}

    void CallShakeRepeating()
    {
        if (camShake)
        {
            if (trForShake)
                camShake.ScriptCall(shakeType, trForShake);
        }
    }

	public void TestUpwardsCollision()
	{
		if (end)
			return;


		// Uses the world bounds width, scaled again by localScale.x and by 1.2: a width of 2 at
		// scale 1 gives 1.2.
		checkHitDistance = ((col.bounds.size.x / 2f) * transform.localScale.x) * 1.2f;

		bool failed;

		RaycastHit rh;
		ray = new Ray(transform.position, -Vector3.up);
		
		RaycastHit[] hits = Physics.RaycastAll(ray, checkHitDistance, layerMask);
		
		
		// test for already stucked earlier
		for (int i = 0; i < hits.Length; i ++)
		{
			failed = false;
			
			// test fuer Child Col dieses Objekts
			for (int k = 0; k < ownCols.Length; k ++)
			{
				
				if (ownCols[k] == hits[i].collider)
				{
					failed = true;
					print("jump");
					break;
				}
			}
			if (failed)
				continue;
			
			if (doNotFreezeRigidbodyLikeRock)
			{
				if (!didCollide)
				{
					rh = rayHit;
				} 
			} else
			{
				// The first hit that is not the rock's own ends the loop through the break below,
				// acted on or not; it acts before any collision when the hit normal's z is not
				// exactly 1, and afterwards when that z differs from rayHit's.
				if (!breaked && ((!didCollide && hits[i].normal.z != 1) || (didCollide && hits[i].normal.z != rayHit.normal.z)))
				{
					
					print("got hit by ray");
					
					
					
					// Compares the signed vertical velocity: with forceToBeDeadly at -5, a
					// velocity.y of -4 breaks the rock and -6 sets it down.
					if (forceToBeDeadly <= rg.velocity.y)
					{
						BreakToPieces();


					}else
					{
                        Reposition(hits[i].point);
                        // Reposition makes the body kinematic before it is destroyed, and Destroy
                        // only takes effect at the end of the frame.
                        if (rg)
                            Destroy(rg);
					}
				}
				
				break;
			}	
		}

	}

    public void Reposition(Vector3 colPos)
    {
        Vector3 tmpPos = transform.position;

        // Rests the rock on the hit point, raised by 5 percent of its y scale.
        tmpPos.y = colPos.y + 0.05f * transform.localScale.y;

        rigidbody.isKinematic = true;

        transform.position = tmpPos;

    }

    void OnTriggerEnter(Collider cold)
    {
        if (breaked)
            return;

        if (!initiated)
            return;

        if (rg && !rg.isKinematic)
        {
            // Reads the collision stored by OnCollisionEnter or OnCollisionExit, if one of them
            // has run before this trigger fires.
            if (collision != null)
                foreach (ContactPoint c in collision.contacts)
                {
                    // Freezes rotation on the rock's own bodies at the stored contacts.
                    c.thisCollider.rigidbody.freezeRotation = true;
                }

            TestUpwardsCollision();
        }
    }

    void OnCtriggerExit(Collider cold)
    {
    }

    void OnCollisionEnter(Collision col)
    {
        if (breaked)
            return;

        // The collision is kept only when the rock's own collider is solid.
        if (!this.col.isTrigger)
            this.collision = col;

        if (!initiated)
            return;

        if (col.gameObject.tag == "Bounds")
        {
            foreach (ContactPoint c in col.contacts)
            {
                // Pushes along the contact normal with 400 times the body mass: a mass of 2 gives
                // a force of 800.
                c.thisCollider.rigidbody.AddForce(c.normal * c.thisCollider.rigidbody.mass * 400f);
            }
        }

        didCollide = true;
        

        ShowParticles(ref col);
    }

    void ShowParticles(ref Collision col)
    {
        // Needs an impact speed of 4 along the first contact normal and a rigidbody on the other
        // object; that object's ContactCollider is preferred over the rock's own.
        if (Vector3.Dot(col.relativeVelocity, col.contacts[0].normal) >= 4)
        {

            ContactCollider emitter;

            if (!col.rigidbody)
                return;


            if (!(emitter = col.collider.gameObject.GetComponent<ContactCollider>()))
                emitter = gameObject.GetComponent<ContactCollider>();


            if (emitter && emitter.childrenInteractionParticle)
            {
                GameObject part = (GameObject)GameObject.Instantiate(emitter.childrenInteractionParticle, col.contacts[0].point, Quaternion.identity);
                ParticleSystem ps = part.GetComponent<ParticleSystem>();

                if (Random.Range(0, 2) < 1)
                    ps.startRotation = 180f / 180f * Mathf.PI;

                ps.startLifetime = 0.2f;

            }





        }
    }


    void DestroyFixedJoints()
    {

        FixedJoint[] joints =  gameObject.GetComponentsInChildren<FixedJoint>();

        for (int j = 0; j < joints.Length; j ++)
        {
            Destroy(joints[j]);
        }

        joints = gameObject.GetComponents<FixedJoint>();

        for (int j = 0; j < joints.Length; j++)
        {
            Destroy(joints[j]);
        }
    }

    public void DestroyJoints()
    {
        DestroyFixedJoints();
    }

    void DeAttachedChildsFromParent()
    {

        // The array includes the rock's own transform, so the rock becomes a root too; the joint
        // pass after it then finds only the rock's own joints, since the former children are no
        // longer children.
        Transform[] children = GetComponentsInChildren<Transform>();

        for (int i = 0; i < children.Length; i ++)
        {
            children[i].parent = null;
        }

		DestroyFixedJoints ();
    }

    public void SmallImpactOnFraction(Vector3 direction, ref Rigidbody rgRef)
    {
        rgRef.AddForceAtPosition(direction, transform.position + new Vector3(0,0.1f,0), fracturImpactForceMode);
    }

    void OnCollisionExit(Collision col)
    {
        if (breaked)
            return;

        // Unlike OnCollisionEnter, this keeps the collision even for a trigger collider.
        this.collision = col;

        if (!initiated)
            return;

		TestUpwardsCollision ();

    }
    
    void End()
    {
        breaked = true;

		DestroyJoints ();

		// Destroy removes the component only at the end of the frame, so the next line still runs.
		Destroy(this);
        
        initiated = false;

		

    }

    IEnumerator DebugTextCI()
    {
        GameObject go = new GameObject("DEBUGTMP" + gameObject.name);
        TextMesh tm = go.AddComponent<TextMesh>();

        tm.fontSize = 1;

        tm.text = "" + collision.relativeVelocity.y;

        Transform ri = collision.collider.transform;

            RaycastHit rh;

            ray = new Ray(ri.position, -Vector3.up);

            // Mask 15 selects layers 0 to 3; the label goes on ground within 0.2 below the other
            // collider, or 0.02 above it, and after five seconds only the TextMesh is removed.
            if (Physics.Raycast(ray, out rh, 0.2f, 15))
            {
                go.transform.position = rh.point;
            } else
            {
                go.transform.position = ri.position + new Vector3(0, 0.02f, 0);
            }

            


            yield return new WaitForSeconds(5f);

            Destroy(tm);

    }
    
    public void BreakToPieces()
    {
        if (breaked)
            return;

        breaked = true;
        

        RockBehaviour rock;
        // The pieces are still children here; they are unparented after this loop.
        for (int i = 0; i < transform.childCount; i ++)
        {
            // Every child is skipped when particlePrefab1 is not set.
            if (!(rock = transform.GetChild(i).gameObject.GetComponent<RockBehaviour>()) || !particlePrefab1)
                continue;

            rock.initiated = true;
            
            GameObject go = (GameObject)Instantiate(particlePrefab1, rock.transform.position, Quaternion.identity);

        }

        DeAttachedChildsFromParent();

        GameObject gob = (GameObject)Instantiate(particlePrefab2, transform.position, particlePrefab2.transform.rotation);

        NPCGooAnimationTrigger trigger;
        if ((trigger = this.GetComponent<NPCGooAnimationTrigger>()))
        {
            trigger.ani.Play();
        }

        // The rock is hidden and its mesh replaced by an empty one; a solid collider stays and
        // gets an ExplosionForceTouch, a trigger collider is removed.
        gameObject.renderer.enabled = false;
		GetComponent<MeshFilter> ().mesh = new Mesh();
        


		if (gameObject.collider)
		{
	        if (!col.isTrigger)
	        {
	            col.gameObject.AddComponent<ExplosionForceTouch>();
	        } else
	        {
	            Destroy(gameObject.collider);
	        }
		}


        if (breakAudioClip != null && breakAudioClip.Length > 0)
        {
            AudioSource source = ScriptPlayer.Audio.CreateNewAudioSource("RockBreakToPieces", gameObject, audioSettings);
            source.PlayOneShot(breakAudioClip[Random.Range(0, breakAudioClip.Length)]);
        }


        StartCoroutine("ReadyTheBitch");
    }

    IEnumerator ReadyTheBitch()
    {
        yield return new WaitForSeconds(1f);

        Destroy(gameObject);
    }
}
