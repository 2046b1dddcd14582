using UnityEngine;

/// <summary>
/// The materials of the level's UI: the icons, the level titles, the tutorial pictures and the touch
/// overlay.
/// </summary>
[System.Serializable]
public class BackGraphs
{
	public	Material	iconMat;
	public	Material[]	levelNames;
	public	Material[]	tutorialPics;
	public	Material	touch_overlay;
}
