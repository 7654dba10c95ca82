public partial class Effect
{
/*================================ Fado/Waipe Out exist effect cleared() ================================*/
private int
boss_cls( ){
	// proc[procstg] keeps the state: slot 0 is the phase and slot 1 is a counter. The phase checks
	// are separate ifs, so a phase set in one block can run its own block in the same call.
	if( proc[ procstg ][ 0 ] == 0 ) {		//First time only
		Sound.stopAll();
		proc[ procstg ][ 0 ] = 5 ;
		proc[ procstg ][ 1 ] = 6 ;
	}
	// The counter starts at 6, and the first decrement happens in the same call that set it, so
	// the sixth call reaches zero and starts the nested process.
	if( proc[ procstg ][ 0 ] == 5 ) {
		proc[ procstg ][ 1 ] -- ;
		if( proc[ procstg ][ 1 ] == 0 ) {
			procinit( procstg + 1 );
			proc[ procstg ][ 0 ] = exec_number ;
		}
	}
	if( proc[ procstg ][ 0 ] == exec_number ) {
		// prosece runs one level deeper on the proc row that procinit prepared. procstg must be
		// restored before the result is checked, so that the phase write lands in this level's
		// row.
		procstg ++ ;
		int a = prosece( 200 );
		procstg -- ;
		if( a == 1 ) {
			proc[ procstg ][ 0 ] = 20 ;
		}
	}
	if( proc[ procstg ][ 0 ] == 20 ) {
		Work.sound[0]=(byte)oppo_type/*0x10*/;		//sound tone number(CGRAM address)
		Work.sound[1]=(byte)t_glaive/*0x2d*/;
		Work.sound[2]=0xff;

		Sound.setBgm(Work.sound[1]);	//BGM starting

		bg2_laster_set();					//wave DMA setting
		// boss_mask lowers cls_line by one per call, counting down from this 200.
		cls_line = 200 ;
		lastdemo = 1 ; 				//BGM tack switch = BGM
		procinit( procstg + 1 );
		proc[ procstg ][ 0 ] = 30 ;
	}
	if( proc[ procstg ][ 0 ] == 30 ) {
		procstg ++ ;
		int a = prosece( 77 );
		procstg -- ;
		if( a == 1 ) {
			proc[ procstg ][ 0 ] = 40 ;
		}
	}
	if( proc[ procstg ][ 0 ] == 40 ) {
		crt_fout();
		// Clearing hdmaswi also clears the 0x10, 0x20 and 0x40 bits that bg2_laster_set turned on.
		hdmaswi = 0 ;
		eveswi = 0 ;
		// Returns 1 only once the whole sequence has ended. Every earlier call returns 0.
		return 1;
	}
	return 0 ;
} /* boss_cls */
/*================================ Dark has come from the periphery of the booth on the stage during the battle with the boss on it. ================================*/
private void
boss_mask(){
	cls_line -- ;
} /* boss_mask */
/*================================ PL adds a move to the axes. ================================*/
private void
pl_oamsub_calc(){
} /* pl_oamsub_calc */

private void
bg2_laster_set( ) {
	int a;

	// Current values sit in the even slots from 0 and their targets in the even slots from 64. A
	// t_axe above 32 would make the two ranges overlap.
	for( a = 0 ; a < t_axe ; a ++ ) {
		laster_buf[ a * 2      ] = 0;
		laster_buf[ a * 2 + 64 ] = laster_data[ a ] ;
	}
	for( a = 0 ; a < 7 ; a ++ ) {
		wlaster[ a * 3     ] = 160;
		wlaster[ a * 3 + 1 ] = 0;
	}
	wlaster[ 21 ] = 0;

	// All three channels read the same wlaster and laster_buf tables, so BG2 vertical, BG2
	// horizontal and BG1 vertical scroll get the same values.
	Work.dma[6].param=0x42;
	Work.dma[6].b_idx=Work.IO_BG2VOFS;
	Work.dma[6].a_adr=wlaster;
	Work.dma[6].a_idx=0;
	Work.dma[6].a_adr2=laster_buf;
	hdmaswi |= 0x40;     

	Work.dma[5].param=0x42;
	Work.dma[5].b_idx=Work.IO_BG2HOFS;
	Work.dma[5].a_adr=wlaster;
	Work.dma[5].a_idx=0;
	Work.dma[5].a_adr2=laster_buf;
	hdmaswi |= 0x20;

	Work.dma[4].param=0x42;
	Work.dma[4].b_idx=Work.IO_BG1VOFS;
	Work.dma[4].a_adr=wlaster;
	Work.dma[4].a_idx=0;
	Work.dma[4].a_adr2=laster_buf;
	hdmaswi |= 0x10;     
} /* bg2_laster_set */

private void
bg2_laster_shift(){
	int a;

	// Rotates both halves left by one even slot and leaves the odd slots untouched. Slot 0 wraps
	// to 62, and slot 64 wraps to 126.
	int tmp = laster_buf[ 0 ];
	int tmp2 = laster_buf[ 64 ];
	for( a = 0 ; a < 31 ; a ++ ) {
		laster_buf[ a * 2 ] = laster_buf[ a * 2 + 2 ];
		laster_buf[ a * 2 + 64 ] = laster_buf[ a * 2 + 64 + 2 ];
	}
	laster_buf[ 62 ] = tmp;
	laster_buf[ 126 ] = tmp2;
} /* bg2_laster_shift */

private void
bg2_laster_calc(){
	int a;

	for( a = 0 ; a < t_axe ; a ++ ) {
		// Steps each current value by one toward its target per call. For example, current 3 with
		// target 5 gives 4, then 5, then no change.
		if( laster_buf[ a * 2 + 64 ] != laster_buf[ a * 2 ] ) {
			if( laster_buf[ a * 2 + 64 ] < laster_buf[ a * 2 ] ) {
				laster_buf[ a * 2 ] -- ;
			} else {
				laster_buf[ a * 2 ] ++ ;
			}
		}
	}
} /* bg2_laster_calc */
/*================================ Boss came out ================================*/
private int
boss_come( ) {			//import[command number by the procstg ]
	// Uses the same phase and counter layout as boss_cls. Phase 0 falls into the exec_number block
	// in the same call.
	if( proc[ procstg ][ 0 ] == 0 ) {		//first time only
		window_set_boss();					//mask setting
		boss_dma_set();					//wave DMA setting
		sound_call( 119 );		//departure
		tmp_b = 1 ;
		tmp_l = 64 ;
		proc[ procstg ][ 0 ] = exec_number ;
		proc[ procstg ][ 1 ] = 0 ;
		bosscomeflg = 1 ;
		bosscomeflg2 = 128 ;
	}
	if( proc[ procstg ][ 0 ] == exec_number ) {
		window_calc2();
		// The *4/2/2 cancels out for non-negative counters, so radius equals the counter: 0 to 95
		// here and 96 to 191 in phase 20.
		radius = proc[ procstg ][ 1 ] * 4 / 2 / 2 ;
		work_h_move();
		work_shift();
		work_h_move();
		work_shift();
		work_h_move();
		work_shift();
		// tmp_b starts at 1 and reaches -95 when the counter hits 96. Phase 20 raises it back to 1
		// over the next 96 calls, so the per-call drift slows, reverses and returns.
		tmp_b -- ;
		proc[ procstg ][ 1 ] ++ ;
		if( proc[ procstg ][ 1 ] >= 96 ) {
			proc[ procstg ][ 0 ] = 20 ;
			tmp_l = 64 ;
		}
	} else if( proc[ procstg ][ 0 ] == 20 ) {
		window_calc2();
		radius = proc[ procstg ][ 1 ] * 4 / 2 / 2 ;
		work_h_move();
		work_shift();
		work_h_move();
		work_shift();
		work_h_move();
		work_shift();
		tmp_b ++ ;
		proc[ procstg ][ 1 ] ++ ;
		if( proc[ procstg ][ 1 ] >= 192 ) {
			proc[ procstg ][ 0 ] = 30 ;
			// Phase 30 lasts 41 calls, while the counter runs from 40 down to -1.
			proc[ procstg ][ 1 ] = 40 ;
		}
	} else if( proc[ procstg ][ 0 ]  == 30 ) {
		work_shift();
		work_shift();
		work_shift();
		work_inc_dec();
		work_inc_dec();
		work_inc_dec();
		work_inc_dec();
		bosscomeflg2 -= 4 ;
		proc[ procstg ][ 1 ] -- ;
		if( proc[ procstg ][ 1 ] < 0 ) {
			sound_call(123);	//collapse
			proc[ procstg ][ 0 ] = 40 ;
			proc[ procstg ][ 1 ] = 255 ;
		}
	} else if( proc[ procstg ][ 0 ]  == 40 ) {
		work_inc_dec();
		work_inc_dec();
		work_inc_dec();
		work_inc_dec();
		bosscomeflg2 = 0 ;
		kagenzan_direct = 2 ;
		kagenzan_direct_col[ 0 ] = 255;kagenzan_direct_col[ 1 ] = 255;kagenzan_direct_col[ 2 ] = 255;
		// Alpha runs 255, 231 and onward down by 24. After 15 the counter becomes -9, so the fade
		// takes 11 calls before 1 is returned.
		kagenzan_direct_col[ 3 ] = proc[ procstg ][ 1 ];
		proc[ procstg ][ 1 ] -= 24 ;
		if( proc[ procstg ][ 1 ] <= 0 ) {
			kagenzan_direct = -1;
			proc[ procstg ][ 0 ] = 50 ;
			bosscomeflg = 0 ;
			return 1 ;
		}
	}
	return 0 ;
} /* boss_come */
/*================================ to fit the demand speed for waveform calculation ================================*/
private void
work_h_move() {
	int a;

	for( a = 0 ; a < 112 ; a ++ ) {
		// tmp_b can be negative, which lowers every entry.
		laster_buf[ a ] = laster_buf[ a ] + tmp_b;
	}
} /* work_h_move */
/*================================ shift of a waveform ================================*/
private void
work_shift() {
	int a;

	// Only entries 0 to 111 rotate, so the end flag at 112 that boss_dma_set writes stays in
	// place.
	int tmp = laster_buf[ 0 ];
	for( a = 0 ; a < 111 ; a ++ ) {
		laster_buf[ a ] = laster_buf[ a + 1 ];
	}
	laster_buf[ 111 ] = tmp;
} /* work_shift */
/*================================ wave gradually changes ================================*/
private void
work_inc_dec() {
	int a;

	for( a = 0 ; a < 112 ; a ++ ) {
		// Steps the low byte, read as a signed offset, toward 0. For example, 0x03 goes to 2, 1,
		// 0, and 0xFE goes to 0xFF and then 0x100, whose low byte is 0. A value of -1 has low byte
		// 0xFF and so steps up to 0.
		if( ( laster_buf[ a ] & 0x00ff ) == 0 ) {	//the lower byte of WORD is zero
		} else if( (laster_buf[ a ] & 0x0080 ) == 0 ) {	//the flag of the lower byte of WORD value is zero
			laster_buf[ a ] -- ;
		} else {											//the flag of the lower byte of WORD value is 1
			laster_buf[ a ] ++ ;
		}
	}
} /* work_inc_dec */

private void
boss_dma_set() {
	int a;

	for( a = 0 ; a < 112 ; a ++ ) {
		laster_buf[ a ] = come_data[ a ];
	}
	laster_buf[ 112 ] = 0; 				//set end flag
} /* boss_dma_set */
/*================================ mask setting ================================*/
private void
window_set(){
	int a;

	// Left edges in entries 0 to 239 start at 255 and right edges in entries 256 to 495 start at
	// 0. Every line keeps left above right until a calc routine writes it.
	cirprs = oppo_type;
	radius = 0 ;
	center_x = 96 ;
	center_y = 112 ;

	for( a = 0 ; a < 240 ; a ++ ) {
		bg3_window_r[ a ] = 255;
		bg3_window_r[ a + 256] = 0;
	}
} /* window_set */

private void
window_set_boss(){
	int a;

	cirprs = oppo_type;
	radius = 0 ;
	center_x = 88 ;
	center_y = 128 ;

	for( a = 0 ; a < 240 ; a ++ ) {
		bg3_window_r[ a ] = 255;
		bg3_window_r[ a + 256] = 0;
	}
} /* window_set_boss */
/*================================ find left/right end coordinate values from radius ================================*/
private void
window_calc(){
	int a;
	int b;

	// Each of the 256 steps takes its edges from ang_calc_x, clamped to 0 and 255. It writes two
	// lines above and two below center_y, and only the upper row is clamped at 0.
	for( a = 0 ; a < 256 ; a ++ ) {
		b = ang_calc_x( a ) ;
		tmp_c = center_x - b ;
		if( tmp_c < 0 ) {
			tmp_c = 0;
		}
		tmp_d = center_x +b;
		if( tmp_d > 255 ) {
			tmp_d = 255;
		}
		b = center_y - ang_calc_y( 255 - a ) ;
		if( b < 0 ) {
			b = 0;
		}

		bg3_window_r[ b ]       = tmp_c;
		bg3_window_r[ (b) + 1 ] = tmp_c;
		bg3_window_r[ (b) + 256 ] = tmp_d;
		bg3_window_r[ (b) + 257 ] = tmp_d;

		b = center_y + ang_calc_y( 255 - a ) ;
		bg3_window_r[ b ]       = tmp_c;
		bg3_window_r[ (b) + 1 ] = tmp_c;
		bg3_window_r[ (b) + 256 ] = tmp_d;
		bg3_window_r[ (b) + 257 ] = tmp_d;
	}
} /* window_calc */

private void
window_calc2(){
	int a;
	int b;

	for( a = 0 ; a < 256 ; a ++ ) {
		// Halving the offset narrows the shape. For example, an offset of 40 with center_x 88
		// gives a left edge of 68 and a right edge of 108.
		b = ang_calc_x( a ) / 2 ;
		tmp_c = center_x - b ;
		if( tmp_c < 0 ) {
			tmp_c = 0;
		}
		tmp_d = center_x +b;
		if( tmp_d > 255 ) {
			tmp_d = 255;
		}
		b = center_y - ang_calc_y( 255 - a ) ;
		if( b < 0 ) {
			b = 0;
		}

		bg3_window_r[ b ]         = tmp_c;
		bg3_window_r[ b + 1]      = tmp_c;
		bg3_window_r[ b + 256 ]   = tmp_d;
		bg3_window_r[ b + 257 ]   = tmp_d;

		b = center_y + ang_calc_y( 255 - a ) ;
		bg3_window_r[ b ]         = tmp_c;
		bg3_window_r[ b + 1]      = tmp_c;
		bg3_window_r[ b + 256 ]   = tmp_d;
		bg3_window_r[ b + 257 ]   = tmp_d;
	}
} /* window_calc2 */
}
