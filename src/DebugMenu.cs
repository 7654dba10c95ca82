/*
 * Static debug tools built on Unity's immediate-mode GUI. They queue positioned text labels and
 * draw them, keep a rolling log of recent dump strings, and provide editor screens that show game
 * state in a scrollable list and change the selected entry with buttons. Each editor screen is
 * meant to be called on every GUI pass. It creates the shared m_listbox if needed, rebuilds the
 * rows from live data, runs the list, and then applies any button delta, clamping where the screen
 * has bounds. All screens share one list box, so only one can be in use at a time; Back sets it to
 * null and returns true, so the next screen starts fresh at row 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugMenu
{
	/// <summary>
	/// One queued label: its GUI pixel position and text.
	/// </summary>
	public class DebugString
	{
		public int		m_x;
		public int		m_y;
		public string	m_str;
	}
	public static bool					m_disp_debug_menu = false;
	public static bool					m_encount_off = false;
	public static bool					m_debug_menu_opened = false;
	public static bool					m_esc_win = false;
	public static bool					m_player_no_damage = false;
	public static bool					m_enemy_no_damage = false;
	public static bool					m_test_map_overwrite = false;
	public static bool					m_test_battle = false;
	public static bool					m_disalbe_collision = false;
	public static int					m_waza_no = 0;
	public static bool					m_debug_jump = false;
	/// <summary>
	/// Rolling log that AddDump keeps at 20 entries or fewer.
	/// </summary>
	public static List<string>			m_dump_command_list = new List<string>();
	public static Color					m_color;

	/// <summary>
	/// Filled by print and print_xy and drawn by DrawDebugStrings. Only ClearDebugStrings empties
	/// it, so unless it is cleared each frame, labels pile up and are drawn again.
	/// </summary>
	public static List<DebugString>		m_disp_strings	= new List<DebugString>();

	public static void print(int x, int y, string str)
	{
		DebugString	tmp = new DebugString();
		tmp.m_x = x;
		tmp.m_y = y;
		tmp.m_str = str;
		m_disp_strings.Add(tmp);
	}

	/// <summary>
	/// Appends the pair in brackets; for example, print_xy(0, 0, "pos", 3, 4) queues the text
	/// "pos(3,4)".
	/// </summary>
	public static void print_xy(int x, int y, string label, int xx, int yy)
	{
		DebugString tmp = new DebugString();
		tmp.m_x = x;
		tmp.m_y = y;
		tmp.m_str = label + "(" + xx +","+ yy + ")";
		m_disp_strings.Add(tmp);
	}
	

	public static void ClearDebugStrings()
	{
		m_disp_strings.Clear();
	}

	/// <summary>
	/// GUI.Label only works during Unity's OnGUI pass. Each label gets a fixed 256x40 box at its
	/// stored position.
	/// </summary>
	public static void DrawDebugStrings()
	{
		foreach(var s in m_disp_strings)
		{
			Rect r = new Rect(s.m_x, s.m_y, 256, 40);
			GUI.Label(r, s.m_str);
		}
	}

	/// <summary>
	/// Keeps the newest 20 entries: adding a 21st removes the oldest at index 0, so DumpMessageList
	/// prints oldest first.
	/// </summary>
	public static void AddDump(string str)
	{
		m_dump_command_list.Add(str);
		if(m_dump_command_list.Count > 20)
		{
			m_dump_command_list.RemoveAt(0);
		}
	}

	public static void DumpMessageList()
	{
		for(int i=0; i<m_dump_command_list.Count; i++)
		{
			Debug.Log(m_dump_command_list[i]);
		}
	}

	/// <summary>
	/// With repeat set, RepeatButton returns true on every frame the button is held. Otherwise
	/// Button returns true once per click.
	/// </summary>
	public static bool Button(int x, int y, int w, int h, string str, bool repeat=false)
	{
		Rect r = new Rect(x,y,w,h);
		if(repeat==true)
		{
			return GUI.RepeatButton(r, str);
		}
		else
		{
			return GUI.Button(r, str);
		}
	}

	/// <summary>
	/// Ids 0-255 go to the first flag table and ids 256 and up go to the new-flag table at id-256;
	/// for example, id 260 adds to new flag 4. This matches FlagEdit's row order, so a row index
	/// can be passed in unchanged. No bound is applied to the sum.
	/// </summary>
	public static void add_flag(int id, int val)
	{
		if(id < 256)
		{
			// set_flag_atai receives no id, so the index is written to work_a[0] before the read
			// and write. Keep that write first.
			Main.core.work_a[0] = id;
			val += Main.core.get_flag_atai(id);
			Main.core.set_flag_atai(val);
		}
		else
		{
			id -= 256;
			val += Main.core.get_new_flag_atai(id);
			Main.core.set_new_flag_atai(id, val);
		}
	}

	/// <summary>
	/// Wraps a GUILayout scroll view that holds a single-column SelectionGrid inside m_rect.
	/// m_widht and m_height size the scroll view, and the grid is m_item_height pixels per row.
	/// </summary>
	public class ListBox
	{
		public int 					m_selected;
		public Vector2				m_scroll     = Vector2.zero;
		public List<string>			m_items		 = new List<string>();
		public int					m_widht 	= 200;
		public int					m_height	= 400;
		public int 					m_item_height = 40;
		public GUIStyle				m_style = new GUIStyle();

		/// <summary>
		/// Default area at (8,132). The editor screens place their buttons relative to this x and
		/// y, with Back at y-42 above the list.
		/// </summary>
		public Rect					m_rect = new Rect(8, 132, 960, 540);

		public TextAnchor			m_align = TextAnchor.MiddleCenter;

		/// <summary>
		/// Returns true only when the selection changed during this call. For example, with 512
		/// rows at 40 pixels the grid is 20480 pixels tall, and a 400-pixel view shows 10 rows at a
		/// time.
		/// </summary>
		public bool Update()
		{
			int	sel = m_selected;

			GUILayout.BeginArea(m_rect);

			// The global button skin's alignment is changed for the grid and then set back to
			// MiddleCenter. Any other alignment set earlier is therefore replaced by MiddleCenter.
			GUI.skin.button.alignment = m_align;
		    m_scroll = GUILayout.BeginScrollView(m_scroll, GUILayout.Width(m_widht), GUILayout.Height(m_height));
		    {
		        m_selected = GUILayout.SelectionGrid(m_selected, m_items.ToArray(), 1, GUILayout.Height(m_item_height*m_items.Count));
		    }
		    GUILayout.EndScrollView();

			GUILayout.EndArea();

			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			if(sel != m_selected)
			{
				return true;
			}
			return false;
			
		}

		public void SetRect(int x, int y, int w, int h)
		{
			m_rect.Set(x,y,w,h);
		}

		public void AddItem(string s)
		{
			m_items.Add(s);
		}

		public void AddItems(string[] str)
		{
			foreach(string s in str)
			{
				m_items.Add(s);
			}
		}

		/// <summary>
		/// The List indexer throws if the list is empty or m_selected is outside the current rows.
		/// </summary>
		public string GetCurrentItem()
		{
			return m_items[m_selected];
		}
	}
	
	/// <summary>
	/// Shared by every editor screen. m_listbox2 is only created and positioned in CharaEdit.
	/// </summary>
	static ListBox		m_listbox = null;
	static ListBox		m_listbox2 = null;
	
	public static void add_record_flag(int id, int val)
	{
		//無駄
	}

	/// <summary>
	/// Toggles one record flag: reads flag val of entry id and writes back its opposite.
	/// </summary>
	public static void change_record_flag(int id, int val)
	{
		bool flag = Main.core.get_record_flag(id, val);
	    Main.core.set_record_flag(id, val, !flag);
	}
	
	/// <summary>
	/// Rebuilds 512 rows on every call: rows 0-255 are the first flag table and rows 256-511 are
	/// new flags. Each row shows its index in hex and in decimal, then the value in hex; for
	/// example, i=26 gives "1a(026):" followed by the value. A change made by a button appears on
	/// the next pass.
	/// </summary>
	public static bool FlagEdit()
	{
		bool	ret = false;
		if(m_listbox == null)
		{
			m_listbox = new ListBox();
		}

		m_listbox.m_items.Clear();
		for(int i=0; i<256; i++)
		{
			// work_a[0] has just been set to i, so this read is for flag i.
			Main.core.work_a[0] = i;
			string s = string.Format("{0:x2}({0:000}):", i) + System.Convert.ToString(Main.core.get_flag_atai(Main.core.work_a[0]), 16);
			m_listbox.AddItem(s);
		}
		
		for(int i=0; i<256; i++)
		{
			string s = "new " + string.Format("{0:x2}({0:000}):", i) + System.Convert.ToString(Main.core.get_new_flag_atai(i), 16);
			m_listbox.AddItem(s);
		}
		
		m_listbox.Update();

		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y, 60, 40, "-1", false))
		{
			add_flag(m_listbox.m_selected, -1);
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y, 60, 40, "+1", false))
		{
			add_flag(m_listbox.m_selected, 1);
		}

		if(Button((int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y-42, 110, 40, "Back", false))
		{
			m_listbox = null;
			ret = true;
		}

		return ret;
	}

	/// <summary>
	/// Shows 128 rows of eight record flags, printed from flag 8 down to flag 1. For example,
	/// "05(005):0,0,0,0,0,0,0,1" means only flag 1 of entry 5 is set.
	/// </summary>
	public static bool RecordFlagEdit()
	{
		bool	ret = false;
		if(m_listbox == null)
		{
			m_listbox = new ListBox();
		}

		m_listbox.m_items.Clear();
		for(int i=0; i<128; i++)
		{
			string s = string.Format("{0:x2}({0:000}):", i);
			
			for (int j=8; j>=1; j--) {
				s += (Main.core.get_record_flag(i, j) ? 1 : 0);
				if(j != 1)
				{
					s += ",";
				}
			}
			m_listbox.AddItem(s);
		}
		
		m_listbox.Update();

		// Odd j goes at x+200 and even j at x+260, and (j-1)/2 picks the row at y+0, 40, 80 or
		// 120. This lays out 1-8 as four rows of two, leaving y+160 free for AllOpen.
		for (int j=1; j<=8; j++) {
			int	x = (int)m_listbox.m_rect.x+260-(60*(j%2));
			int	y = (int)m_listbox.m_rect.y+(40*((j-1)/2));
			if(Button(x, y, 60, 40, j.ToString(), false))
			{
				change_record_flag(m_listbox.m_selected, j);
			}
		}

		// Sets all 8 flags on all 128 entries. This screen has no matching all-off button.
		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+160, 60, 40, "AllOpen", false))
		{
			for(int i=0; i<128; i++)
			{
				for (int j=1; j<=8; j++) {
					Main.core.set_record_flag(i, j, true);
				}
			}
		}

		if(Button((int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y-42, 110, 40, "Back", false))
		{
			m_listbox = null;
			ret = true;
		}

		return ret;
	}

	/// <summary>
	/// Lists 256 entries. Any nonzero value shows as "ON ", padded to the width of "OFF". The
	/// buttons set or reset only the selected entry.
	/// </summary>
	public static bool TBoxFlagEdit()
	{
		bool	ret = false;
		if(m_listbox == null)
		{
			m_listbox = new ListBox();
		}

		m_listbox.m_items.Clear();
		for(int i=0; i<256; i++)
		{
			string flag = (Main.core.get_takara_flag(i) == 0) ? "OFF" : "ON ";
			string s = string.Format("{0:000}:{1}", i, flag);
			m_listbox.AddItem(s);
		}
		
		m_listbox.Update();

		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y, 60, 40, "ON ", false))
		{
			Main.core.set_takara_flag(m_listbox.m_selected);
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y, 60, 40, "OFF", false))
		{
			Main.core.reset_takara_flag(m_listbox.m_selected);
		}

		if(Button((int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y-42, 110, 40, "Back", false))
		{
			m_listbox = null;
			ret = true;
		}

		return ret;
	}

	/// <summary>
	/// 256 counters are stored at partydata[421] through partydata[676]. Row i shows the count
	/// first and then menu message 6 entry i+1.
	/// </summary>
	public static bool SoukoEdit()
	{
		bool	ret = false;
		if(m_listbox == null)
		{
			m_listbox = new ListBox();
			m_listbox.m_align = TextAnchor.MiddleLeft;
		}

		m_listbox.m_items.Clear();
		for(int i=0; i<256; i++)
		{
			int pos = 421 + i;
			string s = string.Format("{1:00}:{0}", MsgDataManager.GetMenuMsg(6, i+1), Work.partydata[pos]);
			m_listbox.AddItem(s);
		}
		
		m_listbox.Update();

		int	add = 0;
		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y, 60, 40, "-1", false))
		{
			add = -1;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y, 60, 40, "+1", false))
		{
			add = 1;
		}

		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8+42, 60, 40, "-10", false))
		{
			add = -10;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8+42, 60, 40, "+10", false))
		{
			add = 10;
		}

		// Min and Max rewrite all 256 counters before the delta step. In that pass add is 0, so
		// the selected row simply keeps the new value.
		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8+84, 60, 40, "Min", false))
		{
			for(int i=0; i<256; i++)
			{
				int pos = 421 + i;
				Work.partydata[pos] = 0;
			}
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8+84, 60, 40, "Max", false))
		{
			for(int i=0; i<256; i++)
			{
				int pos = 421 + i;
				Work.partydata[pos] = 99;
			}
		}

		// This clamp and write-back runs on every pass, not only on a button press. For example, a
		// selected counter holding 120 is written back as 99 as soon as its row is selected.
		int sel_pos = 421 + m_listbox.m_selected;
		int value = Work.partydata[sel_pos];

		value += add;

		if(value < 0)
		{
			value = 0;
		}

		if(value > 99)
		{
			value = 99;
		}

		Work.partydata[sel_pos] = value;

		if(Button((int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y-42, 110, 40, "Back", false))
		{
			m_listbox = null;
			ret = true;
		}

		return ret;
	}

	/// <summary>
	/// Eight values: the first five are partydata slots and the last three are new-flag ids 1, 2
	/// and 7. The i&lt;5 split is repeated three times, and all three places must stay in step with
	/// the arrays.
	/// </summary>
	public static bool BasicEdit()
	{
		bool	ret = false;
		if(m_listbox == null)
		{
			m_listbox = new ListBox();
			m_listbox.m_align = TextAnchor.MiddleLeft;
		}

		m_listbox.m_items.Clear();

		int[]			indxs ={25,       418,  684, 686,          793,      1              ,2            ,7            };
		string[]		names ={"Money", "Bank","Year","BattleCount","Emperor","AvalonMap"  ,"AvalonTree","AvalonBattle"};

		for(int i=0; i<indxs.Length; i++)
		{
			if(i < 5)
			{
				m_listbox.AddItem(string.Format("{0}: {1:0}", names[i], Work.partydata[indxs[i]] ));
			}
			else	// new_flag
			{
				m_listbox.AddItem(string.Format("{0}: {1:0}", names[i], Main.core.get_new_flag_atai(indxs[i]) ));
			}
		}
		
		m_listbox.Update();

		int	add = 0;
		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y, 60, 40, "-1", false))
		{
			add = -1;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y, 60, 40, "+1", false))
		{
			add = 1;
		}

		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8+42, 60, 40, "-10", false))
		{
			add = -10;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8+42, 60, 40, "+10", false))
		{
			add = 10;
		}

		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8+84, 60, 40, "-100", false))
		{
			add = -100;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8+84, 60, 40, "+100", false))
		{
			add = 100;
		}

		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8+126, 60, 40, "-1000", false))
		{
			add = -1000;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8+126, 60, 40, "+1000", false))
		{
			add = 1000;
		}

		// Min and Max only work on rows 0 and 1. The delta of ±16777215 (0xffffff) is then clamped
		// below: Min gives 0, Max gives 0xffffff for row 1 and 10000 for row 0.
		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8+168, 60, 40, "Min", false))
		{
			if(m_listbox.m_selected <= 1)
			{
				add = -16777215;
			}
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8+168, 60, 40, "Max", false))
		{
			if(m_listbox.m_selected <= 1)
			{
				add = 16777215;
			}
		}

		int	atai;
		if(m_listbox.m_selected < 5)
		{
			atai = Work.partydata[indxs[m_listbox.m_selected]];
		}
		else
		{
			atai = Main.core.get_new_flag_atai(indxs[m_listbox.m_selected]);
		}

		atai += add;

		// Every value has a floor of 0, but only rows 0 and 1 have a ceiling. For example, row 1
		// at 0xfffff0 plus 1000 becomes 0xffffff. The result is written back on every pass even
		// when no button was pressed.
		if(atai < 0)
		{
			atai = 0;
		}

		if(m_listbox.m_selected == 0 && atai > 10000)
		{
			atai = 10000;
		}

		if(m_listbox.m_selected == 1 && atai > 0xffffff)
		{
			atai = 0xffffff;
		}

		if(m_listbox.m_selected < 5)
		{
			Work.partydata[indxs[m_listbox.m_selected]] = atai;
		}
		else
		{
			Main.core.set_new_flag_atai(indxs[m_listbox.m_selected], atai);
		}

		if(Button((int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y-42, 110, 40, "Back", false))
		{
			m_listbox = null;
			ret = true;
		}

		return ret;
	}

	/// <summary>
	/// 32 inventory slots, each a pair of item id and count. The name comes from the same message
	/// group 6 that SoukoEdit uses, at item+1.
	/// </summary>
	public static bool ItemEdit()
	{
		bool	ret = false;
		if(m_listbox == null)
		{
			m_listbox = new ListBox();
			m_listbox.m_align = TextAnchor.MiddleLeft;
		}

		m_listbox.m_items.Clear();
		for(int i=0; i<32; i++)
		{
			//			p_data[ 33 + i*2] 持ってるアイテムの種類
			//			p_data[ 33 + i*2 + 1] その個数
			int idx = 33 + i*2;
			int	item = Work.partydata[idx];
			int	num  = Work.partydata[idx+1];

			string s = string.Format("{0:x2}: {1:00}: {2}", item, num, MsgDataManager.GetMenuMsg(6, item+1));
			m_listbox.AddItem(s);
		}
		
		m_listbox.Update();

		int	add = 0;
		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y, 60, 40, "ID-1", false))
		{
			add = -1;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y, 60, 40, "ID+1", false))
		{
			add = 1;
		}

		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8+42, 60, 40, "ID-16", false))
		{
			add = -16;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8+42, 60, 40, "ID+16", false))
		{
			add = 16;
		}

		// Masking with 0xff makes the id wrap: 0x00-1 becomes 0xff, and 0xf8+16 becomes 0x08.
		Work.partydata[33+m_listbox.m_selected*2] += add;
		Work.partydata[33+m_listbox.m_selected*2] &= 0xff;

		add = 0;
		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8+84, 60, 40, "-1", false))
		{
			add = -1;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8+84, 60, 40, "+1", false))
		{
			add = 1;
		}

		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8+126, 60, 40, "-10", false))
		{
			add = -10;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8+126, 60, 40, "+10", false))
		{
			add = 10;
		}

		// The count is clamped to 0-99 and written back on every pass, even when no button was
		// pressed.
		Work.partydata[33+m_listbox.m_selected*2+1] += add;

		if(Work.partydata[33+m_listbox.m_selected*2+1] < 0)
		{
			Work.partydata[33+m_listbox.m_selected*2+1] = 0;
		}

		if(Work.partydata[33+m_listbox.m_selected*2+1] > 99)
		{
			Work.partydata[33+m_listbox.m_selected*2+1] = 99;
		}

		if(Button((int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y-42, 110, 40, "Back", false))
		{
			m_listbox = null;
			ret = true;
		}

		return ret;
	}

	/// <summary>
	/// Static, so the chosen id is kept when the screen is left with Back and opened again.
	/// </summary>
	public static int			m_event_id;
	/// <summary>
	/// Never calls m_listbox.Update; the list box only supplies the anchor rectangle for the
	/// buttons. The first button shows the id as 3 hex digits and 4 decimal digits and does nothing
	/// when pressed.
	/// </summary>
	public static bool EventTest()
	{
		bool	ret = false;
		if(m_listbox == null)
		{
			m_listbox = new ListBox();
		}

		if(Button((int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y+8, 100, 40, 
			string.Format("{0,0:x3}:{0,0:0000}", m_event_id), 
			false))
		{

		}

		if(Button((int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y+8+42, 100, 40, "Start", false))
		{
			// Splits the id into a low byte and a high part; for example, 0x123 (291) gives
			// ivent_no[1]=0x23 and ivent_no[0]=1. ivent_sw is set only after both halves are
			// written. There is no upper bound, so ids of 0x10000 or more give ivent_no[0] above
			// 255.
			Main.core.ivent_no[1] = (m_event_id & 0xff);
			Main.core.ivent_no[0] = (m_event_id  / 256);
			Main.core.ivent_sw = 1;
		}
		
		if(Button((int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y+8+84, 100, 40, "Reload", false))
		{
			Main.core.reload_script();
		}		

		int	add = 0;
		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8, 60, 40, "-1", false))
		{
			add = -1;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8, 60, 40, "+1", false))
		{
			add = 1;
		}

		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8+42, 60, 40, "-16", false))
		{
			add = -16;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8+42, 60, 40, "+16", false))
		{
			add = 16;
		}

		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8+84, 60, 40, "-256", false))
		{
			add = -256;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8+84, 60, 40, "+256", false))
		{
			add = 256;
		}

		// Only a floor of 0 is applied to the id.
		m_event_id += add;

		if(m_event_id < 0)
		{
			m_event_id = 0;
		}

		if(Button((int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y-42, 110, 40, "Back", false))
		{
			m_listbox = null;
			ret = true;
		}

		return ret;
	}

	/// <summary>
	/// Two rows, main and sub monster id, adjusted on the selected row by ±1 or ±10 with a floor of
	/// 0. This screen has no Back button; Start is its only way to return true.
	/// </summary>
	public static bool DebugBattle()
	{
		bool	ret = false;
		if(m_listbox == null)
		{
			m_listbox = new ListBox();
		}

		m_listbox.m_items.Clear();
		m_listbox.AddItem("MainMonster:" + RSDebug.battle_dbg_mainId);
		m_listbox.AddItem("SubMonster :" + RSDebug.battle_dbg_subid);

		m_listbox.Update();

		int add = 0;
		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y, 60, 40, "-1", false))
		{
			add = -1;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y, 60, 40, "+1", false))
		{
			add = 1;
		}

		if(Button((int)m_listbox.m_rect.x+200, (int)m_listbox.m_rect.y+8+42, 60, 40, "-10", false))
		{
			add = -10;
		}

		if(Button((int)m_listbox.m_rect.x+260, (int)m_listbox.m_rect.y+8+42, 60, 40, "+10", false))
		{
			add = 10;
		}

		if(m_listbox.m_selected == 0)
		{	
			RSDebug.battle_dbg_mainId += add;
		}
		if(m_listbox.m_selected == 1)
		{	
			RSDebug.battle_dbg_subid += add;
		}

		if(RSDebug.battle_dbg_mainId < 0)
		{
			RSDebug.battle_dbg_mainId = 0;
		}
		if(RSDebug.battle_dbg_subid < 0)
		{
			RSDebug.battle_dbg_subid = 0;
		}

		if(Button((int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y+8+84, 100, 40, "Start", false))
		{
			RSDebug.battle_dbg_flg = true;

            // Packs both ids into one byte: bits 8-11 of the main id go in the low nibble, and
            // (sub/64)*16 masked to 0xf0 goes in the high nibble. For example, main 0x234 and sub
            // 130 give 2 | 0x20 = 0x22.
            Main.core.ivent_no[1] = (RSDebug.battle_dbg_mainId >> 8) & 0xf;
            Main.core.ivent_no[1] |= (int)(RSDebug.battle_dbg_subid / 64) * 16 & 0xf0;
            Main.core.ivent_no[0] = 24;
            Main.core.ivent_sw = 0;
            Main.core.ivent_stop_flag = 1;

			Main.battle.event_kind = 0;
			Main.battle.event_num = Main.core.ivent_no[1];

            // Set before battle_proc_set is called. m_listbox is not cleared here, so reopening
            // the screen keeps the previous selection.
            m_test_battle = true;

            Main.core.battle_proc_set((0));

            return true;
        }

		return ret;
	}

	/// <summary>
	/// The left list shows five party slots. The four columns of class buttons, plus fixed entries,
	/// assign a character to the selected slot. Both list boxes are created together, but Back
	/// clears only m_listbox, so the next call creates both again.
	/// </summary>
	public static bool CharaEdit()
	{
		if(m_listbox == null)
		{
			m_listbox = new ListBox();
			m_listbox.m_align = TextAnchor.MiddleLeft;
			
			m_listbox2 = new ListBox();
			m_listbox2.m_align = TextAnchor.MiddleLeft;
			m_listbox2.SetRect(208, 132, 960, 540);
		}

		m_listbox.m_items.Clear();	// パーティリストボックス


		string[]		charaNames1 ={"帝国重装歩兵\nHeavy Infantry", 
									"帝国軽装歩兵 男\nLight Infantry M", 
									"帝国軽装歩兵 女\nLight Infantry F", 
									"帝国猟兵 男\nRanger M", 
									"帝国猟兵 女\nRanger F", 
									"宮廷魔術士 男\nCourt Mage M", 
									"宮廷魔術士 女\nCourt Mage F", 
									"フリーファイター 男\nFree Fighter M", 
									"フリーファイター 女\nFree Fighter F", 
									"フリーメイジ 男\nFree Mage M", 
									"フリーメイジ 女\nFree Mage F"};

		string[]		charaNames2 ={"インペリアルガード 男\nImperial Guard M", 
									"インペリアルガード 女\nImperial Guard F", 
									"軍師\nTactician", 
									"イーストガード\nEast Guard",
									"デザートガード\nDesert Guard", 
									"アマゾネス\nAmazon", 
									"ハンター\nHunter", 
									"ノーマッド 男\nNomad M", 
									"ノーマッド 女\nNomad F", 
									"ホーリーオーダー 男\nHoly Order M",
									"ホーリーオーダー 女\nHoly Order F"};
		
		string[]		charaNames3 ={"海女\nDiver","武装商船団\nArms Merchant", 
									"サイゴ族\nSaigo Clansman","格闘家\nBrawler", 
									"シティシーフ 男\nCity Thief M",
									"シティシーフ 女\nCity Thief F", 
									"サラマンダー\nSalamander", "モール\nMole",
									"ネレイド\nNereid","イーリス\nIris"
		};
		string[]		charaNames4 ={"忍者\nNinja","陰陽師\nDiviner"};
		string[]		charaNames5 ={"レオン\nLeon", "ジェラール 白服\nGellard Prince",
									"ジェラール 金鎧\nGellard Emperor", 
									"最終皇帝 男\nLast Emperor M",
									"最終皇帝 女\nLast Emperor F", 
									"はずす\nRemove"
		};

		for(int i=0; i<5; i++)
		{
			// Filled slots show the masked id together with id/8 and id%8; for example, id 93
			// shows "(11-5)", matching the class*8+color code written below. Slots past the party
			// count show "ID:---" but can still be edited.
			if(i < Work.partydata[24])	// program->encount_now_party_npc_count
			{
				int	tmp = Work.memberdata[i][0] & 0x7fff;
				string name = MsgDataManager.GetMenuMsg(0, tmp+1);
				m_listbox.AddItem(string.Format("ID:{0,3} ({1}-{2}) {3}", tmp, tmp/8, tmp%8, name));
			}
			else
			{
				m_listbox.AddItem("ID:---");
			}
		}

		//画面左
		for(int i=0; i<charaNames1.Length; i++)
		{
			int	x = 210;
			int	y = 90 + i*40;
			int ii = i;
			if(Button(x, y, 150, 40, charaNames1[i], false))
			{
				// Called before the write, so repeated clicks on the same class step the color 0-7
				// while a new class starts at 0. For example, three clicks on class 5 write 40, 41
				// and 42.
				CharaEditColor(ii);

				Work.memberdata[m_listbox.m_selected][0] = ii * 8 + m_CharaColor;
				Work.memberdata[m_listbox.m_selected][2] = ii;
            }
		}

		//画面中
		for(int i=0; i<charaNames2.Length; i++)
		{
			int	x = 360;
			int	y = 90 + i*40;
			int ii = i + 11;
			if(Button(x, y, 150, 40, charaNames2[i], false))
			{
				CharaEditColor(ii);
				
				Work.memberdata[m_listbox.m_selected][0] = ii * 8 + m_CharaColor;;
				Work.memberdata[m_listbox.m_selected][2] = ii;
			}
		}

		//画面右 
		for(int i=0; i<charaNames3.Length; i++)
		{
			int	x = 510;
			int	y = 90 + i*40;
			int ii = i + 22;
			if(Button(x, y, 150, 40, charaNames3[i], false))
			{
				CharaEditColor(ii);
				
				Work.memberdata[m_listbox.m_selected][0] = ii * 8 + m_CharaColor;;
				Work.memberdata[m_listbox.m_selected][2] = ii;
			}
		}
		
		//右寄り
		for(int i=0; i<charaNames4.Length; i++)
		{
			int	x = 660;
			int	y = 90 + i*40;
			// This column uses class codes 36 and 37 for the color code, but it stores 203+i in
			// slot 2 rather than the class code.
			int ii = i + 36;
			if(Button(x, y, 150, 40, charaNames4[i], false))
			{
				CharaEditColor(ii);

				Work.memberdata[m_listbox.m_selected][0] = ii * 8 + m_CharaColor;
				Work.memberdata[m_listbox.m_selected][2] = i + 203;
			}
		}

		//右下
		for(int i=0; i<charaNames5.Length; i++)
		{
			int	x = 660;
			int	y = 210 + i*40;
			if(Button(x, y, 150, 40, charaNames5[i], false))
			{
				// Fixed entries write codes 256-259 directly and leave the color state unchanged.
				if(i == 0)
				{
					Work.memberdata[m_listbox.m_selected][0] = 258;
					Work.memberdata[m_listbox.m_selected][2] = 34;
				}
				if(i == 1)
				{
					Work.memberdata[m_listbox.m_selected][0] = 259;
					Work.memberdata[m_listbox.m_selected][2] = 35;
				}
				if(i == 2)
				{
					Work.memberdata[m_listbox.m_selected][0] = 259;
					Work.memberdata[m_listbox.m_selected][2] = 36;
				}
				if(i == 3)
				{
					Work.memberdata[m_listbox.m_selected][0] = 256;
					Work.memberdata[m_listbox.m_selected][2] = 32;
				}
				if(i == 4)
				{
					Work.memberdata[m_listbox.m_selected][0] = 257;
					Work.memberdata[m_listbox.m_selected][2] = 33;
				}
				// Remove is ignored for slot 0. For other slots it clears field 18 and then calls
				// _dead_work_pless.
				if(i == 5)
				{
					if(0 < m_listbox.m_selected){
						Work.memberdata[m_listbox.m_selected][18] = 0;

						Main.menu._dead_work_pless();
					}
				}
			}
		}

		// Runs after the class buttons, so those buttons act on the slot selected in an earlier
		// pass.
		m_listbox.Update();

		if(Button((int)m_listbox.m_rect.x, (int)m_listbox.m_rect.y-42, 110, 40, "Back", false))
		{
			m_listbox = null;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Color index 0-7. m_CharaBrfore holds the last class id clicked, and -1 means none, so the
	/// first click always starts at color 0.
	/// </summary>
	private static int m_CharaColor = 0;
	private static int m_CharaBrfore = -1;
	public static void CharaEditColor(int ID)
	{
			if(m_CharaBrfore == ID)	//連続してたら色変更する
			{
				m_CharaColor++;
				if(m_CharaColor == 8)
				{
					m_CharaColor = 0;
				}
			}
			if(m_CharaBrfore != ID)	//違う場合は色リセット
			{
				m_CharaBrfore = ID;
				m_CharaColor = 0;
			}
	}
	
	
	
	/// <summary>
	/// Reports m_debug_menu_opened.
	/// </summary>
	public static bool IsActive()
	{
		return m_debug_menu_opened;
	}
}

public class Dialog {

	public const int DIALOG_INFO = 1;

	public Dialog(int type, string str)
	{
		
	}

	public void show()
	{
		
	}
}
