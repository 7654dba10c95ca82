public partial class Core
{

	/// <summary>
	/// Runs one frame and picks a single mode by priority: the demo effect (exdemo_flg), then
	/// battle, then the menu (tono_flg), then field events (exevt_flg), then pause. The battle,
	/// field-event and pause branches always end the frame. The demo branch always falls through to
	/// the proc[0] routine at the bottom. The menu branch falls through only on the frame that
	/// clears tono_flg, so in those cases the normal field routine still runs in the same frame.
	/// </summary>
	public void sync()
	{

		int a;
		int b, c, d;

		//--------------
		// 演出中
		//--------------
		if (exdemo_flg != 0)
		{
			// もやもやフェードイン
			if ((exdemo_flg & 1) != 0)
			{
				// 初期化
				if (exdemo_proc[1] == 0)
				{
					// Copies the saved second set of black-frame values into the live ones before
					// the map is redrawn, so the redraw uses them.
					man_black_flag = man_black_flag2;
					man_black_sel = man_black_sel2;
					// Sends map and sprite drawing to the img_g[1] surface for one redraw; the
					// setDisplay() call with no argument then restores the default target.
					Sys.setDisplay(Sys.img_g[1]);
					Main.map.Redraw(); Main.map.sync();
					Main.map.draw(-1);
					Sys.ordersprite.draw(2);
					Sys.ordersprite.draw(0);
					Sys.setDisplay();
					exdemo_proc[1] = 10;
				}
				// 動作中
				else if (exdemo_proc[1] == 10)
				{
					// The band half-height grows by 2 per frame and is capped at 8, giving 2, 4,
					// 6, 8. The reveal therefore takes four frames, and bit 1 is cleared on the
					// fourth.
					exdemo_proc[2] += 2;
					if (exdemo_proc[2] >= 8)
					{
						exdemo_proc[2] = 8;
						exdemo_flg &= ~1;
					}
					// There are 15 bands of 16 rows each, covering 240 rows. Each band copies a
					// strip centred on row a*16+8 that is 2*proc[2] tall. For example, a=0 with
					// proc[2]=4 copies rows 4..11, and at 8 each band spans its full 16 rows.
					for (a = 0; a < 15; a++)
					{
						Sys.cur_disp.drawImage(Sys.img[1], 0, a * 16 + 8 - exdemo_proc[2],
							0, a * 16 + 8 - exdemo_proc[2], 240, exdemo_proc[2] * 2);
					}
					// 終了
					if ((exdemo_flg & 1) == 0)
					{
						// Zeroing the counters makes the next effect begin in its init step.
						exdemo_proc[1] = exdemo_proc[2] = exdemo_proc[3] = 0;
					}
				}
			}
			// ウブメ登場
			else if ((exdemo_flg & 2) != 0)
			{
				// 初期化
				if (exdemo_proc[1] == 0)
				{
					a = kakudai_chr_no - 1;
					// Pure green pixels in img[1] become see-through from here on.
					Sys.img[1].setTransparentColor(DGraphics.getColorOfRGB(0, 0xFF, 0));
					Sys.img[1].setTransparentEnabled(true);
					Sys.setDisplay();
					work_a[0] += 13;
					work_b[0] += 13;
					exdemo_proc[2] = 0;
					// proc[3] is a scale percentage that starts at 100. Both the init and run
					// blocks execute in the same first frame, because the second test is a plain
					// if.
					exdemo_proc[3] = 100;
					exdemo_proc[1] = 10;
				}
				// 動作中
				if (exdemo_proc[1] == 10)
				{
					// The scale grows by 30% per frame using integer maths: 100, 130, 169, 219,
					// 284...
					exdemo_proc[3] = exdemo_proc[3] * 13 / 10;
					// The step walks through fade_tbl until it reaches a zero entry. The frame
					// that lands on the zero clears bit 2 and ends the appearance.
					if (fade_tbl[exdemo_proc[2]] != 0)
						exdemo_proc[2]++;
					else
						exdemo_flg &= ~2;
				}

				// Fills the 240x240 play area with the red intensity of the current table step.
				Sys.setColor(fade_tbl[exdemo_proc[2]], 0, 0);
				Sys.fillRect(0, 0, 240, 240);

				// ウブメ ウブメ ウブメ ウブメ
				if ((exdemo_flg & 2) != 0)
				{
					a = kakudai_chr_no - 1;
					// Draws only when kakudai_chr_no-1 is a valid index and neither field of that
					// person is 0xFF.
					if (a >= 0 && people[a].people_obj_no != 0xFF && people[a].people_condition != 0xFF)
					{
						a = exdemo_proc[3];
						// Opacity starts falling at the third step, by 15 per step. For example,
						// step 6 gives d=60 and up2=195. From step 19 onwards d is clamped to 255,
						// which makes up2 zero.
						b = 64; c = 64; d = exdemo_proc[2] - 2; d *= 15; int up;
						byte up2 = 255;
						if (d > 0)
						{
							if (d > 255) d = 255;
							Sys.setAlpha(255 - d);
							up2 = (byte)(255 - d);
						}
						Sys.setAlpha(255);

						// Covers the 960x540 view in the table's red, with the same fading alpha
						// that is applied to the sprite.
						GS.FillRect(0.0f, 0.0f, 8000, 960.0f, 540.0f, new UnityEngine.Color32((byte)fade_tbl[exdemo_proc[2]], 0, 0, up2));

						Sys.ordersprite.clear(false);
						put_people_chara2(kakudai_chr_no - 1);
						// f is proc[3]/100, so it starts at 1.0, then 1.3, then 1.69. SetScale
						// therefore receives 0 on the first frame and grows from there.
						float f = (float)exdemo_proc[3] / 100.0f;
						Sys.spr[kakudai_chr_no].m_scl = 2.25f + f;
						Sys.spr[kakudai_chr_no].alpha = up2;
						Sys.spr[kakudai_chr_no].SetScale(f - 1.0f);
						Sys.ordersprite.draw(32769);
					}
				}
				else
				{
					// When bit 2 is cleared, the counters are zeroed and a fade is started.
					exdemo_proc[1] = exdemo_proc[2] = exdemo_proc[3] = 0;
					Sys.setFade(1);
				}
			}
		}
		//----------
		// 戦闘処理
		//----------
		else if (battle_flg != 0)
		{
			// battle_proc[1] steps through 0, 10, 100, 110 and 200. If the low nibble of
			// partydata[134] is nonzero, the code jumps straight to the cleanup at 200 without
			// starting a battle.
			if (battle_proc[1] == 0)
			{
				if ((Work.partydata[134] & 0xf) != 0)
				{
					battle_proc[1] = 200;
				}
				else
				{
					Sys.setSoftLabel(0, -1);
					Sys.setSoftLabel(1, -1);
					battle_proc[1] = 10;
				}
			}
			else if (battle_proc[1] == 10)
			{
				// This state only spends one frame before the battle is set up.
				battle_proc[1] = 100;
			}
			// 戦闘中
			else if (battle_proc[1] == 100)
			{
				// Setup waits for any running fade. battle_back is taken from the low 5 bits of
				// work_l[1], which get_people_attribute fills after work_a[0] is set to
				// man_map_adrs.
				if (!Sys.fadeflg)
				{
					work_a[0] = man_map_adrs;
					get_people_attribute();
					Main.battle.battle_back = work_l[1] & 31;
					Main.battle.init();
					battle_proc[1] = 110;
				}
			}
			else if (battle_proc[1] == 110)
			{
				// Battle sync returning 0 means the battle has finished.
				if (Main.battle.sync() == 0)
				{
					battle_proc[1] = 200;
				}
			}
			else if (battle_proc[1] == 200)
			{
				// Destroys the battle first, then rebuilds the field screen at full brightness.
				Main.battle.dest();

				power_fade = 255;
				attribute_check_flag = 0;
				once_make_screen2();
				Main.map.Redraw();
				fade_now = 1;
				attribute_check_flag = 0;
				// Collapses both message windows if a message was open, so they are not drawn over
				// the rebuilt screen.
				if (mess_flag == 1)
				{
					meswin[0].w = 0;
					w_size_y[0] = 0;
					meswin[1].w = 0;
					w_size_y[1] = 0;
				}
				// While flag 73 is zero, event 8/5 is queued to run next.
				if (get_flag_atai(73) == 0)
				{
					ivent_no[0] = 8;
					ivent_no[1] = 5; // アーカム城到着演出
					ivent_sw = 1;
				}
				// Releases the movement lock and clears the pad data, so input held during the
				// battle does not carry over into the field.
				man_cant_move = 0;
				battle_flg = 0;
				joy_data[0] = 0;
				joy_data[1] = 0;
				key_is_what = 0;
			}
			return;
		}
		//--------------
		// 当おじメニュー中
		//--------------
		else if (tono_flg != 0)
		{
			// All listed kinds share one three-stage machine on tono_proc[1]: 0 fades out, 10 runs
			// the menu, and 20 fades back in and finishes.
			switch (tono_proc[0])
			{
				case 0://メニュー呼び出し
				case 2://指輪メニュー呼出
				case 5://ウートゥムメニュー呼出
				case 13:
				case 27:
				case 29:
				case 30:
				case 31:
				case 32:
				case 14://ウートゥムメニューを返事を作る為だけに呼ぶ用
				case 17:
					if (tono_proc[1] == 0)
					{
						// Kinds 13 and 29 to 32 open the menu without fading out first.
						if (tono_proc[0] == 13 || (tono_proc[0] >= 29 && tono_proc[0] <= 32))
						{
							tono_proc[1] = 10;
						}
						else if (fade_out_sync() == 0)
						{
							if (mess_flag == 1)
							{
								meswin[0].w = 0;
								w_size_y[0] = 0;
								meswin[1].w = 0;
								w_size_y[1] = 0;
							}
							tono_proc[1] = 10;
						}
					}
					else if (tono_proc[1] == 10)
					{
						if (Main.menu.sync() == 0)
						{
							// A reset requested from the menu takes priority over all end
							// handling.
							if (reset_flg != 0) { reset(); return; }
							// While field event 3 is active, the menu ends at once, with no
							// call_menu_end and no fade-in. Control returns to that event's
							// handler.
							if (exevt_proc[0] == 3 && exevt_flg != 0)
							{
								tono_flg = 0;
							}
							else
							{
								call_menu_end();
								tono_proc[1] = 20;
								Main.map.Redraw();
								// tono_proc[2] holds a pending BGM number. It is played once and
								// then zeroed.
								if (tono_proc[2] != 0)
								{
									Sound.setBgm(tono_proc[2]);
									tono_proc[2] = 0;
								}
							}
						}
					}
					else if (tono_proc[1] == 20)
					{
						if (fade_in_sync() == 0)
						{
							if (tono_proc[0] == 0)
							{
								//指輪終了時に３文字目の'亖'を表示する
								call_menu_end2();
							}
							else if (tono_proc[0] == 2 || tono_proc[0] == 13 ||
								tono_proc[0] == 27)
							{
								once_make_screen_end();
								// The message script only moves forward when a message is active.
								if (mess_flag == 1) increment_adrs();
							}
							else if (tono_proc[0] >= 29 && tono_proc[0] <= 32)
							{
								// Kinds 29 to 32 rebuild the screen, unlock movement and always
								// move the script forward.
								power_fade = 255;
								once_make_screen2();
								man_cant_move = 0;
								increment_adrs();
							}
							else
							{
								once_make_screen_end();
								set_mans_speed();
								if (mess_flag == 1) increment_adrs();
							}
							if (tono_proc[0] == 5 || tono_proc[0] == 17)
							{
								// For kinds 5 and 17, partydata[150] is zeroed and man_move_timing
								// is set to 255. This happens only when item_have_chk does not
								// return 1, partydata[150] is nonzero and the timing is not
								// already 255.
								Main.menu.mwk1 = 240;
								if (Main.menu.item_have_chk() != 1 &&
									Work.partydata[150] != 0 && man_move_timing != 255)
								{
									Work.partydata[150] = 0;
									man_move_timing = 255;
								}
							}
							tono_flg = 0;
						}
					}
					break;
			}
			// While the menu is still active the frame stops here. On the frame that clears
			// tono_flg, control continues into the field routine below.
			if (tono_flg != 0) return;
		}
		//--------------
		// 擬似フィールドイベント動作処理
		//--------------
		else if (exevt_flg != 0)
		{
			switch (exevt_proc[0])
			{
				case 0:
				case 1:
				case 2:
				case 3://当おじキー・指輪キー
					// Kinds 0 to 3 share the same map-selection handler.
					select_chiikimap();
					break;

				case 16:
					if (exevt_proc[1] == 0)
					{
						// Kind 16 starts a long fade and then counts une_counter up each frame
						// until the fade ends. While this kind is active, drawMap skips the
						// background redraw.
						Sys.setFade(1000);
						exevt_proc[1] = 10;
						wait_nmi_sa();
					}
					else if (exevt_proc[1] == 10)
					{
						une_counter[0]++;
						if (!Sys.fadeflg) { exevt_flg = 0; }
						else { wait_nmi_sa(); }
					}
					break;

				case 18:
					if (exevt_proc[1] == 0)
					{
						// proc[2] moves by 26 per frame. It first passes 240 on the tenth frame
						// (260) and is clamped, and then the ending fade starts.
						exevt_proc[2] += 26;
						if (exevt_proc[2] > 240)
						{
							Sys.setFade(32);
							exevt_proc[2] = 240;
							exevt_proc[1] = 10;
						}
					}
					else if (exevt_proc[1] == 10)
					{
						if (!Sys.fadeflg) { exevt_flg = 0; }
					}
					break;

				case 17:
					if (exevt_proc[1] == 0)
					{
						// At 27 per frame, proc[2] first passes 200 on the eighth frame (216).
						exevt_proc[2] += 27;
						if (exevt_proc[2] > 200)
						{
							Sys.setFade(32);
							exevt_proc[2] = 200;
							exevt_proc[1] = 10;
						}
						d = 200 - exevt_proc[2];
						if (d <= 120)
						{
						}
					}
					else if (exevt_proc[1] == 10)
					{
						if (!Sys.fadeflg) { exevt_flg = 0; }
					}
					break;

				case 19:
					// Shifts columns 24..119 left by 24 and columns 120..215 right by 24, then
					// blacks out columns 96..143. Repeated every frame, this splits the picture
					// apart from the centre.
					Sys.cur_disp.copyArea(24, 0, 96, 240, -24, 0);
					Sys.cur_disp.copyArea(120, 0, 96, 240, 24, 0);
					Sys.setColor(0, 0, 0);
					Sys.fillRect(96, 0, 48, 240);

					if (exevt_proc[1] == 0)
					{
						Sys.setFade(96 * 8);
						exevt_proc[1] = 10;
					}
					else if (exevt_proc[1] == 10)
					{
						if (!Sys.fadeflg) { exevt_flg = 0; }
					}
					break;

				// 最終決戦
				case 32:
					last_btl_ivent();
					break;
				// 民家から移動（なめこ付き）
				case 48:
					move_renzoku();
					break;
				// 移動停止演出
				case 49:
					stop_sel_anime();
					break;
				// 主人公の光
				case 64:
					put_hikari();
					break;
				// ブラックフレーム緩和で移動
				case 65:
					put_gekkou();
					break;
			}
			return;
		}
		//--------------
		// ポーズ中
		//--------------
		else if (pause_flg != 0)
		{
			// Pause draws the field without moving anyone. It ends on a "stop" touch release or
			// when bit 256 of key[1] is set.
			drawinit();

			put_people();
			ui_field_put();
			draw();

			string up = InputManager.get_button_name_touch_up(0);
			if (up == "stop" || (Sys.key[1] & 256) != 0)
			{
				pause_flg = 0;
				ui_field.ChangeTexturePause(0);
			}
			return;
		}
		// When startup calls proc_change(1,1), the field routine runs in the same frame rather
		// than waiting for the next one.
		if (proc[0] == 0)
		{
			first_routine();
			// 世界没トップ様
			if (proc[0] == 1) opening_sa();
		}
		// 世界没トップ様
		else if (proc[0] == 1)
		{
			opening_sa();
		}
	}

	/// <summary>
	/// Move data comes from one of two tables. The primary table is used when there is no second
	/// offset, or when the low byte is below 240 or at least 0xFD. Values 240..252 use the
	/// secondary table.
	/// </summary>
	private int get_move_data(int no, int ofs)
	{
		if (move_data2_offset == 0xFF || (no & 0xFF) < 240 || (no & 0xFF) >= 0xFD)
		{
			// The primary table begins with 16-bit little-endian entries, minus 0x2D06, that index
			// the same table. For example, bytes 0x10 and 0x2E give 0x2E10-0x2D06 = 266.
			int addr = (move_data_tbl[no * 2] & 0xFF) + (move_data_tbl[no * 2 + 1] & 0xFF) * 256;
			addr -= 0x2D06;
			// Entry 173 always reads from its own array, ignoring the computed address.
			if (no == 173) return m_move_data_173[ofs];
			return move_data_tbl[addr + ofs] & 0xFF;
		}
		else
		{
			no &= 0xFF;
			// Each secondary entry is 16 bytes long. For example, no=242 with ofs=3 reads index
			// 35.
			return move_data_tbl2[(no - 240) * 16 + ofs] & 0xFF;
		}
	}

	/**
	 *	起動ルーチン
	 */
	public void first_routine()
	{
		// This is a startup state machine on proc[1]. Each init state uses goto to enter its wait
		// state in the same frame.
		switch (proc[1])
		{
			// 全初期化
			case 0:
				Sys.clearFade();
				Sound.stopAll();
				Work.io[0] = 0x80;
				inidisp_now = 0x80;
				Work.io[72] = 0;
				Work.io[84] = 0;
				Work.io[83] = 0;
				vram_ten_sw = 0;
				mdma_sw = 0;
				hdma_sw = 0;
				Work.io[85] = 1;
				proc_nmi = 0;				//[ｎｍｉ]

				Work.partydata[679] = 0;
				Work.partydata[678] = 1;
				{
					// reset_flg is read and cleared. A value of 2 goes to the title, LOGO_SKIP
					// goes to game start, and otherwise the 101 menu is shown first.
					int a = reset_flg;
					reset_flg = 0;
					if (a == 2) proc[1] = 100;
					else if (Sys.LOGO_SKIP) proc[1] = 120;
					else
					{
						proc[1] = 11;
						goto case 11;
					}
				}
				break;

			//-------------
			// サウンドテスト
			//-------------
			case 5:
				Sys.setSoftLabel(0, -1);
				Sys.setSoftLabel(1, -1);

				Main.menu.menu_type = EXEVT_sen_fade_out;
				Main.menu.init();
				proc[1] = 10;
                goto case 10;

			case 10:
				// When this menu ends, menu_io[0] equal to 0 leads to the new-game demo and any
				// other value leads to the title.
				if (Main.menu.sync() == 0)
				{
					// サウンドテスト->ゲームスタート
					if (Main.menu.menu_io[0] == 0)
						proc[1] = 20;
					// サウンドテスト->サウンドテスト
					else
						proc[1] = 100;
				}
				break;

			//-------------
			// オンカセットコーナー
			//-------------
			case 11:
				Main.menu.menu_type = 101;
				Main.menu.menu_io[0] = 0;
				Main.menu.menu_io[1] = 0;
				Main.menu.init();
				proc[1] = 12;
                goto case 12;

			case 12:
				if (Main.menu.sync() == 0)
				{
					proc[1] = 5;
					goto case 5;
				}
				break;

			//-------------
			// ニューゲーム開始デモ
			//-------------
			case 20:
				// This sets up the world the same way as case 120, but also marks a demo
				// (demo_flag 1) and queues event 8/4.
				proc_nmi = 0;			//[ｎｍｉ]
				demo_flag = 1;
				initail_work();
				init_outlaw();	//罪人設定フラグ他をクリアする
				first_aid();	//救護室の女の子と窓を第１状態にする。
				ten_pause_chr();
				cls_window_d();
				cls_scrol_tbl();	//マップスクロールテーブルをクリア
				inidisp_now = 0;	//PPU5・黒
				pal_off();
				nmi_on();			//[ｎｍｉ]
				fade_in_out_flag = 255;
				power_fade = 255;
				work_a[0] = 0x3FF;
				ivent_sw = 1;
				ivent_no[0] = 8;
				ivent_no[1] = 4;
				man_cant_move++;
				fade_out_skip_flag++;
				map_jump_set();
				proc[1] = 21;
                goto case 21;

			case 21:
				if (fade_out_sync() == 0)
				{
					//---------------------
					// マップを再描画
					//---------------------
					jump_here_on_2();
					proc[1] = 22;
				}
				break;

			case 22:
				drawinit();
				meswin[0].w = 0;
				w_size_y[0] = 0;
				meswin[1].w = 0;
				w_size_y[1] = 0;
				map_scrol_init();
				map_screen_set_up();
				map_screen_set_up_sc2();
				work_a[0] = man_map_adrs;
				get_people_attribute();
				put_door_front_write(work_l[1]);
				people_move();
				put_people();
				fade_in_set();
				proc[1] = 23;
                goto case 23;

			case 23:
				if (fade_in_sync() == 0)
				{
					man_cant_move = 0;
					mapchgflg = 0;
					proc[1] = 25;
					proc[2] = 0;
				}
				// Enters case 25 even while the fade-in is still running, so the field routine
				// runs during the fade. proc[2] is reset once the fade has finished.
				goto case 25;

			case 25:
				{
					// opening_sa returns 1 when demo_flag has become 2, and 2 on menu input
					// 0x100001. Both paths end at the title.
					int status = opening_sa();
					if (status == 1)
					{
						//オートセーブ
						Main.menu.menu_type = 23;
						Main.menu.init();
						proc[1] = 30;
					}
					else if (status == 2)
					{
						//戦闘中断、オープニングへ
						Sys.clearFade();
						Sound.clearFade();
						proc[1] = 100;
					}
				}
				break;

			case 30:
				if (Main.menu.sync() == 0)
				{
					proc[1] = 100;
				}
				break;

			//-------------
			// タイトル画面
			//-------------
			case 100:
				drawinit();
				Sound.setBgm(16);
				Main.menu.menu_type = 22;
				Main.menu.menu_io[0] = 0;
				Main.menu.menu_io[1] = 0;
				Main.menu.init();
				proc[1] = 110;
                goto case 110;

			case 110:
				if (Main.menu.sync() == 0)
				{
					// A menu_io[0] of 2 returns to case 5; any other result starts the game at
					// case 120.
					demo_flag = 0;
					// CONTINUE
					if (Main.menu.menu_io[0] == 2)
						proc[1] = 5;
					// リセットで復帰
					else
						proc[1] = 120;
				}
				break;

			//-------------
			// ゲームスタート
			//-------------
			case 120:
				proc_nmi = 0;			//[ｎｍｉ]
				initail_work();
				init_outlaw();			//罪人設定フラグ他をクリアする
				first_aid();			//救護室の女の子と窓を第１状態にする。
				ten_pause_chr();
				cls_window_d();
				cls_scrol_tbl();		//マップスクロールテーブルをクリア
				inidisp_now = 0;		//PPU5・黒
				pal_off();
				nmi_on();				//[ｎｍｉ]
				fade_in_out_flag = 255;
				power_fade = 255;
				// There are three start points. LOGO_SKIP uses 0x1FFE. Otherwise menu_io[0] equal
				// to 0 uses 0x3FF and queues event 8/0, and any other value uses 0x1FFC.
				if (Sys.LOGO_SKIP) work_a[0] = 0x1FFE;
				else if (Main.menu.menu_io[0] == 0)
				{
					work_a[0] = 0x3FF;
					ivent_sw = 1;
					ivent_no[0] = 8;
					ivent_no[1] = 0;
				}
				else
				{
					// ゲームで使用する修道院の曲を流している状態で
					// 別のファイルのBGMを再生すると、共有しているデータを
					// 使っているため修道院の曲に戻ってしまう為、
					// 曲の変わり目の為の音をならす
					Work.sound[0] = 240;
					velsatec_routine_r();
					// ゲーム開始時
					work_a[0] = 0x1FFC;
				}
				man_cant_move = 1;
				fade_out_skip_flag = 1;
				map_jump_set();
				proc[1] = 130;
                goto case 130;

			case 130:
				if (fade_out_sync() == 0)
				{
					//---------------------
					// マップを再描画
					//---------------------
					jump_here_on_2();
					// The loading indicator stays on until the background map finishes loading in
					// case 139.
					GameMain.DispNowLoading(true);
					proc[1] = 139;
				}
				break;

			case 139:
				if (Main.map.m_bg_map.LoadSync())
				{
					GameMain.DispNowLoading(false);
					proc[1] = 140;
				}
				break;

			case 140:
				//大地図
				Work.sound[1] = Work.partydata[679];
				Work.sound[2] = 0xFF;//世界没BGM音声データあるけどなし
				Work.sound[0] = 16;
				velsatec_routine_r();

				Work.sound[0] = 130;//世界没BGM音声データ
				Work.sound[1] = 0x00;
				Work.sound[2] = 0xFF;//なしなので音声Off
				velsatec_routine_r();

				// Same screen rebuild as case 22: clear the windows, set up scrolling and both
				// screens, then place doors and people before fading in.
				drawinit();
				meswin[0].w = 0;
				w_size_y[0] = 0;
				meswin[1].w = 0;
				w_size_y[1] = 0;
				map_scrol_init();
				map_screen_set_up();
				map_screen_set_up_sc2();
				work_a[0] = man_map_adrs;
				get_people_attribute();
				put_door_front_write(work_l[1]);
				people_move();
				put_people();
				fade_in_set();
				proc[1] = 150;
                goto case 150;

			case 150:
				if (fade_in_sync() == 0)
				{
					man_cant_move = 0;
					mapchgflg = 0;
					// Switches to the field routine; sync calls opening_sa in the same frame when
					// proc[0] becomes 1.
					proc_change(1, 1);
				}
				break;
		}
	}

	/// <summary>
	/// Runs one field frame. The return value is 0, except in startup mode (proc[0]==0), where 1
	/// means an event battle and 2 means the player quit.
	/// </summary>
	private int opening_sa()
	{
		ui_field_input();

		#region オートセーブ/セレクト

		//マップイベントを優先するものはOFF（ステータスにはブロック）
		if (proc[0] == 0)
		{
			Sys.setSoftLabel(0, -1);
			Sys.setSoftLabel(1, -1);
		}
		else
		{
			// OR-ing the flags is nonzero if any one is set. Soft labels are set only when all of
			// them are zero and are otherwise left unchanged.
			int and_ = ivent_sw;
			and_ |= mess_flag;
			and_ |= ivent_stop_flag;
			and_ |= man_cant_move;
			and_ |= map_scrol_flag_v;
			and_ |= map_scrol_flag_h;
			and_ |= man_road_sw;
			and_ |= man_move_wait;
			if (and_ == 0)
			{
				Sys.setSoftLabel(0, getMapSoftLabel());
				Sys.setSoftLabel(1, 5);//交代ダッシュ
			}
		}
		#endregion
		drawinit();

		switch (proc[2])
		{
			// Looks for events first. If a mode is started, one frame is drawn and proc[2] stays
			// 0. Otherwise this falls into case 10 in the same frame.
			case 0:
				human_key = 0x0000;
				search_ivent();
				move_ivent_routine();
				if (exevt_flg != 0 || battle_flg != 0 || tono_flg != 0 || exdemo_flg != 0)
				{
					if ((exdemo_flg & 2) == 0)
					{
						put_people();
						ui_field_put();
						draw();
					}
				}
				else goto case 10;
				break;

			case 10:
				//-----------------
				// マップ切り替わり
				//-----------------
				if (mapchgflg == 1)
				{
					// mapchgflg stages: 1 waits for fade-out, 2 jumps and shows loading, 3 polls
					// the load, and 4 waits for fade-in. When fade_in_skip_flag is set, stage 1
					// does the jump itself and goes straight to 4.
					proc[2] = 10;
					//フェードが終ったあとにジャンプが発生する.
					//こうしないとフェードが始まる前に
					//マップのオブジェクトが消えてしまう。
					if (fade_out_sync() == 0)
					{
						if (fade_in_skip_flag != 0)
						{
							this_ivent_j2();
							Main.map.m_bg_map.WaitLoad();
							fade_in_set();
							wait_nmi_sa();
							mapchgflg = 4;
						}
						else
						{
							clearSdImage();
							Main.map.m_bg_map.Term();
							mapchgflg = 2;
						}
					}
				}
				else if (mapchgflg == 2)
				{
					GameMain.DispNowLoading(true);
					this_ivent_j2();
					mapchgflg++;
				}
				else if (mapchgflg == 3)
				{
					if (Main.map.m_bg_map.LoadSync())
					{
						fade_in_set();
						mapchgflg++;
						GameMain.DispNowLoading(false);
					}
				}
				else
				{
					if (mapchgflg == 4)
					{
						if (fade_in_sync() == 0)
						{
							man_cant_move = 0;
							mapchgflg = 0;
							proc[2] = 0;

							// Autosave is armed with no wait, so it fires on the first field frame
							// with the UI visible.
							AutoSave.m_IsAutoSave = true;
							AutoSave.m_Wait = 0;
						}
						else break;
					}

					//-----------------
					// 人間移動処理
					//-----------------
					move_human_sub_r();

					// Startup mode can leave opening_sa early, before the player moves or anything
					// is drawn.
					if (proc[0] == 0)
					{
						//ＥＶ戦闘
						if (demo_flag == 2) { return 1; }
						//セレクト中断
						if (InputManager.GetMenuInput(false) == 0x100001)
						{
							return 2;
						}
					}
					// The mode flags are checked again after people have moved. If any is set,
					// only a redraw happens this frame.
					if (exevt_flg != 0 || battle_flg != 0 || tono_flg != 0 || exdemo_flg != 0)
					{
						if ((exdemo_flg & 2) == 0)
						{
							put_people();
							ui_field_put();
							draw();
						}
					}
					else
					{
						//-----------------
						// 主人公SA
						//-----------------
						move_own_loop();

						//-----------------
						// 取扱い注意バグ対策
						//-----------------
						put_bg2_hv();

						//-----------------
						// 修道院のなめこ。
						//-----------------
						move_sel_anime();

						//-----------------
						// 戦士の黄泉帰り
						//-----------------
						ghost_pal_change_sa();

						//-----------------
						// マップスクロール
						//-----------------
						bg_scrol_set();

						//-----------
						// 人間移動処理
						//-----------
						people_move();
						put_people(); //人キャラクタ設定

						move_shake();
						wait_nmi(); //nmi割り込みの終了を待つ
						uneune_put();
						message_lop();
						scrol_put();//スクロールテーブル更新
						window_put();

						ui_field_put();
						draw();

						//----------------------
						// オートセーブ
						//----------------------
						if (AutoSave.m_IsAutoSave)
						{
							// The wait counts down each frame. The save happens once the wait is
							// zero and the UI is visible; until then it stays armed.
							if (0 < AutoSave.m_Wait)
							{
								AutoSave.m_Wait--;
							}
							if (AutoSave.m_Wait == 0 && is_visible_ui)
							{
								AutoSave.save();
								AutoSave.m_IsAutoSave = false;
								AutoSave.m_Wait = 0;
							}
						}
					}
				}
				break;
		}

		// A reset raised during the frame is applied after drawing.
		if (reset_flg != 0) { reset(); }
		return 0;
	}

	/** リセット処理*/
	public void reset()
	{
		// Clears every mode flag and all proc stages so the next sync restarts at first_routine
		// case 0. reset_flg is left set here, and case 0 reads it to decide where to go.
		joy_data[0] = 0;
		joy_data[1] = 0;
		Sound.stopAll();
		mapchgflg = 0;
		pauseflg = 0;
		waitflg = 0;
		tono_flg = 0;
		battle_flg = 0;
		exevt_flg = 0;
		exdemo_flg = 0;
		message_proc[0] = 0;
		message_proc[1] = 0;
		proc_nmi = -1;//[ｎｍｉ]リセットしてた
		proc[0] = 0;
		proc[1] = 0;
		proc[2] = 0;
		proc[3] = 0;
		clearSdImage();
	}

	public int getMapSoftLabel()
	{
		// n1 is the low byte and n2 the high byte; 0xFFFF means no exit. The result is 12, 10 or
		// -1, and cases that break fall through to -1.
		int n1 = exit_ivent & 0xFF;
		int n2 = exit_ivent >> 8 & 0xFF;
		if (exit_ivent != 0xFFFF)
		{
			if (n1 >= 16 && n1 <= 21) return 12;
			if (n1 == 31 && n2 >= 252 && n2 <= 0xFF) return 12;
			if (n1 == 26) return 10;
			if (n1 >= 0 && n1 <= 11)
			{
				// The key puts n1 above n2. For example, n1=4 with n2=0x97 gives 0x497.
				switch (n1 << 8 | n2)
				{
					case 0x195: return 12;
					case 0x404: if (!gameFlgCheck(0x80, 0xEE)) return 10;
						return -1;
					case 0x436: return 12;
					case 0x439: return 12;
					case 0x490:
						return 12;
					case 0x497:
						// カジノ待ち合い部屋左下扉
						if (gameFlgCheck(0xB0, 0x99)) return 12;
						if (gameFlgCheck(0xB1, 0x0)) return 12;
						if (gameFlgCheck(0xB1, 0x11)) return 12;
						if (gameFlgCheck(0xB1, 0x22)) return 12;//剣
						if (gameFlgCheck(0xB1, 0x33)) return 12;
						if (gameFlgCheck(0xB1, 0x44)) return 12;
						if (gameFlgCheck(0xB1, 0xAF)) return 12;
						return 12;
					case 0x48F:
						return 12;
					case 0x49F:
						return 12;
					case 0x4A0:
						return 12;
					case 0x4C7: return 12;
					//黒曜宮@エルロン
					case 0x57F:
						if (!gameFlgCheck(0x7B, 0x03)) return 10;
						break;
					//バハムーツ酒場
					case 0x5A0:
						if (!gameFlgCheck(0x8D, 0x11)) return 12;
						break;
				}
			}
		}
		return -1;
	}
	/*trueがフラグ成立。ここで[
	false がフラグ未成立*/
	private bool gameFlgCheck(int flgid, int param)
	{
		int n1;
		int n2;

		// param packs a range: the high nibble is the lower bound and the low nibble is the upper
		// bound, both inclusive. For example, 0x99 accepts only 9, 0x03 accepts 0..3 and 0xAF
		// accepts 10..15.
		n1 = get_flag_atai(flgid & 0xFF);
		n2 = param & 0xFF;

		int n3 = (n2 & 15) + 1;
		n2 /= 16;

		if (n1 < n2 || n1 >= n3) return false;
		return true;
	}

    /** 画面を描く */
	public void drawinit()
	{
		// Empties the sprite order list so each frame re-adds its sprites.
		Sys.ordersprite.clear(false);
		if (sdimgreset != 0) { clearSdImage(); }

		int up;
    }
	/** マップ・メッセージを描く */
	public void draw()
	{
		// Nothing is drawn on map 430 during the ending.
		if (endingflg != 0 && Main.map.mapno == 430) { return; }

		// Both layers get the shake offset and are raised by 20 pixels.
		Main.map.mapx[0] = map_scrol_h + shake_bg_x;
		Main.map.mapy[0] = map_scrol_v + shake_bg_y - 12 - 8;
		Main.map.mapx[1] = map_scrol_h2 + shake_bg_x;
		Main.map.mapy[1] = map_scrol_v2 + shake_bg_y - 12 - 8;
		Main.map.sync();
		Main.map.anime();
		// Draw order is map, effect 3, sprite layers 2 then 0, effect 19, dash gauge, and last the
		// message windows so they sit on top.
		drawMap();
		drawMapEffect(3);
		Sys.ordersprite.draw(2);
		Sys.ordersprite.draw(0);
		drawMapEffect(19);//エフェクトトリックで置いた光とかの部分消しイベント用
		drawDash();//ダッシュゲージを描写
		meswin[0].draw();
		meswin[1].draw();

		if (Sys.DEBUGMODE && Sys.checkKey(0, 1))
		{
			Main.map.drawChip();
		}
	}
	/** マップのみ */
	public void drawMap()
	{
		// The background is not redrawn during field event 16 or while uneune_switch is 1 or 2.
		if (exevt_flg == 0 || exevt_proc[0] != 16)
		{
			//揺れイベント中はBGを再描写しない
			if (uneune_switch == 1) { }
			else if (uneune_switch == 2) { }
			else
			{
				Main.map.draw(-1);
			}
		}

		if (map_loop_flag == 0)
		{
			Main.map.m_bg_map.m_loop = false;
			if (Main.map.m_bg_map.m_map_no == Core.MAP_ADJ_Y)//修道院
			{
				// Special objects on this map are set up again on every frame drawn.
				Main.map.m_bg_map.SpecialObjectInit(people);
			}
		}
		else
		{
			if (Main.map.m_bg_map.m_map_no == 457)//魔界ジャーナル
			{
				// Values of 512 and above are shifted down by 1024. For example, 600 becomes -424.
				if (gamen_x >= 512)
				{
					bg_gamen_x = (gamen_x - 1024);
				}
				else
				{
					bg_gamen_x = (gamen_x);
				}
				Main.map.m_bg_map.m_loop = true;
			}
			if (Main.map.m_bg_map.m_map_no == 322)//マスターズギルド1F
			{
				bg_gamen_x = (gamen_x);
				bg_gamen_y = (gamen_y);
				Main.map.m_bg_map.m_loop = true;
			}
			if (Main.map.m_bg_map.m_map_no == 464)//ウーリディラ
			{
				bg_gamen_x = (gamen_x);
				Main.map.m_bg_map.m_loop = true;
			}
			if (Main.map.m_bg_map.m_map_no == 115)//イスラ
			{
				Main.map.m_bg_map.m_loop = true;

				int up, uv, uaa, uab;
				// Converts to 16-pixel tiles plus 7, wrapped to the range 0..63. For example,
				// gamen_x 400 gives 32.
				int tmpraw = (Main.core.gamen_x / 16 + 7) & 63;
				int tmpcol = (Main.core.gamen_y / 16 + 7) & 63;

				bool move = false;

				if ((tmpcol >= 12 && tmpcol <= 63) || (tmpraw >= 32 && tmpcol <= 7))
				{
					move = true;
					Main.map.m_bg_map.set_mask_visible("mask2", true, false, 2810);
				}
				else
				{
					Main.map.m_bg_map.set_mask_visible("mask2", false, false, 2810);
				}
				if ((tmpcol >= 58 && tmpcol <= 63 && tmpraw <= 25) || ((tmpraw >= 24 && tmpcol <= 12) || (tmpraw >= 29 && bg_gamen_y >= 1112)))
				{
					Main.map.m_bg_map.set_mask_visible("mask1", true, false, 2810);
				}
				else
				{
					Main.map.m_bg_map.set_mask_visible("mask1", false, false, 2810);
				}
			}
		}

		// Scales by 36/16 (2.25) after a 112 offset. With a zero position and no shake, bx is
		// 20+252=272 and by is -25+252=227.
		int bx = 20 + (bg_gamen_x + 112 + shake_bg_x) * 36 / 16;
		int by = -25 + (bg_gamen_y + 112 + shake_bg_y) * 36 / 16;

        // The second layer's offset from the first layer's scroll is passed along with the
        // position.
        int dx = map_scrol_h - map_scrol_h2;
        int dy = map_scrol_v - map_scrol_v2;

		Main.map.m_bg_map.SetPosEx(bx, by, dx, dy);
		Main.map.m_bg_map.Draw();

		// Stores both background positions as little-endian 16-bit values in
		// partydata[1823..1826].
		Work.partydata[1823] = bg_gamen_x & 0xFF;
		Work.partydata[1824] = bg_gamen_x >> 8 & 0xFF;
		Work.partydata[1825] = bg_gamen_y & 0xFF;
		Work.partydata[1826] = bg_gamen_y >> 8 & 0xFF;
	}

	/** ダッシュゲージを描写 */
	public void drawDash()
	{
		// While dash_flag is at least 2, the gauge grows by 28 per frame (28, 56, 84, then capped
		// at 100). Otherwise it drops to 0.
		if (dash_flag < 2) { dash_size = 0; }//draw();→（マップ・メッセージを描く）
		else
		{
			dash_size += 28;
			if (dash_size > 100) { dash_size = 100; }
		}

		int up, uv;
	}
}
