using UnityEngine;

/// <summary>
/// The player's side of the ingame, shared by the level's scripts: the controls that steer the
/// swarm, the goo the player has chosen to lead it, the swarm it steers and the sounds of objects.
/// </summary>
public static class ScriptPlayer
{
	public	static	IngameControls		Controls;
	public	static	Transform			geeChoosen;
	public	static	Swarm				system;

	public	static	Sound.BrividorAudioSource	Audio	{ get { return Sound.BrividorAudioSource.instance; } }
}
