/*
 * Battle-effect helpers that fill per-scanline tables (window_data, wlaster, laster_buf with
 * laster_dma) and point Work.dma channel 4 or 5 at them. Setting hdmaswi bit 16 or 32 enables a
 * channel, and clearing it stops the channel. Multi-frame routines keep their state in
 * proc[procstg][0] (0 for init, then steps such as 10, 20 and 30) and a counter in
 * proc[procstg][1]. They return 1 when finished and 0 otherwise, so a caller repeats them until
 * they return 1. Parameters pass through shared fields: tmpw_a is the argument brnc_sub_2 hands to
 * its handlers, tmp_a through tmp_e feed sprite and table helpers, and tmp_buf is the target
 * colour set that fade_out steps palettes toward.
 */
using System;
using UnityEngine;

public partial class Effect
{
	/// <summary>
	/// Sets the window registers and copies the centre into tbl slots 9 and 10. It then builds
	/// window_data as two blocks, each led by 248 and holding 120 copies of tmpw_a, with a 0 at
	/// index 482 to close the table. DMA channel 4 is aimed at IO_WH0 with param 1.
	/// </summary>
	private void window_set0(int[] tbl, int tblofs, int n)
	{
		Work.io[Work.IO_W34SEL] = n;
		Work.io[Work.IO_TMW] = 4;
		Work.io[Work.IO_TSW] = 0;
		this.center_calc_pla_mon_check(tbl[tblofs + 0xe]);
		tbl[tblofs + 9] = this.center_x;
		tbl[tblofs + 10] = this.center_y;
		this.window_data[0] = 248;
		this.window_data[241] = 248;
		this.window_data[482] = 0;
		// i advances by 2, so each block gets 120 low/high byte pairs. For example, tmpw_a =
		// 0x1234 stores 0x34 and then 0x12.
		for (int i = 0; i < 240; i += 2)
		{
			this.window_data[1 + i] = this.tmpw_a & 255;
			this.window_data[1 + i + 1] = this.tmpw_a / 256;
			this.window_data[242 + i] = this.tmpw_a & 255;
			this.window_data[242 + i + 1] = this.tmpw_a / 256;
		}
		Work.dma[4].param = 1;
		Work.dma[4].b_idx = Work.IO_WH0;
		Work.dma[4].a_adr = this.window_data;
		Work.dma[4].a_idx = 0;
		this.hdmaswi |= 16;
		this.scr3_buf_clear(77);
	}

	/// <summary>
	/// Builds left and right edges per row for a circle. Radius and centre come from tbl slots 11,
	/// 9 and 10. For each of 256 angle steps, ang_calc_x(i) gives the half width and ang_calc_y(255
	/// - i) the vertical offset.
	/// </summary>
	private void window_circle_calc(int[] tbl, int tblofs)
	{
		this.radius = tbl[tblofs + 11];
		this.center_x = tbl[tblofs + 9];
		this.center_y = tbl[tblofs + 10];
		// Rows the circle never reaches keep left 255 and right 0, the sentinel pair that
		// win_cir_laster leaves untouched.
		this.bg3_window_clear();
		for (int i = 0; i < 256; i++)
		{
			int num = this.ang_calc_x(i);
			this.tmp_b = this.center_x - num;
			this.tmp_c = this.center_x + num;
			int num2 = this.center_y - this.ang_calc_y(255 - i);
			// Only the upper row is clamped at 0. Each step fills two adjacent rows so that no
			// gaps open between steps.
			if (num2 < 0)
			{
				num2 = 0;
			}
			this.bg3_window_l[num2] = this.tmp_b;
			this.bg3_window_l[num2 + 1] = this.tmp_b;
			this.bg3_window_r[num2] = this.tmp_c;
			this.bg3_window_r[num2 + 1] = this.tmp_c;
			num2 = this.center_y + this.ang_calc_y(255 - i);
			this.bg3_window_l[num2] = this.tmp_b;
			this.bg3_window_l[num2 + 1] = this.tmp_b;
			this.bg3_window_r[num2] = this.tmp_c;
			this.bg3_window_r[num2 + 1] = this.tmp_c;
		}
		// The wobble, the sprite refresh and the window transfer run after the whole shape is
		// built. The wobble is applied only if window_laster has set motion_bit 128.
		this.win_cir_laster();
		this.obj_put();
		this.window_trn();
	}

	/// <summary>
	/// Resets all 512 rows to the empty pair: left 255, right 0.
	/// </summary>
	private void bg3_window_clear()
	{
		for (int i = 0; i < 512; i++)
		{
			this.bg3_window_l[i] = 255;
			this.bg3_window_r[i] = 0;
		}
	}

	/// <summary>
	/// Adds the per-row offset wlaster[i] to every edge that is not a 0 or 255 sentinel. A left
	/// edge that reaches 243 or more becomes 0, and a right edge that drops below 12 becomes 255.
	/// For example, a left edge of 240 with offset 5 gives 245, which becomes 0.
	/// </summary>
	private void win_cir_laster()
	{
		if ((this.motion_bit & 128) == 0)
		{
			return;
		}
		int i;
		for (i = 0; i < 256; i++)
		{
			int num = this.bg3_window_l[i];
			if (num != 0 && num != 255)
			{
				num += this.wlaster[i];
				if (num >= 243)
				{
					num = 0;
				}
			}
			this.bg3_window_l[i] = num;
			num = this.bg3_window_r[i];
			if (num != 0 && num != 255)
			{
				num += this.wlaster[i];
				if (num < 12)
				{
					num = 255;
				}
			}
			this.bg3_window_r[i] = num;
		}
		// Rotates wlaster[0..255] four places toward index 0, so the wave pattern scrolls on each
		// call. The first four values are saved beforehand because the copy loop overwrites them.
		i = 0;
		int num2 = this.wlaster[0];
		int num3 = this.wlaster[1];
		int num4 = this.wlaster[2];
		int num5 = this.wlaster[3];
		while (true)
		{
			this.wlaster[i] = this.wlaster[i + 4];
			this.wlaster[i + 1] = this.wlaster[i + 4 + 1];
			i += 2;
			if (i >= 252)
			{
				break;
			}
		}
		this.wlaster[254] = num4;
		this.wlaster[255] = num5;
		this.wlaster[252] = num2;
		this.wlaster[253] = num3;
	}

	/// <summary>
	/// Undoes the window effect. It zeroes the window registers, sets ts_wor back to 19 and clears
	/// hdmaswi bit 16 (-17 is ~16) and motion_bit 128 (-129 is ~128), which turns off channel 4 and
	/// the wobble.
	/// </summary>
	private void fstrike_reset()
	{
		this.scr3_buf_clear(0);
		this.obj_put();
		Work.io[Work.IO_W34SEL] = 0;
		Work.io[Work.IO_TMW] = 0;
		this.ts_wor = 19;
		this.cgswsel_wor = 0;
		this.cgaddsub_wor = 0;
		this.hdmaswi &= -17;
		this.motion_bit &= -129;
	}

	private void zanzo_ken_init(int[] tbl, int tblofs)
	{
		tbl[tblofs + 8] = Main.battle.mbox[10] + 1;
	}

	private void zanzo_ken(int[] tbl, int tblofs)
	{
		// bit_riv takes its mask from riv_dat, so the mask must be set before the call;
		// crt_out_rldu follows the same order with out_data.
		this.riv_dat = 32;
		tbl[tblofs + 2] = this.bit_riv(tbl[tblofs + 2]);
	}

	/// <summary>
	/// Same circle build as window_circle_calc, with two differences. cirprs is 0 while the upper
	/// row is written and 16 while the lower row is written. Lower rows are written only when they
	/// are below 256.
	/// </summary>
	private void s_staff(int[] tbl, int tblofs)
	{
		this.radius = tbl[tblofs + 11];
		this.center_x = tbl[tblofs + 9];
		this.center_y = tbl[tblofs + 10];
		this.bg3_window_clear();
		for (int i = 0; i < 256; i++)
		{
			int num = this.ang_calc_x(i);
			this.tmp_b = this.center_x - num;
			this.tmp_c = this.center_x + num;
			this.cirprs = 0;
			int num2 = this.center_y - this.ang_calc_y(255 - i);
			if (num2 < 0)
			{
				num2 = 0;
			}
			this.bg3_window_l[num2] = this.tmp_b;
			this.bg3_window_l[num2 + 1] = this.tmp_b;
			this.bg3_window_r[num2] = this.tmp_c;
			this.bg3_window_r[num2 + 1] = this.tmp_c;
			this.cirprs = 16;
			num2 = this.center_y + this.ang_calc_y(255 - i);
			if (num2 < 256)
			{
				this.bg3_window_l[num2] = this.tmp_b;
				this.bg3_window_l[num2 + 1] = this.tmp_b;
				this.bg3_window_r[num2] = this.tmp_c;
				this.bg3_window_r[num2 + 1] = this.tmp_c;
			}
		}
		this.win_cir_laster();
		this.obj_put();
		// cirprs goes back to 0 after obj_put has used it, before the transfer.
		this.cirprs = 0;
		this.window_trn();
	}

	/// <summary>
	/// Computes position through kixy_calc_sub, then restores tbl slots 2 and 3, so only the other
	/// slots it changes keep their new values. Slot 4 is then raised by 12 for a player target. For
	/// a monster target, it is raised by four times field 3 of the monster's 8-int mon_put_data
	/// row. For example, target 0x83 reads mon_put_data[27], and a value of 5 adds 20.
	/// </summary>
	private void kouryu_ken(int[] tbl, int tblofs, int ofs)
	{
		int num = tbl[tblofs + 2];
		int num2 = tbl[tblofs + 3];
		this.tmp_c = 0;
		this.tmp_d = 0;
		this.kixy_calc_sub(tbl, tblofs, ofs);
		if ((tbl[tblofs + 14] & 128) == 0)
		{
			tbl[tblofs + 4] += 12;
		}
		else
		{
			int num3 = tbl[tblofs + 14] & 127;
			num3 *= 8;
			tbl[tblofs + 4] += this.mon_put_data[num3 + 3] * 4;
		}
		tbl[tblofs + 2] = num;
		tbl[tblofs + 3] = num2;
	}

	/// <summary>
	/// Writes four objbuf words for each of the 5 player slots whose p_pos is nonzero: position
	/// from p_hv, a tile word of 65536 + i*256 (plus 255 when p_pos bit 128 is set) and attribute
	/// 49 | i*2. For example, i = 2 gives 66048 and 53. pla_sort runs last.
	/// </summary>
	private void brnc9()
	{
		for (int i = 0; i < 5; i++)
		{
			if (this.p_pos[i] != 0)
			{
				int num = this.pl_oam_calc_2(i);
				this.objbuf[num] = this.p_hv[i * 2];
				this.objbuf[num + 1] = this.p_hv[i * 2 + 1];
				if ((this.p_pos[i] & 128) != 0)
				{
					this.objbuf[num + 2] = 65536 + i * 256 + 255;
				}
				else
				{
					this.objbuf[num + 2] = 65536 + i * 256;
				}
				this.objbuf[num + 3] = 49 | i * 2;
			}
		}
		this.pla_sort();
	}

	private void kouryu_ken_3(int[] tbl, int tblofs)
	{
		tbl[tblofs + 8] = this.cou_buf;
	}

	private void bunsi_bunkai()
	{
		this.mon_cls();
		this.bunsi_buf = 1;
	}

	/// <summary>
	/// Records are 15 ints apart. This copies slot 12 into the next four records; for tblofs 0 the
	/// targets are 27, 42, 57 and 72.
	/// </summary>
	private void sakusyon_2(int[] tbl, int tblofs)
	{
		int num = tbl[tblofs + 12];
		tbl[15 + tblofs + 12] = num;
		tbl[30 + tblofs + 12] = num;
		tbl[45 + tblofs + 12] = num;
		tbl[60 + tblofs + 12] = num;
	}

	/// <summary>
	/// Sets field 8 of each of the 30 records that follow tblofs to 1.
	/// </summary>
	private void yuki(int[] tbl, int tblofs)
	{
		for (int i = 1; i <= 30; i++)
		{
			tbl[15 * i + tblofs + 8] = 1;
		}
	}

	/// <summary>
	/// Three-state darkening. State 0 saves the colours and falls straight into state 10 on the
	/// same call, because the check for state 10 is not an else branch.
	/// </summary>
	private int mumei_ken(int tblofs)
	{
		if (this.proc[this.procstg][0] == 0)
		{
			this.col_push();
			// A monster caster (bit 128) is redrawn, and its 48-byte palette is copied to colmain
			// offset 192, which is palette 4 under fade_out's 48-bytes-per-palette layout.
			if ((Main.battle.mbox[0] & 128) != 0)
			{
				this.tmp_b = 4;
				int num = Main.battle.mbox[0];
				this.mcsm_sub_3(num);
				this.bg2_scr_trn();
				Array.Copy(this.monsterimg[num & 127].pal, 0, this.colmain, 192, 48);
			}
			this.proc[this.procstg][0] = 10;
			this.proc[this.procstg][1] = 0;
		}
		if (this.proc[this.procstg][0] == 10)
		{
			// Over 32 frames, player palettes 8 to 12 (except the caster's) step toward tmp_buf.
			// Every other visible monster is darkened by counter*8. For example, at counter 10 the
			// fade is -80 and the tint is 175; at counter 32 the tint reaches 0.
			this.proc[this.procstg][1]++;
			for (int k = 0; k < 5; k++)
			{
				if (Main.battle.mbox[0] != k)
				{
					this.fade_out(k + 8);
				}
			}
			int i = 0;
			while (i < 10)
			{
				if (this.m_pat_no[i] < 128)
				{
					if (this.monsterimg_pal[i] < 128)
					{
						if (Main.battle.mbox[0] != (i | 128))
						{
							int num3 = -this.proc[this.procstg][1] * 8;
							this.monsterimg[i].fadePalette(1, 15, num3, num3, num3);
							int num4 = 255 + num3;
							this.m_monster[i].SetColor(num4, num4, num4);
						}
					}
				}
				i++;
			}
			this.col_put();
			if (this.proc[this.procstg][1] == 32)
			{
				this.proc[this.procstg][0] = 20;
			}
		}
		else if (this.proc[this.procstg][0] == 20)
		{
			// Finishing step: hides every non-caster player, sets bit 128 in all ten
			// monsterdisp_pal entries, resets the tints to white, redraws a monster caster and
			// reports completion.
			int j = 0;
			while (j < 5)
			{
				if (Main.battle.mbox[0] != j)
				{
					this.pl_no = j;
					this.pl_on_off();
				}
				j++;
			}
			this.pl_no = Main.battle.mbox[0];
			j = 0;
			while (j < 10)
			{
				this.monsterdisp_pal[j] |= 128;
				if (this.m_monster[j] != null)
				{
					this.m_monster[j].SetColor(Color.white);
				}
				j++;
			}
			if ((Main.battle.mbox[0] & 128) != 0)
			{
				this.tmp_b = 4;
				int num = Main.battle.mbox[0];
				this.mcsm_sub_3(num);
			}
			this.bg2_scr_trn();
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Target is mbox[11]. pl_no points at a player target only for the move call and is then
	/// restored to the caster, because later code reads pl_no as the caster. tmp_a = 12 is the
	/// palette value passed to pl_pal_change. A monster target is redrawn instead.
	/// </summary>
	private void brnc15()
	{
		int num = Main.battle.mbox[11];
		if ((num & 128) == 0)
		{
			this.tmp_b = 0;
			this.tmp_c = 0;
			this.tmp_d = 0;
			this.tmp_e = 0;
			this.pl_no = num;
			this.ply_obj_move_2(num);
			this.pl_no = Main.battle.mbox[0];
			this.tmp_a = 12;
			this.pl_pal_change(this.pl_oam_calc_2(num));
		}
		else
		{
			this.tmp_b = 0;
			num = Main.battle.mbox[11];
			this.mcsm_sub_3(num);
			this.bg2_scr_trn();
		}
		this.pro_stop2 = 1;
	}

	/// <summary>
	/// Reverses the target display from brnc15. A player is toggled with pl_on_off. For a monster
	/// target, all monsterdisp_pal entries get bit 128 and a monster caster is redrawn. Either way
	/// pro_stop2 is set.
	/// </summary>
	private void brnc16()
	{
		int num = Main.battle.mbox[11];
		if ((num & 128) == 0)
		{
			this.pl_no = num;
			this.pl_on_off();
			this.pl_no = Main.battle.mbox[0];
		}
		else
		{
			num = 0;
			while (num < 10)
			{
				this.monsterdisp_pal[num] |= 128;
				num++;
			}
			if ((Main.battle.mbox[0] & 128) != 0)
			{
				this.tmp_b = 4;
				num = Main.battle.mbox[0];
				this.mcsm_sub_3(num);
			}
			this.bg2_scr_trn();
		}
		this.pro_stop2 = 1;
	}

	/// <summary>
	/// State 0 recolours and moves every present player, sets all monsterdisp_pal entries to 127
	/// and starts a counter at 32. It then falls into state 10 on the same call.
	/// </summary>
	private int brnc17(int tblofs)
	{
		if (this.proc[this.procstg][0] == 0)
		{
			int i = 0;
			while (i < 5)
			{
				if (this.p_pos[i] != 0)
				{
					this.tmp_b = 0;
					this.tmp_c = 0;
					this.tmp_d = 0;
					this.tmp_e = 0;
					this.pl_no = i;
					this.ply_obj_move();
					this.tmp_a = i * 2;
					this.pl_pal_change(this.pl_oam_calc_2(i));
					this.brnc_17_pl_turn(i);
				}
				i++;
			}
			this.pl_no = Main.battle.mbox[0];
			int j = 0;
			while (j < 10)
			{
				this.monsterdisp_pal[j] = 127;
				j++;
			}
			this.proc[this.procstg][0] = 10;
			this.proc[this.procstg][1] = 32;
		}
		if (this.proc[this.procstg][0] == 10)
		{
			// Each frame copies the first byte of each of the 48 colbuf entries for each of 13
			// palettes into tmp_buf, then steps that palette toward it. Non-caster monsters get a
			// fade of -counter*8, which shrinks toward 0 (for example, -248 on the first frame).
			// State 20 is entered once the counter reaches 0, and the next call returns 1.
			this.proc[this.procstg][1]--;
			int k = 0;
			while (k < 13)
			{
				int num = 0;
				while (num < 48)
				{
					this.tmp_buf[num] = (int)(this.colbuf[k * 48 + num] & 255);
					num++;
				}
				this.fade_out(k);
				k++;
			}
			k = 0;
			while (k < 10)
			{
				if (this.m_pat_no[k] < 128)
				{
					if (this.monsterimg_pal[k] < 127)
					{
						if (Main.battle.mbox[0] != (k | 128))
						{
							int num = -this.proc[this.procstg][1] * 8;
							this.monsterimg[k].fadePalette(1, 15, num, num, num);
						}
					}
				}
				k++;
			}
			this.col_put();
			if (this.proc[this.procstg][1] <= 0)
			{
				this.proc[this.procstg][0] = 20;
			}
		}
		else
		{
			if (this.proc[this.procstg][0] == 20)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Acts only when special_bat bit 2 is set and the slot is player 1. It sets bit 64 in
	/// objbuf[371], the same bit that flip_reset clears in a sprite's fourth word.
	/// </summary>
	private void brnc_17_pl_turn(int no)
	{
		if ((this.special_bat & 2) == 0)
		{
			return;
		}
		if (no != 1)
		{
			return;
		}
		this.objbuf[371] |= 64;
	}

	/// <summary>
	/// Saves colours, then fades non-caster palettes 8 to 12 toward tmp_buf for 32 frames. After
	/// that it hides those players with pl_on_off and restores pl_no to the caster before returning
	/// 1.
	/// </summary>
	private int brnc18()
	{
		if (this.proc[this.procstg][0] == 0)
		{
			this.col_push();
			this.proc[this.procstg][0] = 10;
			this.proc[this.procstg][1] = 32;
		}
		if (this.proc[this.procstg][0] == 10)
		{
			for (int i = 0; i < 5; i++)
			{
				if (Main.battle.mbox[0] != i)
				{
					this.fade_out(i + 8);
				}
			}
			this.col_put();
			this.proc[this.procstg][1]--;
			if (this.proc[this.procstg][1] <= 0)
			{
				this.proc[this.procstg][0] = 20;
			}
		}
		else
		{
			if (this.proc[this.procstg][0] == 20)
			{
				int i = 0;
				while (i < 5)
				{
					if (Main.battle.mbox[0] != i)
					{
						this.pl_no = i;
						this.pl_on_off();
					}
					i++;
				}
				this.pl_no = Main.battle.mbox[0];
				return 1;
			}
		}
		return 0;
	}

	private void flip_reset()
	{
		this.objbuf[this.pl_oam_calc() + 3] &= -65;
	}

	/// <summary>
	/// State 0 builds four entries, each the value 60 followed by index 14 or 16, closes them with
	/// 0, and points channel 4 at IO_BG1HOFS. The old coldata_wor is kept in the counter slot while
	/// coldata_wor starts at 224.
	/// </summary>
	private int gigendan()
	{
		if (this.proc[this.procstg][0] == 0)
		{
			this.window_data[14] = 0;
			this.window_data[16] = 0;
			this.window_data[0] = 60;
			this.window_data[1] = 14;
			this.window_data[3] = 60;
			this.window_data[4] = 16;
			this.window_data[6] = 60;
			this.window_data[7] = 14;
			this.window_data[9] = 60;
			this.window_data[10] = 16;
			this.window_data[12] = 0;
			Work.dma[4].param = 66;
			Work.dma[4].b_idx = Work.IO_BG1HOFS;
			Work.dma[4].a_adr = this.window_data;
			Work.dma[4].a_idx = 0;
			Work.dma[4].a_adr2 = this.window_data;
			this.hdmaswi |= 16;
			this.proc[this.procstg][0] = 10;
			this.proc[this.procstg][1] = (int)this.coldata_wor;
			this.coldata_wor = 224;
		}
		else if (this.proc[this.procstg][0] == 10)
		{
			// States 10, 20 and 30 each run gigen_sub, so every coldata_wor step costs three
			// frames. It takes 31 steps to climb from 224 to 255, which turns channel 4 off.
			this.gigen_sub();
			this.proc[this.procstg][0] = 20;
		}
		else if (this.proc[this.procstg][0] == 20)
		{
			this.gigen_sub();
			this.proc[this.procstg][0] = 30;
		}
		else if (this.proc[this.procstg][0] == 30)
		{
			this.coldata_wor += 1;
			if (this.coldata_wor == 255)
			{
				this.hdmaswi &= -17;
				this.proc[this.procstg][0]++;
			}
			else
			{
				this.gigen_sub();
				this.proc[this.procstg][0] = 10;
			}
		}
		else if (this.proc[this.procstg][0] < 60)
		{
			this.proc[this.procstg][0]++;
		}
		else
		{
			if (this.proc[this.procstg][0] == 60)
			{
				this.coldata_wor -= 1;
				if (this.coldata_wor == 240)
				{
					Sound.stopSe();
				}
				if (this.coldata_wor == 224)
				{
					this.coldata_wor = this.proc[this.procstg][1];
					return 1;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Moves the two values in opposite directions by 2, modulo 240. Adding 240 before % keeps the
	/// result non-negative; for example, 0 becomes 238.
	/// </summary>
	private void gigen_sub()
	{
		this.window_data[14] = (this.window_data[14] + 2) % 240;
		this.window_data[16] = (this.window_data[16] - 2 + 240) % 240;
	}

	private void gentai()
	{
		this.plaadr = 80;
		this.brnc1_sub();
	}

	/// <summary>
	/// State 0 lays out two 32-row columns in laster_buf at even indices 0..62 (zeros) and 64..126
	/// (laster_data_0). It then writes seven laster_dma entries of (160, 0) with a 0 at index 21
	/// and aims channel 4 at IO_BG2VOFS.
	/// </summary>
	private int dont_move(int tblofs)
	{
		if (this.proc[this.procstg][0] == 0)
		{
			for (int i = 0; i < 32; i++)
			{
				this.laster_buf[i * 2] = 0;
				this.laster_buf[64 + i * 2] = Effect.laster_data_0[i];
			}
			for (int i = 0; i < 7; i++)
			{
				this.laster_dma[i * 3] = 160;
				this.laster_dma[i * 3 + 1] = 0;
			}
			this.laster_dma[21] = 0;
			Work.dma[4].param = 66;
			Work.dma[4].b_idx = Work.IO_BG2VOFS;
			Work.dma[4].a_adr = this.laster_dma;
			Work.dma[4].a_idx = 0;
			Work.dma[4].a_adr2 = this.laster_buf;
			this.hdmaswi |= 16;
			this.proc[this.procstg][0] = 10;
			this.proc[this.procstg][1] = 0;
		}
		else if (this.proc[this.procstg][0] == 10)
		{
			// The columns roll every frame. For 60 frames, a spread runs on every tenth frame (six
			// times). Then for 50 frames a shut runs on every tenth frame (five times), after
			// which channel 4 is turned off.
			this.proc[this.procstg][1]++;
			this.dont_move_roll();
			if (this.proc[this.procstg][1] % 10 == 0)
			{
				this.dont_move_spread();
			}
			if (this.proc[this.procstg][1] >= 60)
			{
				this.proc[this.procstg][0] = 20;
				this.proc[this.procstg][1] = 0;
			}
		}
		else
		{
			if (this.proc[this.procstg][0] == 20)
			{
				this.proc[this.procstg][1]++;
				this.dont_move_roll();
				if (this.proc[this.procstg][1] % 10 == 0)
				{
					this.dont_move_shut();
				}
				if (this.proc[this.procstg][1] >= 50)
				{
					this.hdmaswi &= -17;
					return 1;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Rotates both 32-entry columns one row toward the start. The saved first values pass through
	/// tmpw_a and tmpw_b, so this overwrites tmpw_a.
	/// </summary>
	private void dont_move_roll()
	{
		this.tmpw_a = (int)this.laster_buf[0];
		this.tmpw_b = (int)this.laster_buf[64];
		for (int i = 0; i < 31; i++)
		{
			this.laster_buf[i * 2] = this.laster_buf[i * 2 + 2];
			this.laster_buf[64 + i * 2] = this.laster_buf[64 + i * 2 + 2];
		}
		this.laster_buf[62] = this.tmpw_a;
		this.laster_buf[126] = this.tmpw_b;
		this.obj_put();
	}

	/// <summary>
	/// Moves one unit from the second column to the first in every row where the second is still
	/// positive, so each row's sum stays the same.
	/// </summary>
	private void dont_move_spread()
	{
		for (int i = 0; i < 32; i++)
		{
			if (this.laster_buf[64 + i * 2] > 0)
			{
				this.laster_buf[i * 2] += 1;
				this.laster_buf[64 + i * 2] -= 1;
			}
		}
	}

	/// <summary>
	/// Lowers each first-column value by 1, stopping at 0.
	/// </summary>
	private void dont_move_shut()
	{
		for (int i = 0; i < 32; i++)
		{
			if (this.laster_buf[i * 2] > 0)
			{
				this.laster_buf[i * 2] -= 1;
			}
		}
	}

	private void crtouty_set(int[] tbl, int tblofs)
	{
		tbl[tblofs + 2] |= 2;
	}

	/// <summary>
	/// Fills all 256 wobble offsets by repeating the 32-entry laster_data_1, and sets motion_bit
	/// 128 so that win_cir_laster applies them.
	/// </summary>
	private void window_laster()
	{
		for (int i = 0; i < 256; i++)
		{
			this.wlaster[i] = Effect.laster_data_1[i & 31];
		}
		this.motion_bit |= 128;
	}

	/// <summary>
	/// Dispatches on n with tmpw_a as the argument. Every case returns 1 except n == 2, which
	/// returns brnc_fout's progress. An unmatched n does nothing and returns 1.
	/// </summary>
	private int brnc_sub_2(int[] tbl, int tblofs, int n)
	{
		int result = 1;
		if (n == 1)
		{
			this.dance();
		}
		else
		{
			if (n == 2)
			{
				result = this.brnc_fout(tblofs);
			}
			else
			{
				if (n == 3)
				{
					this.rakugethu(tbl, tblofs);
				}
				else
				{
					if (n == 4)
					{
						this.sakurethu();
					}
					else
					{
						if (n == 5)
						{
							this.mozaiku();
						}
						else
						{
							if (n == 6)
							{
								this.kaminari(tbl, tblofs);
							}
							else
							{
								if (n == 255)
								{
									Debug.Log("debug " + this.tmpw_a + ":" + Sys.counter);
								}
								else
								{
									if (n == 254)
									{
										this.pro_mode = this.tmpw_a;
									}
								}
							}
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Writes tmpw_a's low and high bytes at three pro_adr pairs spaced 60 apart.
	/// </summary>
	private void dance()
	{
		this.pro_adr[36] = (byte)(this.tmpw_a & 255);
		this.pro_adr[37] = this.tmpw_a / 256;
		this.pro_adr[96] = (byte)(this.tmpw_a & 255);
		this.pro_adr[97] = this.tmpw_a / 256;
		this.pro_adr[156] = (byte)(this.tmpw_a & 255);
		this.pro_adr[157] = this.tmpw_a / 256;
	}

	/// <summary>
	/// The high byte of tmpw_a picks the source for fade_set and the low byte picks the palette to
	/// fade. States 10 through 41 each fade one step, so the fade lasts 32 calls. For example,
	/// 0x0309 gives fade_set(3) and palette 9.
	/// </summary>
	private int brnc_fout(int tblofs)
	{
		if (this.proc[this.procstg][0] == 0)
		{
			this.fade_set(this.tmpw_a / 256);
			this.proc[this.procstg][0] = 10;
			this.proc[this.procstg][1] = this.tmpw_a & 255;
		}
		else
		{
			if (this.proc[this.procstg][0] >= 10)
			{
				this.fade_out(this.proc[this.procstg][1]);
				this.palet_roll();
				this.col_put();
				this.proc[this.procstg][0]++;
				if (this.proc[this.procstg][0] == 42)
				{
					return 1;
				}
			}
		}
		return 0;
	}

	private void rakugethu(int[] tbl, int tblofs)
	{
		// The offset -15 writes fields 6 and 7 of the previous 15-int record.
		tbl[tblofs + 6 - 15] = this.tmpw_a & 255;
		tbl[tblofs + 7 - 15] = this.tmpw_a / 256;
	}

	private void sakurethu()
	{
		this.center_x = this.tmpw_a & 255;
		this.center_y = this.tmpw_a / 256;
	}

	private void mozaiku()
	{
		Work.io[Work.IO_MOZAIKU] = this.tmpw_a;
	}

	/// <summary>
	/// For effect 267 with a monster target, the coordinates are first cut to 8 bits, then tmpw_a's
	/// bytes are added as signed values: the high byte to X, the low byte to Y, so 0xFE means -2.
	/// Results may leave 0..255. Otherwise both bytes are added unsigned and the sums wrapped to
	/// 0..255.
	/// </summary>
	private void kaminari(int[] tbl, int tblofs)
	{
		if (this.effectno == 267 && (tbl[tblofs + 14] & 128) != 0)
		{
			tbl[tblofs + 9] &= 255;
			tbl[tblofs + 10] &= 255;
			int num = this.tmpw_a / 256;
			if (num >= 128)
			{
				num -= 256;
			}
			tbl[tblofs + 9] += num;
			num = (this.tmpw_a & 255);
			if (num >= 128)
			{
				num -= 256;
			}
			tbl[tblofs + 10] += num;
		}
		else
		{
			tbl[tblofs + 9] += this.tmpw_a / 256;
			tbl[tblofs + 10] += (this.tmpw_a & 255);
			tbl[tblofs + 9] &= 255;
			tbl[tblofs + 10] &= 255;
		}
	}

	/// <summary>
	/// Sets flag bits in out_data when a position passes 255; crt_out_sbc does the same below 0.
	/// crt_out_rldu then hands the gathered bits to bit_riv.
	/// </summary>
	private void crt_out_adc(int pos, int n)
	{
		if (pos > 255)
		{
			this.out_data |= n;
		}
	}

	private void crt_out_sbc(int pos, int n)
	{
		if (pos < 0)
		{
			this.out_data |= n;
		}
	}

	private void crt_out_rldu(int[] tbl, int ofs)
	{
		this.riv_dat = this.out_data;
		tbl[ofs + 2] = this.bit_riv(tbl[ofs + 2]);
	}

	private void fade_set(int no)
	{
		this.col_trn(16, no);
	}

	/// <summary>
	/// A palette is 16 colours of 3 bytes at offset pal*48. The loop starts at byte 3, so colour 0
	/// is never changed. Each byte moves 8 toward tmp_buf[i] without passing it; for example, 100
	/// with target 95 gives 95, and with target 40 gives 92. The palette's bit in coltouch marks it
	/// changed.
	/// </summary>
	private void fade_out(int pal)
	{
		for (int i = 3; i < 48; i++)
		{
			int num = (int)(this.colmain[pal * 16 * 3 + i] & 255);
			int num2 = this.tmp_buf[i];
			if (num < num2)
			{
				num += 8;
				if (num > num2)
				{
					num = num2;
				}
			}
			else
			{
				if (num > num2)
				{
					num -= 8;
					if (num < num2)
					{
						num = num2;
					}
				}
			}
			this.colmain[pal * 16 * 3 + i] = (byte)num;
		}
		this.coltouch |= 1 << (pal & 31);
	}

	private void quick_init()
	{
		this.quick_data_init_loop_sub();
		Work.dma[4].param = 66;
		Work.dma[4].b_idx = Work.IO_BG3HOFS;
		Work.dma[4].a_adr = this.wlaster;
		Work.dma[4].a_idx = 0;
		Work.dma[4].a_adr2 = this.wlaster;
		this.hdmaswi |= 16;
	}

	/// <summary>
	/// Same table as quick_init but on channel 5 (hdmaswi bit 32) instead of channel 4.
	/// </summary>
	private void dark_init()
	{
		this.quick_data_init_loop_sub();
		Work.dma[5].param = 66;
		Work.dma[5].b_idx = Work.IO_BG3HOFS;
		Work.dma[5].a_adr = this.wlaster;
		Work.dma[5].a_idx = 0;
		Work.dma[5].a_adr2 = this.wlaster;
		this.hdmaswi |= 32;
	}

	/// <summary>
	/// Data is 16 laster_data_2 values at even indices 256..286. Fifteen entries of (144, 256) at
	/// stride 3 fill 0..44, and a 0 at index 45 ends the table.
	/// </summary>
	private void quick_data_init_loop_sub()
	{
		for (int i = 0; i < 16; i++)
		{
			this.wlaster[256 + i * 2] = Effect.laster_data_2[i];
		}
		for (int i = 0; i < 15; i++)
		{
			this.wlaster[i * 3] = 144;
			this.wlaster[i * 3 + 1] = 256;
		}
		this.wlaster[45] = 0;
	}

	/// <summary>
	/// Rotates the 16 values one step and adds bg3_shift_x to each, the wrapped value included, so
	/// the shift adds up on every call.
	/// </summary>
	private void quick_move()
	{
		int num = (int)this.wlaster[256] + this.bg3_shift_x;
		for (int i = 0; i < 15; i++)
		{
			this.wlaster[256 + i * 2] = this.wlaster[256 + i * 2 + 2] + this.bg3_shift_x;
		}
		this.wlaster[286] = num;
	}

	private void quick_end()
	{
		// -49 is ~48, so both channel bits 16 and 32 are cleared together.
		this.hdmaswi &= -49;
		this.obj_put();
		this.bg3_h = 0;
		this.bg3_v = 0;
	}

	/// <summary>
	/// tmp_a carries the value that bg12_las_init uses as channel 5's b_idx; bg1_las_init passes 13
	/// instead of 15.
	/// </summary>
	private void bg2_las_init()
	{
		this.tmp_a = 15;
		this.bg12_las_init();
	}

	private void bg1_las_init()
	{
		this.tmp_a = 13;
		this.bg12_las_init();
	}

	/// <summary>
	/// Uses its own areas, with data at 288..318 and entries at 46..90 ending at 91. This lets it
	/// run on channel 5 alongside the quick table at 0..45 and 256..286.
	/// </summary>
	private void bg12_las_init()
	{
		for (int i = 0; i < 16; i++)
		{
			this.wlaster[288 + i * 2] = Effect.laster_data_2[i];
		}
		for (int i = 0; i < 15; i++)
		{
			this.wlaster[46 + i * 3] = 144;
			this.wlaster[46 + i * 3 + 1] = 288;
		}
		this.wlaster[91] = 0;
		Work.dma[5].param = 66;
		Work.dma[5].b_idx = this.tmp_a;
		Work.dma[5].a_adr = this.wlaster;
		Work.dma[5].a_idx = 46;
		Work.dma[5].a_adr2 = this.wlaster;
		this.hdmaswi |= 32;
	}

	private void bg2_las()
	{
		int num = (int)this.wlaster[288];
		for (int i = 0; i < 15; i++)
		{
			this.wlaster[288 + i * 2] = this.wlaster[288 + i * 2 + 2];
		}
		this.wlaster[318] = num;
	}

	/// <summary>
	/// Same rotation as quick_move but without adding bg3_shift_x.
	/// </summary>
	private void bg3_las()
	{
		int num = (int)this.wlaster[256];
		for (int i = 0; i < 15; i++)
		{
			this.wlaster[256 + i * 2] = this.wlaster[256 + i * 2 + 2];
		}
		this.wlaster[286] = num;
	}

	private void bg1_vlas_init()
	{
		this.bg1_vlas_init_sub();
		Work.dma[5].param = 66;
		Work.dma[5].b_idx = Work.IO_BG1VOFS;
		Work.dma[5].a_adr = this.wlaster;
		Work.dma[5].a_idx = 92;
		Work.dma[5].a_adr2 = this.wlaster;
		this.hdmaswi |= 32;
	}

	private void bg2_vlas_init()
	{
		this.bg1_vlas_init_sub();
		Work.dma[4].param = 66;
		Work.dma[4].b_idx = Work.IO_BG2VOFS;
		Work.dma[4].a_adr = this.wlaster;
		Work.dma[4].a_idx = 92;
		Work.dma[4].a_adr2 = this.wlaster;
		this.hdmaswi |= 16;
	}

	/// <summary>
	/// Puts the 32 laster_data_0 values at even indices 320..382. Eight entries of (160, 320) start
	/// at 92, and index 116 ends the table. bg1 uses channel 5 and bg2 uses channel 4.
	/// </summary>
	private void bg1_vlas_init_sub()
	{
		for (int i = 0; i < 32; i++)
		{
			this.wlaster[256 + (32 + i) * 2] = Effect.laster_data_0[i];
		}
		for (int i = 0; i < 8; i++)
		{
			this.wlaster[92 + i * 3] = 160;
			this.wlaster[92 + i * 3 + 1] = 320;
		}
		this.wlaster[116] = 0;
	}

	private void bg1_vlas()
	{
		int num = (int)this.wlaster[320];
		for (int i = 0; i < 31; i++)
		{
			this.wlaster[256 + (32 + i) * 2] = this.wlaster[256 + (32 + i) * 2 + 2];
		}
		this.wlaster[382] = num;
	}

	/// <summary>
	/// Fills all 512 laster_buf slots with 65535. Two entries, (248, 0) and (248, 240), are closed
	/// by 0 at index 6. laster_dma[7] sits after the terminator and serves as the running offset
	/// that fire_up and fire_down change.
	/// </summary>
	private void fire_init()
	{
		for (int i = 0; i < 512; i++)
		{
			this.laster_buf[i] = 65535;
		}
		this.laster_dma[0] = 248;
		this.laster_dma[1] = 0;
		this.laster_dma[3] = 248;
		this.laster_dma[4] = 240;
		this.laster_dma[6] = 0;
		this.laster_dma[7] = 0;
		Work.dma[5].param = 66;
		Work.dma[5].b_idx = Work.IO_BG3VOFS;
		Work.dma[5].a_adr = this.laster_dma;
		Work.dma[5].a_idx = 0;
		Work.dma[5].a_adr2 = this.laster_buf;
		this.hdmaswi |= 32;
	}

	private void fire_up(int[] tbl, int tblofs)
	{
		this.fire_up_down_sub(tbl, tblofs);
		this.laster_dma[7]++;
	}

	private void fire_down(int[] tbl, int tblofs)
	{
		this.fire_up_down_sub(tbl, tblofs);
		this.laster_dma[7]--;
	}

	/// <summary>
	/// Writes 224 - Y + laster_dma[7] into 32 even slots starting at ((Y - 32) &amp; 255) * 2,
	/// where Y is tbl slot 4. For example, Y = 100 fills 136..198 with 124 plus the offset.
	/// </summary>
	private void fire_up_down_sub(int[] tbl, int tblofs)
	{
		this.tmp_a = 224 - tbl[tblofs + 4] + (int)this.laster_dma[7];
		int num = (tbl[tblofs + 4] - 32 & 255) * 2;
		for (int i = 0; i < 32; i++)
		{
			this.laster_buf[num + i * 2] = this.tmp_a;
		}
	}

	private void fire_ups(int[] tbl, int tblofs)
	{
		this.fire_ups_downs_sub(tbl, tblofs);
		this.laster_dma[7]++;
	}

	private void fire_downs(int[] tbl, int tblofs)
	{
		this.fire_ups_downs_sub(tbl, tblofs);
		this.laster_dma[7]--;
	}

	/// <summary>
	/// Writes five 32-row bands for tmp_d = 96, 128, ..., 224. Each band starts at (tmp_d - 32)*2
	/// and holds 224 - tmp_d + offset; for example, the first band starts at 128 and holds 128 plus
	/// the offset.
	/// </summary>
	private void fire_ups_downs_sub(int[] tbl, int tblofs)
	{
		this.tmp_d = 96;
		for (int i = 0; i < 5; i++)
		{
			this.tmp_a = 224 - this.tmp_d + (int)this.laster_dma[7];
			int num = (this.tmp_d - 32) * 2;
			for (int j = 0; j < 32; j++)
			{
				this.laster_buf[num + j * 2] = this.tmp_a;
			}
			this.tmp_d += 32;
		}
	}

	/// <summary>
	/// State 0 writes two entries, (248, 7) and (248, 127), with a 0 at index 6, and fills 240 data
	/// slots from index 7 with 65535. Channel 4 then feeds IO_BG3HOFS with param 64.
	/// </summary>
	private int s_staff2(int[] tbl, int tblofs)
	{
		if (this.proc[this.procstg][0] == 0)
		{
			this.scr3_buf_clear(74);
			Work.io[Work.IO_W34SEL] = 2;
			Work.io[Work.IO_TMW] = 4;
			Work.io[Work.IO_TSW] = 0;
			this.center_calc_pla_mon_check(tbl[tblofs + 14]);
			this.window_data[0] = 248;
			this.window_data[3] = 248;
			this.window_data[1] = 7;
			this.window_data[4] = 127;
			this.window_data[6] = 0;
			for (int i = 0; i < 240; i++)
			{
				this.window_data[7 + i] = 65535;
			}
			Work.dma[4].param = 64;
			Work.dma[4].b_idx = Work.IO_BG3HOFS;
			Work.dma[4].a_adr = this.window_data;
			Work.dma[4].a_idx = 0;
			Work.dma[4].a_adr2 = this.window_data;
			this.hdmaswi |= 16;
			this.proc[this.procstg][0] = 10;
			this.proc[this.procstg][1] = 0;
		}
		else
		{
			if (this.proc[this.procstg][0] == 10)
			{
				// Each frame clears slots around row centre_y - 18 plus and minus the counter, and
				// the counter grows by 2, so the band opens two rows each way per frame. For
				// example, centre_y 100 starts at 82. The routine finishes when the counter
				// reaches 240.
				int num = this.center_y - 18 + this.proc[this.procstg][1];
				if (num <= 240)
				{
					this.window_data[7 + num] = 0;
					this.window_data[6 + num] = 0;
				}
				num = this.center_y - 18 - this.proc[this.procstg][1];
				if (num >= 0)
				{
					this.window_data[7 + num] = 0;
					this.window_data[8 + num] = 0;
				}
				this.proc[this.procstg][1] += 2;
				if (this.proc[this.procstg][1] >= 240)
				{
					return 1;
				}
			}
		}
		return 0;
	}

	private void kuath_init(int[] tbl, int tblofs, int ofs)
	{
		this.tmp_c = 0;
		this.tmp_d = 0;
		this.kixy_calc_sub(tbl, tblofs, ofs);
		// Row counts depend on the target. A player gives p_hv's vertical value divided by 8, then
		// 3 rows. A monster gives fields 1 and 3 of its mon_put_data row.
		int num = tbl[tblofs + 14];
		if ((num & 128) == 0)
		{
			this.tmp_a = this.p_hv[num * 2 + 1] / 8;
			this.tmp_b = 3;
		}
		else
		{
			num &= 127;
			this.tmp_a = this.mon_put_data[num * 8 + 1];
			this.tmp_b = this.mon_put_data[num * 8 + 3];
		}
		for (int i = 0; i < 8; i++)
		{
			this.wlaster[256 + i * 2] = Effect.laster_data_3[i];
		}
		for (int i = 8; i < 16; i++)
		{
			this.wlaster[256 + i * 2] = 0;
		}
		// tmp_a entries point at the zero data (272) and tmp_b entries at the wave (256), and one
		// more zero entry follows. For example, counts 5 and 4 give entries 0..4 zero, 5..8 wave,
		// 9 zero, and a terminator at 30. The table stays below 256 only while tmp_a + tmp_b is at
		// most 83.
		for (int i = 0; i < this.tmp_a; i++)
		{
			this.wlaster[i * 3] = 136;
			this.wlaster[i * 3 + 1] = 272;
		}
		for (int i = 0; i < this.tmp_b; i++)
		{
			this.wlaster[(this.tmp_a + i) * 3] = 136;
			this.wlaster[(this.tmp_a + i) * 3 + 1] = 256;
		}
		this.wlaster[(this.tmp_a + this.tmp_b) * 3] = 136;
		this.wlaster[(this.tmp_a + this.tmp_b) * 3 + 1] = 272;
		this.wlaster[(this.tmp_a + this.tmp_b) * 3 + 3] = 0;
		Work.dma[4].param = 66;
		Work.dma[4].b_idx = Work.IO_BG1VOFS;
		Work.dma[4].a_adr = this.wlaster;
		Work.dma[4].a_idx = 0;
		Work.dma[4].a_adr2 = this.wlaster;
		this.hdmaswi |= 16;
	}

	/// <summary>
	/// Rotates only the first 8 wave values (256..270) and leaves the zero half alone.
	/// </summary>
	private void kuath_las()
	{
		int num = (int)this.wlaster[256];
		for (int i = 0; i < 7; i++)
		{
			this.wlaster[256 + i * 2] = this.wlaster[256 + i * 2 + 2];
		}
		this.wlaster[270] = num;
	}

	private void pri_make()
	{
		this.cgaddsub_wor = 4;
	}

	/// <summary>
	/// Fills 240 bytes of row y in a 256-wide buffer with the value y; for example, y = 3 fills
	/// 768..1007 with 3. The value is cut to a byte, but the index is not.
	/// </summary>
	private void draw_line(byte[] dst, int y)
	{
		byte b = (byte)y;
		for (int i = 0; i < 240; i++)
		{
			dst[256 * y + i] = b;
		}
	}
}
