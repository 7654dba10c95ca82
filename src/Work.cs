/// <summary>
/// Holds the game's shared state as static arrays, plus the index constants that name slots inside
/// them. MEMBER_MAX, PARTY_MAX and IO_MAX equal the row length of memberdata and memberdata_b, the
/// length of partydata and the length of io. The SAVE_ constants describe a separate, more tightly
/// packed record whose offsets differ from the PARTY_ ones. The dma array starts with null entries,
/// so init() must run before any dma element is used. getBattleCount and checkBCRank both decode a
/// per-floor band from Data.tsuioku_btl_level on maps 496 and up, and both measure it against
/// bc_band.
/// </summary>
public class Work
{
	/// <summary>
	/// A field's width is the gap to the next constant. number spans slots 0 and 1, since
	/// obj_number starts at 2.
	/// </summary>
	public const int MEMBER_number = 0;

	public const int MEMBER_obj_number = 2;

	public const int MEMBER_id = 3;

	public const int MEMBER_status0 = 4;

	public const int MEMBER_status1 = 5;

	/// <summary>
	/// hp and hp_max each take two slots (14–15 and 16–17), while lp through wp_max take one slot
	/// each.
	/// </summary>
	public const int MEMBER_status2 = 6;

	public const int MEMBER_status3 = 7;

	public const int MEMBER_status4 = 8;

	public const int MEMBER_status5 = 9;

	public const int MEMBER_timer0 = 10;

	public const int MEMBER_timer1 = 11;

	public const int MEMBER_timer2 = 12;

	public const int MEMBER_timer3 = 13;

	public const int MEMBER_hp = 14;

	public const int MEMBER_hp_max = 16;

	public const int MEMBER_lp = 18;

	public const int MEMBER_lp_max = 19;

	public const int MEMBER_jp = 20;

	public const int MEMBER_jp_max = 21;

	public const int MEMBER_wp = 22;

	public const int MEMBER_wp_max = 23;

	public const int MEMBER_slash_lev = 24;

	public const int MEMBER_beat_lev = 25;

	public const int MEMBER_thrust_lev = 26;

	public const int MEMBER_shot_lev = 27;

	public const int MEMBER_wrestle_lev = 28;

	public const int MEMBER_fire_lev = 29;

	public const int MEMBER_water_lev = 30;

	public const int MEMBER_air_lev = 31;

	public const int MEMBER_earth_lev = 32;

	public const int MEMBER_astral_lev = 33;

	public const int MEMBER_abyss_lev = 34;

	public const int MEMBER_sword = 35;

	public const int MEMBER_g_sword = 36;

	public const int MEMBER_axe = 37;

	public const int MEMBER_club = 38;

	public const int MEMBER_spear = 39;

	public const int MEMBER_rapier = 40;

	public const int MEMBER_bow = 41;

	public const int MEMBER_wrestle = 42;

	public const int MEMBER_fire = 43;

	public const int MEMBER_water = 44;

	public const int MEMBER_air = 45;

	public const int MEMBER_earth = 46;

	public const int MEMBER_astral = 47;

	public const int MEMBER_abyss = 48;

	public const int MEMBER_slash_mem = 49;

	public const int MEMBER_beat_mem = 50;

	public const int MEMBER_thrust_mem = 51;

	public const int MEMBER_shot_mem = 52;

	/// <summary>
	/// Each *_exp field takes two slots, from hp_exp at 104 to abyss_exp at 126–127.
	/// </summary>
	public const int MEMBER_wrestle_mem = 53;

	public const int MEMBER_fire_mem = 54;

	public const int MEMBER_water_mem = 55;

	public const int MEMBER_air_mem = 56;

	public const int MEMBER_earth_mem = 57;

	public const int MEMBER_astral_mem = 58;

	public const int MEMBER_abyss_mem = 59;

	public const int MEMBER_waza_control = 60;

	public const int MEMBER_waza_equip = 61;

	public const int MEMBER_jyutu_equip = 69;

	public const int MEMBER_weapon0 = 77;

	public const int MEMBER_weapon1 = 78;

	public const int MEMBER_weapon2 = 79;

	public const int MEMBER_weapon3 = 80;

	public const int MEMBER_armor0 = 81;

	public const int MEMBER_armor1 = 82;

	/// <summary>
	/// reserve fills slots 136–152, the 17 slots before the _b block.
	/// </summary>
	public const int MEMBER_armor2 = 83;

	public const int MEMBER_armor3 = 84;

	public const int MEMBER_prop_defence = 85;

	public const int MEMBER_cond_defence = 93;

	public const int MEMBER_parry_prop = 94;

	public const int MEMBER_parry_success = 95;

	public const int MEMBER_def_addition = 96;

	public const int MEMBER_str_now = 97;

	public const int MEMBER_dex_now = 98;

	public const int MEMBER_force_now = 99;

	public const int MEMBER_magic_now = 100;

	public const int MEMBER_agility_now = 101;

	public const int MEMBER_endur_now = 102;

	public const int MEMBER_waza_getting = 103;

	public const int MEMBER_hp_exp = 104;

	public const int MEMBER_slash_exp = 106;

	public const int MEMBER_beat_exp = 108;

	public const int MEMBER_thrust_exp = 110;

	public const int MEMBER_shot_exp = 112;

	public const int MEMBER_wrestle_exp = 114;

	public const int MEMBER_fire_exp = 116;

	public const int MEMBER_water_exp = 118;

	public const int MEMBER_air_exp = 120;

	public const int MEMBER_earth_exp = 122;

	public const int MEMBER_astral_exp = 124;

	public const int MEMBER_abyss_exp = 126;

	public const int MEMBER_strength_a = 128;

	public const int MEMBER_dexterity_a = 129;

	public const int MEMBER_force_a = 130;

	public const int MEMBER_magic_a = 131;

	public const int MEMBER_agility_a = 132;

	public const int MEMBER_endur_a = 133;

	public const int MEMBER_chose_page = 134;

	public const int MEMBER_chose_line = 135;

	public const int MEMBER_reserve = 136;

	public const int MEMBER_number_b = 153;

	public const int MEMBER_obj_number_b = 155;

	public const int MEMBER_id_b = 156;

	public const int MEMBER_status0_b = 157;

	public const int MEMBER_status1_b = 158;

	public const int MEMBER_status2_b = 159;

	public const int MEMBER_status3_b = 160;

	public const int MEMBER_status4_b = 161;

	public const int MEMBER_status5_b = 162;

	public const int MEMBER_timer0_b = 163;

	public const int MEMBER_timer1_b = 164;

	public const int MEMBER_timer2_b = 165;

	public const int MEMBER_timer3_b = 166;

	public const int MEMBER_hp_b = 167;

	public const int MEMBER_hp_max_b = 169;

	public const int MEMBER_lp_b = 171;

	public const int MEMBER_lp_max_b = 172;

	public const int MEMBER_jp_b = 173;

	public const int MEMBER_jp_max_b = 174;

	public const int MEMBER_wp_b = 175;

	public const int MEMBER_wp_max_b = 176;

	public const int MEMBER_slash_lev_b = 177;

	/// <summary>
	/// strength_b through endur_b fill the last six slots, 250–255, so the row ends exactly at
	/// MEMBER_MAX.
	/// </summary>
	public const int MEMBER_beat_lev_b = 178;

	public const int MEMBER_thrust_lev_b = 179;

	public const int MEMBER_shot_lev_b = 180;

	public const int MEMBER_wrestle_lev_b = 181;

	public const int MEMBER_fire_lev_b = 182;

	public const int MEMBER_water_lev_b = 183;

	public const int MEMBER_air_lev_b = 184;

	public const int MEMBER_earth_lev_b = 185;

	public const int MEMBER_astral_lev_b = 186;

	public const int MEMBER_abyss_lev_b = 187;

	public const int MEMBER_sword_b = 188;

	public const int MEMBER_g_sword_b = 189;

	public const int MEMBER_axe_b = 190;

	public const int MEMBER_club_b = 191;

	public const int MEMBER_spear_b = 192;

	public const int MEMBER_rapier_b = 193;

	public const int MEMBER_bow_b = 194;

	public const int MEMBER_wrestle_b = 195;

	public const int MEMBER_fire_b = 196;

	public const int MEMBER_water_b = 197;

	public const int MEMBER_air_b = 198;

	public const int MEMBER_earth_b = 199;

	public const int MEMBER_astral_b = 200;

	public const int MEMBER_abyss_b = 201;

	public const int MEMBER_slash_mem_b = 202;

	public const int MEMBER_beat_mem_b = 203;

	public const int MEMBER_thrust_mem_b = 204;

	public const int MEMBER_shot_mem_b = 205;

	public const int MEMBER_wrestle_mem_b = 206;

	public const int MEMBER_fire_mem_b = 207;

	public const int MEMBER_water_mem_b = 208;

	public const int MEMBER_air_mem_b = 209;

	public const int MEMBER_earth_mem_b = 210;

	public const int MEMBER_astral_mem_b = 211;

	public const int MEMBER_abyss_mem_b = 212;

	public const int MEMBER_waza_control_b = 213;

	public const int MEMBER_waza_equip_b = 214;

	public const int MEMBER_jyutu_equip_b = 222;

	public const int MEMBER_weapon0_b = 230;

	public const int MEMBER_weapon1_b = 231;

	public const int MEMBER_weapon2_b = 232;

	public const int MEMBER_weapon3_b = 233;

	public const int MEMBER_armor0_b = 234;

	public const int MEMBER_armor1_b = 235;

	public const int MEMBER_armor2_b = 236;

	public const int MEMBER_armor3_b = 237;

	public const int MEMBER_prop_defence_b = 238;

	public const int MEMBER_cond_defence_b = 246;

	public const int MEMBER_parry_prop_b = 247;

	public const int MEMBER_parry_success_b = 248;

	public const int MEMBER_def_addition_b = 249;

	public const int MEMBER_strength_b = 250;

	public const int MEMBER_dexterity_b = 251;

	public const int MEMBER_force_b = 252;

	public const int MEMBER_magic_b = 253;

	public const int MEMBER_agility_b = 254;

	public const int MEMBER_endur_b = 255;

	/// <summary>
	/// This matches the second dimension of memberdata and memberdata_b (256).
	/// </summary>
	public const int MEMBER_MAX = 256;

	public const int PARTY_hero_map = 0;

	public const int PARTY_hero_pos = 2;

	/// <summary>
	/// Each vehicle position takes five slots (4, 9, 14, 19), ending at 23.
	/// </summary>
	public const int PARTY_vehicle0_pos = 4;

	public const int PARTY_vehicle1_pos = 9;

	public const int PARTY_vehicle2_pos = 14;

	public const int PARTY_vehicle3_pos = 19;

	public const int PARTY_party_number = 24;

	public const int PARTY_party_money = 25;

	public const int PARTY_formation = 27;

	/// <summary>
	/// narabi spans five slots (28–32), and party_item then spans 64 (33–96).
	/// </summary>
	public const int PARTY_narabi = 28;

	public const int PARTY_party_item = 33;

	/// <summary>
	/// flag_tbl spans 128 slots (97–224). box_flag_tbl and the four waza/mikiri tables after it
	/// take 32 each.
	/// </summary>
	public const int PARTY_flag_tbl = 97;

	public const int PARTY_box_flag_tbl = 225;

	public const int PARTY_waza_flag = 257;

	public const int PARTY_mikiri_flag = 289;

	public const int PARTY_r_waza_flag = 321;

	public const int PARTY_r_mikiri_flag = 353;

	public const int PARTY_p_slash_lev = 385;

	public const int PARTY_p_beat_lev = 386;

	public const int PARTY_p_thrust_lev = 387;

	public const int PARTY_p_shot_lev = 388;

	public const int PARTY_p_wrestle_lev = 389;

	public const int PARTY_p_fire_lev = 390;

	public const int PARTY_p_water_lev = 391;

	public const int PARTY_p_air_lev = 392;

	public const int PARTY_p_earth_lev = 393;

	public const int PARTY_p_astral_lev = 394;

	public const int PARTY_p_abyss_lev = 395;

	public const int PARTY_p_slash_exp = 396;

	public const int PARTY_p_beat_exp = 398;

	public const int PARTY_p_thrust_exp = 400;

	public const int PARTY_p_shot_exp = 402;

	public const int PARTY_p_wrestle_exp = 404;

	public const int PARTY_p_fire_exp = 406;

	public const int PARTY_p_water_exp = 408;

	public const int PARTY_p_air_exp = 410;

	public const int PARTY_p_earth_exp = 412;

	public const int PARTY_p_astral_exp = 414;

	public const int PARTY_p_abyss_exp = 416;

	public const int PARTY_budget = 418;

	/// <summary>
	/// stock_item spans 256 slots (421–676). budget before it takes three (418–420).
	/// </summary>
	public const int PARTY_stock_item = 421;

	public const int PARTY_mess_speed = 677;

	public const int PARTY_dashmode = 678;

	public const int PARTY_music_no = 679;

	public const int PARTY_ret_jump = 680;

	public const int PARTY_calender = 684;

	/// <summary>
	/// battle_count has two slots (686–687) by spacing, but getBattleCount and checkBCRank read
	/// only slot 686.
	/// </summary>
	public const int PARTY_battle_count = 686;

	public const int PARTY_last_emper_na = 688;

	public const int PARTY_last_emper_id = 696;

	public const int PARTY_emp_flag = 697;

	public const int PARTY_emp_number = 729;

	public const int PARTY_emp_counter = 793;

	public const int PARTY_s_people_number = 794;

	public const int PARTY_s_people_condition = 795;

	public const int PARTY_s_people_move_timing = 796;

	public const int PARTY_s_people_direction = 797;

	public const int PARTY_s_people_x = 798;

	public const int PARTY_s_people_y = 799;

	public const int PARTY_s_people_add_plus = 800;

	public const int PARTY_s_people_speed_count = 801;

	public const int PARTY_s_people_move_pat = 802;

	public const int PARTY_s_people_move_ofs = 803;

	public const int PARTY_s_people_move_count = 804;

	public const int PARTY_s_people_move_tbl_num = 805;

	public const int PARTY_s_people_id = 806;

	public const int PARTY_s_people_original_id = 807;

	public const int PARTY_s_people_obj_no = 808;

	public const int PARTY_s_yotte_mode = 809;

	public const int PARTY_s_peo_num_col_atr_up = 811;

	public const int PARTY_s_peo_num_col_atr_down = 812;

	public const int PARTY_s_peo_num_col_atr_sp = 813;

	public const int PARTY_s_peo_obj_put_type = 815;

	public const int PARTY_s_dummy = 816;

	public const int PARTY_ss_dummy = 818;

	/// <summary>
	/// time spans four slots here (1562–1565), but SAVE_time gives it only two bytes.
	/// </summary>
	public const int PARTY_time = 1562;

	public const int PARTY_map_name_no = 1566;

	public const int PARTY_new_flag_tbl = 1567;

	public const int PARTY_record_flag_tbl = 1695;

	/// <summary>
	/// This name stands as written. Like record_flag_tbl and record_read_tbl, it spans 128 slots
	/// (1823–1950).
	/// </summary>
	public const int PARAY_flag_reserve = 1823;

	public const int PARTY_record_read_tbl = 1951;

	public const int PARTY_add_content_flg = 2079;

	public const int PARTY_indicator_flg = 2080;

	/// <summary>
	/// This equals the length of partydata (2081). indicator_flg at 2080 is the last slot.
	/// </summary>
	public const int PARTY_MAX = 2081;

	/// <summary>
	/// The partydata slots the field UI reads. MODE is the dash mode: bit 0 hides the virtual pad
	/// and bit 1 puts the dash button on the right. FLOOR is the hero's map (low 9 bits).
	/// </summary>
	public enum UserData
	{
		/// <summary>
		/// The enum values are the partydata indices themselves, so a cast such as
		/// (int)UserData.MODE can index partydata directly.
		/// </summary>
		MODE = PARTY_dashmode,
		FLOOR = PARTY_hero_map
	}

	/// <summary>
	/// flash_in_on_message fades in from the colour (QUEST_DATA_SEG + 0x23, 0, 0): full red.
	/// </summary>
	public const int QUEST_DATA_SEG = 0xDC;

	/// <summary>
	/// These constants name slots inside the s_dummy/ss_dummy span. dr_kakikae_p shares 816 with
	/// PARTY_s_dummy, so both names address the same slot.
	/// </summary>
	public const int PARTY_dr_kakikae_p = 816;

	public const int PARTY_man_id_save = 817;

	/// <summary>
	/// This has the same value as PARTY_ss_dummy (818).
	/// </summary>
	public const int PARTY_ss_dummy00 = 818;

	public const int PARTY_cgswsel_save = 840;

	public const int PARTY_coldata_save = 841;

	public const int PARTY_ss_dummy01 = 842;

	public const int PARTY_ss_dummy03 = 864;

	public const int PARTY_cgaddsub_save = 865;

	public const int PARTY_ss_dummy04 = 866;

	public const int PARTY_save_pal_sw = 888;

	public const int PARTY_save_pal_no = 889;

	public const int PARTY_ss_dummy05 = 890;

	public const int PARTY_save_stop_anime = 912;

	public const int PARTY_ss_dummy06 = 914;

	public const int PARTY_ppu_ver1 = 936;

	public const int PARTY_ppu_ver2 = 937;

	public const int PARTY_ss_dummy07 = 938;

	public const int PARTY_cpu_ver1 = 960;

	public const int PARTY_cpu_ver2 = 961;

	public const int PARTY_ss_dummy02 = 962;

	/// <summary>
	/// This shares offset 0 with SAVE_number. The SAVE_ constants from here to SAVE_member_max
	/// describe one member record.
	/// </summary>
	public const int SAVE_new_save = 0;

	public const int SAVE_number = 0;

	public const int SAVE_obj_number = 2;

	public const int SAVE_id = 3;

	public const int SAVE_status3 = 4;

	/// <summary>
	/// The member record keeps status3 but no other status or timer fields. It has no hp, and
	/// hp_max takes two bytes (5–6).
	/// </summary>
	public const int SAVE_hp_max = 5;

	public const int SAVE_lp = 7;

	public const int SAVE_lp_max = 8;

	public const int SAVE_jp = 9;

	public const int SAVE_jp_max = 10;

	public const int SAVE_wp = 11;

	public const int SAVE_wp_max = 12;

	public const int SAVE_slash_lev = 13;

	public const int SAVE_beat_lev = 14;

	public const int SAVE_thrust_lev = 15;

	public const int SAVE_shot_lev = 16;

	public const int SAVE_wrestle_lev = 17;

	public const int SAVE_fire_lev = 18;

	public const int SAVE_water_lev = 19;

	public const int SAVE_air_lev = 20;

	public const int SAVE_earth_lev = 21;

	public const int SAVE_astral_lev = 22;

	public const int SAVE_abyss_lev = 23;

	public const int SAVE_waza_control = 24;

	public const int SAVE_waza_equip = 25;

	public const int SAVE_jyutu_equip = 33;

	/// <summary>
	/// Here weapon0 and armor0 each start a four-byte run (41–44 and 45–48), in place of the
	/// separate weapon1..3 and armor1..3 names of the MEMBER_ layout.
	/// </summary>
	public const int SAVE_weapon0 = 41;

	public const int SAVE_armor0 = 45;

	public const int SAVE_hp_exp = 49;

	public const int SAVE_slash_exp = 51;

	public const int SAVE_beat_exp = 53;

	public const int SAVE_thrust_exp = 55;

	public const int SAVE_shot_exp = 57;

	public const int SAVE_wrestle_exp = 59;

	public const int SAVE_fire_exp = 61;

	public const int SAVE_water_exp = 63;

	public const int SAVE_air_exp = 65;

	public const int SAVE_earth_exp = 67;

	public const int SAVE_astral_exp = 69;

	public const int SAVE_abyss_exp = 71;

	public const int SAVE_chose_page = 73;

	/// <summary>
	/// This is the member record size: chose_page ends at byte 74, so each record is 75 bytes.
	/// </summary>
	public const int SAVE_member_max = 75;

	/// <summary>
	/// The party record restarts at 0. vehicle_riding at 24 has no PARTY_ twin, so from
	/// party_number up to time each offset is one above its PARTY_ counterpart (battle_count 686
	/// becomes 687).
	/// </summary>
	public const int SAVE_hero_map = 0;

	public const int SAVE_hero_pos = 2;

	public const int SAVE_vehicle0_pos = 4;

	public const int SAVE_vehicle1_pos = 9;

	public const int SAVE_vehicle2_pos = 14;

	public const int SAVE_vehicle3_pos = 19;

	public const int SAVE_vehicle_riding = 24;

	public const int SAVE_party_number = 25;

	public const int SAVE_party_money = 26;

	public const int SAVE_formation = 28;

	public const int SAVE_narabi = 29;

	public const int SAVE_party_item = 34;

	public const int SAVE_flag_tbl = 98;

	public const int SAVE_box_flag_tbl = 226;

	public const int SAVE_waza_flag = 258;

	public const int SAVE_mikiri_flag = 290;

	public const int SAVE_r_waza_flag = 322;

	public const int SAVE_r_mikiri_flag = 354;

	public const int SAVE_p_slash_lev = 386;

	public const int SAVE_p_beat_lev = 387;

	public const int SAVE_p_thrust_lev = 388;

	public const int SAVE_p_shot_lev = 389;

	public const int SAVE_p_wrestle_lev = 390;

	public const int SAVE_p_fire_lev = 391;

	public const int SAVE_p_water_lev = 392;

	public const int SAVE_p_air_lev = 393;

	public const int SAVE_p_earth_lev = 394;

	public const int SAVE_p_astral_lev = 395;

	public const int SAVE_p_abyss_lev = 396;

	public const int SAVE_p_slash_exp = 397;

	public const int SAVE_p_beat_exp = 399;

	public const int SAVE_p_thrust_exp = 401;

	public const int SAVE_p_shot_exp = 403;

	public const int SAVE_p_wrestle_exp = 405;

	public const int SAVE_p_fire_exp = 407;

	public const int SAVE_p_water_exp = 409;

	public const int SAVE_p_air_exp = 411;

	public const int SAVE_p_earth_exp = 413;

	public const int SAVE_p_astral_exp = 415;

	public const int SAVE_p_abyss_exp = 417;

	public const int SAVE_budget = 419;

	public const int SAVE_stock_item = 422;

	public const int SAVE_mess_speed = 678;

	public const int SAVE_dashmode = 679;

	public const int SAVE_music_no = 680;

	public const int SAVE_ret_jump = 681;

	public const int SAVE_calender = 685;

	public const int SAVE_battle_count = 687;

	public const int SAVE_last_emper_na = 689;

	public const int SAVE_last_emper_id = 697;

	public const int SAVE_emp_flag = 698;

	public const int SAVE_emp_number = 730;

	public const int SAVE_emp_counter = 794;

	/// <summary>
	/// s_people_work spans 768 bytes (795–1562), the same count as partydata slots 794–1561, which
	/// run from s_people_number to the end of ss_dummy.
	/// </summary>
	public const int SAVE_s_people_work = 795;

	public const int SAVE_time = 1563;

	/// <summary>
	/// Past time the shift flips. map_name_no sits one below PARTY_map_name_no, because time
	/// shrinks from four slots to two.
	/// </summary>
	public const int SAVE_map_name_no = 1565;

	/// <summary>
	/// The 514 bytes from here to SAVE_chkflg match the 514 partydata slots from PARTY_new_flag_tbl
	/// through PARTY_indicator_flg.
	/// </summary>
	public const int SAVE_new_flag_tbl = 1566;

	public const int SAVE_chkflg = 2080;

	/// <summary>
	/// chksum takes two bytes (2081–2082), which closes the party record at SAVE_party_max.
	/// </summary>
	public const int SAVE_chksum = 2081;

	public const int SAVE_party_max = 2083;

	/// <summary>
	/// This equals SAVE_party_max plus six member records: 2083 + 6 × 75 = 2533. Six is also the
	/// row count of memberdata.
	/// </summary>
	public const int SAVE_max = 2533;

	public const int IO_INIDISP = 0;

	public const int IO_OBJSEL = 1;

	public const int IO_OAMADDL = 2;

	public const int IO_OAMADDH = 3;

	public const int IO_OAMDATA = 4;

	public const int IO_BGMODE = 5;

	public const int IO_MOZAIKU = 6;

	public const int IO_BG1SC = 7;

	public const int IO_BG2SC = 8;

	public const int IO_BG3SC = 9;

	public const int IO_BG4SC = 10;

	public const int IO_BG12NBA = 11;

	public const int IO_BG34NBA = 12;

	public const int IO_BG1HOFS = 13;

	public const int IO_BG1VOFS = 14;

	public const int IO_BG2HOFS = 15;

	public const int IO_BG2VOFS = 16;

	public const int IO_BG3HOFS = 17;

	public const int IO_BG3VOFS = 18;

	public const int IO_BG4HOFS = 19;

	public const int IO_BG4VOFS = 20;

	public const int IO_VMAINC = 21;

	public const int IO_VMADDL = 22;

	public const int IO_VMADDH = 23;

	public const int IO_VMDATAL = 24;

	public const int IO_VMDATAH = 25;

	public const int IO_M7SEL = 26;

	public const int IO_M7A = 27;

	public const int IO_M7B = 28;

	public const int IO_M7C = 29;

	public const int IO_M7D = 30;

	public const int IO_M7X = 31;

	public const int IO_M7Y = 32;

	public const int IO_CGADD = 33;

	public const int IO_CGDATA = 34;

	public const int IO_W12SEL = 35;

	public const int IO_W34SEL = 36;

	public const int IO_WOBJSEL = 37;

	public const int IO_WH0 = 38;

	public const int IO_WH1 = 39;

	public const int IO_WH2 = 40;

	public const int IO_WH3 = 41;

	public const int IO_WBGLOG = 42;

	public const int IO_WOBJLOG = 43;

	public const int IO_TM = 44;

	public const int IO_TS = 45;

	public const int IO_TMW = 46;

	public const int IO_TSW = 47;

	public const int IO_CGSWSEL = 48;

	public const int IO_CGADDSUB = 49;

	public const int IO_COLDATA = 50;

	public const int IO_SETINI = 51;

	public const int IO_R_MPYL = 52;

	public const int IO_R_MPYM = 53;

	public const int IO_R_MPYH = 54;

	public const int IO_R_SLHV = 55;

	public const int IO_R_OAMDATA = 56;

	public const int IO_R_VMDATAL = 57;

	public const int IO_R_VMDATAH = 58;

	public const int IO_R_CGDATA = 59;

	public const int IO_R_OPHCT = 60;

	public const int IO_R_OPVCT = 61;

	public const int IO_R_STAT1 = 62;

	public const int IO_R_STAT2 = 63;

	public const int IO_WMDATA = 64;

	public const int IO_WMADDL = 65;

	public const int IO_WMADDM = 66;

	public const int IO_WMADDH = 67;

	public const int IO_APUIO0 = 68;

	public const int IO_APUIO1 = 69;

	public const int IO_APUIO2 = 70;

	public const int IO_APUIO3 = 71;

	public const int IO_NMITIMEN = 72;

	public const int IO_WRIO = 73;

	public const int IO_WRMPYA = 74;

	public const int IO_WRMPYB = 75;

	public const int IO_WRDIVL = 76;

	public const int IO_WRDIVH = 77;

	public const int IO_WRDIVB = 78;

	public const int IO_HTIMEL = 79;

	public const int IO_HTIMEH = 80;

	public const int IO_VTIMEL = 81;

	public const int IO_VTIMEH = 82;

	public const int IO_MDMAEN = 83;

	public const int IO_HDMAEN = 84;

	public const int IO_MEMSEL = 85;

	public const int IO_R_RDNMI = 86;

	public const int IO_R_TIMEUP = 87;

	public const int IO_R_HVBJOY = 88;

	public const int IO_R_RDIO = 89;

	public const int IO_R_RDDIVL = 90;

	public const int IO_R_RDDIVH = 91;

	public const int IO_R_RDMPYL = 92;

	public const int IO_R_RDMPYH = 93;

	public const int IO_JOY1L = 94;

	public const int IO_JOY1H = 95;

	public const int IO_JOY2L = 96;

	public const int IO_JOY2H = 97;

	public const int IO_JOY3L = 98;

	public const int IO_JOY3H = 99;

	public const int IO_JOY4L = 100;

	public const int IO_JOY4H = 101;

	/// <summary>
	/// This equals the length of io (102).
	/// </summary>
	public const int IO_MAX = 102;

	public const int NEWFLAG_COMPLETEFLG = 0;

	public const int NEWFLAG_AVALON_MAP = 1;

	public const int NEWFLAG_AVALON_TREE = 2;

	public const int NEWFLAG_AVALON_THRONE = 3;

	public const int NEWFLAG_AVALON_BUILD = 4;

	public const int NEWFLAG_AVALON_INCOME = 5;

	public const int NEWFLAG_AVALON_BATTLE = 7;

	public const int NEWFLAG_COMPLETEFLG2 = 11;

	public const int NEWFLAG_TSUIOKU_COMMON_TBOX = 16;

	public const int NEWFLAG_TSUIOKU_UNIQUE_TBOX = 18;

	public const int NEWFLAG_TSUIOKU_TBOXRAND1 = 29;

	public const int NEWFLAG_TSUIOKU_TBOXRAND2 = 30;

	public const int NEWFLAG_TSUIOKU_TBOXRAND3 = 31;

	/// <summary>
	/// Its value 32 is the flag index that getBattleCount and checkBCRank pass to
	/// get_new_flag_atai.
	/// </summary>
	public const int NEWFLAG_TSUIOKU_FLOOR = 32;

	public const int NEWFLAG_TSUIOKU_A = 33;

	public const int NEWFLAG_TSUIOKU_B = 34;

	public const int NEWFLAG_TSUIOKU_C = 35;

	public const int NEWFLAG_TSUIOKU_D = 36;

	public const int NEWFLAG_TSUIOKU_ID = 37;

	public const int NEWFLAG_TSUIOKU_CLEAR = 38;

	public const int NEWFLAG_TSUIOKU_MAIN = 39;

	public const int NEWFLAG_ANNOUNCE_JUTU = 48;

	public const int NEWFLAG_ANNOUNCE_DAIGAKU = 49;

	public const int NEWFLAG_ANNOUNCE_NEWTOWN = 50;

	public const int NEWFLAG_ANNOUNCE_WPAM = 51;

	public const int NEWFLAG_ANNOUNCE_AVALON = 55;

	public const int NEWFLAG_ANNOUNCE_WPAM_COUNT = 56;

	public const int NEWFLAG_JINKEI_NINJA = 64;

	public const int NEWFLAG_JINKEI_ONMYOJI = 65;

	public const int NEWFLG_CLASS_NINJA = 240;

	public const int NEWFLG_CLASS_ONMYOJI = 241;

	public const int NEWFLG_EMP_NINJA = 224;

	public const int NEWFLG_EMP_ONMYOJI = 226;

	/// <summary>
	/// This is private and shares the value 2 with NEWFLAG_AVALON_TREE.
	/// </summary>
	private const int NEWFLAG_TAKARA = 2;

	/// <summary>
	/// The six ADDCONTENTS_ values are distinct single bits (32 down to 1), so they can be OR-ed
	/// into one value in 0..63 and tested with AND.
	/// </summary>
	public const int ADDCONTENTS_AVALON = 32;

	public const int ADDCONTENTS_TSUIOKU_A = 16;

	public const int ADDCONTENTS_TSUIOKU_B = 8;

	public const int ADDCONTENTS_TSUIOKU_C = 4;

	public const int ADDCONTENTS_TSUIOKU_D = 2;

	public const int ADDCONTENTS_SCENARIOR = 1;

	public static int[] io = new int[102];

	public static int[] sound = new int[512];

	public static int[][] monsterdata = Util.IntArray2(10, 256);

	public static int[][] memberdata_b = Util.IntArray2(6, 256);

	public static int[][] memberdata = Util.IntArray2(6, 256);

	/// <summary>
	/// This is indexed by the PARTY_ constants. Its length equals PARTY_MAX.
	/// </summary>
	public static int[] partydata = new int[2081];

	/// <summary>
	/// 10133 is 4 × SAVE_max (2533) plus 1. savedata and autodata have the same size.
	/// </summary>
	public static byte[] savedata = new byte[10133];

	public static byte[] autodata = new byte[10133];

	/// <summary>
	/// The eight elements are null until init() fills them.
	/// </summary>
	public static Work.Dma[] dma = new Work.Dma[8];

	public class Dma
	{
		public int param;

		public int b_idx;

		public int a_idx;

		public int[] a_adr;

		public int[] a_adr2;
	}

	/// <summary>
	/// This allocates a fresh Dma for each of the eight slots. Calling it again replaces every slot
	/// and drops any values held in the old objects.
	/// </summary>
	public static void init()
	{
		for (int i = 0; i < 8; i++)
		{
			Work.dma[i] = new Work.Dma();
		}
	}

	/// <summary>
	/// This returns a new zero-filled array with the same length as savedata. It does not touch
	/// savedata or autodata.
	/// </summary>
	public static byte[] InitSaveData()
	{
		return new byte[10133];
	}

	/// <summary>
	/// The band boundaries for battle counts. Band n covers bc_band[n] up to bc_band[n+1].
	/// getBattleCount, checkBCRank and Battle read this one table.
	/// </summary>
	public static readonly int[] bc_band = new int[]
	{
		0,
		42,
		146,
		275,
		412,
		565,
		741,
		871,
		1225
	};

	/// <summary>
	/// This returns the battle count used on the current map. On maps 496 and up it is a random
	/// value within the floor's band. Maps 494–495 get the fixed value 1225, the top bc_band
	/// boundary. Any other map gets the stored count.
	/// </summary>
	public static int getBattleCount()
	{
		// This check must come before the >= 494 test; otherwise maps 496 and up would also return
		// the fixed 1225.
		if (Main.map.mapno >= 496)
		{
			// The flag value minus one, masked to four bits, gives a floor index from 0 to 15. A
			// flag value of 0 gives 15, not -1.
			int floor = (int)(Main.core.get_new_flag_atai(32) - 1 & 15u);
			// Each map from 496 up owns 5 bytes of tsuioku_btl_level, and each byte packs two
			// floors, one per 4-bit half. For example, floor 3 (index 2) on map 497 reads byte 2/2 +
			// 1*5 = 6.
			int band = (int)Data.tsuioku_btl_level[floor / 2 + (Main.map.mapno - 496) * 5];
			// Even floor indices take the high nibble, odd ones the low nibble. For example, byte
			// 0x35 gives band 3 for index 2 and band 5 for index 3.
			if (floor % 2 == 0)
			{
				band >>= 4;
			}
			// Only the low 3 bits count, so the band is 0..7. That keeps band + 1 within the
			// 9-entry table.
			band &= 7;
			// The -1 and +1 cancel, so the limit is the band width. Band 2, for example, passes
			// 275 - 146 = 129 and then adds the lower bound 146.
			return Sys.getRandLimit(bc_band[band + 1] - 1 - bc_band[band] + 1) + bc_band[band];
		}
		// Reaching here means the map is 494 or 495, because 496 and up returned above.
		if (Main.map.mapno >= 494)
		{
			return 1225;
		}
		// This reads only slot 686 of the two-slot battle_count field.
		return Work.partydata[Work.PARTY_battle_count];
	}

	/// <summary>
	/// This returns up unchanged or 0. On maps 496 and up, it clears up when the floor's band lies
	/// two or more below the rank of the stored count. Counts of 1024 and more, and every map below
	/// 496, keep up as passed.
	/// </summary>
	public static int checkBCRank(int up)
	{
		if (Main.map.mapno >= 496)
		{
			// A worked case: a count of 300 passes the bounds 42, 146 and 275, then stops at 412,
			// so rank is 3.
			int rank = 0;
			// This finds the first band whose upper bound is above the stored count. A count of
			// 1225 or more never breaks out of the loop, so rank ends at 8.
			for (rank = 0; rank < bc_band.Length - 1; rank++)
			{
				if (Work.partydata[Work.PARTY_battle_count] < bc_band[rank + 1])
				{
					break;
				}
			}
			// This decodes the floor the same way as getBattleCount, so the two methods must be
			// changed together to stay in step.
			int floor = (int)(Main.core.get_new_flag_atai(32) - 1 & 15u);
			// This early return skips the band comparison. The rank found above is then unused for
			// these counts.
			if (Work.partydata[Work.PARTY_battle_count] >= 1024)
			{
				return up;
			}
			int band = (int)Data.tsuioku_btl_level[floor / 2 + (Main.map.mapno - 496) * 5];
			if (floor % 2 == 0)
			{
				band >>= 4;
			}
			band &= 7;
			// With rank 3, band 1 clears up while band 2 keeps it. At rank 0 the bound is -1, so
			// up is never cleared.
			if (band < rank - 1)
			{
				up = 0;
			}
		}
		return up;
	}
}
