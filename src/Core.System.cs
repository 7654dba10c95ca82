/*
 * Runs the per-frame field logic of the partial Core class: map colour and fade effects, turning
 * keyboard and touch input into movement keys and event requests, frame sequencing, register-table
 * setup, fades, sound commands, map unpacking and message-window setup. A frame runs through
 * wait_nmi_sa or wait_nmi_sa2. These call move_human_sub_r for input, then movement and drawing
 * helpers, then the routine selected by proc_nmi, and finally get_key_rep for key repeat. The
 * methods share state through fields such as joy_data, human_key, ivent_sw, ivent_no, mapeffect
 * and fade_now. Each *_set fade call starts a Sys fade, and the matching *_sync call is polled
 * until it returns 0. Map unpacking decodes two passes of packed data into tenkai_work and turns
 * them into 4-byte cell records.
 */
using UnityEngine;

  public partial class Core
  {
	/// <summary>
	/// Draws or applies the map effect described by mapeffect[0..3] for draw priority pri;
	/// mapeffect[2] and mapeffect[3] cache the last pair applied through ColorChange.
	/// </summary>
	public void drawMapEffect(int pri)
	{
	  // A special case that applies only when pri matches and the map table's ads entries hold
	  // this exact combination; it runs before, and in addition to, the normal effect handling
	  // below.
	  if(pri==(mapeffect[0]&EXEVT_wakare_fade_out)&&Main.map.maptbl.ads[0]==4&&Main.map.maptbl.ads[1]==EXEVT_wakare_fade_out&&Main.map.maptbl.ads[3]==119&&Main.map.maptbl.ads[2]==2)
	    {

	      // Maps 481 to 483 darken the background with ColorChange(-64); any other map gets a
	      // half-strength black fade (alpha 128) instead.
	      switch(Main.map.m_bg_map.m_map_no)
		{
		case 481:
		  Main.map.m_bg_map.ColorChange(0,NEWIVENT_JOUSAN,-64);
		break;

		case 482:
		  Main.map.m_bg_map.ColorChange(0,NEWIVENT_JOUSAN,-64);
		break;

		case 483:
		  Main.map.m_bg_map.ColorChange(0,NEWIVENT_JOUSAN,-64);
		break;

		default:
		Sys.drawFade(0, 0, 0, 128);
		break;
		}
	    }


		if(Main.map.drawmode!=3)//すべてあたり表示時の演出無効にする。
		{

		int notevent_mapeffect=mapeffect[1];//イベントあるなしにかかわらず通常
		// The strength comes from the low 5 bits of mapeffect[1], so it ranges from 0 to 31, and
		// it is used only when a NEWIVENT_JOUSAN bit of mapeffect[1] is set.
		if((notevent_mapeffect&NEWIVENT_JOUSAN)!=0)
	    {

			notevent_mapeffect&=0x1f;

			if((mapeffect[0]&0x80)!=0)
			{
		    	// Bit 0x80 of mapeffect[0] flips the sign, so the same strength value can push
		    	// colours either way.
		    	notevent_mapeffect=-notevent_mapeffect;
			}

			if( (mapeffect[0]&EXEVT_put_hikari)!=0 )
			{
		    	// Integer halving: a strength of 31 becomes 15 and -31 becomes -15.
		    	notevent_mapeffect/=2;
			}

			// The colour change is applied only when both low bits of mapeffect[0] are set.
			if((mapeffect[0]&0x3)==0x3)
			{
				// The change is applied only when the mapeffect[0]/[1] pair differs from the
				// cached pair, so ColorChange, cellcolefx and Redraw run once per change and not
				// on every frame.
				if(mapeffect[2]!=mapeffect[0]||mapeffect[3]!=mapeffect[1])
				{//戦闘開始時などに表示を赤くする設定
			    	Debug.Log("drawMapEffect "+System.Convert.ToString(mapeffect[0],16)+" "+System.Convert.ToString(mapeffect[1],16));
			    	// The strength is scaled from 0..31 to 0..NEWIVENT_DEBUG. For example, 31
			    	// gives NEWIVENT_DEBUG and 15 gives 15*NEWIVENT_DEBUG/31, rounded toward zero.
			    	Main.map.m_bg_map.ColorChange(mapeffect[0],mapeffect[1],(notevent_mapeffect*NEWIVENT_DEBUG/0x1f));
			    	Main.map.cellcolefx(mapeffect[1],(notevent_mapeffect*NEWIVENT_DEBUG/0x1f));
			    	Main.map.Redraw();
			    	mapeffect[2]=mapeffect[0];
			    	mapeffect[3]=mapeffect[1];
				}
		  	}
		}
		}
		else
		{
		// When drawmode is 3 an overlay fade is drawn instead. Bits 6-7 of mapeffect[0] pick one
		// of four modes, and in every mode bits 0x80, EXEVT_put_hikari and 0x20 of mapeffect[1]
		// flag red, green and blue.
		if(pri==(mapeffect[0]&EXEVT_wakare_fade_out))
			{
				int blu,grn,red,t;
				// Mode 0: flagged channels are set to full, the rest stay 0, and the scaled
				// strength t is used as alpha. Note that Sys.drawFade takes blue first.
				if(( mapeffect[0]&0xc0)==0)
				{
			    	t=((mapeffect[1]&0x1f)*NEWIVENT_DEBUG/0x1f);

			    	blu=0;grn=blu;red=grn;
			    	if((mapeffect[1]&0x80)!=0)
			    	{
						red=NEWIVENT_DEBUG;
			    	}
			    	if((mapeffect[1]&EXEVT_put_hikari)!=0)
			    	{
						grn=NEWIVENT_DEBUG;
			    	}

			    	if((mapeffect[1]&0x20)!=0)
			    	{
						blu=NEWIVENT_DEBUG;
			    	}

					if(t> 0)
				    	Sys.drawFade(blu, grn, red, t);

				}
				else if((mapeffect[0]&0xc0)==0x80)
				{
			    	// Mode 0x80 is the inverse of mode 0: unflagged channels are full, flagged
			    	// ones are 0, and alpha is still t.
			    	t=((mapeffect[1]&0x1f)*NEWIVENT_DEBUG/0x1f);

			    	blu=NEWIVENT_DEBUG;grn=blu;red=grn;
			    	if((mapeffect[1]&0x80)!=0)
			    	{
						red=0;
			    	}
			    	if((mapeffect[1]&EXEVT_put_hikari)!=0)
			    	{
						grn=0;
			    	}
			    	if((mapeffect[1]&0x20)!=0)
			    	{
						blu=0;
			    	}

					if(t> 0)
				    	Sys.drawFade(blu, grn, red, t);
				}
				else if((mapeffect[0]&0xc0)==EXEVT_put_hikari)
				{
					// In this mode the flagged channels take the strength t and alpha is fixed at
					// 128; when t is 0 nothing is drawn.
					t=(int)(mapeffect[1]&0x1f)*NEWIVENT_DEBUG/0x1f;
			    	blu=0;grn=blu;red=grn;
			    	if((mapeffect[1]&0x80)!=0)
			    	{
						red=t;
			    	}
			    	if((mapeffect[1]&EXEVT_put_hikari)!=0)
			    	{
						grn=t;
			    	}
			    	if((mapeffect[1]&0x20)!=0)
			    	{
						blu=t;
			    	}

			    	if(t> 0)
				    	Sys.drawFade(blu, grn, red, 128);

				}
				else if((mapeffect[0]&0xc0)==0xc0)
				{
					// Mode 0xc0: the unflagged channels take t, the flagged ones are 0, and alpha
					// is 128.
					t=(mapeffect[1]&0x1f)*NEWIVENT_DEBUG/0x1f;
			    	blu=t;grn=blu;red=grn;
			    	if((mapeffect[1]&0x80)!=0)
			    	{
						red=0;
			    	}
			    	if((mapeffect[1]&EXEVT_put_hikari)!=0)
			    	{
						grn=0;
			    	}
			    	if((mapeffect[1]&0x20)!=0)
			    	{
						blu=0;
			    	}

			    	if(t> 0)
				    	Sys.drawFade(blu, grn, red, 128);
				}

			// Clearing the cache makes the ColorChange branch reapply its effect the next time
			// drawmode is not 3.
			mapeffect[2]=0;
			mapeffect[3]=0;//戦闘開始時などに表示を赤くする設定
			}
		}
	}
	/// <summary>
	/// Resets the display: it clears the DMA switches and the sprite table, loads the default
	/// register values, reseeds rnd_atai and then applies the field background setup.
	/// </summary>
	public void first_aid()
	{
	  mdma_sw=0;
	     hdma_sw=0;
	     oam_cls();
	     register_init();
	     cls_vram_sa();
	     rnd_atai=Sys.getRand()&NEWIVENT_DEBUG;

	     // set_bg_1 has to follow register_init because it overwrites several of the defaults, for
	     // example IO_OBJSEL (0x63 becomes 3) and IO_BGMODE (9 becomes 0x79).
	     set_bg_1();
	}

	/// <summary>
	/// move_human_subの一部
	/// </summary>
	public void move_human_sub_r()
	{
		// menukey_off counts down once per call; the menu key is ignored until it reaches 0.
		if(menukey_off>0)
		{
			menukey_off--;
		}
		move_man_auto();//プレーヤ自動移動
		int t;
		int move_sw;
		move_sw=0;
		// move_sw is 1 when the player is locked (outside a demo), a message is shown, auto-road
		// is active or move_man_auto has already set human_key. In those cases the touch UI is
		// hidden and the key is not read from input.
		if(demo_flag==0 && man_cant_move!=0)
		{//キー操作不可
			human_key=0;
			move_sw=1;
			is_visible_ui = false;
			if (ui_field != null)
			{
				ui_field.initPad();
			}
		}
		else if((mess_flag!=0) || ((man_road_sw|human_key)!=0))
		{
			// The caller clears human_key before this call, so a nonzero value here can only come
			// from move_man_auto.
			move_sw=1;
			is_visible_ui = false;
			if (ui_field != null)
			{
				ui_field.initPad();
			}
		}
		else
		{
			// SetRect runs only on the change from hidden to visible, not on every visible frame.
			if (!is_visible_ui && ui_field != null)
			{
				ui_field.SetRect();
			}
			RecordAssist.RecordAssistReset();
			is_visible_ui = true;
		}

		if(move_sw==0)
		{
			// Keyboard bits map to direction keys: 0x20000 is left (0x8), 0x80000 is right (0x4),
			// 0x10000 is down (0x2) and 0x40000 is up (0x1); bit 0x20 becomes the run flag 0x80.
			human_key=0;
			human_key|=((joy_data[0]&0x0020000)!=0)?0x8:0;
			human_key|=((joy_data[0]&0x0080000)!=0)?0x4:0;
			human_key|=((joy_data[0]&0x0010000)!=0)?0x2:0;
			human_key|=((joy_data[0]&0x0040000)!=0)?0x1:0;
			human_key|=((joy_data[0]&0x0020)!=0)?0x80:0;//走る

			// A touch-pad direction replaces human_key outright, which drops a keyboard run flag.
			// It also sets the matching joy_data bit so that later checks see the direction as a
			// key press.
			if (ui_field != null)
			{
				int input_pad = ui_field.GetPadKey();
				string input_button = InputManager.get_button_name_touch_up(0);
				switch(input_pad)
				{
				case 0://left
					human_key = 0x8;
					joy_data[0] |= 0x0020000;
					break;
				case 1://up
					human_key = 0x1;
					joy_data[0] |= 0x0040000;
					break;
				case 2://right
					human_key = 0x4;
					joy_data[0] |= 0x0080000;
					break;
				case 3://down
					human_key = 0x2;
					joy_data[0] |= 0x0010000;
					break;
				}
				// Touch buttons add key bits: menu sets 0x400000 in joy_data[0], while world and
				// stop set 0x200000 and 0x100 in joy_data[1].
				switch (input_button)
				{
				case "menu":
					joy_data[0] |= 0x400000;
					break;
				case "world"://Rボタン
					joy_data[1] |= 0x200000;
					break;
				case "stop"://PAUSE
					joy_data[1] |= 0x100;
					break;
				}
				if(ui_field.IsTouchDashButton())
				{
					human_key |= 0x0080;
					joy_data[0] |= 0x20;
				}
			}


			// When party entry 678 is nonzero the run bit is inverted, so moving without run input
			// runs and holding run walks.
			if (Work.partydata[678] != 0)
			{
				human_key ^= 0x80;
			}


			// Pause is accepted only when no event, lock or scroll flag is active; it then queues
			// the event from debug_message_put.
			if((joy_data[1]&0x100)!=0)
			{//PAUSE公開時処理はここから
			  	t=ivent_sw;
			  	t|=man_cant_move;
			  	t|=ivent_stop_flag;
			  	t|=map_scrol_flag_v;
			  	t|=map_scrol_flag_h;
			  	t|=exevt_flg|battle_flg|tono_flg|exdemo_flg;
			  	if(t==0)
			  	{
				  	pause_sw=1;

					debug_message_put();
				}
			}


// The world and menu keys are handled only when joy_data[0] holds no bits other than 0x400000,
// 0x200000, 0x40 and 0x10.
if((joy_data[0]&~(0x400000|0x200000|0x40|0x10))!=0)
{
}
else
{
			// No world or menu request is taken during an exevt, battle, tono or exdemo mode.
			if(exevt_flg!=0 || battle_flg!=0 ||tono_flg!=0 || exdemo_flg!=0)
			{
			}
			else if ((joy_data[1] & 0x200000) != 0)
			{
				t = ivent_sw;
			t |= man_cant_move;
			t |= ivent_stop_flag;
			t |= map_scrol_flag_v;
			t |= map_scrol_flag_h;
				// An exit_ivent of 0xffff means there is no exit event. Otherwise its high byte
				// becomes ivent_no[1]: for example 0x0305 gives 3. The world key takes priority
				// over the menu key.
				if ((t == 0) && (exit_ivent != 0xffff))
				{
					ivent_no[0] = exit_ivent & NEWIVENT_DEBUG;
					ivent_no[1] = exit_ivent / 256;
					ivent_sw = 1;
					directions = 0;
					ivent_people = NEWIVENT_DEBUG;
					syoutotu_people = NEWIVENT_DEBUG;
				}
			}
			else if((joy_data[0]&0x400000)!=0 && menukey_off==0)
			{
				t=ivent_sw;
				t|=ivent_stop_flag;
				t|=man_cant_move;
				t|=map_scrol_flag_v;
				t|=map_scrol_flag_h;
				// Queues menu event 31, which runs only when no event, lock or scroll is in
				// progress.
				if(t==0)
				{
					ivent_people=NEWIVENT_DEBUG;
					ivent_no[0]=31;
					ivent_no[1]=NEWIVENT_PUT_CHAR;//メニューイベント実行
					ivent_sw=1;
				}
			}
}
// change_speed runs on every frame where input was read, after any event request.
change_speed();
		}
		// Releasing Escape calls ApplicationQuit.Create even while movement is locked.
		if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Escape) == true)
		{
			ApplicationQuit.Create();
		}
		// Bit 0x20: the direction bits are mirrored (1 and 2 swap, 4 and 8 swap) for
		// move_own_main. The original key is then restored for move_by_key, and man_direction is
		// restored afterwards so the facing does not change.
		if((human_key&0x20)!=0)
		{//alt+dirで90度旋回
			int d;
		  	int k;
		  	d=man_direction;
		  	k=human_key;
		  	human_key&=15;
		  	if(human_key<4)
		    	human_key^=3;
		  	else
		    	human_key^=12;
		  	move_own_main();
		  	human_key=k;
		  	move_by_key();
		  	man_direction=d;
		}
		else
		{
		  	// The EXEVT_put_hikari bit of human_key chooses between move_own_main and move_by_key.
		  	if((human_key&EXEVT_put_hikari)!=0)
		    	move_own_main();
		  	else
		    	move_by_key();
		}

	}

	/// <summary>
	/// Clears the sprite table and then marks each of its 128 four-byte entries by writing
	/// NEWIVENT_CHECK_CONTENTS to byte 1, so oam_data must hold at least 512 bytes.
	/// </summary>
	public void oam_cls()
	{
		Sys.memset(oam_data, 0, oam_data.Length);
		for (int i = 0; i < 128; i++)
		{
			oam_data[(i * 4) + 1] = (byte)NEWIVENT_CHECK_CONTENTS;
		}
	}


	/// <summary>
	/// Writes the field-screen values into the Work.io register table on top of the register_init
	/// defaults.
	/// </summary>
	public void set_bg_1()
	{
		Work.io[Work.IO_OBJSEL]= 3;//X_PAR1U256x64
		Work.io[Work.IO_BGMODE]=(byte)0x79;//OCP_WINAREA1|OSC_JIKUKASEN

		Work.io[Work.IO_BG4SC]=(byte)0x30;//ONT_BG_OSC
		Work.io[Work.IO_BG12NBA]=(byte)0;

		Work.io[Work.IO_BG34NBA]=(byte)3;
		Work.io[Work.IO_BG1HOFS]= 12;//OBJ1
		Work.io[Work.IO_BG1HOFS]= 0;// 0 w
		Work.io[Work.IO_BG1VOFS]= 12;//OBJ2
		Work.io[Work.IO_BG1VOFS]= 0;// 0 w
		Work.io[Work.IO_BG2HOFS]= 12;//BG1
		Work.io[Work.IO_BG2HOFS]= 0;// 0 w
		Work.io[Work.IO_BG2VOFS]= 12;//BG2
		Work.io[Work.IO_BG2VOFS]= 0;// 0 w

		Work.io[Work.IO_BG3HOFS]= 0x00;//バックグラウンドスクロール
		Work.io[Work.IO_BG3HOFS]= 0x00;// 0 w
		Work.io[Work.IO_BG3VOFS]= 0x00;
		Work.io[Work.IO_BG3VOFS]= 0x00;// 0 w

		Work.io[Work.IO_W12SEL]=0xee;//maskwindow
		Work.io[Work.IO_W34SEL]=0x03;

		Work.io[Work.IO_WOBJSEL]=(byte)0xee;//maskwindow
		Work.io[Work.IO_WH0]=(byte)0x01;

		Work.io[Work.IO_WH2]=(byte)0x01;
		Work.io[Work.IO_WH1]=(byte)0x00;
		Work.io[Work.IO_WH3]=0x00;
		Work.io[Work.IO_TSW]=0;
		Work.io[Work.IO_WOBJLOG]=NEWIVENT_DEBUG;
		Work.io[Work.IO_WBGLOG]=0x0f;
		Work.io[Work.IO_TM]=0x17;
		Work.io[Work.IO_TMW]=0x17;
		Work.io[Work.IO_TS]=0;
		Work.io[Work.IO_CGSWSEL]=(byte)0x00;
	}

	/// <summary>
	/// Writes default values to every register slot in Work.io that the field code uses; first_aid
	/// calls it before set_bg_1.
	/// </summary>
	public void register_init()
	{
		Work.io[Work.IO_OBJSEL]=0x63;//X_PAR1U256x64
		Work.io[Work.IO_OAMADDL]=0x00;//X_PAR2U128x128
		Work.io[Work.IO_OAMADDH]=0x00;//CHR_MODE

		Work.io[Work.IO_BGMODE]=9;//OCP_WINAREA1|OSC_JIKUKASEN
		Work.io[Work.IO_MOZAIKU]=0;//OVW_COL

		Work.io[Work.IO_BG1SC]=0;//PAL_MOJI_OVW
		Work.io[Work.IO_BG2SC]=0;

		Work.io[Work.IO_BG3SC]=0;//ON_OSC
		Work.io[Work.IO_BG4SC]=0;//ONT_BG_OSC
		Work.io[Work.IO_BG12NBA]=0;//ONT_OBJ

		Work.io[Work.IO_BG34NBA]=0x00;//画面サイズ(768*224)

		Work.io[Work.IO_BG1HOFS]= 12;//OBJ1
		Work.io[Work.IO_BG1HOFS]= 0;// 0 w
		Work.io[Work.IO_BG1VOFS]= 12;//OBJ2
		Work.io[Work.IO_BG1VOFS]= 0;// 0 w
		Work.io[Work.IO_BG2HOFS]= 12;//BG1
		Work.io[Work.IO_BG2HOFS]= 0;// 0 w
		Work.io[Work.IO_BG2VOFS]= 12;//BG2
		Work.io[Work.IO_BG2VOFS]= 0;// 0 w

		Work.io[Work.IO_BG3HOFS]= 0x00;//バックグラウンドスクロール
		Work.io[Work.IO_BG3HOFS]= 0x00;// 0 w
		Work.io[Work.IO_BG3VOFS]= 0x00;
		Work.io[Work.IO_BG3VOFS]= 0x00;// 0 w

		Work.io[Work.IO_BG4HOFS]=0x00;
		Work.io[Work.IO_BG4HOFS]=0x00;
		Work.io[Work.IO_BG4VOFS]=0x00;
		Work.io[Work.IO_BG4VOFS]=0x00;
		Work.io[Work.IO_VMAINC]=0x00;
		Work.io[Work.IO_VMADDL]=0x00;

		Work.io[Work.IO_VMADDH]=0x00;
		Work.io[Work.IO_M7SEL]=0x00;//ウィンドウ指定
		Work.io[Work.IO_M7A]=0x00;//ウィンドウ指定
		Work.io[Work.IO_M7A]=0x01;//ウィンドウ指定
		Work.io[Work.IO_M7B]=0x00;//ウィンドウ指定
		Work.io[Work.IO_M7B]=0x00;//ウィンドウ指定

		Work.io[Work.IO_M7C]=0x00;
		Work.io[Work.IO_M7C]=0x00;
		Work.io[Work.IO_M7D]=0x00;
		Work.io[Work.IO_M7D]=0x01;
		Work.io[Work.IO_M7X]=0x00;
		Work.io[Work.IO_M7X]=0x00;
		Work.io[Work.IO_M7Y]=0x00;
		Work.io[Work.IO_M7Y]=0x00;

		Work.io[Work.IO_CGADD]=0x00;

		Work.io[Work.IO_W12SEL]=0x00;
		Work.io[Work.IO_W34SEL]=0x03;
		Work.io[Work.IO_WOBJSEL]=0x00;
		Work.io[Work.IO_WH0]=0x00;
		Work.io[Work.IO_WH1]=0x00;
		Work.io[Work.IO_WH2]=0x00;
		Work.io[Work.IO_WH3]=0x00;
		Work.io[Work.IO_WBGLOG]=0x00;
		Work.io[Work.IO_WOBJLOG]=0x00;
		Work.io[Work.IO_TMW]=0x00;
		Work.io[Work.IO_TSW]=0x00;
		Work.io[Work.IO_CGSWSEL]=0x00;
		Work.io[Work.IO_CGADDSUB]=0x00;
		Work.io[Work.IO_TM]=0x1f;
		Work.io[Work.IO_TS]=0x1f;

		Work.io[Work.IO_COLDATA]=NEWIVENT_JOUSAN;
		Work.io[Work.IO_SETINI]=0x00;
		Work.io[Work.IO_WRIO]=NEWIVENT_DEBUG;
		Work.io[Work.IO_WRMPYA]=0x00;
		Work.io[Work.IO_WRMPYB]=0x00;
		Work.io[Work.IO_WRDIVL]=0x00;
		Work.io[Work.IO_WRDIVH]=0x00;
		Work.io[Work.IO_WRDIVB]=0x00;
		Work.io[Work.IO_HTIMEL]=0x00;
		Work.io[Work.IO_HTIMEH]=0x00;
		Work.io[Work.IO_VTIMEL]=0x00;
		Work.io[Work.IO_VTIMEH]=0x00;
		Work.io[Work.IO_MDMAEN]=0x00;
		Work.io[Work.IO_HDMAEN]=0x00;

	}

	public void cls_vram_sa()
	{
	}

  /// <summary>
  /// Runs the field frame tail: scroll registers, joystick read, an optional blocking menu pass,
  /// and the frame counter.
  /// </summary>
  public void nmi_routine()
  {
    mdma_sw=0;

	// The shake offsets are added to the map scroll values, so a shake moves BG1 and BG2 together
	// without changing the stored scroll.
	Work.io[Work.IO_BG1VOFS]=map_scrol_v+shake_bg_y;
	Work.io[Work.IO_BG2VOFS]=map_scrol_v2+shake_bg_y;
	Work.io[Work.IO_BG1HOFS]=map_scrol_h+shake_bg_x;
	Work.io[Work.IO_BG2HOFS]=map_scrol_h2+shake_bg_x;


	get_joy();
	nmi_flag=0;

    // When both timer_stop and tono_flg are 0, menu type 3 is run to completion inside this call.
    if((timer_stop==0)&&(tono_flg==0))
    {//戦闘開始かダンジョンに入ったときの処理
      	Main.menu.menu_type=3;
      	tono_routine();
    }
    main_counter++;
  }

  	/// <summary>
  	/// Initialises Main.menu and then loops on sync until it returns 0, which blocks the caller for
  	/// the whole menu.
  	/// </summary>
  	public void tono_routine()
  	{
    	Main.menu.init();

      	while (Main.menu.sync() != 0) ;
  	}

	public void move_oam_data()
	{
	}

	/// <summary>
	/// void
	///   wait_nmi()
	/// </summary>
	public void wait_nmi()
	{

		// proc_nmi selects the field (0), battle (1) or world (2) routine; any other value runs
		// none, but key repeat still updates.
		switch (proc_nmi)
		{
			case 0:
			nmi_routine();
			break;
			case 1:
			btl_nmi_routine();
			break;
			case 2:
			world_nmi_routine();
			break;
		}
		get_key_rep();
	}

	//wait_nmi の SA版
	public void wait_nmi_sa2()
	{
		// Runs one field frame without the event step. The order is input, movement, scroll and
		// people, drawing helpers, the proc_nmi routine, key repeat, then final drawing.
		drawinit();

		// Clearing human_key first lets move_human_sub_r tell an automatic move (set by
		// move_man_auto) apart from a fresh input frame.
		human_key=0;
		move_human_sub_r();
		move_own_loop();

		put_bg2_hv();
		bg_scrol_set();
		people_move();
		put_people();
		window_put();
		scrol_put();
		move_sel_anime();
		ghost_pal_change_sa();
		move_shake();

		// The proc_nmi routine runs after the scroll values for this frame have been set, so
		// nmi_routine copies the current scroll into the registers.
		switch (proc_nmi)
		{
			case 0:
			nmi_routine();
			break;
			case 1:
			btl_nmi_routine();
			break;
			case 2:
			world_nmi_routine();
			break;
		}
		get_key_rep();

		uneune_put();
		draw();
	}

	/// <summary>
	/// The same frame as wait_nmi_sa2, except that the event routine runs first.
	/// </summary>
	public void wait_nmi_sa()
	{
		drawinit();
		human_key=0;
		// Events run before input, so an event that sets man_cant_move or mess_flag blocks input
		// within the same frame.
		move_ivent_routine();
		move_human_sub_r();
		move_own_loop();

		put_bg2_hv();
		bg_scrol_set();
		people_move();
		put_people();
		window_put();
		scrol_put();
		move_sel_anime();
		ghost_pal_change_sa();
		move_shake();

		switch (proc_nmi)
		{
			case 0:
			nmi_routine();
			break;
			case 1:
			btl_nmi_routine();
			break;
			case 2:
			world_nmi_routine();
			break;
		}
		get_key_rep();

		uneune_put();
		draw();
	}

	/// <summary>
	/// Get the randam.
	/// void
	///   get_random
	/// </summary>
	public void get_randam()
	{
	}

	/// <summary>
	/// int
	///   getrnd()
	/// </summary>
	private int getrnd()
	{
	  // Returns a value offset by work_rnd[0] within a range of width work_rnd[1]-work_rnd[0]+1;
	  // for bounds 3 and 7 the width passed is 5.
	  return Sys.getRandLimit(work_rnd[1]-work_rnd[0]+1)+work_rnd[0];
	}

	/// <summary>
	/// Resets the field, movement, scroll, window and message state to its starting values, then
	/// clears the font map.
	/// </summary>
	public void initail_work()
	{
		vram_ten_sw=0;
		vram_ten_ofs=256;

		non_set_dir_flag=0;
		b_syougai_flag=0;
		syougai_check_flag=0;
		map_scrol_flag_v=0;
		map_scrol_flag_h=0;
		debug_mode=0;
		timer_stop=0;
		nobattle_mode=0;
		wind_which=0;
		nagasare_flag=0;
		fade_now=0;//ほんとなら後でつかう
		ivent_stop_flag=0;
		dash_flag=0;
		pause_sw=0;
		reset_off_flag=0;
		// With fade_in_out_flag and power_fade nonzero, fade_out_set skips its fade, while
		// fade_in_set still starts one.
		fade_in_out_flag=NEWIVENT_DEBUG;
		power_fade=NEWIVENT_DEBUG;
		fade_out_skip_flag=0;
		fade_in_skip_flag=0;
		color_counter=0;

		get_key_atai=0;
		map_scrol_flag_h=0;
		map_scrol_flag_v=0;
		ivent_sw=0;

		put_v_counter=0;
		put_h_counter=0;

		man_reg_counter[0]=0;
		man_reg_counter[1]=0;
		man_anime=0;
		man_move_flag_v=0;
		man_move_flag_h=0;
		baisoku_flag=0;
		jump_flag=0;
		man_road_sw=0;

		man_cant_move=0;

		shake_sw=0;

		directions=0;
		main_chr_no_put_flag=0;

		syoutotu_people=NEWIVENT_DEBUG;
		ivent_people=NEWIVENT_DEBUG;
		man_original_id=0;
		vehicle_flag=0;
		up_priority=0;
		shake_bg_x=0;
		shake_bg_y=0;
		shake_obj_x=0;
		shake_obj_y=0;

		shake_main_x=0;
		shake_main_y=0;

		man_map_adrs=0;
		map_scrol_add_v=0;
		map_scrol_add_h=0;
		map_scrol_add_v2=0;
		map_scrol_add_h2=0;

		chara_num=4;
		chara_num_sub=65535;
		now_font_pal=8192;

		vram_ten_ofs=256;
		message_level=0;
		vram_ten_sw=0;
		window_small_flag=0;

		mess_flag=0;

		select_count=0;
		select_switch=0;

		scrol_w_flag[0]=0;
		scrol_w_flag[1]=0;
		w_size_x[0]=0;
		w_size_x[1]=0;
		w_size_y[0]=0;
		w_size_y[1]=0;

		// The font map is cleared last, after the window and message counters are reset.
		cls_font_map();
	}
	public void ten_font_col()
	{
	}
	public void ten_pause_chr()
	{
	}

	/// <summary>
	/// get_key_rep
	/// </summary>
	public void get_key_rep()
	{
		// While the field UI is visible, pad key 10 or a select input produces a confirm press,
		// and message_touch is disarmed.
		if(is_visible_ui)
		{
			if (ui_field != null)
			{
				int input_key = ui_field.GetPadKey();
				if (input_key == 10 || ui_field.IsInputSelect())
				{
					// 0x100001 XOR 0x1 leaves 0x100000, so only the 0x100000 bit is set as the
					// synthesized press.
					joy_data[0] = 0x100001;
					joy_data[0] ^= 0x1;
				}
				message_touch = false;
			}
		}
		else
		{
			// While a message is shown, a touch release confirms only if message_touch was armed
			// and no choice is open. Arming waits for a frame with no touch at all, so a touch
			// that was already held does not confirm.
			if (message_touch && InputManager.is_touch_up() && (is_message_select == false))
			{
				joy_data[0] = 0x100001;
				joy_data[0] ^= 0x1;
			}
			if (message_touch == false && InputManager.is_touch() == false)
			{
				message_touch = true;
			}
		}
		// Key repeat: a held key is reported on its first frame, then key_is_what is 0 until
		// key_rep_cont, counting down by Sys.frametime from 400, reaches 0; after that the key is
		// reported every 120.
		if(joy_data[0]==key_is_what_sub){//前回のキー入力と同じなら
		  	key_rep_cont-=Sys.frametime;//カウント減少
				if(key_rep_cont<=0){//カウントが０になると
		    	key_rep_cont=120;//120にセット
			        key_is_what=joy_data[0];
			        key_is_what_sub=joy_data[0];
				}else{
			        key_is_what=0;
				}
	  	}else{//前回のキー入力と今回のキー入力が違っていたら
		// Any change in joy_data[0] restarts the longer initial delay.
		key_rep_cont=400;

		// If the new and the previous key share a 0x100001 bit, neither key_is_what nor
		// key_is_what_sub changes on this frame.
		if((joy_data[0]&key_is_what_sub&0x100001)==0){
		    	key_is_what=joy_data[0];
		    	key_is_what_sub=joy_data[0];
		}
	  }
	}

	/// <summary>
	/// Fades the out set.
	/// fadeを有効にして
	/// </summary>
	public void fade_out_set()
	{
		// Starts a fade-out (fade_now 16) only when neither the skip flag nor fade_in_out_flag is
		// set. Otherwise it consumes a pending skip and leaves fade_now at 0, so fade_out_sync
		// returns 0 at once.
		if(fade_out_skip_flag==0 && fade_in_out_flag==0)
		{
			fade_now=16;
			Sys.setFade(350);
		}
		else
		{
			if(fade_out_skip_flag!=0)
			{
				fade_out_skip_flag=0;
			}
			fade_now = 0;
		}
	}


	/// <summary>
	/// int
	///   fade_out_sync()
	/// </summary>
	private int fade_out_sync()
	{
	  	// Polled by the caller: while Sys.fadeflg is set, it runs a full frame and returns the
	  	// nonzero fade_now; once the fade ends it returns 0.
	  	if(Sys.fadeflg)
		{	wait_nmi_sa();	}
		else
		{
			fade_now=0;
		}

		return fade_now;
	}

	/// <summary>
	/// Fades the in set.
	/// </summary>
	public void fade_in_set()
	{
		// A pending skip is consumed first. With power_fade 0 and fade_in_out_flag set, no fade
		// runs; otherwise a fade of the opposite sign to fade_out_set starts and fade_now is 1.
		if(fade_in_skip_flag!=0)
		{
			fade_in_skip_flag=0;
			fade_now = 0;
		}
		else if(power_fade==0 && fade_in_out_flag!=0)
		{
			fade_now = 0;
		}
		else
		{
			fade_now=1;
			Sys.setFade(-350);
		}
	}

	/// <summary>
	/// int
	///   fade_in_sync()
	/// </summary>
	private int fade_in_sync()
	{
	  	// When the fade ends, the window is redrawn and power_fade is cleared, so a later
	  	// fade_in_set skips while fade_in_out_flag stays set.
	  	if(Sys.fadeflg)
		{	wait_nmi_sa();	}
		else
		{
		  	fade_now=0;
		  	window_put();
					power_fade=0;

		}
	  return fade_now;
	}

	public void fade_out()
	{
	}

	public void fade_in()
	{
	}

	/// <summary>
	/// Copies the field state into Work.partydata before saving: colour registers, map name, player
	/// id, packed position, and the vehicle slot when one is in use.
	/// </summary>
	public void set_work_save()
	{
	Work.partydata[841]=ori_coldata;
	Work.partydata[840]=ori_cgswsel;
	Work.partydata[865]=ori_cgaddsub;
	Work.partydata[1566]=map_name_number;
	Work.partydata[817]=man_id;
	// Entry 2 combines the masked low part of man_map_adrs divided by 4 with bits 8-13 of
	// man_map_adrs kept in place.
	int atai=(man_map_adrs&NEWIVENT_DEBUG)/4;
	Work.partydata[2]=atai;
	atai=man_map_adrs&(0x3f<<8);
	Work.partydata[2]|=atai;
	if(vehicle_flag!=0)
	  {
		// Each vehicle slot spans 5 entries from index 4; vehicle_flag 2 writes entries 9 and 11
		// from entries 0 and 2.
		atai=((vehicle_flag-1)*5);
		Work.partydata[4+atai]=Work.partydata[0];
		Work.partydata[4+atai+2]=Work.partydata[2];
	  }
	// The people data is written after the position so both go into the same save snapshot.
	people_data_to_savedata();
	}

	/// <summary>
	/// void
	///   debug_message_put()
	/// </summary>
	public void debug_message_put()
	{
		// Queues event 8/9 the same way as the exit and menu requests: it sets ivent_people, both
		// event numbers and then ivent_sw.
		ivent_people = NEWIVENT_DEBUG;
		ivent_no[0] = 8;
		ivent_no[1] = 9;
		ivent_sw = 1;
	}

	/// <summary>
	/// debug mode 設定
	/// </summary>
	public void set_debug_work()
	{
	}

	public void velsatec_routine_r()
	{
	  	velsatec_routine();
	}

public void velsatec_routine()
{
	// Work.sound[0] holds a command group (masked by NEWIVENT_CHECK_CONTENTS) and a low-nibble
	// argument; Work.sound[1] and Work.sound[2] are parameters.
	int sw = Work.sound[0] & NEWIVENT_CHECK_CONTENTS;
	int swl;

	//BGMをならす(又はSE)
  	if (sw == 0x10 || sw == 0x20)
    {
		// In groups 0x10 and 0x20, bit 0x8 clear plays sound[1] as BGM and records it in sound[5];
		// bit 0x8 set plays it as a sound effect with second argument 10.
		if ((Work.sound[0] & 0x8) == 0)
		{
			Sound.setBgm2 (Work.sound[1]);
			Work.sound[5] = Work.sound[1];
		}
		else
		{
			Sound.setSe (Work.sound[1],10);
		}
    }
  else if (sw == NEWIVENT_CHECK_CONTENTS)
    {
      // Argument 0 stops everything and 1 stops the BGM, and both reset sound[5]; argument 2 stops
      // only sound effects and leaves sound[5] unchanged.
      swl=Work.sound[0] & 0x0f;
      if(swl==0){
		Sound.stopAll();
		Work.sound[5] = NEWIVENT_DEBUG;
      }else if(swl==1){
		Sound.stopBgm();
		Work.sound[5] = NEWIVENT_DEBUG;
      }else if(swl==2){
     	Sound.stopSe();
      }
    }
  else if (sw == 0x80)
    {
      //bgmフェードアウト
    	swl=Work.sound[0] & 0x0f;
      if(swl==0){
  	// BGM fades start only when sound[2] is 0.
  	if(Work.sound[2]==0){//フェードアウト
       if(Work.sound[1]==0){
 	Sound.setFade( 150);
       }
       else
	       {
		 // The fade length is sound[1]*9, so 10 gives 90; a sound[1] of 0 uses 150 instead.
		 Sound.setFade(Work.sound[1]*9);
	       }
       Work.sound[5] = NEWIVENT_DEBUG;
   	}
      }else if(swl==1){
  	// Argument 1 uses the fixed length of 350, the same value fade_out_set passes to Sys.setFade.
  	if(Work.sound[2]==0){
	       Sound.setFade(350);
	       Work.sound[5]= NEWIVENT_DEBUG;
  	}
      }
    }
	return;
}

	public void pal_on()
	{
	}

	/// <summary>
	/// Clears the screen designation registers, writes two zero bytes to IO_CGDATA after setting
	/// IO_CGADD to 0, then sets IO_INIDISP to 1.
	/// </summary>
	public void pal_off()
	{
		Work.io[Work.IO_TM]=0;
		Work.io[Work.IO_TS]=0;
		Work.io[Work.IO_CGADD]=0;
		Work.io[Work.IO_CGDATA]=0;
		Work.io[Work.IO_CGDATA]=0;
		Work.io[Work.IO_INIDISP]=1;
	}

	/// <summary>
	/// マップ展開
	/// </summary>
	public void map_tenkai(int bg,int no)
	{//ダンジョン侵入処理
		// bg 0 writes into map_tenkai_data, and any other value writes into map_tenkai_data2.
		byte[] work = bg == 0 ? map_tenkai_data : map_tenkai_data2;

	  	// scrtbl holds two entries per map number, one per background layer, each selecting a
	  	// scrpack record.
	  	int	t=Main.map.scrtbl[no*2+bg];
	  	// The start of the packed data is a 24-bit value built from bytes 2 to 4 of the 4-byte
	  	// record; masked bytes 0x10, 0x02, 0x00 give 0x210.
	  	int ptr=((Main.map.scrpack[t*4+2]&NEWIVENT_DEBUG)+(Main.map.scrpack[t*4+3]&NEWIVENT_DEBUG)*0x100+(Main.map.scrpack[t*4+4]&NEWIVENT_DEBUG)*0x10000);
	  	Main.map.counter_tenkai=0;
	  	Main.map.work_b2=0;
	  	// The first two bytes of the stream are read into in_tenkai and out_tenkai, and both
	  	// decode passes receive these values.
	  	in_tenkai=Main.map.scrpack[ptr++]&NEWIVENT_DEBUG;
	  	out_tenkai=Main.map.scrpack[ptr++]&NEWIVENT_DEBUG;
	        // The first pass returns the stream position where the second pass starts, and its
	        // 0x1000 cells are copied out of Sys.tmpbuff.
	        ptr=Main.map.map_tenkai_sub(in_tenkai,out_tenkai,ptr);
	        System.Array.Copy(Sys.tmpbuff, 0, tenkai_work, 0, 0x1000);
	        // work_to_map_data has to run before the second decode, because that decode overwrites
	        // tenkai_work.
	        work_to_map_data(work);
	        // The second pass supplies the bits that hv_tenkai merges into the records already
	        // built.
	        Main.map.map_tenkai_sub(in_tenkai,out_tenkai,ptr);
	        System.Array.Copy(Sys.tmpbuff, 0, tenkai_work, 0, 0x1000);
	        // hv_tenkai ORs into byte 1 and replaces byte 2 of each record, so it depends on the
	        // records from work_to_map_data.
	        hv_tenkai(work);
	}

	/// <summary>
	/// マップ書き込みシーングラフ用
	/// </summary>
	public void map_tenkai_overwrite(int bg,int no)
	{//ダンジョン侵入処理
		byte[] work = bg == 0 ? map_tenkai_data : map_tenkai_data2;

	  	// Unlike map_tenkai, no indexes scrpack directly, with no scrtbl lookup.
	  	int ptr=((Main.map.scrpack[no*4+2]&NEWIVENT_DEBUG)+(Main.map.scrpack[no*4+3]&NEWIVENT_DEBUG)*0x100+(Main.map.scrpack[no*4+4]&NEWIVENT_DEBUG)*0x10000);
	  	Main.map.counter_tenkai=0;
	  	Main.map.work_b2=0;
	  	in_tenkai=Main.map.scrpack[ptr++]&NEWIVENT_DEBUG;
	  	out_tenkai=Main.map.scrpack[ptr++]&NEWIVENT_DEBUG;
	        ptr=Main.map.map_tenkai_sub(in_tenkai,out_tenkai,ptr);
	        // The first pass goes into tenkai_work2 and the second into tenkai_work, which is the
	        // split work_to_map_data2 expects.
	        System.Array.Copy(Sys.tmpbuff, 0, tenkai_work2, 0, 0x1000);
       	        Main.map.map_tenkai_sub(in_tenkai,out_tenkai,ptr);
	        System.Array.Copy(Sys.tmpbuff, 0, tenkai_work, 0, 0x1000);
	        // Only cells whose first-pass value is not in_tenkai are rewritten, so this layers one
	        // map over the current one.
	        work_to_map_data2(work);
	        Debug.LogWarning("map over write:"+no);
			Main.map.m_bg_map.SetMaskVisible(-2,0,false);
	}


	public void work0_to_work1()
	{
	}


	/// <summary>
	/// マップ読み込みシーングラフ用
	/// </summary>
	public void work_to_map_data2(byte[] work)
	{
		int ptr,i;
		int j;

		ptr=i=0;
	  	// Walks all 0x1000 cells, with 4 bytes per record in work.
	  	for(j=0;j<0x1000;j++)
	    {
	      	i=tenkai_work2[j]&NEWIVENT_DEBUG;
	      	// A cell equal to in_tenkai keeps its existing record, and ptr moves on by one record.
	      	if(i==in_tenkai)
			{
	        	ptr+=4;
	    }else
	      	{
		    	int t=ptr;

		    	// Builds the same area and tile value as work_to_map_data, with the low byte in
		    	// byte 0 and the high byte in byte 1.
		    	i=((tenkai_work2[j]&NEWIVENT_WORK_TO_FLG2)*4+(tenkai_work2[j]&0x7)*2);//エリア
		    	i|=(((tenkai_work2[j]&NEWIVENT_JOUSAN)+32)<<5);

		    	work[ptr++]=(byte)(i&NEWIVENT_DEBUG);
		    	work[ptr]=(byte)(i/256);

		    	i=(tenkai_work[j]<<3)&NEWIVENT_JOUSAN;
				work[ptr++]|=(byte)i;    	//Attribute1
			    i=(tenkai_work[j]<<6)&0xc0;
			    work[ptr]=(byte)((work[ptr]&0x3f)|i);	//Attribute2: bits 6-7 replaced, the occupant bits 0-5 kept
			    ptr++;

		    	// Byte 3 keeps the raw first-pass value; set_map_attributeXX then receives the
		    	// record's start offset t.
		    	work[ptr++]=(tenkai_work2[j]);
	      set_map_attributeXX(t);

	      	}
	    }
	}
	public void hv_tenkai(byte[] work)
	{
	  	int ptr;
	  	int i;
	  	int j;

	  	ptr=i=0;
	  	// Merges second-pass data into every record: (value<<3)&NEWIVENT_JOUSAN is ORed into byte
	  	// 1, and the low two bits of the value are placed in bits 6-7 of byte 2.
	  	for(j=0;j<0x1000;j++)
	    {
	      	i=((tenkai_work[j]&NEWIVENT_DEBUG)<<3)&NEWIVENT_JOUSAN;
	      	work[ptr+1]|=(byte)i;
	      	// For example, a value of 1 gives 0x40 and a value of 3 gives 0xc0; this overwrites
	      	// the whole of byte 2.
	      	i=((tenkai_work[j]&NEWIVENT_DEBUG)<<6)&0xc0;
	      	work[ptr+2]=(byte)i;
	      	ptr+=4;
	    }
	}

	public void work_to_map_data(byte[] work)
	{
	  	int ptr,i;
	  	int j;
	  	ptr=i=0;
	  	// Converts the 0x1000 first-pass cells into 4-byte records, so work must hold at least
	  	// 0x4000 bytes.
	  	for(j=0;j<0x1000;j++)
	    {
	      	i=(tenkai_work[j]&NEWIVENT_WORK_TO_FLG2)*4+(tenkai_work[j]&0x7)*2;//エリア
	      	i|=(((tenkai_work[j]&NEWIVENT_JOUSAN)+32)<<5);
	      	work[ptr++]=(byte)(i&NEWIVENT_DEBUG);
	      	work[ptr++]=(byte)(i/256);
	      	// Byte 2 is skipped here; hv_tenkai fills it in afterwards.
	      	ptr++;
	      	// Byte 3 stores the raw cell value unchanged.
	      	work[ptr++]=(tenkai_work[j]);
	    }
	}

	/// <summary>
	/// change_number_to_map
	/// void
	///   cange_number_to_map(char no)
	/// </summary>
	private int change_number_to_map(int no)
	{
		// Returns no unchanged.
		return no;
	}

	/// <summary>
	/// window_put
	/// </summary>
	public void window_put()
	{
	}

	public void ui_field_put()
	{
		//nullだった場合initializeするわけなので初回表示のみここで呼び出す
		if (ui_field == null)
		{
			ui_field = new UiField();
			ui_field.Initialize();
		}
		// Visibility follows is_visible_ui, which move_human_sub_r sets on each frame.
		ui_field.SetVisibleAll(is_visible_ui);
		ui_field.Draw();

		// Because && binds tighter than ||, the map name is hidden when either message window has
		// both a nonzero width and a nonzero height.
		if( meswin[0] != null )
		{
			//ゴールドとか名前表示してると切れるので宝箱のときに消すようにする
			if( meswin[0].w != 0
			&& meswin[0].h != 0
			|| meswin[1].w != 0
			&& meswin[1].h != 0 )
			{
				ui_field.MapNameEnableOff();
			}
		}
		ui_field.DrawPlace();
	}

	public void ui_field_input()
	{
		// The forwarding does nothing until ui_field_put has created ui_field.
		if (ui_field != null)
		{
			ui_field.PadControl();
		}
	}

	public void init_window_work()
	{
	}
	public void cls_window_d()
	{
	}
	public void normal_set_window()
	{
	  	// normal_talk uses 8 entries per direction, an offset of 4 for window 0 and 0x20 for small
	  	// windows. For example, directions 2, window 0, small gives 16+4+32 = 52.
	  	int no = directions * 8;
	  	if(wind_which==0)
	    	no +=4;
	  	if((window_small_flag&NEWIVENT_DEBUG) != 0)
	    	no +=0x20;

	  	wind_x=normal_talk[no];
	  	wind_y=normal_talk[no+1];
	  	wind_type=normal_talk[no+2];
	  	set_window();

	}
	/// <summary>
	/// set_window()
	/// void
	///   set_window
	/// </summary>
	public void set_window()
	{
		scrol_w_flag[wind_which]=0;
		cursor_x[wind_which]=0;//カーソル制御
		cursor_y[wind_which]=0;
		kaigyo_flg[wind_which]=0;
		wind_x_stok[wind_which]=wind_x;
		moji_scrol_dot[wind_which]=0;
		// type_of_wind holds 7 entries per window type, with the size at t+0/1, the content size
		// in characters at t+2/3 and the style at t+4; type 2 starts at index 14.
		int t=(wind_type&NEWIVENT_DEBUG)*7;
		w_size_x[wind_which]=type_of_wind[t+0];
		w_size_y[wind_which]=type_of_wind[t+1];
		// Character counts become pixels at 14 per column and 16 per row, so 3 rows give 48.
		w_c_size_x[wind_which]=type_of_wind[t+2]*14;
		w_c_size_y[wind_which]=type_of_wind[t+3]*16;


		// The content height passed is 4 less than the computed value, so 48 becomes 44, and the
		// window is cleared straight after set.
		meswin[wind_which].set(
			wind_x,//x,
			wind_y,//y,
			w_size_x[wind_which],//size_x,
			w_size_y[wind_which],//size_y,
			w_c_size_x[wind_which],//c_size_x,
			w_c_size_y[wind_which]-4,//c_size_y,
			type_of_wind[t+4]//wind_type,
		);
		meswin[wind_which].clear();
	}

	public void div_256()
	{
	}

	public void tenso_b_dash()
	{
	}
	public void b_dash()
	{


		// Counts equipment slots 81 to 84 with value 179 across the first partydata[24] members;
		// any match sets the bonus to 4 no matter how many were found.
		dash_bonus=0;
	  	for(int i=0;i<Work.partydata[24];i++){
	    	for( int j=0;j<4;j++)
	    	{
				if(Work.memberdata[i][81+j]==179)
				{
		  			dash_bonus++;
		  			if(Sys.DEBUG)
						Debug.Log("dash_bonus:"+dash_bonus);
				}
	    	}
	  	}

	  	if(dash_bonus!=0)
	    	dash_bonus=4;
		dash_flag=20;
	}

	/// <summary>
	/// circle_fade
	/// </summary>
	public void circle_fade()
	{
	}
	/// <summary>
	/// engine.h
	/// en_sa(char* a)
	/// </summary>
	public void en_sa()
	{
	}
	/// <summary>
	/// scrol_put
	/// </summary>
	public void scrol_put()
	{
	}
	/// <summary>
	/// cls_scrol_tbl
	/// </summary>
	public void cls_scrol_tbl()
	{
	}
	/// <summary>
	/// move_sel_anime
	/// </summary>
	public void move_sel_anime()
	{
		// Advances map animations on each field frame through wait_nmi_sa and wait_nmi_sa2.
		Main.map.anime_set();
	}
  }
