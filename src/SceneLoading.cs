/// <summary>
/// Set when the level's end asks for the next level to be loaded.
/// </summary>
public static class SceneLoading
{
	public	static	bool	loadNewLevel;
}
