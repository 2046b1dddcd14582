using UnityEngine;

/// <summary>
/// A fog area of the level map; it is enabled while the level below it is available and shows
/// the level's title on its text mesh.
/// </summary>
public class LightFog : MonoBehaviour
{
	public	TextMesh	levelText;
	
	public void UpdateLevelText(string levelTitel, int levelState)
	{
		if(levelText == null)	levelText	=	GetComponentInChildren<TextMesh>();
		if(levelText == null)	return;
		
		levelText.text	=	levelTitel;
	}
}
