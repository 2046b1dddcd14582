/*
 * Spawns rocks in timed rounds while its spawning flag is set: StartSpawning starts one Spawning
 * coroutine, StopSpawning clears the flag, and each tick calls SpawnOnce. The component disables
 * itself in Start, and the coroutine keeps running because Unity runs coroutines of a disabled
 * component.
 */
using UnityEngine;
using System.Collections;

public class SpawnRocks : MonoBehaviour {

    public bool startInstant;
    public float duration;
    public float pause;
    public int quantityPerSecond;

    public float spawnEveryThisSeconds;

    public bool randomPlacement;

    public GameObject[] objectsToSpawn;
    public Collider collisionBoxToSpawn;
    public bool useRenderer;

    bool spawning;

    SystemInit system;

    public AudioClip spawnAudioClip;
    [SerializeField]
    public Sound.BrividorAudioSettings audioSettings;


    CamShakeTrigger camShake;
    public CamShakeTrigger.ShakeTypeEnum shakeType;


    bool shakedOnce;
    public CheckPoint[] checkPoints;

	// Use this for initialization
	void Start () {

        // A set checkPoints array is replaced by the CheckpointHelper object's list, except on
        // scene index 2 when a PointsAndEnergy instance exists.
        if (checkPoints != null && (Application.loadedLevel != 2 || PointsAndEnergy.instance == null))
        {
            SpawnCheckpoints cpScript = GameObject.FindGameObjectWithTag("CheckpointHelper").
                GetComponent<SpawnCheckpoints>();

            checkPoints = cpScript.CheckPoints;
        }

        enabled = false;

        if (startInstant)
            StartSpawning();
        
	}
	

    public void StopSpawning()
    {
        spawning = false;
    }

    public void StartSpawning()
    {
        // A call while the flag is set starts no second coroutine.
        if (spawning)
            return;

        spawning = true;
        StartCoroutine("Spawning");
    }

    /// <summary>
    /// Rounds of duration seconds with a pause between them, until StopSpawning: every
    /// spawnEveryThisSeconds the rocks of that time (quantityPerSecond) fall from the spawn box.
    /// </summary>
    IEnumerator Spawning()
    {
        // Ticks are at least 0.1 seconds apart, and so is the pause after each round.
        float every = Mathf.Max(spawnEveryThisSeconds, 0.1f);
        while (spawning)
        {
            // A cleared flag ends the round at the next tick, after which the pause is still
            // waited out; duration 2 with a 0.5 tick gives ticks at 0, 0.5, 1 and 1.5.
            for (float roundTime = 0; spawning && roundTime < duration; roundTime += every)
            {
                // quantityPerSecond times the tick length, rounded and at least 1: 3 per second
                // every 0.5 gives 2, and 1 per second every 0.2 gives 1.
                SpawnOnce(Mathf.Max(1, Mathf.RoundToInt(quantityPerSecond * every)));
                yield return new WaitForSeconds(every);
            }
            yield return new WaitForSeconds(Mathf.Max(pause, 0.1f));
        }
    }

    /// <summary>
    /// Rocks at random places in the spawn box (its renderer's box with useRenderer), or at its
    /// centre; the first spawn shakes the camera.
    /// </summary>
    void SpawnOnce(int count)
    {
        if (objectsToSpawn == null || objectsToSpawn.Length == 0 || collisionBoxToSpawn == null)
            return;

        Bounds b = useRenderer && collisionBoxToSpawn.renderer != null ? collisionBoxToSpawn.renderer.bounds : collisionBoxToSpawn.bounds;
        for (int i = 0; i < count; i++)
        {
            Vector3 pos = b.center;
            if (randomPlacement)
                pos = new Vector3(Random.Range(b.min.x, b.max.x), Random.Range(b.min.y, b.max.y), Random.Range(b.min.z, b.max.z));

            Instantiate(objectsToSpawn[Random.Range(0, objectsToSpawn.Length)], pos, Quaternion.Euler(0, Random.Range(0, 360.0f), 0));
        }

        if (spawnAudioClip != null)
            AudioSource.PlayClipAtPoint(spawnAudioClip, b.center);

        // The CamShakeTrigger is looked up until found, and the shake happens only on this
        // component's first spawn.
        if (camShake == null)
            camShake = GetComponent<CamShakeTrigger>();
        if (camShake != null && !shakedOnce)
        {
            camShake.ScriptCall(shakeType, transform);
            shakedOnce = true;
        }
    }
}
