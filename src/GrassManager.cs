using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the eatable grass of the level: Init starts every level object, AddIgo makes a grass
/// eatable again (its trigger sphere on), RemoveIgo takes it out. eatenCounter counts the grass
/// of the seed pads that is out.
/// </summary>
public class GrassManager : MonoBehaviour
{
	public int eatenCounter;

	List<IngameObjects> igos = new List<IngameObjects>();
	SystemInit system;

	public void Init(SystemInit sys)
	{
		system = sys;

		// Level objects that wait hidden (seeds' plants, seed pad grass) are started as well.
		foreach (Transform root in FindObjectsOfType<Transform>())
		{
			if (root.parent != null) continue;
			foreach (IngameObjects igo in root.GetComponentsInChildren<IngameObjects>(true))
			{
				igo.Init(system);
				igos.Add(igo);
			}
		}
		foreach (SeedPadParent spp in FindObjectsOfType<SeedPadParent>())
		{
			spp.system = system;
			foreach (SeedPadChild child in spp.childs)
				child.Init(spp);
			spp.ResetMe();
		}
		foreach (ShyGrassCore sgc in FindObjectsOfType<ShyGrassCore>())
		{
			sgc.SendMessage("StartIngame");
			foreach (ShyGrassTrigger trigger in sgc.GetComponentsInChildren<ShyGrassTrigger>(true))
				trigger.Init(sgc);
		}
	}

	public void AddIgo(IngameObjects igo)
	{
		if (!igos.Contains(igo))
			igos.Add(igo);

		SphereCollider sc = igo.GetComponent<SphereCollider>();
		if (sc != null)
			sc.enabled = true;
	}

	public void RemoveIgo(IngameObjects igo)
	{
		igos.Remove(igo);
	}
}
