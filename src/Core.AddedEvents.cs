/*
 * Runs script-driven event opcodes, chosen by ivent_no[1]. The handlers print party figures into
 * the message window, read and write the new flag store, advance area and temple progress
 * counters, hand out treasure-box rewards and retarget moving NPCs. Most handlers take their
 * arguments from the low slots of koukan_work and write results back there. A failed test is
 * signalled by advancing mess_adrs by two. tsuioku_mapjump rolls three grades before starting an
 * area event, and newMapTbl_set2 patches the loaded map tables using the map number and new flag
 * 0.
 */
using UnityEngine;
using System;

public partial class Core{
	
	public void appnew_ivent(){
		int j;
		int k;
		int result;
		bool flag;
		int iii,iii2,iii3,iii4;
		switch(ivent_no[1]){
		case 0://バトル情報取得
			normal_set_window();
			// partydata[686] holds the battle count, and zero gets its own sentence instead of "0
			// battles".
			if(Work.partydata[686]==0){
				put_str("There are currently no battle records");
				kaigyo_sub();
				put_str("in the Empire.");
			}else{
				put_str("The Empire currently has");
				kaigyo_sub();
				put_str("a record of ");
				put_str(toNumberStr(Work.partydata[686] ,1));
				put_str(" battles.");
			}
			break;
		case 1://疲労度取得
			kaigyo_sub();
			// k is the number of party members, but when partydata[149] is non-zero only the first
			// member is listed.
			k=Work.partydata[24];
			if(Work.partydata[149]!=0){
				k=1;
			}
			for(j=0;j<k;j++){
				// Base is member byte 131 plus 10. Each of the four equipment slots 81..84 holding
				// an id in 96..191 indexes a 12-byte armor_data record, and when bit 16 of byte 10
				// is set it adds the low two bits plus one (1..4). For example, id 100 reads
				// record offset 48, byte 58.
				result = Work.memberdata[j][131] + 10;
				for(iii=0;iii<4;iii++){
					if(Work.memberdata[j][81+ iii]>=96 && Work.memberdata[j][81+ iii]<192){
						iii2 = (Work.memberdata[j][81+ iii]-96)*12;
						if((Data.armor_data[iii2+10]&16)!=0){
							result += (Data.armor_data[iii2+10]&3)+1;
						}
					}
				}
				// Capped at 99 to fit the two-digit field.
				if(result > 99){
					result = 99;
				}
				put_human_name2(j);
				put_str(toNumberStr(result, 2));
				kaigyo_sub();
			}
			// Blank lines pad the list to five rows.
			for(;j<5;j++){
				kaigyo_sub();
			}			
			break;
		case 2://キャラクターの防御力を取得
			kaigyo_sub();
			k=Work.partydata[24];
			if(Work.partydata[149]!=0){
				k=1;
			}
			for(j=0;j<k;j++){
				result = 0;
				for(iii=0;iii<4;iii++){
					// Ids 96..191 are armor, adding byte 11 of a 12-byte record. Ids from 192 up,
					// except 255, are shields, adding the low three bits of byte 2 of a 3-byte
					// record. For example, id 194 reads shield_data[8].
					if(Work.memberdata[j][81+ iii]!=255 && Work.memberdata[j][81+ iii]>=96){
						if(Work.memberdata[j][81+ iii]<192){
							iii2 = (Work.memberdata[j][81+ iii]-96)*12;
							result += Data.armor_data[iii2+11] & 255;
						} else {
							iii2 = (Work.memberdata[j][81+ iii]-192)*3;
							result += Data.shield_data[iii2+2] & 7;
						}
					}
				}
				put_human_name2(j);
				put_str(toNumberStr(result, 2));
				kaigyo_sub();
			}
			for(;j<5;j++){
				kaigyo_sub();
			}			
			break;
		case 16://複数ワークすべてON確認
			flag=true;
			// Passes only when new flag 0 is zero. For each of 13 rows of world_icon_tbl (12
			// wide), the flag named in column 0 must share a bit with column 1 of the row at
			// putcur_no.
			if(get_new_flag_atai(0)==0){
				for(iii=0;iii<13;iii++){
					iii2=world_icon_tbl[iii*12];
					if((get_flag_atai(iii2)&world_icon_tbl[putcur_no*12+1])==0){
						flag=false;
						break;
					}
				}
				if(flag){
					// Next, 31 flags from NEWIVENT_JOUSAN (offset 28 excluded) and two from
					// NEWIVENT_CHECK_CONTENTS must each be at most 7.
					for(iii=0;iii<32;iii++){
						if(iii==28){
							continue;
						}
						iii2=NEWIVENT_JOUSAN+iii;
						if(get_flag_atai(iii2)>7){
							flag=false;
							break;
						}
					}
					for(iii=0;iii<2;iii++){
						iii2=NEWIVENT_CHECK_CONTENTS+iii;
						if(get_new_flag_atai(iii2)>7){
							flag=false;
							break;
						}
					}					
				}
				if(flag){
					// Last, the lead member's id with bit 15 masked off must be 256 or 257.
					iii=Work.memberdata[0][0]&32767;
					if(iii < 256 || iii > 257){
						flag=false;
					}
				}
			}else{
				flag=false;
			}
			// Failure skips two script bytes. Success sets flag 0 to 1, skips both fades and
			// suppresses the event jump.
			if(!flag){
				mess_adrs ++;
				mess_adrs ++;
			}else{
				set_new_flag_atai(0,1);
				fade_out_skip_flag = 1;
				fade_in_skip_flag = 1;
				ivent_sw = 3;
				jmpEventSkip = true;
			}
			break;
		case 17://７起動イベントで参照した移動場所の書き換え(8->4)
			jmpEventSkip=true;
			// A value of 3 becomes 4, and any other value resets to 0.
			if(get_new_flag_atai(0)==3){
				set_new_flag_atai(0, 4);
			}else{
				set_new_flag_atai(0, 0);
			}
			break;
		case 32://アヴァロン行きイベント
			// With flag 100 at zero, each of the three unlock flags is set once its source flag
			// reaches 14. Flags already set are left alone.
			j=get_flag_atai(100);
			if(j==0){
				k=get_new_flag_atai(48);
				result=get_flag_atai(132);
				if(k==0 && result>=14){
					set_new_flag_atai(48,1);
				}
				k=get_new_flag_atai(49);
				result=get_flag_atai(134);
				if(k==0 && result>=14){
					set_new_flag_atai(49,1);
				}
				k=get_new_flag_atai(NEWIVENT_TSUIOKU_TO_C);
				result=get_flag_atai(135);
				if(k==0 && result>=14){
					set_new_flag_atai(NEWIVENT_TSUIOKU_TO_C,1);
				}
			}
			//言識採集回数カウンタ減少(全体)
			j=get_new_flag_atai(NEWIVENT_TSUIOKU_EVENTCNT);
			// The decrement is clamped at zero, so once it is zero the unlock check for D runs on
			// every call.
			j--;
			if(j<0){
				j=0;
			}
			set_new_flag_atai(NEWIVENT_TSUIOKU_EVENTCNT, j);
			//言識採集回数カウンタがゼロになったら、クリア済みエリ
			if(j==0){
				k=get_new_flag_atai(NEWIVENT_TSUIOKU_TO_D);
				result=get_flag_atai(115);
				if(k==0 && result>3){
					set_new_flag_atai(NEWIVENT_TSUIOKU_TO_D,1);
				}
			}

			//回数アップ
			j=get_new_flag_atai(1);
			// Flags 7..10 are combined as four-bit fields, low field first, then incremented,
			// masked to 16 bits and written back shifted by 4, 8 and 12.
			k=Main.core.get_new_flag_atai(7);
			k+=Main.core.get_new_flag_atai(8)<<4;
			k+=Main.core.get_new_flag_atai(9)<<8;
			k+=Main.core.get_new_flag_atai(10)<<12;
			k++;
			k&=0xffff;
			Main.core.set_new_flag_atai(7,k);
			Main.core.set_new_flag_atai(8,k>>4);
			Main.core.set_new_flag_atai(9,k>>8);
			Main.core.set_new_flag_atai(10,k>>12);

			k=Work.partydata[686];

			// On pass values 3 or 6, stage j/3 opens its temple when the battle count reaches the
			// 16-bit threshold in bytes 8..9 of its 10-byte avalon_map_data record. Flag 2 must
			// also reach byte 1 of the previous record. For example, j=6 reads bytes 28 and 29 and
			// compares with byte 11.
			if(j==3 || j==6){//神殿開放時
				j=j/3;
				result=Data.avalon_map_data[j*10+8] & 0xff;
				result+=(Data.avalon_map_data[j*10+9] & 0xff)<<8;

				if(k>=result){
					if(get_new_flag_atai(2) >= Data.avalon_map_data[(j-1)*10+1]){
						set_new_flag_atai(1, j*3+1);//エリアを神殿にする
						set_new_flag_atai(3, 0);//イベントフラグ・全体20を
					}
				}
			}else if(j==2 || j==5 || j==8){
				// On pass values 2, 5 or 8, the remaining-battle count in flag 4 drops. At zero or
				// below, the pass advances, the counter in flags 7..10 clears and flag 55 is set.
				k=get_new_flag_atai(4);
				k--;
				set_new_flag_atai(4, k);
				if(k <= 0){
					work_a[0]=133;
					set_flag_atai(15);
					j ++;
					set_new_flag_atai(1, j);//回数
					Main.core.set_new_flag_atai(7,0);
					Main.core.set_new_flag_atai(8,0);
					Main.core.set_new_flag_atai(9,0);
					Main.core.set_new_flag_atai(10,0);
					set_new_flag_atai(55, 1);
				}
				break;
			}
			break;
		case 33://Ⅶ攻略失敗時(イベント抜け)
			j=get_new_flag_atai(1);
			j++;
			// The pass count rises by one with a minimum of 2, and 15 battles are reloaded into
			// flag 4.
			if(j<2){
				j=2;
			}
			set_new_flag_atai(1, j);//回数アップ
			set_new_flag_atai(4, 15);//追加戦闘回数
			break;
		case 34://アヴァロン神殿へ入る変数セット プレイ回数により必要経験値が異なる
			// Three pass values share each tier, so pass/3 picks the required experience. The
			// first tier prints six digits, the others seven.
			j=get_new_flag_atai(1)/3;
			k=7;
			if(j==0){//１プレイ目
				result=300000;
				k=6;
			}else if(j==1){//2プレイ目
				result=500000;
			}else{
				result=1000000;
			}
			ten_put_param=result;
			// When koukan_work[0] is zero, the value is printed and (result/256)+1 is stored as
			// two bytes. For example, 300000 gives 1172, stored as 148 and 4. Otherwise the full
			// value is stored as three little-endian bytes.
			if(koukan_work[0]==0){
				put_str(toNumberStr(result, k));
				result=(result/256)+1;
				koukan_work[0]=result & 255;
				koukan_work[1]=(result/256) & 255;
			}else{
				koukan_work[0]=result & 255;
				result=result/256;
				koukan_work[1]=result & 255;
				koukan_work[2]=(result/256) & 255;
			}
			break;
		case 48://第３エリアの入り口に訪れたことがあるフラグ
		case 49:
		case 50:
		case 51://第4エリアの入り口に訪れたことがあるフラグ
			// Opcodes 48..51 become area ids 0..3.
			tsuioku_mapjump(ivent_no[1]-48);
			break;
		case 52:
			// iii is the area (flag 37 minus 1) and iii3 the visit index (flag 32 minus 1). Both
			// are written by tsuioku_mapjump.
			iii=get_new_flag_atai(37)-1;

			iii2=iii;
			iii3=get_new_flag_atai(32)-1;

			Debug.Log("NEWIVENT_TSUIOKU_TBOX");
			Debug.Log("i:"+iii);
			Debug.Log("j:"+iii2);
			Debug.Log("k:"+iii3);
			// tsuioku_tbox_data holds 11 three-byte records per area, so the index is area*33 +
			// visit*3. For example, area 1, visit 2 gives 39.
			iii=iii*11*3;
			iii+=iii3*3;//第１エリアは３つ

			// Boxes numbered 0..2 from syoutotu_people-2 are common unless the visit index is 10.
			// Their opened state is a bit of new flag 16. Their contents come from
			// tsuioku_tbox_common at byte 0 of the record times 16, plus twice the grade rolled
			// into flag 29+box.
			if(syoutotu_people-2 < 3 &&(iii3 != 10)){
				iii2=syoutotu_people-2;
				Debug.Log("COMMON");

				if( get_new_flag_bit(16,iii2)==1){
					Debug.Log("フラグ済み");
					return;
				}
				set_tsuioku_tbox(true);

				Sys.setSoftLabel(0,-1);
				Sys.setSoftLabel(1,-1);

				iii=(Data.tsuioku_tbox_data[iii] & 255)*16;
				iii+=get_new_flag_atai(29+iii2)*2;
				Debug.Log("i:"+iii);
				iii2=Data.tsuioku_tbox_common[iii] & 255;
				iii3=Data.tsuioku_tbox_common[iii+1] & 255;
				
			}else{
				// Other boxes use gettsuiokuTbox for their opened state and bytes 1 and 2 of their
				// own record for contents.
				if(gettsuiokuTbox(iii2,iii3)==1){
					Debug.Log("フラグ済み");
					return;
				}

				set_tsuioku_tbox(true);

				Sys.setSoftLabel(0,-1);
				Sys.setSoftLabel(1,-1);
				iii2=Data.tsuioku_tbox_data[iii+1] & 255;
				iii3=Data.tsuioku_tbox_data[iii+2] & 255;
			}

			Debug.Log("j:"+iii2);
			Debug.Log("k:"+iii3);

			// iii2 is the reward kind and iii3 its amount or item. koukan_work[2] carries iii3 to
			// the message.
			ivent_sw=0;
			koukan_work[2] = iii3;
			if(iii2==0){//くすり
				work_a[0] = 3124;
			    message_start();
			}else if(iii2==1){//お金

				ivent_sw=0;
				// Money is the amount times 10000, capped at 16777215, the 24-bit maximum.
				work_d[0]=iii3*10000;
				Work.partydata[418]+=work_d[0];
				if(Work.partydata[418] > 16777215){
					Work.partydata[418]=16777215;
				}
				Work.partydata[25]=999999999;
				work_a[0] = 3126;
			    message_start();

			}else{//装備品(武器防具共通)
				// Equipment message ids carry the item value in their low bits.
				work_a[0] = 3072 | iii3;
			    message_start();

			}

			break;
		case 53://宝箱で得た宝の入手フラグを立てる
			Debug.Log("NEWIVENT_TSUIOKU_TBOXFLG");
			iii=get_new_flag_atai(37)-1;
			iii2=syoutotu_people-2;
			iii3=get_new_flag_atai(32)-1;
			// Uses the same common/unique split as opcode 52, so the mark set here is the one that
			// opcode tests.
			if(iii2 < 3 && (iii3 != 10)){
				Debug.Log("COMMON:"+ iii2);
				set_new_flag_bit(16,iii2,1);
			}else{
				Debug.Log("UNIQUE:"+ ((iii*11)+iii3));
				settsuiokuTbox(iii,iii3,1);
			}
			break;
		case 56:
			// Restores the map event count from koukan_work[0]. Areas 2 and 3 also clear one map
			// cell each.
			Main.map.maptbl.eventcnt=koukan_work[0];
			iii=get_new_flag_atai(37)-1;
			if(iii==2){//ファーリーンの入り口を閉じる
				map_tenkai_data[7638+0]=0;
			}
			if(iii==3){//キリルの入り口を閉じる
				map_tenkai_data[8386+0]=0;
			}
			break;
		case 57:
			iii=get_new_flag_atai(37)-1 & 0xf;//神殿のあるエリア番号0-3
			iii3=get_new_flag_atai(38);//神殿フラグをかう

			// Area n sets bit 8>>n in flag 38, so area 0 sets bit 3 and area 3 sets bit 0.
			iii3|=8>>(iii&31);


			set_new_flag_atai(38,iii3);
			break;
		case 58:
			flag=false;
			// Holds when partydata[652] is non-zero or any of 32 two-word item slots contains
			// NEWIVENT_7f2. Otherwise two bytes are skipped.
			if(Work.partydata[652]!=0){
				flag=true;
			}
			for(iii=0;iii<32;iii++){
				if(Work.partydata[Work.PARTY_party_item+iii*2]==NEWIVENT_7f2){
					flag=true;
				}
			}

			if(!flag){
				mess_adrs++;
				mess_adrs++;
			}
			break;
		case 208://NPCの位置を保存してある場所を初期化
		    // Each 16-byte slot is picked by koukan_work[0] minus NEWIVENT_CHECK_CONTENTS and
		    // filled with 255.
		    move_data2_offset=(koukan_work[0]-NEWIVENT_CHECK_CONTENTS)*16;
		    Debug.Log("NEWIVENT_NPCMOVE_CLEAN:"+move_data2_offset);
		    for(iii=0;iii<16;iii++){
		        move_data_tbl2[move_data2_offset+iii]=255;
		    }
		    break;

		case 209://A,B管理の場所を保存
		    Debug.Log("NEWIVENT_NPCMOVE_SET:"+move_data2_offset);
		    // Each call appends a two-byte pair and advances the offset by two. Opcode 210 sets
		    // the offset to 255 to stop appending.
		    if(move_data2_offset!=255){
		        move_data_tbl2[move_data2_offset++]=(byte)koukan_work[0];
		        move_data_tbl2[move_data2_offset++]=(byte)koukan_work[1];
		    }
		    break;

		case 210://終了を表す
		    move_data2_offset=255;
		    Debug.Log("NEWIVENT_NPCMOVE_END:"+move_data2_offset);
		    break;

		case 211://移動中のNPCの向きを変更
		    iii=get_ivent_obj_adrs();
		    people[iii].people_direction = koukan_work[1];
		    break;

		case 212://移動中のNPCのパターンを変更する
		    iii=get_ivent_obj_adrs();
		    // Pattern byte layout: bits 4..5 give the original id, bit 0 the lower attribute, bit
		    // 1 the upper attribute, bit 3 sets condition bit 4, bit 2 sets condition 128, and
		    // bits 6..7 the event type.
		    iii2=koukan_work[1];
		    people[iii].people_original_id=iii2 & 48;
		    if((iii2 & 1)==0){
		    	people[iii].peo_num_col_atr_down=10240;
		    }else{
		    	people[iii].peo_num_col_atr_down=8192;
		    }
		    if((iii2 & 2)==0){
		    	people[iii].peo_num_col_atr_up=10240;
		    }else{
		    	people[iii].peo_num_col_atr_up=8192;
		    }
		    people[iii].people_condition |= ( iii2 / 2 ) & 4;
		    //特別な場合
		    if((iii2 & 4)!=0){
		        people[iii].people_condition |= 128;
		    }
		    
		    people[iii].people_ivent_type=(iii2 >> 6) & 3;



		    // The low six bits of koukan_work[2] pick the move pattern, and its top two bits pick
		    // a four-entry row of people_speed_tbl.
		    iii2=koukan_work[2];
		    people[iii].people_move_pat = iii2 & 0x3f;
		    people[iii].people_move_ofs = 0;

		    people[iii].yotte_mode[0]=0;

		    people[iii].people_move_count = get_move_data(iii2 & 0x3f, 0)+1;


		    //速度の指定設定
		    iii3=((iii2 >> 6) & 3)*4;//0,4,8
		    people[iii].people_add_plus = people_speed_tbl[iii3];
		    people[iii].people_add_minus = people_speed_tbl[iii3+1];
		    people[iii].people_speed_count = people_speed_tbl[iii3+2];
		    people[iii].ori_people_speed_count = people_speed_tbl[iii3+2];
		    people[iii].people_move_timing = people_speed_tbl[iii3+3];
		    people[iii].ori_people_move_timing = people_speed_tbl[iii3+3];

		    break;
		
		case 213://修正したivent位置をpeople_iventに保存する
		    iii=get_ivent_obj_adrs();
		    people[iii].people_ivent=koukan_work[1];
		    break;
		
		case 214://指定したivent番号に移動し、people_original_idを書き換える
		    ivent_sw=0;
		    iii=get_ivent_obj_adrs();
		    iii2=koukan_work[1];

		    // 255 means no object was found, so nothing is changed.
		    if(iii==255){
		        return;
		    }

		    people[iii].people_move_pat = iii2;
		    people[iii].people_move_ofs = 0;
		    people[iii].people_move_count = get_move_data(iii2, 0)+1;
		    people[iii].people_kyousei_flag=1;


		    break;
		
		case NEWIVENT_JOUSAN://1byteの掛け算

		    // A 16-bit value (low byte in [3], high byte in [4]) is multiplied by koukan_work[0],
		    // with the low byte stored in [1] and the rest in [2]. For example, 300*3=900 gives
		    // 132 and 3.
		    iii=koukan_work[3];
		    iii+=koukan_work[4]*256;
		    iii*=koukan_work[0];

		    koukan_work[1]=iii & 255;
		    koukan_work[2]=iii/256;

		    break;
		
		case 225://2byteの数字をput_ten_fontで表示する
		    // With bit 7 clear, ten_put_param restarts at 1. The low seven bits count
		    // multiplications by ten.
		    if((koukan_work[0]&128)==0){
		        ten_put_param=1;
		    }
		    for(iii=0;iii<(koukan_work[0]&0x7f);iii++){
		        ten_put_param*=10;
		    }

		    // One comma is drawn from 1000 up and two from 1000000 up, placed 42 and 84 pixels,
		    // less 2, left of the cursor.
		    iii=0;
		 if(ten_put_param>=1000000){
		     iii=2;
		 }else if(ten_put_param>=1000){
		     iii=1;
		 }
		    for(iii2=0;iii2<iii;iii2++){
		        iii3=cursor_x[wind_which] - 14*(iii-iii2)*3 - 2;
		        meswin[wind_which].drawString( ",", iii3, cursor_y[wind_which], 3 );
		    }
		    break;
		
		case 226://専用BGM演奏(バトル終了演出用)
		    Main.sys.init_special_bgm(2,1);
		    break;
		
		case 227://メッセージのイベント読みに飛ばない命令
		    jmpEventSkip=true;
		    break;
		
		case NEWIVENT_FLAME_SPEED://画面表示速度を変更
		    // Zero selects the default 33.
		    if(koukan_work[0]==0){
		        Main.disp.frametime = 33;
		    }else{
		        Main.disp.frametime=koukan_work[0];
		    }
		    Debug.Log("◆NEWIVENT_FLAME_SPEED:"+Main.disp.frametime);

		    break;

		case 229://主人公達の衣装を変更fade_out
		    k=Work.partydata[24];
		    // Members with zero LP are revived to 1 with status3 set to 0x3f.
		    for(j=0;j<k;j++){
		        if(Work.memberdata[j][Work.MEMBER_lp]==0){
		            Work.memberdata[j][Work.MEMBER_lp]=1;
		            Work.memberdata[j][Work.MEMBER_status3]=0x3f;
		        }
		    }
		    break;
		
		case 230://バッテリー退色状態で出会ったキャラクターの数をカウントする
		    // For ids 203 and 204, the counter at NEWIVENT_CHECK_CONTENTS+0 or +1 wraps at 8.
		    // Other ids advance the old flag named by koukan_work[4].
		    if(koukan_work[2]==203 || koukan_work[2]==204){
		        iii=koukan_work[2]-203+NEWIVENT_CHECK_CONTENTS;//240,241
		        iii2=get_new_flag_atai(iii);
		        iii2++;
		        if(iii2>=8){
		            iii2=0;
		        }
		        set_new_flag_atai(iii,iii2);
		    }else{
		        iii=get_flag_atai(koukan_work[4]);
		        iii++;
		        if(iii>=8){
		            iii=0;
		        }
		        work_a[0]=koukan_work[4];
		        set_flag_atai(iii);
		    }
		    break;
		
		case NEWIVENT_7f2://カウントアップNPC$203-204
		    // The lead member's byte 2 and the old counter are saved in koukan_work[12] and [20]
		    // so opcode 232 can restore them. The decrement wraps from 0 to 7.
		    koukan_work[12]=Work.memberdata[0][2];
		    iii=koukan_work[12]-203;
		    if(iii==0 || iii==1){
		        koukan_work[20]=get_new_flag_atai(iii+NEWIVENT_CHECK_CONTENTS);
		        iii2=koukan_work[20];
		        iii2--;
		        if(iii2<0){
		            iii2=7;
		        }
		        set_new_flag_atai(iii+NEWIVENT_CHECK_CONTENTS, iii2);
		    }
		    break;
		
		case 232://使用済口調リストの先頭メンバーの８分周期を再生する
		    iii=koukan_work[12]-203;
		    if(iii==0 || iii==1){
		        set_new_flag_atai(iii+NEWIVENT_CHECK_CONTENTS, koukan_work[20]);
		    }
		    break;

		case NEWIVENT_CHECK_CONTENTS://持っている装備品を確認する
		    // Tests bit 0x20>>koukan_work[0] of Sys.pcf, and skips two bytes when it is clear.
		    if((Sys.pcf&(0x20>>koukan_work[0]))==0){
		        mess_adrs ++;
		        mess_adrs ++;
		    }
		    break;

		case 241://任意のフラグ書き込み
		    set_new_flag_atai(koukan_work[0], koukan_work[1]);
		    break;
		
		case 242://任意のフラグ確認
		    iii=get_new_flag_atai(koukan_work[0]);
		    // The allowed range is packed as low bound in the high nibble and high bound in the
		    // low nibble. For example, 0x25 accepts 2..5.
		    iii2=(koukan_work[1]>>4)&15;
		    iii3=(koukan_work[1])&15;
		    if(iii<iii2 || iii >iii3 ){
		        mess_adrs ++;
		        mess_adrs ++;
		    }
		    break;
		
		case 243://任意のフラグメモリ
		    iii=get_new_flag_atai(koukan_work[0]);
		    iii2=koukan_work[1];
		    koukan_work[iii2]=iii;
		    break;
		
		case 244://変数1のアドレスに 変数[0] 変数[1]を確認
		    // Indirect: the value written is koukan_work[koukan_work[0]].
		    iii=koukan_work[0];
		    set_new_flag_atai(koukan_work[1], koukan_work[iii]);
		    break;

case 245://フォント文字メッセージ生成 
    put_str( new_fonttbl.Substring(koukan_work[0],1) );
    break;

case 246:
    iii=koukan_work[0];
    break;

case 247://任意のフラグ確認 - double
    iii=get_new_flag_atai(koukan_work[0]);
    // Two consecutive flags are combined as four-bit fields, low first, mirroring opcode 248.
    iii += (get_new_flag_atai(koukan_work[0]+1))<<4;
    iii2=koukan_work[1];
    koukan_work[iii2]=iii;
    break;

case 248://2bytes変数へ値代入
    iii=koukan_work[0];
    set_new_flag_atai(koukan_work[1], koukan_work[iii]);
    set_new_flag_atai(koukan_work[1]+1, koukan_work[iii]>>4);
    break;

case 249://持ち場の状況版メッセージ出力
    iii=get_new_flag_atai(NEWIVENT_CHECK_CONTENTS+koukan_work[0]);
    // Message id is 288 + slot*8 + counter, stored little-endian at koukan_work[koukan_work[1]].
    // For example, slot 1 with counter 3 gives 299, stored as 43 and 1.
    iii2=288 + koukan_work[0] * 8 + iii;
    iii=koukan_work[1];
    koukan_work[iii]=iii2 & 255;
    koukan_work[iii+1]=(iii2/256) & 255;
    break;

	case 255:
		Debug.Log("□S-:"+Convert.ToString( koukan_work[0] ,16));
		break;

		default:
			// Unhandled opcodes fall through to here.
			no_this_time_ivent();
		    break;
		}
	}

	//----------------------------------------------------------------------------------
	public void tsuioku_mapjump(int id){
		// The grade is the count of thresholds not above the roll. For example, a roll of 25 gives
		// grade 3.
		byte[] rnd_border = new byte[]{5, 10, 20, 30, 40, 60, 80, 127};
		int iii,iii2,iii3;
		for(iii=0;iii<3;iii++){
			iii2=0;
			work_rnd[1]=100;
			work_rnd[0]=0;
			iii3=getrnd();
			while(iii3>=rnd_border[iii2]){
				iii2++;
			}
			set_new_flag_atai(29+iii, iii2);
		}
		// Flag 32 counts visits and flag 37 stores id+1. The first ten visits use an area-specific
		// event, later ones event 1409.
		iii=get_new_flag_atai(32);
		set_new_flag_atai(32, iii+1);
		set_new_flag_atai(37, id+1);
		if(iii<10){
			work_a[0]=1411+id;
		}else{
			work_a[0]=1409;
		}
		this_ivent_j();
	}
	//----------------------------------------------------------------------------------
	public void put_str(string str){
		// Each character is drawn, then the cursor moves by its width, so successive calls append.
		for(int iSt=0,iLim=str.Length;iSt<iLim;iSt++){
			meswin[wind_which].drawString(str[iSt].ToString(), cursor_x[ wind_which ], cursor_y[ wind_which ], 3);
			cursor_x[ wind_which ] +=Sys.get_new_screen_x(GS.StrDot(str[iSt].ToString()));
		}
	}

	public void newMapTbl_set2(){
 		if(map_jouhou_number==308){
			// On map 308, when the centre tile column (scroll/16+7, mod 64) matches
			// EXEVT_wakare_fade_out, rows 13 and 17 restore blocks 13 and 14 before a redraw.
			if(( ( gamen_x/16 + 7 ) & 63 ) ==EXEVT_wakare_fade_out){
				ivent_sw=0;
				if(( ( gamen_y/16 + 7 ) & 63 )==13){

					restore_data_to_map(13);
				}
				if(( ( gamen_y/16 + 7 ) & 63 )==17){
					restore_data_to_map(14);
				}
				            
	            Main.map.Redraw();
			}
		}else	
		if(map_jouhou_number==MAP_ADJ_Y || map_jouhou_number==22){
			// Flag 0 values 1..3 set exit and entry events, while 4 and 5 reposition object data
			// on MAP_ADJ_Y.
			int iii=get_new_flag_atai(0);
			if(iii==1 || iii==2|| iii==3){
				Main.map.maptbl.exitevent=2060;
				if(map_jouhou_number==MAP_ADJ_Y){
					Main.map.maptbl.eventtbl[0]=2828;
					Main.map.maptbl.eventtbl[1]=2316;
				}
			}else if(iii==4 || iii==5){
				if(map_jouhou_number==MAP_ADJ_Y){
					Main.map.maptbl.objtbl[121]=0x0F00;//x
					if(iii==5){
						Main.map.maptbl.objtbl[122]|=EXEVT_put_hikari;
						Main.map.maptbl.objtbl[125]=0xFFFF;//y
					}
				}
			}


		}
	}
}
