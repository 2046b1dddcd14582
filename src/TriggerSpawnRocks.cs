/*
 * Starts the SpawnRocks spawner when a GooGel or NPCGel collider enters, reporting the goo to
 * SystemInit when Awake found one, and stops it again through DistanceCheck.
 */
using UnityEngine;
using System.Collections;

public class TriggerSpawnRocks : MonoBehaviour {

    public SpawnRocks spawnRocksObj;

	public float checkDistanceTimer;
	public float distanceToStopSpawning;

    SystemInit system;
	Transform gooWhichHitsTrigger;

	bool started;

	float currentDebugDist;

    void Awake()
    {
        if(GameObject.FindGameObjectWithTag("SystemInit"))
            system = GameObject.FindGameObjectWithTag("SystemInit").GetComponent<SystemInit>();

        enabled = false;
    }

    void OnTriggerEnter(Collider col)
    {

        Transform tr;

        if (col.transform.tag.Equals("GooGel") || col.transform.tag.Equals("NPCGel"))
        {
            // The immediate parent stands for the goo when there is one.
            if (col.transform.parent != null)
                tr = col.transform.parent;
            else
                tr = col.transform;
            // Each entry overwrites the tracked goo, so the running check follows the latest one.
            gooWhichHitsTrigger = tr;

            if(system)
                system.TryToActivate(gameObject, tr.gameObject, true);

			spawnRocksObj.StartSpawning();

			//Coroutine
			StartCoroutine(DistanceCheck());
        }
    }

	/// <summary>
	/// Runs once: after the timer, spawning goes on until the goo that hit the trigger is back
	/// within distanceToStopSpawning.
	/// </summary>
	IEnumerator DistanceCheck()
	{

		// Later entries start coroutines that end here at once.
		if (started)
			yield break;

		started = true;

		yield return new WaitForSeconds(checkDistanceTimer);

		// A destroyed goo also ends the wait and stops spawning.
		while (gooWhichHitsTrigger != null && Vector3.Distance(transform.position, gooWhichHitsTrigger.position) > distanceToStopSpawning)
		{
			currentDebugDist = Vector3.Distance(transform.position, gooWhichHitsTrigger.position);
			yield return null;
		}

		Debug.Log ("TriggerSpawnRocks: Distance reached;");
		spawnRocksObj.StopSpawning ();

		enabled = false;
	}
}
