// Stands in for the Unity engine's Input, Touch and TouchPhase: the host feeds keys and touches.
using System.Collections.Generic;

namespace UnityEngine
{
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
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static HashSet<KeyCode> nextDown = new HashSet<KeyCode>();
		static Touch[] touches = new Touch[0];
		static Touch[] nextTouches = new Touch[0];

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		// The host presses or releases a key; a press is down for one frame.
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (!pressed)
				held.Remove(key);
			else if (held.Add(key))
				nextDown.Add(key);
		}

		// The host gives the touches of one frame.
		public static void SetTouches(Touch[] frameTouches)
		{
			nextTouches = frameTouches;
		}

		// The engine loop calls this once a frame: what the host fed since the last call is the input of the next frame only.
		public static void NextFrame()
		{
			down = nextDown;
			nextDown = new HashSet<KeyCode>();
			touches = nextTouches;
			nextTouches = new Touch[0];
		}
	}
}
