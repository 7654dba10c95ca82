/*
 * Builds the sprite list for battle effects and runs the per-object helpers of the effect script
 * interpreter. Effect objects live in int tables of 15-int entries (pro_adr with pro_c entries,
 * dam_adr with dam_c entries). In each entry, slot 0 holds the script offset into efe_anm, 2 the
 * flags, 3 and 4 an 8-bit x and y whose overflow is kept in flag bits 0 and 1, 5 the attributes, 6
 * and 7 a cell number into efe_cel, and 14 the target id. obj_make and pla_make turn selected
 * entries into 4-int records (x, y, tile, attributes) in objbuf, while each player owns a block at
 * 332 + no * 36 that the player helpers edit directly. brnc_sub maps script branch codes to
 * handlers, and the multi-frame ones keep their step and counter in proc[procstg]. Many methods
 * pass inputs and results through shared scratch fields such as tmp_a to tmp_i, tmpw_a to tmpw_c,
 * pos_x and pos_y, so callers must set those right before the call.
 */
using System;
using UnityEngine;

public partial class Effect
{
	/// <summary>
	/// Advances the script offset stored at tbl[ofs] by the length of command no, looked up in the
	/// table below with bit 7 of no ignored; for example no = 5 adds 3 and no = 14 adds 1.
	/// </summary>
	private void pro_com_data_inc(int[] tbl, int ofs, int no)
	{
		int[] array = new int[]
		{
			0, 2, 2, 2, 2, 3, 3, 3, 3, 2,
			3, 2, 3, 3, 1, 1, 1, 1, 3, 1,
			1, 1, 1, 2, 3, 1, 3, 2, 1, 1
		};
		tbl[ofs] += array[no & 127];
	}

	/// <summary>
	/// Moves the shared center by one step of cenrep_x and cenrep_y, then tests whether the entry's
	/// position lies within tbl[tblofs + 11] pixels of it on both axes. If not, the script offset
	/// in tbl[tblofs] moves on to the next command; if so, the position snaps to the center and the
	/// script jumps to the word stored after the opcode. Always returns 0.
	/// </summary>
	private int pro_com_if_arrive_sub(int[] tbl, int tblofs, int ofs)
	{
		this.center_x += this.cenrep_x;
		this.center_y += this.cenrep_y;
		// Distance on a wrapping 8-bit axis: the difference is masked to 0-255 and, when 128 or
		// more, replaced by 256 minus it, so center 10 against x 250 gives (10 - 250) & 255 = 16
		// rather than 240.
		int num = this.center_x - tbl[tblofs + 3] & 255;
		if (num >= 128)
		{
			num = 256 - num;
		}
		int num2 = this.center_y - tbl[tblofs + 4] & 255;
		if (num2 >= 128)
		{
			num2 = 256 - num2;
		}
		if (num > tbl[tblofs + 11] || num2 > tbl[tblofs + 11])
		{
			// Skips the opcode byte and its two-byte jump target, which the other branch reads at
			// ofs + 1.
			ofs += 3;
			tbl[tblofs] = ofs;
		}
		else
		{
			tbl[tblofs + 3] = this.center_x;
			tbl[tblofs + 4] = this.center_y;
			ofs = Sys.getWord(this.efe_anm, ofs + 1);
			tbl[tblofs] = ofs;
		}
		return 0;
	}

	/// <summary>
	/// Leaves 1 in tmp_a if any entry in the pro table, or in the dam table when dam_c is positive,
	/// has bit 7 of its flag slot set, and 0 otherwise; callers read the answer from tmp_a.
	/// </summary>
	private void pro_all_stop_check()
	{
		this.tmp_a = 0;
		this.pro_all_stop_check_loop(this.pro_adr, this.pro_c);
		if (this.dam_c > 0)
		{
			this.pro_all_stop_check_loop(this.dam_adr, this.dam_c);
		}
	}

	/// <summary>
	/// Entries are 15 ints apart with the flags in slot 2; the scan stops at the first match and
	/// never clears tmp_a, which is why pro_all_stop_check zeroes it first.
	/// </summary>
	private void pro_all_stop_check_loop(int[] tbl, int cnt)
	{
		for (int i = 0; i < cnt; i++)
		{
			if ((tbl[i * 15 + 2] & 128) != 0)
			{
				this.tmp_a = 1;
				break;
			}
		}
	}

	/// <summary>
	/// Replaces bits 1-3 of the attribute int of the record at x (mask 241 keeps bits 0 and 4-7)
	/// with tmp_a, which the caller must hold pre-shifted; meiru_start passes i * 2 so player i
	/// gets palette field i.
	/// </summary>
	private void pl_pal_change(int x)
	{
		this.objbuf[x + 3] &= 241;
		this.objbuf[x + 3] |= this.tmp_a;
	}

	/// <summary>
	/// Copies the first record of the current player's block into the record at 296, unless
	/// mcls_typ is 1 or pl_no has bit 7 set; pl_no 2, for instance, copies from 332 + 72 = 404.
	/// </summary>
	private void pla_sort()
	{
		if (this.mcls_typ == 1)
		{
			return;
		}
		if ((this.pl_no & 128) != 0)
		{
			return;
		}
		int num = 332 + this.pl_no * 4 * 9;
		for (int i = 0; i < 4; i++)
		{
			this.objbuf[296 + i] = this.objbuf[num + i];
		}
	}

	/// <summary>
	/// Sets only the y field (297) of the record at 296 to 240, the same value pl_on_off and
	/// lamp_clear write into y fields.
	/// </summary>
	private void pla_top_cls()
	{
		this.objbuf[297] = 240;
	}

	/// <summary>
	/// Writes 240 into the y field of each of the first five 4-int records in objbuf.
	/// </summary>
	private void lamp_clear()
	{
		this.objbuf[1] = 240;
		this.objbuf[5] = 240;
		this.objbuf[9] = 240;
		this.objbuf[13] = 240;
		this.objbuf[17] = 240;
	}

	/// <summary>
	/// While cri_wor counts down, frames alternate: after each decrement an even value applies the
	/// normal settings through kagenzan_set and an odd value writes a fixed set into Work.io 44 and
	/// 48-50. Starting from 3 the calls go set, fixed, set, and once cri_wor is 0 every call uses
	/// kagenzan_set.
	/// </summary>
	private void kagenzan()
	{
		if (this.cri_wor == 0)
		{
			this.kagenzan_set();
			return;
		}
		this.cri_wor--;
		if ((this.cri_wor & 1) == 0)
		{
			this.kagenzan_set();
			return;
		}
		Work.io[44] = 19;
		Work.io[48] = 0;
		Work.io[49] = 1;
		Work.io[50] = 250;
	}

	private void kagenzan_set()
	{
		// The work values are used when cgswsel_wor is nonzero or bit 2 of special_bat is clear;
		// otherwise bg2_kagenzan runs, which leaves Work.io[44] and Work.io[50] as they were.
		if (this.cgswsel_wor != 0)
		{
			this.kagenzan_work_set();
			return;
		}
		if ((this.special_bat & 4) != 0)
		{
			this.bg2_kagenzan();
			return;
		}
		this.kagenzan_work_set();
	}

	private void kagenzan_work_set()
	{
		Work.io[44] = 23;
		Work.io[45] = this.ts_wor;
		Work.io[48] = this.cgswsel_wor;
		Work.io[49] = this.cgaddsub_wor;
		Work.io[50] = this.coldata_wor;
	}

	private void bg2_kagenzan()
	{
		Work.io[45] = 1;
		Work.io[48] = 2;
		Work.io[49] = 66;
	}

	/// <summary>
	/// Looks up the entry's target id (slot 14) in the battle's target list, whose count is
	/// mbox[10] and whose 8-int records start at mbox[11], and returns bit 0 of the int after the
	/// first matching id. Returns 0 when the list is empty or has no match; tmp_l is left holding
	/// the count.
	/// </summary>
	private int invalid_check(int[] tbl, int tblofs)
	{
		if (Main.battle.mbox[10] == 0)
		{
			return 0;
		}
		this.tmp_l = Main.battle.mbox[10];
		for (int i = 0; i < this.tmp_l; i++)
		{
			if (Main.battle.mbox[i * 8 + 11] == tbl[tblofs + 14])
			{
				if ((Main.battle.mbox[i * 8 + 11 + 1] & 1) != 0)
				{
					return 1;
				}
				return 0;
			}
		}
		return 0;
	}

	/// <summary>
	/// Rebuilds the effect sprite list from record 0: oam_clear_2 runs unless battle.tag is 6,
	/// objcnt restarts at 0 and tmpw_c caps the list at 74 records. pro entries with priority bits
	/// 48 go in first, then those with 32, then dam entries with 48 only, so earlier passes take
	/// the lower record numbers.
	/// </summary>
	private void obj_make()
	{
		if (Main.battle.tag != 6)
		{
			this.oam_clear_2();
		}
		this.objcnt = 0;
		this.tmpw_b = 0;
		this.tmpw_c = 74;
		this.tmp_a = this.pro_c;
		this.obj_make_sub(this.pro_adr, 48);
		this.tmp_a = this.pro_c;
		this.obj_make_sub(this.pro_adr, 32);
		if (this.dam_c > 0)
		{
			this.tmp_a = this.dam_c;
			this.obj_make_sub(this.dam_adr, 48);
		}
	}

	/// <summary>
	/// Draws each of the first tmp_a entries whose flag bits 6 and 7 are both set and whose
	/// attribute bits 4-5 equal pri; the caller must set tmp_a to that table's entry count.
	/// </summary>
	private void obj_make_sub(int[] tbl, int pri)
	{
		this.tmp_b = pri;
		for (int i = 0; i < this.tmp_a; i++)
		{
			int num = i * 15;
			if ((tbl[num + 2] & 192) == 192)
			{
				if ((tbl[num + 5] & 48) == pri)
				{
					this.obj_make_ok(tbl, num);
				}
			}
		}
	}

	/// <summary>
	/// Loads one entry into the shared drawing state (flags to tmp_h, attributes to tmp_c, 8-bit x
	/// and y to pos_x and pos_y) and resolves its cell number through the word table at the start
	/// of efe_cel. Size comes from slots 11 and 12 when flag bit 4 is set or the cell's first
	/// header byte is 0, the two header bytes being skipped in the latter case; otherwise the
	/// header bytes give width and height. Attribute bit 6 picks the mirrored drawer.
	/// </summary>
	private void obj_make_ok(int[] tbl, int ofs)
	{
		this.tmp_h = tbl[ofs + 2];
		this.pos_x = tbl[ofs + 3];
		this.pos_y = tbl[ofs + 4];
		this.tmp_c = tbl[ofs + 5];
		this.pos_x &= 255;
		this.pos_y &= 255;
		// Slot 11 is the width and slot 12 the height in 16-pixel cells; for 3 and 2, tmpw_a is 3
		// + 512 = 515, giving siz_x 3 and siz_y 2.
		this.tmpw_a = tbl[ofs + 11] + tbl[ofs + 12] * 256;
		int num = tbl[ofs + 6] + tbl[ofs + 7] * 256;
		num = Sys.getWord(this.efe_cel, num * 2);
		if ((this.tmp_h & 16) != 0)
		{
			this.siz_x = (this.tmpw_a & 255);
			this.siz_y = this.tmpw_a / 256;
		}
		else
		{
			int num3 = (int)this.efe_cel[num] & 255;
			if (num3 == 0)
			{
				this.siz_x = (this.tmpw_a & 255);
				this.siz_y = this.tmpw_a / 256;
				num += 2;
			}
			else
			{
				this.siz_x = (int)this.efe_cel[num++];
				this.siz_y = (int)this.efe_cel[num++];
			}
		}
		if ((this.tmp_c & 64) == 0)
		{
			this.obj_square_make(num);
		}
		else
		{
			this.obj_square_make_flip(num);
		}
	}

	/// <summary>
	/// Lays out siz_y rows of siz_x cells 16 pixels apart, reading one byte per cell from efe_cel
	/// starting at x. A cell becomes the next objbuf record only if objcnt is below tmpw_c, the
	/// byte is not 255 and the row is in range: without vertical wrap y must be below yout_adr,
	/// with it y must be above 240. Skipped cells still advance the byte pointer and x.
	/// </summary>
	private void obj_square_make(int x)
	{
		for (int i = 0; i < this.siz_y; i++)
		{
			this.tmp_i = this.tmp_h;
			int num = this.pos_x;
			for (int j = 0; j < this.siz_x; j++)
			{
				int num2 = 0;
				if (this.objcnt >= this.tmpw_c)
				{
					num2 = 1;
				}
				if ((this.tmp_i & 2) == 0)
				{
					if (this.pos_y >= this.yout_adr)
					{
						num2 = 1;
					}
				}
				else if (this.pos_y <= 240)
				{
					num2 = 1;
				}
				int num3 = (int)this.efe_cel[x] & 255;
				if (num3 == 255)
				{
					num2 = 1;
				}
				if (num2 == 0)
				{
					// Tile number from the cell byte: bits 0-2 are doubled and bits 3-5 multiplied
					// by 4, so byte 11 gives 8 * 4 + 3 * 2 = 38.
					this.objbuf[this.objcnt * 4 + 2] = (num3 & 56) * 4 + (num3 & 7) * 2;
					// Bits 6-7 of the cell byte are ORed over the entry's attributes, so each cell
					// can add its own flip bits.
					this.objbuf[this.objcnt * 4 + 3] = (num3 & 192) | this.tmp_c;
					this.objbuf[this.objcnt * 4] = this.pos_x;
					this.objbuf[this.objcnt * 4 + 1] = this.pos_y;
					// Wrap bit 0 puts x in the upper 256 range; results above 496 become negative,
					// so pos_x 250 becomes 506 and then -6.
					if ((this.tmp_i & 1) != 0)
					{
						this.objbuf[this.objcnt * 4] += 256;
						if (this.objbuf[this.objcnt * 4] > 496)
						{
							this.objbuf[this.objcnt * 4] -= 512;
						}
					}
					if ((this.tmp_i & 2) != 0)
					{
						this.objbuf[this.objcnt * 4 + 1] += 256;
						if (this.objbuf[this.objcnt * 4 + 1] > 496)
						{
							this.objbuf[this.objcnt * 4 + 1] -= 512;
						}
					}
					this.check_palette(this.objcnt);
					this.obj_make_oamsub();
					this.objcnt++;
				}
				x++;
				this.pos_x += 16;
				// Crossing 255 masks x back to 8 bits and passes this row's flags through bit_riv
				// with riv_dat 1. Row flags are reloaded from tmp_h at each row start, while the
				// vertical case (riv_dat 2) updates tmp_h itself and so holds for all later rows.
				if (this.pos_x > 255)
				{
					this.pos_x &= 255;
					this.riv_dat = 1;
					this.tmp_i = this.bit_riv(this.tmp_i);
				}
			}
			this.pos_x = num;
			this.pos_y += 16;
			if (this.pos_y > 255)
			{
				this.pos_y &= 255;
				this.riv_dat = 2;
				this.tmp_h = this.bit_riv(this.tmp_h);
			}
		}
	}

	/// <summary>
	/// Mirrored form of obj_square_make: attribute bit 6 is removed from tmp_c, each row starts at
	/// the rightmost column, pos_x + (siz_x - 1) * 16, and steps left, and bit 6 of each cell byte
	/// is inverted, so a cell flipped in the data comes out unflipped.
	/// </summary>
	private void obj_square_make_flip(int x)
	{
		this.tmp_c &= 191;
		for (int i = 0; i < this.siz_y; i++)
		{
			this.tmp_i = this.tmp_h;
			int num = this.pos_x;
			this.pos_x += (this.siz_x - 1) * 16;
			for (int j = 0; j < this.siz_x; j++)
			{
				int num2 = 0;
				if (this.objcnt >= this.tmpw_c)
				{
					num2 = 1;
				}
				if ((this.tmp_i & 2) == 0)
				{
					if (this.pos_y >= this.yout_adr)
					{
						num2 = 1;
					}
				}
				else if (this.pos_y <= 240)
				{
					num2 = 1;
				}
				int num3 = (int)this.efe_cel[x] & 255;
				if (num3 == 255)
				{
					num2 = 1;
				}
				if (num2 == 0)
				{
					this.objbuf[this.objcnt * 4 + 2] = (num3 & 56) * 4 + (num3 & 7) * 2;
					this.objbuf[this.objcnt * 4 + 3] = ((num3 ^ 64) & 192) | this.tmp_c;
					this.objbuf[this.objcnt * 4] = this.pos_x;
					this.objbuf[this.objcnt * 4 + 1] = this.pos_y;
					if ((this.tmp_i & 1) != 0)
					{
						this.objbuf[this.objcnt * 4] += 256;
						if (this.objbuf[this.objcnt * 4] > 496)
						{
							this.objbuf[this.objcnt * 4] -= 512;
						}
					}
					if ((this.tmp_i & 2) != 0)
					{
						this.objbuf[this.objcnt * 4 + 1] += 256;
						if (this.objbuf[this.objcnt * 4 + 1] > 496)
						{
							this.objbuf[this.objcnt * 4 + 1] -= 512;
						}
					}
					this.check_palette(this.objcnt);
					this.obj_make_oamsub();
					this.objcnt++;
				}
				x++;
				this.pos_x -= 16;
				// Stepping left past 0 wraps through the mask, e.g. 8 - 16 = -8 becomes 248, and
				// toggles the row flags through bit_riv as in the unmirrored loop.
				if (this.pos_x < 0)
				{
					this.pos_x &= 255;
					this.riv_dat = 1;
					this.tmp_i = this.bit_riv(this.tmp_i);
				}
			}
			this.pos_x = num;
			this.pos_y += 16;
			if (this.pos_y > 255)
			{
				this.pos_y &= 255;
				this.riv_dat = 2;
				this.tmp_h = this.bit_riv(this.tmp_h);
			}
		}
	}

	/// <summary>
	/// Returns at once when attribute bit 0 is set. Otherwise derives the palette number (attribute
	/// bits 1-3 plus 8), a column from the tile's low nibble and a row from tile / 16, and calls
	/// chippalchg when effectimg_pal at row / 2 * 16 + column / 2 differs from that palette. Tile
	/// 38 with attribute 10 gives palette 13, column 6, row 2 and index 19.
	/// </summary>
	private void check_palette(int cnt)
	{
		int num = this.objbuf[cnt * 4 + 2];
		int num2 = this.objbuf[cnt * 4 + 3];
		int num3 = (num2 / 2 & 7) + 8;
		if ((num2 & 1) != 0)
		{
			return;
		}
		// Past the return, bit 0 of the attribute is clear, so this is just the tile's low nibble.
		int num4 = (num & 15) + (num2 & 1) * 16;
		int num5 = num / 16;
		if ((int)this.effectimg_pal[num5 / 2 * 16 + num4 / 2] != num3)
		{
			this.chippalchg(num4, num5, num3 * 16);
		}
	}

	private void obj_make_oamsub()
	{
	}

	/// <summary>
	/// Adds one record per selected pro entry for the current player, starting at record plaadr / 4
	/// with no count cap, priority 48 before 32; kannon_sub's plaadr of 188 starts at record 47.
	/// tmpw_b receives plaadr / 2.
	/// </summary>
	private void pla_make()
	{
		this.objcnt = this.plaadr / 4;
		this.tmpw_b = this.plaadr / 2;
		this.tmp_a = this.pro_c;
		this.pla_make_sub(this.pro_adr, 48);
		this.tmp_a = this.pro_c;
		this.pla_make_sub(this.pro_adr, 32);
	}

	/// <summary>
	/// Selects, among the first tmp_a entries, those with flag bits 7 and 5 set and attribute bits
	/// 4-5 equal to pri.
	/// </summary>
	private void pla_make_sub(int[] tbl, int pri)
	{
		this.tmp_b = pri;
		for (int i = 0; i < this.tmp_a; i++)
		{
			int num = i * 15;
			if ((tbl[num + 2] & 128) != 0)
			{
				if ((tbl[num + 2] & 32) != 0)
				{
					if ((tbl[num + 5] & 48) == pri)
					{
						this.pla_make_ok(tbl, num);
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when pl_no has bit 7 set. Otherwise writes one record at objcnt with the
	/// entry's position, widened by flag bits 0 and 1, a fixed tile value of 66816 and the entry's
	/// top attribute nibble with 13 in the low bits, then copies the current player's pattern
	/// number into slot 5. tmp_d is left holding pl_no.
	/// </summary>
	private void pla_make_ok(int[] tbl, int ofs)
	{
		if ((this.pl_no & 128) != 0)
		{
			return;
		}
		this.tmp_h = tbl[ofs + 2];
		this.pos_x = tbl[ofs + 3];
		this.pos_y = tbl[ofs + 4];
		this.tmp_d = this.pl_no;
		this.tmp_c = ((tbl[ofs + 5] & 240) | 13);
		this.pos_x &= 255;
		this.pos_y &= 255;
		if ((tbl[ofs + 2] & 1) != 0)
		{
			this.pos_x += 256;
			// Here the wrap limit is 486: x 240 with bit 0 set becomes 496 and then -16.
			if (this.pos_x > 486)
			{
				this.pos_x -= 512;
			}
		}
		if ((tbl[ofs + 2] & 2) != 0)
		{
			this.pos_y += 256;
			if (this.pos_y > 486)
			{
				this.pos_y -= 512;
			}
		}
		this.objbuf[this.objcnt * 4 + 2] = 66816;
		this.objbuf[this.objcnt * 4 + 3] = this.tmp_c;
		this.objbuf[this.objcnt * 4] = this.pos_x;
		this.objbuf[this.objcnt * 4 + 1] = this.pos_y;
		this.objcnt++;
		this.p_pat_no[5] = this.p_pat_no[this.pl_no];
	}

	private void ply_obj_move()
	{
		this.ply_obj_move_2(this.pl_no);
	}

	/// <summary>
	/// Moves player no by tmp_e - tmp_d in x and tmp_c - tmp_b in y on its stored position in p_hv
	/// (x at no * 2, y at no * 2 + 1), then writes both into the record pl_oam_calc returns. With
	/// all four at 0, as meiru_start sets them, it only rewrites the stored position.
	/// </summary>
	private void ply_obj_move_2(int no)
	{
		this.p_hv[no * 2] -= this.tmp_d;
		this.p_hv[no * 2] += this.tmp_e;
		this.p_hv[no * 2 + 1] -= this.tmp_b;
		this.p_hv[no * 2 + 1] += this.tmp_c;
		int num = this.pl_oam_calc();
		this.objbuf[num] = this.p_hv[no * 2];
		this.objbuf[num + 1] = this.p_hv[no * 2 + 1];
	}

	/// <summary>
	/// Writes 240 into the y field of the current player's record; p_hv is left alone, so
	/// ply_obj_move writes the stored position back.
	/// </summary>
	private void pl_on_off()
	{
		int num = this.pl_oam_calc();
		this.objbuf[num + 1] = 240;
	}

	/// <summary>
	/// Places the current player's record at x, y directly, without updating p_hv.
	/// </summary>
	private void efect_pl_put(int x, int y)
	{
		int num = this.pl_oam_calc();
		this.objbuf[num] = x;
		this.objbuf[num + 1] = y;
	}

	/// <summary>
	/// XOR toggles attribute bit 6 here and bit 7 in efect_pl_turn_v, so a second call undoes the
	/// first.
	/// </summary>
	private void efect_pl_turn_h()
	{
		this.objbuf[this.pl_oam_calc() + 3] ^= 64;
	}

	private void efect_pl_turn_v()
	{
		this.objbuf[this.pl_oam_calc() + 3] ^= 128;
	}

	/// <summary>
	/// For each target in the battle's list whose id has bit 7 clear, copies the stored x from p_hv
	/// into the x field of that player's record; y is not touched.
	/// </summary>
	private void pl_hv_set()
	{
		for (int i = 0; i < Main.battle.mbox[10]; i++)
		{
			int num = Main.battle.mbox[11 + 8 * i];
			if ((num & 128) == 0)
			{
				int num2 = this.pl_oam_calc_2(num);
				this.objbuf[num2] = this.p_hv[num * 2];
			}
		}
	}

	private int pl_oam_calc()
	{
		return this.pl_oam_calc_2(this.pl_no);
	}

	/// <summary>
	/// Each player owns 9 records of 4 ints starting at 332, so player 1's block starts at 332 + 36
	/// = 368.
	/// </summary>
	private int pl_oam_calc_2(int no)
	{
		return 332 + no * 4 * 9;
	}

	private void oamsub_0aah()
	{
	}

	/// <summary>
	/// Builds one set of child entries per target in the battle's list; child_pro_make_2 builds a
	/// set for the first target only.
	/// </summary>
	private void child_pro_make(int ofs)
	{
		this.child_pro_make_sub(Main.battle.mbox[10], ofs);
	}

	private void child_pro_make_2(int ofs)
	{
		this.child_pro_make_sub(1, ofs);
	}

	/// <summary>
	/// Appends child entries after the existing pro_c entries from a template at the word found at
	/// ofs + 1: a count byte, then per child a two-byte script offset and six bytes for slots 2-7.
	/// The template is repeated for each of the first no targets, tagged with the target id in slot
	/// 14 and given flag bit 3 when bit 0 of that target's next int is set. With 2 targets and a
	/// count of 3, pro_c grows by 6; nothing is added when the list is empty.
	/// </summary>
	private void child_pro_make_sub(int no, int ofs)
	{
		this.tmp_b = no;
		if (Main.battle.mbox[10] == 0)
		{
			return;
		}
		this.tmpw_a = Sys.getWord(this.efe_anm, ofs + 1);
		this.tmpw_b = this.pro_c * 15;
		this.tmp_e = 0;
		for (int i = 0; i < this.tmp_b; i++)
		{
			int num = i * 8;
			this.tmp_c = Main.battle.mbox[num + 11];
			this.tmp_d = 8;
			if ((Main.battle.mbox[num + 12] & 1) == 0)
			{
				this.tmp_d = 0;
			}
			int num2 = this.tmpw_b;
			// num3 restarts at the template for every target, so each target gets the same
			// children.
			int num3 = this.tmpw_a;
			this.tmp_f = (int)this.efe_anm[num3];
			num3++;
			for (int j = 0; j < this.tmp_f; j++)
			{
				this.pro_adr[num2 + 14] = this.tmp_c;
				this.pro_adr[num2] = Sys.getWord(this.efe_anm, num3);
				num3 += 2;
				this.pro_adr[num2 + 2] = ((int)this.efe_anm[num3++] & 255);
				this.pro_adr[num2 + 3] = ((int)this.efe_anm[num3++] & 255);
				this.pro_adr[num2 + 4] = ((int)this.efe_anm[num3++] & 255);
				this.pro_adr[num2 + 5] = ((int)this.efe_anm[num3++] & 255);
				this.pro_adr[num2 + 6] = ((int)this.efe_anm[num3++] & 255);
				this.pro_adr[num2 + 7] = ((int)this.efe_anm[num3++] & 255);
				this.pro_adr[num2 + 2] |= this.tmp_d;
				num2 += 15;
				this.tmp_e++;
			}
			this.tmpw_b = num2;
		}
		this.pro_c += this.tmp_e;
	}

	/// <summary>
	/// Reads the x and y offsets from the two bytes after the opcode at ofs into tmp_c and tmp_d,
	/// then positions the entry on its target through kixy_calc_sub.
	/// </summary>
	private void kixy_calc(int[] tbl, int tblofs, int ofs)
	{
		this.tmp_c = ((int)this.efe_anm[ofs + 1] & 255);
		this.tmp_d = ((int)this.efe_anm[ofs + 2] & 255);
		this.kixy_calc_sub(tbl, tblofs, ofs);
	}

	/// <summary>
	/// Positions the entry from its target id in slot 14: a player (bit 7 clear) uses its stored
	/// position plus 12, any other id the mon_put_data record (id &amp; 127) * 8; tmp_c and tmp_d
	/// are then subtracted. An x outside 0-255 sets flag bit 0 and is masked, otherwise bit 0 is
	/// cleared; y is only masked, except that for effectno 162 a non-player y outside range sets or
	/// clears flag bit 1.
	/// </summary>
	private void kixy_calc_sub(int[] tbl, int tblofs, int ofs)
	{
		int num = tbl[tblofs + 14];
		if ((num & 128) == 0)
		{
			tbl[tblofs + 4] = this.p_hv[num * 2 + 1] + 12 - this.tmp_d;
			// A player x of 250 with an offset of 0 gives 262: flag bit 0 is set and x becomes 6.
			tbl[tblofs + 3] = this.p_hv[num * 2] + 12 - this.tmp_c;
			if (tbl[tblofs + 3] < 0 || tbl[tblofs + 3] > 255)
			{
				tbl[tblofs + 2] |= 1;
				tbl[tblofs + 3] &= 255;
			}
			else
			{
				tbl[tblofs + 2] &= 254;
			}
			tbl[tblofs + 4] &= 255;
		}
		else
		{
			num &= 127;
			int num2 = num * 8;
			tbl[tblofs + 4] = (int)(this.mon_put_data[num2 + 1] * 8);
			tbl[tblofs + 4] += (int)this.mon_put_data[num2 + 3] * 4 - this.tmp_d;
			// With byte 0 at 10 and byte 2 at 6, x is 80 + 24 = 104 before tmp_c is subtracted.
			tbl[tblofs + 3] = (int)(this.mon_put_data[num2] * 8);
			tbl[tblofs + 3] += (int)this.mon_put_data[num2 + 2] * 4 - this.tmp_c;
			if (tbl[tblofs + 3] < 0 || tbl[tblofs + 3] > 255)
			{
				tbl[tblofs + 2] |= 1;
				tbl[tblofs + 3] &= 255;
			}
			else
			{
				tbl[tblofs + 2] &= 254;
			}
			if (this.effectno == 162)
			{
				if (tbl[tblofs + 4] < 0 || tbl[tblofs + 4] > 255)
				{
					tbl[tblofs + 2] |= 2;
				}
				else
				{
					tbl[tblofs + 2] &= 253;
				}
			}
			tbl[tblofs + 4] &= 255;
		}
	}

	/// <summary>
	/// Same placement as kixy_calc, except the x offset is added instead of subtracted and y never
	/// changes flag bit 1.
	/// </summary>
	private void kixy_calc_2(int[] tbl, int tblofs, int ofs)
	{
		this.tmp_c = ((int)this.efe_anm[ofs + 1] & 255);
		this.tmp_d = ((int)this.efe_anm[ofs + 2] & 255);
		int num = tbl[tblofs + 14];
		if ((num & 128) == 0)
		{
			tbl[tblofs + 4] = this.p_hv[num * 2 + 1] + 12 - this.tmp_d;
			tbl[tblofs + 3] = this.p_hv[num * 2] + 12 + this.tmp_c;
			if (tbl[tblofs + 3] < 0 || tbl[tblofs + 3] > 255)
			{
				tbl[tblofs + 2] |= 1;
				tbl[tblofs + 3] &= 255;
			}
			else
			{
				tbl[tblofs + 2] &= 254;
			}
			tbl[tblofs + 4] &= 255;
		}
		else
		{
			num &= 127;
			int num2 = num * 8;
			tbl[tblofs + 4] = (int)(this.mon_put_data[num2 + 1] * 8);
			tbl[tblofs + 4] += (int)this.mon_put_data[num2 + 3] * 4 - this.tmp_d;
			tbl[tblofs + 3] = (int)(this.mon_put_data[num2] * 8);
			tbl[tblofs + 3] += (int)this.mon_put_data[num2 + 2] * 4 + this.tmp_c;
			if (tbl[tblofs + 3] < 0 || tbl[tblofs + 3] > 255)
			{
				tbl[tblofs + 2] |= 1;
				tbl[tblofs + 3] &= 255;
			}
			else
			{
				tbl[tblofs + 2] &= 254;
			}
			tbl[tblofs + 4] &= 255;
		}
	}

	/// <summary>
	/// Places a point radius away from (center_x, center_y) for the angle in angle: bits 8-9 pick
	/// the quadrant, 0 adding x and subtracting y, 256 adding both, 512 adding y and subtracting x,
	/// 768 subtracting both. A coordinate that leaves 0-255 is masked to 8 bits and recorded in
	/// circle_bit, bit 0 for x and bit 1 for y.
	/// </summary>
	public void circle_calc()
	{
		this.circle_bit = 0;
		int num = this.angle & 768;
		if (num == 0)
		{
			this.ang_calc_00_180();
			this.circle_y = this.center_y - this.circle_y;
			if (this.circle_y < 0)
			{
				this.circle_bit |= 2;
				this.circle_y &= 255;
			}
			this.circle_x = this.center_x + this.circle_x;
			if (this.circle_x > 255)
			{
				this.circle_bit |= 1;
				this.circle_x &= 255;
				return;
			}
		}
		else if (num == 256)
		{
			this.ang_calc_90_270();
			this.circle_y = this.center_y + this.circle_y;
			if (this.circle_y > 255)
			{
				this.circle_bit |= 2;
				this.circle_y &= 255;
			}
			this.circle_x = this.center_x + this.circle_x;
			if (this.circle_x > 255)
			{
				this.circle_bit |= 1;
				this.circle_x &= 255;
				return;
			}
		}
		else if (num == 512)
		{
			this.ang_calc_00_180();
			this.circle_y = this.center_y + this.circle_y;
			if (this.circle_y > 255)
			{
				this.circle_bit |= 2;
				this.circle_y &= 255;
			}
			this.circle_x = this.center_x - this.circle_x;
			if (this.circle_x < 0)
			{
				this.circle_bit |= 1;
				this.circle_x &= 255;
				return;
			}
		}
		else
		{
			this.ang_calc_90_270();
			this.circle_y = this.center_y - this.circle_y;
			if (this.circle_y < 0)
			{
				this.circle_bit |= 2;
				this.circle_y &= 255;
			}
			this.circle_x = this.center_x - this.circle_x;
			if (this.circle_x < 0)
			{
				this.circle_bit |= 1;
				this.circle_x &= 255;
			}
		}
	}

	public void ang_calc_00_180()
	{
		// Quadrants 0 and 512 take x from sindata at the low 8 angle bits and y at the mirrored
		// index (255 - angle) & 255; ang_calc_90_270 swaps the two roles.
		this.circle_x = this.ang_calc_x(this.angle & 255);
		this.circle_y = this.ang_calc_y(255 - this.angle & 255);
	}

	public void ang_calc_90_270()
	{
		this.circle_y = this.ang_calc_y(this.angle & 255);
		this.circle_x = this.ang_calc_x(255 - this.angle & 255);
	}

	/// <summary>
	/// Scales the table value by radius / 256 after optional shrinking from cirprs: bit 0 halves
	/// it, bit 1 (checked only with bit 0) halves again, and bit 2 (only with both) divides by 4
	/// more, for factors of 1/2, 1/4 and 1/16. A value of 200 with cirprs 3 and radius 64 gives 50
	/// * 64 / 256 = 12. tmp_a is overwritten.
	/// </summary>
	public int ang_calc_x(int r)
	{
		this.tmp_a = Effect.sindata[r];
		if ((this.cirprs & 1) != 0)
		{
			this.tmp_a /= 2;
			if ((this.cirprs & 2) != 0)
			{
				this.tmp_a /= 2;
				if ((this.cirprs & 4) != 0)
				{
					this.tmp_a /= 2;
					this.tmp_a /= 2;
				}
			}
		}
		return this.tmp_a * this.radius / 256;
	}

	/// <summary>
	/// Same as ang_calc_x for the y axis, with cirprs bits 4, 5 and 6 in place of 0, 1 and 2.
	/// </summary>
	public int ang_calc_y(int r)
	{
		this.tmp_a = Effect.sindata[r];
		if ((this.cirprs & 16) != 0)
		{
			this.tmp_a /= 2;
			if ((this.cirprs & 32) != 0)
			{
				this.tmp_a /= 2;
				if ((this.cirprs & 64) != 0)
				{
					this.tmp_a /= 2;
					this.tmp_a /= 2;
				}
			}
		}
		return this.tmp_a * this.radius / 256;
	}

	/// <summary>
	/// Sets center_x and center_y to the target's reference point, then shifts it by half the size
	/// of the entry's cell from slots 6 and 7.
	/// </summary>
	public void center_calc(int[] tbl, int tblofs, int no)
	{
		this.center_calc_pla_mon_check(no);
		this.center_calc_repair(tbl[tblofs + 6] + tbl[tblofs + 7] * 256);
	}

	/// <summary>
	/// For a player the center is the stored position plus 12, with tmp_c 20 and tmp_d 12;
	/// otherwise the mon_put_data record (no &amp; 127) * 8 gives x = byte0 * 8 + byte2 * 4 and y =
	/// byte1 * 8 + byte3 * 4, with tmp_d = byte3 * 4 and tmp_c = byte2 * 4 / 2 + 8.
	/// </summary>
	public void center_calc_pla_mon_check(int no)
	{
		if ((no & 128) == 0)
		{
			this.tmp_d = 12;
			this.center_y = this.p_hv[no * 2 + 1] + 12;
			this.tmp_c = 20;
			this.center_x = this.p_hv[no * 2] + 12;
			return;
		}
		no &= 127;
		no *= 8;
		this.tmp_d = (int)(this.mon_put_data[no + 3] * 4);
		this.center_y = (int)this.mon_put_data[no + 1] * 8 + this.tmp_d;
		this.tmp_b = (int)(this.mon_put_data[no + 2] * 4);
		this.tmp_c = this.tmp_b / 2 + 8;
		this.center_x = (int)this.mon_put_data[no] * 8 + this.tmp_b;
	}

	/// <summary>
	/// Finds the cell's header through the efe_cel word table and moves the center left by width *
	/// 8 and up by height * 8, half a layout of 16-pixel cells, clamping each at 0; a 2 by 3 cell
	/// moves it by 16 and 24.
	/// </summary>
	public void center_calc_repair(int x)
	{
		x = Sys.getWord(this.efe_cel, x * 2);
		this.tmp_b = ((int)this.efe_cel[x++] & 255) * 8;
		this.center_x -= this.tmp_b;
		if (this.center_x < 0)
		{
			this.center_x = 0;
		}
		this.tmp_b = ((int)this.efe_cel[x] & 255) * 8;
		this.center_y -= this.tmp_b;
		if (this.center_y < 0)
		{
			this.center_y = 0;
		}
	}

	/// <summary>
	/// Aims the entry from the current pos_x, pos_y toward its target point in slots 9 and 10.
	/// Attribute bit 6 is set when the target x is below pos_x, slot 13 records which of four cases
	/// applies (0 to 3), and slot 12 gets the tandata index or 255 minus it depending on the case.
	/// pos_x and pos_y are overwritten with the absolute distances.
	/// </summary>
	public void search_angle(int[] tbl, int tblofs)
	{
		if (tbl[tblofs + 9] < this.pos_x)
		{
			tbl[tblofs + 5] |= 64;
			if (tbl[tblofs + 10] >= this.pos_y)
			{
				tbl[tblofs + 13] = 0;
				this.pos_x -= tbl[tblofs + 9];
				this.pos_y = tbl[tblofs + 10] - this.pos_y;
				this.search_angle_sub();
				tbl[tblofs + 12] = 255 - this.tmpw_c;
				return;
			}
			tbl[tblofs + 13] = 1;
			this.pos_x -= tbl[tblofs + 9];
			this.pos_y -= tbl[tblofs + 10];
			this.search_angle_sub();
			tbl[tblofs + 12] = this.tmpw_c;
			return;
		}
		else
		{
			tbl[tblofs + 5] &= 191;
			if (tbl[tblofs + 10] < this.pos_y)
			{
				tbl[tblofs + 13] = 2;
				this.pos_x = tbl[tblofs + 9] - this.pos_x;
				this.pos_y -= tbl[tblofs + 10];
				this.search_angle_sub();
				tbl[tblofs + 12] = 255 - this.tmpw_c;
				return;
			}
			tbl[tblofs + 13] = 3;
			this.pos_x = tbl[tblofs + 9] - this.pos_x;
			this.pos_y = tbl[tblofs + 10] - this.pos_y;
			this.search_angle_sub();
			tbl[tblofs + 12] = this.tmpw_c;
			return;
		}
	}

	/// <summary>
	/// Turns the distances into a slope dy * 255 / dx, treating dx 0 as 1 and capping at 65535, and
	/// leaves in tmpw_c the first tandata index whose value is not below it; dx 10 and dy 10 give a
	/// slope of 255.
	/// </summary>
	public void search_angle_sub()
	{
		if (this.pos_x == 0)
		{
			this.pos_x = 1;
		}
		this.tmpw_a = this.pos_y * 255 / this.pos_x;
		if (this.tmpw_a > 65535)
		{
			this.tmpw_a = 65535;
		}
		this.tmpw_c = 0;
		while (Effect.tandata[this.tmpw_c] < this.tmpw_a)
		{
			this.tmpw_c++;
		}
	}

	/// <summary>
	/// Runs the handler for script branch code n and returns 1 unless that handler gives its own
	/// result; codes 255 and 254 only raise pro_stop or pro_stop2, and unknown codes do nothing and
	/// return 1.
	/// </summary>
	public int brnc_sub(int[] tbl, int tblofs, int n, int ofs)
	{
		int result = 1;
		switch (n)
		{
			case 1:
				this.kannon_sub();
				break;
			case 2:
				this.fstrike_set(tbl, tblofs);
				break;
			case 3:
				this.window_circle_calc(tbl, tblofs);
				break;
			case 4:
				this.fstrike_reset();
				break;
			case 5:
				this.zanzo_ken_init(tbl, tblofs);
				break;
			case 6:
				this.zanzo_ken(tbl, tblofs);
				break;
			case 7:
				this.s_staff(tbl, tblofs);
				break;
			case 8:
				this.kouryu_ken(tbl, tblofs, ofs);
				break;
			case 9:
				this.brnc9();
				break;
			case 10:
				this.kouryu_ken_3(tbl, tblofs);
				break;
			case 11:
				this.bunsi_bunkai();
				break;
			case 12:
				this.sakusyon_2(tbl, tblofs);
				break;
			case 13:
				this.yuki(tbl, tblofs);
				break;
			case 14:
				result = this.mumei_ken(tblofs);
				break;
			case 15:
				this.brnc15();
				break;
			case 16:
				this.brnc16();
				break;
			case 17:
				result = this.brnc17(tblofs);
				break;
			case 18:
				result = this.brnc18();
				break;
			case 19:
				this.flip_reset();
				break;
			case 20:
				result = this.gigendan();
				break;
			case 21:
				this.gentai();
				break;
			case 22:
				result = this.dont_move(tblofs);
				break;
			case 23:
				this.koura_wari(tbl, tblofs);
				break;
			case 24:
				this.crtouty_set(tbl, tblofs);
				break;
			case 25:
				this.window_laster();
				break;
			case 26:
				this.quick_init();
				break;
			case 27:
				this.quick_move();
				break;
			case 28:
				this.quick_end();
				break;
			case 29:
				this.bg2_las_init();
				break;
			case 30:
				this.bg2_las();
				break;
			case 31:
				this.bg3_las();
				break;
			case 32:
				this.bg1_vlas_init();
				break;
			case 33:
				this.bg1_vlas();
				break;
			case 34:
				this.bg1_las_init();
				break;
			case 35:
				this.fire_init();
				break;
			case 36:
				this.fire_up(tbl, tblofs);
				break;
			case 37:
				this.fire_down(tbl, tblofs);
				break;
			case 38:
				this.fire_ups(tbl, tblofs);
				break;
			case 39:
				this.fire_downs(tbl, tblofs);
				break;
			case 40:
				this.bg2_vlas_init();
				break;
			case 41:
				this.dark_init();
				break;
			case 42:
				result = this.s_staff2(tbl, tblofs);
				break;
			case 43:
				this.kuath_init(tbl, tblofs, ofs);
				break;
			case 44:
				this.kuath_las();
				break;
			case 45:
				this.pri_init(tbl, tblofs);
				break;
			case 46:
				this.pri_shift();
				break;
			case 47:
				this.pri_dec();
				break;
			case 100:
				result = this.meiru_start(tblofs);
				break;
			case 101:
				result = this.meiru_end(tblofs);
				break;
			case 255:
				this.pro_stop = 1;
				break;
			case 254:
				this.pro_stop2 = 1;
				break;
		}
		return result;
	}

	/// <summary>
	/// Multi-frame step driven by proc[procstg][0]. Step 0 redraws each occupied player at its
	/// stored position with palette field i, sets monsterdisp_pal to 127, starts kagenzan_direct at
	/// white with level 0, then moves to step 10 with counter 0 and continues in the same call.
	/// Step 10 raises the counter, fades palettes 8-12, darkens each shown monster to 255 - counter
	/// * 8 and sets the level to counter * 8, capped at 255. At 32 it moves to step 20, so only
	/// later calls return 1.
	/// </summary>
	public int meiru_start(int tblofs)
	{
		if (this.proc[this.procstg][0] == 0)
		{
			for (int i = 0; i < 5; i++)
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
			}
			// The loop above overwrote pl_no, so it is restored from mbox[0].
			this.pl_no = Main.battle.mbox[0];
			for (int i = 0; i < 10; i++)
			{
				this.monsterdisp_pal[i] = 127;
			}
			this.kagenzan_direct = 1;
			this.kagenzan_direct_col[0] = 255;
			this.kagenzan_direct_col[1] = 255;
			this.kagenzan_direct_col[2] = 255;
			this.kagenzan_direct_col[3] = 0;
			this.col_trn(16, 5);
			this.proc[this.procstg][0] = 10;
			this.proc[this.procstg][1] = 0;
		}
		if (this.proc[this.procstg][0] == 10)
		{
			this.proc[this.procstg][1]++;
			for (int i = 8; i < 13; i++)
			{
				this.fade_out(i);
			}
			for (int i = 0; i < 10; i++)
			{
				if (this.m_pat_no[i] < 128)
				{
					// At counter 16 monsters get 255 - 128 = 127; at 32 the value reaches -1.
					int num = -this.proc[this.procstg][1] * 8;
					int r = 255 + num;
					this.m_monster[i].SetColor(r, r, r);
				}
			}
			this.kagenzan_direct_col[3] = this.proc[this.procstg][1] * 8;
			if (this.kagenzan_direct_col[3] > 255)
			{
				this.kagenzan_direct_col[3] = 255;
			}
			this.col_put();
			if (this.proc[this.procstg][1] >= 32)
			{
				this.proc[this.procstg][0] = 20;
			}
		}
		else if (this.proc[this.procstg][0] == 20)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Reverse of meiru_start: step 0 redraws the players and resets monsterdisp_pal without
	/// touching kagenzan_direct, and the counter starts at 32 and falls by one per call. Each call
	/// fades palettes 8-12, sets monsters to 255 - counter * 8 and the level to counter * 8; at 0
	/// kagenzan_direct becomes -1 and the step moves to 20, after which calls return 1.
	/// </summary>
	private int meiru_end(int tblofs)
	{
		if (this.proc[this.procstg][0] == 0)
		{
			for (int i = 0; i < 5; i++)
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
			}
			this.pl_no = Main.battle.mbox[0];
			for (int i = 0; i < 10; i++)
			{
				this.monsterdisp_pal[i] = 127;
			}
			this.proc[this.procstg][0] = 10;
			this.proc[this.procstg][1] = 32;
		}
		if (this.proc[this.procstg][0] == 10)
		{
			this.proc[this.procstg][1]--;
			for (int i = 8; i < 13; i++)
			{
				for (int j = 0; j < 48; j++)
				{
					// Copies the 48 colbuf entries of palette i into tmp_buf, each masked to
					// 0-255, before fade_out runs for that palette.
					this.tmp_buf[j] = (int)(this.colbuf[i * 48 + j] & 255);
				}
				this.fade_out(i);
			}
			for (int i = 0; i < 10; i++)
			{
				if (this.m_pat_no[i] < 128)
				{
					// The first call gives counter 31 and 255 - 248 = 7; the last gives 255.
					int num = -this.proc[this.procstg][1] * 8;
					int r = 255 + num;
					this.m_monster[i].SetColor(r, r, r);
				}
			}
			this.col_put();
			this.kagenzan_direct_col[3] = this.proc[this.procstg][1] * 8;
			if (this.kagenzan_direct_col[3] > 255)
			{
				this.kagenzan_direct_col[3] = 255;
			}
			if (this.proc[this.procstg][1] <= 0)
			{
				this.kagenzan_direct = -1;
				this.proc[this.procstg][0] = 20;
			}
		}
		else if (this.proc[this.procstg][0] == 20)
		{
			return 1;
		}
		return 0;
	}

	private void kannon_sub()
	{
		// Sets the player record start used by pla_make to 188, record 47, before duplicating the
		// current player into slot 5.
		this.plaadr = 188;
		this.brnc1_sub();
	}

	/// <summary>
	/// Skipped when pl_no has bit 7 set. Copies the current player's object, pattern and palette
	/// numbers into slot 5 and its 48-entry palette block from colmain 48 * (8 + pl_no) to 672 (48
	/// * 14), then calls storePlayer with 5 and 14 and gives pcimg[5] that palette; pl_no 2 copies
	/// from 480.
	/// </summary>
	private void brnc1_sub()
	{
		if ((this.pl_no & 128) != 0)
		{
			return;
		}
		this.p_obj_no[5] = this.p_obj_no[this.pl_no];
		this.p_pat_no[5] = this.p_pat_no[this.pl_no];
		this.p_pal_no[5] = this.p_pal_no[this.pl_no];
		Array.Copy(this.colmain, 48 * (8 + this.pl_no), this.colmain, 672, 48);
		this.storePlayer(5, 14);
		this.pcimg[5].setPalette(this.colmain, 672);
	}

	/// <summary>
	/// Passes 65280 in tmpw_a to window_set0 with 2 as its last argument; koura_wari passes 255
	/// with 3.
	/// </summary>
	private void fstrike_set(int[] tbl, int tblofs)
	{
		this.tmpw_a = 65280;
		this.window_set0(tbl, tblofs, 2);
	}

	private void koura_wari(int[] tbl, int tblofs)
	{
		this.tmpw_a = 255;
		this.window_set0(tbl, tblofs, 3);
	}
}
