/*
 * Sets up monster sprites from the battle's monster box, plays a staged boss entrance, and runs
 * battle effect scripts frame by frame. action picks an effect number and hands it to prosece. On
 * its first call prosece copies that effect's script header from efe_anm into 15-int slots of
 * pro_adr, and on every call it advances them through pro_com_loop and pro_com_loop0. The step
 * counter proc[procstg][0] is shared by boss_put and prosece, so each must be polled once per
 * frame until it returns 1.
 */
using System;
using UnityEngine;

public partial class Effect
{
  private void mon_data_trn()
  {
    Sys.memset(this.mon_put_data, 255, 80);
    Sys.memset(this.m_pat_no, 255, 10);
    // When either of the two low bits of special_bat is set, setup stops here and no monster slots
    // are filled.
    if ((this.special_bat & 3) != 0)
    {
      return;
    }
    // mbox[0] is the monster count, and each monster has 5 entries starting at mbox[1].
    // mon_put_data gives each monster 8 ints. For monster 1, mbox[7] goes to slot 12, mbox[9] to
    // slot 8 and mbox[10] to slot 9.
    for (int index1 = 0; index1 < Main.battle.mbox[0]; ++index1)
    {
      this.m_pat_no[index1] = 0;
      this.mon_put_data[index1 * 8 + 4] = Main.battle.mbox[index1 * 5 + 1 + 1];
      this.mon_put_data[index1 * 8] = Main.battle.mbox[index1 * 5 + 1 + 3];
      this.mon_put_data[index1 * 8 + 1] = Main.battle.mbox[index1 * 5 + 1 + 4];
      int index2 = this.mon_put_data[index1 * 8 + 4];
      // Data.mon_size holds a width and height pair per monster type, so type 3 reads entries 6
      // and 7.
      this.mon_put_data[index1 * 8 + 2] = Data.mon_size[index2 * 2] & 255;
      this.mon_put_data[index1 * 8 + 3] = Data.mon_size[index2 * 2 + 1] & 255;
      this.mon_put_data[index1 * 8 + 7] = 0;
      // Any earlier Monster in this slot is terminated before it is replaced, so reloading a
      // battle does not leave old instances live.
      if (this.m_monster[index1] != null)
      {
        this.m_monster[index1].Term();
      }
      this.m_monster[index1] = new Monster();
      // Load is passed the type index plus one.
      this.m_monster[index1].Load(index2 + 1);
      this.m_monster[index1].SetSize(this.mon_put_data[index1 * 8 + 2], this.mon_put_data[index1 * 8 + 3]);
      // Each sprite starts off-screen at (-1000, -1000) until drawing code moves it.
      this.m_monster[index1].SetPos(-1000, -1000);
    }
    Sys.memset(this.mon_no, ushort.MaxValue, 4);
  }

  private void mon_revival_scr()
  {
  }

  private void boss_pal()
  {
  }

  private void boss_make()
  {
    this.m_sta[10] = 0;
    this.m_sta[11] = 0;
    // Fills slot 0 of mon_put_data directly with fixed values instead of reading mbox and
    // mon_size, and sets bit 0 of boss_put_flg.
    this.mon_put_data[4] = 1;
    this.mon_put_data[0] = -6;
    this.mon_put_data[1] = 1;
    this.mon_put_data[2] = 20;
    this.mon_put_data[3] = 25;
    this.mon_put_data[6] = 0;
    this.boss_put_flg |= 1;
    int index = 0;
    this.m_monster[index] = new Monster();
    this.m_monster[index].Load(308);
    this.m_monster[index].SetSize(this.mon_put_data[index * 8 + 2], this.mon_put_data[index * 8 + 3]);
    this.m_monster[index].SetPos(-1000, -1000);
    this.m_monster[index].m_offset_y = -40;
    Main.map.m_bg_map.Term();
  }

  private int boss_put()
  {
    // A step machine driven by proc[procstg][0], called once per frame. Step 0 sets the overlay
    // alpha to 255, plays a sound and queues the boss's next two animations.
    if (this.proc[this.procstg][0] == 0)
    {
      ++this.proc[this.procstg][0];
      this.proc[this.procstg][1] = byte.MaxValue;
      this.sound_call(196);
      this.m_monster[0].AddNextAnim(this.m_monster[0].m_cur_anim_idx + 1);
      this.m_monster[0].AddNextAnim(this.m_monster[0].m_cur_anim_idx + 2);
    }
    else if (this.proc[this.procstg][0] == 1)
    {
      // The alpha drops by 38 per call: 255, 217, ... 27, then -11, so after 7 calls it reaches
      // step 2 with a 14-call hold.
      this.proc[this.procstg][1] -= 38;
      if (this.proc[this.procstg][1] <= 0)
      {
        ++this.proc[this.procstg][0];
        this.proc[this.procstg][1] = 14;
      }
      this.kagenzan_direct = 1;
      this.kagenzan_direct_col[0] = 255;
      this.kagenzan_direct_col[1] = 255;
      this.kagenzan_direct_col[2] = 255;
      this.kagenzan_direct_col[3] = this.proc[this.procstg][1];
    }
    else if (this.proc[this.procstg][0] == 2)
    {
      --this.proc[this.procstg][1];
      if (this.proc[this.procstg][1] <= 0)
      {
        ++this.proc[this.procstg][0];
        this.proc[this.procstg][1] = 255;
        this.sound_call(196);
      }
    }
    else if (this.proc[this.procstg][0] == 3)
    {
      this.proc[this.procstg][1] -= 38;
      if (this.proc[this.procstg][1] <= 0)
      {
        ++this.proc[this.procstg][0];
        this.proc[this.procstg][1] = 255;
        this.sound_call(196);
      }
      this.kagenzan_direct_col[3] = this.proc[this.procstg][1];
    }
    else if (this.proc[this.procstg][0] == 4)
    {
      // After the third fade, the overlay is turned off by setting kagenzan_direct to -1, and the
      // machine jumps to step 10.
      this.proc[this.procstg][1] -= 38;
      if (this.proc[this.procstg][1] <= 0)
      {
        this.kagenzan_direct = -1;
        this.proc[this.procstg][0] = 10;
        this.sound_call(55);
      }
      this.kagenzan_direct_col[3] = this.proc[this.procstg][1];
    }
    else
    {
      if (this.proc[this.procstg][0] == 10)
      {
        int boss_put_flg = this.boss_put_flg;
        // Keeps bits 0-3, 5 and 7 of boss_act (mask 175) and swaps bits 4 and 6. For example,
        // boss_act 16 gives 64, and boss_act 64 gives 16.
        this.boss_put_flg = Main.battle.boss_act & 175;
        this.boss_put_flg |= (Main.battle.boss_act & 16) << 2;
        this.boss_put_flg |= (Main.battle.boss_act & 64) >> 2;
        this.boss_put_flg2 = -1;
        // boss_put_flg2 becomes the lowest bit that differs between the old and new flags, or -1
        // if none changed.
        for (int index = 0; index < 8; ++index)
        {
          if ((boss_put_flg & 1 << index) != (this.boss_put_flg & 1 << index))
          {
            this.boss_put_flg2 = index;
            break;
          }
        }
        this.proc[this.procstg][0] = 30;
      }
      else if (this.proc[this.procstg][0] == 20)
      {
        // Acts on every second call. It decrements boss_put_flg3 and redraws the changed part's
        // image onto img_g[1] over a green background, which is later made transparent.
        ++this.proc[this.procstg][1];
        if (this.proc[this.procstg][1] % 2 == 0)
        {
          --this.boss_put_flg3;
          if (this.boss_put_flg3 >= 0)
          {
            Sys.setDisplay(Sys.img_g[1]);
            Sys.setColor(0, 255, 0);
            Sys.fillRect(0, 0, 240, 240);
            Sys.img_g[1].drawImage(this.monsterimg[this.boss_put_flg2].img, 0, 0);
            // boss_put_flg3 picks a 64-pixel column in file 193, and that 64x64 piece is tiled 4
            // by 4 over the 256x256 area.
            int num3 = this.boss_put_flg3 * 64;
            for (int dx1_1 = 0; dx1_1 < 16; ++dx1_1)
              Sys.cur_disp.drawImage(Sys.file[193].img, (dx1_1 & 3) * 64, dx1_1 / 4 * 64, num3, 0, 64, 64);
            Sys.setDisplay();
            Sys.img[1].setTransparentColor(DGraphics.getColorOfRGB(0, 255, 0));
            Sys.img[1].setTransparentEnabled(true);
          }
          else
          {
            this.proc[this.procstg][0] = 30;
            this.boss_put_flg2 = -1;
          }
        }
      }
      else if (this.proc[this.procstg][0] == 30 && this.m_monster[0].m_next_anim.Count == 0)
        return 1;
    }
    return 0;
  }

  private void boss_opt_tenkai()
  {
  }

  private void prs_mask()
  {
  }

  private void cgx_mask_bg2_buf()
  {
  }

  private void bg2_buf_mask()
  {
  }

  private void bg1_flash()
  {
  }

  private int action()
  {
    // An effect code of 255 in mbox[5] means there is no effect, so 1 (done) is returned at once.
    if (Main.battle.mbox[5] == 255)
      return 1;
    // The offset depends on the battle tag: 0 for tags 1 and 7, 215 for tag 2, and 301 otherwise.
    // For example, code 10 with tag 2 gives effect 225.
    int num = Main.battle.tag != 1 ? (Main.battle.tag != 7 ? (Main.battle.tag != 2 ? 301 : 215) : 0) : 0;
    return this.prosece(Main.battle.mbox[5] + num);
  }

  private int prosece(int no)
  {
    this.effectno = no;
    // efe_anm starts with a table of 2-byte script addresses indexed by effect number.
    int adr = Sys.getWord(this.efe_anm, no * 2);
    if (this.proc[this.procstg][0] == 0)
    {
      Debug.Log((object) ("effectno=" + (object) this.effectno));
      this.m_effect_frame = 0;
      this.oamsub_0aah();
      this.ts_wor = 19;
      this.coldata_wor = 224;
      this.cgswsel_wor = 0;
      this.cgaddsub_wor = 0;
      this.cenrep_x = 0;
      this.cenrep_y = 0;
      this.proll_bit = 0;
      this.bg3_shift_x = 0;
      this.bg3_h = 0;
      this.bg3_v = 0;
      this.cri_wor = 0;
      this.cirprs = 0;
      this.mcls_typ = 0;
      this.motion_bit = 0;
      this.yout_adr = 240;
      // At adr is a count byte, followed by 8 bytes per process: a 2-byte word and six single
      // bytes. For a count of 2, the entries sit at adr+1 and adr+9.
      int index1 = this.efe_anm[adr] & 255;
      int num1;
      this.pro_lp = num1 = index1;
      this.pro_c = num1;
      int num2 = adr + 1;
      for (int index2 = 0; index2 < this.pro_c; ++index2)
      {
        // Slot layout: 0 holds the script word, 2-7 hold the header bytes, 8-13 are zeroed working
        // values, and 14 holds the current mbox[0].
        this.pro_adr[index2 * 15 + 14] = Main.battle.mbox[0];
        this.pro_adr[index2 * 15] = Sys.getWord(this.efe_anm, num2);
        int num3 = num2 + 2;
        this.pro_adr[index2 * 15 + 2] = this.efe_anm[num3] & 255;
        int num4 = num3 + 1;
        this.pro_adr[index2 * 15 + 3] = this.efe_anm[num4] & 255;
        int num5 = num4 + 1;
        this.pro_adr[index2 * 15 + 4] = this.efe_anm[num5] & 255;
        int num6 = num5 + 1;
        this.pro_adr[index2 * 15 + 5] = this.efe_anm[num6] & 255;
        int num7 = num6 + 1;
        this.pro_adr[index2 * 15 + 6] = this.efe_anm[num7] & 255;
        int num9 = num7 + 1;
        this.pro_adr[index2 * 15 + 7] = this.efe_anm[num9] & 255;
        num2 = num9 + 1;
        this.pro_adr[index2 * 15 + 8] = 0;
        this.pro_adr[index2 * 15 + 9] = 0;
        this.pro_adr[index2 * 15 + 10] = 0;
        this.pro_adr[index2 * 15 + 11] = 0;
        this.pro_adr[index2 * 15 + 12] = 0;
        this.pro_adr[index2 * 15 + 13] = 0;
      }
      this.dam_pro_make();
      this.pro_mode = 0;
      this.animspeed = 2;
      this.procinit(this.procstg + 1);
      // Setting step 10 makes later calls skip this setup and only advance the scripts.
      this.proc[this.procstg][0] = 10;
    }
    int num8 = this.pro_com_loop();
    // animspeed ends as 1 only when pro_mode bit 0 is set and lastdemo is nonzero. Every other
    // path leaves it at 2.
    if ((this.pro_mode & 1) != 0)
    {
      this.animspeed = 2;
      if (this.lastdemo != 0)
        this.animspeed = 1;
    }
    else if (this.animspeed == 2 && this.animspeed <= num8)
      this.animspeed = 2;
    else
      this.animspeed = 2;
    this.pro_all_stop_check();
    // A nonzero tmp_a means the effect is still running. The frame is drawn and 0 is returned.
    if (this.tmp_a != 0)
    {
      this.palet_roll();
      this.pl_no = Main.battle.mbox[0];
      this.obj_make();
      this.pla_make();
      this.pla_sort();
      if (Main.battle.tag == 6)
        this.stanime_init();
      this.obj_put();
      this.kagenzan();
      if (this.bgmswi != 1)
      {
        Main.menu.menu_type = 3;
        Main.menu.init();
        // Spins until the menu's sync returns 0.
        while (Main.menu.sync() != 0)
          ;
      }
      return 0;
    }
    // Finished: screen and register state is reset and 1 is returned.
    if (Main.battle.tag != 6)
      this.oam_clear_2();
    this.obj_put();
    this.scr3_buf_clear(0);
    this.pla_top_cls();
    this.pl_hv_set();
    this.lamp_clear();
    Work.io[Work.IO_BGMODE] = 9;
    Work.io[Work.IO_TM] = 23;
    Work.io[Work.IO_COLDATA] = 224;
    this.yout_adr = 240;
    this.cenrep_x = 0;
    this.cenrep_y = 0;
    if ((this.special_bat & 4) != 0)
      this.bg2_kagenzan();
    else
      Work.io[Work.IO_CGSWSEL] = Work.io[Work.IO_CGADDSUB] = 0;
    this.scr3_mask = -1;
    return 1;
  }

  private int pro_com_loop()
  {
    // Runs up to animspeed passes per frame. Each pass steps the process slots first, then the
    // damage slots, with pd_chk telling the two apart.
    ++this.m_effect_frame;
    if (Effect.EFEDBG && Sys.checkKey(0, 2))
      Debug.Log((object) ("effect -------------- " + (object) this.animspeed));
    int index1 = 0;
    for (; index1 < this.animspeed; ++index1)
    {
      this.pro_stop = 0;
      this.pro_stop2 = 0;
      this.pl_no = Main.battle.mbox[0];
      this.pd_chk = 0;
      int index2 = 0;
      while (index2 < this.pro_c)
      {
        // A nonnegative pro_stop_all limits stepping to one slot, where process slots use their
        // index and damage slots use index + 256. The index advances only when pro_com_loop0
        // returns nonzero, so a slot returning 0 runs again in the same pass.
        if (this.pro_stop_all >= 0 && this.pro_stop_all != index2)
          ++index2;
        else if (this.pro_com_loop0(this.pro_adr, index2 * 15) != 0)
          ++index2;
      }
      this.pd_chk = 1;
      int index3 = 0;
      while (index3 < this.dam_c)
      {
        if (this.pro_stop_all >= 0 && this.pro_stop_all != index3 + 256)
          ++index3;
        else if (this.pro_com_loop0(this.dam_adr, index3 * 15) != 0)
          ++index3;
      }
      // A set pro_stop ends the frame early, and the number of passes done is returned.
      if (this.pro_stop != 0)
        return index1 + 1;
    }
    return index1;
  }

  private int pro_com_loop0(int[] tbl, int tblofs)
  {
    // With EFEDBG set, the command's script offset is recorded before stepping. When the debug key
    // is held and the result is not 2, it is logged with its debugval argument bytes, slot 9, and
    // slot 2 in hex.
    if (Effect.EFEDBG)
    {
      this.debugtype = 0;
      this.debugval = 0;
      this.debugstr[0] = "null";
      this.debugstr[1] = string.Empty;
      this.debugofs = tbl[tblofs];
    }
    int num = this.pro_com_loop_sub(tbl, tblofs);
    if (Effect.EFEDBG && Sys.checkKey(0, 2) && num != 2)
    {
      Debug.Log((object) (" : " + this.debugstr[0]));
      for (int index = 0; index < this.debugval; ++index)
        Debug.Log((object) (" " + (object) (this.efe_anm[this.debugofs + index + 1] & 255)));
      Debug.Log((object) (" " + this.debugstr[1] + " " + (object) tbl[tblofs + 9] + " " + System.Convert.ToString(tbl[tblofs + 2], 16) + "\n"));
    }
    return num;
  }
}
