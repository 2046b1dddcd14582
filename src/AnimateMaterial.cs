/*
 * Static helpers that write a material's _Cutoff or _Alpha float, either at once or as coroutines
 * that move it from a start value toward a target, one step per frame.
 */
using System.Collections;
using UnityEngine;

public class AnimateMaterial : MonoBehaviour {

	public static void SetCutoff(Material mat, float val) {
		mat.SetFloat("_Cutoff", val);
	}
	public static void SetAlpha(Material mat, float val) {
		mat.SetFloat("_Alpha", val);
	}
	/// <summary>
	/// When immediate is set, the start value is written and duration becomes zero, so the target
	/// is written at once. Otherwise the rate is 1/duration per second, so the value moves a total
	/// of 1 over the duration: from 0 to 0.5 in 2 s it reaches 0.5 after 1 s and then holds there.
	/// </summary>
	public static IEnumerator AnimateCutoffMultipleVals(Material mat, float fromValue, bool immediate, float toValue, float duration) {
		float vval;
		vval = fromValue;
		if (immediate)
		{
			mat.SetFloat("_Cutoff", vval);
			duration = 0;
		}
		
		if (duration <= 0)
		{
			mat.SetFloat("_Cutoff", toValue);
			yield break;
		}
		
		float vstep;
		vstep = 1f / duration;
		while (duration > 0) {
			vval= Mathf.MoveTowards(vval, toValue, vstep * Time.deltaTime);
			duration -= Time.deltaTime;
			mat.SetFloat("_Cutoff", vval);
			yield return 0;
		}
	}
	/// <summary>
	/// Follows the same steps as the cutoff coroutine, on _Alpha.
	/// </summary>
	public static IEnumerator AnimateAlphaMultipleVals(Material mat, float fromValue, bool immediate, float toValue, float duration) {
		float vval;
		vval = fromValue;
		if (immediate)
		{
			mat.SetFloat("_Alpha", vval);
			duration = 0;
		}
		
		if (duration <= 0)
		{
			mat.SetFloat("_Alpha", toValue);
			yield break;
		}
		
		float vstep;
		vstep = 1 / duration;
		while (duration > 0) {
			vval= Mathf.MoveTowards(vval, toValue, vstep * Time.deltaTime);
			duration -= Time.deltaTime;
			mat.SetFloat("_Alpha", vval);
			yield return 0;
		}
	}
}
