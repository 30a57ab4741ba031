// Stand-in for the Unity engine, which is not available here; no part of the game.
// Input as the host sets it, frame by frame: keys, the mouse, touches and Unity's default axes and buttons.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None, Space, Escape, Pause, Menu, A, D, S, W, UpArrow, DownArrow, RightArrow, LeftArrow, LeftControl, LeftAlt,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position { get; internal set; }
		public int fingerId { get; internal set; }
		public TouchPhase phase { get; internal set; }
		public int tapCount { get; internal set; }
	}

	public static class Input {
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		private static readonly List<Touch> touches = new List<Touch>();
		private static bool _reset, _mouseDown;
		private static Vector3 _mouse;

		// a KeyCode name, or Unity's name of a joystick button ("joystick button 1")
		public static bool ParseKey(string name, out KeyCode key) {
			if (name.StartsWith("joystick button ")) name = "JoystickButton" + name.Substring(16);
			return Enum.TryParse(name, out key);
		}

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKey(string name) => ParseKey(name, out KeyCode key) && held.Contains(key);
		public static bool GetKeyDown(string name) => ParseKey(name, out KeyCode key) && held.Contains(key) && !before.Contains(key);

		/// <summary>
		/// Each button answers to one key in this stub: Fire1 to LeftControl, Fire2 to LeftAlt,
		/// Jump to Space. Unity's default input settings also bind them to mouse or joystick
		/// buttons.
		/// </summary>
		private static KeyCode Button(string buttonName) =>
			buttonName == "Fire1" ? KeyCode.LeftControl : buttonName == "Fire2" ? KeyCode.LeftAlt : buttonName == "Jump" ? KeyCode.Space : KeyCode.None;

		public static bool GetButton(string buttonName) => !_reset && held.Contains(Button(buttonName));
		public static bool GetButtonDown(string buttonName) => GetButton(buttonName) && !before.Contains(Button(buttonName));

		/// <summary>
		/// Axes step straight to -1, 0 or 1 here, with no smoothing. Unity's keyboard axes ramp by
		/// their sensitivity and gravity settings.
		/// </summary>
		public static float GetAxis(string axisName) {
			if (_reset) return 0;
			if (axisName == "Horizontal") return Key(KeyCode.RightArrow, KeyCode.D) - Key(KeyCode.LeftArrow, KeyCode.A);
			if (axisName == "Vertical") return Key(KeyCode.UpArrow, KeyCode.W) - Key(KeyCode.DownArrow, KeyCode.S);
			return 0;
		}

		private static int Key(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1 : 0;

		public static void ResetInputAxes() { _reset = true; }

		public static Vector3 mousePosition => _mouse;
		public static bool GetMouseButton(int button) => button == 0 && _mouseDown;
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];

		// for the host
		public static void SetKey(KeyCode key, bool down) {
			if (down) held.Add(key); else held.Remove(key);
		}

		public static void SetMouse(Vector2 position, bool down) {
			_mouse = position;
			_mouseDown = down;
		}

		// one finger down at the position, or none
		public static void SetTouch(Vector2? position) {
			touches.Clear();
			if (position.HasValue) touches.Add(new Touch { position = position.Value, phase = TouchPhase.Began, tapCount = 1 });
		}

		internal static void EndFrame() {
			before.Clear();
			before.UnionWith(held);
			_reset = false;
			for (int i = 0; i < touches.Count; i++) {
				Touch t = touches[i];
				t.phase = TouchPhase.Stationary;
				touches[i] = t;
			}
		}

		internal static void Release() {
			held.Clear();
			before.Clear();
			touches.Clear();
			_mouseDown = _reset = false;
		}
	}
}
