/*
 * Each frame this finds the object tagged Player and sets the volume of two audio sources from its
 * distance. Each source has its own distance band and volume band: nearer than the band gives the
 * loud end, farther gives the quiet end, and in between the volume falls in a straight line.
 * Nothing changes while no Player object exists.
 */
using UnityEngine;

public class DynamicSound : MonoBehaviour {

	public AudioSource source_a;
	public AudioSource source_b;

	public float minSoundSourceA;
	public float maxSoundSourceA;
	public float minSoundSourceB;
	public float maxSoundSourceB;

	public float minDistSourceA;
	public float maxDistSourceA;
	public float minDistSourceB;
	public float maxDistSourceB;

	Transform tr;
	float dist;

	// Use this for initialization
	void Awake () {
		tr = transform;
	}

	// Update is called once per frame
	void Update () {
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		
		if (player != null) {
			dist = Vector3.Distance (tr.position, player.transform.position);


			float volumeRange = maxSoundSourceA - minSoundSourceA;
			float distRange = maxDistSourceA - minDistSourceA;

			if(dist < minDistSourceA)
				source_a.volume = maxSoundSourceA;
			else if (dist > maxDistSourceA)
				source_a.volume = minSoundSourceA;
			else {
				// The fraction of the band already covered comes off the loud end; e.g. band 2 to
				// 12, volumes 0 to 1, distance 7: 1 - 1 * (5 / 10) = 0.5.
				source_a.volume = maxSoundSourceA - volumeRange * ((dist-minDistSourceA)/ distRange);
			}


			volumeRange = maxSoundSourceB - minSoundSourceB;
			distRange = maxDistSourceB - minDistSourceB;
					
			if(dist < minDistSourceB)
				source_b.volume = maxSoundSourceB;
			else if (dist > maxDistSourceB)
				source_b.volume = minSoundSourceB;
			else {
				source_b.volume = maxSoundSourceB - volumeRange * ((dist-minDistSourceB)/ distRange);
			}

		}
	}
}
