/*
 * Builds and tears down the world and area map screens, and keeps the flag and text helpers they
 * use. putchip and putcol decode 4-bit planar tiles and 15-bit colors from Sys.tmpbuff into
 * worldimgdata. That buffer is an indexed image with palette entries from offset 54 and 256-byte
 * pixel rows from offset 1078, stored bottom-up. init_japan_vram_sa and init_world_vram_sa first
 * call worldImageKill and remove_world_touch_id, then load a BgMap and the two frame objects, and
 * register touch rects only for entries whose flag bits are set. drawWorld shows whichever frame
 * object is still alive, so after fade_out_world it shows the closing frame.
 */
using System;

using UnityEngine;


public partial class Core
{

	public void move_cursor( )
	{
	}


	public void put_chihou( )
	{
	}


	public void first_aid2( )
	{
	}


	public void first_aid_map( )
	{
	}


	public void bg3_cls( )
	{
	}


	public void init_bg3_vram( )
	{
	}


	public void put_pos_name( )
	{
	}


	public void tenso_one_moji( )
	{
	}


	public void cls_font_line_w_only( )
	{
	}


	public void cls_font_line( )
	{
	}

	/*パターンデータを書き出す*/
	//引数=オフセット,NO,X,Y
	public void putchip( int ofs, int no, int x, int y, int mode )
	{
		// Draws one 8x8 tile, tile number no (low 9 bits), at tile cell x, y of worldimgdata. Each
		// tile is 32 bytes in the source at ofs: row i uses bytes i*2 and i*2+1 for bit planes 0
		// and 1, and the two bytes 16 further on for planes 2 and 3.
		int i, j;
		int px, py, pat, no2;
		int work;
		int a;

		//ステートしてる
		no2 = ( no >> 6 & 0xF0 );
		if ( mode == 1 )
		{
			no2 = 0x30;
		}

		//上下を反転してから表示
		for ( i = 0; i < 8; i++ )
		{
			int adr;
			//アドレスを求める
			int tmp2 = ( no & 0x1FF ) * 32 + i * 2;
			adr = ofs + tmp2;

			//左右を反転して表示
			for ( j = 0; j < 8; j++ )
			{
				// Bits 14 and 15 choose the mirroring: 0x4000 mirrors columns (7 - j), 0x8000
				// mirrors rows (7 - i), and 0xC000 mirrors both. Every branch decodes the same
				// 4-bit value from the four planes, with pat picking bit 7 for the leftmost
				// column.
				if ( ( no & 0xC000 ) == 0x4000 )
				{
					pat = 0x80 >> j;
					work = 0;
					if ( ( (byte)Sys.tmpbuff[adr + 0] & pat ) != 0 )
						work |= 1;
					if ( ( (byte)Sys.tmpbuff[adr + 1] & pat ) != 0 )
						work |= 2;
					if ( ( (byte)Sys.tmpbuff[adr + 16] & pat ) != 0 )
						work |= 4;
					if ( ( (byte)Sys.tmpbuff[adr + 17] & pat ) != 0 )
						work |= 8;
					px = 1080 + ( 7 - j ) + x * 8 - 2;
					py = ( 191 - ( i + y * 8 ) );
				}
				else if ( ( no & 0xC000 ) == 0x8000 )
				{
					pat = 0x80 >> j;
					work = 0;
					if ( ( (byte)Sys.tmpbuff[adr + 0] & pat ) != 0 )
						work |= 1;
					if ( ( (byte)Sys.tmpbuff[adr + 1] & pat ) != 0 )
						work |= 2;
					if ( ( (byte)Sys.tmpbuff[adr + 16] & pat ) != 0 )
						work |= 4;
					if ( ( (byte)Sys.tmpbuff[adr + 17] & pat ) != 0 )
						work |= 8;
					px = 1080 + j + x * 8 - 2;
					py = ( 191 - ( 7 - i + y * 8 ) );
				}
				else if ( ( no & 0xC000 ) == 0xC000 )
				{
					pat = 0x80 >> j;
					work = 0;
					if ( ( (byte)Sys.tmpbuff[adr + 0] & pat ) != 0 )
						work |= 1;
					if ( ( (byte)Sys.tmpbuff[adr + 1] & pat ) != 0 )
						work |= 2;
					if ( ( (byte)Sys.tmpbuff[adr + 16] & pat ) != 0 )
						work |= 4;
					if ( ( (byte)Sys.tmpbuff[adr + 17] & pat ) != 0 )
						work |= 8;
					px = 1080 + ( 7 - j ) + x * 8 - 2;
					py = ( 191 - ( 7 - i + y * 8 ) );
				}
				else
				{
					pat = 0x80 >> j;
					work = 0;
					if ( ( (byte)Sys.tmpbuff[adr + 0] & pat ) != 0 )
						work |= 1;
					if ( ( (byte)Sys.tmpbuff[adr + 1] & pat ) != 0 )
						work |= 2;
					if ( ( (byte)Sys.tmpbuff[adr + 16] & pat ) != 0 )
						work |= 4;
					if ( ( (byte)Sys.tmpbuff[adr + 17] & pat ) != 0 )
						work |= 8;

					// px starts at 1078, where pixel bytes begin after the 54-byte start and 256
					// four-byte palette entries. py counts down from 191 because rows are stored
					// bottom-up, so row 0 of cell y = 0 lands in the last of 192 rows.
					px = 1080 + j + x * 8 - 2;
					py = ( 191 - ( i + y * 8 ) );
				}
				// Example: x = 0, y = 0, i = 0, j = 0 unmirrored gives px = 1078, py = 191 and a =
				// 1078 + 191 * 256 = 49974. A decoded value of 0 always writes index 0, so those
				// pixels ignore no2.
				a = px + py * 256;
				worldimgdata[a] = (byte)( work == 0 ? 0 : (int)no2 | work );
			}
		}
	}


	//ワールド画像データを作成
	public void worldImageCreate( )
	{
		// The image is built only once; later calls keep the existing worldimg even if
		// worldimgdata has changed since.
		if ( worldimg != null )
		{
			return;
		}

		worldimg = new Image( worldimgdata, "world", false );
	}


	//1860の色テーブルブロックを書き出す
	public void putcol( int ofs )
	{
		// Converts 128 little-endian 15-bit colors at ofs into four-byte palette entries at offset
		// 54. Bits 10 to 14 go to the first byte, bits 5 to 9 to the second and bits 0 to 4 to the
		// third, each scaled from 0..31 to 0..255.
		for ( int i = 0; i < 128; i++ )
		{
			int tmp = ( Sys.tmpbuff[ofs + i * 2] & 0xFF ) + ( Sys.tmpbuff[ofs + i * 2 + 1] & 0xFF ) * 256;
			// A color whose 15 bits are all zero is raised to 0x421, one step in each channel, so
			// it is written as 8, 8, 8 rather than 0, 0, 0. For comparison, 0x7FFF gives 255 in
			// each byte.
			if ( ( tmp & 0x7FFF ) == 0 )
			{
				tmp |= 0x421;
			}
			worldimgdata[54 + i * 4 + 0] = (byte)( ( ( ( tmp >> 10 ) & 0x1F ) * 255 ) / 31 );
			worldimgdata[54 + i * 4 + 1] = (byte)( ( ( ( tmp >> 5 ) & 0x1F ) * 255 ) / 31 );
			worldimgdata[54 + i * 4 + 2] = (byte)( ( ( ( tmp >> 0 ) & 0x1F ) * 255 ) / 31 );
			worldimgdata[54 + i * 4 + 3] = (byte)0;
		}
	}

	//ワールド画像データの削除
	public void worldImageKill()
	{
		// Each object is terminated and set to null so the null checks in init_world_map_ui and
		// the init methods recreate them on the next open.
		if ( m_fld_world_open != null )
		{
			m_fld_world_open.Term();
			m_fld_world_open = null;
		}

		if ( m_fld_world_close != null )
		{
			m_fld_world_close.Term();
			m_fld_world_close = null;
		}

		if ( m_world_cursor != null )
		{
			m_world_cursor.Term();
			m_world_cursor = null;
		}

		if ( m_btn_back != null )
		{
			m_btn_back.Term();
			m_btn_back = null;
		}

		if ( m_btn_close != null )
		{
			m_btn_close.Term();
			m_btn_close = null;
		}

		if ( m_btn_enter != null )
		{
			m_btn_enter.Term();
			m_btn_enter = null;
		}

		// The map is only terminated here; the init methods terminate it again and replace
		// Main.map.m_bg_map with a new BgMap.
		Main.map.m_bg_map.Term( );
	}

	//オフセット値（1000,2000,30000）を取得する
	private int getoffset( int n )
	{
		// Reads a 3-byte little-endian value from the table that starts at byte 2, one 4-byte slot
		// per n; bytes 0x00, 0x10, 0x00 give 0x1000.
		return ( Sys.tmpbuff[2 + n * 4] & 0xFF ) + ( Sys.tmpbuff[2 + n * 4 + 1] & 0xFF ) * 256 + ( Sys.tmpbuff[2 + n * 4 + 2] & 0xFF ) * 0x10000;
	}

	//ワールドを書き出す
	public void drawWorld( int size )
	{
		// Only one frame is shown: the opening frame while it exists, otherwise the closing frame
		// left by fade_out_world.
		if ( m_fld_world_open != null )
		{
			m_fld_world_open.SetVisible( true );
		}
		else if ( m_fld_world_close != null )
		{
			m_fld_world_close.SetVisible( true );
		}

		Main.map.m_bg_map.Draw( );
	}

	private void fld_transform_init( FldObject fld, int pri )
	{
		// Both frame objects get the same scale, the same -90 degree turn about X and the same
		// offset, so the closing frame lines up when it replaces the opening one.
		fld.m_root_obj.transform.localScale = new Vector3( 36.0f, 36.0f, 36.0f );
		fld.m_root_obj.transform.localRotation = Quaternion.Euler( new Vector3( -90.0f, 0.0f, 0.0f	) );
		fld.m_root_obj.transform.localPosition = new Vector3( -4.0f, 25.0f, 0.0f );
		fld.SetPriority( pri );
	}

	private void remove_world_touch_id( )
	{
		// Clears all of ID_WLD_0 to ID_WLD_15; touch areas with higher indexes are not cleared
		// here.
		for ( int i = 0; i < 16; i++ )
		{
			InputManager.remove_touch_rect( "ID_WLD_" + i );
		}
	}

	private void init_world_map_ui( int mode )
	{
		// The cursor sprite is created on the first call only and kept until worldImageKill
		// terminates it.
		if ( m_world_cursor == null )
		{
			m_world_cursor = new Util.Sprite( false );
			m_world_cursor.Load( "common/quill.png" );
			m_world_cursor.SetScale( 0.5f );
			m_world_cursor.SetPriority( 5990 );
		}

		float real_to_tmp =  1.0f;
		if ( Screen.width > 0 )
		{
			real_to_tmp =  ( float )Screen.width / ( float )960;
		}
		real_to_tmp = ( real_to_tmp > 1.0f ) ? 1.0f : real_to_tmp;

		//UIボタンの座標
		int tmp_x = 143;
		// (960 - 143) / 2 is 408 in integer math, so the back button sits at x 608 and the close
		// button at x 208, both at y 470.
		int tmp_w = ( 960 - tmp_x ) / 2;

		int tmp_btn_x = tmp_w;
		int tmp_btn_y = 470;

		// In look-only mode neither button is created. Mode 0 labels the back button btn_zentai,
		// and any other mode labels it btn_chiiki.
		if ( m_world_look_only == false )
		{
			if ( mode == 0 )
			{
				if ( m_btn_back == null )
				{
					m_btn_back = Util.CreateGuiButton( "BID_WLD_BACK", "btn_zentai", tmp_btn_x + 200, tmp_btn_y );
				}
			}
			else
			{
				if ( m_btn_back == null )
				{
					m_btn_back = Util.CreateGuiButton( "BID_WLD_BACK", "btn_chiiki", tmp_btn_x + 200, tmp_btn_y );
				}
			}

			if ( m_btn_close == null )
			{
				m_btn_close = Util.CreateGuiButton( "BID_WLD_CLOSE", "btn_close", tmp_btn_x - 200, tmp_btn_y );
			}
		}
	}

	public void init_japan_vram_sa( int pos )
	{
		// Each area id covers 16 pos values; for example, pos 0x2C gives id 2.
		int id = pos / 0x10;
		Debug.Log( "init_japan_vram_sa:" + pos + ":id=" + id );

		// The previous screen and its touch IDs are torn down first, because init_world_map_ui
		// only creates buttons that are null.
		worldImageKill( );
		remove_world_touch_id( );
		init_world_map_ui( 0 );

		m_fld_world_open = new FldObject( );
		m_fld_world_close = new FldObject( );

		Main.map.m_bg_map.Term( );
		Main.map.m_bg_map = new BgMap( );

		// The map name is the area table value padded to two digits, so 5 loads map/wld_05.
		// WaitLoad blocks, so the offsets and object visibility below act on a loaded map.
		Main.map.m_bg_map.Load( string.Format( "map/wld_{0:00}", g_tbl_area_id[id] ), -1 );
		Main.map.m_bg_map.WaitLoad( );

		// Depth writing is on only for the two frame loads, then switched back off so later
		// FldObject loads keep the default.
		FldObject.m_depth_write = true;
		m_fld_world_open.Load( "fld/wld_waku_open" );
		m_fld_world_close.Load( "fld/wld_waku_close" );
		FldObject.m_depth_write = false;

		m_fld_world_close.SetVisible( false );

		fld_transform_init( m_fld_world_open, 5000 );
		fld_transform_init( m_fld_world_close, 5000 );

		m_fld_world_open.SetFlameSpeed( 4 );
		m_fld_world_close.SetFlameSpeed( 4 );

		//ズレ補正
		Main.map.m_bg_map.m_draw_x = -8;
		// The x offset is assigned outright here, while init_world_vram_sa subtracts 8 from its
		// current value. The touch rects below undo the same 8 and 25 units.
		Main.map.m_bg_map.m_draw_y += 25;

		//比良を表示する
		for ( int i = 0; ; i++ )
		{
			// Each icon row in area_icon_tbl holds 7 values, and 0xFF in the first slot ends the
			// list. Slot 0 is a flag id and slot 1 the bits tested in its value. When those bits
			// are all clear, the map object in slot 6 is hidden unless that slot is -1.
			int id6 = area_icon_tbl[id][i * 7 + 0];
			if ( id6 == 0xFF ) break;

			int check_flag = get_flag_atai( id6 );
			int check_flag_bit = area_icon_tbl[id][i * 7 + 1];
			if ( ( check_flag & check_flag_bit ) == 0 )
			{
				int obj_no = area_icon_tbl[id][i * 7 + 6];
				if ( obj_no != -1 )
				{
					Main.map.m_bg_map.SetObjVisible( obj_no, false );
				}
				continue;
			}
			else
			{
				int mask_id = area_icon_tbl[id][i * 7 + 4];
				if ( mask_id != 0xFF )
				{
					continue;
				}
			}
		}

		//比良（鞆津）だったら
		if ( id == 12 )
		{
			// For area 12, map object 0 has its visibility toggled after the icon pass.
			Main.map.m_bg_map.RevObjVisible( 0 );
		}

		for ( int i = 0; ; i++ )
		{
			// Rows in area_name_tbl hold 10 values, and 0xff ends the list. Only rows whose flag
			// bits are set get a touch rect, named by row index, so the IDs can skip numbers.
			int id6 = area_name_tbl[id][i * 10 + 0];
			if ( id6 == 0xff ) break;

			int check_flag = get_flag_atai( id6 );
			int check_flag_bit = area_name_tbl[id][i * 10 + 1];
			if ( ( check_flag & check_flag_bit ) == 0 )
			{
				continue;
			}

			Rect touch_rect;
			touch_rect = get_world_map_obj_rect( id, i );
			touch_rect.x += 8.0f;
			touch_rect.y -= 25.0f;
			// The rect grows by 1.2 about its center: a 100 x 50 rect becomes 120 x 60, and its
			// corner moves back by 10 and 5.
			float scale = 1.2f;
			Vector2 size = touch_rect.size;
			touch_rect.size *= scale;
			touch_rect.x -= size.x * ( ( scale - 1.0f ) / 2.0f );
			touch_rect.y -= size.y * ( ( scale - 1.0f ) / 2.0f );
			InputManager.add_touch_rect( touch_rect, "ID_WLD_" + i, true, true );
		}

		// 0xFFFF marks an unset event, which is then filled from slot 7 of the row chosen by
		// w_cursor_sw. Two values are swapped for fixed ones, three fall back to the previous
		// event, and the previous event is then updated.
		if ( b_trig_event == 0xFFFF )
		{
			Debug.Log( "b_trig_event set" );
			b_trig_event = area_name_tbl[id][( w_cursor_sw * 10 ) + 7];
			if ( b_trig_event == 0x941A )
			{
				b_trig_event = 0x1410;
			}
			if ( b_trig_event == 0xAF04 )
			{
				b_trig_event = 0x1510;
			}
			if ( b_trig_event == 0xE31A ||
				b_trig_event == 0x561A ||
				b_trig_event == 0xBC1A )
			{
				b_trig_event = b_trig_event_prev;
			}
			b_trig_event_prev = b_trig_event;
		}
	}

	public void ten_col_moji_scrol( )
	{
	}

    public void init_obj_sa()
    {
    }

    public void init_world_vram_sa(int mode)
    {
        worldImageKill();
        remove_world_touch_id();
        init_world_map_ui( 1 );

        m_fld_world_open = new FldObject();
        m_fld_world_close = new FldObject();

        Main.map.m_bg_map.Term();
        Main.map.m_bg_map = new BgMap();

        // The whole world always uses map 18, loaded as map/wld_18.
        Main.map.m_bg_map.Load( string.Format( "map/wld_{0:00}", 18 ), -1 );
        Main.map.m_bg_map.WaitLoad( );

        FldObject.m_depth_write = true;
        m_fld_world_open.Load( "fld/wld_waku_open" );
        m_fld_world_close.Load( "fld/wld_waku_close" );
        FldObject.m_depth_write = false;

        m_fld_world_close.SetVisible( false );

        fld_transform_init( m_fld_world_open, 5000 );
        fld_transform_init( m_fld_world_close, 5000 );

        m_fld_world_open.SetFlameSpeed( 4 );
        m_fld_world_close.SetFlameSpeed( 4 );

		Main.map.m_bg_map.m_draw_x -= 8;
		Main.map.m_bg_map.m_draw_y += 25;

        // Mode 1 shows the map with no icons and no touch rects. Other modes walk the 16 rows of
        // 12 values in world_icon_tbl.
        if (mode == 1)
        {
        }
        else
        {
            for (int i = 0; i < 16; i++)
            {
                int id2 = world_icon_tbl[(i * 12) + 0];
                int krilic = 0;
                {
                    if (i == 9)
                    {
                        krilic = 11;
                    }
                }
                int check_flag = get_flag_atai(id2);
                int check_flag_bit = world_icon_tbl[(i * 12) + 1];

                // Only rows whose flag bits are set and whose mask id is not -1 get a visible mask
                // and a touch rect.
                if ((check_flag & check_flag_bit) != 0)
                {
                    if (g_tbl_world_mask_id[i] != -1)
                    {
                        // Mask ids from 13 up become mask numbers by subtracting 13, with 1 and 2
                        // swapped: 13 gives 0, 14 gives 2 and 15 gives 1.
                        int no = g_tbl_world_mask_id[i] - 13;

                        if (no == 1)
                        {
                            no = 2;
                        }
                        else if (no == 2)
                        {
                            no = 1;
                        }

                        Main.map.m_bg_map.set_mask_visible(no, 1, 4000);

                        BgMap bg_map;
                        bg_map = Main.map.m_bg_map.m_bg_masks[g_tbl_world_mask_id[i]];

                        Rect touch_rect;
						// The table position is converted to screen space and shifted by the same
						// 8 and 25 as the map. The table size is scaled by 36/16, so a width of 32
						// becomes 72.
						touch_rect = new Rect(Sys.get_screen_x(world_icon_tbl[(i * 12) + 2]) - 8,
											Sys.get_screen_y(world_icon_tbl[(i * 12) + 3]) - 25,
                                            (world_icon_tbl[(i * 12) + 4] * 36) / 16,
                                            (world_icon_tbl[(i * 12) + 5] * 36) / 16);
                        InputManager.add_touch_rect(touch_rect, "ID_WLD_" + i, true, true);
                    }
                }
            }

        }
    }

	public void set_world_map_atr( )
	{
	}

	public void flag_is_on( )
	{
	}


	public void put_cur_world_sub( )
	{
	}


	public void get_what_no( )
	{
	}


	public void put_makimono( )
	{
	}


	public void cls_makimono_r( )
	{
	}


	public void cls_makimono_l( )
	{
	}


	public void put_cls_and_waku( )
	{
	}


	public void put_waku_up_oneline( )
	{
	}


	public void put_cur_world( )
	{
	}


	public void cls_cur_world( )
	{
	}


	public void world_nmi_routine( )
	{
	}

	public void get_joy( )
	{
		// Only the two key words are copied, and joy_data_2 is reset to zero on every call.
		joy_data[0] = Sys.key[0];
		joy_data[1] = Sys.key[1];
		joy_data_2 = 0;
	}


	public void wait_nmi_world( )
	{
	}


	public void fade_out_world( )
	{
		if ( m_fld_world_open != null )
		{
			m_fld_world_open.Term( );
			m_fld_world_open = null;

			m_fld_world_close.ResetAnime( );
			m_fld_world_close.SetVisible( true );
		}
	}


	public void fade_in_world( )
	{
	}


	public void init_outlaw( )
	{
		outlaw_obj_ofs = 0x300;
	}


	public void move_outlaw( )
	{
	}


	public void put_2x2( )
	{
	}


	public void set_outlaw( )
	{
	}


	public void change_sord_pat( )
	{
	}


	public void load_pattern_sord( )
	{
	}


	public void load_color_sord( )
	{
	}

	public int get_new_flag_atai( int id )
	{
		// Two 4-bit values share each byte from 1567 on. Even ids use the high nibble and odd ids
		// the low one; for example, id 5 reads the low nibble of byte 1569.
		int tmp = Work.partydata[1567 + id / 2];
		if ( ( id & 1 ) != 0 )
		{
			return tmp & 0xF;
		}
		return tmp / 0x10;
	}

	public void set_new_flag_atai( int id, int param )
	{
		// Only the low 4 bits of param are kept. For even ids they move to the high nibble and the
		// low nibble is preserved; for odd ids the high nibble is preserved. For example, id 4
		// with 0x1A stores A in the high nibble of byte 1569.
		param &= 0x0f;
		Debug.Log( "Newフラグ:" + Convert.ToString( param, 16 ) + " 位置:" + Convert.ToString( id, 16 ) );

		int offsets = 0xF0;
		if ( ( id & 1 ) == 0 )
		{
			param <<= 4;
			offsets = 0x0f;
		}
		Work.partydata[1567 + id / 2] &= offsets;
		Work.partydata[1567 + id / 2] |= param;
	}

	public int get_new_flag_bit( int flgAdd, int no )
	{
		// flgAdd is halved as a nibble id to find the start byte, then no picks a bit: flgAdd 10
		// with no 11 tests bit 3 of byte 1573.
		int tmp = Work.partydata[1567 + flgAdd / 2 + no / 8];

		if ( ( tmp & ( 1 << ( ( no & 7 ) & 31 ) ) ) != 0 )
		{
			return 1;
		}

		return 0;
	}

	public void set_new_flag_bit( int flgAdd, int no, int param )
	{
		// A param of 1 sets the bit; any other value clears it.
		if ( param == 1 )
		{
			Work.partydata[1567 + flgAdd / 2 + no / 8] |= ( 1 << ( ( no & 7 ) & 31 ) );
		}
		else
		{
			Work.partydata[1567 + flgAdd / 2 + no / 8] &= ~( 1 << ( ( no & 7 ) & 31 ) );
		}
	}


	//数値の羅列に変換する
	public string toNumberStr( int param, int cnt )
	{
		string digits = "0123456789";
		string res = string.Empty;

		// Zero writes a single 0 and uses one column of cnt, since the digit loop does not run for
		// it.
		if ( param == 0 )
		{
			res = "0";
			--cnt;
		}

		int colon = 1;		//"，”を打つ回数

		int work2 = param.ToString( ).Length;	//3ケタを区切るためのワーク
		int cnt2 = 0;		//3ケタカウンタ

		for ( ; param > 0; )
		{
			//3ケタを区切った結果なら
			if ( cnt2 != 0 && ( cnt2 % 3 ) == 0 && cnt2 / 3 == colon && work2 > 0 )
			{
				// A comma goes in once per finished group of three digits, and work2 > 0 keeps one
				// from being added before a number with no digits left. The continue repeats the
				// test without taking a digit, but colon has moved on, so the test then fails.
				res = "," + res;
				++colon;
				continue;
			}

			res = string.Empty + digits[param % 10] + res;
			param /= 10;
			--cnt;
			--work2;
			++cnt2;
		}

		// Padding counts digits only, not commas: 1234 with cnt 6 gives two spaces and then 1,234.
		// A negative param writes no digits, so the result is only spaces.
		for ( ; cnt > 0; --cnt )
		{
			res = " " + res;
		}

		return res;
	}


	public void put_human_name2( int id )
	{
		//1文字を描画
		int ofs = Work.memberdata[id][0] & 0x1FF;

		//4人の名前を描く
		if ( ofs == 256 || ofs == 257 )
		{
			ofs = 0;
			for ( int i = 0; i < 8; i++ )
			{
				// Eight character codes are copied. A code above 0x100 is stored as its high byte
				// and then its low byte, so pub_binstring reads it back as a two-byte code.
				int tmp = Work.partydata[688 + i];
				if ( tmp > 0x100 )
				{
					name_work[ofs++] = (byte)( tmp / 256 );
				}
				name_work[ofs++] = (byte)( tmp & 0xFF );
			}

			pub_binstring( name_work, ofs );
			return;
		}

		//パーティのメンバー名の場合
		ofs = Work.memberdata[id][0] & 0x7fff;

		string name = Main.menu.get_name( 2, ofs );

		name = MsgDataManager.GetMenuMsg(0, ofs+1);

		// The name is drawn in window wind_which, and that window's cursor_x advances by the
		// string's dot width in screen units so the next output follows it.
		meswin[wind_which].drawString( name, cursor_x[wind_which], cursor_y[wind_which], 3 );
		cursor_x[wind_which] += Sys.get_new_screen_x( GS.StrDot( name ) );
	}

	public void pub_binstring( byte[] data, int cnt )
	{
		for ( int i = 0; i < cnt; i++ )
		{
			work_a[0] = data[i] & 0xFF;
			// Bytes 0x20 to 0x23 start a two-byte code: with the next byte they form one 16-bit
			// value, so 0x21, 0x05 gives 0x2105, and i skips the second byte. put_moji2 then draws
			// whatever work_a[0] holds.
			switch ( work_a[0] )
			{
				case 0x20:
				case 0x21:
				case 0x22:
				case 0x23:
					{
						work_a[0] = ( data[i] & 0xFF ) * 256 + ( data[i + 1] & 0xFF );
						++i;
					}
					break;
			}
			put_moji2( );
		}
	}
}
