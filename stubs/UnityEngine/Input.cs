// Stand-in for the Unity engine (not rebuilt here): the player's input. No device is read: there
// are no touches, keys or buttons unless a host or a test sets them (SetMouseButton, SetKey,
// touches, mousePosition); a press or release counts as "down"/"up" until the end of the frame.
using System.Collections.Generic;

namespace UnityEngine
{
	// A finger on the screen; callers only count them.
	public struct Touch
	{
	}

	public static class Input
	{
		static readonly HashSet<int> buttons = new HashSet<int>();
		static readonly HashSet<int> buttonsDown = new HashSet<int>();
		static readonly HashSet<int> buttonsUp = new HashSet<int>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }

		public static Touch[] touches { get; set; } = new Touch[0];

		public static bool GetMouseButton(int button) { return buttons.Contains(button); }

		public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }

		public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		// No device moves: every axis rests at 0.
		public static float GetAxis(string axisName) { return 0f; }

		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed && buttons.Add(button))
			{
				buttonsDown.Add(button);
			}
			else if (!pressed && buttons.Remove(button))
			{
				buttonsUp.Add(button);
			}
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed)
			{
				keys.Add(key);
			}
			else
			{
				keys.Remove(key);
			}
		}

		// Called by the frame loop at the end of each frame.
		internal static void EndFrame()
		{
			buttonsDown.Clear();
			buttonsUp.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			buttons.Clear();
			keys.Clear();
			mousePosition = Vector3.zero;
			touches = new Touch[0];
		}
	}
}
