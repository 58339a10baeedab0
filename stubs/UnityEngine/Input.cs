// Stands in for UnityEngine.Input: device state set by the host (a test, the start, Host.Key/Tap...).
// Key and mouse-button presses given by the host hold for the next frame and are cleared after it.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> downNext = new HashSet<KeyCode>(), upNext = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static Touch[] m_touches = new Touch[0];

		/// <summary>
		/// Unity's mousePosition and acceleration are read-only; here the host sets them.
		/// </summary>
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static Touch[] touches { get { return (Touch[])m_touches.Clone(); } set { m_touches = value ?? new Touch[0]; } }
		/// <summary>
		/// Unity's touches and touchCount are read-only; here the host sets them, and setting
		/// touchCount resizes the array, keeping earlier touches and filling new slots with default
		/// Touch values.
		/// </summary>
		public static int touchCount { get { return m_touches.Length; } set { System.Array.Resize(ref m_touches, value); } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

		// Host side (not Unity): the key goes down / comes up; GetKeyDown / GetKeyUp are true during the next frame.
		public static void SetKeyDown(KeyCode key) { held.Add(key); downNext.Add(key); }
		public static void SetKeyUp(KeyCode key) { held.Remove(key); upNext.Add(key); }
		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed) SetKeyDown(KeyCode.Mouse0 + button);
			else SetKeyUp(KeyCode.Mouse0 + button);
		}

		internal static void BeginFrame()
		{
			down.Clear(); up.Clear();
			down.UnionWith(downNext); up.UnionWith(upNext);
			downNext.Clear(); upNext.Clear();
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); }

		internal static void Reset()
		{
			held.Clear(); downNext.Clear(); upNext.Clear(); down.Clear(); up.Clear();
			m_touches = new Touch[0];
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
