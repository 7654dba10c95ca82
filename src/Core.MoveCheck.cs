/*
 * Decides whether a map NPC or the player may step onto the next 16-pixel tile, and what follows
 * when it cannot. Cells live in two parallel layers, map_tenkai_data and map_tenkai_data2, four
 * bytes per cell: byte +2 holds an occupant tag and flag bits, and byte +3 an index into
 * map_attribute. set_mover runs an NPC through a chain of checks that reports in move_ret, while
 * move_check_routine runs the player's chain and reports 1 (blocked) or 0 in work_p[0]. The
 * scratch arrays work_a, work_b, work_l and work_o carry the address, direction, attributes and
 * tag between steps, so each step relies on the earlier ones.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class Core
{
    /// <summary>
    /// Handles a person that does not move this tick: the horizontal counter is reloaded from the
    /// speed and the step size is zeroed. If condition bit 1 and put-type bits 2 and 32 are all
    /// clear, put-type bit 16 toggles bit 0 of people_y. Otherwise the horizontal counter is halved
    /// and the animation counter advances by 8.
    /// </summary>
    public void move_not_mode()
    {
        people[move_no].people_move_flag_h = people[move_no].people_speed_count;
        people[move_no].people_add = 0;
        if ((people[move_no].people_condition & 1) == 0 && (people[move_no].people_obj_put_type & 34) == 0)
        {
            if ((people[move_no].people_obj_put_type & 16) != 0)
            {
                people[move_no].people_y ^= 1;
            }
            move_ret = 0;
            return;
        }
        people[move_no].people_move_flag_h >>= 1;
        people[move_no].people_anime += 8;
        move_ret = 0;
        return;
    }

    /// <summary>
    /// Tries to start an NPC step in direction dir, whose low two bits pick a three-entry row of
    /// move_tbl; entry +2 is the address delta. The checks run in a fixed order: one-way edge, the
    /// condition bit 2 pass-through, attribute and id clashes, crossing cells, then occupancy. The
    /// first check that applies decides the outcome.
    /// </summary>
    public void set_mover(int dir)
    {
        // The old facing is kept so ok_move_sa_peo can choose a turning pose.
        before_direction = people[move_no].people_move_tbl_num & 3;
        people[move_no].people_move_tbl_num = dir;
        work_b[0] = dir & 3;
        int adrs;
        // The delta's low byte moves the column and wraps within the row's 0-255 range (64 cells
        // of 4 bytes). The high byte moves the row, masked to 0x3F00 (64 rows). Example: from
        // 0x0300 (row 3, column 0), a low byte of 0xFC gives 0x03FC, which is column 63 of row 3,
        // not row 2.
        adrs = people[move_no].people_map_adrs + (move_tbl[work_b[0] * 3 + 2] & 255);
        work_a[0] = people[move_no].people_map_adrs + (move_tbl[work_b[0] * 3 + 2] & 65280) & 16128;
        work_a[0] |= (adrs & 255);
        // Fills work_l[0..2] for the target cell; every test below reads them.
        get_people_attribute();
        // Directional wall: attribute flag 8 with bits 6-7 of work_l[2] clear blocks the step when
        // dire__bit for this direction overlaps work_l[2].
        if ((work_l[0] & 8) != 0 && (work_l[2] & 192) == 0 && (dire__bit[people[move_no].people_move_tbl_num] & work_l[2]) != 0)
        {
            cant_move_sa_peo_id();
            return;
        }
        // Condition bit 2 skips every remaining collision test and the occupancy mark.
        if ((people[move_no].people_condition & 2) != 0)
        {
            ok_move_sa_peo();
            return;
        }
        if ((work_l[1] & 128) != 0)
        {
            cant_move_sa_peo_id();
            return;
        }
        // Bits 32 and 64 of work_l[1] stop any NPC whose original id lacks bit 16.
        if ((people[move_no].people_original_id & 16) == 0 && (work_l[1] & 96) != 0)
        {
            cant_move_sa_peo_id();
            return;
        }
        if ((work_l[0] & people[move_no].people_original_id) != 0)
        {
            cant_move_sa_peo_id();
            return;
        }
        // NPCs without original id bit 16 are also blocked by overlap with their current id, and
        // an NPC with original id 0 is blocked by cells with both bits 6 and 7 set.
        if ((people[move_no].people_original_id & 16) == 0)
        {
            if ((work_l[0] & people[move_no].people_id) != 0)
            {
                cant_move_sa_peo_id();
                return;
            }
            if (people[move_no].people_original_id == 0 && (work_l[0] & 192) == 192)
            {
                cant_move_sa_peo_id();
                return;
            }
        }
        // Bit 1 marks a crossing cell, where check_rittaikousa_peo checks and marks only one
        // layer. On map 172 this is skipped while the player's map y masked with 1008 equals 256.
        if ((work_l[0] & 1) != 0 && (Main.map.mapno != 172 || (this.main_y + this.gamen_y & 1008) != 256))
        {
            check_rittaikousa_peo();
            return;
        }
        // Occupancy reads both layers: bits 0-6 of the combined byte +2 must all be clear.
        // work_o[0] is this NPC's tag, its slot index plus one, as the subtraction in
        // cant_move_sa_peo shows. The tag is ORed into both layers.
        adrs = map_tenkai_data[work_a[0] + 2] & 255;
        adrs |= map_tenkai_data2[work_a[0] + 2] & 255;
        if ((adrs & 127) == 0)
        {
            map_tenkai_data[work_a[0] + 2] |= (byte)work_o[0];
            map_tenkai_data2[work_a[0] + 2] |= (byte)work_o[0];
            ok_set_man_there_peo();
            return;
        }
        // Anything else goes to cant_move_sa_peo, so a player in the way (bit 32) can trigger this
        // NPC's touch event.
        cant_move_sa_peo(adrs);
        return;
    }

    /// <summary>
    /// Receives the blocking byte. Only bit 32 without bit 64 can lead to an event; every other
    /// case is an ordinary block.
    /// </summary>
    public void cant_move_sa_peo(int atr)
    {
        if ((atr & 64) != 0)
        {
            cant_move_sa_peo_id();
            return;
        }
        if ((atr & 32) == 0)
        {
            cant_move_sa_peo_id();
            return;
        }
        // The double-speed counter is cleared once the player is the obstacle, even if no event
        // follows.
        people[move_no].people_baisoku_flag = 0;
        if (people[move_no].people_ivent_type != 1)
        {
            cant_move_sa_peo_id();
            return;
        }
        if ((people[move_no].people_condition & 16) != 0)
        {
            cant_move_sa_peo_id();
            return;
        }
        // On map 20, an NPC whose id bit 128 differs from the player's returns at once, without
        // blocking and without starting an event.
        if (Main.map.mapno == 20) {
            if ((man_id & 128) != (people[move_no].people_id & 128)) {
                return;
            }
        }
        // The touch is refused if any event, message, movement lock, or the extra event, battle,
        // tono or demo flag is active.
        int check = ivent_sw;
        check |= mess_flag;
        check |= man_cant_move;
        check |= ivent_stop_flag;
        check |= exevt_flg | battle_flg | tono_flg | exdemo_flg;
        if (check != 0)
        {
            cant_move_sa_peo_id();
            return;
        }
        // The touch is also refused when nagasare_flag and mess_flag share a set bit.
        check = nagasare_flag;
        check &= mess_flag;
        if (check != 0)
        {
            cant_move_sa_peo_id();
            return;
        }
        // Starts the NPC-initiated encounter, with this NPC as both the event person and the
        // collision person. ivent_no splits people_ivent into its low and high bytes: 0x0312 gives
        // 0x12 and 3. start_battle is 0 here, while its_touch_sa sets it to 1.
        ivent_people = work_o[0] - 1;
        syoutotu_people = work_o[0] - 1;
        ivent_sw = 1;
        people[move_no].people_direction = move_tbl[work_b[0] * 3];
        ivent_no[0] = people[move_no].people_ivent & 255;
        Main.battle.dir_member = man_direction & 3;
        Main.battle.dir_monster = people[move_no].people_direction & 3;
        Main.battle.dash_flag = dash_flag;
        Main.battle.start_battle = 0;
        ivent_no[1] = people[move_no].people_ivent / 256;
        // The player is given the NPC's facing with bit 0 flipped, and the NPC gets condition bit
        // 32.
        check = people[move_no].people_direction ^ 1;
        directions = check;
        man_direction = check;
        people[move_no].people_condition |= 32;
        move_ret = 0;
        return;
    }

    /// <summary>
    /// Ends an NPC step as blocked. The move counter advances except under move commands 60, 61 and
    /// 78. Idle animation follows the shared people_main_cnt, so blocked NPCs animate together.
    /// </summary>
    public void cant_move_sa_peo_id()
    {
        if (obj_move_command != 60 && obj_move_command != 61 && obj_move_command != 78)
        {
            people[move_no].people_move_count++;
        }
        if ((people[move_no].people_condition & 1) != 0)
        {
            people[move_no].people_anime = this.people_main_cnt;
        }
        else
        {
            if ((people[move_no].people_obj_put_type & 16) != 0)
            {
                // 65534 clears bit 0 of people_y, which then copies bit 4 of people_main_cnt. A
                // count of 40 gives 40/16=2, so the bit is 0; a count of 16 gives 1.
                people[move_no].people_y &= 65534;
                people[move_no].people_y |= this.people_main_cnt / 16 & 1;
            }
            else if ((people[move_no].people_obj_put_type & 32) != 0)
            {
                people[move_no].people_anime = this.people_main_cnt;
            }
        }
        move_ret = 0;
        return;
    }

    /// <summary>
    /// On crossing cells each level uses one layer. An NPC with id bit 128 clear is checked against
    /// bits 0-6 of layer 2 but only bit 64 of layer 1, and it marks only layer 2. With bit 128 set
    /// the two layers swap roles. For example, the player's bit 32 in layer 1 does not block an NPC
    /// whose bit 128 is clear.
    /// </summary>
    public void check_rittaikousa_peo()
    {
        int atr;
        if ((people[move_no].people_id & 128) == 0)
        {
            atr = map_tenkai_data[work_a[0] + 2] & 64;
            atr |= map_tenkai_data2[work_a[0] + 2] & 127;
            if (atr == 0)
            {
                map_tenkai_data2[work_a[0] + 2] |= (byte)work_o[0];
                ok_set_man_there_peo();
                return;
            }
            cant_move_sa_peo(atr);
            return;
        }
        atr = map_tenkai_data2[work_a[0] + 2] & 64;
        atr |= map_tenkai_data[work_a[0] + 2] & 127;
        if (atr == 0)
        {
            map_tenkai_data[work_a[0] + 2] |= (byte)work_o[0];
            ok_set_man_there_peo();
            return;
        }
        cant_move_sa_peo(atr);
        return;
    }

    /// <summary>
    /// Sets the NPC's level and draw bits from the target attribute before the step is committed.
    /// Original id bit 16 forces the 0x3000 bits through ok_move_sa_peo_pri. On crossing cells the
    /// current id is kept.
    /// </summary>
    public void ok_set_man_there_peo()
    {
        if ((people[move_no].people_original_id & 16) != 0)
        {
            ok_move_sa_peo_pri();
            return;
        }
        if ((work_l[0] & 1) != 0)
        {
            ok_move_sa_peo();
            return;
        }
        // Attribute bits 6-7 become people_id with both bits flipped when either is set: 192 gives
        // 0, 64 gives 128, 128 gives 64, and 0 stays 0.
        int ctmp = work_l[0] & 192;
        if (ctmp != 0)
        {
            ctmp ^= 192;
        }
        people[move_no].people_id = ctmp;
        if ((ctmp & 64) != 0)
        {
            ok_move_sa_peo_pri();
            return;
        }
        // 53247 is 0xCFFF, which clears bits 12-13; 8192 then sets bit 13. Attribute bit 4 sets
        // both bits in the upper word. Attribute bit 2 leaves only bit 12 set in the lower word.
        people[move_no].peo_num_col_atr_up &= 53247;
        people[move_no].peo_num_col_atr_up |= 8192;
        people[move_no].peo_num_col_atr_down &= 53247;
        people[move_no].peo_num_col_atr_down |= 8192;
        if ((work_l[0] & 4) != 0)
        {
            people[move_no].peo_num_col_atr_up |= 12288;
        }
        if ((work_l[0] & 2) != 0)
        {
            people[move_no].peo_num_col_atr_down &= 53247;
            people[move_no].peo_num_col_atr_down |= 4096;
        }
        ok_move_sa_peo();
        return;
    }

    /// <summary>
    /// Sets bits 12-13 in both the upper and lower attribute words, then commits the step.
    /// </summary>
    public void ok_move_sa_peo_pri()
    {
        people[move_no].peo_num_col_atr_up |= 12288;
        people[move_no].peo_num_col_atr_down |= 12288;
        ok_move_sa_peo();
        return;
    }

    /// <summary>
    /// Commits an NPC step: reset_people_id clears the old occupancy, the new cell is stored, and
    /// direction and motion are loaded from move_tbl entries +0 and +1. In entry +1, bit 1 starts a
    /// horizontal move, bit 2 a vertical move, and bit 4 selects the negative step.
    /// </summary>
    public void ok_move_sa_peo()
    {
        reset_people_id(move_no);
        people[move_no].people_map_adrs = work_a[0];
        work_a[0] = move_tbl[work_b[0] * 3];
        work_a[1] = move_tbl[work_b[0] * 3 + 1];
        // Move commands 97 to 100 keep the current facing.
        if (obj_move_command < 97 || obj_move_command >= 101)
        {
            people[move_no].people_direction = work_a[0];
        }
        // Put-type bit 8 people who change direction get a turning pose: the new low bits plus 4
        // times (old direction + 1). Turning from 1 to 2 gives 2+8=10, and the animation restarts.
        if ((people[move_no].people_obj_put_type & 8) != 0 && before_direction != people[move_no].people_move_tbl_num)
        {
            people[move_no].people_direction &= 3;
            people[move_no].people_direction += (before_direction + 1) * 4;
            people[move_no].people_anime = 0;
        }
        people[move_no].people_speed_count = people[move_no].ori_people_speed_count;
        people[move_no].people_move_timing = people[move_no].ori_people_move_timing;
        if ((work_a[1] & 1) != 0)
        {
            people[move_no].people_move_flag_h = people[move_no].people_speed_count;
        }
        if ((work_a[1] & 2) != 0)
        {
            people[move_no].people_move_flag_v = people[move_no].people_speed_count;
        }
        if ((work_a[1] & 4) != 0)
        {
            people[move_no].people_add = people[move_no].people_add_minus;
        }
        else
        {
            people[move_no].people_add = people[move_no].people_add_plus;
        }
        // people_baisoku_flag counts down one per step. When it reaches zero, the counters are
        // divided by 4 and the step size is multiplied by 4, and move timing becomes 255. For
        // example, speed 8 with add 2 becomes 2 with add 8; the product stays 16.
        if (people[move_no].people_baisoku_flag != 0)
        {
            people[move_no].people_baisoku_flag--;
            if (people[move_no].people_baisoku_flag == 0)
            {
                people[move_no].people_speed_count >>= 2;
                people[move_no].people_move_flag_v >>= 2;
                people[move_no].people_move_flag_h >>= 2;
                people[move_no].people_move_timing = 255;
                people[move_no].people_add <<= 2;
            }
        }
        move_ret = 0;
        return;
    }

    /// <summary>
    /// Converts a person's world position to screen coordinates in people_put_x and people_put_y by
    /// subtracting the background scroll and shake offsets. A return of 0 means the person is
    /// placed.
    /// </summary>
    private int check_put_people(int no)
    {
        int ww;
        bool isM2;
        isM2 = false;
        if (isM2 && this.map_loop_flag == 0)
        {
            if ((man_map_adrs & 65280) < 4096 && (people[no].people_map_adrs & 65280) >= 12288)
            {
                return 1;
            }
            if ((man_map_adrs & 65280) >= 12288 && (people[no].people_map_adrs & 65280) < 4096)
            {
                return 1;
            }
            if ((man_map_adrs & 192) == 0 && (people[no].people_map_adrs & 255) >= 192)
            {
                return 1;
            }
            if ((man_map_adrs & 255) >= 192 && (people[no].people_map_adrs & 192) == 0)
            {
                return 1;
            }
        }
        if ((people[no].people_obj_put_type & 128) == 0)
        {
            if (isM2)
            {
                ww = people[no].people_x - this.gamen_x - this.shake_obj_x;
                ww &= 1023;
                if (ww > 1000)
                {
                    ww -= 1024;
                }
                if (ww > 256 || ww < -24)
                {
                    return 1;
                }
            }
            else
            {
                // On map 416, an x of 832 or more is first moved back by 1024. A result of -512 or
                // less then has 1024 added: x 10 with scroll 1000 gives -990, then 34.
                ww = people[no].people_x;
                if (Main.map.m_bg_map.m_map_no == 416 && ww >= 832)
                {
                    ww -= 1024;
                }
                ww -= this.bg_gamen_x + this.shake_obj_x;
                if (ww <= -512)
                {
                    ww += 1024;
                }
            }
            people[no].people_put_x = ww;
            if (isM2)
            {
                ww = people[no].people_y - this.gamen_y - this.shake_obj_y;
                ww &= 1023;
                if (ww > 984)
                {
                    ww -= 1024;
                }
                if (ww > 240 || ww < -40)
                {
                    return 1;
                }
            }
            else
            {
                ww = people[no].people_y - this.bg_gamen_y - this.shake_obj_y;
                if (ww <= -512)
                {
                    ww += 1024;
                }
            }
            people[no].people_put_y = ww;
            return 0;
        }
        if (isM2)
        {
            ww = people[no].people_x - this.gamen_x - this.shake_obj_x;
            ww &= 1023;
            if (ww > 992)
            {
                ww -= 1024;
            }
            if (ww > 264 || ww < -32)
            {
                return 1;
            }
        }
        else
        {
            // Put-type bit 128 people take the plain difference with no wrap.
            ww = people[no].people_x - this.bg_gamen_x - this.shake_obj_x;
        }
        people[no].people_put_x = ww;
        if (isM2)
        {
            ww = people[no].people_y - this.gamen_y - this.shake_obj_y;
            ww &= 1023;
            if (ww > 976)
            {
                ww -= 1024;
            }
            if (ww > 248 || ww < -48)
            {
                return 1;
            }
        }
        else
        {
            ww = people[no].people_y - this.bg_gamen_y - this.shake_obj_y;
        }
        people[no].people_put_y = ww;
        return 0;
    }

    /// <summary>
    /// Returns 0x8000 for people with original id bit 16 whose sd_tbl entry exceeds 76 and is not
    /// among the listed entries or object numbers; otherwise it returns 0. The result is ORed into
    /// the sprite flags.
    /// </summary>
    private int people_is_fly(int no) {
        int is_fly = 0;
        if ((people[no].people_original_id & 16) != 0) {
            int cobj = (int)people[no].people_obj_no;

            if ( Data.sd_tbl[cobj * 2] > 76
                 && !(Data.sd_tbl[cobj * 2] >= 101 && Data.sd_tbl[cobj * 2] <= 105 || cobj == 115 || cobj == 109 || cobj == 144 || cobj == 101)
               ) {
                is_fly = 0x8000;
            }
        }
        return is_fly;
    }

    /// <summary>
    /// Draws a normal-size person into sprite slot no+1 and hands put-type bit 128 to
    /// its_big_chara. Directions 0-3 are walking frames, 4-5 are poses from straight_data, and 6
    /// and above are extra frames.
    /// </summary>
    public void put_people_chara(int no)
    {
        if ((people[no].people_obj_put_type & 128) != 0)
        {
            its_big_chara(no);
            return;
        }
        work_a[0] = people[no].people_put_x + -5;
        work_b[0] = people[no].people_put_y + 8;
        int[][] btmp;
        int ww, ww2;
        int straight_offset = 0;
        if (people[no].people_direction < 4)
        {
            // Walking frames alternate with anime bit 3. Anime 9 with direction 2 gives 9/2=4,
            // 4&4=4, so frame 6; anime 7 gives frame 2.
            ww2 = people[no].people_anime / 2 & 4;
            ww2 |= people[no].people_direction;
            btmp = people[no].peo_c_tbl_adrs;
            work_f[0] = people[no].peo_num_col_atr_up;
            work_j[0] = people[no].peo_num_col_atr_down;
        }
        else if (people[no].people_direction < 6)
        {
            ww2 = 0;
            if (people[no].people_direction == 5) {
                ww2 = 1;
            }
            work_f[0] = people[no].peo_num_col_atr_sp;
            work_j[0] = people[no].peo_num_col_atr_sp;
            btmp = Core.straight_data;
            // Direction 5 picks the second pose frame, and each event_pose moves the offset by 26.
            straight_offset = people[no].event_pose * 26;
        }
        else
        {
            // Direction 6 maps to frame 8, direction 7 to frame 9, and so on.
            ww2 = people[no].people_direction - 6 + 8;
            btmp = people[no].peo_c_tbl_adrs;
            work_f[0] = people[no].peo_num_col_atr_up;
            work_j[0] = people[no].peo_num_col_atr_down;
        }
        ww = people[no].people_obj_no & 255;
        // Object numbers above 230 are logged and not drawn.
        if (ww > 230)
        {
            Debug.Log("Object Max!!!!!!!");
            return;
        }
        // A party member uses image id 256 plus its party index instead of the object number.
        if( people[no].party_member >= 0 ) {
            ww = 256 + people[no].party_member;
        }

        int is_fly = people_is_fly(no);

        put_chr3x3(no + 1, sdimg[getSdImage(ww)].img, btmp[ww2], straight_offset, 0, getObjFlg(ww) | is_fly);
        // The sprite records the image id and the person's original number.
        Sys.spr[no + 1].m_obj_id = ww;
        Sys.spr[no + 1].m_debug_value = people[no].people_ori_number;
    }

    /// <summary>
    /// Draws a person with all three attribute words forced to 0x3000, then restores the saved
    /// values so the person's state is unchanged. A negative no draws nothing.
    /// </summary>
    public void put_people_chara2(int no)
    {
        int attr_up, attr_down, attr_sp;
        if (no < 0)
        {
            return;
        }
        attr_up = people[no].peo_num_col_atr_up;
        attr_down = people[no].peo_num_col_atr_down;
        attr_sp = people[no].peo_num_col_atr_sp;
        people[no].peo_num_col_atr_up = 12288;
        people[no].peo_num_col_atr_down = 12288;
        people[no].peo_num_col_atr_sp = 12288;
        this.put_people_chara(no);
        people[no].peo_num_col_atr_up = attr_up;
        people[no].peo_num_col_atr_down = attr_down;
        people[no].peo_num_col_atr_sp = attr_sp;
        return;
    }

    public void its_land_ship_sa()
    {
        return;
    }

    /// <summary>
    /// Big characters pick a frame from the first matching put-type bit, in the order 8, 2, 1, 4,
    /// with a default otherwise. Each branch derives ww2 from anime and direction.
    /// </summary>
    public void its_big_chara(int no)
    {
        int[][] btmp;
        int ww, ww2;

        work_a[0] = 0;
        if ((people[no].people_anime & 15) >= 4)
        {
            work_a[0] = 4;
        }
        if ((people[no].people_obj_put_type & 8) != 0)
        {
            ww2 = 0;
            if (people[no].people_direction < 4)
            {
                // Bit 8 gives six frames per direction, changing every 8 anime counts: direction 2
                // with anime 20 gives 12 + 20/8%6 = 14. Directions 4 and up map to 24 onward. Once
                // anime bit 3 is set, the person's direction itself is cut to its low two bits,
                // which ends the pose.
                ww2 = people[no].people_direction * 6;
                ww2 += people[no].people_anime / 8 % 6;
            }
            else
            {
                ww2 = people[no].people_direction - 4 + 24;
                if ((people[no].people_anime & 8) != 0)
                {
                    people[no].people_direction &= 3;
                }
            }
        }
        else if ((people[no].people_obj_put_type & 2) != 0)
        {
            if (people[no].people_direction <= 1)
            {
                ww2 = people[no].people_anime / 4 & 3;
            }
            else
            {
                ww2 = people[no].people_anime / 4 & 3;
            }
            // Bit 2 gives four frames per direction, each held for 4 anime counts.
            ww2 += people[no].people_direction * 4;
        }
        else if ((people[no].people_obj_put_type & 1) != 0)
        {
            // Bit 1: anime/4&4 selects the second set of four frames, so direction 3 at anime 16
            // gives 4+3=7.
            ww2 = people[no].people_anime / 4 & 4;
            ww2 += people[no].people_direction & 3;
        }
        else if ((people[no].people_obj_put_type & 4) != 0)
        {
            // Bit 4 gives two frames per direction group, switched by anime bit 3. A person with
            // people_add 0 uses frames 2-3 of its group, and the index is masked to 0-15.
            ww2 = people[no].people_anime / 8 & 1;
            ww2 += people[no].people_direction * 4;
            if (people[no].people_add == 0)
            {
                ww2 += 2;
            }
            ww2 &= 15;
        }
        else
        {
            // Default: anime/2&12, ORed with work_a[0], which is 4 when anime's low nibble is 4 or
            // more, plus the direction. Anime 13 with direction 1 gives 6&12=4, 4|4=4, plus 1 = 5.
            ww2 = people[no].people_anime / 2 & 12;
            ww2 |= work_a[0];
            ww2 += people[no].people_direction;
            ww2 &= 15;
        }

        btmp = people[no].peo_c_tbl_adrs;
        work_a[0] = people[no].people_put_x + -5;
        work_b[0] = people[no].people_put_y + 8;
        work_f[0] = people[no].peo_num_col_atr_up;
        work_j[0] = people[no].peo_num_col_atr_down;
        ww = people[no].people_obj_no & 255;
        if (ww > 230)
        {
            Debug.Log("MAPOBJ_MAX over!!!!!");
            return;
        }

        int is_fly = people_is_fly(no);

        if (Main.map.m_bg_map.m_map_no == 310 && no == 0) {
            // The frame's second value is passed negated as a vertical offset. On background map
            // 310, person 0 always gets the 0x8000 flag.
            put_chr3x3(no + 1, sdimg[getSdImage(ww)].img, btmp[ww2], 0, -btmp[ww2][1], getObjFlg(ww) | 0x8000);
        } else {
            put_chr3x3(no + 1, sdimg[getSdImage(ww)].img, btmp[ww2], 0, -btmp[ww2][1], getObjFlg(ww) | is_fly);
        }
        Sys.spr[no + 1].m_obj_id = ww;
        Sys.spr[no + 1].m_debug_value = people[no].people_ori_number;
    }

    /// <summary>
    /// Turns a pixel position into a cell address: tile row times 256 plus tile column times 4. For
    /// x 37 and y 50: (48*16) | (32/4) = 776, which is row 3, column 2. Offsets +2 and +3 then
    /// reach the cell's fields.
    /// </summary>
    public void get_people_map_adrs(int no)
    {
        work_a[0] = (people[no].people_y & 1008) * 16;
        work_a[0] |= (people[no].people_x & 1008) / 4;
    }

    /// <summary>
    /// Uses the same formula for the player, from screen position plus scroll.
    /// </summary>
    public void get_man_map_adrs()
    {
        work_a[0] = (this.gamen_y + this.main_y & 1008) * 16;
        work_a[0] |= (this.gamen_x + this.main_x & 1008) / 4;
    }

    public int get_man_pos_x()
    {
        return Sys.get_screen_x(this.main_x);
    }

    public int get_man_pos_y()
    {
        return Sys.get_screen_y(this.main_y);
    }

    /// <summary>
    /// Reads the attribute index at byte +3 of the target cell in both layers and ORs their three
    /// map_attribute bytes into work_l[0..2]. It then passes work_l with the cell's column and row
    /// to the background map's GetAttr; address 776 gives 194, which is column 2, row 3. The debug
    /// collision switch zeroes work_l[0].
    /// </summary>
    public void get_people_attribute()
    {
        int atrp;
        atrp = map_tenkai_data[work_a[0] + 3] & 255;
        work_l[0] = map_attribute[atrp * 4] & 255;
        work_l[1] = map_attribute[atrp * 4 + 1] & 255;
        work_l[2] = map_attribute[atrp * 4 + 2] & 255;
        atrp = map_tenkai_data2[work_a[0] + 3] & 255;
        work_l[0] |= map_attribute[atrp * 4] & 255;
        work_l[1] |= map_attribute[atrp * 4 + 1] & 255;
        work_l[2] |= map_attribute[atrp * 4 + 2] &  255;

        int ofs = work_a[0] / 4;
        int mx = ofs % 64;
        int my = ofs / 64;
        Main.map.m_bg_map.GetAttr(mx, my, work_l);

        if (DebugMenu.m_disalbe_collision) { work_l[0] = 0; }
    }

    /// <summary>
    /// GetAttr writes into work_l, so any earlier contents of work_l from get_people_attribute are
    /// replaced before one entry is returned.
    /// </summary>
    public int get_map_attribute(int map_addr, int idx) {
        int ofs = map_addr / 4;
        int mx = ofs % 64;
        int my = ofs / 64;
        Main.map.m_bg_map.GetAttr(mx, my, work_l);
        return work_l[idx];
    }

    /// <summary>
    /// Merges the two layers' attribute bytes for a cell and writes them to the background map with
    /// SetAttr. A first-layer index above 191 is logged and nothing is written.
    /// </summary>
    public void set_map_attributeXX(int addr)
    {
        int atrp;
        int[] his_atr = new int[3];
        atrp = map_tenkai_data[addr + 3] & 255;
        if (atrp > 191)
        {
            Debug.Log("attrib error:" + atrp);
            return;
        }
        his_atr[0] = map_attribute[atrp * 4] & 255;
        his_atr[1] = map_attribute[atrp * 4 + 1] & 255;
        his_atr[2] = map_attribute[atrp * 4 + 2] & 255;
        atrp = map_tenkai_data2[addr + 3] & 255;
        his_atr[0] |= map_attribute[atrp * 4] & 255;
        his_atr[1] |= map_attribute[atrp * 4 + 1] & 255;
        his_atr[2] |= map_attribute[atrp * 4 + 2] & 255;

        addr /= 4;
        int mx = addr % 64;
        int my = addr / 64;
        Main.map.m_bg_map.SetAttr(mx, my, his_atr);
        return;
    }

    /// <summary>
    /// Checks the player's target cell. The occupant tag in bits 0-4 of byte +2, combined from both
    /// layers, names a person as tag minus one, and is kept in work_q[1] for ok_move_sa_fly. An
    /// ivent_type 2 person is entered at once; an ivent_type 1 person with original id bit 16 is
    /// touched at once.
    /// </summary>
    public void move_check_routine()
    {
        int btn;
        // tbt maps a two-bit direction field to a single direction bit.
        int[] tbt = new int[4] { 8, 4, 1, 2 };
        btn = this.map_tenkai_data[work_a[0] + 2] & 31;
        btn |= this.map_tenkai_data2[work_a[0] + 2] & 31;

        // While this debug key is held, occupants are ignored.
        if (Sys.DEBUGMODE) {
            if (Sys.checkKey(0, 3)) {
                btn = 0;
            }
        }

        work_q[1] = btn;
        if (btn != 0)
        {
            btn--;
            this.ivent_people_stok = btn;
            if (people[btn].people_ivent_type == 2)
            {
                its_enter_sa();
                return;
            }
            if (people[btn].people_ivent_type == 1 && (people[btn].people_original_id & 16) != 0)
            {
                its_touch_sa();
                return;
            }
        }
        // Edge attributes apply when work_l[0] bit 8 is set; the mode is bits 6-7 of work_l[2].
        if ((work_l[0] & 8) != 0)
        {
            if ((work_l[2] & 192) == 0)
            {
                // Mode 0: the direction bits in work_q[0] are shifted left by two in place and
                // tested against bits 2-5.
                work_q[0] <<= 2;
                if ((work_l[2] & 60 & work_q[0]) != 0)
                {
                    cant_move_sa();
                    return;
                }
            }
            else if ((work_l[2] & 192) == 64)
            {
                // Mode 64 with bit value 2: bits 2-3 index tbt. For work_l[2]=74, 74>>2=18 and
                // 18&3=2, so tbt[2]=1, and a move with bit 1 in work_q[0] is blocked.
                if ((work_l[2] & 2) != 0)
                {
                    btn = tbt[(work_l[2] >> 2 & 3)];
                    if ((work_q[0] & btn) != 0)
                    {
                        cant_move_sa();
                        return;
                    }
                }
            }
            else if ((work_l[2] & 192) == 192)
            {
                // Mode 192 with bit 16 turns the player to bits 0-1 of work_l[2] without blocking.
                if ((work_l[2] & 16) != 0)
                {
                    this.man_direction = (work_l[2] & 3);
                }
            }
        }
        // Each of the next three conditions skips the id checks below.
        if (main_chr_no_put_flag != 0)
        {
            ok_move_sa_fly();
            return;
        }

        if (Sys.DEBUGMODE) {
            if (Sys.checkKey(0, 3) ) {
                ok_move_sa_fly();
                return;
            }
        }

        if (this.syougai_check_flag != 0)
        {
            ok_move_sa_fly();
            return;
        }
        // Attribute bits shared with man_original_id go to cant_move_sa_by_ori_id, which may get
        // the player off the vehicle. This happens when the shared bits include 16, when work_l[0]
        // is 224 or more, or when its bit 128 is clear.
        btn = work_l[0] & man_original_id;
        if (btn != 0)
        {
            if ((btn & 16) != 0 || work_l[0] >= 224 || (work_l[0] & 128) == 0)
            {
                cant_move_sa_by_ori_id();
                return;
            }
        }
        // Original id bit 16 passes every remaining test.
        if ((this.man_original_id & 16) != 0)
        {
            ok_move_sa_fly();
            return;
        }
        // A cell with both bits 6 and 7 set blocks unless original id bit 32 is set. After that,
        // any overlap with man_id as set in ok_set_man_there blocks.
        if ((this.man_original_id & 32) == 0 && (work_l[0] & 192) == 192)
        {
            cant_move_sa();
            return;
        }
        if ((work_l[0] & man_id) != 0)
        {
            cant_move_sa();
            return;
        }
        ok_move_sa_fly();
        return;
    }

    /// <summary>
    /// On ordinary cells (attribute bit 1 clear), an occupant found by move_check_routine goes to
    /// cant_move_sa_by_peo; otherwise the player's bit 32 is set in both layers. On crossing cells
    /// only one layer is checked and marked: man_id bit 128 selects layer 1 through now_1f_sa,
    /// otherwise layer 2.
    /// </summary>
    public void ok_move_sa_fly()
    {
        if ((work_l[0] & 1) == 0)
        {
            if (work_q[1] != 0)
            {
                cant_move_sa_by_peo(work_q[1]);
                return;
            }
            this.map_tenkai_data[work_a[0] + 2] |= 32;
            this.map_tenkai_data2[work_a[0] + 2] |= 32;
            ok_set_man_there();
            return;
        }
        if ((man_id & 128) != 0)
        {
            now_1f_sa();
            return;
        }
        int ww;
        ww = map_tenkai_data2[work_a[0] + 2] & 31;
        if (ww != 0)
        {
            cant_move_sa_by_peo(ww);
            return;
        }
        this.map_tenkai_data2[work_a[0] + 2] |= 32;
        ok_set_man_there();
        return;
    }

    /// <summary>
    /// Getting off is allowed only when neither layer has an occupant, the cell is not a 192 cell,
    /// and no event is running or stopped. Then event 31/4 is queued with ivent_sw 2, the vehicle
    /// is placed at the player's position, and work_p[0]=0 lets the player step forward.
    /// </summary>
    public void cant_move_sa_by_ori_id()
    {
        int ww;
        ww = map_tenkai_data[work_a[0] + 2] & 31;
        ww |= (map_tenkai_data2[work_a[0] + 2] & 31);
        if (ww != 0)
        {
            cant_move_sa();
            return;
        }
        if ((work_l[0] & 192) == 192)
        {
            cant_move_sa();
            return;
        }
        if ((this.ivent_sw | this.ivent_stop_flag) != 0)
        {
            cant_move_sa();
            return;
        }
        this.ivent_sw = 2;
        this.ivent_no[0] = 31;
        this.ivent_no[1] = 4;
        this.work_p[0] = 0;
        getoff_vehicle();
        return;
    }

    /// <summary>
    /// 1 is the blocked result of the player chain.
    /// </summary>
    public void cant_move_sa()
    {
        this.work_p[0] = 1;
    }

    /// <summary>
    /// Takes an occupant tag, which is the slot index plus one. Entry persons are entered and touch
    /// persons are touched; any other person blocks.
    /// </summary>
    public void cant_move_sa_by_peo(int no)
    {
        no--;
        this.ivent_people_stok = no;
        if (people[no].people_ivent_type == 2)
        {
            its_enter_sa();
            return;
        }
        else if (people[no].people_ivent_type == 1)
        {
            its_touch_sa();
            return;
        }
        if (people[no].people_baisoku_flag == 0)
        {
        }
        this.work_p[0] = 1;
    }

    /// <summary>
    /// Starts a player-initiated touch event unless an event, stop, jump or extra flag is active,
    /// nagasare_flag and mess_flag overlap, or the person has condition bit 16. In every case
    /// work_p[0] ends at 1, so the player stays put. start_battle is 1, and directions takes the
    /// player's current facing.
    /// </summary>
    public void its_touch_sa()
    {
        int it;
        it = this.ivent_sw;
        it |= this.ivent_stop_flag;
        it |= this.jump_flag;
        it |= this.exevt_flg | this.battle_flg | this.tono_flg | this.exdemo_flg;
        if (it != 0)
        {
            this.work_p[0] = 1;
            return;
        }
        it = nagasare_flag;
        it &= mess_flag;
        if (it != 0)
        {
            this.work_p[0] = 1;
            return;
        }
        if ((people[ivent_people_stok].people_condition & 16) != 0)
        {
            this.work_p[0] = 1;
            return;
        }

        ivent_people = ivent_people_stok;
        syoutotu_people = ivent_people_stok;
        ivent_sw = 1;
        ivent_no[0] = people[ivent_people_stok].people_ivent & 255;
        Main.battle.dir_member = (man_direction & 3);
        Main.battle.dir_monster = (people[ivent_people_stok].people_direction & 3);
        Main.battle.dash_flag = dash_flag;
        Main.battle.start_battle = 1;
        Debug.Log("its_touch_sa:pid=" + ivent_people_stok + " (" + people[ivent_people_stok].people_x + "," + people[ivent_people_stok].people_y + ")");
        this.ivent_no[1] = people[ivent_people_stok].people_ivent / 256;
        it = this.man_direction;
        this.directions = it;
        this.work_p[0] = 1;
    }

    /// <summary>
    /// Queues the person's event with ivent_sw 2. Unlike a touch, the player moves in:
    /// set_man_there marks layer 1 and ends with work_p[0]=0.
    /// </summary>
    public void its_enter_sa()
    {
        this.ivent_sw = 2;
        this.ivent_no[0] = people[ivent_people_stok].people_ivent & 255;
        this.ivent_no[1] = people[ivent_people_stok].people_ivent / 256;
        this.ivent_people = ivent_people_stok;
        this.syoutotu_people = ivent_people_stok;
        set_man_there();
        return;
    }

    /// <summary>
    /// For a player with man_id bit 128 on a crossing cell, only layer 1's occupant can block or
    /// trigger; otherwise the player is marked there.
    /// </summary>
    public void now_1f_sa()
    {
        int ww;
        ww = map_tenkai_data[work_a[0] + 2] & 31;
        if (ww == 0)
        {
            set_man_there();
            return;
        }
        cant_move_sa_by_peo(ww);
        return;
    }

    public void set_man_there()
    {
        this.map_tenkai_data[work_a[0] + 2] |= 32;
        ok_set_man_there();
        return;
    }

    /// <summary>
    /// Sets the player's draw bits the way ok_set_man_there_peo does for NPCs. Bits 12-13 of
    /// man_add_sub_up and man_add_sub_down come from attribute bits 4 and 2. man_id comes from bits
    /// 6-7 flipped, except on crossing cells, and man_id bit 64 forces 0x3000 into both words.
    /// Original id bit 16 skips all of this.
    /// </summary>
    public void ok_set_man_there()
    {
        int ww;
        if ((this.man_original_id & 16) != 0)
        {
            ok_move_sa();
            return;
        }
        if ((work_l[0] & 4) == 0)
        {
            this.man_add_sub_up &= 53247;
            this.man_add_sub_up |= 8192;
        }
        else
        {
            this.man_add_sub_up |= 12288;
        }
        if ((work_l[0] & 2) == 0)
        {
            this.man_add_sub_down &= 53247;
            this.man_add_sub_down |= 8192;
        }
        else
        {
            this.man_add_sub_down &= 53247;
            this.man_add_sub_down |= 4096;
        }
        if ((this.work_l[0] & 1) == 0)
        {
            ww = this.work_l[0] & 192;
            if (ww != 0)
            {
                ww ^= 192;
            }
            this.man_id = ww;
        }
        if ((this.man_id & 64) == 0)
        {
        }
        else
        {
            this.man_add_sub_up |= 12288;
            this.man_add_sub_down |= 12288;
        }
        ok_move_sa();
        return;
    }

    public void ok_move_sa()
    {
        this.work_p[0] = 0;
    }

    /// <summary>
    /// Turns the vehicle back into a map person in the first free slot and puts the player on foot.
    /// The person stands at the player's position masked to 0-1023 and gets tag slot+1 in layer 1,
    /// keeping bits 6-7. ivent_type 2 makes walking into it run its_enter_sa. people_ivent 31 +
    /// (vehicle-1)*256 then yields ivent_no 31 and the vehicle index.
    /// </summary>
    public void getoff_vehicle()
    {
        int flg, wwp;
        int work = this.search_nop_work();
        this.work_o[0]++;
        this.people[work].people_condition = 128;
        flg = this.work_l[0] & 192;
        if (flg != 0)
        {
            flg ^= 192;
        }
        this.man_id = flg;
        this.people[work].peo_c_tbl_adrs = this.main_chara_tbl_adrs;
        this.people[work].peo_num_col_atr_up = this.man_add_sub_up;
        this.people[work].peo_num_col_atr_down = this.man_add_sub_down;
        this.people[work].party_member = -1;
        this.people[work].people_x = this.main_x + this.gamen_x & 1023;
        this.people[work].people_y = this.main_y + this.gamen_y & 1023;
        this.people[work].people_add_plus = 2;
        this.people[work].people_add_minus = -2;
        this.people[work].yotte_mode[0] = 0;
        this.people[work].yotte_mode[1] = 0;
        flg = 31;
        flg += (this.vehicle_flag - 1) * 256;
        this.people[work].people_ivent = flg;
        this.people[work].people_ori_number = this.vehicle_flag - 1 | 128;
        // Each vehicle has five partydata entries starting at index 4. Entry +0 holds the facing
        // in bits 12-13 plus partydata[0]'s low 12 bits, +2 holds the row in the high byte and
        // column in the low byte, and +4 holds the object number. Vehicle 2 uses entries 9, 11 and
        // 13, and a map address of 0x030C is stored as 0x0303.
        flg = (this.vehicle_flag - 1) * 5;
        wwp = (this.man_direction & 3) * 4096;
        wwp |= Work.partydata[0] & 4095;
        Work.partydata[4 + flg] = wwp;
        wwp = (this.man_map_adrs & 255) / 4;
        wwp |= this.man_map_adrs & 16128;
        Work.partydata[4 + flg+2] = wwp;
        Work.partydata[4 + flg + 4] = this.vehicle_obj_no;
        this.people[work].people_speed_count = 8;
        this.people[work].ori_people_speed_count = 8;
        this.people[work].people_move_timing = 255;
        this.people[work].ori_people_move_timing = 255;
        // The vehicle's type byte is split: the high nibble becomes the put type and the low
        // nibble the object type.
        this.people[work].people_obj_put_type = this.vehicle_obj_type & 240;
        this.people[work].people_obj_type = this.vehicle_obj_type & 15;
        this.people[work].people_obj_no = this.vehicle_obj_no;
        this.get_people_map_adrs(work);
        this.people[work].people_map_adrs = work_a[0];
        this.map_tenkai_data[this.people[work].people_map_adrs + 2] &= 192;
        this.map_tenkai_data[this.people[work].people_map_adrs + 2] |= (byte)this.work_o[0];
        this.people[work].people_id = 0;
        this.people[work].people_direction = this.man_direction;
        this.people[work].people_original_id = 32;
        this.people[work].people_ivent_type = 2;
        this.people[work].people_move_pat = 1;
        this.people[work].people_move_ofs = 0;
        this.people[work].people_move_count = 0;
        // These resets come before set_mans_speed, man_attr_and_id and set_man_chr_work, so those
        // calls run with no vehicle set.
        this.vehicle_flag = 0;
        this.man_original_id = 0;
        this.set_mans_speed();
        this.people[work].people_move_flag_h = 0;
        this.people[work].people_move_flag_v = 0;
        this.people[work].people_anime = 0;
        this.people[work].people_baisoku_flag = 0;
        this.man_attr_and_id();
        this.set_man_chr_work();
        return;
    }

    /// <summary>
    /// Returns the first people slot whose condition is 255, the value clear_one_people gives a
    /// freed slot, and leaves the same index in work_o[0]. getoff_vehicle then adds one to make the
    /// tag.
    /// </summary>
    private int search_nop_work()
    {
        int ww = 0;
        this.work_o[0] = 0;
        while (true)
        {
            if (this.people[ww].people_condition == 255)
            {
                break;
            }
            this.work_o[0]++;
            ww++;
        }

        return ww;
    }

    public void tenmetu_one_people()
    {
        Debug.Log("tenmetu_one_people !!!!!!!!!!!");
    }

    /// <summary>
    /// Frees the current event person; 255 from get_ivent_obj_adrs means there is none. The slot is
    /// marked free, SpecialObjectInit is called with people, and both layers drop the occupant tag.
    /// Mask 224 keeps bits 5-7, including the player's bit 32.
    /// </summary>
    public void clear_one_people()
    {
        int no = this.get_ivent_obj_adrs();
        if (no == 255)
        {
            return;
        }
        this.people[no].people_condition = 255;
        Main.map.m_bg_map.SpecialObjectInit(people);
        int adrs = this.people[no].people_map_adrs;
        this.map_tenkai_data[adrs + 2] &= 224;
        this.map_tenkai_data2[adrs + 2] &= 224;
    }
}
