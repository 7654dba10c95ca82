/*
 * Turns battle results in Main.battle.mbox into on-screen feedback: floating damage, recovery,
 * status and miss numbers, status icon sprites, per-unit status and pose words, the boss defeat
 * sequence, and background scroll and palette effects. Each *_conv routine clears dam_data and
 * then fills one record per qualifying unit. getdamofs finds that record, which holds a position,
 * a glyph count, glyph codes, per-glyph countdowns and a palette code. dam_poyon then ticks those
 * countdowns each call until all reach zero. status_conv decodes mbox status words into p_sta,
 * p_pos and m_sta, which the icon routines read to fill objbuf. bat_event increments event_cou,
 * which paces icon frames, scroll rolls and palette cycles; helpers pass values through shared
 * fields such as tmp_b, tmp_c and tmp_e, so their call order matters.
 */
using UnityEngine;

public partial class Effect
{
    /// <summary>
    /// Builds damage records for the first tmp_a mbox entries, each eight ints wide; only entries
    /// whose type word has bit 1 or 2 set get a record. The order matters: dam_x_syusei reads the
    /// glyph count that dam_point_calc writes, so position, digits, centring and palette must run
    /// in this sequence.
    /// </summary>
    void dam_conv()
    {
        dam_clear();
        for (int i = 0; i < tmp_a; i++)
        {
            int ofs = i * 8;
            if ((Main.battle.mbox[ofs + oppo_type] & 3) == 0)
            {
                continue;
            }
            dam_xy_calc(ofs);
            dam_point_calc(ofs);
            dam_x_syusei(ofs);
            dam_pal_set(ofs);
        }
    }
    /// <summary>
    /// Player ids (bit 128 clear) use their own slot and p_hv coordinates; monster ids drop bit 128
    /// and use slot number plus 5, with a position built from mon_put_data. Example: a monster
    /// whose mon_put_data bytes are 3, 4, 2, 1 gets x = 3*8 + 2*4 + 1 = 33 and y = 4*8 + 1*8 -
    /// exec_number = 40 - exec_number.
    /// </summary>
    void dam_xy_calc(int ofs)
    {
        int no = Main.battle.mbox[ofs + oppo_id];
        if ((no & 128) == 0)
        {
            dam_data[no * oppo_pose] = p_hv[no * 2] + 13;
            dam_data[no * oppo_pose + 1] = p_hv[no * 2 + 1] + oppo_value;
            return;
        }
        no &= 127;
        dam_data[(no + 5) * oppo_pose] = mon_put_data[no * 8] * 8 + mon_put_data[no * 8 + 2] * 4 + 1;
        dam_data[(no + 5) * oppo_pose + 1] = mon_put_data[no * 8 + 1] * 8 + mon_put_data[no * 8 + 3] * 8 - exec_number;
    }
    /// <summary>
    /// Uses the same player/monster split as dam_xy_calc; the two must stay in step, or fields land
    /// in another unit's record.
    /// </summary>
    int getdamofs(int ofs)
    {
        int no = Main.battle.mbox[ofs + oppo_id];
        if ((no & 128) == 0)
        {
            return no * oppo_pose;
        }
        return ((no & 127) + 5) * oppo_pose;
    }
    /// <summary>
    /// Writes the digit count at offset 2, the digits from offset 3 and one countdown per digit
    /// from offset 7: oppo_type for the first digit and 20, 24, 28 for later ones. Example: 357 has
    /// three digits, so it gets count 3, digits 3, 5, 7 and countdowns oppo_type, 20, 24.
    /// </summary>
    void dam_point_calc(int ofs)
    {
        tmp_b = oppo_type;
        int dofs = getdamofs(ofs);
        int damage = Main.battle.mbox[ofs + oppo_value];
        if (damage >= 1000)
        {
            dam_data[dofs + 2] = 4;
            dam_data[dofs + 3] = damage / 1000;
            dam_data[dofs + 4] = (damage / 100) % 10;
            dam_data[dofs + 5] = (damage / 10) % 10;
            dam_data[dofs + 6] = damage % 10;
            dam_data[dofs + 7] = oppo_type;
            dam_data[dofs + 8] = 20;
            dam_data[dofs + 9] = 24;
            dam_data[dofs + 10] = 28;
        }
        else if (damage >= 100)
        {
            dam_data[dofs + 2] = 3;
            dam_data[dofs + 3] = (damage / 100) % 10;
            dam_data[dofs + 4] = (damage / 10) % 10;
            dam_data[dofs + 5] = damage % 10;
            dam_data[dofs + 7] = oppo_type;
            dam_data[dofs + 8] = 20;
            dam_data[dofs + 9] = 24;
        }
        else if (damage >= 10)
        {
            dam_data[dofs + 2] = 2;
            dam_data[dofs + 3] = (damage / 10) % 10;
            dam_data[dofs + 4] = damage % 10;
            dam_data[dofs + 7] = oppo_type;
            dam_data[dofs + 8] = 20;
        }
        else
        {
            dam_data[dofs + 2] = 1;
            dam_data[dofs + 3] = damage % 10;
            dam_data[dofs + 7] = oppo_type;
        }
    }
    /// <summary>
    /// Moves x left by nine halves per glyph, rounded down, so wider numbers start further left: 1
    /// glyph moves it 4, 2 move it 9, 3 move it 13, 4 move it 18. tmp_b keeps the shift afterwards.
    /// </summary>
    void dam_x_syusei(int ofs)
    {
        int dofs = getdamofs(ofs);
        tmp_b = (dam_data[dofs + 2] * 9) / 2;
        dam_data[dofs] -= tmp_b;
    }
    /// <summary>
    /// Takes the low two bits of the type word: ((bits + 4) * 2) | 49 gives 59 for 1, 61 for 2 and
    /// 63 for 3. dam_roll maps these same three codes back to its three base colours.
    /// </summary>
    void dam_pal_set(int ofs)
    {
        int dofs = getdamofs(ofs);
        int pal = ((Main.battle.mbox[ofs + oppo_type] & 3) + 4) * 2;
        dam_data[dofs + oppo_id] = pal | 49;
    }
    /// <summary>
    /// Zeroing all 180 entries matters because dam_poyon and dam_cou_clear_check treat any nonzero
    /// x or countdown as a live record.
    /// </summary>
    void dam_clear()
    {
        Sys.memset(dam_data, 0, 180);
    }
    /// <summary>
    /// Handles entries whose type word has bit 8: each gets one glyph with code 1, countdown
    /// oppo_type and palette 61. The offset is computed before the skip test but is only used for
    /// entries that pass it.
    /// </summary>
    void life_conv()
    {
        dam_clear();
        for (int i = 0; i < tmp_a; i++)
        {
            int ofs = i * 8;
            int dofs = getdamofs(ofs);
            if ((Main.battle.mbox[ofs + oppo_type] & 8) == 0)
            {
                continue;
            }
            dam_xy_calc(ofs);
            dam_data[dofs + 2] = 1;
            dam_data[dofs + 3] = 1;
            dam_data[dofs + 7] = oppo_type;
            dam_data[dofs + oppo_id] = 61;
            dam_x_syusei(ofs);
        }
    }
    /// <summary>
    /// Handles entries whose type word has any of bits 4, 16, 64 or 128 (mask 212); sta_moji_set
    /// chooses the glyphs.
    /// </summary>
    void sta_conv()
    {
        dam_clear();
        for (int i = 0; i < tmp_a; i++)
        {
            int ofs = i * 8;
            if ((Main.battle.mbox[ofs + oppo_type] & 212) == 0)
            {
                continue;
            }
            dam_xy_calc(ofs);
            sta_moji_set(ofs);
            dam_x_syusei(ofs);
        }
    }
    /// <summary>
    /// Picks a word by priority. Bits 64 or 128 give glyphs 28 to 31, with palette 59 for 64 alone,
    /// 63 for 128 alone and 61 for both. Otherwise the oppo_type bit gives glyphs 24 to 27, and
    /// anything else gives glyphs 21 to 23, both with palette 59. The countdowns step the same way
    /// as the damage digits.
    /// </summary>
    void sta_moji_set(int ofs)
    {
        int dofs = getdamofs(ofs);
        int typ = Main.battle.mbox[ofs + oppo_type];
        if ((typ & 192) != 0)
        {
            dam_data[dofs + 2] = 4;
            dam_data[dofs + 3] = 28;
            dam_data[dofs + 4] = 29;
            dam_data[dofs + 5] = 30;
            dam_data[dofs + 6] = 31;
            dam_data[dofs + 7] = oppo_type;
            dam_data[dofs + 8] = 20;
            dam_data[dofs + 9] = 24;
            dam_data[dofs + 10] = 28;
            typ &= 192;
            if (typ == 64)
            {
                dam_data[dofs + 11] = 59;
            }
            else if (typ == 128)
            {
                dam_data[dofs + 11] = 63;
            }
            else
            {
                dam_data[dofs + 11] = 61;
            }
        }
        else if ((typ & oppo_type) != 0)
        {
            dam_data[dofs + 2] = 4;
            dam_data[dofs + 3] = 24;
            dam_data[dofs + 4] = 25;
            dam_data[dofs + 5] = 26;
            dam_data[dofs + 6] = 27;
            dam_data[dofs + 7] = oppo_type;
            dam_data[dofs + 8] = 20;
            dam_data[dofs + 9] = 24;
            dam_data[dofs + 10] = 28;
            dam_data[dofs + 11] = 59;
        }
        else
        {
            dam_data[dofs + 2] = 3;
            dam_data[dofs + 3] = 21;
            dam_data[dofs + 4] = 22;
            dam_data[dofs + 5] = 23;
            dam_data[dofs + 7] = oppo_type;
            dam_data[dofs + 8] = 20;
            dam_data[dofs + 9] = 24;
            dam_data[dofs + 11] = 59;
        }
    }
    /// <summary>
    /// Entries with the t_axe bit in their type word get two glyphs whose codes are the values of
    /// oppo_type and oppo_value. Other monster entries get glyphs 18 to 20, but only when their
    /// oppo_pose word passes the test below. Player entries without the t_axe bit get nothing.
    /// </summary>
    void mis_conv()
    {
        dam_clear();
        for (int i = 0; i < tmp_a; i++)
        {
            int ofs = i * 8;
            int dofs = getdamofs(ofs);
            if ((Main.battle.mbox[ofs + oppo_type] & t_axe) != 0)
            {
                dam_xy_calc(ofs);
                dam_data[dofs + 2] = 2;
                dam_data[dofs + 3] = oppo_type;
                dam_data[dofs + 4] = oppo_value;
                dam_data[dofs + 7] = oppo_type;
                dam_data[dofs + 8] = 20;
                dam_data[dofs + oppo_id] = 59;
                dam_x_syusei(ofs);
            }
            else if ((Main.battle.mbox[ofs + oppo_id] & 128) != 0)
            {
                // Division binds tighter than &, so this tests (word / 256) & 7, the three bits
                // just above the low byte, together with bits 16 and 128 (mask 144) of the word
                // itself.
                if ((Main.battle.mbox[ofs + oppo_pose] / 256 & 7) == 0 && (Main.battle.mbox[ofs + oppo_pose] & 144) == 0)
                {
                    continue;
                }
                dam_xy_calc(ofs);
                dam_data[dofs + 2] = 3;
                dam_data[dofs + 3] = 18;
                dam_data[dofs + 4] = 19;
                dam_data[dofs + 5] = 20;
                dam_data[dofs + 7] = oppo_type;
                dam_data[dofs + 8] = 20;
                dam_data[dofs + 9] = 24;
                dam_data[dofs + oppo_id] = 59;
                dam_x_syusei(ofs);
            }
        }
    }
    void oamsub_00h()
    {
    }
    /// <summary>
    /// Runs a state machine in proc[procstg] and returns 0 while running, 1 once done. State 0
    /// prepares the sprite layer and finishes at once when no record has a live countdown.
    /// Otherwise it resets damrollcnt, raises damdisp and moves to state exec_number.
    /// </summary>
    int dam_poyon()
    {
        if (proc[procstg][0] == 0)
        {
            oam_clear_2();
            oampri = 32768;
            if (dam_cou_clear_check() == 0)
            {
                obj_put();
                damdisp = 0;
                return 1;
            }
            damrollcnt = 0;
            damdisp = 1;
            proc[procstg][0] = exec_number;
        }
        else if (proc[procstg][0] == exec_number)
        {
            // Records whose x is zero are skipped; dam_clear leaves unused slots at zero.
            for (int i = 0; i < pro_len; ++i)
            {
                if (dam_data[i * oppo_pose] != 0)
                {
                    dam_poyon_sub(i * oppo_pose);
                }
            }
            obj_put();
            // Once every countdown is zero, the linger count becomes pro_len, or 30 when
            // Work.partydata[677] is nonzero.
            if (dam_cou_clear_check() == 0)
            {
                proc[procstg][0] = 20;
                proc[procstg][1] = (Work.partydata[677] == 0) ? pro_len : 30;
            }
        }
        // This is not an else branch, so the call that enters state 20 also takes its first step.
        // Each step takes 4 off the linger count; from 30 it runs 26, 22, 18, 14, 10, 6, 2, -2. On
        // the eighth step the count is clamped to 0, the sprites are cleared and damdisp is
        // lowered.
        if (proc[procstg][0] == 20)
        {
            obj_put();
            proc[procstg][1] -= 4;
            if (proc[procstg][1] <= 0)
            {
                proc[procstg][1] = 0;
                oam_clear_2();
                damdisp = 0;
                return 1;
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns 1 when any of the first pro_len records still has a nonzero value at offset 7, 8, 9
    /// or exec_number, and 0 otherwise.
    /// </summary>
    int dam_cou_clear_check()
    {
        for (int i = 0; i < pro_len; ++i)
        {
            if (dam_data[i * oppo_pose + 7] != 0)
            {
                return 1;
            }
            if (dam_data[i * oppo_pose + 8] != 0)
            {
                return 1;
            }
            if (dam_data[i * oppo_pose + 9] != 0)
            {
                return 1;
            }
            if (dam_data[i * oppo_pose + exec_number] != 0)
            {
                return 1;
            }
        }
        return 0;
    }
    /// <summary>
    /// Takes 4 off each glyph countdown per call, clamped at 0, and zeroes the remaining entries up
    /// to the fourth. A countdown of 24 reaches 0 after six calls.
    /// </summary>
    void dam_poyon_sub(int ofs)
    {
        int i;
        for (i = 0; i < dam_data[ofs + 2]; ++i)
        {
            dam_data[ofs + 7 + i] -= 4;
            if (dam_data[ofs + 7 + i] < 0)
            {
                dam_data[ofs + 7 + i] = 0;
            }
        }
        for (; i < 4; ++i)
        {
            dam_data[ofs + 7 + i] = 0;
        }
    }
    /// <summary>
    /// (col - 59) / 2 % 3 maps codes 59, 61 and 63 to rows 0, 1 and 2 of appc. fade is the low
    /// seven bits of damrollcnt, inverted while bit 128 is clear. Each channel is then blended
    /// between its base value and 64 by fade/255.
    /// </summary>
    void dam_roll(int col)
    {
        int i, fade;
        int[] numi = new int[3];
        int[][] appc = new int[][] { new int[] { 255, 255, 255 }, new int[] { 255, 0, 0 }, new int[] { 0, 250, 0 } };
        col -= 59;
        col /= 2;
        col %= 3;
        fade = damrollcnt & 127;
        if ((damrollcnt & 128) == 0)
        {
            fade = 127 - fade;
        }
        for (i = 0; i < 3; ++i)
        {
            // Example for row 1 (255, 0, 0) with damrollcnt 0: fade is 127, so red is (255*128 +
            // 64*127) / 255 = 159, and green and blue are 64*127 / 255 = 31.
            numi[i] = ((appc[col][i] * (255 - fade)) + (64 * fade)) / 255;
        }
        float colorR = (float)numi[0] / 255.0f;
        float colorG = (float)numi[1] / 255.0f;
        float colorB = (float)numi[2] / 255.0f;
        BattleUIDamage.SetColor(colorR, colorG, colorB);
        // The same blend goes to BattleUIDamage as 0..1 floats and into entry 1 of the HRZ_SCR
        // palette. Entry 2 gets an even grey of the value oppo_type, and font8_type is reset to
        // -1.
        Sys.file[HRZ_SCR].pal.setEntry(1, DGraphics.getColorOfRGB(numi[0], numi[1], numi[2]));
        Sys.file[HRZ_SCR].pal.setEntry(2, DGraphics.getColorOfRGB(oppo_type, oppo_type, oppo_type));
        Sys.font8_type = -1;
    }
    /// <summary>
    /// When bit 0 of bunsi_buf is set, this call only clears bunsi_buf. Otherwise, each monster
    /// among the mbox[exec_number] entries whose word at +14 has bit 32768 gets entry 7 of its
    /// mon_put_data row set to 1, and mon_disp becomes 1, 0.
    /// </summary>
    void mon_cls()
    {
        if ((bunsi_buf & 1) != 0)
        {
            bunsi_buf = 0;
            return;
        }
        for (int i = 0; i < Main.battle.mbox[exec_number]; ++i)
        {
            if ((Main.battle.mbox[i * 8 + oppo_id] & 128) == 0)
            {
                continue;
            }
            if ((Main.battle.mbox[i * 8 + 14] & 32768) == 0)
            {
                continue;
            }
            mon_put_data[(Main.battle.mbox[i * 8 + oppo_id] & 127) * 8 + 7] = 1;
            mon_disp[0] = 1;
            mon_disp[1] = 0;
            // The sound plays once for each qualifying monster, and only while bgmswi is 0;
            // mcls_typ chooses sound 21 or 55.
            if (bgmswi == 0)
            {
                if (mcls_typ == 0)
                {
                    sound_call(21);
                }
                else
                {
                    sound_call(55);
                }
            }
        }
    }
    void mon_cls_scr_make()
    {
    }
    /// <summary>
    /// Only monster ids (bit 128 set) go on; tmp_b is set to 0 before mcsm_sub_3 reads it as the
    /// colmain row.
    /// </summary>
    void mcsm_sub(int no)
    {
        if ((no & 128) != 0)
        {
            mcsm_sub_2(no);
        }
    }
    void mcsm_sub_2(int no)
    {
        tmp_b = 0;
        mcsm_sub_3(no);
    }

    /// <summary>
    /// Maps an exact RGB triple to a colour animation index for monster no &amp; 127; for example,
    /// (255, 255, 255) and (238, 238, 238) both give 7. A triple with no match logs an error that
    /// includes tmp_b, and no animation plays.
    /// </summary>
    void change_monster_color(int no, int r, int g, int b)
    {
        int anim = -1;
        if (r == 255 && g == 255 && b == 255)
        {
            anim = 7;
        }
        else if (r == 238 && g == 238 && b == 238)
        {
            anim = 7;
        }
        else if (r == 0 && g == 16 && b == 255)
        {
            anim = 3;
        }
        else if (r == 0 && g == 0 && b == 246)
        {
            anim = 3;
        }
        else if (r == 0 && g == 148 && b == 255)
        {
            anim = 3;
        }
        else if (r == 90 && g == 90 && b == 0)
        {
            anim = 13;
        }
        else if (r == 255 && g == 255 && b == 115)
        {
            anim = 13;
        }
        else if (r == 205 && g == 0 && b == 0)
        {
            anim = 12;
        }
        else if (r == 255 && g == 74 && b == 0)
        {
            anim = 12;
        }
        else if (r == 123 && g == 0 && b == 0)
        {
            anim = 12;
        }
        else if (r == 74 && g == 0 && b == 0)
        {
            anim = 12;
        }
        else if (r == 189 && g == 0 && b == 0)
        {
            anim = 12;
        }
        else if (r == 74 && g == 0 && b == 74)
        {
            anim = 9;
        }
        else if (r == 8 && g == 0 && b == 246)
        {
            anim = 10;
        }
        else if (r == 74 && g == 0 && b == 180)
        {
            anim = 10;
        }
        else if (r == 24 && g == 0 && b == 230)
        {
            anim = 10;
        }
        else if (r == 205 && g == 0 && b == 205)
        {
            anim = 10;
        }
        else if (r == 0 && g == 82 && b == 0)
        {
            anim = 8;
        }
        else if (r == 0 && g == 180 && b == 0)
        {
            anim = 8;
        }
        else if (r == 238 && g == 0 && b == 16)
        {
            anim = 1;
        }
        else if (r == 156 && g == 156 && b == 156)
        {
            anim = 1;
        }
        else if (r == 90 && g == 90 && b == 90)
        {
            anim = 1;
        }
        else if (r == 255 && g == 57 && b == 255)
        {
            anim = 1;
        }
        else if (r == 189 && g == 189 && b == 0)
        {
            anim = 13;
        }
        else
        {
            Debug.LogError("monster palette=" + tmp_b + " (" + r + "," + g + "," + b + ")");
        }
        if (anim != -1)
        {
            m_monster[no & 127].PlayColorAnim(anim);
        }
    }

    /// <summary>
    /// The monster's colour state is keyed by no &amp; 127: m_palete_chnage is raised and tmp_b is
    /// recorded in monsterdisp_pal.
    /// </summary>
    void mcsm_sub_3(int no)
    {
        int r = colmain[tmp_b * 48 + 3];
        int g = colmain[tmp_b * 48 + 4];
        int b = colmain[tmp_b * 48 + 5];
        m_monster[no & 127].m_palete_chnage = true;
        monsterdisp_pal[no & 127] = tmp_b;
    }
    void mcl_col_shift()
    {
    }
    void mon_cls_fade()
    {
    }
    void mon_cls_color_set()
    {
    }
    /// <summary>
    /// Refreshes the icon tile of each of the first pro_len sprite slots for the current event_cou,
    /// then runs bat_event, which increments event_cou.
    /// </summary>
    public void status_anime()
    {
        int i;
        for (i = 0; i < pro_len; ++i)
        {
            branch_obj_make(i);
        }
        bat_event();
    }
    /// <summary>
    /// Hides every icon slot first, then places icons for the players and monsters that qualify;
    /// slots not placed keep y 240 from the clear.
    /// </summary>
    public void stanime_init()
    {
        st_obj_clear();
        st_obj_pla();
        st_obj_mon();
    }
    /// <summary>
    /// Each slot is four ints at (58 + n) * 4: x, y, tile and attribute. Only y is written here.
    /// </summary>
    void st_obj_clear()
    {
        for (int i = 0; i < oppo_type; ++i)
        {
            objbuf[(58 + i) * 4 + 1] = 240;
        }
    }
    /// <summary>
    /// A player is skipped when bit 128 of its first status word is set, or when neither status
    /// word has any of bits 16, 32 or 64 (mask 112).
    /// </summary>
    void st_obj_pla()
    {
        for (int i = 0; i < 5; ++i)
        {
            if ((p_sta[i * 2] & 128) != 0)
            {
                continue;
            }
            if (((p_sta[i * 2] | p_sta[i * 2 + 1]) & 112) == 0)
            {
                continue;
            }
            sta_xy_calc_pla(i);
            sta_xy_calc_repair(i);
            branch_obj_make(i);
        }
    }
    /// <summary>
    /// Applies the same tests to the first exec_number entries of m_sta; monster n uses sprite slot
    /// n + 5.
    /// </summary>
    void st_obj_mon()
    {
        for (int i = 0; i < exec_number; ++i)
        {
            if ((m_sta[i * 2] & 128) != 0)
            {
                continue;
            }
            if (((m_sta[i * 2] | m_sta[i * 2 + 1]) & 112) == 0)
            {
                continue;
            }
            sta_xy_calc_mon(i);
            branch_obj_make(i + 5);
        }
    }
    void sta_xy_calc_pla(int no)
    {
        objbuf[(58 + no) * 4] = p_hv[no * 2];
        objbuf[(58 + no) * 4 + 1] = p_hv[no * 2 + 1];
        objbuf[(58 + no) * 4 + 3] = 59;
    }
    /// <summary>
    /// Example: mon_put_data bytes 3, 4, 2 give x = 24 + 8 - 8 = 24 and y = 32 - oppo_type.
    /// </summary>
    void sta_xy_calc_mon(int no)
    {
        objbuf[(58 + no + 5) * 4] = (int)mon_put_data[no * 8] * 8 + (int)mon_put_data[no * 8 + 2] * 4 - 8;
        objbuf[(58 + no + 5) * 4 + 1] = (int)mon_put_data[no * 8 + 1] * 8 - oppo_type;
        objbuf[(58 + no + 5) * 4 + 3] = 59;
    }
    /// <summary>
    /// Adjusts the position that sta_xy_calc_pla set. With the t_axe bit set or the oppo_type bit
    /// clear, it adds 4 to x and takes 14 from y; otherwise it takes 8 from both.
    /// </summary>
    void sta_xy_calc_repair(int no)
    {
        if ((p_sta[no * 2] & t_axe) != 0 || (p_sta[no * 2] & oppo_type) == 0)
        {
            objbuf[(58 + no) * 4] += 4;
            objbuf[(58 + no) * 4 + 1] -= 14;
        }
        else
        {
            objbuf[(58 + no) * 4] -= 8;
            objbuf[(58 + no) * 4 + 1] -= 8;
        }
    }
    /// <summary>
    /// Slots below 5 read p_sta and the rest read m_sta at no - 5. The frame is (event_cou / 4)
    /// &amp; 3, so it changes every four counts and cycles through four frames two tiles apart;
    /// event_cou 13 gives frame 3. The base tile by priority is 96 for the t_axe bit, 160 for the
    /// oppo_type bit, HRZ_SCR for bit 64 of the second word, and 40 otherwise.
    /// </summary>
    void branch_obj_make(int no)
    {
        int ad;
        int[] qbak;
        if (no < 5)
        {
            ad = no;
            qbak = p_sta;
        }
        else
        {
            ad = no - 5;
            qbak = m_sta;
        }
        int i = event_cou / 4;
        i = i & 3;
        if ((qbak[ad * 2] & t_axe) != 0)
        {
            objbuf[(58 + no) * 4 + 2] = 96 + i * 2;
        }
        else if ((qbak[ad * 2] & oppo_type) != 0)
        {
            objbuf[(58 + no) * 4 + 2] = 160 + i * 2;
        }
        else if ((qbak[ad * 2 + 1] & 64) != 0)
        {
            objbuf[(58 + no) * 4 + 2] = HRZ_SCR + i * 2;
        }
        else
        {
            objbuf[(58 + no) * 4 + 2] = 40 + i * 2;
        }
    }
    /// <summary>
    /// For each of the mbox[96] party members, reads one byte at mbox[99 + i*5] and moves each set
    /// bit to a different bit of the pose word (ru) or the first status word (re). A zero byte
    /// gives pose bit 64, and the second status word stays as the clear left it.
    /// </summary>
    void status_init()
    {
        Sys.memset(p_pos, 0, 5);
        Sys.memset(p_sta, 0, exec_number);
        Sys.memset(p_sta_pal, 0, 5);
        Sys.memset(m_sta, 0, 20);
        for (int i = 0; i < Main.battle.mbox[96]; ++i)
        {
            int ru = 0;
            int re = 0;
            int ad = Main.battle.mbox[99 + i * 5];
            if (ad == 0)
            {
                ru |= 64;
            }
            if ((ad & t_axe) != 0)
            {
                ru |= oppo_type;
            }
            if ((ad & 64) != 0)
            {
                re |= 4;
            }
            if ((ad & oppo_type) != 0)
            {
                ru |= 128;
            }
            if ((ad & 8) != 0)
            {
                re |= 2;
            }
            if ((ad & 4) != 0)
            {
                re |= 8;
            }
            if ((ad & 2) != 0)
            {
                ru |= t_axe;
            }
            if ((ad & 1) != 0)
            {
                ru |= 2;
            }
            if ((ad & 128) != 0)
            {
                ru |= 1;
            }
            p_pos[i] = ru;
            p_sta[i * 2] = re;
        }
    }
    /// <summary>
    /// Handles the acting unit first, when mbox[0] is not 255, from mbox[0], [7] and [3], then each
    /// of the mbox[exec_number] eight-int entries. Inputs pass through tmp_b (id), tmp_d (type
    /// word), tmpw_b (status word) and tmpw_c.
    /// </summary>
    void status_conv()
    {
        if (Main.battle.mbox[0] != 255)
        {
            tmp_b = Main.battle.mbox[0];
            tmp_d = Main.battle.mbox[7];
            tmpw_b = Main.battle.mbox[3];
            tmpw_c = 0;
            status_write();
        }
        for (int i = 0; i < Main.battle.mbox[exec_number]; ++i)
        {
            tmp_b = Main.battle.mbox[i * 8 + oppo_id];
            tmp_d = Main.battle.mbox[i * 8 + oppo_type];
            tmpw_b = Main.battle.mbox[i * 8 + 14];
            tmpw_c = Main.battle.mbox[i * 8 + oppo_pose];
            status_write();
        }
    }
    /// <summary>
    /// For players, the status_make result is stored before pose_make overwrites tmp_c for p_pos,
    /// so this order must hold. Bit 4 of the result, from bit 16384, clears bit 128, which comes
    /// from bit 32768. Monsters keep only bit 64 of tmp_e.
    /// </summary>
    void status_write()
    {
        int ax;
        int di;
        if ((tmp_b & 128) == 0)
        {
            di = tmp_b;
            status_make();
            ax = tmp_c;
            if ((ax & 4) != 0)
            {
                ax &= 127;
            }
            p_sta[di * 2] = (int)ax;
            p_sta[di * 2 + 1] = (int)tmp_e;
            pose_make();
            p_pos[di] = tmp_c;
            return;
        }
        di = tmp_b & 127;
        status_make();
        m_sta[di * 2] = (int)tmp_c;
        m_sta[di * 2 + 1] = (int)(tmp_e & 64);
    }
    /// <summary>
    /// Remaps single bits of tmpw_b, plus bit 4 of tmp_d, into tmp_c and tmp_e. Example: a status
    /// word of 256 + 1 sets tmp_e to 64 | 128, of which monsters keep only 64.
    /// </summary>
    void status_make()
    {
        tmp_c = 0;
        tmp_e = 0;
        if ((tmpw_b & 32768) != 0)
        {
            tmp_c |= 128;
        }
        if ((tmpw_b & 256) != 0)
        {
            tmp_e |= 64;
        }
        if ((tmpw_b & 1024) != 0)
        {
            tmp_c |= t_axe;
        }
        if ((tmpw_b & 512) != 0)
        {
            tmp_c |= oppo_type;
        }
        if ((tmpw_b & 64) != 0)
        {
            tmp_c |= 8;
        }
        if ((tmpw_b & 16384) != 0)
        {
            tmp_c |= 4;
        }
        if ((tmpw_b & 128) != 0)
        {
            tmp_c |= 2;
        }
        if ((tmp_d & 4) != 0)
        {
            tmp_c |= 1;
        }
        if ((tmpw_b & 1) != 0)
        {
            tmp_e |= 128;
        }
        if ((tmpw_b & 2) != 0)
        {
            tmp_c |= 64;
        }
    }
    /// <summary>
    /// Builds the pose byte from the high bits of the status word; when the result has neither bit
    /// 16 nor bit 32 (mask 48), bit 64 is added.
    /// </summary>
    void pose_make()
    {
        tmp_c = 0;
        if ((tmpw_b & 4096) != 0)
        {
            tmp_c |= 128;
        }
        if ((tmpw_b & 2048) != 0)
        {
            tmp_c |= t_axe;
        }
        if ((tmpw_b & 8192) != 0)
        {
            tmp_c |= oppo_type;
        }
        if ((tmpw_b & oppo_type) != 0)
        {
            tmp_c |= 8;
        }
        if ((tmpw_b & 8) != 0)
        {
            tmp_c |= 4;
        }
        if ((tmpw_b & 4) != 0)
        {
            tmp_c |= 2;
        }
        if ((tmp_c & 48) == 0)
        {
            tmp_c |= 64;
        }
    }
    /// <summary>
    /// Applies to the acting player only. Motions 6 and 7 just clear the low four bits of the
    /// second status word; other motions replace those bits with mot &amp; pro_len, and motion 0
    /// also clears the first status word.
    /// </summary>
    void kamae_set()
    {
        if ((Main.battle.mbox[0] & 128) != 0)
        {
            return;
        }
        int mot;
        mot = Main.battle.mbox[5];
        if (mot == 6 || mot == 7)
        {
            p_sta[Main.battle.mbox[0] * 2 + 1] &= 240;
            return;
        }
        p_sta[Main.battle.mbox[0] * 2 + 1] &= 240;
        p_sta[Main.battle.mbox[0] * 2 + 1] |= mot & pro_len;
        if (mot != 0)
        {
            return;
        }
        p_sta[Main.battle.mbox[0] * 2] = 0;
    }
    void kamae_reset()
    {
        if ((Main.battle.mbox[0] & 128) != 0)
        {
            return;
        }
        p_sta[Main.battle.mbox[0] * 2 + 1] &= 240;
    }
    /// <summary>
    /// State 0 resets the kagenzan fields. State exec_number moves players right by 9 each call and
    /// fades monster 0 by oppo_pose steps. State 20 plays the boss_dead animation. State 40 waits
    /// for the fade, frees the animation and returns 1.
    /// </summary>
    int mon_zoom()
    {
        if (proc[procstg][0] == 0)
        {
            kagenzan_direct = 2;
            kagenzan_direct_col[0] = 0;
            kagenzan_direct_col[1] = 0;
            kagenzan_direct_col[2] = 0;
            kagenzan_direct_col[3] = 0;
            proc[procstg][0] = exec_number;
            proc[procstg][1] = 0;
            return 0;
        }
        if (proc[procstg][0] == exec_number)
        {
            for (int i = 0; i < 5; ++i)
            {
                p_hv[i * 2] += 9;
                // objbuf entries 36 apart, one per player, receive each player's new x.
                objbuf[pl_oam_top + i * 9 * 4] = (int)p_hv[i * 2];
            }
            kagenzan_direct_col[3] += oppo_pose;
            // Alpha is 1 - value/255, so the monster is fully transparent once the value passes
            // 255; the value is clamped to 255 before the final SetAlpha.
            if (kagenzan_direct_col[3] <= 255)
            {
                m_monster[0].SetAlpha(1f - ((float)kagenzan_direct_col[3] / 255.0f));
                return 0;
            }
            proc[procstg][0] = 20;
            proc[procstg][1] = 0;
            kagenzan_direct_col[3] = 255;
            m_monster[0].SetAlpha(1f - ((float)kagenzan_direct_col[3] / 255.0f));
            return 0;
        }
        if (proc[procstg][0] == 20)
        {
            if (proc[procstg][1] == 0)
            {
                m_monster[0].SetVisible(false);
                m_ssobj = new SSObject();
                m_ssobj.Load("effect/boss_dead.ssb", true);
                m_ssobj.SetLoop(false);
                m_ssobj.Play("boss_dead");
                proc[procstg][1]++;
                zoomwork[0] = 0;
            }
            else
            {
                m_ssobj.Update();
                if (m_ssobj.IsEnd())
                {
                    proc[procstg][0] = 40;
                    Sys.setFade(exec_number);
                }
                else
                {
                    // Sound 104 plays when proc[procstg][1] is 20, 80, 140 and so on, at most
                    // seven times, counted in zoomwork[0].
                    if ((proc[procstg][1] + 40) % 60 == 0)
                    {
                        if (zoomwork[0] < 7)
                        {
                            sound_call(104);
                            zoomwork[0]++;
                        }
                    }
                    proc[procstg][1]++;
                }
            }
            m_ssobj.Draw();
            return 0;
        }
        if (proc[procstg][0] == 30)
        {
            // Shrinks zoomwork[1] to 75% per call, e.g. 100, 75, 56, 42. Below 2 it returns to
            // state 20 and counts up proc[procstg][1]; the seventh count starts the fade.
            zoomwork[1] = (zoomwork[1] * 75) / 100;
            if (zoomwork[1] < 2)
            {
                proc[procstg][0] = 20;
                proc[procstg][1]++;
                if (proc[procstg][1] == 7)
                {
                    proc[procstg][0] = 40;
                    Sys.setFade(exec_number);
                }
            }
            return 0;
        }
        if (proc[procstg][0] == 40)
        {
            if (!Sys.fadeflg)
            {
                m_ssobj.Term();
                m_ssobj = null;
                return 1;
            }
            return 0;
        }
        return 0;
    }
    /// <summary>
    /// Masks flg with pro_len and selects pair 0, 1, 2 or 3 of zoom_data starting at ofs; any
    /// masked value above 2 selects the fourth pair. Returns the second value of the chosen pair.
    /// </summary>
    int zoom_sub(int flg, int ofs)
    {
        flg &= pro_len;
        if (flg == 0)
        {
        }
        else if (flg == 1)
        {
            ofs += 2;
        }
        else if (flg == 2)
        {
            ofs += 4;
        }
        else
        {
            ofs += 6;
        }
        return zoom_data[ofs + 1];
    }
    void change_scale()
    {
    }
    void mon_scr_make2()
    {
    }
    void cgx_conv()
    {
    }
    void col_conv()
    {
    }
    void bg_fade_out()
    {
    }
    void cgx_trn()
    {
    }
    void bg1_scr_trn()
    {
    }
    /// <summary>
    /// Unless bit 128 of Main.battle.event_flag is set, this stops the rolling effects (eveswi bits
    /// 2 to 32) and both scroll-table channels (hdmaswi bits 64 and 128).
    /// </summary>
    void event_set()
    {
        if ((Main.battle.event_flag & 128) != 0)
        {
            return;
        }
        eveswi &= ~(2 + 4 + 8 + 16 + 32);
        hdmaswi &= ~(64 + 128);
    }
    /// <summary>
    /// event_buf takes event_data_0 in its even entries. event_base gets pro_len rows of three
    /// holding 144 and 0, and ends with 0 at t_glaive. DMA channel 6 is pointed at both tables with
    /// BG1VOFS as its target; hdmaswi bit 64 enables the channel, and eveswi bit 2 makes bat_event
    /// roll event_buf.
    /// </summary>
    void event1()
    {
        event_buf_set(event_buf, event_data_0);
        for (int i = 0; i < pro_len; ++i)
        {
            event_base[i * 3] = 144;
            event_base[i * 3 + 1] = 0;
        }
        event_base[t_glaive] = 0;
        Work.dma[6].param = 66;
        Work.dma[6].b_idx = Work.IO_BG1VOFS;
        Work.dma[6].a_adr = event_base;
        Work.dma[6].a_idx = 0;
        Work.dma[6].a_adr2 = event_buf;
        hdmaswi |= 64;
        eveswi |= 2;
    }
    /// <summary>
    /// Runs event1 first, then sets up channel 7 on BG1HOFS from event_buf2 and event_base2 in the
    /// same way, so both offsets are driven; eveswi bit 4 rolls event_buf2.
    /// </summary>
    void event2()
    {
        event1();
        event_buf_set(event_buf2, event_data_1);
        for (int i = 0; i < pro_len; ++i)
        {
            event_base2[i * 3] = 144;
            event_base2[i * 3 + 1] = 0;
        }
        event_base2[t_glaive] = 0;
        Work.dma[7].param = 66;
        Work.dma[7].b_idx = Work.IO_BG1HOFS;
        Work.dma[7].a_adr = event_base2;
        Work.dma[7].a_idx = 0;
        Work.dma[7].a_adr2 = event_buf2;
        hdmaswi |= 128;
        eveswi |= 4;
    }
    /// <summary>
    /// Points channel 6 at BG1HOFS with event_buf2 as data. The first row is 63, t_axe, the
    /// following rows are 144, 0, and entry 36 ends the table. Entries t_axe and 33 of event_buf2
    /// are zeroed, and the copy then writes only even entries.
    /// </summary>
    void event3()
    {
        event_buf2[t_axe] = 0;
        event_buf2[33] = 0;
        event_buf_set(event_buf2, event_data_1);
        event_base[0] = 63;
        event_base[1] = t_axe;
        for (int i = 1; i < oppo_pose; ++i)
        {
            event_base[i * 3] = 144;
            event_base[i * 3 + 1] = 0;
        }
        event_base[36] = 0;
        Work.dma[6].param = 66;
        Work.dma[6].b_idx = Work.IO_BG1HOFS;
        Work.dma[6].a_adr = event_base;
        Work.dma[6].a_idx = 0;
        Work.dma[6].a_adr2 = event_buf2;
        hdmaswi |= 64;
        eveswi |= 4;
    }
    /// <summary>
    /// Writes a fixed short table for channel 6 on BG1HOFS whose rows point at even entries of
    /// event_buf, which are zeroed first; eveswi bit 8 lets cloud_roll move those entries at
    /// different rates.
    /// </summary>
    void event4()
    {
        event_buf[0] = 0;
        event_buf[2] = 0;
        event_buf[4] = 0;
        event_buf[6] = 0;
        event_buf[8] = 0;
        event_base[0] = 7;
        event_base[3] = 7;
        event_base[6] = 4;
        event_base[9] = 4;
        event_base[oppo_pose] = 4;
        event_base[pro_len] = 0;
        event_base[1] = 0;
        event_base[4] = 2;
        event_base[7] = 4;
        event_base[exec_number] = 6;
        event_base[13] = 8;
        Work.dma[6].param = 66;
        Work.dma[6].b_idx = Work.IO_BG1HOFS;
        Work.dma[6].a_adr = event_base;
        Work.dma[6].a_idx = 0;
        Work.dma[6].a_adr2 = event_buf;
        hdmaswi |= 64;
        eveswi |= 8;
    }
    /// <summary>
    /// Works like event4 with different row values, and leaves event_buf[6] as it is.
    /// </summary>
    void event5()
    {
        event_buf[0] = 0;
        event_buf[2] = 0;
        event_buf[4] = 0;
        event_buf[8] = 0;
        event_base[0] = 7;
        event_base[3] = 4;
        event_base[6] = 4;
        event_base[9] = 4;
        event_base[oppo_pose] = 0;
        event_base[1] = 0;
        event_base[4] = 2;
        event_base[7] = 4;
        event_base[exec_number] = 8;
        Work.dma[6].param = 66;
        Work.dma[6].b_idx = Work.IO_BG1HOFS;
        Work.dma[6].a_adr = event_base;
        Work.dma[6].a_idx = 0;
        Work.dma[6].a_adr2 = event_buf;
        hdmaswi |= 64;
        eveswi |= 8;
    }
    /// <summary>
    /// Works like event1 but uses event_data_1 and BG1HOFS, so the roll moves the layer
    /// horizontally.
    /// </summary>
    void event7()
    {
        event_buf_set(event_buf, event_data_1);
        for (int i = 0; i < pro_len; ++i)
        {
            event_base[i * 3] = 144;
            event_base[i * 3 + 1] = 0;
        }
        event_base[t_glaive] = 0;
        Work.dma[6].param = 66;
        Work.dma[6].b_idx = Work.IO_BG1HOFS;
        Work.dma[6].a_adr = event_base;
        Work.dma[6].a_idx = 0;
        Work.dma[6].a_adr2 = event_buf;
        hdmaswi |= 64;
        eveswi |= 2;
    }
    /// <summary>
    /// Copies oppo_type values from tbl into the even entries of buf; the odd entries keep their
    /// values.
    /// </summary>
    void event_buf_set(int[] buf, int[] tbl)
    {
        for (int i = 0; i < oppo_type; ++i)
        {
            buf[i * 2] = tbl[i];
        }
    }
    /// <summary>
    /// Increments event_cou, which every routine here that tests event_cou depends on. Boss
    /// movement runs when special_bat bit 1 is set and lastdemo is 0, and bit 8 drives the BG2
    /// offset table. eveswi bits 2, 4 and 8 select the rolls that the event routines enable.
    /// </summary>
    public void bat_event()
    {
        event_cou++;
        if ((special_bat & 1) != 0)
        {
            if (lastdemo == 0)
            {
                boss_move();
            }
        }
        if ((special_bat & 8) != 0)
        {
            bg2_hv_offset_move();
        }
        if ((eveswi & 2) != 0)
        {
            event_buf_roll();
        }
        if ((eveswi & 4) != 0)
        {
            event_buf2_roll();
        }
        if ((eveswi & 8) != 0)
        {
            cloud_roll();
        }
    }
    /// <summary>
    /// On even counts, takes the next h, v pair from bg2_move_data; event_mov wraps at 48, so 24
    /// pairs repeat every 48 counts.
    /// </summary>
    void bg2_hv_offset_move()
    {
        if ((event_cou & 1) == 0)
        {
            bg2_h = (bg2_move_data[event_mov]);
            bg2_v = (bg2_move_data[event_mov + 1]);
            event_mov += 2;
            event_mov %= 48;
        }
    }
    /// <summary>
    /// Every fourth count, event_pal steps through 1 to 7 and then 0, and val = event_pal * 14
    /// mirrored above 56 runs 14, 28, 42, 56, 42, 28, 14, 0. When bosscomeflg is 0, monsterimg[7]
    /// gets 30 - val and half of that, e.g. 2, 1, 1 at val 28; otherwise both images get
    /// bosscomeflg2 for all three values.
    /// </summary>
    void boss_palet_change()
    {
        if ((event_cou & 3) != 0)
        {
            return;
        }
        event_pal++;
        int val = event_pal;
        if (val >= 8)
        {
            event_pal = 0;
            val = 0;
        }
        val *= 14;
        if (val > 56)
        {
            val = 112 - val;
        }
        if (bosscomeflg == 0)
        {
            if (monsterimg[7].img != null)
            {
                monsterimg[7].fadePalette(3, 6, 30 - val, (30 - val) / 2, (30 - val) / 2);
                monsterimg[7].storeImage();
            }
            return;
        }
        if (monsterimg[0].img != null)
        {
            monsterimg[0].fadePalette(3, 6, (int)bosscomeflg2, (int)bosscomeflg2, (int)bosscomeflg2, 0, 0, 0, 192, 192, 192);
            monsterimg[0].storeImage();
        }
        if (monsterimg[7].img != null)
        {
            monsterimg[7].fadePalette(3, 6, (int)bosscomeflg2, (int)bosscomeflg2, (int)bosscomeflg2, 0, 0, 0, 192, 192, 192);
            monsterimg[7].storeImage();
        }
    }
    void boss_move()
    {
    }
    /// <summary>
    /// Rotates the even entries of event_buf by one: each takes the next one, and the old first
    /// value goes to entry 30, so the table cycles endlessly.
    /// </summary>
    void event_buf_roll()
    {
        int i;
        int buf = event_buf[0];
        for (i = 0; i < pro_len; ++i)
        {
            event_buf[i * 2] = event_buf[i * 2 + 2];
        }
        event_buf[30] = buf;
    }
    /// <summary>
    /// Applies the same rotation to event_buf2.
    /// </summary>
    void event_buf2_roll()
    {
        int i;
        int buf = event_buf2[0];
        for (i = 0; i < pro_len; ++i)
        {
            event_buf2[i * 2] = event_buf2[i * 2 + 2];
        }
        event_buf2[30] = buf;
    }
    /// <summary>
    /// Adds 4, 2 and 1 per call to the first three offsets, and 1 every other count to the fourth,
    /// so each band moves at its own speed.
    /// </summary>
    void cloud_roll()
    {
        event_buf[0] += 4;
        event_buf[2] += 2;
        event_buf[4]++;
        if ((event_cou & 1) == 0)
        {
            event_buf[6]++;
        }
    }
    /// <summary>
    /// On even counts only, rolls bgimg[0] colours with arguments 1, 3, 13, and fades bgimg[1] by
    /// val from event_pal2, which runs 8, 16, 24, 32, 24, 16, 8, 0. Both images are stored before
    /// make_butai(1) is called.
    /// </summary>
    void event_last_proll()
    {
        if ((event_cou & 1) != 0)
        {
            return;
        }
        bgimg[0].rollPalette(1, 3, 13);
        event_pal2++;
        int val = event_pal2;
        if (val >= 8)
        {
            event_pal2 = 0;
            val = 0;
        }
        val *= 8;
        if (val > 32)
        {
            val = 64 - val;
        }
        bgimg[1].fadePalette(6, 9, (int)val, (int)val, (int)val);
        bgimg[0].storeImage();
        bgimg[1].storeImage();
        make_butai(1);
    }
    /// <summary>
    /// bgimg[2] rolls only on odd counts and bgimg[3] on every call. Both are stored and drawn to
    /// img_g, bgimg[3] first, so bgimg[2] lands over it where they overlap.
    /// </summary>
    void abyss_palet_roll()
    {
        if ((event_cou & 1) != 0)
        {
            bgimg[2].rollPalette(0, 1, 6);
            bgimg[2].storeImage();
        }
        bgimg[3].rollPalette(0, 1, 8);
        bgimg[3].storeImage();
        img_g.drawImage(bgimg[3].img, 0, 0, 0, 0, 240, 240);
        img_g.drawImage(bgimg[2].img, 8, 47, 0, 0, 224, 64);
    }
}
