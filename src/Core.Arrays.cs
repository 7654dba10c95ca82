public partial class Core
{
	// Work registers of the script engine. Each is as long as the highest index its users touch:
	// work_a[0..2] (work_a[2] holds the colour add/sub register), work_l[0..2] (the three
	// attribute bytes BgMap.GetAttr writes), work_b/c/q/r [0..1], the others [0] only.
	public int[] work_a = new int[3];
	public int[] work_b = new int[2];
	public int[] work_c = new int[2];
	public int[] work_d = new int[1];
	public int[] work_e = new int[1];
	public int[] work_f = new int[1];
	public int[] work_g = new int[1];
	public int[] work_j = new int[1];
	public int[] work_l = new int[3];
	public int[] work_m = new int[1];
	public int[] work_o = new int[1];
	public int[] work_p = new int[1];
	public int[] work_q = new int[2];
	public int[] work_r = new int[2];
	/// <summary>
	/// The successor classes already drawn in one select_koukou pass, one per candidate slot
	/// (menu_io holds at most four).
	/// </summary>
	public int[] work01 = new int[4];
	public int[] work_flag = new int[1];
	/// <summary>
	/// [0] is the low and [1] the high end of the range getrnd draws from.
	/// </summary>
	public int[] work_rnd = new int[2];

	// Mode step counters: [0] is the mode and the rest are its sub-steps.
	public int[] proc = new int[4];
	public int[] battle_proc = new int[2];
	public int[] tono_proc = new int[3];
	public int[] exevt_proc = new int[4];
	public int[] exdemo_proc = new int[4];
	/// <summary>
	/// The event to run: [0] is the kind (its low 5 bits pick the handler), [1] its argument.
	/// </summary>
	public int[] ivent_no = new int[2];

	// Message windows. Index 0 is the hero's window and 1 the other speaker's (wind_which).
	public Window[] meswin = new Window[2];
	public int[] cursor_x = new int[2];
	public int[] cursor_y = new int[2];
	public int[] w_size_x = new int[2];
	public int[] w_size_y = new int[2];
	public int[] w_c_size_x = new int[2];
	public int[] w_c_size_y = new int[2];
	public int[] wind_x_stok = new int[2];
	public int[] scrol_w_flag = new int[2];
	public int[] kaigyo_flg = new int[2];
	public int[] moji_scrol_dot = new int[2];
	public int[] message_proc = new int[2];
	/// <summary>
	/// Five values per nesting level of the message reader (address, -, type, end, message
	/// number); eight levels.
	/// </summary>
	public int[] message_stok = new int[8 * 5];
	public bool isHeadMessage;
	/// <summary>
	/// One choice per line of the tallest window (type_of_wind gives at most 10 lines). A choice
	/// keeps 32 glyph codes plus the 0 that ends it for Window.drawFonts2.
	/// </summary>
	public int[] select_adrs = new int[10];
	public int[][] select_work = Util.IntArray2(10, 33);

	/// <summary>
	/// The text tables the message reader walks, by mess_type: 0 is the script (set by init), 1
	/// stands for a name being spelled from HumanName (the reader takes the glyphs from
	/// HumanName itself), 2 is name_work.
	/// </summary>
	public byte[][] mestbl = new byte[3][];
	public byte[] script;
	/// <summary>
	/// A name spelled glyph by glyph from the menu text; a glyph of 256 or more takes two slots.
	/// </summary>
	public int[] HumanName = new int[32];
	/// <summary>
	/// Generated text (numbers, the hero's name). The longest is ten_put_sub's eight digits of
	/// two bytes each and two two-byte separators.
	/// </summary>
	public byte[] name_work = new byte[20];
	/// <summary>
	/// Eight digit glyphs, as ten_to_work2 writes them.
	/// </summary>
	public int[] hanyou_work = new int[8];
	/// <summary>
	/// Exchange values the script addresses with one byte, so 256 of them.
	/// </summary>
	public int[] koukan_work = new int[256];
	/// <summary>
	/// Four kind layouts of 16 (live flag, class) pairs, at 0, 32, 64 and 96.
	/// </summary>
	public int[] kind_work = new int[128];

	/// <summary>
	/// Movement patterns: 256 little-endian pointers, then the records they point at. The pointers
	/// are 16-bit addresses, so the whole table lies in one 64 KB bank.
	/// </summary>
	public byte[] move_data_tbl = new byte[0x10000];
	/// <summary>
	/// Patterns 240 to 252, 16 bytes each, written by events; move_data2_offset 255 means none.
	/// </summary>
	public byte[] move_data_tbl2 = new byte[13 * 16];
	public int move_data2_offset = 255;
	/// <summary>
	/// Pattern 173 is read from here, not through move_data_tbl: one (count, command) pair, a
	/// frame of command 52 (stand in place), then the end mark 255.
	/// </summary>
	public static int[] m_move_data_173 = new int[] { 1, 52, 255 };

	// The two map layers: 64 x 64 cells of 4 bytes, and the 0x1000 cells they are unpacked from.
	public byte[] map_tenkai_data = new byte[0x4000];
	public byte[] map_tenkai_data2 = new byte[0x4000];
	public byte[] tenkai_work = new byte[0x1000];
	public byte[] tenkai_work2 = new byte[0x1000];
	/// <summary>
	/// Four attribute bytes for each of the 256 attribute indexes a cell's fourth byte names.
	/// </summary>
	public int[] map_attribute = new int[256 * 4];
	/// <summary>
	/// Event cell addresses ended by 65535: at most one per cell of the 4096, plus the end mark.
	/// </summary>
	public int[] map_ivent_adrs = new int[0x1000 + 1];
	/// <summary>
	/// (address, chest flag number) pairs of the unopened chests; the chest flags number 256.
	/// </summary>
	public int[] takara_work = new int[256 * 2];
	public int[] mapeffect = new int[4];
	public int[] joy_data = new int[2];
	/// <summary>
	/// 128 four-byte sprite entries.
	/// </summary>
	public int[] oam_data = new int[128 * 4];

	// Field character images: 32 image slots; sdimginfo maps a character number (0..255, and
	// 256 + party member 0..5) to its slot, -1 while it has none; sdimginfo2 holds a party
	// member's palette at [n] and object at [n + 6].
	public ImageEfx[] sdimg = new ImageEfx[32];
	public int[] sdimginfo = new int[256 + 6];
	public int[] sdimginfo2 = new int[6 * 2];

	public int[] man_down_now = new int[3];
	public int[] man_reg_counter = new int[2];
	public int[] black_out_chr = new int[3];
	public int[] ghost_pal_flag = new int[3];
	/// <summary>
	/// A 5-value draw entry for the hero and each of the PEOPLE_MAX people.
	/// </summary>
	public int[] spr_work_tbl = new int[(PEOPLE_MAX + 1) * 5];
	/// <summary>
	/// The angles of the seven circling people, at the even indexes 0 to 12.
	/// </summary>
	public int[] kakudo = new int[13];
	/// <summary>
	/// sin(0..90 degrees) * 256; get_y_atai multiplies it by the radius and divides by 256.
	/// </summary>
	public static int[] sin_data = new int[]
	{
		0, 4, 9, 13, 18, 22, 27, 31, 36, 40, 44, 49, 53, 58, 62, 66, 71, 75, 79, 83, 88, 92, 96,
		100, 104, 108, 112, 116, 120, 124, 128, 132, 136, 139, 143, 147, 150, 154, 158, 161, 165,
		168, 171, 175, 178, 181, 184, 187, 190, 193, 196, 199, 202, 204, 207, 210, 212, 215, 217,
		219, 222, 224, 226, 228, 230, 232, 234, 236, 237, 239, 241, 242, 243, 245, 246, 247, 248,
		249, 250, 251, 252, 253, 254, 254, 255, 255, 255, 256, 256, 256, 256
	};

	// The wave effect: rows of 3 (line count | 0x80, value, -) for 15 bands of 16 lines (the last
	// row's third value at 45), and an (h, v) scroll pair four values apart for each of 16 bands.
	public int[] uneune_tbl = new int[46];
	public int[] uneune_tbl2 = new int[46];
	public int[] uneune_work = new int[16 * 4];
	public int[] uneune_work2 = new int[16 * 4];
	public int[] une_counter = new int[2];
	/// <summary>
	/// The (h, v) offset added to the scroll for each of the 16 bands: none.
	/// </summary>
	public int[] une_ori_data2 = new int[16 * 2];
	/// <summary>
	/// The first 32 values of the wave table at the start of the fade: the flat rows
	/// cls_uneune_tbl writes.
	/// </summary>
	public int[] une_ori_data3 = new int[]
	{
		0x90, 0, 0, 0x90, 0, 0, 0x90, 0, 0, 0x90, 0, 0, 0x90, 0, 0, 0x90, 0, 0, 0x90, 0, 0, 0x90,
		0, 0, 0x90, 0, 0, 0x90, 0, 0, 0x90, 0
	};

	// The area maps of the 16 worlds (world = world_jump_pos / 16). The shipped world area is
	// world 0: its two places are the start map (jump 2) and the second map (jump 1), open once
	// flag 73 has bit 1 (set by the opening). The other worlds have no places.
	private static int[] area_end = new int[] { 0xFF, 0, 0, 0, 0, 0, 0, 0xFFFF, 0, -1 };
	private static int[] area_icon_end = new int[] { 0xFF, 0, 0, 0, 0, 0, -1 };
	private static int[] no_area = new int[0];
	/// <summary>
	/// Per world, rows of 10 ended by a row whose [0] is 0xFF: [0] flag number and [1] the bits
	/// that open the place, [3], [4] where its name is drawn, [5], [6] its 150 x 36 box (when [9],
	/// a map object id, is -1), [7] the event word it runs (0xFFFF none), [8] its place in the
	/// cursor order.
	/// </summary>
	public static int[][] area_name_tbl = new int[][]
	{
		new int[]
		{
			73, 1, 0, 40, 100, 40, 100, 0x0210, 0, -1,
			73, 1, 0, 140, 100, 140, 100, 0x0110, 1, -1,
			0xFF, 0, 0, 0, 0, 0, 0, 0xFFFF, 0, -1
		},
		area_end, area_end, area_end, area_end, area_end, area_end, area_end, area_end,
		area_end, area_end, area_end, area_end, area_end, area_end, area_end
	};
	/// <summary>
	/// Per world, the place-name text (menu sheet 2) of each row of area_name_tbl; -1 uses text
	/// 119.
	/// </summary>
	public static int[][] area_name_msg_id_tbl = new int[][]
	{
		new int[] { 1, 2 },
		no_area, no_area, no_area, no_area, no_area, no_area, no_area, no_area,
		no_area, no_area, no_area, no_area, no_area, no_area, no_area
	};
	/// <summary>
	/// Per world, rows of 7 ended by a row whose [0] is 0xFF: [0], [1] flag and bits, [4] mask
	/// id, [5] the cursor's start (world * 16 + row) for an arrival at that area slot, [6] the
	/// map object hidden while the place is shut. The shipped world has none.
	/// </summary>
	public static int[][] area_icon_tbl = new int[][]
	{
		area_icon_end, area_icon_end, area_icon_end, area_icon_end,
		area_icon_end, area_icon_end, area_icon_end, area_icon_end,
		area_icon_end, area_icon_end, area_icon_end, area_icon_end,
		area_icon_end, area_icon_end, area_icon_end, area_icon_end
	};
	/// <summary>
	/// The 16 worlds on the world map, rows of 12: [0], [1] flag and bits that open it, [2]..[5]
	/// its touch box (x, y, then width and height in 16ths of 36), [6], [7] the cursor, [8]..[11]
	/// the world reached by up, down, left and right (0xFF none). Only world 0 is shipped.
	/// </summary>
	public static int[] world_icon_tbl = new int[]
	{
		73, 1, 100, 100, 32, 16, 100, 100, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF,
		0xFF, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF
	};

	public Core()
	{
		for (int i = 0; i < meswin.Length; i++)
		{
			meswin[i] = new Window(i);
			meswin[i].create(Sys.img[1], 0, 0);
		}
		mestbl[1] = new byte[HumanName.Length];
		mestbl[2] = name_work;
		for (int i = 0; i < sdimg.Length; i++)
		{
			sdimg[i] = new ImageEfx();
		}
		Sys.memset(sdimginfo, -1, sdimginfo.Length);
		Sys.memset(sdimginfo2, -1, sdimginfo2.Length);
		people = new People[PEOPLE_MAX];
		for (int i = 0; i < PEOPLE_MAX; i++)
		{
			people[i] = new People();
		}
		// One slot for each bit of the 16-bit mask in partydata[912..913].
		anime = new Anime[16];
		for (int i = 0; i < anime.Length; i++)
		{
			anime[i] = new Anime();
		}
	}
}
