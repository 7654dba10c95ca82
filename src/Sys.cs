using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The phone system layer the game logic was written against: keys, soft keys, the display and
/// its offscreen images, the screen fade, the field sprite slots, the bind files, the scratchpad
/// (save files) and small memory helpers. Everything is static except init and init_special_bgm.
/// The screen is 240x240 and is drawn on 960x540 at x2.25, 210 pixels from the left.
/// </summary>
public class Sys
{
	//--------------------------------------------------------------------------
	// スイッチ
	//--------------------------------------------------------------------------
	public static bool DEBUG = false;
	public static bool DEBUGMODE = false;
	public static bool DEBUGMODE3 = false;
	public static bool LOGO_SKIP = false;
	// PC上でSDカードのチェックサムとコンテンツ確認を飛ばす。出荷版では常にfalse。
	public const bool SDSUM_SKIP = false;

	// 0 = the PC emulator of the original, otherwise a handset.
	public static int platform;
	// Base URL of the server CGIs. Nothing in this port connects to a server.
	public static string cgi_path = "";
	// 会員フラグと購入済みコンテンツ(Work.ADDCONTENTS_*)。ここでは何も立てない。
	public static int member = 0;
	public static int pcf = 0;

	//--------------------------------------------------------------------------
	// 時間
	//--------------------------------------------------------------------------
	// ms per frame; init sets it from Application.targetFrameRate.
	public static int frametime = 33;
	public static int synctime;
	public static int[] sync_absorber = new int[4];
	public static int counter;

	private static System.Random m_rand = new System.Random();

	//--------------------------------------------------------------------------
	// キー
	//--------------------------------------------------------------------------
	// [0] held, [1] pressed this frame, [2] pressed or repeating, [3] released this frame.
	public static int[] key = new int[4];
	private static int m_key_old;
	private static int m_key_rep;
	private const int KEY_REPEAT_FIRST = 400;
	private const int KEY_REPEAT_NEXT = 120;

	//--------------------------------------------------------------------------
	// ソフトキー
	//--------------------------------------------------------------------------
	// [0][k] the label asked for on soft key k, [1][k] the label shown.
	public static int[][] labeldispno = new int[][] { new int[] { -1, -1 }, new int[] { -1, -1 } };
	public static string m_soft1;
	public static string m_soft2;
	// Only these label texts are known (from the callers' comments); the others are blank.
	private static string[] m_label_tbl = new string[] {
		"", "", "", "終了", "", "交代ダッシュ", "", "", "", "",
		"", "", "", "決定", "キャンセル", "", "", "",
	};

	//--------------------------------------------------------------------------
	// 画面
	//--------------------------------------------------------------------------
	public static DGraphics cur_disp;
	private static DGraphics m_disp;
	public static Image[] img;
	public static DGraphics[] img_g;
	public static byte[] imgdata;
	public static int font8_type = -1;
	private static Util.Sprite m_draw_spr;
	private static Image m_draw_img;
	// Window colours: 1 is the highlight, 3 the message text colour of Window.
	private static Color32[] m_col_tbl = new Color32[] {
		new Color32(0, 0, 0, 255),
		new Color32(255, 255, 255, 255),
		new Color32(128, 128, 128, 255),
		new Color32(51, 0, 51, 255),
	};

	//--------------------------------------------------------------------------
	// フェード
	//--------------------------------------------------------------------------
	public static bool fadeflg = false;
	public static bool fadedisp = false;
	// Brightness 0..100000 as in Sound: 100000 shows the screen, 0 is the full fade colour.
	private static int fadecnt = 100000;
	private static int fadestep = 0;
	private static Color32 m_fade_col = new Color32(0, 0, 0, 255);

	//--------------------------------------------------------------------------
	// データ
	//--------------------------------------------------------------------------
	public static Spr[] spr;
	public static OrderSprite ordersprite;
	public static BindFile[] file;
	public const int FILE_MAX = 200;
	public const int FILE_TABLE = 198;
	public static byte[] tmpbuff = new byte[0x46000];

	/// <summary>
	/// Called once after the display g is made: the offscreen images, the sprite slots and the
	/// bind file slots. Effect's constructor reads img, img_g and imgdata right after.
	/// </summary>
	public void init(DGraphics g)
	{
		m_disp = g;
		int rate = Application.targetFrameRate;
		frametime = (rate > 0) ? 1000 / rate : 33;

		img = new Image[3];
		img_g = new DGraphics[3];
		for (int i = 0; i < img.Length; i++) {
			img[i] = Image.createImage(256, 256);
			img_g[i] = img[i].getGraphics("sys" + i);
		}
		imgdata = new byte[256 * 256];

		spr = new Spr[Core.PEOPLE_MAX + 1];
		for (int i = 0; i < spr.Length; i++) {
			spr[i] = new Spr();
		}
		ordersprite = new OrderSprite();

		file = new BindFile[FILE_MAX];
		for (int i = 0; i < FILE_MAX; i++) {
			file[i] = new BindFile();
		}
	}

	/// <summary>
	/// 専用BGM演奏の準備。SoundManager loads every tune by its name when it is played, so there is
	/// no tune data to prepare here.
	/// </summary>
	public void init_special_bgm(int type, int no)
	{
	}

	/// <summary>
	/// This port is built only as a handset application; it has no PC emulator run.
	/// </summary>
	public static void setPlatform()
	{
		platform = 1;
	}

	//--------------------------------------------------------------------------
	// キー
	//--------------------------------------------------------------------------
	/// <summary>
	/// Once a frame with Util.GetKeypadState(). Holding the same keys repeats them in key[2] after
	/// 400 ms, then every 120 ms, as Core.key_is_what does.
	/// </summary>
	public static void syncKey(int state)
	{
		key[0] = state;
		key[1] = state & ~m_key_old;
		key[3] = m_key_old & ~state;
		if (state == m_key_old) {
			m_key_rep -= frametime;
			if (m_key_rep <= 0) {
				m_key_rep = KEY_REPEAT_NEXT;
				key[2] = state;
			} else {
				key[2] = 0;
			}
		} else {
			m_key_rep = KEY_REPEAT_FIRST;
			key[2] = key[1];
		}
		m_key_old = state;
	}

	public static bool checkKey(int mode, int code)
	{
		return (key[mode] & (1 << code)) != 0;
	}

	public static bool checkKey2(int mode, int mask)
	{
		return (key[mode] & mask) != 0;
	}

	//--------------------------------------------------------------------------
	// ソフトキー
	//--------------------------------------------------------------------------
	/// <summary>
	/// no is a label number, -1 for none.
	/// </summary>
	public static void setSoftLabel(int k, int no)
	{
		labeldispno[0][k] = no;
	}

	public static void checkSoftLabel()
	{
		for (int k = 0; k < 2; k++) {
			int no = labeldispno[0][k];
			if (no != labeldispno[1][k]) {
				labeldispno[1][k] = no;
				Main.disp.setSoftLabel(k + 1, (no >= 0 && no < m_label_tbl.Length) ? m_label_tbl[no] : "");
			}
		}
	}

	//--------------------------------------------------------------------------
	// 画面
	//--------------------------------------------------------------------------
	public static void setDisplay(DGraphics g)
	{
		cur_disp = g;
	}

	/// <summary>
	/// Back to the main display.
	/// </summary>
	public static void setDisplay()
	{
		cur_disp = m_disp;
	}

	public static void setColor(int r, int g, int b)
	{
		cur_disp.setColor(DGraphics.getColorOfRGB(r, g, b));
	}

	public static void fillRect(int x, int y, int w, int h)
	{
		cur_disp.fillRect(x, y, w, h);
	}

	/// <summary>
	/// Below 255 the next draws blend at alpha a.
	/// </summary>
	public static void setAlpha(int a)
	{
		cur_disp.setRenderMode(a < 255 ? DGraphics.OP_ADD : DGraphics.OP_REPL, a, 255 - a);
	}

	public static void setFlipMode(int f)
	{
		cur_disp.setFlipMode(f);
	}

	/// <summary>
	/// Draws the w x h cell at (sx, sy) of img at (x, y) on the screen with render queue pri.
	/// </summary>
	public static void drawImage(int flip, Image img, int x, int y, int sx, int sy, int w, int h, int pri)
	{
		draw_image(flip, img, x, y, sx, sy, w, h, pri);
		m_draw_spr.SetDepthWrite(false);
		m_draw_spr.DrawClone(flip, get_screen_xf(x), get_screen_yf(y), sx, sy, w, h);
	}

	/// <summary>
	/// drawImage that also writes depth, which later draws test against (Effect 272).
	/// </summary>
	public static void drawImageDepth(int flip, Image img, int x, int y, int sx, int sy, int w, int h, int pri, float depth)
	{
		draw_image(flip, img, x, y, sx, sy, w, h, pri);
		m_draw_spr.SetDepth(depth);
		m_draw_spr.SetDepthWrite(true);
		m_draw_spr.DrawClone(flip, get_screen_xf(x), get_screen_yf(y), sx, sy, w, h);
	}

	private static void draw_image(int flip, Image img, int x, int y, int sx, int sy, int w, int h, int pri)
	{
		if (m_draw_spr == null) {
			m_draw_spr = new Util.Sprite(true);
		}
		if (m_draw_img != img) {
			m_draw_spr.InitClip(img, false);
			m_draw_img = img;
		}
		m_draw_spr.SetScale(2.25f);
		m_draw_spr.SetPriority(pri);
		m_draw_spr.SetAlpha(cur_disp.m_src_alpha);
	}

	public static void drawString(string s, int x, int y)
	{
		cur_disp.drawString(s, x, y);
	}

	public static void drawString(string s, int x, int y, int col)
	{
		cur_disp.setColor(getColor32(col));
		cur_disp.drawString(s, x, y);
	}

	/// <summary>
	/// The 8-dot font (file 168) of the phone; here the one font of drawString.
	/// </summary>
	public static void drawString8(string s, int x, int y, int col)
	{
		drawString(s, x, y, col);
	}

	/// <summary>
	/// n right-aligned in l digits.
	/// </summary>
	public static void drawNum(int n, int l, int x, int y, int col)
	{
		drawString(Convert.ToString(n).PadLeft(l), x, y, col);
	}

	public static void drawCursor(int x, int y, int col)
	{
		drawString("▼", x, y, col);
	}

	public static Color32 getColor32(int col)
	{
		return m_col_tbl[col & 3];
	}

	// 240x240 の座標を 960x540 の画面座標へ(Core.Messages.cs get_new_screen_posx/posy と同じ)
	public static float get_screen_xf(int x)
	{
		return x * 540f / 240f + 210;
	}

	public static float get_screen_yf(int y)
	{
		return y * 540f / 240f;
	}

	public static int get_screen_x(int x)
	{
		return (int)get_screen_xf(x);
	}

	public static int get_screen_y(int y)
	{
		return (int)get_screen_yf(y);
	}

	/// <summary>
	/// A width in screen pixels back to 240x240 units.
	/// </summary>
	public static int get_new_screen_x(int px)
	{
		return px * 240 / 540;
	}

	//--------------------------------------------------------------------------
	// フェード
	//--------------------------------------------------------------------------
	/// <summary>
	/// ms > 0 fades out to black, ms < 0 fades in from black, over |ms| milliseconds. The step
	/// is the one Sound.setFade uses.
	/// </summary>
	public static void setFade(int ms)
	{
		setFade2(ms, 0, 0, 0, 0);
	}

	/// <summary>
	/// setFade to or from the colour (r, g, b). The last argument is not used.
	/// </summary>
	public static void setFade2(int ms, int r, int g, int b, int a)
	{
		m_fade_col = DGraphics.getColorOfRGB(r, g, b);
		fadestep = 100000 * frametime / ms;
		fadecnt = (ms >= 0) ? 100000 : 0;
		fadeflg = true;
		fadedisp = true;
	}

	/// <summary>
	/// Full black at once.
	/// </summary>
	public static void fullFade()
	{
		m_fade_col = DGraphics.getColorOfRGB(0, 0, 0);
		fadecnt = 0;
		fadestep = 0;
		fadeflg = false;
		fadedisp = true;
	}

	public static void clearFade()
	{
		fadecnt = 100000;
		fadestep = 0;
		fadeflg = false;
		fadedisp = false;
	}

	/// <summary>
	/// Once a frame: one step of the fade, then its overlay. A fade out ends on the full colour,
	/// which stays until a fade in or clearFade; a fade in ends with the overlay gone.
	/// </summary>
	public static void syncFade()
	{
		if (fadeflg) {
			fadecnt -= fadestep;
			if (fadecnt < 0) {
				fadecnt = 0;
				fadeflg = false;
			} else if (fadecnt > 100000) {
				fadecnt = 100000;
				fadeflg = false;
				fadedisp = false;
			}
		}
		if (fadedisp) {
			int a = 255 - fadecnt * 255 / 100000;
			if (a > 0) {
				drawFade(m_fade_col.r, m_fade_col.g, m_fade_col.b, a);
			}
		}
	}

	/// <summary>
	/// A full-screen colour over everything for this frame.
	/// </summary>
	public static void drawFade(int r, int g, int b, int a)
	{
		GS.FillRect(0f, 0f, GS.PRIORITY_FADE, GS.SCREEN_W, GS.SCREEN_H, new Color32((byte)r, (byte)g, (byte)b, (byte)a));
	}

	/// <summary>
	/// Nothing starts a screen mosaic, so there is none to advance.
	/// </summary>
	public static void syncMosaic()
	{
	}

	public static void clearMosaic()
	{
		GS.FilterOff();
	}

	/// <summary>
	/// Nothing starts the vibrator, so there is nothing to advance.
	/// </summary>
	public static void syncVib()
	{
	}

	//--------------------------------------------------------------------------
	// メモリ
	//--------------------------------------------------------------------------
	// リトルエンディアン 16bit
	public static int getWord(byte[] b, int ofs)
	{
		return (b[ofs] & 0xFF) | (b[ofs + 1] & 0xFF) << 8;
	}

	public static void setWord(byte[] b, int ofs, int v)
	{
		b[ofs] = (byte)v;
		b[ofs + 1] = (byte)(v >> 8);
	}

	// 符号付き 8bit
	public static int getSigned(byte[] b, int ofs)
	{
		return (sbyte)b[ofs];
	}

	public static void memset(int[] a, int v, int n)
	{
		for (int i = 0; i < n; i++) {
			a[i] = v;
		}
	}

	// 0..65535
	public static int getRand()
	{
		return m_rand.Next(0x10000);
	}

	// 0..n-1
	public static int getRandLimit(int n)
	{
		return m_rand.Next(n);
	}

	public static long currentTimeMillis()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	//--------------------------------------------------------------------------
	// データ
	//--------------------------------------------------------------------------
	/// <summary>
	/// Fills the bind file slots from the data archive: slot i holds the file DataName.file_tbl[i]
	/// (an image slot also gets its image and palette); a file that is not shipped leaves its
	/// slot empty. 198 is the table resource, read entry by entry through its jar; 199 the map
	/// resource, whose entries Map reads with getJarfile.
	/// </summary>
	public static void allStoreData()
	{
		for (int i = 0; i < FILE_MAX; i++) {
			BindFile f = file[i];
			f.binddata = Util.falloc(DataName.file_tbl[i]);
			f.offset = 0;
			f.size = (f.binddata != null) ? f.binddata.Length : 0;
			if (i < FILE_TABLE && f.binddata != null) {
				PalettedImage pimg = new PalettedImage(f.binddata, DataName.file_tbl[i]);
				f.img = pimg;
				f.pal = pimg.getPalette();
			}
		}
		file[FILE_TABLE].jar = new JarInflater(file[FILE_TABLE].binddata);
	}

	//--------------------------------------------------------------------------
	// スクラッチパッド
	//--------------------------------------------------------------------------
	private static string scratchpad_path(int pad)
	{
		return Application.persistentDataPath + "/data" + pad;
	}

	/// <summary>
	/// len bytes from pos of scratchpad pad into buf; what the file does not hold reads as 0.
	/// </summary>
	public static void readScratchpad(int pad, int pos, byte[] buf, int len)
	{
		Array.Clear(buf, 0, len);
		string path = scratchpad_path(pad);
		if (!File.Exists(path)) {
			return;
		}
		FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
		fs.Seek(pos, SeekOrigin.Begin);
		int n = 0;
		while (n < len) {
			int r = fs.Read(buf, n, len - n);
			if (r <= 0) {
				break;
			}
			n += r;
		}
		fs.Close();
	}

	/// <summary>
	/// Creates or extends the file as needed.
	/// </summary>
	public static void writeScratchpad(int pad, int pos, byte[] buf, int len)
	{
		FileStream fs = new FileStream(scratchpad_path(pad), FileMode.OpenOrCreate, FileAccess.Write);
		fs.Seek(pos, SeekOrigin.Begin);
		fs.Write(buf, 0, len);
		fs.Close();
	}

	//--------------------------------------------------------------------------
	// 要素クラス
	//--------------------------------------------------------------------------
	/// <summary>
	/// One bind file slot.
	/// </summary>
	public class BindFile
	{
		public byte[] binddata;
		public int offset;
		public int size;
		public Image img;
		public Palette pal;
		public JarInflater jar;

		public void killImage()
		{
			if (img != null) {
				img.dispose();
				img = null;
			}
		}

		/// <summary>
		/// Copies the resource entry name into buf and returns its length.
		/// </summary>
		public int getJarfile(string name, byte[] buf)
		{
			byte[] data = Util.falloc(name);
			Array.Copy(data, 0, buf, 0, data.Length);
			return data.Length;
		}
	}

	/// <summary>
	/// A field character sprite slot (slot 0 the player, n + 1 people[n]). set() places it for
	/// this frame and puts it on the ordersprite list. The cell is drawn as an upper part and a
	/// lower part (its bottom 16 rows), with the priorities atr_up and atr_down: bits 12-13 are
	/// the priority (1 behind bg3, 2 among the characters, 3 in front of bg2).
	/// </summary>
	public class Spr
	{
		public int x;
		public int y;
		public Image img;
		public int sx;
		public int sy;
		public int w;
		public int h;
		public int flip;
		public int pri;
		public int obj;
		public int atr_up;
		public int atr_down;
		public int alpha = 255;
		public float m_scl = 2.25f;
		public float m_add_scl;
		public int m_obj_id;
		public int m_debug_value;
		public int m_map_attr;
		private Util.Sprite m_sprite;
		private Image m_sprite_img;

		/// <summary>
		/// flip >= 0 flips the whole cell (2 horizontal, 1 vertical). flip < 0 is -n: n bit 1
		/// mirrors the lower part, bit 2 the upper part, bit 4 draws the left half of the cell
		/// and its mirror image as the right half.
		/// </summary>
		public void set(int x, int y, Image img, int sx, int sy, int w, int h, int flip, int pri, int obj)
		{
			this.x = x;
			this.y = y;
			this.img = img;
			this.sx = sx;
			this.sy = sy;
			this.w = w;
			this.h = h;
			this.flip = flip;
			this.pri = pri;
			this.obj = obj;
			alpha = 255;
			m_scl = 2.25f;
			m_add_scl = 0;
			Sys.ordersprite.add(this);
		}

		/// <summary>
		/// Extra zoom around the cell's centre (Util.Sprite.SetScale2).
		/// </summary>
		public void SetScale(float scl)
		{
			m_add_scl = scl;
		}

		/// <summary>
		/// Whether the upper (up) or lower part is in the front group: priority 2 or 3, or a
		/// flying object.
		/// </summary>
		public bool is_front(bool up)
		{
			int atr = up ? atr_up : atr_down;
			return ((atr >> 12) & 3) >= 2 || (obj & 0x8000) != 0;
		}

		/// <summary>
		/// Render queue of a part. Priority 2 sorts by the foot line of the character, on the
		/// scale BgMap uses for its doors: y + pri is where the object stands (pri takes back the
		/// offset a large cell is drawn at), and a character cell is 26 dots high.
		/// </summary>
		private int get_priority(int atr)
		{
			if ((obj & 0x8000) != 0) {
				return GS.PRIORITY_BG2 + 5;
			}
			switch ((atr >> 12) & 3) {
			case 0:
				return GS.PRIORITY_BG1 - 5;
			case 1:
				return GS.PRIORITY_BG1 + 1;
			case 2:
				return GS.PRIORITY_CHARA + (y + pri + 26) / 4;
			default:
				return GS.PRIORITY_BG2 + 5;
			}
		}

		public void draw(bool up)
		{
			if (img == null) {
				return;
			}
			int lh = (h < 16) ? h : 16;
			int top = up ? 0 : h - lh;
			int ph = up ? h - lh : lh;
			if (ph <= 0) {
				return;
			}
			if (m_sprite == null) {
				m_sprite = new Util.Sprite(true);
			}
			if (m_sprite_img != img) {
				m_sprite.InitClip(img, false);
				m_sprite_img = img;
			}
			m_sprite.SetScale(m_scl);
			if (m_add_scl != 0) {
				m_sprite.SetScale2(m_add_scl, h);
			} else {
				m_sprite.m_dx = 0;
				m_sprite.m_dy = 0;
			}
			m_sprite.SetPriority(get_priority(up ? atr_up : atr_down));
			m_sprite.SetAlpha(alpha);

			float px = Sys.get_screen_xf(x);
			float py = Sys.get_screen_yf(y) + top * m_scl;
			int f = flip;
			bool half = false;
			if (flip < 0) {
				int n = -flip;
				f = ((n & (up ? 2 : 1)) != 0) ? Util.FLIP_HORIZONTAL : 0;
				half = (n & 4) != 0;
			}
			if (half) {
				m_sprite.DrawClone(f, px, py, sx, sy + top, w / 2, ph);
				m_sprite.DrawClone(f ^ Util.FLIP_HORIZONTAL, px + w / 2 * m_scl, py, sx, sy + top, w / 2, ph);
			} else {
				m_sprite.DrawClone(f, px, py, sx, sy + top, w, ph);
			}
		}
	}

	/// <summary>
	/// The list of sprite slots set since the last clear, drawn after the map.
	/// </summary>
	public class OrderSprite
	{
		private List<Spr> m_list = new List<Spr>();

		public void add(Spr s)
		{
			if (!m_list.Contains(s)) {
				m_list.Add(s);
			}
		}

		/// <summary>
		/// Empties the list at the start of a frame (every caller passes false).
		/// </summary>
		public void clear(bool sw)
		{
			m_list.Clear();
		}

		/// <summary>
		/// layer 2 draws the parts of priority 2 and 3, layer 0 the others; with bit 0x8000 every
		/// part is drawn (the zoomed sprite of an event).
		/// </summary>
		public void draw(int layer)
		{
			foreach (Spr s in m_list) {
				for (int i = 0; i < 2; i++) {
					bool up = (i == 0);
					if ((layer & 0x8000) != 0 || s.is_front(up) == ((layer & 2) != 0)) {
						s.draw(up);
					}
				}
			}
		}
	}
}
