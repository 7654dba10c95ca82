/*
 * Carries out the field actions that an event code in ivent_no asks for: messages, battles, music,
 * sounds, item and money pickups, the menu, screen rebuilds and jumps to the world map. Most
 * handlers first clear ivent_sw so the pending event is used up, then pass control to
 * message_start, battle_proc_set or a fade plus exevt_proc_set. move_man_auto_sub reads a scripted
 * movement stream through get_move_data and keeps its place with man_road_ofs, man_road_sw and
 * man_road_loop. people_data_to_savedata packs the people array into Work.partydata.
 * select_chiikimap is a per-frame state machine keyed on exevt_proc[1] that runs the area and
 * world maps and sets ivent_no when the player picks a destination.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public partial class Core
{
	public void its_message_ivent()
	{
		// The low 5 bits of ivent_no[0] become the high byte and ivent_no[1] the low byte; for
		// example {0x23, 0x10} gives 3*256+16 = 784. The value is left in work_a[0] before
		// message_start runs.
		work_a[0] = ((ivent_no[0] & 31) * 256 + ivent_no[1]);
		if (ivent_people != NEWIVENT_DEBUG)
		{
			// Only when bit value 4 of people_condition is clear does the person turn. XOR 1 swaps
			// 0 with 1 and 2 with 3, so a man_direction of 2 makes the person face 3.
			if ((people[ivent_people].people_condition & 4) == 0)
			{
				people[ivent_people].people_direction = (man_direction ^ 1);
			}
			people[ivent_people].people_baisoku_flag = 0;
		}
		ivent_sw = 0;
		message_start();
	}

	public void its_debug_message()
	{
	}

	/// <summary>
	/// Stores kind 0 and the battle number from ivent_no[1], plays the entry sound and calls
	/// into_btl before battle_proc_set(0). special_battle below uses kind 1 and skips the sound and
	/// into_btl.
	/// </summary>
	public void normal_battle()
	{
		ivent_sw = 0;
		ivent_stop_flag = 1;
		Main.battle.event_kind = 0;
		Main.battle.event_num = ivent_no[1];
		sound_effect(battle_in_sound);
		into_btl();
		battle_proc_set(0);
	}

	public void special_battle()
	{
		ivent_sw = 0;
		ivent_stop_flag = 1;
		Main.battle.event_kind = 1;
		Main.battle.event_num = ivent_no[1];
		// set_flag_atai takes its target from work_a[0], so 73 is stored first; this only happens
		// for battle numbers 134 and 135.
		if ((ivent_no[1] == 134 || ivent_no[1] == 135))
		{
			work_a[0] = 73;
			set_flag_atai(1);
		}
		battle_proc_set(1);
	}

	public void call_pause()
	{
		ui_field.ChangeTexturePause(1);
		pause_flg = 1;
	}

	public void call_menu()
	{
		// When BGM slot 1 holds track 17 or 30, that track is saved in tono_proc[2] and the music
		// fades over 150. The screen fade of 150 happens in every case.
		set_work_save();
		fade_now = 1;
		Main.menu.menu_type = 0;
		tono_proc_set();
		if ((Sound.bgmwork[1] == 17 || Sound.bgmwork[1] == 30))
		{
			tono_proc[2] = Sound.bgmwork[1];
			Sound.setFade(150);
		}
		Sys.setFade(150);
	}

	public void call_menu_end()
	{
		// once_make_screen rebuilds the map and starts the fade-in; call_menu_end2 is the step
		// that releases movement afterwards.
		power_fade = NEWIVENT_DEBUG;
		once_make_screen();
	}

	public void call_menu_end2()
	{
		// once_make_screen_end sets man_cant_move to 0. This clears every hold added by earlier
		// increments, not just one.
		once_make_screen_end();
		man_down_now[0] = 0;
		man_down_now[1] = 0;
		man_down_now[2] = 0;
		attribute_check_flag = 1;
		set_mans_speed();
	}

	public void once_make_screen()
	{
		once_make_screen2();
		fade_in_set();
	}

	public void once_make_screen_end()
	{
		man_cant_move = 0;
	}

	public void once_make_screen2()
	{
		// Clears latched input and the pending event switch so nothing pressed before the rebuild
		// is acted on afterwards.
		joy_data[0] = 0;
		joy_data[1] = 0;
		key_is_what = 0;
		proc_nmi = 0;
		ivent_sw = 0;
		// While man_cant_move is nonzero, move_man_auto_sub returns at once, so scripted movement
		// pauses until once_make_screen_end resets it.
		man_cant_move++;
		map_screen_set_up();
		map_screen_set_up_sc2();
		// The message window work is reset only when dash_flag is 0. its_move_ive does the same
		// reset in every case.
		if (dash_flag == 0)
		{
			init_window_work();
			w_size_y[0] = 0;
			w_size_y[1] = 0;
		}
		return;
	}

	public void change_music()
	{
		ivent_sw = 0;
		// Work.partydata[679] holds the last track requested here. A repeated request sends no
		// sound commands, but effect_max still runs.
		if (Work.partydata[679] != ivent_no[1])
		{
			// Two commands pass through Work.sound and velsatec_routine: first one with code
			// NEWIVENT_CHECK_CONTENTS, then code 16 with the new track in sound[1].
			Work.sound[0] = NEWIVENT_CHECK_CONTENTS;
			velsatec_routine();
			Work.sound[2] = NEWIVENT_DEBUG;
			Work.sound[1] = ivent_no[1];
			Work.partydata[679] = ivent_no[1];
			Work.sound[0] = 16;
			velsatec_routine();
		}
		effect_max();
		return;
	}

	public void ring_sound()
	{
		ivent_sw = 0;
		sound_effect(ivent_no[1]);
		return;
	}

	public void get_item_routine()
	{
		// The item number goes both to get_item_num and to koukan_work[16]; the fixed value in
		// work_a[0] is what message_start receives.
		get_item_num = ivent_no[1];
		koukan_work[16] = ivent_no[1];
		ivent_sw = 0;
		work_a[0] = 2049;
		message_start();
	}

	public void get_money_routine()
	{
		ivent_sw = 0;
		get_gold = ivent_no[1];
		work_a[0] = 2051;
		message_start();
	}

	/// <summary>
	/// Both look_world_by_y_bom and world_jump lock movement, fade out and choose an exevt mode.
	/// select_chiikimap tests exevt_proc[0] against 1, 2 and 3 and treats any other value as the
	/// interactive area map.
	/// </summary>
	public void look_world_by_y_bom()
	{
		ivent_sw = 0;
		man_cant_move++;
		fade_in_out_flag = 0;
		fade_out_set();
		exevt_proc_set(3);
	}

	public void world_jump()
	{
		ivent_sw = 0;
		man_cant_move++;
		world_jump_pos = ivent_no[1];
		fade_in_out_flag = 0;
		fade_out_set();
		exevt_proc_set(0);
	}

	/// <summary>
	/// Sets up a map transfer. The map is rebuilt, dash_flag is cleared and the message window is
	/// reset without condition before move_ivent_routine runs.
	/// </summary>
	public void its_move_ive()
	{
		fade_in_out_flag = NEWIVENT_DEBUG;
		power_fade = NEWIVENT_DEBUG;
		man_cant_move++;
		map_screen_set_up();
		map_screen_set_up_sc2();
		dash_flag = 0;
		init_window_work();
		w_size_y[0] = 0;
		w_size_y[1] = 0;
		move_ivent_routine();
	}

	public void debug_nendai_jump()
	{
		ivent_sw = 0;
		work_a[0] = 3231;
		message_start();
	}

	public void move_man_auto()
	{
		move_man_auto_sub();
	}

	/// <summary>
	/// Runs once per call. It returns 1 while waiting and for speed, work-write and no-op commands,
	/// and 0 otherwise.
	/// </summary>
	private int move_man_auto_sub()
	{
		if ((man_cant_move != 0))
		{
			return 0;
		}
		if ((man_move_wait != 0))
		{
			// Wait counts drop by 2 on each call. A wait byte 0x85 stores 5*2 = 10, so the script
			// pauses for 5 calls.
			man_move_wait -= 2;
			if ((man_move_wait <= 0))
			{
				man_move_wait = 0;
			}
			else
			{
				return 1;
			}
		}
		if ((man_road_sw == 0))
		{
			return 0;
		}
		// A step is not started while the map is scrolling or the man is between tiles; otherwise
		// the new key would override a move in progress.
		int eax = map_scrol_flag_v;
		eax |= map_scrol_flag_h;
		eax |= man_move_flag_h;
		eax |= man_move_flag_v;
		if ((eax != 0))
		{
			return 0;
		}
		non_set_dir_flag = 0;
		// man_road_sw counts the remaining steps of the current move. While it stays nonzero after
		// this decrement, the previous move code is repeated.
		man_road_sw--;
		if ((man_road_sw != 0))
		{
			move_same_move();
			return 0;
		}
		do
		{
			eax = get_move_data(man_road_no, man_road_ofs);
			// NEWIVENT_DEBUG ends the script, and a zeroed man_road_sw keeps later calls idle.
			if ((eax == NEWIVENT_DEBUG))
			{
				man_road_sw = 0;
				return 0;
			}
			if (((eax & 128) != 0))
			{
				man_move_wait = (eax & 127) * 2;
				// The increment undoes the decrement above so the script stays active after the
				// wait.
				man_road_sw++;
				man_road_ofs++;
				return 1;
			}
			// Loop control: a nonzero low 6-bit count opens a loop at the next byte, and a zero
			// count closes it. With a count of 3, the end byte leaves 2 and then 1 and jumps back
			// each time, and 0 falls through, so the body runs 3 times.
			if (((eax & EXEVT_put_hikari) != 0))
			{
				eax &= 63;
				if ((eax == 0))
				{
					man_road_loop--;
					if ((man_road_loop != 0))
					{
						man_road_ofs = man_road_ofs_st;
					}
					else
					{
						man_road_ofs++;
					}
				}
				else
				{
					man_road_loop = eax;
					man_road_ofs++;
					man_road_ofs_st = man_road_ofs;
				}
				continue;
			}
			break;
		} while (true);
		int edx = get_move_data(man_road_no, man_road_ofs + 1);
		// Codes from 32 upward raise an event: 37 followed by 0x40 gives ivent_no {5, 0x40}. Two
		// bytes are used, and the event runs once ivent_sw is seen.
		if ((eax >= 32))
		{
			ivent_no[0] = (eax - 32);
			ivent_no[1] = (edx);
			ivent_sw = 1;
			man_road_sw++;
			man_road_ofs++;
			man_road_ofs++;
			return 0;
		}
		int ecx = get_move_data(man_road_no, man_road_ofs + 2);
		int esi = 0;
		// Byte lengths are 1 for facing, speed, jump and no-op codes, 2 for moves, 3 for code 21
		// and 4 for code 22. man_road_ofs must advance by exactly these lengths or later bytes are
		// misread.
		switch (eax)
		{
			case 0:
			case 1:
			case 2:
			case 3:
				direction_chan_only(eax);
				break;
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
				move_human_x(eax, edx);
				break;
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
				chng_move_speed(eax);
				esi = 1;
				break;
			case 21:
				its_set_kaukan_1(edx, ecx);
				esi = 1;
				break;
			case 22:
				its_set_kaukan_2(edx, ecx, get_move_data(man_road_no, man_road_ofs + 3));
				esi = 1;
				break;
			case 23:
				obj_jump_dir();
				break;
			case 24:
				obj_jump_dir_here();
				break;
			case 25:
			case 26:
			case 27:
			case 28:
				move_human_x_non_dir(eax, edx);
				break;
			case 29:
			case 30:
			case 31:
				non_comm_sa();
				esi = 1;
				break;
		}
		return esi;
	}
	public void non_comm_sa()
	{
		man_road_sw++;
		man_road_ofs++;
	}

	public void direction_chan_only(int n)
	{
		man_direction = (n & 3);
		man_road_sw++;
		man_road_ofs++;
	}

	/// <summary>
	/// The step count is taken from n2. A count of 3 moves once now, repeats on the next two
	/// advancing calls, and on the call after that reads the next command. Codes 4 to 15 use
	/// auto_move_tbl entries 0 to 11.
	/// </summary>
	public void move_human_x(int n, int n2)
	{
		man_road_sw = (n2);
		man_road_ofs++;
		man_road_ofs++;
		man_move_code = (auto_move_tbl[(int)(n - 4)]);
		move_same_move();
	}

	public void move_same_move()
	{
		// Bit value 16 of the move code goes to non_set_dir_flag and the other bits become
		// human_key; for example 0x13 gives 16 and 3.
		non_set_dir_flag = (man_move_code & 16);
		human_key = (man_move_code & 239);
	}

	public void move_human_x_non_dir(int n, int n2)
	{
		man_road_sw = (n2);
		man_road_ofs++;
		man_road_ofs++;
		// Codes 25 to 28 use auto_move_tbl entries 12 to 15.
		man_move_code = (auto_move_tbl[(int)(n - 13)]);
		move_same_move();
	}

	public void obj_jump_dir()
	{
		man_road_sw++;
		man_road_ofs++;
		jump_flag = 16;
		nagasare_flag = 1;
		// Facing 0 to 3 uses the same auto_move_tbl entries as move codes 4 to 7.
		move_direction = (auto_move_tbl[man_direction & 3]);
		human_key = (auto_move_tbl[man_direction & 3]);
	}

	public void obj_jump_dir_here()
	{
		man_road_sw++;
		man_road_ofs++;
		jump_flag = 16;
		nagasare_flag = 1;
		// A jump in place also sets a wait of 20, which holds the script for 10 calls.
		man_move_wait = 20;
		move_direction = 0;
		human_key = 0;
	}

	public void chng_move_speed(int n)
	{
		set_mans_speed_once(n - 16);
		man_road_sw++;
		man_road_ofs++;
	}

	public void its_set_kaukan_1(int n2, int n3)
	{
		koukan_work[n2] = n3;
		man_road_sw++;
		man_road_ofs++;
		man_road_ofs++;
		man_road_ofs++;
	}

	public void its_set_kaukan_2(int n2, int n3, int n4)
	{
		koukan_work[n2] = n3;
		koukan_work[n2 + 1] = n4;
		man_road_sw++;
		man_road_ofs++;
		man_road_ofs++;
		man_road_ofs++;
		man_road_ofs++;
	}

	/// <summary>
	/// Scans all 32 people slots and writes each kept person into the next 24-value record starting
	/// at Work.partydata[794]. work_w counts only the records written.
	/// </summary>
	public void people_data_to_savedata()
	{
		int work_ofs;
		int work_w = work_ofs = 0;
		do
		{
			// The record is first marked with NEWIVENT_DEBUG. A skipped person leaves the marker
			// in place and does not advance work_w, so the next kept person overwrites it.
			Work.partydata[794 + 24 * work_w] = NEWIVENT_DEBUG;
			if ((people[work_ofs].people_condition == NEWIVENT_DEBUG))
			{
				work_ofs++;
				continue;
			}
			int work_b = people[work_ofs].people_ori_number;
			// People whose ori number is 128 or more are not saved.
			if ((work_b >= 256 / 2))
			{
				work_ofs++;
				continue;
			}
			Work.partydata[794 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].people_condition;
			Work.partydata[795 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].ori_people_move_timing;
			Work.partydata[796 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].people_direction;
			Work.partydata[797 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].peo_num_col_atr_up / 256;
			Work.partydata[811 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].peo_num_col_atr_down / 256;
			Work.partydata[812 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].peo_num_col_atr_sp;
			// The special value is split over two slots: one masked with NEWIVENT_DEBUG and one
			// divided by 256.
			Work.partydata[813 + 24 * work_w] = (work_b & NEWIVENT_DEBUG);
			Work.partydata[814 + 24 * work_w] = (work_b / 256);
			int eax = people[work_ofs].people_move_pat;
			work_b = people[work_ofs].people_x;
			// Pixel positions are saved as tiles by dividing by 16. For these move patterns,
			// directions 0 and 3 add 15 first so the division rounds up: x = 40 facing 0 stores
			// 55/16 = 3 instead of 2. The y adjustment applies only to NEWIVENT_TSUIOKU_ITEMCHECK.
			if (eax == NEWIVENT_TSUIOKU_ITEMCHECK || eax == 11)
			{
				int[] addtbl = { 16 - 1, 0, 0, 16 - 1 };
				work_b += (addtbl[people[work_ofs].people_direction & 3]);
			}
			Work.partydata[798 + 24 * work_w] = (work_b / 16);
			work_b = people[work_ofs].people_y;
			if (eax == NEWIVENT_TSUIOKU_ITEMCHECK)
			{
				int[] addtbl = { 16 - 1, 0, 0, 16 - 1 };
				work_b += (addtbl[people[work_ofs].people_direction & 3]);
			}
			Work.partydata[799 + 24 * work_w] = (work_b / 16);
			work_b = people[work_ofs].people_add_plus;
			Work.partydata[800 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].people_speed_count;
			Work.partydata[801 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].people_move_pat;
			Work.partydata[802 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].people_move_ofs;
			Work.partydata[803 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].people_move_count;
			Work.partydata[804 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].people_move_tbl_num;
			Work.partydata[805 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].people_id;
			Work.partydata[806 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].people_original_id;
			Work.partydata[807 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].people_obj_no;
			Work.partydata[808 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].people_obj_put_type;
			Work.partydata[815 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].yotte_mode[0];
			Work.partydata[809 + 24 * work_w] = (work_b);
			work_b = people[work_ofs].yotte_mode[1];
			Work.partydata[810 + 24 * work_w] = (work_b);
			work_w++;
			work_ofs++;
		}
		while (work_ofs < 32);
	}

	public void put_moji2()
	{
		int al = work_a[0];
		// Codes of 8192 and above are brought down by 7936, so 8200 becomes 264.
		if ((al >= 8192)) al -= 7936;
		if ((select_switch != 0))
		{
			// While a selection is being recorded, the first character stores the line address as
			// cursor_y plus 4096 per window. Up to 32 characters per choice are kept in
			// select_work.
			if ((select_work_cnt == 0))
			{
				select_adrs[select_count - 1] = (cursor_y[wind_which] + wind_which * 4096);
			}
			if ((select_work_cnt < 32))
			{
				select_work[select_count - 1][select_work_cnt++] = (al);
			}
		}
		if ((al == NEWIVENT_NPCADDID))
		{
		}
		else
		{
			meswin[wind_which].drawFont(al, cursor_x[wind_which], cursor_y[wind_which], 3);
			// The pen moves right by the width of the glyph at position al in the font table,
			// converted to screen units.
			cursor_x[wind_which] += Sys.get_new_screen_x(GS.StrDot(Window.fonttbl.Substring(al, 1)));
		}
	}

	public void ten_sub_work()
	{
	}

	public void roll_00_sa()
	{
	}

	public void roll_04_sa()
	{
	}

	public void roll_06_sa()
	{
	}

	public void roll_08_sa()
	{
	}

	public void roll_0a_sa()
	{
	}

	public void roll_0c_sa()
	{
	}

	public void roll_0e_sa()
	{
	}

	public void set_tenwork_ok()
	{
	}

	public void put_work_h_bg_pos()
	{
	}

	public void put_font_map()
	{
	}

	public void pat_change_sa()
	{
	}

	public void change_0_1()
	{
	}

	public void put_work_half_head()
	{
	}

	public void put_work_half_tail()
	{
	}

	public void get_use_possible()
	{
	}

	public void cls_work_head()
	{
	}

	public void cls_work_tail()
	{
	}

	public void select_chiikimap_look()
	{
		fade_in_out_flag = 0;
		fade_out_set();
		exevt_proc_set(2);
	}

	public void world_open()
	{
	}

	public void world_close()
	{
	}

	public void select_worldmap_look()
	{
		fade_in_out_flag = 0;
		fade_out_set();
		exevt_proc_set(1);
	}

	public void select_world_map()
	{
	}

	/// <summary>
	/// The first loop runs k from 0 to 15 and the second from 0 to 12. Each area row sets the flag
	/// whose number is in column 0, with work_a[0] passing the number to set_flag_atai.
	/// </summary>
	public void debug_open_area()
	{
		int k = 0;
		do
		{
			int i = 0;
			do
			{
				if (area_name_tbl[k][i * 10] == NEWIVENT_DEBUG) break;
				work_a[0] = area_name_tbl[k][i * 10];
				set_flag_atai(15);
				i++;
			}
			while (true);
		}
		while (k++ < 15);
		k = 0;
		do
		{
			work_a[0] = world_icon_tbl[k * 12];
			set_flag_atai(15);
		}
		while (k++ < 12);
	}

	private Rect get_world_map_obj_rect(int world_id, int obj_id)
	{
		// Column 9 holds an optional sprite id. With -1, a 150 by 36 box at the screen position
		// from columns 5 and 6 is used instead of the object rectangle.
		int spr_id = area_name_tbl[world_id][obj_id * 10 + 9];
		Rect r = new Rect(
			Sys.get_screen_x(area_name_tbl[world_id][obj_id * 10 + 5]),
			Sys.get_screen_y(area_name_tbl[world_id][obj_id * 10 + 6]),
			150,
			36);

		if (spr_id != -1)
		{
			r = Main.map.m_bg_map.GetObjectRect(spr_id);
		}

		return r;
	}

	public void select_chiikimap()
	{
		int k;
		int i;
		int a;
		int w;
		int lp;
		// State 0 waits for the fade-out to finish, then releases the field UI and picks the
		// starting state from the mode in exevt_proc[0].
		if (exevt_proc[1] == 0)
		{
			if (fade_out_sync() == 0)
			{
				if (ui_field != null)
				{
					ui_field.Relase();
					UiField.initPrevMap();
					ui_field = null;
				}

				proc_nmi = 2;
				m_world_look_only = false;
				if (exevt_proc[0] == 1)
				{
					m_world_look_only = true;
					b_trig_event = 65535;
					world_r_mode = 0;
					// world_jump_pos_sub keeps the world index in its high nibble and an area
					// entry in its low nibble. A low nibble of 15 means no area is preselected,
					// and putcur_no takes the world index.
					world_jump_pos_sub |= 15;
					now_world_name = 0;
					cursor_ivent_no = 65535;
					putcur_no = (world_jump_pos_sub / 16);
					exevt_proc[1] = 110;
					if ((mess_flag == 1))
					{
						meswin[0].w = 0;
						w_size_y[0] = 0;
						meswin[1].w = 0;
						w_size_y[1] = 0;
					}
				}
				else if (exevt_proc[0] == 3)
				{
					Sys.setSoftLabel(0, -1);
					Sys.setSoftLabel(1, 5 - 1);
					b_trig_event = 65535;
					world_r_mode = 0;
					// Mode 3 opens the interactive world map at world 0 with no area preselected.
					world_jump_pos = 16 - 1;
					world_jump_pos_sub = 16 - 1;
					now_world_name = 0;
					cursor_ivent_no = 65535;
					putcur_no = (world_jump_pos_sub / 16);
					exevt_proc[1] = 110;
					if ((mess_flag == 1))
					{
						meswin[0].w = 0;
						w_size_y[0] = 0;
						meswin[1].w = 0;
						w_size_y[1] = 0;
					}
					if (Sys.file[191].img == null)
					{
					}
				}
				else if (exevt_proc[0] == 2)
				{
					m_world_look_only = true;
					b_trig_event = 65535;
					world_r_mode = 0;
					world_jump_pos_sub = world_jump_pos;
					exevt_proc[1] = 10;
					if ((mess_flag == 1))
					{
						meswin[0].w = 0;
						w_size_y[0] = 0;
						meswin[1].w = 0;
						w_size_y[1] = 0;
					}
				}
				else
				{
					Sys.setSoftLabel(0, 18 - 1);
					Sys.setSoftLabel(1, 5 - 1);
					b_trig_event = 65535;
					world_r_mode = 1;
					world_jump_pos_sub = world_jump_pos;
					exevt_proc[1] = 10;
				}
			}
		}
		else
		{
			if (exevt_proc[1] == 10)
			{
				// The preselected entry is taken from area_icon_tbl. It falls back to 0 when the
				// low nibble is 15, when the entry is 6, or when the entry's high nibble names a
				// different world.
				w_cursor_sw = (world_jump_pos_sub & 16 - 1);
				if (w_cursor_sw == 16 - 1)
				{
					w_cursor_sw = 0;
				}
				else
				{
					w_cursor_sw = (area_icon_tbl[world_jump_pos_sub / 16][w_cursor_sw * 7 + 5]);
					if ((w_cursor_sw == 6))
					{
						w_cursor_sw = 0;
					}
					if (((w_cursor_sw / 16) != (world_jump_pos_sub / 16)))
					{
						w_cursor_sw = 0;
					}
					w_cursor_sw &= 16 - 1;
				}
				k = world_jump_pos_sub / 16;
				lp = 0;
				// lp counts the area rows up to the NEWIVENT_DEBUG terminator.
				do
				{
					if (area_name_tbl[k][lp * 10] == NEWIVENT_DEBUG) break;
					lp++;
				}
				while (true);
				// Column 8 gives the display order. Starting from the cursor's order, the loop
				// looks for the first row whose flag (column 0) has the bit in column 1 set,
				// wrapping past lp. After more than lp tries, autoCancel hides the cursor and
				// blocks selection.
				a = area_name_tbl[k][w_cursor_sw * 10 + 8];
				int count = 0;
				autoCancel = 0;
				while (true)
				{
					if (a >= lp)
					{
						a = 0;
					}
					Debug.Log("i =" + a);
					w = i = 0;
					do
					{
						if (area_name_tbl[k][i * 10 + 8] == a)
						{
							w = i;
							break;
						}
					}
					while (i++ < lp - 1);
					i = area_name_tbl[k][w * 10];
					count++;
					if ((get_flag_atai(i) & area_name_tbl[k][w * 10 + 1]) == 0)
					{
						a++;
						if (count > lp)
						{
							autoCancel = 1;
							break;
						}
					}
					else
					{
						w_cursor_sw = w;
						cursor_cnt = 256;
						break;
					}
				}
				init_japan_vram_sa(world_jump_pos_sub);
				world_size = NEWIVENT_TSUIOKU_TO_C;
				nmi_on();
				now_world_name = 0;
				cursor_ivent_no = 65535;
				check_cursor();
				put_cursor();
				Sys.setFade(-250);
				exevt_proc[1] = 20;
				cursor_cnt = 0;
			}
			else
			{
				if (exevt_proc[1] == 20)
				{
					// The map grows by PEOPLE_MAX each frame, and input is handled only once it is
					// full and the fade has ended.
					world_size += PEOPLE_MAX;
					if ((world_size > NEWIVENT_CHECK_CONTENTS))
					{
						world_size = NEWIVENT_CHECK_CONTENTS;
					}
					drawWorld(world_size);
					if ((world_size != NEWIVENT_CHECK_CONTENTS))
					{
						return;
					}
					k = world_jump_pos_sub / 16;

					if (autoCancel == 0)
					{
						Rect area_rect = get_world_map_obj_rect(k, w_cursor_sw);
						m_world_cursor.Draw(area_rect.center.x + 8, area_rect.center.y - 40 - 25);

						int msg_id = area_name_msg_id_tbl[k][w_cursor_sw];
						string name;
						if (msg_id == -1)
						{
							// An entry without its own message id shows menu message 119.
							name = MsgDataManager.GetMenuMsg(2, 119);
						}
						else
						{
							name = MsgDataManager.GetMenuMsg(2, msg_id);
						}

						int da = 8;
						int cx = -25;
						da += Sys.get_screen_x(area_name_tbl[k][w_cursor_sw * 10 + 3]);
						cx += Sys.get_screen_y(area_name_tbl[k][w_cursor_sw * 10 + 4]);
						GS.DrawString(name, da, cx, 6000, Color.white, GS.FontEffect.SHADOW);
					}

					cursor_cnt += 32;
					cursor_ivent_no = area_name_tbl[k][w_cursor_sw * 10 + 7];
					if ((Sys.fadeflg))
					{
						return;
					}
					lp = 0;
					do
					{
						if (area_name_tbl[k][lp * 10] == NEWIVENT_DEBUG) break;
						lp++;
					}
					while (true);
					string btn_id = InputManager.get_button_name_touch_up(0);

					bool sel_back = btn_id == "BID_WLD_BACK";
					bool sel_enter = btn_id == "BID_WLD_ENTER";
					bool sel_exit = btn_id == "BID_WLD_CLOSE";

					int stick_input = InputManager.GetMenuInput(false);

					// 目的地にタッチ
					if (btn_id.IndexOf("ID_WLD_") == 0)
					{
						int touch_id = System.Convert.ToInt32(btn_id.Substring(7));

						if (w_cursor_sw == touch_id)
						{
							sel_enter = true;
						}
						else
						{
							w_cursor_sw = touch_id;
						}
					}

					// Look-only modes take no input and leave when look_wait runs out.
					if (world_r_mode == 0 && exevt_proc[0] != 3)
					{
						look_wait--;
						if ((look_wait <= 0))
						{
							its_outworld();
							exevt_proc[1] = 900;
						}
					}
					else
					{
						// Previous and next move through display order, skipping locked rows. The
						// search ends because autoCancel 0 means at least one row is unlocked.
						if ((Sys.checkKey2(2, 131072) || stick_input == 131072 || Sys.checkKey2(2, 65536) || stick_input == 65536) && (autoCancel == 0))
						{
							k = world_jump_pos_sub / 16;
							a = area_name_tbl[k][w_cursor_sw * 10 + 8];
							while (true)
							{
								a--;
								if (a < 0) a = lp - 1;
								w = i = 0;
								do
								{
									if (area_name_tbl[k][i * 10 + 8] == a)
									{
										w = i;
										break;
									}
								}
								while (i++ < lp - 1);
								i = area_name_tbl[k][w * 10];
								if ((get_flag_atai(i) & area_name_tbl[k][w * 10 + 1]) == 0) continue;
								w_cursor_sw = w;
								cursor_cnt = 256;
								break;
							}
						}
						else if ((Sys.checkKey2(2, 524288) || stick_input == 524288 || Sys.checkKey2(2, 262144) || stick_input == 262144) && (autoCancel == 0))
						{
							k = world_jump_pos_sub / 16;
							a = area_name_tbl[k][w_cursor_sw * 10 + 8];
							while (true)
							{
								a++;
								if (a >= lp) a = 0;
								w = i = 0;
								do
								{
									if (area_name_tbl[k][i * 10 + 8] == a)
									{
										w = i;
										break;
									}
								}
								while (i++ < lp - 1);
								i = area_name_tbl[k][w * 10];
								if ((get_flag_atai(i) & area_name_tbl[k][w * 10 + 1]) == 0) continue;
								w_cursor_sw = w;
								cursor_cnt = 256;
								break;
							}
						}
						else if (((Sys.checkKey2(1, 1048577)) || (stick_input == 1048577) || sel_enter) && (autoCancel == 0))
						{
							// cursor_ivent_no 65535 means the entry has no event. Otherwise the
							// low part becomes ivent_no[0] and the part from 256 up becomes
							// ivent_no[1].
							if ((world_r_mode != 0) && (cursor_ivent_no != 65535))
							{
								ivent_no[0] = (cursor_ivent_no & NEWIVENT_DEBUG);
								ivent_no[1] = (cursor_ivent_no / 256);
								fade_out_skip_flag = 1;
								ivent_sw = 1;
								if ((ivent_no[0] >= 16 && ivent_no[0] < 22))
								{
									map_scrol_flag_h = 0;
									map_scrol_flag_v = 0;
									human_key = 0;
								}
								// Code 26 switches to another area map through state 800 instead
								// of leaving.
								if ((ivent_no[0] == 26))
								{
									ivent_sw = 0;
									world_jump_pos_sub = ivent_no[1];
									fade_out_world();
									Sys.setFade(250);
									exevt_proc[1] = 800;
								}
								else
								{
									its_outworld();
									exevt_proc[1] = 900;
								}
							}
						}
						else if ((Sys.checkKey2(1, 4194304)) || sel_exit || Input.GetKeyUp(KeyCode.Escape))
						{
							autoCancel = 0;
							// Cancel brings back the event that opened the map, held in
							// b_trig_event.
							ivent_no[0] = (b_trig_event & NEWIVENT_DEBUG);
							ivent_no[1] = (b_trig_event / 256);
							Debug.Log("b_trig_event:" + Convert.ToString(b_trig_event, 16));
							// ワールドマップ操作中はバグ防止の為、目的地にキャンセルで戻るようにする
							if (b_trig_event == 0xb004) {
								// ★特殊処理: メルーお墓は砂漠に飛ばす
								ivent_no[0] = 0x10;
								ivent_no[1] = 0xA0;
								Debug.Log("超特殊処理:メルー砂漠へ");
							}
							ivent_sw = 1;
							fade_out_skip_flag = 1;
							map_scrol_flag_h = 0;
							map_scrol_flag_v = 0;
							human_key = 0;
							fade_out_world();
							its_outworld();
							exevt_proc[1] = 905;
						}
						else if ((Sys.checkKey2(1, 2097152)) || (sel_back))
						{
							fade_out_world();
							Sys.setFade(250);
							// Back leads to state 100, which shrinks the area map and then opens
							// the world map at state 110.
							exevt_proc[1] = 100;
						}
						else if ((Sys.checkKey2(1, 256)))
						{
							if (exevt_proc[0] == 3)
							{
								its_outworld();
								exevt_proc[1] = 900;
							}
						}
						else
						{
						}
					}
				}
				else
				{
					if (exevt_proc[1] == 100)
					{
						Sys.setSoftLabel(0, -1);
						Sys.setSoftLabel(1, 5 - 1);
						world_size -= PEOPLE_MAX;
						if ((world_size < 0))
						{
							world_size = 0;
						}
						drawWorld(world_size);
						if ((!Sys.fadeflg))
						{
							putcur_no = (world_jump_pos_sub / 16);
							exevt_proc[1] = 110;
						}
					}
					else
					{
						if (exevt_proc[1] == 110)
						{
							init_world_vram_sa(0);
							world_size = NEWIVENT_TSUIOKU_TO_C;
							now_world_name = 0;
							cursor_ivent_no = 65535;
							Sys.setFade(-250);
							exevt_proc[1] = 120;
						}
						else
						{
							if (exevt_proc[1] == 120)
							{
								world_size += PEOPLE_MAX;
								if ((world_size > NEWIVENT_CHECK_CONTENTS))
								{
									world_size = NEWIVENT_CHECK_CONTENTS;
								}
								// All 13 world masks are hidden, and then only the icon under the
								// cursor is shown, and only if its flag is set.
								for (w = 0; w < 13; w++)
								{
									Main.map.m_bg_map.set_mask_visible(g_tbl_world_mask_id[w], 0, 5000);
								}
								if ((g_tbl_world_mask_id[putcur_no] != -1))
								{
									i = world_icon_tbl[putcur_no * 12];
									if ((get_flag_atai(i) & world_icon_tbl[putcur_no * 12 + 1]) != 0)
									{
										Main.map.m_bg_map.set_mask_visible(g_tbl_world_mask_id[putcur_no], 3, 5000);
									}
								}
								drawWorld(world_size);
								if ((world_size != NEWIVENT_CHECK_CONTENTS))
								{
									return;
								}
								i = world_icon_tbl[putcur_no * 12];
								if ((get_flag_atai(i) & world_icon_tbl[putcur_no * 12 + 1]) != 0)
								{
								}
								if ((world_r_mode != 0) || (exevt_proc[0] == 3))
								{
									m_world_cursor.Draw(Sys.get_screen_x(world_icon_tbl[putcur_no * 12 + 6]) + 8, Sys.get_screen_y(world_icon_tbl[putcur_no * 12 + 7]) - 16 - MAP_ADJ_Y);
								}
								if ((Sys.fadeflg))
								{
									return;
								}
								string btn_id = InputManager.get_button_name_down();
								bool sel_exit = btn_id == "BID_WLD_CLOSE";
								bool sel_enter = btn_id == "BID_WLD_ENTER";
								bool sel_back = btn_id == "BID_WLD_BACK";

								int stick_input = InputManager.GetMenuInput(false);
								bool jump = false;

								if (world_r_mode == 0 && exevt_proc[0] != 3)
								{
									look_wait--;
									if ((look_wait <= 0))
									{
										its_outworld();
										exevt_proc[1] = 900;
									}
								}
								else if (Sys.checkKey2(2, 131072) || stick_input == 131072)
								{
									// Columns 8 to 11 of world_icon_tbl hold neighbour icons, and
									// NEWIVENT_DEBUG marks that there is none.
									a = world_icon_tbl[putcur_no * 12 + 8];
									if ((a != NEWIVENT_DEBUG))
									{
										putcur_no = a;
									}
								}
								else if (Sys.checkKey2(2, 524288) || stick_input == 524288)
								{
									a = world_icon_tbl[putcur_no * 12 + 9];
									if ((a != NEWIVENT_DEBUG))
									{
										putcur_no = a;
									}
								}
								else if (Sys.checkKey2(2, 65536) || stick_input == 65536)
								{
									a = world_icon_tbl[putcur_no * 12 + 10];
									if ((a != NEWIVENT_DEBUG))
									{
										putcur_no = a;
									}
								}
								else if (Sys.checkKey2(2, 262144) || stick_input == 262144)
								{
									a = world_icon_tbl[putcur_no * 12 + 11];
									if ((a != NEWIVENT_DEBUG))
									{
										putcur_no = a;
									}
								}
								else if ((Sys.checkKey2(1, 1048577)) || (sel_enter) || stick_input == 1048577)
								{
									jump = true;
								}
								else if ((Sys.checkKey2(1, 4194304)) || (sel_back) || Input.GetKeyUp(KeyCode.Escape))
								{
									fade_out_world();
									Sys.setFade(250);
									exevt_proc[1] = 800;
								}
								else if ((Sys.checkKey2(1, 256)) || sel_exit)
								{
									ivent_no[0] = (b_trig_event & NEWIVENT_DEBUG);
									ivent_no[1] = (b_trig_event / 256);
									// ワールドマップ操作中はバグ防止の為、目的地にキャンセルで戻るようにする
									if (b_trig_event == 0xb004) {
										// ★特殊処理: メルーお墓は砂漠に飛ばす
										ivent_no[0] = 0x10;
										ivent_no[1] = 0xA0;
										Debug.Log("超特殊処理:メルー砂漠へ");
									}
									ivent_sw = 1;
									fade_out_skip_flag = 1;
									map_scrol_flag_h = 0;
									map_scrol_flag_v = 0;
									human_key = 0;
									fade_out_world();
									its_outworld();
									exevt_proc[1] = 905;
								}
								else if (btn_id.IndexOf("ID_WLD_") == 0)
								{
									int touch_id = System.Convert.ToInt32(btn_id.Substring(7));

									if (putcur_no != touch_id)
									{
										putcur_no = touch_id;
									}
									else
									{
										jump = true;
									}
								}

								// 移動選択
								if (jump)
								{
									i = world_icon_tbl[putcur_no * 12];
									if ((get_flag_atai(i) & world_icon_tbl[putcur_no * 12 + 1]) != 0)
									{
										// The world index goes to the high nibble with area nibble
										// 0, and state 800 reopens the area map for that world.
										world_jump_pos = putcur_no * 16;
										world_jump_pos_sub = world_jump_pos;
										fade_out_world();
										Sys.setFade(250);
										exevt_proc[1] = 800;
									}
								}
							}
							else
							{
								if (exevt_proc[1] == 800)
								{
									Sys.setSoftLabel(0, 18 - 1);
									Sys.setSoftLabel(1, 5 - 1);
									world_size -= PEOPLE_MAX;
									if ((world_size < 0))
									{
										world_size = 0;
									}
									drawWorld(world_size);
									if ((!Sys.fadeflg))
									{
										exevt_proc[1] = 10;
									}
								}
								else
								{
									// After the shrink and fade, the map images and touch ids are
									// freed. Look-only mode 905 returns to the menu, an
									// interactive exit with a pending event runs its_move_ive, and
									// other cases rebuild the field and wait in state 910.
									if ((exevt_proc[1] == 900 || exevt_proc[1] == 905))
									{
										world_size -= PEOPLE_MAX;
										if ((world_size < 0))
										{
											world_size = 0;
										}
										drawWorld(world_size);
										if ((!Sys.fadeflg))
										{
											Sys.file[191].killImage();
											Sys.file[192].killImage();
											worldImageKill();
											remove_world_touch_id();
											if (world_r_mode == 0)
											{
												if ((exevt_proc[1] == 905))
												{
													Main.menu.menu_type = 0;
													tono_proc_set();
													exevt_flg = 0;
												}
												else
												{
													power_fade = NEWIVENT_DEBUG;
													once_make_screen();
													exevt_proc[1] = 910;
													Main.map.Redraw();
												}
											}
											else if ((ivent_sw != 0))
											{
												its_move_ive();
												Main.map.Redraw();
												exevt_flg = 0;
											}
											else
											{
												power_fade = NEWIVENT_DEBUG;
												once_make_screen();
												exevt_proc[1] = 910;
												Main.map.Redraw();
											}
										}
									}
									else if ((exevt_proc[1] == 910))
									{
										// Movement is released only after fade_in_sync reports 0,
										// and the paused message is resumed through
										// increment_adrs.
										if ((fade_in_sync() == 0))
										{
											once_make_screen_end();
											set_mans_speed();
											if ((mess_flag == 1)) increment_adrs();
											exevt_flg = 0;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	public void its_outworld()
	{
		// Starts a fade of 325 + 75 = 400. States 900 and 905 wait for it to finish.
		Sys.setFade(325 + 75);
		proc_nmi = 0;
	}

	public void put_cursor()
	{
	}

	public void check_cursor()
	{
	}
}
