using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine, an empty PlayerPrefs folder and fresh service stand-ins.</summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		Engine.Reset();
		Engine.Echo = false;
		Random.seed = 1;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		PlayerPrefs.Reload();
		Social.ResetState();
		Resources.ResetState();
		Analytics.ResetState();
	}
}
