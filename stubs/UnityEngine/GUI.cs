// Stand-in for the Unity engine: GUI, the immediate-mode controls that scripts draw in OnGUI.
// Nothing is drawn. Engine.Step runs one OnGUI pass a frame between BeginPass and EndPass; a
// click that the start or a test armed with GUI.Click(label) is seen by the first Button or
// Toggle with that label in the next pass, and a click that no control took is dropped.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class GUI
	{
		static readonly List<string> armed = new List<string>();
		static readonly List<string> clicks = new List<string>();

		public static bool Button(Rect position, string text) { return Take(text); }
		public static void Label(Rect position, string text) { }
		public static bool Toggle(Rect position, bool value, string text)
		{
			return Take(text) ? !value : value;
		}
		public static string TextField(Rect position, string text) { return text; }

		/// <summary>Host call: clicks the control with this label in the next OnGUI pass.</summary>
		public static void Click(string label) { armed.Add(label); }

		static bool Take(string text) { return clicks.Remove(text ?? ""); }

		internal static void BeginPass()
		{
			clicks.Clear();
			clicks.AddRange(armed);
			armed.Clear();
		}

		internal static void EndPass()
		{
			clicks.Clear();
		}
	}
}
