/*
 * Sets up Core's shared runtime state: a one-time load of move_data_tbl and the script buffer, a
 * cache that maps image numbers to slots in sdimg, and setters that switch the proc, tono, battle,
 * exevt and exdemo state arrays. getSdImage looks a number up in sdimginfo, has storeSdImage fill
 * the next free slot on a miss, and returns the slot index. It relies on clearSdImage having set
 * every sdimginfo entry to -1, which marks a number with no slot yet, and having restarted slot
 * counting at 0. The rest of the file is static tables of numbers, sprite rows and text.
 */
using System;
using System.IO;
using UnityEngine;

public partial class Core {
	public void init() {
		// storedata is a once-only guard, set only after both loads finish: later calls do
		// nothing, and if an exception escapes partway the next call starts the load again.
		if (storedata == 0) {
			Util.GC();
			Stream stream = Sys.file[Sys.FILE_TABLE].jar.getInputStream("move_data_tbl.bin");
			// A single Read call may return fewer bytes than requested, so reading repeats until
			// move_data_tbl is full or the stream ends.
			int readTotal = 0;
			int readCount;
			while (readTotal < move_data_tbl.Length && (readCount = stream.Read(move_data_tbl, readTotal, move_data_tbl.Length - readTotal)) > 0)
			{
				readTotal += readCount;
			}
			stream.Close();
			// The same buffer is kept both in script and as entry 0 of mestbl.
			script = Util.falloc("script_en.bin");
			mestbl[0] = script;
			storedata = 1;
		}
	}
	public int black_out 
	{
		get { return _black_out; }
		set { _black_out = value; }
	}
	public void  clearSdImage()
	{
		sdimgcnt = 0;
		sdimgreset = 0;
		Debug.Log("clearSdImage ");
		int i;
		// sdimginfo is indexed directly by image number, so numbers up to 260 fit in these 261
		// entries; -1 means the number has no slot.
		for (i = 0; i < 261; i++)
		{
			sdimginfo[i] = - 1;
		}
		// Releases the 32 image slots; because sdimgcnt was reset above, getSdImage fills them
		// again starting from slot 0.
		for (i = 0; i < 32; i++)
		{
			sdimg[i].dest();
		}
	}
	/// <summary>
	/// Returns the sdimg slot for image number no, taking the next free slot on first use. Numbers
	/// below 256 are built once and then reused as they are. Numbers 256 and up are checked on
	/// every call, and their slot is rebuilt when its id differs from the object computed here.
	/// </summary>
	private int getSdImage(int no)
	{
		{
			int objno;
			int palno = 0;
			// Numbers 256 and up come from Work.memberdata row no - 256. Number 256 always uses
			// man_obj_no as its object. The others take their object from column 2 unless
			// sdimginfo2 holds an override.
			if (no >= 256)
			{
				if (no == 256)
				{
					objno = man_obj_no;
					palno = Work.memberdata[no - 256][0];
				}
				else if (sdimginfo2[no - 256] == - 1)
				{
					// A -1 palette in sdimginfo2 means this member has no override, so both values
					// come from memberdata.
					objno = Work.memberdata[no - 256][2];
					palno = Work.memberdata[no - 256][0];
				}
				else
				{
					// An override keeps the palette at index no - 256 and the object six entries
					// later; for example, no = 258 reads its palette from [2] and its object from
					// [8].
					objno = sdimginfo2[no - 256 + 6];
					palno = sdimginfo2[no - 256];
				}
				// The first request records a new slot. Later requests reuse that slot and reload
				// it only when its id no longer matches objno.
				if (sdimginfo[no] == - 1)
				{
					storeSdImage(sdimgcnt, objno, palno);
					sdimginfo[no] = sdimgcnt;
					sdimgcnt++;
				}
				else if (sdimg[sdimginfo[no]].id != objno)
				{
					storeSdImage(sdimginfo[no], objno, palno);
				}
			}
			else if (sdimginfo[no] == - 1)
			{
				// Only numbers without a slot reach this point. Once a number below 256 has a
				// slot, it keeps its image and palette until clearSdImage runs, even if the flag
				// changes later.
				if (no < 32)
				{
					int wj;
					// The flag picks one of eight palettes per number, and values above 7 fall
					// back to the group's first palette. For example, no = 3 with flag 2 gives
					// palno 3 * 8 + 2 = 26.
					wj = get_flag_atai(NEWIVENT_JOUSAN + no);
					if (wj > 7)
					{
						wj = 0;
					}
					storeSdImage(sdimgcnt, no, no * 8 + wj);
				}
				else if (no == 203 || no == 204)
				{
					int wj;
					// Numbers 203 and 204 read consecutive new flags. The 256 added below is
					// removed by the 8-bit mask in storeSdImage, so 204 with flag 3 gives 267,
					// which is stored as palette 11.
					wj = get_new_flag_atai(NEWIVENT_CHECK_CONTENTS + no - 203);
					if (wj > 7)
					{
						wj = 0;
					}
					storeSdImage(sdimgcnt, no, 256 + (no - 203) * 8 + wj);
				}
				else
				{
					// Every other number below 256 uses palette 0.
					storeSdImage(sdimgcnt, no, 0);
				}
				sdimginfo[no] = sdimgcnt;
				sdimgcnt++;
			}
			// sdimgreset is raised once more than 26 slots are in use, and in this file only
			// clearSdImage lowers it. Allocation itself does not stop at 26.
			if (sdimgcnt > 26)
			{
				sdimgreset = 1;
			}
			return sdimginfo[no];
		}
	}
	/// <summary>
	/// Puts object objno with palette palno into slot idx and then stores the image. Both numbers
	/// are first cut to 8 bits, so 267 becomes 11.
	/// </summary>
	public void  storeSdImage(int idx, int objno, int palno)
	{
		objno &= 255;
		palno &= 255;
		{
			int a;
			a = objno;
			// Objects above NEWIVENT_NPCADDID are built as object 0, but setObjPalette below still
			// receives the masked objno.
			if (a > NEWIVENT_NPCADDID)
			{
				a = 0;
			}
			// The slot is rebuilt only when its id changes. A new palno for the same object
			// therefore leaves the old palette in place.
			if (sdimg[idx].id != a)
			{
				sdimg[idx].killImage();
				sdimg[idx].init(4, a, 16);
				Data.setObjPalette(sdimg[idx], objno, palno);
			}
		}
		// Runs on every call, including when the slot was left unchanged.
		sdimg[idx].storeImage();
	}
	/// <summary>
	/// Switches proc to step no. type is a bit mask: bit 0 zeroes the sub-states proc[1] to
	/// proc[3], and bit 1 calls sync() afterwards. Type 3 does both, while type 0 changes only
	/// proc[0].
	/// </summary>
	public void  proc_change(int no, int type)
	{
		proc[0] = no;
		if ((type & 1) != 0)
		{
			proc[1] = 0;
			proc[2] = 0;
			proc[3] = 0;
		}
		if ((type & 2) != 0)
		{
			sync();
		}
	}
	public void  tono_proc_set()
	{
		tono_flg = 1;
		// menu_type is read before Main.menu.init() is called, so tono_proc[0] keeps the value
		// from before that call.
		tono_proc[0] = Main.menu.menu_type;
		tono_proc[1] = 0;
		tono_proc[2] = 0;
		Main.menu.init();
	}
	public void  battle_proc_set(int mode)
	{
		// Raises battle_flg and starts battle_proc at mode with its step at 0. Unlike the tono and
		// exevt setters, it leaves the menu alone.
		battle_flg = 1;
		battle_proc[0] = mode;
		battle_proc[1] = 0;
	}
	public void  exevt_proc_set(int mode)
	{
		// Follows the battle_proc_set pattern with three zeroed sub-states, and also calls
		// Main.menu.init().
		exevt_flg = 1;
		exevt_proc[0] = mode;
		exevt_proc[1] = 0;
		exevt_proc[2] = 0;
		exevt_proc[3] = 0;
		Main.menu.init();
	}
	public void  exdemo_proc_set(int mode)
	{
		// Sub-states are zeroed only when no mode is active yet, so adding a mode to a running
		// demo keeps its progress. exdemo_proc[0] is never set here.
		if (exdemo_flg == 0)
		{
			exdemo_proc[1] = 0;
			exdemo_proc[2] = 0;
			exdemo_proc[3] = 0;
		}

		// Modes are OR-ed in as bits, so calls with 1 and then 2 leave exdemo_flg at 3. Mode 0
		// changes nothing in the flag.
		exdemo_flg |= mode;
	}
	public void  reload_script()
	{
		// Replaces only mestbl[0]; the script field is not reassigned here and still refers to the
		// buffer loaded by init.
		mestbl[0] = Util.falloc("script_en.bin");
	}
	/// <summary>
	/// Seventeen entries: the first eight values appear twice, and a 0 closes the table.
	/// </summary>
	private static int[] fade_tbl = new int[]{208, 184, 160, 96, 128, 64, 96, 32, 208, 184, 160, 96, 128, 64, 96, 32, 0};
	/// <summary>
	/// Static, so it is shared by every Core instance and is null until assigned.
	/// </summary>
	public static UiField ui_field = null;
	public static int[] gekkou_type = new int[]{1, 2, 4, 4};
	public static int[] gekkou_col = new int[]{23551, 1023, 661, 1023};
	public static int[] type_and_case = new int[]{2, 1, 10, 2, 5, 2, 5, 3, 2, 1, 20, 3, 2, 2, 2, 2, 1, 1, 1, 2};
	public static int[] type_and_color = new int[]{10, 9029, 10, 30877, 20, 52719};
	/// <summary>
	/// Both check tables end in 255.
	/// </summary>
	public static int[] memberdata_chktbl = new int[]{0, 14, 16, 104, 106, 108, 110, 112, 114, 116, 118, 120, 122, 124, 126, 153, 167, 169, 255};
	public static int[] partydata_chktbl = new int[]{0, 2, 4, 6, 9, 11, 14, 16, 19, 21, 25, 396, 398, 400, 402, 404, 406, 408, 410, 412, 414, 416, 680, 682, 684, 686, 255};
	/// <summary>
	/// Five groups of four, each starting with 255. In each group the second value times the third
	/// is 16 and the fourth is the third negated, for example 8, 2, -2.
	/// </summary>
	public static int[] man_speed_tbl = new int[]{255, 8, 2, - 2, 255, 4, 4, - 4, 255, 2, 8, - 8, 255, 1, 16, - 16, 255, 4, 4, - 4};
	/// <summary>
	/// Five groups of four, each ending in 255. In each group the first value times the third is 16
	/// and the second is the first negated, for example 2, -2, 8.
	/// </summary>
	public static int[] people_speed_tbl = new int[]{1, - 1, 16, 255, 2, - 2, 8, 255, 4, - 4, 4, 255, 8, - 8, 2, 255, 8, - 8, 2, 255};
	/// <summary>
	/// Has 16 entries, the same count as people_chara_tblvct.
	/// </summary>
	public static int[] obj_chara_kazu = new int[]{0, 16, 0, 32, 32, 164, 128, 128, 136, 32, 0, 64, 129, 0, 130, 129};
	public static int[] jump_pos_xy = new int[]{34, 37, 10, 38, 24, 27, 10, 23, 30, 27, 38, 15, 18, 26, 24, 17, 19, 9, 25, 19, 5, 18, 41, 27, 13, 27, 41, 22, 27, 21, 12, 15, 12, 24, 22, 6, 22, 6, 28, 6};
	public static int[][] straight_data = new int[][]{new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 0, 0, 26, 26, 2}};
	/// <summary>
	/// Each sprite table from here on is an array of seven-int rows. In most of them the third and
	/// fourth columns step by the fifth and sixth values, for example 0, 26, 52, 78 with 26 in the
	/// fifth column.
	/// </summary>
	public static int[][] main_chara_tbl = new int[][]{new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 26, 0, 26, 26, 0}, new int[]{0, 0, 52, 0, 26, 26, 0}, new int[]{0, 0, 52, 0, 26, 26, 2}, new int[]{0, 0, 0, 0, 26, 26, - 1}, new int[]{0, 0, 26, 0, 26, 26, - 1}, new int[]{0, 1, 78, 0, 26, 26, 0}, new int[]{0, 1, 78, 0, 26, 26, 2}};
	public static int[][] people_chara_tbl_ghost = new int[][]{new int[]{4, 8, 0, 0, 17, 17, 0}, new int[]{4, 8, 26, 0, 17, 17, 0}, new int[]{4, 8, 52, 0, 17, 17, 0}, new int[]{4, 8, 52, 0, 17, 17, 2}, new int[]{4, 8, 0, 0, 17, 17, 2}, new int[]{4, 8, 26, 0, 17, 17, 2}, new int[]{4, 8, 78, 0, 17, 17, 0}, new int[]{4, 8, 78, 0, 17, 17, 2}, new int[]{4, 8, 0, 26, 17, 17, 0}, new int[]{4, 8, 26, 26, 17, 17, 0}, new int[]{4, 8, 52, 26, 17, 17, 0}, new int[]{4, 8, 52, 26, 17, 17, 2}};
	public static int[][] people_chara_tbl_heli = new int[][]{new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 26, 0, 26, 26, 0}, new int[]{0, 0, 52, 0, 26, 26, 0}, new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 26, 0, 26, 26, 0}, new int[]{0, 0, 52, 0, 26, 26, 0}, new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 78, 0, 26, 26, 0}, new int[]{0, 0, 78, 0, 26, 26, 0}, new int[]{0, 0, 78, 0, 26, 26, 0}, new int[]{0, 0, 78, 0, 26, 26, 0}};
	public static int[][] people_chara_tbl_egg = new int[][]{new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 26, 0, 26, 26, 0}, new int[]{0, 0, 26, 0, 26, 26, 2}, new int[]{0, 0, 52, 0, 26, 26, 0}, new int[]{0, 0, 78, 0, 26, 26, 0}, new int[]{0, 0, 104, 0, 26, 26, 0}, new int[]{0, 0, 130, 0, 26, 26, 0}};
	public static int[][] people_chara_tbl_fish = new int[][]{new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 26, 0, 26, 26, 0}, new int[]{0, 0, 52, 0, 26, 26, 0}, new int[]{0, 0, 52, 0, 26, 26, 2}, new int[]{0, 0, 0, 0, 26, 26, 2}, new int[]{0, 0, 26, 0, 26, 26, - 1}, new int[]{0, 0, 78, 0, 26, 26, 0}, new int[]{0, 0, 78, 0, 26, 26, 2}};
	public static int[][] people_chara_tbl_elf = new int[][]{new int[]{0, 1, 0, 0, 26, 26, - 2}, new int[]{0, 1, 26, 0, 26, 26, - 2}, new int[]{0, 1, 52, 0, 26, 26, 0}, new int[]{0, 1, 52, 0, 26, 26, 2}, new int[]{0, 0, 0, 0, 26, 26, - 3}, new int[]{0, 0, 26, 0, 26, 26, - 3}, new int[]{0, 0, 78, 0, 26, 26, 0}, new int[]{0, 0, 78, 0, 26, 26, 2}};
	public static int[][] people_chara_tbl = new int[][]{new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 26, 0, 26, 26, 0}, new int[]{0, 0, 52, 0, 26, 26, 0}, new int[]{0, 0, 52, 0, 26, 26, 2}, new int[]{0, 0, 0, 0, 26, 26, - 1}, new int[]{0, 0, 26, 0, 26, 26, - 1}, new int[]{0, 1, 78, 0, 26, 26, 0}, new int[]{0, 1, 78, 0, 26, 26, 2}};
	public static int[][] people_chara_tbl_sp_h = new int[][]{new int[]{0, 0, 0, 0, 26, 26, - 2}, new int[]{0, 0, 26, 0, 26, 26, - 2}, new int[]{0, 0, 52, 0, 26, 26, 0}, new int[]{0, 0, 52, 0, 26, 26, 2}, new int[]{0, 0, 0, 0, 26, 26, - 3}, new int[]{0, 0, 26, 0, 26, 26, - 3}, new int[]{0, 1, 78, 0, 26, 26, 0}, new int[]{0, 1, 78, 0, 26, 26, 2}};
	public static int[][] people_chara_tbl_ship = new int[][]{new int[]{0, 0, 0, 0, 26, 26, 0}, new int[]{0, 0, 26, 0, 26, 26, 0}, new int[]{0, 0, 52, 0, 26, 26, 0}, new int[]{0, 0, 52, 0, 26, 26, 2}, new int[]{0, 0, 0, 26, 26, 26, 2}, new int[]{0, 0, 26, 26, 26, 26, 2}, new int[]{0, 1, 52, 26, 26, 26, 0}, new int[]{0, 1, 52, 26, 26, 26, 2}};
	public static int[][] people_chara_tbl_tori = new int[][]{new int[]{0, 1, 0, 0, 26, 26, - 2}, new int[]{0, 1, 26, 0, 26, 26, - 2}, new int[]{0, 1, 52, 0, 26, 26, 0}, new int[]{0, 1, 52, 0, 26, 26, 2}, new int[]{0, 0, 0, 0, 26, 26, - 3}, new int[]{0, 0, 26, 0, 26, 26, - 3}, new int[]{0, 0, 78, 0, 26, 26, 0}, new int[]{0, 0, 78, 0, 26, 26, 2}};
	public static int[][] people_chara_tbl_kyo = new int[][]{new int[]{- 4, - 24, 0, 0, 32, 48, 0}, new int[]{- 4, - 24, 32, 0, 32, 48, 0}, new int[]{- 4, - 24, 64, 0, 32, 48, 0}, new int[]{- 4, - 24, 64, 0, 32, 48, 2}, new int[]{- 4, - 23, 0, 48, 32, 48, 0}, new int[]{- 4, - 23, 32, 48, 32, 48, 0}, new int[]{- 4, - 23, 64, 48, 32, 48, 0}, new int[]{- 4, - 23, 64, 48, 32, 48, 2}, new int[]{- 4, - 24, 0, 0, 32, 48, 0}, new int[]{- 4, - 24, 32, 0, 32, 48, 0}, new int[]{- 4, - 24, 64, 0, 32, 48, 0}, new int[]{- 4, - 24, 64, 0, 32, 48, 2}, new int[]{- 4, - 23, 0, 48, 32, 48, - 1}, new int[]{- 4, - 23, 32, 48, 32, 48, - 1}, new int[]{- 4, - 23, 64, 96, 32, 48, 0}, new int[]{- 4, - 23, 64, 96, 32, 48, 2}};
	public static int[][] people_chara_tbl_dragon = new int[][]{new int[]{- 12, - 8, 0, 0, 48, 48, - 4}, new int[]{- 12, - 8, 24, 0, 48, 48, - 4}, new int[]{- 12, - 16, 48, 0, 48, 48, 0}, new int[]{- 12, - 16, 48, 0, 48, 48, 2}, new int[]{- 12, - 23, 0, 48, 48, 48, - 4}, new int[]{- 12, - 23, 24, 48, 48, 48, - 4}, new int[]{- 12, - 23, 48, 48, 48, 48, 0}, new int[]{- 12, - 23, 48, 48, 48, 48, 2}, new int[]{- 12, - 8, 0, 0, 48, 48, - 4}, new int[]{- 12, - 8, 24, 0, 48, 48, - 4}, new int[]{- 12, - 16, 48, 0, 48, 48, 0}, new int[]{- 12, - 16, 48, 0, 48, 48, 2}, new int[]{- 12, - 9, 0, 96, 48, 48, - 4}, new int[]{- 12, - 9, 24, 96, 48, 48, - 4}, new int[]{- 12, - 17, 48, 96, 48, 48, 0}, new int[]{- 12, - 17, 48, 96, 48, 48, 2}};
	public static int[][] people_chara_tbl_tatu = new int[][]{new int[]{- 4, - 8, 0, 0, 64, 32, 0}, new int[]{- 4, - 8, 64, 0, 64, 32, 0}, new int[]{- 4, - 8, 128, 0, 64, 32, 0}, new int[]{- 36, - 8, 0, 0, 64, 32, 2}, new int[]{- 36, - 8, 64, 0, 64, 32, 2}, new int[]{- 36, - 8, 128, 0, 64, 32, 2}, new int[]{- 4, - 8, 0, 32, 64, 32, 0}, new int[]{- 4, - 8, 64, 32, 64, 32, 0}, new int[]{- 4, - 8, 128, 32, 64, 32, 0}, new int[]{- 36, - 8, 0, 32, 64, 32, 2}, new int[]{- 36, - 8, 64, 32, 64, 32, 2}, new int[]{- 36, - 8, 128, 32, 64, 32, 2}, new int[]{- 4, 0, 0, 64, 64, 32, 0}, new int[]{- 4, 0, 64, 64, 64, 32, 0}, new int[]{- 4, 0, 128, 64, 64, 32, 0}, new int[]{- 4, 0, 0, 64, 64, 32, 0}, new int[]{- 4, 0, 64, 64, 64, 32, 0}, new int[]{- 4, 0, 128, 64, 64, 32, 0}, new int[]{- 36, 0, 0, 64, 64, 32, 2}, new int[]{- 36, 0, 64, 64, 64, 32, 2}, new int[]{- 36, 0, 128, 64, 64, 32, 2}, new int[]{- 36, 0, 0, 64, 64, 32, 2}, new int[]{- 36, 0, 64, 64, 64, 32, 2}, new int[]{- 36, 0, 128, 64, 64, 32, 2}, new int[]{- 4, - 8, 0, 0, 64, 32, 0}, new int[]{- 4, - 8, 0, 32, 64, 32, 0}, new int[]{- 12, - 8, 0, 96, 64, 32, 0}, new int[]{- 36, - 8, 0, 96, 64, 32, 2}, new int[]{- 4, - 8, 0, 0, 64, 32, 0}, new int[]{- 4, - 8, 0, 32, 64, 32, 0}, new int[]{- 12, - 8, 64, 96, 64, 32, 0}, new int[]{- 36, - 8, 64, 96, 64, 32, 2}, new int[]{- 12, - 8, 128, 96, 64, 32, 0}, new int[]{- 12, - 8, 192, 96, 64, 32, 0}, new int[]{- 4, 0, 0, 64, 64, 32, 0}, new int[]{- 36, 0, 0, 64, 64, 32, 2}, new int[]{- 28, - 8, 128, 96, 64, 32, 2}, new int[]{- 28, - 8, 192, 96, 64, 32, 2}, new int[]{- 4, 0, 0, 64, 64, 32, 0}, new int[]{- 36, 0, 0, 64, 64, 32, 2}};
	public static int[][] people_chara_tbl_l_ship = new int[][]{new int[]{- 12, - 15, 0, 0, 48, 48, 0}, new int[]{- 12, - 16, 48, 0, 48, 48, 0}, new int[]{- 12, - 15, 0, 0, 48, 48, 0}, new int[]{- 12, - 16, 48, 0, 48, 48, 0}, new int[]{- 12, - 15, 0, 48, 48, 48, 0}, new int[]{- 12, - 16, 48, 48, 48, 48, 0}, new int[]{- 12, - 15, 0, 48, 48, 48, 0}, new int[]{- 12, - 16, 48, 48, 48, 48, 0}, new int[]{- 12, - 15, 0, 96, 48, 48, 0}, new int[]{- 12, - 16, 48, 96, 48, 48, 0}, new int[]{- 12, - 16, 0, 144, 48, 48, 2}, new int[]{- 12, - 16, 48, 144, 48, 48, 2}, new int[]{- 12, - 15, 0, 96, 48, 48, 2}, new int[]{- 12, - 16, 48, 96, 48, 48, 2}, new int[]{- 12, - 16, 0, 144, 48, 48, 0}, new int[]{- 12, - 16, 48, 144, 48, 48, 0}};
	public static int[][] people_chara_tbl_lake = new int[][]{new int[]{- 4, 0, 0, 0, 48, 48, - 4}, new int[]{- 4, 0, 24, 0, 48, 48, - 4}, new int[]{- 12, 0, 48, 0, 48, 48, 0}, new int[]{- 12, 0, 48, 0, 48, 48, 2}, new int[]{- 4, 0, 0, 48, 48, 48, - 4}, new int[]{- 4, 0, 24, 48, 48, 48, - 4}, new int[]{- 12, 0, 48, 48, 48, 48, 0}, new int[]{- 12, 0, 48, 48, 48, 48, 2}};
	public static int[][] people_chara_tbl_l_boss = new int[][]{new int[]{- 12, - 16, 0, 0, 48, 48, 0}, new int[]{- 12, - 16, 48, 0, 48, 48, 0}, new int[]{- 12, - 16, 96, 0, 48, 48, 0}, new int[]{- 12, - 16, 96, 0, 48, 48, 2}, new int[]{- 12, - 16, 0, 0, 48, 48, 2}, new int[]{- 12, - 16, 48, 0, 48, 48, 2}, new int[]{- 12, - 16, 144, 0, 48, 48, 0}, new int[]{- 12, - 16, 144, 0, 48, 48, 2}};
	/// <summary>
	/// Sixteen tables, with main_chara_tbl at index 2. They hold different numbers of rows, from 7
	/// in the egg table to 40 in the tatu table, so a row index must stay within the table it
	/// selects.
	/// </summary>
	public static int[][][] people_chara_tblvct = new int[][][]{people_chara_tbl, people_chara_tbl_ship, main_chara_tbl, people_chara_tbl_sp_h, people_chara_tbl_tori, people_chara_tbl_l_ship, people_chara_tbl_kyo, people_chara_tbl_dragon, people_chara_tbl_tatu, people_chara_tbl_elf, people_chara_tbl_fish, people_chara_tbl_ghost, people_chara_tbl_l_boss, people_chara_tbl_egg, people_chara_tbl_heli, people_chara_tbl_lake};
	/// <summary>
	/// Four values, each a single bit.
	/// </summary>
	public static int[] dire__bit = new int[]{16, 32, 8, 4};
	/// <summary>
	/// The second half repeats the first half in reverse with the sign flipped, so all sixteen
	/// entries sum to 0.
	/// </summary>
	public static int[] jump_kido_tbl = new int[]{5, 3, 2, 1, 1, 1, 1, 0, 0, - 1, - 1, - 1, - 1, - 2, - 3, - 5};
	/// <summary>
	/// Each entry combines one low bit from 4, 8, 2, 1 with a high part of none, 64, 32 or 16, in
	/// groups of four; for example 68 = 64 + 4.
	/// </summary>
	public static int[] auto_move_tbl = new int[]{4, 8, 2, 1, 68, 72, 66, 65, 36, 40, 34, 33, 20, 24, 18, 17};
	/// <summary>
	/// Twelve values, where every third entry counts 0, 1, 2, 3.
	/// </summary>
	public static int[] move_tbl = new int[]{0, 2, 256, 1, 6, 65280, 2, 5, 252, 3, 1, 4};
	/// <summary>
	/// The eight offsets sum to 0.
	/// </summary>
	public static int[] yurasu_tbl = new int[]{2, - 4, 4, - 3, 3, - 4, 4, - 2};
	/// <summary>
	/// The first ten offsets sum to 0; 32768 and a final 0 follow them.
	/// </summary>
	public static int[] shake_data = new int[]{- 2, - 1, 5, - 5, 7, 0, - 8, - 5, 3, 6, 32768, 0};
	/// <summary>
	/// Falls from 254 to 0 over seven entries.
	/// </summary>
	public static int[] tennmetu_tbl = new int[]{254, 238, 218, 170, 73, 17, 0};
	/// <summary>
	/// Parallel with g_tbl_world_mask_id, both with 16 entries. Area ids run 1 to 16 with 11 placed
	/// after 13, and the last three mask ids are -1.
	/// </summary>
	private static int[] g_tbl_area_id = new int[]{1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 13, 11, 14, 15, 16};
	private static int[] g_tbl_world_mask_id = new int[]{25, 24, 23, 22, 21, 20, 19, 18, 17, 16, 15, 13, 14, - 1, - 1, - 1};
	/// <summary>
	/// Sixteen groups of four values, each group ending in 0.
	/// </summary>
	public static int[] normal_talk = new int[]{0, 154, 1, 0, 15, 34, 0, 0, 15, 18, 0, 0, 0, 138, 1, 0, 0, 34, 0, 0, 4, 138, 1, 0, 15, 138, 1, 0, 12, 34, 0, 0, 24, 154, 5, 0, 38, 50, 4, 0, 40, 32, 4, 0, 28, 138, 5, 0, 24, 50, 4, 0, 36, 138, 5, 0, 48, 138, 5, 0, 38, 50, 4, 0};
	/// <summary>
	/// 112 values, which read in sevens give sixteen rows; the fifth value is 128 in five of those
	/// rows.
	/// </summary>
	public static int[] type_of_wind = new int[]{224, 72, 15, 4, 1, 0, 8, 224, 72, 15, 4, 2, 0, 20, 72, 72, 4, 4, 0, 0, 8, 224, 176, 15, 10, 128, 0, 0, 152, 56, 10, 3, 9, 0, 8, 152, 56, 10, 3, 10, 0, 20, 224, 80, 15, 4, 128, - 8, 0, 96, 40, 6, 2, 4, 0, 8, 96, 40, 6, 2, 3, 0, 8, 152, 112, 10, 6, 128, 0, 0, 152, 160, 10, 9, 128, 0, 0, 96, 40, 6, 2, 17, 0, 8, 96, 40, 6, 2, 18, 0, 20, 96, 40, 6, 1, 17, 0, 8, 96, 40, 6, 1, 18, 0, 20, 152, 64, 10, 3, 128, 4, 0};
	public static string new_fonttbl = "樹園農栽培床並俺敗困込居初鹿快抱『』怒沢悲植育算投〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓";
}
