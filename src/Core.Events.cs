/*
 * Handles field events. search_ivent turns an action-button press into an event pair in ivent_no
 * by checking the tile in front of the hero for a treasure chest or a character.
 * move_ivent_routine_sub then dispatches on that pair: the first byte picks a category, and for
 * category 31 the second byte picks one of many special handlers. ivent_sw is the shared gate: it
 * is set to 1 when an event is raised, most handlers clear it, and the dispatcher zeroes it once a
 * handler returns. Multi-frame effects such as last_btl_ivent and stop_sel_anime are state
 * machines stepped through exevt_proc[1] and counted down in exevt_proc[2] and [3]. Both map
 * layers, map_tenkai_data and map_tenkai_data2, keep a character slot number plus one in the low
 * five bits of byte +2 of each tile.
 */
using System;
using UnityEngine;

public partial class Core{
	
	/*---------------------------------------*/
	/* 漢字になるキャラを歩かせる            */
	/*---------------------------------------*/
	
	public void npc_obj_put(){
		
		int	sty;
		int	a;
		
		// Takes a free people slot from search_nop_work; koukan_work[0] is the party member index
		// and koukan_work[1..2] are tile coordinates.
		sty = search_nop_work();
		
		// work_o[0] is bumped here; reset_people_id later compares tile slot bits against this
		// same counter.
		work_o[0]++;
		
		people[sty].people_condition = 0;
		
		if( koukan_work[1] != NEWIVENT_DEBUG){
			// Tile coordinates become pixels on a 16-pixel grid within 0..1008 (tile 5 gives 80);
			// when koukan_work[1] is NEWIVENT_DEBUG the hero's screen position plus scroll is used
			// instead.
			people[sty].people_x = (koukan_work[1] * 16) & 1008;
			people[sty].people_y = (koukan_work[2] * 16) & 1008;
		}
		else{
			// This position is wrapped to 0..1023 but not aligned to the grid.
			people[sty].people_x = (main_x + gamen_x) & 1023;
			people[sty].people_y = (main_y + gamen_y) & 1023;
		}
		
		people[sty].people_add_plus  = 2;
		people[sty].people_add_minus = -2;
		
		people[sty].yotte_mode[0] = 0;
		people[sty].yotte_mode[1] = 0;
		
		people[sty].people_ivent = 0;
		
		// The pattern number is the member index offset by 132, so member index 2 gives 134.
		people[sty].people_ori_number = (koukan_work[0]) + 132;
		
		people[sty].people_speed_count  = 8;
		people[sty].ori_people_speed_count = 8;
		people[sty].people_move_timing     = NEWIVENT_DEBUG;
		people[sty].ori_people_move_timing = NEWIVENT_DEBUG;
		people[sty].people_id = 0;
		
		// get_people_map_adrs returns through work_a[0] and reads the position, so it must follow
		// the x/y assignment above.
		get_people_map_adrs(sty);
		people[sty].people_map_adrs = work_a[0];
		
		people[sty].people_direction = man_direction;
		
		people[sty].people_original_id = 0;
		
		people[sty].people_ivent_type = 0;
		
		people[sty].people_move_pat      = 1;
		people[sty].people_move_ofs      = 0;
		people[sty].people_move_count    = 0;
		people[sty].people_move_flag_h   = 0;
		people[sty].people_move_flag_v   = 0;
		people[sty].people_anime         = 0;
		people[sty].people_baisoku_flag  = 0;
		people[sty].peo_num_col_atr_up   = 8192;
		people[sty].peo_num_col_atr_down = 8192;
		
		// memberdata is indexed with the member index plus one, the same value stored in
		// party_member below.
		people[sty].people_obj_no = Work.memberdata[koukan_work[0] + 1][2];
		change_obj_with_adrs(sty);
		
		people[sty].party_member = (koukan_work[0] + 1);
		
		// A new icon slot is taken when the member has none (-1) or when the cached memberdata
		// columns 0 and 2, kept at party_member and party_member+6 in sdimginfo2, no longer match;
		// otherwise the existing slot is reused.
		if ( sdimginfo [ 256 + people[sty].party_member ] == -1
			|| (	sdimginfo2[ people[sty].party_member+0*6 ]
				!= Work.memberdata[ koukan_work[0]+1 ][0] )
			|| (	sdimginfo2[ people[sty].party_member+1*6 ]
				!= Work.memberdata[ koukan_work[0]+1 ][2] )
		) {
			/* 仲間用アイコン設定 */
			sdimginfo[ 256 + people[sty].party_member ] = sdimgcnt;
			// sdimgcnt only grows here, so each reassignment uses up another image slot.
			sdimgcnt++;
			
			sdimginfo2[ people[sty].party_member + 0*6 ] = Work.memberdata[ koukan_work[0]+1 ][0];
			sdimginfo2[ people[sty].party_member + 1*6 ] = Work.memberdata[ koukan_work[0]+1 ][2];
		}
		a = sdimginfo[ 256+people[sty].party_member ];
		
		/* 作るのに時間がかかるのでまず無効にしておく */

		sdimg[a].id = -1;
		
		// The cached column 2 is passed before column 0, the reverse of their storage order.
		storeSdImage( a, sdimginfo2[ people[sty].party_member+6*1 ], sdimginfo2[ people[sty].party_member+6*0 ]);
	}
	
	/*---------------------------------------*/
	/* リセットルーチン                      */
	/*---------------------------------------*/
	
	public void reset_people_id( int no ){
		
		
		// Each layer's slot bits are cleared only when they equal work_o[0], so a tile held by
		// another character is left alone.
		if( (map_tenkai_data[people[no].people_map_adrs + 2] & 0x1f)
				== (work_o[0])) {
			map_tenkai_data[people[no].people_map_adrs + 2] &= NEWIVENT_JOUSAN;
		}
		if( (map_tenkai_data2[people[no].people_map_adrs + 2] & 0x1f)
				== (work_o[0])) {
			map_tenkai_data2[people[no].people_map_adrs + 2] &= NEWIVENT_JOUSAN;
		}
	}
	
	/*---------------------------------------*/
	/* イベント判定                          */
	/*---------------------------------------*/
	
	public void search_ivent(){
		
		int	a;
		
		// If any of these busy flags is nonzero, no new event is searched for.
		a = ivent_sw;
		a |= mess_flag;
		a |= ivent_stop_flag;
		a |= exevt_flg | battle_flg | tono_flg | exdemo_flg;
		if( a != 0)
			return;
		
		// Only a press carrying bit 1 or bit 0x100000 in key_is_what starts a search.
		if( ( key_is_what & ( 1 | 0x100000 ) ) == 0)
			return;
		
		// work_a becomes the address of the tile in front of the hero and work_c/work_d its pixel
		// position. A tile takes 4 bytes and a row 256 bytes, so vertical steps are ±256 wrapped
		// to 16384 (64 rows), e.g. 0x0504 facing direction 0 becomes 0x0604.
		work_a[0] = man_map_adrs;
		work_c[0] = main_x;
		work_d[0] = main_y;
		if( man_direction == 0){
			work_a[0] += 256;
			work_a[0] &= 16383;
			work_d[0] += 16 ;
		}
		else if( man_direction == 1){
			work_a[0] -= 256;
			work_a[0] &= 16383;
			work_d[0] -= 16 ;
		}
		else if( man_direction == 2){
			// For sideways steps the column part is masked with NEWIVENT_DEBUG and recombined with
			// the unchanged row bits 0x3f00, so the row is kept.
			a = work_a[0] - 4;
			a &= NEWIVENT_DEBUG;
			work_a[0] = (work_a[0] & 0x3f00) | a;
			
			work_c[0] -= 16;
		}
		else{
			a = work_a[0] + 4;
			a &= NEWIVENT_DEBUG;
			work_a[0] = (work_a[0] & 0x3f00) | a;
			work_c[0] += 16;
		}
		
		/*-----------------------------*/
		/* 宝箱判定                    */
		/*-----------------------------*/
		
		if( takara_sw > 0){			/* 宝あるか */
			
			// Byte +3 of the facing tile is compared with takara_chr in either layer.
			if( (map_tenkai_data[(work_a[0] + 3) & 16383 ] & NEWIVENT_DEBUG) == takara_chr
			  ||(map_tenkai_data2[(work_a[0] + 3) & 16383 ] & NEWIVENT_DEBUG) == takara_chr){
				if(( ivent_sw == 0) && (ivent_stop_flag == 0)) {
					
					// Bit 16384 marks a chest on the second layer, so one value in takara_work
					// identifies both the tile and the layer.
					takara_map_adrs = work_a[0] & 16383;	/* 場所 */
					
					if( (map_tenkai_data[(work_a[0] + 3) & 16383 ] & NEWIVENT_DEBUG) != takara_chr){
						takara_map_adrs = takara_map_adrs | 16384;
					}
					
					// takara_work holds takara_sw pairs of address and chest number; the chest
					// number indexes two bytes of Data.tbox_event, and only the first match is
					// used.
					for( a=0;a<takara_sw;a++){
						if( takara_work[a * 2] == takara_map_adrs){
							takara_before_no = takara_work[a * 2 + 1];
							takara_before_sw = 1;
							takara_before_bg_sw = 1;
							
							ivent_no[0] = ((int)Data.tbox_event[(takara_before_no*2) + 0] & NEWIVENT_DEBUG);
							ivent_no[1] = ((int)Data.tbox_event[(takara_before_no*2) + 1] & NEWIVENT_DEBUG);
							
							
							Debug.Log( "tbox event:" + ivent_no[0] + "," + ivent_no[1]  );
							
							ivent_sw = 1;
							
							// Incrementing byte +3 moves it off takara_chr so this chest no longer
							// matches, and the background word at +0 is raised by 2 in the same
							// layer.
							if( (map_tenkai_data[(work_a[0] + 3) & 16383 ] & NEWIVENT_DEBUG) == takara_chr) {
								map_tenkai_data[(work_a[0] + 3) & 16383 ]++;
								
								takara_bg_chr = Sys.getWord( map_tenkai_data, (work_a[0]) & 16383)+2;
								Sys.setWord( map_tenkai_data, (work_a[0]) & 16383, takara_bg_chr );
							}
							else{
								map_tenkai_data2[(work_a[0] + 3) & 16383 ]++;
								
								takara_bg_chr = Sys.getWord( map_tenkai_data2, (work_a[0]) & 16383)+2;
								Sys.setWord( map_tenkai_data2, (work_a[0]) & 16383, takara_bg_chr );
								
							}
							
							
							// The tile index is the address divided by 4, split into column and
							// row using EXEVT_put_hikari as the row length.
							int	swAdd = ((work_a[0]) & 0x3fff) /4;
							int	cDX = swAdd % EXEVT_put_hikari;
							int	cDY = swAdd / EXEVT_put_hikari;
							
							Main.map.m_bg_map.TBoxSet( 0, cDX, cDY, true );
							
							// Map attributes for the changed tile are refreshed before the redraw.
							set_map_attributeXX( (work_a[0]) & 16383 );
							
							Main.map.Redraw();	// 描画文の途中なので、完全には描き変わらない
							
							break;
						}
					}
					
				}
			}
		}
		
		/*-----------------------------*/
		/* 人と会話できるか判定        */
		/*-----------------------------*/
		
		a = map_tenkai_data[work_a[0] + 2] & 0x1f;
		// If neither layer has a slot number on the facing tile, there is no one to talk to.
		a |= map_tenkai_data2[work_a[0] + 2] & 0x1f;

		if(a == 0)
			return;
		
		// man_id picks the layer. With bit 128 set only the first layer is read; otherwise the
		// second layer is read, except on map_jouhou_number 498 where the first layer is tried and
		// the second is the fallback. man_id 0 merges both layers.
		if(man_id != 0){
			if((man_id & 128) != 0){
				a = map_tenkai_data[work_a[0] + 2] & 0x1f;
				
				if( a == 0)
					return;
			}
			else{
				if(map_jouhou_number == 498){
					a = map_tenkai_data[work_a[0] + 2] & 0x1f;
					if( a == 0){
						a = map_tenkai_data2[work_a[0] + 2] & 0x1f;
					
						if( a == 0)
							return;
					}
				}
				else{
					a = map_tenkai_data2[work_a[0] + 2] & 0x1f;
				
					if( a == 0)
						return;
				}
			}
		}
		else{
			a = map_tenkai_data[work_a[0] + 2] & 0x1f;
			a |= map_tenkai_data2[work_a[0] + 2] & 0x1f;
		}
		
		// Stored slot numbers are one-based so that 0 means empty; a value of 3 refers to
		// people[2].
		a--;
		
		ivent_people_stok = a;
		
		/* 覚醒後はイベントを起こさない */
		/* なんでだろ、覚醒状態にしておかないと駄目だと思うんだが */
		
		if( people[a].people_ivent_type != 0 )
			return;
		
		if( (ivent_sw | ivent_stop_flag) != 0)
			return;
		
		/* イベント起こした */
		
		ivent_sw = 1;
		// people_ivent packs the category in its low part (masked with NEWIVENT_DEBUG) and the
		// parameter above it; 0x0512 gives a parameter of 5.
		ivent_no[0] = people[a].people_ivent & NEWIVENT_DEBUG;
		ivent_no[1] = people[a].people_ivent/256;
		
		
		Debug.Log( "talk event:id=" + a + " event=" + ivent_no[0] + "," + ivent_no[1]  );
		
		// Characters whose object number lies in this range do not turn toward the hero:
		// directions is 0 and both target fields get NEWIVENT_DEBUG instead of the slot.
		if(people[a].people_obj_no >= NEWIVENT_NPC_TYPE_MOVE && people[a].people_obj_no <= NEWIVENT_J_EVENT_SKEP ){
			/* NPC文字キャラとの話しは正面を見ない */
			directions = 0;
			ivent_people = NEWIVENT_DEBUG;
			syoutotu_people = NEWIVENT_DEBUG;
		}
		else	
		{
			directions       = man_direction;
			ivent_people     = ivent_people_stok;
			syoutotu_people  = ivent_people_stok;
		}
	}
	
	/* 画面ゆれ実行 */
	
	public void move_shake(){
		
		int		a;
  		
		// shake_sw 0 means no shake. Its low 7 bits are a one-based index into shake_data x,y
		// pairs, and bit 128 selects which offsets follow the background.
		if( shake_sw == 0) return;
		
		a = (shake_sw & 127)-1;
		
		// 32768 ends the table; the index restarts at entry 0 with bit 128 kept, so the shake
		// loops until shake_off clears it.
		if(shake_data[a*2] == 32768){
			shake_sw &= 128;
			shake_sw++;
			a = 0;
		}
		
		// Without bit 128 (shake_gamen sets 1) the objects share the background offset; with it
		// (shake_gamen2 sets 129) the main character's offset is set instead.
		if((shake_sw & 128) == 0){
  		
			shake_bg_x = shake_data[a*2  ];
			shake_obj_x = shake_data[a*2  ];
		
			shake_bg_y = shake_data[a*2+1];
			shake_obj_y = shake_data[a*2+1];
		}
		else{
		
			shake_bg_x = shake_data[a*2  ];
			shake_main_x = shake_data[a*2  ];
		
			shake_bg_y = shake_data[a*2+1];
			shake_main_y = shake_data[a*2+1];
		}
		
		// Advances to the next entry; a result of 0 is bumped to 1 so the switch never reads as
		// off.
		a = shake_sw;
		a++;
		if(a == 0)a++;
		shake_sw = a;
	}
	
	/*---------------------------------------*/
	/* イベントを起こす                      */
	/*---------------------------------------*/
	
	public void move_ivent_routine() {
		move_ivent_routine_sub();
	}

	public void move_ivent_routine_sub() {
		
		// Only ivent_sw values 1 and 4 are acted on.
		if((ivent_sw != 4 ) && (ivent_sw != 1)) return;
		
		// Categories of 32 and above are discarded.
		if(ivent_no[0] >= 32){
			no_this_time_ivent();
			return;
		}
		
		// Soft labels 0 and 1 are reset for every event except category 13 with parameter
		// NEWIVENT_TSUIOKU_TBOX.
		if( ivent_no[0] == 13 && ivent_no[1] == NEWIVENT_TSUIOKU_TBOX ){
			/* 装備したら無くなる助っ人 */
			
		}
		else{
			Sys.setSoftLabel( 0, -1 );
			Sys.setSoftLabel( 1, -1 );
		}
		
		
		// Categories 0 to 12 show a message, 16 to 21 jump within the map, and 31 goes to the
		// special table keyed by ivent_no[1].
		switch( ivent_no[0] & 31){
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
				its_message_ivent();
				break;
			case 10:
				its_message_ivent();
				break;
			case 11:
				its_message_ivent();
				break;
			case 12:
				its_message_ivent();
				break;
			case 13:
				appnew_ivent();
				break;
			case 14:
				takara_gold_ivent();
				break;
			case 15:
				rennzoku_anime();
				break;
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
				its_sub_map_jump_ivent();
				break;
			case 22:
				same_map_change_pos();
				break;
			case 23:
				restore_map_ivent();
				break;
			case 24:
				/* ここに敵が出るかどうか判定 */
				if( !DebugMenu.m_encount_off ){
					// Random battles are skipped while the debug encounter switch is on.
					normal_battle();
				}
				break;
			case 25:
				special_battle();
				break;
			case 26:
				world_jump();
				break;
			case 27:
				get_item_routine();
				break;
			case 28:
				get_money_routine();
				break;
			case 29:
				change_music();
				break;
			case 30:
				ring_sound();
				break;
			case 31:
				special_ivent_routine();
				break;
			default:
				break;
			
		}
		
		// Whatever a handler left in ivent_sw, it is zeroed here once the handler returns.
		ivent_sw = 0;
		return;
	}
	
	public void special_ivent_routine(){
		/* 特殊イベント系 */
		switch( ivent_no[1] ) {
		case 192:
		case 193:
		case 194:
			/* 月光鎖 */
			put_gekkou_sa();
			break;
			
		case 195:
			ivent_once_on();
			break;
			
		case 196:
			exevt_proc_set( 32 );
			break;
			
		case 197:
			obj_pat_col_init();
			break;
		case 198:
		case 199:
		case 200:
		case 201:
		case 202:
		case 203:
		case 204:
		case 205:
			/* 無効 */
			no_this_time_ivent();
			break;
			
		case 206:
			obj_priority_up();
			break;
			
		case 207:
			cloud_speed_4();
			break;
		
		case 208:
			cloud_speed_down();
			break;
		
		case 209:
			cloud_speed_up();
			break;
		
		case 210:
			b_trig_syou_no();
			break;
		
		case 211:
			syougai_on_off();
			break;
		
		case 212:
			once_down_check();
			break;
		
		case 213:
			shake_gamen2();
			break;
		
		case 214:
			change_map_pal();
			break;
		
		case 215:
			set_stop_sel_anime();
			break;
		case 216:
			human_back_jump();
			break;
		
		case 217:
			yurayura();
			break;
		
		case 218:
			yurayura_stop();
			break;
		
		case 219:
			end_demo_ivent();
			break;
		
		case 220:
			people_no_chan_dir();
			break;
		
		case 221:
			put_hikari_sa();
			break;
		
		case 222:
			circle_fade_sa();
			break;
		
		case 223:
			uneune_fade_sa();
			break;
		
		case 224:
			its_sp_jump_ivent2();
			break;
		
		case 225:
		case 226:
		case 227:
		case 228:
			its_sp_jump_ivent();
			break;
		
		case 229:
			senhiki();
			break;
		
		case 230:
			wakareru();
			break;
		
		case 231:
			kakudai_ivent_people();
			break;
		
		case 232:
			kakudai_people();
			break;
		
		case 233:
			kakudai_human();
			break;
		
		case 234:
			tenmetu_people2();
			break;
		
		case 235:
			y_uneune();
			break;
		
		case 236:
			tenmetu_people();
			break;
		
		case 237:
			put_or_not_main_chara();
			break;
		
		case 238:
			set_people_zahyou();
			break;
		
		case 239:
			look_world_by_y_bom();
			break;
		
		case 240:
			change_people_move();
			break;
		
		case 241:
			change_mans_pat();
			break;
		
		case 242:
			change_people_pat();
			break;
		
		case 243:
			change_obj_poze();
			break;
		
		case 244:
			change_obj_poze_p();
			break;
		
		case 245:
			call_menu();
			break;
		
		case 246:
			iv_npc_obj_put();
			break;
		
		case 247:
			iv_clear_one_people();
			break;
		
		case 248:
			shake_gamen();
			break;
		
		case 249:
			shake_off();
			break;
		
		case 250:
			its_debug_message();
			break;
		
		case 251:
			change_speed_half();
			break;
		
		case 252:
		case 253:
		case 254:
		case 255:
			its_sp_jump_ivent();
			break;
		
		case 256:
			call_pause();
			break;
		
		default:
			no_this_time_ivent();
			break;
		}
		
		
	}

	/*---------------------------------------*/
	/* なんにもしない                        */
	/*---------------------------------------*/
	
	public void no_this_time_ivent(){
		ivent_sw = 0;
	}
	
	/*---------------------------------------*/
	/* マップ戻す                            */
	/*---------------------------------------*/
	
	public void restore_map_ivent(){
		
		ivent_sw = 0;
		Debug.Log("restore_map_ivent " + ivent_no[1] );
		
		// ivent_no[1] chooses which stored map data is written back before the redraw.
		restore_data_to_map(ivent_no[1]);
		
		Main.map.Redraw();
		
		
	}
	
	/*---------------------------------------*/
	/* 宝箱ゴールド入手                      */
	/*---------------------------------------*/
	
	public void takara_gold_ivent(){
		ivent_sw = 0;
		
		work_a[0] = ivent_no[1];
		
		koukan_work[0] = ivent_no[1];
		
		// The gold added is the parameter in units of 10000, as in the tsuioku chest
		// (Core.AddedEvents), capped at 0xffffff.
		work_d[0] = work_a[0] * 10000;
		
		// A parameter of 3 adds 30000 gold.
		Work.partydata[418] += work_d[0];
		
		if(Work.partydata[418] > 0xffffff)Work.partydata[418] = 0xffffff;
		
		Work.partydata[Work.PARTY_party_money] = 10000;
		
		// work_a[0] carries the message number to message_start.
		work_a[0] = 2062;
		message_start();
	}
	
	/*---------------------------------------*/
	/* マップ内移動                          */
	/*---------------------------------------*/
	
	public void same_map_change_pos(){
		ivent_sw = 0;
		
		// The hero is held still during the move; man_cant_move is reset to 0 at the end.
		man_cant_move++;
		
		// Clearing bit 32 removes the hero marker from the old tile in both layers; the marker is
		// set again on the new tile below.
		map_tenkai_data[man_map_adrs + 2] &= 0xdf;
		map_tenkai_data2[man_map_adrs + 2] &= 0xdf;
		
		// jump_pos_xy holds x,y tile pairs indexed by ivent_no[1]; map_x and map_y are set 10
		// tiles short of the target.
		var	map_x_put_try = jump_pos_xy[ivent_no[1]*2];
		
		map_x_put_try -= 10;
		map_x  = map_x_put_try;
		map_x2 = map_x_put_try;
		
		/* ここで画面の現在位置を、自機の位置として無理やり設定する */
		int	a = jump_pos_xy[ivent_no[1]*2] & 63;
		// The scroll places the target column 7 tiles from the left: x 20 gives (20-7)*16 = 208.
		// Only the low 6 bits are used, and x 3 gives -64 for bg_gamen_x but 960 after the 1023
		// mask.
		bg_gamen_x = (a-7)*16;
		a = ((a - 7) * 16) & 1023;
		gamen_x = a;
		map_scrol_h  = gamen_x;		/* 9bit目はスクロールなどで使っているので、出来れば付けておきたい */
		map_scrol_h2 = gamen_x;		/* ただし、リロードすると算出値も9bitになるので違いが出るかも */

		var	map_y_put_try = jump_pos_xy[ivent_no[1]*2+1];
		
		map_y_put_try -= 10;
		map_y = map_y_put_try;
		map_y2 = map_y_put_try;
		
		/* ここで画面の現在位置を、自機の位置として無理やり設定する */
		a = jump_pos_xy[ivent_no[1]*2 + 1] & 63;
		// Vertically the offset is 8 pixels larger: y 10 gives 56.
		bg_gamen_y = (a-7)*16 + 8;
		a = ((a - 7) * 16 + 8  ) & 1023;
		gamen_y = a;
		map_scrol_v  = gamen_y;
		map_scrol_v2 = gamen_y;


		// With the scroll above, the fixed screen position 112,104 puts the hero exactly on the
		// target tile: (x-7)*16+112 = x*16 and (y-7)*16+8+104 = y*16.
		main_x = 112;
		main_y = 104;
		put_v_counter = 0;
		put_h_counter = 0;
		scrol_sw_u = 0;
		scrol_sw_l = 0;
		scrol_sw_r = 0;
		scrol_sw_d = 0;
		
		// get_man_map_adrs derives the new address from this scroll and position and returns it in
		// work_a[0].
		get_man_map_adrs();
		
		man_map_adrs = work_a[0];
		
		map_tenkai_data[man_map_adrs + 2] |= 32;
		map_tenkai_data2[man_map_adrs + 2] |= 32;

		// Clears any fall state and asks for the tile attributes to be checked again at the new
		// spot.
		man_down_now[0] = 0;
		man_down_now[1] = 0;
		man_down_now[2] = 0;
		attribute_check_flag = 1;
		man_cant_move = 0;
		
		Main.map.m_bg_map.SpecialInit();
	}
	
	/* よく分からないキャラ色関係 */
	public void obj_pat_col_init(){
		ivent_sw = 0;
		Debug.Log("obj_pat_col_init !!!!!!!!!!!");
	}
	
	public void last_btl_ivent(){
		
		// State machine in exevt_proc[1]: 0 sets up, 10 waits for the fade-in, 20 spins the
		// characters until the radius reaches 0, and 30 raises a category 4 event and ends the
		// extended event.
		if(exevt_proc[1] == 0){
			ivent_sw = 0;
			
			reset_off_flag = 1;
			
			main_y = 152;	// メッセージ枠で隠すことにより隠ぺいフラグいじり除外
			
			// The even kakudo entries hold each of the seven characters' starting angles in
			// degrees.
			kakudo[0] = EXEVT_put_gekkou;
			kakudo[2] = 117;
			kakudo[4] = 219;
			kakudo[6] = 321;
			kakudo[8] = 12;
			kakudo[10] = 270;
			kakudo[12] = 168;
			
			add_kakudo = 1;
			
			// The circle starts at radius 80 and mawasu shrinks it.
			r_hankei = 80;
			
			set_7peo();
			
			fade_in_skip_flag = 0;
			power_fade = 1;
			man_cant_move = 1;
			
			exevt_proc[1] = 10;
			exevt_proc[2] = 30;
			
			fade_in_set();
		}
		else if( exevt_proc[1] == 10){
			fade_in_sync();
			exevt_proc[2]--;
			
			// Moves on only when the fade has finished and the 30-step counter has gone below 0.
			if( !Sys.fadeflg && exevt_proc[2] < 0){
				exevt_proc[1] = 20;
				exevt_proc[2] = 6;
			}
			wait_nmi_sa();
		}
		else if( exevt_proc[1] == 20){
			// mawasu returns nonzero once the radius has collapsed.
			if( mawasu() != 0){
				exevt_proc[1] = 30;
				Sys.setFade( 1 );
			}
		}
		else if( exevt_proc[1] == 30){
			
			ivent_sw = 1;
			ivent_no[0] = 4;
			ivent_no[1] = NEWIVENT_7f2;	/* イベトシャッター */
			
			man_cant_move = 0;
			
			exevt_flg = 0;
		}
		
		
		
	}
	
	public void wait_nmi_x(){
		
	}
	
	int mawasu(){

		// Every call advances the angles and repositions the seven characters.
		chan_kaku();
		set_7peo();

		wait_nmi_sa();

		// Once the radius is 31 or less, a darkening fade is drawn whose last argument grows by 8
		// for each unit of radius lost.
		if(r_hankei <= 31)	// エクスペリエンス封印突破魔法のタイミング再現
		{
			int	aDX = NEWIVENT_DEBUG - r_hankei * 8;	// 適当
			Sys.drawFade( 0, 0, 0, aDX );
		}


		// Speed and radius change only on every sixth call.
		exevt_proc[2]--;
		
		if(  exevt_proc[2] > 0)return 0;
		
		exevt_proc[2] = 6;
		
		add_kakudo++;
		
		// When add_kakudo reaches 8, 16, 17, 20 or 21, the screen flashes and sound 196 plays.
		switch(add_kakudo){
			case 16:
			case 17:
			case 20:
			case 21:
			case 8:
				Sys.drawFade( NEWIVENT_DEBUG, NEWIVENT_DEBUG, NEWIVENT_DEBUG, NEWIVENT_DEBUG );
				/* 音 */
				sound_effect(196);
				break;
			
			default:
				break;
		}
		
		
		// The radius shrinks by 3 while above 8, then by 2: 80, 77 … 11, 8, 6, 4, 2, 0, -2. At -2
		// it is clamped to 0 and completion is reported.
		if(r_hankei > 8)r_hankei -= 3;
		else r_hankei -= 2;
		
		if(r_hankei < 0){
			r_hankei = 0;
			return 1;
		}
		return 0;
	}
	
	/* エネルギー弾撃って１０秒間、後片玉が回転 */
		
	public void chan_kaku(){
		
		// Each angle advances by 3 × add_kakudo degrees and stays within 0..359, so the spin
		// speeds up as add_kakudo grows.
		for(int a=0;a<7;a++){
			
			kakudo[a*2] += (add_kakudo * 3);
			kakudo[a*2] %= 360;
			
		}
	}

	public void set_7peo(){
		
		for( int a=0; a<7; a++){
			
			// The circle is centred at 288,112, and halving y flattens it into an ellipse.
			people[a].people_y = (get_y_atai(kakudo[a*2])/2) + 112;
			people[a].people_x = get_x_atai(kakudo[a*2]) + 288;
			
		}
		
	}

	int	get_y_atai( int r ){
		
		// Sine by quadrant from a 0..90 table, scaled by r_hankei and divided by 256; an angle of
		// 200 takes the second branch and gives -(r_hankei*sin_data[20])/256.
		r %= 360;
		
		if( r >= 270){
			return -((r_hankei * sin_data[(360-r)])/256);
		}
		if( r >= 180){
			return -((r_hankei * sin_data[(r-180)])/256);
		}
		if( r >= 90){
			return ((r_hankei * sin_data[(180-r)])/256);
		}
		
		return ((r_hankei * sin_data[(r)])/256);

	}

	int	get_x_atai( int r ){
		
		// Shifting the angle by 90 degrees turns the sine lookup into a cosine.
		return get_y_atai(((r+90)%360));
		
	}
	
	
	public void obj_priority_up(){
		ivent_sw = 0;
		// XOR toggles bits 12288, so a second call undoes the first.
		up_priority ^= 12288;
	}
	
	public void ivent_once_on(){
		ivent_sw = 0;
		ivent_stop_flag = 0;
	}
	
	public void cloud_speed_4(){
		ivent_sw = 0;
		cloud_speed = 0x08;
	}
	
	public void cloud_speed_down(){
		// Uses the same random choice as cloud_speed_up.
		cloud_speed_up();
	}
	
	public void cloud_speed_up(){
		ivent_sw = 0;
		
		
		// work_rnd is seeded before getrnd.
		work_rnd[1] = 0x0c;
		work_rnd[0] = 0;
		
		// The random value minus 6 becomes the speed; results from 0 to 3 become 4 and from -3 to
		// -1 become -4, so the magnitude is at least 4.
		int	a = (int)(getrnd()-6);
		
		if( a >= 0 && a < 4 ){
			a = 0x04;
		}
		if( a < 0 && a > -4 ){
			a = -4;
		}
		cloud_speed = a;
	}
	
	
	public void b_trig_syou_no(){
		
		ivent_sw = 0;
	}
	
	
	
	public void rennzoku_anime(){
		
		set_renzoku( ivent_no[1] );
	}
	
	
	/* 衝突判定無効 */
	public void syougai_on_off(){
		ivent_sw = 0;
		// Toggles collision checking on each call.
		syougai_check_flag ^= 1;
	}
	
	
	
	
	public void once_down_check(){
		
		ivent_sw = 0;
		
		// The fall state is reset only when no vertical scroll, horizontal scroll or nagasare_flag
		// is active; the attribute recheck is requested either way.
		int	a = map_scrol_flag_v;
		a |= map_scrol_flag_h;
		a |= nagasare_flag;
		if(a == 0){
			man_down_now[0] = 0;
			man_down_now[1] = 0;
			man_down_now[2] = 0;
		}
		
		attribute_check_flag = 1;
	}
	
	public void y_uneune(){
		Debug.Log("y_uneune !!!!!!!!!!!");
		
		ivent_sw = 0;
	
	}
	
	public void put_hikari_sa(){
		
		ivent_sw = 0;
		
		exevt_proc_set( EXEVT_put_hikari );
		
	}
	
	public void put_gekkou_sa(){
		
		ivent_sw = 0;
		
		exevt_proc_set( EXEVT_put_gekkou );
		
	}

	
	public void circle_fade_sa(){
		
		ivent_sw = 0;
		
		// Both message windows are collapsed before the effect starts.
		meswin[0].w = 0;
		w_size_y[0] = 0;
		meswin[1].w = 0;
		w_size_y[1] = 0;
		
		exevt_proc_set( 17 );
	}
	
	public void end_demo_ivent(){
		
		ivent_sw = 0;
		demo_flag = 2;

	}

	public void uneune_fade_sa(){
		
		ivent_sw = 0;
		
		meswin[0].w = 0;
		w_size_y[0] = 0;
		meswin[1].w = 0;
		w_size_y[1] = 0;
		
		une_counter[0] = 0;
		// Copies the 32-entry wave table before effect 16 reads it.
		for(int a=0;a<32;a++) uneune_tbl[a] = une_ori_data3[a];
		
		exevt_proc_set( 16 );
	}
	
	/* 線引イベント */
	public void senhiki(){
		
		ivent_sw = 0;
		
		meswin[0].w = 0;
		w_size_y[0] = 0;
		meswin[1].w = 0;
		w_size_y[1] = 0;
		
		exevt_proc_set( EXEVT_sen_fade_out );
	}
	
	/* 別れる */
	public void wakareru(){
		
		ivent_sw = 0;
		meswin[0].w = 0;
		w_size_y[0] = 0;
		meswin[1].w = 0;
		w_size_y[1] = 0;
		
		exevt_proc_set( EXEVT_wakare_fade_out );
	}
	
	
	
	/* 指定地点を注目するやつは全部ivent_peopleを使ってるが */
	/* ここで、ivent_peopleをいじった上でjob_heroカットインを行うと */
	/* 他に悪影響を及ぼすので職業変更用に１つ用意する事にした */
	
	public void kakudai_ivent_people(){
		ivent_sw = 0;
		
		into_btl();
	}
	
	/* 文字キャラが拡大表示する */
	
	public void kakudai_people(){
		ivent_sw = 0;
		
		int	a = get_ivent_obj_adrs();
		// NEWIVENT_DEBUG from get_ivent_obj_adrs means no target; kakudai_chr_no is stored
		// one-based.
		if(a == NEWIVENT_DEBUG)return;
		
		kakudai_chr_no = a + 1;
		into_kakudai();
	}
	
	/* 主人公が拡大表示する(功刀に装備させるのに使用した) */
	
	public void kakudai_human(){
		ivent_sw = 0;
		kakudai_man();
	}
	
	/* 主人公表示の消去 */
	
	public void put_or_not_main_chara(){
		
		// Toggles hiding of the main character.
		main_chr_no_put_flag ^= 1;
		ivent_sw = 0;
	}
	
	public void change_speed_half(){
		/* 高速歩行消去 */
		
		Work.partydata[150] &= NEWIVENT_CHECK_CONTENTS;
		// Masks partydata[150] with NEWIVENT_CHECK_CONTENTS and sets bit 0 before the hero's speed
		// is recomputed.
		Work.partydata[150] |= 1;
		set_mans_speed();
		ivent_sw = 0;
	}
	
	public void its_sp_jump_ivent2(){
		// Hides the map name and skips both fades before the ordinary special jump.
		is_visible_ui = false;
		
		ui_field.MapNameEnableOff();
		
		fade_out_skip_flag = 1;
		fade_in_skip_flag = 1;
		its_sp_jump_ivent();
	}
	
	public void its_sp_jump_ivent(){
		
		// Jump number = category*256 + parameter, so 31 and 225 give 8161.
		work_a[0] = ivent_no[0]*256 + ivent_no[1];
		this_ivent_j();
	}
	
	public void change_mans_pat(){
		ivent_sw = 0;
		
		set_hero_pattern( koukan_work[ 0 ] );
	}
	
	/* 文字キャラの表現が変わる */
	
	public void change_people_pat(){
		ivent_sw = 0;
		change_obj_pat();
	}
	
	/* メインキャラのポーズが変わる */
	
	public void change_obj_poze(){
		ivent_sw = 0;
		if(vehicle_flag == 0)change_obj_pose();
	}
	
	/* 文字キャラのポーズが変わる */
	
	public void change_obj_poze_p(){
		ivent_sw = 0;
		change_obj_pose_people();
	}
	
	/* 漢字になるキャラを歩かせる */
	
	public void iv_npc_obj_put(){
		ivent_sw = 0;
		npc_obj_put();
	}
	
	/* 文字キャラの消去 */
	
	public void tenmetu_people(){
		ivent_sw = 0;
		tenmetu_one_people();
	}
	
	/* 指定文字キャラの消去 */
	
	public void tenmetu_people2(){
		ivent_sw = 0;
		
		int a = get_ivent_obj_adrs();
		if(a == NEWIVENT_DEBUG)return;
		
		
		people_ten_work = a;
		map_tenkai_data[people[a].people_map_adrs + 2] &= NEWIVENT_JOUSAN;
		map_tenkai_data2[people[a].people_map_adrs + 2] &= NEWIVENT_JOUSAN;
		
		people[a].people_move_pat    = NEWIVENT_DEBUG;
		people[a].people_move_ofs    = 0;
		
		people[a].yotte_mode[0] = 128;
		
		
	}
	
	/* 主人公が逆走する */

	public void human_back_jump(){
		ivent_sw = 0;
		
		jump_flag = 0x10;
		nagasare_flag = 1;
		
		// (man_direction ^ 1) & 3 swaps 0 with 1 and 2 with 3, which is the opposite direction in
		// search_ivent's stepping.
		move_direction = auto_move_tbl[(man_direction ^ 1) & 3];
		human_key = auto_move_tbl[(man_direction ^ 1) & 3];
		
		non_set_dir_flag = 0x10;
	}
	
	/* 文字キャラが静止して揺れる */

	public void yurayura(){
		ivent_sw = 0;
		
		int a = get_ivent_obj_adrs();
		if(a == NEWIVENT_DEBUG)return;
		
		// Saves the pattern, x and yotte_mode so that yurayura_stop can restore them; pattern 254
		// holds the character in place.
		people[a].people_move_pat_stok = people[a].people_move_pat;
		people[a].people_x_stok = people[a].people_x;
		people[a].yotte_mode_stok = people[a].yotte_mode[0];

		people[a].people_move_pat = 254;
		people[a].yotte_mode[0] = 0;
	}
	
	/* 静止からの復帰 */

	public void yurayura_stop(){
		ivent_sw = 0;
		
		int a = get_ivent_obj_adrs();
		if(a == NEWIVENT_DEBUG)return;
		
		// Restores whatever the _stok fields hold, so it expects an earlier yurayura on the same
		// character.
		people[a].people_move_pat = people[a].people_move_pat_stok;
		people[a].people_x = people[a].people_x_stok;
		people[a].yotte_mode[0] = people[a].yotte_mode_stok;
	}
	
	/* マップの色が変わる地点を設定する */


	public void change_map_pal(){
		ivent_sw = 0;
		
		// Stores the two parameter bytes in partydata 888 and 889.
		Work.partydata[888] = koukan_work[0];
		Work.partydata[889] = koukan_work[1];
	}
	
	public void set_stop_sel_anime(){
		
		// Registers extended event 49 and runs its first step at once.
		exevt_proc_set( 49 );
		
		stop_sel_anime();
	}
	
	public void stop_sel_anime(){
		
		int a,b;
		
		// Step 0 stores a 16-bit animation mask: koukan_work[0] as the low byte and [1] as the
		// high byte, in partydata 912 and 913.
		if( exevt_proc[1] == 0 ){
			ivent_sw = 0;
			man_cant_move = 1;
			
			Work.partydata[912] = koukan_work[0];
			Work.partydata[913] = koukan_work[1];
			
			exevt_proc[1] = 10;
			exevt_proc[2] = 8;
		}
		else if(exevt_proc[1] == 10){
			// Each set bit adds 6 to that animation's speed; a mask of 0x0005 affects anime[0] and
			// anime[2].
			b = Work.partydata[912] + Work.partydata[913]*256;
			for(a=0;a<16;a++){
				if( (b & 1) != 0 ){
					anime[a].anime_speed += 6;
				}
				b=b>>1;
			}
			exevt_proc[1] = 20;
			exevt_proc[3] = 7;
		}
		
		// Uses if rather than else-if, so the wait begins in the same call as step 10. Seven calls
		// per round and eight rounds in all pass before step 30.
		if(exevt_proc[1] == 20){
			wait_nmi_sa();
			exevt_proc[3]--;
			if(exevt_proc[3] <= 0){
				exevt_proc[2]--;
				if( exevt_proc[2] <= 0 ) exevt_proc[1] = 30;
				else exevt_proc[1] = 10;
				
			}
		}
		if( exevt_proc[1] == 30){
			
			// Sets anime_type 8 on the masked animations, then frees the hero and ends the
			// extended event.
			b = Work.partydata[912] + Work.partydata[913]*256;
			for(a=0;a<16;a++){
				if( (b & 1) != 0 ){
					anime[a].anime_type = 8;
				}
				b=b>>1;
			}
			
			man_cant_move = 0;
			exevt_flg = 0;
		}
	}
	
	/* 指定文字キャラを無効かにする(ノーチェンジリバース) */

	public void iv_clear_one_people(){
		ivent_sw = 0;
		clear_one_people();
	}
	
	/* 文字キャラの表示地点を変える */

	public void  set_people_zahyou(){
		ivent_sw = 0;
		change_obj_xy();
	}
	
	/* 画面ゆれ開始 */
	
	public void shake_gamen(){
		ivent_sw = 0;
		shake_sw = 1;
	}

	public void shake_gamen2(){	/* こちらは背景のみ揺れる */
		ivent_sw = 0;
		shake_sw = 129;
	}
	
	public void shake_off(){
		ivent_sw = 0;
		shake_sw = 0;
		shake_bg_x = 0;
		shake_bg_y = 0;
		shake_obj_x = 0;
		shake_obj_y = 0;
		shake_main_x = 0;
		shake_main_y = 0;
		Main.map.Redraw();
	}
	
	public void change_obj_xy(){
		
		int a = get_ivent_obj_adrs();
		if(a == NEWIVENT_DEBUG)return;
		
		int b = people[a].people_map_adrs;
		// The old tile is cleared only if it still holds this character's one-based slot number.
		if((map_tenkai_data[b+2] & 31)== a+1) map_tenkai_data[b+2] &= NEWIVENT_JOUSAN;
		if((map_tenkai_data2[b+2] & 31)== a+1) map_tenkai_data2[b+2] &= NEWIVENT_JOUSAN;
		
		// The new position comes from tile coordinates masked to 0..63 and scaled by 16.
		people[a].people_x = (koukan_work[1] & 63) * 16;
		people[a].people_y = (koukan_work[2] & 63) * 16;
		get_people_map_adrs(a);
		people[a].people_map_adrs = work_a[0];
		
		// The slot is written to both layers only when bit 2 of people_condition is clear.
		if((people[a].people_condition & 2) == 0){
			map_tenkai_data[work_a[0] + 2] &= NEWIVENT_JOUSAN;
			map_tenkai_data[work_a[0] + 2] |= (byte)(a+1);
			
			map_tenkai_data2[work_a[0] + 2] &= NEWIVENT_JOUSAN;
			map_tenkai_data2[work_a[0] + 2] |= (byte)(a+1);
		}
		
		get_people_attribute();
		
		if((people[a].people_original_id & 16) == 0){
			// Bits 64 and 128 of the tile attribute are inverted when either is set: 64 becomes
			// 128, 128 becomes 64, and 192 becomes 0.
			b = work_l[0] & 192;
			if(b != 0)b ^= 192;
			people[a].people_id = b;
			
			if((b & EXEVT_put_hikari) != 0){
				people[a].peo_num_col_atr_up |= 12288;
				people[a].peo_num_col_atr_down |= 12288;
			}
		}
		
	}
	
	/* コマンドによる文字キャラ移動 */
	
	public void change_people_move(){
		ivent_sw = 0;
		
		Debug.Log("change_people_move");
		
		// A koukan_work[0] with bit 128 set, other than NEWIVENT_DEBUG, moves the hero instead of
		// a character.
		if( koukan_work[0] != NEWIVENT_DEBUG && (koukan_work[0] & 128) != 0 ){
			its_human_move_ivent();
			return;
		}
		
		int a = get_ivent_obj_adrs();
		int b = koukan_work[1];
		
		if(a == NEWIVENT_DEBUG)return;
		
		people[a].people_move_pat    = b;
		people[a].people_move_ofs    = 0;
		// The move count is the first byte of the pattern plus one, and movement restarts at
		// offset 0.
		people[a].people_move_count  = this.get_move_data(b,0)+1;
		people[a].people_kyousei_flag    = 1;
		
	}
	
	public void its_human_move_ivent(){
		
		// If none of the EXEVT_put_hikari bits is set, the hero keeps his facing; otherwise the
		// low 2 bits set his direction and bit 32 toggles his animation frame.
		if( (koukan_work[0] & EXEVT_put_hikari) == 0 ){
			its_no_change_dire();
			return;
		}
		
		man_direction = koukan_work[0] & 3;
		
		if( (koukan_work[0] & 32) != 0){
			man_anime ^= 1;
		}
		
	}
	
	public void its_no_change_dire(){
		
		// With bit 32 set, a key hold is simulated: the low four bits, plus EXEVT_put_hikari when
		// bit 16 is set. Otherwise the hero follows road script koukan_work[1]+256 from its start.
		if( (koukan_work[0] & 32) != 0){
			/* キーを押してる状態にする */
			human_key = 0;
			
			if( (koukan_work[0] & 16) != 0) human_key = EXEVT_put_hikari;
			
			
			int knH = (int)koukan_work[0] & 0x0f;
			human_key |= knH;
		}
		else{
			man_road_sw = 1;
			man_road_no = koukan_work[1] + 256;
			man_road_ofs = 0;
			man_move_wait = 0;
			set_mans_speed_once(0);
			
			Debug.Log("its_no_change_dire "+Convert.ToString(man_road_no,16));
		}
		
	}

	/* マップ画面内移動 */
	
	
	public void its_sub_map_jump_ivent(){
		// Categories 16 to 21 become high bytes 0 to 5, so category 18 with parameter 7 gives 519.
		work_a[0] = ivent_no[1] + (ivent_no[0]-16)*256;
		this_ivent_j();
	}
	
	/* マップ移動 */
	
	public void this_ivent_j(){
		// ivent_sw is decremented instead of cleared; the dispatcher zeroes it afterwards.
		ivent_sw--;
		
		man_cant_move++;
		
		map_jump_set();

	}
	
	public void this_ivent_j2(){
		
		// A message that is still open has both its windows collapsed first.
		if(mess_flag == 1){
			meswin[0].w = 0;
			w_size_y[0] = 0;
			meswin[1].w = 0;
			w_size_y[1] = 0;
		}
		
		jump_here_on_2();
		
		if( Main.map.mapno != 323 ){
			
			
			Work.sound[1] = Work.partydata[679];
			Work.sound[2] = NEWIVENT_DEBUG;
			Work.sound[0] = 20;	// コマンド番号
			velsatec_routine_r();
			
			effect_max_r();
			
		}
		
		// The scroll and screen must be rebuilt before the tile attributes are read at
		// man_map_adrs.
		map_scrol_init();
		map_screen_set_up();
		map_screen_set_up_sc2();

		work_a[0] = man_map_adrs;
		
		get_people_attribute();
		
		// work_l[1] is filled by get_people_attribute, so that call must come first.
		put_door_front_write(work_l[1]);
			
		people_move();

		put_people();

		renzoku_wait = 0;
		
	}
	
	/* 文字キャラの訪問方向を常に正面に向けるかのフラグが出る */
	
	public void people_no_chan_dir(){
		ivent_sw = 0;
		
		// Clears the pending event pair and the target character.
		ivent_no[0] = 0;
		ivent_no[1] = 0;
		
		ivent_people = NEWIVENT_DEBUG;
	}
}
