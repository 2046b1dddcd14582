using UnityEngine;
using System.Collections;

/// <summary>
/// The level's HUD: the settings the pause screen reads, the menu music, the energy points that
/// eaten objects give and the goo count of the UI.
/// </summary>
public class IngameHUD : MonoBehaviour
{
	public	delegate void MyEvent();
	public	static event MyEvent	HitPlantHead;

	public	HUD_PauseSettings		pauseSettings			=	new HUD_PauseSettings();
	public	CoachMarks				coachmarkSettings;
	public	AudioClip[]				menuMusic;
	public	GameObject				energyPoint;
	
	public void PlayMenuMusicID(int id, AudioClip clip = null)
	{
		audio.clip	=	clip != null ? clip : menuMusic[id];
		audio.Play();
	}
	
	/// <summary>
	/// The eaten energy goes to the energy bar; its point pops up near pos, randomPos away at most,
	/// scaled by the amount.
	/// </summary>
	public void ShowEnergyPointScaleThing(int energyCount, float randomPos, Vector3 pos)
	{
		SystemInit.GetInstance().inlay.energyWeHave	+=	energyCount;
		
		if(energyPoint != null)
		{
			GameObject	go	=	(GameObject)Instantiate(energyPoint, pos + Random.insideUnitSphere * randomPos, Quaternion.identity);
			go.transform.localScale	=	Vector3.one * (1 + energyCount * 0.1f);
			Destroy(go, 1);
		}
	}
	
	/// <summary>
	/// Grows the plant from its current scale to full size in one second.
	/// </summary>
	public IEnumerator GrowPlant(Transform tr)
	{
		Vector3	start	=	tr.localScale;
		for(float t = 0; t < 1; t += Time.deltaTime)
		{
			tr.localScale	=	Vector3.Lerp(start, Vector3.one, t);
			yield return	null;
		}
		tr.localScale	=	Vector3.one;
	}
	
	/// <summary>
	/// The level's goo amount changed: the UI shows it and the plants waiting for goos hear of it.
	/// </summary>
	public void UpdateHUD()
	{
		SystemInit	sys	=	SystemInit.GetInstance();
		sys.ingameUI.GooMinus(sys.currentGooAmount);
		if(HitPlantHead != null)
			HitPlantHead();
	}
}
