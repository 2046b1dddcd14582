/*
 * Runs an interactive browser for particle effects. Awake takes the object's children as templates
 * and deactivates them. The arrow keys or the GUI arrows choose one through exampleIndex, and a
 * left click on the ground collider or the random-spawn timer places an active copy. Copies are
 * tracked in onScreenParticles, so Delete or Clear can destroy them. The GUI also edits the spawn
 * delay text and toggles slow motion, camera rotation and the ground's visibility.
 */
using System.Collections.Generic;
using UnityEngine;

public class CFX3_Demo : MonoBehaviour
{
	public bool orderedSpawns;
	public float step;
	public float range;
	private float order;
	public Renderer groundRenderer;
	public Collider groundCollider;
	private GameObject[] ParticleExamples;
	private int exampleIndex;
	private string randomSpawnsDelay;
	private bool randomSpawns;
	private bool slowMo;
	private List<GameObject> onScreenParticles;

	private float spawnTimer;

	// The effects to browse are the demo's children; they wait inactive until spawned.
	private void Awake()
	{
		List<GameObject> examples = new List<GameObject>();
		foreach (Transform child in transform)
		{
			examples.Add(child.gameObject);
			child.gameObject.SetActive(false);
		}
		ParticleExamples = examples.ToArray();
		onScreenParticles = new List<GameObject>();
		randomSpawnsDelay = "0.5";
		// Ordered spawns start at the left end of the line that runs from -range to range.
		order = -range;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.LeftArrow)) prevParticle();
		else if (Input.GetKeyDown(KeyCode.RightArrow)) nextParticle();
		if (Input.GetKeyDown(KeyCode.Delete)) destroyParticles();

		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			if (groundCollider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 9999f))
				spawnParticle(hit.point);
		}

		if (randomSpawns)
		{
			spawnTimer -= Time.deltaTime;
			if (spawnTimer <= 0f)
			{
				float delay;
				// The delay is read from the GUI text field each time the timer runs out. Text
				// that fails to parse, or a delay that is not positive, falls back to half a
				// second. The invariant culture makes "0.5" parse the same on every locale.
				spawnTimer = float.TryParse(randomSpawnsDelay, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out delay) && delay > 0f ? delay : 0.5f;
				Vector3 pos;
				if (orderedSpawns)
				{
					// Example: with range 2 and step 1, copies appear at x = -2, -1, 0, 1 and 2,
					// then the position wraps back to -2.
					pos = new Vector3(order, 0f, 0f);
					order += step;
					if (order > range) order = -range;
				}
				else pos = new Vector3(Random.Range(-range, range), 0f, Random.Range(-range, range));
				spawnParticle(pos);
			}
		}
		// Copies that were destroyed elsewhere compare equal to null in Unity and are dropped from
		// the list here.
		onScreenParticles.RemoveAll(p => p == null);
	}

	private void OnGUI()
	{
		GUI.Label(new Rect(50, 10, 200, 20), ParticleExamples[exampleIndex].name);
		if (GUI.Button(new Rect(10, 10, 30, 20), "<")) prevParticle();
		if (GUI.Button(new Rect(260, 10, 30, 20), ">")) nextParticle();
		randomSpawns = GUI.Toggle(new Rect(10, 40, 120, 20), randomSpawns, "Random spawns");
		randomSpawnsDelay = GUI.TextField(new Rect(140, 40, 50, 20), randomSpawnsDelay);
		bool wasSlow = slowMo;
		slowMo = GUI.Toggle(new Rect(10, 70, 120, 20), slowMo, "Slow motion");
		// The time scale is written only when the toggle flips, so the GUI does not overwrite it
		// every frame.
		if (slowMo != wasSlow) Time.timeScale = slowMo ? 0.33f : 1f;
		// This flag is the static one that CFX_Demo_RotateCamera reads.
		CFX_Demo_RotateCamera.rotating = GUI.Toggle(new Rect(10, 100, 120, 20), CFX_Demo_RotateCamera.rotating, "Rotate camera");
		if (GUI.Button(new Rect(10, 130, 120, 20), "Ground")) groundRenderer.enabled = !groundRenderer.enabled;
		if (GUI.Button(new Rect(10, 160, 120, 20), "Clear")) destroyParticles();
	}

	private void spawnParticle(Vector3 pos)
	{
		// The copy takes the template's rotation. It must be activated because the template itself
		// was deactivated in Awake.
		GameObject particle = (GameObject)Instantiate(ParticleExamples[exampleIndex], pos, ParticleExamples[exampleIndex].transform.rotation);
		particle.SetActive(true);
		onScreenParticles.Add(particle);
	}

	private void prevParticle()
	{
		exampleIndex--;
		// Wraps from the first effect to the last.
		if (exampleIndex < 0) exampleIndex = ParticleExamples.Length - 1;
	}

	private void nextParticle()
	{
		exampleIndex++;
		// Wraps from the last effect to the first.
		if (exampleIndex >= ParticleExamples.Length) exampleIndex = 0;
	}

	private void destroyParticles()
	{
		foreach (GameObject particle in onScreenParticles)
			if (particle != null) Destroy(particle);
		onScreenParticles.Clear();
	}
}
