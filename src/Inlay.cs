/*
 * Drives an energy bar drawn on a quad mesh whose top edge has a V coordinate equal to a fill
 * fraction, which Update drains slowly and UpdateEnergy pulls towards energyWeHave / energyWeNeed.
 * When the fill first reaches 0.99, UpdateEnergy flags the IngamePoints callback and starts
 * FullyReachedEnergy, which plays particles and drains the bar. Initialise has to run before
 * Update, which reads the mesh.
 */
using UnityEngine;
using System.Collections;

public partial class Inlay : MonoBehaviour
{

    public Material energybarMaterial;
    public float yPercentagePosAtScreen;
    public float reachedMaxLerpBackSpeed;

    public float energyWeHave;
    public float energyWeNeed;

    public float minUpdateSpeed;
    public float energybarUpdateSpeed;

    public ParticleSystem energyBarReachedMaxParticle;
    public ParticleSystem energyBarLerpedBackParticle;

    float barHeight;
    float currentEnergyPercent;

    public float startTextureScale;

    bool energyMaxReached;
    float energyOverflow;

    bool energyChanged;
    float lerpTarget;
    Mesh mesh;

    float energySize;
    IngamePoints pointScript;

    bool lerpingBackToSpawn;
    bool fullyReachedCoroRuns;

    /// <summary>
    /// On scene index 2 with no PointsAndEnergy instance, the points objects are built here, the
    /// level is started and this bar switches itself off.
    /// </summary>
    void Start()
    {
        // Debug Mode
        if (Application.loadedLevel == 2 && PointsAndEnergy.instance == null)
        {
            PointsAndEnergy pae = new GameObject().AddComponent<PointsAndEnergy>();
            GameObject go = new GameObject("TestJustFor");
            go.AddComponent<IngamePoints>();
            pae.gameObject.AddComponent<DotSpawner>();
            pae.Initialise();
            go.GetComponent<IngamePoints>().LevelStarted();
            enabled = false;
            return;
        }
    }

    public void Initialise(IngamePoints callback)
    {
        CreateEnergyBar();

        pointScript = callback;

        // Overrides the scale-based energySize from CreateEnergyBar, so the bar height in Update
        // becomes 6 + 18 * (1 - 1) = 6.
        energySize = 1f;

    }

    void CreateEnergyBar()
    {
        // mesh
        CreateMesh();

        GetComponent<MeshRenderer>().material = energybarMaterial;

        energySize = transform.localScale.y;
    }

    void CreateMesh()
    {
        // tmp vars

        Vector3[] verts;
        Vector2[] uvs;
        int[] triangles;


        // mesh hatte schon existiert

        if (mesh)
            DestroyImmediate(mesh);


        // create mesh

        mesh = new Mesh();
        mesh.name = "EnergyBarMesh";
        this.transform.GetComponent<MeshFilter>().mesh = mesh;
        mesh.MarkDynamic();

        // Six slots, though the triangles use only 0 to 3; slots 4 and 5 stay at zero and have to
        // exist because Update writes UV 4 and 5.
        verts = new Vector3[6];
        uvs = new Vector2[6];


        float localTexScale = startTextureScale;

        // Bottom left vertex = 0
        verts[0] = new Vector3(-.05f, 0, 0);
        // U spans -startTextureScale to +startTextureScale across the 0.1-wide quad; V runs 0 to 1
        // up its unit height until Update sets the top to the fill.
        uvs[0] = new Vector2(-localTexScale, 0);

        // Top Left vertex = 1
        verts[1] = new Vector3(-.05f, 1, 0);
        uvs[1] = new Vector2(-localTexScale, 1f);

        // Bottom right vertex = 2
        verts[2] = new Vector3(0.05f, 0, 0);
        uvs[2] = new Vector2(localTexScale, 0);

        // Top right vertex = 3
        verts[3] = new Vector3(.05f, 1, 0);
        uvs[3] = new Vector2(localTexScale, 1f);


        // Rectangle consists of 2 Triangles
        triangles = new int[6] {
        // Bottom left triangle (clockwise aligned)
            0, 1, 2,
        // Top right triangle (clockwise aligned)
            2, 1, 3
         };

        mesh.vertices = verts;
        mesh.uv = uvs;
        mesh.triangles = triangles;


    }

    void UpdateEnergy()
    {
        // Taken before the update, so the full-bar actions fire only on the call that crosses
        // 0.99.
        bool wasMaxReached = currentEnergyPercent >= 0.99f;

        if (energyMaxReached)
            energyOverflow += Time.smoothDeltaTime * minUpdateSpeed;

        // The lerp uses lerpTarget from the previous call, since the new target is computed after
        // it; 30 of 60 energy gives a target of 0.5 for the next call.
        currentEnergyPercent = Mathf.Clamp01(Mathf.Lerp(currentEnergyPercent, lerpTarget, Time.smoothDeltaTime * minUpdateSpeed));

        lerpTarget = Mathf.Min(energyWeHave / energyWeNeed, 1f);

        if (!wasMaxReached)
        {
            if (currentEnergyPercent >= 0.99f)
            {
                pointScript.energyFull = true;

                // Started by name so that StartAllOver can stop it by name.
                StartCoroutine("FullyReachedEnergy");
            }
        }
    }

    void PlayParticle(ParticleSystem ps)
    {
        if (ps)
        {
            // Places the effect twice the bar's y scale above it, less 0.4, with an emission rate
            // of a tenth of that scale: 0.6 for a scale of 6.
            ps.transform.position = this.transform.position + new Vector3(0, transform.localScale.y * 2f, 0) - new Vector3(0, 0.4f, 0);
            ps.emissionRate = transform.localScale.y / 10f;
            ps.Play();
            StartCoroutine(DisableParticleSystemInSeconds(2f, ps));
        }
    }

    void Update()
    {
        // move up faster according to screensize

        currentEnergyPercent = Mathf.MoveTowards(currentEnergyPercent, 0.01f, Time.smoothDeltaTime * 0.1f);


        // Compares against the top-left UV; the mesh is only rewritten when the fill differs
        // from it.
        energyChanged = mesh.uv[1].y != currentEnergyPercent;

        if (energyChanged)
        {
            // update just top by currentEnergyPercent !
            // mesh.uv gives a copy, so the copy is changed and given back
            Vector2[] uvs = mesh.uv;

            uvs[1] = new Vector2(-startTextureScale, currentEnergyPercent);
            uvs[3] = new Vector2(startTextureScale, currentEnergyPercent);

            uvs[4] = new Vector2(startTextureScale, currentEnergyPercent);
            uvs[5] = new Vector2(startTextureScale, currentEnergyPercent);

            mesh.uv = uvs;

            // Width follows the screen, 0.4 at 960 pixels; height is 6 + 18 * (energySize - 1).
            this.transform.localScale = new Vector3(0.2f * Screen.width / 480f, 6f + 18f * (energySize - 1f), 1);
        }
    }

    public void StartAllOver(float newEnergy)
    {
        if (fullyReachedCoroRuns)
            StopCoroutine("FullyReachedEnergy");

        currentEnergyPercent = 0f;
        lerpTarget = newEnergy;
        // Maps yPercentagePosAtScreen from 0 and 1 to the orthographic view's bottom and top: size
        // 5 and 0.75 give y 2.5.
        transform.position = new Vector3(transform.position.x, yPercentagePosAtScreen * 2f * Camera.main.orthographicSize - Camera.main.orthographicSize, transform.position.z);
    }

    IEnumerator FullyReachedEnergy()
    {
        fullyReachedCoroRuns = true;

        yield return new WaitForSeconds(0.5f);

        PlayParticle(energyBarReachedMaxParticle);

        // insert lerp backwards
        while (currentEnergyPercent > 0.05f)
        {
            // Lerps towards -0.01 once per frame, alongside Update's slower drain, until the fill
            // is at or below 0.05.
            currentEnergyPercent = Mathf.Lerp(currentEnergyPercent, -0.01f, Time.smoothDeltaTime * reachedMaxLerpBackSpeed);
            yield return new WaitForEndOfFrame();
        }

        lerpingBackToSpawn = true;
        yield return new WaitForSeconds(0.1f);
        PlayParticle(energyBarLerpedBackParticle);
    }
}
