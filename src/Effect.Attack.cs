/*
 * Draws battle sprites and silhouette masks, loads and tears down battle graphics, and steps the
 * battle action sequences. Drawing reads a 128-entry table in objbuf, with 4 bytes per entry, and
 * draws player sprites or 16x16 effect tiles, raising m_mesh_priority for each entry it draws. The
 * sequence methods keep their state in proc[procstg][0]. A parent calls a sub-step by incrementing
 * procstg, calling it and decrementing again, so each sub-step reads its own proc row, and
 * procinit(procstg + 1) resets that row before a new sub-step starts. Sequence methods return 0
 * while still running and 1 when done, so callers keep calling them until they get 1.
 */
using UnityEngine;

public partial class Effect
{
	/// <summary>
	/// Walks the entries from index 127 down, each 4 bytes of x, y, tile and attribute. pri 48
	/// keeps entries whose attribute bits 0x30 are both set or whose x is at least 0x88; any other
	/// pri keeps the rest. Two calls with different pri therefore split the table between them.
	/// </summary>
	public void drawObject(int pri)
	{
		for (int num = 127; num >= 0; num--)
		{
			int num2;
			// With bit 15 of oampri set, the scan is rotated: with oampri 0x8005 and num 127, (127
			// + 0x8005) & 0x7f = 4, so slot 4 is drawn first. grap_init sets 0x8000, which leaves
			// the order unrotated.
			if ((oampri & 0x8000) != 0)
			{
				num2 = ((num + oampri) & 0x7f);
			}
			else
			{
				num2 = num;
			}
			// A y of 240 or more marks the entry as hidden.
			if (objbuf[num2 * 4 + 1] >= 240)
			{
				continue;
			}
			if (pri == 48)
			{
				if ((objbuf[num2 * 4 + 3] & 0x30) != 48 && objbuf[num2 * 4] < 0x88)
				{
					continue;
				}
			}
			else if ((objbuf[num2 * 4 + 3] & 0x30) == 48 || objbuf[num2 * 4] >= 0x88)
			{
				continue;
			}
			int num3 = objbuf[num2 * 4];
			int num4 = objbuf[num2 * 4 + 1];
			int num5 = objbuf[num2 * 4 + 2];
			int num6 = objbuf[num2 * 4 + 3];
			int num7 = 0;
			// Attribute bit 0x40 gives flip flag 2 and bit 0x80 gives flag 1. The mode is set
			// before each draw and reset to 0 after the loop.
			if ((num6 & 0x40) != 0)
			{
				num7 |= 2;
			}
			if ((num6 & 0x80) != 0)
			{
				num7 |= 1;
			}
			Sys.setFlipMode(num7);
			// Tile values of 65536 and up are player sprites, and bits 8 to 10 give the player
			// slot. For effects 268 and 13, a slot below 5 whose p_hv entry exceeds 240 is not
			// drawn.
			if (num5 >= 65536)
			{
				if (effectno == 268 || effectno == 13)
				{
					num7 = ((num5 >> 8) & 7);
					if (num7 < 5 && p_hv[num7 * 2] > 240)
					{
						continue;
					}
				}
				// Player sprites use a stricter vertical cutoff of 224 than the 240 hidden mark.
				if (num4 >= 224)
				{
					continue;
				}
				drawPlayer(num5, num6, num3, num4, 0, m_mesh_priority);
			}
			else
			{
				effectImageCreate();
				// For these effects x is read as a signed 9-bit value, so x 500 becomes -12 and
				// the tile can start left of the screen edge.
				if (effectno == 23 || effectno == 107 || effectno == 134 || effectno == 277 || effectno == 192 || effectno == 193 || effectno == 249 || effectno == 256 || effectno == 59 || effectno == 85 || effectno == 200 || effectno == 56 || effectno == 109 || effectno == 83)
				{
					if (num3 > 384)
					{
						num3 -= 512;
					}
				}
				if (effectno == 51 && num5 == 168)
				{
					// Spreads this tile horizontally around x 120 by a factor of 1.75: x 160 gives
					// 40 * 1.75 = 70, then 190.
					num3 = (int)((num3 - 120) * 1.75f);
					num3 += 120;
				}
				if (effectno == 270 && num3 > 256)
				{
					num3 -= 512;
				}
				if (effectno == 252)
				{
					if (num3 >= 384)
					{
						num3 -= 512;
					}
					if (num4 < 0)
					{
						num4 += 256;
					}
				}
				if (effectno == 206 && num3 > 256)
				{
					num3 -= 512;
				}
				// Only unflipped tiles of effect 35 are wrapped, and only after frame 30.
				if (effectno == 35 && num7 == 0)
				{
					if (m_effect_frame > 30 && num3 > 384)
					{
						num3 -= 512;
					}
				}
				// The source cell is column (tile & 0xf) * 8, plus 128 when attribute bit 0 is
				// set, and row (tile / 16) * 8. Tile 0x23 with attribute 1 reads from u 152, v 16.
				// The tile is drawn one pixel lower than its stored y.
				if (effectno == 276 && m_effect_frame > 40)
				{
					Sys.drawImageDepth(num7, effectimg, num3, num4 + 1, (num5 & 0xf) * 8 + (num6 & 1) * 128, num5 / 16 * 8, 16, 16, m_mesh_priority, 0.5f);
				}
				else
				{
					Sys.drawImage(num7, effectimg, num3, num4 + 1, (num5 & 0xf) * 8 + (num6 & 1) * 128, num5 / 16 * 8, 16, 16, m_mesh_priority);
				}
			}
			m_mesh_priority++;
		}
		Sys.setFlipMode(0);
	}

	public void drawMonster(int id, int no, int x, int y, int ly)
	{
		// The monster position is given in screen space, shifted by the BG2 scroll, before it is
		// passed to the monster object.
		x -= bg2_h;
		y -= bg2_v;
		m_monster[no].SetPriority(m_mesh_priority);
		m_monster[no].SetPos(x, y);
		m_monster[no].Update();
		m_monster[no].Draw();
	}

	/// <summary>
	/// monsscr_ofs[id] points at a record in battledata: the byte at +1 holds the piece count,
	/// followed by 7 bytes per piece (dx, dy, source x, source y, width, height, flip). A non-zero
	/// flip toggles flip bit 2 and mirrors dx to -dx - width.
	/// </summary>
	public void drawMonsterSub(int id, Image img, int x, int y, int flip, int ly, int sy)
	{
		int num = monsscr_ofs[id];
		for (int i = 0; i < (battledata[num + 1] & 0xff); i++)
		{
			int num2 = num + 2 + i * 7;
			int num3 = battledata[num2 + 6] * 256 >> 8;
			if (flip != 0)
			{
				num3 ^= 2;
			}
			if (num3 != 0)
			{
				Sys.setFlipMode(num3);
			}
			int num4 = battledata[num2] & 0xff;
			if (flip != 0)
			{
				num4 = -num4 - ((battledata[num2 + 4] & 0xff) * 256 >> 8);
			}
			int num5 = battledata[num2 + 1] * 256 >> 8;
			int num6 = (battledata[num2 + 5] & 0xff) * 256 >> 8;
			// When ly > 0, pieces shift down by ly and are clipped at sy. A piece at y 40 with
			// height 16 and sy 48 is cut to height 8, and a piece starting at or below sy is
			// skipped.
			if (ly > 0)
			{
				num5 += ly;
				if (num5 >= sy)
				{
					if (num3 != 0)
					{
						Sys.setFlipMode(0);
					}
					continue;
				}
				if (num5 + num6 > sy)
				{
					num6 = sy - num5;
				}
			}
			Sys.cur_disp.drawImage(img, x + num4, y + num5, battledata[num2 + 2] * 256 >> 8, battledata[num2 + 3] * 256 >> 8, (battledata[num2 + 4] & 0xff) * 256 >> 8, num6);
			if (num3 != 0)
			{
				Sys.setFlipMode(0);
			}
		}
	}

	/// <summary>
	/// Clears a 256x256 area to green, then draws silhouettes: players from objbuf when id bit 0x80
	/// is set, otherwise monsters. The palette bytes are 3 per color, 16 colors per image.
	/// </summary>
	public void makeMask(int id)
	{
		Sys.setColor(0, 255, 0);
		Sys.fillRect(0, 0, 256, 256);
		int num = 2650;
		if ((id & 0x80) != 0)
		{
			for (int num2 = 127; num2 >= 0; num2--)
			{
				int num3;
				if ((oampri & 0x8000) != 0)
				{
					num3 = ((num2 + oampri) & 0x7f);
				}
				else
				{
					num3 = num2;
				}
				if (objbuf[num3 * 4 + 1] >= 240)
				{
					continue;
				}
				int num4 = objbuf[num3 * 4];
				int num5 = objbuf[num3 * 4 + 1];
				int num6 = objbuf[num3 * 4 + 2];
				int num7 = objbuf[num3 * 4 + 3];
				int num8 = 0;
				if ((num7 & 0x40) != 0)
				{
					num8 |= 2;
				}
				if ((num7 & 0x80) != 0)
				{
					num8 |= 1;
				}
				Sys.setFlipMode(num8);
				if (num6 >= 65536 && objbuf[num3 * 4 + 1] < 224)
				{
					// Bytes 3 to 47 (every color but the first) are saved in tmp_buf and zeroed,
					// and the image is rebuilt and drawn. The bytes are then restored and the
					// image rebuilt again, so the shared image leaves with its colors intact.
					int num9 = (num6 >> 8) & 7;
					if (pcimg[num9].img != null)
					{
						num9 = 3;
						while (num9 < 48)
						{
							tmp_buf[num9] = (pcimg[(num6 >> 8) & 7].pal[num9] & 0xff);
							pcimg[(num6 >> 8) & 7].pal[num9] = 0;
							num9++;
						}
						pcimg[(num6 >> 8) & 7].killImage();
						pcimg[(num6 >> 8) & 7].storeImage();
						drawPlayer(num6, num7, num4, num5, 1, num);
						for (num9 = 3; num9 < 48; num9++)
						{
							pcimg[(num6 >> 8) & 7].pal[num9] = (byte)tmp_buf[num9];
						}
						pcimg[(num6 >> 8) & 7].killImage();
						pcimg[(num6 >> 8) & 7].storeImage();
					}
				}
			}
		}
		else
		{
			for (int i = 0; i < 10; i++)
			{
				// A value of 127 in monsterimg_pal or m_pat_no marks a slot with no assigned
				// palette or pattern, so such slots are passed over.
				if (monsterimg_pal[i] < 128 && m_pat_no[i] < 128)
				{
					// mon_put_data holds 8 values per slot: [0] and [1] are tile x and y
					// (multiplied by 8 for pixels), [4] is the monster id, where 65535 ends the
					// list, and a non-zero [7] excludes the slot.
					int num10 = mon_put_data[i * 8 + 4];
					if (num10 == 65535)
					{
						break;
					}
					if (mon_put_data[i * 8 + 7] == 0 && monsterimg[i].img != null)
					{
						int num11 = 3;
						while (num11 < 48)
						{
							tmp_buf[num11] = (monsterimg[i].pal[num11] & 0xff);
							monsterimg[i].pal[num11] = 0;
							num11++;
						}
						monsterimg[i].killImage();
						monsterimg[i].storeImage();
						int x = mon_put_data[i * 8] * 8;
						int y = mon_put_data[i * 8 + 1] * 8;
						drawMonster(num10, i, x, y, 0);
						for (num11 = 3; num11 < 48; num11++)
						{
							monsterimg[i].pal[num11] = (byte)tmp_buf[num11];
						}
						monsterimg[i].killImage();
						monsterimg[i].storeImage();
					}
				}
			}
		}
		Sys.setFlipMode(0);
	}

	/// <summary>
	/// Calls dest() before InitRenderCamera so the previous images and render camera are released
	/// first. It then points three full-screen 960x540 sprites at the shared render texture and
	/// resets all battle state. After that it builds the stage, the monsters and the players, and
	/// copies each party member's palette into colmain at palette slot 8 + i.
	/// </summary>
	public void grap_init()
	{
		dest();
		GS.InitRenderCamera();
		for (int i = 1; i < 256; i++)
		{
			// Palette entry 0 keeps its own alpha, and entries 1 to 255 are made opaque.
			effectimg.m_palette[i].a = 255;
		}
		m_bg_sprite.SetTexture(GS.m_render_texture);
		m_bg_sprite.SetSize(960f, 540f);
		m_bg_sprite.SetUV(0f, 0f);
		m_bg_sprite.SetPriority(2600);
		ShaderUtil.SetBlendMode(m_bg_sprite.m_mtl, ShaderUtil.Blend.NONE);
		m_bg_sprite_mosaic.SetTexture(GS.m_render_texture);
		m_bg_sprite_mosaic.SetSize(960f, 540f);
		m_bg_sprite_mosaic.SetUV(0f, 0f);
		m_bg_sprite_mosaic.SetPriority(2600);
		m_bg_sprite_mosaic2.SetTexture(GS.m_render_texture);
		m_bg_sprite_mosaic2.SetSize(960f, 540f);
		m_bg_sprite_mosaic2.SetUV(0f, 0f);
		m_bg_sprite_mosaic2.SetPriority(2600);
		for (int i = 0; i < 768; i++)
		{
			colmain[i] = 255;
		}
		for (int i = 0; i < 4; i++)
		{
			bgimg[i].dest();
		}
		Work.io[Work.IO_BGMODE] = 9;
		Work.io[Work.IO_MOZAIKU] = 0;
		mozaic_old = 0;
		Work.io[Work.IO_BG3SC] = 92;
		nmiswi = 0;
		hdmaswi = 0;
		eveswi = 0;
		status_cou = 0;
		event_cou = 0;
		bunsi_buf = 0;
		bg2_h = 0;
		bg2_v = 0;
		event_pal = 0;
		event_mov = 0;
		bg1_h = 0;
		bg1_v = 0;
		bg3_h = 0;
		bg3_v = 0;
		proll_bit = 0;
		boss_put_flg = 0;
		boss_put_flg2 = -1;
		mon_mozaic = -1;
		special_bat_bit_set();
		// Bit 15 set with a zero offset, so drawObject's rotated index equals its loop index.
		oampri = 32768;
		col_trn(13, 3);
		oam_clear();
		vram_clear();
		make_butai(0);
		make_monster();
		status_init();
		make_player();
		pl_pose();
		jcar_trn();
		colmain_trn();
		event_set();
		damdisp = 0;
		objcnt = 0;
		for (int i = 0; i < 6; i++)
		{
			pcimg[i].dest();
		}
		for (int i = 0; i < 10; i++)
		{
			monsterimg[i].dest();
		}
		mon_disp[0] = 0;
		mon_disp[1] = 0;
		coltouch = 0;
		scr3touch = 0;
		Sys.memset(playerimg_pal, 0, 6);
		for (int i = 0; i < party_cou; i++)
		{
			storePlayer(i, -1);
			System.Array.Copy(pcimg[i].pal, 0, colmain, 48 * (i + 8), 48);
			playerimg_pal[i] = 8 + i;
		}
		// 127 marks every monster palette slot as unassigned until a monster claims one.
		Sys.memset(monsterimg_pal, 127, 10);
		Sys.memset(monsterdisp_pal, 127, 10);
		light = 15;
		pro_stop_all = -1;
		revival_demo = 0;
		kagenzan_direct = -1;
		scr3_mask = -1;
		bosscomeflg = 0;
		lastdemo = 0;
		zoomdemo = 0;
	}

	/// <summary>
	/// Reads each table in one call into its preallocated array. In battle.bin, starting at byte 1,
	/// come 230 records, each a 4-byte little-endian length followed by the data;
	/// battledata_info[i] stores {length, data offset}. For example, bytes 10 00 00 00 at offset 1
	/// give length 16 and data at 5, and the next header is at 21.
	/// </summary>
	public void store()
	{
		System.IO.Stream s = Sys.file[Sys.FILE_TABLE].jar.getInputStream("jcar.bin");
		s.Read(jcar, 0, jcar.Length);
		s.Close();
		s = Sys.file[Sys.FILE_TABLE].jar.getInputStream("bg3.bin");
		s.Read(bg3, 0, bg3.Length);
		s.Close();
		s = Sys.file[Sys.FILE_TABLE].jar.getInputStream("efe_anm.bin");
		s.Read(efe_anm, 0, efe_anm.Length);
		s.Close();
		s = Sys.file[Sys.FILE_TABLE].jar.getInputStream("efe_prs.bin");
		s.Read(efe_prs, 0, efe_prs.Length);
		s.Close();
		s = Sys.file[Sys.FILE_TABLE].jar.getInputStream("efe_cel.bin");
		s.Read(efe_cel, 0, efe_cel.Length);
		s.Close();
		s = Sys.file[Sys.FILE_TABLE].jar.getInputStream("efe_col.bin");
		s.Read(efe_col, 0, efe_col.Length);
		s.Close();
		s = Util.fopen("battle.bin");
		s.Read(battledata, 0, battledata.Length);
		s.Close();
		int num = 1;
		for (int i = 0; i < 230; i++)
		{
			battledata_info[i][0] = (battledata[num++] & 0xff);
			battledata_info[i][0] += (battledata[num++] & 0xff) * 256;
			battledata_info[i][0] += (battledata[num++] & 0xff) * 65536;
			battledata_info[i][0] += (battledata[num++] & 0xff) * 16777216;
			battledata_info[i][1] = num;
			num += battledata_info[i][0];
		}
		// Record 1 holds 333 consecutive monster piece lists. Each takes 2 header bytes plus 7
		// bytes per piece, with the count at +1, which is the layout drawMonsterSub reads.
		num = battledata_info[1][1];
		for (int j = 0; j < 333; j++)
		{
			monsscr_ofs[j] = num;
			num += (battledata[num + 1] & 0xff) * 7 + 2;
		}
	}

	/// <summary>
	/// The monster objects and the battle background are terminated and set to null, so a second
	/// call skips them.
	/// </summary>
	public void dest()
	{
		for (int i = 0; i < 6; i++)
		{
			pcimg[i].dest();
		}
		for (int i = 0; i < 10; i++)
		{
			monsterimg[i].dest();
		}
		for (int i = 0; i < 4; i++)
		{
			bgimg[i].dest();
		}
		for (int i = 0; i < m_monster.Length; i++)
		{
			if (m_monster[i] != null)
			{
				m_monster[i].Term();
				m_monster[i] = null;
			}
		}
		if (m_btl_bg != null)
		{
			m_btl_bg.Term();
			m_btl_bg = null;
		}
		GS.TermRenderCamera();
	}

	/// <summary>
	/// Touch-flag bit 0 reloads the texture. Bit 1 forces palette entry 0 to transparent black and
	/// reloads the palette. The flags are then cleared, so the next call does nothing until the
	/// image is touched again.
	/// </summary>
	public void effectImageCreate()
	{
		if ((effectimg.m_touch_flag & 1) != 0)
		{
			effectimg.reload_texture();
		}
		if ((effectimg.m_touch_flag & 2) != 0)
		{
			effectimg.m_palette[0].r = 0;
			effectimg.m_palette[0].g = 0;
			effectimg.m_palette[0].b = 0;
			effectimg.m_palette[0].a = 0;
			effectimg.reload_palette();
		}
		effectimg.m_touch_flag = 0;
	}

	/// <summary>
	/// Differs from attack() only in setting bgmswi to 1 instead of 0.
	/// </summary>
	public int staff_anime()
	{
		bgmswi = 1;
		return attack_sub();
	}

	public void attack_start()
	{
		procinit(0);
	}

	public int attack()
	{
		bgmswi = 0;
		return attack_sub();
	}

	/// <summary>
	/// Top-level sequence at procstg 0, chosen by Main.battle.tag. States below 100 run the tag's
	/// action, and state 100 runs the closing step. A result of 1 from the action moves on to
	/// abyss_close, and the method returns 1 only when that finishes too.
	/// </summary>
	public int attack_sub()
	{
		int num = 1;
		procstg = 0;
		if (proc[procstg][0] < 100)
		{
			// First call only: conversions made here by obj_bat_conv are reversed by obj_bat_back
			// when the sequence closes.
			if (proc[procstg][0] == 0)
			{
				pose = 0;
				bg3_trn();
				Work.io[Work.IO_BG3SC] = 88;
				scr3_buf_clear(0);
				obj_bat_conv();
			}
			switch (Main.battle.tag)
			{
			// Chains action, blink and dam_put through states 10, 15 and 20. num is reset to 0 on
			// each handover so the close does not start early. The state checks run in order
			// within one call, so a blink that returns 1 at once lets dam_put run in the same
			// call.
			case 1:
			case 2:
				if (proc[procstg][0] == 0)
				{
					oam_clear_2();
					col_trn(13, 27);
					procinit(procstg + 1);
					proc[procstg][0] = 10;
				}
				if (proc[procstg][0] == 10)
				{
					procstg++;
					num = action();
					procstg--;
					if (num == 1)
					{
						kamae_reset();
						procinit(procstg + 1);
						proc[procstg][0] = 15;
						num = 0;
					}
				}
				if (proc[procstg][0] == 15)
				{
					procstg++;
					num = blink();
					procstg--;
					if (num == 1)
					{
						procinit(procstg + 1);
						proc[procstg][0] = 20;
						num = 0;
					}
				}
				if (proc[procstg][0] == 20)
				{
					procstg++;
					num = dam_put();
					procstg--;
				}
				break;
			case 3:
				if (proc[procstg][0] == 0)
				{
					procinit(procstg + 1);
					proc[procstg][0] = 10;
				}
				procstg++;
				num = dam_put();
				procstg--;
				if (num == 1)
				{
					back_clear();
				}
				break;
			case 4:
				// With no phoenix entries in mbox[10], the state stays 0 and num stays 1, going
				// straight to closing unless mon_disp[0] is set.
				if (proc[procstg][0] == 0 && Main.battle.mbox[10] != 0)
				{
					procinit(procstg + 1);
					proc[procstg][0] = 10;
				}
				if (proc[procstg][0] == 10)
				{
					procstg++;
					num = phoenix();
					procstg--;
					if (num != 0)
					{
						status_conv();
						pl_pose();
						stanime_init();
						mon_cls();
						proc[procstg][0] = 20;
					}
				}
				// The sequence cannot finish while mon_disp[0] is non-zero.
				if (mon_disp[0] != 0)
				{
					num = 0;
				}
				break;
			case 5:
				if (proc[procstg][0] == 0)
				{
					procinit(procstg + 1);
					proc[procstg][0] = 10;
				}
				procstg++;
				num = escape();
				procstg--;
				break;
			case 6:
				if (proc[procstg][0] == 0)
				{
					kamae_set();
					pl_pose();
					procinit(procstg + 1);
					proc[procstg][0] = 10;
				}
				procstg++;
				num = action();
				procstg--;
				break;
			case 7:
				if (proc[procstg][0] == 0)
				{
					winner();
					procinit(procstg + 1);
					proc[procstg][0] = 10;
				}
				procstg++;
				num = action();
				procstg--;
				break;
			case 8:
				if (proc[procstg][0] == 0)
				{
					procinit(procstg + 1);
					proc[procstg][0] = 10;
				}
				procstg++;
				num = mon_revival();
				procstg--;
				break;
			case 9:
				procstg++;
				num = mon_zoom();
				procstg--;
				break;
			case 10:
				// Nothing runs, so num stays 1 and the sequence closes on this call.
				break;
			case 11:
				procstg++;
				num = boss_put();
				procstg--;
				break;
			case 12:
				if (proc[procstg][0] == 0)
				{
					procinit(procstg + 1);
					proc[procstg][0] = 10;
				}
				procstg++;
				num = boss_cls();
				procstg--;
				break;
			case 13:
				procstg++;
				num = boss_come();
				procstg--;
				break;
			default:
				break;
			}
		}
		if (num == 1)
		{
			if (proc[procstg][0] < 100)
			{
				procinit(procstg + 1);
				proc[procstg][0] = 100;
			}
			procstg++;
			num = abyss_close();
			procstg--;
			if (num == 1)
			{
				// Restores the colour transfer and BG3 screen setting that grap_init uses.
				col_trn(13, 3);
				scr3_buf_clear(0);
				obj_bat_back();
				Work.io[Work.IO_BG3SC] = 92;
			}
		}
		return num;
	}

	/// <summary>
	/// Saves mbox[0..10] and scans ptmp_a entries 8 bytes apart from mbox[11]. For each entry whose
	/// byte +1 has bit 0x20, it sets the actor and plays effect 222, then resumes the scan.
	/// proc[..][1] starts at -1 so the first increment gives entry 0. With 3 entries where only
	/// entry 1 is flagged, entry 1 plays once, then mbox is restored and 1 is returned.
	/// </summary>
	public int phoenix()
	{
		if (proc[procstg][0] == 0)
		{
			if (Main.battle.mbox[10] == 0)
			{
				return 1;
			}
			for (int i = 0; i < 11; i++)
			{
				phoenix_buf[i] = Main.battle.mbox[0 + i];
			}
			ptmp_a = Main.battle.mbox[10];
			procinit(procstg + 1);
			proc[procstg][0] = 10;
			proc[procstg][1] = -1;
		}
		if (proc[procstg][0] == 10)
		{
			while (true)
			{
				proc[procstg][1]++;
				if (proc[procstg][1] >= ptmp_a)
				{
					for (int j = 0; j < 11; j++)
					{
						Main.battle.mbox[0 + j] = phoenix_buf[j];
					}
					return 1;
				}
				int num = proc[procstg][1] * 8;
				if ((Main.battle.mbox[12 + num] & 0x20) != 0)
				{
					Main.battle.mbox[0] = Main.battle.mbox[11 + num];
					Main.battle.mbox[10] = 0;
					procinit(procstg + 1);
					proc[procstg][0] = 20;
					break;
				}
			}
		}
		if (proc[procstg][0] == 20)
		{
			procstg++;
			int num2 = prosece(222);
			procstg--;
			if (num2 == 1)
			{
				proc[procstg][0] = 10;
			}
		}
		return 0;
	}

	/// <summary>
	/// Runs only when mbox[1] has bit 0x800. It plays animation 43 as tag 2, then restores the tag
	/// and animation and replays the action with the actor's palette, slot 8 + (mbox[0] &amp; 0xF),
	/// bytes 3 to 47 set to 10. It then restores the colors and plays animation 44 as tag 2.
	/// </summary>
	public int blink()
	{
		if (proc[procstg][0] == 0)
		{
			if ((Main.battle.mbox[1] & 0x800) == 0)
			{
				return 1;
			}
			blinkwk[0] = Main.battle.tag;
			blinkwk[1] = Main.battle.mbox[5];
			Main.battle.tag = 2;
			Main.battle.mbox[5] = 43;
			procinit(procstg + 1);
			proc[procstg][0] = 10;
		}
		if (proc[procstg][0] == 10)
		{
			procstg++;
			int num = action();
			procstg--;
			if (num == 1)
			{
				proc[procstg][0] = 20;
			}
		}
		if (proc[procstg][0] == 20)
		{
			int num2 = Main.battle.mbox[0] & 0xF;
			for (int i = 3; i < 48; i++)
			{
				blink_col_buf[i] = colmain[(num2 + 8) * 16 * 3 + i];
				colmain[(num2 + 8) * 16 * 3 + i] = 10;
			}
			pcimg[num2].setPalette(colmain, (num2 + 8) * 48);
			Main.battle.mbox[5] = blinkwk[1];
			Main.battle.tag = blinkwk[0];
			procinit(procstg + 1);
			proc[procstg][0] = 30;
		}
		if (proc[procstg][0] == 30)
		{
			procstg++;
			int num3 = action();
			procstg--;
			if (num3 == 1)
			{
				proc[procstg][0] = 40;
			}
		}
		if (proc[procstg][0] == 40)
		{
			int num4 = Main.battle.mbox[0] & 0xF;
			for (int j = 3; j < 48; j++)
			{
				colmain[(num4 + 8) * 16 * 3 + j] = blink_col_buf[j];
			}
			pcimg[num4].setPalette(colmain, (num4 + 8) * 48);
			Main.battle.tag = 2;
			Main.battle.mbox[5] = 44;
			procinit(procstg + 1);
			proc[procstg][0] = 50;
		}
		if (proc[procstg][0] == 50)
		{
			procstg++;
			int num5 = action();
			procstg--;
			if (num5 == 1)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Builds a target list in mbox with 8 bytes per entry from index 11, holding each of the 5
	/// party slots whose p_pos lacks 0x90 and p_sta lacks 0x84; mbox[10] counts them. Every slot's
	/// p_sta is masked with 0x87, clearing bits 3 to 6 whether or not it was listed.
	/// </summary>
	public void winner()
	{
		Main.battle.mbox[0] = 0;
		Main.battle.mbox[5] = 207;
		Main.battle.mbox[10] = 0;
		int num = 0;
		int num2;
		for (num2 = 0; num2 < 5; num2++)
		{
			if ((p_pos[num2] & 0x90) == 0 && (p_sta[num2 * 2] & 0x84) == 0)
			{
				Main.battle.mbox[num + 11] = num2;
				Main.battle.mbox[num + 12] = 0;
				num += 8;
				Main.battle.mbox[10]++;
			}
			p_sta[num2 * 2] &= 135;
		}
	}

	public void obj_tenkai()
	{
	}

	/// <summary>
	/// Proceeds only with eveswi bit 0x20, tag 2, mbox[0] bit 7 clear, mbox[1] bit 0x4000 set and
	/// mbox[5] in the list; otherwise it returns 1 at once. Each call advances one state. The fade
	/// value rises by 32 per call (0, 32 ... 224, then 256 clamped to 255, eight calls), the stage
	/// is rebuilt, then it falls back over eight more calls (255 ... 31, -1 clamped to 0).
	/// </summary>
	public int abyss_close()
	{
		int[] array = new int[14]
		{
			32, 33, 34, 35, 37, 54, 55, 56, 57, 58,
			59, 60, 61, 62
		};
		if (proc[procstg][0] == 0)
		{
			if ((eveswi & 0x20) == 0)
			{
				return 1;
			}
			if (Main.battle.tag != 2)
			{
				return 1;
			}
			if ((Main.battle.mbox[0] & 0x80) != 0)
			{
				return 1;
			}
			if ((Main.battle.mbox[1] & 0x4000) == 0)
			{
				return 1;
			}
			for (int i = 0; i < 14; i++)
			{
				if (array[i] == Main.battle.mbox[5])
				{
					kagenzan_direct = 1;
					kagenzan_direct_col[0] = 0;
					kagenzan_direct_col[1] = 0;
					kagenzan_direct_col[2] = 0;
					kagenzan_direct_col[3] = 0;
					proc[procstg][0] = 10;
					break;
				}
			}
			if (proc[procstg][0] == 0)
			{
				return 1;
			}
		}
		else if (proc[procstg][0] == 10)
		{
			kagenzan_direct_col[3] += 32;
			if (kagenzan_direct_col[3] >= 255)
			{
				kagenzan_direct_col[3] = 255;
				proc[procstg][0] = 20;
			}
		}
		else if (proc[procstg][0] == 20)
		{
			bgimg[2].killImage();
			bgimg[3].killImage();
			// make_butai(1) keeps the current but_no, and the tag is set to 10 only around the
			// rebuild.
			Main.battle.tag = 10;
			last_butai();
			make_butai(1);
			Main.battle.tag = 2;
			proc[procstg][0] = 30;
		}
		else if (proc[procstg][0] == 30)
		{
			kagenzan_direct_col[3] -= 32;
			if (kagenzan_direct_col[3] <= 0)
			{
				kagenzan_direct_col[3] = 0;
				kagenzan_direct = -1;
				return 1;
			}
		}
		return 0;
	}

	public void obj_bat_conv()
	{
		// Only for battles with special_bat bit 2. An mbox value of 128 becomes 1, and the
		// animation is saved in anim_stack and possibly remapped; obj_bat_back swaps these back.
		if ((special_bat & 2) != 0)
		{
			if (Main.battle.mbox[0] == 128)
			{
				Main.battle.mbox[0] = 1;
				anim_stack = Main.battle.mbox[5];
				exec_anim_conv();
			}
			if (Main.battle.mbox[11] == 128)
			{
				Main.battle.mbox[11] = 1;
			}
		}
	}

	/// <summary>
	/// Tag 1 only: the first six values map by position to the last six, so 10 becomes 208 and 52
	/// becomes 213.
	/// </summary>
	public void exec_anim_conv()
	{
		int[] array = new int[12]
		{
			10, 149, 150, 151, 0, 52, 208, 209, 210, 211,
			212, 213
		};
		if (Main.battle.tag != 1)
		{
			return;
		}
		int i;
		for (i = 0; i < 6; i++)
		{
			if (array[i] == Main.battle.mbox[5])
			{
				Main.battle.mbox[5] = array[i + 6];
				return;
			}
		}
	}

	public void obj_bat_back()
	{
		if ((special_bat & 2) != 0)
		{
			if (Main.battle.mbox[0] == 1)
			{
				Main.battle.mbox[0] = 128;
				Main.battle.mbox[5] = anim_stack;
			}
			if (Main.battle.mbox[11] == 1)
			{
				Main.battle.mbox[11] = 128;
			}
		}
	}

	public void special_bat_bit_set()
	{
		// Reset first, so the bits reflect only the current event_flag: 0x80 gives 1, 0x20 gives
		// 2, 0x200 gives 4 (with colour-math registers set) and 0x400 gives 8.
		special_bat = 0;
		if ((Main.battle.event_flag & 0x80) != 0)
		{
			special_bat |= 1;
			Work.io[Work.IO_TM] = 21;
		}
		if ((Main.battle.event_flag & 0x20) != 0)
		{
			special_bat |= 2;
		}
		if ((Main.battle.event_flag & 0x200) != 0)
		{
			special_bat |= 4;
			Work.io[Work.IO_TS] = 1;
			Work.io[Work.IO_CGSWSEL] = 2;
			Work.io[Work.IO_CGADDSUB] = 66;
		}
		if ((Main.battle.event_flag & 0x400) != 0)
		{
			special_bat |= 8;
		}
	}

	public void back_clear()
	{
		for (int i = 0; i < 5; i++)
		{
			// -2 is ~1, so only bit 0 of each of the 5 positions is cleared.
			p_pos[i] &= -2;
		}
	}

	public void debug_tag()
	{
	}

	public void nmi()
	{
	}

	/// <summary>
	/// Interleaves 120 left and right edge pairs from index 1, with entries 120 to 239 placed 241
	/// bytes further on. With i = 0: data[1] = l[0], data[2] = r[0], data[242] = l[120], data[243]
	/// = r[120].
	/// </summary>
	public void window_trn()
	{
		int num = 1;
		for (int i = 0; i < 120; i++)
		{
			window_data[num] = bg3_window_l[i];
			window_data[num + 241] = bg3_window_l[i + 120];
			num++;
			window_data[num] = bg3_window_r[i];
			window_data[num + 241] = bg3_window_r[i + 120];
			num++;
		}
	}

	public void make_butai(int flg)
	{
		// flg 0 picks hor_no and but_no from the battle, with event flag 0x80 forcing 33 and 35.
		// Any other flg keeps the previous but_no.
		if (flg == 0)
		{
			if ((Main.battle.event_flag & 0x80) != 0)
			{
				vblank_last_butai_set();
				hor_no = 33;
				but_no = 35;
			}
			else
			{
				hor_no = Main.battle.hor_number;
				if (Main.battle.event_num == 58)
				{
					but_no = 20;
				}
				else if (hor_no == 5)
				{
					but_no = 8;
				}
				else if (hor_no == 12)
				{
					but_no = 32;
				}
				else if (hor_no == 31)
				{
					but_no = 33;
				}
				else if (hor_no == 29)
				{
					but_no = 17;
				}
				else if (hor_no == 32)
				{
					but_no = 34;
				}
				else if (hor_no == 24)
				{
					but_no = 30;
				}
				else if (hor_no == 18)
				{
					but_no = 9;
				}
				else
				{
					but_no = Main.battle.battle_back;
				}
			}
			Debug.Log("battlebg " + but_no + " " + hor_no);
		}
		// Starts from the map's battle background id, and the switch swaps in the boss id for
		// specific map and battle cases. m_ending_bg overrides this once and is then cleared, and
		// an id of 0 falls back to 14.
		int num = Main.map.m_bg_map.m_info.btl_id;
		switch (Main.map.m_bg_map.m_map_no)
		{
		case 45:
			if (but_no == 32)
			{
				num = Main.map.m_bg_map.m_info.btl_id_boss;
			}
			break;
		case 148:
			if (but_no == 1)
			{
				num = Main.map.m_bg_map.m_info.btl_id_boss;
			}
			break;
		case 89:
			if (Main.battle.event_num == 55)
			{
				num = Main.map.m_bg_map.m_info.btl_id_boss;
			}
			break;
		case 188:
			if (but_no == 30)
			{
				num = Main.map.m_bg_map.m_info.btl_id_boss;
			}
			break;
		case 68:
			if (but_no == 8)
			{
				num = 76;
			}
			break;
		case 286:
			if (Main.battle.event_num == 37 || Main.battle.event_num == 114)
			{
				num = Main.map.m_bg_map.m_info.btl_id_boss;
			}
			break;
		case 471:
			if (Main.battle.event_num == 58)
			{
				num = Main.map.m_bg_map.m_info.btl_id_boss;
			}
			break;
		}
		if (m_ending_bg != -1)
		{
			num = m_ending_bg;
			m_ending_bg = -1;
		}
		if (num == 0)
		{
			num = 14;
		}
		string resourceName = BgMap.GetBtlMapName(num);
		// The previous background is terminated before the new one is created. WaitLoad is called
		// before colour and position are set, and the map is positioned at half its width and
		// height.
		if (m_btl_bg != null)
		{
			m_btl_bg.Term();
			m_btl_bg = null;
		}
		m_btl_bg = new BgMap();
		m_btl_bg.Load(resourceName, -1);
		m_btl_bg.WaitLoad();
		if (Main.map.m_bg_map != null)
		{
			m_btl_bg.SetColor(Main.map.m_bg_map.m_map_color);
		}
		m_btl_bg.SetPos(m_btl_bg.m_width / 2, m_btl_bg.m_height / 2);
	}

	public void vblank_last_butai_set()
	{
		// -5 is ~4, clearing the special_bat bit that event flag 0x200 sets.
		special_bat &= -5;
		event_pal2 = 0;
		eveswi = 64;
		hdmaswi = 0;
	}

	public void last_butai()
	{
		// Same as vblank_last_butai_set, but also clears the colour-math select and add/sub
		// registers.
		Work.io[Work.IO_CGSWSEL] = 0;
		Work.io[Work.IO_CGADDSUB] = 0;
		special_bat &= -5;
		event_pal2 = 0;
		eveswi = 64;
		hdmaswi = 0;
	}

	public void abyss_gate()
	{
		special_bat |= 4;
		eveswi = 32;
		// Sets eveswi to 32, which satisfies abyss_close's 0x20 check; -193 is ~0xC0, clearing
		// hdmaswi bits 0x40 and 0x80.
		hdmaswi &= -193;
		GS.FillRect(0f, 0f, 8000, 960f, 540f, Color.black);
		m_btl_bg.Load("map/btl_d27c", -1);
	}

	public void las_scno_tenkai()
	{
	}

	public void las_pal_tenkai()
	{
	}

	public void scr1_clear()
	{
	}

	public void last_scr_copy()
	{
	}

	public void make_monster()
	{
		mon_data_trn();
		// boss_make runs only for battles with special_bat bit 1.
		if ((special_bat & 1) != 0)
		{
			boss_make();
		}
	}

	public void monster_cgx_tenkai()
	{
	}

	public int mon_revival()
	{
		// Revives mbox[0] monsters and plays sound 194. State 10 runs in the same call, so the
		// counter of 16 reaches 0 on the sixteenth call; slots still marked 127 then get pattern 0
		// and 1 is returned.
		if (proc[procstg][0] == 0)
		{
			for (int i = 0; i < Main.battle.mbox[0]; i++)
			{
				mon_rivival_sub(i);
			}
			sound_call(194);
			proc[procstg][0] = 10;
			revival_demo = 16;
		}
		if (proc[procstg][0] == 10)
		{
			revival_demo--;
			if (revival_demo <= 0)
			{
				revival_demo = 0;
				for (int i = 0; i < 10; i++)
				{
					if (m_pat_no[i] == 127)
					{
						m_pat_no[i] = 0;
					}
				}
				Sound.stopSe();
				return 1;
			}
		}
		return 0;
	}

	public void mon_rivival_sub(int no)
	{
		// Matches the mbox entry's x and y (5 bytes per entry, at +4 and +5) against each slot's
		// position. tmp_d counts the slots checked before the match and ends at 10 if none
		// matches.
		tmp_d = 0;
		for (int i = 0; i < 10; i++)
		{
			if (mon_put_data[i * 8] == Main.battle.mbox[no * 5 + 4] && mon_put_data[i * 8 + 1] == Main.battle.mbox[no * 5 + 5])
			{
				mon_rivival_tenkai(i, no);
				break;
			}
			tmp_d++;
		}
	}

	public void mon_rivival_tenkai(int no, int no2)
	{
		// The old id is kept in tmpw_a. Pattern and palette 127 keep the slot out of makeMask
		// until mon_revival resets the pattern, and id -1 sets monsterimg apart from any real
		// monster id.
		tmpw_a = mon_put_data[no * 8 + 4];
		mon_put_data[no * 8 + 4] = Main.battle.mbox[no2 * 5 + 2];
		m_pat_no[no] = 127;
		mon_put_data[no * 8 + 7] = 0;
		monsterimg[no].id = -1;
		monsterimg_pal[no] = 127;
	}

	public void mon_make()
	{
	}

	public void mon_cgx_tenkai()
	{
	}

	public void mon_flip_tenkai()
	{
	}

	public void mon_tenkai_onecar()
	{
	}

	public void prs_trans_cgx()
	{
	}

	public void prs_trans_flip()
	{
	}

	private void cgx_trans_bg2_buf()
	{
	}

	private void cgx_trans_vram()
	{
	}

	private void mon_scr_make()
	{
	}

	private void scr2_buf_trn()
	{
	}

	private void scr2_buf_clear()
	{
	}

	private void bg2_buf_clear()
	{
	}

	private void mon_col_trn()
	{
	}
}
