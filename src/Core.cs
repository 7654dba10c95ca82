/*
 * Declares the shared numeric codes and the mutable state of Core. Public constants are grouped
 * into families by name prefix. A long run of instance fields is readable and writable by every
 * method of the class, so state passes between calls through these fields rather than through
 * parameters. No field except main_chara_tbl_adrs has an initializer, so a new Core starts with
 * every int at 0, every bool false and every other reference null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Core
{
	/// <summary>
	/// Public const values are compiled into each caller. Changing one here takes effect in another
	/// assembly only after that assembly is rebuilt.
	/// </summary>
	public const int LINE_PITCH = 16;

	/// <summary>
	/// The only negative constant here; with DISP_OFFSET_Y it forms the pair (-5, 8).
	/// </summary>
	public const int DISP_OFFSET_X = -5;

	public const int DISP_OFFSET_Y = 8;

	/// <summary>
	/// The three NMI_ codes run consecutively from 0, so any value outside 0–2 matches none of
	/// them.
	/// </summary>
	public const int NMI_nmi_routine = 0;

	public const int NMI_btl_nmi_routine = 1;

	public const int NMI_world_nmi_routine = 2;

	public const int PROC_first_routine = 0;

	public const int PROC_opening_sa = 1;

	/// <summary>
	/// EXEVT_ codes sit in bands 16 apart: 0–3, 16–19, 32, 48–49 and 64–65. Shifting a code right
	/// by 4 gives its band, and masking with 15 gives its place in the band; for example 17
	/// &gt;&gt; 4 = 1 and 17 &amp; 15 = 1.
	/// </summary>
	public const int EXEVT_select_chiikimap = 0;

	public const int EXEVT_look_worldmap = 1;

	public const int EXEVT_look_chiikimap = 2;

	public const int EXEVT_select_world_map = 3;

	/// <summary>
	/// First code of the second band (0x10).
	/// </summary>
	public const int EXEVT_uneune_fade = 16;

	public const int EXEVT_circle_fade = 17;

	public const int EXEVT_sen_fade_out = 18;

	public const int EXEVT_wakare_fade_out = 19;

	public const int EXEVT_last_btl_ivent = 32;

	public const int EXEVT_renzoku = 48;

	public const int EXEVT_stop_sel_anime = 49;

	public const int EXEVT_put_hikari = 64;

	public const int EXEVT_put_gekkou = 65;

	/// <summary>
	/// EXDEMO_ codes start at 1, so a value of 0, such as the default of exdemo_flg, equals neither
	/// of them.
	/// </summary>
	public const int EXDEMO_black_change = 1;

	public const int EXDEMO_into_kakudai = 2;

	public const int door_open_sound = 198;

	public const int battle_in_sound = 39;

	public const int PEOPLE_MAX = 40;

	public const int MAP_ADJ_X = 8;

	public const int MAP_ADJ_Y = 25;

	/// <summary>
	/// Human names use 8 and both item and waza names use 10.
	/// </summary>
	public const int human_name_size = 8;

	public const int item_name_size = 10;

	public const int waza_name_size = 10;

	/// <summary>
	/// RET_ codes are consecutive from 0 to 5, each distinct.
	/// </summary>
	public const int RET_now_move = 0;

	public const int RET_check_finish = 1;

	public const int RET_one_once = 2;

	public const int RET_one_once_twice = 3;

	public const int RET_loop = 4;

	public const int RET_top = 5;

	public const int mode_miru = 0;

	public const int mode_ivent1a = 1;

	/// <summary>
	/// Private, unlike the constants around it, so only code inside Core can use it. Its value 250
	/// is the same number as NEWIVENT_MOVE_UP, but the two are separate constants.
	/// </summary>
	private const int WAROLD_FAFE = 250;

	/// <summary>
	/// NEWIVENT_ codes all fit in one byte and are grouped by their upper hex digit: 0x00–0x02,
	/// 0x10–0x11, 0x20–0x22, 0x30–0x3A, 0xD0–0xD6, 0xE0–0xE8, 0xF0–0xFA and 0xFF. For example, 209
	/// is 0xD1.
	/// </summary>
	public const int NEWIVENT_BTTLECNTALL = 0;

	public const int NEWIVENT_MANIAC_FORCE = 1;

	public const int NEWIVENT_MANIAC_WEIGHT = 2;

	public const int NEWIVENT_COMPLETE_CHECK = 16;

	public const int NEWIVENT_COMPLETE_END = 17;

	public const int NEWIVENT_AVALON_BATTLE = 32;

	public const int NEWIVENT_AVALON_THRONE = 33;

	public const int NEWIVENT_AVALON_CROWN = 34;

	public const int NEWIVENT_TSUIOKU_TO_A = 48;

	public const int NEWIVENT_TSUIOKU_TO_B = 49;

	public const int NEWIVENT_TSUIOKU_TO_C = 50;

	public const int NEWIVENT_TSUIOKU_TO_D = 51;

	public const int NEWIVENT_TSUIOKU_TBOX = 52;

	public const int NEWIVENT_TSUIOKU_TBOXFLG = 53;

	public const int NEWIVENT_TSUIOKU_EVENTCNT = 56;

	public const int NEWIVENT_TSUIOKU_CLEAR = 57;

	public const int NEWIVENT_TSUIOKU_ITEMCHECK = 58;

	public const int NEWIVENT_NPC_CLEAN = 208;

	public const int NEWIVENT_NPC_SET = 209;

	public const int NEWIVENT_NPC_END = 210;

	public const int NEWIVENT_NPC_DIRECTION = 211;

	public const int NEWIVENT_NPC_TYPE_MOVE = 212;

	public const int NEWIVENT_NPC_IVENT = 213;

	public const int NEWIVENT_NPC_DIRPC = 214;

	public const int NEWIVENT_JOUSAN = 224;

	public const int NEWIVENT_COMMA = 225;

	public const int NEWIVENT_SOUND_PART = 226;

	public const int NEWIVENT_J_EVENT_SKEP = 227;

	public const int NEWIVENT_FLAME_SPEED = 228;

	public const int NEWIVENT_LP_ONE = 229;

	public const int NEWIVENT_NPCADDID = 230;

	/// <summary>
	/// NEWIVENT_7f2 and NEWIVENT_7f3 hold 231 (0xE7) and 232 (0xE8), the last two codes of the 0xE0
	/// group.
	/// </summary>
	public const int NEWIVENT_7f2 = 231;

	public const int NEWIVENT_7f3 = 232;

	public const int NEWIVENT_CHECK_CONTENTS = 240;

	public const int NEWIVENT_SET_FLG = 241;

	public const int NEWIVENT_CHECK_FLG = 242;

	public const int NEWIVENT_FLG_TO_WORK = 243;

	public const int NEWIVENT_WORK_TO_FLG = 244;

	public const int NEWIVENT_PUT_CHAR = 245;

	public const int NEWIVENT_SET_INCOME = 246;

	public const int NEWIVENT_FLG_TO_WORK2 = 247;

	public const int NEWIVENT_WORK_TO_FLG2 = 248;

	public const int NEWIVENT_SET_NEWNPC = 249;

	public const int NEWIVENT_MOVE_UP = 250;

	/// <summary>
	/// 255 (0xFF) is the largest value a byte holds and the highest code in this family.
	/// </summary>
	public const int NEWIVENT_DEBUG = 255;

	public int m_tree_count;

	public int m_tsuioku_map_id;

	/// <summary>
	/// Both FldObject references are null until assigned elsewhere in Core.
	/// </summary>
	private FldObject m_fld_world_open;

	private FldObject m_fld_world_close;

	private Util.Sprite m_world_cursor;

	/// <summary>
	/// The three button fields start null; any call through them before assignment throws
	/// NullReferenceException.
	/// </summary>
	private Util.GuiButton m_btn_close;

	private Util.GuiButton m_btn_enter;

	private Util.GuiButton m_btn_back;

	public bool m_world_look_only;

	/// <summary>
	/// Its default of 0 is the same number as NMI_nmi_routine.
	/// </summary>
	public int proc_nmi;

	public int mapchgflg;

	public int pauseflg;

	public int cursor_cnt;

	public int waitflg;

	public int reset_flg;

	public int tono_flg;

	public int battle_flg;

	/// <summary>
	/// Its default of 0 is the same number as EXEVT_select_chiikimap.
	/// </summary>
	public int exevt_flg;

	public int exdemo_flg;

	public Image worldimg;

	/// <summary>
	/// Null until assigned, so reading its Length before that throws.
	/// </summary>
	public byte[] worldimgdata;

	public int dash_bonus;

	public int menukey_off;

	public int autoCancel;

	public int ten_put_param;

	public bool message_touch;

	public bool is_message_select;

	public int nmi_flag;

	public int joy_data_2;

	public int joy_data_stok;

	public int key_counter;

	public int mdma_sw;

	public int hdma_sw;

	public int rnd_atai;

	public int rnd_counter;

	public int human_key;

	public int message_level;

	public int get_key_atai;

	public int map_scrol_flag_v;

	public int map_scrol_flag_h;

	public int map_scrol_add_h;

	public int map_scrol_add_v;

	public int map_scrol_v;

	public int map_scrol_h;

	/// <summary>
	/// These six fields repeat the six map_scrol_ fields above, one for one, with a 2 suffix.
	/// </summary>
	public int map_scrol_flag_v2;

	public int map_scrol_flag_h2;

	public int map_scrol_add_h2;

	public int map_scrol_add_v2;

	public int map_scrol_v2;

	public int map_scrol_h2;

	public int speed_size_minus;

	public int speed_size_plus;

	public int speed_count;

	public int put_v_counter;

	public int put_h_counter;

	public int man_move_flag_v;

	public int man_move_flag_h;

	public int man_move_count_v;

	public int man_move_count_h;

	public int man_move_add_v;

	public int man_move_add_h;

	public int vram_ten_ofs;

	/// <summary>
	/// The sc_bg1_ fields and the sc_bg2_ fields below form two parallel sets of seven with
	/// matching suffixes.
	/// </summary>
	public int sc_bg1_adrs_d_l;

	public int sc_bg1_adrs_u_l;

	public int sc_bg1_adrs_u_r;

	public int sc_bg1_y_u;

	public int sc_bg1_y_d;

	public int sc_bg1_x_l;

	public int sc_bg1_x_r;

	public int sc_bg2_adrs_d_l;

	public int sc_bg2_adrs_u_l;

	public int sc_bg2_adrs_u_r;

	public int sc_bg2_y_u;

	public int sc_bg2_y_d;

	public int sc_bg2_x_l;

	public int sc_bg2_x_r;

	public int scrol_sw_u;

	public int scrol_sw_l;

	public int scrol_sw_d;

	public int scrol_sw_r;

	public int map_za_adrs_ul;

	public int map_za_adrs_dl;

	public int map_za_adrs_ur;

	/// <summary>
	/// The _sc2 fields mirror map_za_adrs_ul, _dl and _ur one for one.
	/// </summary>
	public int map_za_adrs_ul_sc2;

	public int map_za_adrs_dl_sc2;

	public int map_za_adrs_ur_sc2;

	public int main_x;

	public int main_y;

	public int man_anime;

	public int man_direction;

	public int attribute_check_flag;

	public int move_direction;

	public int nagasare_flag;

	public int baisoku_flag;

	public int debug_mode;

	public int oam_mask;

	public int oam_ov;

	public int oam_adrs;

	public int wind_type;

	public int wind_x;

	public int wind_y;

	public int scrol_tbl_sub;

	public int scrol_work_sub;

	public int wind_which;

	public int directions;

	public int mes_bg_adrs;

	public int chara_num;

	public int chara_num_sub;

	public int bg_pos_sub;

	public int now_font_pal;

	/// <summary>
	/// Static, unlike its neighbours. One value is shared by every Core instance, so a write
	/// through any instance is seen by all of them.
	/// </summary>
	public static int mess_adrs;

	public int mess_type;

	public int end_mess_adrs;

	public int mess_flag;

	public int mess_loop;

	public int mess_cnt;

	public int mess_wait_minus;

	public int mess_no;

	public int select_count;

	public int select_now;

	public int gamen_x;

	public int gamen_y;

	public int bg_gamen_x;

	public int bg_gamen_y;

	public int man_chara_kazu;

	public int now_map_adrs;

	public int now_bg1_adrs;

	public int ivent_sw;

	public int ivent_people;

	public int now_speed_count;

	public int now_speed_size_plus;

	public int now_speed_size_minus;

	public int man_move_timing;

	public int s_size;

	public int jump_flag;

	private int _black_out;

	public int main_counter;

	public int inidisp_now;

	public int vram_ten_sw;

	public int vram_ten_adrs;

	public int vram_ten_data;

	public int vram_ten_size;

	public int dummy002;

	public int outlaw_obj_sw;

	public int outlaw_obj_x;

	public int outlaw_obj_y;

	public int outlaw_obj_atr;

	public int outlaw_obj_moto_x;

	public int outlaw_obj_moto_y;

	public int outlaw_obj_dir;

	public int dummy_out;

	public int window_work;

	public int map_scrol_work_0;

	public int map_scrol_work_0a;

	public int map_scrol_work_1;

	public int map_scrol_work_1a;

	public int window_tbl;

	public int scrol_tbl;

	public int scrol_tbl_maji;

	public int scrol_work;

	public int font_bg_map;

	public int anime_kazu;

	/// <summary>
	/// Null until assigned. anime_kazu is a separate int and is not tied to this array's Length by
	/// the declaration.
	/// </summary>
	public Anime[] anime;

	public int anime_data_work;

	public int in_tenkai;

	public int out_tenkai;

	public int in_tenkai_bg1;

	public int out_tenkai_bg1;

	public int in_tenkai_bg2;

	public int out_tenkai_bg2;

	public int map_x;

	public int map_y;

	public int map_x2;

	public int map_y2;

	public int map_jump_number;

	public int map_jouhou_number;

	public int map_name_number;

	public int map_type;

	public int map_loop_flag;

	public int map_scrol3qur_tate;

	public int map_scrol3qur_yoko;

	public int map_id;

	public int man_add_sub_flag;

	public int man_add_sub_up;

	public int man_add_sub_down;

	public int man_add_sub_sp;

	public int man_map_adrs;

	public int man_id;

	public int man_original_id;

	/// <summary>
	/// The outer array of four is created with each Core, but its four entries stay null until
	/// assigned. Reading main_chara_tbl_adrs[i][j] before entry i is set throws
	/// NullReferenceException, and any i outside 0–3 throws IndexOutOfRangeException.
	/// </summary>
	public int[][] main_chara_tbl_adrs = new int[4][];

	public int man_obj_no;

	public int vehicle_obj_no;

	public int vehicle_obj_type;

	public int vehicle_count;

	public int vram_ten_work;

	public int exit_ivent;

	public int fade_in_out_flag;

	public int select_b_trig_ok;

	public int dash_flag;

	public int people_gamen_kazu;

	public int mes_cur;

	public int color_counter;

	public int key_rep_cont;

	public int key_is_what;

	public int key_is_what_sub;

	public int man_black_flag;

	public int man_black_sel;

	public int man_black_flag2;

	public int man_black_sel2;

	public int man_road_sw;

	public int man_road_no;

	public int man_road_ofs;

	public int man_road_ofs_st;

	public int man_road_loop;

	public int man_move_wait;

	public int man_move_code;

	public int man_cant_move;

	public int load_start_flag;

	public int what_time;

	public int obj_pat_adrs;

	public int obj_pat_ofs;

	public int obj_col_ofs;

	public int obj_pat_work;

	public int obj_col_work;

	public int combination_no;

	public int shake_sw;

	public int shake_bg_x;

	public int shake_bg_y;

	public int mojiten_work0;

	public int mojiten_work1;

	public int mojiten_work2;

	public int mojiten_work3;

	public int obj_move_command;

	public int vehicle_flag;

	public int uneune_switch;

	public int ghost_pal;

	public int get_item_num;

	public int get_gold;

	public int window_small_flag;

	public int before_direction;

	public int font_work_s;

	public int world_jump_pos;

	public int ten_f_pos;

	public int makimono_cnt;

	public int map_screen_adrs;

	public int w_cursor_sw;

	public int w_cursor_x;

	public int w_cursor_y;

	public int now_world_name;

	public int cursor_ivent_no;

	public int world_r_mode;

	public int world_jump_pos_sub;

	public int b_trig_event;

	public int look_wait;

	public int world_size;

	public int world_font_work;

	public int world_font_work2;

	public int world_map_scr_adrs;

	public int now_cur_world_atr;

	public int rol_bit_flag;

	public int putcur_no;

	public int world_map_atr;

	public int worldvram_w;

	public int name_counter;

	public int work_counter;

	public int name_counter_number;

	public int counter_0;

	public int emp_kind_number;

	public int emp_number_tmp;

	public int pre_emp_number;

	public int main_chr_no_put_flag;

	public int power_fade;

	public int bg2_cloud_flag;

	public int sp_pal_number;

	public int takara_before_sw;

	public int takara_before_no;

	public int takara_before_bg_sw;

	public int takara_before_bg_adrs;

	public int takara_bg_chr;

	public int takara_map_adrs;

	public int renzoku_d_adrs;

	public int renzoku_cnt;

	public int renzoku_sw;

	public int renzoku_wait;

	public int renzoku_chara;

	public int renzoku_ivent;

	public int renzo_ku_ten_ofs;

	public int syoutotu_people;

	public int people_ten_work;

	public int fade_out_skip_flag;

	public int fade_in_skip_flag;

	public int blue_add;

	public int green_add;

	public int red_add;

	public int nobattle_mode;

	/// <summary>
	/// Eleven scratch fields, work_a_l through work_k_l, all starting at 0.
	/// </summary>
	public int work_a_l;

	public int work_b_l;

	public int work_c_l;

	public int work_d_l;

	public int work_e_l;

	public int work_f_l;

	public int work_g_l;

	public int work_h_l;

	public int work_i_l;

	public int work_j_l;

	public int work_k_l;

	public int timer_stop;

	public int motoiro;

	public int oam_e_adrs;

	public int oam_s_adrs;

	public int bg7_scrol;

	public int bad_mons;

	public int kakudai_chr_no;

	public int hikari_cnt;

	public int hikari_col_cnt;

	public int ivent_people_stok;

	public int outlaw_obj_ofs;

	public int work_a_ll;

	public int work_b_ll;

	public int work_c_ll;

	public int obj_col_top;

	public int manobj_pal_sw;

	public int dash_circle_flag;

	public int demo_flag;

	public int non_set_dir_flag;

	public int work_a_long;

	public int work_b_long;

	public int shake_obj_x;

	public int shake_obj_y;

	public int shake_main_x;

	public int shake_main_y;

	public int door_effect_no;

	public int after_effect_no;

	public int syougai_check_flag;

	public int b_syougai_flag;

	public int fade_now;

	public int koutei_counter;

	public int koutei_bad;

	public int cloud_speed;

	public int ivent_stop_flag;

	public int up_priority;

	public int r_hankei;

	public int add_kakudo;

	public int pause_sw;

	public int reset_off_flag;

	/// <summary>
	/// Null until assigned. PEOPLE_MAX is not used to size it in this declaration, so its length is
	/// whatever the assigning code creates.
	/// </summary>
	public People[] people;

	public int people_main_cnt;

	public int peo_w_flag;

	public int peo_w_flag_c;

	public int peo_w_x;

	public int peo_w_y;

	public int peo_w_obj;

	public int peo_w_ivent;

	public int peo_w_type;

	public int peo_w_move;

	/// <summary>
	/// Each of the eight peo_w_ fields above has an ori_ counterpart with the same suffix: flag,
	/// flag_c, x, y, obj, ivent, type and move.
	/// </summary>
	public int ori_peo_w_flag;

	public int ori_peo_w_flag_c;

	public int ori_peo_w_x;

	public int ori_peo_w_y;

	public int ori_peo_w_obj;

	public int ori_peo_w_ivent;

	public int ori_peo_w_type;

	public int ori_peo_w_move;

	public int ori_tm;

	public int ori_ts;

	public int ori_cgswsel;

	public int ori_cgaddsub;

	public int ori_coldata;

	public int takara_sw;

	public int takara_chr;

	public int world_shirushi_sw;

	public int world_shirushi_x;

	public int world_shirushi_y;

	public int world_shirushi_atr;

	public int world_shirushi_name;

	public int world_shirushi_xy;

	public int ww_dummy;

	public int black_fade_tbl;

	public int black_fade_work;

	public int uneune_y_work;

	public int select_work_cnt;

	public int select_switch;

	public int undirect_work;

	/// <summary>
	/// The und_ fields hold a map, two coordinates, two sel numbers and three sel attributes. A
	/// parallel set below (und_map, und_xx, und_yy, und_selno0/1, und_sela0/1/2) has the same
	/// shape.
	/// </summary>
	public int und_hero_map;

	public int und_hero_x;

	public int und_hero_y;

	public int und_sel_no0;

	public int und_sel_no1;

	public int und_sel_atr0;

	public int und_sel_atr1;

	public int und_sel_atr2;

	/// <summary>
	/// Shares its name, apart from the und_ prefix, with the debug_mode field; the same holds for
	/// und_nobattle_mode and nobattle_mode.
	/// </summary>
	public int und_debug_mode;

	public int und_nobattle_mode;

	public int und_map;

	public int und_xx;

	public int und_yy;

	public int und_selno0;

	public int und_selno1;

	public int und_sela0;

	public int und_sela1;

	public int und_sela2;

	public int man_event_pose;

	public Image img;

	public DGraphics img_g;

	public int storedata;

	public int dash_size;

	public int sdimgcnt;

	public int sdimgreset;

	public int endingflg;

	public int snow_pos;

	/// <summary>
	/// A private field distinct from the public pauseflg and from pause_sw; writing one leaves the
	/// others unchanged.
	/// </summary>
	private int pause_flg;

	private int pause_proc;

	/// <summary>
	/// Starts false.
	/// </summary>
	private bool is_visible_ui;

	private SSObject m_hikari;

	/// <summary>
	/// The move_ fields are private, so only Core itself reads or writes them.
	/// </summary>
	private int move_no;

	private int move_ret;

	private int move_pat;

	private int move_ofs;

	private int move_ofs_bak;

	/// <summary>
	/// Private and separate from the public b_trig_event, which it does not update by itself.
	/// </summary>
	private int b_trig_event_prev;

	public bool jmpEventSkip;

	/// <summary>
	/// Static and without an initializer, so it is null and shared across all instances until
	/// assigned. A lookup before assignment throws NullReferenceException.
	/// </summary>
	private static Dictionary<string, int> fb;
}
