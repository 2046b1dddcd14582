using UnityEngine;

/// <summary>
/// Unity calls OnEnable before Start on first activation, and OnEnable alone on later activations.
/// </summary>
[RequireComponent(typeof(Light))]
public class CFX_LightIntensityFade : MonoBehaviour
{
	public float duration;
	public float delay;
	public float finalIntensity;
	private float baseIntensity;
	public bool autodestruct;
	private float p_lifetime;
	private float p_delay;

	private void Start()
	{
	}

	private void OnEnable()
	{
	}

	private void Update()
	{
	}
}
