/// <summary>
/// Holds one message window: its layout in logical units, a frame built from ten sprites, and a
/// list of text runs redrawn each frame. Callers first call set or setPos for the geometry and
/// create to attach an Image, then add text with drawString or drawFont. Each call to draw turns
/// the geometry into screen units, draws the frame and optional speech-bubble tail, then renders
/// every stored run. rollUp and clear edit that text list. The five frame textures are static, so
/// all windows share them. drawCursor2 places its animated cursor at the x where draw ended the
/// last run.
/// </summary>
public class Window
{
	private const float LANG_SCALE = 0.9166667f;
	public Image img;
	public DGraphics img_g;
	public int img_x;
	public int img_y;
	public int x;
	public int y;
	public int w;
	public int h;
	//実座標
	public int x2;
	public int y2;
	public int w2;
	public int h2;
	public int mx;
	public int my;
	public int mw;
	public int mh;
	public int r;
	public int g;
	public int b;
	public int alpha;
	public int type;
	public int fukidashi_mode;
	public int fukidashi_pos;
	public int trans_flg;
	public int m_id;
	/// <summary>
	/// Slots 0-3 are corners, 4 the centre, 5-6 the top and bottom edges, 7-8 the side edges, and 9
	/// the speech-bubble tail.
	/// </summary>
	private Util.Sprite[] m_win_spr = new Util.Sprite[10];
	/// <summary>
	/// Holds positions relative to the text margin (mx, my). draw consumes the list, rollUp shifts
	/// it, and clear empties it.
	/// </summary>
	public System.Collections.Generic.List<Window.DrawText> m_draw_text = new System.Collections.Generic.List<Window.DrawText>();
	private static UnityEngine.Texture2D m_win_c;
	private static UnityEngine.Texture2D m_win_b;
	private static UnityEngine.Texture2D m_win_f;
	private static UnityEngine.Texture2D m_win_h;
	private static UnityEngine.Texture2D m_win_w;

	private CSpriteStudioObject m_SSCursor;
	/// <summary>
	/// The screen x where draw finished the last text run; drawCursor2 puts the message cursor
	/// there.
	/// </summary>
	private int					m_SSCursorX;

	private UnityEngine.Color32 m_msg_color0 = new UnityEngine.Color32(51, 0, 51, 255);

	//デフォルトのウィンドウの作成
	public Window(int id)
	{
		img = null;
		w = 0;
		h = 0;
		mw = 0;
		mh = 0;
		r = 96;
		g = 96;
		b = 96;
		alpha = 192;
		trans_flg = 0;
		m_id = id;

		// The textures are static, so they load only for the first window built; later windows
		// reuse them.
		if (m_win_c == null)
		{
			m_win_c = Util.LoadTexture("menu/msg/msg_c.png");
			m_win_b = Util.LoadTexture("menu/msg/msg_b.png");
			m_win_f = Util.LoadTexture("menu/msg/msg_f.png");
			m_win_h = Util.LoadTexture("menu/msg/msg_h.png");
			m_win_w = Util.LoadTexture("menu/msg/msg_w.png");
			// Repeat wrapping lets the stretched edge and centre sprites tile instead of clamping.
			m_win_c.wrapMode = UnityEngine.TextureWrapMode.Repeat;
			m_win_b.wrapMode = UnityEngine.TextureWrapMode.Repeat;
			m_win_f.wrapMode = UnityEngine.TextureWrapMode.Repeat;
			m_win_h.wrapMode = UnityEngine.TextureWrapMode.Repeat;
			m_win_w.wrapMode = UnityEngine.TextureWrapMode.Repeat;
		}

		for (int i = 0; i < m_win_spr.Length; ++i)
		{
			m_win_spr[i] = new Util.Sprite(false);
			m_win_spr[i].SetScale(0.5f);
			m_win_spr[i].SetPriority(2900);
		}

		m_win_spr[0].SetTexture(m_win_c);
		m_win_spr[0].SetFlip(1);
		m_win_spr[1].SetTexture(m_win_c);
		m_win_spr[1].SetFlip(0);
		m_win_spr[2].SetTexture(m_win_c);
		m_win_spr[2].SetFlip(2);
		m_win_spr[3].SetTexture(m_win_c);
		m_win_spr[3].SetFlip(3);
		m_win_spr[4].SetTexture(m_win_b);

		m_win_spr[5].SetTexture(m_win_w);
		m_win_spr[5].SetFlip(1);
		m_win_spr[6].SetTexture(m_win_w);

		m_win_spr[7].SetTexture(m_win_h);
		m_win_spr[8].SetTexture(m_win_h);
		m_win_spr[8].SetFlip(2);

		m_win_spr[9].SetTexture(m_win_f);
		// The tail sprite is slightly larger and drawn at a higher priority than the frame so it
		// overlaps the frame edge.
		m_win_spr[9].SetScale(0.51f);
		m_win_spr[9].SetPriority(2910);
	}
	/// <summary>
	/// Indexed by character code in drawFont, drawFont2 and draw_name. Substring throws
	/// ArgumentOutOfRangeException for a code outside the string.
	/// </summary>
	public static string fonttbl = "〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓〓\u3000abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ$%&'･.,~^!?+-*/[]()@:;\"#\\|_0123456789=<> @@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@0123456789@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@";
	public void create(Image img, int img_x, int img_y)
	{
		this.img = img;
		img_g = img.getGraphics("window");
		this.img_x = img_x;
		this.img_y = img_y;

		if (mw > 0 && h > 0)
		{
			DGraphics save = Sys.cur_disp;
			Sys.cur_disp = img_g;
			// Clears only the margin area at the image offset, and only when a size has already
			// been set.
			img_g.ClearRect(img_x, img_y, mw, mh);
			Sys.cur_disp = save;
		}
		fukidashi_mode = 0;
		fukidashi_pos = 0;
		trans_flg = 0;
		x2 = - 1;
	}

	public void destroy()
	{
		img = null;
	}

	public void SetPriority(int priority)
	{
		// Sets all ten sprites to one priority, so the tail loses its offset of ten above the
		// frame.
		for (int i = 0; i < m_win_spr.Length; ++i)
		{
			m_win_spr[i].SetPriority(priority);
		}
	}

	public void setColor(int r, int g, int b)
	{
		this.r = r;
		this.g = g;
		this.b = b;
	}

	public void setPos(int x, int y, int w, int h, int mx, int my, int mw, int mh)
	{
		this.x = x;
		this.y = y;
		this.w = w;
		this.h = h;
		this.mx = mx;
		this.my = my;
		this.mw = mw;
		this.mh = mh;
	}

    public void set(int x, int y, int w, int h, int mw, int mh, int mode)
    {
        int kind;
        int[] left_table = new int[]{- 12, 12, 0, 12, 0, 0};

        this.x = x;
        this.y = y;
        this.w = w;
        this.h = h;
        this.mw = mw;
        this.mh = mh;

        //文字数から、ウィンドウと余白のサイズを計算
        this.mw += 3;
        this.mh += 4;
        mx = (w - this.mw) / 2 + 1;
        if (mx < 7)
            mx = 7;
        my = (h - this.mh) / 2;


        //mode→吹き出し、ウィンドウの背景色
        type = mode / 128;

        fukidashi_mode = mode & 7;
        if (fukidashi_mode != 0)
        {
            // Modes above 2 anchor the tail to mid-height; modes 1 and 2 anchor it horizontally.
            if (fukidashi_mode > 2)
                fukidashi_pos = h / 2;
            else
            {
                // The index pairs mode/8 with the bubble mode. Example: mode=9 gives kind=1*2+0=2,
                // offset 0, so pos=w/2. The index stays inside the six-entry table only while
                // mode/8 is 0 to 2.
                kind = (mode / 8) * 2;
                kind += (fukidashi_mode - 1);
                fukidashi_pos = w / 2 + left_table[kind];
            }
        }
    }

	public void draw()
	{
		if (this.img == null || this.w == 0 || this.h == 0)
			return ;
		if (this.mw > 0 && this.mh > 0)
		{
			ReCalcSize();

			DrawWindow(this.x2, this.y2, this.w2, this.h2);

			if (this.fukidashi_mode == 1)
			{
				// fukidashi_pos is in logical units; *36/16 converts it to screen units. Mode 1
				// puts the tail on the bottom edge, mode 2 above the top edge.
				DrawFukidashi(this.x2 + this.fukidashi_pos * 36 / 16 - 32, this.y2 + this.h2 - 36, 1);
			}
			else if (this.fukidashi_mode == 2)
			{
				DrawFukidashi(this.x2 + this.fukidashi_pos * 36 / 16 - 32, this.y2 - 36 - 1, 0);
			}
			GS.FillRectZ(Sys.get_screen_x(this.x), Sys.get_screen_y(this.y) + 4, 4000, w * 36 / 16, h * 36 / 16, 0.5f);

			int x = 0;
			int last_y = - 1;
			// Font scale is shared static state in GS, so it is reset to 1 after the loop.
			GS.m_font_scale_x = LANG_SCALE;
			GS.m_font_scale_y = LANG_SCALE;
			foreach (var v in m_draw_text)
			{
				// Every run uses m_msg_color0; the stored m_col is not read here.
				UnityEngine.Color col = m_msg_color0;
				// A new y starts a new line at that run's own x. Runs on the same y continue from
				// the x returned by the previous DrawString.
				if (last_y != v.m_y + this.y + this.my)
				{
					last_y = v.m_y + this.y + this.my;
					x = (int)Sys.get_screen_x(v.m_x + this.x + this.mx);
				}
				x = GS.DrawString(v.m_str, x, Sys.get_screen_y(last_y), 0, col, GS.FontEffect.SHADOW_WINDOW);
				m_SSCursorX = x;
			}

			//フォントのスケールを解除
			GS.m_font_scale_x = 1.0f;
			GS.m_font_scale_y = 1.0f;
		}
	}

	public void clear()
	{
		if (this.img == null)
			return ;
		if (this.w <= 0 || this.h <= 0)
			return ;
		if (this.mw <= 0 || this.mh <= 0)
			return ;
		DGraphics save = Sys.cur_disp;
		Sys.cur_disp = img_g;
		Sys.cur_disp = save;
		this.trans_flg = 0;
		m_draw_text.Clear();
		x2 = - 1;
	}

	//ウィンドウのバックログを一行分上に移動する
	public void rollUp(int l)
	{
		if (this.img == null)
			return ;
		if (this.w <= 0 || this.h <= 0)
			return ;
		if (this.mw <= 0 || this.mh <= 0)
			return ;
		if (this.trans_flg == 1)
			this.img.setTransparentEnabled(false);
		DGraphics save = Sys.cur_disp;
		Sys.cur_disp = img_g;
		Sys.cur_disp = save;
		this.trans_flg = 0;

		// Iterates backwards so RemoveAt does not skip the next entry. Example: with l=16, a run
		// at y=0 moves to -16 and is kept; the next roll takes it to -32 and it is dropped.
		for (int i = m_draw_text.Count - 1; i >= 0; i--)
		{
			m_draw_text[i].m_y -= l;
			if (m_draw_text[i].m_y < -16)
			{
				m_draw_text.RemoveAt(i);
			}
		}
	}

	public void drawString(string str, int cx, int cy, int col)
	{
		if (this.img == null)
			return ;
		if (this.w <= 0 || this.h <= 0)
			return ;
		if (this.mw <= 0 || this.mh <= 0)
			return ;
		DGraphics save = Sys.cur_disp;
		Sys.cur_disp = img_g;
		Sys.cur_disp = save;
		this.trans_flg = 0;

		DrawText text = new DrawText(cx, cy, str, col);
		m_draw_text.Add(text);

		// Caps the log at 180 runs by discarding the oldest.
		while (m_draw_text.Count > 15 * 12)
		{
			m_draw_text.RemoveAt(0);
		}
	}

	public int drawString2(string str, int cx, int cy, int col1, int col2, int a)
	{
		if (this.img == null)
			return 0;
		if (this.w <= 0 || this.h <= 0)
			return 0;
		if (this.mw <= 0 || this.mh <= 0)
			return 0;
		DGraphics save = Sys.cur_disp;
		Sys.cur_disp = img_g;
		Sys.cur_disp = save;
		this.trans_flg = 0;
		UnityEngine.Color32 color = Sys.getColor32(col2);
		color.a = (byte) a;
		GS.m_font_scale_x = LANG_SCALE;
		GS.m_font_scale_y = LANG_SCALE;
		// cx is already a screen x, but cy is logical and relative to the window and margin. The
		// return value is the x after the drawn text, which lets callers chain calls.
		return GS.DrawString(str, cx, Sys.get_screen_y(cy + this.y + this.my), 0, color, GS.FontEffect.SHADOW);
	}

	public void drawFont(int c, int cx, int cy, int col)
	{
		string str = fonttbl.Substring(c, 1);
		drawString(str, cx, cy, col);
	}

	public int drawFont2(int c, int cx, int cy, int col1, int col2, int a)
	{
		string str = fonttbl.Substring(c, 1);
		return drawString2(str, cx, cy, col1, col2, a);
	}

	public void drawFonts2(int[] str, int cx, int cy, int col1, int col2, int a)
	{
		// Converts to screen x once; each drawFont2 call then returns the next x.
		cx = (int) Sys.get_screen_x(cx + this.x + this.mx);
		// Stops at a 0 entry, or after 255 entries when there is none; code 230 is skipped without
		// drawing.
		for (int i = 0; i < 255; i++)
		{
			if (str[i] == 0)
				break;
			if (str[i] == 230)
				continue;
			cx = drawFont2(str[i], cx, cy, col1, col2, a);
		}
	}

	public void drawString8(string str, int cx, int cy, int col)
	{
		if (this.img == null)
			return ;
		if (this.w <= 0 || this.h <= 0)
			return ;
		if (this.mw <= 0 || this.mh <= 0)
			return ;
		DGraphics save = Sys.cur_disp;
		Sys.cur_disp = img_g;
		Sys.drawString8(str, cx + this.img_x + 1, cy + this.img_y + 1, col);
		Sys.cur_disp = save;
		this.trans_flg = 0;
	}

	public void setFukidashi(int mode, int pos)
	{
		this.fukidashi_mode = mode;
		this.fukidashi_pos = pos;
	}

	public void drawNum(int n, int l, int cx, int cy, int col)
	{
		if (this.img == null)
			return ;
		if (this.w <= 0 || this.h <= 0)
			return ;
		if (this.mw <= 0 || this.mh <= 0)
			return ;
		DGraphics save = Sys.cur_disp;
		Sys.cur_disp = img_g;
		Sys.drawNum(n, l, cx + this.img_x + 1, cy + this.img_y + 1, col);
		Sys.cur_disp = save;
		this.trans_flg = 0;
	}

	public void drawCursor(int x, int y, int col)
	{
		if (this.img == null)
			return ;
		if (this.w <= 0 || this.h <= 0)
			return ;
		if (this.mw <= 0 || this.mh <= 0)
			return ;
		DGraphics save = Sys.cur_disp;
		Sys.cur_disp = img_g;
		Sys.drawCursor(x + 6 + this.img_x, y + 9 + this.img_y, col);
		Sys.cur_disp = save;
		this.trans_flg = 0;

		int wx = this.x + x + this.mx;
		int wy = this.y + y + this.my;

		// Only the vertical scale is halved, which flattens the glyph, and it is restored right
		// after drawing.
		GS.m_font_scale_y = 0.5f;
		GS.DrawString("▼", Sys.get_screen_x(wx), Sys.get_screen_y(wy + 9), 0, Sys.getColor32(col), GS.FontEffect.SHADOW);
		GS.m_font_scale_y = 1.0f;
	}

	//メッセージカーソルの作成
	public void initialize_ss_cursor()
	{
		// Creation is idempotent; release_ss_cursor clears the field so a later drawCursor2
		// creates the cursor again.
		if (m_SSCursor != null)
		{
			return;
		}

		m_SSCursor = SpriteStudioManager.AddSpriteStudio("okuri_Control", false);
		SpriteStudioManager.m_MenuButton.IsVisibleLeftButton(false);
		SpriteStudioManager.m_MenuButton.IsVisibleRightButton(false);
	}

	// メッセージカーソルの破棄
	public void release_ss_cursor()
	{
		if (m_SSCursor == null)
		{
			return;
		}

		SpriteStudioManager.RemoveSpriteStudio(m_SSCursor);
		m_SSCursor = null;
	}

	// メッセージカーソル追従処理
	public void drawCursor2(int x, int y, int count )
	{
		initialize_ss_cursor();

		int wy = this.y + y + this.my;

		int ancx = m_SSCursorX;
		// Converts logical y to screen units with the same 2.25 factor (540/240) that draw uses.
		int ancy = wy * 540 / 240;

		if (m_SSCursor.IsReady())
		{
			if (m_SSCursor.IsPlayAnimetion() == false)
			{
				m_SSCursor.AddAnimetion("anime_1", 1, 1f);
			}

			int ofsX = ancx - 480 + 15;
			int ofsY = ancy - 270 + 20;

			// The position is shifted by 480 and 270, and the y value is negated before being
			// passed to SetPos.
			m_SSCursor.SetPos((float)ofsX, (float)-ofsY, 0f);
		}
	}

	//名前表示
	public void draw_name(int type, int no, int cx, int cy, int col)
	{
		int r;

		DGraphics save;
		int nameadd = Data.get_nameAdd(type, no);
		int e = nameadd + (Data.namestr_size[type] & 255);
		string str = string.Empty;
		while (nameadd < e)
		{
			// A byte below 80 starts a two-byte code: r*256 plus the next byte, minus 7936.
			// Example: bytes 31 then 5 give 7941-7936=5. A value of exactly 80 ends the name
			// early.
			r = Data.namestr[nameadd++] & 255;
			if (r < 80)
			{
				r = r * 256 + (Data.namestr[nameadd++] & 255);
				r -= 7936;
			}
			if (r == 80)
			{
				break;
			}
			str += fonttbl.Substring(r, 1);
		}
		save = Sys.cur_disp;
		Sys.cur_disp = img_g;
		Sys.drawString(str, cx + this.img_x + 1, cy + this.img_y + 1, col);
		Sys.cur_disp = save;
	}

	//吹き出しの描画
	void DrawFukidashi(float x, float y, int flip)
	{
		if (flip == 1)
		{
			m_win_spr[9].SetScale(0.51f);
		}
		else
		{
			m_win_spr[9].SetScale(0.5f);
			// The bottom-edge tail (flip 1) keeps the larger scale; the other orientation uses the
			// base scale and moves down half a unit.
			y += 0.5f;
		}
		m_win_spr[9].SetFlip(flip);
		m_win_spr[9].Draw(x, y);
	}

	//ウィンドウの描画
	void DrawWindow(int x, int y, int w, int h)
	{
		// 四隅
		m_win_spr[0].Draw(x, y);
		m_win_spr[1].Draw(x, y + h - 36);
		m_win_spr[2].Draw(x + w - 36, y + h - 36);
		m_win_spr[3].Draw(x + w - 36, y);

		// 上下左右
		m_win_spr[5].SetScale((w - 72) / 72f, 0.5f);
		m_win_spr[5].Draw(x + 36, y);
		m_win_spr[6].SetScale((w - 72) / 72f, 0.5f);
		m_win_spr[6].Draw(x + 36, y + h - 36);
		m_win_spr[7].SetScale(0.5f, (h - 72) / 72f);
		m_win_spr[7].Draw(x, y + 36);
		m_win_spr[8].SetScale(0.5f, (h - 72) / 72f);
		m_win_spr[8].Draw(x + w - 36, y + 36);

		// 中
		m_win_spr[4].SetScale((w - 72) / 72f, (h - 72) / 72f);
		m_win_spr[4].Draw(x + 36, y + 36);
	}

	//実際の描画座標を計算
	void ReCalcSize()
	{
		// The factor 36/16 converts logical units to screen units, and the frame is padded 8 units
		// each side horizontally and 4 vertically. Example: w=100 gives w2=225+16=241.
		this.x2 = (int)Sys.get_screen_x(this.x) - 8;
		this.w2 = (this.w * 36 / 16) + 16;
		this.y2 = (int)Sys.get_screen_y(this.y) - 4;
		this.h2 = (this.h * 36 / 16) + 8;
	}

	/// <summary>
	/// One stored text run; draw groups runs that share a y value into one line.
	/// </summary>
	public class DrawText
	{
		public int m_x;
		public int m_y;
		public string m_str;
		public int m_col;

		public DrawText(int x, int y, string str, int col)
		{
			m_x = x;
			m_y = y;
			m_str = str;
			m_col = col;
		}
	}
}
