// Stand-in for the Unity engine: the yield instructions that coroutines wait on. The frame loop in
// Engine.cs resumes them: WaitForSeconds on scaled time, WaitForFixedUpdate after the physics
// step, WaitForEndOfFrame at the end of the frame, a Coroutine when it is done, an AsyncOperation
// when its load is done.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal bool done;
		internal int yieldTick, yieldFrame;
		internal float resumeAt;
		internal Coroutine() { }
		internal bool Runs(IEnumerator e) { return stack.Contains(e); }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public int priority { get; set; }
	}
}
