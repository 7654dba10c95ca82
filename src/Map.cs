using UnityEngine;
using System;

/// <summary>
/// The field map: the legacy map tables that Core reads (maptbl, scrtbl, scrpack), the unpacking
/// of one packed layer, and the HD map (m_bg_map) that draws the field and answers for walls,
/// events, doors and chests. Core unpacks the tiles and places the people itself
/// (jump_here_on_2, map_tenkai); the layouts of the tables are written in tools/data_map.py,
/// which makes them.
/// </summary>
public class Map
{
	// BgMap.Load が立てる水面効果フラグ
	public static bool m_aho_mizu;

	// 現在のマップ情報番号 (Core.map_jouhou_number)
	public int mapno;

	// マップ情報テーブル (set で毎回作り直す、書き換えてよい写し)
	public Tbl maptbl;

	// HD マップ (描画・当たり・イベント・扉・宝箱)
	public BgMap m_bg_map;

	// マップ番号×2+BG → scrpack のエントリ番号
	public int[] scrtbl;

	// 圧縮マップ: [u16 エントリ数][エントリ数×u32 オフセット][データ]
	public byte[] scrpack;

	// チップの地形属性: チップセットごとに 192 チップ×4 バイト
	public byte[] map_attribute;

	// 展開の状態 (map_tenkai がマップごとに 0 にする)
	public int counter_tenkai;
	public int work_b2;

	// BG1/BG2 のスクロール位置 (Core.draw が書く)
	public int[] mapx = new int[2];
	public int[] mapy = new int[2];

	// デバッグ表示モード (3 = すべてあたり表示)
	public int drawmode;

	/// <summary>
	/// Loads the map tables from the map resource (Sys.file[199]) once at boot.
	/// </summary>
	public void init()
	{
		maptbl = new Tbl();
		maptbl.data = readJarfile("maptbl");
		byte[] b = readJarfile("scrtbl");
		scrtbl = new int[b.Length / 2];
		for (int i = 0; i < scrtbl.Length; i++)
		{
			scrtbl[i] = Sys.getWord(b, i * 2);
		}
		scrpack = readJarfile("scrpack");
		map_attribute = readJarfile("map_attribute");
		m_bg_map = new BgMap();
	}

	/// <summary>
	/// Reads the map resource entry name (through the shared buffer).
	/// </summary>
	private byte[] readJarfile(string name)
	{
		int len = Sys.file[199].getJarfile(name, Sys.tmpbuff);
		byte[] b = new byte[len];
		Array.Copy(Sys.tmpbuff, 0, b, 0, len);
		return b;
	}

	/// <summary>
	/// 新フィールド生成: gives Core the chip attributes of the map's chip set (maptbl.chip), which
	/// set_map_attributeXX writes into the HD map where chips change (chests, doors), and loads
	/// the HD map of map number no (its .bg, .atr and pages).
	/// </summary>
	public void dataSet(int no)
	{
		mapno = no;
		for (int i = 0; i < 192 * 4; i++)
		{
			Main.core.map_attribute[i] = map_attribute[maptbl.chip * 192 * 4 + i] & 255;
		}
		m_bg_map.Load(no);
	}

	/// <summary>
	/// Unpacks one layer stream that starts at scrpack[ptr] into Sys.tmpbuff[0..0x1000), the 64 x 64
	/// cells row by row, and returns where the next stream starts. A byte is one cell, except that a
	/// byte equal to in_tenkai or out_tenkai (the layer's two fill codes) is followed by a count byte
	/// n and gives n cells of that code. counter_tenkai and work_b2 hold the run left over and its
	/// code.
	/// </summary>
	public int map_tenkai_sub(int in_tenkai, int out_tenkai, int ptr)
	{
		for (int i = 0; i < 0x1000; i++)
		{
			if (counter_tenkai == 0)
			{
				work_b2 = scrpack[ptr++] & 255;
				counter_tenkai = 1;
				if (work_b2 == in_tenkai || work_b2 == out_tenkai)
				{
					counter_tenkai = scrpack[ptr++] & 255;
				}
			}
			Sys.tmpbuff[i] = (byte)work_b2;
			counter_tenkai--;
		}
		return ptr;
	}

	// 新フィールド初期化: nothing to clear. mapx/mapy are only written (by Core.draw), and
	// map_tenkai zeroes counter_tenkai and work_b2 itself before each layer.
	public void reset()
	{
	}

	// m_bg_map draws the field each frame from its own tiles, chests, doors and colour
	// (Core.drawMap), so the legacy BG screens these drew are not drawn and they have nothing to do.
	public void sync()
	{
	}

	public void draw(int bg)
	{
	}

	public void Redraw()
	{
	}

	public void anime()
	{
	}

	public void anime_set()
	{
	}

	public void animeinit()
	{
	}

	public void cellcolefx(int col, int val)
	{
	}

	/// <summary>
	/// Debug: marks the wall cells of the HD map over the field.
	/// </summary>
	public void drawChip()
	{
		for (int y = 0; y < 64; y++)
		{
			for (int x = 0; x < 64; x++)
			{
				if (m_bg_map.isWall(x, y))
				{
					GS.FillRect((x + m_bg_map.m_offset_x) * 36 - m_bg_map.m_draw_x, (y + m_bg_map.m_offset_y) * 36 - m_bg_map.m_draw_y, GS.PRIORITY_BG_EFFECT, 36, 36, new Color32(255, 0, 0, 96));
				}
			}
		}
	}

	/// <summary>
	/// マップ情報テーブル: one map's entry of the maptbl resource, unpacked by set(no).
	/// </summary>
	public class Tbl
	{
		// maptbl リソースそのまま
		public byte[] data;

		public int id;
		public int type;
		public int chip;
		public int subname;
		public int specialpal;
		public int[] battleinfo;
		public int[] ads;
		public int objcnt;
		public int[] objtbl;
		public int exitevent;
		public int eventcnt;
		public int[] eventtbl;
		public int boxcnt;
		public int boxcell;
		public int boxno;
		public int[] boxtbl;
		public int[] blackout;
		public int bg1chgcnt;
		public int[] bg1chgtbl;
		public int bg2chgcnt;
		public int[] bg2chgtbl;
		public int animecnt;
		public int[] animetbl;

		private int pos;

		/// <summary>
		/// Reads the entry of map number no into fresh arrays, so Core may patch them.
		/// </summary>
		public void set(int no)
		{
			pos = Sys.getWord(data, 2 + no * 4) + Sys.getWord(data, 4 + no * 4) * 0x10000;
			id = word();
			type = word();
			chip = word();
			subname = word();
			specialpal = word();
			battleinfo = words(2);
			ads = words(5);
			objcnt = word();
			objtbl = words(objcnt * 8);
			exitevent = word();
			eventcnt = word();
			eventtbl = words(eventcnt);
			boxcnt = word();
			boxcell = word();
			boxno = word();
			boxtbl = words(boxcnt * 2);
			blackout = words(2);
			bg1chgcnt = word();
			bg1chgtbl = words(bg1chgcnt * 2);
			bg2chgcnt = word();
			bg2chgtbl = words(bg2chgcnt * 2);
			animecnt = word();
			animetbl = words(animecnt * 2);
		}

		private int word()
		{
			int v = Sys.getWord(data, pos);
			pos += 2;
			return v;
		}

		private int[] words(int n)
		{
			int[] a = new int[n];
			for (int i = 0; i < n; i++)
			{
				a[i] = word();
			}
			return a;
		}
	}
}
