// Stand-in for the Unity engine: Time, driven by the frame loop in Engine.cs. time and deltaTime
// are scaled by timeScale (0 stops scaled time); inside FixedUpdate deltaTime is the fixed step.
namespace UnityEngine
{
	public static partial class Time
	{
		static float scaledTime, frameDelta, smoothDelta = 1f / 60f, unscaledTime;
		internal static bool inFixedStep;

		public static float time { get { return scaledTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float smoothDeltaTime { get { return smoothDelta; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			frameDelta = System.Math.Min(dt, maximumDeltaTime) * timeScale;
			scaledTime += frameDelta;
			smoothDelta = Mathf.Lerp(smoothDelta, frameDelta, 0.2f);
			if (frameCount == 1) smoothDelta = frameDelta;
		}

		internal static void ResetClock()
		{
			scaledTime = 0; frameDelta = 0; unscaledTime = 0; smoothDelta = 1f / 60f; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixedStep = false;
		}
	}
}
