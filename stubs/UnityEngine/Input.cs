// The plain stand-in for Unity's engine: input as the host feeds it, and time as the host advances it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		M = 109,
		N = 110,
		Q = 113,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
	}

	// The host fills fingerId and position; Input works out phase and tapCount.
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	// Host feeding: once per frame, before the frame's Update/OnGUI, the runner calls
	//   Input.HostSetFrame(keys, buttons, touches, mouse, mouseButtons, wheel)
	// with everything held during the coming frame: keys (KeyCode), named buttons ("Up", "Down",
	// "Left", "Right", "Circle", "Cross", "Square", "Triangle", "Start", "Select", "LB", "RB"),
	// touches (fingerId and position, pixels from the bottom left), the mouse position (pixels
	// from the bottom left; null keeps the last one) and the held mouse buttons as bits (1 = left,
	// 2 = right, 4 = middle). Down/Up and the touch phases come from comparing with the previous
	// call. A GUI click is one frame with the left button held at the point, then a frame without
	// it. The arrow keys move the Horizontal/Vertical axes. wheel: pixels the mouse wheel scrolls
	// the GUI scroll view under the mouse this frame.
	public static class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();
		static HashSet<string> buttons = new HashSet<string>();
		static Touch[] touchList = new Touch[0];
		static readonly Dictionary<int, Touch> held = new Dictionary<int, Touch>();
		static Vector3 mouse;
		static int mouseButtons, prevMouseButtons;
		static int frame, lastTapFrame = -1000, lastTapCount;
		static Vector2 lastTapPos;
		internal static bool clickUsed;
		internal static float wheel;

		public static void HostSetFrame(IEnumerable<KeyCode> keys = null, IEnumerable<string> buttons = null,
			IEnumerable<Touch> touches = null, Vector3? mouse = null, int mouseButtons = 0, float wheel = 0f)
		{
			Input.wheel = wheel;
			frame++;
			prevKeys = Input.keys;
			Input.keys = keys == null ? new HashSet<KeyCode>() : new HashSet<KeyCode>(keys);
			Input.buttons = buttons == null ? new HashSet<string>() : new HashSet<string>(buttons);
			if (mouse.HasValue) {
				Input.mouse = mouse.Value;
			}
			prevMouseButtons = Input.mouseButtons;
			Input.mouseButtons = mouseButtons;
			clickUsed = false;
			SetTouches(touches);
		}

		static void SetTouches(IEnumerable<Touch> touches)
		{
			List<Touch> list = new List<Touch>();
			HashSet<int> seen = new HashSet<int>();
			if (touches != null) {
				foreach (Touch fed in touches) {
					if (!seen.Add(fed.fingerId)) {
						continue;
					}
					Touch t = fed;
					Touch before;
					if (held.TryGetValue(t.fingerId, out before)) {
						t.phase = before.position.x == t.position.x && before.position.y == t.position.y ? TouchPhase.Stationary : TouchPhase.Moved;
						t.tapCount = before.tapCount;
					} else {
						t.phase = TouchPhase.Began;
						float dx = t.position.x - lastTapPos.x, dy = t.position.y - lastTapPos.y;
						bool again = frame - lastTapFrame <= 30 && dx * dx + dy * dy <= 50f * 50f;
						t.tapCount = again ? lastTapCount + 1 : 1;
					}
					list.Add(t);
				}
			}
			foreach (Touch before in held.Values) {
				if (!seen.Contains(before.fingerId)) {
					Touch t = before;
					t.phase = TouchPhase.Ended;
					list.Add(t);
					lastTapFrame = frame;
					lastTapPos = t.position;
					lastTapCount = t.tapCount;
				}
			}
			held.Clear();
			foreach (Touch t in list) {
				if (t.phase != TouchPhase.Ended) {
					held[t.fingerId] = t;
				}
			}
			touchList = list.ToArray();
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !prevKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && prevKeys.Contains(key); }

		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }

		public static float GetAxis(string axisName)
		{
			if (axisName == "Horizontal") {
				return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
			}
			if (axisName == "Vertical") {
				return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
			}
			return 0f;
		}

		internal static bool MouseHeld(int button) { return (mouseButtons & (1 << button)) != 0; }

		public static bool GetMouseButtonDown(int button) { return MouseHeld(button) && (prevMouseButtons & (1 << button)) == 0; }
		public static bool GetMouseButtonUp(int button) { return !MouseHeld(button) && (prevMouseButtons & (1 << button)) != 0; }
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeScale { get; set; } = 1f;

		// Host-facing: starts a frame that lasts dt seconds of real time (scaled by timeScale).
		public static void HostAdvance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}
}
