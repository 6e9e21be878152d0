// Stand-in for the Unity engine (Input, KeyCode, TouchScreenKeyboard), written for this project's build.
// Stand-in only: Input.SetMouseButton feeds presses (applied at the next Step), TouchScreenKeyboard.lastOpened and
// the setters of done/wasCanceled/active let a test play the user.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

	public static class Input
	{
		struct Pending { public int button; public bool down; public Vector3 position; }

		static readonly Queue<Pending> s_pending = new Queue<Pending>();
		static readonly bool[] s_held = new bool[3], s_pressed = new bool[3], s_released = new bool[3];
		static Vector3 s_mouse;

		public static Vector3 mousePosition { get { return s_mouse; } }
		public static bool GetMouseButton(int button) { return s_held[button]; }
		public static bool GetMouseButtonDown(int button) { return s_pressed[button]; }
		public static bool GetMouseButtonUp(int button) { return s_released[button]; }

		// The first button stands for one finger on the screen.
		public static int touchCount { get { return s_held[0] || s_released[0] ? 1 : 0; } }

		// Stand-in: presses (down true) or releases a button at a screen position from the next Step on.
		// Calls made before one Step are applied over the following Steps, one change per button and frame.
		public static void SetMouseButton(int button, bool down, Vector3 position)
		{
			s_pending.Enqueue(new Pending { button = button, down = down, position = position });
		}

		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++) s_pressed[i] = s_released[i] = false;
			bool[] changed = new bool[3];
			while (s_pending.Count > 0 && !changed[s_pending.Peek().button])
			{
				Pending p = s_pending.Dequeue();
				s_mouse = p.position;
				if (s_held[p.button] == p.down) continue;
				changed[p.button] = true;
				s_held[p.button] = p.down;
				if (p.down) s_pressed[p.button] = true; else s_released[p.button] = true;
			}
		}

		internal static void ResetState()
		{
			s_pending.Clear();
			for (int i = 0; i < 3; i++) s_held[i] = s_pressed[i] = s_released[i] = false;
			s_mouse = Vector3.zero;
			TouchScreenKeyboard.lastOpened = null;
		}
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public class TouchScreenKeyboard
	{
		bool m_done;

		public string text { get; set; }
		public bool active { get; set; }
		public bool wasCanceled { get; set; }
		public bool done { get { return m_done; } set { m_done = value; if (value) active = false; } }

		// Stand-in: the keyboard Open gave last, for a test to type into.
		public static TouchScreenKeyboard lastOpened { get; internal set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
			bool autocorrection = true, bool multiline = false, bool secure = false)
		{
			lastOpened = new TouchScreenKeyboard { text = text ?? "", active = true };
			return lastOpened;
		}
	}
}
