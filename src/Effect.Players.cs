/*
 * Battle-effect helpers for the `Effect` class. They cover a 240-entry background palette that is
 * ramped, rotated and faded, and the party's sprite entries in `objbuf`, whose pose pattern and
 * palette colours are recomputed every frame from the `p_sta` and `p_pos` bit flags. They also
 * decode 15-bit colour tables and packed tile data into `colmain` and `effectimg`, and run
 * frame-stepped escape and damage sequences. Palettes in `colmain` are 48 bytes each (16 colours
 * of three bytes), and any change to palette k is reported by setting bit k of `coltouch`. Step
 * methods keep their stage and counter in `proc[procstg]` and return 0 while running and 1 when
 * finished, so callers call them once per frame until they return 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class Effect
{
    /// <summary>
    /// Builds 240 palette entries in two passes of 120, each holding four 30-entry bands that ramp
    /// one or two channels up and back down. It then points DMA channel 4 at the `wlaster` table
    /// for `IO_BG3HOFS` and picks `scr3_mask` from the effect table.
    /// </summary>
    private void pri_init(int[] tbl, int tblofs)
    {
        int num;
        int num2;
        int num3;
        int num4;
        Color32[] array = this.m_img_bg3.m_palette;
        for (num4 = 0; num4 < 2; num4++)
        {
            num3 = num4 * 120;
            num = 0;
            while (num < 30)
            {
                // Rises for the first 15 steps and falls for the next 15: `num` 0 gives 0, 14
                // gives 224, 15 gives 480-240=240 and 29 gives 16.
                num2 = ((num < 15) ? (num * 16) : (480 - num * 16));
                array[num3] = DGraphics.getColorOfRGB(0, 0, num2);
                // `draw_line` is passed the same index as the palette entry just written, so each
                // entry gets its own line.
                this.draw_line(this.m_img_bg3.m_px, num3);
                array[num3 + 30] = DGraphics.getColorOfRGB(num2, 0, 0);
                this.draw_line(this.m_img_bg3.m_px, num3 + 30);
                array[num3 + 60] = DGraphics.getColorOfRGB(0, num2, 0);
                this.draw_line(this.m_img_bg3.m_px, num3 + 60);
                array[num3 + 90] = DGraphics.getColorOfRGB(num2, num2, 0);
                this.draw_line(this.m_img_bg3.m_px, num3 + 90);
                num3++;
                num++;
            }
        }
        this.m_img_bg3.Apply(this.m_img_bg3.m_palette);
        this.wlaster[0] = 240;
        this.wlaster[1] = 4;
        this.wlaster[3] = 0;
        this.wlaster[4] = 0;
        this.wlaster[5] = 0;
        Work.dma[4].param = 66;
        Work.dma[4].b_idx = Work.IO_BG3HOFS;
        Work.dma[4].a_adr = this.wlaster;
        Work.dma[4].a_idx = 0;
        Work.dma[4].a_adr2 = this.wlaster;
        // Sets value 16 in `hdmaswi` after `dma[4]` has been fully configured above.
        this.hdmaswi |= 16;
        this.pri_make();
        // Defaults to 128. When `special_bat` bit 2 is set, only an entry exactly equal to 1
        // clears it; otherwise bit 128 of the entry clears it.
        num = 128;
        if ((this.special_bat & 2) != 0)
        {
            if (tbl[tblofs + 14] == 1)
            {
                num = 0;
            }
        }
        else if ((tbl[tblofs + 14] & 128) != 0)
        {
            num = 0;
        }
        this.scr3_mask = num;
    }

    /// <summary>
    /// Advances `wlaster[5]` and rotates all 240 palette entries down by one with wraparound, so
    /// the colour bands scroll by one entry per call. For example, `wlaster[5]` 239 becomes 240 %
    /// 240 = 0.
    /// </summary>
    private void pri_shift()
    {
        this.wlaster[5]++;
        this.wlaster[5] %= 240;
        // Entry 0 is saved before the shift overwrites it, so it can wrap around to entry 239.
        Color32 color = this.m_img_bg3.m_palette[0];
        for (int i = 0; i < 239; i++)
        {
            this.m_img_bg3.m_palette[i] = this.m_img_bg3.m_palette[i + 1];
        }
        this.m_img_bg3.m_palette[239] = color;
        // Without this upload the rotated colours would stay only in the CPU-side array;
        // `Apply(false, false)` skips mipmap generation and keeps the texture readable for the
        // next call.
        this.m_img_bg3.m_palette_tex.SetPixels32(this.m_img_bg3.m_palette);
        this.m_img_bg3.m_palette_tex.Apply(false, false);
    }

    /// <summary>
    /// Lowers the alpha of each of the 240 entries by 7 per call. `Color32.a` is a byte, so in an
    /// unchecked context an alpha below 7 wraps around: 5 becomes 254.
    /// </summary>
    private void pri_dec()
    {
        for (int i = 0; i < 240; i++)
        {
            this.m_img_bg3.m_palette[i].a -= 7;
        }
        this.m_img_bg3.m_palette_tex.SetPixels32(this.m_img_bg3.m_palette);
        this.m_img_bg3.m_palette_tex.Apply(false, false);
    }

    /// <summary>
    /// Resets six slots of per-member object, pattern and palette numbers, then reads the party
    /// count from `mbox[96]` and one 5-byte record per member. For member 1 the record bytes used
    /// are `mbox[102]` (palette), `mbox[103]` (object) and `mbox[105]`/`mbox[106]`, each multiplied
    /// by 8 into `p_hv[2]`/`p_hv[3]`.
    /// </summary>
    private void make_player()
    {
        Sys.memset(this.p_obj_no, 0, 6);
        Sys.memset(this.p_pat_no, 2, 6);
        Sys.memset(this.p_pal_no, 0, 6);
        this.party_cou = Main.battle.mbox[96];
        for (int i = 0; i < this.party_cou; i++)
        {
            this.p_pal_no[i] = Main.battle.mbox[96 + i * 5 + 1];
            this.p_obj_no[i] = Main.battle.mbox[96 + i * 5 + 2];
            this.p_hv[i * 2] = Main.battle.mbox[96 + i * 5 + 4] * 8;
            this.p_hv[i * 2 + 1] = Main.battle.mbox[96 + i * 5 + 5] * 8;
        }
        // Must run after `p_hv` is filled, because it copies those positions into `objbuf`.
        this.pl_oam_init();
    }

    /// <summary>
    /// Each member owns a group of nine 4-int entries in `objbuf` starting at 332 + i*36. For i = 2
    /// the entry starts at 404, gets 65536+512 in its third int and 49|4 = 53 in its fourth. The
    /// count is read again from `mbox[96]`.
    /// </summary>
    private void pl_oam_init()
    {
        int party_cou = Main.battle.mbox[96];
        for (int i = 0; i < party_cou; i++)
        {
            int num = 332 + i * 4 * 9;
            this.objbuf[num] = this.p_hv[i * 2];
            this.objbuf[num + 1] = this.p_hv[i * 2 + 1];
            this.objbuf[num + 2] = 65536 + i * 256;
            this.objbuf[num + 3] = 49 | i * 2;
        }
    }

    private void obj_adr_get()
    {
    }

    /// <summary>
    /// Runs every frame for all five slots regardless of party size. Order matters:
    /// `pl_kamae_check` may clear the low nibble of the second `p_sta` byte before `pl_pose_set`
    /// tests it. The colour passes run after the pattern is chosen and overwrite the restored
    /// colours. Dead slots (bit 128) only get `pl_pose_dead`, and `battle.tag` 6 skips everything
    /// after `pl_moumoku`.
    /// </summary>
    private void pl_pose()
    {
        this.oamsub_0aah();
        this.kamae_all_reset();
        for (int i = 0; i < 5; i++)
        {
            this.tmp_a = i;
            this.pl_pose_dead(i);
            if ((this.p_sta[i * 2] & 128) == 0)
            {
                this.pl_moumoku(i);
                if (Main.battle.tag != 6)
                {
                    this.pl_kamae_check(i);
                    this.pl_pose_set(i);
                    this.pl_stoned(i);
                    this.pl_poison(i);
                    this.pl_raice(i);
                    this.pl_kamae(i);
                    this.vram_trn();
                }
            }
        }
    }

    /// <summary>
    /// Clears the low nibble of the member's second `p_sta` byte when `p_pos` has bit 16 or 32, or
    /// the first `p_sta` byte has any of bits 1, 4, 16 or 32 (mask 53). This lets `pl_pose_set`
    /// choose the pattern, and leaves `pl_kamae` with nothing to apply.
    /// </summary>
    private void pl_kamae_check(int n)
    {
        if ((this.p_pos[n] & 48) != 0)
        {
            this.p_sta[n * 2 + 1] &= 240;
        }
        else if ((this.p_sta[n * 2] & 53) != 0)
        {
            this.p_sta[n * 2 + 1] &= 240;
        }
    }

    /// <summary>
    /// For a member with `p_sta` bit 128 set, undoes the bit-128 sprite change, forces pattern 4
    /// and lets `pl_reset_col` restore the palette.
    /// </summary>
    private void pl_pose_dead(int n)
    {
        if ((this.p_sta[n * 2] & 128) != 0)
        {
            this.pl_toumei_clear(n);
            this.p_pat_no[n] = 4;
            this.vram_trn();
            this.pl_reset_col(n);
        }
    }

    /// <summary>
    /// A nonzero low nibble leaves the pattern to `pl_kamae`. Otherwise `p_pos` bits are tested
    /// from highest priority down, so `p_pos` 0x0A (bits 8 and 2) gives pattern 7, not 3, and no
    /// tested bit gives pattern 2.
    /// </summary>
    private void pl_pose_set(int n)
    {
        if ((this.p_sta[n * 2 + 1] & 15) != 0)
        {
            return;
        }
        if ((this.p_pos[n] & 128) != 0)
        {
            this.pl_pose_toumei(n);
            return;
        }
        this.pl_toumei_clear(n);
        int num2;
        if ((this.p_pos[n] & 32) != 0)
        {
            num2 = 5;
        }
        else if ((this.p_pos[n] & 16) != 0)
        {
            num2 = 4;
        }
        else if ((this.p_pos[n] & 8) != 0)
        {
            num2 = 7;
        }
        else if ((this.p_pos[n] & 4) != 0)
        {
            num2 = 9;
        }
        else if ((this.p_pos[n] & 2) != 0)
        {
            num2 = 3;
        }
        else
        {
            num2 = 2;
        }
        this.p_pat_no[n] = num2;
        this.pl_reset_col(n);
    }

    /// <summary>
    /// Sets the low byte of the member's third `objbuf` int to 255 and keeps only the low six bits
    /// of the fourth int.
    /// </summary>
    private void pl_pose_toumei(int no)
    {
        int num = 332 + no * 9 * 4;
        this.objbuf[num + 2] = 65536 + no * 256 + 255;
        this.objbuf[num + 3] &= 63;
    }

    /// <summary>
    /// Restores the third int to its `pl_oam_init` value and clears bits 64 and 128 of the fourth.
    /// Bit 64 is then set again if `p_pos` bit 1 is set, or if the slot is member 1 while
    /// `special_bat` bit 2 is set; both inner tests must pass for the second case.
    /// </summary>
    private void pl_toumei_clear(int no)
    {
        int num = 332 + no * 9 * 4;
        this.objbuf[num + 2] = 65536 + no * 256;
        this.objbuf[num + 3] &= 63;
        int num2 = 1;
        if ((this.p_pos[no] & 1) == 0)
        {
            if ((this.special_bat & 2) == 0)
            {
                num2 = 0;
            }
            if (no != 1)
            {
                num2 = 0;
            }
        }
        if (num2 == 1)
        {
            this.objbuf[num + 3] |= 64;
        }
    }

    /// <summary>
    /// Draws an extra sprite in `objbuf` entry 53+no, offset from the member's position, only when
    /// `p_sta` bit 8 is set and `p_pos` has neither 16 nor 128. With `p_hv` (100, 60), `p_pos` 0
    /// and a zero nibble it lands at (102, 68).
    /// </summary>
    private void pl_moumoku(int no)
    {
        if ((this.p_sta[no * 2] & 8) == 0)
        {
            return;
        }
        if ((this.p_pos[no] & 144) != 0)
        {
            return;
        }
        this.tmp_b = this.p_hv[no * 2] + 2;
        this.tmp_c = this.p_hv[no * 2 + 1] + 4;
        if ((this.p_pos[no] & 64) == 0 && (this.p_sta[no * 2 + 1] & 15) == 0)
        {
            this.tmp_c = this.p_hv[no * 2 + 1] + 8;
        }
        if ((this.special_bat & 2) != 0 && no == 1)
        {
            this.tmp_b += 4;
        }
        this.objbuf[(no + 53) * 4] = this.tmp_b;
        this.objbuf[(no + 53) * 4 + 1] = this.tmp_c;
        this.objbuf[(no + 53) * 4 + 2] = 74;
        this.objbuf[(no + 53) * 4 + 3] = 59;
    }

    /// <summary>
    /// Members with `p_sta` bit 4 get colour set 13 loaded into palette no+8; `p_pos` bit 128 skips
    /// this.
    /// </summary>
    private void pl_stoned(int no)
    {
        if ((this.p_pos[no] & 128) != 0)
        {
            return;
        }
        if ((this.p_sta[no * 2] & 4) == 0)
        {
            return;
        }
        this.col_trn(no + 8, 13);
    }

    /// <summary>
    /// Requires `p_sta` bit 2 without bit 4 or `p_pos` bit 128. It overwrites colours 3 and 4 (byte
    /// offsets 9 and 12) of palette no+8 with fixed values and sets `p_sta_pal` bit 1, so
    /// `pl_reset_col` later restores those two colours.
    /// </summary>
    private void pl_poison(int no)
    {
        if ((this.p_pos[no] & 128) != 0)
        {
            return;
        }
        if ((this.p_sta[no * 2] & 4) != 0)
        {
            return;
        }
        if ((this.p_sta[no * 2] & 2) == 0)
        {
            return;
        }
        byte b = byte.MaxValue;
        byte b2 = 123;
        byte b3 = byte.MaxValue;
        // Each byte is compared before writing, so `coltouch` is raised only when a colour really
        // changes and an unchanged palette is not marked again every frame.
        if (this.colmain[(no + 8) * 48 + 9] != b)
        {
            this.colmain[(no + 8) * 48 + 9] = b;
            this.coltouch |= 1 << (no + 8 & 31);
        }
        if (this.colmain[(no + 8) * 48 + 9 + 1] != b2)
        {
            this.colmain[(no + 8) * 48 + 9 + 1] = b2;
            this.coltouch |= 1 << (no + 8 & 31);
        }
        if (this.colmain[(no + 8) * 48 + 9 + 2] != b3)
        {
            this.colmain[(no + 8) * 48 + 9 + 2] = b3;
            this.coltouch |= 1 << (no + 8 & 31);
        }
        b = byte.MaxValue;
        b2 = 32;
        b3 = byte.MaxValue;
        if (this.colmain[(no + 8) * 48 + 12] != b)
        {
            this.colmain[(no + 8) * 48 + 12] = b;
            this.coltouch |= 1 << (no + 8 & 31);
        }
        if (this.colmain[(no + 8) * 48 + 12 + 1] != b2)
        {
            this.colmain[(no + 8) * 48 + 12 + 1] = b2;
            this.coltouch |= 1 << (no + 8 & 31);
        }
        if (this.colmain[(no + 8) * 48 + 12 + 2] != b3)
        {
            this.colmain[(no + 8) * 48 + 12 + 2] = b3;
            this.coltouch |= 1 << (no + 8 & 31);
        }
        this.p_sta_pal[no] |= 1;
    }

    /// <summary>
    /// Restores palette no+8 from `pcimg[n].palorg`. When `p_sta_pal` bit 2 is set (from
    /// `pl_raice`) and the member has `p_sta` bit 128 or `p_pos` bit 16, colours 1 to 15 are copied
    /// back. Colour 0 is never restored.
    /// </summary>
    private void pl_reset_col(int n)
    {
        if ((this.p_pos[n] & 128) != 0)
        {
            return;
        }
        if ((this.p_sta[n * 2] & 4) != 0)
        {
            return;
        }
        if ((this.p_sta[n * 2] & 128) != 0 || (this.p_pos[n] & 16) != 0)
        {
            if ((this.p_sta_pal[n] & 2) != 0)
            {
                for (int i = 1; i < 16; i++)
                {
                    byte b = this.pcimg[n].palorg[i * 3];
                    byte b2 = this.pcimg[n].palorg[i * 3 + 1];
                    byte b3 = this.pcimg[n].palorg[i * 3 + 2];
                    if (this.colmain[(n + 8) * 48 + i * 3] != b)
                    {
                        this.colmain[(n + 8) * 48 + i * 3] = b;
                        this.coltouch |= 1 << (n + 8 & 31);
                    }
                    if (this.colmain[(n + 8) * 48 + i * 3 + 1] != b2)
                    {
                        this.colmain[(n + 8) * 48 + i * 3 + 1] = b2;
                        this.coltouch |= 1 << (n + 8 & 31);
                    }
                    if (this.colmain[(n + 8) * 48 + i * 3 + 2] != b3)
                    {
                        this.colmain[(n + 8) * 48 + i * 3 + 2] = b3;
                        this.coltouch |= 1 << (n + 8 & 31);
                    }
                }
                this.p_sta_pal[n] = 0;
            }
        }
        // While `p_sta` bit 2 is still set, colours 3 and 4 stay as `pl_poison` wrote them.
        if ((this.p_sta[n * 2] & 2) != 0)
        {
            return;
        }
        if (this.p_sta_pal[n] == 0)
        {
            return;
        }
        // Reached whenever `p_sta_pal` is nonzero, so only colours 3 and 4 are restored here and
        // the flag is cleared whichever bit it held.
        this.p_sta_pal[n] = 0;
        byte b4 = this.pcimg[n].palorg[9];
        byte b5 = this.pcimg[n].palorg[10];
        byte b6 = this.pcimg[n].palorg[11];
        if (this.colmain[(n + 8) * 48 + 9] != b4)
        {
            this.colmain[(n + 8) * 48 + 9] = b4;
            this.coltouch |= 1 << (n + 8 & 31);
        }
        if (this.colmain[(n + 8) * 48 + 9 + 1] != b5)
        {
            this.colmain[(n + 8) * 48 + 9 + 1] = b5;
            this.coltouch |= 1 << (n + 8 & 31);
        }
        if (this.colmain[(n + 8) * 48 + 9 + 2] != b6)
        {
            this.colmain[(n + 8) * 48 + 9 + 2] = b6;
            this.coltouch |= 1 << (n + 8 & 31);
        }
        b4 = this.pcimg[n].palorg[12];
        b5 = this.pcimg[n].palorg[13];
        b6 = this.pcimg[n].palorg[14];
        if (this.colmain[(n + 8) * 48 + 12] != b4)
        {
            this.colmain[(n + 8) * 48 + 12] = b4;
            this.coltouch |= 1 << (n + 8 & 31);
        }
        if (this.colmain[(n + 8) * 48 + 12 + 1] != b5)
        {
            this.colmain[(n + 8) * 48 + 12 + 1] = b5;
            this.coltouch |= 1 << (n + 8 & 31);
        }
        if (this.colmain[(n + 8) * 48 + 12 + 2] != b6)
        {
            this.colmain[(n + 8) * 48 + 12 + 2] = b6;
            this.coltouch |= 1 << (n + 8 & 31);
        }
    }

    /// <summary>
    /// When bit 128 of the member's second `p_sta` byte is set, loads colour set 15 into palette
    /// no+8. `p_sta_pal` is set to 2, replacing any bit 1, so `pl_reset_col` knows the whole
    /// palette needs restoring.
    /// </summary>
    private void pl_raice(int no)
    {
        if ((this.p_pos[no] & 128) != 0)
        {
            return;
        }
        if ((this.p_sta[no * 2 + 1] & 128) == 0)
        {
            return;
        }
        this.col_trn(no + 8, 15);
        this.p_sta_pal[no] = 2;
    }

    /// <summary>
    /// Maps the low nibble of the member's second `p_sta` byte to a pattern: 1→7, 2→9, 3→3, 4→10.
    /// Any other value, including 0, leaves the pattern `pl_pose_set` chose.
    /// </summary>
    private void pl_kamae(int n)
    {
        int num = (int)(this.p_sta[n * 2 + 1] & 15);
        int num2;
        if (num == 1)
        {
            num2 = 7;
        }
        else if (num == 2)
        {
            num2 = 9;
        }
        else if (num == 3)
        {
            num2 = 3;
        }
        else
        {
            if (num != 4)
            {
                return;
            }
            num2 = 10;
        }
        this.p_pat_no[n] = num2;
        this.vram_trn();
    }

    /// <summary>
    /// When `mbox[0]` is 255, clears the low nibble of the second `p_sta` byte for all five
    /// members; -16 keeps every bit above the low four.
    /// </summary>
    private void kamae_all_reset()
    {
        if (Main.battle.mbox[0] == byte.MaxValue)
        {
            this.p_sta[1] &= -16;
            this.p_sta[3] &= -16;
            this.p_sta[5] &= -16;
            this.p_sta[7] &= -16;
            this.p_sta[9] &= -16;
        }
    }

    /// <summary>
    /// On the first call (stage 0) clears the sprite entries below the party and starts a 120-unit
    /// counter. Each call moves eligible members' first `p_hv` value up by 2 on even counters and 1
    /// on odd ones, so the run takes about 80 frames. The member indexed by `mbox[0]`, members with
    /// any `p_sta` bit in 244, and members with `p_pos` bit 16 stay put.
    /// </summary>
    private int escape_fall()
    {
        if (this.proc[this.procstg][0] == 0)
        {
            this.oam_clear_2();
            this.proc[this.procstg][0] = 10;
            this.proc[this.procstg][1] = 120;
        }
        int num = 1;
        if ((Sys.counter & 1) == 0)
        {
            num++;
        }
        this.tmp_g = (Sys.counter & 1);
        // The last step is clamped to what remains. With 2 left on an even frame it moves 2, the
        // counter reaches 0 and `tmp_g` 0 leaves pattern 2 showing.
        if (this.proc[this.procstg][1] <= num)
        {
            num = this.proc[this.procstg][1];
            this.tmp_g = 0;
        }
        for (int i = 0; i < 5; i++)
        {
            if (Main.battle.mbox[0] != i && (this.p_sta[i * 2] & 244) == 0 && (this.p_pos[i] & 16) == 0)
            {
                this.p_hv[i * 2] += num;
                this.objbuf[332 + i * 9 * 4] = this.p_hv[i * 2];
                this.escape_anime(i);
            }
        }
        this.proc[this.procstg][1] -= num;
        if (this.proc[this.procstg][1] <= 0)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Same sequence as `escape_fall`, with the same 120-unit counter and per-frame steps, but the
    /// first `p_hv` value decreases.
    /// </summary>
    private int escape_befor()
    {
        if (this.proc[this.procstg][0] == 0)
        {
            this.oam_clear_2();
            this.proc[this.procstg][0] = 10;
            this.proc[this.procstg][1] = 120;
        }
        int num = 1;
        if ((Sys.counter & 1) == 0)
        {
            num++;
        }
        this.tmp_g = (Sys.counter & 1);
        if (this.proc[this.procstg][1] <= num)
        {
            num = this.proc[this.procstg][1];
            this.tmp_g = 0;
        }
        for (int i = 0; i < 5; i++)
        {
            if (Main.battle.mbox[0] != i && (this.p_sta[i * 2] & 244) == 0 && (this.p_pos[i] & 16) == 0)
            {
                this.p_hv[i * 2] -= num;
                this.objbuf[332 + i * 9 * 4] = this.p_hv[i * 2];
                this.escape_anime(i);
            }
        }
        this.proc[this.procstg][1] -= num;
        if (this.proc[this.procstg][1] <= 0)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Plays sound 166 on the first call and then moves every living member in range 4 units per
    /// call. The countdown is held in the shared field `tmp_a`, so it runs for 48 calls and 192
    /// units. With `special_bat` bit 2 set only slot 0 is processed.
    /// </summary>
    private int escape()
    {
        if (this.proc[this.procstg][0] == 0)
        {
            this.sound_call(166);
            this.oam_clear_2();
            this.tmp_a = 48;
            this.tmp_b = 0;
            this.tmp_g = 0;
            this.proc[this.procstg][0] = 10;
        }
        this.tmp_h = 5;
        if ((this.special_bat & 2) != 0)
        {
            this.tmp_h = 1;
        }
        for (int i = 0; i < this.tmp_h; i++)
        {
            if ((this.p_sta[i * 2] & 128) == 0)
            {
                this.p_hv[i * 2] += 4;
                this.objbuf[332 + i * 9 * 4] = this.p_hv[i * 2];
            }
            // `Counter` bit 2 toggles every four frames, so the pattern alternates 2 and 3 at that
            // rate. Dead members still reach `escape_anime`, which skips them through its bit-128
            // test.
            this.tmp_g = (Sys.counter >> 2 & 1);
            this.escape_anime(i);
        }
        this.obj_put();
        this.tmp_a--;
        if (this.tmp_a <= 0)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Sets pattern 2 or 3 from the low bit of `tmp_g`. It skips non-zero slots when `special_bat`
    /// bit 2 is set, members with `p_sta` bit 4 or 128, and members with `p_pos` bit 16 or 128.
    /// </summary>
    private void escape_anime(int no)
    {
        if ((this.special_bat & 2) != 0 && no != 0)
        {
            return;
        }
        if ((this.p_sta[no * 2] & 132) != 0)
        {
            return;
        }
        if ((this.p_pos[no] & 144) != 0)
        {
            return;
        }
        this.p_pat_no[no] = 2 + (this.tmp_g & 1);
    }

    private void escape_move()
    {
    }

    private void vram_trn()
    {
    }

    private void debug_wait()
    {
    }

    private void obj_put()
    {
        this.pro_stop2 = 1;
    }

    private void col_put()
    {
        this.pro_stop2 = 1;
    }

    private void dma_trn()
    {
    }

    private void win_trn()
    {
    }

    private void bg2_scr_trn()
    {
    }

    /// <summary>
    /// Converts 15 colours of set x (32 bytes per set, little-endian 15-bit words) into palette a,
    /// skipping colour 0. Each 5-bit field is scaled by c*255/31, so 31 gives 255 and 16 gives 131.
    /// Palette 16 goes to `tmp_buf` instead and raises no `coltouch` bit.
    /// </summary>
    private void col_trn(int a, int x)
    {
        x *= 32;
        for (int i = 1; i < 16; i++)
        {
            int num = (int)(this.efe_col[x + i * 2] & byte.MaxValue) + (int)(this.efe_col[x + i * 2 + 1] & byte.MaxValue) * 256;
            // With the top bit ignored, a value whose only set field is the middle one at 31 is
            // lowered to 30 there, so that channel becomes 246 instead of 255.
            if ((num & 32767) == 992)
            {
                num = 960;
            }
            if (a == 16)
            {
                this.tmp_buf[i * 3] = (num & 31) * 255 / 31;
                this.tmp_buf[i * 3 + 1] = (num >> 5 & 31) * 255 / 31;
                this.tmp_buf[i * 3 + 2] = (num >> 10 & 31) * 255 / 31;
            }
            else
            {
                this.colmain[(a * 16 + i) * 3] = (byte)((num & 31) * 255 / 31);
                this.colmain[(a * 16 + i) * 3 + 1] = (byte)((num >> 5 & 31) * 255 / 31);
                this.colmain[(a * 16 + i) * 3 + 2] = (byte)((num >> 10 & 31) * 255 / 31);
            }
        }
        // Colour 0 is written at the start of `colmain` (palette 0) whatever a is, while
        // `coltouch` is raised for palette a.
        if (a == 16)
        {
            this.tmp_buf[0] = 0;
            this.tmp_buf[1] = byte.MaxValue;
            this.tmp_buf[2] = 0;
        }
        else
        {
            this.colmain[0] = 0;
            this.colmain[1] = byte.MaxValue;
            this.colmain[2] = 0;
            this.coltouch |= 1 << (a & 31);
        }
    }

    /// <summary>
    /// Same conversion as `col_trn` for colours 1 to 7 only, reading 16-byte sets that start at
    /// `efe_col` offset 1024; set 2 starts at 1056.
    /// </summary>
    private void col_trn_8(int a, int x)
    {
        x *= 16;
        x += 1024;
        for (int i = 1; i < 8; i++)
        {
            int num = (int)(this.efe_col[x + i * 2] & byte.MaxValue) + (int)(this.efe_col[x + i * 2 + 1] & byte.MaxValue) * 256;
            if ((num & 32767) == 992)
            {
                num = 960;
            }
            if (a == 16)
            {
                this.tmp_buf[i * 3] = (num & 31) * 255 / 31;
                this.tmp_buf[i * 3 + 1] = (num >> 5 & 31) * 255 / 31;
                this.tmp_buf[i * 3 + 2] = (num >> 10 & 31) * 255 / 31;
            }
            else
            {
                this.colmain[(a * 16 + i) * 3] = (byte)((num & 31) * 255 / 31);
                this.colmain[(a * 16 + i) * 3 + 1] = (byte)((num >> 5 & 31) * 255 / 31);
                this.colmain[(a * 16 + i) * 3 + 2] = (byte)((num >> 10 & 31) * 255 / 31);
            }
        }
        if (a == 16)
        {
            this.tmp_buf[0] = 0;
            this.tmp_buf[1] = byte.MaxValue;
            this.tmp_buf[2] = 0;
        }
        else
        {
            this.colmain[0] = 0;
            this.colmain[1] = byte.MaxValue;
            this.colmain[2] = 0;
            this.coltouch |= 1 << (a & 31);
        }
    }

    private void col_trn_2()
    {
    }

    private void col_trn_3()
    {
    }

    /// <summary>
    /// Resets all 128 four-int entries, which includes the party's entries from 332 onward.
    /// </summary>
    private void oam_clear()
    {
        for (int i = 0; i < 128; i++)
        {
            this.objbuf[i * 4] = 0;
            this.objbuf[i * 4 + 1] = 240;
        }
    }

    /// <summary>
    /// 83 entries cover exactly `objbuf[0..331]`, stopping right before the party entries at 332,
    /// so the party sprites survive while effect sprites are cleared.
    /// </summary>
    private void oam_clear_2()
    {
        for (int i = 0; i < 83; i++)
        {
            this.objbuf[i * 4] = 0;
            this.objbuf[i * 4 + 1] = 240;
        }
    }

    private void vram_clear()
    {
    }

    private void mul_wait()
    {
    }

    private void colmain_trn()
    {
    }

    /// <summary>
    /// Both 2048-entry buffers get the low byte of `no`. `scr3touch` is tested on the unmasked
    /// value, so `no` 256 fills zeros but still sets `scr3touch` to 1.
    /// </summary>
    private void scr3_buf_clear(int no)
    {
        for (int i = 0; i < 2048; i++)
        {
            this.scr3_buf[i] = (no & 255);
            this.scr3_buf2[i] = (no & 255);
        }
        if (no == 0)
        {
            this.scr3touch = 0;
            return;
        }
        this.scr3touch = 1;
    }

    /// <summary>
    /// If none of `riv_dat`'s bits are in a, sets them all; if any is set, clears them all. With
    /// `riv_dat` 4: 1→5 and 5→1. With `riv_dat` 6: 2→0. The clearing branch also drops every bit
    /// above the low byte.
    /// </summary>
    private int bit_riv(int a)
    {
        if ((a & this.riv_dat) == 0)
        {
            a |= this.riv_dat;
        }
        else
        {
            a &= 255 - this.riv_dat;
        }
        return a;
    }

    /// <summary>
    /// Places 160 32-byte chips from `jcar` into columns 16 to 31 and rows 2 to 11 of `effectimg`,
    /// 16 chips per row, with palette base 208; chip 17 lands at (17, 3).
    /// </summary>
    private void jcar_trn()
    {
        for (int i = 0; i < 160; i++)
        {
            for (int j = 0; j < 32; j++)
            {
                this.tmp_buf2[j] = this.jcar[i * 32 + j];
            }
            this.putchip((i & 15) + 16, i / 16 + 2, 208);
        }
        this.effectimg.m_touch_flag |= 1;
    }

    /// <summary>
    /// Only bytes 0 to 15 of `tmp_buf2` are refilled for each chip. Bytes 16 to 31 stay zero from
    /// the first loop, so `putchip` sees two empty planes and each pixel is 0 or 16|1..3.
    /// </summary>
    private void bg3_trn()
    {
        int i;
        for (int j = 0; j < 32; j++)
        {
            this.tmp_buf2[j] = 0;
        }
        for (i = 0; i < 96; i++)
        {
            for (int j = 0; j < 16; j++)
            {
                this.tmp_buf2[j] = this.bg3[i * 16 + j];
            }
            this.putchip((i & 15) + 16, i / 16 + 16, 16);
        }
        this.effectimg.m_touch_flag |= 1;
    }

    /// <summary>
    /// `mbox[10]` holds the number of 8-byte records starting at `mbox[11]`; 0 and 255 both mean
    /// none. `dam_c` restarts at 0, so each call rebuilds `dam_adr` from scratch, skipping records
    /// whose first byte has bit 128 set.
    /// </summary>
    private void dam_pro_make()
    {
        this.dam_c = 0;
        if (Main.battle.mbox[10] == byte.MaxValue)
        {
            return;
        }
        if (Main.battle.mbox[10] == 0)
        {
            return;
        }
        for (int i = 0; i < Main.battle.mbox[10]; i++)
        {
            if ((Main.battle.mbox[i * 8 + 11] & 128) == 0)
            {
                this.dam_pro_make_pla(i, Main.battle.mbox[i * 8 + 11]);
            }
        }
    }

    /// <summary>
    /// Picks an animation number from the record's flag word after clearing bit value 2. Zero gives
    /// 1, otherwise the highest tested bit gives 2 to 13 (0x0110 gives 9). If only untested bits
    /// remain it adds nothing. `battle.tag` 7 always uses animation 0.
    /// </summary>
    private void dam_pro_make_pla(int n, int id)
    {
        int num = 0;
        if (Main.battle.tag != 7)
        {
            int num2 = Main.battle.mbox[n * 8 + 12] & 65533;
            if (num2 == 0)
            {
                num = 1;
            }
            else if ((num2 & 32768) != 0)
            {
                num = 2;
            }
            else if ((num2 & 16384) != 0)
            {
                num = 3;
            }
            else if ((num2 & 8192) != 0)
            {
                num = 4;
            }
            else if ((num2 & 4096) != 0)
            {
                num = 5;
            }
            else if ((num2 & 2048) != 0)
            {
                num = 6;
            }
            else if ((num2 & 1024) != 0)
            {
                num = 7;
            }
            else if ((num2 & 512) != 0)
            {
                num = 8;
            }
            else if ((num2 & 256) != 0)
            {
                num = 9;
            }
            else if ((num2 & 128) != 0)
            {
                num = 10;
            }
            else if ((num2 & 64) != 0)
            {
                num = 11;
            }
            else if ((num2 & 16) != 0)
            {
                num = 12;
            }
            else
            {
                if ((num2 & 8) == 0)
                {
                    return;
                }
                num = 13;
            }
        }
        // The animation's entry list is located through a 16-bit offset table at `efe_anm`
        // (286+num)*2. The first byte is the entry count, and each entry is 8 bytes: one word then
        // six single bytes.
        int num3 = (int)Sys.getWord(this.efe_anm, (286 + num) * 2);
        int num4 = (int)this.efe_anm[num3++] & 255;
        int num5 = this.dam_c;
        while (num5 < this.dam_c + num4)
        {
            // Each entry fills 15 ints of `dam_adr`, appended after earlier records' entries: the
            // source word at 0, six bytes at 2 to 7, zeros at 8 to 13 and the record's id at 14.
            this.dam_adr[num5 * 15 + 14] = id;
            this.dam_adr[num5 * 15] = (int)Sys.getWord(this.efe_anm, num3);
            num3 += 2;
            this.dam_adr[num5 * 15 + 2] = ((int)this.efe_anm[num3++] & 255);
            this.dam_adr[num5 * 15 + 3] = ((int)this.efe_anm[num3++] & 255);
            this.dam_adr[num5 * 15 + 4] = ((int)this.efe_anm[num3++] & 255);
            this.dam_adr[num5 * 15 + 5] = ((int)this.efe_anm[num3++] & 255);
            this.dam_adr[num5 * 15 + 6] = ((int)this.efe_anm[num3++] & 255);
            this.dam_adr[num5 * 15 + 7] = ((int)this.efe_anm[num3++] & 255);
            this.dam_adr[num5 * 15 + 8] = 0;
            this.dam_adr[num5 * 15 + 9] = 0;
            this.dam_adr[num5 * 15 + 10] = 0;
            this.dam_adr[num5 * 15 + 11] = 0;
            this.dam_adr[num5 * 15 + 12] = 0;
            this.dam_adr[num5 * 15 + 13] = 0;
            num5++;
        }
        this.dam_c += num4;
    }

    /// <summary>
    /// 768 bytes is all 16 palettes of 48 bytes.
    /// </summary>
    private void col_push()
    {
        Array.Copy(this.colmain, 0, this.colbuf, 0, 768);
    }

    /// <summary>
    /// Restores the saved palettes byte by byte and raises `coltouch` only for palettes that
    /// actually differ; byte 100 belongs to palette 100/48 = 2.
    /// </summary>
    private void col_pop()
    {
        for (int i = 0; i < 768; i++)
        {
            if (this.colmain[i] != this.colbuf[i])
            {
                this.colmain[i] = this.colbuf[i];
                this.coltouch |= 1 << (i / 48 & 31);
            }
        }
    }

    /// <summary>
    /// Expands one 8×8 chip from `tmp_buf2` into `effectimg`, which is 256 pixels wide, with x and
    /// y in 8-pixel units. Row i takes planes 0 and 1 from bytes 2i and 2i+1 and planes 2 and 3
    /// from 16+2i and 17+2i, with bit 7 as the leftmost pixel. A zero pixel stays 0, anything else
    /// becomes `pal | value`.
    /// </summary>
    private void putchip(int x, int y, int pal)
    {
        // Palette numbers are tracked per 16×16 block, 16 blocks per row: chip (17, 3) records
        // `pal/16` at index 1*16+8 = 24.
        this.effectimg_pal[y / 2 * 16 + x / 2] = pal / 16;
        for (int i = 0; i < 8; i++)
        {
            int num = i * 2;
            for (int j = 0; j < 8; j++)
            {
                int num2 = 0;
                int num3 = 128 >> j;
                if ((this.tmp_buf2[num] & num3) != 0)
                {
                    num2 |= 1;
                }
                if ((this.tmp_buf2[num + 1] & num3) != 0)
                {
                    num2 |= 2;
                }
                if ((this.tmp_buf2[num + 16] & num3) != 0)
                {
                    num2 |= 4;
                }
                if ((this.tmp_buf2[num + 17] & num3) != 0)
                {
                    num2 |= 8;
                }
                // For chip (17, 3), pixel (0, 0) is at 24*256+136.
                int num4 = (i + y * 8) * 256 + j + x * 8;
                this.effectimg.m_px[num4] = (byte)((num2 == 0) ? 0 : (pal | num2));
            }
        }
    }

    /// <summary>
    /// Re-tints an already placed 16×16 area starting at chip (x, y), keeping each nonzero pixel's
    /// low nibble and replacing the high bits with `pal`.
    /// </summary>
    private void chippalchg(int x, int y, int pal)
    {
        this.effectimg_pal[y / 2 * 16 + x / 2] = pal / 16;
        for (int i = 0; i < 16; i++)
        {
            for (int j = 0; j < 16; j++)
            {
                int num = (i + y * 8) * 256 + j + x * 8;
                int num2 = this.effectimg.m_px[num] & 255;
                if (num2 != 0)
                {
                    this.effectimg.m_px[num] = ((byte)(num2 & 15 | pal));
                }
            }
        }
        this.effectimg.m_touch_flag |= 1;
    }

    /// <summary>
    /// Decodes 32 chips of compressed block a, located through the word table at the start of
    /// `efe_prs`. Each chip is 24 bytes, split into three planes and optionally a fourth, then
    /// placed at the running `tmpw_a` position. Positions go 16 chips per row, so the caller must
    /// set `tmpw_a` first, and it is left 1024 further on. For example, 544 gives column 1, row 1.
    /// </summary>
    private void efe_tenkai(int a, int pal)
    {
        Sys.memset(this.tmp_buf2, 0, 32);
        pal *= 16;
        int num = (int)Sys.getWord(this.efe_prs, a * 2);
        for (int i = 0; i < 32; i++)
        {
            num = this.efe_tenkai_onecar(num);
            this.prs_trans_cgx2();
            this.cgx_4bit_conv();
            this.putchip(this.tmpw_a / 32 & 15, this.tmpw_a / 512, pal);
            this.tmpw_a += 32;
        }
        this.effectimg.m_touch_flag |= 1;
    }

    /// <summary>
    /// Run-length decoding: a nonzero byte is copied as is, and a 0 is followed by a count of
    /// zeros, so 5,0,3,7 yields 5,0,0,0,7. Decoding stops at exactly 24 bytes, even inside a run;
    /// the returned offset is past the count byte, so the next chip does not resume the unfinished
    /// run.
    /// </summary>
    private int efe_tenkai_onecar(int ofs)
    {
        int i = 0;
        while (true)
        {
            int num = (int)this.efe_prs[ofs++] & 255;
            if (num == 0)
            {
                num = (int)this.efe_prs[ofs++] & 255;
                for (int j = 0; j < num; j++)
                {
                    this.tmp_buf[i++] = 0;
                    if (i >= 24)
                    {
                        return ofs;
                    }
                }
            }
            else
            {
                this.tmp_buf[i++] = num;
                if (i >= 24)
                {
                    return ofs;
                }
            }
        }
    }

    /// <summary>
    /// Spreads the 24 decoded bytes over `tmp_buf2`: bytes 0 to 7 to even slots 0 to 14, 8 to 15 to
    /// odd slots 1 to 15, and 16 to 23 to even slots 16 to 30. The odd slots 17 to 31 are left for
    /// `cgx_4bit_conv`.
    /// </summary>
    private void prs_trans_cgx2()
    {
        int num = 0;
        num = this.prs_trans_sub(num, 0);
        num = this.prs_trans_sub(num, 1);
        num = this.prs_trans_sub(num, 16);
    }

    private int prs_trans_sub(int x, int y)
    {
        for (int i = 0; i < 8; i++)
        {
            this.tmp_buf2[y] = this.tmp_buf[x++];
            y += 2;
        }
        return x;
    }

    private void cgx_trans_obj_buf()
    {
    }

    /// <summary>
    /// When `tmp_a` is nonzero, the fourth plane becomes the OR of the other three, so every
    /// nonzero pixel gains value 8: a pixel with only plane 0 becomes 9. Otherwise plane 4 keeps
    /// whatever `tmp_buf2` held.
    /// </summary>
    private void cgx_4bit_conv()
    {
        if (this.tmp_a == 0)
        {
            return;
        }
        for (int i = 0; i < 8; i++)
        {
            this.tmp_buf2[i * 2 + 17] = (this.tmp_buf2[i * 2] | this.tmp_buf2[i * 2 + 1] | this.tmp_buf2[i * 2 + 16]);
        }
    }

    private void tmp_buf2_clear()
    {
    }

    /// <summary>
    /// Each bit i of `proll_bit` selects palette i, which is rotated four steps per call and marked
    /// in `coltouch`.
    /// </summary>
    private void palet_roll()
    {
        for (int i = 0; i < 16; i++)
        {
            if ((this.proll_bit & 1 << i) != 0)
            {
                this.palet_roll_sub(i);
                this.palet_roll_sub(i);
                this.palet_roll_sub(i);
                this.palet_roll_sub(i);
                this.coltouch |= 1 << (i & 31);
            }
        }
    }

    /// <summary>
    /// Moves colours 1 to 15 (1 to 7 for palette 15) up one slot, with the last wrapping to colour
    /// 1; colour 0 never moves. After four calls on palette 15, colour 4 sits in slot 1.
    /// </summary>
    private void palet_roll_sub(int no)
    {
        int num;
        if (no == 15)
        {
            num = 7;
        }
        else
        {
            num = 15;
        }
        byte b = this.colmain[no * 16 * 3 + num * 3];
        byte b2 = this.colmain[no * 16 * 3 + num * 3 + 1];
        byte b3 = this.colmain[no * 16 * 3 + num * 3 + 2];
        for (int i = num; i > 1; i--)
        {
            this.colmain[no * 16 * 3 + i * 3] = this.colmain[no * 16 * 3 + (i - 1) * 3];
            this.colmain[no * 16 * 3 + i * 3 + 1] = this.colmain[no * 16 * 3 + (i - 1) * 3 + 1];
            this.colmain[no * 16 * 3 + i * 3 + 2] = this.colmain[no * 16 * 3 + (i - 1) * 3 + 2];
        }
        this.colmain[no * 16 * 3 + 3] = b;
        this.colmain[no * 16 * 3 + 3 + 1] = b2;
        this.colmain[no * 16 * 3 + 3 + 2] = b3;
    }

    /// <summary>
    /// Copies cel `tmpw_a` (a width byte, a height byte, then tile bytes row by row) into
    /// `scr3_buf` at (`pos_x`, `pos_y`). Columns wrap within 32, so x 30 with width 4 fills 30, 31,
    /// 0, 1, and the 2047 mask wraps rows past 64. `scr3_buf2` is not touched.
    /// </summary>
    private void screen3_make()
    {
        int num = (int)Sys.getWord(this.efe_cel, this.tmpw_a * 2);
        int num2 = (int)this.efe_cel[num++] & 255;
        int num3 = (int)this.efe_cel[num++] & 255;
        for (int i = 0; i < num3; i++)
        {
            for (int j = 0; j < num2; j++)
            {
                int num4 = (this.pos_y + i) * 32 + (this.pos_x + j & 31) & 2047;
                this.scr3_buf[num4] = ((int)this.efe_cel[num++] & 255);
            }
        }
    }

    /// <summary>
    /// Mirrors every 32-entry row of the 64 and ORs 16384 into every entry, both halves of each
    /// swapped pair included. Flipping twice restores the order but not the cleared bit.
    /// </summary>
    private void screen3_flip()
    {
        for (int i = 0; i < 64; i++)
        {
            for (int j = 0; j < 16; j++)
            {
                int num = this.scr3_buf[i * 32 + j];
                this.scr3_buf[i * 32 + j] = (this.scr3_buf[i * 32 + 31 - j] | 16384);
                this.scr3_buf[i * 32 + 31 - j] = (num | 16384);
            }
        }
    }

    private void crt_fout()
    {
    }

    private void crt_fin()
    {
    }

    /// <summary>
    /// Stores the id, 24 and 128 in `Work.sound`, then plays the id through `Sound.setSe` with 10.
    /// </summary>
    private void sound_call(int no)
    {
        Work.sound[1] = no;
        Work.sound[0] = 24;
        Work.sound[2] = 128;
        Sound.setSe(Work.sound[1], 10);
    }

    /// <summary>
    /// Stage machine in `proc[procstg]`. Stage 0 writes the player's record and clears lower
    /// sprites. Stages 10, 20, 30 and 40 each run one conversion (`mis_conv`, `dam_conv`,
    /// `life_conv`, `sta_conv`) once, when their counter is 0, then drive `dam_poyon` until it
    /// returns 1. A finished stage falls through to the next in the same call, and from stage 50 on
    /// the method returns 1 immediately.
    /// </summary>
    private int dam_put()
    {
        if (this.proc[this.procstg][0] == 0)
        {
            this.oam_clear_2();
            this.pla_dam_write();
            this.procinit(this.procstg + 1);
            this.proc[this.procstg][0] = 10;
            this.proc[this.procstg][1] = 0;
        }
        if (this.proc[this.procstg][0] == 10)
        {
            if (this.proc[this.procstg][1] == 0)
            {
                this.oamsub_00h();
                this.mis_conv();
                this.procinit(this.procstg + 1);
                this.proc[this.procstg][1] = 10;
            }
            // `dam_poyon` reads its own state from `proc[procstg]`, so `procstg` is raised around
            // the call to give it the child slot reset by `procinit`. Leaving out the decrement
            // would make later stages read the wrong slot.
            this.procstg++;
            int num = this.dam_poyon();
            this.procstg--;
            if (num == 1)
            {
                this.procinit(this.procstg + 1);
                this.proc[this.procstg][0] = 20;
                this.proc[this.procstg][1] = 0;
            }
            else
            {
                return 0;
            }
        }
        if (this.proc[this.procstg][0] == 20)
        {
            if (this.proc[this.procstg][1] == 0)
            {
                this.oamsub_00h();
                this.dam_conv();
                this.procinit(this.procstg + 1);
                this.proc[this.procstg][1] = 10;
            }
            this.procstg++;
            int num = this.dam_poyon();
            this.procstg--;
            if (num == 1)
            {
                this.procinit(this.procstg + 1);
                this.proc[this.procstg][0] = 30;
                this.proc[this.procstg][1] = 0;
            }
            else
            {
                return 0;
            }
        }
        if (this.proc[this.procstg][0] == 30)
        {
            if (this.proc[this.procstg][1] == 0)
            {
                this.oamsub_00h();
                this.life_conv();
                this.procinit(this.procstg + 1);
                this.proc[this.procstg][1] = 10;
            }
            this.procstg++;
            int num = this.dam_poyon();
            this.procstg--;
            if (num == 1)
            {
                this.procinit(this.procstg + 1);
                this.proc[this.procstg][0] = 40;
                this.proc[this.procstg][1] = 0;
            }
            else
            {
                return 0;
            }
        }
        if (this.proc[this.procstg][0] == 40)
        {
            if (this.proc[this.procstg][1] == 0)
            {
                this.oamsub_00h();
                this.sta_conv();
                this.procinit(this.procstg + 1);
                this.proc[this.procstg][1] = 10;
            }
            this.procstg++;
            int num = this.dam_poyon();
            this.procstg--;
            if (num == 1)
            {
                this.procinit(this.procstg + 1);
                this.proc[this.procstg][0] = 50;
                this.proc[this.procstg][1] = 0;
            }
            else
            {
                return 0;
            }
        }
        return 1;
    }

    /// <summary>
    /// If `mbox[0]` is 255, only reports the existing record count in `tmp_a`. Otherwise it writes
    /// one more 8-byte record after them without raising `mbox[10]`, and `tmp_a` includes it. With
    /// two records it fills `mbox[27]`=`mbox[0]`, [28]=[29]=0, [30]=`mbox[3]`, [32]=`mbox[7]` and
    /// [33]=`mbox[8]`.
    /// </summary>
    private void pla_dam_write()
    {
        if (Main.battle.mbox[0] == byte.MaxValue)
        {
            this.tmp_a = Main.battle.mbox[10];
            return;
        }
        int num = Main.battle.mbox[10];
        this.tmp_a = num + 1;
        num *= 8;
        Main.battle.mbox[num + 11] = Main.battle.mbox[0];
        Main.battle.mbox[num + 16] = Main.battle.mbox[7];
        Main.battle.mbox[num + 12] = 0;
        Main.battle.mbox[num + 13] = 0;
        Main.battle.mbox[num + 14] = Main.battle.mbox[3];
        Main.battle.mbox[num + 17] = Main.battle.mbox[8];
    }
}
