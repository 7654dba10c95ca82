/*
 * Runs event-script commands and the hero's step-by-step field movement, including doors, sliding
 * floors and the message-end sequence. Script handlers step mess_adrs through operand bytes in
 * mestbl[mess_type], act on koukan_work, party/member data or flag nibbles, and finish with
 * increment_adrs. Addresses from 0xf000 to 0xf5ff go to member data and 0xf600 and up go to party
 * data; on writes, other addresses go to otherdata_set. For movement, move_by_key picks
 * check_down_town once bg_scrol_set has flagged the final scroll step, and no_check_down_down
 * otherwise. check_down_town handles vehicles, doors and transition tiles, then no_change_sel
 * samples the new tile and loops back into no_check_down_down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/*
 記動の機能
 */
public partial class Core
{

    /// <summary>
    /// Takes two operand bytes. The first is a koukan_work offset holding a 16-bit address, low
    /// byte first. The second is the koukan_work slot that receives the value read from that
    /// address. Example: koukan_work[5]=0x10 and [6]=0xF6 give atr 0xF610, which is read with
    /// partydata_get(0x10).
    /// </summary>
    public void kan_adrs_p_to_w()
    {
        mess_adrs++;
        int adrs = mestbl[mess_type][mess_adrs] & NEWIVENT_DEBUG;

        int atr = koukan_work[adrs] + koukan_work[adrs + 1] * 256;
        mess_adrs++;
        adrs = mestbl[mess_type][mess_adrs] & NEWIVENT_DEBUG;

        int data = 0;
        if (atr >= 0xf000 && atr < 0xf600)
        {
            // メンバーデータ　PCなど
            data = memberdata_get(atr - 0xf000);
        }
        else if (atr >= 0xf600)
        {
            // パーティーデータ
            data = partydata_get(atr - 0xf600);
        }
        else
        {
            // Addresses below 0xf000 have no read path here. The log shows them offset by
            // 0x7E0000, and the stored value is 0.
            Debug.Log("kan_adrs_p_to_w !!!!!!!! " + Convert.ToString(0x7E0000 + atr, 16));
            data = 0;
        }
        koukan_work[adrs] = data;

        increment_adrs();
    }

    /// <summary>
    /// Steps the 16 entries from NEWIVENT_NPC_SET to the next variant. Each entry packs a field
    /// masked by NEWIVENT_CHECK_CONTENTS and a low-nibble kind, and the two fields advance
    /// independently.
    /// </summary>
    public void flage0_ff_inc()
    {
        // パーティーの男女を変更
        for (int i = 0; i < 16; i++)
        {
            int sex = Work.partydata[NEWIVENT_NPC_SET + i] & NEWIVENT_CHECK_CONTENTS;
            int kind = Work.partydata[NEWIVENT_NPC_SET + i] & 15;

            // A field already equal to the whole NEWIVENT_CHECK_CONTENTS mask is left untouched.
            // Any other value moves up by 0x10, so 0x70 becomes 0x80 and wraps to 0x00.
            if (sex < NEWIVENT_CHECK_CONTENTS)
            {
                // 男女変更
                sex += 0x10;
                if (sex >= 0x80) sex = 0x00;
            }
            // A kind of 15 stays fixed. Kinds 0-7 cycle, so 7 becomes 8 and wraps to 0.
            if (kind < 15)
            {
                // キャラ変更
                kind++;
                if (kind >= 8) kind = 0;
            }
            Work.partydata[NEWIVENT_NPC_SET + i] = sex | kind;
        }
        // 隠し特技の生命の光２種の色変更
        for (int i = 0; i < 2; i++)
        {
            // Two more values, at new-flag indices NEWIVENT_CHECK_CONTENTS and
            // NEWIVENT_CHECK_CONTENTS+1, cycle 0-7 in the same way. A value of 15 or more is not
            // written back.
            int col = get_new_flag_atai(NEWIVENT_CHECK_CONTENTS + i);

            if (col < 15)
            {
                col ++;
                if (col >= 8) col = 0;
                set_new_flag_atai(NEWIVENT_CHECK_CONTENTS + i, col);
            }
        }
        increment_adrs();
    }
    /// <summary>
    /// Uses the operand byte to pick a 4-entry slot at partydata 729 + 4*adrs, writing to slot
    /// entries 0 and 2 only. Example: adrs 3 writes memberdata[0][0] to partydata[741] and
    /// partydata[684] to partydata[743].
    /// </summary>
    public void emp_save_work()
    {
        mess_adrs++;
        int adrs = mestbl[mess_type][mess_adrs] & NEWIVENT_DEBUG;

        Work.partydata[729 + (adrs * 4)] = Work.memberdata[0][0];
        Work.partydata[729 + (adrs * 4) + 2] = Work.partydata[684];      // 種族
        increment_adrs();
    }

    /// <summary>
    /// Reads two 16-bit little-endian pairs from koukan_work. The first is the value and the second
    /// is the target address, and the masked value is written through the same address ranges that
    /// kan_adrs_p_to_w reads.
    /// </summary>
    public void kou2save_work()
    {
        mess_adrs++;
        int adrs = mestbl[mess_type][mess_adrs] & NEWIVENT_DEBUG;

        int gen = koukan_work[adrs] + koukan_work[adrs + 1] * 256;
        mess_adrs++;
        adrs = mestbl[mess_type][mess_adrs] & NEWIVENT_DEBUG;

        int atr = koukan_work[adrs] + koukan_work[adrs + 1] * 256;
        if (atr >= 0xf000 && atr < 0xf600)
        {
            // メンバーデータ　PCなど
            memberdata_set(atr - 0xf000, gen & NEWIVENT_DEBUG);
        }
        else if (atr >= 0xf600)
        {
            // パーティーデータ
            partydata_set(atr - 0xf600, gen & NEWIVENT_DEBUG);
        }
        else if (otherdata_set(atr, gen & NEWIVENT_DEBUG) == 0)
        {
            Debug.Log("kou2save_work !!!!!!!! " + Convert.ToString(0x7E0000 + atr, 16));
        }
        increment_adrs();
    }


    // otherdata_set
    //     その他アドレスに入れる
    //	入力　d0.w:アドレス
    //		  d7.b:入れるデータ.b
    //	出力　d0.l:0=失敗
    //		  d1-d2破壊
    private int otherdata_set(int n, int val)
    {
        // Maps the fixed addresses 550-555 onto battle fields and returns 1 when it handles one,
        // otherwise 0. Address 554 keeps mon_range bits 0xff00 and ORs in the masked value.
        if(n == 550){
            Main.battle.event_num = val;
            return 1; 
        }
        if(n == 551){
            Main.battle.event_kind = val;
            return 1; 
        }
        if(n == 552){
            Main.battle.hor_number = val;
            return 1; 
        }
        if(n == 553){
            Main.battle.hor_palette = val;
            return 1; 
        }
        if(n == 554){
            Main.battle.mon_range &= 0xff00;
            Main.battle.mon_range |= val & NEWIVENT_DEBUG;
            return 1; 
        }else if(n == 555){
            // Address 555 keeps the mon_range bits under NEWIVENT_DEBUG and puts val into bits
            // 8-15. A val of 0x56 ends up as 0x56 in the high byte.
            Main.battle.mon_range &= NEWIVENT_DEBUG;
            Main.battle.mon_range |= (val * 256) & 0xff00;
            return 1; 
        }

        return 0;
    }


    // メンバーデータアドレス登録
    //	入力　d0.l:登録アドレス戦頭はメンバー（4桁）
    //		  d7.l:入れるデータ
    //	出力　d1-d3破壊
    public void memberdata_set(int n, int val)
    {
        // Row n / 256 selects the member, so 0x123 is row 1, and the masked low part selects the
        // entry. memberdata_chktbl is scanned from the start until an entry matches or the
        // NEWIVENT_DEBUG end marker is hit. The loop has no other bound, so the table must end
        // with that marker.
        int chk = 0;
        while (true)
        {
            // The end marker means the entry is not listed, so the whole entry is replaced by the
            // masked value.
            if (memberdata_chktbl[chk] == NEWIVENT_DEBUG)
            {
                Work.memberdata[n / 256][n & NEWIVENT_DEBUG] = val & NEWIVENT_DEBUG;
                break;
            }
            else if (memberdata_chktbl[chk] == (n & NEWIVENT_DEBUG))
            {
                int ndx = Work.memberdata[n / 256][n & NEWIVENT_DEBUG];
                Work.memberdata[n / 256][n & NEWIVENT_DEBUG] = (ndx & 0xff00) + (val & NEWIVENT_DEBUG);
                break;
            }
            else if (memberdata_chktbl[chk] == ((n & NEWIVENT_DEBUG) - 1))
            {
                int ndx = Work.memberdata[n / 256][(n & NEWIVENT_DEBUG) - 1];
                Work.memberdata[n / 256][(n & NEWIVENT_DEBUG) - 1] = (ndx & NEWIVENT_DEBUG) + ((val & NEWIVENT_DEBUG) * 256);
                break;
            }
            else
            {
                chk++;
            }
        }
    }


    // メンバーデータアドレス獲得
    //	入力　d0.l:witchmenアドレス・戦頭はメンバー（4桁）
    //	出力　d0.l:アドレスデータ
    //		  d4.w破壊
    private int memberdata_get(int n)
    {
        // Reads with the same table rules as memberdata_set. An unlisted entry or a direct match
        // returns the masked entry. A match on offset-1 returns the high byte of the previous
        // word, so with 0x10 listed, a masked offset of 0x11 reads entry 0x10 shifted down 8 bits.
        // The table must end with the NEWIVENT_DEBUG marker.
        int chk = 0;
        while (true)
        {
            int ndx;
            if (memberdata_chktbl[chk] == NEWIVENT_DEBUG || memberdata_chktbl[chk] == (n & NEWIVENT_DEBUG))
            {
                ndx = (Work.memberdata[n / 256][n & NEWIVENT_DEBUG]) & NEWIVENT_DEBUG;
                return ndx;
            }
            else if (memberdata_chktbl[chk] == ((n & NEWIVENT_DEBUG) - 1))
            {
                ndx = ((Work.memberdata[n / 256][(n & NEWIVENT_DEBUG) - 1]) / 256) & NEWIVENT_DEBUG;
                return ndx;
            }
            else
            {
                chk++;
            }
        }
    }

    // パーティーデータアドレス登録
    //	入力　d0.l:witch登録アドレス戦頭はパーティー（4桁）
    //		  d7.l:入れるデータ
    //	出力　d1-d3破壊
    public void partydata_set(int n, int val)
    {
        // Writes to Work.partydata[n] using partydata_chktbl. Within each pass the end-marker test
        // comes first, then the 418-420 cases, then table matches. As a result, 418-420 are
        // handled on the first pass unless the table's first entry is the marker.
        int chk = 0;
        while (true)
        {
            if (partydata_chktbl[chk] == NEWIVENT_DEBUG)
            {
                Work.partydata[n] = val & NEWIVENT_DEBUG;
                break;
            }
            else if (n == 418)
            {
                // 残リ時間
                int ndx = Work.partydata[418];
                Work.partydata[418] = (ndx & 0xFFFF00) + (val & NEWIVENT_DEBUG);
                break;
            }
            else if (n == 419)
            {
                // 残リ時間
                int ndx = Work.partydata[418];
                Work.partydata[418] = (ndx & 0xFF00FF) + ((val & NEWIVENT_DEBUG) * 256);
                break;
            }
            else if (n == 420)
            {
                // 残リ時間
                int ndx = Work.partydata[418];
                Work.partydata[418] = (ndx & 0xFFFF) + ((val & NEWIVENT_DEBUG) * 65536);
                break;
            }
            else if (partydata_chktbl[chk] == n)
            {
                int ndx = Work.partydata[n];
                Work.partydata[n] = (ndx & 0xff00) + (val & NEWIVENT_DEBUG);
                break;
            }
            else if (partydata_chktbl[chk] == (n - 1))
            {
                int ndx = Work.partydata[n - 1];
                Work.partydata[n - 1] = (ndx & NEWIVENT_DEBUG) + ((val & NEWIVENT_DEBUG) * 256);
                break;
            }
            else
            {
                chk++;
            }
        }
    }


    // パーティーデータアドレス獲得
    //	入力　d0.l:witchパーティーアドレス・戦頭はパーティー（4桁）
    //	出力　d0.l:アドレスデータ
    //		  d4.w破壊
    private int partydata_get(int n)
    {
        // Mirrors partydata_set. An unlisted entry, a direct table match, or n == 418 returns the
        // masked entry. Entries 419 and 420 return bits 8 and 16 up of partydata[418]. A match on
        // n-1 returns the high byte of the previous word.
        int chk = 0;
        while (true)
        {
            int ndx;
            // The direct table match is tested before the 419 and 420 cases. If the table listed
            // 419 itself, the raw masked partydata[419] would be returned instead.
            if (partydata_chktbl[chk] == NEWIVENT_DEBUG || partydata_chktbl[chk] == n || n == 418)
            {
                ndx = Work.partydata[n] & NEWIVENT_DEBUG;
                return ndx;
            }
            else if (n == 419)
            {
                // 残リ時間
                ndx = (Work.partydata[418] / 256) & NEWIVENT_DEBUG;
                return ndx;
            }
            else if (n == 420)
            {
                // 残リ時間
                ndx = ((Work.partydata[418]) / 65536) & NEWIVENT_DEBUG;
                return ndx;
            }
            else if (partydata_chktbl[chk] == (n - 1))
            {
                ndx = ((Work.partydata[n - 1]) / 256) & NEWIVENT_DEBUG;
                return ndx;
            }
            else
            {
                chk++;
            }
        }
    }

    /// <summary>
    /// Consumes its four operand bytes without acting on them, which keeps the script position in
    /// step, and logs the call.
    /// </summary>
    public void put_outlaw_obj()
    {
        Debug.Log("put_outlaw_obj !!!!!!!!!!!");
        mess_adrs ++;
        mess_adrs ++;
        mess_adrs ++;
        mess_adrs ++;
        increment_adrs();
    }


    public void del_outlaw_obj()
    {
        Debug.Log("del_outlaw_obj !!!!!!!!!!!");
        increment_adrs();
    }

    /// <summary>
    /// Resets the battle's dash and facing fields and sets start_battle to 1 before the script
    /// continues.
    /// </summary>
    public void dash_flag_clear()
    {
        Main.battle.dash_flag = 0;
        Main.battle.dir_member = 1;
        Main.battle.dir_monster = 0;
        Main.battle.start_battle = 1;
        increment_adrs();
    }


    /// <summary>
    /// Counts how many of the four low bits are set in the flag nibble named by the first operand.
    /// The count goes into the koukan_work slot named by the second operand. Example: flag value
    /// 0b1011 stores 3.
    /// </summary>
    public void kazu_flag_bit()
    {
        mess_adrs++;
        int no = mestbl[mess_type][mess_adrs] & NEWIVENT_DEBUG;
        no = get_flag_atai(no);
        int ax = 0;
        if ((no & 1) != 0) ax++;
        if ((no & 2) != 0) ax++;
        if ((no & 4) != 0) ax++;
        if ((no & 8) != 0) ax++;

        mess_adrs++;
        no = mestbl[mess_type][mess_adrs] & NEWIVENT_DEBUG;

        koukan_work[no] = ax;
        increment_adrs();
    }


    /// <summary>
    /// Scans flag numbers from 0xc0 up to NEWIVENT_JOUSAN, exclusive, and raises values 2, 4 and 6
    /// to 3, 5 and 7. work_a[0] must hold the flag number before set_flag_atai runs, because that
    /// method takes its target from work_a[0].
    /// </summary>
    public void flag_c0df()
    {
        for (int d = 0xc0; d < NEWIVENT_JOUSAN; d++)
        {
            work_a[0] = d;
            int ax = get_flag_atai(work_a[0]);
            if (ax == 2 || ax == 4 || ax == 6)
            {
                ax++;
                set_flag_atai(ax);
            }
        }
        increment_adrs();
    }


    /// <summary>
    /// Flags are packed two to an entry starting at partydata[97]. Flag a lives in entry 97 + a/2,
    /// with even numbers in the high nibble and odd numbers in the low nibble. Example: a = 5 reads
    /// partydata[99] &amp; 15. Note that work_flag[0] is overwritten as a side effect.
    /// </summary>
    public int get_flag_atai(int a)
    {
        work_flag[0] = a;
        int ax = Work.partydata[97 + work_flag[0] / 2];

        if ((work_flag[0] & 1) != 0)
        {
            return ax & 15;
        }
        return ax / 16;
    }


    /// <summary>
    /// The argument is only the value. The flag number comes from work_a[0], so callers set that
    /// first. The value is cut to 4 bits and reported to RecordAssist.PartyFlagCheck before the
    /// write. Example: work_a[0] = 0xc2 writes the high nibble of partydata[194].
    /// </summary>
    public void set_flag_atai(int a)
    {
        a &= 0x0F;
        RecordAssist.PartyFlagCheck(a, work_a[0]);
        int bx = Work.partydata[97 + work_a[0] / 2];
        if ((work_a[0] & 1) == 0)
        {
            Work.partydata[97 + work_a[0] / 2] = (bx & 15) | (a << 4);
        }
        else
        {
            // For an odd flag, the bits under NEWIVENT_CHECK_CONTENTS are kept and the value is
            // ORed into the low nibble.
            Work.partydata[97 + work_a[0] / 2] = (bx & NEWIVENT_CHECK_CONTENTS) | a;
        }
    }

    // get_record_flag
    /*
    記動のフラグ獲得
            出力　n:データ
            d1-d4破壊
            */
    public bool get_record_flag(int id, int val)
    {
        bool ret = false;

        // val is a 1-based bit number within partydata[1695 + id]. Example: id 2, val 3 tests bit
        // 2 of partydata[1697]. With val 0, C# masks the shift count of -1 to 31 and tests bit 31.
        val --;
        
        int ax = Work.partydata[1695 + id];
        ret = ((ax >> val & 1) == 1);

        return ret;
    }

    // set_record_flag
    /*
    記動のフラグ設定
            入力　n:データ
            d1-d4破壊
            */
    public void set_record_flag(int id, int val, bool flg = true)
    {

        // Uses the same 1-based bit numbering as get_record_flag. When clearing a bit numbered
        // 1-16, the mask 65535 minus the bit keeps only bits 0-15 apart from the target, so any
        // higher bits of the entry are dropped.
        val --;

        int ax = Work.partydata[1695 + id];

        if (flg)
        {
            ax |= 1 << (val & 31);
        }
        else
        {
            ax &= (65535 - (1 << (val & 31)));
        }
        Work.partydata[1695 + id] = ax;

    }

    // get_record_read_flag
    public bool get_record_read_flag(int id)
    {
        bool ret = false;

        // Ids above 0x400 report false. Id 0x400 itself is still accepted and reads entry 1951 +
        // 128.
        if (id > 0x400)
        {
            return ret;
        }

        // Read bits are packed eight per entry from partydata[1951]. The result is true when the
        // bit is clear. Example: id 10 reads bit 2 of partydata[1952].
        int ax = Work.partydata[1951 + id / 8];
        ret = ((ax >> (id % 8) & 1) != 1);

        return ret;
    }

    // set_record_read_flag
    public void set_record_read_flag(int id, bool flg)
    {
        
        // Ids above 0x400 are ignored, which matches get_record_read_flag. Otherwise the method
        // sets or clears bit id % 8 of entry 1951 + id/8.
        if(id > 0x400)
        {
            return;
        }

        int ax = Work.partydata[1951 + id / 8];

        if (flg)
        {
            ax |= 1 << (id % 8 & 31);
        }
        else
        {
            ax &= ~(1 << (id % 8 & 31));
        }
        Work.partydata[1951 + id / 8] = ax;



    }


    // メッセージが終了したかどうかのチェック処理
    //     mess_type == 0:niti/message
    //     mess_type != 0:niti/message2
    //     
    //     入力　mess_now 0:文字を表示しない 
    //			d7-ベースのレベル
    //     出力　niti/message
    //			   mess_type 読みにいっているアドレスの種類
    //			   mess_no -1 読みにいっているテーブルのレベル
    //			   d0-d1/a0-a1破壊
    public void check_finish()
    {
        // message_stok keeps five entries per nesting level: [0] resume address, [2] mess_type,
        // [3] end address, and [4], which is only used in the log. The method pops levels until
        // one still has text left, meaning its address is below its end address, and resumes
        // there. When level 0 is reached with nothing left, it moves on to ok_mes_finish.
        while(true)
        {
            if(message_level == 0) break;
            message_level--;
            mess_adrs = message_stok[message_level * 5];
            end_mess_adrs = message_stok[message_level * 5 + 3];
            mess_type = message_stok[message_level * 5 + 2];
            Debug.Log("mesret " + Convert.ToString( (message_level != 0)?message_stok[(message_level - 1) * 5 + 4]:-1 ,16 ) + " " + message_level);
            mess_no = -1;
            // A level restored with its address already at or past its end is skipped, and the
            // next outer level is popped.
            if(mess_adrs >= end_mess_adrs) continue;
            return;
        }
        ok_mes_finish();
    }

    public void ok_mes_finish()
    {
        // While either window still has height, the method pauses, sets pauseflg bit 1 and moves
        // mess_adrs to the end, so no further script bytes are read. Only when both windows are
        // closed does it go straight to ok_mes_finish2.
        if (w_size_y[0] != 0 || w_size_y[1] != 0){
            wait_pause();
            pauseflg |= 2;
            mess_adrs = end_mess_adrs;
            return;
        }
        ok_mes_finish2();
    }

    //     入力　d1-d2/a1破壊（close_wind_sub）
    public void ok_mes_finish2()
    {

        // Window 0 and then window 1 are closed. wind_which is set before each close_wind_sub call
        // because that routine takes its target from it.
        if (w_size_y[0] != 0)
        {
            wind_which = 0;
            close_wind_sub();
        }
        if (w_size_y[1] != 0)
        {
            wind_which = 1;
            close_wind_sub();
        }
        window_small_flag = 0;
        mess_flag = 0;
        pauseflg = 0;
        mess_no = -1;
        // Clears the forced flag on every one of the PEOPLE_MAX people. It then sets the
        // key-repeat counter to 500 and runs the end-of-event trophy check last.
        for (int i = 0; i < PEOPLE_MAX; i++)
        {
            people[i].people_kyousei_flag = 0;
        }
        key_rep_cont = 500;
        key_is_what = 0;
        RecordAssist.TrophyCheckEndIvent();
    }


    /// <summary>
    /// Applies the pending treasure flag only when takara_before_sw is set, then clears the switch,
    /// so running the command again has no effect. reset_taka_f below does the same with the reset
    /// call.
    /// </summary>
    public void set_taka_f()
    {
        if (takara_before_sw != 0)
        {
            set_takara_flag(takara_before_no);
            takara_before_sw = 0;
        }
        increment_adrs();
    }

    public void reset_taka_f()
    {
        if (takara_before_sw != 0)
        {
            reset_takara_flag(takara_before_no);
            takara_before_sw = 0;
        }
        increment_adrs();
    }

    /// <summary>
    /// Restores a chest tile once, guarded by takara_before_bg_sw. The low 14 bits of
    /// takara_map_adrs give the map offset, and bit 0x4000 selects map_tenkai_data2 over
    /// map_tenkai_data. takara_bg_chr itself is lowered by 2 before it is written.
    /// </summary>
    public void put_close_takara()
    {
        if (takara_before_bg_sw != 0)
        {
            takara_before_bg_sw = 0;

            work_a[0] = takara_map_adrs & 0x3FFF;
            takara_bg_chr -= 2;
            if ((takara_map_adrs & 0x4000) == 0)
            {
                // Because + binds tighter than &, this is (offset + 3) & 0x3FFF, which wraps
                // inside the 16 KB map buffer. The counter byte 3 of the tile entry is
                // decremented.
                map_tenkai_data[work_a[0] + 3 & 0x3FFF]--;
                Sys.setWord(map_tenkai_data, work_a[0] & 0x3FFF, takara_bg_chr);
            }
            else
            {

                map_tenkai_data2[work_a[0] + 3 & 0x3FFF]--;
                Sys.setWord(map_tenkai_data2, work_a[0] & 0x3FFF, takara_bg_chr);

            }
            Main.map.Redraw();

        }

        increment_adrs();
    }




    //----------------------------------------------------------
    // ここからマッチの処理

    //     move_by_key 主人公の移動
    //     入力　niti/key_fget res:work_m man_map_adrs
    //		   man_status hito_move_key
    //			   res_bg1_adrs man_bg1_adrs res_hit
    //		   speed_count speed_size_plus res_speed_count
    //			   jump_flag
    //     出力　work_m res:man_map_adrs
    //			   locate_dir_head vc_locate_dir
    //			   man_sinpu
    //			   d0-d7/a1-a2破壊
    public void move_by_key()
    {
        // Ignores input while a scroll step is still pending or a fade is running, so each tile
        // step finishes before the next begins.
        int ax = map_scrol_flag_v;
        ax |= map_scrol_flag_h;
        ax |= fade_now;
        if (ax != 0) return;

        if (Sys.fadeflg) return;
        // attribute_check_flag is set by bg_scrol_set on the final scroll step. Only then does the
        // tile just reached get its door, event and floor checks.
        if (jump_flag == 0)
        {
            if (attribute_check_flag == 0)
            {
                no_check_down_down();
            }
            else
            {
                check_down_town();
            }
        }
        else
        {
            // During a slide (jump_flag set), movement stops while the low nibble of
            // partydata[150] is nonzero. Otherwise the last direction is replayed at 4 steps of 4
            // pixels.
            ax = Work.partydata[150];
            ax &= 15;
            if (ax != 0) return;

            speed_count = 4;
            speed_size_plus = 4;
            speed_size_minus = -4;

            human_key = move_direction;
            no_check_down_down();
        }
    }

    //     no_check_down_down 主人公の移動
    //     入力　witch_d_d_m
    //		   niti/key_fget work_m man_map_adrs
    //		   man_status hito_move_key
    //		   res_bg1_adrs man_bg1_adrs res_hit
    //		   speed_count speed_size_plus res_speed_count
    //		   jump_flag
    //     出力　work_m man_map_adrs
    //		   locate_dir_head vc_locate_dir
    //		   man_sinpu
    //		   d0-d7/a1-a2破壊
    public void no_check_down_down()
    {
        // Nothing moves while an event is active. With no direction held on a vehicle, main_y bit
        // 0 toggles every 8 calls.
        if (ivent_sw != 0) return;

        if ((human_key & 15) == 0 && vehicle_flag != 0)
        {
            vehicle_count--;
            if (vehicle_count == 0)
            {
                vehicle_count = 8;
                main_y ^= 1;
            }
        }


        work_m[0] = man_map_adrs;

        // Horizontal bits 1 and 2 take priority, and vertical bits 4 and 8 are used only when no
        // horizontal key is held. Example: human_key 0x05 (right plus down) moves right only.
        int ax = human_key & 3;
        if (ax == 0)
        {
            ax = human_key & 12;
        } // ax = 方向(1-2-4-8 の組み合わせ)


        what_time = 0;
        get_key_atai = ax;
        work_q[0] = ax;
        // With no direction pressed, a dash counts down while the hero can move. When it reaches
        // 1, the dash ends and the window work is reset.
        if (ax == 0)
        {
            if (man_cant_move == 0 && dash_flag != 0)
            {
                dash_flag--;
                if (dash_flag == 1)
                {
                    dash_flag = 0;
                    init_window_work();
                }
            }
            // 方向が入力されていない場合(何もせず戻る)
            return;
        }

        // Each no_end_check pass uses up one direction bit. A slope tile can add a perpendicular
        // bit, which causes a second pass and a diagonal step.
        while (get_key_atai != 0)
        {
            no_end_check();
        } // 2進数で分けて始末


        // The candidate address in work_m[0] is tested. A block (work_p[0] nonzero) cancels the
        // pending scroll unless jump_flag is 16 or key bit 32 is held.
        work_a[0] = work_m[0];
        get_people_attribute();
        move_check_routine();

        if (jump_flag != 16 && (human_key & 32) == 0 && work_p[0] != 0)
        {
            map_scrol_flag_h = 0;
            map_scrol_flag_v = 0;
            scrol_sw_r = 0;
            scrol_sw_l = 0;
            scrol_sw_d = 0;
            scrol_sw_u = 0;
            if (dash_flag > 2)
            {
                dash_flag = 0;
                init_window_work();
            }
            return;
        }



        // The move is committed here. Bit 0x20 of attribute byte 2 at the old cell is cleared in
        // both maps, the hero's address advances, and the animation counters are set to half of
        // speed_count. work_l[1] is read before put_map_chara and passed on.
        if (dash_flag != 0 && dash_flag < 2) b_dash();
        map_tenkai_data[man_map_adrs + 2] &= 0xdf;
        map_tenkai_data2[man_map_adrs + 2] &= 0xdf;
        man_map_adrs = work_m[0];
        man_reg_counter[0] = speed_count / 2;
        man_reg_counter[1] = speed_count / 2;
        ax = work_l[1];
        put_map_chara();
        put_door_front_write(ax); // ax = work_l[1]
    }

    public void put_door_front_write(int atr)
    {
        // Only cells with EXEVT_put_hikari attribute bits are doors. Bit 0x80 marks a front door,
        // which door_sel_sa_saki opens.
        if ((atr & EXEVT_put_hikari) == 0) return;

        // 正面タイプの扉
        if ((atr & 0x80) != 0)
        {
            door_sel_sa_saki();
            return;
        }
        // 斜め下向きタイプの扉
        map_tenkai_data[man_map_adrs + 3]++;
        int ax = (map_tenkai_data[man_map_adrs + 1] & NEWIVENT_DEBUG) * 256
             + (map_tenkai_data[man_map_adrs + 0] & NEWIVENT_DEBUG) + 2;
        if ((ax & 16) != 0) ax += 16;
        Main.map.m_bg_map.DoorOpen(get_man_pos_x(), get_man_pos_y(), 1);

        map_tenkai_data[man_map_adrs + 0] = (byte)(ax & NEWIVENT_DEBUG);
        map_tenkai_data[man_map_adrs + 1] = (byte)(ax / 256);
        set_map_attributeXX(man_map_adrs);
        Main.map.Redraw();
    }


    //----------------------------------------------------------
    public void no_end_check()
    {
        // niti/key_fget re:work_m man_map_adrs man_status hito_move_key word_73b0a0
        //     出力　work_m man_status hito_move_key
        //			   map_suroll_flag_v map_suroll_flag_h map_suroll_num
        //			   d1-d2破壊
        if ((get_key_atai & 4) != 0)
        {
            // 下
            get_key_atai &= 3;
            map_scrol_add_v = speed_size_plus;
            map_scrol_add_v2 = speed_size_plus;
            work_m[0] += 0x100;
            work_m[0] &= 0x3fff;
            map_scrol_flag_v = speed_count;
            scrol_sw_d++;
            if (what_time == 0 && non_set_dir_flag == 0)
            {
                man_direction = 0;
            }
            move_direction = 4;
            // On a slope cell, meaning man_down_now[0] bit 8 is set, attribute bits 0xC0 equal
            // 0x80, and this direction's bit is set, a perpendicular key bit is added. Bit 0x10
            // chooses which one.
            if ((man_down_now[0] & 8) != 0 && ((man_down_now[2] & 0xC0) == 0x80) && (man_down_now[2] & 4) != 0)
            {
                if ((man_down_now[2] & 0x10) != 0)
                {
                    get_key_atai |= 2;
                }
                else
                {
                    get_key_atai |= 1;
                }
            }

        }
        else if ((get_key_atai & 8) != 0)
        {
            // 上
            get_key_atai &= 3;
            map_scrol_add_v = speed_size_minus;
            map_scrol_add_v2 = speed_size_minus;
            work_m[0] -= 0x100;
            work_m[0] &= 0x3fff;
            map_scrol_flag_v = speed_count;
            scrol_sw_u++;
            if (what_time == 0 && non_set_dir_flag == 0)
            {
                man_direction = 1;
            }
            move_direction = 8;
            if ((man_down_now[0] & 8) != 0 && ((man_down_now[2] & 0xC0) == 0x80) && (man_down_now[2] & 8) != 0)
            {
                if ((man_down_now[2] & 0x10) != 0)
                {
                    get_key_atai |= 1;
                }
                else
                {
                    get_key_atai |= 2;
                }
            }

        }
        else if ((get_key_atai & 2) != 0)
        {
            // 左
            get_key_atai &= 12;
            map_scrol_add_h = speed_size_minus;
            map_scrol_add_h2 = speed_size_minus;
            work_m[0] = work_m[0] & 0xff00 | ((work_m[0] - 4) & NEWIVENT_DEBUG);
            map_scrol_flag_h = speed_count;
            scrol_sw_l++;
            if (what_time == 0 && non_set_dir_flag == 0)
            {
                man_direction = 2;
            }
            move_direction = 2;
            if ((man_down_now[0] & 8) != 0 && ((man_down_now[2] & 0xC0) == 0x80) && (man_down_now[2] & 2) != 0)
            {
                if ((man_down_now[2] & 0x10) != 0)
                {
                    get_key_atai |= 4;
                }
                else
                {
                    get_key_atai |= 8;
                }
            }
        }
        else
        {
            // 右
            get_key_atai &= 12;
            map_scrol_add_h = speed_size_plus;
            map_scrol_add_h2 = speed_size_plus;
            work_m[0] = work_m[0] & 0xff00 | ((work_m[0] + 4) & NEWIVENT_DEBUG);
            map_scrol_flag_h = speed_count;
            scrol_sw_r++;
            if (what_time == 0 && non_set_dir_flag == 0)
            {
                man_direction = 3;
            }
            move_direction = 1;
            if ((man_down_now[0] & 8) != 0 && ((man_down_now[2] & 0xC0) == 0x80) && (man_down_now[2] & 1) != 0)
            {
                if ((man_down_now[2] & 0x10) != 0)
                {
                    get_key_atai |= 8;
                }
                else
                {
                    get_key_atai |= 4;
                }
            }

        }
        what_time++;
    }

    //     check_down_town ???
    //     入力　niti/key_fget 
    //			   res_map ivent_no
    //			   ivent_sw drama_ivent_flag
    //		   man_down_now
    //		   semi_no0_desp semi_no1_std work_b
    //		   man_status
    //		   vc_locate_dir vehicle_flag
    //			   gamen_async_time
    //			   move_direction
    //			   bai_man_mane_map bai_man_mane_bg1
    //		   speed_count speed_size_plus speed_size_minus jump_flag
    //		   window_rep window_poi after_effect_no half_battle_time
    //		   chest_key_get btable_flag2 difficulty
    //     出力　niti/key_fget work_m word_73b0a0 word_73b0a2 new_adrs work_h
    //			   input_work input_work_pep map_no map_no_off map_no_on map_cls
    //			   side_map_left side_map_up enroute 8x8bootupflag start_sanzan
    //			   locate_dir_head brat_locate_dir
    //			   semi_no0_desp semi_no1_std attribute_check_flag
    //			   trea_map trea_map_adrs res_map ivent_no ivent_sw drama_ivent_flag
    //			   now_speed_count now_speed_size_plus now_speed_size_minus jump_flag
    //			   no_green
    //			   作業変数
    //		d0-d7/a1破壊
    public void check_down_town()
    {
        // Runs once a step has finished. On foot, man_move_timing 85 (binary 01010101) makes
        // bg_scrol_set advance only on alternate frames while the low nibble of partydata[150] is
        // set.
        nagasare_flag = 0;
        if (vehicle_flag == 0)
        {
            if ((Work.partydata[150] & 15) != 0)
            {
                man_move_timing = 85;
            }
            else
            {
                man_move_timing = NEWIVENT_DEBUG;
            }
        }
        attribute_check_flag = 0;

        if (ivent_sw == 2)
        {
            // bmapで特定の乗り物に乗った時
            if (ivent_no[0] == 12 && ivent_no[1] == 2)
            {
                ivent_sw = 1;
                return;
            }
            // Boarding a vehicle: the collided person, or person 0 when syoutotu_people is the
            // marker, is marked with the NEWIVENT_DEBUG condition and its object data is copied to
            // the hero. vehicle_flag becomes 1-4. Example: ivent_no[1] = 2 gives vehicle_flag 3
            // and stores the object number in partydata[18].
            if (ivent_no[0] == 31 && ivent_no[1] < 4)
            {
                // 乗り物に乗る処理
                int ax = syoutotu_people;
                if (syoutotu_people == NEWIVENT_DEBUG) ax = 0;
                work_o[0] = ax;
                people[ax].people_condition = NEWIVENT_DEBUG;
                int d = people[ax].people_obj_put_type & NEWIVENT_CHECK_CONTENTS;
                d |= people[ax].people_obj_type;
                vehicle_obj_type = d;
                vehicle_obj_no = people[ax].people_obj_no;
                main_chara_tbl_adrs = people[ax].peo_c_tbl_adrs;
                man_add_sub_up = people[ax].peo_num_col_atr_up;
                man_add_sub_down = people[ax].peo_num_col_atr_down;

                work_o[0]++;
                reset_people_id(ax);
                vehicle_flag = ivent_no[1] + 1;
                d = ivent_no[1] * 5;
                Work.partydata[4 + d + 4] = vehicle_obj_no;
                work_a[0] = man_map_adrs;

                get_people_attribute();
                // Attribute bits 0xC0 are flipped unless they are zero: 0x40 becomes 0x80, 0x80
                // becomes 0x40, and 0xC0 becomes 0.
                d = work_l[0] & 192;
                if (d != 0) d ^= 0xC0;
                man_id = d;
                vehicle_count = 8;

                man_original_id = 32;

                set_mans_speed();
            }
            ivent_sw = 0;
        }

        // Bit 32 of man_down_now[1] marks the cell just left as a door position. Bit 128 picks
        // door_sel_sa, which closes a front door; otherwise no_door_sel closes a diagonal door.
        // Both paths end in no_change_sel.
        if ((man_down_now[1] & 32) != 0)
        {
            // ドア移動処理前位置
            if ((man_down_now[1] & 128) == 0)
            {
                no_door_sel();
                return;
            }
            door_sel_sa();
            return;
        }

        // Other transition cells need bit 8 in man_down_now[0] and attribute bits 193 equal to
        // EXEVT_put_gekkou. Such a cell gets the same +2 (+16) tile change as a diagonal door.
        if ((man_down_now[0] & 8) == 0 || ((man_down_now[2] & 193) != EXEVT_put_gekkou))
        {
            no_change_sel();
            return;
        }

        // こっから扉以外の移動イベント
        map_tenkai_data[now_map_adrs + 3]++;
        int ax2 = (map_tenkai_data[now_map_adrs + 1] & NEWIVENT_DEBUG) * 256
             + (map_tenkai_data[now_map_adrs + 0] & NEWIVENT_DEBUG) + 2;
        if ((ax2 & 16) != 0) ax2 += 16;

        map_tenkai_data[now_map_adrs + 0] = (byte)(ax2 & NEWIVENT_DEBUG);
        map_tenkai_data[now_map_adrs + 1] = (byte)(ax2 / 256);
        Main.map.Redraw();
        if (after_effect_no != NEWIVENT_DEBUG)
        {
            sound_effect(after_effect_no);
        }
        no_change_sel();
    }

    //		入力　d0.w:効果音の番号
    public void sound_effect(int no)
    {
        // Fills the three Work.sound slots (24, the effect number, 128) before velsatec_routine
        // processes them.
        Work.sound[0] = 24;
        Work.sound[1] = no;
        Work.sound[2] = 128;
        velsatec_routine();
    }


    //     出力　work_m semi_no0_desp semi_no1_std
    //			 men_status man_bg1_adrs man_map_adrs word_73b126
    //			   d0-d7/a1-a2破壊
    public void no_door_sel()
    {
        // Undoes the diagonal-door change: byte 3 goes down by one, 2 is subtracted from the tile
        // word, and 16 more when bit 4 is set. Example: 0x1220 becomes 0x121E, then 0x120E.
        map_tenkai_data[now_map_adrs + 3]--;

        int ax = (map_tenkai_data[now_map_adrs + 1] & NEWIVENT_DEBUG) * 256
             + (map_tenkai_data[now_map_adrs + 0] & NEWIVENT_DEBUG) - 2;
        if ((ax & 16) != 0) ax -= 16;
        map_tenkai_data[now_map_adrs + 0] = (byte)(ax & NEWIVENT_DEBUG);
        map_tenkai_data[now_map_adrs + 1] = (byte)(ax / 256);
        // For a result of 9440, the attribute is written directly with SetAttr. The grid
        // coordinates come from now_map_adrs / 4, split using EXEVT_put_hikari as the row width.
        if (ax == 9440)
        {
            int d7 = now_map_adrs / 4;
            int d6 = d7 % EXEVT_put_hikari;
            int d5 = d7 / EXEVT_put_hikari;
            int[] d4 = {EXEVT_put_hikari, 4, 0}; 
            Main.map.m_bg_map.SetAttr(d6, d5, d4);
        }
        else
        {
            set_map_attributeXX(now_map_adrs);
        }
        Main.map.Redraw();
        if (after_effect_no != NEWIVENT_DEBUG)
        {
            sound_effect(after_effect_no);
        }

        no_change_sel();

    }

    //     入力　niti/key_fget map_tile_info_70278
    //     出力　semi_no0_desp work_m semi_no1_std
    //		   face_mess_adrs if_* word_476c0 swata_hydr_num
    //		   sc_bg1_adrs_*
    //		   map_area_bg1_num map_area_bg1_num_y
    //		   now_locate_dir trea_map_bg1_n trea_map_bg1_j
    //		   man_bg1_adrs man_status default_* tabe_map_no
    //		   map_no_off map_no_on
    //		   bgm_twinkle_mark bgm_twinkle_mark_jou
    //		   men_status man_bg1_adrs now_attr_ura_adrs now_attr_omote_adrs
    //		   now_map_adrs move_check_s_* btable_flag2
    //		   難易度
    //		   jyoutai_work_*
    //		   bai_auto bai_tyakusyu
    //		   d0-d4/a0-a3破壊
    public void no_change_sel()
    {
        // Samples the attributes of the hero's current cell into man_down_now[0..2] and
        // now_map_adrs. The next check_down_town, no_end_check and put_door_front_write calls read
        // these values.
        int d7;
        int[] d6 = {4, 8, 2, 1};
        work_a[0] = man_map_adrs;
        now_map_adrs = man_map_adrs;
        get_people_attribute();
        man_down_now[0] = work_l[0];
        man_down_now[1] = work_l[1];
        now_bg1_adrs = sc_bg1_adrs_u_l;
        man_down_now[2] = work_l[2];

        // When a cell carries event bits, ivent_count fills work_b. An event starts when skipping
        // is off, ivent_sw is not 3, and the low part is below 32. The low part becomes
        // ivent_no[0] and the high byte becomes ivent_no[1].
        if ((map_tenkai_data[work_a[0] + 2] & EXEVT_put_hikari) != 0)
        {
            ivent_count();
            if (!jmpEventSkip && ivent_sw != 3 && (work_b[0] & NEWIVENT_DEBUG) < 32)
            {
                ivent_sw = 1;
                ivent_people = NEWIVENT_DEBUG;
                ivent_no[0] = work_b[0] & NEWIVENT_DEBUG;
                ivent_no[1] = work_b[0] / 256;
                Debug.Log("event " + Convert.ToString(ivent_no[0] * 256 + ivent_no[1], 16));
            }
        }
        // ivent_sw 3 and jmpEventSkip each suppress just one trigger and are reset here.
        if (ivent_sw == 3) ivent_sw = 0;
        if (jmpEventSkip) jmpEventSkip = false;

        if ((man_down_now[0] & 8) != 0)
        {
            // 道床処理
            if ((man_down_now[2] & 192) == EXEVT_put_hikari)
            {
                // 滑走路の処理
                nagasare_flag = 1;
                // Conveyor floor: bits 2-3 pick the forced key from {4,8,2,1} (down, up, left,
                // right), and bits 4-5 pick the speed. Example: bits 2-3 equal to 2 force key 2,
                // which is left.
                d7 = (man_down_now[2] >> 2) & 3;
                human_key = d6[d7];
                d7 = (man_down_now[2] >> 4) & 3;
                set_mans_speed_once(d7);
            }
            else if ((man_down_now[2] & 192) == 192)
            {
                // 氷上の処理
                if ((man_down_now[2] & 8) != 0)
                {
                    // Ice floor: bit 8 keeps sliding in move_direction. Bits 4 and 32 set
                    // jump_flag 16 at 4x4 or 8x2 steps. Both speeds cover 16 pixels, and jump_flag
                    // 16 bypasses the block cancel in no_check_down_down.
                    nagasare_flag = 1;
                    human_key = move_direction;
                }
                else if ((man_down_now[2] & 4) != 0 && speed_count == 4)
                {
                    speed_count = 4;
                    speed_size_plus = 4;
                    speed_size_minus = -4;
                    jump_flag = 16;

                    nagasare_flag = 1;
                    human_key = move_direction;
                }
                else if ((man_down_now[2] & 32) != 0)
                {
                    speed_count = 8;
                    speed_size_plus = 2;
                    speed_size_minus = -2;
                    jump_flag = 16;

                    nagasare_flag = 1;
                    human_key = move_direction;
                }
            }
        }

        if (black_out / 256 != 0)
        {
            // グリーンアウトの処理
            work_a[0] = man_map_adrs;
            // While the high byte of black_out is nonzero, the blackout effect fires when bit 128
            // of the cell's attribute byte differs from man_black_flag.
            d7 = map_tenkai_data[work_a[0] + 2] & NEWIVENT_DEBUG;
            d7 ^= man_black_flag;
            d7 &= 128;
            if (d7 != 0)
            {
                Debug.Log("blackout " + d7);
                set_black_out_work2();
                exdemo_proc_set(1);
            }
        }
        // Goes straight back into movement so that a forced conveyor or ice key acts in the same
        // frame.
        no_check_down_down();
    }

    //     入力　niti/key_fget word_73b118 word_73b11a re:work_m input_work input_work_pep
    //     出力　map_tenkai_data semi_no0_desp work_m semi_no1_std
    //			   map_no_off word_73b114 word_73b116 bg1_tenkai_flag
    //			   sc_no1 no_scroll_flag
    //			   man_anime
    //			   demo_next_adrs demo_log_null demo_log_bottom
    //			   d0-d7/a1-a2破壊
    public void door_sel_sa()
    {
        // Closes a 3x2 front door whose top-left cell is one column left and one row up from
        // now_map_adrs, with columns wrapping within the row. Each word loses bit 0x2000, drops by
        // 12 (and 16 more if bit 4 is set), and byte 3 drops by 6. Example: 0x1020 becomes 0x1014,
        // then 0x1004.
        int d7, d6, d5;
        int d4 = now_map_adrs;
        d5 = d4 - 4 & NEWIVENT_DEBUG;
        d4 = d4 - 256 & 0xFF00 | d5;
        work_a[0] = 8192;
        for (d7 = 0; d7 < 2; d7++)
        {
            int d3 = d4;
            for (d6 = 0; d6 < 3; d6++)
            {
                d5 = (map_tenkai_data[d4 + 1] & NEWIVENT_DEBUG) * 256 + (map_tenkai_data[d4 + 0] & NEWIVENT_DEBUG);
                d5 &= 57343; // 0xdfff

                d5 -= 12;
                if ((d5 & 16) != 0) d5 -= 16;
                // The first row gets bit 0x2000 (8192) put back. The second row gets
                // partydata[816] * 256, which restores the bit door_sel_sa_saki saved.
                d5 |= work_a[0];

                map_tenkai_data[d4 + 0] = (byte)(d5 & NEWIVENT_DEBUG);
                map_tenkai_data[d4 + 1] = (byte)(d5 / 256);
                map_tenkai_data[d4 + 3] -= 6;
                set_map_attributeXX(d4);
                d5 = d4 + 4 & NEWIVENT_DEBUG;
                d4 = d4 & 0xFF00 | d5;
            }
            work_a[0] = Work.partydata[816] * 256;
            d4 = d3 + 256;
        }
        Main.map.Redraw();
        sound_effect(check_door_effect());
        Main.map.m_bg_map.DoorOpen(get_man_pos_x(), get_man_pos_y(), 0);
        no_change_sel();

    }


    //     入力　niti/key_fget word_73b118 word_73b11a
    //		   input_work input_work_pep work_m map_tenkai_data
    //     出力　map_tenkai_data semi_no0_desp work_m semi_no1_std
    //			   map_no_off word_73b114 word_73b116 bg1_tenkai_flag
    //			   sc_no1 no_scroll_flag
    //			   man_anime
    //			   demo_next_adrs demo_log_null demo_log_bottom
    //			   d0-d7/a1-a2破壊
    public void door_sel_sa_saki()
    {
        // Opens the same 3x2 block around man_map_adrs by adding 12 (and 16 more if bit 4 is set)
        // and raising byte 3 by 6. Example: 0x1004 becomes 0x1010, then 0x1020.
        int d7, d6, d5;
        int d4 = man_map_adrs;
        d5 = d4 - 4 & NEWIVENT_DEBUG;
        d4 = d4 - 256 & 0xFF00 | d5;
        // Saves bit 32 of the high byte of the second row's first cell, which is bit 0x2000 of its
        // word. door_sel_sa uses it to restore that row.
        Work.partydata[816] = map_tenkai_data[d4 + 257] & 32;
        for (d7 = 0; d7 < 2; d7++)
        {
            int d3 = d4;
            for (d6 = 0; d6 < 3; d6++)
            {
                d5 = (map_tenkai_data[d4 + 1] & NEWIVENT_DEBUG) * 256 + (map_tenkai_data[d4 + 0] & NEWIVENT_DEBUG);
                d5 &= 57343; // 0xdfff

                d5 += 12;
                if ((d5 & 16) != 0) d5 += 16;

                map_tenkai_data[d4 + 0] = (byte)(d5 & NEWIVENT_DEBUG);
                map_tenkai_data[d4 + 1] = (byte)(d5 / 256);
                map_tenkai_data[d4 + 3] += 6;
                set_map_attributeXX(d4);
                d5 = d4 + 4 & NEWIVENT_DEBUG;
                d4 = d4 & 0xFF00 | d5;
            }
            d4 = d3 + 256;
        }
        Main.map.m_bg_map.DoorOpen(get_man_pos_x(), get_man_pos_y(), 1);
        Main.map.Redraw();
        sound_effect(check_door_effect());
    }


    //     入力　bai_game_flag bai_std bai_1_atari
    //     出力　after_effect_no
    //		   d4-d7破壊
    private int check_door_effect()
    {
        // Converts the pixel position to tile column and row (0-63). The five listed map and tile
        // pairs use door_open_sound; all others use door_effect_no.
        int d7 = (gamen_x + main_x) / 16;
        d7 &= 63;
        int d6 = (gamen_y + main_y) / 16;
        d6 &= 63;

        if ((Main.map.mapno == 279 && d7 == 17 && d6 == 23)
           || (Main.map.mapno == 280 && d7 == 17 && d6 == 22)
           || (Main.map.mapno == 280 && d7 == 3 && d6 == 22)
           || (Main.map.mapno == 341 && d7 == 15 && d6 == 35)
           || (Main.map.mapno == 274 && d7 == 7 && d6 == 24)
        )
        {
            return door_open_sound;
        }
        return door_effect_no;
    }


    //     冒険時の雲関連処理
    //	入力
    //	出力
    public void bg_scrol_set()
    {
        if (fade_now != 0) return;

        // Cloud layer and snow offsets advance by cloud_speed each frame and wrap at 1024.
        if (bg2_cloud_flag != 0)
        {
            map_scrol_h2 += cloud_speed;
            map_scrol_h2 &= 1023;
            snow_pos += cloud_speed;
            snow_pos &= 1023;
        }
        // man_move_timing is rotated right as an 8-bit pattern, and a step happens only when the
        // bit shifted out is 1. Example: 85 acts on alternate frames.
        int al = man_move_timing & 1;
        man_move_timing >>= 1;

        if (al != 0) man_move_timing |= 128;

        if (al == 0) return;

        int ah = map_scrol_flag_v;
        ah |= map_scrol_flag_h;
        if (ah == 0) return;

        // A combined count of 1 means this is the last step of the tile. The flag set here makes
        // the next move_by_key run the tile checks.
        if (ah == 1)
        {
            attribute_check_flag = 1;
        }

        man_reg_counter[0]--;
        if (man_reg_counter[0] == 0)
        {
            // Walking animation advances every man_reg_counter[1] steps, but not while the hero is
            // being carried.
            if (nagasare_flag == 0) man_anime++;
            man_reg_counter[0] = man_reg_counter[1];
        }

        if (map_scrol_flag_v != 0)
        {
            map_scrol_flag_v--;
            gamen_y = gamen_y + map_scrol_add_v & 1023;
            map_scrol_v += map_scrol_add_v;
            bg_gamen_y += map_scrol_add_v;
            // With flag 0x77 and a step divisible by 4, layer 2 moves three quarters as far (4
            // becomes 3, -4 becomes -3). Otherwise map_scrol_flag_v2 acts as a rotating 8-bit
            // pattern that gates full steps.
            if (map_scrol_flag_v2 == 0x77 && map_scrol_add_v2 % 4 == 0)
            {
                map_scrol_v2 += map_scrol_add_v2 * 3 / 4;
            }
            else
            {
                ah = map_scrol_flag_v2 & 1;
                map_scrol_flag_v2 >>= 1;
                if (ah != 0)
                {
                    map_scrol_flag_v2 |= 128;
                    map_scrol_v2 += map_scrol_add_v2;
                }
            }
        }

        if (map_scrol_flag_h != 0)
        {
            gamen_x = gamen_x + map_scrol_add_h & 1023;
            map_scrol_h += map_scrol_add_h;
            map_scrol_flag_h--;
            bg_gamen_x += map_scrol_add_h;
            if (map_scrol_flag_h2 == 0x77 && map_scrol_add_h2 % 4 == 0)
            {
                map_scrol_h2 += map_scrol_add_h2 * 3 / 4;
            }
            else
            {
                ah = map_scrol_flag_h2 & 1;
                map_scrol_flag_h2 >>= 1;
                if (ah != 0)
                {
                    map_scrol_flag_h2 |= 128;
                    map_scrol_h2 += map_scrol_add_h2;
                }
            }
        }
    }


    //     主人公の移動の速度調整
    //	入力　d0.b:主人公（プレイヤー含む）の行動入力
    //		  niti/scroll_section map_scrol_flag speed_count speed_size_m speed_size_plus speed_size_minus
    //	出力　speed_count speed_size_m speed_size_plus speed_size_minus
    //		  d0/a1-a2破壊
    public void change_speed()
    {
        // Speed only changes between steps. Holding key bit 128 without baisoku_flag starts a dash
        // (dash_flag 1) and uses 4 steps of 4.
        int d0 = map_scrol_flag_v;
        d0 |= map_scrol_flag_h;

        if(d0 != 0) return;

        if ((human_key & 128) == 0)
        {
            // Without the dash key, a slide keeps its own speed. With the dash key and
            // baisoku_flag set, the code falls through to the normal speed below.
            if (jump_flag != 0) return;
        }
        else if (baisoku_flag == 0)
        {
            if (dash_circle_flag == 0 && dash_flag == 0)
            {
                dash_flag = 1;
            }
            speed_count = 4;
            speed_size_plus = 4;
            speed_size_minus = -4;
            return;
        }

        // Ending a dash resets the window work. Then the now_speed values chosen by set_mans_speed
        // are restored.
        if(dash_flag != 0)
        {
            dash_flag = 0;
            init_window_work();
        }
        speed_count = now_speed_count;
        speed_size_plus = now_speed_size_plus;
        speed_size_minus = now_speed_size_minus;
    }


    //     主人公受け渡し時のフラグ設定
    //		   input_work_stan
    //	出力　man_move_timing now_speed_count
    //		  now_speed_size_plus now_speed_size_minus
    public void set_mans_speed()
    {
        // On foot the hero moves 8 steps of 2 pixels. The low nibble of partydata[150] halves the
        // frame rate through timing 85. A vehicle uses 4 steps of 4 at the full rate.
        man_move_timing = NEWIVENT_DEBUG;
        now_speed_count = 8;
        now_speed_size_plus = 2;
        now_speed_size_minus = -2;
        if (vehicle_flag == 0 && (Work.partydata[150] & 15) != 0)
        {
            man_move_timing = 85;
        }
        if (vehicle_flag != 0)
        {
            man_move_timing = NEWIVENT_DEBUG;
            now_speed_count = 4;
            now_speed_size_plus = 4;
            now_speed_size_minus = -4;
        }
    }
}
