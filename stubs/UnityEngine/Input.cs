// Stand-in for the Unity engine: Input, Touch, TouchPhase and KeyCode. There is no device: the
// start or a test sets the state for the next frame (touches, mouse, keys, named buttons) with the
// host calls below, and the scripts read it during the frame. "Down"/"Up" edges last one frame:
// Engine.Step calls EndFrame at its end, which clears them and ages the touches (Began and Moved
// become Stationary, Ended and Canceled ones go away). As on a phone, touches also drive mouse
// button 0 and the mouse position (simulateMouseWithTouches).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public partial struct Touch
	{
		internal int fingerIdValue;
		internal Vector2 positionValue;
		internal float deltaTimeValue, changedAt;
		internal TouchPhase phaseValue;

		public int fingerId { get { return fingerIdValue; } }
		public Vector2 position { get { return positionValue; } }
		public float deltaTime { get { return deltaTimeValue; } }
		public TouchPhase phase { get { return phaseValue; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public static partial class Input
	{
		static readonly List<Touch> touchList = new List<Touch>();
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly HashSet<string> buttonsHeld = new HashSet<string>(), buttonsDown = new HashSet<string>();
		static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		static Vector3 mousePositionValue;
		static bool touchMouseHeld;

		public static bool simulateMouseWithTouches { get; set; } = true;

		// ---- reading, as the scripts do ----

		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchList.Count) throw new ArgumentException("Index out of bounds.");
			return touchList[index];
		}

		public static Vector3 mousePosition { get { return mousePositionValue; } }
		public static bool GetMouseButton(int button) { return Mouse(mouseHeld, button) || button == 0 && TouchMouseHeld(); }
		public static bool GetMouseButtonDown(int button) { return Mouse(mouseDown, button) || button == 0 && TouchMouseDown(); }
		public static bool GetMouseButtonUp(int button) { return Mouse(mouseUp, button) || button == 0 && TouchMouseUp(); }

		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key) || MouseKey(key, GetMouseButton); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key) || MouseKey(key, GetMouseButtonDown); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key) || MouseKey(key, GetMouseButtonUp); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }

		public static bool anyKeyDown
		{
			get
			{
				if (keysDown.Count > 0 || buttonsDown.Count > 0 || Array.IndexOf(mouseDown, true) >= 0) return true;
				foreach (Touch t in touchList) if (t.phaseValue == TouchPhase.Began) return true;
				return false;
			}
		}

		static bool Mouse(bool[] state, int button) { return button >= 0 && button < state.Length && state[button]; }
		static bool MouseKey(KeyCode key, Func<int, bool> read)
		{
			return key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && read(key - KeyCode.Mouse0);
		}
		static bool TouchMouseHeld()
		{
			if (!simulateMouseWithTouches) return false;
			foreach (Touch t in touchList) if (t.phaseValue != TouchPhase.Ended && t.phaseValue != TouchPhase.Canceled) return true;
			return false;
		}
		// Button 0 goes down when the first finger touches and up when the last one lifts.
		static bool TouchMouseDown() { return simulateMouseWithTouches && !touchMouseHeld && TouchMouseHeld(); }
		static bool TouchMouseUp() { return simulateMouseWithTouches && touchMouseHeld && !TouchMouseHeld() && touchList.Count > 0; }

		// The names that GetKey(string) knows, as the engine spells them ("a", "1", "up", "space", "escape", ...).
		static KeyCode KeyFromName(string name)
		{
			string n = (name ?? "").Trim().ToLowerInvariant();
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
			{
				if (k != KeyCode.None && KeyName(k) == n) return k;
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
		static string KeyName(KeyCode k)
		{
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((char)('0' + (k - KeyCode.Alpha0))).ToString();
			if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse2) return "mouse " + (k - KeyCode.Mouse0);
			switch (k)
			{
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.RightAlt: return "right alt";
			}
			return k.ToString().ToLowerInvariant();
		}

		// ---- host side: the start and the tests set the state for the next frame ----

		/// <summary>Puts a finger down, moves it or lifts it (Ended/Canceled); the phase is what the next frame sees.</summary>
		public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			int i = touchList.FindIndex(t => t.fingerIdValue == fingerId);
			float now = Time.realtimeSinceStartup;
			Touch touch = new Touch { fingerIdValue = fingerId, positionValue = position, phaseValue = phase, changedAt = now };
			if (i >= 0 && phase != TouchPhase.Began)
			{
				Touch old = touchList[i];
				touch.deltaTimeValue = now - old.changedAt;
				touchList[i] = touch;
			}
			else if (i >= 0) touchList[i] = touch;
			else touchList.Add(touch);
			if (simulateMouseWithTouches && touchList[0].fingerIdValue == fingerId) mousePositionValue = new Vector3(position.x, position.y, 0f);
		}

		/// <summary>Removes every touch at once, with no Ended phase.</summary>
		public static void ClearTouches()
		{
			touchList.Clear();
			touchMouseHeld = false;
		}

		/// <summary>Moves the mouse and sets a button (0 unless given): pressing it makes it "down" for the next frame, releasing it "up".</summary>
		public static void SetMouse(Vector3 position, bool buttonDown, int button = 0)
		{
			mousePositionValue = position;
			if (button < 0 || button >= mouseHeld.Length || mouseHeld[button] == buttonDown) return;
			mouseHeld[button] = buttonDown;
			if (buttonDown) mouseDown[button] = true; else mouseUp[button] = true;
		}

		/// <summary>The key goes down for the next frame and stays held until ReleaseKey.</summary>
		public static void PressKey(KeyCode key)
		{
			if (keysHeld.Add(key)) keysDown.Add(key);
		}
		public static void ReleaseKey(KeyCode key)
		{
			if (keysHeld.Remove(key)) keysUp.Add(key);
		}

		/// <summary>The named button (as the Input Manager names it, e.g. "Start") goes down and stays held until ReleaseButton.</summary>
		public static void PressButton(string buttonName)
		{
			if (buttonsHeld.Add(buttonName)) buttonsDown.Add(buttonName);
		}
		public static void ReleaseButton(string buttonName)
		{
			buttonsHeld.Remove(buttonName);
		}

		// ---- the frame loop ----

		internal static void EndFrame()
		{
			keysDown.Clear(); keysUp.Clear();
			buttonsDown.Clear();
			Array.Clear(mouseDown, 0, mouseDown.Length);
			Array.Clear(mouseUp, 0, mouseUp.Length);
			touchMouseHeld = TouchMouseHeld();
			touchList.RemoveAll(t => t.phaseValue == TouchPhase.Ended || t.phaseValue == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				t.phaseValue = TouchPhase.Stationary;
				touchList[i] = t;
			}
			if (touchList.Count == 0) touchMouseHeld = false;
		}

		internal static void ResetState()
		{
			touchList.Clear();
			keysHeld.Clear(); keysDown.Clear(); keysUp.Clear();
			buttonsHeld.Clear(); buttonsDown.Clear();
			Array.Clear(mouseHeld, 0, mouseHeld.Length);
			Array.Clear(mouseDown, 0, mouseDown.Length);
			Array.Clear(mouseUp, 0, mouseUp.Length);
			mousePositionValue = Vector3.zero;
			touchMouseHeld = false;
			simulateMouseWithTouches = true;
		}
	}
}
