using UnityEngine;

/// <summary>
/// On an animated level object of a seed animation: whether its animation is playing.
/// </summary>
public class LoadLevelSeed : MonoBehaviour
{
	public bool AnimationRelevant;
}
