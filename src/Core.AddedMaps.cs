/*
 * Reworks the loaded map's object and event tables for particular maps, based on map_jouhou_number
 * and saved flag values, and can also recompute the player's start position and scroll addresses.
 * newMapTbl_set goes through the map cases in order. Along the way it builds up a start address in
 * ad, a reposition switch sw and a pending event in eventNo/eventSw, and it applies these at the
 * end unless load_start_flag is set. The tsuioku chest helpers keep per-floor state as bits of new
 * flag 18, found through a 12-entry table with three floors per id. newMap_tenkai loads two map
 * buffers by file name and, for maps 496 to 499, pastes rectangular cell blocks from a second file
 * for the current floor.
 */
using System;
using UnityEngine;

public partial class Core
{
	public void newMapTbl_set()
	{
		// Later cases overwrite these as they run, so the last map case that assigns one decides
		// the start address and event.
		int ad = 0;
		bool sw = false;
		int eventNo = 0;
		bool eventSw = false;
		// Set to 255 on every call; only the shared block for maps 494 and up sets it back to 0
		// after filling move_data_tbl2.
		move_data2_offset = 255;
		if (map_jouhou_number == 127 && get_flag_atai(177) == 0)
		{
			Main.map.maptbl.objtbl[78] = 0;
		}
		// Maps 3, 7, 9 and 5 each move one new flag (48, 49, 50, 55) from 1 to 2 on entry; any
		// other value is left alone.
		if (map_jouhou_number == 3 && get_new_flag_atai(48) == 1)
		{
			set_new_flag_atai(48, 2);
		}
		if (map_jouhou_number == 7 && get_new_flag_atai(49) == 1)
		{
			set_new_flag_atai(49, 2);
		}
		if (map_jouhou_number == 9 && get_new_flag_atai(50) == 1)
		{
			set_new_flag_atai(50, 2);
		}
		if (map_jouhou_number == 5 && get_new_flag_atai(55) == 1)
		{
			set_new_flag_atai(55, 2);
		}
		if (map_jouhou_number == 23)
		{
			if (get_new_flag_atai(240) >= 8)
			{
				Main.map.maptbl.objtbl[201] = 61440;
			}
			if (get_new_flag_atai(241) >= 8)
			{
				Main.map.maptbl.objtbl[209] = 61440;
			}
		}
		if (map_jouhou_number == 25 || map_jouhou_number == 22)
		{
			int progress = get_new_flag_atai(0);
			if (map_jouhou_number == 25 && progress == 0)
			{
				// Masking with 32767 drops bit 15, so the leader check matches 256 or 257 whether
				// or not that bit is set.
				int leader = Work.memberdata[0][0] & 32767;
				if (leader == 256 || leader == 257)
				{
					Main.map.maptbl.objtbl[129] = 3840;
				}
			}
			// Progress 1 to 3 sets the exit event on both maps 22 and 25, but only map 25 gets the
			// event table and object changes.
			if (progress == 1 || progress == 2 || progress == 3)
			{
				Main.map.maptbl.exitevent = 2060;
				if (map_jouhou_number == 25)
				{
					Main.map.maptbl.eventtbl[0] = 2828;
					Main.map.maptbl.eventtbl[1] = 2316;
					if (progress != 3)
					{
						Main.map.maptbl.objtbl[113] = 3840;
						if (progress == 2)
						{
							Main.map.maptbl.objtbl[117] = 1804;
						}
					}
				}
			}
			else if (progress == 4 || progress == 5)
			{
				if (map_jouhou_number == 25)
				{
					Main.map.maptbl.objtbl[121] = 3840;
					if (progress == 5)
					{
						// OR keeps the other bits of word 122 and sets only bit 6.
						Main.map.maptbl.objtbl[122] |= 64;
						Main.map.maptbl.objtbl[125] = 65535;
					}
				}
			}
		}
		if (map_jouhou_number == 5)
		{
			// The record index comes from new flag 1: values 0 to 2 give -1 and return at once,
			// which skips every later step, including the m_tsuioku_map_id reset and the final
			// positioning. Flag 1 = 7 gives 7/3-1 = 1.
			int avalonNo = get_new_flag_atai(1) / 3 - 1;
			if (avalonNo < 0)
			{
				return;
			}
			// avalon_map_data holds 10-byte records per index. Byte 0 is the first tree-table row,
			// byte 1 the level cap, bytes 2-3 the start address and byte 7 the open count.
			int maxLevel = Data.avalon_map_data[avalonNo * 10 + 1] & 255;
			int openCount = 0;
			int treeType = 0;
			int treeLevel = get_new_flag_atai(2);
			// When either condition fails, openCount stays 0 and all seven objects below are
			// closed.
			if (get_flag_atai(190) != 14 && get_flag_atai(128) == 0)
			{
				int idx = Data.avalon_map_data[avalonNo * 10] & 255;
				// avalon_tree_table rows are 4 bytes: level, type, then the needed count as low
				// and high bytes. This finds the row for the stored level, starting at the
				// record's first row.
				for (; idx < Data.avalon_tree_table.Length / 4; idx++)
				{
					if (treeLevel == (Data.avalon_tree_table[idx * 4] & 255))
					{
						break;
					}
				}
				// Flags 7 to 10 are combined with 4-bit shifts, e.g. flag 7 = 3 and flag 8 = 2
				// give 3 + (2<<4) = 35.
				int count = Main.core.get_new_flag_atai(7);
				count += Main.core.get_new_flag_atai(8) << 4;
				count += Main.core.get_new_flag_atai(9) << 8;
				count += Main.core.get_new_flag_atai(10) << 12;
				int need = Data.avalon_tree_table[idx * 4 + 2] & 255;
				need += (Data.avalon_tree_table[idx * 4 + 3] & 255) << 8;
				// Raising count to the current row's need makes the scan below match that row at
				// least, so the level cannot fall below the stored one.
				if (count < need)
				{
					count = need;
				}
				int tableEnd = Data.avalon_tree_table.Length / 4;
				// Records 0 and 1 stop at the next record's first row; record 2 and beyond scan to
				// the end of the table.
				if (avalonNo < 2)
				{
					tableEnd = Data.avalon_map_data[(avalonNo + 1) * 10];
				}
				// Keeps the last row whose need is met and stops at the first unmet one. With
				// needs 10, 20, 40 and count 25, the second row's level and type are taken.
				for (; idx < tableEnd; idx++)
				{
					need = Data.avalon_tree_table[idx * 4 + 2] & 255;
					need += (Data.avalon_tree_table[idx * 4 + 3] & 255) << 8;
					if (count >= need)
					{
						treeLevel = Data.avalon_tree_table[idx * 4] & 255;
						treeType = Data.avalon_tree_table[idx * 4 + 1] & 255;
						continue;
					}
					break;
				}
				// Only the level is capped; treeType keeps the value from the matched row.
				if (treeLevel > maxLevel)
				{
					treeLevel = maxLevel;
				}
				set_new_flag_atai(2, treeLevel);
				// The previous type is stored across flags 5 and 6 with a 4-bit shift. A change
				// queues event 3092, and the new type is written back the same way.
				int oldType = get_new_flag_atai(5);
				oldType += get_new_flag_atai(6) << 4;
				if (oldType != treeType)
				{
					eventSw = true;
					eventNo = 3092;
				}
				set_new_flag_atai(5, treeType);
				set_new_flag_atai(6, treeType >> 4);
				openCount = Data.avalon_map_data[avalonNo * 10 + 7] & 255;
				// For record 2, level 15 opens 7 objects and levels 11 to 14 open 5, replacing the
				// table's count.
				if (avalonNo == 2)
				{
					if (treeLevel == 15)
					{
						openCount = 7;
					}
					else if (treeLevel >= 11)
					{
						openCount = 5;
					}
				}
			}
			else
			{
				openCount = 0;
			}
			// Little-endian start address, e.g. bytes 0x16 and 0x16 give 5654.
			ad = (Data.avalon_map_data[avalonNo * 10 + 2] & 255) | ((Data.avalon_map_data[avalonNo * 10 + 3] & 255) << 8);
			// Object records are 8 ints long, and records 16 to 22 are the seven openable objects.
			// Those at or past openCount get bit 5 set and word 1 set to 61440. When the
			// type-change event fires, record 16's word 2 is lowered by 8.
			for (int i = 0; i < 7; i++)
			{
				if (i >= openCount)
				{
					Main.map.maptbl.objtbl[8 * (i + 16)] |= 32;
					Main.map.maptbl.objtbl[8 * (i + 16) + 1] = 61440;
				}
				if (eventSw && i == 0)
				{
					Main.map.maptbl.objtbl[8 * (i + 16) + 2] -= 8;
				}
			}
			// Record 1 gets this on every pass through this branch; records 2 and 3 are added only
			// while the level is below 6.
			Main.map.maptbl.objtbl[8] |= 32;
			Main.map.maptbl.objtbl[9] = 61440;
			if (treeLevel < 6)
			{
				Main.map.maptbl.objtbl[16] |= 32;
				Main.map.maptbl.objtbl[17] = 61440;
				Main.map.maptbl.objtbl[24] |= 32;
				Main.map.maptbl.objtbl[25] = 61440;
			}
			m_tree_count = treeLevel;
			sw = true;
		}
		// Reset before the tsuioku cases so only the maps below can set a nonzero id.
		m_tsuioku_map_id = 0;
		if (map_jouhou_number == 74)
		{
			Debug.Log("モーベルム");
			int count = 0;
			// world_icon_tbl rows are 12 ints: a flag number followed by a bit mask. Three or more
			// of the 13 rows with their bit set change object word 113.
			for (int i = 0; i < 13; i++)
			{
				int flagNo = world_icon_tbl[i * 12];
				if ((get_flag_atai(flagNo) & world_icon_tbl[i * 12 + 1]) != 0)
				{
					count++;
				}
			}
			if (count >= 3)
			{
				Main.map.maptbl.objtbl[113] = 3840;
			}
		}
		// Leaving the 494-and-up range clears the stored id (flag 37) and floor (flag 32).
		if (map_jouhou_number < 494)
		{
			set_new_flag_atai(37, 0);
			set_new_flag_atai(32, 0);
		}
		if (map_jouhou_number == 494)
		{
			m_tsuioku_map_id = 900;
			Debug.Log("追憶の迷宮入り口-s");
			// Object numbers 215 to 218 in the first four records map to 0 to 3. Since + binds
			// tighter than >>, the pcf test uses bit 32>>(objNo+1), e.g. 16 for 0 and 2 for 3. If
			// that bit is clear, the object is replaced. Otherwise flag 38 bit 8>>objNo moves it
			// to its number + 4.
			for (int i = 0; i < 4; i++)
			{
				int objNo = Main.map.maptbl.objtbl[8 * i + 4];
				if (objNo < 215 || objNo > 218)
				{
					continue;
				}
				objNo -= 215;
				int clearFlg = get_new_flag_atai(38);
				if ((Sys.pcf & (32 >> objNo + 1)) == 0)
				{
					Main.map.maptbl.objtbl[8 * i + 4] = 212;
					Main.map.maptbl.objtbl[8 * i + 5] = 65535;
					Main.map.maptbl.objtbl[8 * i + 6] = 8;
					Main.map.maptbl.objtbl[8 * i + 6 + 1] = 1;
				}
				else if ((clearFlg & (8 >> objNo)) != 0)
				{
					Main.map.maptbl.objtbl[8 * i + 4] += 4;
				}
			}
			int clearFlags = get_new_flag_atai(38);
			int tsuiokuId = get_new_flag_atai(37);
			Debug.Log((object)("NEWFLAG_TSUIOKU_ID:" + tsuiokuId));
			// With no active id, a nonzero stored floor means a return from inside: the player is
			// placed at 5654 and the floor flag is cleared afterwards.
			if (tsuiokuId == 0)
			{
				int floor = get_new_flag_atai(32);
				if (floor != 0)
				{
					ad = 5654;
					sw = true;
					koukan_work[0] = 0;
					change_obj_pose();
				}
				set_new_flag_atai(32, 0);
				if (clearFlags != 0)
				{
					Main.map.maptbl.objtbl[33] = 3840;
					if (get_new_flag_atai(39) == 15)
					{
						Main.map.maptbl.objtbl[36] = 212;
					}
				}
			}
			else
			{
				// Ids 1 to 4 each set words 1, 4 and 5 of object record 6 with their own values;
				// any other id leaves the table as it is.
				switch (tsuiokuId)
				{
				case 1:
					Debug.Log("黒");
					Main.map.maptbl.objtbl[52] = 169;
					Main.map.maptbl.objtbl[53] = 14860;
					Main.map.maptbl.objtbl[49] = 3840;
					break;
				case 2:
					Debug.Log("緑");
					Main.map.maptbl.objtbl[52] = 117;
					Main.map.maptbl.objtbl[53] = 15116;
					Main.map.maptbl.objtbl[49] = 3840;
					break;
				case 3:
					Debug.Log("青");
					Main.map.maptbl.objtbl[52] = 168;
					Main.map.maptbl.objtbl[53] = 15372;
					Main.map.maptbl.objtbl[49] = 3840;
					break;
				case 4:
					Debug.Log("赤");
					Main.map.maptbl.objtbl[52] = 167;
					Main.map.maptbl.objtbl[53] = 15628;
					Main.map.maptbl.objtbl[49] = 3840;
					break;
				}
			}
			Debug.Log("追憶の迷宮入り口-e");
		}
		if (map_jouhou_number >= 496)
		{
			Debug.Log("追憶の迷宮 ダンジョン-s");
			sw = true;
			// Each map from 496 up has 506 bytes of data: 11 floors of 23 byte pairs. Map 497 with
			// floor flag 3 gives ofs = 506 + 2*46 = 598.
			int floor = get_new_flag_atai(32) - 1;
			int ofs = map_jouhou_number - 496;
			ofs *= 506;
			ofs += floor * 23 * 2;
			for (int i = 0; i < 23; i++)
			{
				// Pair 0 is the start address, low byte first. Pairs 1 to 22 position object
				// records 0 to 21.
				if (i == 0)
				{
					ad = (Data.tsuioku_objpos_data[ofs] & 255) | ((Data.tsuioku_objpos_data[ofs + 1] & 255) << 8);
					continue;
				}
				// This test reads the first byte of pair i for this floor. A value of 255 marks
				// an absent object, which is hidden instead of placed.
				if ((Data.tsuioku_objpos_data[ofs + i * 2] & 255) != 255)
				{
					Main.map.maptbl.objtbl[8 * (i - 1) + 2] = Data.tsuioku_objpos_data[ofs + i * 2] & 0x3F;
					Main.map.maptbl.objtbl[8 * (i - 1) + 2 + 1] = Data.tsuioku_objpos_data[ofs + i * 2 + 1];
					continue;
				}
				Main.map.maptbl.objtbl[8 * (i - 1)] |= 32;
				Main.map.maptbl.objtbl[8 * (i - 1) + 1] = 61440;
			}
			if (map_jouhou_number == 496)
			{
				Debug.Log("黒の迷宮---");
				// Each map adds the floor flag to its own base: 930 here, then 900, 920 and 910
				// for maps 497, 498 and 499 and up.
				m_tsuioku_map_id = 930 + get_new_flag_atai(32);
				int step = get_new_flag_atai(33);
				int floorNo = get_new_flag_atai(32);
				// Floors 4 and 7 are staged by flag 33. Step 0 on floor 4 queues event 3136, and
				// step 1 on floor 7 queues 3137. Words 177, 185 and 193 are word 1 of records 22,
				// 23 and 24.
				if (floorNo == 4 || floorNo == 7)
				{
					if (floorNo == 4 && step == 0)
					{
						eventSw = true;
						eventNo = 3136;
					}
					if (floorNo == 7 && step == 1)
					{
						eventSw = true;
						eventNo = 3137;
					}
					if (step <= 1 || step == 3)
					{
						Main.map.maptbl.objtbl[177] = 3840;
						if (step == 3)
						{
							Main.map.maptbl.objtbl[178] = 212;
							Main.map.maptbl.objtbl[179] = 42;
							Main.map.maptbl.objtbl[183] = 5;
							Main.map.maptbl.objtbl[186] = 244;
							Main.map.maptbl.objtbl[187] = 26;
							Main.map.maptbl.objtbl[191] = 5;
							ad = 6709;
						}
					}
					if (step <= 3)
					{
						Main.map.maptbl.objtbl[185] = 3840;
					}
					if (step <= 1)
					{
						Main.map.maptbl.objtbl[193] = 3840;
					}
					if (step == 1)
					{
						Main.map.maptbl.objtbl[178] = 116;
						Main.map.maptbl.objtbl[179] = 29;
						Main.map.maptbl.objtbl[183] = 3;
						Main.map.maptbl.objtbl[186] = 20;
						Main.map.maptbl.objtbl[187] = 42;
						Main.map.maptbl.objtbl[191] = 2;
						Main.map.maptbl.objtbl[194] = 82;
						Main.map.maptbl.objtbl[195] = 30;
						Main.map.maptbl.objtbl[199] = 3;
					}
					if (step == 2)
					{
						Main.map.maptbl.objtbl[186] = 52;
						Main.map.maptbl.objtbl[187] = 27;
						Main.map.maptbl.objtbl[191] = 2;
					}
				}
			}
			if (map_jouhou_number == 497)
			{
				Debug.Log("緑の迷宮---");
				m_tsuioku_map_id = 900 + get_new_flag_atai(32);
				int step = get_new_flag_atai(34);
				if (get_new_flag_atai(32) == 3)
				{
					// At step 0, records 22 to 25 are hidden, moved and event 3152 is queued. At
					// step 1, sw is cleared so the floor's start address is not applied, and the
					// flag moves on to 2.
					if (step == 0)
					{
						for (int i = 0; i < 4; i++)
						{
							Main.map.maptbl.objtbl[8 * (22 + i)] |= 32;
							Main.map.maptbl.objtbl[8 * (22 + i) + 1] = 3840;
						}
						Main.map.maptbl.objtbl[178] = 52;
						Main.map.maptbl.objtbl[179] = 3;
						Main.map.maptbl.objtbl[183] = 2;
						Main.map.maptbl.objtbl[186] = 51;
						Main.map.maptbl.objtbl[187] = 5;
						Main.map.maptbl.objtbl[191] = 5;
						Main.map.maptbl.objtbl[194] = 53;
						Main.map.maptbl.objtbl[195] = 5;
						Main.map.maptbl.objtbl[199] = 4;
						Main.map.maptbl.objtbl[202] = 52;
						Main.map.maptbl.objtbl[203] = 6;
						Main.map.maptbl.objtbl[207] = 3;
						eventSw = true;
						eventNo = 3152;
					}
					else if (step == 1)
					{
						sw = false;
						set_new_flag_atai(34, 2);
					}
				}
				if (get_new_flag_atai(32) == 7)
				{
					// Steps up to 2 hide records 22 to 26 and queue event 3155. Step 3 cancels
					// repositioning and sets the flag to 4. Records 27 to 34 are hidden on floor 7
					// at every step.
					if (step <= 2)
					{
						for (int i = 0; i < 5; i++)
						{
							Main.map.maptbl.objtbl[8 * (22 + i)] |= 32;
							Main.map.maptbl.objtbl[8 * (22 + i) + 1] = 3840;
						}
						eventSw = true;
						eventNo = 3155;
					}
					else if (step == 3)
					{
						sw = false;
						set_new_flag_atai(34, 4);
					}
					for (int i = 0; i < 8; i++)
					{
						Main.map.maptbl.objtbl[8 * (27 + i)] |= 32;
						Main.map.maptbl.objtbl[8 * (27 + i) + 1] = 3840;
					}
				}
			}
			if (map_jouhou_number == 498)
			{
				Debug.Log("青の迷宮---");
				m_tsuioku_map_id = 920 + get_new_flag_atai(32);
				int step = get_new_flag_atai(35);
				if (get_new_flag_atai(32) == 4)
				{
					Main.map.maptbl.objtbl[193] = 3840;
					Main.map.maptbl.objtbl[201] = 3840;
					Main.map.maptbl.objtbl[209] = 3840;
					Main.map.maptbl.objtbl[217] = 3840;
				}
				// On a fresh entry (not a load), floor 8 at step 0 or 1 moves to step 2, and step
				// 3 on any floor falls back to 2.
				if (load_start_flag == 0)
				{
					if (get_new_flag_atai(32) == 8 && step <= 1)
					{
						step = 2;
						set_new_flag_atai(35, step);
					}
					if (step == 3)
					{
						step = 2;
						set_new_flag_atai(35, step);
					}
				}
				if (step == 2 || step == 3)
				{
					Main.map.maptbl.objtbl[178] = 58;
					Main.map.maptbl.objtbl[179] = 27;
					if (get_new_flag_atai(32) == 8)
					{
						Main.map.maptbl.objtbl[185] = 3840;
						Main.map.maptbl.objtbl[225] = 3840;
					}
					else
					{
						Main.map.maptbl.objtbl[177] = 61440;
					}
				}
				if (step == 4)
				{
					Main.map.maptbl.objtbl[178] = 185;
					Main.map.maptbl.objtbl[179] = 27;
					Main.map.maptbl.objtbl[183] = 4;
					ad = 6968;
				}
			}
			if (map_jouhou_number >= 499)
			{
				Debug.Log("赤の迷宮---");
				m_tsuioku_map_id = 910 + get_new_flag_atai(32);
				int step = get_new_flag_atai(36);
				if (get_new_flag_atai(32) == 2 && step == 0)
				{
					Main.map.maptbl.objtbl[176] |= 32;
					Main.map.maptbl.objtbl[177] = 3840;
					eventSw = true;
					eventNo = 3184;
				}
				if (get_new_flag_atai(32) == 6)
				{
					Main.map.maptbl.objtbl[185] = 3840;
					Main.map.maptbl.objtbl[193] = 3840;
					Main.map.maptbl.objtbl[201] = 3840;
					Main.map.maptbl.objtbl[209] = 3840;
					// A fresh entry at step 2 drops back to step 1, so the eventcnt branch below
					// only sees step 2 during a load.
					if (load_start_flag == 0 && step == 2)
					{
						step = 1;
						set_new_flag_atai(36, step);
					}
					if (step == 4)
					{
						ad = 7730;
						Main.map.maptbl.objtbl[177] = 3840;
						Main.map.maptbl.objtbl[178] = 179;
						Main.map.maptbl.objtbl[179] = 30;
						Main.map.maptbl.objtbl[183] = 4;
					}
					if (step >= 4)
					{
						Main.map.maptbl.objtbl[186] = 48;
						Main.map.maptbl.objtbl[187] = 27;
						Main.map.maptbl.objtbl[188] = 225;
						Main.map.maptbl.objtbl[190] = 8;
						Main.map.maptbl.objtbl[191] = 1;
						Main.map.maptbl.objtbl[194] = 112;
						Main.map.maptbl.objtbl[195] = 29;
					}
					if (step == 3)
					{
						Debug.Log("フラグ３できた");
						Main.map.maptbl.objtbl[186] = 51;
						Main.map.maptbl.objtbl[187] = 30;
						Main.map.maptbl.objtbl[191] = 3;
					}
					// Runs after the step 3 block; both apply at step 3 and write different words
					// of records 22 and 23.
					if (step <= 3)
					{
						Debug.Log("フラグ３以上できた");
						Main.map.maptbl.objtbl[177] = 3840;
						Main.map.maptbl.objtbl[178] = 51;
						Main.map.maptbl.objtbl[179] = 28;
						Main.map.maptbl.objtbl[183] = 2;
					}
					// eventcnt becomes 1 only when loading at step 2. It becomes 0 for step 2 and
					// above otherwise, and stays untouched at steps 0 and 1.
					if (load_start_flag != 0 && step == 2)
					{
						Main.map.maptbl.eventcnt = 1;
					}
					else if (step >= 2)
					{
						Debug.Log("フラグ３だからEventなし");
						Main.map.maptbl.eventcnt = 0;
					}
				}
			}
		}
		if (map_jouhou_number >= 494)
		{
			Debug.Log("追憶の迷宮 共通-s");
			// Writes nine values to move_data_tbl2 indices 192 to 200, the last being 255, and
			// then resets the offset to 0.
			move_data2_offset = 192;
			move_data_tbl2[move_data2_offset++] = 10;
			move_data_tbl2[move_data2_offset++] = 4;
			move_data_tbl2[move_data2_offset++] = 10;
			move_data_tbl2[move_data2_offset++] = 5;
			move_data_tbl2[move_data2_offset++] = 10;
			move_data_tbl2[move_data2_offset++] = 6;
			move_data_tbl2[move_data2_offset++] = 10;
			move_data_tbl2[move_data2_offset++] = 5;
			move_data_tbl2[move_data2_offset++] = 255;
			move_data2_offset = 0;
			int tsuiokuId = get_new_flag_atai(37);
			// With id 0, only map 495 sets an id (942). A nonzero id on a fresh entry restores the
			// chest state for id-1.
			if (tsuiokuId == 0)
			{
				if (map_jouhou_number == 495)
				{
					m_tsuioku_map_id = 942;
				}
			}
			else if (load_start_flag == 0)
			{
				inittsuiokuTbox(tsuiokuId - 1);
			}
			Debug.Log("追憶の迷宮 共通-e");
		}
		// During a load, the table changes above stay, but no event is queued and the position is
		// not recomputed.
		if (load_start_flag != 0)
		{
			return;
		}
		if (eventSw)
		{
			// The event number is split into high and low bytes: 3092 gives 12 and 20.
			ivent_no[0] = (eventNo >> 8) & 0xFF;
			ivent_no[1] = eventNo & 0xFF;
			ivent_sw = 1;
		}
		if (sw)
		{
			// The start address keeps x in its low 6 bits and y in bits 8 to 13. Both map_y and
			// the screen y are taken from the high byte.
			work_c[0] = ad;
			// Example with ad = 5654 (0x1616): x = y = 22, so map_x = map_y = 12, the x scroll is
			// 240 and the y scroll is 248.
			int pos = work_c[0] & 0x3F;
			pos -= 10;
			map_x = pos;
			map_x2 = pos;
			pos = work_c[0] & 0x3F;
			bg_gamen_x = (pos - 7) * 16;
			// The 0x3FF mask wraps values for x below 7: x = 5 gives bg_gamen_x = -32 but gamen_x
			// = 992.
			pos = (pos - 7) * 16 & 0x3FF;
			gamen_x = pos;
			map_scrol_h = map_scrol_h2 = gamen_x;
			pos = work_c[0] / 256 & 0x3F;
			pos -= 10;
			map_y = pos;
			map_y2 = pos;
			pos = work_c[0] / 256 & 0x3F;
			bg_gamen_y = (pos - 7) * 16 + 8;
			pos = (pos - 7) * 16 + 8 & 0x3FF;
			gamen_y = pos;
			map_scrol_v = map_scrol_v2 = gamen_y;
			main_x = 112;
			main_y = 104;
			// Cells are 4 bytes and rows are 256 bytes, so map_x = 12 and map_y = 12 give 48 +
			// 3072 = 3120. The sc2 variants set bit 14. The lower address adds 19 rows (4864) and
			// the right address adds 20 cells (80); the right address is not masked.
			pos = (map_x & 0x3F) * 4 + map_y * 256 & 0x3FFF;
			int rightAdrs = pos;
			map_za_adrs_ul = pos;
			pos |= 16384;
			map_za_adrs_ul_sc2 = pos;
			pos += 4864;
			pos &= 0x3FFF;
			map_za_adrs_dl = pos;
			pos |= 16384;
			map_za_adrs_dl_sc2 = pos;
			rightAdrs += 80;
			map_za_adrs_ur = rightAdrs;
			rightAdrs |= 16384;
			map_za_adrs_ur_sc2 = rightAdrs;
		}
	}

	/// <summary>
	/// The table holds three floor values per id (ids 0 to 3). This returns bit id*3+i of new flag
	/// 18 for the first matching value, or 0 if the floor is not listed; e.g. id 1 and floor 6 read
	/// bit 4.
	/// </summary>
	private int gettsuiokuTbox(int id, int k)
	{
		int[] array = new int[12]
		{
			1, 6, 10, 2, 6, 10, 3, 7, 10, 1,
			5, 10
		};
		for (int i = 0; i < 3; i++)
		{
			if (array[id * 3 + i] == k)
			{
				return get_new_flag_bit(18, id * 3 + i);
			}
		}
		return 0;
	}

	/// <summary>
	/// Scans all three entries without stopping; because each id's values differ, at most one bit
	/// is written.
	/// </summary>
	public void settsuiokuTbox(int id, int k, int param)
	{
		int[] array = new int[12]
		{
			1, 6, 10, 2, 6, 10, 3, 7, 10, 1,
			5, 10
		};
		for (int i = 0; i < 3; i++)
		{
			if (array[id * 3 + i] == k)
			{
				set_new_flag_bit(18, id * 3 + i, param);
			}
		}
	}

	/// <summary>
	/// Clears flags 16 and 17 and derives the floor as flag 32 minus 1. On map 494 the chest bit is
	/// written with 0 first and record 7 is used instead of 5. A set bit marks word 2 with bit 6
	/// and sets word 5 to 65535.
	/// </summary>
	public void inittsuiokuTbox(int id)
	{
		set_new_flag_atai(16, 0);
		set_new_flag_atai(17, 0);
		int objIndex = 5;
		int floor = get_new_flag_atai(32) - 1;
		if (map_jouhou_number == 494)
		{
			settsuiokuTbox(id, floor, 0);
			objIndex = 7;
		}
		if (gettsuiokuTbox(id, floor) == 1)
		{
			Main.map.maptbl.objtbl[8 * objIndex + 2] |= 64;
			Main.map.maptbl.objtbl[8 * objIndex + 5] = 65535;
		}
	}

	/// <summary>
	/// Map 5 loads "avalontre". Maps 494 to 499 use "tsuioku" plus E, F, A, B, C or D, with "1"
	/// added from 496; e.g. map 497 loads "tsuiokuB1_1" and "tsuiokuB1_2" into the two buffers.
	/// </summary>
	public void newMap_tenkai()
	{
		string text = null;
		byte[][] buffers = new byte[2][] { map_tenkai_data, map_tenkai_data2 };
		string[] suffixes = new string[6] { "E", "F", "A", "B", "C", "D" };
		if (map_jouhou_number == 5)
		{
			text = "avalontre";
		}
		if (map_jouhou_number >= 494 && map_jouhou_number <= 499)
		{
			text = "tsuioku" + suffixes[map_jouhou_number - 494];
			if (map_jouhou_number >= 496)
			{
				text += "1";
			}
		}
		if (text != null)
		{
			for (int i = 0; i < 2; i++)
			{
				Sys.file[199].getJarfile(text + "_" + (i + 1), buffers[i]);
			}
		}
		if (map_jouhou_number < 496 || map_jouhou_number > 499)
		{
			return;
		}
		// The selection table has 480 bytes per map, made of 48-byte floor blocks of 16 three-byte
		// entries. Map 498 with floor flag 2 gives 2*480 + 48 = 1008.
		int selOffset = get_new_flag_atai(32) - 1 & 0xF;
		selOffset = (map_jouhou_number - 496) * 480 + selOffset * 48;
		text = "tsuioku" + suffixes[map_jouhou_number - 494] + "2";
		for (int j = 0; j < 2; j++)
		{
			Sys.file[199].getJarfile(text + "_" + (j + 1), Sys.tmpbuff);
			// Entries hold a screen number followed by target x and y, and 255 ends the list.
			// Screen rows give source x, y, width and height, and any block crossing cell 64 is
			// clipped; destX 60 with width 8 copies 4 columns.
			for (int k = 0; k < 16; k++)
			{
				int scrNo = Data.tsuioku_scr_select[selOffset + k * 3] & 0xFF;
				int destX = Data.tsuioku_scr_select[selOffset + k * 3 + 1] & 0xFF;
				int destY = Data.tsuioku_scr_select[selOffset + k * 3 + 2] & 0xFF;
				if (scrNo == 255)
				{
					break;
				}
				scrNo *= 4;
				int srcX = Data.tsuioku_scr_data[scrNo] & 0xFF;
				int srcY = Data.tsuioku_scr_data[scrNo + 1] & 0xFF;
				int width = Data.tsuioku_scr_data[scrNo + 2] & 0xFF;
				int height = Data.tsuioku_scr_data[scrNo + 3] & 0xFF;
				if (destX + width > 64)
				{
					width = 64 - destX;
				}
				if (destY + height > 64)
				{
					height = 64 - destY;
				}
				for (int row = 0; row < height; row++)
				{
					for (int col = 0; col < width; col++)
					{
						// Copies one 4-byte cell at a time, with rows 256 bytes apart in both
						// buffers.
						Array.Copy(Sys.tmpbuff, (srcY + row) * 256 + (srcX + col) * 4, buffers[j], (destY + row) * 256 + (destX + col) * 4, 4);
					}
				}
			}
		}
	}

	/// <summary>
	/// Copies the last putmax codes of hanyou_work's datamax codes into name_work, dropping code 80
	/// when spaceCut is set. The bytes 35 and 13 are inserted where the remaining count equals
	/// sepPos, which then steps down by 3. Codes above 256 take two bytes, high first. The current
	/// message state is then pushed into slot message_level*5, and the message is set to type 2
	/// with length len.
	/// </summary>
	private void ten_put_sub(int data, int datamax, int putmax, bool spaceCut)
	{
		work_b[0] = data;
		int sepPos = 6;
		if (data >= 1000)
		{
			sepPos = 3;
		}
		if (data >= 1000000)
		{
			sepPos = 6;
		}
		int i;
		int len = (i = 0);
		for (; i < putmax; i++)
		{
			int code = hanyou_work[i + (datamax - putmax)];
			if (spaceCut && code == 80)
			{
				continue;
			}
			// This check comes after the space skip, so a skipped code at the separator position
			// also drops the separator.
			if (datamax - i == sepPos)
			{
				sepPos -= 3;
				name_work[len++] = 35;
				name_work[len++] = 13;
			}
			if (code > 256)
			{
				name_work[len++] = (byte)(code / 256);
			}
			name_work[len++] = (byte)(code & 0xFF);
		}
		message_stok[message_level * 5] = mess_adrs + 1;
		message_stok[message_level * 5 + 3] = end_mess_adrs;
		message_stok[message_level * 5 + 2] = mess_type;
		message_level++;
		mess_adrs = 0;
		end_mess_adrs = len;
		mess_type = 2;
	}

	/// <summary>
	/// Returns 1 for object numbers 206 to 222 and for 224, 228, 229 and 230, and 0 for all others.
	/// </summary>
	public int getObjFlg(int no)
	{
		int result = 0;
		if (no >= 206 && no <= 222)
		{
			result = 1;
		}
		switch (no)
		{
		case 224:
		case 228:
		case 229:
		case 230:
			result = 1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Acts only if the stored event person's people_ivent is 13325; the pixel position is divided
	/// into 16-pixel cells before TBoxSet.
	/// </summary>
	private void set_tsuioku_tbox(bool sw)
	{
		int peopleNo = ivent_people_stok;
		if (people[peopleNo].people_ivent == 13325)
		{
			int x = people[peopleNo].people_x / 16;
			int y = people[peopleNo].people_y / 16;
			Main.map.m_bg_map.TBoxSet(0, x, y, sw);
		}
	}

	public class Anime
	{
		public int anime_type;

		public int anime_cell;

		public int anime_speed;

		public int anime_sel_kazu;

		public int anime_vram_adrs;

		public int anime_data_adrs;

		public int anime_counter;

		public int anime_speed_counter;

		public int anime_cgadd;
	}

	public class People
	{
		public int people_condition;

		public int people_move_timing;

		public int people_move_flag_h;

		public int people_move_flag_v;

		/// <summary>
		/// Declared without an array, so it is null until assigned elsewhere.
		/// </summary>
		public int[][] peo_c_tbl_adrs;

		public int peo_num_col_atr_up;

		public int peo_num_col_atr_down;

		public int people_anime;

		public int people_anime2;

		public int people_direction;

		public int people_x;

		public int people_y;

		public int people_add;

		public int people_add_plus;

		public int people_add_minus;

		public int people_speed_count;

		public int people_ivent_type;

		public int people_ivent;

		public int people_move_pat;

		public int people_move_ofs;

		public int people_move_count;

		public int people_move_tbl_num;

		public int people_map_adrs;

		public int people_id;

		public int people_original_id;

		public int people_obj_no;

		public int people_baisoku_flag;

		public int ori_people_speed_count;

		public int ori_people_move_timing;

		public int people_obj_type;

		public int people_ori_number;

		public int people_kyousei_flag;

		public int peo_num_col_atr_sp;

		public int people_obj_put_type;

		public int people_put_x;

		public int people_put_y;

		public int people_move_pat_stok;

		public int yotte_mode_stok;

		public int people_x_stok;

		public int event_pose;

		public int party_member;

		/// <summary>
		/// Each instance gets its own two-element array, initialised to zeros.
		/// </summary>
		public int[] yotte_mode = new int[2];
	}
}
