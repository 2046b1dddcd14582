/*
 * Scatters a set of debris pieces behind this object and then gathers them under one hidden
 * parent. Play creates debrisCount inactive copies of random prefabs and starts ExplodeDebris.
 * After a wait of frequency seconds, the coroutine places, rotates, textures and shows each piece.
 * One frame later, Combine moves them all under a new inactive object and sets debrisReady.
 * StartAllOver destroys this object and that parent.
 */
using UnityEngine;
using System.Collections;

public class EatenDebris : MonoBehaviour {

    public int debrisCount = 10;
    public GameObject[] debrisPrefab;
    Transform[] debrisToCreate;
    GameObject combinedDebris;

    public float fallDistAtFullSpeed = 3.0f;
    public float radiusToFall = 3.0f;
    public float minFallSpeed = 5.0f;
    public float maxFallSpeed = 30.0f;
    public float fallHeight = 5.0f;
    /// <summary>
    /// Counts down inside the coroutine and is never restored, so only the first piece of the first
    /// Play waits.
    /// </summary>
    public float frequency = 1.0f;
    float[] randRot;
    int[] randPref;

    [HideInInspector]
    public bool debrisReady = false;

    Transform tr;

	// Use this for initialization
	void Start () {
        // tr is set here, so Play needs Start to have run.
        tr = transform;
	}
    public void Play(float gooSpeed01, Vector3 gooDir)
    {
        // Without prefabs nothing is created and debrisReady stays false.
        if (debrisPrefab == null || debrisPrefab.Length == 0) return;
        debrisToCreate = new Transform[debrisCount];
        for (int i = 0; i < debrisCount; i++ )
        {
            // The prefab picked here can differ from the one whose material is applied later from
            // randPref.
            debrisToCreate[i] = (Transform.Instantiate(debrisPrefab[Random.Range(0, debrisPrefab.Length)]) as GameObject).transform;
            debrisToCreate[i].position = tr.position;
            debrisToCreate[i].gameObject.SetActive(false);
        }
        StartCoroutine(ExplodeDebris(gooSpeed01, gooDir));
    }

    void Combine()
    {
        combinedDebris = new GameObject("combinedDebris");
        combinedDebris.SetActive(false);
        // Children of an inactive object are hidden, so combining hides all the pieces.
        foreach (Transform child in debrisToCreate)
        {
            child.parent = combinedDebris.transform;
        }
        debrisReady = true;
    }

    public void StartAllOver()
    {
        StopAllCoroutines();
        // Destroys this object as well as the combined debris.
        Destroy(tr.gameObject);
        if (combinedDebris != null) Destroy(combinedDebris);
    }

    IEnumerator ExplodeDebris(float speed01, Vector3 dir)
    {
        randRot = new float[debrisCount];
        randPref = new int[debrisCount];
        for (int i = 0; i < debrisCount; i++)
        {
            // One random angle per piece, used on all three axes.
            randRot[i] = Random.Range(360, -360);
            randPref[i] = Random.Range(0, debrisPrefab.Length);
        }
        for (int i = 0; i < debrisCount; i++ )
        {
            while (frequency > 0)
            {
                yield return 0;
                frequency -= Time.deltaTime;
            }
            float fallDistTillDestroy;
            // An almost still direction (magnitude below 0.21) gives a short random spread of 10
            // to 20% of fallDistAtFullSpeed; otherwise it scales with speed. Example: 3 at full
            // speed, speed01 0.5, 10 pieces: 1.5 in total, with piece i at z = (i + 1) × 0.15.
            if (dir.magnitude < 0.21f) fallDistTillDestroy = Random.Range(0.1f, 0.2f) * fallDistAtFullSpeed;
            else fallDistTillDestroy = speed01 * fallDistAtFullSpeed;
            // Random.value is between 0 and 1, so the side offset goes only toward positive x and
            // y.
            debrisToCreate[i].localPosition = new Vector3(0, 0, (i + 1) * (fallDistTillDestroy / debrisCount)) + new Vector3(Random.value * radiusToFall, Random.value * radiusToFall);
            int randomPref = randPref[i];
            // The pieces have no parent, so the spread offset set above is moved to this position.
            debrisToCreate[i].position += tr.position;
            if (debrisToCreate[i].GetComponentInChildren<Renderer>() != null)
                debrisToCreate[i].GetComponentInChildren<Renderer>().material = debrisPrefab[ randomPref].GetComponentInChildren<Renderer>().sharedMaterial;
            debrisToCreate[i].rotation = tr.rotation;
            debrisToCreate[i].rotation *= Quaternion.Euler(randRot[i], randRot[i], randRot[i]);
            debrisToCreate[i].gameObject.SetActive(true);
        }
        yield return 0; //dont delete: we need to wait a tick so all debris are really copied into comb obj.
        Combine();
    }
}
