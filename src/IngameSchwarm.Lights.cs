using UnityEngine;
using System.Collections;

public partial class IngameSchwarm
{
	/// <summary>
	/// A new goo's lights come up from dark to their own intensity in one second.
	/// </summary>
	IEnumerator LightsStart()
	{
		lightsStatus	=	LightsLerpStatusEnum.lerping;
		float[]	intensities	=	new float[lights.Length];
		for(int i = 0; i < lights.Length; i++)
		{
			intensities[i]		=	lights[i].intensity;
			lights[i].intensity	=	0;
		}
		for(addValue = 0; addValue < 1; addValue += Time.deltaTime)
		{
			for(int i = 0; i < lights.Length; i++)
				lights[i].intensity	=	intensities[i] * addValue;
			yield return	null;
		}
		for(int i = 0; i < lights.Length; i++)
			lights[i].intensity	=	intensities[i];
		lightsStatus	=	LightsLerpStatusEnum.end;
	}
}
