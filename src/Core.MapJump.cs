/*
 * Handles in-map events, chained tile-rewrite animations driven by the `Data.ren_anm` script,
 * table-driven tile restoration and map jumps. Map cells are 4 bytes each, 64 per row, so cell
 * (x,y) sits at (y*64+x)*4. A jump starts at `map_jump_set`, which fills `work_b[0]` (position
 * word, direction in bits 12-13, fade in bit 15) and `work_c[0]` (packed y*256+x). `jump_by_work`
 * then writes them to `Work.partydata`, and `jump_here_on` raises `mapchgflg`. `map_jump_set_sub`
 * saves the departure position in `partydata[680]` and `[682]`, which the `its_return_type*`
 * methods read back through `set_ve_and_pos`.
 */
using System;

public partial class Core
{
  /// <summary>
  /// Linear search of the first `eventcnt` event addresses for `work_a[0]`. On a hit it copies the
  /// matching `eventtbl` entry into `work_b[0]` and returns the index; otherwise it stores
  /// `NEWIVENT_DEBUG` and returns -1.
  /// </summary>
  private int ivent_count ()
  {
    for (int index = 0; index < Main.map.maptbl.eventcnt; ++index)
    {
      if (this.map_ivent_adrs[index] == this.work_a[0])
      {
        this.work_b[0] = Main.map.maptbl.eventtbl[index];
        return index;
      }
    }
    this.work_b[0] = Core.NEWIVENT_DEBUG;
    return -1;
  }

  public void set_ivent_to_adrs_work ()
  {
    if (Main.map.m_bg_map.m_event != null)
    {
      int count = 0;
      if (Main.map.m_bg_map.m_event != null)
      {
        foreach (BgMap.MapEvent mapEvent in Main.map.m_bg_map.m_event)
        {
          // Example: event at x=3, y=2 gives (2*64+3)*4 = 524. Bit 64 of cell byte 2 marks the
          // cell as holding an event.
          int adrs = (mapEvent.m_y * 64 + mapEvent.m_x) * 4;
          this.map_ivent_adrs[count++] = adrs;
          this.map_tenkai_data[adrs + 2] |= (byte) 64;
        }
      }
      // 65535 terminates the list for readers of `map_ivent_adrs`.
      this.map_ivent_adrs[count] = 65535;
    }
    else
    {
      int count = 0;
      // Without an event list, all 4096 cells (indices 0..16380 in steps of 4) are scanned for the
      // event bit set earlier.
      for (int index = 0; index < 16382; index += 4)
      {
        if ((this.map_tenkai_data[index + 2] & 64) != 0)
          this.map_ivent_adrs[count++] = index;
      }
      this.map_ivent_adrs[count] = 65535;
    }
  }

  public void set_mans_speed_once (int spd)
  {
    // `man_speed_tbl` holds 4 bytes per speed: timing, count, plus size, minus size.
    this.speed_size_plus = Core.man_speed_tbl[spd * 4 + 2];
    this.speed_size_minus = Core.man_speed_tbl[spd * 4 + 3];
    this.speed_count = Core.man_speed_tbl[spd * 4 + 1];
    this.man_move_timing = Core.man_speed_tbl[spd * 4];
  }

  public void put_renzoku ()
  {
    // `gamen_y`+104 plus 16 pixels per `dy`, masked with 1008, gives the tile row times 16. Times
    // 16 again, that is the row offset. Example: `gamen_y`=0, `dy`=1 gives 120&1008=112, so row 7
    // and 1792; `gamen_x`=0, `dx`=0 gives 112/4=28, so address 1820 = (7*64+7)*4.
    int row = this.gamen_y + 104 + this.work_b[1] * 16 & 1008;
    int adrs = row * 16 | (this.gamen_x + 112 + this.work_b[0] * 16 & 1008) / 4;
    // A nonzero layer byte writes into the second map buffer.
    byte[] mapData = this.work_d[0] != 0 ? this.map_tenkai_data2 : this.map_tenkai_data;
    mapData[adrs + 3] = (byte) (this.work_c[0] + this.renzoku_chara);
    // The low 5 bits of byte 1 are kept; the upper bits are cleared and then ORed with
    // `work_c[1]`.
    mapData[adrs + 1] &= (byte) 31;
    mapData[adrs + 1] |= (byte) this.work_c[1];
    this.set_map_attributeXX(adrs);
    Main.map.m_bg_map.SetMaskVisible(-3, this.renzoku_cnt, false);
  }

  public void set_renzoku (int no)
  {
    // An active dash is cancelled before the animation takes control.
    if (this.dash_flag != 0)
    {
      this.dash_flag = 0;
      this.init_window_work();
    }
    // Each `ren_anm` entry is 4 bytes: byte 0 indexes a 2-byte pointer table at offset 32, bytes
    // 1-2 are the event word, byte 3 is the base character. Example: `no`=2 reads bytes 8..11; if
    // byte 8 is 5, the frame list address is the word at 42.
    this.renzoku_ivent = Sys.getWord(Data.ren_anm, no * 4 + 1);
    this.renzoku_chara = Data.ren_anm[no * 4 + 3] & 255;
    int word = Sys.getWord(Data.ren_anm, 32 + (Data.ren_anm[no * 4] & 255) * 2);
    this.renzoku_d_adrs = word;
    this.renzoku_cnt = 0;
    this.renzoku_sw = 1;
    this.renzoku_wait = 0;
    // Player movement stays blocked until `move_renzoku` sets `man_cant_move` back to 0.
    ++this.man_cant_move;
    this.exevt_proc_set(48);
  }

  public void move_renzoku ()
  {
    // State 0 → 10 → 20 on `exevt_proc[1]`. At 10 one frame runs per call; once `renzoku_sw`
    // drops, state 20 is reached and finished within the same call.
    if (this.exevt_proc[1] == 0)
    {
      this.ivent_sw = 0;
      this.exevt_proc[1] = 10;
    }
    if (this.exevt_proc[1] == 10)
    {
      if (this.renzoku_sw == 0)
      {
        this.exevt_proc[1] = 20;
      }
      else
      {
        this.move_renzoku_sub();
        this.wait_nmi_sa();
      }
    }
    if (this.exevt_proc[1] != 20)
      return;
    this.man_cant_move = 0;
    this.exevt_flg = 0;
  }

  public void move_renzoku_sub ()
  {
    // The wait drops by 2 per call. Example: wait 5 becomes 3 and 1, which both return, then -1 is
    // clamped to 0 and the frame runs on the third call.
    if (this.renzoku_wait != 0)
    {
      this.renzoku_wait -= 2;
      if (this.renzoku_wait > 0)
        return;
      this.renzoku_wait = 0;
    }
    if (this.renzoku_sw == 0)
      return;
    // The frame list is 2-byte pointers indexed by `renzoku_cnt`; a zero pointer ends the
    // animation.
    int word = Sys.getWord(Data.ren_anm, this.renzoku_d_adrs + this.renzoku_cnt * 2);
    ++this.renzoku_cnt;
    if (word == 0)
    {
      this.renzoku_sw = 0;
    }
    else
    {
      int adrs = word;
      this.renzo_ku_ten_ofs = 0;
      // Commands are read until byte 128. A wait set here does not stop the loop; it only delays
      // the next frame.
      while (true)
      {
        int command = Data.ren_anm[adrs] & 255;
        if (command == 128)
          break;
        switch (command)
        {
          case 129:
            this.main_x = Data.ren_anm[adrs + 1] & 255;
            this.main_y = Data.ren_anm[adrs + 2] & 255;
            adrs += 3;
            break;
          case 130:
            this.renzoku_wait = Data.ren_anm[adrs + 1] & 255;
            adrs += 2;
            break;
          case 132:
            this.renzoku_chara = Data.ren_anm[adrs + 1] & 255;
            adrs += 2;
            break;
          case 134:
            this.sound_effect(Data.ren_anm[adrs + 1] & 255);
            adrs += 2;
            break;
          case 135:
            this.man_direction = Data.ren_anm[adrs + 1] & 255;
            adrs += 2;
            break;
          case 133:
            // Splits the event word into low and high bytes for the event handler.
            this.ivent_no[0] = this.renzoku_ivent & 255;
            this.ivent_no[1] = this.renzoku_ivent / 256;
            this.ivent_sw = 4;
            ++adrs;
            break;
          // Any other byte, including 131 and values below 128, starts a 5-byte cell write: signed
          // `dx`, signed `dy`, character, attribute, layer.
          default:
            this.work_b[0] = Sys.getSigned(Data.ren_anm, adrs);
            this.work_b[1] = Sys.getSigned(Data.ren_anm, adrs + 1);
            this.work_c[0] = Data.ren_anm[adrs + 2] & 255;
            this.work_c[1] = Data.ren_anm[adrs + 3] & 255;
            this.work_d[0] = Data.ren_anm[adrs + 4] & 255;
            adrs += 5;
            this.put_renzoku();
            break;
        }
        // Redraws after every command, not only after cell writes.
        Main.map.Redraw();
      }
    }
  }

  public void put_map_chara ()
  {
    // Each pending scroll flag moves `map_x` or `map_y` by one cell and is cleared, in the order
    // up, left, down, right.
    if (this.scrol_sw_u != 0)
    {
      this.map_scrol_set_up();
      this.scrol_sw_u = 0;
    }
    if (this.scrol_sw_l != 0)
    {
      this.map_scrol_set_left();
      this.scrol_sw_l = 0;
    }
    if (this.scrol_sw_d != 0)
    {
      this.map_scrol_set_down();
      this.scrol_sw_d = 0;
    }
    if (this.scrol_sw_r == 0)
      return;
    this.map_scrol_set_right();
    this.scrol_sw_r = 0;
  }

  public void put_bg2_hv ()
  {
  }

  public void map_scrol_init ()
  {
    this.sc_bg1_x_l = 30;
    this.sc_bg2_x_l = 30;
    this.sc_bg1_x_r = 18;
    this.sc_bg2_x_r = 18;
    this.sc_bg1_y_u = 30;
    this.sc_bg2_y_u = 30;
    this.sc_bg1_y_d = 17;
    this.sc_bg2_y_d = 17;
    this.scrol_sw_u = 0;
    this.scrol_sw_l = 0;
    this.scrol_sw_d = 0;
    this.scrol_sw_r = 0;
  }

  public void map_scrol_set_up ()
  {
    --this.map_y;
  }

  public void map_scrol_set_down ()
  {
    ++this.map_y;
  }

  public void map_scrol_set_left ()
  {
    --this.map_x;
  }

  public void map_scrol_set_right ()
  {
    ++this.map_x;
  }

  public void map_screen_set_up_sc2 ()
  {
  }

  public void map_screen_set_up ()
  {
  }

  public void setr_sc ()
  {
  }

  public void map_screen_set_up_on_nmi ()
  {
  }

  public void map_screen_set_up_on_nmi3 ()
  {
  }

  public void map_screen_set_up_on_nmi2 ()
  {
  }

  public void map_scrol_set_up2 ()
  {
  }

  public void map_scrol_set_down2 ()
  {
  }

  public void map_scrol_set_left2 ()
  {
  }

  public void map_scrol_set_right2 ()
  {
  }

  public void restore_data_to_map (int no)
  {
    // Records are 7 bytes: x, y (low 6 bits) plus layer flag (bit 64), width, height, a 2-byte
    // source offset into this same table, and a sound number (255 for none). Example: bytes 10, 3
    // give 40+768 = 808 = (3*64+10)*4.
    int ofs = no * 7;
    this.work_a[0] = (Data.map_kakikae_tbl[ofs] & 255) * 4;
    this.work_a[0] += (Data.map_kakikae_tbl[ofs + 1] & 63) * 256;
    this.work_a[2] = Data.map_kakikae_tbl[ofs + 1] & 255 & 64;
    byte[] mapData = this.work_a[2] != 0 ? this.map_tenkai_data2 : this.map_tenkai_data;
    this.work_b[0] = Data.map_kakikae_tbl[ofs + 2] & 255;
    this.work_b[1] = Data.map_kakikae_tbl[ofs + 3] & 255;
    int src = (Data.map_kakikae_tbl[ofs + 4] & 255) + (Data.map_kakikae_tbl[ofs + 5] & 255) * 256;
    int soundNo = Data.map_kakikae_tbl[ofs + 6] & 255;
    if (soundNo != 255)
    {
      Work.sound[1] = soundNo;
      Work.sound[2] = 128;
      Work.sound[0] = 24;
      this.velsatec_routine();
    }
    for (int row = 0; row < this.work_b[1]; ++row)
    {
      for (int col = 0; col < this.work_b[0]; ++col)
      {
        // A row stride of 256 bytes is one map row of 64 cells.
        int dst = row * 256 + col * 4 + this.work_a[0];
        int chara = Data.map_kakikae_tbl[src] & 255;
        // Character bits 0-2 move up one place and bits 3-7 up two. Example: character 11 gives
        // 6|32 = 38.
        int tile = (chara & 7) * 2 | (chara & 248) * 4;
        // Addition binds before the shift: ((chara&224)+32)<<5. For character 11 with second byte
        // 0 this is 38|1024 = 1062, stored as byte 0 = 38 and byte 1 = 4.
        int value = tile | (chara & 224) + 32 << 5 | (Data.map_kakikae_tbl[src + 1] & 255) * 256;
        mapData[dst] = (byte) (value & 255);
        mapData[dst + 1] = (byte) (value / 256 & 255);
        mapData[dst + 3] = (byte) chara;
        src += 2;
        this.set_map_attributeXX(dst);
      }
    }
    Main.map.m_bg_map.SetMaskVisible(-1, no, false);
  }

  public void black_out_fade ()
  {
  }

  public void cls_black_out_w ()
  {
  }

  public void map_jump_set ()
  {
    this.load_start_flag = 0;
    this.man_anime = 0;
    // The values 8160-8164 and 8188-8191 select a return or in-place jump; any other value is a
    // `jump_data` index.
    switch (this.work_a[0])
    {
      case 8160:
        this.map_jump_set_here();
        break;
      case 8161:
        this.its_return_type00();
        break;
      case 8162:
        this.its_return_type01();
        break;
      case 8163:
        this.its_return_type02();
        break;
      case 8164:
        this.its_return_type03();
        break;
      case 8188:
        this.its_return_type3();
        break;
      case 8189:
        this.its_return_type2();
        break;
      case 8190:
        this.its_return_type1();
        break;
      case 8191:
        this.its_return_type0();
        break;
      default:
        this.map_jump_set_sub();
        break;
    }
  }

  public void its_return_type0 ()
  {
    this.set_ve_and_pos();
    // Bit 12 toggles direction 0↔1 and 2↔3. The step then follows the toggled value: 0 is y+1, 1
    // is y-1, 2 is x-1, 3 is x+1.
    this.work_b[0] ^= 4096;
    int x = this.work_c[0] & 255;
    int y = this.work_c[0] / 256;
    if ((this.work_b[0] & 12288) == 0)
      ++y;
    else if ((this.work_b[0] & 12288) == 4096)
      --y;
    else if ((this.work_b[0] & 12288) == 8192)
      --x;
    else
      ++x;
    // Coordinates wrap to 0..63, so x=63 stepping right becomes 0.
    int maskedX = x & 63;
    int maskedY = y & 63;
    this.work_c[0] = maskedY * 256 + maskedX;
    this.jump_by_work();
  }

  public void set_ve_and_pos ()
  {
    Work.partydata[19] = 65535;
    Work.partydata[21] = 65535;
    // Restores what `map_jump_set_sub` saved: the old position word with the departure direction,
    // and the player's packed position.
    this.work_b[0] = Work.partydata[680];
    this.work_c[0] = Work.partydata[682];
  }

  public void its_return_type00 ()
  {
    this.set_ve_and_pos();
    this.work_b[0] ^= 4096;
    int x = this.work_c[0] & 255;
    int y = this.work_c[0] / 256;
    // Steps diagonally; the four `type0x` variants differ only in the signs of the x and y steps.
    ++x;
    --y;
    int maskedX = x & 63;
    int maskedY = y & 63;
    this.work_c[0] = maskedY * 256 + maskedX;
    this.jump_by_work();
  }

  public void its_return_type01 ()
  {
    this.set_ve_and_pos();
    this.work_b[0] ^= 4096;
    int x = this.work_c[0] & 255;
    int y = this.work_c[0] / 256;
    --x;
    --y;
    int maskedX = x & 63;
    int maskedY = y & 63;
    this.work_c[0] = maskedY * 256 + maskedX;
    this.jump_by_work();
  }

  public void its_return_type02 ()
  {
    this.set_ve_and_pos();
    this.work_b[0] ^= 4096;
    int x = this.work_c[0] & 255;
    int y = this.work_c[0] / 256;
    --x;
    ++y;
    int maskedX = x & 63;
    int maskedY = y & 63;
    this.work_c[0] = maskedY * 256 + maskedX;
    this.jump_by_work();
  }

  public void its_return_type03 ()
  {
    this.set_ve_and_pos();
    this.work_b[0] ^= 4096;
    int x = this.work_c[0] & 255;
    int y = this.work_c[0] / 256;
    ++x;
    ++y;
    int maskedX = x & 63;
    int maskedY = y & 63;
    this.work_c[0] = maskedY * 256 + maskedX;
    this.jump_by_work();
  }

  public void its_return_type1 ()
  {
    this.set_ve_and_pos();
    // Returns to the saved spot with no step and the direction unchanged; `type2` also toggles bit
    // 12.
    this.ivent_sw = 3;
    this.jump_by_work();
  }

  public void its_return_type2 ()
  {
    this.set_ve_and_pos();
    this.ivent_sw = 3;
    this.work_b[0] ^= 4096;
    this.jump_by_work();
  }

  public void its_return_type3 ()
  {
    // The vehicle table holds four 5-word slots from `partydata[4]`. The first slot whose low 12
    // bits of word 0 and whose word 2 match the party position sets `vehicle_flag` to slot+1.
    for (int index = 0; index < 4; ++index)
    {
      if ((Work.partydata[4 + index * 5] & 4095) == Work.partydata[0] && Work.partydata[4 + index * 5 + 2] == Work.partydata[2])
      {
        this.vehicle_flag = index + 1;
        this.vehicle_obj_no = Work.partydata[4 + index * 5 + 4];
        this.man_original_id = 32;
        break;
      }
    }
    // A nonzero `load_start_flag` makes `jump_here_on` keep `partydata[888]`, `[912]` and `[913]`.
    this.load_start_flag = 1;
    this.work_k_l = 0;
    this.work_b[0] = Work.partydata[0];
    this.work_c[0] = Work.partydata[2];
    this.ivent_sw = 3;
    this.man_id = Work.partydata[817];
    this.jump_by_work();
  }

  public void reset_man_id ()
  {
    // 223 clears bit 32 of byte 2 at the player's cell in both layers.
    this.map_tenkai_data[this.man_map_adrs + 2] &= (byte) 223;
    this.map_tenkai_data2[this.man_map_adrs + 2] &= (byte) 223;
  }

  public void map_jump_set_here ()
  {
    Work.partydata[19] = 65535;
    Work.partydata[21] = 65535;
    this.reset_man_id();
    this.map_scrol_flag_h = 0;
    this.map_scrol_flag_v = 0;
    this.human_key = 0;
    // Converts the cell address to packed form. Example: 1820 gives x=(1820&255)/4=7 and y part
    // 1820&16128=1792, so 1799.
    Work.partydata[2] = (this.man_map_adrs & 255) / 4;
    Work.partydata[2] |= this.man_map_adrs & 16128;
    Work.partydata[0] |= (this.man_direction & 3) * 4096;
    this.work_b[0] = Work.partydata[0];
    this.work_c[0] = Work.partydata[2];
    this.jump_here_on();
  }

  public void map_jump_set_sub ()
  {
    UnityEngine.Debug.Log((object) ("jump:" + Convert.ToString((this.work_a[0]), 16)));
    DebugMenu.AddDump("jump:" + (object) this.work_a[0]);
    int page = this.work_a[0] / 256;
    if (page == 0 || this.work_a[0] >= 1408)
    {
      // Music comes from `jump_music` by the low byte of the jump id; ids 1408-1414 override it.
      int music = Data.jump_music[this.work_a[0] & 255] & 255;
      switch (this.work_a[0])
      {
        case 1408:
        case 1409:
          music = 12;
          break;
        case 1410:
          music = 11;
          break;
        case 1411:
          music = 22;
          break;
        case 1412:
          music = 24;
          break;
        case 1413:
          music = 10;
          break;
        case 1414:
          music = 29;
          break;
      }
      // `partydata[679]` holds the current music, so the sound call is only issued on a change.
      if (music != Work.partydata[679])
      {
        Work.partydata[679] = music;
        Work.sound[2] = 0;
        Work.sound[1] = 32;
        Work.sound[0] = 128;
        this.velsatec_routine_r();
      }
    }
    if (this.work_a[0] == 1310 || this.work_a[0] == 1311 || this.work_a[0] == 1312)
      Sound.bgmwait = 10;
    Work.partydata[19] = 65535;
    Work.partydata[21] = 65535;
    // Saves the departure position word and the player's packed cell for the `its_return_type*`
    // methods.
    Work.partydata[680] = Work.partydata[0];
    BgMap.m_jump_id = this.work_a[0];
    // `jump_data` holds 4 bytes per id: the little-endian position word, then the packed y*256+x
    // position.
    this.work_b[0] = Data.jump_data[this.work_a[0] * 4] & 255;
    this.work_b[0] += (Data.jump_data[this.work_a[0] * 4 + 1] & 255) * 256;
    this.work_c[0] = Data.jump_data[this.work_a[0] * 4 + 2] & 255;
    this.work_c[0] += (Data.jump_data[this.work_a[0] * 4 + 3] & 255) * 256;
    // Packed y is in the high byte, so +256 moves down one row and -1024 moves up four rows.
    if (this.work_a[0] == 1294)
      this.work_c[0] += 256;
    if (this.work_a[0] == 1321)
      this.work_c[0] -= 1024;
    // 53247 clears bits 12-13 before the current direction is placed there.
    Work.partydata[680] &= 53247;
    Work.partydata[680] |= this.man_direction << 12 & 12288;
    Work.partydata[682] = (this.man_map_adrs & 255) / 4;
    Work.partydata[682] |= this.man_map_adrs & 16128;
    this.jump_by_work();
  }

  public void jump_by_work ()
  {
    this.reset_man_id();
    this.map_scrol_flag_h = 0;
    this.map_scrol_flag_v = 0;
    this.human_key = 0;
    // Only the low 12 bits are stored. The direction and fade bits stay in `work_b[0]` for
    // `jump_here_on`.
    Work.partydata[0] = this.work_b[0] & 4095;
    Work.partydata[2] = this.work_c[0];
    if (this.vehicle_flag != 0)
    {
      // A vehicle being ridden moves with the party to the new position.
      int slot = 4 + (this.vehicle_flag - 1) * 5;
      Work.partydata[slot] = Work.partydata[0];
      Work.partydata[slot + 2] = Work.partydata[2];
    }
    UiField.initMap();
    this.jump_here_on();
  }

  public void jump_here_on ()
  {
    if (this.load_start_flag == 0)
    {
      Work.partydata[888] = 255;
      Work.partydata[912] = 0;
      Work.partydata[913] = 0;
    }
    this.work_a_ll = this.work_a[0];
    this.work_b_ll = this.work_b[0];
    this.work_c_ll = this.work_c[0];
    // Bit 15 of the position word requests the fade; 128 in the high byte is that bit.
    this.fade_in_out_flag = this.work_b[0] / 256 & 128;
    if (DebugMenu.m_debug_jump)
    {
      DebugMenu.m_debug_jump = false;
      this.fade_in_out_flag = 0;
      this.load_start_flag = 0;
    }
    this.fade_out_set();
    if (this.fade_in_out_flag != 0 && !Sys.fadedisp)
      Sys.fullFade();
    // `mapchgflg` is the last step, after the fade setup.
    this.mapchgflg = 1;
  }

  private void special_object_init ()
  {
    // Nonzero bit 64 is set on the condition of every person whose object number is 230, unless
    // that condition is 255.
    for (int index = 0; index < 32; ++index)
    {
      if (this.people[index].people_obj_no == 230)
      {
        if (this.people[index].people_condition != 255)
        {
          this.people[index].people_condition |= 64;
        }
      }
    }
  }
}
