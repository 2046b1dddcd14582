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
	/// <summary>
	/// Private fields are not serialized, so they are rebuilt at runtime. OnGUI may run several
	/// times per frame.
	/// </summary>
	private GameObject[] ParticleExamples;
	private int exampleIndex;
	private string randomSpawnsDelay;
	private bool randomSpawns;
	private bool slowMo;
	private List<GameObject> onScreenParticles;

	private void Awake()
	{
	}

	private void Update()
	{
	}

	private void OnGUI()
	{
	}

	private void prevParticle()
	{
	}

	private void nextParticle()
	{
	}

	private void destroyParticles()
	{
	}
}
