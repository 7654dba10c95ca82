/*
 * Script command handlers for a byte-coded message table, part of the Core class. Most handlers
 * read their operand bytes from mestbl[mess_type] by incrementing mess_adrs before each read, mask
 * each byte to 0..255, act on shared fields, and then call increment_adrs. Commands that span
 * several calls keep their progress in fields: message_proc[0] for fades, waitflg for waits, and
 * select_now and cursor_cnt for choices. Menu commands put their arguments in Main.menu.menu_io
 * and then set menu_type. The emperor-candidate commands fill kind_work with lottery tables, draw
 * classes from them and pick free IDs into the even slots of menu_io, leaving the candidate count
 * in menu_io[8].
 */
using UnityEngine;

public partial class Core
{
    /// <summary>
    /// Shows a choice list and handles input for it. The method returns without committing until
    /// say becomes non-negative, so it has to be called again until a choice is confirmed or
    /// cancelled.
    /// </summary>
    public void put_select ()
	{
		is_message_select = true;
		select_switch = 0;
		int key;
		int tap;
		int say;
		
		int what = InputManager.GetMenuInput(false);
		say = -1;
		// Cursor up, from a held key bit or from the menu input, wrapping at the top: with
		// select_now 0 and select_count 3 it becomes 2.
		if ((key_is_what & 0x20000) != 0 || what == 0x20000) {
			cursor_cnt = 0x100;
			select_now--;
			if (select_now < 0) {
				select_now = select_count - 1;
			}
			call_kuriku();
		} else if ((key_is_what & 0x80000) != 0 || what == 0x80000) {
			cursor_cnt = 0x100;
			select_now++;
			if (select_now >= select_count) {
				select_now = 0;
			}
			call_kuriku();
		} else if ((key_is_what & 0x100001) != 0 || InputManager.IsDaubleTap()) {
			cursor_cnt = 0x100;
			say = select_now;
			call_kuriku();
		} else if (select_b_trig_ok == 0 && (key_is_what & 0x400000) != 0) {
			menukey_off = 5;
			cursor_cnt = 0x100;
			say = 0x7fff;
			call_kuriku();
		}

		//使用可能な選択肢の表示描画
		key = 0;
		while (key < select_count)
		{
			if(key == select_now)
			{
				tap = cursor_cnt;
			}
			else{
				tap = 0;
			}
			// select_adrs packs the window index above 0xfff and a y offset below it. For example,
			// 0x1040 draws in meswin[1], 64 pixels below that window's origin.
			Window window = meswin[select_adrs[key] / 0x1000];
			int x = window.x + window.mx;
			int y = (window.y + window.my) + (select_adrs[key] & 0xfff);
			int w = window.w + window.mw;
			int h = window.h + window.mh;

			// Positions are converted to screen space before the touch rectangle is registered.
			// Each rectangle is 32 high and is named "Select0" plus the row index, and those names
			// are matched again below.
			x = get_new_screen_posx(x);
			y = get_new_screen_posy(y);
			
			//タッチ系の制御
			InputManager.add_touch_rect(x,y, w, 32,"Select0"+key,true,true );
			meswin[select_adrs[key] / 0x1000].drawFonts2(select_work[key], 0, select_adrs[key] & 0xfff, 3, 1, tap);
			if(key == select_now)
			{
				SpriteStudioCursor.SetVisibleFreeCursor(0,true,x-64,y);
			}
			
			key++;
		}
		// cursor_cnt is reset to 0x100 on every action and grows by 32 per call. Only the
		// highlighted row receives it as its tap value.
		cursor_cnt += 32;
		
		string whatName = InputManager.get_button_name_down();

		//選択肢のクリック・タッチによる選択
		for(key=0;key<select_count;key++)
		{
			// A tap on the row already highlighted confirms it. A tap on any other row only moves
			// the highlight and plays the cursor sound.
			if(whatName== "Select0"+key)
			{
				if(select_now == key)
				{
					cursor_cnt = 0x100;
					say = select_now;
					call_kuriku();
				}
				else
				{
					select_now  = key;
					Sound.setSe(0x2D, 10);
				}
			}
		}
		
		// On commit, the touch rectangles and the cursor sprite are cleared before the script
		// moves on, so no stale hit areas remain.
		if (say >= 0) {
			RecordAssist.SelectFlagCheck(say);
			for(key=0;key<select_count;key++)
			{
				InputManager.remove_touch_rect("Select0"+key);
			}
			SpriteStudioCursor.Reset();
			is_message_select = false;
			select_now = say;
			increment_adrs();
		}
	}
	
    public void human_window ()
	{
		// The scroll flag is checked on the window that was active before this call switches
		// wind_which. While it is set, nothing changes and the script does not advance.
		if (scrol_w_flag[wind_which] != 0) {
			return;
		}
		wind_which = 0;
		// If the window is already open and its cursor is not at column 0, kaigyo_sub runs. A
		// closed window, where w_size_y is 0, is set up by normal_set_window instead.
		if (w_size_y[wind_which] != 0) {
			if (cursor_x[wind_which] != 0) {
				kaigyo_sub();
			}
		} else {
			normal_set_window();
		}
		increment_adrs();
	}

	/// <summary>
	/// Does the same as human_window, but for window 1.
	/// </summary>
	public void people_window ()
	{
		if (scrol_w_flag[wind_which] != 0) {
			return;
		}
		wind_which = 1;
		if (w_size_y[wind_which] != 0) {
			if (cursor_x[wind_which] != 0) {
				kaigyo_sub();
			}
		} else {
			normal_set_window();
		}
		increment_adrs();
	}
	
	public void call_kuriku ()
	{
		Sound.setSe(0x2d, 0xa);
	}
	
	public void close_wind ()
	{
		if (w_size_y[wind_which] != 0) {
			close_wind_sub();
		}
		increment_adrs();
	}
	
	public void close_wind_sub ()
	{
		meswin[wind_which].w = 0;
		meswin[wind_which].release_ss_cursor();
		w_size_y[wind_which] = 0;
		// After closing, wind_which flips to the other window only if that window is still open.
		// Otherwise the second XOR restores the index of the window just closed.
		wind_which ^= 1;
		if (w_size_y[wind_which] == 0) {
			wind_which ^= 1;
		}
	}
	
	/// <summary>
	/// Reads two operand bytes, a koukan_work index and then a value, and stores the value there.
	/// </summary>
	public void atai_to_work1 ()
	{
		int no;
		int tmp;
		mess_adrs++;
		no = mestbl[mess_type][mess_adrs] & 0xff;
		mess_adrs++;
		tmp = mestbl[mess_type][mess_adrs] & 0xff;
		koukan_work[no] = (short)tmp;
		increment_adrs();
	}
	
	/// <summary>
	/// Like atai_to_work1, but the two value bytes go into koukan_work[no] and koukan_work[no + 1].
	/// </summary>
	public void atai_to_work2 ()
	{
		int no;
		int tmp;
		mess_adrs++;
		no = mestbl[mess_type][mess_adrs] & 0xff;
		mess_adrs++;
		tmp = mestbl[mess_type][mess_adrs] & 0xff;
		koukan_work[no] = (short)tmp;
		mess_adrs++;
		tmp = mestbl[mess_type][mess_adrs] & 0xff;
		koukan_work[no + 1] = (short)tmp;
		increment_adrs();
	}
	
	public void skip_byte ()
	{
		mess_adrs++;
		// The count byte gives the number of following bytes to skip. For example, a count of 3
		// moves mess_adrs three bytes past the count before increment_adrs.
		mess_adrs += (mestbl[mess_type][mess_adrs] & 0xff);
		increment_adrs();
	}

	public void window_small_set ()
	{
		// XOR with 1 toggles the flag, so two calls in a row restore it.
		window_small_flag ^= 1;
		increment_adrs();
	}

	public void change_add_sub ()
	{
		int tmp;
		mess_adrs++;
		tmp = mestbl[mess_type][mess_adrs] & 0xff;
		Work.io[1075] = tmp;
		ori_coldata = tmp;
		// mapeffect takes the stored ori_cgaddsub together with the new color byte, which is also
		// kept in Work.io[1075] and ori_coldata.
		mapeffect[0] = ori_cgaddsub;
		mapeffect[1] = ori_coldata;
		increment_adrs();
	}
	
	public void change_swsel ()
	{
		int tmp;
		mess_adrs++;
		tmp = mestbl[mess_type][mess_adrs] & 0xff;
		Work.io[48] = tmp;
		ori_cgswsel = tmp;
		increment_adrs();
	}
	
	public void stop_time ()
	{
		// Each stop_time adds one to the counter, and a single move_time clears it however many
		// stops came before.
		timer_stop++;
		increment_adrs();
	}
	
	public void move_time ()
	{	
		timer_stop = 0;
		increment_adrs();
	}
	
	public void flash_in_on_message ()
	{
		// Runs in three phases keyed on message_proc[0]. At 0 it starts the fade, sets the phase
		// to 10 and steps mess_adrs back. While Sys.fadeflg is set, it steps back again. Once the
		// fade is done it clears its state and calls increment_adrs.
		if (message_proc[0] == 0) {
			Sys.setFade2(-0xaa, Work.QUEST_DATA_SEG + 0x23, 0, 0, 0);
			fade_now = 1;
			mess_adrs--;
			message_proc[0] = 10;
			return;
		} else if (Sys.fadeflg) {
			mess_adrs--;
			return;
		} else {
			fade_now = 0;
			power_fade = 0;
			message_proc[0] = 0;
			increment_adrs();
			return;
		}
	}
	
	public void nmi_on ()
	{
	}
	
	public void fade_in_on_message ()
	{
		if (message_proc[0] == 0) {
			// The fade-in handlers pass negative values to the fade call, and the fade-out
			// handlers pass positive ones.
			Sys.setFade(-0x15e);
			fade_now = 1;
			mess_adrs--;
			message_proc[0] = 10;
			return;
		} else if (Sys.fadeflg) {
			mess_adrs--;
			return;
		} else {
			fade_now = 0;
			power_fade = 0;
			message_proc[0] = 0;
			increment_adrs();
			return;
		}
	}
	
	public void fade_out_on_message ()
	{
		if (message_proc[0] == 0) {
			Sys.setFade(0x15e);
			fade_now = 16;
			mess_adrs--;
			message_proc[0] = 10;
			return;
		} else if (Sys.fadeflg) {
			mess_adrs--;
			return;
		} else {
			// Unlike the fade-in handlers, the fade-out handlers leave power_fade as it is.
			fade_now = 0;
			message_proc[0] = 0;
			increment_adrs();
			return;
		}
	}
	
	public void fade_out_on_message2 ()
	{
		if (message_proc[0] == 0) {
			Sys.setFade(0x32a);
			fade_now = 16;
			mess_adrs--;
			message_proc[0] = 10;
			return;
		} else if (Sys.fadeflg) {
			mess_adrs--;
			return;
		} else {
			fade_now = 0;
			message_proc[0] = 0;
			increment_adrs();
			return;
		}
	}
	
	public void wait_30 ()
	{
		if (waitflg == 0) {
			// The operand is read at mess_adrs + 1 without advancing. An operand of 4 gives
			// waitflg 10, which then counts down by 2 over five later calls before the wait ends.
			waitflg = ((mestbl[mess_type][mess_adrs + 1] & 0xff) + 1);
			waitflg *= 2;
			if (mess_wait_minus > 0) {
				waitflg -= 2;
				mess_wait_minus = 0;
				// The clamp to 1 keeps waitflg non-zero, so the next call counts down instead of
				// starting the wait again. An operand of 0 with mess_wait_minus set ends after one
				// more call.
				if (waitflg <= 0) {
					waitflg = 1;
				}
			}
			return;
		} else {
			waitflg -= 2;
			
			// && binds tighter than ||. The wait ends when the countdown runs out, or early on a
			// masked button only while demo_flag is set.
			if (waitflg <= 1 || ((joy_data[0] & 7340369) != 0) && demo_flag != 0)
			{
				waitflg = 0;
				// Steps past both the opcode byte and its operand before check_adrs.
				mess_adrs++;
				mess_adrs++;
				check_adrs();
			}
		}
	}
	
	public void demo_out ()
	{
		check_adrs();
	}
	
	public void routine_reset ()
	{
		reset_flg = 2;
	}
	
	public void music_work_setandcall3 ()
	{
		mess_adrs++;
		Work.sound[0] = mestbl[mess_type][mess_adrs] & 0xff;
		mess_adrs++;
		Work.sound[1] = mestbl[mess_type][mess_adrs] & 0xff;
		mess_adrs++;
		Work.sound[2] = mestbl[mess_type][mess_adrs] & 0xff;
		// For sound command 0x10, the parameter is also saved in partydata[0x2a7], which is where
		// motono_music reads it back.
		if (Work.sound[0] == 0x10) {
			Work.partydata[0x2a7] = Work.sound[1];
		}
		// For message 0x438 with a zero third byte, no sound call is made at all.
		if (mess_no != 0x438 || Work.sound[2] != 0) {
			velsatec_routine();
			effect_max();
		}
		increment_adrs();
	}
	
	/// <summary>
	/// Overwrites all three Work.sound slots with command 0x82 and zeros, so a caller cannot reuse
	/// its own values afterwards.
	/// </summary>
	public void effect_max ()
	{
		Work.sound[0] = 0x82;
		Work.sound[1] = 0;
		Work.sound[2] = 0;
		velsatec_routine();
	}
	
	public void effect_max_r ()
	{
		Work.sound[0] = 0x82;
		Work.sound[1] = 0;
		Work.sound[2] = 0;
		velsatec_routine_r();
	}
	
	public void mes_wait_nmi ()
	{
	}
	
	public void music_work_setandcall2ii ()
	{
		int no;
		mess_adrs++;
		no = mestbl[mess_type][mess_adrs] & 0xff;
		// The two parameters come from koukan_work at the operand index. Work.sound[2] is not
		// written here.
		Work.sound[0] = koukan_work[no];
		Work.sound[1] = koukan_work[no + 1];
		velsatec_routine();
		effect_max();
		increment_adrs();
	}
	
	public void music_work_setandcall2 ()
	{
		mess_adrs++;
		Work.sound[0] = mestbl[mess_type][mess_adrs] & 0xff;
		mess_adrs++;
		Work.sound[1] = mestbl[mess_type][mess_adrs] & 0xff;
		if (Work.sound[0] == 0x10) {
			Work.partydata[0x2a7] = Work.sound[1];
		}
		velsatec_routine();
		effect_max();
		increment_adrs();
	}
	
	public void music_work_setandcall1 ()
	{
		mess_adrs++;
		Work.sound[0] = mestbl[mess_type][mess_adrs] & 0xff;
		if (Work.sound[0] == 0x10) {
			Work.partydata[0x2a7] = Work.sound[1];
		}
		velsatec_routine();
		effect_max();
		increment_adrs();
	}
	
	public void motono_music ()
	{
		// Restores the parameter saved by a 0x10 sound command and sends it as command 0x15. It
		// then sends command 0x80 with zeros, and finally effect_max.
		Work.sound[1] = Work.partydata[0x2a7];
		Work.sound[2] = 0;
		Work.sound[0] = 0x15;
		velsatec_routine();
		Work.sound[2] = 0;
		Work.sound[1] = 0;
		Work.sound[0] = 0x80;
		velsatec_routine();
		effect_max();
		increment_adrs();
	}
	
	public void pause_sa ()
	{
		wait_pause();
		pauseflg |= 1;
		int key=cursor_x[wind_which];
		int tap=cursor_y[wind_which];
		
		// Uses the same button mask as the early exit of wait_30. A press clears the pause,
		// advances the script and releases the cursors of both message windows.
		if ((key_is_what & 7340369) != 0) {
			menukey_off = 5;
			// AND with -2 clears only bit 0, which is the bit set on entry to this method.
			pauseflg &= -2;
			increment_adrs();
			cursor_cnt = 6;
			meswin[0].release_ss_cursor();
			meswin[1].release_ss_cursor();
			return;
		}
		
		cursor_cnt++;
		// The cursor is drawn only while its position lies inside the window's character grid.
		if (key < w_c_size_x[wind_which] && tap < w_c_size_y[wind_which]) {
			meswin[wind_which].drawCursor2((int)key, (int)tap, cursor_cnt);
		}
	}
	
	public void wait_pause ()
	{
	}
	
	public void change_font_pat ()
	{
		// Toggles bit 0x800 of the font palette, so two calls in a row restore it.
		now_font_pal ^= 0x800;
		increment_adrs();
	}
	
	public void message_end_code ()
	{
		check_finish();
	}
	
	public void all_message_end_code ()
	{
		message_level = 0;
		ok_mes_finish();
	}
	
	/// <summary>
	/// These koukan-based menu commands read one index byte, pass koukan_work[no] and
	/// koukan_work[no + 1] as the first two menu_io arguments, and then run the numbered menu
	/// routine.
	/// </summary>
	public void ten_6_w_npc ()
	{
		int no;
		mess_adrs++;
		no = (mestbl[mess_type][mess_adrs] & 0xff);
		Main.menu.menu_io[0] = koukan_work[no];
		Main.menu.menu_io[1] = koukan_work[no + 1];
		call_tonos_routine(1);
	}
	
	public void waza_tumeru ()
	{
		int no;
		mess_adrs++;
		no = mestbl[mess_type][mess_adrs] & 0xff;
		Main.menu.menu_io[0] = koukan_work[no];
		Main.menu.menu_io[1] = koukan_work[no + 1];
		call_tonos_routine(20);
	}
	
	public void jutu_tumeru ()
	{
		int no;
		mess_adrs++;
		no = mestbl[mess_type][mess_adrs] & 0xff;
		Main.menu.menu_io[0] = koukan_work[no];
		Main.menu.menu_io[1] = koukan_work[no + 1];
		call_tonos_routine(21);
	}
	
	public void dead_npc_tume ()
	{
		call_tonos_routine(11);
	}
	
	public void npc_tenkai ()
	{	
		int no;
		mess_adrs++;
		no = mestbl[mess_type][mess_adrs] & 0xff;
		Main.menu.menu_io[0] = koukan_work[no];
		Main.menu.menu_io[1] = koukan_work[no + 1];
		call_tonos_routine(4);
	}
	
	public void narabikae_routine ()
	{
		mess_adrs++;
		Main.menu.menu_io[0] = mestbl[mess_type][mess_adrs] & 0xff;
		mess_adrs++;
		Main.menu.menu_io[1] = mestbl[mess_type][mess_adrs] & 0xff;
		call_tonos_routine(6);
	}
	
	public void hp_full_one_people ()
	{
		mess_adrs++;
		Main.menu.menu_io[0] = mestbl[mess_type][mess_adrs] & 0xff;
		call_tonos_routine(7);
	}
	
	public void jp_full_one_people ()
	{
		mess_adrs++;
		Main.menu.menu_io[0] = mestbl[mess_type][mess_adrs] & 0xff;
		call_tonos_routine(8);
	}
	
	public void wp_full_one_people ()
	{
		mess_adrs++;
		Main.menu.menu_io[0] = mestbl[mess_type][mess_adrs] & 0xff;
		call_tonos_routine(9);
	}
	
	public void lp_full_one_people ()
	{
		mess_adrs++;
		Main.menu.menu_io[0] = mestbl[mess_type][mess_adrs] & 0xff;
		call_tonos_routine(10);
	}
	
	public void hp_full ()
	{
		// These handlers run the same routines as the *_one_people versions, with menu_io[0] fixed
		// at 0 instead of read from the script.
		Main.menu.menu_io[0] = 0;
		call_tonos_routine(7);
	}
	
	public void jp_full ()
	{
		Main.menu.menu_io[0] = 0;
		call_tonos_routine(8);
	}
	
	public void wp_full ()
	{
		Main.menu.menu_io[0] = 0;
		call_tonos_routine(9);
	}
	
	public void lp_full ()
	{
		Main.menu.menu_io[0] = 0;
		call_tonos_routine(10);
	}
	
	/// <summary>
	/// The menu routines pick up their arguments from menu_io before tono_routine runs, so
	/// menu_io must be filled before menu_type is set.
	/// </summary>
	public void call_tonos_routine (int no)
	{
		Main.menu.menu_type = no;
		tono_routine();
		// call_tonos_routine advances the script itself. The commands that use tono_proc_set below
		// do not call increment_adrs.
		increment_adrs();
	}
	
	public void eq_item_off ()
	{
		call_tonos_routine(12);
	}
	
	public void party_item_off ()
	{
		call_tonos_routine(24);
	}
	
	public void waza_out2in ()
	{
		call_tonos_routine(41);
	}
	
	public void all_lp_recal ()
	{
		call_tonos_routine(42);
	}
	
	public void lp_1_dec ()
	{
		call_tonos_routine(15);
	}
	
	public void lp_item_max ()
	{
		mess_adrs++;
		Main.menu.menu_io[0] = mestbl[mess_type][mess_adrs] & 0xff;
		call_tonos_routine(16);
	}
	
	public void item_to_souko ()//在庫
	{
		int no;
		mess_adrs++;
		no = mestbl[mess_type][mess_adrs] & 0xff;
		Main.menu.menu_io[0] = koukan_work[no];
		Main.menu.menu_io[1] = koukan_work[no + 1];
		call_tonos_routine(28);
	}
	
	public void inc_emp_cnt ()
	{
		// Walks the menu_io[8] candidate IDs kept in the even slots of menu_io, using their low 9
		// bits. Each ID's color, v & 7, is stored into its class flag.
		for (int i = 0; i < Main.menu.menu_io[8]; i++) {
			int v = Main.menu.menu_io[i * 2] & 0x1ff;
			if (v >= 0x120 && v < 0x130) {
				work_c[0] = v;
				// IDs 0x120 to 0x12F map to the new flag indices 203 and 205, e.g. 0x12A gives (10
				// / 8) * 2 + 203 = 205.
				work_b[0] = ((v - 0x120) / 8) * 2 + 203;
				if (get_new_flag_atai(work_b[0]) >= 8) {
					break;
				}
				work_a[0] = work_b[0];
				set_new_flag_atai(work_b[0], work_c[0] & 7);
			} else {
				// IDs from 0x100 to 0x11F, or from 0x130 upward, stop the loop, and so does a
				// class flag already at 8 or more. No later entries are processed after that.
				if (v >= 0x100) {
					break;
				}
				work_c[0] = v;
				work_b[0] = v / 8 + 203;
				if (get_flag_atai(work_b[0]) >= 8) {
					break;
				}
				work_a[0] = work_b[0];
				// set_flag_atai receives only the value, and the flag index is left in work_a[0]
				// and work_b[0] just before the call.
				set_flag_atai(work_c[0] & 7);
			}
		}
	}
	
	public void koutei_select2 ()
	{
		Main.menu.menu_type = 13;
		tono_proc_set();
	}
	
	public void ending_01 ()
	{
		Main.menu.menu_type=29;
		welviro_r_once_make_scr();
	}
	public void ending_02 ()
	{
		Main.menu.menu_type=30;
		welviro_r_once_make_scr();
	}
	public void ending_03_reki ()
	{
		Main.menu.menu_type=31;
		welviro_r_once_make_scr();
		// Also clears both message windows and the small-window flag, and resets
		// people_kyousei_flag for every one of the PEOPLE_MAX entries.
		meswin[0].w = 0;
		w_size_y[0] = 0;
		meswin[1].w = 0;
		w_size_y[1] = 0;
		wind_which = 0;//ステータスウィンドウを閉じる
		window_small_flag = 0;
		for(int f = 0; f < PEOPLE_MAX; f++)
		{
			people[f].people_kyousei_flag = 0;//強制切り替えを全解除
		}
	}
	//第２２０番終了パート
	public void ending_04_stuff ()
	{
		Main.menu.menu_type=32;
		welviro_r_once_make_scr();
	}
	
	public void  welviro_r_once_make_scr()
	{
		tono_proc_set();
	}
	
	public void souko_call ()
	{
		Main.menu.menu_type = 5;
		tono_proc_set();
		// The fade call is issued right after the menu is set up.
		Sys.setFade(0x96);
	}
	
	public void shop_rout ()
	{
		mess_adrs++;
		Main.menu.menu_io[0] = mestbl[mess_type][mess_adrs] & 0xff;
		Main.menu.menu_type = 17;
		tono_proc_set();
		Sys.setFade(0x96);
	}
	
	public void doujou_waza ()
	{
		Main.menu.menu_type = 14;
		tono_proc_set();
		Sys.setFade(0x96);
	}
	
	public void koutei_select ()
	{
		select_koukou();
		// When select_koukou finds no candidate, menu 27 opens. Otherwise the candidates' flags
		// are updated and menu 2 opens.
		if (work_counter == 0) {
			koutei_select4();	//人間
		} else {
			inc_emp_cnt();
			cal_welviro_koutei();
		}
	}
	
	public void koutei_select3 ()
	{
		select_koukou();
		int tmp=work_counter;
		if (tmp == 4) {
			tmp--;
		}
		
		// The extra candidate ID is built from two koukan bytes, low then high. For example, 0x21
		// and 0x01 give 0x121. With work_counter at 4 it overwrites slot 3 and the count stays at
		// 4; with work_counter at 2 it goes to slot 2 and the count becomes 3.
		Main.menu.menu_io[tmp * 2] = koukan_work[0] + (koukan_work[1] * 0x100);
		
		tmp=work_counter+1;
		if (tmp == 5) {
			tmp--;
		}
		
		Main.menu.menu_io[8] = tmp;
		cal_welviro_koutei();
	}
	
	public void koutei_select4 ()
	{
		Main.menu.menu_type = 27;
		tono_proc_set();
	}
	
	/// <summary>
	/// Builds up to four candidates from the member in memberdata[0][0]. The first candidate
	/// depends on that member's ID range, and the others come from the kind_work lotteries in
	/// set_kind_work2, 3 and 4.
	/// </summary>
	public void select_koukou ()
	{
		work_counter = 0;
		name_counter = 0;
		Debug.Log("=============================================================");
		//直前に選ばれたユニットを確認
		pre_emp_number=Work.memberdata[0][0] & 0x1ff;
		
		Debug.Log("pre_emp_number:"+pre_emp_number);
		
		//前回が追加皇帝だったら
		if (pre_emp_number >= 288) {

			//アザール種族を見て、記憶の皇帝選ばれたかを見る
	
			Debug.Log("追加キャラが新皇帝");
			
			//アザール
			if (288 <= pre_emp_number && pre_emp_number <= 295) {
				// IDs 288 to 295 use class 427 and IDs 296 to 303 use class 428. The starting
				// color comes from the matching new flag.
				name_counter_number = 427;
				
				name_counter=get_new_flag_atai(NEWIVENT_CHECK_CONTENTS);
			}
			//グリーズグリーズ
			if (296 <= pre_emp_number && pre_emp_number <= 303) {
				name_counter_number = 428;
	
				name_counter=get_new_flag_atai(NEWIVENT_SET_FLG);
			}
			
			work01[0] = name_counter_number;
			counter_0 = 0;
			// Setting pre_emp_number to 256 makes later lab200 and once_of_once lookups read
			// emp_kind_tbl at index 256.
			pre_emp_number = 256;//わざと殺しておいて
			lab01_sub();
			//人間決定できなければ今まで通り
			if (koutei_bad == 1) {
				// If lab01_sub ran out of options, a fresh draw from the set_kind_work4 tables is
				// tried instead.
				koutei_counter = 1;
				koutei_bad = 0;
				set_kind_work4();
				lab200();
				if (koutei_bad == 0) {
					lab01_sub();
				}
			}
		}
		else if (pre_emp_number >= 256) {
			// IDs from 256 to 287 skip the direct class lookup and go straight to a table draw.
			Debug.Log("特殊なキャラが皇帝？");
			
			koutei_counter = 1;
			koutei_bad = 0;
			set_kind_work4();
			lab200();
			if (koutei_bad == 0) {
				lab01_sub();
			}
		}
		//普通に数字として次の皇帝を決定
		else if (pre_emp_number < 256) {
			Debug.Log("既存のキャラが皇帝");
			
			// Recovers the class flag index from the ID (the inverse of lab01_sub), e.g. ID 19 gives
			// 19 / 8 + 203 = 205.
			name_counter_number = pre_emp_number / 8 + 203;
			work01[0] = name_counter_number;
			counter_0 = 0;
			name_counter = get_flag_atai(name_counter_number);
			lab01_sub();
		}
		Debug.Log("=============================================================");
		
		
		
		//２人目
		koutei_counter = 0;
		// koutei_counter picks where the once_of_once fallback starts. At 0 it can fall back to
		// the set_kind_work4 tables and then to the other kind; at 1 it can only try the other
		// kind.
		koutei_bad = 0;
		set_kind_work2();
		lab200();
		if (koutei_bad == 0)
		{
			lab01_sub();
		}
		
		//3人目
		koutei_counter = 0;
		koutei_bad = 0;
		set_kind_work3();
		lab200();
		if (koutei_bad == 0)
		{
			lab01_sub();
		}
		
		//4人目
		koutei_counter = 1;
		koutei_bad = 0;
		set_kind_work4();
		lab200();
		if (koutei_bad == 0)
		{
			lab01_sub();
		}
		
		// The count is taken from work_counter, which lab01_sub increments once for each accepted
		// candidate.
		Main.menu.menu_io[8] = work_counter;
	}
	
	public void lab01_sub_new ()
	{
		int i;
		while (true) {
			// Builds an ID of 0x120 plus the class offset times 8 plus the color. Bits from
			// partydata[1679] are used for group 0 and bits from partydata[1680] for the others.
			// The method then cycles through at most 8 colors before setting koutei_bad.
			emp_number_tmp = (name_counter_number - 0xCB) * 8 + 0x120 + name_counter;
			i = 0;
			if (((emp_number_tmp - 0x120) / 8) == 0) {
				if ((Work.partydata[1679] & (1 << (emp_number_tmp & 7))) > 0) {
					i = 1;
				}
			} else if ((Work.partydata[1680] & (1 << (emp_number_tmp & 7))) > 0) {
				i = 1;
			}
			
			if (i == 0) {
				Main.menu.menu_io[work_counter * 2] = emp_number_tmp;
				work_counter++;
				return;
			}
			counter_0++;
			if (counter_0 < 8) {
				name_counter++;
				if (name_counter >= 8) {
					name_counter = 0;
				}
			} else {
				koutei_bad = 1;
				return;
			}
		}		
	}
	
	public void cal_welviro_koutei ()
	{
		Main.menu.menu_type = 2;
		tono_proc_set();
	}
	
	//確認用
	public void check_emperor_data()
	{
		Debug.Log("-------------------------------------------------------------");
		// Logs each emp_kind_0 entry as a class number, offset by 203, together with its name.
		for(int d=0;d<Data.emp_kind_0.Length;d++)
		{
			int cc=Data.emp_kind_0[d]-203;
			
			Debug.Log("emp_kind_0["+d+"] "+ cc +" "+Menu.GetClassName(cc));
		}
	
	
	}
	
	public void check_kind_work()
	{
		
		// Logs each (flag, class) pair. Entries whose class is 0 are logged as empty.
		for (int i = 0; i < kind_work.Length/2; i++) {
			int j = i * 2;
			int k = kind_work[j + 1];
			if (0 < k) {
				k -= 203;
				Debug.Log("kind_work["+(j)+"] "+ k +" "+Menu.GetClassName(k));
			}
			else
			{
				Debug.Log("kind_work["+(j)+"] 0 なし");
			}
		}		
	}
	
	/// <summary>
	/// kind_work holds four blocks of 32 entries, and each block has 16 (flag, class) pairs, one
	/// block per kind number. Here blocks 0 and 1 get emp_kind_0[0..11] plus class 428 in pair 6 of
	/// block 0. Blocks 2 and 3 get emp_kind_0[12..31] plus class 427 in pair 10 of block 2.
	/// </summary>
	public void set_kind_work2 ()
	{
		cls_kind_work();
		int i = 0;
		while (i < 6) {
			kind_work[i * 2] = 1;
			kind_work[i * 2 + 1] = Data.emp_kind_0[i] & 0xff;
			kind_work[i * 2 + 32] = 1;
			kind_work[i * 2 + 33] = Data.emp_kind_0[i + 6] & 0xff;
			i++;
		}
		kind_work[12] = 1;
		// Classes above 255 are stored without masking. get_rnd_kind_flag uses the < 256 test to
		// tell them apart from table entries.
		kind_work[13] = 0x1ac;//428
		i = 0;
		while (i < 10) {
			kind_work[i * 2 + 64] = 1;
			kind_work[i * 2 + 65] = Data.emp_kind_0[i + 12] & 0xff;
			kind_work[i * 2 + 96] = 1;
			kind_work[i * 2 + 97] = Data.emp_kind_0[i + 22] & 0xff;
			i++;
		}
		kind_work[84] = 1;
		kind_work[85] = 0x1ab;//427
	}
	
	/// <summary>
	/// Mirrors set_kind_work2 with the blocks swapped. Blocks 2 and 3 get emp_kind_0[0..11] with
	/// 428 in pair 6 of block 2, and blocks 0 and 1 get [12..31] with 427 in pair 10 of block 0.
	/// </summary>
	public void set_kind_work3 ()
	{
		cls_kind_work();
		int i = 0;
		while (i < 6) {
			kind_work[i * 2 + 64] = 1;
			kind_work[i * 2 + 65] = Data.emp_kind_0[i] & 0xff;
			kind_work[i * 2 + 96] = 1;
			kind_work[i * 2 + 97] = Data.emp_kind_0[i + 6] & 0xff;
			i++;
		}
		kind_work[76] = 1;
		kind_work[77] = 0x1ac;//428
		
		i = 0;
		while (i < 10) {
			kind_work[i * 2] = 1;
			kind_work[i * 2 + 1] = Data.emp_kind_0[i + 12] & 0xff;
			kind_work[i * 2 + 32] = 1;
			kind_work[i * 2 + 33] = Data.emp_kind_0[i + 22] & 0xff;
			i++;
		}
		
		kind_work[20] = 1;
		kind_work[21] = 0x1ab;//427
	}
	
	/// <summary>
	/// Fills all 16 pairs of every block, with no 427 or 428 entries. Blocks 0 and 2 hold
	/// emp_kind_0[6..11] followed by [22..31], and blocks 1 and 3 hold [0..5] followed by [12..21].
	/// </summary>
	public void set_kind_work4 ()
	{
		cls_kind_work();
		int i = 0;
		while (i < 6) {
			kind_work[i * 2] = 1;
			kind_work[i * 2 + 1] = Data.emp_kind_0[i + 6] & 0xff;
			kind_work[i * 2 + 32] = 1;
			kind_work[i * 2 + 33] = Data.emp_kind_0[i] & 0xff;
			kind_work[i * 2 + 64] = 1;
			kind_work[i * 2 + 65] = Data.emp_kind_0[i + 6] & 0xff;
			kind_work[i * 2 + 96] = 1;
			kind_work[i * 2 + 97] = Data.emp_kind_0[i] & 0xff;
			i++;
		}
		i = 0;
		while (i < 10) {
			kind_work[i * 2 + 12] = 1;
			kind_work[i * 2 + 13] = Data.emp_kind_0[i + 22] & 0xff;
			kind_work[i * 2 + 44] = 1;
			kind_work[i * 2 + 45] = Data.emp_kind_0[i + 12] & 0xff;
			kind_work[i * 2 + 76] = 1;
			kind_work[i * 2 + 77] = Data.emp_kind_0[i + 22] & 0xff;
			kind_work[i * 2 + 0x6c] = 1;
			kind_work[i * 2 + 0x6d] = Data.emp_kind_0[i + 12] & 0xff;
			i++;
		}
	}
	
	public void cls_kind_work ()
	{
		Sys.memset(kind_work, 0, 128);
	}
	
	public void lab01_sub ()
	{
		while (true) {
			// The candidate ID is the class offset from 203, times 8, plus the color. For example,
			// class 210 with color 5 gives 61.
			emp_number_tmp = (name_counter_number - 0xCB) * 8 + name_counter;

			Debug.Log("---------------------------------------------------------");
			Debug.Log("皇帝候補ID:"+emp_number_tmp+"　クラス:"+Menu.GetClassName(name_counter_number-203)+"　カラー:"+name_counter);
			
			// An ID below 256 is accepted as soon as its what_emp_flag bit is clear.
			if (( emp_number_tmp < 256) && (what_emp_flag(emp_number_tmp)==0))
			{
				Main.menu.menu_io[work_counter * 2] = emp_number_tmp;
				work_counter++;
				return;
			}
			
			//アザール
			if (256 < emp_number_tmp)
			{
				// IDs above 256 can only be accepted through these two class tests, which map them
				// to 288 or 296 plus the color.
				if (name_counter_number - 0xCB == 203 && get_new_flag_bit(203, name_counter) == 0) {
					emp_number_tmp = 288 + name_counter;
					
					Main.menu.menu_io[work_counter * 2] = emp_number_tmp;
					work_counter++;
					return;
				}
				
				//グリーズグリーズ
				if (name_counter_number - 0xCB == 204 && get_new_flag_bit(205, name_counter) == 0) {
					emp_number_tmp = 296 + name_counter;
					
					Main.menu.menu_io[work_counter * 2] = emp_number_tmp;
					work_counter++;
					return;
				}
			}
			
			counter_0++;
			if (counter_0 < 8) {
				name_counter++;
				if (name_counter >= 8) {
					name_counter = 0;
				}
			} else {
				// After 8 colors have failed, another class is drawn from the same kind. The loop
				// returns only on success or when koutei_bad is set.
				once_of_once(emp_kind_number);
				if (koutei_bad != 0) {
					return;
				}
			}
		}
	}
	
	
	public void lab200 ()
	{
		// The kind to draw from is looked up from the ID of the previous member.
		once_of_once(Data.emp_kind_tbl[pre_emp_number] & 0xff);
	}
	
	public void once_of_once (int no)
	{
		while (true) {
			emp_kind_number = no;
			// The block offset is the kind number times 32. A result of 0xffff means the block has
			// no pairs left.
			int v = get_rnd_kind_flag(no * 32);
			// The fallbacks go in this order: the set_kind_work4 tables with the original kind,
			// then the kind with bit 0 flipped, then failure through koutei_bad.
			if (v == 0xffff) {
				if (koutei_counter == 0) {
					koutei_counter++;
					set_kind_work4();
					no = Data.emp_kind_tbl[pre_emp_number] & 0xff;
				} else if (koutei_counter == 1) {
					koutei_counter++;
					no = emp_kind_number ^ 1;
				} else {
					koutei_bad = 1;
					return;
				}
			} else {
				name_counter_number = kind_work[v + 1];
				counter_0 = 0;
				// Classes within 32 of 203 take their starting color from the regular flag. The
				// two tested higher classes read new flags 203 and 205 instead.
				if (name_counter_number - 0xCB < 32) {
					name_counter = get_flag_atai(name_counter_number);
				} else {
					if (name_counter_number - 0xCB == 203) {
						name_counter = get_new_flag_atai(203);
					}
					if (name_counter_number - 0xCB == 204) {
						name_counter = get_new_flag_atai(205);
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Draws one pair from the block at x and returns the index of its flag entry. It repeats until
	/// a pair passes every check or the block is empty.
	/// </summary>
	public int get_rnd_kind_flag (int x)
	{
		int j;
		int i;
		while (true) {
			i = getkosuu(x);
			if (i == 0) {
				return 0xffff;
			}
			
			// With only one or two pairs left, the last non-empty pair found by getkosuu is taken,
			// without a random draw.
			if (i < 3) {
				j = work_c[0];
			} else {
				work_rnd[1] = 0x0f;
				work_rnd[0] = 0x00;
				i = getrnd() * 2;//getrndは２～３０だけど、２ずつで返す。
				
				work_a[0] = i;
				j = x + work_a[0];
			}

			// A random draw that lands on an empty pair just loops and draws again.
			if (kind_work[j] != 0) {
				
				if (kind_work[j + 1] < 256) {

					//すでに仲間になったキャラがいた場合は次のキャラを見に行く
					if (get_flag_atai(kind_work[j + 1]) >= 8) {
						// A class whose flag is already at 8 or more is removed from the block and
						// not offered again.
						kind_work[j] = 0;
						continue;
					}
				}
				//新しい独自のキャラのほうが番号が大きかったら
				else 
				{
					//アザール
					if (kind_work[j + 1] - 0xCBu == 203 && get_new_flag_atai(203) >= 8)
					{
						kind_work[j] = 0;
						continue;
					}
					//グリーズグリーズ
					else if (kind_work[j + 1] - 0xCBu == 204 && get_new_flag_atai(205) >= 8)
					{
						kind_work[j] = 0;
						continue;					
					}
				}
				
				// The pair is consumed before the duplicate check, so a duplicate is dropped for
				// the rest of this selection.
				kind_work[j] = 0;
		
				//候補に同じ皇帝がふくまれてる時の再抽選ルーチン
				if (work_counter != 0) {
					i = work_counter;
					int num = 0;
					while (true) {
						// Compares against the classes already recorded in work01 for earlier
						// candidates.
						if (work01[i - 1] == kind_work[j + 1]) {
							kind_work[j] = 0;
							num = 1;
							Debug.Log("候補と同じ皇帝は選ばれない:"+kind_work[j + 1]+" "+Menu.GetClassName(kind_work[j + 1]-0xCB));
							break;
						}
						i--;
						if (i == 0) {
							break;
						}
					}
					if (num != 0) {
						continue;
					}
				}

				// Records the class for this candidate slot so that later draws can reject it.
				work01[work_counter] = kind_work[j + 1];
				
				//皇帝を選んでいる
				Debug.Log("選ばれたクラス "+work_counter+":"+kind_work[j + 1]+" "+Menu.GetClassName(kind_work[j + 1]-0xCB));
				
				return j;
			}
		}
	}
	
	/// <summary>
	/// Counts the non-empty pairs among the 16 at y, y + 2 and so on up to y + 30. It leaves the
	/// index of the last one in work_c[0], which get_rnd_kind_flag reads right away.
	/// </summary>
	public int getkosuu (int y)
	{
		work_a[0] = 0;
		for(int j=0;j<16;j++)
		{
			if(kind_work[j*2 + y]!=0)
			{
				work_a[0]++;
				work_c[0] = j*2 + y;
			}
		}
		
		return work_a[0];
	}
	
	public int what_emp_flag (int no)
	{
		// For example, ID 61 tests bit 5, mask 0x20, of partydata[704]. The result is non-zero if
		// the bit is set.
		return Work.partydata[697 + (no / 8)] & (1 << (no & 7));
	}
	
	public void look_world_only ()
	{
		mess_adrs++;
		// Reads a position byte and a wait byte. This handler does not call increment_adrs itself.
		world_jump_pos_sub  = mestbl[mess_type][mess_adrs] & 0xff;
		mess_adrs++;
		look_wait = mestbl[mess_type][mess_adrs] & 0xff;
		select_worldmap_look();
	}
	
}//Classs
