// Stand-in for Unity's Input: keys, mouse and touches are values that the host sets for a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// The game reads the state; the host sets it between frames with the public Set/Tap methods. At the end of
	/// each frame the one-frame flags (key and button down/up) clear, Began and Moved touches become Stationary
	/// and Ended or Canceled touches go.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		// Keys tapped for one frame: released when the frame ends.
		static readonly HashSet<KeyCode> s_Tapped = new HashSet<KeyCode>();
		static readonly bool[] s_Buttons = new bool[3];
		static readonly bool[] s_ButtonsDown = new bool[3];
		static readonly bool[] s_ButtonsUp = new bool[3];
		static Vector3 s_MousePosition = Vector3.zero;
		static readonly List<Touch> s_Touches = new List<Touch>();

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

		public static bool GetMouseButton(int button) { return Valid(button) && s_Buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return Valid(button) && s_ButtonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return Valid(button) && s_ButtonsUp[button]; }

		/// <summary>Screen pixels, origin bottom-left.</summary>
		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		public static int touchCount
		{
			get { return s_Touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		// ---- Host side ----

		/// <summary>Presses a key: held from now on, down for this frame.</summary>
		public static void SetKeyDown(KeyCode key)
		{
			if (s_Held.Add(key))
			{
				s_Down.Add(key);
			}
		}

		/// <summary>Presses a key for one frame: down and held this frame, up the next.</summary>
		public static void TapKey(KeyCode key)
		{
			SetKeyDown(key);
			s_Tapped.Add(key);
		}

		/// <summary>Moves the mouse to a screen point and sets a button held or not (down/up for the frame it changes).</summary>
		public static void SetMouse(Vector3 position, bool down, int button = 0)
		{
			s_MousePosition = position;
			if (!Valid(button) || s_Buttons[button] == down)
			{
				return;
			}
			s_Buttons[button] = down;
			if (down)
			{
				s_ButtonsDown[button] = true;
			}
			else
			{
				s_ButtonsUp[button] = true;
			}
		}

		/// <summary>The touches of this frame (none clears them); they stay, as set, until changed or ended.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			s_Touches.Clear();
			if (touches != null)
			{
				s_Touches.AddRange(touches);
			}
		}

		/// <summary>Clears every key, button and touch.</summary>
		public static void ResetAll()
		{
			s_Held.Clear();
			s_Down.Clear();
			s_Up.Clear();
			s_Tapped.Clear();
			for (int i = 0; i < s_Buttons.Length; i++)
			{
				s_Buttons[i] = s_ButtonsDown[i] = s_ButtonsUp[i] = false;
			}
			s_MousePosition = Vector3.zero;
			s_Touches.Clear();
		}

		/// <summary>Called by the engine at the end of each frame.</summary>
		internal static void EndFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			foreach (KeyCode key in s_Tapped)
			{
				if (s_Held.Remove(key))
				{
					s_Up.Add(key);
				}
			}
			s_Tapped.Clear();
			for (int i = 0; i < s_Buttons.Length; i++)
			{
				s_ButtonsDown[i] = false;
				s_ButtonsUp[i] = false;
			}
			for (int i = s_Touches.Count - 1; i >= 0; i--)
			{
				Touch touch = s_Touches[i];
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					s_Touches.RemoveAt(i);
					continue;
				}
				touch.phase = TouchPhase.Stationary;
				touch.deltaPosition = Vector2.zero;
				s_Touches[i] = touch;
			}
		}

		static bool Valid(int button)
		{
			return button >= 0 && button < s_Buttons.Length;
		}
	}
}
