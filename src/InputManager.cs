/*
 * Tracks named screen-space touch rectangles and turns Unity touches and Sys key checks into
 * button names, ids and menu key codes. InputManager.update runs once per frame. Each time it ages
 * every registered TouchRect, drops a rect's finger once that finger leaves the rect or
 * disappears, and stamps any rect hit by a newly began finger with that finger and a zero frame
 * counter; the get_button_* queries then read that state. Rects are given in a layout 540 units
 * tall whose horizontal centre is at 480, and are scaled to the screen height when registered.
 * SlideInput and FlicInput keep their own per-instance gesture state and read touches through
 * InputManager's static helpers; GetMenuInput prefers the slide result and falls back to key
 * checks.
 */
using UnityEngine;
using System.Collections.Generic;

// タッチ処理を行うクラス
public class InputManager
{
	/// <summary>
	/// Codes returned by GetKeyInput and GetKeyInput2 in place of the raw Sys key values 16 and 64.
	/// </summary>
	public const int BUTTON_L = 1024;
	public const int BUTTON_R = 1536;
	
	/// <summary>
	/// State of the right-mouse-drag rectangle drawn by debug_draw_touch_rect; the start corner is
	/// stored in top-left-origin pixels.
	/// </summary>
	private static bool  is_debug_rect;
	private static float debug_rect_x;
	private static float debug_rect_y;
	private static float debug_rect_w;
	private static float debug_rect_h;
	private static bool  isDoubleTapStart;
	private static float doubleTapTime;
	
	/// <summary>
	/// Registered rects in insertion order; every lookup returns the first match, so when several
	/// rects qualify the earlier one wins.
	/// </summary>
	private static List<TouchRect> m_data_list   = new List<TouchRect>();
	private static FlicInput       m_flic_input  = new FlicInput();
	private static SlideInput      m_slide_input = new SlideInput();
	
	/// <summary>
	/// Clears every rect, including those registered with is_all_clear false, which
	/// remove_touch_rect_all would keep.
	/// </summary>
	public static void initialize()
	{
		m_data_list.Clear();
		is_debug_rect = false;
		debug_rect_x = 0.0f;
		debug_rect_y = 0.0f;
		debug_rect_w = 0.0f;
		debug_rect_h = 0.0f;
	}
	
	public static void release()
	{
	}
	
	/// <summary>
	/// Skipped entirely while DebugMenu is active, so counters and finger bindings freeze then.
	/// update_touch_rect runs before check_touch_rect, so a rect hit this frame ends the frame with
	/// m_this_time 0 rather than 1, which is what the "down" queries test.
	/// </summary>
	public static void update()
	{
		if(DebugMenu.IsActive())
		{
			return;
		}
		
		update_touch_rect();
		
		int[] finger_list = is_touch_down_list();
		if(finger_list != null && finger_list.Length > 0)
		{
			check_touch_rect(finger_list);
		}
		
		debug_update();
	}
	
	/// <summary>
	/// Only the first rect with m_this_time 0 is compared, so if an earlier rect was also hit this
	/// frame the answer is false even when the named rect was hit.
	/// </summary>
	public static bool is_register_rect(string name)
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_this_time == 0.0f)
			{
				return m_data_list[i].m_name == name;
			}
		}
		return false;
	}
	
	public static string get_button_name_down()
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_this_time == 0.0f)
			{
				return m_data_list[i].m_name;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Returns the first rect still bound to the finger; the binding lasts while the finger stays
	/// inside the rect, not just on the frame it began.
	/// </summary>
	public static string get_button_name_touch(int finger_id = 0)
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_fingerid == finger_id)
			{
				return m_data_list[i].m_name;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Only the first rect bound to the finger is considered; the break ends the search when that
	/// finger has not ended this frame.
	/// </summary>
	public static string get_button_name_touch_up(int finger_id = 0)
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_fingerid == finger_id)
			{
				if(is_touch_up(finger_id))
				{
					return m_data_list[i].m_name;
				}
				break;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// m_last_time holds the frames between the previous hit and this one: a rect hit at frame 10
	/// and again at frame 15 has m_last_time 5, which passes the &lt; 8 test. A new rect starts at
	/// 999, so its first hit never counts.
	/// </summary>
	public static string get_button_name_down_double()
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_this_time == 0.0f && m_data_list[i].m_last_time < 8.0f)
			{
				return m_data_list[i].m_name;
			}
		}
		return string.Empty;
	}
	
	public static int get_button_id_touch_down()
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_this_time == 0.0f)
			{
				return m_data_list[i].m_id;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Takes top-left-origin coordinates, as get_finger_pos returns. Disabled rects are ignored
	/// here; SlideInput and FlicInput treat a result of 0 or more as a touch on a rect and start no
	/// gesture.
	/// </summary>
	public static int get_button_id_positoon(float x, float y)
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(is_position_rect(i, x, y) && m_data_list[i].m_is_enable)
			{
				return m_data_list[i].m_id;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Same double-hit test as get_button_name_down_double, but with a window of fewer than 4
	/// frames.
	/// </summary>
	public static int get_button_id_touch_double()
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_this_time == 0.0f && m_data_list[i].m_last_time < 4.0f)
			{
				return m_data_list[i].m_id;
			}
		}
		return -1;
	}
	
	public static bool is_touch()
	{
		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Began)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Uses Unity's own tapCount rather than the rect counters, and is true only on the frame such
	/// a touch ends.
	/// </summary>
	public static bool IsDaubleTap()
	{
		if(Input.touchCount > 0)
		{
			foreach(Touch touch in Input.touches)
			{
				if(touch.tapCount > 1 && touch.phase == TouchPhase.Ended)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public static int[] GetTouchList()
	{
		List<int> list = new List<int>();
		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Began)
			{
				list.Add(touch.fingerId);
			}
		}
		return list.ToArray();
	}
	
	/// <summary>
	/// Searches by fingerId, which stays with a finger, while the index into Input.touches can
	/// change between frames. Returns null when the finger is not present.
	/// </summary>
	public static Touch? GetTouchFingerId(int finger_id)
	{
		for(int i = 0, count = Input.touchCount; i < count; i++)
		{
			Touch touch = Input.GetTouch(i);
			if(touch.fingerId == finger_id)
			{
				return touch;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Requires an active phase, then hit-tests by name through is_button_rect.
	/// </summary>
	public static bool is_touch_button(string button_name, int finger_id)
	{
		if(finger_id < 0)
		{
			return false;
		}
		
		Touch? touch = GetTouchFingerId(finger_id);
		if(touch.HasValue)
		{
			Touch t = touch.Value;
			if(t.phase == TouchPhase.Stationary || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Began)
			{
				return is_button_rect(button_name, t.fingerId);
			}
		}
		return false;
	}
	
	/// <summary>
	/// True for Began, Moved, Stationary and also Canceled; false once the touch reports Ended or
	/// is absent.
	/// </summary>
	public static bool is_touch_finger(int finger_id)
	{
		if(finger_id < 0)
		{
			return false;
		}
		
		Touch? touch = GetTouchFingerId(finger_id);
		if(touch.HasValue)
		{
			return touch.Value.phase != TouchPhase.Ended;
		}
		return false;
	}
	
	public static bool is_touch_down()
	{
		return is_touch_down_list().Length > 0;
	}
	
	/// <summary>
	/// Fingers whose touch began this frame; update uses only these to claim rects.
	/// </summary>
	public static int[] is_touch_down_list()
	{
		List<int> list = new List<int>();
		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Began && touch.fingerId >= 0)
			{
				list.Add(touch.fingerId);
			}
		}
		return list.ToArray();
	}
	
	public static bool is_touch_up()
	{
		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Ended)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns false while DebugMenu is active, so get_button_name_touch_up reports no release
	/// then.
	/// </summary>
	public static bool is_touch_up(int finger_id)
	{
		if(DebugMenu.IsActive())
		{
			return false;
		}
		if(finger_id < 0)
		{
			return false;
		}
		
		Touch? touch = GetTouchFingerId(finger_id);
		if(touch.HasValue && touch.Value.phase == TouchPhase.Ended)
		{
			return true;
		}
		return false;
	}
	
	private static void update_down_pos()
	{
	}
	
	/// <summary>
	/// Converts Unity's bottom-left-origin position to top-left origin to match stored rects; for
	/// example, y 100 on a 540-pixel-high screen becomes 440. Returns (0,0) for a negative id or an
	/// absent finger.
	/// </summary>
	public static Vector2 get_finger_pos(int finger_id)
	{
		Vector2 pos = Vector2.zero;
		if(finger_id < 0)
		{
			Debug.Log("fingerId ni -1 ga haitta era-");
			return pos;
		}
		
		Touch? touch = GetTouchFingerId(finger_id);
		if(touch.HasValue)
		{
			pos = touch.Value.position;
			pos.y = Screen.height - pos.y;
		}
		return pos;
	}
	
	public static void add_touch_rect(int x, int y, int w, int h, int id)
	{
	}
	
	/// <summary>
	/// Ignores the call when the name is already registered, so names stay unique and a repeat call
	/// does not change position or enable state.
	/// </summary>
	public static void add_touch_rect(int x, int y, int w, int h, string name, bool is_all_clear = true, bool init_enable = true)
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_name == name)
			{
				return;
			}
		}
		
		TouchRect rect = new TouchRect();
		rect.m_is_enable = init_enable;
		float scale = 1.0f * Screen.height / 540.0f;
		// Scale by Screen.height/540 and recentre horizontally: on a 1920x1080 screen, x 480 maps
		// to 960 and a width of 100 becomes 200.
		rect.m_x = (x - 480.0f) * scale + Screen.width * 0.5f;
		rect.m_y = y * scale;
		rect.m_w = scale * w;
		rect.m_h = scale * h;
		rect.m_name = name;
		rect.m_fingerid = -1;
		// Starting at 1 keeps a new rect from reading as hit this frame; m_last_time 999 keeps its
		// first hit from counting as a double.
		rect.m_this_time = 1.0f;
		rect.m_last_time = 999.0f;
		// A rect with is_all_clear false survives remove_touch_rect_all.
		rect.m_is_all_clear = is_all_clear;
		m_data_list.Add(rect);
	}
	
	public static void add_touch_rect(Rect rect, string name, bool is_all_clear = true, bool init_enable = true)
	{
		// The casts truncate, so fractional layout values are dropped.
		int x = (int)rect.x;
		int y = (int)rect.y;
		int w = (int)rect.width;
		int h = (int)rect.height;
		add_touch_rect(x, y, w, h, name, is_all_clear, init_enable);
	}
	
	public static void remove_touch_rect(string name)
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_name == name)
			{
				m_data_list.RemoveAt(i);
				// Stepping back re-checks the slot that RemoveAt shifted left.
				i--;
			}
		}
	}
	
	public static void remove_touch_rect(int id)
	{
	}
	
	public static void remove_touch_rect_all()
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_is_all_clear)
			{
				m_data_list.RemoveAt(i);
				// Same step-back as remove_touch_rect, so adjacent clearable rects are all
				// removed.
				i--;
			}
		}
	}
	
	public static void set_enable_touch(int id, bool is_enable)
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_id == id)
			{
				m_data_list[i].m_is_enable = is_enable;
			}
		}
	}
	
	/// <summary>
	/// Changes every rect with the name; add_touch_rect keeps names unique, so at most one matches.
	/// </summary>
	public static void set_enable_touch(string name, bool is_enable)
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_name == name)
			{
				m_data_list[i].m_is_enable = is_enable;
			}
		}
	}
	
	/// <summary>
	/// Returns the stored screen-pixel rect, not the layout values passed in; an unknown name gives
	/// an all-zero Rect.
	/// </summary>
	public static Rect get_touch_rect(string name)
	{
		Rect rect = new Rect();
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(m_data_list[i].m_name == name)
			{
				rect.x = m_data_list[i].m_x;
				rect.y = m_data_list[i].m_y;
				rect.width = m_data_list[i].m_w;
				rect.height = m_data_list[i].m_h;
				break;
			}
		}
		return rect;
	}
	
	/// <summary>
	/// The counter grows for every rect, bound or not. A binding is kept only while that finger is
	/// present and inside the rect; sliding off or lifting resets m_fingerid to -1, so
	/// get_button_name_touch no longer reports that rect.
	/// </summary>
	private static void update_touch_rect()
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			m_data_list[i].m_this_time += 1.0f;
			if(m_data_list[i].m_fingerid < 0) continue;
			
			Touch? touch = GetTouchFingerId(m_data_list[i].m_fingerid);
			if(touch.HasValue)
			{
				Vector2 pos = touch.Value.position;
				pos.y = Screen.height - pos.y;
				if(is_position_rect(i, pos.x, pos.y)) continue;
			}
			m_data_list[i].m_fingerid = -1;
		}
	}
	
	/// <summary>
	/// Disabled rects are skipped. Every began finger is tested against every rect, so overlapping
	/// rects are all stamped, and when two new fingers hit one rect the later finger in the list
	/// ends up bound.
	/// </summary>
	private static void check_touch_rect(int[] finger_list)
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			if(!m_data_list[i].m_is_enable) continue;
			
			foreach(int finger_id in finger_list)
			{
				Vector2 pos = get_finger_pos(finger_id);
				if(is_position_rect(i, pos.x, pos.y))
				{
					m_data_list[i].m_last_time = m_data_list[i].m_this_time;
					m_data_list[i].m_this_time = 0.0f;
					m_data_list[i].m_fingerid = finger_id;
				}
			}
		}
	}
	
	/// <summary>
	/// Edges are inclusive on all four sides, in top-left-origin screen pixels.
	/// </summary>
	private static bool is_position_rect(int i, float x, float y)
	{
		float left   = m_data_list[i].m_x;
		float right  = m_data_list[i].m_x + m_data_list[i].m_w;
		float top    = m_data_list[i].m_y;
		float bottom = m_data_list[i].m_y + m_data_list[i].m_h;
		return left <= x && x <= right && top <= y && y <= bottom;
	}
	
	/// <summary>
	/// touch_rectを利用して指定中のボタン判定する
	/// </summary>
	/// <param name='button_name'>ボタンネーム</param>
	/// <param name='finger_id'>指ID</param>
	public static bool is_button_rect(string button_name, int finger_id)
	{
		// Tests every rect with this name against the finger's current position, regardless of
		// m_is_enable or of which finger is bound.
		if(finger_id < 0)
		{
			return false;
		}
		
		Vector2 pos = get_finger_pos(finger_id);
		for(int i = 0, count = m_data_list.Count; i < count; i++)
		{
			if(m_data_list[i].m_name != button_name) continue;
			if(is_position_rect(i, pos.x, pos.y) == true)
			{
				return true;
			}
		}
		return false;
	}
	
	private static int GetSlideInput()
	{
		return m_slide_input.GetInput();
	}
	
	private static int GetSlideInput2()
	{
		return m_slide_input.GetInput2();
	}
	
	private static int GetFlickInput()
	{
		return m_flic_input.GetInput();
	}
	
	/// <summary>
	/// Checks in a fixed priority order and returns the first match, or -1. It differs from
	/// GetKeyInput2 only in the first argument passed to Sys.checkKey2 in six of the checks.
	/// </summary>
	private static int GetKeyInput()
	{
		int inputKey = -1;
		if(Sys.checkKey2(2, 262144)) {
			inputKey = 262144;
		}
		else if(Sys.checkKey2(2, 65536)) {
			inputKey = 65536;
		}
		else if(Sys.checkKey2(2, 524288)) {
			inputKey = 524288;
		}
		else if(Sys.checkKey2(2, 131072)) {
			inputKey = 131072;
		}
		else if(Sys.checkKey2(1, 1048577)) {
			inputKey = 1048577;
		}
		else if(Sys.checkKey2(1, 4194304)) {
			inputKey = 4194304;
		}
		else if(Sys.checkKey2(2, 16)) {
			inputKey = BUTTON_L;
		}
		else if(Sys.checkKey2(2, 64)) {
			inputKey = BUTTON_R;
		}
		return inputKey;
	}
	
	private static int GetKeyInput2()
	{
		int inputKey = -1;
		if(Sys.checkKey2(0, 262144)) {
			inputKey = 262144;
		}
		else if(Sys.checkKey2(0, 65536)) {
			inputKey = 65536;
		}
		else if(Sys.checkKey2(0, 524288)) {
			inputKey = 524288;
		}
		else if(Sys.checkKey2(0, 131072)) {
			inputKey = 131072;
		}
		else if(Sys.checkKey2(1, 1048577)) {
			inputKey = 1048577;
		}
		else if(Sys.checkKey2(1, 4194304)) {
			inputKey = 4194304;
		}
		else if(Sys.checkKey2(0, 16)) {
			inputKey = BUTTON_L;
		}
		else if(Sys.checkKey2(0, 64)) {
			inputKey = BUTTON_R;
		}
		return inputKey;
	}
	
	public static int GetMenuInput(bool NotTouchSelect = false)
	{
		int inputKey = GetSlideInput();
		// For the plain 1048577 slide code the mask leaves 0, which is not negative and is
		// returned as is. A -1 result stays negative, and 262144, 65536, 524288 and 131072 share
		// no bits with the mask, so they pass unchanged.
		if(NotTouchSelect)
		{
			inputKey &= ~1048577;
		}
		if(inputKey < 0)
		{
			inputKey = GetKeyInput();
		}
		return inputKey;
	}
	
	/// <summary>
	/// Uses the raw slide state without repeat timing, then falls back to GetKeyInput2.
	/// </summary>
	public static int GetMenuInput2()
	{
		int inputKey = GetSlideInput2();
		if(inputKey < 0)
		{
			inputKey = GetKeyInput2();
		}
		return inputKey;
	}
	
	/// <summary>
	/// A right mouse press records the drag's start corner in top-left-origin pixels; release hides
	/// the rectangle.
	/// </summary>
	private static void debug_update()
	{
		if(Input.GetMouseButtonDown(1))
		{
			is_debug_rect = true;
			debug_rect_x = Input.mousePosition.x;
			debug_rect_y = Screen.height - Input.mousePosition.y;
			debug_rect_w = 0.0f;
			debug_rect_h = 0.0f;
		}
		if(Input.GetMouseButtonUp(1))
		{
			is_debug_rect = false;
		}
	}
	
	/// <summary>
	/// Enabled rects draw cyan, disabled rects red, and the live drag green with each side clamped
	/// to at least 1 pixel.
	/// </summary>
	public static void debug_draw_touch_rect()
	{
		for(int i = 0; i < m_data_list.Count; i++)
		{
			int x = (int)m_data_list[i].m_x;
			int y = (int)m_data_list[i].m_y;
			int w = (int)m_data_list[i].m_w;
			int h = (int)m_data_list[i].m_h;
			if(m_data_list[i].m_is_enable)
			{
				debug_draw_rect(x, y, w, h, 0.0f, 1.0f, 1.0f);
			}
			else
			{
				debug_draw_rect(x, y, w, h, 1.0f, 0.0f, 0.0f);
			}
		}
		
		if(is_debug_rect)
		{
			float mouse_x = Input.mousePosition.x;
			float mouse_y = Screen.height - Input.mousePosition.y;
			debug_rect_w = mouse_x - debug_rect_x;
			debug_rect_h = mouse_y - debug_rect_y;
			if(debug_rect_w < 1.0f) { debug_rect_w = 1.0f; }
			if(debug_rect_h < 1.0f) { debug_rect_h = 1.0f; }
			debug_draw_rect((int)debug_rect_x, (int)debug_rect_y, (int)debug_rect_w, (int)debug_rect_h, 0.0f, 1.0f, 0.0f);
		}
	}
	
	private static void debug_draw_rect(int x, int y, int w, int h, float r, float g, float b)
	{
		// Flips y back to bottom-left origin against a fixed height of 540, not Screen.height.
		int draw_y = 540 - y - h;
		Util.SetRenderTexture(null);
		Color32 color = new Color(r, g, b, 0.5f);
		Util.FillRect(x, draw_y, w, h, color);
	}
	
	public static float GetDistance(Vector2 v1, Vector2 v2)
	{
		return Mathf.Sqrt((v2.x - v1.x) * (v2.x - v1.x) + (v2.y - v1.y) * (v2.y - v1.y));
	}
	
	/// <summary>
	/// Angle from v1 to v2 in radians, between -pi and pi; with top-left-origin positions a
	/// positive angle points down the screen.
	/// </summary>
	public static float GetRadian(Vector2 v1, Vector2 v2)
	{
		return Mathf.Atan2(v2.y - v1.y, v2.x - v1.x);
	}
}

public class TouchRect
{
	public bool m_is_all_clear;
	public bool m_is_enable;
	public float m_x;
	public float m_y;
	public float m_w;
	public float m_h;
	public int m_id;
	public int m_fingerid;
	public string m_name;
	public float m_this_time;
	public float m_last_time;
}

/// <summary>
/// Turns a finger-0 drag that did not begin on an enabled rect into one of four direction codes
/// each time it travels about CURSOR_MAX_RADIUS pixels from its anchor, or into 1048577 for a short
/// tap.
/// </summary>
public class SlideInput
{
	private const int TOUXH_MAX_COUNT = 5;
	private const int CURSOR_MAX_RADIUS = 25;
	
	private bool     m_isSlideStart;
	private Vector2  m_touchStartPos;
	private int      m_touchCount;
	
	private int  m_prevKey;
	private int  m_repeatCount;
	private const int INIT_REPEAT_COUNT         = 400;
	private const int CONTINUATION_REPEAT_COUNT = 120;
	
	public SlideInput(){ }
	
	private int GetSlideState()
	{
		int inputKey = -1;
		
		if(DebugMenu.IsActive())
		{
			return -1;
		}
		
		// スライドボタン開始中
		if(m_isSlideStart==true)
		{
			// 指が離れたら判定を終了する
			if( InputManager.is_touch_finger(0) == false )
			{
				m_isSlideStart = false;
				
				// A release after fewer than 5 held frames counts as a tap; reaching the radius
				// forces the count to 120, so a drag never also yields a tap.
				if(m_touchCount < TOUXH_MAX_COUNT)
				{
					inputKey = 1048577;
				}
				
				m_touchCount = 0;
			}
			// 押し続けている処理
			else
			{
				m_touchCount++;
				// Clamping at 120 keeps the counter bounded during long holds.
				if(m_touchCount >= CONTINUATION_REPEAT_COUNT) {
					m_touchCount = CONTINUATION_REPEAT_COUNT;
				}
				
				Vector2 pos = InputManager.get_finger_pos( 0 );
				
				float rho = InputManager.GetDistance(m_touchStartPos, pos);
				float theta = InputManager.GetRadian(m_touchStartPos, pos);
				
				// The anchor is moved 25.15 pixels behind the finger on the same line, so each
				// further code needs about 25 more pixels of travel. For example, a start of
				// (100,100) and a finger at (130,100) give theta 0 and a new anchor of
				// (104.85,100).
				if(rho >= (float)CURSOR_MAX_RADIUS-0.009)
				{
					m_touchCount = CONTINUATION_REPEAT_COUNT;
					rho = CURSOR_MAX_RADIUS+0.05f; // 半径を制限する
					
					float d = theta*180.0f/Mathf.PI;
					if( d < 0.0f ) { d = d + 360.0f; }
					float add_theta = theta+Mathf.PI;
					if(add_theta > Mathf.PI*2.0f) { add_theta -= Mathf.PI*2.0f; }
					
					m_touchStartPos.x = pos.x + Mathf.Cos(add_theta)*(rho+0.1f);
					m_touchStartPos.y = pos.y + Mathf.Sin(add_theta)*(rho+0.1f);
					
					
					// Four 90-degree sectors are centred on the axes. d from 315 to 360 or 0 to 45
					// gives 262144, up to 135 gives 524288, up to 225 gives 65536, and the rest
					// gives 131072. Because y grows downward, d near 90 means the finger moved
					// down the screen.
					int mutki = 4;
					int dv = 360/mutki;
					
					int start = -dv/2;
					if((start<=d-360 && 0 >= d-360) || (0<=d && start+dv>=d) ) {
						inputKey = 262144;
					}
					else if(start + dv*2 >= d) {
						inputKey = 524288;
					}
					else if(start + dv*3 >= d) {
						inputKey = 65536;
					}
					else {
						inputKey = 131072;
					}
				}
			}
		}
		// スライドボタンを押していない
		else
		{
			// Only finger 0 can start a slide, and only when its down position is off every
			// enabled rect; the break drops that touch.
			int[] finger_list = InputManager.is_touch_down_list();
			if( finger_list.Length > 0 )
			{
				foreach(int i in finger_list)
				{
					if( i != 0 ) continue;
					
					Vector2 pos = InputManager.get_finger_pos( i );
					
					if( InputManager.get_button_id_positoon( pos.x, pos.y ) >= 0 ) break;
					
					// 始点を保存
					m_touchStartPos = pos;
					
					// タッチ開始
					m_isSlideStart = true;
				}
			}
		}
		
		return inputKey;
	}
	
	
	/// <summary>
	/// A new code is returned at once and arms a 400 delay. A repeated code is returned again when
	/// the counter reaches zero, then rearms 120; the counter drops by Sys.frametime each frame the
	/// same code is seen. Any frame with no code clears m_prevKey, so the next code counts as new.
	/// </summary>
	public int GetInput()
	{
		int inputKey = -1;
		
		int input = GetSlideState();
		if( input >= 0 )
		{
			// 前回と同じボタン入力だったら
			if( m_prevKey == input )
			{
				// リピート入力
				if( m_repeatCount <= 0 )
				{
					m_repeatCount = CONTINUATION_REPEAT_COUNT;
					inputKey = input;
				}
				else
				{
					m_repeatCount -= Sys.frametime;
				}
			}
			// 前回と違うボタン入力だったら
			else
			{
				inputKey = input;
				m_prevKey = input;
				m_repeatCount = INIT_REPEAT_COUNT;
			}
		}
		else
		{
			m_prevKey = -1;
		}
		
		return inputKey;
	}
	
	public int GetInput2()
	{
		return GetSlideState();
	}
}

/// <summary>
/// Classifies a quick finger-0 touch that began off every enabled rect as a direction or a tap when
/// it is released.
/// </summary>
public class FlicInput
{
	private const int FLIC_MAX_COUNT = 5;
	private const int FLIC_MIN_LENGTH = 5;
	
	private bool    m_isFlicStart;
	private Vector2 m_flicStartPos;
	private int     m_flicCount;
	
	public FlicInput(){ }
	
	public int GetInput()
	{
		int inputKey = -1;
		
		if(DebugMenu.IsActive())
		{
			return -1;
		}
		
		// フリック開始中
		if(m_isFlicStart==true)
		{
			// 指が離れたら判定を終了する
			if( InputManager.is_touch_up(0) == true )
			{
				// 指離してる間が短くて、動いてなかったら決定キーを押したことにしてしまう
				if(FLIC_MAX_COUNT >= m_flicCount)
				{
					Vector2 pos = InputManager.get_finger_pos( 0 );
					
					float length = InputManager.GetDistance( m_flicStartPos, pos );
					
					if( length >= FLIC_MIN_LENGTH ) 	// 短すぎない
					{
						Vector2 dir = pos-m_flicStartPos;
						
						// より大きい方で判定
						if(System.Math.Abs(dir.x)>=System.Math.Abs(dir.y))
						{
							if(dir.x > 0.0f) {
								inputKey = 262144;
							}
							else {
								inputKey = 65536;
							}
						}
						else
						{
							if(dir.y > 0.0f) {
								inputKey = 524288;
							}
							else {
								inputKey = 131072;
							}
						}
					}
					else
					{
						inputKey = 1048577;
					}
				}
				
				// Both fields are reset only on release, so a held touch keeps counting frames.
				m_flicCount    = 0;
				m_isFlicStart  = false;
			}
			// 押し続けている処理
			else
			{
				m_flicCount++;
			}
		}
		// スライドボタンを押していない
		else
		{
			// Same start rule as SlideInput: finger 0 only, and not on an enabled rect.
			int[] finger_list = InputManager.is_touch_down_list();
			if( finger_list.Length > 0 )
			{
				foreach(int i in finger_list)
				{
					if( i != 0 ) continue;
					
					Vector2 pos = InputManager.get_finger_pos( i );
					
					if( InputManager.get_button_id_positoon( pos.x, pos.y ) >= 0 ) break;
					
					// 始点を保存
					m_flicStartPos = pos;
					
					// タッチ開始
					m_isFlicStart = true;
				}
			}
		}
		
		return inputKey;
	}
}
