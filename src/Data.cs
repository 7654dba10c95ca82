/*
 * Holds static lookup data and a few helpers built on it. There are byte blocks loaded from
 * packaged files at startup, fixed lookup arrays, fixed text pages, and step lists for sprite
 * animations. init must run before any loaded field is used, because those fields are null or
 * zero-filled until it fills them in a fixed order that must match each file's layout. get_nameAdd
 * reads offsets from the header of the namestr buffer that init loads, and setObjPalette points an
 * ImageEfx at a 48-byte slice of pcpal or sdpal, so both depend on init as well. get_obj_number,
 * get_class_number and get_nameAdd fold high numbers (288 and up, or 203 and up) down into a
 * compact range.
 */
using System;
using System.IO;
public class Data
{
	/// <summary>
	/// Name-type selectors passed as the type argument of get_nameAdd. Each value indexes
	/// namestr_size and picks the 4-byte slot at type * 4 in the namestr header, so NAMESTR_CLASS
	/// (5) reads header bytes 20 to 22 and uses a record size of 10.
	/// </summary>
	public const int NAMESTR_SUBMAP = 0;
	public const int NAMESTR_ITEM = 1;
	public const int NAMESTR_NPC = 2;
	public const int NAMESTR_MONSTER = 3;
	public const int NAMESTR_WAZA = 4;
	public const int NAMESTR_CLASS = 5;
	public const int NAMESTR_FORM = 6;
	/// <summary>
	/// Step codes for the int animation lists below. They are the even values 0 to 16, and the
	/// leading entry of a list is followed by these codes. In the lists laid out this way every
	/// code except ANM_CNT_INC carries one operand after it, and ANM_CNT_INC closes the list.
	/// </summary>
	public const int THRUE = 0;
	public const int OAM_LOAD = 2;
	public const int LEFT_SHIFT = 4;
	public const int RIGHT_SHIFT = 6;
	public const int H_FLIP = 8;
	public const int NOT_H_FLIP = 10;
	public const int ANM_CNT_INC = 12;
	public const int DOWN = 14;
	public const int UP = 16;
	/// <summary>
	/// This field and every byte[] field through new_standard_waza_bit stay null until init runs.
	/// Each then holds one length-prefixed block of table.bin, read in declaration order, so moving
	/// or inserting a field in init shifts every block after it onto the wrong field.
	/// </summary>
	public static byte[] weapon_data;
	public static byte[] armor_data;
	public static byte[] shield_data;
	public static byte[] item_menu_data;
	public static byte[] npc_data;
	public static byte[] snpc_data;
	public static byte[] standard_item_bit;
	public static byte[] standard_waza_bit;
	public static byte[] standard_waza_table;
	public static byte[] waza_data;
	public static byte[] exp_table;
	public static byte[] hp_exp_table;
	public static byte[] npc_waza_table;
	public static byte[] sp_waza_table;
	public static byte[] waza_level;
	public static byte[] mikiri_level;
	public static byte[] potion_level;
	public static byte[] hi_potion_level;
	public static byte[] sword_level;
	public static byte[] great_sword_level;
	public static byte[] axe_level;
	public static byte[] club_level;
	public static byte[] spear_level;
	public static byte[] rapier_level;
	public static byte[] bow_level;
	public static byte[] craw_level;
	public static byte[] wrestle_level;
	public static byte[] fire_level;
	public static byte[] water_level;
	public static byte[] earth_level;
	public static byte[] air_level;
	public static byte[] astral_level;
	public static byte[] abyss_level;
	public static byte[] fire_earth_level;
	public static byte[] fire_air_level;
	public static byte[] water_earth_level;
	public static byte[] water_air_level;
	public static byte[] astral_fire_level;
	public static byte[] astral_water_level;
	public static byte[] astral_earth_level;
	public static byte[] astral_air_level;
	public static byte[] abyss_fire_level;
	public static byte[] abyss_water_level;
	public static byte[] abyss_earth_level;
	public static byte[] abyss_air_level;
	/// <summary>
	/// Filled by init from table.bin like the fields around it. These two blocks sit between the
	/// last elemental level table and main_mon_order in the file.
	/// </summary>
	public static byte[] waza_anim_tbl;
	public static byte[] jyutsu_anim_tbl;
	public static byte[] main_mon_order;
	public static byte[] sub_mon_order;
	public static byte[] mon_arrange_data;
	public static byte[] chara_arrange_data;
	public static byte[] menu_formation;
	public static byte[] mon_birth_table;
	public static byte[] mon_birth_const;
	public static byte[] mon_exp_table;
	public static byte[] aspect;
	public static byte[] formation_data;
	public static byte[] monster_data;
	public static byte[] mon_act;
	public static byte[] jyutsu_flag_data;
	public static byte[] ura_exp_table;
	public static byte[] bos_act;
	public static byte[] multi_act_prime;
	public static byte[] multi_act_second;
	public static byte[] emperor_id;
	/// <summary>
	/// Filled from table.bin after emperor_id and before emp_kind_tbl. Its contents are whatever
	/// bytes that block holds; nothing in this class interprets them.
	/// </summary>
	public static byte[] initial_data;
	public static byte[] emp_kind_tbl;
	public static byte[] emp_kind_0;
	public static byte[] shop_data;
	public static byte[] shop_item;
	public static byte[] item_value;
	public static byte[] mon_size;
	/// <summary>
	/// init reads this block from table.bin and then replaces the field with BgMap.m_map_jump_data.
	/// The read still has to happen so the stream moves past this block before people_chara_tbl is
	/// read.
	/// </summary>
	public static byte[] jump_data;
	public static byte[] people_chara_tbl;
	public static byte[] tbox_event;
	public static byte[] new_npc_data;
	public static byte[] new_standard_item_bit;
	public static byte[] new_standard_waza_bit;
	/// <summary>
	/// These nine fields are filled from new_contens.bin rather than table.bin, using the same
	/// two-byte length prefix per block. They stay null if init stops before that file.
	/// </summary>
	public static byte[] avalon_map_data;
	public static byte[] avalon_tree_table;
	public static byte[] avalon_npc_pos;
	public static byte[] tsuioku_btl_level;
	public static byte[] tsuioku_scr_data;
	public static byte[] tsuioku_scr_select;
	public static byte[] tsuioku_objpos_data;
	public static byte[] tsuioku_tbox_common;
	public static byte[] tsuioku_tbox_data;
	/// <summary>
	/// Record size in bytes for each name type, indexed by the NAMESTR_ constants. get_nameAdd
	/// multiplies the record number by this value, so NPC record 5 lies 5 * 8 = 40 bytes past the
	/// NPC base offset.
	/// </summary>
	public static int[] namestr_size = new int[]
	{
		10,
		10,
		8,
		8,
		10,
		10,
		10
	};
	/// <summary>
	/// Preallocated to 11790 bytes and filled in place from name_en.bin. The file must be no longer
	/// than this. The first bytes form a header of 4-byte slots per name type, whose low three
	/// bytes give the start of that type's records.
	/// </summary>
	public static byte[] namestr = new byte[11790];
	/// <summary>
	/// The array created here is discarded by init, which allocates a new one sized to
	/// item_mes_en.bin. Code that kept a reference from before init would still see this
	/// zero-filled array.
	/// </summary>
	public static byte[] item_mes = new byte[2975];
	/// <summary>
	/// Filled in place by init from jump_music.bin, so the file must fit in 256 bytes. Any bytes
	/// past the file's length stay zero.
	/// </summary>
	public static byte[] jump_music = new byte[256];
	/// <summary>
	/// Character palettes read in place from pcpal.bin. setObjPalette reads 48-byte blocks from it,
	/// and 13056 bytes is room for 272 such blocks (indices 0 to 271).
	/// </summary>
	public static byte[] pcpal = new byte[13056];
	/// <summary>
	/// Palettes read in place from sdpal.bin. Its 8736 bytes hold 182 blocks of 48 bytes, indexed
	/// through the odd entries of sd_tbl in setObjPalette.
	/// </summary>
	public static byte[] sdpal = new byte[8736];
	/// <summary>
	/// Fixed-size buffers filled in place by init from sp_battle.bin, spmes.bin,
	/// map_kakikae_tbl.bin and ren_anm.bin. Each file must fit its array, and shorter files leave
	/// zero bytes at the end.
	/// </summary>
	public static byte[] sp_battle = new byte[1649];
	public static byte[] spmestbl = new byte[253];
	public static byte[] map_kakikae_tbl = new byte[1665];
	public static byte[] ren_anm = new byte[318];
	/// <summary>
	/// Laid out as pairs, two ints per object number. setObjPalette reads only the second entry of
	/// a pair, at objNo * 2 + 1, and uses it as a 48-byte block index into sdpal. For objNo 33 the
	/// pair sits at indices 66 and 67, the second entry is 1, and the palette starts at sdpal
	/// offset 48.
	/// </summary>
	public static int[] sd_tbl = new int[]
	{
		0,
		0,
		1,
		0,
		2,
		0,
		3,
		0,
		4,
		0,
		5,
		0,
		6,
		0,
		7,
		0,
		8,
		0,
		9,
		0,
		10,
		0,
		11,
		0,
		12,
		0,
		13,
		0,
		14,
		0,
		15,
		0,
		16,
		0,
		17,
		0,
		18,
		0,
		19,
		0,
		20,
		0,
		21,
		0,
		22,
		0,
		23,
		0,
		24,
		0,
		25,
		0,
		26,
		0,
		27,
		0,
		28,
		0,
		29,
		0,
		30,
		0,
		31,
		0,
		32,
		0,
		33,
		1,
		34,
		2,
		35,
		3,
		36,
		4,
		37,
		5,
		38,
		6,
		39,
		7,
		40,
		8,
		0,
		0,
		0,
		0,
		0,
		0,
		38,
		9,
		0,
		0,
		0,
		0,
		0,
		0,
		41,
		10,
		42,
		11,
		43,
		12,
		44,
		13,
		45,
		14,
		46,
		15,
		47,
		16,
		48,
		17,
		49,
		18,
		50,
		19,
		51,
		20,
		52,
		21,
		53,
		22,
		54,
		23,
		55,
		24,
		56,
		25,
		57,
		26,
		58,
		27,
		59,
		28,
		60,
		29,
		61,
		30,
		62,
		31,
		63,
		32,
		64,
		33,
		65,
		34,
		66,
		35,
		67,
		36,
		68,
		37,
		69,
		38,
		158,
		39,
		70,
		40,
		71,
		41,
		0,
		0,
		0,
		0,
		0,
		0,
		72,
		42,
		73,
		43,
		74,
		44,
		75,
		45,
		76,
		46,
		77,
		47,
		78,
		48,
		79,
		49,
		80,
		50,
		81,
		51,
		82,
		52,
		83,
		53,
		84,
		54,
		85,
		55,
		86,
		56,
		87,
		57,
		88,
		58,
		89,
		59,
		90,
		60,
		91,
		61,
		92,
		62,
		93,
		63,
		94,
		64,
		95,
		65,
		96,
		66,
		97,
		67,
		98,
		68,
		99,
		69,
		100,
		70,
		101,
		71,
		102,
		72,
		103,
		73,
		104,
		74,
		105,
		75,
		106,
		76,
		107,
		77,
		108,
		78,
		109,
		79,
		110,
		80,
		111,
		81,
		112,
		82,
		113,
		83,
		114,
		84,
		115,
		85,
		115,
		86,
		116,
		87,
		117,
		88,
		118,
		89,
		119,
		90,
		120,
		91,
		121,
		92,
		122,
		93,
		123,
		94,
		124,
		95,
		125,
		96,
		0,
		0,
		126,
		97,
		127,
		98,
		128,
		99,
		0,
		0,
		129,
		100,
		130,
		101,
		131,
		102,
		0,
		0,
		0,
		0,
		0,
		0,
		0,
		0,
		104,
		103,
		41,
		104,
		42,
		105,
		43,
		106,
		44,
		107,
		45,
		108,
		46,
		109,
		47,
		110,
		48,
		111,
		103,
		112,
		107,
		113,
		28,
		114,
		29,
		115,
		20,
		116,
		31,
		117,
		103,
		118,
		132,
		119,
		106,
		120,
		106,
		121,
		106,
		122,
		133,
		123,
		133,
		124,
		134,
		125,
		135,
		126,
		136,
		127,
		21,
		128,
		137,
		129,
		73,
		130,
		73,
		131,
		73,
		132,
		73,
		133,
		92,
		134,
		92,
		135,
		92,
		136,
		108,
		137,
		138,
		138,
		107,
		139,
		104,
		140,
		5,
		141,
		6,
		142,
		9,
		143,
		10,
		144,
		73,
		145,
		74,
		146,
		75,
		147,
		76,
		148,
		121,
		149,
		122,
		150,
		111,
		151,
		77,
		152,
		139,
		153,
		140,
		154,
		16,
		155,
		141,
		0,
		142,
		0,
		37,
		156,
		143,
		157,
		144,
		158,
		145,
		159,
		146,
		160,
		147,
		161,
		148,
		162,
		150,
		163,
		150,
		164,
		150,
		165,
		150,
		166,
		150,
		167,
		150,
		168,
		150,
		169,
		150,
		170,
		150,
		171,
		150,
		172,
		150,
		173,
		87,
		174,
		151,
		175,
		152,
		176,
		153,
		177,
		154,
		178,
		155,
		179,
		156,
		180,
		157,
		181
	};
	/// <summary>
	/// A flat int table whose entries all lie between 0 and 255, with 255 appearing many times. No
	/// code in this class reads it, so its indexing is set by its callers.
	/// </summary>
	public static int[] sound_tbl = new int[]
	{
		0,
		62,
		0,
		1,
		2,
		2,
		3,
		0,
		1,
		4,
		5,
		6,
		22,
		7,
		8,
		13,
		12,
		9,
		10,
		255,
		4,
		11,
		12,
		255,
		13,
		14,
		13,
		15,
		8,
		16,
		17,
		1,
		28,
		1,
		28,
		9,
		59,
		18,
		1,
		19,
		20,
		0,
		28,
		37,
		5,
		21,
		255,
		39,
		46,
		22,
		27,
		31,
		23,
		4,
		2,
		24,
		13,
		25,
		20,
		1,
		1,
		1,
		26,
		255,
		27,
		28,
		34,
		32,
		42,
		255,
		7,
		28,
		29,
		46,
		255,
		255,
		255,
		28,
		255,
		20,
		31,
		30,
		25,
		35,
		40,
		24,
		40,
		29,
		255,
		61,
		46,
		31,
		54,
		32,
		28,
		43,
		20,
		46,
		33,
		22,
		7,
		34,
		35,
		35,
		24,
		31,
		2,
		8,
		36,
		2,
		12,
		22,
		7,
		58,
		255,
		14,
		13,
		16,
		60,
		37,
		14,
		13,
		20,
		27,
		38,
		39,
		255,
		1,
		20,
		35,
		22,
		24,
		24,
		45,
		4,
		40,
		24,
		22,
		255,
		38,
		41,
		255,
		24,
		1,
		13,
		42,
		20,
		20,
		255,
		255,
		35,
		35,
		255,
		22,
		255,
		28,
		255,
		255,
		42,
		13,
		34,
		22,
		53,
		40,
		2,
		43,
		44,
		20,
		31,
		255,
		34,
		22,
		31,
		24,
		45,
		46,
		37,
		7,
		13,
		255,
		7,
		9,
		35,
		255,
		46,
		37,
		255,
		36,
		42,
		24,
		46,
		4,
		1,
		47,
		40,
		48,
		49,
		50,
		51,
		255,
		4,
		4,
		1,
		255,
		255,
		255,
		255,
		255,
		255,
		255,
		52,
		53,
		54,
		55,
		56,
		57,
		58
	};
	/// <summary>
	/// Text pages, one string per page. Line breaks are written as \n, and full-width spaces
	/// (U+3000) are used for indentation, so column alignment depends on those characters staying
	/// full-width.
	/// </summary>
	public static string[] staff = new string[]
	{
		"\n\n　Planning and Development\n\n　　　Northwind Studio Co. Ltd.",
		"\n\n　Art Director\n\n　　　ADAM ASHFORD",
		"\n\n　Development Director\n\n　　　BELLA BRIGHTON",
		"\n\n　Assistant Director\n\n　　　CARL CALDER",
		"\n\n　Programmer in Chief\n\n　　　DIANA DALTON\n　　　　　　(Bluefield inc.)\n",
		"\n\n　World CG Designer in Chief\n\n　　　EVAN ELLERY\n",
		"\n\n　Character CG Designer in Chief\n\n　　　FIONA FENWICK\n",
		"　Programmers\n\n　　　GRANT GARLAND\n　　　　　　(Bluefield inc.)\n　　　HELEN HOLLIS\n　　　　　　(Bluefield inc.)\n　　　IVAN IRVING\n　　　　　　(Bluefield inc.)\n　　　JANE JARROW\n　　　　　　(Bluefield inc.)\n　　　KARL KESTREL\n",
		"　CG Designers\n\n　　　LAURA LINDLEY\n　　　MARK MERRIMAN\n　　　NINA NORCROSS\n　　　OSCAR OAKLEY\n　　　PAULA PRESCOTT\n",
		"　Planning Staff\n\n　　　QUINN QUARRY\n　　　RITA RAMSEY\n　　　SETH SHELBY\n　　　TINA THORNE\n",
		"\n\n　Development Tools Engineer\n\n　　　VERA VANCE\n",
		"　Localization\n\n　　　WADE WHITLOCK\n\n\n　Program Supervisor\n\n　　　YARA YARDLEY (Bluefield inc.)\n　　　ZANE ZIMMER\n",
		"EXAMPLE GAMES CO., LTD.\n\n\n　Producer\n\n　　　ALAN ABBOTT\n",
		"　Marketing & PR\n\n　　　BETH BARLOW\n　　　COLIN CRANE\n　　　DORA DEXTER\n　　　ERIC EASTON\n",
		"\n\n　Translation Supervision\n\n　　　FAYE FOWLER\n",
		"\n\n　Sound Supervison\n\n　　　GLEN GREER\n　　　HOLLY HASTINGS\n",
		"　QA Coordinators\n\n　　　IAN INGRAM\n\n　　　JOY JENNER\n　　　KYLE KIRBY\n　　　LENA LOWELL\n　　　MILES MORLEY\n",
		"　Technical QA Engineers\n\n　　　NORA NASH\n　　　OWEN OSBORNE\n　　　PIPER PAGE\n　　　ROSS REEVES\n　　　SARA SUTTON\n　　　TODD TRAVERS\n　　　UMA UPTON\n　　　VICTOR VALE\n",
		"　QA Testers\n\n　　　WENDY WARD\n　　　ABEL AVERY\n　　　BRUCE BENSON\n　　　CLARA CORBIN\n　　　DEAN DUNCAN\n　　　ELLA EVERETT\n　　　FRANK FLYNN\n　　　...and the entire QA staff",
		"\n\n　Ratings Advisors\n\n　　　GINA GRAVES\n　　　HUGH HARPER",
		"\n\n　Romancing SaGa2\n　　Original Staff",
		"\n\n　Character Design\n\n　　　IRIS IVES\n",
		"\n\n　Chief Programming\n　Map Events\n　Programming\n\n　　　JACK JOYCE \n",
		"　Battle Logic\n　Programming\n\n　　　KATE KENDALL \n\n\n　Battle Screen Effects\n　Programming\n\n　　　LUKE LANGLEY \n",
		"　Menu Visual\n　Programming\n\n　　　MAYA MARSH\n\n\n　Map Data Creation\n　Map Creation\n\n　　　NATE NEWTON\n",
		"　Menu Design\n　Map Cell Data Creation\n\n　　　OLIVE ORTON\n\n\n　Map Creation\n　Map Check\n\n　　　PETER PRICE\n",
		"　Battle Design\n　Battle Data Creation\n\n　　　RUBY ROWE\n\n\n　Chief Graphics Designer\n　Map Graphics Design\n\n　　　SIMON STAFFORD\n",
		"\n\n　Map Graphics Design\n\n　　　TESS TURNER\n　　　VINCE VOSS\n",
		"\n\n　Map Graphics Design\n　World Map\n　Opening\n\n　　　WILLA WEBB\n",
		"　Map Objects\n　Menu Graphics Design\n\n　　　AARON ATWOOD\n\n\n　Map Objects\n\n　　　BRENDA BYRNE\n",
		"\n\n　Battle Effects\n　Battle Background\n　Monsters\n　Title\n\n　　　CURTIS COLE\n",
		"\n\n　Monsters\n　Ending\n\n　　　DAISY DRAKE\n",
		"\n　Song Writer\n\n　　　EDGAR ELLIS\n\n\n　SFX Creation\n\n　　　FLORA FINCH\n",
		"\n\n　Sound Staff\n\n　　　GORDON GALE\n　　　HAZEL HUNT\n　　　ISAAC IRWIN\n　　　JULIA JESSOP\n",
		"\n\n　Sound Programming\n\n　　　KEITH KNOX\n",
		"\n\n　Game Design & Scenario\n\n　　　LYDIA LAMB\n",
		"\n\n　Executive Producers\n\n　　　MARTIN MOSS\n　　　NADIA NOBLE\n　　　OLIVER OWENS\n",
		"　Publisher\n\n　　　PENNY PARKS\n　　　RALPH RIDLEY\n",
		"\n\n（c）1993,2010,2016\nEXAMPLE GAMES CO., LTD.\nAll Rights Reserved.\n\nPlanned & Developed by Northwind Studio"
	};
	/// <summary>
	/// One message per entry, each formatted with \n breaks and full-width space padding like the
	/// staff pages. Several entries are identical strings at different indices, so lookups are by
	/// position rather than by text.
	/// </summary>
	public static string[] koutei_mes = new string[]
	{
		"　Retook Victor Canal\n\n",
		"Recruited Cumberland\n　　into the Empire\n",
		"　　　Built Magic Lab\n\n",
		"　　　Built University\n\n",
		"　　　Built New City\n\n",
		"　　Built Leon Bridge\n　　over Victor Canal\n",
		"　　Caused Eruption\n\n",
		"　　Freed Salamat &\n　defeated Rocbouquet\n",
		"　Defeated Bokhohn &\n　　　sunk Landship\n",
		"　Defeated Wagnas &\n　sunk Floating Castle\n",
		"　　Defeated Kznissie\n　　　at Sealed Cave\n",
		"　　Defeated Noel at\n　the Wandering Lake\n",
		"　　　Ran into and\n　　defeated Dantarg\n　　at East Oubliette",
		"　　Defeated Subier\n　　on the Frozen Sea\n",
		"　　Defeated Kznissie\n　　at Den of Umbrage\n",
		"　　Put an end to the\n　　　Seven Heroes!\n",
		"　　　Ran into and\n　　defeated Dantarg\n　　at East Oubliette",
		"　　　Ran into and\n　　defeated Dantarg\n　　at South Oubliette",
		"　　　Ran into and\n　　defeated Dantarg\n　　at Bardic Grotto",
		"　　Saved the Saigo\n　　child, ran into and\n　　defeated Dantarg",
		"　　Defeated Subier\n　on the Sunken Ship\n",
		"　　Defeated Subier\n　　on the Frozen Sea\n",
		"　　Defeated Kznissie\n　　at Den of Umbrage\n",
		"　　　Defeated Noel\n　　at Den of Umbrage\n",
		"　Defeated Rocbouquet\n　　at Den of Umbrage\n",
		"　　Defeated Bokhohn\n　　at Den of Umbrage\n",
		"　　Defeated Dantarg\n　　at Den of Umbrage\n",
		"　　Defeated Wagnas\n　　at Den of Umbrage\n",
		"　　Defeated Subier\n　　at Den of Umbrage\n"
	};
	/// <summary>
	/// Step list with a leading count. Here 4 is followed by OAM_LOAD 10, LEFT_SHIFT 4, UP 2 and a
	/// closing ANM_CNT_INC, four steps in all.
	/// </summary>
	public static int[] oamanm1tbl1 = new int[]
	{
		4,
		2,
		10,
		4,
		4,
		16,
		2,
		12
	};
	/// <summary>
	/// One-step list: the count 1 and then THRUE with operand 1. oamanmtbl1 places it between the
	/// longer lists.
	/// </summary>
	public static int[] oamanm2tbl1 = new int[]
	{
		1,
		0,
		1
	};
	/// <summary>
	/// Same shape as oamanm1tbl1 but with a different OAM_LOAD operand: 1 instead of 10.
	/// </summary>
	public static int[] oamanm3tbl1 = new int[]
	{
		4,
		2,
		1,
		6,
		4,
		16,
		2,
		12
	};
	/// <summary>
	/// Five steps: OAM_LOAD 7, RIGHT_SHIFT 2, H_FLIP 0, DOWN 2 and ANM_CNT_INC. H_FLIP takes an
	/// operand slot like the other non-closing codes, and here that operand is 0.
	/// </summary>
	public static int[] oamanm5tbl1 = new int[]
	{
		5,
		2,
		7,
		6,
		2,
		8,
		0,
		14,
		2,
		12
	};
	/// <summary>
	/// Matches oamanm5tbl1 except for the OAM_LOAD operand (0) and the use of LEFT_SHIFT 4 in place
	/// of RIGHT_SHIFT 2.
	/// </summary>
	public static int[] oamanm7tbl1 = new int[]
	{
		5,
		2,
		0,
		4,
		2,
		10,
		0,
		14,
		2,
		12
	};
	/// <summary>
	/// Two steps: OAM_LOAD 10, then ANM_CNT_INC.
	/// </summary>
	public static int[] oamanm9tbl1 = new int[]
	{
		2,
		2,
		10,
		12
	};
	/// <summary>
	/// A sequence of step lists ended by a null entry, so code walking it can stop at null instead
	/// of using Length. The same array objects are listed many times, so writing into oamanm2tbl1,
	/// for instance, changes every slot that points at it.
	/// </summary>
	public static int[][] oamanmtbl1 = new int[][]
	{
		Data.oamanm1tbl1,
		Data.oamanm2tbl1,
		Data.oamanm3tbl1,
		Data.oamanm2tbl1,
		Data.oamanm5tbl1,
		Data.oamanm2tbl1,
		Data.oamanm7tbl1,
		Data.oamanm2tbl1,
		Data.oamanm1tbl1,
		Data.oamanm2tbl1,
		Data.oamanm3tbl1,
		Data.oamanm2tbl1,
		Data.oamanm5tbl1,
		Data.oamanm2tbl1,
		Data.oamanm7tbl1,
		Data.oamanm2tbl1,
		Data.oamanm1tbl1,
		Data.oamanm2tbl1,
		Data.oamanm3tbl1,
		Data.oamanm2tbl1,
		Data.oamanm5tbl1,
		Data.oamanm2tbl1,
		Data.oamanm7tbl1,
		Data.oamanm2tbl1,
		Data.oamanm9tbl1,
		Data.oamanm2tbl1,
		null
	};
	/// <summary>
	/// The teikoku lists use the same count-and-steps layout as the oamanm lists. They are gathered
	/// into anm_0, which obj_anm_type_tbl uses for several object types.
	/// </summary>
	public static int[] teikoku1tbl = new int[]
	{
		2,
		2,
		2,
		12
	};
	/// <summary>
	/// One THRUE step with operand 8. teikoku10tbl, teikoku19tbl and teikoku22tbl share this shape
	/// with operands 30, 30 and 3.
	/// </summary>
	public static int[] teikoku2tbl = new int[]
	{
		1,
		0,
		8
	};
	public static int[] teikoku3tbl = new int[]
	{
		4,
		2,
		3,
		4,
		4,
		16,
		2,
		12
	};
	public static int[] teikoku4tbl = new int[]
	{
		4,
		2,
		2,
		4,
		4,
		14,
		2,
		12
	};
	public static int[] teikoku9tbl = new int[]
	{
		2,
		2,
		9,
		12
	};
	public static int[] teikoku10tbl = new int[]
	{
		1,
		0,
		30
	};
	/// <summary>
	/// Five steps: OAM_LOAD 3, H_FLIP 0, RIGHT_SHIFT 8, UP 2, then ANM_CNT_INC.
	/// </summary>
	public static int[] teikoku11tbl = new int[]
	{
		5,
		2,
		3,
		8,
		0,
		6,
		8,
		16,
		2,
		12
	};
	public static int[] teikoku12tbl = new int[]
	{
		4,
		2,
		2,
		6,
		8,
		14,
		2,
		12
	};
	public static int[] teikoku13tbl = new int[]
	{
		4,
		2,
		3,
		6,
		8,
		16,
		2,
		12
	};
	public static int[] teikoku14tbl = new int[]
	{
		4,
		2,
		2,
		6,
		4,
		14,
		2,
		12
	};
	public static int[] teikoku15tbl = new int[]
	{
		4,
		2,
		3,
		6,
		4,
		16,
		2,
		12
	};
	public static int[] teikoku16tbl = new int[]
	{
		4,
		2,
		2,
		6,
		4,
		14,
		2,
		12
	};
	/// <summary>
	/// Three steps: OAM_LOAD 3, RIGHT_SHIFT 4, then ANM_CNT_INC.
	/// </summary>
	public static int[] teikoku17tbl = new int[]
	{
		3,
		2,
		3,
		6,
		4,
		12
	};
	public static int[] teikoku18tbl = new int[]
	{
		2,
		2,
		9,
		12
	};
	public static int[] teikoku19tbl = new int[]
	{
		1,
		0,
		30
	};
	public static int[] teikoku20tbl = new int[]
	{
		5,
		2,
		3,
		10,
		0,
		4,
		8,
		16,
		2,
		12
	};
	public static int[] teikoku21tbl = new int[]
	{
		4,
		2,
		2,
		4,
		8,
		14,
		2,
		12
	};
	public static int[] teikoku22tbl = new int[]
	{
		1,
		0,
		3
	};
	public static int[] teikoku23tbl = new int[]
	{
		2,
		2,
		1,
		12
	};
	/// <summary>
	/// Three steps: OAM_LOAD 10, H_FLIP 0, then ANM_CNT_INC. teikoku27tbl differs only in the
	/// OAM_LOAD operand (0).
	/// </summary>
	public static int[] teikoku25tbl = new int[]
	{
		3,
		2,
		10,
		8,
		0,
		12
	};
	public static int[] teikoku27tbl = new int[]
	{
		3,
		2,
		0,
		10,
		0,
		12
	};
	/// <summary>
	/// The anm_&lt;group&gt;_&lt;n&gt; lists below share the step layout of the oamanm lists. Gaps
	/// in the numbering come from sequences that reuse an earlier list in those slots instead of
	/// defining a new one.
	/// </summary>
	public static int[] anm_5_1 = new int[]
	{
		2,
		2,
		0,
		12
	};
	public static int[] anm_5_2 = new int[]
	{
		1,
		0,
		4
	};
	/// <summary>
	/// Starts with H_FLIP rather than OAM_LOAD: H_FLIP 0, DOWN 8, then ANM_CNT_INC, three steps.
	/// </summary>
	public static int[] anm_5_3 = new int[]
	{
		3,
		8,
		0,
		14,
		8,
		12
	};
	public static int[] anm_5_5 = new int[]
	{
		3,
		10,
		0,
		14,
		8,
		12
	};
	public static int[] anm_5_9 = new int[]
	{
		3,
		2,
		7,
		10,
		0,
		12
	};
	public static int[] anm_5_10 = new int[]
	{
		1,
		0,
		2
	};
	public static int[] anm_5_11 = new int[]
	{
		2,
		2,
		8,
		12
	};
	public static int[] anm_5_13 = new int[]
	{
		3,
		2,
		7,
		8,
		0,
		12
	};
	public static int[] anm_5_15 = new int[]
	{
		3,
		2,
		10,
		10,
		0,
		12
	};
	public static int[] anm_5_17 = new int[]
	{
		2,
		2,
		7,
		12
	};
	public static int[] anm_5_19 = new int[]
	{
		2,
		2,
		9,
		12
	};
	/// <summary>
	/// Two steps: UP with operand 8, then ANM_CNT_INC. anm_5 uses this list three times, in slots
	/// 20, 22 and 24.
	/// </summary>
	public static int[] anm_5_21 = new int[]
	{
		2,
		16,
		8,
		12
	};
	public static int[] anm_5_26 = new int[]
	{
		1,
		0,
		8
	};
	public static int[] anm_6_1 = new int[]
	{
		2,
		2,
		5,
		12
	};
	public static int[] anm_6_2 = new int[]
	{
		1,
		0,
		4
	};
	public static int[] anm_6_3 = new int[]
	{
		4,
		2,
		10,
		4,
		7,
		16,
		6,
		12
	};
	public static int[] anm_6_5 = new int[]
	{
		4,
		2,
		7,
		4,
		1,
		14,
		6,
		12
	};
	public static int[] anm_6_7 = new int[]
	{
		2,
		2,
		1,
		12
	};
	public static int[] anm_6_9 = new int[]
	{
		3,
		2,
		2,
		6,
		3,
		12
	};
	public static int[] anm_6_11 = new int[]
	{
		3,
		2,
		7,
		6,
		5,
		12
	};
	public static int[] anm_6_12 = new int[]
	{
		1,
		0,
		20
	};
	public static int[] anm_6_13 = new int[]
	{
		2,
		2,
		0,
		12
	};
	public static int[] anm_6_15 = new int[]
	{
		2,
		2,
		2,
		12
	};
	public static int[] anm_6_17 = new int[]
	{
		2,
		2,
		1,
		12
	};
	public static int[] anm_6_19 = new int[]
	{
		3,
		2,
		3,
		8,
		0,
		12
	};
	public static int[] anm_6_21 = new int[]
	{
		3,
		2,
		9,
		10,
		0,
		12
	};
	public static int[] anm_6_22 = new int[]
	{
		1,
		0,
		10
	};
	public static int[] anm_7_1 = new int[]
	{
		3,
		2,
		3,
		8,
		0,
		12
	};
	public static int[] anm_7_2 = new int[]
	{
		1,
		0,
		5
	};
	public static int[] anm_7_3 = new int[]
	{
		2,
		2,
		1,
		12
	};
	public static int[] anm_7_4 = new int[]
	{
		1,
		0,
		3
	};
	public static int[] anm_7_5 = new int[]
	{
		3,
		2,
		6,
		4,
		8,
		12
	};
	public static int[] anm_7_7 = new int[]
	{
		3,
		2,
		7,
		4,
		2,
		12
	};
	public static int[] anm_7_8 = new int[]
	{
		1,
		0,
		10
	};
	public static int[] anm_7_9 = new int[]
	{
		3,
		2,
		8,
		4,
		6,
		12
	};
	public static int[] anm_7_11 = new int[]
	{
		4,
		2,
		10,
		4,
		16,
		16,
		8,
		12
	};
	public static int[] anm_7_13 = new int[]
	{
		3,
		4,
		8,
		14,
		4,
		12
	};
	public static int[] anm_7_15 = new int[]
	{
		4,
		2,
		9,
		4,
		12,
		14,
		4,
		12
	};
	public static int[] anm_7_17 = new int[]
	{
		2,
		4,
		4,
		12
	};
	public static int[] anm_7_19 = new int[]
	{
		3,
		2,
		1,
		6,
		8,
		12
	};
	public static int[] anm_7_21 = new int[]
	{
		4,
		2,
		6,
		6,
		8,
		10,
		0,
		12
	};
	/// <summary>
	/// The RIGHT_SHIFT operand here is 24, larger than the shift operands in the neighbouring
	/// lists.
	/// </summary>
	public static int[] anm_7_23 = new int[]
	{
		3,
		6,
		24,
		8,
		0,
		12
	};
	public static int[] anm_7_25 = new int[]
	{
		4,
		2,
		7,
		6,
		16,
		10,
		0,
		12
	};
	public static int[] anm_7_27 = new int[]
	{
		3,
		2,
		3,
		8,
		0,
		12
	};
	public static int[] anm_7_29 = new int[]
	{
		3,
		2,
		8,
		10,
		0,
		12
	};
	public static int[] anm_0c_1 = new int[]
	{
		2,
		2,
		2,
		12
	};
	public static int[] anm_0c_2 = new int[]
	{
		1,
		0,
		3
	};
	public static int[] anm_0c_3 = new int[]
	{
		2,
		2,
		9,
		12
	};
	public static int[] anm_0c_4 = new int[]
	{
		1,
		0,
		8
	};
	public static int[] anm_0c_5 = new int[]
	{
		2,
		2,
		5,
		12
	};
	public static int[] anm_0c_7 = new int[]
	{
		3,
		2,
		10,
		4,
		4,
		12
	};
	public static int[] anm_0c_9 = new int[]
	{
		3,
		6,
		4,
		8,
		0,
		12
	};
	public static int[] anm_0c_11 = new int[]
	{
		3,
		2,
		8,
		4,
		4,
		12
	};
	public static int[] anm_0c_13 = new int[]
	{
		3,
		2,
		6,
		4,
		4,
		12
	};
	public static int[] anm_0c_15 = new int[]
	{
		3,
		2,
		3,
		4,
		4,
		12
	};
	public static int[] anm_0c_17 = new int[]
	{
		3,
		2,
		0,
		6,
		2,
		12
	};
	public static int[] anm_0c_19 = new int[]
	{
		4,
		2,
		7,
		6,
		2,
		10,
		0,
		12
	};
	public static int[] anm_0c_21 = new int[]
	{
		4,
		2,
		6,
		6,
		4,
		8,
		0,
		12
	};
	public static int[] anm_0c_23 = new int[]
	{
		4,
		2,
		3,
		6,
		4,
		10,
		0,
		12
	};
	public static int[] anm_0c_25 = new int[]
	{
		3,
		2,
		10,
		8,
		0,
		12
	};
	public static int[] anm_0c_27 = new int[]
	{
		3,
		2,
		10,
		10,
		0,
		12
	};
	public static int[] anm_0c_28 = new int[]
	{
		1,
		0,
		8
	};
	public static int[] anm_0d_1 = new int[]
	{
		2,
		2,
		5,
		12
	};
	public static int[] anm_0d_2 = new int[]
	{
		1,
		0,
		10
	};
	public static int[] anm_0d_3 = new int[]
	{
		2,
		2,
		2,
		12
	};
	public static int[] anm_0d_4 = new int[]
	{
		1,
		0,
		5
	};
	public static int[] anm_0d_5 = new int[]
	{
		3,
		2,
		6,
		16,
		8,
		12
	};
	public static int[] anm_0d_7 = new int[]
	{
		3,
		2,
		1,
		6,
		4,
		12
	};
	public static int[] anm_0d_9 = new int[]
	{
		4,
		2,
		10,
		6,
		4,
		8,
		0,
		12
	};
	public static int[] anm_0d_11 = new int[]
	{
		3,
		2,
		5,
		14,
		8,
		12
	};
	public static int[] anm_0d_13 = new int[]
	{
		3,
		2,
		10,
		4,
		8,
		12
	};
	public static int[] anm_0d_17 = new int[]
	{
		2,
		2,
		8,
		12
	};
	public static int[] anm_0d_19 = new int[]
	{
		3,
		2,
		8,
		10,
		0,
		12
	};
	public static int[] anm_0d_21 = new int[]
	{
		3,
		2,
		10,
		8,
		0,
		12
	};
	public static int[] anm_0d_23 = new int[]
	{
		3,
		2,
		9,
		10,
		0,
		12
	};
	public static int[] anm_0e_1 = new int[]
	{
		2,
		2,
		2,
		12
	};
	public static int[] anm_0e_2 = new int[]
	{
		2,
		2,
		1,
		12
	};
	public static int[] anm_0e_3 = new int[]
	{
		3,
		2,
		3,
		8,
		0,
		12
	};
	public static int[] anm_0e_4 = new int[]
	{
		1,
		0,
		16
	};
	public static int[] anm_0e_5 = new int[]
	{
		2,
		2,
		7,
		12
	};
	public static int[] anm_0e_6 = new int[]
	{
		4,
		2,
		3,
		4,
		4,
		16,
		2,
		12
	};
	public static int[] anm_0e_7 = new int[]
	{
		4,
		2,
		2,
		4,
		4,
		14,
		2,
		12
	};
	public static int[] anm_0e_11 = new int[]
	{
		3,
		2,
		3,
		10,
		0,
		12
	};
	public static int[] anm_0e_12 = new int[]
	{
		2,
		2,
		0,
		12
	};
	public static int[] anm_0e_13 = new int[]
	{
		4,
		2,
		10,
		4,
		4,
		16,
		2,
		12
	};
	public static int[] anm_0e_15 = new int[]
	{
		4,
		2,
		0,
		6,
		4,
		14,
		2,
		12
	};
	public static int[] anm_0e_16 = new int[]
	{
		3,
		2,
		3,
		8,
		0,
		12
	};
	public static int[] anm_0e_18 = new int[]
	{
		3,
		2,
		5,
		6,
		8,
		12
	};
	public static int[] anm_0e_20 = new int[]
	{
		4,
		2,
		3,
		6,
		2,
		16,
		2,
		12
	};
	public static int[] anm_0e_21 = new int[]
	{
		3,
		6,
		6,
		16,
		6,
		12
	};
	public static int[] anm_0e_22 = new int[]
	{
		4,
		2,
		5,
		6,
		8,
		16,
		8,
		12
	};
	public static int[] anm_0e_23 = new int[]
	{
		4,
		2,
		2,
		6,
		12,
		14,
		4,
		12
	};
	public static int[] anm_0e_24 = new int[]
	{
		4,
		2,
		5,
		6,
		4,
		14,
		12,
		12
	};
	public static int[] anm_0e_26 = new int[]
	{
		3,
		2,
		10,
		16,
		4,
		12
	};
	public static int[] anm_0e_27 = new int[]
	{
		1,
		0,
		6
	};
	public static int[] anm_0e_28 = new int[]
	{
		3,
		4,
		4,
		16,
		4,
		12
	};
	public static int[] anm_0e_29 = new int[]
	{
		2,
		4,
		8,
		12
	};
	public static int[] anm_0e_30 = new int[]
	{
		3,
		4,
		8,
		14,
		8,
		12
	};
	public static int[] anm_0e_31 = new int[]
	{
		2,
		2,
		5,
		12
	};
	public static int[] anm_10_1 = new int[]
	{
		2,
		2,
		8,
		12
	};
	public static int[] anm_10_2 = new int[]
	{
		1,
		0,
		15
	};
	public static int[] anm_10_3 = new int[]
	{
		3,
		2,
		7,
		4,
		10,
		12
	};
	public static int[] anm_10_17 = new int[]
	{
		4,
		2,
		0,
		6,
		10,
		8,
		0,
		12
	};
	public static int[] anm_10_18 = new int[]
	{
		1,
		0,
		3
	};
	public static int[] anm_10_19 = new int[]
	{
		3,
		2,
		3,
		6,
		10,
		12
	};
	public static int[] anm_10_21 = new int[]
	{
		3,
		2,
		1,
		6,
		10,
		12
	};
	public static int[] anm_10_23 = new int[]
	{
		4,
		2,
		2,
		6,
		10,
		10,
		0,
		12
	};
	public static int[] anm_12_1 = new int[]
	{
		3,
		2,
		2,
		16,
		8,
		12
	};
	public static int[] anm_12_2 = new int[]
	{
		1,
		0,
		4
	};
	/// <summary>
	/// Two steps: UP 16, then ANM_CNT_INC. anm_12 lists it four times.
	/// </summary>
	public static int[] anm_12_3 = new int[]
	{
		2,
		16,
		16,
		12
	};
	public static int[] anm_12_6 = new int[]
	{
		1,
		0,
		16
	};
	public static int[] anm_12_7 = new int[]
	{
		3,
		2,
		8,
		14,
		16,
		12
	};
	public static int[] anm_12_8 = new int[]
	{
		2,
		14,
		16,
		12
	};
	public static int[] anm_12_13 = new int[]
	{
		2,
		6,
		4,
		12
	};
	public static int[] anm_12_15 = new int[]
	{
		2,
		4,
		4,
		12
	};
	public static int[] anm_12_16 = new int[]
	{
		1,
		0,
		8
	};
	public static int[] anm_12_17 = new int[]
	{
		2,
		2,
		4,
		12
	};
	public static int[] anm_12_18 = new int[]
	{
		1,
		0,
		30
	};
	public static int[] anm_12_19 = new int[]
	{
		2,
		2,
		1,
		12
	};
	public static int[] anm_12_22 = new int[]
	{
		2,
		16,
		8,
		12
	};
	public static int[] anm_12_23 = new int[]
	{
		1,
		0,
		8
	};
	public static int[] anm_12_24 = new int[]
	{
		2,
		2,
		7,
		12
	};
	public static int[] anm_12_25 = new int[]
	{
		2,
		2,
		9,
		12
	};
	public static int[] anm_12_26 = new int[]
	{
		1,
		0,
		2
	};
	public static int[] anm_17_1 = new int[]
	{
		2,
		2,
		2,
		12
	};
	public static int[] anm_17_2 = new int[]
	{
		3,
		2,
		7,
		4,
		4,
		12
	};
	public static int[] anm_17_3 = new int[]
	{
		1,
		0,
		4
	};
	public static int[] anm_17_4 = new int[]
	{
		3,
		2,
		2,
		4,
		4,
		12
	};
	public static int[] anm_17_8 = new int[]
	{
		3,
		2,
		5,
		4,
		4,
		12
	};
	public static int[] anm_17_9 = new int[]
	{
		1,
		0,
		10
	};
	public static int[] anm_17_10 = new int[]
	{
		4,
		2,
		6,
		4,
		4,
		16,
		8,
		12
	};
	public static int[] anm_17_13 = new int[]
	{
		3,
		2,
		7,
		4,
		4,
		12
	};
	public static int[] anm_17_14 = new int[]
	{
		4,
		2,
		10,
		4,
		4,
		14,
		8,
		12
	};
	public static int[] anm_17_16 = new int[]
	{
		2,
		2,
		10,
		12
	};
	public static int[] anm_17_17 = new int[]
	{
		2,
		2,
		10,
		12
	};
	public static int[] anm_17_18 = new int[]
	{
		1,
		0,
		20
	};
	public static int[] anm_17_19 = new int[]
	{
		2,
		2,
		0,
		12
	};
	public static int[] anm_17_20 = new int[]
	{
		4,
		2,
		6,
		6,
		8,
		8,
		0,
		12
	};
	public static int[] anm_17_21 = new int[]
	{
		3,
		2,
		7,
		6,
		8,
		12
	};
	public static int[] anm_17_22 = new int[]
	{
		3,
		2,
		1,
		6,
		8,
		12
	};
	public static int[] anm_17_23 = new int[]
	{
		4,
		2,
		7,
		6,
		8,
		10,
		0,
		12
	};
	public static int[] anm_17_24 = new int[]
	{
		3,
		2,
		6,
		6,
		8,
		12
	};
	public static int[] anm_17_25 = new int[]
	{
		3,
		2,
		0,
		6,
		4,
		12
	};
	/// <summary>
	/// Leading value 3 with only OAM_LOAD 5 and ANM_CNT_INC after it. anm_17 uses this list in slot
	/// 25.
	/// </summary>
	public static int[] anm_17_26 = new int[]
	{
		3,
		2,
		5,
		12
	};
	public static int[] anm_19_1 = new int[]
	{
		3,
		2,
		7,
		4,
		4,
		12
	};
	public static int[] anm_19_2 = new int[]
	{
		1,
		0,
		20
	};
	public static int[] anm_19_3 = new int[]
	{
		3,
		2,
		6,
		4,
		4,
		12
	};
	public static int[] anm_19_4 = new int[]
	{
		1,
		0,
		5
	};
	public static int[] anm_19_5 = new int[]
	{
		3,
		2,
		7,
		4,
		8,
		12
	};
	public static int[] anm_19_6 = new int[]
	{
		1,
		0,
		10
	};
	public static int[] anm_19_7 = new int[]
	{
		3,
		2,
		8,
		6,
		4,
		12
	};
	public static int[] anm_19_9 = new int[]
	{
		3,
		2,
		10,
		4,
		2,
		12
	};
	public static int[] anm_19_11 = new int[]
	{
		3,
		2,
		9,
		6,
		10,
		12
	};
	public static int[] anm_19_13 = new int[]
	{
		4,
		2,
		10,
		6,
		4,
		8,
		0,
		12
	};
	public static int[] anm_19_14 = new int[]
	{
		1,
		0,
		9
	};
	public static int[] anm_19_15 = new int[]
	{
		3,
		2,
		1,
		10,
		0,
		12
	};
	public static int[] anm_1b_1 = new int[]
	{
		2,
		2,
		3,
		12
	};
	public static int[] anm_1b_2 = new int[]
	{
		1,
		0,
		6
	};
	public static int[] anm_1b_3 = new int[]
	{
		2,
		2,
		1,
		12
	};
	public static int[] anm_1b_4 = new int[]
	{
		1,
		0,
		3
	};
	public static int[] anm_1b_5 = new int[]
	{
		3,
		2,
		6,
		8,
		0,
		12
	};
	public static int[] anm_1b_7 = new int[]
	{
		4,
		2,
		10,
		6,
		4,
		10,
		0,
		12
	};
	public static int[] anm_1b_9 = new int[]
	{
		4,
		6,
		8,
		16,
		8,
		8,
		0,
		12
	};
	public static int[] anm_1b_11 = new int[]
	{
		5,
		2,
		6,
		6,
		8,
		14,
		8,
		10,
		0,
		12
	};
	public static int[] anm_1b_13 = new int[]
	{
		4,
		2,
		7,
		6,
		4,
		8,
		0,
		12
	};
	public static int[] anm_1b_15 = new int[]
	{
		2,
		2,
		0,
		12
	};
	public static int[] anm_1b_17 = new int[]
	{
		2,
		2,
		8,
		12
	};
	public static int[] anm_1b_19 = new int[]
	{
		3,
		2,
		10,
		4,
		8,
		12
	};
	public static int[] anm_1b_21 = new int[]
	{
		3,
		4,
		8,
		16,
		8,
		12
	};
	public static int[] anm_1b_23 = new int[]
	{
		4,
		2,
		6,
		4,
		8,
		14,
		8,
		12
	};
	public static int[] anm_1b_25 = new int[]
	{
		3,
		2,
		10,
		4,
		8,
		12
	};
	public static int[] anm_1b_27 = new int[]
	{
		3,
		4,
		8,
		16,
		8,
		12
	};
	public static int[] anm_1b_29 = new int[]
	{
		4,
		2,
		6,
		6,
		8,
		14,
		8,
		12
	};
	public static int[] anm_1b_31 = new int[]
	{
		3,
		2,
		5,
		4,
		4,
		12
	};
	public static int[] anm_1b_33 = new int[]
	{
		3,
		2,
		0,
		6,
		4,
		12
	};
	public static int[] anm_1b_35 = new int[]
	{
		4,
		2,
		3,
		6,
		4,
		10,
		0,
		12
	};
	public static int[] anm_1b_37 = new int[]
	{
		3,
		2,
		2,
		6,
		4,
		12
	};
	public static int[] anm_1b_39 = new int[]
	{
		3,
		2,
		1,
		6,
		4,
		12
	};
	public static int[] anm_1e_1 = new int[]
	{
		2,
		2,
		10,
		12
	};
	public static int[] anm_1e_2 = new int[]
	{
		1,
		0,
		4
	};
	public static int[] anm_1e_3 = new int[]
	{
		2,
		2,
		1,
		12
	};
	public static int[] anm_1e_5 = new int[]
	{
		3,
		2,
		3,
		8,
		0,
		12
	};
	public static int[] anm_1e_7 = new int[]
	{
		2,
		2,
		4,
		12
	};
	public static int[] anm_1e_9 = new int[]
	{
		2,
		2,
		5,
		12
	};
	public static int[] anm_1e_11 = new int[]
	{
		2,
		2,
		9,
		12
	};
	public static int[] anm_1e_12 = new int[]
	{
		1,
		0,
		16
	};
	public static int[] anm_1e_13 = new int[]
	{
		3,
		2,
		6,
		10,
		0,
		12
	};
	public static int[] anm_1e_14 = new int[]
	{
		1,
		0,
		4
	};
	public static int[] anm_1f_1 = new int[]
	{
		2,
		2,
		5,
		12
	};
	public static int[] anm_1f_2 = new int[]
	{
		1,
		0,
		10
	};
	public static int[] anm_1f_3 = new int[]
	{
		3,
		2,
		3,
		6,
		4,
		12
	};
	public static int[] anm_1f_4 = new int[]
	{
		1,
		0,
		5
	};
	public static int[] anm_1f_5 = new int[]
	{
		3,
		2,
		2,
		4,
		4,
		12
	};
	public static int[] anm_1f_7 = new int[]
	{
		3,
		2,
		10,
		4,
		4,
		12
	};
	public static int[] anm_1f_9 = new int[]
	{
		3,
		2,
		6,
		4,
		4,
		12
	};
	public static int[] anm_1f_11 = new int[]
	{
		2,
		2,
		1,
		12
	};
	public static int[] anm_1f_13 = new int[]
	{
		4,
		2,
		3,
		6,
		4,
		8,
		0,
		12
	};
	public static int[] anm_1f_15 = new int[]
	{
		4,
		2,
		2,
		6,
		4,
		10,
		0,
		12
	};
	public static int[] anm_1f_17 = new int[]
	{
		2,
		2,
		9,
		12
	};
	public static int[] anm_1f_19 = new int[]
	{
		2,
		2,
		1,
		12
	};
	public static int[] anm_1f_21 = new int[]
	{
		2,
		2,
		8,
		12
	};
	public static int[] anm_20_1 = new int[]
	{
		2,
		2,
		3,
		12
	};
	public static int[] anm_20_2 = new int[]
	{
		1,
		0,
		6
	};
	public static int[] anm_20_3 = new int[]
	{
		2,
		2,
		6,
		12
	};
	public static int[] anm_20_4 = new int[]
	{
		1,
		0,
		3
	};
	public static int[] anm_20_5 = new int[]
	{
		2,
		2,
		8,
		12
	};
	public static int[] anm_20_7 = new int[]
	{
		3,
		6,
		4,
		8,
		0,
		12
	};
	public static int[] anm_20_9 = new int[]
	{
		3,
		2,
		6,
		10,
		0,
		12
	};
	public static int[] anm_20_11 = new int[]
	{
		4,
		2,
		7,
		4,
		4,
		8,
		0,
		12
	};
	public static int[] anm_20_13 = new int[]
	{
		2,
		2,
		9,
		12
	};
	public static int[] anm_20_15 = new int[]
	{
		4,
		2,
		8,
		6,
		4,
		10,
		0,
		12
	};
	public static int[] anm_20_17 = new int[]
	{
		3,
		2,
		6,
		8,
		0,
		12
	};
	public static int[] anm_20_19 = new int[]
	{
		4,
		2,
		3,
		4,
		4,
		10,
		0,
		12
	};
	public static int[] anm_20_21 = new int[]
	{
		2,
		2,
		10,
		12
	};
	public static int[] anm_20_22 = new int[]
	{
		1,
		0,
		6
	};
	public static int[] anm_21_1 = new int[]
	{
		2,
		2,
		3,
		12
	};
	public static int[] anm_21_2 = new int[]
	{
		1,
		0,
		7
	};
	public static int[] anm_21_3 = new int[]
	{
		2,
		2,
		1,
		12
	};
	public static int[] anm_21_4 = new int[]
	{
		1,
		0,
		4
	};
	public static int[] anm_21_5 = new int[]
	{
		3,
		2,
		8,
		4,
		4,
		12
	};
	public static int[] anm_21_7 = new int[]
	{
		2,
		2,
		7,
		12
	};
	public static int[] anm_21_9 = new int[]
	{
		2,
		2,
		6,
		12
	};
	public static int[] anm_21_11 = new int[]
	{
		2,
		2,
		9,
		12
	};
	public static int[] anm_21_12 = new int[]
	{
		1,
		0,
		16
	};
	public static int[] anm_21_13 = new int[]
	{
		3,
		2,
		2,
		6,
		2,
		12
	};
	public static int[] anm_21_15 = new int[]
	{
		3,
		2,
		5,
		4,
		6,
		12
	};
	public static int[] anm_21_17 = new int[]
	{
		3,
		2,
		1,
		4,
		4,
		12
	};
	public static int[] anm_21_19 = new int[]
	{
		3,
		2,
		10,
		4,
		4,
		12
	};
	public static int[] anm_21_21 = new int[]
	{
		4,
		2,
		2,
		6,
		8,
		8,
		0,
		12
	};
	public static int[] anm_21_23 = new int[]
	{
		4,
		2,
		3,
		6,
		4,
		10,
		0,
		12
	};
	public static int[] anm_21_25 = new int[]
	{
		4,
		2,
		2,
		6,
		4,
		8,
		0,
		12
	};
	public static int[] anm_21_27 = new int[]
	{
		4,
		2,
		6,
		6,
		8,
		10,
		0,
		12
	};
	public static int[] anm_21_29 = new int[]
	{
		3,
		2,
		8,
		4,
		8,
		12
	};
	/// <summary>
	/// Three steps: OAM_LOAD 3, UP 32, then ANM_CNT_INC.
	/// </summary>
	public static int[] anm_26_1 = new int[]
	{
		3,
		2,
		3,
		16,
		32,
		12
	};
	public static int[] anm_26_2 = new int[]
	{
		1,
		0,
		5
	};
	public static int[] anm_26_3 = new int[]
	{
		2,
		2,
		1,
		12
	};
	public static int[] anm_26_5 = new int[]
	{
		3,
		2,
		3,
		8,
		0,
		12
	};
	public static int[] anm_26_7 = new int[]
	{
		4,
		2,
		0,
		4,
		8,
		14,
		8,
		12
	};
	public static int[] anm_26_9 = new int[]
	{
		4,
		2,
		6,
		4,
		8,
		14,
		16,
		12
	};
	public static int[] anm_26_10 = new int[]
	{
		1,
		0,
		13
	};
	public static int[] anm_26_11 = new int[]
	{
		4,
		2,
		9,
		6,
		8,
		14,
		8,
		12
	};
	public static int[] anm_26_13 = new int[]
	{
		4,
		2,
		8,
		6,
		8,
		16,
		8,
		12
	};
	public static int[] anm_26_15 = new int[]
	{
		3,
		2,
		2,
		16,
		16,
		12
	};
	public static int[] anm_26_17 = new int[]
	{
		2,
		2,
		1,
		12
	};
	public static int[] anm_26_19 = new int[]
	{
		4,
		2,
		10,
		6,
		8,
		14,
		8,
		12
	};
	public static int[] anm_26_21 = new int[]
	{
		4,
		2,
		7,
		10,
		0,
		14,
		8,
		12
	};
	public static int[] anm_26_23 = new int[]
	{
		4,
		2,
		1,
		4,
		8,
		14,
		8,
		12
	};
	/// <summary>
	/// Two steps: DOWN 32, then ANM_CNT_INC. anm_26 puts this list first, ahead of anm_26_1.
	/// </summary>
	public static int[] anm_26_27 = new int[]
	{
		2,
		14,
		32,
		12
	};
	public static int[] anm_26_28 = new int[]
	{
		2,
		16,
		32,
		12
	};
	/// <summary>
	/// A step-list sequence for one animation kind, ended by null like oamanmtbl1. teikoku3tbl and
	/// teikoku4tbl each appear three times, and teikoku22tbl appears four times, all as shared
	/// references.
	/// </summary>
	public static int[][] anm_0 = new int[][]
	{
		Data.teikoku1tbl,
		Data.teikoku2tbl,
		Data.teikoku3tbl,
		Data.teikoku4tbl,
		Data.teikoku3tbl,
		Data.teikoku4tbl,
		Data.teikoku3tbl,
		Data.teikoku4tbl,
		Data.teikoku9tbl,
		Data.teikoku10tbl,
		Data.teikoku11tbl,
		Data.teikoku12tbl,
		Data.teikoku13tbl,
		Data.teikoku14tbl,
		Data.teikoku15tbl,
		Data.teikoku16tbl,
		Data.teikoku17tbl,
		Data.teikoku18tbl,
		Data.teikoku19tbl,
		Data.teikoku20tbl,
		Data.teikoku21tbl,
		Data.teikoku22tbl,
		Data.teikoku23tbl,
		Data.teikoku22tbl,
		Data.teikoku25tbl,
		Data.teikoku22tbl,
		Data.teikoku27tbl,
		Data.teikoku22tbl,
		null
	};
	/// <summary>
	/// Sequence ended by null. anm_5_2 and anm_5_10 fill most of the odd slots, and anm_5_21 sits
	/// in slots 20, 22 and 24.
	/// </summary>
	public static int[][] anm_5 = new int[][]
	{
		Data.anm_5_1,
		Data.anm_5_2,
		Data.anm_5_3,
		Data.anm_5_2,
		Data.anm_5_5,
		Data.anm_5_2,
		Data.anm_5_3,
		Data.anm_5_2,
		Data.anm_5_9,
		Data.anm_5_10,
		Data.anm_5_11,
		Data.anm_5_10,
		Data.anm_5_13,
		Data.anm_5_10,
		Data.anm_5_15,
		Data.anm_5_10,
		Data.anm_5_17,
		Data.anm_5_2,
		Data.anm_5_19,
		Data.anm_5_2,
		Data.anm_5_21,
		Data.anm_5_2,
		Data.anm_5_21,
		Data.anm_5_2,
		Data.anm_5_21,
		Data.anm_5_26,
		null
	};
	public static int[][] anm_6 = new int[][]
	{
		Data.anm_6_1,
		Data.anm_6_2,
		Data.anm_6_3,
		Data.anm_6_2,
		Data.anm_6_5,
		Data.anm_6_2,
		Data.anm_6_7,
		Data.anm_6_2,
		Data.anm_6_9,
		Data.anm_6_2,
		Data.anm_6_11,
		Data.anm_6_12,
		Data.anm_6_13,
		Data.anm_6_2,
		Data.anm_6_15,
		Data.anm_6_2,
		Data.anm_6_17,
		Data.anm_6_2,
		Data.anm_6_19,
		Data.anm_6_2,
		Data.anm_6_21,
		Data.anm_6_22,
		null
	};
	public static int[][] anm_7 = new int[][]
	{
		Data.anm_7_1,
		Data.anm_7_2,
		Data.anm_7_3,
		Data.anm_7_4,
		Data.anm_7_5,
		Data.anm_7_2,
		Data.anm_7_7,
		Data.anm_7_8,
		Data.anm_7_9,
		Data.anm_7_2,
		Data.anm_7_11,
		Data.anm_7_2,
		Data.anm_7_13,
		Data.anm_7_4,
		Data.anm_7_15,
		Data.anm_7_4,
		Data.anm_7_17,
		Data.anm_7_8,
		Data.anm_7_19,
		Data.anm_7_4,
		Data.anm_7_21,
		Data.anm_7_4,
		Data.anm_7_23,
		Data.anm_7_4,
		Data.anm_7_25,
		Data.anm_7_8,
		Data.anm_7_27,
		Data.anm_7_4,
		Data.anm_7_29,
		Data.anm_7_4,
		null
	};
	public static int[][] anm_0c = new int[][]
	{
		Data.anm_0c_1,
		Data.anm_0c_2,
		Data.anm_0c_3,
		Data.anm_0c_4,
		Data.anm_0c_5,
		Data.anm_0c_4,
		Data.anm_0c_7,
		Data.anm_0c_2,
		Data.anm_0c_9,
		Data.anm_0c_4,
		Data.anm_0c_11,
		Data.anm_0c_2,
		Data.anm_0c_13,
		Data.anm_0c_2,
		Data.anm_0c_15,
		Data.anm_0c_2,
		Data.anm_0c_17,
		Data.anm_0c_2,
		Data.anm_0c_19,
		Data.anm_0c_4,
		Data.anm_0c_21,
		Data.anm_0c_2,
		Data.anm_0c_23,
		Data.anm_0c_2,
		Data.anm_0c_25,
		Data.anm_0c_2,
		Data.anm_0c_27,
		Data.anm_0c_4,
		null
	};
	/// <summary>
	/// anm_0d_1 through anm_0d_4 are reused near the end of this sequence (slots 14 and 24), so
	/// changes to those lists affect several points of the animation.
	/// </summary>
	public static int[][] anm_0d = new int[][]
	{
		Data.anm_0d_1,
		Data.anm_0d_2,
		Data.anm_0d_3,
		Data.anm_0d_4,
		Data.anm_0d_5,
		Data.anm_0d_4,
		Data.anm_0d_7,
		Data.anm_0d_4,
		Data.anm_0d_9,
		Data.anm_0d_2,
		Data.anm_0d_11,
		Data.anm_0d_4,
		Data.anm_0d_13,
		Data.anm_0d_2,
		Data.anm_0d_3,
		Data.anm_0d_2,
		Data.anm_0d_17,
		Data.anm_0d_4,
		Data.anm_0d_19,
		Data.anm_0d_4,
		Data.anm_0d_21,
		Data.anm_0d_2,
		Data.anm_0d_23,
		Data.anm_0d_4,
		Data.anm_0d_1,
		Data.anm_0d_2,
		null
	};
	/// <summary>
	/// The longest of these sequences. anm_0e_6 and anm_0e_7 alternate over slots 5 to 8, and
	/// anm_0e_11 and anm_0e_27 recur just before the closing null.
	/// </summary>
	public static int[][] anm_0e = new int[][]
	{
		Data.anm_0e_1,
		Data.anm_0e_2,
		Data.anm_0e_3,
		Data.anm_0e_4,
		Data.anm_0e_5,
		Data.anm_0e_6,
		Data.anm_0e_7,
		Data.anm_0e_6,
		Data.anm_0e_7,
		Data.anm_0e_2,
		Data.anm_0e_11,
		Data.anm_0e_12,
		Data.anm_0e_13,
		Data.anm_0e_4,
		Data.anm_0e_15,
		Data.anm_0e_16,
		Data.anm_0e_2,
		Data.anm_0e_18,
		Data.anm_0e_4,
		Data.anm_0e_20,
		Data.anm_0e_21,
		Data.anm_0e_22,
		Data.anm_0e_23,
		Data.anm_0e_24,
		Data.anm_0e_4,
		Data.anm_0e_26,
		Data.anm_0e_27,
		Data.anm_0e_28,
		Data.anm_0e_29,
		Data.anm_0e_30,
		Data.anm_0e_31,
		Data.anm_0e_2,
		Data.anm_0e_11,
		Data.anm_0e_27,
		null
	};
	/// <summary>
	/// The order is not numeric. After anm_12_6 the sequence switches among anm_12_24, anm_12_25
	/// and anm_12_26 before returning to anm_12_6 and anm_12_7, so slot position and list number do
	/// not line up.
	/// </summary>
	public static int[][] anm_12 = new int[][]
	{
		Data.anm_12_1,
		Data.anm_12_2,
		Data.anm_12_3,
		Data.anm_12_2,
		Data.anm_12_3,
		Data.anm_12_6,
		Data.anm_12_24,
		Data.anm_12_26,
		Data.anm_12_25,
		Data.anm_12_26,
		Data.anm_12_24,
		Data.anm_12_26,
		Data.anm_12_25,
		Data.anm_12_6,
		Data.anm_12_7,
		Data.anm_12_2,
		Data.anm_12_8,
		Data.anm_12_8,
		Data.anm_12_8,
		Data.anm_12_8,
		Data.anm_12_13,
		Data.anm_12_2,
		Data.anm_12_15,
		Data.anm_12_16,
		Data.anm_12_17,
		Data.anm_12_18,
		Data.anm_12_19,
		Data.anm_12_2,
		Data.anm_12_3,
		Data.anm_12_2,
		Data.anm_12_3,
		Data.anm_12_2,
		Data.anm_12_22,
		Data.anm_12_23,
		null
	};
	public static int[][] anm_10 = new int[][]
	{
		Data.anm_10_1,
		Data.anm_10_2,
		Data.anm_10_3,
		Data.anm_10_2,
		Data.anm_10_1,
		Data.anm_10_2,
		Data.anm_10_3,
		Data.anm_10_2,
		Data.anm_10_1,
		Data.anm_10_2,
		Data.anm_10_3,
		Data.anm_10_2,
		Data.anm_10_1,
		Data.anm_10_2,
		Data.anm_10_3,
		Data.anm_10_2,
		Data.anm_10_17,
		Data.anm_10_18,
		Data.anm_10_19,
		Data.anm_10_18,
		Data.anm_10_21,
		Data.anm_10_18,
		Data.anm_10_23,
		Data.anm_10_18,
		null
	};
	public static int[][] anm_17 = new int[][]
	{
		Data.anm_17_1,
		Data.anm_17_2,
		Data.anm_17_3,
		Data.anm_17_4,
		Data.anm_17_3,
		Data.anm_17_2,
		Data.anm_17_3,
		Data.anm_17_8,
		Data.anm_17_9,
		Data.anm_17_10,
		Data.anm_17_10,
		Data.anm_17_2,
		Data.anm_17_13,
		Data.anm_17_14,
		Data.anm_17_14,
		Data.anm_17_16,
		Data.anm_17_17,
		Data.anm_17_18,
		Data.anm_17_19,
		Data.anm_17_20,
		Data.anm_17_21,
		Data.anm_17_22,
		Data.anm_17_23,
		Data.anm_17_24,
		Data.anm_17_25,
		Data.anm_17_26,
		Data.anm_17_18,
		null
	};
	public static int[][] anm_19 = new int[][]
	{
		Data.anm_19_1,
		Data.anm_19_2,
		Data.anm_19_3,
		Data.anm_19_4,
		Data.anm_19_5,
		Data.anm_19_6,
		Data.anm_19_7,
		Data.anm_19_6,
		Data.anm_19_9,
		Data.anm_19_6,
		Data.anm_19_11,
		Data.anm_19_4,
		Data.anm_19_13,
		Data.anm_19_14,
		Data.anm_19_15,
		Data.anm_19_4,
		null
	};
	public static int[][] anm_1b = new int[][]
	{
		Data.anm_1b_1,
		Data.anm_1b_2,
		Data.anm_1b_3,
		Data.anm_1b_4,
		Data.anm_1b_5,
		Data.anm_1b_4,
		Data.anm_1b_7,
		Data.anm_1b_4,
		Data.anm_1b_9,
		Data.anm_1b_4,
		Data.anm_1b_11,
		Data.anm_1b_4,
		Data.anm_1b_13,
		Data.anm_1b_4,
		Data.anm_1b_15,
		Data.anm_1b_4,
		Data.anm_1b_17,
		Data.anm_1b_4,
		Data.anm_1b_19,
		Data.anm_1b_4,
		Data.anm_1b_21,
		Data.anm_1b_4,
		Data.anm_1b_23,
		Data.anm_1b_4,
		Data.anm_1b_25,
		Data.anm_1b_4,
		Data.anm_1b_27,
		Data.anm_1b_4,
		Data.anm_1b_29,
		Data.anm_1b_4,
		Data.anm_1b_31,
		Data.anm_1b_2,
		Data.anm_1b_33,
		Data.anm_1b_4,
		Data.anm_1b_35,
		Data.anm_1b_2,
		Data.anm_1b_37,
		Data.anm_1b_2,
		Data.anm_1b_39,
		Data.anm_1b_2,
		null
	};
	public static int[][] anm_1e = new int[][]
	{
		Data.anm_1e_1,
		Data.anm_1e_2,
		Data.anm_1e_3,
		Data.anm_1e_2,
		Data.anm_1e_5,
		Data.anm_1e_2,
		Data.anm_1e_7,
		Data.anm_1e_2,
		Data.anm_1e_9,
		Data.anm_1e_2,
		Data.anm_1e_11,
		Data.anm_1e_12,
		Data.anm_1e_13,
		Data.anm_1e_2,
		null
	};
	public static int[][] anm_1f = new int[][]
	{
		Data.anm_1f_1,
		Data.anm_1f_2,
		Data.anm_1f_3,
		Data.anm_1f_4,
		Data.anm_1f_5,
		Data.anm_1f_4,
		Data.anm_1f_7,
		Data.anm_1f_4,
		Data.anm_1f_9,
		Data.anm_1f_4,
		Data.anm_1f_11,
		Data.anm_1f_4,
		Data.anm_1f_13,
		Data.anm_1f_4,
		Data.anm_1f_15,
		Data.anm_1f_4,
		Data.anm_1f_17,
		Data.anm_1f_2,
		Data.anm_1f_19,
		Data.anm_1f_4,
		Data.anm_1f_21,
		Data.anm_1f_4,
		null
	};
	public static int[][] anm_20 = new int[][]
	{
		Data.anm_20_1,
		Data.anm_20_2,
		Data.anm_20_3,
		Data.anm_20_4,
		Data.anm_20_5,
		Data.anm_20_4,
		Data.anm_20_7,
		Data.anm_20_4,
		Data.anm_20_9,
		Data.anm_20_2,
		Data.anm_20_11,
		Data.anm_20_2,
		Data.anm_20_13,
		Data.anm_20_4,
		Data.anm_20_15,
		Data.anm_20_2,
		Data.anm_20_17,
		Data.anm_20_2,
		Data.anm_20_19,
		Data.anm_20_4,
		Data.anm_20_21,
		Data.anm_20_2,
		null
	};
	public static int[][] anm_21 = new int[][]
	{
		Data.anm_21_1,
		Data.anm_21_2,
		Data.anm_21_3,
		Data.anm_21_4,
		Data.anm_21_5,
		Data.anm_21_4,
		Data.anm_21_7,
		Data.anm_21_4,
		Data.anm_21_9,
		Data.anm_21_4,
		Data.anm_21_11,
		Data.anm_21_12,
		Data.anm_21_13,
		Data.anm_21_4,
		Data.anm_21_15,
		Data.anm_21_12,
		Data.anm_21_17,
		Data.anm_21_4,
		Data.anm_21_19,
		Data.anm_21_2,
		Data.anm_21_21,
		Data.anm_21_2,
		Data.anm_21_23,
		Data.anm_21_2,
		Data.anm_21_25,
		Data.anm_21_2,
		Data.anm_21_27,
		Data.anm_21_12,
		Data.anm_21_29,
		Data.anm_21_2,
		null
	};
	/// <summary>
	/// Opens with anm_26_27 and anm_26_10 before anm_26_1, and ends with anm_26_28, so the first
	/// list defined is not the first one run.
	/// </summary>
	public static int[][] anm_26 = new int[][]
	{
		Data.anm_26_27,
		Data.anm_26_10,
		Data.anm_26_1,
		Data.anm_26_2,
		Data.anm_26_3,
		Data.anm_26_2,
		Data.anm_26_5,
		Data.anm_26_2,
		Data.anm_26_7,
		Data.anm_26_2,
		Data.anm_26_9,
		Data.anm_26_10,
		Data.anm_26_11,
		Data.anm_26_10,
		Data.anm_26_13,
		Data.anm_26_10,
		Data.anm_26_15,
		Data.anm_26_2,
		Data.anm_26_17,
		Data.anm_26_2,
		Data.anm_26_19,
		Data.anm_26_10,
		Data.anm_26_21,
		Data.anm_26_2,
		Data.anm_26_23,
		Data.anm_26_2,
		Data.anm_26_28,
		Data.anm_26_2,
		null
	};
	/// <summary>
	/// Maps an object animation type number to one of the sequences above. Several types share a
	/// sequence (anm_0 appears many times), so editing a shared sequence changes every type that
	/// points at it. Unlike the sequences, this table has no null entry at its end.
	/// </summary>
	public static int[][][] obj_anm_type_tbl = new int[][][]
	{
		Data.anm_0,
		Data.anm_0,
		Data.anm_0,
		Data.anm_0,
		Data.anm_0,
		Data.anm_5,
		Data.anm_6,
		Data.anm_7,
		Data.anm_7,
		Data.anm_5,
		Data.anm_6,
		Data.anm_0c,
		Data.anm_0c,
		Data.anm_0d,
		Data.anm_0e,
		Data.anm_0,
		Data.anm_10,
		Data.anm_0,
		Data.anm_12,
		Data.anm_12,
		Data.anm_0e,
		Data.anm_1e,
		Data.anm_26,
		Data.anm_17,
		Data.anm_19,
		Data.anm_19,
		Data.anm_1b,
		Data.anm_1b,
		Data.anm_1e,
		Data.anm_17,
		Data.anm_1e,
		Data.anm_1f,
		Data.anm_20,
		Data.anm_21,
		Data.anm_0,
		Data.anm_5,
		Data.anm_0d,
		Data.anm_0,
		Data.anm_26,
		Data.anm_0e,
		Data.anm_26,
		Data.anm_0,
		Data.anm_0,
		Data.anm_0,
		Data.anm_26,
		Data.anm_0,
		Data.anm_0,
		Data.anm_0,
		Data.anm_1b,
		Data.anm_0d
	};
	/// <summary>
	/// Loads every file-backed field from the table archive at Sys.file[Sys.FILE_TABLE]. It must
	/// run before get_nameAdd, setObjPalette or any reader of the byte[] fields. Each stream is
	/// opened, read fully and closed before the next is opened, and the calls run in a fixed order,
	/// with Main.effect.store() called between table.bin and the remaining files.
	/// </summary>
	public static void init()
	{
		// Runs before any of the buffers below are filled or reallocated.
		Util.GC();
		// Reads into the preallocated namestr array. The byte count comes from the stream's
		// Length, so name_en.bin must not exceed the 11790-byte buffer.
		Stream inputStream = Sys.file[Sys.FILE_TABLE].jar.getInputStream("name_en.bin");
		inputStream.Read(Data.namestr, 0, (int)inputStream.Length);
		inputStream.Close();
		inputStream = Sys.file[Sys.FILE_TABLE].jar.getInputStream("item_mes_en.bin");
		// item_mes is rebuilt to the exact file length here, so its final size comes from
		// item_mes_en.bin and not from the initializer above.
		Data.item_mes = new byte[inputStream.Length];
		inputStream.Read(Data.item_mes, 0, (int)inputStream.Length);
		inputStream.Close();
		// jump_music, pcpal and sdpal are read in place. Each file must fit its array, and bytes
		// past the file's end stay zero.
		inputStream = Sys.file[Sys.FILE_TABLE].jar.getInputStream("jump_music.bin");
		inputStream.Read(Data.jump_music, 0, (int)inputStream.Length);
		inputStream.Close();
		inputStream = Sys.file[Sys.FILE_TABLE].jar.getInputStream("pcpal.bin");
		inputStream.Read(Data.pcpal, 0, (int)inputStream.Length);
		inputStream.Close();
		inputStream = Sys.file[Sys.FILE_TABLE].jar.getInputStream("sdpal.bin");
		inputStream.Read(Data.sdpal, 0, (int)inputStream.Length);
		inputStream.Close();
		// table.bin is a run of length-prefixed blocks read one after another through read(). The
		// assignment order below is the block order in the file, so it must not be rearranged.
		inputStream = Sys.file[Sys.FILE_TABLE].jar.getInputStream("table.bin");
		Data.weapon_data = Data.read(inputStream);
		Data.armor_data = Data.read(inputStream);
		Data.shield_data = Data.read(inputStream);
		Data.item_menu_data = Data.read(inputStream);
		Data.npc_data = Data.read(inputStream);
		Data.snpc_data = Data.read(inputStream);
		Data.standard_item_bit = Data.read(inputStream);
		Data.standard_waza_bit = Data.read(inputStream);
		Data.standard_waza_table = Data.read(inputStream);
		Data.waza_data = Data.read(inputStream);
		Data.exp_table = Data.read(inputStream);
		Data.hp_exp_table = Data.read(inputStream);
		Data.npc_waza_table = Data.read(inputStream);
		Data.sp_waza_table = Data.read(inputStream);
		Data.waza_level = Data.read(inputStream);
		Data.mikiri_level = Data.read(inputStream);
		Data.potion_level = Data.read(inputStream);
		Data.hi_potion_level = Data.read(inputStream);
		Data.sword_level = Data.read(inputStream);
		Data.great_sword_level = Data.read(inputStream);
		Data.axe_level = Data.read(inputStream);
		Data.club_level = Data.read(inputStream);
		Data.spear_level = Data.read(inputStream);
		Data.rapier_level = Data.read(inputStream);
		Data.bow_level = Data.read(inputStream);
		Data.craw_level = Data.read(inputStream);
		Data.wrestle_level = Data.read(inputStream);
		Data.fire_level = Data.read(inputStream);
		Data.water_level = Data.read(inputStream);
		Data.earth_level = Data.read(inputStream);
		Data.air_level = Data.read(inputStream);
		Data.astral_level = Data.read(inputStream);
		Data.abyss_level = Data.read(inputStream);
		Data.fire_earth_level = Data.read(inputStream);
		Data.fire_air_level = Data.read(inputStream);
		Data.water_earth_level = Data.read(inputStream);
		Data.water_air_level = Data.read(inputStream);
		Data.astral_fire_level = Data.read(inputStream);
		Data.astral_water_level = Data.read(inputStream);
		Data.astral_earth_level = Data.read(inputStream);
		Data.astral_air_level = Data.read(inputStream);
		Data.abyss_fire_level = Data.read(inputStream);
		Data.abyss_water_level = Data.read(inputStream);
		Data.abyss_earth_level = Data.read(inputStream);
		Data.abyss_air_level = Data.read(inputStream);
		Data.waza_anim_tbl = Data.read(inputStream);
		Data.jyutsu_anim_tbl = Data.read(inputStream);
		Data.main_mon_order = Data.read(inputStream);
		Data.sub_mon_order = Data.read(inputStream);
		Data.mon_arrange_data = Data.read(inputStream);
		Data.chara_arrange_data = Data.read(inputStream);
		Data.menu_formation = Data.read(inputStream);
		Data.mon_birth_table = Data.read(inputStream);
		Data.mon_birth_const = Data.read(inputStream);
		Data.mon_exp_table = Data.read(inputStream);
		Data.aspect = Data.read(inputStream);
		Data.formation_data = Data.read(inputStream);
		Data.monster_data = Data.read(inputStream);
		Data.mon_act = Data.read(inputStream);
		Data.jyutsu_flag_data = Data.read(inputStream);
		Data.ura_exp_table = Data.read(inputStream);
		Data.bos_act = Data.read(inputStream);
		Data.multi_act_prime = Data.read(inputStream);
		Data.multi_act_second = Data.read(inputStream);
		Data.emperor_id = Data.read(inputStream);
		Data.initial_data = Data.read(inputStream);
		Data.emp_kind_tbl = Data.read(inputStream);
		Data.emp_kind_0 = Data.read(inputStream);
		Data.shop_data = Data.read(inputStream);
		Data.shop_item = Data.read(inputStream);
		Data.item_value = Data.read(inputStream);
		Data.mon_size = Data.read(inputStream);
		Data.jump_data = Data.read(inputStream);
		// The block just read is replaced by BgMap's jump data. The read on the line before still
		// has to run so later blocks start at the right position.
		Data.jump_data = BgMap.m_map_jump_data;
		Data.people_chara_tbl = Data.read(inputStream);
		Data.tbox_event = Data.read(inputStream);
		Data.new_npc_data = Data.read(inputStream);
		Data.new_standard_item_bit = Data.read(inputStream);
		Data.new_standard_waza_bit = Data.read(inputStream);
		// Closing here ends table.bin after new_standard_waza_bit. Any later bytes in the file are
		// not read.
		inputStream.Close();
		// Called once every table.bin field is set, and before the special-battle, message, map
		// rewrite and animation files are read.
		Main.effect.store();
		// The next four files fill fixed-size arrays in place, so each file's length must not
		// exceed its array's size.
		inputStream = Sys.file[Sys.FILE_TABLE].jar.getInputStream("sp_battle.bin");
		inputStream.Read(Data.sp_battle, 0, (int)inputStream.Length);
		inputStream.Close();
		inputStream = Sys.file[Sys.FILE_TABLE].jar.getInputStream("spmes.bin");
		inputStream.Read(Data.spmestbl, 0, (int)inputStream.Length);
		inputStream.Close();
		inputStream = Sys.file[Sys.FILE_TABLE].jar.getInputStream("map_kakikae_tbl.bin");
		inputStream.Read(Data.map_kakikae_tbl, 0, (int)inputStream.Length);
		inputStream.Close();
		inputStream = Sys.file[Sys.FILE_TABLE].jar.getInputStream("ren_anm.bin");
		inputStream.Read(Data.ren_anm, 0, (int)inputStream.Length);
		inputStream.Close();
		// new_contens.bin uses the same block format as table.bin, and its nine blocks are
		// assigned in file order.
		inputStream = Sys.file[Sys.FILE_TABLE].jar.getInputStream("new_contens.bin");
		Data.avalon_map_data = Data.read(inputStream);
		Data.avalon_tree_table = Data.read(inputStream);
		Data.avalon_npc_pos = Data.read(inputStream);
		Data.tsuioku_btl_level = Data.read(inputStream);
		Data.tsuioku_scr_data = Data.read(inputStream);
		Data.tsuioku_scr_select = Data.read(inputStream);
		Data.tsuioku_objpos_data = Data.read(inputStream);
		Data.tsuioku_tbox_common = Data.read(inputStream);
		Data.tsuioku_tbox_data = Data.read(inputStream);
		inputStream.Close();
	}
	/// <summary>
	/// Reads one block: a two-byte length, low byte first, then that many bytes into a new array.
	/// Blocks are therefore at most 65535 bytes, and a zero length gives an empty array.
	/// </summary>
	private static byte[] read(Stream fin)
	{
		// The mask keeps only the low 8 bits of the first byte.
		int len = fin.ReadByte() & 255;
		// The second byte is the high half. The prefix bytes 0x10 and 0x02 give 16 + 2 * 256 =
		// 528.
		len += (fin.ReadByte() & 255) * 256;
		byte[] buf = new byte[len];
		// The stream is left just past this block, so the next read() call starts on the next
		// block's length prefix.
		fin.Read(buf, 0, len);
		return buf;
	}
	/// <summary>
	/// Returns the byte offset in namestr of record no for the given name type. The result is the
	/// type's three-byte base offset from the header plus no times namestr_size[type]. Some types
	/// first fold or mask no, so callers can pass raw numbers that carry extra bits or high values.
	/// </summary>
	public static int get_nameAdd(int type, int no)
	{
		// NPC numbers lose bit 15, and values from 288 upward are moved down to start at 272. Raw
		// 32768 + 300 becomes 300, then 12 + 272 = 284, giving an offset of base + 284 * 8.
		if (type == 2)
		{
			no &= 32767;
			int rel = no - 288;
			if (rel >= 0)
			{
				no = rel + 272;
			}
		}
		// Class numbers from 203 upward start again at 48, so 205 becomes 50. get_class_number
		// uses the same fold, so its result can be passed here unchanged.
		if (type == 5)
		{
			int rel = no - 203;
			if (rel >= 0)
			{
				no = rel + 48;
			}
		}
		// Monster numbers keep only their low 14 bits. For example, 16384 + 5 reads record 5.
		if (type == 3)
		{
			no &= 16383;
		}
		// The header slot for a type is 4 bytes wide at type * 4. Only its low three bytes are
		// combined, low byte first, into a base offset of up to 16,777,215.
		int base_ofs = Data.namestr[type * 4] & 255;
		base_ofs += (Data.namestr[type * 4 + 1] & 255) * 256;
		base_ofs += (Data.namestr[type * 4 + 2] & 255) * 65536;
		// Example: type 4, no 3 gives base + 3 * 10. namestr_size values are below 256, so the &
		// 255 does not change them.
		return base_ofs + no * (Data.namestr_size[type] & 255);
	}
	/// <summary>
	/// Turns the raw number in memberObj[0] into an object number. Bit 15 is dropped, and values
	/// below 288 are grouped eight to a number. Values from 288 upward continue from 203 instead of
	/// from 36, which lines up with the 203 and 204 cases in setObjPalette.
	/// </summary>
	public static int get_obj_number(int[] memberObj)
	{
		// Only element 0 is read, and its top bit is cleared first, so 32768 + 100 and 100 give
		// the same result.
		int no = memberObj[0] & 32767;
		if (no < 288)
		{
			// Example: 100 >> 3 = 12. 287, the highest value on this path, gives 35.
			return no >> 3;
		}
		// Subtraction binds tighter than the shift here, so this is (no - 288) >> 3.
		return (no - 288 >> 3) + 203;
	}
	/// <summary>
	/// Reads the class number from memberObj[2] and folds values from 203 upward down to start at
	/// 48. It applies the same mapping as get_nameAdd does for NAMESTR_CLASS, without masking any
	/// bits first.
	/// </summary>
	public static int get_class_number(int[] memberObj)
	{
		int cls = memberObj[2];
		int rel = cls - 203;
		if (rel >= 0)
		{
			// Example: 203 becomes 48 and 210 becomes 55. Values below 203, including negative
			// ones, pass through unchanged.
			return rel + 48;
		}
		return cls;
	}
	/// <summary>
	/// Chooses a 48-byte palette block and hands it to imageEfx.setPalette. Object numbers below 32
	/// take block pltNo from pcpal. Numbers 203 and 204 take a block in the upper part of pcpal
	/// chosen through Main.menu. All others take the block that sd_tbl lists for them in sdpal.
	/// </summary>
	public static void setObjPalette(ImageEfx imageEfx, int objNo, int pltNo)
	{
		// Only the low 8 bits of objNo count, so 256 + 5 is treated as 5. The sd_tbl lookup below
		// is indexed from this masked value.
		objNo &= 255;
		if (objNo < 32)
		{
			// Only the low 8 bits of pltNo are used, so the block offset is at most 255 * 48 =
			// 12240, inside pcpal's 13056 bytes. pltNo 3 starts the palette at offset 144.
			imageEfx.setPalette(Data.pcpal, (pltNo & 255) * 48);
			return;
		}
		if (objNo == 203 || objNo == 204)
		{
			// Precedence makes this (pltNo - 288) & 15, so the result is always one of 256 to 271,
			// which are the last 16 of pcpal's 272 blocks. Example: pltNo 290 gives 2 + 256 = 258.
			pltNo = (pltNo - 288 & 15) + 256;
			// The number from the line above is passed through Main.menu.get_new_class_id, and its
			// result is used directly as the pcpal block index. The range guaranteed above
			// therefore holds only for the value passed in, not for the one returned.
			pltNo = Main.menu.get_new_class_id(pltNo);
			imageEfx.setPalette(Data.pcpal, pltNo * 48);
			return;
		}
		// The palette block comes from the odd entry of objNo's pair in sd_tbl. objNo 40 reads
		// sd_tbl[81] = 8, so sdpal from offset 384.
		imageEfx.setPalette(Data.sdpal, (Data.sd_tbl[objNo * 2 + 1] & 255) * 48);
	}
}
