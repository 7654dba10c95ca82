/*
 * Sets up a map's tile animation slots, drives a wavy table effect and two one-shot sprite
 * effects, and runs the text engine that prints messages from byte scripts. message_start either
 * pushes the running message onto message_stok or resets the window state, then message_r looks up
 * the start and end addresses in mestbl and arms mess_flag. Each message_lop call runs
 * message_lop2 repeatedly, and each run reads the byte at the static Core.mess_adrs. A byte below
 * 32 raises an event and stops the loop, bytes from 80 up print one character, and 32 to 79 run a
 * control code, with code 79 leading to a second table in sp_effect_code. Handlers share the
 * per-window cursor_x, cursor_y, kaigyo_flg and scrol_w_flag arrays indexed by wind_which, and
 * report through mess_loop whether another byte may be read in the same pass.
 */
using UnityEngine;
using System;

public partial class Core
{
	/// <summary>
	/// Builds the anime slots from the map's animetbl, which holds two values per entry, a type and
	/// a parameter; the type's range decides how the parameter is used. Entries that only set a
	/// value (effect and uneune types) or are unknown take no slot, so anime_kazu ends as the
	/// number of kept entries and can be lower than animecnt. A second pass may append flag
	/// entries, and a third pass overrides types from a party bitmask.
	/// </summary>
	public void set_sel_anime()
	{
		// Cleared first so it stays 0 unless an uneune entry is found; uneune_put reads it.
		this.uneune_switch = 0;
		this.anime_kazu = Main.map.maptbl.animecnt;

		int count = 0;
		int i = 0;
		int work2 = 0;

		// count is the next free slot and i the table entry; they differ once an entry has been
		// dropped.
		while (i < Main.map.maptbl.animecnt)
		{
			// The type is written into the slot before it is classified, so a dropped entry leaves
			// its type there until the next kept entry overwrites the slot.
			this.anime[count].anime_type = Main.map.maptbl.animetbl[i * 2];
			if ( this.anime[count].anime_type < Core.EXEVT_put_hikari)		// normal{0-63}
			{
				// type_and_case holds a speed and selection-count pair per type, so type 5 reads
				// indices 10 and 11.
				int aType = this.anime[count].anime_type;
				this.anime[count].anime_speed = Core.type_and_case[aType * 2];
				this.anime[count].anime_sel_kazu = Core.type_and_case[aType * 2 + 1];
				this.anime[count].anime_cell = Main.map.maptbl.animetbl[i * 2 + 1];
				this.anime[count].anime_counter = 0;
				this.anime[count].anime_speed_counter = 1;
				this.set_anime_data();
			}
			else if (this.anime[count].anime_type < EXEVT_put_hikari * 2)	// exevt_put_hikari{64-127}
			{
				// Fixed timing for this range: speed 10 and 6 selections, with the parameter kept
				// as a VRAM address instead of a cell.
				this.anime[count].anime_speed = 10;
				this.anime[count].anime_sel_kazu = 6;
				this.anime[count].anime_counter = 0;
				this.anime[count].anime_speed_counter = 1;
				this.anime[count].anime_vram_adrs = Main.map.maptbl.animetbl[i * 2 + 1];
			}
			else if (this.anime[count].anime_type < EXEVT_put_hikari * 2 + 32)	// color{128-159}
			{
				// Masking with 127 maps types 128 to 159 onto 0 to 31, so type 130 reads
				// type_and_color indices 4 and 5 as speed and VRAM address.
				int aType = this.anime[count].anime_type & 127;
				this.anime[count].anime_speed = Core.type_and_color[aType * 2];
				this.anime[count].anime_sel_kazu = 0;
				this.anime[count].anime_vram_adrs = Core.type_and_color[aType * 2 + 1];
				this.anime[count].anime_counter = 0;
				this.anime[count].anime_speed_counter = 1;
				// The parameter goes into anime_cgadd rather than the cell, and the second pass
				// uses it as this slot's flag key.
				this.anime[count].anime_cgadd = Main.map.maptbl.animetbl[i * 2 + 1];
				this.anime[count].anime_cell = -1;
			}
			else if (this.anime[count].anime_type < EXEVT_put_hikari * 3)	// effect{160-191}
			{
				int aType = this.anime[count].anime_type & 127;
				// Only type 161 sets after_effect_no; every other type in this range overwrites
				// door_effect_no, so with several such entries the last one wins.
				if ( this.anime[count].anime_type == 161)
					this.after_effect_no = Main.map.maptbl.animetbl[i * 2 + 1];
				else
					this.door_effect_no = Main.map.maptbl.animetbl[i * 2 + 1];
				// Like unknown types, this entry gives its slot back and lowers the total.
				this.anime_kazu--;
				count--;
			}
			else if (this.anime[count].anime_type < Core.NEWIVENT_CHECK_CONTENTS)	// uneune{192-239}
			{
				// Any uneune type clears both wave tables; 193 selects uneune_switch 2 and the
				// rest select 1, which uneune_put uses to pick its routine.
				this.cls_uneune_tbl();
				if (this.anime[count].anime_type != 193)
				{
					this.anime_kazu--;
					count--;
					this.uneune_switch = 1;
				}
				else
				{
					this.anime_kazu--;
					count--;
					this.uneune_switch = 2;
				}
			}
			else if (this.anime[count].anime_type == Core.NEWIVENT_CHECK_CONTENTS)	// event{240-255}
			{
				// Event entries keep their parameter in anime_cell for the second pass's search.
				this.anime[count].anime_cell = Main.map.maptbl.animetbl[i * 2 + 1];
			}
			else if (this.anime[count].anime_type == Core.NEWIVENT_SET_FLG)
			{
				this.anime[count].anime_cell = Main.map.maptbl.animetbl[i * 2 + 1];
			}
			else
			{
				// Unknown types drop out of the total and take no slot, so the next entry reuses
				// this slot.
				this.anime_kazu--;
				count--;
			}
			count++;
			i++;
		}

		// Second pass: each light or color slot (types 64 to 159) needs a matching event entry;
		// light slots use the fixed key 5 and color slots their anime_cgadd. A type-240 entry
		// matches when its cell divided by 32 equals the key, a type-241 entry when its cell
		// equals it. For a color slot with cgadd 3, a type-240 cell of 96 to 127 or a type-241
		// cell of 3 matches; otherwise a NEWIVENT_SET_FLG entry with cell 3 is appended at index
		// anime_kazu.
		count = 0;
		while (count < this.anime_kazu)
		{
			if (anime[count].anime_type >= 64 && anime[count].anime_type < 160) {
				int work = 0;
				if (Core.EXEVT_put_hikari * 2 > this.anime [count].anime_type) {
					work = 5;
				} else {
					work = this.anime [count].anime_cgadd;
				}
				// i is reused here as a not-found flag, 1 until a match is seen.
				i = 1;
				work2 = 0;
				while (work2 < this.anime_kazu) {
					if (this.anime [work2].anime_type == 240 && work == (this.anime [work2].anime_cell / 32)) {
						i = 0;
						break;
					} else if (this.anime [work2].anime_type == 241 && work == this.anime [work2].anime_cell) {
						i = 0;
						break;
					}
					work2++;
				}
				if (i == 1) {
					Debug.Log ("set_sel_anime add !!! " + work);
					// Appending raises anime_kazu, which is also the outer loop's bound, so
					// appended slots are visited too.
					this.anime [this.anime_kazu].anime_type = Core.NEWIVENT_SET_FLG;
					this.anime [this.anime_kazu].anime_cell = work;
					this.anime_kazu++;
				}
			}
			count++;
		}

		// Third pass: partydata bytes 912 and 913 form a 16-bit little-endian mask with one bit
		// per slot 0 to 15, and each set bit forces that slot's type to 8. For a mask of 5, slots
		// 0 and 2 become type 8. Slots are written by index whatever anime_kazu is.
		work2 = (Work.partydata[912] + Work.partydata[913] * 256);
		if (work2 != 0)
		{
			count = 0;
			while (count < 16)
			{
				if (0 < (work2 & 1))
				{
					this.anime[count].anime_type = 8;
				}
				work2 >>= 1;
				count++;
			}
		}
	}

	public void set_anime_data()
	{
	}

	/// <summary>
	/// Advances the wave effect: switch 0 does nothing, 2 runs uneune_put2, 3 runs
	/// set_uneune_work3, and any other value, including 1, runs set_uneune_work.
	/// </summary>
	public void uneune_put()
	{
		if (this.uneune_switch == 0)
		{
			return;
		}
		if (this.uneune_switch == 2)
		{
			this.uneune_put2();
		}
		else if (this.uneune_switch == 3)
		{
			this.set_uneune_work3();
		}
		else
		{
			this.set_uneune_work();
		}
	}
	
	/// <summary>
	/// Resets both step counters and gives each of the 15 three-value groups in uneune_tbl and
	/// uneune_tbl2 a first value of 0x90 and a second of 0.
	/// </summary>
	public void cls_uneune_tbl()
	{
		this.une_counter[0] = 0;
		this.une_counter[1] = 0;
		int loop = 0;
		while (loop < 15)
		{
			this.uneune_tbl[loop * 3 + 0] = 0x90;
			this.uneune_tbl[loop * 3 + 1] = 0;
			this.uneune_tbl[loop * 3 + 3] = 0;
			loop++;
		}

		loop = 0;
		while(loop < 15)
		{
			this.uneune_tbl2[loop * 3 + 0] = 0x90;
			this.uneune_tbl2[loop * 3 + 1] = 0;
			this.uneune_tbl2[loop * 3 + 3] = 0;
			loop++;
		}
	}
	
	public void set_uneune_work()
	{
	}

	public void uneune_put2()
	{
		this.set_uneune_work2();
	}

	/// <summary>
	/// une_counter[1] is a down-counter reloaded to 5, so une_counter[0] steps once every six calls
	/// and wraps from 15 to 0. Bit 7 (128) is set on the value stored at index 0x2a except on the
	/// call where the step counter has just wrapped to 0.
	/// </summary>
	public void set_uneune_work2()
	{
		int aCg;
		if (this.une_counter[1] != 0)
		{
			this.une_counter[1]--;
			aCg = this.une_counter[0] | 128;
		}
		else
		{
			this.une_counter[1] = 5;
			this.une_counter[0]++;
			this.une_counter[0] &= 15;
			aCg = this.une_counter[0];
			if (aCg != 0)
			{
				aCg |= 128;
			}
		}
		this.uneune_tbl[0x2a] = aCg;
		this.uneune_tbl2[0x2a] = aCg;
		// Subtraction binds tighter than |, so this is (16 - step) with bit 7 set; at step 3 index
		// 0 gets 141 and index 1 then gets 12.
		aCg = 0x10 - this.une_counter[0] | 128;
		this.uneune_tbl[0] = aCg;
		this.uneune_tbl2[0] = aCg;
		aCg = (this.une_counter[0] & 15) * 4;
		this.uneune_tbl[1] = aCg;
		this.uneune_tbl2[1] = aCg;
		// Fills 16 four-value records: value 0 is a horizontal and value 2 a vertical position,
		// each a scroll offset plus one (x, y) pair from une_ori_data2. uneune_work2 uses
		// map_scrol_h and map_scrol_v, uneune_work the second pair of scroll values.
		int loop = 0;
		while (loop < 16)
		{
			this.uneune_work2[loop * 4] = this.map_scrol_h + this.une_ori_data2[loop * 2];
			this.uneune_work[loop * 4] = this.map_scrol_h2 + this.une_ori_data2[loop * 2];
			this.uneune_work2[loop * 4 + 2] = this.map_scrol_v + this.une_ori_data2[loop * 2 + 1];
			this.uneune_work[loop * 4 + 2] = this.map_scrol_v2 + this.une_ori_data2[loop * 2 + 1];
			loop++;
		}
	}
		
	public void amine_type6()
	{
	}
	
	public void put_1line1col()
	{
	}

	public void amine_type7()
	{
	}
	
	public void put_1line1col_tate()
	{
	}
	
	public void set_uneune_work3()
	{
	}
	
	public void wakare_fade_out()
	{
	}
	
	public void sen_fade_out()
	{
	}
	
	public void its_bad_mon()
	{
		this.wait_nmi();
	}

	/// <summary>
	/// kakudai_man passes 0 here, while into_btl passes syoutotu_people plus one, so the two entry
	/// points give into_kakudai different values.
	/// </summary>
	public void kakudai_man()
	{
		this.kakudai_chr_no = 0;
		this.into_kakudai();
	}

	public void into_btl()
	{
		this.kakudai_chr_no = this.syoutotu_people + 1;
		this.into_kakudai();
	}

	public void into_kakudai()
	{
		this.exdemo_proc_set(2);
	}
	
	public void btl_nmi_routine()
	{
	}
	
	public void uneune_fade()
	{
	}

	/// <summary>
	/// Called once per pass while the effect runs, with exevt_proc[1] as the stage: 0, 10, 20, 30,
	/// 40. Stage 10 raises exevt_proc[2] by 48 to a cap of 128 (0, 48, 96, then clamped on the
	/// third call). Stage 20 raises exevt_proc[3] by 24 from -613 until it passes 192, which takes
	/// 34 calls. Stage 30 lowers exevt_proc[2] through 80 and 32, then clamps at 0, and stage 40
	/// counts exevt_proc[3] up by one.
	/// </summary>
	public void put_hikari()
	{
		if (this.exevt_proc[1] == 0)
		{
			this.exevt_proc[2] = 0;
			this.exevt_proc[3] = -613;
			this.exevt_proc[1] = 10;
			// Only stage 0 creates the sprite, so m_hikari is set once per run and played without
			// looping at priority 5000.
			m_hikari = new SSObject();
			m_hikari.Load("effect/keisyou.ssb", true);
			m_hikari.SetLoop(false);
			m_hikari.SetPriority(5000);
			m_hikari.Play(0);
		}
		else if (this.exevt_proc[1] == 10)
		{
			this.exevt_proc[2] += 48;
			if (this.exevt_proc[2] > 128)
			{
				this.exevt_proc[2] = 128;
				this.exevt_proc[1] = 20;
			}
		}
		else if (this.exevt_proc[1] == 20)
		{
			this.exevt_proc[3] += 24;
			if (this.exevt_proc[3] > 192)
			{
				this.exevt_proc[3] = 192;
				this.exevt_proc[1] = 30;
			}
		}
		else if (this.exevt_proc[1] == 30)
		{
			this.exevt_proc[2] -= 48;
			if (this.exevt_proc[2] < 0)
			{
				this.exevt_proc[2] = 0;
				this.exevt_proc[1] = 40;
			}
		}
		else if (this.exevt_proc[1] == 40)
		{
			this.exevt_proc[3]++;
		}

		// The sprite runs apart from the stages: sound 30 plays when it shows frame 36, and when
		// it ends, exevt_flg is cleared and the object is released and set to null, which skips
		// this block on later calls.
		if (m_hikari != null) {
			if (m_hikari.GetCurFrame() == 36) {
				sound_effect (30);
			}
			if (m_hikari.IsEnd ()) {
				this.exevt_flg = 0;
				m_hikari.Term ();
				m_hikari = null;
			} else {
				m_hikari.Update ();
				m_hikari.Draw ();
			}
		}
		// Called on every pass, whatever the stage.
		wait_nmi_sa ();
	}

	/// <summary>
	/// Same sprite flow as put_hikari, but the file depends on the current map: 481, 482 and 483
	/// each load their own moonlight file, and any other map number loads none. After stage 0 sets
	/// exevt_proc[1] to 10 no branch here moves it on, so only the sprite's end finishes the
	/// effect.
	/// </summary>
	public void put_gekkou()
	{
		if (this.exevt_proc[1] == 0)
		{
			this.exevt_proc[2] = 0;
			this.exevt_proc[3] = -360;
			this.exevt_proc[1] = 10;
			m_hikari = new SSObject();
			switch (Main.map.m_bg_map.m_map_no) {

			case 481:
				m_hikari.Load("effect/moonlight_l.ssb", true);
				break;
			case 482:
				m_hikari.Load("effect/moonlight_m.ssb", true);
				break;
			case 483:
				m_hikari.Load("effect/moonlight.ssb", true);
				break;
			}
			m_hikari.SetLoop(false);
			m_hikari.SetPriority(8001);
			m_hikari.Play(0);
		}
			
		if (m_hikari != null) {
			if (m_hikari.GetCurFrame() == 36) {
				sound_effect (30);
			}
			if (m_hikari.IsEnd ()) {
				this.exevt_flg = 0;
				m_hikari.Term ();
				m_hikari = null;
			} else {
				m_hikari.Update ();
				m_hikari.Draw ();
			}
		}
		wait_nmi_sa ();
	}
	
	public void cls_one_window()
	{
	}
	
	public void put_font_map_c()
	{
	}
	
	public void cls_font_map()
	{
	}
	
	public void cls_now_use_pos()
	{
	}

	/// <summary>
	/// When a message is already running and a different one is asked for, the running one's
	/// address, end address and type plus the requested number are saved in a five-value record at
	/// message_level, and the level rises. Asking for the same number just restarts it through
	/// message_r. With no message running, the window and text state is reset first.
	/// </summary>
	public void message_start()
	{
		Debug.Log("message " + Convert.ToString(this.work_a[0], 16) + " " + this.message_level);
		if (this.mess_flag == 1)
		{
			if (this.mess_no != this.work_a[0])
			{
				this.message_stok[this.message_level * 5 + 0] = Core.mess_adrs;
				this.message_stok[this.message_level * 5 + 3] = this.end_mess_adrs;
				this.message_stok[this.message_level * 5 + 2] = this.mess_type;
				this.message_stok[this.message_level * 5 + 4] = this.work_a[0];
				this.message_level++;
			}
		}
		else
		{
			// work_a[0] holds the requested message number; it is saved and put back around the
			// calls in between so the number survives them.
			int work = this.work_a[0];
			if (this.dash_flag != 0)
			{
				this.dash_flag = 0;
				this.init_window_work();
			}
			this.cls_font_map();
			this.work_a[0] = work;
			this.pauseflg = 0;
			this.waitflg = 0;
			this.message_proc[0] = 0;
			this.message_proc[1] = 0;
		}
		this.message_r();
		// isHeadMessage makes message_lop2 run the record flag check once, at the first character
		// printed.
		isHeadMessage = true;
		Sys.setSoftLabel (0, -1);
		Sys.setSoftLabel (1, -1);
	}
	
	/// <summary>
	/// mestbl[0] holds four bytes per message number, and the first three form a little-endian
	/// start address: bytes b0, b1, b2 give b0 + b1 * 256 + b2 * 65536. The end address is the
	/// start of the next entry, so message 2 reads bytes 8 to 10 for its start and 12 to 14 for its
	/// end. Each byte is masked with NEWIVENT_DEBUG first.
	/// </summary>
	public void message_r()
	{
		DebugMenu.AddDump("msg:" + Convert.ToString(this.work_a[0], 16));
		Debug.Log("message_r " + Convert.ToString(this.work_a[0], 16) + " " + this.message_level);
		// mess_type is forced to 0 so both lookups read the main table.
		this.mess_type = 0;
		int rtype = this.mestbl[this.mess_type][this.work_a[0] * 4 + 0] & Core.NEWIVENT_DEBUG;
		rtype += (int)(this.mestbl[this.mess_type][this.work_a[0] * 4 + 1] & Core.NEWIVENT_DEBUG) * 256;
		rtype += (int)(this.mestbl[this.mess_type][this.work_a[0] * 4 + 2] & Core.NEWIVENT_DEBUG) * 65536;
		Core.mess_adrs = rtype;
		int aStart = this.mestbl[this.mess_type][this.work_a[0] * 4 + 4] & NEWIVENT_DEBUG;
		aStart += (int)(this.mestbl[this.mess_type][this.work_a[0] * 4 + 5] & NEWIVENT_DEBUG) * 256;
		aStart += (int)(this.mestbl[this.mess_type][this.work_a[0] * 4 + 6] & NEWIVENT_DEBUG) * 65536;
		this.end_mess_adrs = aStart;
		this.mess_flag = 1;
		this.mess_wait_minus = 0;
		this.mess_no = this.work_a[0];

		RecordAssist.FlagCheck ( this.mess_no );
		RecordAssist.TrophyCheckStartIvent();
	}
	
	/// <summary>
	/// Runs message_lop2 until it leaves mess_loop at 0. mess_loop is cleared before each step, so
	/// only a handler that sets it keeps the loop going. A raised event (ivent_sw nonzero) ends the
	/// loop so the event is handled before more text is read, and mess_wait_minus is reset only
	/// when no event is pending.
	/// </summary>
	public void message_lop()
	{
		do
		{
			this.mess_loop = 0;
			this.message_lop2();
			if (this.ivent_sw != 0)
			{
				this.mess_loop = 0;
			}
		}
		while (this.mess_loop == 1);
		
		if (this.ivent_sw == 0)
		{
			this.mess_wait_minus = 0;
		}
	}

	public void message_lop2()
	{
		// Nothing to do until message_r sets mess_flag.
		if (this.mess_flag == 0)
		{
			return;
		}

		int loop;
		// At or past the end address the text is done. If pauseflg bit 1 is set, it waits for a
		// key in the mask and until then steps the cursor animation at the window cursor, drawn
		// only if that lies inside the window.
		if (Core.mess_adrs >= this.end_mess_adrs)
		{
			this.check_finish();

			if ((this.pauseflg & 2) != 0)
			{
				// A key press ends the message through ok_mes_finish2, and key_is_what and
				// joy_data are cleared so this press is consumed here.
				if ((this.key_is_what & 7340369) != 0)
				{
					this.menukey_off = 5;
					this.ok_mes_finish2();
					this.cursor_cnt = 6;
					this.joy_data[0] = 0;
					this.joy_data[1] = 0;
					this.key_is_what = 0;
					return;
				}

				this.cursor_cnt++;
				loop = this.cursor_x[this.wind_which];
				int y = this.cursor_y[this.wind_which];
				if (loop < this.w_c_size_x[this.wind_which] && y < this.w_c_size_y[this.wind_which])
				{
					this.meswin[this.wind_which].drawCursor2(loop, y, this.cursor_cnt);
				}
			}
			return;
		}

		// While a window has a pending scroll, each call rolls it up 8 pixels and reads no byte,
		// so a scroll of 16 takes two calls. Choice rows in select_adrs move up with their window:
		// entries whose bits 12 to 15 (mask 61440) are zero belong to window 0, the rest to window
		// 1, as select_pos encodes them.
		if (this.pauseflg == 0)
		{
			if (this.scrol_w_flag[0] != 0 || this.scrol_w_flag[1] != 0)
			{
				if (this.scrol_w_flag[0] != 0)
				{
					this.meswin[0].rollUp(8);
					this.scrol_w_flag[0] -= 8;
					loop = 0;
					while (loop < this.select_count)
					{
						if ((this.select_adrs[loop] & 61440) == 0)
							this.select_adrs[loop] -= 8;
						loop++;
					}
				}
				if (this.scrol_w_flag[1] != 0)
				{
					this.meswin[1].rollUp(8);
					this.scrol_w_flag[1] -= 8;
					loop = 0;
					while (loop < this.select_count)
					{
						if ((this.select_adrs[loop] & 61440) != 0)
							this.select_adrs[loop] -= 8;
						loop++;
					}
				}
				return;
			}
		}
		
		// When not paused and the cursor has passed the last line, a 16-pixel scroll starts and
		// the cursor goes to the last line, the window height minus 16.
		if (this.pauseflg == 0 && this.cursor_y[this.wind_which] >= this.w_c_size_y[this.wind_which])
		{
			this.scrol_w_flag[this.wind_which] = 16;
			this.cursor_y[this.wind_which] = this.w_c_size_y[this.wind_which] - 16;
			return;

		}
		
		// Peeks at the next byte without consuming it; handlers advance Core.mess_adrs themselves.
		// With mess_type 1 the byte comes from HumanName.
		loop = this.mestbl[this.mess_type][Core.mess_adrs] & Core.NEWIVENT_DEBUG;
		if (this.mess_type == 1)
		{
			loop = this.HumanName[Core.mess_adrs] & Core.NEWIVENT_DEBUG;
		}

		// Bytes below 32 are a two-byte event number, high byte first, stored in ivent_no; setting
		// ivent_sw ends the message_lop pass.
		if (loop < 32)
		{
			this.ivent_sw = 1;
			this.ivent_no[0] = this.mestbl[this.mess_type][Core.mess_adrs++] & Core.NEWIVENT_DEBUG;
			this.ivent_no[1] = this.mestbl[this.mess_type][Core.mess_adrs++] & Core.NEWIVENT_DEBUG;
			Debug.Log("message event:" + Convert.ToString(this.ivent_no[0] * 256 + this.ivent_no[1], 16) + " " + Core.mess_adrs);
			this.mess_wait_minus++;
		}
		else if (loop >= 80 || this.mess_type == 2 && loop >= 64 && loop <= 68)
		{
			// Single-byte character: 80 and up, or 64 to 68 when mess_type is 2. The code goes
			// into work_a[0] for put_moji2.
			this.work_a[0] = loop;
			// With no window open the default window is opened and the byte is not consumed, so
			// the next call prints it.
			if (this.w_size_y[0] == 0 && this.w_size_y[1] == 0)
			{
				this.wind_which = 1;
				this.normal_set_window();
			}
			else
			{
				// kaigyo only marks a newline; it is applied here, before the next character, and
				// if that overflows the window the scroll starts and this byte is read again
				// afterward.
				if (this.kaigyo_flg[this.wind_which] != 0)
				{
					this.cursor_x[this.wind_which] = 0;
					this.cursor_y[this.wind_which] += 16;
					this.kaigyo_flg[this.wind_which] = 0;
					if (this.cursor_y[this.wind_which] >= this.w_c_size_y[this.wind_which])
					{
						this.scrol_w_flag[this.wind_which] = 16;
						this.cursor_y[this.wind_which] = this.w_c_size_y[this.wind_which] - 16;
						return;
					}
				}
				Core.mess_adrs++;
				// mess_loop comes from bit 1 of mess_cnt before it is incremented: counts 0 and 1
				// end the pass after this character, counts 2 and 3 go on to the next byte.
				this.mess_loop = ((this.mess_cnt & 2) == 0) ? 0 : 1;
				this.mess_cnt++;
				this.put_moji2();

				// Runs once per message_start.
				if (this.isHeadMessage == true )
				{
					RecordData.FlagCheck( RecordAssist.mess_no );
					RecordAssist.FlagCheckRecoradData( RecordAssist.mess_no );
					Debug.Log(  "フラグチェック:" + Convert.ToString(RecordAssist.mess_no, 16));
					this.isHeadMessage = false;
				}
			}
		}
		else
		{
			// Control codes 32 to 79. Cases that set mess_loop to 1 let message_lop read the next
			// byte in the same pass; the others end it. mess_loop is set before the handler, so a
			// handler that assigns it has the final say.
			switch (loop)
			{
				// 32 to 35 are the high byte of a two-byte character.
				case 32:
				case 33:
				case 34:
				case 35:
					this.mess_loop = ((this.mess_cnt & 2) == 0) ? 0 : 1;
					this.mess_cnt++;
					this.its2000kanji();
					break;
				case 36:
					this.mess_loop = 1;
					this.kaigyo();
					break;
				case 37:
					this.mess_loop = 1;
					this.flash_select();
					break;
				case 38:
					this.mess_loop = 1;
					this.select_pos();
					break;
				case 39:
					this.select_sa();
					break;
				case 40:
					this.human_window();
					break;
				case 41:
					this.people_window();
					break;
				case 42:
					this.close_wind();
					break;
				case 43:
					this.wait_30();
					break;
				case 44:
					this.pause_sa();
					break;
				case 45:
					this.mess_loop = 1;
					this.change_font_pat();
					break;
				case 46:
					this.mess_loop = 1;
					this.message_end_code();
					break;
				case 47:
					this.mess_loop = 1;
					this.jump_of_sepa();
					break;
				case 48:
					this.mess_loop = 1;
					this.call_of_sepa();
					break;
				case 49:
					this.select_b_bad();
					break;
				case 50:
					this.mess_loop = 1;
					this.jump_sa();
					break;
				case 51:
					this.mess_loop = 1;
					this.flag_sepa(false);
					break;
				case 52:
					this.mess_loop = 1;
					this.flag_sepa2(false);
					break;
				case 53:
					this.mess_loop = 1;
					this.set_flag_or_and();
					break;
				case 54:
					this.mess_loop = 1;
					this.set_flag();
					break;
				case 55:
					this.mess_loop = 1;
					this.set_flag_inc();
					break;
				case 56:
					this.mess_loop = 1;
					this.set_flag_dec();
					break;
				case 57:
					this.mess_loop = 1;
					this.put_human_name();
					break;
				case 58:
					this.mess_loop = 1;
					this.put_item_name();
					break;
				case 59:
					this.rewrite_window();
					break;
				case 60:
					this.window_open();
					break;
				case 61:
					this.mess_loop = 1;
					this.ten_put();
					break;
				case 62:
					this.mess_loop = 1;
					this.ten_put2();
					break;
				case 63:
					this.mess_loop = 1;
					this.tab_sa();
					break;
				case 64:
					this.mess_loop = 1;
					this.atai_to_work1();
					break;
				case 65:
					this.mess_loop = 1;
					this.atai_to_work2();
					break;
				case 66:
					this.mess_loop = 1;
					this.get_item_sep();
					break;
				case 67:
					this.all_message_end_code();
					break;
				case 68:
					this.mess_loop = 1;
					this.chara_no_sep();
					break;
				case 69:
					this.mess_loop = 1;
					this.chara_pat_sep();
					break;
				case 70:
					this.no_effect_code();
					break;
				case 71:
					this.mess_loop = 1;
					this.takara_flag_set();
					break;
				case 72:
					this.no_effect_code();
					break;
				case 73:
					this.mess_loop = 1;
					this.get_okane_sep();
					break;
				case 74:
					this.mess_loop = 1;
					this.put_npc_name();
					break;
				case 75:
					this.change_add_sub();
					break;
				case 76:
					this.mess_loop = 1;
					this.okane_tarirukana();
					break;
				case 77:
					this.mess_loop = 1;
					this.window_small_set();
					break;
				case 78:
					this.mess_loop = 1;
					this.skip_byte();
					break;
				// Code 79 leads to the extended table in sp_effect_code.
				case 79:
					this.sp_effect_code();
					break;
				default:
					Debug.Log("script command error " + Convert.ToString(loop, 16));
					break;
			}
		}
	}
	
	/// <summary>
	/// Two-byte character: the code byte itself is the high byte, so bytes 0x21 and 0x41 give
	/// work_a[0] = 0x2141. Opening the default window and a pending newline that overflows both
	/// return with the bytes unconsumed, as in the single-byte path.
	/// </summary>
	public void its2000kanji()
	{
		if (this.w_size_y[0] == 0 && this.w_size_y[1] == 0)
		{
			this.wind_which = 1;
			this.normal_set_window();
		}
		else
		{
			if (this.kaigyo_flg[this.wind_which] != 0)
			{
				this.cursor_x[this.wind_which] = 0;
				this.cursor_y[this.wind_which] += 16;
				this.kaigyo_flg[this.wind_which] = 0;
				if (this.cursor_y[this.wind_which] >= this.w_c_size_y[this.wind_which])
				{
					this.scrol_w_flag[this.wind_which] = 16;
					this.cursor_y[this.wind_which] = this.w_c_size_y[this.wind_which] - 16;
					return;
				}
			}
			
			if (this.mess_type == 1)
			{
				this.work_a[0] = (this.HumanName[Core.mess_adrs] & Core.NEWIVENT_DEBUG) * 256 + (this.HumanName[Core.mess_adrs + 1] & Core.NEWIVENT_DEBUG);
			}
			else
			{
				this.work_a[0] = (this.mestbl[this.mess_type][Core.mess_adrs] & Core.NEWIVENT_DEBUG) * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & Core.NEWIVENT_DEBUG);
			}
			Core.mess_adrs++;
			Core.mess_adrs++;
			// Same pacing rule as single-byte characters, written as a bool converted to 0 or 1.
			this.mess_loop = (Convert.ToInt32((this.mess_cnt & 2) != 0) );
			this.mess_cnt++;
			this.put_moji2();
		}
	}
	
	/// <summary>
	/// Moves past one byte and runs check_finish when the end address is reached, so a handler that
	/// ends the script finishes the message at once.
	/// </summary>
	public void increment_adrs()
	{
		Core.mess_adrs++;
		this.check_adrs();
	}
	 
	public void check_adrs()
	{
		if (Core.mess_adrs >= this.end_mess_adrs)
		{
			this.check_finish();
		}
	}
	
	public void no_effect_code()
	{
		this.increment_adrs();
	}
	
	/// <summary>
	/// On entry Core.mess_adrs points at code 79; it is moved to the sub-code, which is read but
	/// not consumed, so each handler skips it itself (sub-code 5 through no_effect_code, 0x60
	/// directly).
	/// </summary>
	public void sp_effect_code()
	{
		Core.mess_adrs++;
		int loop = this.mestbl[this.mess_type][Core.mess_adrs] & Core.NEWIVENT_DEBUG;
		Debug.Log("mescmd sp " + Convert.ToString(loop, 16) + " " + Convert.ToString(Core.mess_adrs, 16) + " " + Convert.ToString(this.end_mess_adrs, 16));
		switch (loop)
		{
			case 0:
				this.mess_loop = 1;
				this.put_undirect_atai_3();
				break;
			case 1:
				this.mess_loop = 1;
				this.put_undirect_atai_5();
				break;
			case 2:
				this.mess_loop = 1;
				this.put_undirect_atai_bit();
				break;
			case 3:
				this.mess_loop = 1;
				this.set_undirect_atai_1();
				break;
			case 4:
				this.mess_loop = 1;
				this.set_undirect_atai_2();
				break;
			case 5:
				this.no_effect_code();
				break;
			case 6:
				this.mess_loop = 1;
				this.put_takara_okane();
				break;
			case 7:
				this.mess_loop = 1;
				this.get_takara_okane();
				break;
			case 8:
				this.mess_loop = 1;
				this.music_work_setandcall1();
				break;
			case 9:
				this.mess_loop = 1;
				this.music_work_setandcall2();
				break;
			case 10:
				this.mess_loop = 1;
				this.music_work_setandcall3();
				break;
			case 11:
				this.routine_reset();
				break;
			case 12:
				this.fade_in_on_message();
				break;
			case 13:
				this.fade_out_on_message();
				break;
			case 0xe:
				this.mess_loop = 1;
				this.putoff_item();
				break;
			case 0xf:
				this.mess_loop = 1;
				this.search_item();
				break;
			case 0x10:
				this.mess_loop = 1;
				this.sub_party_money();
				break;
			case 0x11:
				this.mess_loop = 1;
				this.npc_tenkai();
				break;
			case 0x12:
				this.mess_loop = 1;
				this.narabikae_routine();
				break;
			case 0x13:
				this.mess_loop = 1;
				this.hp_full();
				break;
			case 0x14:
				this.mess_loop = 1;
				this.jp_full();
				break;
			case 0x15:
				this.mess_loop = 1;
				this.wp_full();
				break;
			case 0x16:
				this.mess_loop = 1;
				this.lp_full();
				break;
			case 0x17:
				this.mess_loop = 1;
				this.flag_add_atai_to_work();
				break;
			case 24:
				this.koutei_select();
				break;
			case 0x19:
				this.look_world_only();
				break;
			case 0x1a:
				this.look_chiiki_only();
				break;
			case 0x1b:
				this.koutei_select2();
				break;
			case 0x1c:
				this.mess_loop = 1;
				this.btl_counter_add();
				break;
			case 0x1d:
				this.mess_loop = 1;
				this.party_time_add();
				break;
			case 30:
				this.mess_loop = 1;
				this.flag_work_add();
				break;
			case 0x1f:
				this.mess_loop = 1;
				this.flag_work_store();
				break;
			case 0x20:
				this.mess_loop = 1;
				this.flag_work_store_koukan();
				break;
			case 0x21:
				this.mess_loop = 1;
				this.flag_work_sep();
				break;
			case 0x22:
				this.mess_loop = 1;
				this.work_kasan();
				break;
			case 0x23:
				this.mess_loop = 1;
				this.work_josan();
				break;
			case 0x24:
				this.mess_loop = 1;
				this.lp_1_dec();
				break;
			case 0x25:
				this.mess_loop = 1;
				this.lp_item_max();
				break;
			case 0x26:
				this.mess_loop = 1;
				this.eq_item_off();
				break;
			case 0x27:
				this.doujou_waza();
				break;
			case 40:
				this.mess_loop = 1;
				this.work_gezan();
				break;
			case 0x29:
				this.mess_loop = 1;
				this.add_budget();
				break;
			case 0x2a:
				this.mess_loop = 1;
				this.budget_sep();
				break;
			case 0x2b:
				this.mess_loop = 1;
				this.flag_atai_to_work();
				break;
			case 0x2c:
				this.mess_loop = 1;
				this.work_to_flag();
				break;
			case 0x2d:
				this.mess_loop = 1;
				this.dire_set();
				break;
			case 0x2e:
				this.mess_loop = 1;
				this.set_taka_f();
				break;
			case 0x2f:
				this.mess_loop = 1;
				this.reset_taka_f();
				break;
			case 48:
				this.put_close_takara();
				break;
			case 49:
				this.shop_rout();
				break;
			case 50:
				this.mess_loop = 1;
				this.hp_full_one_people();
				break;
			case 0x33:
				this.mess_loop = 1;
				this.jp_full_one_people();
				break;
			case 0x34:
				this.mess_loop = 1;
				this.wp_full_one_people();
				break;
			case 0x35:
				this.mess_loop = 1;
				this.lp_full_one_people();
				break;
			case 0x36:
				this.mess_loop = 1;
				this.inc_flag_0to7();
				break;
			case 0x37:
				this.flash_in_on_message();
				break;
			case 0x38:
				this.mess_loop = 1;
				this.budget_put3();
				break;
			case 0x39:
				this.mess_loop = 1;
				this.change_bg3_palset();
				break;
			case 0x3a:
				this.mess_loop = 1;
				this.motono_music();
				break;
			case 0x3b:
				this.mess_loop = 1;
				this.kan_adrs_p_to_w();
				break;
			case 0x3c:
				this.mess_loop = 1;
				this.dead_npc_tume();
				break;
			case 0x3d:
				this.mess_loop = 1;
				this.ten_6_w_npc();
				break;
			case 0x3e:
				this.mess_loop = 1;
				this.waza_tumeru();
				break;
			case 0x3f:
				this.mess_loop = 1;
				this.jutu_tumeru();
				break;
			case 0x40:
				this.mess_loop = 1;
				this.flage0_ff_inc();
				break;
			case 0x41:
				this.souko_call();
				break;
			case 0x42:
				this.mess_loop = 1;
				this.waza_name_put();
				break;
			case 0x43:
				this.mess_loop = 1;
				this.put_10_hidari();
				break;
			case 0x44:
				this.mess_loop = 1;
				this.emp_save_work();
				break;
			case 0x45:
				this.mess_loop = 1;
				this.kou2save_work();
				break;
			case 0x46:
				this.mess_loop = 1;
				this.takara_flag_reset();
				break;
			case 0x47:
				this.mess_loop = 1;
				this.change_swsel();
				break;
			case 0x48:
				this.mess_loop = 1;
				this.stop_time();
				break;
			case 0x49:
				this.mess_loop = 1;
				this.move_time();
				break;
			case 0x4a:
				this.mess_loop = 1;
				this.put_outlaw_obj();
				break;
			case 0x4b:
				this.mess_loop = 1;
				this.del_outlaw_obj();
				break;
			case 0x4c:
				this.mess_loop = 1;
				this.party_item_off();
				break;
			case 0x4d:
				this.mess_loop = 1;
				this.flag_c0df();
				break;
			case 0x4e:
				this.mess_loop = 1;
				this.kazu_flag_bit();
				break;
			case 0x4f:
				this.mess_loop = 1;
				this.sub_budget();
				break;
			case 80:
				this.mess_loop = 1;
				this.waza_out2in();
				break;
			case 0x51:
				this.koutei_select3();
				break;
			case 0x52:
				this.koutei_select4();
				break;
			case 0x53:
				this.mess_loop = 1;
				this.item_to_souko();
				break;
			case 0x54:
				this.mess_loop = 1;
				this.music_work_setandcall2ii();
				break;
			case 0x55:
				this.mess_loop = 1;
				this.work_inc();
				break;
			case 0x56:
				this.mess_loop = 1;
				this.work_cmp_equ();
				break;
			case 0x57:
				this.mess_loop = 1;
				this.all_lp_recal();
				break;
			case 88:
				this.ending_01();
				break;
			case 0x59:
				this.ending_02();
				break;
			case 90:
				this.ending_03_reki();
				break;
			case 0x5b:
				this.ending_04_stuff();
				break;
			case 0x5c:
				this.mess_loop = 1;
				this.dash_flag_clear();
				break;
			case 0x5d:
				this.fade_out_on_message2();
				break;
			case 0x60:
				this.mess_loop = 1;
				Main.map.m_bg_map.SpecialEvent( 0 );
				// Special event 0 runs, then the sub-code byte is skipped here.
				Core.mess_adrs++;
				break;
			case 0x61:
				// 0x61 and 0x62 reach flag_sepa and flag_sepa2 with true, where codes 51 and 52
				// pass false.
				this.mess_loop = 1;
				this.flag_sepa(true);
				break;
			case 0x62:
				this.mess_loop = 1;
				this.flag_sepa2(true);
				break;
		}
	}

	/// <summary>
	/// The five undirect handlers only log and leave Core.mess_adrs where it is.
	/// </summary>
	public void set_undirect_atai_1()
	{
		Debug.Log("set_undirect_atai_1 !!!!!!!!!!!");
	}

	public void set_undirect_atai_2()
	{
		Debug.Log("set_undirect_atai_2 !!!!!!!!!!!");
	}

	public void put_undirect_atai_3()
	{
		Debug.Log("set_undirect_atai_3 !!!!!!!!!!!");
	}

	public void put_undirect_atai_5()
	{
		Debug.Log("set_undirect_atai_5 !!!!!!!!!!!");
	}

	public void put_undirect_atai_bit()
	{
		Debug.Log("set_undirect_atai_bit !!!!!!!!!!!");
	}

	/// <summary>
	/// Tab: a pending newline or a cursor at or past the window width first moves to the next line,
	/// and if that overflows, the scroll starts and the code is read again later. Otherwise the
	/// byte after the code gives a column count of 14 pixels each, so 3 moves the cursor 42 pixels
	/// right, and both bytes are consumed.
	/// </summary>
	public void tab_sa()
	{
		if (this.kaigyo_flg[this.wind_which] != 0 || this.cursor_x[this.wind_which] >= this.w_c_size_x[this.wind_which])
		{
			this.cursor_x[this.wind_which] = 0;
			this.cursor_y[this.wind_which] += 16;
			this.kaigyo_flg[this.wind_which] = 0;
			if (this.cursor_y[this.wind_which] >= this.w_c_size_y[this.wind_which])
			{
				this.scrol_w_flag[this.wind_which] = 16;
				this.cursor_y[this.wind_which] = this.w_c_size_y[this.wind_which] - 16;
				return;
			}
		}
		Core.mess_adrs++;
		int loop = this.mestbl[this.mess_type][Core.mess_adrs] & Core.NEWIVENT_DEBUG;
		this.cursor_x[this.wind_which] += loop * 14;
		this.increment_adrs();
	}

	/// <summary>
	/// Only marks the newline; it is applied when the next character or tab is placed, so a newline
	/// at the end of the text does not scroll.
	/// </summary>
	public void kaigyo()
	{
		this.kaigyo_flg[this.wind_which] = 1;
		this.increment_adrs();
	}
	
	/// <summary>
	/// Applies a newline at once, without the overflow check the other paths make.
	/// </summary>
	public void kaigyo_sub()
	{
		this.cursor_y[this.wind_which] += 16;
		this.cursor_x[this.wind_which] = 0;
		this.kaigyo_flg[this.wind_which] = 0;
	}
	
	/// <summary>
	/// Starts a new choice list, resetting the count, the current choice and the cursor animation.
	/// </summary>
	public void flash_select()
	{
		this.select_switch = 0;
		this.select_count = 0;
		this.select_now = 0;
		this.cursor_cnt = 0; 
		this.increment_adrs();
	}

	public void select_pos()
	{
		// Stores the choice's row as cursor_y plus the window number times 4096, so window 1 at y
		// 32 gives 4128; message_lop2 tests bits 12 to 15 to move it with the right window while
		// scrolling.
		this.select_adrs[this.select_count] = this.cursor_y[this.wind_which] + this.wind_which * (1 << 12);
		int loop = 0;
		while (loop < 32)
		{
			this.select_work[this.select_count][loop] = 0;
			loop++;
		}
		this.select_count++;
		this.select_switch = 1;
		this.select_work_cnt = 0;
		this.increment_adrs();
	}

	/// <summary>
	/// Both select codes set select_b_trig_ok to 1 and call put_select; neither sets mess_loop, so
	/// the pass ends here.
	/// </summary>
	public void select_b_bad()
	{
		this.select_b_trig_ok = 1; 
		this.put_select();
	}

	public void select_sa()
	{
		this.select_b_trig_ok = 1;
		this.put_select();
	}
	
	/// <summary>
	/// Scales a 240-high coordinate to 540 by the factor 2.25 and shifts x right by 210; x 100
	/// gives 225 + 210 = 435, truncated toward zero.
	/// </summary>
	public int get_new_screen_posx(int x)
	{
		float ret = (float)x * 540f / 240f;
		ret += 210;
		return (int)ret;
	}
	
	/// <summary>
	/// Same scale without the offset: y 100 gives 225, and y 7 gives 15 from 15.75.
	/// </summary>
	public int get_new_screen_posy(int y)
	{
		float ret = (float)y * 540f / 240f;
		return (int)ret;
	}

}
