/// <summary>
/// A level object that a checkpoint removes when the swarm starts over from it.
/// </summary>
public interface IKillableObject
{
	void DestroyMe();
}
