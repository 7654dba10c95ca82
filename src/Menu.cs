/*
 * Runs the game's menu: the caller sets menu_type and the menu_io inputs, calls init once, then
 * calls sync every frame until it returns 0. init either edits the shared Work party and member
 * arrays at once and leaves proc at -1, or opens a screen through open, which sets proc to 0.
 * While a screen is up, screen_sync fades in, sends input to list_input, status_input or
 * text_input, dispatches decide or cancel, and draws every frame. end starts a fade-out, and the
 * sync after it finishes calls close and returns 0. Save slots are packed by AutoSave.save and
 * read back by unpack with AutoSave's address tables.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// メニュー (Main.menu)。menu_type を決めて init を呼び、以後毎フレーム sync を呼ぶ（0 で終了）。
/// ・画面のある型: 0 フィールドメニュー（パーティ・アイテム・セーブ）, 22 タイトル（ニューゲーム・コンティニュー）,
///   17 店 (menu_io[0] の店), 5 倉庫, 14 道場 (技を付け外す), 2/13 皇帝継承 (menu_io[i*2] の候補 menu_io[8] 人から選ぶ),
///   27 皇帝継承 (皇帝 256 か女帝 257), 29〜32 エンディング (文のページ: 29/30 結び, 31 歴代皇帝, 32 スタッフ)
/// ・タイトルの流れの型: 101 はすぐ終わる, 18 サウンドテスト (データにある曲を決定で鳴らす; スタートは menu_io[0]=0 で
///   オープニングデモへ, キャンセルは 1 でタイトルへ), 23 はオートセーブして終わる
/// ・画面のカーソル移動は効果音 212, 決定は 213 (SpriteStudioCursor と同じ)
/// ・init の中で終わる型 (呼び出し側は while (sync() != 0);): 3 プレイ時間, 4 仲間入り, 6 並び替え,
///   7〜10 HP/JP/WP/LP 全快, 11 死んだ仲間を詰める, 12 装備を外す, 15 LP-1, 16 LP 最大値+1,
///   20/21 技/術を詰める, 24 持ち物を倉庫へ, 28 アイテムを倉庫へ, 41 裏の技を表へ, 42 LP 再計算
/// まだ書かれていない型 (1 等) は何もせず sync が 0 を返す。
/// セーブの 1 スロットは AutoSave.save が詰める形 (2533 バイト, 印 0x38 と和)。
/// </summary>
public class Menu
{
	/// <summary>
	/// Chooses the branch in init; a value with no case there opens nothing, so the first sync
	/// returns 0.
	/// </summary>
	public int menu_type;
	/// <summary>
	/// Both arguments and results: init reads inputs from it, and the title, load, sound and heir
	/// screens write their outcome back into menu_io[0] (and menu_io[1] for the heir).
	/// </summary>
	public int[] menu_io = new int[16];
	/// <summary>
	/// Item id that item_have_chk looks for; the caller sets it before calling.
	/// </summary>
	public int mwk1;

	// 画面
	private const int PAGE_MAIN = 0;
	/// <summary>
	/// Page numbers index page_head, so a new page needs an entry at the same position there.
	/// PAGE_DEPOSIT and PAGE_WITHDRAW must stay next to each other, because the storage page opens
	/// PAGE_DEPOSIT + row and cancel computes page - PAGE_DEPOSIT.
	/// </summary>
	private const int PAGE_PARTY = 1;
	private const int PAGE_STATUS = 2;
	private const int PAGE_ITEM = 3;
	private const int PAGE_SAVE = 4;
	private const int PAGE_TITLE = 5;
	private const int PAGE_LOAD = 6;
	private const int PAGE_SHOP = 7;
	private const int PAGE_STORAGE = 8;
	private const int PAGE_DEPOSIT = 9;
	private const int PAGE_WITHDRAW = 10;
	private const int PAGE_DOJO = 11;
	private const int PAGE_WAZA = 12;
	private const int PAGE_HEIR = 13;
	private const int PAGE_TEXT = 14;
	private const int PAGE_SOUND = 15;

	// キー (InputManager.GetMenuInput の値)
	private const int KEY_LEFT = 65536;
	/// <summary>
	/// The input handlers compare these with ==, so a GetMenuInput result that is not exactly one
	/// of these values does nothing.
	/// </summary>
	private const int KEY_UP = 131072;
	private const int KEY_RIGHT = 262144;
	private const int KEY_DOWN = 524288;
	private const int KEY_OK = 1048577;
	private const int KEY_CANCEL = 4194304;

	/// <summary>
	/// Prefix of the touch rect names; list_input parses the rest of the name as the row index, so
	/// "menu_row_3" selects row 3.
	/// </summary>
	private const string ROW = "menu_row_";
	/// <summary>
	/// Size of rows and row_ok; add_row fills them in order from index 0.
	/// </summary>
	private const int ROW_MAX = 11;
	/// <summary>
	/// Rows shown per scrolled page; top moves in steps of this size.
	/// </summary>
	private const int ITEM_ROWS = 8;
	/// <summary>
	/// Left edge of the text. Item icons are drawn at X0 - 40 and touch rects start at X0 - 20.
	/// </summary>
	private const int X0 = 250;

	/// <summary>
	/// COL_OFF marks rows whose row_ok is false. COL_CURSOR marks the cursor row and the note line.
	/// </summary>
	private static readonly Color32 COL_TEXT = new Color32(51, 0, 51, 255);
	private static readonly Color32 COL_CURSOR = new Color32(176, 32, 32, 255);
	private static readonly Color32 COL_OFF = new Color32(136, 136, 136, 255);

	// 1 バイト列に入れてセーブされる 16 ビット値: 乗り物 4 台の位置 (マップ, 座標) と戻りジャンプ
	private static readonly int[] word_cell = { 4, 6, 9, 11, 14, 16, 19, 21, 680, 682 };

	// ページの見出し (command_menu シート, 0 はなし)
	private static readonly int[] page_head = { 300, 301, 307, 302, 318, 0, 316, 330, 331, 332, 333, 334, 335, 336, 0, 349 };
	// フィールドメニューの行が開くページ (最後の行は閉じる)
	private static readonly int[] main_page = { PAGE_PARTY, PAGE_ITEM, PAGE_SAVE };

	/// <summary>
	/// sync returns 0 while this is -1; screen_sync steps it from 0 to 1, and end moves it to 2.
	/// </summary>
	private int proc = -1;	// -1 画面なし, 0 開始, 1 操作中, 2 フェードアウトして終了
	private int page;
	private int cursor;
	/// <summary>
	/// Index into item_slot of the first shown row, so row r on a scrolled page means item_slot[top
	/// + r].
	/// </summary>
	private int top;		// アイテム一覧の先頭
	private int member;		// ステータスを見ている仲間
	private string note = string.Empty;
	/// <summary>
	/// rows holds the text of each row and row_ok says whether it can be chosen. Only the first
	/// row_cnt entries are in use.
	/// </summary>
	private string[] rows = new string[ROW_MAX];
	private bool[] row_ok = new bool[ROW_MAX];
	private int row_cnt;
	/// <summary>
	/// What each entry means depends on the page: bag slot numbers (item, deposit), item ids (shop,
	/// withdraw), technique ids, heir candidates or BGM indices. item_count says how many are
	/// filled.
	/// </summary>
	private int[] item_slot = new int[256];	// 一覧の中身: 持ち物の枠, アイテム, 技, 皇帝の候補
	private int item_count;
	private int shop;			// 店の番号
	/// <summary>
	/// Pages of the ending text; text_no is the page shown, and text_input ends the screen after
	/// the last one.
	/// </summary>
	private string[] text;		// エンディングのページ
	private int text_no;
	/// <summary>
	/// Created once in open and reused by later screens.
	/// </summary>
	private Window win;

	// スロットの見出しを作るための展開先
	private int[][] tmp_member = Util.IntArray2(6, Work.MEMBER_MAX);
	private int[] tmp_party = new int[Work.PARTY_MAX];

	public void init()
	{
		// Reset before the switch so that a type which finishes inside init leaves sync returning
		// 0, even if a screen from an earlier call left proc set.
		proc = -1;
		switch (menu_type)
		{
			case 0:
				open(PAGE_MAIN);
				break;
			case 22:
				open(PAGE_TITLE);
				break;
			case 17:
				shop = menu_io[0];
				open(PAGE_SHOP);
				break;
			case 5:
				open(PAGE_STORAGE);
				break;
			case 14:
				open(PAGE_DOJO);
				break;
			case 2:
			case 13:
				// Candidates come from the even cells of menu_io and the count from menu_io[8];
				// with menu_io[8] = 2 the ids are menu_io[0] and menu_io[2].
				item_count = menu_io[8];
				for (int i = 0; i < item_count; i++) item_slot[i] = menu_io[i * 2];
				open(PAGE_HEIR);
				break;
			case 27:
				// Only the emperor 256 and empress 257 are offered; PAGE_HEIR shows msg(241) and
				// msg(242) for them in place of a person name.
				item_count = 2;
				item_slot[0] = 256;
				item_slot[1] = 257;
				open(PAGE_HEIR);
				break;
			case 29:
				// A single page, so the first confirm in text_input ends the screen.
				text = new string[] { msg(345) };
				open(PAGE_TEXT);
				break;
			case 30:
				text = new string[] { msg(346) };
				open(PAGE_TEXT);
				break;
			case 31:
				text = history();
				open(PAGE_TEXT);
				break;
			case 32:
				text = Data.staff;
				open(PAGE_TEXT);
				break;
			case 18:
				// 曲はデータにあるものだけ (SoundManager.PlayBGM が読む Sound/BGM/ の名前)。
				// 確かめたバンクは SoundManager.regist_sound と同じくすぐ手放す
				item_count = 0;
				// item_slot collects the indices of the BGM names whose resource loads, and
				// item_count is how many. Rows then show these indices, and Sound.setBgm is passed
				// one of them.
				for (int i = 0; i < CSoundData.BGMFileName.Length; i++)
				{
					Object bank = Resources.Load("Sound/BGM/" + CSoundData.BGMFileName[i]);
					if (bank == null) continue;
					Resources.UnloadAsset(bank);
					item_slot[item_count++] = i;
				}
				open(PAGE_SOUND);
				break;
			case 23:
				// No screen is opened, so the caller's next sync returns 0.
				AutoSave.save();
				break;
			case 3:
				time_tick();
				break;
			case 4:
				_npc_set();
				break;
			case 6:
				narabikae(menu_io[0], menu_io[1]);
				break;
			case 7:
				full(Work.MEMBER_hp, Work.MEMBER_hp_max);
				break;
			case 8:
				full(Work.MEMBER_jp, Work.MEMBER_jp_max);
				break;
			case 9:
				full(Work.MEMBER_wp, Work.MEMBER_wp_max);
				break;
			case 10:
				full(Work.MEMBER_lp, Work.MEMBER_lp_max);
				break;
			case 11:
				_dead_work_pless();
				break;
			case 12:
				eq_item_off();
				break;
			case 15:
				lp_1_dec();
				break;
			case 16:
				lp_item_max();
				break;
			case 20:
				tumeru(Work.MEMBER_waza_equip);
				break;
			case 21:
				tumeru(Work.MEMBER_jyutu_equip);
				break;
			case 24:
				party_item_off();
				break;
			case 28:
				// Adds menu_io[1] copies of item menu_io[0] to the storage count for that item.
				Work.partydata[Work.PARTY_stock_item + menu_io[0]] += menu_io[1];
				break;
			case 41:
				waza_out2in();
				break;
			case 42:
				all_lp_recal();
				break;
		}
	}

	// 画面を開いた型だけが続く (init の中で終わる型は 0)
	public int sync()
	{
		// Types that finished inside init never set proc, so they return 0 here on the first call.
		return (proc < 0) ? 0 : screen_sync();
	}

	//------------------------------------------------------------
	// 名前
	//------------------------------------------------------------

	/// <summary>
	/// namestr の名前 (type は Data.NAMESTR_*)。英語版の画面はメッセージシートの名前を使う。
	/// </summary>
	public string get_name(int type, int no)
	{
		return RSDebug.getName(type, no);
	}

	/// <summary>
	/// 最後の皇帝の名前。partydata[688..695] に 1 文字 1 コード (Window.fonttbl) で入り、
	/// 0x50 か 0 で終わる。呼び出しは -1 (今の名前) だけ。
	/// </summary>
	public string get_lastempname(int no)
	{
		// Stops at the first 0x50 or 0, or after eight codes; each code is an offset into
		// Window.fonttbl. The no argument is not read.
		string s = string.Empty;
		for (int i = Work.PARTY_last_emper_na; i < Work.PARTY_last_emper_na + 8; i++)
		{
			int c = Work.partydata[i];
			if (c == 0x50 || c == 0) break;
			s += Window.fonttbl.Substring(c, 1);
		}
		return s;
	}

	/// <summary>
	/// クラス名 (job_name_menu シート, id = クラス番号 + 1)。
	/// </summary>
	public static string GetClassName(int no)
	{
		// Message ids are the class number plus one, so class 0 reads id 1.
		return MsgDataManager.GetMenuMsg(11, no + 1);
	}

	/// <summary>
	/// 追加クラスのパレット番号 256..271 を pcpal のスロットにする。pcpal は 272 スロットで、
	/// 追加クラスの 16 色はその最後の 16 スロットにそのまま並ぶ。
	/// </summary>
	public int get_new_class_id(int id)
	{
		return id;
	}

	private static string member_name(int[] w)
	{
		// Reads the person number from the member's MEMBER_number cell.
		return person_name(w[Work.MEMBER_number]);
	}

	// 人の番号 (0x8000 は皇帝) の名前
	private static string person_name(int value)
	{
		// Masking off the 0x8000 emperor flag lets the same person name serve both cases: 0x8005
		// and 5 both read id 6.
		return MsgDataManager.GetMenuMsg(0, (value & 0x7FFF) + 1);
	}

	private static string item_name(int id)
	{
		// Item id 0 reads message id 1.
		return MsgDataManager.GetMenuMsg(6, id + 1);
	}

	// item_mes: アイテムごとの 16 ビットの位置、その先に 0 で終わる文
	private static string item_text(int id)
	{
		// The first bytes of item_mes are a table of little-endian offsets into the same array.
		// For bytes 0x10 and 0x02 the text starts at 528 and runs to the next 0, decoded as UTF-8.
		int p = Data.item_mes[id * 2] + Data.item_mes[id * 2 + 1] * 256;
		int e = p;
		while (Data.item_mes[e] != 0) e++;
		return Encoding.UTF8.GetString(Data.item_mes, p, e - p);
	}

	private static string msg(int id)
	{
		// Unlike the other name lookups, the id is passed as given, with no +1.
		return MsgDataManager.GetMenuMsg(4, id);
	}

	//------------------------------------------------------------
	// 仲間
	//------------------------------------------------------------

	/// <summary>
	/// 新しいゲームの作業: Work を空にして、標準の技とアイテム、initial_data の値と仲間を入れる。
	/// </summary>
	public void roma2_work_init()
	{
		// Runs in order: clear Work, mark empty slots, copy the standard techniques and items,
		// apply the initial_data values, then add the starting members. Values from initial_data
		// land before any member is added, so npc_set copies party levels that are already set.
		int i, n, p;
		byte[] d = Data.initial_data;
		for (i = 0; i < 6; i++)
		{
			// All six member arrays are cleared, not only the current party.
			System.Array.Clear(Work.memberdata[i], 0, Work.MEMBER_MAX);
		}
		System.Array.Clear(Work.partydata, 0, Work.partydata.Length);
		// 持ち物と人の記録は 0xFF が空き
		for (i = 0; i < 32; i++)
		{
			// Bag slots are (item id, count) pairs at 2-byte steps, and person records are 24
			// bytes apart; both use 0xFF in the first cell to mean empty.
			Work.partydata[Work.PARTY_party_item + i * 2] = 0xFF;
			Work.partydata[Work.PARTY_s_people_number + i * 24] = 0xFF;
		}
		for (i = 0; i < Data.standard_waza_bit.Length; i++)
		{
			Work.partydata[Work.PARTY_waza_flag + i] = Data.standard_waza_bit[i];
		}
		// 標準アイテムはビットの立った番号を 1 つずつ (ビットは上位から)
		n = 0;
		// Scans the bits from the top bit of each byte down. If byte 0 is 0x40, bit index 1 is
		// set, so item 1 goes into the next free bag slot with count 1.
		for (i = 0; i < Data.standard_item_bit.Length * 8; i++)
		{
			if ((Data.standard_item_bit[i / 8] & (0x80 >> (i & 7))) != 0)
			{
				Work.partydata[Work.PARTY_party_item + n * 2] = i;
				Work.partydata[Work.PARTY_party_item + n * 2 + 1] = 1;
				n++;
			}
		}
		p = 0;
		// initial_data starts with a count byte, followed by 4-byte records (address low, high,
		// value low, high); the record 0x10 0x02 0x05 0x00 sets partydata[528] = 5.
		for (n = d[p++]; n > 0; n--, p += 4)
		{
			Work.partydata[d[p] + d[p + 1] * 256] = d[p + 2] + d[p + 3] * 256;
		}
		// Next comes a count byte and 10-byte member records: the person number as two bytes, then
		// eight equipment bytes. The equipment goes into the member _npc_set just appended, at
		// index party_number - 1.
		for (n = d[p++]; n > 0; n--, p += 10)
		{
			// menu_io is used here as the argument channel for _npc_set, so its earlier contents
			// are overwritten.
			menu_io[0] = d[p];
			menu_io[1] = d[p + 1];
			_npc_set();
			for (i = 0; i < 8; i++)
			{
				Work.memberdata[Work.partydata[Work.PARTY_party_number] - 1][Work.MEMBER_weapon0 + i] = d[p + 2 + i];
			}
		}
	}

	/// <summary>
	/// menu_io[0] + menu_io[1] * 256 の人 (0x8000 は皇帝) を仲間の最後に加える。
	/// 技能レベルはパーティのレベル、HP/LP/WP/JP は表の最大値で満タン、装備はなし。
	/// </summary>
	public void _npc_set()
	{
		// The current count is the new member's index; it is raised only after npc_set fills that
		// member.
		npc_set(Work.partydata[Work.PARTY_party_number], menu_io[0] + menu_io[1] * 256);
		Work.partydata[Work.PARTY_party_number]++;
	}

	// 仲間 id を人 value の新しい仲間にする
	private static void npc_set(int id, int value)
	{
		int i;
		int[] w = Work.memberdata[id];
		System.Array.Clear(w, 0, Work.MEMBER_MAX);
		for (i = 0; i < 11; i++)
		{
			w[Work.MEMBER_slash_lev + i] = Work.partydata[Work.PARTY_p_slash_lev + i];
		}
		// Marks every cell from MEMBER_waza_equip through the eight equipment cells as empty
		// (0xFF). This covers the technique, spell and equipment slots read elsewhere.
		for (i = Work.MEMBER_waza_equip; i < Work.MEMBER_weapon0 + 8; i++)
		{
			w[i] = 0xFF;
		}
		npc_data_set(id, value);
		// Each current value starts equal to its maximum from the person table: byte 6 for HP, 4
		// for LP, 7 for WP and 8 for JP.
		w[Work.MEMBER_hp] = w[Work.MEMBER_hp_max] = npc_value(value, 6);
		w[Work.MEMBER_lp] = w[Work.MEMBER_lp_max] = npc_value(value, 4);
		w[Work.MEMBER_wp] = w[Work.MEMBER_wp_max] = npc_value(value, 7);
		w[Work.MEMBER_jp] = w[Work.MEMBER_jp_max] = npc_value(value, 8);
	}

	// 武器ごとのレベル (35〜48: 剣 大剣 斧 棍棒 槍 小剣 弓 体術 火 水 風 土 天 冥) の元になる技能 (24〜34)
	private static readonly int[] weapon_lev = { 24, 24, 24, 25, 26, 26, 27, 28, 29, 30, 31, 32, 33, 34 };

	/// <summary>
	/// 仲間 id に人 value の表の値を読み (RSDebug.npc_data_set)、セーブされない今の値も合わせる:
	/// 武器ごとのレベルは斬・打・突・射…の技能から、今の能力 (97〜102) は素の能力 (128〜133)。
	/// </summary>
	private static void npc_data_set(int id, int value)
	{
		RSDebug.npc_data_set(id, value);
		int[] w = Work.memberdata[id];
		for (int i = 0; i < weapon_lev.Length; i++)
		{
			w[Work.MEMBER_sword + i] = w[weapon_lev[i]];
		}
		for (int i = 0; i < 6; i++)
		{
			w[Work.MEMBER_str_now + i] = w[Work.MEMBER_strength_a + i];
		}
	}

	// 人 value の表の i バイト目 (4 LP, 6 HP, 7 WP, 8 JP の最大値)。0〜255 は npc_data (10 バイト),
	// 256〜287 は snpc_data (43 バイト), 288〜 は new_npc_data (10 バイト)
	private static int npc_value(int value, int i)
	{
		// With value 0x8101, no is 257, so the result is snpc_data[1 * 43 + i]. With value 300 it
		// is new_npc_data[12 * 10 + i].
		int no = value & 0x7FFF;
		if (no >= 288) return Data.new_npc_data[(no - 288) * 10 + i];
		if (no >= 256) return Data.snpc_data[(no - 256) * 43 + i];
		return Data.npc_data[no * 10 + i];
	}

	// 人 value のクラス: RSDebug.npc_data_set が w[2] に置く値 (256〜287 は下位バイト + 32)
	private static int class_of(int value)
	{
		// For 0x8000 | 260 the low byte is 4, so the class is 36. Other people go through
		// Data.get_obj_number with a one-element array.
		int no = value & 0x7FFF;
		if (no >= 256 && no < 288) return (value & 0xFF) + 32;
		return Data.get_obj_number(new int[] { value });
	}

	/// <summary>
	/// LP が 0 の仲間を抜いて詰める。先頭 (皇帝) は残す。
	/// </summary>
	public void _dead_work_pless()
	{
		// Compacts in place while keeping order; index 0 stays even at LP 0. Members with LP 5, 0
		// and 3 become two members, the old 0 and 2. Array.Copy moves contents between the
		// existing arrays, and the freed tail arrays are cleared.
		int n = Work.partydata[Work.PARTY_party_number];
		int j = 0;
		for (int i = 0; i < n; i++)
		{
			if (i > 0 && Work.memberdata[i][Work.MEMBER_lp] == 0) continue;
			if (i != j) System.Array.Copy(Work.memberdata[i], Work.memberdata[j], Work.MEMBER_MAX);
			j++;
		}
		for (int i = j; i < n; i++)
		{
			System.Array.Clear(Work.memberdata[i], 0, Work.MEMBER_MAX);
		}
		Work.partydata[Work.PARTY_party_number] = j;
	}

	/// <summary>
	/// 持ち物か装備に mwk1 のアイテムがあれば 1 (RecordAssist.ItemCheck)。
	/// </summary>
	public int item_have_chk()
	{
		// Returns 1 or 0 so the caller can test it like the other int results.
		return RecordAssist.ItemCheck(mwk1) ? 1 : 0;
	}

	// 3: プレイ時間を 1 フレーム進める。[1562] 時 (99 まで), [1563] 分, [1564] 秒, [1565] フレーム
	private static void time_tick()
	{
		// One second is 1000 / Sys.frametime frames, using integer division; if frametime were 20,
		// fifty calls make one second.
		int[] p = Work.partydata;
		if (++p[Work.PARTY_time + 3] < 1000 / Sys.frametime) return;
		p[Work.PARTY_time + 3] = 0;
		if (++p[Work.PARTY_time + 2] < 60) return;
		p[Work.PARTY_time + 2] = 0;
		if (++p[Work.PARTY_time + 1] < 60) return;
		// At 99 hours the minutes are held at 59, so the clock stays at 99:59 while the seconds
		// keep cycling.
		if (p[Work.PARTY_time] == 99)
		{
			p[Work.PARTY_time + 1] = 59;
			return;
		}
		p[Work.PARTY_time + 1] = 0;
		p[Work.PARTY_time]++;
	}

	// 6: 仲間 a と b を入れ替える
	private static void narabikae(int a, int b)
	{
		// Swaps the array references, so the two members trade whole records, equipment included.
		int[] t = Work.memberdata[a];
		Work.memberdata[a] = Work.memberdata[b];
		Work.memberdata[b] = t;
	}

	// menu_io[0] が仲間 i を指すか (1 から数える, 0 は全員)
	private bool chosen(int i)
	{
		// menu_io[0] counts from 1: a value of 2 picks member index 1, and 0 picks every member.
		return menu_io[0] == 0 || menu_io[0] == i + 1;
	}

	// 7〜10: 選ばれた仲間の値 now を最大値 max にする
	private void full(int now, int max)
	{
		for (int i = 0; i < Work.partydata[Work.PARTY_party_number]; i++)
		{
			if (chosen(i)) Work.memberdata[i][now] = Work.memberdata[i][max];
		}
	}

	// 12: 全員の装備を外して倉庫へ
	private static void eq_item_off()
	{
		// Each equipped id adds one to that item's storage count, and the cell is marked empty;
		// cells already 0xFF are skipped.
		for (int n = 0; n < Work.partydata[Work.PARTY_party_number]; n++)
		{
			for (int i = Work.MEMBER_weapon0; i < Work.MEMBER_weapon0 + 8; i++)
			{
				if (Work.memberdata[n][i] == 0xFF) continue;
				Work.partydata[Work.PARTY_stock_item + Work.memberdata[n][i]]++;
				Work.memberdata[n][i] = 0xFF;
			}
		}
	}

	// 15: 全員の LP を 1 減らす
	private static void lp_1_dec()
	{
		for (int i = 0; i < Work.partydata[Work.PARTY_party_number]; i++)
		{
			// Members at LP 0 stay at 0.
			if (Work.memberdata[i][Work.MEMBER_lp] > 0) Work.memberdata[i][Work.MEMBER_lp]--;
		}
	}

	// 16: 選ばれた仲間の LP 最大値を 1 上げ、LP も 1 足す
	private void lp_item_max()
	{
		for (int i = 0; i < Work.partydata[Work.PARTY_party_number]; i++)
		{
			if (!chosen(i)) continue;
			// LP max and LP both go up by one, so the gap between them stays the same.
			Work.memberdata[i][Work.MEMBER_lp_max]++;
			Work.memberdata[i][Work.MEMBER_lp]++;
		}
	}

	// 20/21: menu_io[0] + menu_io[1] * 256 の人の技 (61〜) か術 (69〜) の 8 枠の空き (0xFF) を詰める
	private void tumeru(int adr)
	{
		// People are matched on the low 15 bits, so the emperor flag does not matter. The
		// compaction keeps order: 3, FF, 7, FF... becomes 3, 7, FF, FF...
		int no = menu_io[0] + menu_io[1] * 256;
		for (int n = 0; n < Work.partydata[Work.PARTY_party_number]; n++)
		{
			int[] w = Work.memberdata[n];
			if ((w[Work.MEMBER_number] & 0x7FFF) != (no & 0x7FFF)) continue;
			int j = adr;
			for (int i = adr; i < adr + 8; i++)
			{
				if (w[i] != 0xFF) w[j++] = w[i];
			}
			while (j < adr + 8) w[j++] = 0xFF;
		}
	}

	// 24: 持ち物を全部倉庫へ
	private static void party_item_off()
	{
		// The slot's whole count is added to storage, then the slot is reset to the empty pair
		// (0xFF, 0).
		for (int i = 0; i < 32; i++)
		{
			int id = Work.partydata[Work.PARTY_party_item + i * 2];
			if (id == 0xFF) continue;
			Work.partydata[Work.PARTY_stock_item + id] += Work.partydata[Work.PARTY_party_item + i * 2 + 1];
			Work.partydata[Work.PARTY_party_item + i * 2] = 0xFF;
			Work.partydata[Work.PARTY_party_item + i * 2 + 1] = 0;
		}
	}

	// 41: 裏の技・見切り (321〜, 353〜) を表 (257〜, 289〜) に移す
	private static void waza_out2in()
	{
		// ORs all 64 flag bytes into the main set and then clears the other set, so known flags
		// are never lost.
		for (int i = 0; i < 64; i++)
		{
			Work.partydata[Work.PARTY_waza_flag + i] |= Work.partydata[Work.PARTY_r_waza_flag + i];
			Work.partydata[Work.PARTY_r_waza_flag + i] = 0;
		}
	}

	// 42: 全員の LP 最大値を人の表から読み直し、LP をそれ以下にする
	private static void all_lp_recal()
	{
		// npc_data_set reloads the derived values first. LP is then lowered only if it is above
		// the new maximum.
		for (int i = 0; i < Work.partydata[Work.PARTY_party_number]; i++)
		{
			int[] w = Work.memberdata[i];
			npc_data_set(i, w[Work.MEMBER_number]);
			w[Work.MEMBER_lp_max] = npc_value(w[Work.MEMBER_number], 4);
			if (w[Work.MEMBER_lp] > w[Work.MEMBER_lp_max]) w[Work.MEMBER_lp] = w[Work.MEMBER_lp_max];
		}
	}

	//------------------------------------------------------------
	// セーブ・ロード
	//------------------------------------------------------------

	/// <summary>
	/// スロットが読めるか: 印 0x38 と、33636 に 2530 バイトを足した和 (下位 16 ビット)。
	/// </summary>
	private static bool slot_ok(byte[] buf, int ofs)
	{
		// A slot holds 2530 data bytes, then the 0x38 mark at +2530 and the 16-bit sum, low byte
		// first, at +2531. If the data bytes add up to 1000, the stored sum must be 34636, that is
		// 0x4C then 0x87. The & 0xFFFF lets larger sums wrap.
		int sum = 33636;
		for (int i = 0; i < 2530; i++)
		{
			sum += buf[ofs + i];
		}
		return buf[ofs + 2530] == 0x38 && (sum & 0xFFFF) == buf[ofs + 2531] + buf[ofs + 2532] * 256;
	}

	/// <summary>
	/// セーブ no (0〜3) に今の Work を書く。AutoSave.save で autodata に詰めてからスロットへ写すので、
	/// オートセーブも同じ内容になる。
	/// </summary>
	private static void save(int no)
	{
		// autodata is filled first, then its slot body (from index 1) is copied to 1 + no *
		// SAVE_max. Slot 2, for example, starts at 1 + 2 * SAVE_max. savedata[0] records the slot
		// number, and the whole buffer is written.
		AutoSave.save();
		System.Array.Copy(Work.autodata, 1, Work.savedata, 1 + no * Work.SAVE_max, Work.SAVE_max);
		Work.savedata[0] = (byte)no;
		Sys.writeScratchpad(0, 0, Work.savedata, Work.savedata.Length);
	}

	/// <summary>
	/// AutoSave.save の逆: buf の ofs からのスロットを Work に戻す。セーブされない値 (能力など) は
	/// 人の表から読み直し、HP は最大値にする。
	/// </summary>
	private static void load(byte[] buf, int ofs)
	{
		// Only the first party_number members get their derived values reloaded and their HP
		// refilled.
		unpack(buf, ofs, Work.memberdata, Work.partydata);
		for (int i = 0; i < Work.partydata[Work.PARTY_party_number]; i++)
		{
			int[] w = Work.memberdata[i];
			npc_data_set(i, w[Work.MEMBER_number]);
			w[Work.MEMBER_hp] = w[Work.MEMBER_hp_max];
		}
	}

	/// <summary>
	/// Six member blocks are read back to back, each starting where the previous one ended, and the
	/// party block follows the last of them. member[0] receives the cell that the party table
	/// stores for the leader.
	/// </summary>
	private static void unpack(byte[] buf, int ofs, int[][] member, int[] party)
	{
		for (int per = 0; per < 6; per++)
		{
			System.Array.Clear(member[per], 0, Work.MEMBER_MAX);
			ofs = unpack_table(AutoSave.save_adr_table1, buf, ofs, member[per], null);
		}
		System.Array.Clear(party, 0, party.Length);
		unpack_table(AutoSave.save_adr_table2, buf, ofs, party, member[0]);
		foreach (int a in word_cell)
		{
			party[a] += party[a + 1] * 256;
			party[a + 1] = 0;
		}
	}

	// 表の組 (種類, バイト数, 位置): 種類 1 は 1 バイトずつ、それ以外はバイト数分で 1 つの値 (下位から)。
	// パーティの 0x88 は先頭の仲間の値。
	private static int unpack_table(int[] tbl, byte[] buf, int ofs, int[] dst, int[] leader)
	{
		// The table is (kind, length, address) triples and ends at the first triple with length 0.
		// A multi-byte value is read low byte first: length 2 with bytes 0x2C 0x01 stores 300.
		for (int t = 0; tbl[t + 1] != 0; t += 3)
		{
			int len = tbl[t + 1];
			int adr = tbl[t + 2];
			if (leader != null && adr == 0x88)
			{
				leader[adr] = buf[ofs++];
			}
			else if (tbl[t] == 1)
			{
				for (int i = 0; i < len; i++)
				{
					dst[adr + i] = buf[ofs++];
				}
			}
			else
			{
				int v = 0;
				for (int i = 0; i < len; i++)
				{
					v |= buf[ofs++] << (i * 8);
				}
				dst[adr] = v;
			}
		}
		return ofs;
	}

	// スロット no (0〜3, 4 はオートセーブ) の見出し。読めなければ選べない。
	private void slot_row(int row, int no)
	{
		// The autosave slot starts at autodata[1]; saved slot no starts at 1 + no * SAVE_max in
		// savedata.
		byte[] buf = (no == 4) ? Work.autodata : Work.savedata;
		int ofs = (no == 4) ? 1 : 1 + no * Work.SAVE_max;
		string head = (no == 4) ? msg(312) : msg(309) + " " + (no + 1);
		row_ok[row] = slot_ok(buf, ofs);
		if (!row_ok[row])
		{
			// 印がなければ空き、印があって和が合わなければ壊れている
			rows[row] = head + "  " + msg(buf[ofs + 2530] == 0x38 ? 313 : 310);
			return;
		}
		// Unpacks into the scratch arrays, so Work is not touched. The map number keeps its low 9
		// bits, and the slot number is passed to GetFloorInfoSave along with it.
		unpack(buf, ofs, tmp_member, tmp_party);
		BgMap.FloorInfo floor = BgMap.GetFloorInfoSave(tmp_party[Work.PARTY_hero_map] & 0x1FF, no);
		rows[row] = head + "  " + member_name(tmp_member[0]) + "  " + MsgDataManager.GetMenuMsg(1, floor.name_id)
			+ "  " + play_time(tmp_party);
	}

	private static string play_time(int[] p)
	{
		// Hours and minutes, each as two digits; hours stop at 99, so they fit.
		return p[Work.PARTY_time].ToString("00") + ":" + p[Work.PARTY_time + 1].ToString("00");
	}

	//------------------------------------------------------------
	// 店・倉庫・道場・皇帝継承・エンディング
	//------------------------------------------------------------

	// 持ち物の枠 slot から 1 つ減らす。空いた枠は後ろを詰める (数 0 の枠で探すのを止めるため)
	private static void bag_remove(int slot)
	{
		// Returns while the count is still above 0. Otherwise every later pair moves down one and
		// the last slot becomes empty: removing A(1) from A(1), B(2) leaves B(2) in slot 0.
		if (--Work.partydata[Work.PARTY_party_item + slot * 2 + 1] > 0) return;
		for (int i = slot; i < 31; i++)
		{
			Work.partydata[Work.PARTY_party_item + i * 2] = Work.partydata[Work.PARTY_party_item + i * 2 + 2];
			Work.partydata[Work.PARTY_party_item + i * 2 + 1] = Work.partydata[Work.PARTY_party_item + i * 2 + 3];
		}
		Work.partydata[Work.PARTY_party_item + 31 * 2] = 0xFF;
		Work.partydata[Work.PARTY_party_item + 31 * 2 + 1] = 0;
	}

	// item_value: アイテムごとの 16 ビットの値段
	private static int price(int id)
	{
		// Low byte first: 0xF4 0x01 is 500.
		return Data.item_value[id * 2] + Data.item_value[id * 2 + 1] * 256;
	}

	// 17: 店 shop の品を 1 つ買う。お金が足りないか持ちきれなければ買えない
	private void buy(int id)
	{
		// Money is checked first, and it is deducted only when get_item_add returns 1; a failed
		// add leaves the money unchanged.
		if (Work.partydata[Work.PARTY_party_money] < price(id)) note = msg(337);
		else if (Main.core.get_item_add(id) != 1) note = msg(338);
		else
		{
			Work.partydata[Work.PARTY_party_money] -= price(id);
			note = msg(339);
		}
	}

	// 技 t をパーティが覚えているか (partydata[257..] のビット, 上位から)
	private static bool waza_known(int t)
	{
		// Bits are read from the top of each byte down: t = 10 tests byte 1 with mask 0x20.
		return (Work.partydata[Work.PARTY_waza_flag + t / 8] & (0x80 >> (t & 7))) != 0;
	}

	// 14: 仲間 w の技の 8 枠 (61〜68) に技 t があれば外して詰め、なければ空き (0xFF) に付ける
	private void waza_set(int[] w, int t)
	{
		// Works as a toggle. If t is already in the eight cells, the later cells shift left and
		// the last one is emptied: 4, 9, 2 with 9 removed gives 4, 2, FF. Otherwise t goes into
		// the first 0xFF cell, and if there is none the note is set.
		int j = System.Array.IndexOf(w, t, Work.MEMBER_waza_equip, 8);
		if (j >= 0)
		{
			for (; j < Work.MEMBER_waza_equip + 7; j++) w[j] = w[j + 1];
			w[Work.MEMBER_waza_equip + 7] = 0xFF;
			return;
		}
		j = System.Array.IndexOf(w, 0xFF, Work.MEMBER_waza_equip, 8);
		if (j < 0) note = msg(342);
		else w[j] = t;
	}

	/// <summary>
	/// 2/13/27: 人 no が新しい皇帝として先頭の仲間になる。前の皇帝の装備は引き継ぐ。
	/// 0〜255 は partydata[697..] に皇帝になった印を付ける (Core.what_emp_flag)。皇帝 256 と女帝 257 の名前は
	/// namestr から partydata[688..695] へ (get_lastempname)。選ばれた人は menu_io[0] + menu_io[1] * 256 に返す。
	/// </summary>
	private void succeed(int no)
	{
		// npc_set clears member 0, so the eight equipment cells are copied out first and written
		// back afterwards.
		int[] w = Work.memberdata[0];
		int[] worn = new int[8];
		System.Array.Copy(w, Work.MEMBER_weapon0, worn, 0, 8);
		npc_set(0, 0x8000 | no);
		System.Array.Copy(worn, 0, w, Work.MEMBER_weapon0, 8);
		if (no < 256)
		{
			// The bits here count from the low bit (1 << (no & 7)), unlike waza_known, which
			// counts from the top bit.
			Work.partydata[Work.PARTY_emp_flag + no / 8] |= 1 << (no & 7);
		}
		else
		{
			// Eight bytes are copied from the namestr entry, which is the limit get_lastempname
			// reads.
			int adr = Data.get_nameAdd(Data.NAMESTR_NPC, no);
			for (int i = 0; i < 8; i++)
			{
				Work.partydata[Work.PARTY_last_emper_na + i] = Data.namestr[adr + i];
			}
		}
		// The chosen person is returned split into a low byte and a high byte.
		menu_io[0] = no & 0xFF;
		menu_io[1] = no >> 8;
	}

	/// <summary>
	/// 31: 歴代皇帝。1 ページ目は皇帝になった人 (partydata[697..] の印, Core.what_emp_flag) と今の皇帝 256/257、
	/// 続いて事績の枠ごと (partydata[729 + i * 4] の皇帝, Core.emp_save_work; 0 は空き) にその名前と koutei_mes[i]。
	/// 枠は 729〜792 の 16。
	/// </summary>
	private static string[] history()
	{
		// Page 1 lists every person whose emperor flag is set, and adds the current leader if that
		// number is 256 or more. Each non-zero record slot then adds a page of its own.
		System.Collections.Generic.List<string> p = new System.Collections.Generic.List<string>();
		string s = msg(347) + "\n";
		for (int i = 0; i < 256; i++)
		{
			if (Main.core.what_emp_flag(i) != 0) s += "\n" + person_name(i);
		}
		if ((Work.memberdata[0][Work.MEMBER_number] & 0x7FFF) >= 256) s += "\n" + member_name(Work.memberdata[0]);
		p.Add(s);
		for (int i = 0; i < 16; i++)
		{
			int v = Work.partydata[Work.PARTY_emp_number + i * 4];
			if (v != 0) p.Add(person_name(v) + "\n\n" + Data.koutei_mes[i]);
		}
		return p.ToArray();
	}

	//------------------------------------------------------------
	// 画面 (0 フィールドメニュー, 22 タイトル, 店などの画面)
	//------------------------------------------------------------

	private void open(int no)
	{
		// The close button is hidden on the title, heir and text pages. cancel has no case for
		// PAGE_HEIR, so a choice there can only be ended by picking a row.
		proc = 0;
		MenuBackground.SetVisible(true);
		SpriteStudioManager.m_MenuButton.IsVisibleCloseButton(no != PAGE_TITLE && no != PAGE_HEIR && no != PAGE_TEXT);
		if (win == null)
		{
			win = new Window(0);
			win.set(8, 8, 224, 224, 200, 200, 0);
			win.create(Sys.img[1], 0, 0);
		}
		set_page(no);
	}

	private void close()
	{
		// Takes down every touch rect name that make_rows can add, from menu_row_0 to menu_row_10.
		MenuBackground.SetVisible(false);
		SpriteStudioManager.m_MenuButton.IsVisibleCloseButton(false);
		SpriteStudioManager.m_MenuButton.IsVisibleLeftButton(false);
		SpriteStudioManager.m_MenuButton.IsVisibleRightButton(false);
		for (int i = 0; i < ROW_MAX; i++)
		{
			InputManager.remove_touch_rect(ROW + i);
		}
	}

	private void set_page(int no)
	{
		// Any page change resets the cursor, scroll, text page and note, so callers that want a
		// different cursor set it after this call. The left and right buttons appear only on the
		// status page.
		page = no;
		cursor = 0;
		top = 0;
		text_no = 0;
		note = string.Empty;
		SpriteStudioManager.m_MenuButton.IsVisibleLeftButton(no == PAGE_STATUS);
		SpriteStudioManager.m_MenuButton.IsVisibleRightButton(no == PAGE_STATUS);
		make_rows();
	}

	// 今のページの行を作る
	private void make_rows()
	{
		// row_cnt starts at 0, and each case adds its rows. Touch rects for all rows are added
		// once the switch is done.
		int i, n;
		row_cnt = 0;
		switch (page)
		{
			case PAGE_MAIN:
				// Four rows: the three in main_page, then the row that ends the menu.
				for (i = 0; i < 4; i++) add_row(msg(301 + i), true);
				break;
			case PAGE_PARTY:
				for (i = 0; i < Work.partydata[Work.PARTY_party_number]; i++)
				{
					int[] w = Work.memberdata[i];
					add_row(member_name(w) + "  HP " + w[Work.MEMBER_hp_max] + "  LP " + w[Work.MEMBER_lp] + "/" + w[Work.MEMBER_lp_max], true);
				}
				break;
			case PAGE_ITEM:
			case PAGE_DEPOSIT:
				// item_slot gets the numbers of the slots that are in use; only the window from
				// top to top + 7 becomes rows, and item_count keeps the full count for scrolling.
				n = 0;
				for (i = 0; i < 32; i++)
				{
					if (Work.partydata[Work.PARTY_party_item + i * 2] != 0xFF && Work.partydata[Work.PARTY_party_item + i * 2 + 1] > 0) item_slot[n++] = i;
				}
				for (i = top; i < n && i < top + ITEM_ROWS; i++)
				{
					int s = item_slot[i];
					add_row(item_name(Work.partydata[Work.PARTY_party_item + s * 2]) + "  x" + Work.partydata[Work.PARTY_party_item + s * 2 + 1], true);
				}
				if (n == 0) note = msg(308);
				item_count = n;
				break;
			case PAGE_SAVE:
				// row_ok is forced to true after slot_row, so empty or unreadable slots can still
				// be overwritten.
				for (i = 0; i < 4; i++)
				{
					slot_row(i, i);
					row_ok[i] = true;
				}
				row_cnt = 4;
				break;
			case PAGE_TITLE:
				// 読めるスロットが 1 つもなければコンティニューは選べない
				bool any = slot_ok(Work.autodata, 1);
				for (i = 0; i < 4; i++)
				{
					any |= slot_ok(Work.savedata, 1 + i * Work.SAVE_max);
				}
				add_row(msg(314), true);
				add_row(msg(315), any);
				break;
			case PAGE_LOAD:
				// Row 0 is the autosave and rows 1 to 4 are slots 0 to 3. decide reads row sel
				// from slot sel - 1, and unreadable slots stay unselectable.
				slot_row(0, 4);
				for (i = 0; i < 4; i++) slot_row(i + 1, i);
				row_cnt = 5;
				break;
			case PAGE_SHOP:
				// shop_data: 店ごとに shop_item の最初の行と行数
				item_count = Data.shop_data[shop * 2 + 1];
				for (i = 0; i < item_count; i++) item_slot[i] = Data.shop_item[Data.shop_data[shop * 2] + i];
				for (i = top; i < item_count && i < top + ITEM_ROWS; i++)
				{
					add_row(item_name(item_slot[i]) + "  " + price(item_slot[i]), true);
				}
				break;
			case PAGE_STORAGE:
				add_row(msg(332), true);
				add_row(msg(333), true);
				break;
			case PAGE_WITHDRAW:
				// 倉庫: partydata[421 + アイテム] がその数
				n = 0;
				// Scans every item id; only those with a count above 0 are listed.
				for (i = 0; i < 256; i++)
				{
					if (Work.partydata[Work.PARTY_stock_item + i] > 0) item_slot[n++] = i;
				}
				for (i = top; i < n && i < top + ITEM_ROWS; i++)
				{
					add_row(item_name(item_slot[i]) + "  x" + Work.partydata[Work.PARTY_stock_item + item_slot[i]], true);
				}
				if (n == 0) note = msg(343);
				item_count = n;
				break;
			case PAGE_DOJO:
				for (i = 0; i < Work.partydata[Work.PARTY_party_number]; i++) add_row(member_name(Work.memberdata[i]), true);
				break;
			case PAGE_WAZA:
				n = 0;
				// Lists every known technique id. A technique found among the member's eight cells
				// is marked with msg(348).
				for (i = 0; i < 256; i++)
				{
					if (waza_known(i)) item_slot[n++] = i;
				}
				for (i = top; i < n && i < top + ITEM_ROWS; i++)
				{
					bool on = System.Array.IndexOf(Work.memberdata[member], item_slot[i], Work.MEMBER_waza_equip, 8) >= 0;
					add_row(MsgDataManager.GetMenuMsg(13, item_slot[i] + 1) + (on ? "  " + msg(348) : ""), true);
				}
				if (n == 0) note = msg(344);
				item_count = n;
				break;
			case PAGE_HEIR:
				for (i = 0; i < item_count; i++)
				{
					int no = item_slot[i];
					add_row(((no == 256 || no == 257) ? msg(241 + no - 256) : person_name(no)) + "  " + GetClassName(class_of(no)), true);
				}
				break;
			case PAGE_TEXT:
				// 文のどこをタッチしても次のページ
				InputManager.add_touch_rect(X0 - 20, 30, 480, 480, ROW + 0);
				break;
			case PAGE_SOUND:
				add_row(msg(350), true);
				// Row 0 is always the start row and is not scrolled. The rows after it show
				// item_slot[top] onward, so decide takes row sel from item_slot[top + sel - 1].
				for (i = top; i < item_count && i < top + ITEM_ROWS; i++) add_row(msg(351) + " " + item_slot[i], true);
				break;
		}
		// 行のタッチ範囲 (名前ごとに 1 つ、close で外す)
		for (i = 0; i < row_cnt; i++)
		{
			InputManager.add_touch_rect(X0 - 20, 86 + i * 36, 480, 36, ROW + i);
		}
	}

	// アイテムや技を 8 行ずつずらして見るページ
	private bool paged()
	{
		// On these pages list_input moves top when the cursor goes past the first or last row.
		return page == PAGE_ITEM || page == PAGE_SHOP || page == PAGE_DEPOSIT || page == PAGE_WITHDRAW || page == PAGE_WAZA || page == PAGE_SOUND;
	}

	// 行 row のアイテム (アイテムの一覧でなければ -1)
	private int row_item(int row)
	{
		// row + top indexes item_slot. On the bag pages the entry is a slot number, so the item id
		// is read from partydata.
		switch (page)
		{
			case PAGE_ITEM:
			case PAGE_DEPOSIT:
				return Work.partydata[Work.PARTY_party_item + item_slot[top + row] * 2];
			case PAGE_SHOP:
			case PAGE_WITHDRAW:
				return item_slot[top + row];
		}
		return -1;
	}

	// 中身が変わった一覧を作り直す。最後のページが空になれば前のページへ
	private void refresh()
	{
		// If the shown window became empty, it moves back one page: taking the only item out at
		// top = 8 moves top to 0. The cursor is then clamped into the new rows.
		make_rows();
		if (row_cnt == 0 && top > 0)
		{
			top -= ITEM_ROWS;
			make_rows();
		}
		if (cursor >= row_cnt) cursor = System.Math.Max(row_cnt - 1, 0);
	}

	private void add_row(string s, bool ok)
	{
		rows[row_cnt] = s;
		row_ok[row_cnt] = ok;
		row_cnt++;
	}

	private int screen_sync()
	{
		// Input is taken only when proc is 1 and no fade is running. The exit waits for the
		// fade-out to finish, and draw still runs during both fades.
		if (proc == 0)
		{
			Sys.setFade(-250);
			proc = 1;
		}
		else if (proc == 1 && !Sys.fadeflg)
		{
			if (page == PAGE_STATUS) status_input();
			else if (page == PAGE_TEXT) text_input();
			else
			{
				int sel = list_input();
				if (sel == -2) cancel();
				else if (sel >= 0) decide(sel);
			}
		}
		else if (proc == 2 && !Sys.fadeflg)
		{
			close();
			proc = -1;
			return 0;
		}
		draw();
		return 1;
	}

	private void end()
	{
		proc = 2;
		Sys.setFade(250);
	}

	// 一覧の入力。決定した行, -1 なし, -2 キャンセル
	private int list_input()
	{
		// A touch on a row picks that row directly. Cancel and the close button win over keys, and
		// an empty list accepts only those.
		string btn = InputManager.get_button_name_touch_up(0);
		int key = InputManager.GetMenuInput(false);
		if (btn.StartsWith(ROW))
		{
			// The suffix after the prefix is the row number.
			int i = int.Parse(btn.Substring(ROW.Length));
			if (i < row_cnt)
			{
				cursor = i;
				return i;
			}
		}
		if (key == KEY_CANCEL || btn == MENU_BUTTON_ID.menu_close.ToString()) return -2;
		if (row_cnt == 0) return -1;
		if (key == KEY_OK) return cursor;
		if (key == KEY_UP) cursor--;
		if (key == KEY_DOWN) cursor++;
		if (key == KEY_UP || key == KEY_DOWN) Sound.setSe(212, 10);
		// アイテムは 8 行ずつずらして見る
		if (paged() && (cursor < 0 || cursor >= row_cnt))
		{
			int t = top + (cursor < 0 ? -ITEM_ROWS : ITEM_ROWS);
			if (t >= 0 && t < item_count)
			{
				top = t;
				make_rows();
				cursor = (cursor < 0) ? row_cnt - 1 : 0;
				return -1;
			}
		}
		// Wraps the cursor: -1 with four rows becomes 3, and 4 becomes 0.
		cursor = (cursor + row_cnt) % row_cnt;
		return -1;
	}

	private void status_input()
	{
		string btn = InputManager.get_button_name_touch_up(0);
		int key = InputManager.GetMenuInput(false);
		// Left and right cycle through the members: with three, left from 0 gives 2. Cancel
		// returns to the party list with the cursor on the member just viewed.
		int n = Work.partydata[Work.PARTY_party_number];
		if (key == KEY_CANCEL || btn == MENU_BUTTON_ID.menu_close.ToString())
		{
			set_page(PAGE_PARTY);
			cursor = member;
		}
		else if (key == KEY_LEFT || btn == MENU_BUTTON_ID.menu_chara_kirikae_left.ToString()) member = (member + n - 1) % n;
		else if (key == KEY_RIGHT || btn == MENU_BUTTON_ID.menu_chara_kirikae_right.ToString()) member = (member + 1) % n;
	}

	// エンディングの文: 決定・キャンセル・タッチで次のページ、最後のページの次で終わる
	private void text_input()
	{
		string btn = InputManager.get_button_name_touch_up(0);
		int key = InputManager.GetMenuInput(false);
		// Any other input leaves the page shown.
		if (key != KEY_OK && key != KEY_CANCEL && btn != ROW + 0) return;
		if (text_no + 1 < text.Length) text_no++;
		else end();
	}

	private void decide(int sel)
	{
		// A row that cannot be chosen only sets the note, and no sound plays.
		if (!row_ok[sel])
		{
			note = msg(317);
			return;
		}
		Sound.setSe(213, 10);
		switch (page)
		{
			case PAGE_MAIN:
				if (sel < main_page.Length) set_page(main_page[sel]);
				else end();
				break;
			case PAGE_PARTY:
				member = sel;
				set_page(PAGE_STATUS);
				break;
			case PAGE_SAVE:
				// The rows are rebuilt so the slot headings show what was just written.
				save(sel);
				make_rows();
				note = msg(311);
				break;
			case PAGE_TITLE:
				// A new game resets Work and returns 0; the continue row opens the load page.
				if (sel == 0)
				{
					roma2_work_init();
					menu_io[0] = 0;
					end();
				}
				else set_page(PAGE_LOAD);
				break;
			case PAGE_LOAD:
				// load replaces Work, and the screen then ends with menu_io[0] = 1.
				if (sel == 0) load(Work.autodata, 1);
				else load(Work.savedata, 1 + (sel - 1) * Work.SAVE_max);
				menu_io[0] = 1;
				end();
				break;
			case PAGE_SHOP:
				buy(item_slot[top + sel]);
				break;
			case PAGE_STORAGE:
				// Row 0 opens deposit and row 1 opens withdraw.
				set_page(PAGE_DEPOSIT + sel);
				break;
			case PAGE_DEPOSIT:
				// The item id is read before bag_remove, because emptying a slot shifts the later
				// slots.
				Work.partydata[Work.PARTY_stock_item + row_item(sel)]++;
				bag_remove(item_slot[top + sel]);
				refresh();
				note = msg(340);
				break;
			case PAGE_WITHDRAW:
				// The storage count goes down only when get_item_add returns 1.
				int id = item_slot[top + sel];
				if (Main.core.get_item_add(id) == 1)
				{
					Work.partydata[Work.PARTY_stock_item + id]--;
					refresh();
					note = msg(341);
				}
				else note = msg(338);
				break;
			case PAGE_DOJO:
				member = sel;
				set_page(PAGE_WAZA);
				break;
			case PAGE_WAZA:
				waza_set(Work.memberdata[member], item_slot[top + sel]);
				make_rows();
				break;
			case PAGE_HEIR:
				succeed(item_slot[sel]);
				end();
				break;
			case PAGE_SOUND:
				// 0 行目はゲームスタート (新しいパーティでオープニングデモ, 終わりにオートセーブ), ほかはその曲
				if (sel == 0)
				{
					roma2_work_init();
					menu_io[0] = 0;
					end();
				}
				else Sound.setBgm(item_slot[top + sel - 1]);
				break;
		}
	}

	private void cancel()
	{
		// Pages not listed here, such as the heir page, ignore cancel; the status and text pages
		// take cancel in their own input handlers.
		switch (page)
		{
			case PAGE_MAIN:
			case PAGE_SHOP:
			case PAGE_STORAGE:
			case PAGE_DOJO:
				end();
				break;
			case PAGE_DEPOSIT:
			case PAGE_WITHDRAW:
				// Deposit returns to storage row 0 and withdraw to row 1.
				int back_row = page - PAGE_DEPOSIT;
				set_page(PAGE_STORAGE);
				cursor = back_row;
				break;
			case PAGE_WAZA:
				set_page(PAGE_DOJO);
				cursor = member;
				break;
			case PAGE_TITLE:
				// タイトルの前の画面へ
				menu_io[0] = 2;
				end();
				break;
			case PAGE_SOUND:
				menu_io[0] = 1;
				end();
				break;
			case PAGE_LOAD:
				set_page(PAGE_TITLE);
				// Returns to the title with the cursor on the continue row.
				cursor = 1;
				break;
			case PAGE_PARTY:
			case PAGE_ITEM:
			case PAGE_SAVE:
				int back = page;
				set_page(PAGE_MAIN);
				// Puts the cursor back on the main row that opened the page being left.
				cursor = System.Array.IndexOf(main_page, back);
				break;
		}
	}

	//------------------------------------------------------------
	// 描画
	//------------------------------------------------------------

	private static void put(string s, int x, int y, Color32 col)
	{
		GS.DrawString(s, x, y, GS.PRIORITY_TEXT, col, GS.FontEffect.SHADOW);
	}

	private void draw()
	{
		int i, y;
		// Drawn in order: window, heading, the page body, then the rows. The note is drawn last.
		win.draw();
		if (page_head[page] != 0) put(msg(page_head[page]), X0, 30, COL_TEXT);
		if (page == PAGE_STATUS)
		{
			draw_status(Work.memberdata[member]);
		}
		if (page == PAGE_TEXT)
		{
			put(text[text_no], X0, 86, COL_TEXT);
		}
		if (page == PAGE_WAZA) put(member_name(Work.memberdata[member]), X0 + 240, 30, COL_TEXT);
		for (i = 0; i < row_cnt; i++)
		{
			y = 86 + i * 36;
			int id = row_item(i);
			if (id >= 0)
			{
				// Only item-list rows get an icon; row_item returns -1 on every other page.
				MenuIcon.Draw(Data.item_menu_data[id], X0 - 40, y);
			}
			// A row that cannot be chosen is grey even when the cursor is on it.
			put((i == cursor ? "> " : "  ") + rows[i], X0, y, !row_ok[i] ? COL_OFF : (i == cursor) ? COL_CURSOR : COL_TEXT);
		}
		if (page == PAGE_MAIN)
		{
			put(msg(305) + " " + Work.partydata[Work.PARTY_party_money] + "   " + msg(306) + " " + play_time(Work.partydata), X0, 400, COL_TEXT);
			put(MsgDataManager.GetMenuMsg(1, BgMap.GetFloorInfo(Work.partydata[Work.PARTY_hero_map] & 0x1FF).name_id), X0, 436, COL_TEXT);
		}
		// The description of the item under the cursor uses the same line as the main page's money
		// line; row_item is -1 on the main page, so the two never overlap.
		if (row_cnt > 0 && row_item(cursor) >= 0)
		{
			put(item_text(row_item(cursor)), X0, 400, COL_TEXT);
		}
		if (page == PAGE_SHOP)
		{
			put(msg(305) + " " + Work.partydata[Work.PARTY_party_money], X0, 436, COL_TEXT);
		}
		// Drawn every frame; when there is no message the note is an empty string.
		put(note, X0, 470, COL_CURSOR);
	}

	// ステータス: 名前とクラス, HP/LP/WP/JP, 能力, 装備
	private void draw_status(int[] w)
	{
		// Equipment cells that are 0xFF are skipped. The class comes from MEMBER_obj_number, and
		// base ability cells 128, 129, 131 and 133 are shown under labels msg(321) to msg(324).
		string eq = string.Empty;
		for (int i = Work.MEMBER_weapon0; i < Work.MEMBER_weapon0 + 8; i++)
		{
			if (w[i] != 0xFF) eq += item_name(w[i]) + " ";
		}
		string[] line = {
			member_name(w) + "  " + GetClassName(w[Work.MEMBER_obj_number]),
			"HP " + w[Work.MEMBER_hp] + "/" + w[Work.MEMBER_hp_max] + "  LP " + w[Work.MEMBER_lp] + "/" + w[Work.MEMBER_lp_max],
			"WP " + w[Work.MEMBER_wp] + "/" + w[Work.MEMBER_wp_max] + "  JP " + w[Work.MEMBER_jp] + "/" + w[Work.MEMBER_jp_max],
			msg(321) + " " + w[128] + "  " + msg(322) + " " + w[129] + "  " + msg(323) + " " + w[131] + "  " + msg(324) + " " + w[133],
			msg(325) + " " + eq,
		};
		for (int i = 0; i < line.Length; i++)
		{
			put(line[i], X0, 86 + i * 36, COL_TEXT);
		}
	}
}
