// The plain stand-in for Unity's engine: immediate-mode GUI that answers clicks and draws nothing, and the UI Text component.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		MiddleLeft = 3,
		MiddleCenter = 4,
	}

	public class GUIStyle
	{
		public TextAnchor alignment { get; set; }
		public float fixedWidth { get; set; }
		public int fontSize { get; set; }

		public Vector2 CalcSize(GUIContent content)
		{
			int size = fontSize > 0 ? fontSize : 14;
			float w = 0f;
			foreach (char c in content.text ?? "") {
				w += Font.Advance(c, size);
			}
			return new Vector2(w, (float)Math.Ceiling(size * 1.2f));
		}
	}

	public class GUIContent
	{
		internal string text;

		public GUIContent(string text) { this.text = text; }
	}

	public class GUISkin
	{
		public GUIStyle box { get; } = new GUIStyle();
		public GUIStyle button { get; } = new GUIStyle() { alignment = TextAnchor.MiddleCenter };
		public GUIStyle verticalScrollbar { get; } = new GUIStyle();
		public GUIStyle verticalScrollbarThumb { get; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal bool isWidth;
		internal float value;
	}

	// GUI rectangles are in pixels with y measured from the top. A Button answers the left click of
	// this frame (the mouse button went down this frame) when the point is inside it; the first
	// button that takes the click uses it up. RepeatButton answers while the button is held inside.
	public static class GUI
	{
		public static GUISkin skin { get; } = new GUISkin();

		public static bool Button(Rect position, string text) { return Click(GUILayout.ToScreen(position)); }

		public static bool RepeatButton(Rect position, string text)
		{
			return Input.MouseHeld(0) && Inside(GUILayout.ToScreen(position));
		}

		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }

		// The mouse in GUI pixels (y from the top).
		internal static Vector2 Point { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }

		internal static bool Inside(Rect screenRect)
		{
			Vector2 p = Point;
			return screenRect.Contains(p.x, p.y) && GUILayout.Clip.Contains(p.x, p.y);
		}

		internal static bool Click(Rect screenRect)
		{
			if (Input.clickUsed || !Input.GetMouseButtonDown(0) || !Inside(screenRect)) {
				return false;
			}
			Input.clickUsed = true;
			return true;
		}
	}

	// A vertical layout cursor inside BeginArea / BeginScrollView groups. Labels take one line,
	// a SelectionGrid takes its Height option (or a line per row).
	public static class GUILayout
	{
		const float LineHeight = 22f;

		class Group
		{
			public float x, y, width, cursor;
			public Rect clip;
		}

		static readonly List<Group> stack = new List<Group>();

		static Group Top
		{
			get
			{
				if (stack.Count > 0) {
					return stack[stack.Count - 1];
				}
				Group root = new Group();
				root.width = Screen.width;
				root.clip = new Rect(0f, 0f, Screen.width, Screen.height);
				return root;
			}
		}

		internal static Rect Clip { get { return Top.clip; } }

		internal static Rect ToScreen(Rect r)
		{
			Group g = Top;
			return new Rect(r.x + g.x, r.y + g.y, r.width, r.height);
		}

		static Rect Intersect(Rect a, Rect b)
		{
			float x0 = Math.Max(a.xMin, b.xMin), y0 = Math.Max(a.yMin, b.yMin);
			float x1 = Math.Min(a.xMax, b.xMax), y1 = Math.Min(a.yMax, b.yMax);
			return new Rect(x0, y0, Math.Max(0f, x1 - x0), Math.Max(0f, y1 - y0));
		}

		static void Push(Rect screenRect, float contentX, float contentY)
		{
			Group g = new Group();
			g.x = contentX;
			g.y = contentY;
			g.width = screenRect.width;
			g.clip = Intersect(Top.clip, screenRect);
			stack.Add(g);
		}

		static void Pop()
		{
			if (stack.Count > 0) {
				stack.RemoveAt(stack.Count - 1);
			}
		}

		static float Option(GUILayoutOption[] options, bool width, float fallback)
		{
			foreach (GUILayoutOption o in options ?? new GUILayoutOption[0]) {
				if (o != null && o.isWidth == width) {
					fallback = o.value;
				}
			}
			return fallback;
		}

		// Takes the next rectangle of the given height from the current group's cursor.
		static Rect Next(GUILayoutOption[] options, float height)
		{
			Group g = Top;
			Rect r = new Rect(g.x, g.y + g.cursor, Option(options, true, g.width), Option(options, false, height));
			if (stack.Count > 0) {
				g.cursor += r.height;
			}
			return r;
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption() { isWidth = true, value = width }; }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption() { isWidth = false, value = height }; }

		public static void BeginArea(Rect screenRect)
		{
			Rect r = ToScreen(screenRect);
			Push(r, r.x, r.y);
		}

		public static void EndArea() { Pop(); }

		public static void BeginVertical(GUIStyle style) { }
		public static void EndVertical() { }

		// The view shows its content shifted up/left by scrollPosition; the mouse wheel over it
		// scrolls it down (not above the top).
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			Group g = Top;
			Rect view = Next(options, Math.Max(0f, g.clip.yMax - (g.y + g.cursor)));
			if (GUI.Inside(view)) {
				scrollPosition.y = Math.Max(0f, scrollPosition.y + Input.wheel);
			}
			Push(view, view.x - scrollPosition.x, view.y - scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView() { Pop(); }

		public static void Label(string text) { Next(null, LineHeight); }

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			int n = texts == null ? 0 : texts.Length;
			int cols = Math.Max(1, xCount);
			int rows = (n + cols - 1) / cols;
			Rect r = Next(options, rows * LineHeight);
			if (n == 0 || !GUI.Click(r)) {
				return selected;
			}
			Vector2 p = GUI.Point;
			int col = Math.Min(cols - 1, (int)((p.x - r.x) / (r.width / cols)));
			int row = Math.Min(rows - 1, (int)((p.y - r.y) / (r.height / rows)));
			int index = row * cols + col;
			return index < n ? index : selected;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; } = "";
	}
}
