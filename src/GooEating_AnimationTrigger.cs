/*
 * Plays the assigned animation when a goo, a defence goo or any object on layer 31 enters; for the
 * TripleLarvaeJail clip it first plays the first jail sound loaded from Resources.
 */
using UnityEngine;

public class GooEating_AnimationTrigger : MonoBehaviour
{

	public Animation ani;


	void OnTriggerEnter(Collider col)
	{
        if (col.gameObject.GetComponent<GooControls>() || col.gameObject.GetComponent<DefenceGooControls>() || col.gameObject.layer == 31)
        {
            if (string.Compare(ani.clip.name, "TripleLarvaeJail") == 0)
            {
                AudioClip[] clips = Resources.LoadAll<AudioClip>("Audio/Environment/Jail");
                // The second Resources folder is tried only when the first yields no clips.
                if (clips.Length == 0)
                    clips = Resources.LoadAll<AudioClip>("Engine/Prefabs/Audio/JailOpening");

                if (clips.Length > 0)
                    AudioSource.PlayClipAtPoint(clips[0], transform.position);
            }

			ani.Play();
		} 
	}
}
