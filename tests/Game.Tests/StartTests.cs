using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
	// the start's full run: loading scene, menu, the level played by touch, solved, back to the menu
	[Fact]
	public void FullRunSolvesTheLevelAndReturnsToTheMenu()
	{
		Assert.Equal(0, Program.Run(new string[0]));
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
		Assert.True(EncryptedPlayerPrefs.GetBool("levelState_1"));
		Assert.Empty(Engine.Exceptions);
	}
}
