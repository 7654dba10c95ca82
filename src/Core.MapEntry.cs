/*
 * Sets up the field after a map jump. It unpacks the jump coordinates into map, scroll and
 * tile-buffer positions. When bit 0x4000 of the jump word is clear, it also loads the new map
 * table, expands both layers, applies display settings, and places people, vehicles and treasure
 * boxes. On every path it then marks the hero's cell and refreshes hero speed, blackout mask and
 * attribute/ID. Values pass between calls through shared work arrays (work_a, work_b, work_l,
 * work_r), so call order matters: for example, get_people_map_adrs leaves its result in work_a[0],
 * and the next line reads it.
 */
using UnityEngine;
using UnityEngine.UI;


public partial class Core {
	/// <summary>
	/// Inputs come from work_a_ll, work_b_ll and work_c_ll. In work_c the low byte holds the column
	/// and the high byte the row, each taken as 6 bits. Example: 0x1420 gives column 32, so map_x =
	/// 22 and bg_gamen_x = (32-7)*16 = 400. Row 20 gives map_y = 10 and bg_gamen_y = 13*16+8 = 216.
	/// </summary>
	public void jump_here_on_2() {
		work_a [0] = work_a_ll;
		work_b [0] = work_b_ll;
		work_c [0] = work_c_ll;
		int r1 = work_c [0] & 255;
		r1 &= 63;
		r1 -= 10;
		map_x = r1;
		map_x2 = r1;
		r1 = work_c [0] & 255;
		r1 &= 63;
		r1 = (r1 - 7) * 16;
		bg_gamen_x = r1;
		gamen_x = r1;
		// gamen_x wraps into 0..1023 while bg_gamen_x keeps the unwrapped value. Column 3 gives
		// -64, which wraps to 960.
		gamen_x &= 1023;
		map_scrol_h = map_scrol_h2 = gamen_x;
		r1 = work_c [0] / 256;
		r1 &= 63;
		r1 -= 10;
		map_y = r1;
		map_y2 = r1;
		r1 = work_c [0] / 256;
		r1 &= 63;
		r1 = (r1 - 7) * 16 + 8;
		bg_gamen_y = r1;
		gamen_y = r1;
		gamen_y &= 1023;
		map_scrol_v = map_scrol_v2 = gamen_y;

		// The hero is drawn at a fixed screen position. The map scrolls around it.
		main_x = 112;
		main_y = 104;

		// Each cell takes 4 bytes and each row of 64 cells takes 256 bytes, inside a 16 KB buffer.
		// With map_x 22 and map_y 10 this is 88+2560 = 2648. OR-ing 0x4000 gives the layer-2 form.
		// The lower-left address is 4864 bytes (19 rows) further down, and the upper-right is 80
		// bytes (20 cells) to the right.
		r1 = (map_x & 63) * 4 + (map_y * 256);
		r1 &= 0x3fff;
		int hozon_ul = r1;
		map_za_adrs_ul = r1;
		r1 |= 0x4000;
		map_za_adrs_ul_sc2 = r1;
		r1 += 4864;
		r1 &= 0x3fff;
		map_za_adrs_dl = r1;
		r1 |= 0x4000;
		map_za_adrs_dl_sc2 = r1;
		hozon_ul += 80;
		map_za_adrs_ur = hozon_ul;
		hozon_ul |= 0x4000;
		map_za_adrs_ur_sc2 = hozon_ul;

		// Bits 12-13 of the jump word give the facing direction.
		man_direction = (work_b [0] >> 12) & 3;

		// With bit 0x4000 set, all map loading is skipped and only the hero refresh at the end
		// runs.
		if ((work_b [0] & 0x4000) == 0) {
			map_jump_number = work_a [0];
			map_jouhou_number = work_b [0] & 0xfff;

			// The table must be selected first, because every maptbl read below depends on it.
			Main.map.maptbl.set(map_jouhou_number);

			newMapTbl_set();

			// map_tenkai leaves its results in in_tenkai/out_tenkai. Layer 1's values must be
			// converted before the call for layer 1 overwrites them.
			map_tenkai(0, map_jouhou_number);

			in_tenkai_bg1 = change_number_to_map(in_tenkai);
			out_tenkai_bg1 = change_number_to_map(out_tenkai);

			dash_circle_flag = 0;

			map_tenkai(1, map_jouhou_number);

			in_tenkai_bg2 = change_number_to_map(in_tenkai);
			out_tenkai_bg2 = change_number_to_map(out_tenkai);

			newMap_tenkai();

			BgMap.m_overwrite_id = 0;
			// In check-only mode, tenkai_overwrite returns one plus the index of the last matching
			// entry, or 0 when none match.
			if( (Main.map.maptbl.id & 2)!=0 ) {
				BgMap.m_overwrite_id = tenkai_overwrite(0, true);
			}

			 // 新フィールド生成
			Main.map.dataSet(map_jouhou_number);

			newMapTbl_set2();

			 // 新フィールド初期化（上書きIDは使わない）
			Main.map.reset();

			clearSdImage();
			combination_no = Main.map.maptbl.chip;
			tenso_map_chara();

			tenso_obj_chara();

			// The low 7 bits give the name number, which is also stored in the party data. Bit 7
			// turns on the layer-2 cloud flag.
			r1 = Main.map.maptbl.subname;
			r1 &= 0x7f;
			map_name_number = r1;
			Work.partydata[1566] = (byte)r1;

			bg2_cloud_flag = Main.map.maptbl.subname & 128;
			cloud_speed = 2;
			snow_pos = 0;

			// Type bits: 128 enables looping, 16 the dash circle, 8 the wider scroll thresholds
			// (119 instead of 8), and 4 the special palette.
			map_type = Main.map.maptbl.type;
			map_loop_flag = Main.map.maptbl.type & 128;
			dash_circle_flag = Main.map.maptbl.type & 16;

			map_scrol3qur_tate = Main.map.maptbl.type & 8;
			map_scrol3qur_yoko = Main.map.maptbl.type & 8;

			if ((Main.map.maptbl.type & 8) != 0) {
				map_scrol_flag_h2 = 119;
				map_scrol_flag_v2 = 119;
			} else {
				map_scrol_flag_h2 = 8;
				map_scrol_flag_v2 = 8;
			}

			if ((map_type & 4) != 0) {
				sp_pal_number = Main.map.maptbl.specialpal;
				set_sp_pallet();
			} else {
				no_special_pal000();
			}

			Main.battle.hor_number = Main.map.maptbl.battleinfo[0];
			Main.battle.hor_palette = 0;
			// Example: battleinfo[1] = 3 gives a mon_range of 0x8300.
			Main.battle.mon_range = Main.map.maptbl.battleinfo[1] * 256 + 0x8000;

			man_add_sub_flag = 0;

			// Saves the previous color settings before the defaults below overwrite them. They are
			// restored when bit 7 of partydata[0x099] is set.
			work_a[0] = ori_coldata;
			work_a[1] = ori_cgswsel;
			work_a[2] = ori_cgaddsub;

			// Each value is written to the io bytes and mirrored in an ori_ field, so later code
			// can reapply it.
			r1 = 23;
			Work.io[0x2c] = (byte)r1;
			Work.io[0x2e] = (byte)r1;
			ori_tm = r1;
			r1 = 23;
			Work.io[0x2d] = (byte)r1;
			Work.io[0x2f] = (byte)r1;
			ori_ts = r1;

			r1 = 0;
			Work.io[0x30] = (byte)r1;
			ori_cgswsel = r1;
			Work.io[0x31] = (byte)r1;
			ori_cgaddsub = r1;
			r1 = 224;
			Work.io[0x32] = (byte)r1;
			ori_coldata = r1;

			map_id = Main.map.maptbl.id;

			// Map id bit 128 replaces the defaults with the table's ads values. ads[0] is kept to
			// 6 bits.
			if ((map_id & 128) != 0) {
				r1 = Main.map.maptbl.ads[0];
				r1 &= 63;
				Work.io[0x2c] = (byte)r1;
				Work.io[0x2e] = (byte)r1;
				ori_tm = r1;
				r1 = Main.map.maptbl.ads[1];
				Work.io[0x2d] = (byte)r1;
				Work.io[0x2f] = (byte)r1;
				ori_ts = r1;
				r1 = Main.map.maptbl.ads[2];
				Work.io[0x30] = (byte)r1;
				ori_cgswsel = r1;
				r1 = Main.map.maptbl.ads[3];
				Work.io[0x31] = (byte)r1;
				ori_cgaddsub = r1;
				r1 = Main.map.maptbl.ads[4];
				Work.io[0x32] = (byte)r1;
				ori_coldata = r1;
			}

			if ((Work.partydata[0x099] & 128) != 0) {
				Work.io[0x32] = 224;
				ori_coldata = work_a[0];
				Work.io[0x32] = work_a[0];
				ori_cgswsel = work_a[1];
				Work.io[0x30] = work_a[1];
				ori_cgaddsub = work_a[2];
				Work.io[0x31] = work_a[2];
			}

			anime_kazu = 0;
			uneune_switch = 0;

			door_effect_no = door_open_sound;
			after_effect_no = 8;

			if ((map_id & 4) != 0) {
				set_sel_anime();
			}

			Main.map.animeinit();

			people_init();

			//移動配置
			work_r [0] = 1;
			work_r [1] = 0;

			obj_pat_ofs = 0;
			obj_col_ofs = 0;

			ghost_pal_flag [0] = 0;
			ghost_pal_flag [2] = 0;

			int r3;
			int r4;
			// r5 is the next free people slot. Afterwards r3 holds the count placed, which becomes
			// the first vehicle slot.
			int r5 = r3 = 0;
			if ((map_id & 32) != 0) {
				// Each object entry is 8 ints. Bits 32/16/8/4/2 of the first int choose which
				// fields replace the carried-over values. Bit 1 makes the result the default for
				// the entries that follow.
				for (r1 = 0; r1 < Main.map.maptbl.objcnt; r1++) {
					peo_w_flag = ori_peo_w_flag;
					peo_w_flag_c = ori_peo_w_flag_c;
					peo_w_x = ori_peo_w_x;
					peo_w_y = ori_peo_w_y;
					peo_w_obj = ori_peo_w_obj;
					peo_w_ivent = ori_peo_w_ivent;
					peo_w_type = ori_peo_w_type;
					peo_w_move = ori_peo_w_move;
					r4 = Main.map.maptbl.objtbl [r1 * 8];
					work_a [0] = r4;
					work_a [1] = r4;
					if ((r4 & 32) != 0) {
						peo_w_flag = Main.map.maptbl.objtbl [r1 * 8 + 1] & 255;
						peo_w_flag_c = Main.map.maptbl.objtbl [r1 * 8 + 1] / 256;
					}
					if ((r4 & 16) != 0) {
						peo_w_x = Main.map.maptbl.objtbl [r1 * 8 + 2];
						peo_w_y = Main.map.maptbl.objtbl [r1 * 8 + 3];
					}
					if ((r4 & 8) != 0) {
						peo_w_obj = Main.map.maptbl.objtbl [r1 * 8 + 4];
					}
					if ((r4 & 4) != 0) {
						peo_w_ivent = Main.map.maptbl.objtbl [r1 * 8 + 5];
					}
					if ((r4 & 2) != 0) {
						peo_w_type = Main.map.maptbl.objtbl [r1 * 8 + 6];
						peo_w_move = Main.map.maptbl.objtbl [r1 * 8 + 7];
					}

					if ((r4 & 1) != 0) {
						ori_peo_w_flag = peo_w_flag;
						ori_peo_w_flag_c = peo_w_flag_c;
						ori_peo_w_x = peo_w_x;
						ori_peo_w_y = peo_w_y;
						ori_peo_w_obj = peo_w_obj;
						ori_peo_w_ivent = peo_w_ivent;
						ori_peo_w_type = peo_w_type;
						ori_peo_w_move = peo_w_move;
					}

					// When loading a save, an entry is placed only if the saved record at offset
					// work_k_l names its index. Records are 24 bytes apart.
					if (load_start_flag != 0) {
						r4 = Work.partydata[0x31a + work_k_l];
						if (r4 == work_r [1]) {
							work_k_l += 24;
						} else {
							work_r [1]++;
							continue;
						}
					} else {
						// Event-gated entries appear only while lower <= flag value < upper.
						// Example: flag_c 0x23 gives lower 2 and upper 4, so the entry shows for
						// values 2 and 3.
						if ((work_a [1] & 4) != 0) {
							r4 = get_flag_atai(peo_w_flag);
							work_a [0] = (peo_w_flag_c & 15) + 1;
							work_a [1] = peo_w_flag_c >> 4;
							if (r4 >= work_a [0] || r4 < work_a [1]) {
								work_r [1]++;
								continue;
							}
						}
					}

					people[r5].people_ori_number = work_r[1];

					// peo_w_x holds the column in bits 0-5 and the direction in bits 6-7. peo_w_y
					// holds the row in bits 0-5, and its bit 6 goes into the condition.
					r4 = peo_w_x >> 6;
					r4 &= 3;
					people[r5].people_direction = r4;

					r4 = peo_w_x & 63;
					r4 *= 16;
					people[r5].people_x = r4;

					r4 = peo_w_y & 63;
					r4 *= 16;
					people[r5].people_y = r4;

					r4 = peo_w_y & 64;
					people[r5].people_condition = r4;

					people[r5].people_ivent = peo_w_ivent;

					r4 = peo_w_type & 48;
					people[r5].people_original_id = r4;

					if ((peo_w_type & 1) == 0) {
						people[r5].peo_num_col_atr_down = 8192;
					} else {
						people[r5].peo_num_col_atr_down = 10240;
					}

					if ((peo_w_type & 2) == 0) {
						people[r5].peo_num_col_atr_up = 8192;
					} else {
						people[r5].peo_num_col_atr_up = 10240;
					}

					// Type bit 8 becomes condition bit 4, and type bit 4 becomes condition bit
					// 128.
					r4 = peo_w_type / 2;
					r4 &= 4;
					people[r5].people_condition |= (byte)r4;

					if ((peo_w_type & 4) != 0) {
						people[r5].people_condition |= 128;
					}

					r4 = peo_w_type >> 6;
					r4 &= 3;
					people[r5].people_ivent_type = r4;

					r4 = peo_w_move & 63;
					people[r5].people_move_pat = r4;
					// Objects in this number range always get move pattern 252.
					if (peo_w_obj >= NEWIVENT_NPC_TYPE_MOVE && peo_w_obj <= 222) {
						people[r5].people_move_pat = 252;
					}
					people[r5].people_move_ofs = 0;
					people[r5].yotte_mode[0] = 0;
					r4 = get_move_data(peo_w_move & 63, 0);
					people[r5].people_move_count = r4 + 1;
					// Bits 6-7 of the move byte select a 4-value row of people_speed_tbl. Example:
					// move 0x85 gives (0x85>>4)&12 = 8, so entries 8..11, with pattern 5.
					r4 = peo_w_move >> 4;
					r4 &= (3 << 2);
					people[r5].people_add_plus = people_speed_tbl[r4 + 0];
					people[r5].people_add_minus = people_speed_tbl[r4 + 1];
					people[r5].people_speed_count = people_speed_tbl[r4 + 2];
					people[r5].ori_people_speed_count = people_speed_tbl[r4 + 2];
					people[r5].people_move_timing = people_speed_tbl[r4 + 3];
					people[r5].ori_people_move_timing = people_speed_tbl[r4 + 3];

					// Even-numbered slots whose timing is 85 get 170 instead.
					if (people_speed_tbl[r4 + 3] == 85 && (work_r [0] & 1) == 0) {
						people[r5].people_move_timing = 170;
						people[r5].ori_people_move_timing = 170;
					}

					people[r5].people_obj_no = peo_w_obj;

					if (peo_w_obj != 0) {
						set_obj_pat_work(r5);
					}

					if (load_start_flag == 0) {
						// The address comes back in work_a[0]. If condition bits 0x42 are clear,
						// the slot number goes into the low 6 bits of byte +2 and the top two bits
						// are kept.
						get_people_map_adrs(r5);
						people[r5].people_map_adrs = (int)work_a [0];

						if ((people[r5].people_condition & 0x42) == 0) {
							map_tenkai_data [people [r5].people_map_adrs + 2] &= 192;
							map_tenkai_data [people [r5].people_map_adrs + 2] |= (byte)work_r [0];
						}

						// This fills work_l[0]. Original id bit 16 still uses up a slot but skips
						// the id and attribute adjustments.
						get_people_attribute();
						if ((people[r5].people_original_id & 16) != 0) {
							work_r [0]++;
							work_r [1]++;
							r5++;
							continue;
						}

						// Bits 6-7 are remapped: 0 stays 0, 64 becomes 128, 128 becomes 64, and
						// 192 becomes 0.
						r4 = work_l [0];
						r4 &= 192;
						if (r4 != 0) {
							r4 ^= 192;
						}
						people[r5].people_id = r4;

						if ((people[r5].people_id & 128) != 0) {
							people[r5].peo_num_col_atr_up |= 12288;
							people[r5].peo_num_col_atr_down |= 12288;
						}
					}

					if ((work_l [0] & 4) != 0) {
						people[r5].peo_num_col_atr_up |= 12288;
					}

					if ((work_l [0] & 2) != 0) {
						// 53247 is 0xCFFF, so bits 12-13 are cleared before bit 12 is set.
						people[r5].peo_num_col_atr_down &= 53247;
						people[r5].peo_num_col_atr_down |= 4096;
					}
					work_r [0]++;
					work_r [1]++;
					r5++;
				}
				r3 = r5;

				// On load, people are rebuilt from 24-byte saved records, stopping at the first
				// record whose first byte is zero or after 32. Map 115 also restores a signed
				// 16-bit background position.
				if (load_start_flag != 0) {
					if (map_jouhou_number == 115) {
						short bg1_x = (short)((Work.partydata[0x71f] | Work.partydata[0x720] * 256));
						short bg1_y = (short)((Work.partydata[0x721] | Work.partydata[0x722] * 256));
						bg_gamen_x = bg1_x;
						bg_gamen_y = bg1_y;
					}

					work_r [0] = 1;
					r3 = 0;

					for (r5 = 0; r5 < 32; r5++) {
						if (Work.partydata[0x31a + r3 * 24] == 0) {
							break;
						}
						r1 = Work.partydata[0x31b + r3 * 24];
						people[r5].people_condition = r1;
						r1 = Work.partydata[0x31c + r3 * 24];
						people[r5].ori_people_move_timing = r1;
						people[r5].people_move_timing = r1;
						r1 = Work.partydata[0x31d + r3 * 24];
						people[r5].people_direction = r1;
						r1 = Work.partydata[0x31e + r3 * 24];
						people[r5].people_x = r1 * 16;
						r1 = Work.partydata[0x31f + r3 * 24];
						people[r5].people_y = r1 * 16;
						r1 = Work.partydata[0x320 + r3 * 24];
						people[r5].people_add_plus = r1 & 255;
						people[r5].people_add_minus = -people[r5].people_add_plus;
						r1 = Work.partydata[0x32d + r3 * 24];
						r1 += Work.partydata[0x32e + r3 * 24] * 256;
						people[r5].peo_num_col_atr_sp = r1;
						r1 = Work.partydata[0x32f + r3 * 24];
						people[r5].people_obj_put_type = r1;
						r1 = Work.partydata[0x321 + r3 * 24];
						people[r5].people_speed_count = r1;
						people[r5].ori_people_speed_count = r1;
						r1 = Work.partydata[0x322 + r3 * 24];
						people[r5].people_move_pat = r1;
						r1 = Work.partydata[0x323 + r3 * 24];
						people[r5].people_move_ofs = r1;
						r1 = Work.partydata[0x324 + r3 * 24];
						people[r5].people_move_count = r1;
						r1 = Work.partydata[0x325 + r3 * 24];
						people[r5].people_move_tbl_num = r1;
						r1 = Work.partydata[0x326 + r3 * 24];
						people[r5].people_id = r1;
						r1 = Work.partydata[0x327 + r3 * 24];
						people[r5].people_original_id = r1;

						people[r5].peo_num_col_atr_up = 0;
						people[r5].peo_num_col_atr_down = 0;

						if ((map_type & 4) == 0) {
							r1 = Work.partydata[0x32b + r3 * 24] & 0xff;
							people[r5].peo_num_col_atr_up = r1 * 256;
							r1 = Work.partydata[0x32c + r3 * 24] & 0xff;
							people[r5].peo_num_col_atr_down = r1 * 256;
						} else {
							r1 = Work.partydata[0x32b + r3 * 24] & 0x1f00;
							people[r5].peo_num_col_atr_up = r1;
							r1 = Work.partydata[0x32c + r3 * 24] & 0x1f00;
							people[r5].peo_num_col_atr_down = r1;
						}

						r1 = Work.partydata[0x328 + r3 * 24];

						people[r5].people_obj_no = r1;

						if (r1 != 0) {
							set_obj_pat_work(r5);
						}

						get_people_map_adrs(r5);

						people[r5].people_map_adrs = (int)work_a [0];

						if ((people[r5].people_condition & 0x42) == 0) {
							map_tenkai_data [people [r5].people_map_adrs + 2] &= 192;
							map_tenkai_data [people [r5].people_map_adrs + 2] |= (byte)work_r [0];
						}

						r1 = Work.partydata[0x329 + r3 * 24];
						people[r5].yotte_mode[0] = r1;
						r1 = Work.partydata[0x32a + r3 * 24];
						people[r5].yotte_mode[1] = r1;

						r3++;
						work_r [0]++;
					}

					// Restores the saved color settings after the records have been read.
					r1 = Work.partydata[0x361];
					Work.io[0x31] = (byte)r1;
					ori_cgaddsub = r1;
					Work.io[0x32] = 224;
					r1 = Work.partydata[0x349];
					Work.io[0x32] = (byte)r1;
					ori_coldata = r1;
					r1 = Work.partydata[0x348];
					Work.io[0x30] = (byte)r1;
					ori_cgswsel = r1;
				}
			}

			// Checks 4 vehicle records of 5 entries each. A vehicle is placed when the low 12 bits
			// of its first entry equal partydata[0]. If its position entry also equals
			// partydata[2], its condition is cleared. work_b[0] is the vehicle index and work_r[1]
			// is 128 plus that index.
			work_b [0] = 0;
			r1 = 128;
			work_r [1] = r1;
			for (r4 = 0; r4 < 4; r4++) {
				r1 = Work.partydata[4 + r4 * 5];
				r1 &= 4095;
				if (r1 == Work.partydata[0]) {
					r1 = Work.partydata[4 + r4 * 5 + 2];
					if (r1 == Work.partydata[2]) {
						set_vehicle_people(r4, r3);
						people[r3].people_condition = 0;
						r3++;
					} else {
						set_vehicle_people(r4, r3);
						r3++;
					}
				}
				work_r [1]++;
				work_b [0]++;
			}

			tenso_people_chara();
			tenso_people_color();

			// 65535 means no exit event. The world button is shown only when the map supplies one.
			exit_ivent = 65535;
			if ((map_id & 0x10) != 0) {
				exit_ivent = Main.map.maptbl.exitevent;
			}

			if (ui_field != null) {
				if (Main.core.exit_ivent != 65535) {
					ui_field.SetVisibleWorldButton(true);
				} else {
					ui_field.SetVisibleWorldButton(false);
				}
				ui_field.WorldButtonSpecial();
			}

			takara_before_sw = 0;
			takara_before_bg_sw = 0;
			takara_sw = 0;
			takara_chr = 0;

			if ((map_id & 8) != 0) {
				work_a [0] = Main.map.maptbl.boxcnt;
				takara_chr = Main.map.maptbl.boxcell;
				work_b [0] = Main.map.maptbl.boxcell;
				work_c [0] = Main.map.maptbl.boxno;
				// Packs boxcell into a tile word. Example: boxcell 5 gives 20|10 = 30, plus 32<<5
				// = 1024, so 1054.
				work_d [0] = ((work_b [0] & 15) * 4);
				work_d [0] |= (work_b [0] & 7) * 2;
				work_d [0] |= ((work_b [0] & 192) + 0x20) << 5;

				byte[] bg_data = null;

				for (r1 = 0; r1 < work_a [0]; r1++) {
					// Each box is a pair. The first byte holds the column in bits 0-5, selects
					// layer 2 with bit 7, and sets bit 32 of byte +1 with bit 6. The second byte
					// holds the row.
					work_e [0] = Main.map.maptbl.boxtbl [r1 * 2];
					work_f [0] = (work_e [0] & 63) * 4;
					work_f [0] += (Main.map.maptbl.boxtbl [r1 * 2 + 1] & 63) * 256;
					if ((work_e [0] & 128) != 0) {
						work_f [0] |= 0x4000;
						bg_data = map_tenkai_data2;
					} else {
						bg_data = map_tenkai_data;
					}

					Sys.setWord(bg_data, work_f [0] & 16383, work_d [0]);

					// Box numbers run consecutively from boxno. Opened boxes get tile word +2 and
					// cell byte boxcell+1. Unopened ones are recorded in takara_work as
					// address/number pairs.
					work_g [0] = get_takara_flag(work_c [0]);
					if (work_g [0] != 0) {
						Sys.setWord(bg_data, work_f [0] & 16383, work_d [0] + 2);
					} else {
						takara_work [takara_sw * 2] = (ushort)work_f [0];
						takara_work [takara_sw * 2 + 1] = (ushort)work_c [0];
						takara_sw++;
					}

					if ((work_e [0] & 64) != 0) {
						bg_data [work_f [0] + 1 & 16383] |= 32;
					}

					bg_data [work_f [0] + 3 & 16383] = (byte)work_b [0];

					if (work_g [0] != 0) {
						bg_data [work_f [0] + 3 & 16383] = (byte)(work_b [0] + 1);
					}

					work_c [0]++;

					// Dropping the 2 low bits gives the cell index, which splits into column (%64)
					// and row (/64).
					int adrs = (work_f [0] & 16383) >> 2;
					int r12 = adrs % 64;
					int r13 = adrs / 64;
					Main.map.m_bg_map.TBoxSet(0, r12, r13, (work_g[0] != 0));

					set_map_attributeXX((work_f [0] & 16383));
				}
			}

			black_out = 0;
			// Map id bit 4 enables the blackout. Both mask characters get bit 0x2000.
			if ((map_id & 4) != 0) {
				black_out = 0x4000;
				r1 = Main.map.maptbl.blackout [0];
				r1 = change_number_to_map(r1);
				r1 |= 0x2000;
				black_out_chr [0] = r1;
				r1 = Main.map.maptbl.blackout [1];
				r1 = change_number_to_map(r1);
				r1 |= 0x2000;
				black_out_chr [2] = r1;
			}

			if ((map_id & 2) != 0) {
				tenkai_overwrite(0, false);
			}

			if ((map_id & 1) != 0) {
				tenkai_overwrite(1, false);
			}

			set_ivent_to_adrs_work();
			add_or_sub_set();

			 // 特殊配置物データ を渡す
			Main.map.m_bg_map.SpecialObjectInit(people);
		}

		// Runs on both paths. On load, man_id bits 6-7 decide which layers get bit 32 in the
		// hero's cell: 0 or 192 mark both, 128 only layer 2, and 64 only layer 1.
		get_man_map_adrs();
		man_map_adrs = (int)work_a [0];
		if (load_start_flag == 0) {
			map_tenkai_data [man_map_adrs + 2] |= 32;
			map_tenkai_data2 [man_map_adrs + 2] |= 32;
		} else if ((man_id & 192) == 0 || (man_id & 192) == 192) {
			map_tenkai_data [man_map_adrs + 2] |= 32;
			map_tenkai_data2 [man_map_adrs + 2] |= 32;
		} else if ((man_id & 192) == 128) {
			map_tenkai_data2 [man_map_adrs + 2] |= 32;
		} else {
			map_tenkai_data [man_map_adrs + 2] |= 32;
		}

		set_mans_speed();
		man_down_now [0] = 0;
		man_down_now [1] = 0;
		man_down_now [2] = 0;
		attribute_check_flag = 1;
		set_black_out_work();
		get_people_attribute();
		man_attr_and_id();
		set_tenkai_work2();
		if (dash_circle_flag != 0) {
			dash_flag = 0;
		}
		mapeffect [0] = ori_cgaddsub;
		mapeffect [1] = ori_coldata;
		mapeffect [2] = 0;
		mapeffect [3] = 0;
		joy_data [0] = 0;
		joy_data [1] = 0;
	}

	public void set_tenkai_work2() {
	}

	/// <summary>
	/// Bit 128 of the hero's cell byte +2 selects black_out_chr[0]; otherwise black_out_chr[2] is
	/// used. set_black_out_work2 does the same into the *2 fields with the last argument true.
	/// </summary>
	public void set_black_out_work() {
		work_a [0] = man_map_adrs;

		if (black_out != 0) {
			man_black_flag = map_tenkai_data [work_a [0] + 2] & 128;
			if (man_black_flag != 0) {
				man_black_sel = black_out_chr [0];
			} else {
				man_black_sel = black_out_chr [2];
			}

			Main.map.m_bg_map.SetMaskVisible(man_black_flag, man_black_sel, false);
		}
	}

	public void set_black_out_work2() {
		work_a [0] = man_map_adrs;

		if (black_out != 0) {
			man_black_flag2 = map_tenkai_data [work_a [0] + 2] & 128;
			if (man_black_flag2 != 0) {
				man_black_sel2 = black_out_chr [0];
			} else {
				man_black_sel2 = black_out_chr [2];
			}

			Main.map.m_bg_map.SetMaskVisible(man_black_flag2, man_black_sel2, true);
		}
	}

	/// <summary>
	/// man_add_sub_flag bits 128 and 64 add 2048 to the up and down words. With a vehicle, the
	/// words are copied from the first person using the vehicle's object number. The id and
	/// attribute steps then follow the same rules as for people, reading work_l[0] from the last
	/// get_people_attribute call.
	/// </summary>
	public void man_attr_and_id() {
		if ((man_add_sub_flag & 128) == 0) {
			man_add_sub_up = 8192;
		} else {
			man_add_sub_up = 8192 | 2048;
		}

		if ((man_add_sub_flag & 64) == 0) {
			man_add_sub_down = 8192;
		} else {
			man_add_sub_down = 8192 | 2048;
		}

		if (vehicle_flag != 0) {
			for (int i = 0; i < PEOPLE_MAX; i++) {
				if (people[i].people_obj_no == vehicle_obj_no) {
					man_add_sub_up = people[i].peo_num_col_atr_up;
					man_add_sub_down = people[i].peo_num_col_atr_down;
					break;
				}
			}
		}

		if ((man_original_id & 16) != 0) {
			return;
		}

		if (load_start_flag == 0) {
			int r1 = work_l [0] & 192;
			if (r1 != 0) {
				r1 ^= 192;
			}
			man_id = r1;
		}

		if ((man_id & 128) != 0) {
			man_add_sub_up |= 12288;
			man_add_sub_down |= 12288;
		}

		if ((work_l [0] & 4) != 0) {
			man_add_sub_up |= 12288;
		}

		if ((work_l [0] & 2) != 0) {
			man_add_sub_down &= 53247;
			man_add_sub_down |= 4096;
		}
	}

	public void tenso_map_chara() {
	}

	public void set_sp_pallet_once() {
		if ((map_type & 4) == 0) {
			no_special_pal000();
		} else {
			set_sp_pallet();
		}
	}

	public void set_sp_pallet() {
		no_special_pal000();
	}

	public void no_special_pal000() {
	}

	public void tenso_obj_chara() {
		set_man_chr_work();
	}

	/// <summary>
	/// The hero pattern comes from memberdata[0][2]. A vehicle then replaces the table address with
	/// its own.
	/// </summary>
	public void set_man_chr_work() {
		set_man_obj_normal();

		if (vehicle_flag == 0) {
			return;
		}

		int r1 = Data.people_chara_tbl [vehicle_obj_no] & 255;

		main_chara_tbl_adrs = people_chara_tblvct [r1];
	}

	public void set_hero_pattern(int no) {
		Work.memberdata [0] [2] = no;
		set_man_obj_normal();
	}

	public void set_man_obj_normal() {
		man_obj_no = Work.memberdata [0] [2];

		manobj_pal_sw = 0;
		// Object numbers below 32 set the palette switch.
		if (Work.memberdata [0] [2] < 32) {
			manobj_pal_sw = 1;
		}

		int r1 = Data.people_chara_tbl [man_obj_no] & 255;

		main_chara_tbl_adrs = people_chara_tblvct [r1];
	}

	/// <summary>
	/// Each table entry is 2 ints. The first holds a flag number in its low byte and a range in its
	/// high byte: upper is the low nibble + 1, lower is the next nibble. An entry applies when
	/// lower &lt;= value &lt; upper, and the debug switch makes every entry apply.
	/// </summary>
	public int tenkai_overwrite(int bg, bool check_only) {
		int count, save, prev_no;
		int save2;
		int[] tbl;

		if (bg == 0) {
			count = Main.map.maptbl.bg1chgcnt;
			tbl = Main.map.maptbl.bg1chgtbl;
		} else {
			count = Main.map.maptbl.bg2chgcnt;
			tbl = Main.map.maptbl.bg2chgtbl;
		}

		int ret = 0;
		for (save = 0; save < count; save++) {
			prev_no = tbl [save * 2] & 255;
			save2 = get_flag_atai(prev_no);

			prev_no = tbl [save * 2] / 256;
			work_a [0] = (prev_no & 15) + 1;
			work_a [1] = prev_no / 16 & 15;

			if (!DebugMenu.m_test_map_overwrite) {
				if (save2 >= work_a [0]) {
					continue;
				}

				if (save2 < work_a [1]) {
					continue;
				}
			}

			if (check_only) {
				ret = save+1;
			} else {
				map_tenkai_overwrite(bg, tbl[save*2+1]);
			}
		}

		return ret;
	}
	public int get_takara_flag(int no) {
		// The flags are a bitfield at 0x1fc. Example: box 13 is byte 0x1fd, bit 5.
		if ((Work.partydata [0x1fc + (no >> 3)] & (1 << (no & 7))) != 0) {
			return 1;
		}
		return 0;
	}

	public void set_takara_flag(int no) {
		Work.partydata [0x1fc + (int)(no / 8)] |= (byte)(1 << ((no & 7) & 31));
	}

	public void reset_takara_flag(int no) {
		Work.partydata [0x1fc + (int)(no / 8)] &= (byte)(~(1 << ((no & 7) & 31)));
	}

	/// <summary>
	/// Direction comes from bits 12-13 of the record's first entry. Column and row come from the
	/// low and high bytes of entry +2. The event number is 31 plus the vehicle index times 256. The
	/// slot number is then stamped into the map cell and work_r[0] advances.
	/// </summary>
	public void set_vehicle_people(int no, int p) {
		int r4 = p;
		int r1 = Work.partydata [4 + no * 5];
		r1 >>= 12;
		r1 &= 3;
		people[r4].people_direction = r1;
		r1 = Work.partydata [4 + no * 5 + 2];
		r1 &= 63;
		r1 *= 16;
		people[r4].people_x = r1;
		r1 = Work.partydata [4 + no * 5 + 2];
		r1 /= 256;
		r1 &= 63;
		r1 *= 16;
		people[r4].people_y = r1;
		people[r4].peo_num_col_atr_up = 8192;
		people[r4].peo_num_col_atr_down = 8192;
		people[r4].people_condition = 128;
		r1 = Work.partydata [4 + no * 5 + 4];
		people[r4].people_obj_no = r1;
		vehicle_obj_no = r1;
		set_obj_pat_work(r4);
		people[r4].people_add_plus = 2;
		people[r4].people_add_minus = -2;
		people[r4].yotte_mode[0] = 0;
		people[r4].yotte_mode[1] = 0;
		people[r4].people_ivent = 31;
		people[r4].people_ivent += work_b [0] * 256;
		people[r4].people_speed_count = 8;
		people[r4].ori_people_speed_count = 8;
		people[r4].people_move_timing = 85;
		people[r4].ori_people_move_timing = 85;

		get_people_map_adrs(r4);
		people[r4].people_map_adrs = (int)work_a [0];
		map_tenkai_data [people [r4].people_map_adrs + 2] &= 192;
		map_tenkai_data [people [r4].people_map_adrs + 2] |= (byte)work_r [0];

		people[r4].people_id = 0;
		people[r4].people_ori_number = work_r [1];
		people[r4].people_original_id = 32;
		people[r4].people_ivent_type = 2;
		people[r4].people_move_pat = 1;
		people[r4].people_move_ofs = 0;
		people[r4].people_move_count = 0;

		work_r [0]++;
	}

	/// <summary>
	/// Looks up the character type and the table address and count for this person's object number.
	/// change_obj_with_adrs does the same steps.
	/// </summary>
	public void set_obj_pat_work(int no) {
		int r1 = Data.people_chara_tbl [people [no].people_obj_no] & 255;
		int r4 = (int)r1;

		people[no].people_obj_type = r1;

		r1 = r4;

		people[no].peo_c_tbl_adrs = people_chara_tblvct [r1];
		people[no].people_obj_put_type = (int)obj_chara_kazu [r4];
		people[no].party_member = -1;
	}

	/// <summary>
	/// A zero koukan_work[0] returns the collided person. With bit 128 set, only bits 0-4 are kept
	/// alongside 128, which matches vehicle numbers 128+index. Callers treat a result of 0 as no
	/// target.
	/// </summary>
	public int get_ivent_obj_adrs() {
		if (koukan_work [0] == 0) {
			return syoutotu_people;
		}

		if ((koukan_work [0] & 128) != 0) {
			koukan_work [0] &= 31;
			koukan_work [0] |= 128;
		}

		for (int i = 0; i < PEOPLE_MAX; i++) {
			if (people[i].people_condition == 0) {
				continue;
			}
			if (people[i].people_ori_number == koukan_work [0]) {
				return i;
			}
		}

		return 0;
	}

	public void change_obj_pat() {
		int r1, r4, r5;

		r4 = get_ivent_obj_adrs();
		if (r4 == 0) {
			return;
		}

		r5 = r4;

		r1 = koukan_work [1];
		people[r5].people_obj_no = r1;
		if (r1 == 0) {
			return;
		}

		change_obj_with_adrs(r5);
	}

	public void change_obj_with_adrs(int no) {
		int r1 = Data.people_chara_tbl [people [no].people_obj_no] & 255;
		int r4 = (int)r1;

		people[no].people_obj_type = r1;

		r1 = r4;

		people[no].peo_c_tbl_adrs = people_chara_tblvct [r1];
		people[no].people_obj_put_type = (int)obj_chara_kazu [r4];
		people[no].party_member = -1;
	}


	public void set_ten_ghost_pal() {}
	public void load_pattern() {}
	public void load_color() {}
	public void set_attr_col() {}
	public void set_attr_chr() {}

	/// <summary>
	/// Poses 0-6 give direction 4 and pose+4. Poses 7 and up give direction 5 and pose-3, so 9
	/// gives direction 5, pose 6. 65024 is 0xFE00, which keeps the top 7 bits of the up word.
	/// </summary>
	public void change_obj_pose() {
		int r1, r4;

		man_direction = 4;
		r1 = koukan_work [0];
		man_event_pose = r1;
		if (r1 >= 7) {
			man_direction++;
			man_event_pose -= 7;
		}
		man_event_pose += 4;

		r4 = man_add_sub_up & 65024;
		man_add_sub_sp = (int)r4;
	}

	public void change_obj_pose_people() {
		int r1, r4, r5;

		r4 = get_ivent_obj_adrs();
		r5 = r4;
		if (r4 == 0) {
			return;
		}

		people[r5].people_direction = 4;
		r1 = koukan_work [1];
		people[r5].event_pose = r1;
		if (r1 >= 7) {
			people[r5].people_direction++;
			people[r5].event_pose -= 7;
		}
		people[r5].event_pose += 4;

		r4 = people[r5].peo_num_col_atr_up & 65024;
		people[r5].peo_num_col_atr_sp = r4;

	}

	public void tenso_people_color() {}
	public void tenso_people_chara() {}

	public void ghost_pal_change_sa() {
	}

	public void add_or_sub_set() {}
}
