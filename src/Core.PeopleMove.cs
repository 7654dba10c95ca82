/*
 * Moves and draws the player character and the scripted non-player people on a wrapping tile map
 * whose addresses keep the row in the high byte and four times the column in the low byte.
 * move_own_main turns key bits into one-cell steps for the player, move_own_loop slides the player
 * in pixels each frame, and put_main_chara draws it. people_move runs once per frame over every
 * people slot: it applies sway, blink and timing patterns, runs the byte script of a person at
 * rest through curse_move and curse_move_sub, advances pixel motion, and appends five-int records
 * for visible people to spr_work_tbl. put_people then walks those records to draw. The script
 * handlers share state through move_no, move_pat, move_ofs, obj_move_command and move_ret, and
 * work_o[0] holds the current slot number plus one.
 */
using UnityEngine;
using UnityEngine.UI;

partial class Core
{       
	/// <summary>
	/// Starts one player step from the direction bits in human_key (8 up, 4 down, 2 left, 1 right),
	/// consuming one bit per loop pass until none remain, then validates the target cell and
	/// commits it.
	/// </summary>
	public void move_own_main()
	{	
		if( human_key==0 ) return;	
		
		work_q[ 0 ] = human_key;
		work_a[ 0 ] = human_key;
		
		work_m[ 0 ] = man_map_adrs;
		
		// A new step may only begin once both scroll flags and both pixel move counters have run
		// down to zero.
		int work = map_scrol_flag_v;
		work |= map_scrol_flag_h;
		work |= man_move_flag_h;
		work |= man_move_flag_v;
		if( work!=0 )return;
		while( true )
		{
			// All direction bits are consumed, so work_m[0] is the target cell; bit 32 of the
			// third byte of the old cell is cleared in both map layers before man_map_adrs moves
			// on.
			if( (work_a[ 0 ]&15)==0 )
			{
				work_a[ 0 ] = work_m[ 0 ];
				
				get_people_attribute();
				move_check_routine();
				map_tenkai_data[ man_map_adrs + 2 ] &= 223;
				map_tenkai_data2[ man_map_adrs + 2 ] &= 223;
				man_map_adrs = work_m[ 0 ];
				return;
				
			}
				
			if( (work_a[ 0 ]&8)!=0 )
			{
				// Rows wrap through the 0x3fff mask, e.g. 0x0010 - 0x0100 gives 0x3f10, the last
				// row. With key 8|1 from 0x0510 the loop first goes to 0x0410, then to 0x0414.
				work_m[ 0 ] -= 0x0100;
				work_m[ 0 ] &= 0x3fff;
				man_move_add_v = speed_size_minus;
				work_a[ 0 ] &= ~8;
				if( non_set_dir_flag==0 )
				{
					man_direction = 1;
				}
				man_move_flag_v = speed_count;
				man_move_count_v = 1;
			}
			else if( (work_a[ 0 ]&4)!=0 )
			{
				work_m[ 0 ] += 0x0100;
				work_m[ 0 ] &= 0x3fff;
				man_move_add_v = speed_size_plus;
				work_a[ 0 ] &= ~4;
				if( non_set_dir_flag==0 )
				{
					man_direction = 0;
				}
				man_move_flag_v = speed_count;
				man_move_count_v = 1;			
			}
			else if( (work_a[ 0 ]&2)!=0 )
			{
				// The column changes only inside the low byte, so stepping left from column byte
				// 0x00 wraps to 0xfc in the same row.
				work_m[ 0 ] = (work_m[ 0 ] & 0xff00) | ((work_m[ 0 ] - 4)&0x00ff);
				man_move_add_h = speed_size_minus;
				work_a[ 0 ] &= ~2;
				if( non_set_dir_flag==0 )
				{
					man_direction = 2;
				}
				man_move_flag_h = speed_count;
				man_move_count_h = 1;			
			}
			else
			{
				work_m[ 0 ] = (work_m[ 0 ] & 0xff00) | ((work_m[ 0 ] + 4)&0x00ff);
				man_move_add_h = speed_size_plus;
				work_a[ 0 ] &= ~1;
				if( non_set_dir_flag==0 )
				{
					man_direction = 3;
				}
				man_move_flag_h = speed_count;
				man_move_count_h = 1;			
			}
		}
	}
		
	/// <summary>
	/// Per frame, each active axis moves up to two half-steps of man_move_add_h or man_move_add_v /
	/// 2, each one decrementing its counter. A count of 1 reloads speed_count once, so a step lasts
	/// two counter phases, e.g. speed_count 8 gives 16 decrements, 8 frames.
	/// </summary>
	public void move_own_loop()
	{
		if( man_move_flag_h!=0 )
		{				
			main_x += man_move_add_h / 2;
			man_move_flag_h--;
			if( man_move_flag_h != 0 )
			{
				main_x += man_move_add_h / 2;
				man_move_flag_h--;									
			}
			if( man_move_flag_h == 0 )
			{
				// On a diagonal step the vertical branch below does the animation tick, so the
				// horizontal one only ticks when vertical motion is already finished.
				if( man_move_flag_v == 0 )
				{
					man_anime++;
					if( man_move_count_h == 0 )
					{
						attribute_check_flag = 1;
					}					
				}
				// attribute_check_flag is raised only after the last phase of the step, when the
				// move count has already reached zero.
				if( man_move_count_h != 0 )
				{
					man_move_count_h--;
					man_move_flag_h = speed_count;
				}			
			}
		}				
		if( man_move_flag_v!=0 )
		{
			main_y += man_move_add_v / 2;
			man_move_flag_v--;
			if( man_move_flag_v != 0 )
			{
				main_y += man_move_add_v / 2;
				man_move_flag_v--;									
			}
			if( man_move_flag_v == 0 )
			{
				man_anime++;
				if( man_move_count_v == 0 )
				{
					attribute_check_flag = 1;
				}
				else
				{
					man_move_count_v--;
					man_move_flag_v = speed_count;
				}
			}
		}
	}
		
	/// <summary>
	/// Draws the player in sprite slot 0 unless no object is set or drawing is suppressed; it also
	/// advances any jump by two table entries per frame.
	/// </summary>
	public void put_main_chara()
	{
		if( man_obj_no== 255 || main_chr_no_put_flag!=0 )
		{
			return;
		}
		int j,l,m;
		int[][] tbl;
		
		int n;
		for( n=0; n<2;n++ )
		{			
			if( jump_flag!=0 )
			{
				jump_flag--;
				// At the end of a jump the direction lock is released and man_anime is rounded up
				// to an even frame; every other count except 5 just advances the frame.
				if( jump_flag==0 )
				{
					non_set_dir_flag = 0;
					man_anime++;
					man_anime &=0xfffe;
				}
				else if( jump_flag==14 )
				{
					man_anime++;
				}
				else if( jump_flag!=5 )
				{
					man_anime++;							
				}
				
				// Index 0 is also applied, so the table's entry 0 is the last offset used.
				main_y += jump_kido_tbl[jump_flag] ;
			}
		}			
		
		tbl = main_chara_tbl_adrs;
		work_f[0] = man_add_sub_up;
		work_j[0] = man_add_sub_down;			
	
		j=0;
		l=0;
		// Frame index j is the direction 0 to 3 plus 4 on odd animation frames, e.g. direction 2
		// with man_anime 3 gives j = 6.
		if( (man_anime&1)!=0 )
		{
			j=4;
		}
		m=man_direction&255;
		// Directions 4 and above select straight_data poses, j 0 or 1, with a 26-entry column
		// offset per man_event_pose.
		if( m>=4 )
		{
			j=0;
			if(m==5)
			{
				j=1;
			}
			work_f[0] = man_add_sub_sp;
			work_j[0] = man_add_sub_sp;
			tbl = straight_data;
			l = man_event_pose * 26;			
		}
		else
		{
			j+=m;
		}
		
		// work_a[0] and work_b[0] carry the screen origin into put_chr3x3, which adds the table's
		// per-frame offset.
		work_a[0] = main_x - shake_main_x + -5;
		work_b[0] = main_y - shake_main_y + 8;
			
		if( vehicle_flag==0 )
		{
			n=256;
		}
		else
		{
			n = vehicle_obj_no;
			// When riding, the vehicle object number picks the image; numbers above
			// NEWIVENT_NPCADDID are not drawn.
			if( n > NEWIVENT_NPCADDID )
			{
				return;
			}			
		}
		Sys.spr[0].m_debug_value = get_map_attribute( man_map_adrs,1);
		Sys.spr[0].m_map_attr = get_map_attribute( man_map_adrs,1);
		put_chr3x3(0,sdimg[getSdImage(n)].img,tbl[j],l,0,getObjFlg(n));
	}

	/// <summary>
	/// Copies position, frame rectangle data from tbl[0..6], priority and object flags into sprite
	/// n, using the origin left in work_a[0] and work_b[0] and the attribute words in work_f[0] and
	/// work_j[0].
	/// </summary>
	public void put_chr3x3( int n, Image img , int[] tbl , int ofs , int pri , int obj )
	{
		if( img==null ) return;
		Sys.spr[n].set( work_a[0]+tbl[0],work_b[0]+tbl[1], img,tbl[2]+ofs,tbl[3],tbl[4],tbl[5],tbl[6],pri,obj );
		Sys.spr[n].atr_up = work_f[0] | up_priority;
		Sys.spr[n].atr_down = work_j[0] | up_priority;
		
		// When both attribute words carry bit 2048 and the map table flags match, the sprite is
		// drawn with alpha 128.
		if( ( (Sys.spr[n].atr_up & Sys.spr[n].atr_down & 2048)!=0 ) && ( (Main.map.maptbl.ads[3]&16) !=0 ) && ( (Main.map.maptbl.ads[0]& 192 ) !=192 )   )
		{
			Sys.spr[n].alpha = 128;
		}		
	}

	public void put_chrXxX()
	{
	}

	/// <summary>
	/// Marks every slot with condition 255, which put_people and the draw pass treat as empty, and
	/// zeroes its motion and animation counters.
	/// </summary>
	public void people_init()
	{		
		int n;
		for( n=0; n<PEOPLE_MAX; n++ )
		{
			people[n].people_condition = 255;
			people[n].people_move_flag_h = 0 ;
			people[n].people_move_flag_v = 0 ;
			people[n].people_anime = 0 ;
			people[n].people_anime2 = 0;
			people[n].people_kyousei_flag = 0;
			people[n].people_baisoku_flag = 0 ;
			people[n].people_move_tbl_num = 0;
			people[n].people_add = 0 ;
		}
	}	 
	
	
	/// <summary>
	/// Draws the records that people_move built, from the last record to the first; field 2 of each
	/// record is 0 for the player and slot number plus one for a person.
	/// </summary>
	public void put_people()
	{
		//マップ極楽島はそれ専用処理 Ver1.41改造
		if( Main.map.m_bg_map.m_map_no==323 || Main.map.m_bg_map.m_map_no==-1 )
		{
			return;
		}		
	
		int n;
		
		// No records means people_move has not run, so only the player is drawn.
		if( s_size == 0 )
		{
			put_main_chara();
			return;
		}
		for( n=(s_size/5)-1; n>=0; n-- )
		{	
			int bb = spr_work_tbl[ n*5 + 2 ];
			if( bb==0 )
			{
				put_main_chara();
			}
			else
			{
				bb--;
				if( people[bb].people_obj_no== 255 || people[bb].people_obj_no==NEWIVENT_NPC_DIRECTION )
				{
					continue;
				}
				// Condition bits 16 and 64 both hide a person; 255 includes bit 16.
				if( (people[ bb ].people_condition & 80 )!=0 )
				{
					continue;
				}
				if( people[ bb ].people_condition == 255 )
				{
					continue;
				}
				put_people_chara(bb);
			}	
		}		
	}
	
	/// <summary>
	/// Rebuilds spr_work_tbl each frame: record 0 is the player, then one record per visible
	/// person, each five ints with the sort key in field 0 and the owner in field 2.
	/// </summary>
	public void people_move()
	{		
		people_main_cnt++;
		s_size = 5;
		// Sort key is the 10-bit screen-space y; bit 1024 lifts low keys when the view is in the
		// lower half, bit 2048 follows id bit 64.
		spr_work_tbl[0] = (main_y + gamen_y) & 0x3ff;
		spr_work_tbl[3] = 0;
		if( gamen_y >= 512 && spr_work_tbl[0] <= 512)
		{
			spr_work_tbl[0] |= 1024;
		}		
		if( ( man_id & 64 )!=0 )
		{
			spr_work_tbl[0] |= 2048;
		}
		spr_work_tbl[2] = 0;
		
		people_gamen_kazu = 0 ;
		
		work_o[ 0 ] = 0 ;	
		for( int n=0;n<PEOPLE_MAX ;n++)
		{			
			// Incremented before any skip, so inside the body work_o[0] always equals n + 1, the
			// id the script handlers write into map cells.
			work_o[ 0 ]++;
			int w = 0 ;
			int work;
			// Condition bit 64 removes the slot from both movement and drawing.
			if( (people[n].people_condition & 64)!=0)   
				continue;
		
			// Pattern 254 sways the person by a repeating 8-entry x offset table and never runs a
			// script.
			if( people[n].people_move_pat == 254 )
			{
				people[n].yotte_mode[0]++;
				people[n].people_x -= yurasu_tbl[ people[n].yotte_mode[0] & 7 ];
			    w =1;
			}
			else if( people[n].people_move_pat== 255 )
			{
				// Pattern 255 blinks: each tennmetu_tbl byte covers eight frames, tested from bit
				// 128 down to bit 1, e.g. 0xf0 shows four frames and hides four. A zero byte frees
				// the slot.
				work = tennmetu_tbl[ people[n].people_move_ofs ];
				if( work == 0 )
				{
					people[n].people_condition = 255;
					continue;
				}
				if( (work&people[n].yotte_mode[0])==0 )
				{
					people[n].people_condition |= 16;
				}
				else
				{
					people[n].people_condition &= NEWIVENT_7f2;
				}
				work = people[n].yotte_mode[0];
				work >>= 1;
				if( work == 0 )
				{
					work = 128;
					people[n].people_move_ofs++;					
				}
				people[n].yotte_mode[0] = work;
				w = 1;
			}
			
			// people_move_timing is an 8-bit rotate right; the person acts only on frames where
			// the bit shifted out is 1, e.g. 0x55 acts every other frame.
			work = people[n].people_move_timing & 1;
			people[n].people_move_timing >>= 1;
			if( work==0 )
			{
				w=1;
			}
			else
			{
				people[n].people_move_timing |= 128;
			}
			
			
			if( w == 0 )
			{
				// A script runs only while no pixel motion is pending, and only when no message is
				// shown unless the forced flag is set.
				if( (people[n].people_move_flag_h |people[n].people_move_flag_v)==0 )
				{
					if(people[n].people_kyousei_flag!=0 || mess_flag ==0 )            
					{
						if( (people[n].people_obj_put_type & 64)!=0 )
						{
							ghost_move(n);
						}
						else
						{
							curse_move(n);
						}
					}
				}
				
				
				if( w==0 )
				{
					if( (people[ n ].people_move_flag_h | people[ n ].people_move_flag_v )!=0 
						&& (people[n].people_condition&128 )==0 && people[n].people_add!=0 )
					{
						people[ n ].people_anime += people[ n ].people_add_plus ;
					}
					if( people[ n ].people_move_flag_h !=0 )
					{
						// The same people_add is used for either axis; coordinates wrap to
						// 0..1023.
						people[ n ].people_x =  people[n].people_x + people[ n ].people_add;
						people[ n ].people_x &=0x3ff;
						people[ n ].people_move_flag_h--;
					}
					if( people[ n ].people_move_flag_v!=0 )
					{
						people[ n ].people_y = people[n].people_y + people[ n ].people_add ;
						people[ n ].people_y &= 0x3ff;
						people[ n ].people_move_flag_v--;
					}
				}
			}
				
				
			// A nonzero result keeps the person out of the sprite records and the on-screen count.
			if( check_put_people(n)!=0 )
			{
				continue;
			}
			people_gamen_kazu++ ;
			
			// Bit 1024 is added to keys below 256 when the view is in the lower half, matching the
			// player's key rule.
			int y2 = people[ n ].people_y & 0x3ff;
			if( gamen_y >= 512 )
			{
				if( (y2&0x300)==0 )
				{
					y2 |= 1024;
				}
			}
			if( ( people[n].people_id & 64 )!=0 )
			{
				y2 |= 2048;
			}
			spr_work_tbl[s_size] = y2;
			spr_work_tbl[s_size+2] = n+1;
			s_size+=5;
		}
	}

	/// <summary>
	/// If ghost_disappear set condition bit 8 earlier, the person is hidden with bit 16 before the
	/// script continues.
	/// </summary>
	public void ghost_move(int no)
	{
		if( (people[ no ].people_condition & 8 )!=0 )
		{
			people[no].people_condition &= NEWIVENT_FLG_TO_WORK2;
			people[no].people_condition |= 16;
		}
		curse_move(no);
	}
	
	/// <summary>
	/// Runs slot no's script. Scripts are byte pairs at ofs and ofs+1: a count or argument, then a
	/// command. move_ret steers the loop: 5 or 4 repeats the current command until its count
	/// drains, 2 skips to the next pair, 3 re-reads the count at move_ofs, and 0 ends this frame's
	/// work.
	/// </summary>
	public void curse_move(int no)
	{
		move_no = no;
		move_ret = 5;

		int work;		
		int a = 1;
		
		move_pat = people[no].people_move_pat;
		move_pat &= 255;
		
		move_ofs = people[no].people_move_ofs;
		move_ofs &= 255;
		
		if( people[no].yotte_mode[0]!=0 )
		{
			check_yottemode();
		}

		// A 1 from check_yottemode means keep running the normal script.
		if( move_ret==1 )
		{
			move_ret = 5;	
		}
		
		while( a == 1 )
		{
			switch( move_ret )
			{
				case 4:
				case 5:
				move_pat = people[no].people_move_pat;
				move_pat &= 255;
		
				move_ofs = people[no].people_move_ofs;
				move_ofs &= 255;
				people[ no ].people_move_count-- ;
				if( people[ no ].people_move_count < 0 )
				{
					people[ no ].people_move_count = 0 ;
				}
				
				// While the count remains, the same command is executed again this frame.
				if( people[ no ].people_move_count!=0 )
				{
					break;
				}
				goto case 2;
				case 2:
				move_ofs++;
				move_ofs++;
				goto case 3;
				case 3:
				// A count byte of 255 ends the script; it restarts at offset 0 and the forced flag
				// is cleared.
				work = get_move_data( move_pat , move_ofs );
				if( work==255 )
				{
					move_ofs = 0;
					work = get_move_data( move_pat , move_ofs );
					people[ no ].people_kyousei_flag = 0 ;
				}
				
				people[no].people_move_count = work;
				people[no].people_move_ofs = move_ofs;
				
				// move_ofs_bak keeps the slot and offset from the previous pass; landing on the
				// same pair twice in a row ends the loop, so a command that never sets move_ret 0
				// cannot loop forever.
				if( move_ofs+no*0x10000 == move_ofs_bak )
				{
					a = 0;
				}
				move_ofs_bak = move_ofs+no*0x10000;
				break;
			}
			// Commands that take an argument step move_ofs back by one to read the count byte as
			// that argument.
			move_ofs++;
			obj_move_command = get_move_data( move_pat , move_ofs );
			curse_move_sub();
			if( move_ret == 0 )
			{
				a = 0;
			}
		
			if( move_ret == 4 )
			{
				move_ret = 5;
			}
		}
	}

	/// <summary>
	/// Dispatches obj_move_command to its handler; command values with no case leave move_ret
	/// unchanged.
	/// </summary>
	public void curse_move_sub()
	{	
		switch( obj_move_command )
		{
		case 0:
		case 1:
		case 2:			
		case 3:
			its_normal_houkou();
			break;
		case 4:
		case 5:
		case 6:
		case 7:
			its_dire_only60();
			break;
		case 8:
		case 9:
		case 10:
		case 11:
			its_dire_only();
			break;
		case 12:
			its_random_move();
			break;
		case 13:
		case 14:
		case 15:
		case 16:
		case 17:
		case 18:
			its_yottekuru();
			
			break;
		case 19:
			its_ofs_move();
			
			break;
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
		case 26:
		case 27:
		case 28:			
		case 29:
		case 30:
		case 31:
		case 32:
		case 33:
		case 34:
		case 35:
		case 36:
		case 37:
		case 38:			
		case 39:
		case 40:
		case 41:
		case 42:
		case 43:
		case 44:
		case 45:
		case 46:
		case 47:
		case 48:			
		case 49:
		case 50:
		case 51:
			its_ivent_move();			
			break;
		case 52:
			move_not_mode();
			break;
		case 53:
			left_hand_wall();
			break;
		case 54:
			right_hand_wall();
			break;
		case 55:
			ghost_disappear();
			break;
		case 56:
			ghost_appear();
			break;
		case 57:
			immpos_dire();
			break;
		case 58:
			pos_dire();
			break;
		case 59:
			poze_change_peo();
			break;
		case 60:
			okkake_move();
			break;
		case 61:
			nigeru_move();
			break;
		case 62:
			people_disappear();
			break;
		case 63:
			id_check_or_not();
			break;
		case 64:
		case 65:
		case 66:
		case 67:
			people_jump_0();
			break;
		case 68:
		case 69:
		case 70:
		case 71:
			people_jump_1();
			break;
		case 72:
		case 73:
		case 74:
		case 75:	
			people_jump_2();
			break;
		case 76:
			obj_speed_change();
			break;
		case 77:
			animation_power();
			break;
		case 78:
			head_ahead();
			break;
		case 79:
			move_not_mode();
			break;
		case 80:
		case 81:
		case 82:
		case 83:
		case 84:
		case 85:
		case 86:
		case 87:
		case 88:
		case 89:
		case 90:
		case 91:
		case 92:
		case 93:
		case 94:
		case 95:
			its_yottekuru();
			break;
		case 96:
			koudou_wo_kaeru();
			break;
		case 97:
		case 98:
		case 99:
		case 100:
			its_non_chan_houkou();
			break;
		
		}
	}	
	/// <summary>
	/// The count byte holds the new pattern number; the script restarts at offset 0 of that
	/// pattern.
	/// </summary>
	public void koudou_wo_kaeru()
	{
		int work = people[ move_no ].people_move_count;
		people[ move_no ].people_move_pat= work;
		move_pat = work;
		people[ move_no ].people_move_ofs = 0 ;
		move_ofs = 0;
		move_ret = 3;
	}	
	public void head_ahead()
	{
		set_mover( people[ move_no ].people_direction );
	}	
	/// <summary>
	/// Commands 97 to 100 map to directions 0 to 3.
	/// </summary>
	public void its_non_chan_houkou()
	{
		set_mover( obj_move_command - 97 );
	}	
	public void its_normal_houkou()
	{
		set_mover( obj_move_command );
	}
	/// <summary>
	/// Directions 6 to 9 are the vanish poses; flag_h with add 0 makes the person wait half a step
	/// period without moving.
	/// </summary>
	public void ghost_disappear()
	{
		people[ move_no ].people_condition |= 8;
		people[ move_no ].people_direction &= 3;
		people[ move_no ].people_direction += 6;
		people[ move_no ].people_move_flag_h = people[ move_no ].people_speed_count / 2;
		people[ move_no ].people_add = 0;
		move_ret = 0;
	}
	public void ghost_appear()
	{
		people[ move_no ].people_condition &= NEWIVENT_7f2;		
		people[ move_no ].people_move_flag_h = people[ move_no ].people_speed_count / 2;
		people[ move_no ].people_add = 0;
		move_ret = 0;
	}
	public void people_disappear()
	{
		people[ move_no ].people_condition |= 16;
		people[ move_no ].people_move_flag_h = people[ move_no ].people_speed_count / 2;
		people[ move_no ].people_add = 0;
		move_ret = 0;
	}	
	public void animation_power()
	{
		people[ move_no ].people_condition |= 1;
		people[ move_no ].people_move_flag_h = people[ move_no ].people_speed_count / 2;
		people[ move_no ].people_add = 0;
		move_ret = 0;
	}
	/// <summary>
	/// Toggles condition bit 2. Clearing it writes the id work_o[0] into the third byte of the
	/// person's cell, in both layers or, when work_l[0] bit 0 is set, in one layer chosen by id bit
	/// 128.
	/// </summary>
	public void id_check_or_not()
	{
		people[ move_no ].people_condition ^= 2;
		people[ move_no ].people_move_flag_h = people[ move_no ].people_speed_count / 2;
		people[ move_no ].people_add = 0;
		
		work_a[ 0 ] = people[ move_no ].people_map_adrs;
		get_people_attribute();
		if( (people[ move_no ].people_condition & 2) == 0 )
		{
			if( (work_l[0]&1) == 0 )
			{
				map_tenkai_data[ work_a[ 0 ] + 2 ] |= (byte)work_o[ 0 ];
				map_tenkai_data2[ work_a[ 0 ] + 2 ] |= (byte)work_o[ 0 ];
				move_ret = 0;
			}
			else
			{
				if( (people[ move_no ].people_id & 128) == 0 )
				{
					map_tenkai_data2[ work_a[ 0 ] + 2 ] |= (byte)work_o[ 0 ];
				}
				else
				{
					map_tenkai_data[ work_a[ 0 ] + 2 ] |= (byte)work_o[ 0 ];
				}
				move_ret = 0;
			}
				
		}
		else
		{
			// The id is removed only where the cell's low five bits still hold this person's id.
			if(( map_tenkai_data[ work_a[ 0 ] + 2 ] & 31 ) == work_o[ 0 ])
			{
				map_tenkai_data[ work_a[ 0 ] + 2 ] &= NEWIVENT_JOUSAN;
			}
			if(( map_tenkai_data2[ work_a[ 0 ] + 2 ] & 31 ) == work_o[ 0 ])
			{
				map_tenkai_data2[ work_a[ 0 ] + 2 ] &= NEWIVENT_JOUSAN;
			}
			move_ret = 0;
		}
	}
	public void left_hand_wall()
	{		
	}	
	public void right_hand_wall()
	{
	}
		
	/// <summary>
	/// The argument is a new script offset; the count at that offset is loaded and execution
	/// resumes there.
	/// </summary>
	public void its_ofs_move()
	{		
		move_ofs--;
		int work = get_move_data( move_pat , move_ofs );
		people[ move_no ].people_move_ofs = work;
		move_ofs = work;
		move_pat = people[ move_no ].people_move_pat & 255;
		people[ move_no ].people_move_count = get_move_data( move_pat , move_ofs ) +1;
		move_ret = 3;
	}
	
	public void obj_speed_change()
	{		
		move_ofs--;
		
		// The argument selects a four-int row of people_speed_tbl: add_plus, add_minus,
		// speed_count, timing, e.g. argument 2 reads entries 8 to 11.
		int work = get_move_data( move_pat , move_ofs ) * 4;
		people[ move_no ].people_add_plus = people_speed_tbl[ work ];
		people[ move_no ].people_add_minus = people_speed_tbl[ work+1 ];
		people[ move_no ].people_speed_count = people_speed_tbl[ work+2 ];
		people[ move_no ].ori_people_speed_count = people_speed_tbl[ work+2 ];
		people[ move_no ].people_move_timing = people_speed_tbl[ work+3 ];
		people[ move_no ].ori_people_move_timing = people_speed_tbl[ work+3 ];
		people[ move_no ].people_move_count = 1;
		move_ret = 2;
	}
	
	public void its_ivent_move()
	{
		// While the player cannot move or another event is active, the person waits 32 counts
		// instead.
		if( man_cant_move!=0 || ivent_sw!=0 || ivent_stop_flag!=0 )
		{
			people[ move_no ].people_move_count = 32;
			move_not_mode();
			return;
		}
		
		
		ivent_no[0] = obj_move_command-20;
		move_ofs--;
		
		int work = get_move_data( move_pat , move_ofs );
		ivent_no[1] = work;
		
		ivent_sw = 1;
		// work_o[0] - 1 is this slot's index, recorded as the event source.
		ivent_people = work_o[ 0 ] - 1;
		syoutotu_people = work_o[ 0 ] - 1;
		directions=0;
		
		
		people[ move_no ].people_move_count = 1;
		move_ret = 2;
	}
	public void immpos_dire()
	{
		move_ofs--;
		people[ move_no ].people_condition |= 4;
		move_ret = 2;	
	}	
	public void pos_dire()
	{
		move_ofs--;
		people[ move_no ].people_condition &= 0xfb;
		move_ret = 2;	
	}	
	/// <summary>
	/// Stores the approach mode and its argument; check_yottemode acts on them on later calls to
	/// curse_move.
	/// </summary>
	public void its_yottekuru()
	{		
		people[ move_no ].yotte_mode[0] = obj_move_command;
		move_ofs--;
		people[ move_no ].yotte_mode[1] = get_move_data( move_pat , move_ofs );
		move_ret = 2;
	}	
	
	/// <summary>
	/// Compares the distance to the player, in cells, with a radius chosen by mode: 13 to 16 use
	/// the argument, 17 uses 8, other values below 80 use 5, 80 to 87 give 1 to 8 and 88 and up
	/// give 2 to 9.
	/// </summary>
	public void check_yottemode()
	{
		int work;
		
		if( people[move_no].yotte_mode[0]<17)       /*モード判定*/
		{
			work = people[move_no].yotte_mode[1];
		}
		else if( people[move_no].yotte_mode[0]==17)
		{
			work = 8;
		}
		else if(people[move_no].yotte_mode[0]<80)
		{
			work = 5;
		}
		else if(people[move_no].yotte_mode[0]<88)
		{
			work = people[move_no].yotte_mode[0] - 79;
		}
		else
		{
			work = people[move_no].yotte_mode[0] - 86;
		}
	
		work_a[ 2 ] = work;
		// work_c holds the directions that lead toward the player: 1 or 0 vertically, 2 or 3
		// horizontally.
		work = people[ move_no ].people_map_adrs / 256 - man_map_adrs / 256;
		if( work >= 0 )
		{
			work_b[ 1 ] = work;
			work_c[ 1 ] = 1;
		}
		else
		{
			work_b[ 1 ] = -work;
			work_c[ 1 ] = 0;
		}
		work = ( people[ move_no ].people_map_adrs & 255 ) - ( man_map_adrs & 255 );
		if( work >= 0 )
		{
			work_b[ 0 ] = work / 4;
			work_c[ 0 ] = 2;
		}
		else
		{
			work_b[ 0 ] = ( -work ) / 4;
			work_c[ 0 ] = 3;
		}
		// On a wrapping map a distance of 32 or more is shorter the other way, e.g. rows 2 and 60
		// differ by 58, so it becomes 6 with the direction flipped.
		if( map_loop_flag!=0 )
		{
			if( work_b[ 0 ] >= 32 )
			{
				work_b[ 0 ] = 64 - work_b[ 0 ];
				work_c[ 0 ] ^= 1;
			}
			if( work_b[ 1 ] >= 32 )
			{
				work_b[ 1 ] = 64 - work_b[ 1 ];
				work_c[ 1 ] ^= 1;
			}
		}
					
		// Inside the radius, modes 88 and up and EXEVT_sen_fade_out keep the normal script, while
		// 80 to 87 and 17 jump to the stored offset; other modes fall through and approach.
		if( work_b[ 0 ] < work_a[ 2 ] && work_b[ 1 ] < work_a[ 2 ]  )
		{
			if( (people[move_no].yotte_mode[0]>=88 || people[move_no].yotte_mode[0] == EXEVT_sen_fade_out) )
			{
				move_ret = 1;
				return;
			}
			if(	(people[move_no].yotte_mode[0]>=80 || people[move_no].yotte_mode[0] == 17) )
			{
				offset_idou();
				return;
			}
		}
		else
		{
			// Outside the radius the choices swap: modes 88 and up jump, all others keep the
			// script.
			if( (people[move_no].yotte_mode[0]>=88 || people[move_no].yotte_mode[0] == EXEVT_sen_fade_out) )
			{
				offset_idou();
				return;
			}
			move_ret = 1;
			return;
		}
		
		
		people[ move_no ].people_move_ofs = 0 ;
		if( people[move_no].yotte_mode[0] < 15)
		{
			people[ move_no ].people_move_pat = 1;
		}
		else
		{
			people[ move_no ].people_move_pat = 0;
		}
		move_ofs = 0;
		move_pat = people[ move_no ].people_move_pat & 255;
		people[ move_no ].people_move_count = get_move_data( move_pat , move_ofs )+1;
	
		// One random bit picks which axis to try first; an axis with zero distance, or bit 64 of
		// another random value, switches to the other axis.
		if( (Sys.getRand()&1) !=0 )
		{
			work = work_c[ 1 ];
			if( work_b[ 1 ] == 0 )
			{
				work = work_c[ 0 ];
			}
			else if( (Sys.getRand()&64) != 0 )
			{
				work = work_c[ 0 ];
			}
		}
		else
		{
			work = work_c[ 0 ];
			if( work_b[ 0 ] == 0 )
			{
				work = work_c[ 1 ];
			}
			else if( (Sys.getRand()&64) != 0 )
			{
				work = work_c[ 1 ];
			}
		}
		
		set_mover( work );
	}
	
	/// <summary>
	/// Ends the approach mode and jumps the script to the offset stored as its argument.
	/// </summary>
	public void offset_idou()
	{
		people[ move_no ].yotte_mode[0] = 0;
		people[ move_no ].people_move_ofs = people[ move_no ].yotte_mode[1];
		move_ofs = people[ move_no ].people_move_ofs&255;
		move_pat = people[ move_no ].people_move_pat & 255;
		people[ move_no ].people_move_count = get_move_data( move_pat , move_ofs )+1;
		move_ret = 3;	
	}
	
	/// <summary>
	/// Chases the player; unlike check_yottemode the wrap only flips the direction, since the
	/// distances are only tested for zero.
	/// </summary>
	public void okkake_move()
	{
		int work;
		work = people[ move_no ].people_map_adrs / 256 - man_map_adrs / 256;
		if( work >= 0 )
		{
			work_b[ 1 ] = work;
			work_c[ 1 ] = 1;
		}
		else
		{
			work_b[ 1 ] = -work;
			work_c[ 1 ] = 0;
		}
		work = ( people[ move_no ].people_map_adrs & 255 ) - ( man_map_adrs & 255 );
		if( work >= 0 )
		{
			work_b[ 0 ] = work / 4;
			work_c[ 0 ] = 2;
		}
		else
		{
			work_b[ 0 ] = ( -work ) / 4;
			work_c[ 0 ] = 3;
		}
		if( map_loop_flag!=0 )
		{
			if( work_b[ 0 ] >= 32 )
			{
				work_c[ 0 ] ^= 1;
			}
			if( work_b[ 1 ] >= 32 )
			{
				work_c[ 1 ] ^= 1;
			}
		}
		
		// On an aligned axis, bit 64 of a random byte takes the other axis, otherwise bit 0 picks
		// either direction along this one.
		if( (Sys.getRand()&1) !=0 )
		{
			work = work_b[ 1 ];
			if( work == 0 )
			{
				work = Sys.getRand()&0x00ff;
				if( (work & 64) !=0)
				{
					work = work_c[ 0 ];
				}
				else
				{
					work&=1;
					work^= work_c[ 1 ];
				}
			}
			else
			{
				work = work_c[ 1 ];
			}
		}
		else
		{
			work = work_b[ 0 ];
			if( work == 0 )
			{
				work = Sys.getRand()&0x00ff;
				if( (work & 64)!=0 )
				{
					work = work_c[ 1 ];
				}
				else
				{
					work&=1;
					work ^= work_c[ 0 ];
				}
			}
			else
			{
				work = work_c[ 0 ];
			}
		
		}
		
		set_mover( work );
	}
	
	public void nigeru_move()
	{
		int work;
		work = people[ move_no ].people_map_adrs / 256 - man_map_adrs / 256;
		if( work >= 0 )
		{
			work_b[ 1 ] = work;
			work_c[ 1 ] = 1;
		}
		else
		{
			work_b[ 1 ] = -work;
			work_c[ 1 ] = 0;
		}
		work = ( people[ move_no ].people_map_adrs & 255 ) - ( man_map_adrs & 255 );
		if( work >= 0 )
		{
			work_b[ 0 ] = work / 4;
			work_c[ 0 ] = 2;
		}
		else
		{
			work_b[ 0 ] = ( -work ) / 4;
			work_c[ 0 ] = 3;
		}
		if( map_loop_flag!=0 )
		{
			if( work_b[ 0 ] >= 32 )
			{
				work_c[ 0 ] ^= 1;
			}
			if( work_b[ 1 ] >= 32 )
			{
				work_c[ 1 ] ^= 1;
			}
		}
		
		// Flipping both directions turns the toward-player pair into an away pair.
		work_c[ 0 ] ^= 1;
		work_c[ 1 ] ^= 1;
		if( (Sys.getRand()&1) !=0 )
		{
			work = Sys.getRand()&0x00ff;
			if( (work & 64) !=0)
			{
				work = work_c[ 0 ];
			}
			else
			{
				work = work_c[ 1 ];
			}
		}
		else
		{
			work = Sys.getRand()&0x00ff;
			if( (work & 64)!=0 )
			{
				work = work_c[ 1 ];
			}
			else
			{
				work = work_c[ 0 ];
			}
		}
		set_mover( work );		
	}
	
	/// <summary>
	/// A zero from getrnd picks a fresh direction from a second getrnd call; any other value keeps
	/// people_move_tbl_num.
	/// </summary>
	public void its_random_move()
	{		
		work_rnd[1] = 5;
		work_rnd[0] = 0;
		int work;
		if(getrnd()==0)
		{
			work_rnd[1] = 3;
			work_rnd[0] = 0;
			work = getrnd();
		}
		else
		{
			work = people[ move_no ].people_move_tbl_num;
		}
		
		set_mover( work );
	}
	
	public void poze_change_peo()
	{
		//ポーズ、方向、動き保留、即やめチェンジ
		people[move_no].people_move_count &= 15;
		move_ofs--;
		int work = get_move_data( move_pat , move_ofs );
		// Argument bits 4 and 5 give the direction and bit 6 the pose, e.g. 0x60 gives direction 2
		// and people_anime 8.
		work >>= 4;
		people[move_no].people_direction = work &3;   	//方向
		work &= 4;               //ポーズ
		people[move_no].people_anime = work <<1;
		people[move_no].people_move_flag_h = 1;
		people[move_no].people_add = 0;
		move_ret = 0;		
	}
	
	public void its_dire_only60()
	{		
		people[ move_no ].people_direction = obj_move_command - 4;
		people[ move_no ].people_move_flag_h = 1;
		people[ move_no ].people_add = 0;
		// With speed_count below 4 the count drains three per call instead of one.
		if( people[ move_no ].people_speed_count >= 4 )
		{
			people[ move_no ].people_move_count--;
		}
		else
		{
			people[ move_no ].people_move_count-=3;
		}
		
		if( people[ move_no ].people_move_count < 0 )
		{
			people[ move_no ].people_move_count = 0 ;
		}
		move_ret = 0;
	}
					
	/// <summary>
	/// Applies up to four jump-table offsets per call, counting down from people_move_count - 1 and
	/// stopping at index 0, then idles one tick.
	/// </summary>
	public void people_jump_1()
	{	
		int work = people[ move_no ].people_move_count-1;
		people_jump_1_sub();
		for( int n=0; n<3 ; n++ )
		{
			if( work>0 )
			{
				people[ move_no ].people_move_count--;
				work--;
				people_jump_1_sub();
			}
		}
		people[ move_no ].people_move_flag_h = 1;
		people[ move_no ].people_add = 0;
		move_ret = 0;
	}
	
	/// <summary>
	/// Moves the person one pixel in the command's direction plus the jump height, and when the
	/// count is 8 moves the map id to the next cell.
	/// </summary>
	public void people_jump_1_sub()
	{
		int work = people[ move_no ].people_move_count -1;
	
		people[ move_no ].people_y += jump_kido_tbl[ work ];
		people[ move_no ].people_y &= 0x3ff;
		work = obj_move_command - 68;
		people[ move_no ].people_direction = work;
		if( work == 0 )
		{
			people[ move_no ].people_y++;
			people[ move_no ].people_y &= 0x3ff;
			work_a[ 0 ] = 256;
		}
		else if( work == 1 )
		{
			people[ move_no ].people_y--;
			people[ move_no ].people_y &= 0x3ff;
			work_a[ 0 ] = 65280;
		}
		else if( work == 2 )
		{
			people[ move_no ].people_x--;
			people[ move_no ].people_x &= 0x3ff;
			work_a[ 0 ] = 252 ;
		}
		else
		{
			people[ move_no ].people_x++;
			people[ move_no ].people_x &= 0x3ff;
			work_a[ 0 ] = 4 ;
		}
		
		// The old cell's third byte keeps only its top two bits, the id work_o[0] is written into
		// the new cell, in both layers.
		if( people[ move_no ].people_move_count == 8 )
		{
			work_b[ 0 ] = people[ move_no ].people_map_adrs;
			map_tenkai_data[ work_b[ 0 ] + 2 ] &= 192;
			map_tenkai_data2[ work_b[ 0 ] + 2 ] &= 192;
			// The low byte is added on its own and wrapped to 0..255, the rest is masked to
			// 0x3f00, e.g. 0x0510 with 0xff00 gives 0x0410.
			work = ( work_b[0] &0xff) + (work_a[0] & 0xff ) & 0xff ;
			work_b[ 0 ] += work_a[ 0 ];
			work_b[ 0 ] = (work_b[ 0 ] & 0x3f00) |work ;
			people[ move_no ].people_map_adrs = work_b[ 0 ];
			map_tenkai_data[ work_b[ 0 ] + 2 ] &= 192;
			map_tenkai_data[ work_b[ 0 ] + 2 ] |= (byte)work_o[ 0 ];
			map_tenkai_data2[ work_b[ 0 ] + 2 ] &= 192;
			map_tenkai_data2[ work_b[ 0 ] + 2 ] |= (byte)work_o[ 0 ];
		}
	}

	/// <summary>
	/// Same as people_jump_1 but moving two pixels and two cells per step.
	/// </summary>
	public void people_jump_2()
	{		
		int work = people[ move_no ].people_move_count-1;
		people_jump_2_sub();
		for( int n=0; n<3 ; n++ )
		{
			if( work>0 )
			{
				people[ move_no ].people_move_count--;
				work--;
				people_jump_2_sub();
			}
		}
		people[ move_no ].people_move_flag_h = 1;
		people[ move_no ].people_add = 0;
		move_ret = 0;
	}
	public void people_jump_2_sub()
	{
		int work = people[ move_no ].people_move_count-1;
		people[ move_no ].people_y += jump_kido_tbl[ work ];
		people[ move_no ].people_y &= 0x3ff;
		work = obj_move_command - 72;
		people[ move_no ].people_direction = work;
		if( work == 0 )
		{
			people[ move_no ].people_y+=2;
			people[ move_no ].people_y &= 0x3ff;
			work_a[ 0 ] = 256*2;
		}
		else if( work == 1 )
		{
			people[ move_no ].people_y-=2;
			people[ move_no ].people_y &= 0x3ff;
			work_a[ 0 ] = 65024;
		}
		else if( work == 2 )
		{
			people[ move_no ].people_x-=2;
			people[ move_no ].people_x &= 0x3ff;
			work_a[ 0 ] = NEWIVENT_WORK_TO_FLG2 ;
		}
		else
		{
			people[ move_no ].people_x+=2;
			people[ move_no ].people_x &= 0x3ff;
			work_a[ 0 ] = 8 ;
		}
		
		
		if( people[ move_no ].people_move_count == 8 )
		{
			work_b[ 0 ] = people[ move_no ].people_map_adrs;
			map_tenkai_data[ work_b[ 0 ] + 2 ] &= 192;
			map_tenkai_data2[ work_b[ 0 ] + 2 ] &= 192;
			work = ( work_b[0] &0xff) + (work_a[0] & 0xff ) & 0xff ;
			work_b[ 0 ] += work_a[ 0 ];
			work_b[ 0 ] = (work_b[ 0 ] & 0x3f00) |work ;
			people[ move_no ].people_map_adrs = work_b[ 0 ];
			map_tenkai_data[ work_b[ 0 ] + 2 ] &= 192;
			map_tenkai_data[ work_b[ 0 ] + 2 ] |= (byte)work_o[ 0 ];
			map_tenkai_data2[ work_b[ 0 ] + 2 ] &= 192;
			map_tenkai_data2[ work_b[ 0 ] + 2 ] |= (byte)work_o[ 0 ];
		}
	}
	/// <summary>
	/// Jumps in place: only the height changes and the map cell stays the same.
	/// </summary>
	public void people_jump_0()
	{
		int work = people[ move_no ].people_move_count-1;
		people[ move_no ].people_y += jump_kido_tbl[ work ];
		people[ move_no ].people_y &= 0x3ff;
		for( int n=0; n<3 ; n++ )
		{
			if( work>0 )
			{
				people[ move_no ].people_move_count--;
				work--;
				people[ move_no ].people_y += jump_kido_tbl[ work ];
				people[ move_no ].people_y &= 0x3ff;
			}
		}
		people[ move_no ].people_direction = obj_move_command - 64;
		people[ move_no ].people_move_flag_h = 1;
		people[ move_no ].people_add = 0;
		move_ret = 0;
	}
	
	/// <summary>
	/// Commands 8 to 11 set direction 0 to 3, then move_not_mode handles the wait.
	/// </summary>
	public void its_dire_only()
	{
		people[ move_no ].people_direction = obj_move_command-8;
		move_not_mode();
	}
	

}
