/*
 * After an optional delay with the light switched off, fades the light from its starting intensity
 * to finalIntensity over duration seconds, then can destroy the object.
 */
using UnityEngine;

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
		// The base is read in Start, so the intensity at the first start is the base for every
		// later enable.
		baseIntensity = light.intensity;
	}

	private void OnEnable()
	{
		p_lifetime = 0f;
		p_delay = delay;
		if (delay > 0f) light.enabled = false;
	}

	private void Update()
	{
		if (p_delay > 0f)
		{
			p_delay -= Time.deltaTime;
			if (p_delay <= 0f) light.enabled = true;
			return;
		}
		// Example: with duration 2 and 1 second elapsed, the intensity is halfway between the base
		// and finalIntensity.
		if (p_lifetime / duration < 1f)
		{
			light.intensity = Mathf.Lerp(baseIntensity, finalIntensity, p_lifetime / duration);
			p_lifetime += Time.deltaTime;
		}
		else
		{
			light.intensity = finalIntensity;
			if (autodestruct) Destroy(gameObject);
		}
	}
}
