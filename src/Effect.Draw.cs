/*
 * Renders one frame of a battle effect on a 240x240 screen. draw() lays down, in a fixed order,
 * the background, windows, monsters, the death animation, damage digits and a fade, raising
 * m_mesh_priority between layers so later layers get a higher render queue. drawLaster, drawWindow
 * and drawWindowMonster walk the 240 lines using per-line tables from Work.dma and window arrays,
 * merge runs of equal lines into rectangles with mesh_add, mesh_add2 or mesh_add_c, and hand them
 * to mesh_draw, which builds a quad mesh and submits it with Graphics.DrawMesh. Each batch must
 * start with mesh_init, since mesh_draw clears m_mesh_vtx afterwards. storePlayer and drawPlayer
 * load and draw one party member's sprite cell.
 */
using UnityEngine;
using UnityEngine.Rendering;

public partial class Effect
{
	public void		draw()
	{
		palette_check();
		
		// While zoomdemo is set, the frame is only a black clear plus one scaled monster image,
		// and the method returns before any other layer is drawn.
		if( zoomdemo != 0 ) {
			Sys.setColor(0, 0, 0);
			Sys.fillRect(0, 0, 240, 240);
			
			int num = (zoomwork[1]);
			
			// The image is drawn only while zoomwork[1] exceeds exec_number, so for other values
			// the frame stays black.
			if (num > exec_number) {
				// Width and height come from Data.mon_size, which holds two bytes per entry in
				// 8-pixel units; a byte of 6 gives 48 pixels.
				int w = ( Data.mon_size[ zoomwork[0] * 2 + 0 ] & 0xFF ) * 8;
				int h = ( Data.mon_size[ zoomwork[0] * 2 + 1 ] & 0xFF ) * 8;
				
				// num acts as a percentage and the image is centred on 120,120: w=48 and num=50
				// give a drawn width of 24 at x = 120 - 24*50/100 = 108.
				Sys.cur_disp.drawScaledImage( Sys.img[ 2 ], 120 - w/2 * num / 100, 120 - h/2 * num / 100, w * num / 100, h * num / 100, 0, 0, w, h );
			}
			return;
		}
		int i, x, y, cnt, g, k, cc;
		// A rising and falling profile of 17 steps (0 up to 8 and back), indexed by each damage
		// digit's counter to lift it into a bounce.
		int[] cx = new int[]{0,1,2,3,4,5,6, 7, 8, 7, 6,5,4,3,2,1,0};
		
		// The low bytes of bg1_h and bg1_v are read as signed 8-bit values, so 0xF0 becomes 240 -
		// 256 = -16.
		x = bg1_h & 0xff;
		if((x & 0x80) != 0)		x -= 256;
		y = bg1_v & 0xff;
		if((y & 0x80) != 0)		y -= 256;
		
		// Base render queue for this frame; each later increment places the next layer above the
		// previous one.
		m_mesh_priority = 2600;
		
		m_btl_bg.m_loop = true;
		// The scroll is scaled by 36/oppo_type and subtracted from the centred position; m_loop
		// lets the texture wrap when the offset runs past its edge.
		m_btl_bg.SetPos( m_btl_bg.m_width / 2 - x * 36 / oppo_type, m_btl_bg.m_height / 2 - y * 36 / oppo_type );
		
		// With imgno -1, drawLaster only probes and returns 1 when a line table targets the BG2
		// offsets. A nonzero g routes monsters into the render texture, which is composited later.
		if( bosscomeflg != 0 || lastdemo != 0) {
			g = 1;
		} else {
			g = drawLaster(2, -1, 0, 0);
		}
		
		// The layered background is used only when there is no line effect and no mosaic fade;
		// otherwise the looping m_btl_bg is drawn.
		if( g == 0 && mon_mozaic <= 0 ) {
            render_bg( m_btl_bg );
			
			if ((Work.io[Work.IO_MOZAIKU] & 1) != 0 && (Work.io[Work.IO_MOZAIKU] & 0xf0) != 0) {
				// Mosaic size is IO_MOZAIKU divided by oppo_type plus one, floored at 3, then
				// scaled by 4 for SetMosaic.
				x = Work.io[Work.IO_MOZAIKU] / oppo_type + 1;
				
				if (x < 3) x = 3;
				
				m_bg_sprite_mosaic.SetMosaic( x * 4 );
				m_bg_sprite_mosaic.Draw();
			} else {
				x = bg1_h & 0xff;
				if ((x & 0x80) != 0)	x -= 256;
				y = bg1_v & 0xff;
				if ((y & 0x80) != 0)	y -= 256;
				
				// BG1 line scroll is tried first, and the plain sprite is drawn only when
				// drawLaster finds no table for the BG1 offsets.
				if(drawLaster(1, 0, -x, -y) == 0) {
 					m_bg_sprite.Draw();
				}
			}
		} else {
			m_btl_bg.Draw();
		}
		
		m_mesh_priority += exec_number;
		
		kagenzan_check(0);


		m_mesh_priority++;

		// Window layer 0 is skipped when bit 0 of IO_TS is set.
		if( ( Work.io[Work.IO_TS] & 0x1 ) == 0 ) drawWindow( 0 );
		
		m_mesh_priority++;
		drawObject(t_axe);
		
		m_mesh_priority++;
		
		// mon_put_data holds 8 ints per monster: [0] and [1] are the position in 8-pixel units,
		// [4] is the image number (0xffff ends the list) and a nonzero [7] marks it as dying,
		// which is left to the death block. boss_put_flg makes a single pass with image 307.
		for (i = 0; i < exec_number; i++) {
			if(boss_put_flg != 0) {
				cnt = 307;
			} else {
				// A palette or pattern of 128 or more means the slot is empty; the death block
				// sets 255 to retire a monster.
				if (monsterimg_pal[i] >= 128)  continue;
				if(m_pat_no[i] >= 128)  continue;
				
				cnt = mon_put_data[i * 8 + 4];
				if(cnt == 0xffff)  break;
				if(mon_put_data[i * 8 + 7] != 0)  continue;
			}
			
			x = mon_put_data[i * 8 + 0] * 8;
			y = mon_put_data[i * 8 + 1] * 8;
			cc = 0;
			// Pattern 127 receives revival_demo*8 as its cc argument, and every other pattern
			// receives 0.
			if ( m_pat_no[i] == 127 ) cc = revival_demo * 8;
			
			m_monster[i].SetDrawMode( Monster.DrawMode.NORMAL );
			
			// In line-effect or mosaic mode, monsters render into the GS render texture for later
			// compositing. Otherwise they draw directly, at half alpha when event_flag bit 0x200
			// is set, and mon_mozaic -1 hides them.
			if (mon_mozaic > 0 || g != 0) {
				GS.BeginRenderTexture();
				drawMonster(cnt, i, x, y, cc);
				GS.EndRenderTexture();
			} else {
				if( ( Main.battle.event_flag & 0x200 ) != 0 ) Sys.setAlpha( 128 );
				if(mon_mozaic != -1)	drawMonster(cnt, i, x, y, cc);
				if( ( Main.battle.event_flag & 0x200 ) != 0 ) Sys.setAlpha( 255 );
			}
			
			if(boss_put_flg != 0)
				break;
		}
		
		// GS.DoRender finalises the render texture before it is composited, either through the
		// per-line window (boss arrival) or through BG2 line scroll, where drawLaster with imgno 0
		// samples GS.m_render_texture.
		if(g != 0) {
            GS.DoRender();

			if( ( Main.battle.event_flag & 0x200 ) != 0 ) Sys.setAlpha( 128 );
			
			if( bosscomeflg != 0 )
				drawWindowMonster(1);
			else
				drawLaster(2, 0, 0, 0);
			
			if( ( Main.battle.event_flag & 0x200 ) != 0 ) Sys.setAlpha( 255 );
		} else {
			// 255 is a start marker replaced by oppo_id. The counter then falls by one per frame,
			// so the mosaic size (oppo_id - mon_mozaic)*oppo_id grows from 0 upward as the fade
			// runs.
			if(mon_mozaic == 255)	mon_mozaic = oppo_id;

			if(mon_mozaic > 0) {
				int alpha;
				
				alpha = 255;
				if( ( Main.battle.event_flag & 0x200 ) != 0 ) alpha = 128;
				
                GS.DoRender();
                
                bool has_add_blend = false;
                
                // A single monster with additive blending switches the whole composite to
                // m_bg_sprite_mosaic2.
                for( int s = 0; s < m_monster.Length; ++s ) {
                	if( m_monster[ s ] != null && m_monster[ s ].m_has_add_blend ) {
                		has_add_blend = true;
                		break;
                	}
                }
                
                if( has_add_blend ) {
	                m_bg_sprite_mosaic2.SetMosaic( ( oppo_id - mon_mozaic ) * oppo_id );
	                m_bg_sprite_mosaic2.Draw();
	            } else {
	                m_bg_sprite_mosaic.SetMosaic( ( oppo_id - mon_mozaic ) * oppo_id );
	                m_bg_sprite_mosaic.Draw();
	            }
	            
				mon_mozaic--;
			}
		}
		
		/** death monster **/
		if(mon_disp[0] == 1) {
			// mon_disp[0] == 1 marks an active death animation, and mon_disp[1] is its frame
			// counter. mcls_typ 0 uses the m_die_tbl sequence; any other value uses the alpha fade
			// below.
			if(mcls_typ == 0) {
				/* mandbom */
				int a1 = mon_disp[1] * 4;
				// m_die_tbl holds 4 entries per frame: two integer parameters and two values
				// normalised by 255. Shadow alpha falls linearly, so with a 40-entry table (10
				// frames) frame 5 gives a2 = 0.5.
				int k1 = m_die_tbl[ a1 ];
				int kk1 = m_die_tbl[ a1 + 1 ];
				float k2 = m_die_tbl[ a1 + 2 ] / 255.0f;
				float kk2 = m_die_tbl[ a1 + 3 ] / 255.0f;
				float a2 = 1.0f - (float)mon_disp[1] / (float)( m_die_tbl.Length / 4 );
				
				for (i = 0; i < exec_number; i++) {
					if(m_pat_no[i] >= 128)  continue;
					cnt = mon_put_data[i * 8 + 4];
					if(cnt == 0xffff)  break;
					if(mon_put_data[i * 8 + 7] != 1)  continue;
					
					x = mon_put_data[i * 8 + 0] * 8;
					y = mon_put_data[i * 8 + 1] * 8;
					
					m_monster[i].SetShadowAlpha( a2 );
					m_monster[ i ].SetDrawMode( Monster.DrawMode.DIE );
					m_monster[ i ].SetPause( true );
					// Each dying monster is drawn twice per frame with different die parameters,
					// paused so its animation does not advance between the two passes.
					m_monster[ i ].SetDieParam( 0, k1, k2, 0 );
					
					drawMonster(cnt, i, x, y, 0);
					
					m_monster[ i ].SetDieParam( 1, kk1, 0, kk2 );
					drawMonster(cnt, i, x, y, 0);
					
					m_monster[ i ].SetPause( false );
				}
				mon_disp[1]++;
				
				// After the last table frame, dying monsters get pattern 255, which every loop
				// skips, and the death state resets to idle.
				if(mon_disp[1] >= m_die_tbl.Length / 4) {
					for (i = 0; i < exec_number; i++) {
						if(m_pat_no[i] >= 128)  continue;
						cnt = mon_put_data[i * 8 + 4];
						if(cnt == 0xffff)  break;
						if(mon_put_data[i * 8 + 7] != 1)  continue;
						m_pat_no[i] = 255;
					}
					mon_disp[0] = 0;
					mon_disp[1] = 0;
				}
			} else {
				// On the first frame only, dying monsters are redrawn into Sys.img_g[1] over a
				// pure green fill, their 3D models are hidden, and green is made transparent on
				// Sys.img[1].
				if(mon_disp[1] == 0) {
					/* back ground init */
					Sys.setDisplay(Sys.img_g[1]);
					Sys.setColor(0, 0xff, 0);
					Sys.fillRect(0, 0, 240, 240);
					
					for (i = 0; i < exec_number; i++) {
						if (m_pat_no[i] >= 128)  continue;
						cnt = mon_put_data[i * 8 + 4];
						if(cnt == 0xffff)  break;
						if(mon_put_data[i * 8 + 7] != 1)  continue;
						monsterimg[i].killImage();
						monsterimg[i].init(0, cnt, oppo_type);
						monsterimg[i].storeImage();
						x = mon_put_data[i * 8 + 0] * 8;
						y = mon_put_data[i * 8 + 1] * 8;
						
						/** monster move at this time **/
						Sys.setDisplay(Sys.img_g[1]);
						drawMonster(cnt, i, x, y, 0);
						
						if( m_monster[ i ] != null )
							m_monster[ i ].SetVisible( false );
					}
					
					Sys.setDisplay();
					Sys.img[1].setTransparentColor(DGraphics.getColorOfRGB(0, 0xff, 0));
					Sys.img[1].setTransparentEnabled(true);
				}
				
				mon_disp[1]++;
				
				// The alpha drops by oppo_type each frame, and once it reaches 0 or below the
				// dying monsters are retired as in the table path.
				x = 255 - mon_disp[1] * oppo_type;
				if(x > 0) {
					if( ( Main.battle.event_flag & 0x200 ) != 0 ) x /= 2;
					Sys.setAlpha( x );
					Sys.setAlpha( 255 );
				} else {
					for (i = 0; i < exec_number; i++) {
						if(m_pat_no[i] >= 128)  continue;
						cnt = mon_put_data[i * 8 + 4];
						if(cnt == 0xffff)  break;
						if(mon_put_data[i * 8 + 7] != 1)  continue;
						
						m_pat_no[i] = 255;
					}
					
					mon_disp[0] = 0;
					mon_disp[1] = 0;
				}
			}
		}

		
		kagenzan_check(1);
		
		m_mesh_priority++;

		// For effect 276, window layer 1 sits below object 48; for every other effect it sits
		// above, and BG3 line scroll is tried only when drawWindow draws nothing.
		if( effectno == 276 ) {
			drawWindow(1);
			m_mesh_priority++;
		}
		
		drawObject(48);
		
		if( effectno != 276 ) {
			m_mesh_priority++;
			if( drawWindow(1) == 0 )		drawLaster(3, 3, 0, 0);
		}
		
		m_mesh_priority++;
		
		kagenzan_check( 2 );

		// dam_data holds oppo_pose ints per target for pro_len targets: [0],[1] base position, [2]
		// digit count, [3+k] glyph, [7+k] bounce counter, [oppo_id] roll value. Digits sit 9
		// pixels apart, and counters above oppo_type are skipped.
		if(damdisp != 0) {
			for (i = 0; i < pro_len; i++) {
				cc = 0;
				for (k = 0; k < dam_data[i * oppo_pose + 2]; k++) {
					
					cnt = dam_data[i * oppo_pose + 7 + k];
					
					if(cnt > oppo_type)
						continue;
				
					x = dam_data[i * oppo_pose + 0] + k * 9;
					y = dam_data[i * oppo_pose + 1] - cx[cnt];
					cnt = dam_data[i * oppo_pose + 3 + k];
					
					// dam_roll runs only when the roll value differs from the last one used for
					// this target, so a shared value is set once per run of digits.
					if (cc != dam_data[i * oppo_pose + oppo_id]) {
						cc = dam_data[ i * oppo_pose + oppo_id ];
						
						dam_roll(cc);
					}
					
					if( ( cnt >= 0 ) && ( cnt <= 9 ) )
					    BattleUIDamage.Draw( cnt, x, y );
					else
						BattleUIDamage.Draw( cnt, x, y );
				}
			}
			
			// damrollcnt advances by 64 on each frame that shows damage.
			damrollcnt += 64;
		}
		
		
		// Bit 128 of light forces a fully black overlay. Otherwise the masked level L gives alpha
		// 255 - L*255/pro_len, which is opaque at L=0 and skipped once L reaches pro_len.
		if(((light & 128) != 0) || ((light & pro_len) < pro_len)) {
			i = 255 - (light & pro_len) * 255 / pro_len;
			if( (light & 128) != 0 ) i = 255;
			Sys.drawFade(0, 0, 0, i);
		}
		
		// The current mosaic register is stored so the next frame can compare against it.
		mozaic_old = Work.io[Work.IO_MOZAIKU];
	}

	/***************************************************
	 * Name : drawLaster()
	 * Role : laster drawing routine
	 **************************************************/
	public int		drawLaster( int bg, int imgno, int dx, int dy ) {
		int j, a, k, h, i, kk;
		int kx, kky, kkx, kaby;
		int kxadd, kkyadd;
		int ggg;
		int[] da, db;
		int[] caa, cbb;
		int n1, n2;
		int gg, s;
		int old_k, old_kk;
		int mo, mx, a1, a2;
		int cmag0, cmag1;
		
		// A negative imgno is a probe; with none of hdmaswi bits 4-7 set, no table can exist and
		// the call reports 0.
		if (imgno < 0 && ((hdmaswi & 0xf0) == 0))	return 0;
		
		cmag0 = 256;
		cmag1 = 256;
		
		da = db = null;
		n1 = n2 = 0;
		caa = cbb = null;
		kx = kky = 0;
		kkx = kaby = 0;
		kxadd = kkyadd = 0;
		gg = s = 0;
		old_k = old_kk = 0;
		mo = 0;
		a1 = a2 = 0;
		
		/* init hdma register */
		if(bg == 1) {
			// bg picks the offset registers to match. cmag0 and cmag1 are the horizontal and
			// vertical wrap sizes: 240 for BG1, 256 by default, and 512 for BG3 when the matching
			// IO_BG3SC bit is set.
			a1 = Work.IO_BG1HOFS;
			a2 = Work.IO_BG1VOFS;
			cmag0 = cmag1 = 240;
		} else if(bg == 2) {
			a1 = Work.IO_BG2HOFS;
			a2 = Work.IO_BG2VOFS;
		} else {
			a1 = Work.IO_BG3HOFS;
			a2 = Work.IO_BG3VOFS;
			
			if((Work.io[Work.IO_BG3SC] & 0x01) != 0)	cmag0 = 512;
			if((Work.io[Work.IO_BG3SC] & 0x02) != 0)	cmag1 = 512;
		}
		
		// Only channels enabled in hdmaswi bits 4-7 with param bit 0x40 count, and the first match
		// for each register wins. Low param bits of zero make the table index step by 1 per line;
		// otherwise it steps by 2.
		for(a = 4; a < 8; ++a) {
			if((hdmaswi & (1 << a)) == 0)  continue;
			if(da == null && (Work.dma[a].param & 0x40) != 0 && Work.dma[a].b_idx == a1) {
				da = Work.dma[a].a_adr;
				n1 = Work.dma[a].a_idx;
				caa = Work.dma[a].a_adr2;
		    	if((Work.dma[a].param & 0x07) == 0)	kkx = 1;
		    	else  kkx = 2;
			}
			
			if(db == null && (Work.dma[a].param & 0x40) != 0 && Work.dma[a].b_idx == a2) {
				db = Work.dma[a].a_adr;
				n2 = Work.dma[a].a_idx;
				cbb = Work.dma[a].a_adr2;
		    	if((Work.dma[a].param & 0x07) == 0)	kaby = 1;
				else  kaby = 2;
			}
		}
		
		if(da == null && db == null)  return 0;
		// Probe mode stops here, reporting that a table exists without drawing.
		if(imgno < 0)  return 1;

		DGraphics g2d = Sys.cur_disp;
		
		m_color.r = 255;
		m_color.g = 255;
		m_color.b = 255;
		m_color.a = 255;
		m_blend_mode = 0;
		
		if( bg == 3 ) {
			// These two register combinations skip BG3 entirely and return 0.
			if( Work.io[ Work.IO_TS ] == 4 && Work.io[ Work.IO_CGSWSEL ] == 2 && Work.io[ Work.IO_CGADDSUB ] == 66 )
				return 0;
			if( Work.io[ Work.IO_TS ] == 4 && Work.io[ Work.IO_CGSWSEL ] == 2 && Work.io[ Work.IO_CGADDSUB ] == 80 )
				return 0;
			
			// CGADDSUB bit 0x04 enables colour math: bit 0x40 selects half alpha, and its absence
			// selects additive blending, which mesh_draw reads from m_blend_mode.
			if( ( Work.io[ Work.IO_CGADDSUB ] & 0x04 ) != 0 ) {
				if( ( Work.io[ Work.IO_CGADDSUB ] & 0x40 ) != 0 ) {
					Sys.setAlpha( 128 );
					m_color.a = 128;
				} else {
					Sys.cur_disp.setRenderMode( 1, 255, 255 );
					
					m_blend_mode = 1;
				}
			}
		}
		
		int hk2 = 0;
		int hko2 = 0;
		
		mesh_init();
		
		// Each table entry is three bytes, and a header of 0 ends the table. The header's low 7
		// bits give a line count, and bit 0x80 makes the index into caa advance per line. The
		// second byte is the start index, and the third is skipped.
		for (j = 0; j < 240; j++) {
			if(da != null && gg <= 0) {
		    	if(da[n1] == 0x00) {
		    		da = null;
		    		caa = null;
		    	} else {
		    		if((da[n1] & 0x80) == 0x00)  kxadd = 0;
		    		else  kxadd = kkx;
		    		
	   				gg = da[n1++] & 0x7f;
					kx = da[n1++];
					n1++;
		    	}
		    }
		    if(da != null) {
				k = caa[kx];
				kx += kxadd;
				gg--;
		    } else {
				k = 0;
			}
		    
	    	if(db != null && s <= 0) {
		    	if(db[n2] == 0x00) {
		    		db = null;
		    		cbb = null;
		    	} else {
		    		if((db[n2] & 0x80) == 0x00)  kkyadd = 0; 
		    		else  kkyadd = kaby;
		    		
		    		s = db[n2++] & 0x7f;
					kky = db[n2++];
  					n2++;
		    	}
		    }

	    	if(db != null) {
				kk = cbb[kky];
			    kky += kkyadd;
			    
			    s--;
		    } else {
				kk = 0;
			}
		    
		    if(j == 0) {
				old_k = k;
				old_kk = kk;
				mo = 1;
				
				if( lastdemo == 1 && bg == 1 ) {
					mesh_add(0, 0, 0, 0, 240, exec_number);
				}
			} else if(j != 239 && k == old_k && kk == old_kk) {
			    mo++;
			} else {
			    if(old_k != 0xffff && old_kk != 0xffff) {
					if(bg == 3)  scr3_check();
					
					h = old_k;
					
					for (i = 0; i < 240; ) {
						// h wraps into 0..cmag0-1, and each strip runs to the next 256 boundary.
						// With cmag0=256 and h=200 the first strip is 56 wide; h then wraps to 0
						// and the next strip is clipped to 240-56 = 184.
						h = (h + cmag0 ) % cmag0;
						
						if( cmag0 == 240 )
							ggg = cmag0 - h;
						else
							ggg = 256 - ( h & 0xff );
						
						if( i + ggg > 240 )
				    		ggg = 240 - i;
						
						// Source y starts at the run's first line plus the V offset, clamped so
						// the run stays inside cmag1.
						mx = old_kk + j - mo;
						if( mx + mo >= cmag1 )
				    		mx = cmag1 - mo - 1;
						
				    	// h/256 picks a 256-pixel page. With imgno 3, page 0 goes to the first
				    	// buffer and page 1 (hk 4) to the second, drawn from m_img_bg4; with imgno
				    	// 0, only page 0 is kept.
				    	int hk = imgno + h / 256;
				    	
				    	if(hk == 0) {
							mesh_add(i + dx, j - mo + dy, h & 0xff, mx, ggg, mo + 1);
						}
				    	if(hk == 3) {
				    		hk2++;
				    		
				    		if( effectno == 282 )
				    			mesh_add(i + dx, j - mo + dy, h & 0xff, mx, ggg, mo + 1);
				    		else
				    			mesh_add(i + dx, j - mo + dy, h & 0xff, mx, ggg, mo + 1);
				    	}
				    	if(hk == 4) {
				    		hko2++;

				    		if( effectno == 28 )
								mesh_add2( i+dx, j-mo+dy, h & 0xff, mx, ggg+160, mo + 1 );
							else if( effectno == 177 )
								mesh_add2( i+dx-24, j-mo+dy, h & 0xff, mx, ggg, mo + 1 );
							else if( effectno == 260 )
								mesh_add2( i+dx, j-mo+dy, h & 0xff, mx, ggg+160, mo + 1 );
							else if( effectno == 261 )
								mesh_add2( i+dx, j-mo+dy, h & 0xff, mx, ggg+160, mo + 1 );
							else if( effectno == 274 )
								mesh_add2( i+dx, j-mo+dy, h & 0xff, mx, ggg+160, mo + 1 );
							else if( effectno == 275 )
								mesh_add2( i+dx, j-mo+dy, h & 0xff, mx, ggg+160, mo + 1 );
							else
								mesh_add2( i+dx, j-mo+dy, h & 0xff, mx, ggg, mo + 1 );
						}
				    	
				    	i += ggg;
			    		h += ggg;
			    	}
				}
			    
			    old_k = k;
			    old_kk = kk;
			    mo = 0;
			}
		}
		
		// imgno 0 samples the render texture. effectno is set to -1 temporarily so mesh_draw takes
		// its screen-scale path, then restored.
		if ( imgno == 0 ) {
			int old_efffectno = effectno;
			
			effectno = -1;
			
			mesh_draw( GS.m_render_texture, null, 1, false );
			
			effectno = old_efffectno;
		} else {
			mesh_draw( m_img_bg3, 1 );
			 
			// mesh_draw only reads the first buffer, so the second buffer is swapped in before the
			// m_img_bg4 pass.
			if( hko2 != 0 ) {
				m_nvtx = m_nvtx2;
				m_mesh_vtx = m_mesh_vtx2;
				 
				mesh_draw( m_img_bg4, 1 );
			}
		}

		Sys.setAlpha( 255 );
	    return 1;
	}

	/// <summary>
	/// Must run before any mesh_add, because mesh_draw leaves m_mesh_vtx null after each draw.
	/// </summary>
	private void mesh_init() {
		m_mesh_vtx = m_mesh_vtx_buf1;
		m_mesh_vtx2 = m_mesh_vtx_buf2;
		m_nvtx = 0;
		m_nvtx2 = 0;
	}
	
	/// <summary>
	/// One rectangle takes six ints: destination x and y shifted by -120 to centre the 240-pixel
	/// screen on the origin, then source x, source y, width and height.
	/// </summary>
	private void mesh_add( int dx, int dy, int sx, int sy, int w, int h ) {
		m_mesh_vtx[ m_nvtx++ ] = dx - 120;
		m_mesh_vtx[ m_nvtx++ ] = dy - 120;
		m_mesh_vtx[ m_nvtx++ ] = sx;
		m_mesh_vtx[ m_nvtx++ ] = sy;
		m_mesh_vtx[ m_nvtx++ ] = w;
		m_mesh_vtx[ m_nvtx++ ] = h;
	}
	
	private void mesh_add2( int dx, int dy, int sx, int sy, int w, int h ) {
		m_mesh_vtx2[ m_nvtx2++ ] = dx - 120;
		m_mesh_vtx2[ m_nvtx2++ ] = dy - 120;
		m_mesh_vtx2[ m_nvtx2++ ] = sx;
		m_mesh_vtx2[ m_nvtx2++ ] = sy;
		m_mesh_vtx2[ m_nvtx2++ ] = w;
		m_mesh_vtx2[ m_nvtx2++ ] = h;
	}
	
	/// <summary>
	/// Source 0,0 suits the solid colour material used when flag is 0, which ignores texture
	/// coordinates.
	/// </summary>
	private void mesh_add_c( int dx, int dy, int w, int h ) {
		m_mesh_vtx[ m_nvtx++ ] = dx - 120;
		m_mesh_vtx[ m_nvtx++ ] = dy - 120;
		
		m_mesh_vtx[ m_nvtx++ ] = 0;
		m_mesh_vtx[ m_nvtx++ ] = 0;
		
		m_mesh_vtx[ m_nvtx++ ] = w;
		m_mesh_vtx[ m_nvtx++ ] = h;
	}
	
	private void mesh_draw( Texture tex, Texture palette, int flag, bool bilinear )
	{
		// An empty batch returns before building a mesh.
		if( m_nvtx == 0 ) return;
		
        Mesh mesh;
        mesh = GS.GetTempMesh();
		
		int nelem;
		
		nelem = m_nvtx / 6;
		
        Vector3[] vtx = new Vector3[ nelem * 4 ];
		Vector2[] uv = new Vector2[ nelem * 4 ];
		int[] idx = new int[ nelem * 4 ];
		int o = 0;
		
		// For effectno -1, x is scaled by 4 and y by 2.25 in the vertex data, for both positions
		// and source coordinates, and the transform scale later stays 1.
		if( effectno == -1 ) {
			float zx = 240.0f / 60.0f;
			float zy = 2.25f;
			
			for( int s = 0; s < nelem; ++s ) {
				int ofs = s * 6;
				
				float sx0 = m_mesh_vtx[ ofs + 0 ] * zx;
				float sy0 = m_mesh_vtx[ ofs + 1 ] * zy;
				
				float tx0 = m_mesh_vtx[ ofs + 2 ] * zx;
				float ty0 = m_mesh_vtx[ ofs + 3 ] * zy;
				
				float tw0 = m_mesh_vtx[ ofs + 4 ] * zx;
				float th0 = m_mesh_vtx[ ofs + 5 ] * zy;
				
				vtx[ o + 0 ].Set( sx0,       sy0,       0 );
				vtx[ o + 1 ].Set( sx0      , sy0 + th0, 0 );
				vtx[ o + 2 ].Set( sx0 + tw0, sy0 + th0, 0 );
				vtx[ o + 3 ].Set( sx0 + tw0, sy0,       0 );
				
				// Texture coordinates stay in texel units, inset by half a texel on each edge.
				uv[ o + 0 ].Set( tx0 + 0.5f,       ty0 + 0.5f       );
				uv[ o + 1 ].Set( tx0 + 0.5f      , ty0 + th0 - 0.5f );
				uv[ o + 2 ].Set( tx0 + tw0 - 0.5f, ty0 + th0 - 0.5f );
				uv[ o + 3 ].Set( tx0 + tw0 - 0.5f, ty0 + 0.5f       );
				
				idx[ o + 0 ] = o + 0;
				idx[ o + 1 ] = o + 1;
				idx[ o + 2 ] = o + 2;
				idx[ o + 3 ] = o + 3;
				
				o += 4;
			}
		} else {
			for( int s = 0; s < nelem; ++s ) {
				int ofs = s * 6;
				
				float sx0 = m_mesh_vtx[ ofs + 0 ];
				float sy0 = m_mesh_vtx[ ofs + 1 ];
				
				float tx0 = m_mesh_vtx[ ofs + 2 ];
				float ty0 = m_mesh_vtx[ ofs + 3 ];
				
				float tw0 = m_mesh_vtx[ ofs + 4 ];
				float th0 = m_mesh_vtx[ ofs + 5 ];
				
				vtx[ o + 0 ].Set( sx0,       sy0,       0 );
				vtx[ o + 1 ].Set( sx0      , sy0 + th0, 0 );
				vtx[ o + 2 ].Set( sx0 + tw0, sy0 + th0, 0 );
				vtx[ o + 3 ].Set( sx0 + tw0, sy0,       0 );
				
				uv[ o + 0 ].Set( tx0 + 0.5f,       ty0 + 0.5f       );
				uv[ o + 1 ].Set( tx0 + 0.5f      , ty0 + th0 - 0.5f );
				uv[ o + 2 ].Set( tx0 + tw0 - 0.5f, ty0 + th0 - 0.5f );
				uv[ o + 3 ].Set( tx0 + tw0 - 0.5f, ty0 + 0.5f       );
				
				idx[ o + 0 ] = o + 0;
				idx[ o + 1 ] = o + 1;
				idx[ o + 2 ] = o + 2;
				idx[ o + 3 ] = o + 3;
				
				o += 4;
			}
		}
        
		mesh.vertices  = vtx;
		mesh.uv = uv;
		
		mesh.SetIndices(idx, MeshTopology.Quads, 0);
		
		Material mat;
		
		// flag 0 draws untextured colour. Otherwise lastdemo uses the CA shader with a depth that
		// drifts with m_effect_frame: frame 0 gives (540-60)/540 ≈ 0.889. A null palette uses the
		// plain texture shader; a palette uses the palette shader.
		if( flag == 0 ) {
			mat = GS.GetTempMaterial( Util.m_mtl_color2d );
		} else {
			if (lastdemo != 0)
			{
				mat = GS.GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_CA);
				ShaderUtil.SetDepth(mat, (540 - ((m_effect_frame + 120) / 2)) / 540.0f);
			} else if (palette == null) {
				mat = GS.GetTempMaterial(ShaderUtil.Type.TEXTURE_2D);
			} else {
				mat = GS.GetTempMaterial(ShaderUtil.Type.TEXTURE_2D_PAL);
				ShaderUtil.SetPalette(mat, palette);
			}
			
			ShaderUtil.SetTexture(mat, tex);
			ShaderUtil.SetCullMode(mat, CullMode.Off);
			
			if( bilinear ) {
				mat.mainTexture.filterMode = FilterMode.Point;
				mat.mainTexture.wrapMode = TextureWrapMode.Repeat;
			} else {
				mat.mainTexture.filterMode = FilterMode.Point;
				mat.mainTexture.wrapMode = TextureWrapMode.Clamp;
			}
		}
		
		// Layer order comes from the caller's m_mesh_priority bumps.
		mat.renderQueue = m_mesh_priority;
		
		if( m_blend_mode == 0 )
			ShaderUtil.SetBlendMode(mat, ShaderUtil.Blend.NORMAL);
		else
			ShaderUtil.SetBlendMode(mat, ShaderUtil.Blend.ADD);
		
		mat.color = m_color;
		
		ShaderUtil.SetDepthWrite(mat, false);
		
		// Effect 272 draws only where stored depth equals 0.95 or 0.98, chosen by scr3_mask bit
		// 0x80; effect 276 also writes depth.
		if( effectno == 272 ) {
			ShaderUtil.SetDepth( mat, ( scr3_mask & 0x80 ) != 0 ? 0.95f : 0.98f );
			ShaderUtil.SetDepthTest( mat, CompareFunction.Equal );
		} else {
			ShaderUtil.SetDepthTest( mat, CompareFunction.Always );
		}
		if( effectno == 276 )
			ShaderUtil.SetDepthWrite( mat, true );
		
		float pos_x = 0;
		float pos_y = 0;
		
		// Base scale is 2.25 on both axes, with y negated so screen rows run downward. Listed
		// effects widen x only, except 227, which scales both axes to 4.05.
		float scale_y = 2.25f;
		float scale_x = scale_y;
		
		if( effectno == 272 )
			scale_x *= 1.75f;
		if( effectno == 28 )
			scale_x *= 1.75f;
		if( effectno == 177 )
			scale_x *= 1.75f;
		if( effectno == 261 )
			scale_x *= 1.25f;
		if( effectno == 275 )
			scale_x *= 1.25f;

		if( effectno == 14 )
			scale_x *= 1.8f;
		if( effectno == 194 )
			scale_x *= 1.8f;
		if( effectno == 264 )
			scale_x *= 1.8f;
		if( effectno == 282 )
			scale_x *= 1.8f;
		if( effectno == 227 ) 
			scale_y = scale_x *= 1.8f;
		
		if( effectno == -1 ) {
			pos_y = 0;
			
			scale_x = 1;
			scale_y = scale_x;
		}
		
		m_mtx.SetTRS( new Vector3( pos_x, pos_y, 0 ), Quaternion.identity, new Vector3( scale_x, -scale_y, 1 ) );
        Graphics.DrawMesh(mesh, m_mtx, mat, 0);
		
		m_mesh_vtx = null;
	}
	
	/// <summary>
	/// Image overload: draws from the indexed texture through its palette texture with repeat
	/// wrapping.
	/// </summary>
	private void mesh_draw( Image img, int flag ) {
		mesh_draw( img.m_index_tex, img.m_palette_tex, flag, true ); 
	}
	
	/////////////////////////////////////////
	//name.
	//  drawWindow
	//role.
	//  window drawing subroutine.
	/////////////////////////////////////////
	public int	drawWindow(int flg)
	{
		int j, a, b, n, c, d, e, f, g, h, i;
		int[] lsc, lsc2;
		
		// Returns 0 without drawing unless IO_W34SEL bit 1 is set, hdmaswi shares a bit with
		// oppo_type, and channel 4 feeds IO_WH0 from window_data.
		if((Work.io[Work.IO_W34SEL] & 0x02) == 0)  return 0;
		if((hdmaswi & oppo_type) == 0)  return 0;
		
		if(Work.dma[4].b_idx != Work.IO_WH0)  return 0;
		if(Work.dma[4].a_adr != window_data)  return 0;

		/* init hdma register */
	    lsc = null;
	    lsc2 = null;
		n = c = h = 0;
		g = j = 0;
		m_blend_mode = 0;
		
		m_color.r = 255;
		m_color.g = 255;
		m_color.b = 255;
		m_color.a = 255;
		
		// flg 1 draws textured BG3, using horizontal scroll from channel 5 when it targets
		// IO_BG3HOFS with param 0x42; flg 0 draws a black mask.
		if(flg == 1) {
			if(((hdmaswi & t_axe) != 0)
				 && (Work.dma[5].param == 0x42)
		  		 && (Work.dma[5].b_idx == Work.IO_BG3HOFS)) {
				lsc  = Work.dma[5].a_adr;
				n    = Work.dma[5].a_idx;
				lsc2 = Work.dma[5].a_adr2;
			}

			if( ( Work.io[ Work.IO_CGADDSUB ] & 0x04 ) != 0 ) {
				if( ( Work.io[ Work.IO_CGADDSUB ] & 0x40 ) != 0 ) {
					Sys.setAlpha( 128 );
					m_color.a = 128;
				} else {
					Sys.cur_disp.setRenderMode( 1, 255, 255 );
					
					m_blend_mode = 1;
				}
			}
		} else {
			Sys.setColor(0, 0, 0);
			m_color.r = 0;
			m_color.g = 0;
			m_color.b = 0;
		}
		
		int g2 = 0;
		int hk2 = 0;
		
		mesh_init();

		bool sss = false;
		
		// For these effects, strips extend 120 pixels past the left edge and the full-width strip
		// grows to 495.
		if( effectno == oppo_id || effectno == 13 || effectno == 252 || effectno == 193 )
			sss = true;
		
		for (a = 0; a < 240; a++) {
			if(lsc != null && c <= 0) {
		    	// This table ends on any header without bit 0x80, and its scroll index steps by 2
		    	// per line.
		    	if((lsc[n] & 0x80) == 0x00) {
			    	lsc = null;
			    	lsc2 = null;
		    	} else {
					c = lsc[n++] & 0x7f;
					h = lsc[n++];
					n++;
			    }
		    }
		    
		    if(lsc != null) {
				i = lsc2[h];
				h += 2;
			    c--;
		    } else {
				i = 0;
			}
		    
		    e = bg3_window_l[a];
		    f = bg3_window_r[a];
		    if(a == 0) {
				g2=e;
				hk2=f;
				g = i;
				j = 1;
			} else if(a == 239 || i != g || e != g2 || f != hk2) {
				// IO_W34SEL bit 0 draws inside the window (g2 to hk2); otherwise the two strips
				// outside it are drawn. g2 of 255 means no window on that run.
				if( ( Work.io[Work.IO_W34SEL] & 0x1 ) != 0 ) {
					if(g2 != 255) {
						if(flg == 1) {
				    		scr3_check();

				    		// Source x wraps at 256, so a strip that passes 255 splits in two.
				    		// g2=100, hk2=200 and g=100 give b=200; 56 pixels come from 200..255
				    		// and the remaining 44 from source x 0.
				    		b = g2 + g & 0xff;
				    		d = hk2 - g2;
				    		
							if(b + d > 255) {
					    		d = 256 - b;
					    	}
							
				    		mesh_add( g2, a-j, b, a-j, d, j + 1 );
				    		if(b + (hk2 - g2) > 255) {
					    		mesh_add( g2 + d, a-j, 0, a-j, hk2 - g2 - d, j + 1 );
					    	}
				    	} else {
				    		mesh_add_c( g2, a-j, hk2 - g2, j + 1 );
				    	}
					}
				} else {
				    scr3_check();

				    if (g2 != 255) {
						if(flg == 1) {
							if( sss ) {
								mesh_add( -120, a-j, 0, a-j, g2 + g + 120, j + 1 );
					    		mesh_add( hk2, a-j, hk2 + g, a-j, 255 - hk2 + 120, j + 1 );
							} else {
					    		mesh_add( 0, a-j, 0, a-j, g2 + g, j + 1 );
					    		mesh_add( hk2, a-j, hk2 + g, a-j, 255 - hk2, j + 1 );
					    	}
					    } else {
					    	mesh_add_c( 0, a-j, g2, j + 1 );
					    	mesh_add_c( hk2, a-j, 255 - hk2, j + 1 );
					    }
					} else if(flg == 1) {
						if( sss ) {
							mesh_add( -120, a-j, g, a-j, 495, j + 1 );
						} else {
					    	mesh_add( 0, a-j, g, a-j, 240, j + 1 );
					    }
					} else {
				    	mesh_add_c( 0, a-j, 240, j + 1 );
				    }
				}
			    
			    g2=e;
				hk2=f;
			    g = i;
			    j = 0;
			} else {
				j++;
			}
		}

		Sys.setAlpha( 255 );
		
		mesh_draw( m_img_bg3, flg );

		return 1;
	}
	/////////////////////////////////////////  
	//name.
	//  drawWindowMonster
	//role.
	//  make drawing and end subroutine.
	/////////////////////////////////////////
	public void	drawWindowMonster(int flg)
	{
		int a, b, c, d, e, f;

		// Window edges come from bg3_window_r[a] and [a+256], clamped to 0..255, and the source
		// offset comes from laster_buf, which repeats every 112 lines. Each line is its own strip,
		// with the same split at 256.
		if( flg == 1 && ( Work.io[ Work.IO_CGADDSUB ] & 0x04 ) != 0 ) {
			if( ( Work.io[ Work.IO_CGADDSUB ] & 0x40 ) != 0 )
				Sys.setAlpha( 128 );
			else
				Sys.cur_disp.setRenderMode( 1, 255, 255 );
		}
		
		mesh_init();
		for (a = 0; a < 240; a++) {
		    f = laster_buf[a % 112];
		
		    d = bg3_window_r[a];
		    if(d < 0)  d = 0;
		    if(d > 0xff)  d = 0xff;

		    e = bg3_window_r[a + 256];
		    if(e < 0)  e = 0;
		    if(e > 0xff)  e = 0xff;
		    
		    if(d != 0xff) {
		    	b = d + f & 0xff;
		    	c = e - d;
		    	if(b + c > 255) {
			    	c = 256 - b;
			    }
			    
			    mesh_add( d, a, b, a, c, 1 );
				
		    	if(b + (e - d) > 255) {
			    	mesh_add( d + c, a, 0, a, e - d - c, 1 );
			    }
			}
		}

		int old_efffectno = effectno;
			
		effectno = -1;
		
		mesh_draw( GS.m_render_texture, null, 1, false );
		
		effectno = old_efffectno;
		
		Sys.setAlpha( 255 );
	}
	
	public void storePlayer(int n, int pal) {
		int i;

		// The argument is reused as a slot index, and n becomes that slot's object number; object
		// numbers above 205 are ignored.
		i = n;
		n = p_obj_no[i];
		
		if(n > 205)  return;
		// The image and palette reload only when the object changes, but storeImage runs on every
		// call.
		if(pcimg[i].id != n) {
			pcimg[i].killImage();
			pcimg[i].init(4, n, oppo_type);
			if(pal < 0) {
				if(p_obj_no[i] < t_axe) {
					// Each palette is 16 RGB entries, so palette 2 starts at byte 2*16*3 = 96.
					// palorg keeps an unmodified copy of those 48 bytes.
					pcimg[i].setPalette(Data.pcpal, (p_pal_no[i] & 0xff) * 16 * 3);
				} else if(p_obj_no[i] == 203 || p_obj_no[i] == 204) {
					// The palette index is ((p_pal_no - 288) & pro_len) + 256, then mapped through
					// Main.menu.get_new_class_id.
					int a1 = (p_pal_no[i] - 288 & pro_len) + 256;
					a1 = Main.menu.get_new_class_id(a1);
					pcimg[i].setPalette(Data.pcpal, a1 * 16 * 3);
				} else {
					pcimg[i].setPalette(Data.sdpal, (Data.sd_tbl[n * 2 + 1] & 0xff) * 16 * 3);
				}
				System.Array.Copy(pcimg[i].pal, 0, pcimg[i].palorg, 0, 48);
			} else {
				pcimg[i].setPalette(colmain, pal * 16 * 3);
				playerimg_pal[i] = pal;
			}
		}
		pcimg[i].storeImage();
	}
	
	public void	drawPlayer(int no, int atr, int x, int y, int flg, int pri) {
		int i, flip;
		
		// Bits 8-10 of no select the slot, and the low byte 255 selects filled rectangles instead
		// of a sprite cell.
		i = no / 256 & 7;
		if(flg == 0)  storePlayer(i, -1);
		
		flip = 0;
		if((atr & 0x40) != 0)  flip |= 0x02;
		if((atr & 0x80) != 0)  flip |= 0x01;
		
		Sys.setFlipMode( flip );
		// The fill colour is palette entry 1 from palorg (bytes 3-5).
		if( ( no & 0xff ) == 255 ) {
			Sys.cur_disp.setColor( DGraphics.getColorOfRGB( 
				pcimg[ i ].palorg[ 3 ] & 0xff, 
				pcimg[ i ].palorg[ 4 ] & 0xff, 
				pcimg[ i ].palorg[ 5 ] & 0xff
			) );
			
			GS.FillRect2( x + 8, y + 23, pri, 9, 4, Sys.cur_disp.m_color );
			GS.FillRect2( x + 7, y + 24, pri, oppo_id, 2, Sys.cur_disp.m_color );
		} else {
			// Cells are 26x26 in a single row, so p_pat_no 3 reads from source x 78.
			Sys.drawImageDepth( flip, pcimg[ i ].img, x, y, p_pat_no[ i ] * 26, 0, 26, 26, pri, 0.95f );
		}
	}
}
