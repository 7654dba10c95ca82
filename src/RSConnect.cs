/*
 * Runs a frame-polled state machine that loads, writes or removes three resource blobs, either
 * from local files or over HTTP in chunks, and shows modal message windows that take over the two
 * soft-key labels. The caller polls update() each frame. It dispatches on updateType and, once a
 * handler returns _SUCCESS or _FAULT, clears the type and window state and restores the labels
 * saved by setWindowType. draw() renders either the open window or a progress bar that eases
 * toward drawMax, which updateResource raises as each blob finishes. StreamRequest carries one I/O
 * operation's path and buffer slice. Scratchpad bytes 0–3 hold a checksum, resource id and
 * presence flag checked by checkData, and bytes 4–11 hold the counters handled by loadContents and
 * save.
 */
using System;
using UnityEngine;

/**
 * 通信を行
 */
public class RSConnect  {

	/// <summary>
	/// Written to scratchpad byte 2 after a successful write; checkData compares against it and
	/// shows the version-up prompt on a mismatch.
	/// </summary>
	private const byte RESOURCEID = 4;
	private const string APP_VER = "101";

	public const bool CONTENTS_CONNECT_ANNOUNCE = false;
	/// <summary>
	/// Characters per window row in putWindowStr and the horizontal grid step in setInstantWindow;
	/// putWindowStr_sub separately uses 14 pixels per character.
	/// </summary>
	public const int WINDOW_WIDTH = 14;
	
	//----------- 定数
	// 通信タイプ
	public  const int TYPE_NON				= -1;	// 通信なし
	public  const int TYPE_READ				= 1;	// リソースの読み込み
	public  const int TYPE_WRITE			= 2;	// リソースの書き込み
	public  const int TYPE_REMOVE			= 3;	// リソースの削除
	public  const int TYPE_SAVE_UL			= 4;	// サーバーにセーブ（アップデート）
	public  const int TYPE_SAVE_DL			= 5;	// サーバーからセーブ（ダウンロード）
	public  const int TYPE_SAVE_DL_WRITE	= 6;	// サーバーからセーブ（ダウンロード書込み）
	public  const int TYPE_CONTENTS			= 7;	// コンテンツの購入状況確認
	public  const int TYPE_WEBTO			= 10;	// webを起動用
	public  const int TYPE_VERSIONUP		= 11;	// バージョンアップ

	/// <summary>
	/// Results of update(): _UPDATE means keep polling, _SUCCESS and _FAULT end the operation and
	/// reset state, and _WINDOW means a window is waiting for a key.
	/// </summary>
	public const int _UPDATE	= 0;
	public const int _SUCCESS	= 1;
	public const int _WINDOW	= 2;
	public const int _FAULT		= -1;

	//------------ ウィンドウ用状態
	private const int WND_NON		= -1;	// ウィンドウなし
	private const int WND_OK		=  1;	// ボタン1つ
	private const int WND_YESNO		=  2;	// ボタン2つ
	private const int WND_END		=  3;	// endラベル

	//-------------
	private const int SEQUENCE_WINDOW_WAIT	= 100;
	private const int SEQUENCE_ERROR		= 101;
	
	//------------ ウィンドウ用メッセージ番号
	private const int MSGID_NON				= -1;	// メッセージなし
	private const int MSGID_STRING			= -2;	// 生メッセージ文字列
	private const int MSGID_VERSIONUP		=  1;	// バージョンアップメッセージ
	private const int MSGID_NOFILE			=  2;	// ファイルがないメッセージ
	private const int MSGID_WRITE_COMPLETE	=  3;	// 書込み完了メッセージ
	private const int MSGID_WRITE_ERROR		=  4;	// 書込み失敗メッセージ
	private const int MSGID_REMOVE_COMPLETE	=  5;	// 削除完了メッセージ
	private const int MSGID_REMOVE_ERROR	=  6;	// 削除失敗メッセージ
	private const int MSGID_SDREAD_ERROR		=  7;	// SDデータ取得失敗のメッセージ
	private const int MSGID_DOWNLOAD_ERROR	=  8;	// ダウンロード失敗のメッセージ
	private const int MSGID_COMMON1			=  9;	// 共通メッセージ
	private const int MSGID_COMMON2			= 10;	// 共通メッセージ
	private const int MSGID_COMMON3			= 11;	// 共通メッセージ
	private const int MSGID_SAVE_UL			= 12;	// サーバーにアップロードするメッセージ
	private const int MSGID_SAVE_DL			= 13;	// サーバーからダウンロードするメッセージ
	private const int MSGID_SAVE_UL_SUCCESS	= 14;	// サーバーにアップロードしましたのメッセージ
	private const int MSGID_SAVE_DL_SUCCESS	= 15;	// サーバーからダウンロードしましたのメッセージ
	private const int MSGID_COMMON4			= 16;	// 共通メッセージ
	private const int MSGID_SAVE_ERROR		= 17;	// 暗証番号エラー

	//------------ メッセージシーケンス
	private const int MSEQUENCE_TYPE_INIT = 0;
	private const int MSEQUENCE_TYPE_REQUEST = 1;
	private const int MSEQUENCE_TYPE_RESULT = 2;
	private const int MSEQUENCE_TYPE_SUCCESS = 3;
	private const int MSEQUENCE_TYPE_MSG = 4;
	private const int MSEQUENCE_TYPE_WEBTO = 5;
	private const int MSEQUENCE_TYPE_ERORR = 6;
	private const int MSEQUENCE_TYPE_WRITE = 7;

	// ネットワークダイヤログ
	private const int NETWORKDIALOG_NON		=   0;
	private const int NETWORKDIALOG_OK		=   1;
	private const int NETWORKDIALOG_NO		=   2;
	private const int NETWORKDIALOG_BUSY	=   5;
	private const int NETWORKDIALOG_TROUBLE =   6;
	private const int NETWORKDIALOG_MAINTE	=   4;
	private const int NETWORKDIALOG_FREE	=   7;
	private const int NETWORKDIALOG_END		=   8;
	private const int NETWORKDIALOG_UID		=  10;
	private const int NETWORKDIALOG_ERROR	=  12;
	private const int NETWORKDIALOG_MES		=  20;
	private const int NETWORKDIALOG_VER		=  30;
	private const int NETWORKDIALOG_MEMBERERROR		=  40;
	private const int NETWORKDIALOG_CONNECTERROR =  13;
	private const int NETWORKDIALOG_CONNECT	 = 100;

	//-------------- updateContents用
	private const int CPROC_INIT				=   0;
	private const int CPROC_C_CHTCK 			=   5;
	private const int CPROC_C_CHECK_NO			=   6;
	private const int CPROC_C_CHECK_YES			=  10;
	private const int CPROC_C_END				=  20;
	private const int CPROC_D_CHECK				=  30;
	private const int CPROC_MBR_DRAW			=  40;
	private const int CPROC_MES_DRAW			=  50;
	private const int CPROC_E_CHECK				=  60;
	private const int CPROC_RESULT				= 100;
	private const int CPROC_R_ERORR_YES			= 101;	// 通信エラーとき「はい」
	private const int CPROC_R_ERORR_NO			= 102;	// 通信エラーとき「いいえ」
	private const int CPROC_C_ERORR				= 300;	// 認証通信時のエラー
	private const int CPROC_C_ERORR_YES			= 301;	// 認証通信時のエラーの時の「はい」
	private const int CPROC_C_ERORR_NO			= 302;	// 認証通信時のエラーの時の「いいえ」
	private const int CPROC_U_CHECK				= 400;
	private const int CPROC_U_CHECK_DRAW1		= 410;
	private const int CPROC_U_CHECK_DRAW2		= 411;
	private const int CPROC_SUCCESS				= 500;
	private const int CPROC_G_END				= 600;

	// SDカード、サーバ・ローカルから読みとりの順序
	public static string[] dataName = new string[] { "data", "map", "table"};

	//--------------　サーバーからのデータ
	public static string[] cgiName = null;

	//------------- アクセスパス
	// 共通関数cgiのパスとサーバごとの違いを吸収する役目
	// setsavedata3.cgi, getsavedata2.cgi はセーブデータの上り下りに使う。
	public static string[] cgiName_sauceUrl = new string[] {"../../server/setsavedata3.cgi", "../../server/getsavedata2.cgi", "../../server/test.cgi", "../../server/form.html","resource2/"};
	
	/// <summary>
	/// Same five slots, in the same order, as cgiName_sauceUrl, so either array can back cgiName.
	/// </summary>
	public static string[] cgiName_adfUrl = new string[] {"rsaga2/setsavedata", "rsaga2/getsavedata", "mobile/rsaga2.cgi", "mobile/servlet/Download?sid=701&comm=PAGE&uid=NULLGWDOCOMO&pid=280000", "romasaga2/resource2/"};

	
	//-------------　各データごとのデータ量
	public static int[] dataCnt = { 244387,141113,256019};
	//その他のデータ
	public byte[] mapJar;
	public byte[] tableJar;
	public bool memberFlg;
	public bool sdCardFlg;
	

	//----------- ワーク
	private int[] labeldispBuf = new int[2];
		
	/// <summary>
	/// sequence is the current blob index (or a SEQUENCE_ value) and count the chunk index within
	/// that blob.
	/// </summary>
	private int sequence;
	private int count;
	private int wndState;
	private Window window;
	private StreamRequest m_request;
	/// <summary>
	/// Scratchpad record at offset 0: bytes 0–1 hold a little-endian 16-bit checksum, byte 2 the
	/// resource id, and byte 3 is nonzero when data is stored.
	/// </summary>
	private byte[] spBuff = new byte[4];

	private int updateType;
	/// <summary>
	/// Progress on a 0..255 scale: drawMax is the target set per finished blob, and drawCount is
	/// the animated value draw() moves toward it.
	/// </summary>
	private int drawMax;
	private int drawCount;

	//updateContents用
	private int proc;
	private int[] cur_res;
	private string cur_mes;
	private int mes_res;
	private string[] mes_mes;
	private int[] cav_res;
	private string cav_mes;
	/// <summary>
	/// Eight-byte scratchpad record at offset 4: byte 0 holds flags merged into Sys.pcf, and bytes
	/// 2–3 and 4–5 hold little-endian 16-bit counters.
	/// </summary>
	private byte[] data;
	private int dialog;
	private string result;
	private int pcf_res;
	private int sv_pcf;
	private int sv_mes;
	private int sv_cav;
	public int wndProc1;
	public int wndProc2;

	//--------------------------
	/**
	 * 情報読みこみ用文字列
	 */
	public static string[] WND_STR = new string[] {
		"",	// メッセージなし
		"ＳＤカードのデータを\n更新する必要があります。",
		"ＳＤカードからゲームに必要なデータを取得できませんでした。",
		"データを\nＳＤカードに保存しました。",
		"書き込みに失敗しました。\n\nSDカードが差込まれているか\nSDカードの容量に空きがある\nか確認して下さい。",
		"データを\nＳＤカードから削除しました。",
		"データに接続できません。\n\nＳＤカードにゲームデータが\n保存されていないか、\nＳＤカードが正常に\n差し込まれていない恐れが\nあります。",
		"ＳＤカードのデータが\n正しくありません。",
		"ダウンロード中に\n問題が発生しました。\n端末の制限設定・電波状態等をご確認ください。",

		"\n※「いいえ」を選択すると\nアプリを終了します。",
		"ゲームに使用するデータを\n再ダウンロードします。\n\nよろしいですか？",
		"\n一度アプリを終了して\n次回起動時はサーバーから\nデータを取得します。",
		"アプリに保存されている\nセーブデータ＜４つすべてを\n一括＞でサーバーへアップロード\nします。\n\n現在サーバーにアップロード\nされているセーブデータは\n＜上書き＞されます。",
		"サーバーにアップロードされて\nいるセーブデータ＜４つすべてを\n一括＞でアプリに保存します。\n\n現在アプリに保存されている\nセーブデータは＜上書き＞されます。",
		"セーブデータをサーバーに\nアップロードしました。",
		"サーバーのセーブデータを\nアプリに保存しました。",
		"\nよろしいですか？",

		"アクセスできません。\n端末の制限設定・電波状態等をご確認ください。\n",
	};

	public RSConnect() {
		m_request			= new StreamRequest();
		// Only map and table get buffers of full blob size; the data blob at index 0 has none.
		mapJar 				= new byte[dataCnt[1]];
		tableJar 			= new byte[dataCnt[2]];
		cur_res				= new int[2];
		mes_mes				= new string[2];
		cav_res				= new int[2];
		data				= new byte[8];

		updateType = TYPE_NON;
		wndState = WND_NON;
		window = new Window (0);
		sdCardFlg = false;
		// Centers the window on a 240-pixel screen: size is 196, so x = (240 - 212) / 2 = 14 and
		// the width is 240 - 28 = 212.
		int size = 14 * 14;
		int x = (240 - (size + 16)) / 2;
		window.set (x, 15, 240 - x - x, 210, size + 12, 160, 0);
	}


	public bool isActive ()
	{
		if (updateType != TYPE_NON) {
			return true;
		} else {
			return false;
		}
	}


	/// <summary>
	/// Starts a request only when none is in flight; otherwise it returns _FAULT and nothing is
	/// queued.
	/// </summary>
	public int setConnectCommand( string path, int type, int param )
	{
		if ( !m_request.isActive() ) 
		{
			m_request.request( this, path, type, param );
			return _SUCCESS;
		}
		return _FAULT;
	}

	public int request( int type )
	{
		return _UPDATE;
	}

	public int update ()
	{
		if (updateType == TYPE_NON) {
			return _SUCCESS;
		}
		int ret = _UPDATE;
		// Type ranges: 1–3 go to resource I/O, 7 to contents, 4–6 to member save, and 10–11 to
		// launch.
		if (updateType >= TYPE_READ && updateType <= TYPE_REMOVE) {
			ret = updateResource ();
		} else if (updateType == TYPE_CONTENTS) {
			ret = updateContents();
		} else if (updateType >= TYPE_SAVE_UL && updateType <= TYPE_SAVE_DL_WRITE ) {
			ret = updateMember ();
		} else if (updateType == TYPE_WEBTO || updateType == TYPE_VERSIONUP) {
			ret = updateLaunch ();
		}	
		if (ret == _SUCCESS || ret == _FAULT) {
			// -1 equals both WND_NON and TYPE_NON, so isActive() turns false and draw() stops
			// drawing the window.
			wndState = -1;
			updateType = -1;
			Sys.setSoftLabel (0, labeldispBuf [0]);
			Sys.setSoftLabel (1, labeldispBuf [1]);
		}


		return ret;
	}



	public void draw( DGraphics g )
	{
		int type = updateType;
		// An open window takes priority over the progress bar.
		if (wndState != -1) {
			window.draw ();
			return;
		}
		// While a request runs, drawCount climbs 10 per frame, capped at drawMax. When idle it
		// jumps straight to drawMax, and once the two are equal nothing is drawn. Setting drawMax
		// to -1 therefore hides the bar.
		if ( m_request.isActive() )
		{
			drawCount += 10;
			if (drawCount > drawMax) {
				drawCount = drawMax;
			}
		} 
		else if (drawCount < drawMax) 
		{
			drawCount = drawMax;
		} 
		else 
		{
			return;
		}

		g.setColor(DGraphics.getColorOfRGB(10, 10, 10));
		g.fillRect(0, 100, 240, 20);
		g.setColor(DGraphics.getColorOfRGB(255, 255, 255));
		// The contents and save types return after the text, so they show no progress bar.
		switch (type) {
		case TYPE_READ:
			if (sdCardFlg) {
				g.drawString(" SDカード　読みこみ中 ", 54, 113);
			} else {
				g.drawString("　　　　通信中　　　　", 54, 113);
			}
			break;
		case TYPE_WRITE:	
			g.drawString(" SDカード　書き込み中  ", 54, 113);
			break;
		case TYPE_REMOVE:	
			g.drawString("　 SDカード　削除中　　", 54, 113);
			break;
		case TYPE_CONTENTS:
			g.drawString("　　　　認証中　　　　", 54, 113);
			return;
		case TYPE_SAVE_UL:
		case TYPE_SAVE_DL:
			g.drawString("　　　　通信中　　　　", 54, 113);
			return;
		}
		g.fillRect(19, 114, 202, 3);
		g.setColor(DGraphics.getColorOfRGB(255, 0, 0));
		// Bar width scales 0..255 to 0..200 pixels; for example, drawCount 85 (one blob of three
		// done) gives 85 * 200 / 255 = 66.
		g.fillRect(20, 115, drawCount * 200 / 255, 1);
	}


	/// <summary>
	/// Lays text onto a 14-column grid where pos is a cell index (row * 14 + column), and returns
	/// the cell after the last character drawn. Each line ends at '\n' or where it overflows the
	/// row, and the rest recurses from the start of the next row. For example, "ABC\nDE" at pos 0
	/// draws ABC in row 0, then DE from cell 14, and returns 16.
	/// </summary>
	private int putWindowStr(string str, int pos, int color) {
		int wnd_w_min = pos % RSConnect.WINDOW_WIDTH;
		int wnd_h_min = pos / RSConnect.WINDOW_WIDTH;
		int len;
		int res = 1;
		char[] no_wrap_str = new char[]{'。', '、', ' '};
		char[] col_str = new char[]{'＜' , '＞'};
		int cs = 0;

		int col_str_num = 0;
		// The '＜' and '＞' color markers take no cell, so markers found before the first newline
		// widen the allowed length. When there is no newline, len is -1 at this point and no
		// markers are counted.
		len = str.IndexOf("\n");
		for (int i = 0; i < col_str.Length; i++) {
			cs = str.IndexOf( col_str[i], cs);
			while (cs >= 0 && cs <= len) {
				col_str_num ++;
				cs = str.IndexOf( col_str[i], cs + 1);
			}
			cs = 0;
		}

		if (len == -1) {
			len = str.Length;
		}
		// Width break: with column 0 and no markers, a 20-character line is cut to 14. If
		// character 14 is '。', '、' or a space, it stays on this row. res becomes 0 so the next row
		// loses no character; otherwise res = 1 skips the newline.
		if (len > RSConnect.WINDOW_WIDTH - wnd_w_min + col_str_num) {
			len = RSConnect.WINDOW_WIDTH - wnd_w_min + col_str_num;
			for (int i = 0 ;i < no_wrap_str.Length ;i++) {
				if (str[len] == no_wrap_str[i]) {
					len++;
					break;
				}
			}
			res = 0; // 次の行に回る
		}
		if (len > 0) {
			// Converts grid cells to pixels: 14 wide and 16 high per cell. The returned color
			// carries marker state into the next row.
			color = putWindowStr_sub(str.Substring(0, len), wnd_w_min * 14, wnd_h_min * 16, color);
			pos += len;
		}
		if (len < str.Length) {
			pos = putWindowStr(str.Substring(len + res, str.Length - (len + res)), (wnd_h_min + 1) * RSConnect.WINDOW_WIDTH, color);
		}
		return pos;
	}
	
	/// <summary>
	/// Splits at the earliest marker: text before it is drawn in the current color, the marker is
	/// dropped, and the rest recurses shifted right by 14 pixels per character, in color 1 after
	/// '＜' or color 3 after '＞'. For example, "a＜bc＞d" starting in color 3 draws "a" in 3, "bc" in
	/// 1 and "d" in 3, and returns 3.
	/// </summary>
	private int putWindowStr_sub(string str, int cx, int cy, int col) {
		char[] col_str = new char[]{'＜' , '＞'};
		int nextColPos = 0;
		int i;
		int colInt = col;
		nextColPos = str.Length;
		for (int j = 0 ;j < col_str.Length ;j++) {
			i = str.IndexOf(col_str[j]);
			if (i >= 0 && i < nextColPos) {
				nextColPos = i;
				if (j == 0) colInt = 1;
				if (j == 1) colInt = 3;
			}
		}
		if (nextColPos < str.Length) {
			window.drawString(str.Substring(0, nextColPos), cx, cy, col);
			col = colInt; // 色変わり
			col = putWindowStr_sub(str.Substring(nextColPos + 1, str.Length - (nextColPos + 1)), cx + nextColPos * 14, cy, col);
		} else {
			window.drawString(str, cx, cy, col);
		}
		return col;
	}

	private void streamAction( StreamRequest sr, int nCode) 
	{
	}

	/**
	 * リソースの情報読み込み
	 * @return
	 */
	private int updateResource() {
		//-------------------- ウィンドウ表示中
		if (wndState != WND_NON) {
			// Cキーか決定キーで抜ける
			if (Sys.labeldispno[0][0] == 13) {
				// Key 21 closes the window only while the left label shows 13. Because an
				// operation is still set, the labels are blanked here, and update() restores the
				// saved ones when the operation ends.
				if (Sys.checkKey(1, 21)) {
					if (updateType == TYPE_NON) {
						setWindowType(WND_NON, -1, null);
					} else {
						Sys.setSoftLabel(0, -1);
						Sys.setSoftLabel(1, -1);
					}
					wndState = WND_NON;
				}
			}

			// Key 22 under a right label of 14 or 3 sets the global end flag. _WINDOW is returned
			// every frame until the window closes.
			if (Sys.labeldispno[0][1] == 14 || Sys.labeldispno[0][1] == 3) {
				if (Sys.checkKey(1, 22)) {
					Main.disp.end = true;
				}
			}
			return _WINDOW;
		}
		//-------------------- 通信中はアップデートしても意味がないので。
		if ( m_request.isActive() || updateType == TYPE_NON)
		{
			// Each call issues at most one chunk request; nothing advances while one is in flight.
			return _UPDATE;
		}
		// Clears the previous chunk's buffer bindings before new ones are set below.
		m_request.init ();
		//------------------ エラーか成功の待機
		if (sequence == SEQUENCE_WINDOW_WAIT) {
			// The result window was already shown, and this branch is reached only after it
			// closes. The operation then reports _SUCCESS, even after an error window.
			return _SUCCESS;
		} else if (sequence == SEQUENCE_ERROR) {
			switch (updateType) {
			case TYPE_READ:
				if (sdCardFlg) {
					// A failed storage read zeroes the scratchpad record, so the next checkData
					// treats local data as absent and reads fall back to the network.
					spBuff [0] = 0;
					spBuff [1] = 0;
					spBuff [2] = 0;
					spBuff [3] = 0;
					Sys.writeScratchpad (1, 0, spBuff, spBuff.Length);
					setWindowType (WND_END, MSGID_SDREAD_ERROR, null);
				} else {
					setWindowType (WND_END, MSGID_DOWNLOAD_ERROR, null);
				}
				break;
			case TYPE_WRITE:
				setWindowType (WND_OK, MSGID_WRITE_ERROR, null);
				break;
			case TYPE_REMOVE:
				setWindowType (WND_OK, MSGID_REMOVE_ERROR, null);
				break;
			}
			sequence = SEQUENCE_WINDOW_WAIT;
			return _UPDATE;
		}
		//-------------------- 終了時
		else if (sequence == dataName.Length) {
			switch (updateType) {
			case TYPE_READ:
				if (sdCardFlg) {
					// Compares the sum of the loaded buffers against the stored checksum. With
					// SDSUM_SKIP on platform 0 the stored value is copied in, so the check passes.
					int sum = checkSum ();
					if (Sys.SDSUM_SKIP && Sys.platform == 0) {
						sum = (spBuff [0] & 0xff) + ((spBuff [1] & 0xff) << 8);
					}
					if (sum != (spBuff [0] & 0xff) + ((spBuff [1] & 0xff) << 8)) {
						spBuff [0] = 0;
						spBuff [1] = 0;
						spBuff [2] = 0;
						spBuff [3] = 0;
						Sys.writeScratchpad (1, 0, spBuff, spBuff.Length);
						setWindowType (WND_END, MSGID_SDREAD_ERROR, null);
						sequence = SEQUENCE_WINDOW_WAIT;
						return _UPDATE;
					}
				}
				return _SUCCESS;
			case TYPE_WRITE:
				int sausum = checkSum ();
				// Stores the checksum little-endian with the resource id and presence flag; for
				// example, a sum of 0x1234 gives bytes 0x34, 0x12, 4, 1.
				spBuff [0] = (byte)(sausum & 0xff);
				spBuff [1] = (byte)((sausum >> 8) & 0xff);
				spBuff [2] = RESOURCEID;
				spBuff [3] = 1;
				Sys.writeScratchpad (1, 0, spBuff, spBuff.Length);
				setWindowType (WND_OK, MSGID_WRITE_COMPLETE, null);
				sequence = SEQUENCE_WINDOW_WAIT;
				drawMax = -1;
				break;
			case TYPE_REMOVE:
				spBuff [0] = 0;
				spBuff [1] = 0;
				spBuff [2] = 0;
				spBuff [3] = 0;
				Sys.writeScratchpad (1, 0, spBuff, spBuff.Length);
				setWindowType (WND_OK, MSGID_REMOVE_COMPLETE, null);
				sequence = SEQUENCE_WINDOW_WAIT;
				drawMax = -1;
				break;
			}
			return _UPDATE;
		}
		//--------------------- プロセス
		byte[] destArray = null;
		// Sequence 0 (the data blob) leaves destArray null, since it has no buffer.
		switch (sequence) {
		case 0:
			break;
		case 1:
			destArray = mapJar;
			break;
		case 2:
			destArray = tableJar;
			break;
		}
		int buffCnt = 0;
		int buffOfs = 0;
		int code = 0;
		string path = null;
		buffCnt = dataCnt[sequence];
		buffOfs = 0;
		path = dataName[sequence];

		switch (updateType) {
		case TYPE_READ:
			if (updateType == TYPE_READ && !sdCardFlg) {
				// Network reads fetch 102400-byte chunks into the buffer at 102400 * count, from
				// path prefix + name + count + ".bin". A storage read instead covers the whole
				// blob in one request, because buffCnt stays dataCnt[sequence].
				buffCnt = 102400;
				buffOfs = buffCnt * count;
				code = StreamRequest.TYPE_HTML_READ;
				path = Sys.cgi_path + cgiName[4] + path + count;
			} else {
				code = StreamRequest.TYPE_SD_READ;
			}
			m_request.setDestBuffer (destArray, buffOfs, buffCnt);
			break;
		case TYPE_WRITE:
			code = StreamRequest.TYPE_SD_WRITE;
			m_request.setSrcBuffer (destArray, buffOfs, buffCnt);
			break;
		case TYPE_REMOVE:
			code = StreamRequest.TYPE_SD_REMOVE;
			break;
		}
		// The param packs the blob index above the low byte and the chunk index in it; for
		// example, sequence 1, count 1 gives 257.
		setConnectCommand(path + ".bin", code, (sequence << 8) + (count & 0xff));
		count ++;
		// For the map blob (141113 bytes) over the network, count reaches 2 after two requests,
		// and 204800 >= 141113 moves to the next blob. Storage reads advance after one.
		if (count * buffCnt >= dataCnt[sequence]) {
			count = 0;
			sequence ++;
		}
		// Progress target after each blob: sequence 1 gives 85, 2 gives 170 and 3 gives 255.
		drawMax = 255 * sequence / dataName.Length;
		return _UPDATE;
	}


	/**
	 * scratchパッドにきちんとデータが入ってるか、ファイルもあるか、見る。
	 */
	public void checkData() {
		// Sets sdCardFlg optimistically and clears it on the first failed check. A zero checksum
		// or flag means no data and shows no window. A wrong resource id shows the version-up
		// yes/no window, and any missing blob file shows the missing-file window. Only when all
		// checks pass do reads come from local files.
		sdCardFlg = true;
		Sys.readScratchpad(1, 0, spBuff, spBuff.Length);
		// PCで使うとき
		if (Sys.SDSUM_SKIP && Sys.platform == 0) {
			// On platform 0 with SDSUM_SKIP, the record is forced to look valid.
			spBuff[0] = 1;
			spBuff[3] = 1;
			spBuff[2] = RESOURCEID;
		}
		// && binds tighter than ||: data counts as absent when both checksum bytes are zero, or
		// when the flag byte is zero.
		if (spBuff[0] == 0 && spBuff[1] == 0 || spBuff[3] == 0) {
				sdCardFlg = false;
			return;
		}
		if (spBuff[2] != RESOURCEID) {
			setWindowType(WND_YESNO, MSGID_VERSIONUP, null);
			sdCardFlg = false;
			return; 
		}
		RSFile f = RSFile.getInstance ();
		for (int i = 0; i < dataName.Length; i++) {
			if (!f.isFile(dataName[i] + ".bin")) {
				setWindowType(WND_YESNO, MSGID_NOFILE, null);
				sdCardFlg = false;
				return;
			}
		}
	}

	/**
	 * ちぇっくさむ
	 * @return
	 */
	public int checkSum() {
		// Sums every byte of mapJar and tableJar modulo 65536; index 0 has no buffer and is
		// skipped. C# bytes are unsigned, so bytes 200 and 100 add to 300.
		int ret = 0;
		byte[] arr = null;
		for ( int i = 0 ; i < dataName.Length ; i ++ ) 
		{
			switch (i) {
			case 0:
				break;
			case 1:
				arr = mapJar;
				break;
			case 2:
				arr = tableJar;
				break;
			}
			if (arr == null) continue;
			for (int j = 0 ; j < arr.Length ; j ++) 
			{
				ret = (ret + arr[j]) & 0xffff;
			}
		}
		return ret;
	}

	/**
	 * 情報読みこみ用ウインドウ表示
	 * int state 0:なし、1:適用あり、2:適用削除
	 * @param int msg id
	 */
	private void setWindowType( int state, int id, string str )
	{
		Debug.Log ("setWindowType::" + state + " id=" + id + " str=" + str);
		// wndState is set first, so closing with WND_NON also marks the window gone; labels are
		// restored only if they differ from the saved pair.
		wndState = state;
		//----------------- ウィンドウを閉じる
		if (state == WND_NON) 
		{
			if 	(	labeldispBuf[0] != Sys.labeldispno[0][0] ||
					labeldispBuf[1] != Sys.labeldispno[0][1]    ) 
			{
				Sys.setSoftLabel(0, labeldispBuf[0]);
				Sys.setSoftLabel(1, labeldispBuf[1]);
			}
			return;
		}
		//------------------　ウィンドウの作成
		window.create(Sys.img[1], 0, 0);
		int linepos;
		if (id == MSGID_STRING) {
			linepos = putWindowStr(str, 0, 3);
		} else {
			linepos = putWindowStr ( WND_STR [id], 0, 3); 
		}
		// Moves to the next row start, e.g. 20 → 28 and 14 → 28, so text ending exactly on a row
		// boundary leaves one blank row before the next block.
		linepos = (linepos + 14) / 14 * 14;
		// Some messages get follow-up blocks: version-up and missing-file get COMMON2 then
		// COMMON1, read and download errors get COMMON3, and the save messages get COMMON4.
		switch (id) {
		case MSGID_VERSIONUP:
		case MSGID_NOFILE:
			linepos = (putWindowStr(WND_STR [MSGID_COMMON2], linepos, 3) + 14) / 14 * 14;
			linepos = (putWindowStr(WND_STR [MSGID_COMMON1], linepos, 3) + 14) / 14 * 14;
			break;
		case MSGID_WRITE_COMPLETE:
			break;
		case MSGID_WRITE_ERROR:
			break;
		case MSGID_REMOVE_COMPLETE:
			break;
		case MSGID_REMOVE_ERROR:
			break;
		case MSGID_SDREAD_ERROR:
		case MSGID_DOWNLOAD_ERROR:
			linepos = (putWindowStr(WND_STR[MSGID_COMMON3], linepos, 3) + 14) / 14 * 14;
			break;
		case MSGID_SAVE_UL:	
		case MSGID_SAVE_DL:	
			linepos = (putWindowStr(WND_STR[MSGID_COMMON4], linepos, 3) + 14) / 14 * 14;
			break;
		}
		// Saves the current labels, then shows 13 on the left for OK and YESNO, 14 on the right
		// for YESNO, and 3 on the right for END; these are the ids the key checks in
		// updateResource test.
		labeldispBuf[0] = Sys.labeldispno[0][0];
		labeldispBuf[1] = Sys.labeldispno[0][1];
		Sys.setSoftLabel(0, -1);
		Sys.setSoftLabel(1, -1);
		if (state == WND_OK || state == WND_YESNO)
			Sys.setSoftLabel(0, 13); // 決定
		if (state == WND_YESNO)
			Sys.setSoftLabel(1, 14); // キャンセル
		if (state == WND_END)
			Sys.setSoftLabel(1, 3);  // 終了
	}

	//-------------------------------------------------------------------------------
	//--------------------------- コンテンツ認証
	//-------------------------------------------------------------------------------
	/**
	 * 認証用初期化
	 * @param int mode 0 データ読み込みモード 1 データチェックだけモード
	 */
	private void initContents( int mode )
	{
		// Clears all reply fields and defaults dialog to the connect-error code. Mode 0 starts at
		// CPROC_INIT and loads the stored history; any other mode jumps to CPROC_C_CHECK_YES
		// without loading.
		dialog = NETWORKDIALOG_CONNECTERROR;
		cur_res[0] = 0;
		cur_res[1] = 0;
		cur_mes = null;
		mes_res = 0;
		mes_mes[0] = null;
		mes_mes[1] = null;
		cav_res[0] = 0;
		cav_res[1] = 0;
		cav_mes = null;
		result = null;
		pcf_res = 0;
		if (mode == 0) {
			proc = CPROC_INIT;
			loadContents ();
		} else {
			proc = CPROC_C_CHECK_YES;
		}
	}
	
	/**
	 * jigファイルから検出の履歴を取得する。
	 */
	private void loadContents() 
	{
		// Decodes the offset-4 record little-endian; for example, data[2] = 0x10 and data[3] =
		// 0x01 give sv_mes = 16 + 256 = 272. OR-merging into Sys.pcf only ever adds bits.
		Sys.readScratchpad(1, 4, data, 8);
		sv_pcf = data[0] & 255;
		sv_mes = data[2] & 255       ;
		sv_mes += (data[3] & 255) * 256;
		sv_cav = data[4] & 255       ;
		sv_cav += (data[5] & 255) * 256;
		Sys.pcf |= sv_pcf;
	}
	
	/**
	 * jigファイルに検出履歴を保存する。
	 */
	private void save() {
		// Inverse of loadContents. Bytes 1, 6 and 7 are written back with whatever the array last
		// held.
		data[0] = (byte)sv_pcf;
		data[2] = (byte)(sv_mes       & 255);
		data[3] = (byte)(sv_mes / 256 & 255);
		data[4] = (byte)(sv_cav       & 255);
		data[5] = (byte)(sv_cav / 256 & 255);
		Sys.writeScratchpad(1, 4, data, 8);
		Sys.pcf |= sv_pcf;
	}

	/**
	 * Contents用アップデート
	 * @return
	 */
	private int updateContents() {
		return _UPDATE;
	}
	
	/// <summary>
	/// Mode 0 returns the index of the first non-digit at or after ofs; any other mode returns the
	/// first digit. Returns -1 when none is found; for example, "12a" from 0 in mode 0 gives 2.
	/// </summary>
	private int checkNumChar(string str, int ofs, int mode)
	{
		for(int i = ofs ; i < str.Length ; i ++)
		{
			char c = str[i];
			if ((c >= '0') && (c <= '9')) {
				if (mode == 0) continue;
			} else {
				if (mode != 0) continue;
			}
			return i ;
		}
		return -1;
	}

	//--------------------------------------------- Webで開く処理
	private int webTo() {
		return _UPDATE;
	}
	
	//--------------------------------------------------- バージョンアップ遷移
	private int versionUp() {
		return _UPDATE;
	}

	private void requestContents()
	{
	}
	
	private void networkDialog(int no, string mes, string mes2, int proc1, int proc2) {
		// proc1 and proc2 are only stored here, in public fields, for the caller to act on after
		// the window.
		wndProc1 = proc1;
		wndProc2 = proc2;
		string str = null;
		wndState = WND_OK;
		// Each code picks a text. Maintenance, free, end, VER+1..VER+3 and MEMBERERROR-1 (39) show
		// the caller's mes, and MES joins mes and mes2 on two lines. CONNECT and the connect-error
		// or unknown codes ask yes/no; the rest use a single OK.
		switch (no) {
			case NETWORKDIALOG_OK:
			case NETWORKDIALOG_NO:
				str = "ご購入状況を反映しました。";
				break;
			case NETWORKDIALOG_BUSY:
			case NETWORKDIALOG_TROUBLE:
				str = "サーバーからの応答が得られませんでした。\nこのままアプリを起動しますか？";
				break;
			case NETWORKDIALOG_MAINTE:
			case NETWORKDIALOG_FREE:
			case NETWORKDIALOG_END:
			case NETWORKDIALOG_VER + 1:
			case NETWORKDIALOG_VER + 2:
			case NETWORKDIALOG_VER + 3:
			case NETWORKDIALOG_MEMBERERROR - 1:
				str = mes;
				break;
			case NETWORKDIALOG_UID:
				str = "ユーザIDが通知されて\nいません。\n\nユーザID設定を\n「通知する」に設定し、\n再び通信を行ってください。";
				break;
			case NETWORKDIALOG_ERROR:
				str = "通信時にエラーが発生しました。お手数ですが、しばらく経ってから再度アクセスしてください。";
				break;
			case NETWORKDIALOG_MES:
				str = mes + "\n" + mes2;
				break;
			case NETWORKDIALOG_MEMBERERROR: 
				str = "会員情報が正しく取得できませんでした。\n一部の会員限定の処理が使用できません。";
				break;
			case NETWORKDIALOG_CONNECT:
				str = "コンテンツご購入状況の\n確認のため通信を行います。\n\nよろしいですか？";
				wndState = WND_YESNO;
				break;
			case NETWORKDIALOG_CONNECTERROR:
			default:
				str = "アクセスできません。\n端末の制限設定・電波状況を\nご確認ください。\n\n再度通信を行いますか？\n\n"
						+ "※「いいえ」を選択するとアプ\nリは起動しますが、会員情報の\n取得が行えないため一部の会員\n限定の処理が使用できません。\n";
				wndState = WND_YESNO;
				break;
		}
		// ウィンドウの作成
		window.create(Sys.img[1], 0, 0);
		putWindowStr(str, 0, 3);
		// Unlike setWindowType, the current labels are not saved into labeldispBuf before being
		// overwritten.
		if (wndState == WND_OK) {
			Sys.setSoftLabel(0, 13);
			Sys.setSoftLabel(1, -1);
		} else {
			Sys.setSoftLabel(0, 13);
			Sys.setSoftLabel(1, 14);
		}
	}
	
	private int updateMember() 
	{
		return _UPDATE;
	}

	private int updateLaunch()
	{
		return _UPDATE;
	}


	public	void setInstantWindow( string msg, int x, int y )
	{
		// Draws one unwrapped string at grid cell (x, y), i.e. pixel (x * 14, y * 16), in color 3,
		// ignoring the ＜＞ markers. drawInstantWindow shows it regardless of wndState.
		window.create(Sys.img[1], 0, 0);
		window.drawString(msg, x * RSConnect.WINDOW_WIDTH, y * 16, 3);
	}
	

	public void drawInstantWindow()
	{
		window.draw();
	}
	
	/// <summary>
	/// Describes one I/O operation: a type code, path, param and either a source or destination
	/// slice. useing marks it busy.
	/// </summary>
	private class StreamRequest {
		public const int TYPE_HTML_NON = 0;
		public const int TYPE_HTML_READ = 16;
		public const int TYPE_SD_READ = 48;
		public const int TYPE_SD_WRITE = 49;
		public const int TYPE_SD_REMOVE = 50;
		
		public RSConnect parent;	
		public int type ;
		public string path;
		public int param;


		private byte[] srcBuffer ;
		private byte[] destBuffer;
		private int srcOffset;
		private int srcLenth;
		private int destOffset;
		public int destLenth;
		private bool useing;
		public string currentContentType = "application/x-www-form-urlencoded";

		public void setCurrentContentType(string type)
		{
			currentContentType = type ;
		}

		/// <summary>
		/// Returns _FAULT (-1) without touching anything while busy; otherwise it clears both
		/// slices and returns 1.
		/// </summary>
		public int init() {
			if (useing) {
				return _FAULT;
			}
			srcBuffer = null;
			destBuffer = null;
			srcOffset = 0;
			srcLenth = 0;
			destOffset = 0;
			destLenth = 0;
			return 1;
		}
		
		public void request(RSConnect connect, string rpath, int rtype, int rparam) {
		}
		
		public bool isActive() {
			return useing;
		}
		
		public void setSrcBuffer(byte[] buff, int off, int len) {
			srcBuffer = buff;
			srcOffset = off;
			srcLenth = len;
		}
		
		public void setDestBuffer(byte[] buff, int off, int len) {
			destBuffer = buff;
			destOffset = off;
			destLenth = len;
		}
		
		private void readHtml(int retryCnt) 
		{
		}

		
		/// <summary>
		/// Needs a destination buffer at offset 0. Reads the whole file, clipped to destLenth, into
		/// the buffer start, and on success lowers destLenth to the bytes read after the callback.
		/// Exceptions are reported as _FAULT.
		/// </summary>
		private void readSd() {
			if (destBuffer == null) {
				Debug.Log ("readSd:取得用バッファが無い");
				parent.streamAction (this, -1);
				return;
			}
			if (destOffset != 0) {
				Debug.Log ("readSd:SDカードからの取得");
				parent.streamAction (this, -1);
				return;
			}
			try {
				//----------- ファイル読み込み
				RSFile f = RSFile.getInstance();
				f.fileOpen(path, 1);
				int filesize = f.fileGetFileSize();
				if (filesize > destLenth) {
					filesize = destLenth;
				}
				if (f.fileRead(destBuffer, filesize) >= 0) {
					parent.streamAction (this, _SUCCESS);
					destLenth = filesize;
				} else {
					parent.streamAction (this, _FAULT);
				}
				f.close(); f = null;
			} catch (System.Exception e) {
				Debug.Log ("readSd:" + e);
				parent.streamAction (this, _FAULT);
			}
		}
		
		/// <summary>
		/// Replaces the file: removes any existing copy, creates it, opens it in mode 2 and writes
		/// the source slice. Each step runs only if the previous one succeeded, and any failure
		/// reports _FAULT.
		/// </summary>
		private void writeSd() {
			if (srcBuffer == null) {
				Debug.Log ("writeSd:渡し用バッファが無い");
				parent.streamAction (this, _FAULT);
				return;
			}
			bool ret;
			RSFile f = RSFile.getInstance();
			//--------- ファイルが存在するなら削除する
			if (f.isFile(path)) {
				f.fileRemove(path);
			}
			//----------- ファイル作成
			ret = f.fileCreate(path);
			//----------- ファイル書き込み
			if (ret == true) {
				ret = f.fileOpen(path, 2);
			}
			if (ret == true && f.fileWrite(srcBuffer, srcOffset, srcLenth) >= 0) {
				parent.streamAction (this, _SUCCESS);
			} else {
				parent.streamAction (this, _FAULT);
			}
			f.close(); f = null;
		}
		
		private void removeSd() {
			// Reports _SUCCESS or _FAULT straight from fileRemove's result.
			Debug.Log("removeSd:" + path);
			RSFile f = RSFile.getInstance();
			if (f.fileRemove(path) == true) {
				parent.streamAction (this, _SUCCESS);
			} else {
				parent.streamAction (this, _FAULT);
			}
			f.close(); f = null;
		}
		
	}

}
