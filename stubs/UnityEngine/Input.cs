// Stand-in for Unity's Input (mouse, one touch, keys), KeyCode, Touch and Screen of a portrait phone.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Vector3 pos, prev;
		static bool pressed, downNext, upNext, down, up;
		static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		public static bool multiTouchEnabled = true;

		public static void SetMouse(Vector2 screenPos, bool press)
		{
			pos = screenPos;
			if (press == pressed) return;
			pressed = press;
			if (press) downNext = true; else upNext = true;
		}
		public static void PressKey(KeyCode k) { keysNext.Add(k); }
		internal static void BeginFrame()
		{
			if (downNext) { down = true; downNext = false; up = false; }
			else { down = false; up = upNext; upNext = false; }
			keys.Clear(); keys.UnionWith(keysNext); keysNext.Clear();
		}
		internal static void EndFrame() { down = up = false; keys.Clear(); prev = pos; }
		internal static void Reset() { pos = prev = Vector3.zero; pressed = downNext = upNext = down = up = false; keys.Clear(); keysNext.Clear(); multiTouchEnabled = true; }

		public static Vector3 mousePosition { get { return pos; } }
		public static bool GetMouseButton(int b) { return b == 0 && (pressed || down); }
		public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && up && !down; }
		public static int touchCount { get { return pressed || down || up ? 1 : 0; } }
		public static Touch GetTouch(int i)
		{
			var t = new Touch { position = pos, deltaPosition = pos - prev };
			t.phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : pos != prev ? TouchPhase.Moved : TouchPhase.Stationary;
			return t;
		}
		public static bool GetKey(KeyCode k) { return keys.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return keys.Contains(k); }
		/// <summary>
		/// Returns true for any key pressed this frame, unlike Unity, where GetKeyUp is true only
		/// on the frame the key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode k) { return keys.Contains(k); }
		/// <summary>
		/// Always 0 here, whatever the axis name, unlike Unity, which reads the input axis set up
		/// under that name.
		/// </summary>
		public static float GetAxis(string name) { return 0; }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
		public static float dpi { get { return 326; } }
		public static ScreenOrientation orientation { get; set; }
		static Screen() { orientation = ScreenOrientation.Portrait; }
	}
}
