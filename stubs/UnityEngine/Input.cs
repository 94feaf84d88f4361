// Stand-in for Unity's Input (the device): the host sets the touches, mouse, keys and buttons.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Members are numbered from zero in order, unlike Unity's KeyCode, where Backspace is 8 and A
	/// is 97.
	/// </summary>
	public enum KeyCode
	{
		None,
		Backspace,
		Tab,
		Return,
		Escape,
		Space,
		A,
		Q,
		U,
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		LeftShift,
		RightShift,
		LeftControl,
		RightControl,
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static Touch[] sTouches = new Touch[0];
		static readonly HashSet<KeyCode> sHeldKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> sDownKeys = new HashSet<KeyCode>();
		static readonly HashSet<string> sDownButtons = new HashSet<string>();
		static readonly HashSet<int> sHeldMouse = new HashSet<int>();

		// Setting touches also moves mousePosition to the first touch, as Unity fills it from touches.
		public static Touch[] touches
		{
			get { return sTouches; }
			set
			{
				sTouches = value ?? new Touch[0];
				if (sTouches.Length > 0)
				{
					mousePosition = sTouches[0].position;
				}
			}
		}

		public static int touchCount { get { return sTouches.Length; } }
		public static bool touchSupported { get; set; }
		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }

		public static bool GetMouseButton(int button)
		{
			return sHeldMouse.Contains(button);
		}

		public static bool GetKey(KeyCode key)
		{
			return sHeldKeys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return sDownKeys.Contains(key);
		}

		/// <summary>
		/// A name that was never pressed gives false here, while Unity throws for a button name its
		/// input settings do not define.
		/// </summary>
		public static bool GetButtonDown(string buttonName)
		{
			return sDownButtons.Contains(buttonName);
		}

		// Host side: a key newly held is also down for this frame.
		public static void SetKey(KeyCode key, bool held)
		{
			if (!held)
			{
				sHeldKeys.Remove(key);
			}
			else if (sHeldKeys.Add(key))
			{
				sDownKeys.Add(key);
			}
		}

		public static void SetMouseButton(int button, bool held)
		{
			if (held)
			{
				sHeldMouse.Add(button);
			}
			else
			{
				sHeldMouse.Remove(button);
			}
		}

		public static void PressButton(string buttonName)
		{
			sDownButtons.Add(buttonName);
		}

		internal static void EndFrame()
		{
			sDownKeys.Clear();
			sDownButtons.Clear();
			mouseScrollDelta = Vector2.zero;
		}

		internal static void Reset()
		{
			EndFrame();
			sHeldKeys.Clear();
			sHeldMouse.Clear();
			sTouches = new Touch[0];
			touchSupported = false;
			mousePosition = Vector3.zero;
		}
	}
}
