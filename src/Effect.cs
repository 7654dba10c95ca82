/*
 * Holds the battle-effect state for the partial Effect class and turns register-style values into
 * drawing. kagenzan_check reads colour settings from Work.io[49] and Work.io[50] and lays a
 * full-screen 960×540 tinted rectangle over the layer group chosen by pri. It then draws an
 * optional second overlay described by kagenzan_direct. palette_check copies the colours flagged
 * in the coltouch bitmask from colmain into the effect, party and monster images, clears coltouch,
 * and sets scr3touch when palette 1 changed. scr3_check uses scr3touch to rebuild or recolour two
 * 256×256 layer images from 8×8 tiles of effectimg.
 */
using System;
using UnityEngine;
public partial class Effect
{
	/// <summary>
	/// Field offsets inside a record. The values skip some positions (2, 4, 9, 13, 15), so those
	/// positions have no named constant here.
	/// </summary>
	public const int exec_id = 0;
	public const int exec_status = 1;
	public const int exec_after = 3;
	public const int exec_anim = 5;
	public const int exec_reserve = 6;
	public const int exec_type = 7;
	public const int exec_value = 8;
	public const int exec_number = 10;
	public const int oppo_id = 11;
	public const int oppo_pose = 12;
	public const int oppo_after = 14;
	public const int oppo_type = 16;
	public const int oppo_value = 17;
	public const int pro_len = 15;
	public const int oppo_len = 8;
	public const int pl_oam_top = 332;
	/// <summary>
	/// These are ascending start indexes, and every one is below DATA_MAX. battledata_info is
	/// allocated with 230 rows, equal to DATA_MAX, and monsscr_ofs with 333 entries, equal to
	/// MONS_SCR_MAX.
	/// </summary>
	public const int MONSTER_PAL = 0;
	public const int MONSTER_DATA = 1;
	public const int MONSTER_IMG = 2;
	public const int STG_PAL = 115;
	public const int STG_SCR = 116;
	public const int STG_IMG = 136;
	public const int HRZ_PAL = 167;
	public const int HRZ_SCR = 168;
	public const int HRZ_IMG = 199;
	public const int DATA_MAX = 230;
	public const int MONS_SCR_MAX = 333;
	public const int RESOURCEID = 0;
	public const int PARTSCOUNT = 1;
	/// <summary>
	/// PARTS_DX to PARTS_F are field positions 0 to 6 inside one record of PARTSDATA_SIZE (7) ints.
	/// </summary>
	public const int PARTSDATA_SIZE = 7;
	public const int PARTS_DX = 0;
	public const int PARTS_DY = 1;
	public const int PARTS_SX = 2;
	public const int PARTS_SY = 3;
	public const int PARTS_W = 4;
	public const int PARTS_H = 5;
	public const int PARTS_F = 6;
	/// <summary>
	/// Several t_* constants share a value. t_staff, t_bow, t_bonedart, t_dart and t_needle are all
	/// 13, and t_katana and t_claw are both 20, so a value read from weapon_typ cannot tell these
	/// apart.
	/// </summary>
	public const int t_sword = 7;
	public const int t_katana = 20;
	public const int t_claymore = 14;
	public const int t_axe = 32;
	public const int t_club = 0;
	public const int t_staff = 13;
	public const int t_spear = 43;
	public const int t_trident = 44;
	public const int t_glaive = 45;
	public const int t_halbert = 46;
	public const int t_rapier = 107;
	public const int t_bow = 13;
	public const int t_bonedart = 13;
	public const int t_dart = 13;
	public const int t_needle = 13;
	public const int t_claw = 20;
	/// <summary>
	/// Depth passed to every GS.FillRect call in kagenzan_check.
	/// </summary>
	private int m_mesh_priority;
	private int m_blend_mode;
	private SSObject m_ssobj;
	/// <summary>
	/// Targets for the two tile layers that scr3_check assembles. Each is 256×256 with 256-pixel
	/// rows, which fits a 32×32 grid of 8×8 tiles.
	/// </summary>
	private Image m_img_bg3;
	private Image m_img_bg4;
	public int m_ending_bg = -1;
	private UnityEngine.Color32 m_color = UnityEngine.Color.white;
	private UnityEngine.Matrix4x4 m_mtx = default(UnityEngine.Matrix4x4);
	private int[] m_mesh_vtx = null;
	private int[] m_mesh_vtx2 = null;
	private int m_nvtx = 0;
	private int m_nvtx2 = 0;
	private int[] m_mesh_vtx_buf1 = new int[4096];
	private int[] m_mesh_vtx_buf2 = new int[4096];
	public int bg2_h;
	public int bg2_v;
	public int key_data;
	public int pose;
	private int but_no;
	private int hor_no;
	public int pl_no;
	public BgMap m_btl_bg;
	public int status_cou;
	public int dma_bank;
	public int dma_abus;
	public int dma_bbus;
	public int dma_size;
	public int siz_x;
	public int siz_y;
	public int vram_addr;
	public int tmp_a;
	public int tmp_b;
	public int tmp_c;
	public int tmp_d;
	public int tmp_e;
	public int tmp_f;
	public int tmp_g;
	public int tmp_h;
	public int tmp_i;
	public int tmp_l;
	public int pos_x;
	public int pos_y;
	public int tmpw_a;
	public int tmpw_b;
	public int tmpw_c;
	public int tmpw_d;
	public int tmpw_e;
	public int[] mon_put_data = new int[80];
	public Monster[] m_monster = new Monster[10];
	public int bg1_h;
	public int bg1_v;
	public int bg3_h;
	public int bg3_v;
	public int long_adr;
	public int bg2_buf_adr;
	public int riv_dat;
	public int out_data;
	public int mcls_typ;
	public int proll_bit;
	public int motion_bit;
	public int yout_adr;
	public int bg3_shift_x;
	public int anim_stack;
	public int mask_adr;
	public int cls_line;
	public int[] mon_no = new int[4];
	public int[] p_hv = new int[10];
	public int[] p_pos = new int[5];
	public int[] p_sta = new int[10];
	public int[] p_sta_pal = new int[5];
	public int[] m_sta = new int[20];
	public int[] p_obj_no = new int[6];
	public int[] p_pat_no = new int[6];
	public int[] m_pat_no = new int[10];
	public int[] p_pal_no = new int[6];
	public int party_cou;
	public int bunsi_buf;
	public int bgmswi;
	public int rand_work;
	public int ts_wor;
	public int cgswsel_wor;
	public int cgaddsub_wor;
	public int coldata_wor;
	public int cri_wor;
	public int ptmp_a;
	public int[] tmp_buf = new int[64];
	public int[] tmp_buf2 = new int[32];
	public int cenrep_x;
	public int cenrep_y;
	public int center_x;
	public int center_y;
	public int radius;
	public int angle;
	public int circle_x;
	public int circle_y;
	public int circle_bit;
	public int cirprs;
	public int plaadr;
	public int nmiswi;
	public int oampri;
	public int special_bat;
	public int eveswi;
	public byte[] blink_col_buf = new byte[48];
	public int[] phxy_buf = new int[2];
	public int[] phoenix_buf = new int[11];
	public int[] event_base = new int[50];
	public int[] event_base2 = new int[50];
	public int[] event_buf = new int[32];
	public int event_last_buf;
	public int event_cou;
	public int event_pal;
	public int event_mov;
	public int event_pal2;
	public int[] event_buf2 = new int[34];
	public int pro_c;
	public int dam_c;
	public int cou_buf;
	public int pro_lp;
	public int pro_stop;
	public int pro_stop2;
	public int pro_stop_all;
	public int pro_mode;
	public int pd_chk;
	public int nmi_bank_stack;
	public int nmi_adr_stack;
	public int nmi_a;
	public int nmi_chk;
	public int test_0;
	public int test_1;
	public int test_2;
	public int test_3;
	public int test_4;
	public int test_5;
	public int test_6;
	public int test_7;
	public int scr3touch;
	public int coltouch;
	public Image img;
	public DGraphics img_g;
	public int[] pro_adr = new int[630];
	public int[] dam_adr = new int[15 * 15];
	public int[] laster_buf = new int[256 * 2];
	public int[] bg3_window_l = new int[256 * 2];
	public int[] bg3_window_r = new int[256 * 2];
	public int[] laster_dma = new int[11 * 2];
	public int[] window_data = new int[512 + 7];
	public int[] wlaster = new int[256 * 2];
	public int[] scr3_buf = new int[1024 * 2];
	/// <summary>
	/// Holds two 1024-entry tile maps back to back: entries 0–1023 feed m_img_bg3 and entries
	/// 1024–2047 feed m_img_bg4. The low 8 bits of an entry pick the tile, and bit 14 of each map's
	/// first entry sets mirroring for that whole layer.
	/// </summary>
	public int[] scr3_buf2 = new int[1024 * 2];
	/// <summary>
	/// Stores 256 RGB byte triples. palette_check reads it as 16 palettes of 16 colours, so palette
	/// n starts at byte n*48.
	/// </summary>
	public byte[] colmain = new byte[256 * 3];
	public byte[] colbuf = new byte[256 * 3];
	public int[] dam_data = new int[60 * 3];
	public byte[] jcar = new byte[5120];
	public byte[] bg3 = new byte[1536];
	/// <summary>
	/// Indexed 256×256 image created in the constructor. scr3_check copies tiles from its
	/// lower-right quadrant (x and y from 128), and palette_check refreshes its palette from
	/// colmain.
	/// </summary>
	public Image effectimg;
	public byte[] effectimgdata;
	public byte[] efe_anm = new byte[0xFC00];
	public byte[] efe_prs = new byte[0xE680];
	public byte[] efe_cel = new byte[0x4100];
	public byte[] efe_col = new byte[0x840];
	public byte[] battledata = new byte[0x46000];
	public int[][] battledata_info = Util.IntArray2(230, 2);
	public int[] monsscr_ofs = new int[333];
	/// <summary>
	/// Holds 16 rows of two ints; procinit zeroes one row.
	/// </summary>
	public int[][] proc = Util.IntArray2(16, 2);
	public int procstg;
	public int damrollcnt;
	public int damdisp;
	public int animspeed;
	public int boss_put_flg;
	public int boss_put_flg2;
	public int boss_put_flg3;
	public int mon_mozaic;
	public int hdmaswi;
	public int light;
	public int mozaic_old;
	public int revival_demo;
	/// <summary>
	/// When zero or more, this is read with the same layer bits as Work.io[49], and a negative
	/// value turns the direct overlay off. kagenzan_direct_col holds that overlay's red, green,
	/// blue and alpha.
	/// </summary>
	public int kagenzan_direct;
	public int[] kagenzan_direct_col = new int[4];
	public int scr3_mask;
	public int objcnt;
	public int bosscomeflg;
	public int bosscomeflg2;
	public int lastdemo;
	public int zoomdemo;
	public int[] objbuf = new int[512];
	/// <summary>
	/// The constructor fills every slot of pcimg, monsterimg and bgimg with a new ImageEfx, so no
	/// slot starts null.
	/// </summary>
	public ImageEfx[] pcimg = new ImageEfx[6];
	public ImageEfx[] monsterimg = new ImageEfx[10];
	public ImageEfx[] bgimg = new ImageEfx[4];
	public int[] mon_disp = new int[4];
	public int effectno;
	/// <summary>
	/// playerimg_pal and monsterimg_pal remember the palette index last applied to each image, and
	/// monsterdisp_pal holds the wanted index per monster. palette_check reapplies a palette only
	/// when these differ or that palette's coltouch bit is set.
	/// </summary>
	public int[] effectimg_pal = new int[256];
	public int[] playerimg_pal = new int[6];
	public int[] monsterimg_pal = new int[10];
	public int[] monsterdisp_pal = new int[10];
	public int m_effect_frame = 0;
	private Util.Sprite m_bg_sprite = new Util.Sprite(false);
	private Util.Sprite m_bg_sprite_mosaic = new Util.Sprite(ShaderUtil.Type.SPRITE_2D_MOSAIC);
	private Util.Sprite m_bg_sprite_mosaic2 = new Util.Sprite(ShaderUtil.Type.SPRITE_2D_MOSAIC2);
	public int[] blinkwk = new int[2];
	private string[] debugstr = new string[2];
	private int debugtype;
	private int debugval;
	private int debugofs;
	private int m_prev_cmd = -1;
	private int[] zoomwork = new int[2];
	/// <summary>
	/// Binds slot 0 of Sys.img and Sys.img_g and the shared Sys.imgdata, and sets animspeed to 2.
	/// It also creates every ImageEfx slot and the three 256×256 work images.
	/// </summary>
	public Effect()
	{
		this.img = Sys.img[0];
		this.img_g = Sys.img_g[0];
		this.damdisp = 0;
		this.animspeed = 2;
		this.effectimgdata = Sys.imgdata;
		for (int i = 0; i < 6; i++)
		{
			this.pcimg[i] = new ImageEfx();
		}
		for (int j = 0; j < 10; j++)
		{
			this.monsterimg[j] = new ImageEfx();
		}
		for (int k = 0; k < 4; k++)
		{
			this.bgimg[k] = new ImageEfx();
		}
		for (int l = 0; l < 256; l++)
		{
			this.effectimg_pal[l] = 0;
		}
		this.m_img_bg3 = Image.createImage2(256, 256);
		this.m_img_bg4 = Image.createImage2(256, 256);
		this.effectimg = Image.createImage2(256, 256);
	}
	public static bool EFEDBG;
	private static byte[] m_die_tbl = new byte[]
	{
		4,
		4,
		255,
		255,
		4,
		4,
		255,
		255,
		4,
		4,
		255,
		255,
		4,
		4,
		255,
		255,
		3,
		4,
		255,
		255,
		3,
		4,
		255,
		255,
		2,
		4,
		255,
		255,
		2,
		4,
		255,
		255,
		1,
		3,
		191,
		192,
		1,
		3,
		191,
		192,
		0,
		2,
		127,
		128,
		0,
		2,
		63,
		128,
		0,
		1,
		0,
		64,
		0,
		1,
		0,
		64,
		0,
		0,
		0,
		32,
		0,
		0,
		0,
		16
	};
	public static int[] zoom_data = new int[]
	{
		52,
		9,
		53,
		10,
		52,
		9,
		53,
		10,
		56,
		16,
		57,
		17,
		56,
		16,
		57,
		17,
		66,
		11,
		67,
		23,
		66,
		11,
		67,
		23,
		60,
		30,
		61,
		31,
		60,
		30,
		61,
		31,
		54,
		18,
		55,
		19,
		54,
		18,
		55,
		19,
		62,
		12,
		63,
		13,
		64,
		14,
		65,
		15,
		58,
		20,
		59,
		21,
		58,
		20,
		59,
		21
	};
	public static int[] boss_move_data = new int[]
	{
		0,
		0,
		-1,
		1,
		-1,
		2,
		-1,
		3,
		-1,
		4,
		0,
		4,
		0,
		3,
		0,
		2,
		0,
		1,
		-1,
		0,
		-1,
		-1,
		-1,
		-2,
		-1,
		-3,
		-1,
		-4,
		0,
		-4,
		0,
		-3,
		0,
		-2,
		0,
		-1
	};
	public static int[] bg2_move_data = new int[]
	{
		0,
		0,
		-1,
		-1,
		-2,
		-2,
		-3,
		-3,
		-4,
		-3,
		-5,
		-2,
		-6,
		-1,
		-6,
		0,
		-5,
		1,
		-4,
		2,
		-3,
		2,
		-2,
		1,
		-1,
		0,
		0,
		-1,
		1,
		-2,
		2,
		-3,
		3,
		-3,
		4,
		-2,
		5,
		-1,
		5,
		0,
		4,
		1,
		3,
		2,
		2,
		2,
		1,
		1
	};
	/// <summary>
	/// 256 entries that never decrease, rising from 0 to 255 and ending in a run of 255s.
	/// </summary>
	public static int[] sindata = new int[]
	{
		0,
		1,
		3,
		4,
		6,
		7,
		9,
		10,
		12,
		14,
		15,
		17,
		18,
		20,
		21,
		23,
		25,
		26,
		28,
		29,
		31,
		32,
		34,
		36,
		37,
		39,
		40,
		42,
		43,
		45,
		46,
		48,
		49,
		51,
		53,
		54,
		56,
		57,
		59,
		60,
		62,
		63,
		65,
		66,
		68,
		69,
		71,
		72,
		74,
		75,
		77,
		78,
		80,
		81,
		83,
		84,
		86,
		87,
		89,
		90,
		92,
		93,
		95,
		96,
		97,
		99,
		100,
		102,
		103,
		105,
		106,
		108,
		109,
		110,
		112,
		113,
		115,
		116,
		117,
		119,
		120,
		122,
		123,
		124,
		126,
		127,
		128,
		130,
		131,
		132,
		134,
		135,
		136,
		138,
		139,
		140,
		142,
		143,
		144,
		146,
		147,
		148,
		149,
		151,
		152,
		153,
		155,
		156,
		157,
		158,
		159,
		161,
		162,
		163,
		164,
		166,
		167,
		168,
		169,
		170,
		171,
		173,
		174,
		175,
		176,
		177,
		178,
		179,
		181,
		182,
		183,
		184,
		185,
		186,
		187,
		188,
		189,
		190,
		191,
		192,
		193,
		194,
		195,
		196,
		197,
		198,
		199,
		200,
		201,
		202,
		203,
		204,
		205,
		206,
		207,
		208,
		209,
		210,
		211,
		211,
		212,
		213,
		214,
		215,
		216,
		217,
		217,
		218,
		219,
		220,
		221,
		221,
		222,
		223,
		224,
		225,
		225,
		226,
		227,
		227,
		228,
		229,
		230,
		230,
		231,
		232,
		232,
		233,
		234,
		234,
		235,
		235,
		236,
		237,
		237,
		238,
		238,
		239,
		239,
		240,
		241,
		241,
		242,
		242,
		243,
		243,
		244,
		244,
		244,
		245,
		245,
		246,
		246,
		247,
		247,
		247,
		248,
		248,
		249,
		249,
		249,
		250,
		250,
		250,
		251,
		251,
		251,
		251,
		252,
		252,
		252,
		252,
		253,
		253,
		253,
		253,
		254,
		254,
		254,
		254,
		254,
		254,
		255,
		255,
		255,
		255,
		255,
		255,
		255,
		255,
		255,
		255,
		255,
		255,
		255,
		255
	};
	/// <summary>
	/// 256 increasing entries that grow slowly at first and steeply near the end, with 65535 in the
	/// last slot.
	/// </summary>
	public static int[] tandata = new int[]
	{
		0,
		1,
		3,
		4,
		6,
		7,
		9,
		11,
		12,
		14,
		15,
		17,
		18,
		20,
		22,
		23,
		25,
		26,
		28,
		29,
		31,
		33,
		34,
		36,
		37,
		39,
		41,
		42,
		44,
		46,
		47,
		49,
		50,
		52,
		54,
		55,
		57,
		59,
		60,
		62,
		64,
		65,
		67,
		69,
		70,
		72,
		74,
		75,
		77,
		79,
		81,
		82,
		84,
		86,
		88,
		89,
		91,
		93,
		95,
		96,
		98,
		100,
		102,
		104,
		106,
		107,
		109,
		111,
		113,
		115,
		117,
		119,
		121,
		123,
		125,
		126,
		128,
		130,
		132,
		134,
		136,
		138,
		141,
		143,
		145,
		147,
		149,
		151,
		153,
		155,
		157,
		160,
		162,
		164,
		166,
		168,
		171,
		173,
		175,
		178,
		180,
		182,
		185,
		187,
		190,
		192,
		195,
		197,
		200,
		202,
		205,
		207,
		210,
		213,
		215,
		218,
		221,
		223,
		226,
		229,
		232,
		235,
		238,
		241,
		244,
		247,
		250,
		253,
		256,
		259,
		262,
		266,
		269,
		272,
		276,
		279,
		283,
		286,
		290,
		293,
		297,
		301,
		305,
		309,
		312,
		316,
		320,
		324,
		329,
		333,
		337,
		342,
		346,
		350,
		355,
		360,
		364,
		369,
		374,
		379,
		384,
		390,
		395,
		400,
		406,
		411,
		417,
		423,
		429,
		435,
		441,
		447,
		454,
		461,
		467,
		474,
		481,
		489,
		496,
		504,
		512,
		520,
		528,
		536,
		545,
		554,
		563,
		572,
		582,
		592,
		602,
		612,
		623,
		634,
		646,
		658,
		670,
		683,
		696,
		709,
		723,
		738,
		753,
		768,
		784,
		801,
		818,
		837,
		855,
		875,
		896,
		917,
		939,
		963,
		987,
		1013,
		1040,
		1069,
		1099,
		1130,
		1164,
		1199,
		1236,
		1276,
		1318,
		1363,
		1411,
		1463,
		1518,
		1578,
		1642,
		1711,
		1787,
		1869,
		1959,
		2058,
		2167,
		2289,
		2425,
		2577,
		2750,
		2948,
		3175,
		3441,
		3755,
		4131,
		4591,
		5165,
		5903,
		6887,
		8264,
		10327,
		13763,
		20620,
		41089,
		65535
	};
	public static int[] laster_data_0 = new int[]
	{
		0,
		1,
		1,
		2,
		2,
		2,
		3,
		3,
		3,
		4,
		4,
		4,
		6,
		6,
		6,
		7,
		7,
		6,
		6,
		6,
		4,
		4,
		4,
		3,
		3,
		3,
		2,
		2,
		2,
		1,
		1,
		0
	};
	public static int[] laster_data_1 = new int[]
	{
		-11,
		-11,
		-10,
		-9,
		-8,
		-7,
		-5,
		-2,
		1,
		4,
		7,
		9,
		10,
		11,
		12,
		12,
		12,
		12,
		11,
		10,
		9,
		7,
		4,
		1,
		-2,
		-5,
		-7,
		-8,
		-9,
		-10,
		-11,
		-11
	};
	public static int[] laster_data_2 = new int[]
	{
		1,
		2,
		2,
		3,
		3,
		2,
		2,
		1,
		-1,
		-2,
		-2,
		-3,
		-3,
		-2,
		-2,
		-1
	};
	public static int[] laster_data_3 = new int[]
	{
		2,
		2,
		3,
		3,
		3,
		2,
		2,
		1
	};
	public static int[] event_data_0 = new int[]
	{
		0,
		0,
		0,
		0,
		1,
		1,
		1,
		1,
		2,
		2,
		2,
		2,
		1,
		1,
		1,
		1
	};
	/// <summary>
	/// Holds exactly the same 16 values as laster_data_2.
	/// </summary>
	public static int[] event_data_1 = new int[]
	{
		1,
		2,
		2,
		3,
		3,
		2,
		2,
		1,
		-1,
		-2,
		-2,
		-3,
		-3,
		-2,
		-2,
		-1
	};
	public static int[] laster_data = new int[]
	{
		-2,
		-4,
		-5,
		-6,
		-7,
		-7,
		-8,
		-8,
		-8,
		-8,
		-7,
		-7,
		-6,
		-5,
		-4,
		-2,
		0,
		2,
		4,
		5,
		6,
		6,
		7,
		7,
		7,
		7,
		6,
		6,
		5,
		4,
		2,
		0
	};
	public static int[] come_data = new int[]
	{
		796,
		684,
		610,
		640,
		870,
		524,
		62,
		496,
		873,
		409,
		75,
		608,
		13,
		806,
		406,
		796,
		86,
		481,
		167,
		181,
		789,
		76,
		970,
		870,
		152,
		408,
		123,
		489,
		817,
		809,
		174,
		871,
		987,
		613,
		136,
		781,
		178,
		618,
		761,
		670,
		361,
		671,
		813,
		173,
		863,
		631,
		751,
		318,
		18,
		18,
		13,
		163,
		131,
		173,
		108,
		360,
		876,
		778,
		20,
		674,
		86,
		712,
		710,
		703,
		810,
		613,
		310,
		374,
		342,
		947,
		851,
		845,
		121,
		327,
		571,
		557,
		172,
		714,
		153,
		775,
		251,
		761,
		387,
		840,
		318,
		353,
		711,
		808,
		713,
		317,
		784,
		83,
		818,
		350,
		682,
		387,
		341,
		287,
		681,
		581,
		314,
		874,
		617,
		13,
		671,
		19,
		13,
		175,
		780,
		960,
		870,
		608
	};
	/// <summary>
	/// 96 entries, each equal to one of the t_* constant values above.
	/// </summary>
	public static int[] weapon_typ = new int[]
	{
		7,
		7,
		7,
		7,
		7,
		20,
		7,
		7,
		7,
		7,
		7,
		7,
		7,
		7,
		14,
		14,
		14,
		20,
		14,
		14,
		20,
		14,
		20,
		14,
		20,
		14,
		14,
		20,
		32,
		32,
		32,
		32,
		32,
		32,
		32,
		32,
		32,
		32,
		0,
		0,
		0,
		13,
		0,
		13,
		0,
		13,
		13,
		0,
		0,
		0,
		43,
		44,
		45,
		46,
		43,
		45,
		44,
		43,
		43,
		44,
		46,
		43,
		43,
		43,
		107,
		107,
		107,
		107,
		107,
		107,
		107,
		107,
		107,
		107,
		13,
		13,
		13,
		13,
		13,
		13,
		13,
		13,
		13,
		13,
		13,
		13,
		0,
		20,
		20,
		20,
		20,
		20,
		20,
		20,
		20,
		20
	};
	public static int[] stg_info = new int[]
	{
		4,
		0,
		22,
		0,
		0,
		5,
		5,
		24,
		5,
		2,
		6,
		0,
		22,
		0,
		0,
		7,
		6,
		22,
		6,
		0,
		0,
		7,
		22,
		7,
		0,
		1,
		1,
		22,
		8,
		0,
		1,
		1,
		22,
		9,
		0,
		8,
		2,
		24,
		10,
		1,
		9,
		8,
		22,
		1,
		0,
		10,
		9,
		22,
		1,
		0,
		0,
		10,
		22,
		2,
		0,
		2,
		11,
		24,
		2,
		0,
		2,
		12,
		24,
		11,
		0,
		2,
		13,
		24,
		12,
		0,
		2,
		14,
		24,
		13,
		0,
		11,
		15,
		24,
		3,
		0,
		12,
		16,
		24,
		3,
		0,
		13,
		17,
		24,
		14,
		1,
		3,
		3,
		24,
		15,
		0,
		3,
		18,
		24,
		16,
		0,
		14,
		2,
		24,
		17,
		0,
		3,
		19,
		24,
		18,
		0,
		3,
		20,
		24,
		19,
		0,
		2,
		21,
		24,
		20,
		0,
		3,
		22,
		24,
		21,
		0,
		15,
		23,
		24,
		4,
		0,
		3,
		3,
		24,
		4,
		0,
		3,
		24,
		24,
		22,
		0,
		16,
		25,
		24,
		23,
		0,
		17,
		26,
		24,
		24,
		0,
		18,
		27,
		24,
		25,
		0,
		3,
		28,
		24,
		26,
		0,
		19,
		29,
		24,
		3,
		0,
		3,
		4,
		24,
		27,
		0,
		3,
		4,
		24,
		28,
		1,
		20,
		30,
		30,
		29,
		3
	};
	public static int[] hrz_info = new int[]
	{
		0,
		0,
		8,
		0,
		4,
		1,
		1,
		6,
		3,
		3,
		2,
		2,
		8,
		4,
		0,
		3,
		3,
		6,
		5,
		0,
		4,
		4,
		8,
		1,
		4,
		5,
		5,
		8,
		1,
		4,
		6,
		6,
		8,
		2,
		0,
		7,
		7,
		8,
		6,
		0,
		8,
		8,
		8,
		7,
		0,
		9,
		9,
		8,
		8,
		0,
		10,
		10,
		8,
		9,
		0,
		11,
		11,
		8,
		10,
		0,
		12,
		12,
		30,
		11,
		0,
		13,
		13,
		8,
		12,
		0,
		14,
		14,
		8,
		13,
		0,
		15,
		15,
		8,
		14,
		0,
		16,
		16,
		8,
		15,
		0,
		17,
		17,
		8,
		16,
		0,
		18,
		18,
		8,
		2,
		0,
		19,
		19,
		8,
		17,
		0,
		20,
		20,
		8,
		18,
		0,
		21,
		21,
		8,
		19,
		0,
		22,
		22,
		8,
		20,
		0,
		23,
		23,
		8,
		21,
		0,
		0,
		0,
		0,
		0,
		0,
		24,
		24,
		8,
		22,
		0,
		25,
		25,
		8,
		23,
		0,
		26,
		0,
		8,
		0,
		4,
		27,
		26,
		8,
		24,
		0,
		28,
		27,
		8,
		25,
		1,
		29,
		28,
		8,
		26,
		0,
		30,
		29,
		8,
		27,
		0,
		0,
		0,
		0,
		0,
		0,
		31,
		30,
		30,
		28,
		5
	};
	/// <summary>
	/// Zeroes both slots of proc[stg]. stg must be 0–15 because proc has 16 rows; any other value
	/// throws an index exception.
	/// </summary>
	public void procinit(int stg)
	{
		this.proc[stg][0] = 0;
		this.proc[stg][1] = 0;
	}
	public void kagenzan_check(int pri)
	{
		// The mask 19 keeps only bits 0, 1 and 4 of the register. The tests below look only at bit
		// 4 (16) and bit 1 (2).
		int layers = Work.io[49] & 19;
		bool visible = true;
		// pri selects the pass. Pass 2 needs bit 4 set, pass 1 needs bit 4 clear and bit 1 set,
		// and pass 0 needs both clear; any other pri leaves visible true. For example, layers = 2
		// passes only for pri 1.
		if (pri == 2)
		{
			if ((layers & 16) == 0)
			{
				visible = false;
			}
		}
		else if (pri == 1)
		{
			if ((layers & 16) != 0)
			{
				visible = false;
			}
			if ((layers & 2) == 0)
			{
				visible = false;
			}
		}
		else if (pri == 0 && (layers & 18) != 0)
		{
			visible = false;
		}
		if (visible)
		{
			// Bits 6–7 of Work.io[49] pick one of four colour formulas. Each scales the 5-bit
			// level in Work.io[50] to 0–255, so 16 gives 16*255/31 = 131. Bits 7, 6 and 5 of
			// Work.io[50] select blue, green and red.
			if ((Work.io[49] & 192) == 0)
			{
				int alpha = (Work.io[50] & 31) * 255 / 31;
				int level = 0;
				int blue = level;
				int green = level;
				int red = level;
				if ((Work.io[50] & 128) != 0)
				{
					blue = 255;
				}
				if ((Work.io[50] & 64) != 0)
				{
					green = 255;
				}
				if ((Work.io[50] & 32) != 0)
				{
					red = 255;
				}
				// For effect 252, a red tint in this mode is suppressed by zeroing alpha, which
				// skips the fill.
				if (this.effectno == 252 && red == 255)
				{
					alpha = 0;
				}
				if (alpha > 0)
				{
					GS.FillRect(0f, 0f, this.m_mesh_priority, 960f, 540f, new UnityEngine.Color32((byte)red, (byte)green, (byte)blue, (byte)alpha));
				}
			}
			else if ((Work.io[49] & 192) == 128)
			{
				// This mode starts from white and clears the selected channels. When all three are
				// cleared the tint is black, so alpha is doubled and clamped: level 20 gives 164,
				// then 328, capped to 255.
				int alpha = (Work.io[50] & 31) * 255 / 31;
				int level = 255;
				int blue = level;
				int green = level;
				int red = level;
				if ((Work.io[50] & 128) != 0)
				{
					blue = 0;
				}
				if ((Work.io[50] & 64) != 0)
				{
					green = 0;
				}
				if ((Work.io[50] & 32) != 0)
				{
					red = 0;
				}
				if (red == 0 && green == 0 && blue == 0)
				{
					alpha <<= 1;
					if (alpha > 255)
					{
						alpha = 255;
					}
				}
				if (alpha > 0)
				{
					GS.FillRect(0f, 0f, this.m_mesh_priority, 960f, 540f, new UnityEngine.Color32((byte)red, (byte)green, (byte)blue, (byte)alpha));
				}
			}
			else if ((Work.io[49] & 192) == 64)
			{
				// This mode puts the scaled level only into the selected channels and draws at a
				// fixed alpha of 128. With no channel selected, a nonzero level still draws black
				// at that alpha.
				int intensity = (Work.io[50] & 31) * 255 / 31;
				int level = 0;
				int blue = level;
				int green = level;
				int red = level;
				if ((Work.io[50] & 128) != 0)
				{
					blue = intensity;
				}
				if ((Work.io[50] & 64) != 0)
				{
					green = intensity;
				}
				if ((Work.io[50] & 32) != 0)
				{
					red = intensity;
				}
				if (intensity > 0)
				{
					GS.FillRect(0f, 0f, this.m_mesh_priority, 960f, 540f, new UnityEngine.Color32((byte)red, (byte)green, (byte)blue, (byte)128));
				}
			}
			else if ((Work.io[49] & 192) == 192)
			{
				// This mode starts every channel at the scaled level and zeroes the selected ones,
				// again at alpha 128.
				int intensity = (Work.io[50] & 31) * 255 / 31;
				int level = intensity;
				int blue = level;
				int green = level;
				int red = level;
				if ((Work.io[50] & 128) != 0)
				{
					blue = 0;
				}
				if ((Work.io[50] & 64) != 0)
				{
					green = 0;
				}
				if ((Work.io[50] & 32) != 0)
				{
					red = 0;
				}
				if (intensity > 0)
				{
					GS.FillRect(0f, 0f, this.m_mesh_priority, 960f, 540f, new UnityEngine.Color32((byte)red, (byte)green, (byte)blue, (byte)128));
				}
			}
		}
		// The second overlay is independent and runs whether or not the fill above was drawn. It
		// applies the same pri test to kagenzan_direct without the 19 mask and takes its colour
		// straight from kagenzan_direct_col. The byte casts keep only the low 8 bits of each
		// component.
		if (this.kagenzan_direct >= 0)
		{
			layers = this.kagenzan_direct;
			visible = true;
			if (pri == 2)
			{
				if ((layers & 16) == 0)
				{
					visible = false;
				}
			}
			else if (pri == 1)
			{
				if ((layers & 16) != 0)
				{
					visible = false;
				}
				if ((layers & 2) == 0)
				{
					visible = false;
				}
			}
			else if (pri == 0 && (layers & 18) != 0)
			{
				visible = false;
			}
			if (visible)
			{
				int red = this.kagenzan_direct_col[0];
				int green = this.kagenzan_direct_col[1];
				int blue = this.kagenzan_direct_col[2];
				int alpha = this.kagenzan_direct_col[3];
				if (alpha > 0)
				{
					GS.FillRect(0f, 0f, this.m_mesh_priority, 960f, 540f, new UnityEngine.Color32((byte)red, (byte)green, (byte)blue, (byte)alpha));
				}
			}
		}
	}
	public void palette_check()
	{
		// 65282 covers bits 1 and 8–15. Any of them refreshes palette entries 1–255 of effectimg,
		// leaves entry 0 as it is, and sets bit 2 of its touch flag.
		if ((this.coltouch & 65282) != 0)
		{
			for (int i = 1; i < 256; i++)
			{
				this.effectimg.m_palette[i].r = this.colmain[i * 3];
				this.effectimg.m_palette[i].g = this.colmain[i * 3 + 1];
				this.effectimg.m_palette[i].b = this.colmain[i * 3 + 2];
			}
			this.effectimg.m_touch_flag |= 2;
		}
		for (int j = 0; j < this.party_cou; j++)
		{
			// The party palette comes from the objbuf value at offset 3 from the index that
			// pl_oam_calc_2(j) returns. It is halved, masked to 3 bits and offset by 8, so the
			// result is 8–15; for example, 10 gives 5, then 13.
			int palIndex = (this.objbuf[this.pl_oam_calc_2(j) + 3] / 2 & 7) + 8;
			if ((this.coltouch & 1 << palIndex) != 0 || this.playerimg_pal[j] != palIndex)
			{
				// Each palette is 16 colours of 3 bytes, hence the offset palIndex*48.
				this.pcimg[j].setPalette2(this.colmain, palIndex * 48);
				this.playerimg_pal[j] = palIndex;
			}
		}
		// Bit 14 drives slot 5 separately with palette 14, using setPalette instead of
		// setPalette2.
		if ((this.coltouch & 16384) != 0)
		{
			this.pcimg[5].setPalette(this.colmain, 14 * 48);
			this.playerimg_pal[5] = 14;
		}
		// With boss_put_flg set, only monster slot 0 is updated. Otherwise each of the 10 slots
		// whose m_pat_no is below 128 is handled the same way.
		if (this.boss_put_flg != 0)
		{
			int bossPal = this.monsterdisp_pal[0];
			if (bossPal != 127)
			{
				if ((this.coltouch & 1 << bossPal) != 0 || this.monsterimg_pal[0] != bossPal)
				{
					// A recolour happens only for palettes 0–15 with a pending m_palete_chnage
					// request, and the flag is cleared first so each request recolours once. The
					// colour passed is entry 1 of that palette, bytes 3–5 of its 48.
					if (bossPal < 16 && this.m_monster[0].m_palete_chnage)
					{
						this.m_monster[0].m_palete_chnage = false;
						byte rChangeColor = this.colmain[bossPal * 48 + 3];
						byte gChangeColor = this.colmain[bossPal * 48 + 4];
						byte bChangeColor = this.colmain[bossPal * 48 + 5];
						this.change_monster_color(0, (int)rChangeColor, (int)gChangeColor, (int)bChangeColor);
					}
					this.monsterimg_pal[0] = bossPal;
				}
			}
			else if (this.monsterimg_pal[0] != bossPal)
			{
				// Palette 127 resets the ids of monster images 0–7 and stops the colour animation,
				// only on the call where the recorded palette first differs.
				for (int l = 0; l < 8; l++)
				{
					this.monsterimg[l].id = -1;
				}
				this.monsterimg_pal[0] = 127;
				this.m_monster[0].StopColorAnim();
			}
		}
		else
		{
			for (int m = 0; m < 10; m++)
			{
				if (this.m_pat_no[m] < 128)
				{
					int monsterPal = this.monsterdisp_pal[m];
					if (monsterPal != 127)
					{
						if ((this.coltouch & 1 << monsterPal) != 0 || this.monsterimg_pal[m] != monsterPal)
						{
							if (monsterPal < 16 && this.m_monster[m].m_palete_chnage)
							{
								this.m_monster[m].m_palete_chnage = false;
								byte rChangeColor = this.colmain[monsterPal * 48 + 3];
								byte gChangeColor = this.colmain[monsterPal * 48 + 4];
								byte bChangeColor = this.colmain[monsterPal * 48 + 5];
								this.change_monster_color(m, (int)rChangeColor, (int)gChangeColor, (int)bChangeColor);
							}
							this.monsterimg_pal[m] = monsterPal;
						}
					}
					else if (monsterPal == 127)
					{
						// Unlike the boss path, StopColorAnim runs on every call while this slot's
						// palette is 127, and only this slot's image id is reset.
						if (this.monsterimg_pal[m] != monsterPal)
						{
							this.monsterimg[m].id = -1;
							this.monsterimg_pal[m] = 127;
						}
						this.m_monster[m].StopColorAnim();
					}
				}
			}
		}
		// A change to palette 1 sets scr3touch so the next scr3_check re-applies the effect
		// palette to the tile layers.
		if ((this.coltouch & 2) != 0)
		{
			this.scr3touch |= 2;
		}
		// Clearing coltouch here makes each bit a one-shot request that this call consumes.
		this.coltouch = 0;
	}
	/// <summary>
	/// Copies one 8×8 block between buffers with 256-pixel rows. Flip value 2 mirrors the block
	/// horizontally, so destination column 0 takes source column sx+7. Callers must keep dx+7 and
	/// sx+7 below 256 and every row inside both buffers.
	/// </summary>
	private void copy8x8(int dx, int dy, int sx, int sy, byte[] dst, byte[] src, int flip)
	{
		if ((flip & 2) != 0)
		{
			for (int i = 0; i < 8; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					dst[256 * (dy + i) + dx + j] = src[256 * (sy + i) + sx + 7 - j];
				}
			}
			return;
		}
		for (int k = 0; k < 8; k++)
		{
			for (int l = 0; l < 8; l++)
			{
				dst[256 * (dy + k) + dx + l] = src[256 * (sy + k) + sx + l];
			}
		}
	}
	public void scr3_check()
	{
		// Nothing happens unless scr3touch is nonzero. Bit 0 rebuilds the tile pixels, any set bit
		// re-applies the effect palette, and all bits are cleared at the end.
		if (this.scr3touch != 0)
		{
			int flip = 0;
			// Mirroring is decided once per layer from bit 14 of the map's first entry and applies
			// to every tile in it.
			if ((this.scr3_buf2[0] & 16384) != 0)
			{
				flip = 2;
			}
			if ((this.scr3touch & 1) != 0)
			{
				for (int i = 0; i < 1024; i++)
				{
					// The low byte indexes a 16×16 grid of tiles in the lower-right quadrant of
					// effectimg. Tile 35 (0x23) reads from x = (3+16)*8 = 152 and y = (2+16)*8 =
					// 144, and map entry 33 lands at x = 8, y = 8.
					int tile = this.scr3_buf2[i] & 255;
					this.copy8x8(i % 32 * 8, i / 32 * 8, (tile % 16 + 16) * 8, (tile / 16 + 16) * 8, this.m_img_bg3.m_px, this.effectimg.m_px, flip);
				}
			}
			// This runs even when only the palette changed, so palette updates reach the layer
			// without rebuilding its tiles.
			this.m_img_bg3.Apply(this.effectimg.m_palette);
			flip = 0;
			// The second layer is refreshed only when bit 0 or bit 1 of Work.io[9] is set;
			// otherwise m_img_bg4 keeps its last contents.
			if ((Work.io[9] & 3) != 0)
			{
				if ((this.scr3_buf2[1024] & 16384) != 0)
				{
					flip = 2;
				}
				if ((this.scr3touch & 1) != 0)
				{
					for (int j = 0; j < 1024; j++)
					{
						int tile = this.scr3_buf2[j + 1024] & 255;
						this.copy8x8(j % 32 * 8, j / 32 * 8, (tile % 16 + 16) * 8, (tile / 16 + 16) * 8, this.m_img_bg4.m_px, this.effectimg.m_px, flip);
					}
				}
				this.m_img_bg4.Apply(this.effectimg.m_palette);
			}
			this.scr3touch = 0;
		}
	}
	/// <summary>
	/// Calls bg.Draw() between BeginRenderTexture and EndRenderTexture, then calls DoRender, in
	/// that order.
	/// </summary>
	public void render_bg(BgMap bg)
	{
		GS.BeginRenderTexture();
		bg.Draw();
		GS.EndRenderTexture();
		GS.DoRender();
	}
}
