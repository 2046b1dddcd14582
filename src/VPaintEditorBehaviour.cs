using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes OnEnable run in the editor, not only in play mode.
/// </summary>
[ExecuteInEditMode]
public class VPaintEditorBehaviour : MonoBehaviour
{
	public void OnEnable()
	{
	}
}
