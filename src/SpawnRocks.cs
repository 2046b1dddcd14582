using UnityEngine;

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

        // Checkpoints are replaced by the helper's list unless running the standalone scene 2
        // setup. A null array is left as it is.
        if (checkPoints != null && (Application.loadedLevel != 2 || PointsAndEnergy.instance == null))
        {
            SpawnCheckpoints cpScript = GameObject.FindGameObjectWithTag("CheckpointHelper").
                GetComponent<SpawnCheckpoints>();

            checkPoints = cpScript.CheckPoints;
        }

        // The component disables itself after setup and does nothing per frame.
        enabled = false;
        
	}
	

    public void StopSpawning()
    {
        spawning = false;
    }
}
