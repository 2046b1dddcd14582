using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's swarm: its goos, their sizes and the controls that steer them.
/// </summary>
public class Swarm : MonoBehaviour
{
	[System.Serializable]
	public class GooSpawn
	{
		// No goo is spawned while this is not zero.
		public	float	invincibility;
	}

	public	List<GameObject>	gooObjects	= new List<GameObject>();
	public	GooSpawn			gooSpawn	= new GooSpawn();
	public	int[]				GooSize		= new int[0];

	public void Init(SystemInit sys)
	{
		ScriptPlayer.system = this;
		ScriptPlayer.geeChoosen = null;
		ScriptPlayer.Controls = gameObject.AddComponent<IngameControls>();
		ScriptPlayer.Controls.Init(sys);
		sys.somController.Init(sys);
	}

	/// <summary>
	/// Takes a new goo into the swarm: it gets its controls and size, the first goo leads the swarm,
	/// and the goo takes on the swarm's values.
	/// </summary>
	public void SetGooIntoObjects(GameObject goo)
	{
		GooControls controls = goo.GetComponent<GooControls>();
		if (!controls)
			controls = goo.AddComponent<GooControls>();
		controls.arrayIndex = GooSize.Length;
		System.Array.Resize(ref GooSize, GooSize.Length + 1);
		GooSize[controls.arrayIndex] = 1;

		gooObjects.Add(goo);
		System.Array.Resize(ref ScriptPlayer.Controls.allGooControls, ScriptPlayer.Controls.allGooControls.Length + 1);
		ScriptPlayer.Controls.allGooControls[ScriptPlayer.Controls.allGooControls.Length - 1] = controls;

		if (ScriptPlayer.geeChoosen == null)
			ScriptPlayer.Controls.ChooseMainGoo(Vector3.zero, Vector3.zero);
		goo.GetComponent<IngameSchwarm>().UpdateSwarmValues(gooObjects.Count - 1);
	}
}
