// Stand-in for the Unity engine: Application. Level loads run the scene builders that the start
// registered with Engine.RegisterScene; the load takes place at the end of the frame (the async
// forms a frame later), as in the engine.

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static partial class Application
	{
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string systemLanguage { get { return "English"; } }
		public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin-data");

		public static void LoadLevel(int index) { Engine.RequestLoad(index, null, false, false); }
		public static void LoadLevel(string name) { Engine.RequestLoad(-1, name, false, false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(index, null, false, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(-1, name, false, true); }
		public static void LoadLevelAdditive(int index) { Engine.RequestLoad(index, null, true, false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(-1, name, true, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Engine.RequestLoad(index, null, true, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestLoad(-1, name, true, true); }

		/// <summary>Set by Quit; the start ends its loop when it sees it.</summary>
		public static bool quitRequested { get; private set; }
		public static void Quit() { quitRequested = true; }
	}
}
