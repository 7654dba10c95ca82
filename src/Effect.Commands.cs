using System;
using UnityEngine;
using UnityEngine.UI;


public partial class Effect {
    /// <summary>
    /// Decodes and executes one script command for the slot of tbl that starts at tblofs. Each slot
    /// is pro_len ints wide: offset 0 holds the script position in efe_anm, 2 the flag byte, 3 and
    /// 4 the X and Y bytes, 5 an attribute byte, 8 a counter, 9 and offset exec_number the base X
    /// and Y, offset oppo_id a radius, offsets oppo_pose and 13 a 10-bit angle, and 14 a target
    /// number that is exchanged with pl_no. The method returns 2 when nothing ran; otherwise each
    /// command chooses 0 or 1.
    /// </summary>
    private int pro_com_loop_sub(int[] tbl, int tblofs) {
        // With pd_chk equal to 1, pl_no is taken from the slot's own offset-14 target before
        // anything else reads it. Other pd_chk values leave pl_no as it already was.
        if (pd_chk == 1) pl_no = tbl[tblofs + 14];
        // A slot whose flag byte lacks 0x80 is skipped and reports 2. Commands such as ped,
        // out_end, canend and plset clear that bit, so from then on the slot does nothing here
        // until a command such as psw sets the bit again.
        if ((tbl[tblofs + 2] & 0x80) == 0) return 2;

        int a; int b; int c;
        // ptr is a local copy of the script position. Commands read their operands relative to it
        // and write the new value back to tbl[tblofs], so changing ptr has no effect on the slot
        // until that store.
        int ptr = tbl[tblofs];
        // Command bytes are read unsigned, from 0 to 255. Codes below 0x80 are effect commands.
        // Codes with 0x80 set are player commands that work through pl_no and the tmp_b to tmp_e
        // move amounts.
        int num = efe_anm[ptr] & 255;

        if ((num & 0x80) == 0) {
            // out_data is reset for each effect command, so the crt_out calls of a move start from
            // zero; the wpt3 and wpt4 commands also reset it before each axis.
            out_data = 0;
        } else {
            // When pl_no has 0x80 set, a player command is only stepped over through
            // pro_com_data_inc. It then returns 2, the same value as a skipped slot.
            if ((pl_no & 0x80) != 0) {
                pro_com_data_inc(tbl, tblofs, num);
                return 2;
            }
            // The four move amounts are zeroed before each player command, so ply_obj_move sees
            // only what the current command sets; for example pru sets tmp_e and tmp_b and leaves
            // tmp_c and tmp_d at zero. Effect commands do not zero them, so sear3, sear4, sear7,
            // the if_arrive variants, cint5, ytop and rdend read tmp_c and tmp_d as earlier code
            // left them.
            tmp_b = 0;
            tmp_c = 0;
            tmp_d = 0;
            tmp_e = 0;
        }

        // Debug trace that runs only when EFEDBG is on and Sys.checkKey(0, 2) holds. It prints
        // pd_chk, pl_no, the slot index tblofs / pro_len, and the command code formatted with
        // oppo_type as the radix argument of Convert.ToString.
        if (EFEDBG && Sys.checkKey(0, 2)) {
            Debug.Log("efe" + pd_chk + " " + pl_no + " " + (tblofs / pro_len) + " " + Convert.ToString(num, oppo_type));
        }

        // m_prev_cmd keeps the last code decoded; the comparison only limits the write to times
        // when the code changes.
        if (m_prev_cmd != num) {
            m_prev_cmd = num;
        }

        switch (num) {
            // ============================================================
            // BASIC MOVEMENT COMMANDS (0x01-0x08)
            // ============================================================
            case 1: // pro_com_uu
                if (EFEDBG) { debugstr[0] = "pro_com_uu"; debugval = 1; }
                // The new Y is computed unmasked and passed to crt_out_sbc before masking, so a
                // step past 0 is visible to it and to crt_out_rldu. For example, Y 10 with operand
                // 20 passes -10, and the stored Y becomes 246 after the mask. Axis argument 2
                // stands for Y and 1 for X in all the move commands.
                tbl[tblofs + 4] -= (efe_anm[ptr + 1] & 255);
                crt_out_sbc(tbl[tblofs + 4], 2);
                crt_out_rldu(tbl, tblofs);
                tbl[tblofs + 4] &= 255;
                ptr += 2;
                tbl[tblofs] = ptr;
                // Single-axis moves take two bytes (code and amount) and return 1. The diagonal
                // moves below take three bytes and also return 1.
                return 1;

            case 2: // pro_com_dd
                if (EFEDBG) { debugstr[0] = "pro_com_dd"; debugval = 1; }
                // Same as uu but adds: Y 250 plus 10 passes 260 to crt_out_adc and stores 4.
                tbl[tblofs + 4] += (efe_anm[ptr + 1] & 255);
                crt_out_adc(tbl[tblofs + 4], 2);
                crt_out_rldu(tbl, tblofs);
                tbl[tblofs + 4] &= 255;
                ptr += 2;
                tbl[tblofs] = ptr;
                return 1;

            case 3: // pro_com_rr
                if (EFEDBG) { debugstr[0] = "pro_com_rr"; debugval = 1; }
                // X grows by the operand here and shrinks in ll. Both pass the unmasked X to
                // crt_out_adc or crt_out_sbc with axis 1 before wrapping it to a byte.
                tbl[tblofs + 3] += (efe_anm[ptr + 1] & 255);
                crt_out_adc(tbl[tblofs + 3], 1);
                crt_out_rldu(tbl, tblofs);
                tbl[tblofs + 3] &= 255;
                ptr += 2;
                tbl[tblofs] = ptr;
                return 1;

            case 4: // pro_com_ll
                if (EFEDBG) { debugstr[0] = "pro_com_ll"; debugval = 1; }
                tbl[tblofs + 3] -= (efe_anm[ptr + 1] & 255);
                crt_out_sbc(tbl[tblofs + 3], 1);
                crt_out_rldu(tbl, tblofs);
                tbl[tblofs + 3] &= 255;
                ptr += 2;
                tbl[tblofs] = ptr;
                return 1;

            case 5: // pro_com_ru
                if (EFEDBG) { debugstr[0] = "pro_com_ru"; debugval = 2; }
                // Diagonal moves take the X amount at ptr+1 and the Y amount at ptr+2. They run
                // both axis checks before crt_out_rldu and mask both coordinates only after it.
                tbl[tblofs + 3] += (efe_anm[ptr + 1] & 255);
                crt_out_adc(tbl[tblofs + 3], 1);
                tbl[tblofs + 4] -= (efe_anm[ptr + 2] & 255);
                crt_out_sbc(tbl[tblofs + 4], 2);
                crt_out_rldu(tbl, tblofs);
                tbl[tblofs + 3] &= 255;
                tbl[tblofs + 4] &= 255;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 1;

            case 6: // pro_com_lu
                if (EFEDBG) { debugstr[0] = "pro_com_lu"; debugval = 2; }
                tbl[tblofs + 3] -= (efe_anm[ptr + 1] & 255);
                crt_out_sbc(tbl[tblofs + 3], 1);
                tbl[tblofs + 4] -= (efe_anm[ptr + 2] & 255);
                crt_out_sbc(tbl[tblofs + 4], 2);
                crt_out_rldu(tbl, tblofs);
                tbl[tblofs + 3] &= 255;
                tbl[tblofs + 4] &= 255;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 1;

            case 7: // pro_com_rd
                if (EFEDBG) { debugstr[0] = "pro_com_rd"; debugval = 2; }
                tbl[tblofs + 3] += (efe_anm[ptr + 1] & 255);
                crt_out_adc(tbl[tblofs + 3], 1);
                tbl[tblofs + 4] += (efe_anm[ptr + 2] & 255);
                crt_out_adc(tbl[tblofs + 4], 2);
                crt_out_rldu(tbl, tblofs);
                tbl[tblofs + 3] &= 255;
                tbl[tblofs + 4] &= 255;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 1;

            case 8: // pro_com_ld
                if (EFEDBG) { debugstr[0] = "pro_com_ld"; debugval = 2; }
                tbl[tblofs + 3] -= (efe_anm[ptr + 1] & 255);
                crt_out_sbc(tbl[tblofs + 3], 1);
                tbl[tblofs + 4] += (efe_anm[ptr + 2] & 255);
                crt_out_adc(tbl[tblofs + 4], 2);
                crt_out_rldu(tbl, tblofs);
                tbl[tblofs + 3] &= 255;
                tbl[tblofs + 4] &= 255;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 1;

            // ============================================================
            // SCRIPT FLOW COMMANDS (0x09-0x12)
            // ============================================================
            case 9: // pro_com_jp - Jump to address
                if (EFEDBG) { debugstr[0] = "pro_com_jp"; debugval = 0; }
                // The word operand at ptr+1 becomes the new script position directly, so jump
                // targets are absolute offsets into efe_anm. jp returns 0, while every move
                // returns 1.
                ptr = Sys.getWord(efe_anm, ptr + 1);
                tbl[tblofs] = ptr;
                return 0;

            case 10: // pro_com_nope - No-op
                if (EFEDBG) { debugstr[0] = "pro_com_nope"; debugval = 0; }
                // nope steps one byte. If a previous command raised pro_stop2 (dpon, dpoff, mpon,
                // mdpon, tctr, ctr, turnh and turnv do), it is turned into pro_stop here and
                // cleared; wai does the same.
                ptr++;
                tbl[tblofs] = ptr;
                if (pro_stop2 != 0) { pro_stop = 1; pro_stop2 = 0; }
                return 1;

            case 11: // pro_com_fl - Set priority level
                if (EFEDBG) { debugstr[0] = "pro_com_fl"; debugval = 1; }
                // Keeps the low six bits of byte 5 and ORs in the operand. Only the top two bits
                // change when the operand uses just 0x40 and 0x80; any lower operand bits merge
                // with the kept ones.
                tbl[tblofs + 5] &= 0x3f;
                tbl[tblofs + 5] |= (efe_anm[ptr + 1] & 255);
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 12: // pro_com_psw - Switch effect object
                if (EFEDBG) { debugstr[0] = "pro_com_psw"; debugval = 2; }
                tmp_b = efe_anm[ptr + 1] & 255;
                tmp_c = efe_anm[ptr + 2] & 255;
                // The target slot is chosen by absolute index tmp_c, not relative to this slot:
                // index 2 addresses tbl[2 * pro_len + 2]. Its 0x80 bit is replaced by that of
                // tmp_b, so operand 0x80 lets that slot pass the top check and 0 makes it be
                // skipped; other bits of tmp_b are ORed in as given.
                a = tmp_c * pro_len;
                tbl[a + 2] &= 0x7f;
                tbl[a + 2] |= tmp_b;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 13: // pro_com_bs1 - Background scroll (mode 1)
                if (EFEDBG) { debugstr[0] = "pro_com_bs1"; debugval = 2; }
                // bs1 assigns both scroll values from the operand bytes, masked to 0 to 255.
                bg1_h = efe_anm[ptr + 1] & 255;
                bg1_v = efe_anm[ptr + 2] & 255;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 14: // pro_com_miss - Miss sound
                if (EFEDBG) { debugstr[0] = "pro_com_miss"; debugval = 0; }
                // The sound is considered only if mbox[0] lacks 0x80 and the count at
                // mbox[exec_number] is nonzero. Each counted entry is 8 ints wide, and a 16-bit
                // state is built from the two ints after offset oppo_id.
                if ((Main.battle.mbox[0] & 0x80) == 0 && Main.battle.mbox[exec_number] != 0) {
                    tmp_l = Main.battle.mbox[exec_number];
                    b = a = 0;
                    for (; a < tmp_l; a++) {
                        c = Main.battle.mbox[a * 8 + oppo_id + 1]; // oppo_state
                        c += Main.battle.mbox[a * 8 + oppo_id + 2] * 256;
                        // One entry with none of the masked bits set is enough to set b and
                        // suppress the sound. The sound is requested only when every entry has at
                        // least one of those bits.
                        if ((c & (1 | 16 | 128 | 256 | 512 | 1024)) == 0) { b = 1; break; }
                    }
                    if (b == 0) {
                        // Work.sound gets the sound number in slot 1 and the values 24 and 128 in
                        // slots 0 and 2 before Sound.setSe, the same pattern the bgm command uses.
                        Work.sound[1] = 14;
                        Work.sound[0] = 24;
                        Work.sound[2] = 128;
                        Sound.setSe(Work.sound[1], exec_number);
                    }
                }
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 15: // pro_com_cst - Set counter
                if (EFEDBG) { debugstr[0] = "pro_com_cst"; debugval = 1; }
                // The counter at offset 8 is what wai counts down and what for loops on; cst2,
                // cst3, lpcal and pcst also write it.
                tbl[tblofs + 8] = (efe_anm[ptr + 1] & 255);
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 16: // pro_com_wai - Wait/delay
                if (EFEDBG) { debugstr[0] = "pro_com_wai"; debugval = 0; }
                // Counts down once per call and holds the script here, returning 1, until the
                // counter reaches zero; with 3 stored, the third call advances. A counter already
                // at 0 goes to -1, is clamped to 0 and advances on the first call.
                tbl[tblofs + 8]--;
                if (tbl[tblofs + 8] <= 0) {
                    tbl[tblofs + 8] = 0;
                    ptr++;
                    tbl[tblofs] = ptr;
                }
                if (pro_stop2 != 0) { pro_stop = 1; pro_stop2 = 0; }
                return 1;

            case 17: // pro_com_opr - Set OBJPRI
                if (EFEDBG) { debugstr[0] = "pro_com_opr"; debugval = 1; }
                // The operand is stored with bit 0x8000 added, so even operand 0 leaves oampri
                // nonzero.
                oampri = (efe_anm[ptr + 1] & 255);
                oampri |= 0x8000;
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 18: // pro_com_cdc - Cancel judge condition
                if (EFEDBG) { debugstr[0] = "pro_com_cdc"; debugval = 2; }
                // Two bytes are kept at offsets 6 and 7; scput later joins them as tbl[6] + tbl[7]
                // * 256 into tmpw_a.
                tbl[tblofs + 6] = (efe_anm[ptr + 1] & 255);
                tbl[tblofs + 7] = (efe_anm[ptr + 2] & 255);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 19: // pro_com_ped - Priority end
                if (EFEDBG) { debugstr[0] = "pro_com_ped"; debugval = 0; }
                // Clearing 0x80 makes every later call for this slot return 2 at the top; ped
                // itself still returns 1.
                tbl[tblofs + 2] &= 0x7f;
                ptr++;
                tbl[tblofs] = ptr;
                return 1;

            // ============================================================
            // SCREEN COMMANDS (0x14-0x1D)
            // ============================================================
            case 20: // pro_com_otr - Object turner
                if (EFEDBG) { debugstr[0] = "pro_com_otr"; debugval = 0; }
                // The weapon type comes from mbox[6] through weapon_typ for codes up to 95, and is
                // 0 for higher codes. tmpw_a and tmp_a are set just before efe_tenkai.
                a = Main.battle.mbox[6];
                if (a == 254) a = 86;  // otoko_no_ko
                tmpw_a = 0;
                tmp_a = 1;
                if (a <= 95) a = weapon_typ[a]; else a = 0;
                // The second efe_tenkai argument is bits 1 to 3 of byte 5 plus 8: byte 5 holding
                // 0x0A gives (0x0A >> 1) & 7 = 5, so 13. The atr command writes exactly these
                // bits, since it clears byte 5 with mask 0xf1.
                efe_tenkai(a, ((tbl[tblofs + 5] >> 1) & 7) + 8);
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 21: // pro_com_otr2 - Object turner (sequence)
                if (EFEDBG) { debugstr[0] = "pro_com_otr2"; debugval = 1; }
                // Expands five consecutive numbers starting at the operand, with tmpw_a stepping
                // through 0x400, 0x800, 0xc00, 0x1000 and 0x1400; operand 10 expands 10 to 14.
                tmp_a = 0;
                tmpw_a = 0x400;
                a = efe_anm[ptr + 1] & 255;
                efe_tenkai(a, ((tbl[tblofs + 5] >> 1) & 7) + 8);
                tmpw_a = 0x800;
                a++;
                efe_tenkai(a, ((tbl[tblofs + 5] >> 1) & 7) + 8);
                tmpw_a = 0xc00;
                a++;
                efe_tenkai(a, ((tbl[tblofs + 5] >> 1) & 7) + 8);
                tmpw_a = 0x1000;
                a++;
                efe_tenkai(a, ((tbl[tblofs + 5] >> 1) & 7) + 8);
                tmpw_a = 0x1400;
                a++;
                efe_tenkai(a, ((tbl[tblofs + 5] >> 1) & 7) + 8);
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 22: // pro_com_ptr - Change effect pattern
                if (EFEDBG) { debugstr[0] = "pro_com_ptr"; debugval = 2; }
                // The two operand bytes go to col_trn_8; ptr16 further down has the same layout
                // but calls col_trn.
                a = (efe_anm[ptr + 1] & 255);
                b = (efe_anm[ptr + 2] & 255);
                col_trn_8(a, b);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 23: // pro_com_prm - Effect make (multi-split)
                if (EFEDBG) { debugstr[0] = "pro_com_prm"; debugval = 2; }
                // child_pro_make receives the position of this command, which occupies three
                // bytes; they are stepped over after the call.
                child_pro_make(ptr);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            // ============================================================
            // POSITION XY - Basic Center Commands
            // ============================================================
            case 24: // pro_com_cint - XY=Center-Rep
                if (EFEDBG) { debugstr[0] = "pro_com_cint"; debugval = 0; }
                // center_calc for pl_no fills center_x and center_y. The base point becomes that
                // center shifted by cenrep_x and cenrep_y (set by crxy) and wrapped to a byte, so
                // center X 250 with offset 10 stores 4.
                center_calc(tbl, tblofs, pl_no);
                tbl[tblofs + 9] = center_x;
                tbl[tblofs + 9] += cenrep_x;
                tbl[tblofs + exec_number] = center_y; // dx
                tbl[tblofs + exec_number] += cenrep_y;
                tbl[tblofs + 9] &= 255;
                tbl[tblofs + exec_number] &= 255;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 25: // pro_com_cint2 - XY=Center-Rep+After
                if (EFEDBG) { debugstr[0] = "pro_com_cint2"; debugval = 2; }
                // cint2 writes the base point directly from two operand bytes, with no center
                // lookup.
                tbl[tblofs + 9] = efe_anm[ptr + 1] & 255;
                tbl[tblofs + exec_number] = efe_anm[ptr + 2] & 255;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 26: // pro_com_cint3 - XY=Center-Rep+After+Angle
                if (EFEDBG) { debugstr[0] = "pro_com_cint3"; debugval = 3; }
                // cint3 sets the radius at offset oppo_id and the 10-bit angle (low byte at offset
                // oppo_pose, high bits at offset 13) from three operand bytes. ccal consumes all
                // three.
                tbl[tblofs + oppo_id] = efe_anm[ptr + 1] & 255; // ax
                tbl[tblofs + oppo_pose] = efe_anm[ptr + 2] & 255; // ay lower
                tbl[tblofs + 13] = efe_anm[ptr + 3] & 255; // ay upper
                ptr += 4;
                tbl[tblofs] = ptr;
                return 0;

            // ============================================================
            // POSITION XY - Angle/Radius Commands
            // ============================================================
            case 27: // pro_com_radi - ANG += Index
                if (EFEDBG) { debugstr[0] = "pro_com_radi"; debugval = 1; }
                // The radius grows here and wraps within a byte; radd below shrinks it the same
                // way.
                tbl[tblofs + oppo_id] += (efe_anm[ptr + 1] & 255);
                tbl[tblofs + oppo_id] &= 255;
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 28: // pro_com_radd - ANG -= Index
                if (EFEDBG) { debugstr[0] = "pro_com_radd"; debugval = 1; }
                tbl[tblofs + oppo_id] -= (efe_anm[ptr + 1] & 255);
                tbl[tblofs + oppo_id] &= 255;
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 29: // pro_com_angi - ANG += Index
                if (EFEDBG) { debugstr[0] = "pro_com_angi"; debugval = 2; }
                // The angle is rebuilt from its two bytes, adjusted and wrapped to 10 bits. Low
                // 0xF0 and high 3 give 1008; plus 32 is 1040, and 1040 & 0x3ff = 16, stored as low
                // 16 and high 0.
                a = tbl[tblofs + oppo_pose] + tbl[tblofs + 13] * 256;
                a += (efe_anm[ptr + 1] & 255);
                a &= 0x3ff;
                tbl[tblofs + oppo_pose] = a & 255;
                tbl[tblofs + 13] = a / 256;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 30: // pro_com_angd - ANG -= Index
                if (EFEDBG) { debugstr[0] = "pro_com_angd"; debugval = 2; }
                a = tbl[tblofs + oppo_pose] + tbl[tblofs + 13] * 256;
                // Going below zero also wraps, because & 0x3ff on a negative int keeps the
                // two's-complement low bits: angle 5 minus 10 is -5, which becomes 1019.
                a -= (efe_anm[ptr + 1] & 255);
                a &= 0x3ff;
                tbl[tblofs + oppo_pose] = a & 255;
                tbl[tblofs + 13] = a / 256;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 31: // pro_com_ccal - XY = f(angle,radius)
            case 32: // pro_com_ccal2 - XY = f(angle,radius), WIT flag
                if (EFEDBG) {
                    if (num == 31) { debugstr[0] = "pro_com_ccal"; debugval = 0; }
                    else { debugstr[0] = "pro_com_ccal2"; debugval = 0; }
                }
                // Sets flag 0x40, then loads the shared center_x, center_y, angle and radius
                // fields from the base point, angle bytes and radius. After circle_calc, circle_x
                // and circle_y become X and Y, and circle_bit replaces the two low flag bits. ccal
                // returns 1 and ccal2 returns 0; that is the only difference between them.
                tbl[tblofs + 2] |= 0x40;
                center_x = tbl[tblofs + 9];
                center_y = tbl[tblofs + exec_number];
                angle = tbl[tblofs + oppo_pose] + tbl[tblofs + 13] * 256;
                radius = tbl[tblofs + oppo_id];
                circle_calc();
                tbl[tblofs + 3] = circle_x;
                tbl[tblofs + 4] = circle_y;
                tbl[tblofs + 2] &= 0xfc;
                tbl[tblofs + 2] |= circle_bit;
                ptr++;
                tbl[tblofs] = ptr;
                return num == 31 ? 1 : 0;

            case 33: // pro_com_sear - Angle search direct coords
                if (EFEDBG) { debugstr[0] = "pro_com_sear"; debugval = 2; }
                // pos_x and pos_y are the inputs set for search_angle besides the slot. sear uses
                // the operand bytes directly, while the later sear commands derive them from a
                // center.
                pos_x = (efe_anm[ptr + 1] & 255);
                pos_y = (efe_anm[ptr + 2] & 255);
                search_angle(tbl, tblofs);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 34: // pro_com_moxy - Current XY to basic XY
                if (EFEDBG) { debugstr[0] = "pro_com_moxy"; debugval = 0; }
                // moxy makes the current position the new base point, which ccal and ccal2 read.
                tbl[tblofs + 9] = tbl[tblofs + 3];
                tbl[tblofs + exec_number] = tbl[tblofs + 4];
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 35: // pro_com_kixy - Multiple effect + Kiseki XY
                if (EFEDBG) { debugstr[0] = "pro_com_kixy"; debugval = 2; }
                // kixy_calc gets the command position; the command is three bytes long.
                kixy_calc(tbl, tblofs, ptr);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 36: // pro_com_sear2 - Angle search from center
                if (EFEDBG) { debugstr[0] = "pro_com_sear2"; debugval = 0; }
                // sear2 uses the slot's own offset-14 target rather than pl_no, then adds cenrep
                // as cint does.
                center_calc(tbl, tblofs, tbl[tblofs + 14]);
                pos_x = center_x;
                pos_x += cenrep_x;
                pos_y = center_y;
                pos_y += cenrep_y;
                pos_x &= 255;
                pos_y &= 255;
                search_angle(tbl, tblofs);
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 37: // pro_com_if_arrive - If arrived
                if (EFEDBG) { debugstr[0] = "pro_com_if_arrive"; debugval = 0; }
                // center_calc fills center_x and center_y for the comparison in
                // pro_com_if_arrive_sub. That helper's result is returned unchanged, and because
                // ptr is handed on instead of stored here, the stored position depends on that
                // call.
                center_calc(tbl, tblofs, tbl[tblofs + 14]);
                return pro_com_if_arrive_sub(tbl, tblofs, ptr);

            case 38: // pro_com_nang - Normal SEAR direction
                if (EFEDBG) { debugstr[0] = "pro_com_nang"; debugval = 0; }
                // Swaps 0 with 2 and 1 with 3 in the angle's high bits at offset 13; any other
                // value becomes 1.
                if (tbl[tblofs + 13] == 0) tbl[tblofs + 13] = 2;
                else if (tbl[tblofs + 13] == 1) tbl[tblofs + 13] = 3;
                else if (tbl[tblofs + 13] == 2) tbl[tblofs + 13] = 0;
                else tbl[tblofs + 13] = 1;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 39: // pro_com_for - For loop
                if (EFEDBG) { debugstr[0] = "pro_com_for"; debugval = 2; }
                // Decrements, then jumps to the word operand while the counter stays above zero: a
                // count of 3 jumps twice and falls through on the third pass. A count of 0 becomes
                // -1 and falls through at once, leaving -1 stored.
                tbl[tblofs + 8]--;
                if (tbl[tblofs + 8] > 0) {
                    ptr = Sys.getWord(efe_anm, ptr + 1);
                    tbl[tblofs] = ptr;
                    return 0;
                }
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 40: // pro_com_cst2 - Effect number * Param + counter init
                if (EFEDBG) { debugstr[0] = "pro_com_cst2"; debugval = 1; }
                // tmp_d becomes the index of the first mbox entry whose value at offset oppo_id
                // equals this slot's target, or 0 when none matches or the count is zero. The
                // counter is (index + 1) times the operand, so index 2 with operand 10 gives 30.
                // tmp_b, tmp_c and tmp_d stay changed for later commands.
                tmp_b = tbl[tblofs + 14];
                tmp_d = 0;
                if (Main.battle.mbox[exec_number] != 0) {
                    tmp_c = Main.battle.mbox[exec_number];
                    a = 0;
                    for (; a < tmp_c; a++) {
                        if (Main.battle.mbox[a * 8 + oppo_id] == tmp_b) { tmp_d = a; break; }
                    }
                }
                tbl[tblofs + 8] = (tmp_d + 1) * (efe_anm[ptr + 1] & 255);
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 41: // pro_com_oson - Locate coordinate calc result to org
                if (EFEDBG) { debugstr[0] = "pro_com_oson"; debugval = 0; }
                // oson only raises flag 0x40, which ccal and the wpt commands also set and wcl
                // clears.
                tbl[tblofs + 2] |= 0x40;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 42: // pro_com_crxy - Center rep XY change
                if (EFEDBG) { debugstr[0] = "pro_com_crxy"; debugval = 2; }
                // crxy replaces the offsets that cint and sear2 add to a center.
                cenrep_x = (efe_anm[ptr + 1] & 255);
                cenrep_y = (efe_anm[ptr + 2] & 255);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 43: // pro_com_seget - Getting angle direction
                if (EFEDBG) { debugstr[0] = "pro_com_seget"; debugval = 0; }
                // seget copies both angle bytes from the slot just before this one, so it needs a
                // slot before it in tbl.
                tbl[tblofs + oppo_pose] = tbl[tblofs + oppo_pose - pro_len];
                tbl[tblofs + 13] = tbl[tblofs + 13 - pro_len];
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 44: // pro_com_pr - Priortle setting
                if (EFEDBG) { debugstr[0] = "pro_com_pr"; debugval = 1; }
                // Mask 0xcf clears bits 4 and 5 of byte 5 before ORing in the operand.
                tbl[tblofs + 5] &= 0xcf;
                tbl[tblofs + 5] |= (efe_anm[ptr + 1] & 255);
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 45: // pro_com_lpcal - Loop count calculation
                if (EFEDBG) { debugstr[0] = "pro_com_lpcal"; debugval = 2; }
                // The counter is Y divided by the first operand plus the second: Y 100 with
                // operands 16 and 2 gives 6 + 2 = 8. The first operand must be nonzero, since a
                // zero divisor throws DivideByZeroException.
                tbl[tblofs + 8] = tbl[tblofs + 4] / (efe_anm[ptr + 1] & 255) + (efe_anm[ptr + 2] & 255);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 46: // pro_com_mctyp - MONSTER CLASS
                if (EFEDBG) { debugstr[0] = "pro_com_mctyp"; debugval = 1; }
                mcls_typ = (efe_anm[ptr + 1] & 255);
                ptr += 2;
                tbl[tblofs] = ptr;
                return 1;

            case 47: // pro_com_brnc2 - Branch By Attack kind
                if (EFEDBG) { debugstr[0] = "pro_com_brnc2"; debugval = 3; }
                // tmpw_a takes the 16-bit value of operand bytes 2 and 3, low byte first, before
                // the branch helper runs.
                tmpw_a = efe_anm[ptr + 2] & 255;
                tmpw_a += (efe_anm[ptr + 3] & 255) * 256;
                // procstg is raised only for the duration of the helper call. When the helper
                // returns 1, procinit(procstg + 1) runs, four bytes are skipped and pro_stop_all
                // becomes -1. Otherwise the position stays on this command, 1 is returned, and
                // pro_stop_all records pd_chk * 256 + slot index, so pd_chk 1 with slot 3 gives
                // 259.
                procstg++;
                a = brnc_sub_2(tbl, tblofs, (efe_anm[ptr + 1] & 255));
                procstg--;
                if (a == 1) {
                    procinit(procstg + 1);
                    ptr += 4;
                    tbl[tblofs] = ptr;
                    pro_stop_all = -1;
                    return 0;
                }
                pro_stop_all = pd_chk * 256 + (tblofs / pro_len);
                return 1;

            case 48: // pro_com_kixy2 - Effect all X,Y (+rnd)
                if (EFEDBG) { debugstr[0] = "pro_com_kixy2"; debugval = 2; }
                kixy_calc_2(tbl, tblofs, ptr);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 49: // pro_com_cgsw - Color suppression (normal processing)
                if (EFEDBG) { debugstr[0] = "pro_com_cgsw"; debugval = 2; }
                // cgsw stores its two operand bytes in cgswsel_wor and cgaddsub_wor.
                cgswsel_wor = (efe_anm[ptr + 1] & 255);
                cgaddsub_wor = (efe_anm[ptr + 2] & 255);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 50: // pro_com_cold - Color effect set
                if (EFEDBG) { debugstr[0] = "pro_com_cold"; debugval = 1; }
                coldata_wor = (efe_anm[ptr + 1] & 255);
                ptr += 2;
                tbl[tblofs] = ptr;
                return 1;

            case 51: // pro_com_brnc - Branch By Attack kind (main battle)
                if (EFEDBG) { debugstr[0] = "pro_com_brnc"; debugval = 1; }
                // brnc follows the brnc2 pattern with a one-byte operand. It passes ptr to
                // brnc_sub and skips two bytes on success.
                procstg++;
                a = brnc_sub(tbl, tblofs, (efe_anm[ptr + 1] & 255), ptr);
                procstg--;
                if (a == 1) {
                    procinit(procstg + 1);
                    ptr += 2;
                    tbl[tblofs] = ptr;
                    pro_stop_all = -1;
                    return 0;
                }
                pro_stop_all = pd_chk * 256 + (tblofs / pro_len);
                return 1;

            case 52: // pro_com_cint4 - XY=Center-HP-Rep
                if (EFEDBG) { debugstr[0] = "pro_com_cint4"; debugval = 0; }
                // cint4 subtracts the value of oppo_pose from both center coordinates and, unlike
                // cint, does not wrap the results to a byte.
                center_calc_pla_mon_check(tbl[tblofs + 14]);
                tbl[tblofs + 9] = center_x - oppo_pose;
                tbl[tblofs + exec_number] = center_y - oppo_pose;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 53: // pro_com_prm2 - New process generate
                if (EFEDBG) { debugstr[0] = "pro_com_prm2"; debugval = 2; }
                // prm2 is laid out like prm: the position is passed and three bytes are stepped.
                child_pro_make_2(ptr);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 54: // pro_com_otr3 - Setting bits of Object and Timer
                if (EFEDBG) { debugstr[0] = "pro_com_otr3"; debugval = 2; }
                tmp_a = 0;
                // tmpw_a is the first operand times 1024, matching the 0x400 steps of otr2:
                // operand 3 gives 0xC00. otr5 does the same with tmp_a set to 1.
                tmpw_a = 0 + (efe_anm[ptr + 1] & 255) * 1024;
                a = (efe_anm[ptr + 2] & 255);
                efe_tenkai(a, ((tbl[tblofs + 5] >> 1) & 7) + 8);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 55: // pro_com_psw2 - Switch effect object 2
                if (EFEDBG) { debugstr[0] = "pro_com_psw2"; debugval = 2; }
                tmp_b = efe_anm[ptr + 1] & 255;
                // The slot is chosen relative to this one, with the operand as a signed slot
                // count: 0x02 selects two slots ahead, and 0xFE, through 256 - 254 = 2, selects
                // two slots back.
                a = efe_anm[ptr + 2] & 255;
                if ((a & 0x80) != 0) {
                    a = tblofs - (256 - a) * pro_len;
                } else {
                    a = tblofs + a * pro_len;
                }
                tbl[a + 2] &= 0x7f;
                tbl[a + 2] |= tmp_b;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 56: // pro_com_if_arrive2
                if (EFEDBG) { debugstr[0] = "pro_com_if_arrive2"; debugval = 0; }
                // if_arrive2 does not call center_calc, so it compares against center_x and
                // center_y as an earlier command left them.
                return pro_com_if_arrive_sub(tbl, tblofs, ptr);

            case 57: // pro_com_sear3 - Angle search from center + offset
                if (EFEDBG) { debugstr[0] = "pro_com_sear3"; debugval = 0; }
                // sear3 aims at the target's center shifted across by tmp_c; only X is wrapped.
                center_calc(tbl, tblofs, tbl[tblofs + 14]);
                pos_x = center_x + tmp_c;
                pos_y = center_y;
                pos_x &= 255;
                search_angle(tbl, tblofs);
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 58: // pro_com_otr4 - Setting bits of Object and Timer (weapon)
                if (EFEDBG) { debugstr[0] = "pro_com_otr4"; debugval = 0; }
                a = Main.battle.mbox[6];
                tmpw_a = 0;
                tmp_a = 1;
                // As in the turner at 0x14, code 254 is mapped onto entry 86 and codes above 95 use type 0.
                if (a == 254) a = 86;  // otoko_no_ko
                // The weapon-dependent number is offset by 21 plus the values of t_axe and
                // oppo_pose.
                a = (a <= 95 ? weapon_typ[a] : 0) + 21 + t_axe + oppo_pose;
                efe_tenkai(a, ((tbl[tblofs + 5] >> 1) & 7) + 8);
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 59: // pro_com_if_arrive3 - If arrived x + offset
                if (EFEDBG) { debugstr[0] = "pro_com_if_arrive3"; debugval = 0; }
                // Applies the same center shift as sear3, so the arrival test matches the point
                // sear3 aims at.
                center_calc(tbl, tblofs, tbl[tblofs + 14]);
                center_x += tmp_c;
                center_x &= 255;
                return pro_com_if_arrive_sub(tbl, tblofs, ptr);

            case 60: // pro_com_ppon - All party +++++
                if (EFEDBG) { debugstr[0] = "pro_com_ppon"; debugval = 0; }
                // The target's 0x80 bit picks the branch. Without it, each of the five party
                // indices 0 to 4 gets pl_pal_change with pose oppo_pose. With it, the first
                // exec_number entries of monsterdisp_pal are zeroed.
                if ((tbl[tblofs + 14] & 0x80) == 0) {
                    a = 0;
                    for (; a < 5; a++) {
                        tmp_a = oppo_pose; // pose
                        pl_pal_change(pl_oam_calc_2(a));
                    }
                } else {
                    a = 0;
                    for (; a < exec_number; a++) {
                        monsterdisp_pal[a] = 0;
                    }
                }
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 61: // pro_com_sear4 - Angle search from center + offset 2
                if (EFEDBG) { debugstr[0] = "pro_com_sear4"; debugval = 0; }
                center_calc(tbl, tblofs, tbl[tblofs + 14]);
                pos_x = center_x;
                // The target center is shifted by tmp_d - 4 in Y and wrapped; if_arrive4 applies
                // the same shift so the two agree.
                pos_y = center_y + tmp_d;
                pos_y -= 4;
                pos_y &= 255;
                search_angle(tbl, tblofs);
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 62: // pro_com_if_arrive4
                if (EFEDBG) { debugstr[0] = "pro_com_if_arrive4"; debugval = 0; }
                center_calc(tbl, tblofs, tbl[tblofs + 14]);
                center_y += tmp_d;
                center_y -= 4;
                center_y &= 255;
                return pro_com_if_arrive_sub(tbl, tblofs, ptr);

            case 63: // pro_com_sear5 - Angle search from center 0 to x
                if (EFEDBG) { debugstr[0] = "pro_com_sear5"; debugval = 0; }
                // X comes from the center of the entry in mbox[0] and Y from the slot's own
                // target. Byte 5 is saved before search_angle and put back afterwards, so it ends
                // the command as it was.
                center_calc(tbl, tblofs, Main.battle.mbox[0]); // 0 to x
                pos_x = center_x;
                center_calc(tbl, tblofs, tbl[tblofs + 14]); // y to
                pos_y = center_y;
                a = tbl[tblofs + 5];
                search_angle(tbl, tblofs);
                tbl[tblofs + 5] = a;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 64: // pro_com_if_arrive5
                if (EFEDBG) { debugstr[0] = "pro_com_if_arrive5"; debugval = 0; }
                center_calc(tbl, tblofs, Main.battle.mbox[0]); // 0 to x
                // Keeps X from the first center_calc, because the second call overwrites center_x.
                a = center_x;
                center_calc(tbl, tblofs, tbl[tblofs + 14]); // y to
                center_x = a;
                return pro_com_if_arrive_sub(tbl, tblofs, ptr);

            case 65: // pro_com_cint5 - XY=center-offset-rep
                if (EFEDBG) { debugstr[0] = "pro_com_cint5"; debugval = 0; }
                center_calc(tbl, tblofs, tbl[tblofs + 14]);
                tbl[tblofs + 9] = center_x;
                // Y is the center minus tmp_d plus 4, the opposite of the shift in sear4, wrapped
                // to a byte; X is not shifted.
                tbl[tblofs + exec_number] = center_y - tmp_d + 4;
                tbl[tblofs + exec_number] &= 255;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 66: // pro_com_ptr16 - Change Patten Start 16 color
                if (EFEDBG) { debugstr[0] = "pro_com_ptr16"; debugval = 2; }
                a = (efe_anm[ptr + 1] & 255);
                b = (efe_anm[ptr + 2] & 255);
                col_trn(a, b);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 67: // pro_com_prollon - Water level
                if (EFEDBG) { debugstr[0] = "pro_com_prollon"; debugval = 2; }
                // Builds a 16-bit mask from two operand bytes, low byte first. prollon ORs it into
                // proll_bit and prolloff clears the same bits, so operands 0x03, 0x00 set and
                // later clear bits 0 and 1.
                a = (efe_anm[ptr + 1] & 255) + (efe_anm[ptr + 2] & 255) * 256;
                proll_bit |= a;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 68: // pro_com_prolloff - Water level off
                if (EFEDBG) { debugstr[0] = "pro_com_prolloff"; debugval = 2; }
                a = (efe_anm[ptr + 1] & 255) + (efe_anm[ptr + 2] & 255) * 256;
                proll_bit &= ~a;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 69: // pro_com_dpon - Destination party or monster +++++
                if (EFEDBG) { debugstr[0] = "pro_com_dpon"; debugval = 0; }
                // Skips each listed entry whose state at offset oppo_pose has any of the masked
                // bits. Of the rest, entries whose id lacks bit 128 go through pl_pal_change and
                // the others through mcsm_sub, with tmp_a = oppo_pose as the pose. bg2_scr_trn
                // runs and pro_stop2 is raised even when the count is zero.
                if (Main.battle.mbox[exec_number] != 0) {
                    tmp_l = Main.battle.mbox[exec_number];
                    tmp_a = oppo_pose;
                    a = 0;
                    for (; a < tmp_l; a++) {
                        if ((Main.battle.mbox[a * 8 + oppo_pose] & (1 | 16 | 32 | 128 | 256 | 512 | 1024 | 4096 | 8192)) != 0) continue;
                        b = Main.battle.mbox[a * 8 + oppo_id];
                        if ((b & 128) == 0) {
                            pl_pal_change(pl_oam_calc_2(b));
                        } else {
                            mcsm_sub(b);
                        }
                    }
                }
                bg2_scr_trn();
                pro_stop2 = 1;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 70: // pro_com_dpoff - Clear party +++
                if (EFEDBG) { debugstr[0] = "pro_com_dpoff"; debugval = 0; }
                a = 0;
                for (; a < 5; a++) {
                    // Resets each party index to pose a * 2 and fills monsterdisp_pal with 127,
                    // the entries that ppon and mpon set to 0.
                    tmp_a = a * 2; // Pose = 0, 2, 4, 6, 8
                    pl_pal_change(pl_oam_calc_2(a));
                }
                a = 0;
                for (; a < exec_number; a++) {
                    monsterdisp_pal[a] = 127;
                }
                ptr++;
                tbl[tblofs] = ptr;
                pro_stop2 = 1;
                return 0;

            case 71: // pro_com_imjp - If monster or opponent
                if (EFEDBG) { debugstr[0] = "pro_com_imjp"; debugval = 2; }
                // When special_bat bit 2 is set, the jump is taken for target 1; otherwise it is
                // taken for any target with bit 0x80. When it is not taken, the three command
                // bytes are skipped.
                if ((special_bat & 2) != 0) {
                    if (tbl[tblofs + 14] == 1) {
                        ptr = Sys.getWord(efe_anm, ptr + 1);
                        tbl[tblofs] = ptr;
                        return 0;
                    }
                } else {
                    if ((tbl[tblofs + 14] & 0x80) != 0) {
                        ptr = Sys.getWord(efe_anm, ptr + 1);
                        tbl[tblofs] = ptr;
                        return 0;
                    }
                }
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 72: // pro_com_wcl - WIT end
                if (EFEDBG) { debugstr[0] = "pro_com_wcl"; debugval = 0; }
                // Clears flag 0x40, raised by oson, ccal and the wpt commands.
                tbl[tblofs + 2] &= 0xbf;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 73: // pro_com_mtset - Monster attack motion settings
                if (EFEDBG) { debugstr[0] = "pro_com_mtset"; debugval = 0; }
                // Runs only while motion_bit bit 1 is clear and then sets that bit, so a repeated
                // mtset does nothing. Bit 4 is set when any listed entry has a masked state and
                // sound_call ran; the bgm command tests that bit. Each of the dam_c slots in
                // dam_adr gets 0x80 in its flag byte.
                if ((motion_bit & 1) == 0) {
                    if (Main.battle.mbox[exec_number] != 0) {
                        tmp_a = Main.battle.mbox[exec_number];
                        a = 0;
                        for (; a < tmp_a; a++) {
                            if ((Main.battle.mbox[a * 8 + oppo_pose] & (16 | 512 | 1024 | 2048)) != 0) {
                                sound_call(oppo_value);
                                motion_bit |= 4;
                                break;
                            }
                        }
                    }
                    motion_bit |= 1;
                    if ((Main.battle.mbox[1] & 0x8000) != 0) {
                        cri_wor = 30;
                        cri_wor = 2;
                    }
                    a = 0;
                    for (; a < dam_c; a++) {
                        dam_adr[a * pro_len + 2] |= 0x80;
                    }
                }
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 74: // pro_com_mtwit - Monster attack motion waiting
                if (EFEDBG) { debugstr[0] = "pro_com_mtwit"; debugval = 0; }
                // mtwit holds the script, returning 1, until motion_bit bit 1 is set, which mtset
                // does.
                if ((motion_bit & 1) != 0) {
                    ptr++;
                    tbl[tblofs] = ptr;
                }
                return 1;

            case 75: // pro_com_sety - Set Y coord
                if (EFEDBG) { debugstr[0] = "pro_com_sety"; debugval = 0; }
                tbl[tblofs + 4] = efe_anm[ptr + 1] & 255;
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 76: // pro_com_scput - Screen palette set
                if (EFEDBG) { debugstr[0] = "pro_com_scput"; debugval = 2; }
                // tmpw_a joins the two bytes stored by cdc, and pos_x and pos_y come from the
                // operands; all three are set before screen3_make.
                tmpw_a = tbl[tblofs + 6] + tbl[tblofs + 7] * 256;
                pos_x = efe_anm[ptr + 1] & 255;
                pos_y = efe_anm[ptr + 2] & 255;
                screen3_make();
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 77: // pro_com_sctrn - Screen palette transfer
                if (EFEDBG) { debugstr[0] = "pro_com_sctrn"; debugval = 1; }
                // Raises scr3touch and copies all 2048 entries of scr3_buf to scr3_buf2. The
                // operand's low two bits go into IO_BG3SC together with 88, and its bit 3 into
                // IO_BGMODE together with 1, so operand 0x09 writes 89 and 9.
                scr3touch = 1;
                a = 0;
                for (; a < 2048; a++) {
                    scr3_buf2[a] = scr3_buf[a];
                }
                a = efe_anm[ptr + 1] & 255;
                Work.io[Work.IO_BG3SC] = 88 | (a & 3);
                Work.io[Work.IO_BGMODE] = 1 | (a & 8);
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 78: // pro_com_fade - Range palette fade out
                if (EFEDBG) { debugstr[0] = "pro_com_fade"; debugval = 1; }
                fade_out(efe_anm[ptr + 1] & 255);
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 79: // pro_com_ts - Set TS number
                if (EFEDBG) { debugstr[0] = "pro_com_ts"; debugval = 1; }
                ts_wor = efe_anm[ptr + 1] & 255;
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 80: // pro_com_mpon - Monster or both parties +++++
                if (EFEDBG) { debugstr[0] = "pro_com_mpon"; debugval = 0; }
                // Same as ppon, but chooses the branch by bit 128 of mbox[0] instead of the slot's
                // target, and also raises pro_stop2.
                if ((Main.battle.mbox[0] & 128) == 0) {
                    a = 0;
                    for (; a < 5; a++) {
                        tmp_a = oppo_pose; // pose
                        pl_pal_change(pl_oam_calc_2(a));
                    }
                } else {
                    a = 0;
                    for (; a < exec_number; a++) {
                        monsterdisp_pal[a] = 0;
                    }
                }
                ptr++;
                tbl[tblofs] = ptr;
                pro_stop2 = 1;
                return 0;

            case 81: // pro_com_light - Screen color setting
                if (EFEDBG) { debugstr[0] = "pro_com_light"; debugval = 1; }
                // light is stored from the operand, and 1 is returned.
                light = efe_anm[ptr + 1] & 255;
                ptr += 2;
                tbl[tblofs] = ptr;
                return 1;

            case 82: // pro_com_scr3cl - Screen 3 clear
                if (EFEDBG) { debugstr[0] = "pro_com_scr3cl"; debugval = 0; }
                scr3_buf_clear(0);
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 83: // pro_com_pxch - Turn horizontally
                if (EFEDBG) { debugstr[0] = "pro_com_pxch"; debugval = 0; }
                a = 0;
                // X moves by 128 unless the entry mbox[oppo_id] has bit 0x80, or equals 1 while
                // special_bat bit 2 is set. The sum is not masked to a byte here.
                if ((special_bat & 2) != 0) {
                    if (Main.battle.mbox[oppo_id] == 1) a = 1;
                }
                if ((Main.battle.mbox[oppo_id] & 0x80) != 0) a = 1;
                if (a == 0) {
                    tbl[tblofs + 3] += 128;
                }
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 84: // pro_com_cirprs - Circle ratio setting
                if (EFEDBG) { debugstr[0] = "pro_com_cirprs"; debugval = 1; }
                cirprs = efe_anm[ptr + 1] & 255;
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 85: // pro_com_prch - Palette data change
                if (EFEDBG) { debugstr[0] = "pro_com_prch"; debugval = 0; }
                // The angle's high bits choose which target side clears bit 0x10 of byte 5. For
                // values 1 and 2, targets without 0x80 clear it and others OR in oppo_type; for 0
                // and 3 the two roles swap.
                a = tbl[tblofs + 13] & 3;
                if (a == 1 || a == 2) {
                    if ((tbl[tblofs + 14] & 0x80) == 0) {
                        tbl[tblofs + 5] &= 0xef;
                    } else {
                        tbl[tblofs + 5] |= oppo_type;
                    }
                } else {
                    if ((tbl[tblofs + 14] & 0x80) != 0) {
                        tbl[tblofs + 5] &= 0xef;
                    } else {
                        tbl[tblofs + 5] |= oppo_type;
                    }
                }
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 86: // pro_com_ytop - Y position caluculating
                if (EFEDBG) { debugstr[0] = "pro_com_ytop"; debugval = 0; }
                // Places the slot at the target's center raised by tmp_d, passing the unmasked Y
                // to crt_out_sbc as the up move does. For example, center Y 20 with tmp_d 30
                // passes -10 and stores 246.
                center_calc(tbl, tblofs, tbl[tblofs + 14]);
                tbl[tblofs + 3] = center_x;
                tbl[tblofs + 4] = center_y - tmp_d;
                crt_out_sbc(tbl[tblofs + 4], 2);
                crt_out_rldu(tbl, tblofs);
                tbl[tblofs + 4] &= 255;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 87: // pro_com_bs2 - Background scroll (mode 2)
                if (EFEDBG) { debugstr[0] = "pro_com_bs2"; debugval = 2; }
                // bs2 reads both bytes through Sys.getSigned, unlike bs1 and bs3, which mask them
                // to 0 to 255.
                bg2_h = Sys.getSigned(efe_anm, ptr + 1);
                bg2_v = Sys.getSigned(efe_anm, ptr + 2);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 88: // pro_com_bg3sx - Background scroll X (mode 3)
                if (EFEDBG) { debugstr[0] = "pro_com_bg3sx"; debugval = 2; }
                // The X shift is a 16-bit value taken low byte first.
                bg3_shift_x = (efe_anm[ptr + 1] & 255) + (efe_anm[ptr + 2] & 255) * 256;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 89: // pro_com_phpal - Harihari pallet byte save
                if (EFEDBG) { debugstr[0] = "pro_com_phpal"; debugval = 0; }
                // phpal and plpal are one-byte commands that call col_push and col_pop as a save
                // and load pair.
                col_push();
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 90: // pro_com_plpal - Harihari pallet byte load
                if (EFEDBG) { debugstr[0] = "pro_com_plpal"; debugval = 0; }
                col_pop();
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 91: // pro_com_bgm - Play battle BGM number 1
                if (EFEDBG) { debugstr[0] = "pro_com_bgm"; debugval = 1; }
                // The sound number is always stored in Work.sound[1], but the sound starts only
                // when bgmswi is 0 and mtset has not set motion_bit bit 4.
                Work.sound[1] = efe_anm[ptr + 1] & 255;
                if (bgmswi == 0 && (motion_bit & 4) == 0) {
                    Work.sound[0] = 24;
                    Work.sound[2] = 128;
                    Sound.setSe(Work.sound[1], exec_number);
                }
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 92: // pro_com_yousei - Distance between two party / monsters yy,xx asign
                if (EFEDBG) { debugstr[0] = "pro_com_yousei"; debugval = 0; }
                a = tbl[tblofs + 14];
                if ((a & 0x80) == 0) {
                    // For targets without 0x80, the difference of the two p_hv bytes goes to base
                    // Y when the second byte is larger, else to base X, and the other base
                    // coordinate becomes 0: values 40 and 70 give base Y 30 and base X 0.
                    if (p_hv[a * 2] < p_hv[a * 2 + 1]) {
                        tbl[tblofs + exec_number] = p_hv[a * 2 + 1] - p_hv[a * 2];
                        tbl[tblofs + 9] = 0;
                    } else {
                        tbl[tblofs + 9] = p_hv[a * 2] - p_hv[a * 2 + 1];
                        tbl[tblofs + exec_number] = 0;
                    }
                } else {
                    // For other targets, tmp_c and tmp_d are zeroed before kixy_calc_sub, and X
                    // and Y are then compared as they stand. If Y exceeds 255 - X, base Y is the
                    // amount their sum passes 255, so X 200 and Y 80 give 25; otherwise base X is
                    // X + Y, so X 100 and Y 80 give 180.
                    tmp_c = 0;
                    tmp_d = 0;
                    kixy_calc_sub(tbl, tblofs, ptr);
                    tmp_a = 255 - (tbl[tblofs + 3] & 255);
                    if (tmp_a < (tbl[tblofs + 4] & 255)) {
                        tbl[tblofs + exec_number] = (tbl[tblofs + 4] & 255) - tmp_a;
                        tbl[tblofs + 9] = 0;
                    } else {
                        tbl[tblofs + 9] = (tbl[tblofs + 3] + tbl[tblofs + 4]) & 255;
                        tbl[tblofs + exec_number] = 0;
                    }
                }
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 93: // pro_com_mtrl - Monster left/right movement effect
                if (EFEDBG) { debugstr[0] = "pro_com_mtrl"; debugval = 1; }
                a = tbl[tblofs + 14];
                if ((a & 0x80) == 0) {
                    // For targets without 0x80, the objbuf entry at pl_oam_top + target * 36 is
                    // shifted by the operand and wrapped to a byte; target 2 addresses pl_oam_top
                    // + 72. Other targets just step over the operand. The command returns 1.
                    a = pl_oam_top + a * 4 * 9;
                    objbuf[a] += efe_anm[ptr + 1] & 255;
                    objbuf[a] &= 255;
                }
                ptr += 2;
                tbl[tblofs] = ptr;
                return 1;

            case 94: // pro_com_bs3 - Background scroll (mode 3)
                if (EFEDBG) { debugstr[0] = "pro_com_bs3"; debugval = 2; }
                // bs3 adds to bg3_h and bg3_v without wrapping, while bs1 assigns.
                bg3_h += efe_anm[ptr + 1] & 255;
                bg3_v += efe_anm[ptr + 2] & 255;
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 95: // pro_com_tctr - Transfer character change
                if (EFEDBG) { debugstr[0] = "pro_com_tctr"; debugval = 1; }
                a = tbl[tblofs + 14];
                // Targets without 0x80 get the operand as their pattern number in p_pat_no and
                // raise pro_stop2.
                if ((a & 0x80) == 0) {
                    p_pat_no[a] = efe_anm[ptr + 1] & 255;
                    pro_stop2 = 1;
                }
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 96: // pro_com_mdpon - Monster or destination ++++
                if (EFEDBG) { debugstr[0] = "pro_com_mdpon"; debugval = 0; }
                // mdpon handles only the entry in mbox[0], and only if the state in mbox[1] has
                // none of the masked bits. It splits that entry between pl_pal_change and mcsm_sub
                // on bit 128, as dpon does.
                tmp_a = oppo_pose;
                if ((Main.battle.mbox[1] & (1 | 16 | 32 | 128 | 256 | 512 | 1024 | 4096 | 8192)) == 0) {
                    b = Main.battle.mbox[0];
                    if ((b & 128) == 0) {
                        pl_pal_change(pl_oam_calc_2(b));
                    } else {
                        mcsm_sub(b);
                    }
                }
                bg2_scr_trn();
                ptr++;
                tbl[tblofs] = ptr;
                pro_stop2 = 1;
                return 0;

            case 97: // pro_com_out_end - Kiend
                if (EFEDBG) { debugstr[0] = "pro_com_out_end"; debugval = 0; }
                // With flag bit 0 set, the slot clears 0x80 and returns 1; otherwise the command
                // is stepped over and 0 is returned.
                if ((tbl[tblofs + 2] & 0x01) != 0) {
                    tbl[tblofs + 2] &= 0x7f;
                    ptr++;
                    tbl[tblofs] = ptr;
                    return 1;
                }
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 98: // pro_com_tm - Tehjimp sound
                if (EFEDBG) { debugstr[0] = "pro_com_tm"; debugval = 1; }
                // Writes the operand to Work.io at index IO_TM.
                Work.io[Work.IO_TM] = efe_anm[ptr + 1] & 255;
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 99: // pro_com_abyss - Big pyon jump disp
                if (EFEDBG) { debugstr[0] = "pro_com_abyss"; debugval = 0; }
                abyss_gate();
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 100: // pro_com_itjp - If orbit is wind or water
                if (EFEDBG) { debugstr[0] = "pro_com_itjp"; debugval = 2; }
                // Jumps to the word operand when flag bit 0x08 is set; otherwise it skips three
                // bytes.
                if ((tbl[tblofs + 2] & 0x08) != 0) {
                    ptr = Sys.getWord(efe_anm, ptr + 1);
                    tbl[tblofs] = ptr;
                    return 0;
                }
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 101: // pro_com_atr
                if (EFEDBG) { debugstr[0] = "pro_com_atr"; debugval = 1; }
                tbl[tblofs + 5] &= 0xf1;
                tbl[tblofs + 5] |= (efe_anm[ptr + 1] & 255);
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 102: // pro_com_if_arrive6 - If arrived or Y-coord
                if (EFEDBG) { debugstr[0] = "pro_com_if_arrive6"; debugval = 2; }
                // Jumps to the same word operand when flag bit 0 is set or when Y is 200 or more;
                // otherwise it skips three bytes.
                if ((tbl[tblofs + 2] & 0x01) != 0) {
                    ptr = Sys.getWord(efe_anm, ptr + 1);
                    tbl[tblofs] = ptr;
                    return 0;
                }
                if (tbl[tblofs + 4] - 200 >= 0) {
                    ptr = Sys.getWord(efe_anm, ptr + 1);
                    tbl[tblofs] = ptr;
                    return 0;
                }
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 103: // pro_com_otr5 - Setting bits of Object and Timer 2
                if (EFEDBG) { debugstr[0] = "pro_com_otr5"; debugval = 2; }
                tmp_a = 1;
                tmpw_a = 0 + (efe_anm[ptr + 1] & 255) * 1024;
                a = (efe_anm[ptr + 2] & 255);
                efe_tenkai(a, ((tbl[tblofs + 5] >> 1) & 7) + 8);
                ptr += 3;
                tbl[tblofs] = ptr;
                return 0;

            case 104: // pro_com_centrn - Member0 to center coordinates transfer
                if (EFEDBG) { debugstr[0] = "pro_com_centrn"; debugval = 0; }
                // Copies the base point into the slot pro_len ints ahead, and into the positions
                // 30 and t_glaive ints ahead of this slot.
                a = tbl[tblofs + 9];
                b = tbl[tblofs + exec_number];
                tbl[pro_len + tblofs + 9] = a;
                tbl[pro_len + tblofs + exec_number] = b;
                tbl[30 + tblofs + 9] = a;
                tbl[30 + tblofs + exec_number] = b;
                tbl[t_glaive + tblofs + 9] = a;
                tbl[t_glaive + tblofs + exec_number] = b;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 105: // pro_com_cst3 - Set counter
                if (EFEDBG) { debugstr[0] = "pro_com_cst3"; debugval = 1; }
                // The counter is the count at mbox[exec_number] times the operand plus 1: 3
                // entries with operand 4 give 13.
                tbl[tblofs + 8] = Main.battle.mbox[exec_number] * (efe_anm[ptr + 1] & 255) + 1;
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 106: // pro_com_taist - Target enemy is
                if (EFEDBG) { debugstr[0] = "pro_com_taist"; debugval = 0; }
                // taist saves pl_no in the target field, and plast restores pl_no from it.
                tbl[tblofs + 14] = pl_no;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 107: // pro_com_plast - Effect target enemy restore
                if (EFEDBG) { debugstr[0] = "pro_com_plast"; debugval = 0; }
                pl_no = tbl[tblofs + 14];
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 108: // pro_com_s3flip - Normal Undo backup flip
                if (EFEDBG) { debugstr[0] = "pro_com_s3flip"; debugval = 0; }
                // Only targets with bit 0x80 call screen3_flip; the step is the same either way.
                if ((tbl[tblofs + 14] & 0x80) != 0) {
                    screen3_flip();
                }
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 109: // pro_com_npoff - FIELD NP effect off
                if (EFEDBG) { debugstr[0] = "pro_com_npoff"; debugval = 0; }
                // npoff sets bit 0x80 of eveswi and returns 1; npon clears it and returns 0.
                eveswi |= 0x80;
                ptr++;
                tbl[tblofs] = ptr;
                return 1;

            case 110: // pro_com_npon - Field NP effect on
                if (EFEDBG) { debugstr[0] = "pro_com_npon"; debugval = 0; }
                eveswi &= ~0x80;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 111: // pro_com_bgmoff - Batle BGM stop
                if (EFEDBG) { debugstr[0] = "pro_com_bgmoff"; debugval = 0; }
                // Work.sound[0] is set to 242 before Sound.stopSe.
                Work.sound[0] = 242;
                Sound.stopSe();
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 112: // pro_com_turnh2 - Monster/Party Horizontally inversion
                if (EFEDBG) { debugstr[0] = "pro_com_turnh2"; debugval = 0; }
                // riv_dat is set to 0x40 as the input for bit_riv, whose result replaces byte 5.
                riv_dat = 0x40;
                tbl[tblofs + 5] = bit_riv(tbl[tblofs + 5]);
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 113: // pro_com_sear7
                if (EFEDBG) { debugstr[0] = "pro_com_sear7"; debugval = 0; }
                center_calc(tbl, tblofs, tbl[tblofs + 14]);
                // Aims at the target center shifted by tmp_c + 8 in X and by tmp_d - oppo_type in
                // Y, both wrapped; if_arrive7 applies the same shifts so its test matches. For
                // effectno 83 with a pl_no lacking bit 128, bit 0x40 of byte 5 is cleared after
                // the search.
                pos_x = center_x + tmp_c + 8;
                pos_y = center_y + tmp_d - oppo_type;
                pos_x &= 255;
                pos_y &= 255;
                search_angle(tbl, tblofs);
                if (effectno == 83 && (pl_no & 128) == 0) { // stick + Monster goto
                    tbl[tblofs + 5] &= ~0x40;
                }
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 114: // pro_com_if_arrive7
                if (EFEDBG) { debugstr[0] = "pro_com_if_arrive7"; debugval = 0; }
                center_calc(tbl, tblofs, tbl[tblofs + 14]);
                center_x += tmp_c;
                center_x += 8;
                center_y += tmp_d;
                center_y -= oppo_type;
                center_x &= 255;
                center_y &= 255;
                return pro_com_if_arrive_sub(tbl, tblofs, ptr);

            case 115: // pro_com_rdend
                if (EFEDBG) { debugstr[0] = "pro_com_rdend"; debugval = 0; }
                center_calc(tbl, tblofs, tbl[tblofs + 14]);
                // rdend sets X and Y to the target center shifted by tmp_c and tmp_d and wrapped,
                // without the crt_out calls the move commands make.
                tbl[tblofs + 3] = center_x + tmp_c;
                tbl[tblofs + 3] &= 255;
                tbl[tblofs + 4] = center_y + tmp_d;
                tbl[tblofs + 4] &= 255;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 116: // pro_com_claw - claw slash
                if (EFEDBG) { debugstr[0] = "pro_com_claw"; debugval = 0; }
                // Clears bit 0 of byte 5 and steps one byte.
                tbl[tblofs + 5] &= 0xfe;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 117: // pro_com_canend - can_judge end
                if (EFEDBG) { debugstr[0] = "pro_com_canend"; debugval = 0; }
                // When invalid_check returns nonzero, canend clears 0x80 so the slot is skipped
                // from then on, and canjp takes its jump; otherwise both just step on.
                if (invalid_check(tbl, tblofs) != 0) {
                    tbl[tblofs + 2] &= 0x7f;
                }
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 118: // pro_com_canjp - can_judge if
                if (EFEDBG) { debugstr[0] = "pro_com_canjp"; debugval = 0; }
                if (invalid_check(tbl, tblofs) != 0) {
                    ptr = Sys.getWord(efe_anm, ptr + 1);
                } else {
                    ptr += 3;
                }
                tbl[tblofs] = ptr;
                return 0;

            case 119: // pro_com_setx - Set X coord
                if (EFEDBG) { debugstr[0] = "pro_com_setx"; debugval = 1; }
                tbl[tblofs + 3] = (efe_anm[ptr + 1] & 255);
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 120: // pro_com_outc - Priortle setting
                if (EFEDBG) { debugstr[0] = "pro_com_outc"; debugval = 0; }
                // Clears the two low flag bits, the ones ccal, wpt3 and wpt4 set.
                tbl[tblofs + 2] &= 0xfc;
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 121: // pro_com_bcls - Boss mask
                if (EFEDBG) { debugstr[0] = "pro_com_bcls"; debugval = 0; }
                // bcls returns 1, as do the three bdma commands below, which only step one byte.
                boss_mask();
                ptr++;
                tbl[tblofs] = ptr;
                return 1;

            case 122: // pro_com_bdma2
                if (EFEDBG) { debugstr[0] = "pro_com_bdma2"; debugval = 0; }
                ptr++;
                tbl[tblofs] = ptr;
                return 1;

            case 123: // pro_com_bdma3
                if (EFEDBG) { debugstr[0] = "pro_com_bdma3"; debugval = 0; }
                ptr++;
                tbl[tblofs] = ptr;
                return 1;

            case 124: // pro_com_bdma4
                if (EFEDBG) { debugstr[0] = "pro_com_bdma4"; debugval = 0; }
                ptr++;
                tbl[tblofs] = ptr;
                return 1;

            case 125: // pro_com_plset - PARTY set
                if (EFEDBG) { debugstr[0] = "pro_com_plset"; debugval = 1; }
                a = efe_anm[ptr + 1] & 255;
                // An index at or above party_cou clears the slot's 0x80 bit and returns 1.
                // Otherwise the index becomes mbox[0], pl_no and tmp_a, its p_pos entry is set to
                // 64, and pl_toumei_clear runs.
                if (a >= party_cou) {
                    tbl[tblofs + 2] &= 0x7f;
                    ptr++;
                    tbl[tblofs] = ptr;
                    return 1;
                }
                Main.battle.mbox[0] = a;
                pl_no = a;
                tmp_a = a;
                p_pos[a] = 64;
                pl_toumei_clear(a);
                ptr += 2;
                tbl[tblofs] = ptr;
                return 0;

            case 126: // pro_com_blcal - BG2 laster calc
                if (EFEDBG) { debugstr[0] = "pro_com_blcal"; debugval = 0; }
                // blcal and blshi are one-byte commands calling bg2_laster_calc and
                // bg2_laster_shift.
                bg2_laster_calc();
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 127: // pro_com_blshi - BG2 laster shift
                if (EFEDBG) { debugstr[0] = "pro_com_blshi"; debugval = 0; }
                bg2_laster_shift();
                ptr++;
                tbl[tblofs] = ptr;
                return 0;

            case 129: // pro_com_puu
                if (EFEDBG) { debugstr[0] = "pro_com_puu"; debugval = 1; }
                // Player commands call pro_com_data_inc first. Operands are still read through the
                // local ptr, which holds the position from before that call.
                pro_com_data_inc(tbl, tblofs, num);
                tmp_b = (efe_anm[ptr + 1] & 255);
                ply_obj_move();
                return 1;

            case 130: // pro_com_pdd
                if (EFEDBG) { debugstr[0] = "pro_com_pdd"; debugval = 1; }
                pro_com_data_inc(tbl, tblofs, num);
                tmp_c = (efe_anm[ptr + 1] & 255);
                ply_obj_move();
                return 1;

            case 131: // pro_com_prr
                if (EFEDBG) { debugstr[0] = "pro_com_prr"; debugval = 1; }
                pro_com_data_inc(tbl, tblofs, num);
                tmp_e = (efe_anm[ptr + 1] & 255);
                // When lastdemo is nonzero, the amount grows by 2, so operand 3 moves by 5.
                if (lastdemo != 0) tmp_e += 2;
                ply_obj_move();
                return 1;

            case 132: // pro_com_pll
                if (EFEDBG) { debugstr[0] = "pro_com_pll"; debugval = 1; }
                pro_com_data_inc(tbl, tblofs, num);
                tmp_d = (efe_anm[ptr + 1] & 255);
                ply_obj_move();
                return 1;

            case 133: // pro_com_pru
                if (EFEDBG) { debugstr[0] = "pro_com_pru"; debugval = 2; }
                pro_com_data_inc(tbl, tblofs, num);
                tmp_e = (efe_anm[ptr + 1] & 255);
                tmp_b = (efe_anm[ptr + 2] & 255);
                ply_obj_move();
                return 1;

            case 134: // pro_com_plu
                if (EFEDBG) { debugstr[0] = "pro_com_plu"; debugval = 2; }
                pro_com_data_inc(tbl, tblofs, num);
                tmp_d = (efe_anm[ptr + 1] & 255);
                tmp_b = (efe_anm[ptr + 2] & 255);
                ply_obj_move();
                return 1;

            case 135: // pro_com_prd
                if (EFEDBG) { debugstr[0] = "pro_com_prd"; debugval = 2; }
                pro_com_data_inc(tbl, tblofs, num);
                tmp_e = (efe_anm[ptr + 1] & 255);
                tmp_c = (efe_anm[ptr + 2] & 255);
                ply_obj_move();
                return 1;

            case 136: // pro_com_pld
                if (EFEDBG) { debugstr[0] = "pro_com_pld"; debugval = 2; }
                pro_com_data_inc(tbl, tblofs, num);
                tmp_d = (efe_anm[ptr + 1] & 255);
                tmp_c = (efe_anm[ptr + 2] & 255);
                ply_obj_move();
                return 1;

            case 137: // pro_com_ctr
                if (EFEDBG) { debugstr[0] = "pro_com_ctr"; debugval = 1; }
                pro_com_data_inc(tbl, tblofs, num);
                // ctr sets the pattern for pl_no rather than the slot target, and raises
                // pro_stop2.
                p_pat_no[pl_no] = (efe_anm[ptr + 1] & 255);
                pro_stop2 = 1;
                return 0;

            case 138: // pro_com_wpt
                if (EFEDBG) { debugstr[0] = "pro_com_wpt"; debugval = 2; }
                pro_com_data_inc(tbl, tblofs, num);
                // Flags, X and Y are saved first. The slot is then placed at the p_hv pair of
                // pl_no plus the operand bytes, wrapped, with flag 0x40 set. If the flag was clear
                // before or the position changed, and pro_mode bit 2 is clear, pro_stop is raised
                // and pro_stop2 cleared; a repeat to the same spot does not stop.
                c = tbl[tblofs + 2];
                a = tbl[tblofs + 3];
                b = tbl[tblofs + 4];
                tbl[tblofs + 3] = p_hv[pl_no * 2] + (efe_anm[ptr + 1] & 255);
                tbl[tblofs + 3] &= 255;
                tbl[tblofs + 4] = p_hv[pl_no * 2 + 1] + (efe_anm[ptr + 2] & 255);
                tbl[tblofs + 4] &= 255;
                tbl[tblofs + 2] |= 0x40;
                if ((c & 0x40) == 0 || a != tbl[tblofs + 3] || b != tbl[tblofs + 4]) {
                    if ((pro_mode & 2) == 0) {
                        pro_stop = 1;
                        pro_stop2 = 0;
                    }
                }
                return 1;

            case 139: // pro_com_pcst
                if (EFEDBG) { debugstr[0] = "pro_com_pcst"; debugval = 1; }
                pro_com_data_inc(tbl, tblofs, num);
                // pcst writes the counter as cst does.
                tbl[tblofs + 8] = (efe_anm[ptr + 1] & 255);
                return 0;

            case 140: // pro_com_sld
                if (EFEDBG) { debugstr[0] = "pro_com_sld"; debugval = 2; }
                pro_com_data_inc(tbl, tblofs, num);
                // sld and sru set the same amounts as pld and pru, but return 0.
                tmp_d = (efe_anm[ptr + 1] & 255);
                tmp_c = (efe_anm[ptr + 2] & 255);
                ply_obj_move();
                return 0;

            case 141: // pro_com_sru
                if (EFEDBG) { debugstr[0] = "pro_com_sru"; debugval = 2; }
                pro_com_data_inc(tbl, tblofs, num);
                tmp_e = (efe_anm[ptr + 1] & 255);
                tmp_b = (efe_anm[ptr + 2] & 255);
                ply_obj_move();
                return 0;

            case 142: // pro_com_plon
                if (EFEDBG) { debugstr[0] = "pro_com_plon"; debugval = 0; }
                pro_com_data_inc(tbl, tblofs, num);
                // plon passes pl_no through tmp_a to pl_pose_toumei, then calls ply_obj_move with
                // all four amounts zero.
                tmp_a = pl_no;
                pl_pose_toumei(pl_no);
                tmp_b = 0;
                tmp_c = 0;
                tmp_d = 0;
                tmp_e = 0;
                ply_obj_move();
                return 0;

            case 143: // pro_com_fst2
                if (EFEDBG) { debugstr[0] = "pro_com_fst2"; debugval = 0; }
                pro_com_data_inc(tbl, tblofs, num);
                // fst2, dummy2 and turnh2_dummy only step through pro_com_data_inc.
                return 0;

            case 144: // pro_com_phxy
                if (EFEDBG) { debugstr[0] = "pro_com_phxy"; debugval = 0; }
                pro_com_data_inc(tbl, tblofs, num);
                // phxy copies X and Y into phxy_buf and plxy copies them back, so a position can
                // be carried from one slot to another.
                phxy_buf[0] = tbl[tblofs + 3];
                phxy_buf[1] = tbl[tblofs + 4];
                return 0;

            case 145: // pro_com_plxy
                if (EFEDBG) { debugstr[0] = "pro_com_plxy"; debugval = 0; }
                pro_com_data_inc(tbl, tblofs, num);
                tbl[tblofs + 3] = phxy_buf[0];
                tbl[tblofs + 4] = phxy_buf[1];
                return 0;

            case 146: // pro_com_wpt2
                if (EFEDBG) { debugstr[0] = "pro_com_wpt2"; debugval = 2; }
                pro_com_data_inc(tbl, tblofs, num);
                // wpt2 follows the same stop rule as wpt, but adds the operands to the current X
                // and Y instead of using a p_hv position.
                c = tbl[tblofs + 2];
                a = tbl[tblofs + 3];
                b = tbl[tblofs + 4];
                tbl[tblofs + 3] += (efe_anm[ptr + 1] & 255);
                tbl[tblofs + 3] &= 255;
                tbl[tblofs + 4] += (efe_anm[ptr + 2] & 255);
                tbl[tblofs + 4] &= 255;
                tbl[tblofs + 2] |= 0x40;
                if ((c & 0x40) == 0 || a != tbl[tblofs + 3] || b != tbl[tblofs + 4]) {
                    if ((pro_mode & 2) == 0) {
                        pro_stop = 1;
                        pro_stop2 = 0;
                    }
                }
                return 1;

            case 147: // pro_com_dummy2
                if (EFEDBG) { debugstr[0] = "pro_com_dummy2"; debugval = 0; }
                pro_com_data_inc(tbl, tblofs, num);
                return 0;

            case 148: // pro_com_pput
                if (EFEDBG) { debugstr[0] = "pro_com_pput"; debugval = 0; }
                pro_com_data_inc(tbl, tblofs, num);
                // pput passes the current X and Y to efect_pl_put and returns 1.
                efect_pl_put(tbl[tblofs + 3], tbl[tblofs + 4]);
                return 1;

            case 149: // pro_com_turnh
                if (EFEDBG) { debugstr[0] = "pro_com_turnh"; debugval = 0; }
                pro_com_data_inc(tbl, tblofs, num);
                // turnh and turnv raise pro_stop2 after their call.
                efect_pl_turn_h();
                pro_stop2 = 1;
                return 0;

            case 150: // pro_com_turnv
                if (EFEDBG) { debugstr[0] = "pro_com_turnv"; debugval = 0; }
                pro_com_data_inc(tbl, tblofs, num);
                efect_pl_turn_v();
                pro_stop2 = 1;
                return 0;

            case 151: // pro_com_plsw
                if (EFEDBG) { debugstr[0] = "pro_com_plsw"; debugval = 1; }
                pro_com_data_inc(tbl, tblofs, num);
                // plsw calls pl_on_off.
                pl_on_off();
                return 0;

            case 152: // pro_com_wpt3
            case 154: // pro_com_wpt4
                if (num == 152) {
                    if (EFEDBG) { debugstr[0] = "pro_com_wpt3"; debugval = 2; }
                    pro_com_data_inc(tbl, tblofs, num);
                    // wpt3 starts from the previous slot's X and Y, and wpt4 from the slot 30 ints
                    // back. Each also takes that slot's two low flag bits.
                    tmp_b = tbl[tblofs - pro_len + 3] & 255;
                    tmp_c = tbl[tblofs - pro_len + 4] & 255;
                    a = tbl[tblofs - pro_len + 2];
                } else {
                    if (EFEDBG) { debugstr[0] = "pro_com_wpt4"; debugval = 2; }
                    pro_com_data_inc(tbl, tblofs, num);
                    tmp_b = tbl[tblofs - 30 + 3] & 255;
                    tmp_c = tbl[tblofs - 30 + 4] & 255;
                    a = tbl[tblofs - 30 + 2];
                }
                tbl[tblofs + 2] &= 0xfc;
                tbl[tblofs + 2] |= a & 3;
                out_data = 0;
                a = (efe_anm[ptr + 1] & 255);
                // The operands are signed bytes. 0x0A adds 10 through crt_out_adc, while 0xF6
                // gives 256 - 246 = 10, which is subtracted through crt_out_sbc; from 5 that gives
                // -5, stored as 251. out_data is reset before each axis.
                if ((a & 0x80) == 0) {
                    tbl[tblofs + 3] = tmp_b + a;
                    crt_out_adc(tbl[tblofs + 3], 1);
                    crt_out_rldu(tbl, tblofs);
                    tbl[tblofs + 3] &= 255;
                } else {
                    a = 256 - a;
                    tbl[tblofs + 3] = tmp_b - a;
                    crt_out_sbc(tbl[tblofs + 3], 1);
                    crt_out_rldu(tbl, tblofs);
                    tbl[tblofs + 3] &= 255;
                }
                out_data = 0;
                a = (efe_anm[ptr + 2] & 255);
                if ((a & 0x80) == 0) {
                    tbl[tblofs + 4] = tmp_c + a;
                    crt_out_adc(tbl[tblofs + 4], 2);
                    crt_out_rldu(tbl, tblofs);
                    tbl[tblofs + 4] &= 255;
                } else {
                    a = 256 - a;
                    tbl[tblofs + 4] = tmp_c - a;
                    crt_out_sbc(tbl[tblofs + 4], 2);
                    crt_out_rldu(tbl, tblofs);
                    tbl[tblofs + 4] &= 255;
                }
                tbl[tblofs + 2] |= 0x40;
                return 1;

            case 153: // pro_com_turnh2_dummy
                if (EFEDBG) { debugstr[0] = "pro_com_turnh2_dummy"; debugval = 0; }
                pro_com_data_inc(tbl, tblofs, num);
                return 0;

            case 155: // pro_com_ppalc
                if (EFEDBG) { debugstr[0] = "pro_com_ppalc"; debugval = 1; }
                pro_com_data_inc(tbl, tblofs, num);
                tmp_a = oppo_pose;
                // The pose defaults to oppo_pose; operand 1 selects pl_no * 2 instead.
                if ((efe_anm[ptr + 1] & 255) == 1) tmp_a = pl_no * 2;
                pl_pal_change(pl_oam_calc());
                return 0;

            case 156: // pro_com_fall - ESCFALL.OPR check
                if (EFEDBG) { debugstr[0] = "pro_com_fall"; debugval = 0; }
                a = 1;
                // With special_bat bit 2 set, the check counts as passed. Otherwise escape_fall
                // runs with procstg raised. Only a result of 1 calls procinit and steps past the
                // command; any other result leaves the stored position on this command. The
                // command returns 1 either way.
                if ((special_bat & 2) == 0) {
                    procstg++;
                    a = escape_fall();
                    procstg--;
                }
                if (a == 1) {
                    procinit(procstg + 1);
                    pro_com_data_inc(tbl, tblofs, num);
                }
                return 1;

            case 157: // pro_com_befor - ESCBFR.OPR check
                if (EFEDBG) { debugstr[0] = "pro_com_befor"; debugval = 0; }
                a = 1;
                // befor works like fall, but uses escape_befor.
                if ((special_bat & 2) == 0) {
                    procstg++;
                    a = escape_befor();
                    procstg--;
                }
                if (a == 1) {
                    procinit(procstg + 1);
                    pro_com_data_inc(tbl, tblofs, num);
                }
                return 1;

            default:
                // Any other code, such as 128 or any code above 157, returns 0 with the stored
                // position unchanged.
                break;
        }

        return 0;
    }
}
