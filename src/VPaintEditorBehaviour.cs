using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes OnEnable run in the editor, not only in play mode.
/// </summary>
[ExecuteInEditMode]
public class VPaintEditorBehaviour : MonoBehaviour
{
	public void OnEnable()
	{
		// Only the editor uses it: hidden from the inspector there, removed from a build.
		hideFlags = HideFlags.HideInInspector;
		if (!Application.isEditor)
			Destroy(this);
	}
}
