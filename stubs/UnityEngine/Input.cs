// Stand-in for Unity's UnityEngine.Input, KeyCode and Touch (engine stand-in): no touches; keys and the mouse are fed by the host through Engine.PressKey / Engine.SetMouse.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
		internal static Vector3 mouse = new Vector3(540, 960, 0);
		internal static bool button, wasButton, buttonDown, buttonUp;

		internal static void Clear() { held.Clear(); down.Clear(); up.Clear(); pendingDown.Clear(); pendingUp.Clear(); mouse = new Vector3(540, 960, 0); button = wasButton = buttonDown = buttonUp = false; }
		internal static void BeginFrame()
		{
			down.UnionWith(pendingDown); up.UnionWith(pendingUp); held.UnionWith(pendingDown); held.ExceptWith(pendingUp);
			pendingDown.Clear(); pendingUp.Clear();
			buttonDown = button && !wasButton; buttonUp = !button && wasButton; wasButton = button;
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); buttonDown = buttonUp = false; }

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);

		public static Vector3 mousePosition => mouse;
		/// <summary>
		/// Only button 0 exists, fed by the host's single pressed flag, so the right and middle
		/// buttons always read false, where Unity reports them.
		/// </summary>
		public static bool GetMouseButton(int b) => b == 0 && button;
		public static bool GetMouseButtonDown(int b) => b == 0 && buttonDown;
		public static bool GetMouseButtonUp(int b) => b == 0 && buttonUp;

		public static int touchCount => 0;
		public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
	}
}
