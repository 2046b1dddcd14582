using UnityEngine;
using Xunit;
public class ZzPlayScratch : EngineTest
{
	[Fact]
	public void Run()
	{
		LevelButton.levelNrPlaying = 2;
		Engine.Echo = true;
		int r = Program.Run(new string[0]);
		foreach (var e in Engine.Exceptions) System.Console.WriteLine(e);
		Assert.Equal(Scenes.Level, Application.loadedLevel);

		foreach (var go in Object.FindObjectsOfType<GameObject>()) if (go.transform.parent == null) System.Console.WriteLine("obj " + go.name + " " + go.transform.position);
	}
}
