/*
 * Runs an in-game debug screen. update() watches keys each frame and switches the main loop into
 * process 4 with a chosen page. sync() then draws and edits that page every frame, and
 * exitDebugPage() hands control back by setting the main process to 2. The shared state is proc[0]
 * (current page), proc[1] (highlighted row), proc[2] (sub-page), val[0] (edited digit, or the map
 * number on the map page) and val[1] (selected party member or monster). Most pages read a field
 * of Work.partydata, Work.memberdata or Work.monsterdata, pass it through drawParam(), which draws
 * it and applies any key adjustment, and store the result back in the same frame; labels come from
 * getName(), which decodes the packed name table through Window.fonttbl.
 */
using System;
using UnityEngine;

/// <summary>
/// All state is static, so there is one shared page and cursor position. Leaving and re-entering
/// keeps proc[1], proc[2] and val unless init() or a page change resets them.
/// </summary>
public class RSDebug
{
    /// <summary>
    /// Page 0 is the map-jump page, which sync() handles on its own; every other page number is
    /// PROC_MAP plus an offset. Several of these constants are also reused as pixel sizes in sync()
    /// and drawParam() and as data offsets (MEMBER_WAZACON as partydata slot 24, MEMBER_WJ as slot
    /// 25), so renumbering a page moves those too.
    /// </summary>
    private const int PROC_MAP = 0;

    public const int DBGMAIN = (PROC_MAP + 1);

    public const int SOUND = (PROC_MAP + 2);        // サウンドテスト

    public const int PARTY_MAIN = (PROC_MAP + 3);       // パーティーデータ
    public const int MEMBER_SELECT = (PROC_MAP + 4);
    public const int MONSTER_SELECT = (PROC_MAP + 5);
    public const int ATHER = (PROC_MAP + 6);

    public const int PARTY_BASE = (PROC_MAP + 7);           // パーティ基本情報
    public const int PARTY_ITEM = (PROC_MAP + 8);           // 持っているアイテム
    public const int PARTY_GFLG = (PROC_MAP + 9);           // 一時フラグ
    public const int PARTY_TFLG = (PROC_MAP + 10);          // 宝箱フラグ
    public const int PARTY_WAZA1 = (PROC_MAP + 11);         // 開発してる技
    public const int PARTY_MIKIRI1 = (PROC_MAP + 12);       // 開発してる見切り
    public const int PARTY_WAZA2 = (PROC_MAP + 13);         // 開発してる技　裏
    public const int PARTY_MIKIRI2 = (PROC_MAP + 14);       // 開発してる見切り　裏
    public const int PARTY_SKILL = (PROC_MAP + 15);         // スキルレベル
    public const int PARTY_LEVEL = (PROC_MAP + 16);         // スキル経験値
    public const int PARTY_STOCK = (PROC_MAP + 17);         // 倉庫のアイテム
    public const int PARTY_EMPFLG = (PROC_MAP + 18);            // 皇帝経験フラグ
    public const int PARTY_EMPNO = (PROC_MAP + 19);         // 歴代皇帝番号
    public const int PARTY_NEWFLG = (PROC_MAP + 20);            // ゲームフラグ

    public const int MEMBER_MAIN = (PROC_MAP + 21);         // メンバーメイン
    public const int MEMBER_BASE = (PROC_MAP + 22);         // 基本情報
    public const int MEMBER_SKILL = (PROC_MAP + 23);            // スキルレベル
    public const int MEMBER_WAZACON = (PROC_MAP + 24);          // 技見切り判定
    public const int MEMBER_WJ = (PROC_MAP + 25);           // 術・技
    public const int MEMBER_WA = (PROC_MAP + 26);           // 武器・防具
    public const int MEMBER_EXP = (PROC_MAP + 27);          // 経験値

    public const int MONSTER_MAIN = (PROC_MAP + 28);
    public const int MONSTER_BASE = (PROC_MAP + 29);
    public const int MONSTER_WJ = (PROC_MAP + 30);
    public const int MONSTER_WA = (PROC_MAP + 31);

    /// <summary>
    /// Type codes for drawParam(): 1 shows ON/OFF, 2 binary, 10 decimal, 16 hex. The type is also
    /// the base of the edit step, which is type raised to val[0]. The call sites pass the literal
    /// numbers rather than these names.
    /// </summary>
    private const int DRAWPARAM_TYPE_FLG = 1;
    private const int DRAWPARAM_TYPE_BIN = 2;
    private const int DRAWPARAM_TYPE_DEC = 10;
    private const int DRAWPARAM_TYPE_HEX = 16;

    /// <summary>
    /// Entry k titles page k+1, so sync() looks up DebgPageTitle[proc[0] - 1] and drawTitleTable()
    /// turns a row back into a page number with the same offset.
    /// </summary>
    private static string[] DebgPageTitle = new string[] {
        "デバッグメインページ",         // 0
        "サウンドテスト",               // 1
        "パーティーデータ",             // 2
        "メンバーデータ",               // 3
        "モンスターデータ",             // 4
        "その他",                       // 5
        "パーティ基本情報",             // 6
        "アイテム",                     // 7
        "ゲームフラグ",                 // 8
        "宝箱フラグ",                   // 9
        "開発技",                       // 10
        "開発見切り",                   // 11
        "開発技　裏",                   // 12
        "開発見切り　裏",               // 13
        "スキルレベル",                 // 14
        "スキル経験値",                 // 15
        "倉庫アイテム",                 // 16
        "皇帝経験フラグ",               // 17
        "歴代皇帝番号",                 // 18
        "追加ゲームフラグ",             // 19
        "メンバーメイン",               // 20
        "基本情報",                     // 21
        "スキル",                       // 22
        "技見切り判定",                 // 23
        "術・技",                       // 24
        "武器・防具",                   // 25
        "経験値",                       // 26
        "モンスターメイン",             // 27
        "基本情報",                     // 28
        "術・技",                       // 29
        "武器・防具"                    // 30
    };

    /// <summary>
    /// The eleven skill labels. Their count sets the row count of the skill and skill-experience
    /// pages and how many member skill slots the max-out code fills.
    /// </summary>
    private static string[] DebugParamName_skill = new string[] {       // スキル名
        "斬","殴","突","射","体","火","水","風","地","天","冥"
    };

    /// <summary>
    /// Row labels for the PARTY_BASE page, in the order of the fixed partydata offsets written
    /// there.
    /// </summary>
    private static string[] DebugParamName_party1 = new string[] {
        "財布","金","暦","バトルカウンター","歴代皇帝保存数"
    };

    /// <summary>
    /// Row labels shared by MEMBER_BASE, which uses all thirteen, and MONSTER_BASE, which starts
    /// from entry 1 because it has no emperor-flag row.
    /// </summary>
    private static string[] DebugParamName_member = new string[] {
        "皇帝フラグ","キャラクター","オブジェ","性別・種族",
        "ステータス","ＨＰ","ＨＰ　ＭＡＸ","ＬＰ","ＬＰ　ＭＡＸ","術Ｐ","術Ｐ　ＭＡＸ","技Ｐ","技Ｐ　ＭＡＸ",
    };

    /// <summary>
    /// proc[0] is the page, proc[1] the highlighted row (0..cntMax-1) and proc[2] the sub-page
    /// (0..partCnt-1); sync() wraps the last two every frame.
    /// </summary>
    private static int[] proc = new int[3];
    /// <summary>
    /// val[0] is the map number on the map page and the edited digit elsewhere (0 is the units
    /// digit). val[1] indexes memberdata on member pages and monsterdata on monster pages.
    /// </summary>
    private static int[] val = new int[2];

    /// <summary>
    /// Scratch values shared across pages, so a value left on one page does not survive a visit to
    /// another. The SOUND page keeps the BGM number in [0] and the SE number in [1]. ATHER keeps
    /// the event number in [0] and rebuilds [1] from game flags every frame. PARTY_EMPNO overwrites
    /// [0] for each record. init() zeroes both.
    /// </summary>
    private static int[] tmpparam = new int[] { 0, 0 };

    // 速度
    private static int flameTime = (200);

    // サウンドテスト
    private static int[] bgmVolume = new int[] {
        0,50,100
    };


    /// <summary>
    /// Soft-key label numbers saved when key 9 opens the main page, and put back by
    /// exitDebugPage(). The key-7 map-page entry does not refill them, so leaving from there
    /// restores whatever was saved last.
    /// </summary>
    private static int[] labeldispBuf = new int[2];

    /// <summary>
    /// Set to true when ATHER starts a test battle; nothing in this class clears it.
    /// </summary>
    public static bool battle_dbg_flg = false;
    /// <summary>
    /// Main and sub monster ids edited on ATHER rows 3 and 4. The sub id is shown as sub/64 and
    /// sub%64, and its /64 part goes into the battle event number.
    /// </summary>
    public static int battle_dbg_mainId = 0;
    public static int battle_dbg_subid = 0;

    /// <summary>
    /// Clears fade and mosaic, puts the cursor on row 0 and zeroes the scratch values. The
    /// parameter is not read, and proc[0], proc[2] and val are left as they are.
    /// </summary>
    public static void init(int no)
    {
        Sys.clearFade();
        Sys.clearMosaic();
        proc[1] = 0;
        tmpparam[0] = 0;
        tmpparam[1] = 0;
    }

    /// <summary>
    /// Per-frame body of the debug screen. Page 0 has its own two-state flow. Every other page
    /// clears the screen and runs its own case, then shares the title, cursor, sub-page, member,
    /// back and confirm handling at the end. Each case sets cntMax (rows for cursor wrap),
    /// titleBase (page the back key returns to, -1 to leave), titleCnt (page the confirm key opens,
    /// -1 for none) and partCnt (number of sub-pages).
    /// </summary>
    public static void sync()
    {
        // 15 and 50 are the x position and starting y of the map page text, and the same 15 is
        // added to y per line.
        int paramRange_X0 = PARTY_SKILL;
        int paramRange_X1 = 50;
        int i, j;

        // Map numbers run 0..511, matching the 9-bit mask used in the jump table search below.
        int mapCnt = 512;
        int[] maxval = new int[] {
            mapCnt
        };

        switch (proc[0])
        {
            case PROC_MAP:

                // On the first frame the page starts from the current map number and moves to
                // state 10, which handles keys and drawing from the next frame on.
                if (proc[1] == 0)
                {
                    RSDebug.val[0] = Main.map.mapno;    // 初期表示
                    Sys.setColor(50,50,45);
                    Sys.fillRect(0,0,240,240);
                    proc[1] = 10;
                }else if (proc[1] == 10)
                {

                    // 戻る
                    if (Sys.checkKey(1, 0))
                    {
                    }


                    // 移動
                    if (Sys.checkKey2(1, 1 | (1 << 20)))
                    {
                        j = i = 0;
                        // jump_data holds 4-byte records whose first two bytes form a
                        // little-endian number; its low 9 bits are compared with val[0]. Because +
                        // binds before &, the mask applies to the sum: bytes 0x05, 0x02 give 0x205
                        // = 517, and 517 & 511 = 5. j ends as the first matching record, or 0 when
                        // none matches.
                        for (; i < (Data.jump_data.Length / 4); i++)
                        {
                            if (((Data.jump_data[(i * 4)] & 0xFF) + (Data.jump_data[(i * 4) + 1] & 0xFF) * 256 & (512 - 1)) == RSDebug.val[0])     // マップ番号検索（マスク）
                            {
                                j = i;
                                break;
                            }
                        }
                        Debug.Log("org = " + RSDebug.val[0] + " id=" + j);
                        // The debug screen is left before the core process is switched, then the
                        // record index goes to map_jump_set_sub() through work_a[0].
                        exitDebugPage();                // デバックページ終了
                        Main.core.proc_change(1, 1);
                        Main.core.work_a[0] = j;
                        Main.core.map_jump_set_sub();
                    }else if (Sys.checkKey2(1, (1 << 22)))     // 終了
                    {
                        exitDebugPage();
                    }
                    // マップ番号増減値
                    else if (Sys.checkKey2(2, (1 << 16)))      // 小
                    {
                        // Only one of these four adjustments runs per frame. Steps are 1 or 16,
                        // and an out-of-range result jumps to the other end rather than wrapping
                        // modulo: 5 - 16 gives 511 and 500 + 16 gives 0.
                        j = 0;
                        RSDebug.val[j] -= 1;
                        if (RSDebug.val[j] < 0)
                        {
                            RSDebug.val[j] = maxval[j] - 1;
                        }
                    }
                    else if (Sys.checkKey2(2, (1 << 18)))     // 小
                    {
                        j = 0;
                        RSDebug.val[j] += 1;
                        if (RSDebug.val[j] >= maxval[j])
                        {
                            RSDebug.val[j] = 0;
                        }
                    }
                    else if (Sys.checkKey2(2, (1 << 17)))      // 大
                    {
                        j = 0;
                        RSDebug.val[j] -= (1 << 4);
                        if (RSDebug.val[j] < 0)
                        {
                            RSDebug.val[j] = maxval[j] - 1;
                        }
                    }
                    else if (Sys.checkKey2(2, (1 << 19)))      // 大
                    {
                        j = 0;
                        RSDebug.val[j] += (1 << 4);
                        if (RSDebug.val[j] >= maxval[j])
                        {
                            RSDebug.val[j] = 0;
                        }
                    }


                    // 描画

                    i = paramRange_X0;
                    int y = paramRange_X1;

                    Sys.setColor(50, 50, 45);
                    Sys.fillRect(0, 0, 240, 240);
                    // DebugString.mapname is indexed directly by val[0], so it needs an entry for
                    // every value 0..511.
                    Sys.drawString("マップ " + System.Convert.ToString(RSDebug.val[0]), i, y, 3);
                    y += (PARTY_SKILL);
                    Sys.drawString(DebugString.mapname[RSDebug.val[0]], i, y, 3);
                    y += (PARTY_SKILL);
                }
                break;

            default:
                // Every page except the map page clears the same 240 by 240 area before drawing.
                Sys.setColor(50, 50, 45);
                Sys.fillRect(0, 0, 240, 240);


                // 以下 デバック画面

                int titleBase = 0;
                int titleCnt = -1;
                int partCnt = 1;
                int cntMax = 0;
                int n = 0;
                int adr;
                int before;

                // 画面切り替え
                if (Sys.checkKey(2, 7))
                {
                    // One key moves the edited digit left with no upper limit; the other moves it
                    // right but not below 0. drawParam() steps by type^val[0], so val[0] = 2 on a
                    // hex row changes the value by 256.
                    RSDebug.val[0] += 1;
                }
                if (Sys.checkKey(2, 9))
                {
                    RSDebug.val[0] -= 1;
                    if (RSDebug.val[0] < 0)
                    {
                        RSDebug.val[0] = 0;
                    }
                }


                switch (proc[0])
                {
                    case DBGMAIN:
                        // The main page lists titles 1..5, and row r opens page r+2
                        // (SOUND..ATHER). Back from here leaves the debug screen.
                        titleBase = -1;
                        cntMax = 5;
                        titleCnt = drawTitleTable(2, cntMax);
                        break;
                    case SOUND:
                        // Rows are the BGM number (hex 0..51), the SE number (hex 0..216) and two
                        // volumes (decimal 0..100). Confirm on row 0 plays the BGM after
                        // init_special_bgm(2,1), and confirm on any other row plays the SE.
                        // titleCnt stays -1, so confirm never changes page here.
                        titleBase = 1;
                        cntMax = 4;
                        tmpparam[0] = drawParam("ＢＧＭ:", tmpparam[0], 0, 16, 51);
                        tmpparam[1] = drawParam("ＳＥ　:", tmpparam[1], 1, 16, (256 - 40));
                        bgmVolume[1] = drawParam("ボリューム小:", bgmVolume[1], 2, 10, 100);
                        bgmVolume[2] = drawParam("ボリューム大:", bgmVolume[2], 3, 10, 100);

                        // サウンド再生
                        if (Sys.checkKey2(1, 1 | (1 << 20)))
                        {
                            if (proc[1] == 0)
                            {
                                Main.sys.init_special_bgm(2,1);
                                Sound.setBgm(tmpparam[0]);
                            }
                            else
                            {
                                Sound.setSe(tmpparam[1], 10);
                            }
                        }

                        break;
                    case PARTY_MAIN:
                        // Fourteen entries, titles 6..19; row r opens page r+7
                        // (PARTY_BASE..PARTY_NEWFLG).
                        titleBase = 1;
                        cntMax = PARTY_MIKIRI2;
                        titleCnt = drawTitleTable(7, cntMax);
                        break;
                    case MEMBER_SELECT:
                        // Lists party members, using partydata[24] as the member count here and in
                        // the member paging below. val[1] follows the cursor, so the member
                        // highlighted when confirm opens MEMBER_MAIN stays selected there.
                        titleBase = 1;
                        titleCnt = MEMBER_MAIN;
                        cntMax = Work.partydata[MEMBER_WAZACON];
                        val[1] = proc[1];
                        for (int p = 0; p < cntMax; p++)
                        {
                            drawParamName(getPlayerName(p), p);
                        }
                        break;
                    case MONSTER_SELECT:
                        Debug.Log("モンスター表示");
                        // Lists the monsters of the current battle (Main.battle.monster_now of
                        // them), with val[1] following the cursor as in the member list.
                        titleBase = 1;
                        titleCnt = MONSTER_MAIN;
                        cntMax = Main.battle.monster_now;
                        val[1] = proc[1];
                        Debug.Log("paramCnt::" + cntMax);
                        Debug.Log("val[1]::" + val[1]);
                        Debug.Log("char::" + Work.monsterdata[0][0]);
                        for (int p = 0; p < cntMax; p++)
                        {

                            // The &= stores the masked value back, so drawing this list clears the
                            // bits above 0x3FFF in each monster's word 0. Numbers 340 and up get a
                            // placeholder instead of a name lookup.
                            if (((Work.monsterdata[p][0] &= 0x3FFF)) < 340)
                            {
                                drawParamName(RSDebug.getName(3, Work.monsterdata[p][0]), p);   // モンスター名
                            }
                            else {
                                drawParamName("？？？？？？", p);
                            }

                        }
                        break;
                    case ATHER:
                        // Rows: 0 is the frame time that update() switches to on key 11, 1 the
                        // event number, 2 the max-out action, 3 and 4 the monster ids, 5 the
                        // battle count, and 6 removes battle NPCs. Confirm runs the action of the
                        // highlighted row; rows 0 and 5 have none.
                        titleBase = 1;
                        cntMax = 7;

                        flameTime = RSDebug.drawParam("フレーム数",flameTime,0,10,9999);
                        tmpparam[0] = RSDebug.drawParam("イベントテスト",tmpparam[0],1,16,65535);
                        drawParamName("クイック最強",2);
                        battle_dbg_mainId = drawParam("メインモンスター指定 ", battle_dbg_mainId, 3, 16, 255);
                        battle_dbg_subid = drawParam("サブM指定 " + battle_dbg_subid / 64  + "  " + (battle_dbg_subid % 64), battle_dbg_subid, 4,16, (16*64) - 1);

                        // The counter is spread over new-game flags 7..10, one hex digit each with
                        // flag 7 lowest: flags of 3, 2, 0, 0 give 0x23 = 35. It is rebuilt every
                        // frame, edited as decimal, and each flag then receives the value shifted
                        // right by 0, 4, 8 or 12 bits.
                        tmpparam[1] = Main.core.get_new_flag_atai(7);
                        tmpparam[1] += (Main.core.get_new_flag_atai(8) << 4);
                        tmpparam[1] += (Main.core.get_new_flag_atai(9) << 8);
                        tmpparam[1] += (Main.core.get_new_flag_atai(10) << 12);
                        tmpparam[1] = drawParam("アバロン戦闘回数", tmpparam[1], 5, 10, 65535);
                        Main.core.set_new_flag_atai(7, (tmpparam[1]));
                        Main.core.set_new_flag_atai(8, (tmpparam[1] >> 4));
                        Main.core.set_new_flag_atai(9, (tmpparam[1] >> 8));
                        Main.core.set_new_flag_atai(10, (tmpparam[1] >> 12));

                        drawParamName("戦闘NPC消去", 6);
                        
                        if (Sys.checkKey2(1, 1 | (1 << 20)))
                        {
                            // Event test: leaves the debug screen, puts the high byte of the
                            // number in ivent_no[0] and the low byte in ivent_no[1] (0x0312 gives
                            // 3 and 0x12), then sets ivent_sw.
                            if (proc[1] == 1)
                            {
                                exitDebugPage();
                                Main.core.ivent_no[1] = tmpparam[0] & 255;
                                Main.core.ivent_no[0] = tmpparam[0] / 256;
                                Main.core.ivent_sw = 1;
                            }

                            if (proc[1] == 2)
                            {

                                // Same writes as FullStatus(). All 256 bits of each bitfield at
                                // 257, 289, 321 and 353 are set (the ones
                                // PARTY_WAZA1..PARTY_MIKIRI2 show), party skill levels 385..395
                                // become 50, and entries 421..652 become 99. Each member gets
                                // MEMBER_BASE's HP MAX 999, LP and LP MAX 99, the four point
                                // fields 250, and eleven skill slots 50. Current HP at offset 14
                                // is not touched.
                                for (i = 0; i < (256 / 8); i++)
                                {
                                    Work.partydata[257 + i] = 255;
                                    Work.partydata[289 + i] = 255;
                                    Work.partydata[321 + i] = 255;
                                    Work.partydata[353 + i] = 255;
                                }
                                for (i = 0; i < 11; i++)
                                {
                                    Work.partydata[385 + i] = (50);     // スキルレベルを50に
                                }
                                for (i = 0; i < 232; i++)
                                {
                                    Work.partydata[421 + i] = (99);
                                }

                                // パーティー情報にも
                                cntMax = Work.partydata[MEMBER_WAZACON];
                                for (i = 0; i < cntMax; i++)
                                {
                                    Work.memberdata[i][16] = (999);
                                    Work.memberdata[i][18] = (99);
                                    Work.memberdata[i][19] = (99);
                                    Work.memberdata[i][20] = 250;
                                    Work.memberdata[i][21] = (250);
                                    Work.memberdata[i][22] = (250);
                                    Work.memberdata[i][23] = (250);

                                    for (j = 0; j < DebugParamName_skill.Length; j++)
                                    {
                                        Work.memberdata[i][24 + j] = (50);  // 属性を最大値にしてスキルレベル最大
                                    }
                                }

                            }

                            // 戦闘前の設定
                            if (proc[1] == 3 || proc[1] == 4)
                            {
                                // Test battle: flags a debug battle and leaves the debug screen
                                // before setting up the event. ivent_no[1] takes bits 8..11 of the
                                // main id in its low nibble and sub/64 in its high nibble: sub 130
                                // gives 130/64 = 2, so 0x20. ivent_no[0] is 24, the value of
                                // MEMBER_WAZACON, and event_num copies ivent_no[1] before
                                // battle_proc_set(0).
                                battle_dbg_flg = true;
                                exitDebugPage();				// ★★デバックページを抜ける
                                Main.core.ivent_no[1] = ((battle_dbg_mainId >> 8) & PARTY_SKILL);
                                Main.core.ivent_no[1] |= ((battle_dbg_subid / 64) * 16) & 0xF0;
                                Main.core.ivent_no[0] = MEMBER_WAZACON;
                                Main.core.ivent_sw = 0;
                                Main.core.ivent_stop_flag = 1;

                                Main.battle.event_kind = 0;
                                Main.battle.event_num = Main.core.ivent_no[1];
                                Main.core.battle_proc_set(0);
                            }

                            // 戦闘NPCを消去
                            if (proc[1] == 6)
                            {
                                Debug.Log("CNT:" + Main.map.maptbl.objcnt);

                                // Walks every map object: get_ivent_obj_adrs() maps the index in
                                // koukan_work[0] to a people slot, with 255 meaning none. Objects
                                // whose event low byte is 24 are removed by clear_one_people(),
                                // with koukan_work[0] set to the object index again just before
                                // the call.
                                for (i = 0; i < Main.map.maptbl.objcnt; i++)
                                {
                                    Main.core.koukan_work[0] = i;
                                    j = Main.core.get_ivent_obj_adrs();
                                    Debug.Log("j:" + j);
                                    if (j != 255)
                                    {
                                        Debug.Log("EVE:" + System.Convert.ToString(Main.core.people[j].people_ivent));
                                        if ((Main.core.people[j].people_ivent & 255) == MEMBER_WAZACON)
                                        {
                                            Main.core.koukan_work[0] = i;
                                            Main.core.clear_one_people();
                                        }
                                    }
                                }
                            }

                        }

                        break;
                    case PARTY_BASE:
                        // Returns to PARTY_MAIN. Five rows at fixed partydata offsets: 25 (the
                        // value of MEMBER_WJ, decimal up to 99999), 418 (up to 0xFFFFFF), 684 and
                        // 686 (up to 0xFFFF each) and 793 (up to 32).
                        titleBase = 3;
                        cntMax = 6;
                        n = 0;
                        adr = MEMBER_WJ;
                        Work.partydata[adr] = RSDebug.drawParam(DebugParamName_party1[n],
                            Work.partydata[adr], n, 10, 99999);
                        n++;
                        adr = 418;
                        Work.partydata[adr] = RSDebug.drawParam(DebugParamName_party1[n],
                            Work.partydata[adr], n, 10, 0xFFFFFF);
                        n++;
                        adr = 684;
                        Work.partydata[adr] = RSDebug.drawParam(DebugParamName_party1[n],
                            Work.partydata[adr], n, 10, 0xFFFF);
                        n++;
                        adr = 686;
                        Work.partydata[adr] = RSDebug.drawParam(DebugParamName_party1[n],
                            Work.partydata[adr], n, 10, 0xFFFF);
                        n++;
                        adr = 793;
                        Work.partydata[adr] = RSDebug.drawParam(DebugParamName_party1[n],
                            Work.partydata[adr], n, 10, 32);
                        break;
                    case PARTY_ITEM:
                        titleBase = 3;
                        // Four sub-pages of eight items, each an id/count pair at 33 + 16*proc[2]
                        // + 2*i and the entry after it, shown on rows 2i and 2i+1. Sub-page 3,
                        // item 7 uses 95 and 96, so the block spans 33..96. The count label is led
                        // by ten ideographic spaces.
                        cntMax = 16;
                        partCnt = 4;
                        for (i = 0; i < 8; i++)
                        {
                            adr = 33 + 2 * proc[2] * 8 + 2 * i;
                            Work.partydata[adr] = RSDebug.drawParam(RSDebug.getName(1, Work.partydata[adr]),
                                Work.partydata[adr], (i * 2), 16, 255);  // ★アイテム名
                            Work.partydata[adr + 1] = RSDebug.drawParam("\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000個数",
                                Work.partydata[adr + 1], (i * 2) + 1, 16, 255);     // アイテム個数
                        }
                        break;
                    case PARTY_GFLG:
                        titleBase = 3;
                        // Sixteen sub-pages of 16 rows give flag ids 0..255, each edited in hex
                        // 0..15. The id goes to get_flag_atai() through work_a[0], and
                        // set_flag_atai() is given only the new value, with work_a[0] still
                        // holding the id.
                        partCnt = 16;
                        cntMax = 16;
                        for (i = 0; i < cntMax; i++)
                        {
                            Main.core.work_a[0] = proc[2] * cntMax + i;
                            adr = Main.core.get_flag_atai((Main.core.work_a[0]));
                            adr = RSDebug.drawParam( "ID" + System.Convert.ToString(Main.core.work_a[0]), (adr),
                                (i), 16, 15);
                            Main.core.set_flag_atai(adr);
                        }
                        break;
                    case PARTY_TFLG:
                        // Treasure flags 0..255 as ON/OFF rows. ON calls set_takara_flag() and OFF
                        // calls reset_takara_flag(), so every visible row is written back every
                        // frame.
                        titleBase = 3;
                        partCnt = 16;
                        cntMax = 16;
                        for (i = 0; i < cntMax; i++)
                        {
                            adr = Main.core.get_takara_flag(proc[2] * cntMax + i);
                            adr = RSDebug.drawParam( "ID" + System.Convert.ToString(proc[2] * cntMax + i),
                                adr, (i), 1, 1);
                            if (adr == 1)
                                Main.core.set_takara_flag(proc[2] * cntMax + i);
                            else
                                Main.core.reset_takara_flag(proc[2] * cntMax + i);
                        }
                        break;
                    case PARTY_WAZA1:
                        // Bit j (0..255) of the 32-byte field at 257, counted from the top bit of
                        // each byte (GETBIT_HI): j = 10 is byte 258, mask 128 >> 2 = 32. The label
                        // is entry j of name table 4. The next three pages do the same for the
                        // fields at 289, 321 and 353.
                        titleBase = 3;
                        partCnt = 16;
                        cntMax = 16;
                        for (i = 0; i < cntMax; i++)
                        {
                            j = proc[2] * cntMax + i;
                            adr = getbit(Work.partydata, 257, j, GETBIT_HI);

                            adr = drawParam(getName(4, j), adr, (i), 1, 1);

                            setbit(Work.partydata, 257, j, GETBIT_HI, adr);
                        }
                        break;
                    case PARTY_MIKIRI1:
                        titleBase = 3;
                        partCnt = 16;
                        cntMax = 16;
                        for (i = 0; i < cntMax; i++)
                        {
                            j = proc[2] * cntMax + i;
                            adr = getbit(Work.partydata, 289, j, GETBIT_HI);

                            adr = drawParam( getName(4, j), adr, (i), 1, 1);

                            setbit(Work.partydata, 289, j, GETBIT_HI, adr);
                        }
                        break;
                    case PARTY_WAZA2:
                        titleBase = 3;
                        partCnt = 16;
                        cntMax = 16;
                        for (i = 0; i < cntMax; i++)
                        {
                            j = proc[2] * cntMax + i;
                            adr = getbit(Work.partydata, 321, j, GETBIT_HI);

                            adr = drawParam( getName(4, j), adr, (i), 1, 1);

                            setbit(Work.partydata, 321, j, GETBIT_HI, adr);
                        }
                        break;
                    case PARTY_MIKIRI2:
                        titleBase = 3;
                        partCnt = 16;
                        cntMax = 16;
                        for (i = 0; i < cntMax; i++)
                        {
                            j = proc[2] * cntMax + i;
                            adr = getbit(Work.partydata, 353, j, GETBIT_HI);

                            adr = drawParam( getName(4, j), adr, (i), 1, 1);

                            setbit(Work.partydata, 353, j, GETBIT_HI, adr);
                        }
                        break;
                    case PARTY_SKILL:
                        // Eleven party skill levels at 385..395, hex 0..255.
                        titleBase = 3;
                        cntMax = DebugParamName_skill.Length;   // 斬〜冥
                        for (i = 0; i < cntMax; i++)
                        {
                            adr = 385 + i;
                            Work.partydata[adr] = RSDebug.drawParam( DebugParamName_skill[i],
                                Work.partydata[adr], (i), 16, 255);
                        }
                        break;
                    case PARTY_LEVEL:
                        // Eleven values at every second entry, 396, 398 ... 416, decimal-limited
                        // to 0..65535. Only the even entries are shown and written.
                        titleBase = 3;
                        cntMax = DebugParamName_skill.Length;   // 斬〜冥
                        for (i = 0; i < cntMax; i++)
                        {
                            adr = 396 + i * 2;
                            Work.partydata[adr] = RSDebug.drawParam( DebugParamName_skill[i],
                                Work.partydata[adr], (i), 16, 65535);
                        }
                        break;
                    case PARTY_STOCK:
                        // 256 entries at 421..676. The label is the item name for the slot index,
                        // not the stored value, so slot k is always named after item k.
                        titleBase = 3;
                        partCnt = 16;
                        cntMax = 16;
                        for (i = 0; i < cntMax; i++)
                        {
                            adr = 421 + proc[2] * cntMax + i;
                            Work.partydata[adr] = RSDebug.drawParam( RSDebug.getName(1, (proc[2] * cntMax + i)),
                                Work.partydata[adr], i, 16, 255);
                        }
                        break;
                    case PARTY_EMPFLG:
                        // 256 flags in the 32 bytes at 697..728, counted from the low bit
                        // (GETBIT_LOW): j = 10 is byte 698, mask 1 << 2 = 4. Labels come from name
                        // table 2.
                        titleBase = 3;
                        partCnt = 16;
                        cntMax = 16;
                        for (i = 0; i < cntMax; i++)
                        {
                            j = proc[2] * cntMax + i;
                            adr = getbit(Work.partydata, 697, j, GETBIT_LOW);

                            adr = drawParam(getName(2, j), adr, (i), 1, 1);

                            setbit(Work.partydata, 697, j, GETBIT_LOW, adr);
                        }
                        break;
                    case PARTY_EMPNO:
                        // Each record starts at 729 + 4*i + 16*proc[2], eight per sub-page, and
                        // holds two little-endian 16-bit values. The first is labeled by name
                        // table 2 using its low 9 bits, and the second is shown in decimal. Each
                        // value is split back into a low and a high byte, so 0x0123 stores 0x23
                        // then 0x01. Record i takes rows 2i and 2i+1.
                        titleBase = 3;
                        cntMax = 16;
                        partCnt = 2;
                        for (i = 0; i < cntMax / 2; i++)
                        {
                            adr = 729 + (i * 4) + cntMax * proc[2];
                            tmpparam[0] = Work.partydata[adr];       // 2byte値を作る
                            tmpparam[0] += Work.partydata[adr + 1] * 256;
                            tmpparam[0] = RSDebug.drawParam(RSDebug.getName(2, (tmpparam[0] & 0x01FF)),
                                tmpparam[0], (i * 2), 16, 65535);
                            Work.partydata[adr] = (tmpparam[0] & 0xFF);
                            Work.partydata[adr + 1] = ((tmpparam[0] / 256) & 0xFF);

                            adr += 2;       // 2byte値を作る
                            tmpparam[0] = Work.partydata[adr];
                            tmpparam[0] += Work.partydata[adr + 1] * 256;
                            tmpparam[0] = RSDebug.drawParam( "年代",
                                tmpparam[0], (i * 2) + 1, 10, 65535);
                            Work.partydata[adr] = (tmpparam[0] & 0xFF);
                            Work.partydata[adr + 1] = ((tmpparam[0] / 256) & 0xFF);
                        }
                        break;
                    case PARTY_NEWFLG:
                        // New-game flags 0..255 over 16 sub-pages, hex 0..15, written back with
                        // set_new_flag_atai() every frame.
                        titleBase = 3;
                        partCnt = 16;
                        cntMax = 16;
                        for (i = 0; i < cntMax; i++)
                        {
                            Main.core.work_a[0] = proc[2] * cntMax + i;
                            adr = Main.core.get_new_flag_atai(Main.core.work_a[0]);
                            adr = RSDebug.drawParam("ID" + System.Convert.ToString(Main.core.work_a[0]),
                                (adr), i, 16, 15);
                            Main.core.set_new_flag_atai((Main.core.work_a[0]), (adr));
                        }
                        break;
                    case MEMBER_MAIN:
                        // Back returns to MEMBER_SELECT. Six entries titled 21..26 open pages
                        // 22..27 (MEMBER_BASE..MEMBER_EXP).
                        titleBase = 4;
                        cntMax = 6;
                        titleCnt = drawTitleTable(MEMBER_BASE, cntMax);
                        break;
                    case MEMBER_BASE:
                        // Edits member val[1], whose word 0 holds the emperor flag in bit 15 and
                        // the character number in the low 15 bits. Row 0 edits the flag as ON/OFF
                        // and row 1 the number (hex up to 303). The flag is ORed back after row 1,
                        // so both edits land in one word and a cleared flag drops bit 15.
                        titleBase = MEMBER_MAIN;
                        cntMax = 13;
                        n = 0;
                        adr = 0;
                        j = 0;
                        if ((Work.memberdata[val[1]][adr] & 0x8000) != 0)
                        {
                            j = 1;
                        }
                        j = drawParam(DebugParamName_member[n], j, n, 1, 1);        // 皇帝フラグ
                        n++;
                        before = Work.memberdata[val[1]][adr];
                        Work.memberdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.memberdata[val[1]][adr] & 0x7FFF, n, 16, 303);
                        if (j != 0)
                        {
                            Work.memberdata[val[1]][adr] |= 0x8000;
                        }
                        // When the word changes, the NPC fields are reloaded for numbers below 272
                        // or in 288..303. A set flag makes the word 0x8000 or more, which matches
                        // neither range. Because 272..287 are excluded, npc_data_set() only passes
                        // 256..271 on to snpc_data_set().
                        if (before != Work.memberdata[val[1]][adr])
                        {
                            Debug.Log("npc_data_set");
                            if (Work.memberdata[val[1]][adr] < 272
                                || (Work.memberdata[val[1]][adr] >= 288 && Work.memberdata[val[1]][adr] < 304))
                            {
                                npc_data_set(val[1], Work.memberdata[val[1]][adr]);
                            }
                        }
                        n++;
                        // The remaining rows are words 2 and 3 (hex up to 256), word 7 in binary,
                        // then 14, 16 and 18..23 in decimal. Each row number matches its label in
                        // DebugParamName_member.
                        adr = 2;
                        Work.memberdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.memberdata[val[1]][adr], n, 16, 256);
                        n++;
                        adr = 3;
                        Work.memberdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.memberdata[val[1]][adr], n, 16, 256);
                        n++;
                        adr = 7;
                        Work.memberdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.memberdata[val[1]][adr], n, 2, 256);
                        n++;
                        adr = 14;
                        Work.memberdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.memberdata[val[1]][adr], n, 10, 999);
                        n++;
                        adr = 16;
                        Work.memberdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.memberdata[val[1]][adr], n, 10, 999);
                        n++;
                        adr = 18;
                        Work.memberdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.memberdata[val[1]][adr], n, 10, 99);
                        n++;
                        adr = 19;
                        Work.memberdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.memberdata[val[1]][adr], n, 10, 99);
                        n++;
                        adr = 20;
                        Work.memberdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.memberdata[val[1]][adr], n, 10, 250);
                        n++;
                        adr = 21;
                        Work.memberdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.memberdata[val[1]][adr], n, 10, 250);
                        n++;
                        adr = 22;
                        Work.memberdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.memberdata[val[1]][adr], n, 10, 250);
                        n++;
                        adr = 23;
                        Work.memberdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.memberdata[val[1]][adr], n, 10, 250);
                        break;
                    case MEMBER_SKILL:
                        // Eleven member skill levels at words 24..34 (MEMBER_WAZACON's value is
                        // 24), hex 0..255. These are the slots the max-out code sets to 50.
                        titleBase = MEMBER_MAIN;
                        cntMax = DebugParamName_skill.Length;   // 斬〜冥
                        for (i = 0; i < cntMax; i++)
                        {
                            adr = MEMBER_WAZACON + i;
                            Work.memberdata[val[1]][adr] = RSDebug.drawParam( DebugParamName_skill[i],
                                Work.memberdata[val[1]][adr], (i), 16, 255);
                        }
                        break;
                    case MEMBER_WAZACON:    // memberdata[val[1]][60]
                        // Eight ON/OFF bits of member word 60, counted from the low bit.
                        titleBase = MEMBER_MAIN;
                        cntMax = 8;
                        for (i = 0; i < cntMax; i++)
                        {
                            adr = getbit(Work.memberdata[val[1]], 60, i, GETBIT_LOW);

                            adr = drawParam("ID_" + System.Convert.ToString(i), adr, (i), 1, 1);

                            setbit(Work.memberdata[val[1]], 60, i, GETBIT_LOW, adr);
                        }
                        break;
                    case MEMBER_WJ: // memberdata[val[1]][61]
                        // Sixteen entries at words 61..76, each labeled from name table 4 by its
                        // own stored value.
                        titleBase = MEMBER_MAIN;
                        cntMax = 16;
                        for (i = 0; i < cntMax; i++)
                        {
                            adr = 61 + i;
                            Work.memberdata[val[1]][adr] = RSDebug.drawParam(RSDebug.getName(4, Work.memberdata[val[1]][adr]),
                                Work.memberdata[val[1]][adr], (i), 16, 255);
                        }
                        break;
                    case MEMBER_WA: // memberdata[val[1]][77]
                        // Eight entries at words 77..84, each labeled as an item by its stored
                        // value.
                        titleBase = MEMBER_MAIN;
                        cntMax = 8;
                        for (i = 0; i < cntMax; i++)
                        {
                            adr = 77 + i;
                            Work.memberdata[val[1]][adr] = RSDebug.drawParam( RSDebug.getName(1, Work.memberdata[val[1]][adr]),
                                Work.memberdata[val[1]][adr], (i), 16, 255);
                        }
                        break;
                    case MEMBER_EXP:
                        // Twelve rows: word 104 first, then 106, 108 ... 126 for the eleven
                        // skills, decimal up to 65535.
                        titleBase = MEMBER_MAIN;
                        cntMax = DebugParamName_skill.Length + 1;
                        adr = 104;      // memberdata[val[1]][104]
                        n = 0;

                        Work.memberdata[val[1]][adr] = RSDebug.drawParam("ＨＰ",
                            Work.memberdata[val[1]][adr], n, 10, 65535);
                        for (i = 1; i < cntMax; i++)
                        {
                            adr = 104 + i * 2;
                            Work.memberdata[val[1]][adr] = RSDebug.drawParam(DebugParamName_skill[i - 1],
                                Work.memberdata[val[1]][adr], i, 10, 65535);
                        }
                        break;
                    case MONSTER_MAIN:
                        // Back returns to MONSTER_SELECT. Three entries titled 28..30 open pages
                        // 29..31.
                        titleBase = 5;
                        cntMax = 3;
                        titleCnt = drawTitleTable(MONSTER_BASE, cntMax);
                        break;
                    case MONSTER_BASE:
                        // Labels start at member entry 1, so rows 1..11 are drawn. Only the low 9
                        // bits of word 0 are edited (hex up to 333), and bits 9..15 are kept:
                        // 0x8205 shows 5, and setting 6 stores 0x8206. The HP fields allow up to
                        // 50000 here.
                        titleBase = MONSTER_MAIN;
                        cntMax = 12;
                        n = 1;
                        adr = 0;
                        before = Work.monsterdata[val[1]][adr];
                        Work.monsterdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.monsterdata[val[1]][adr] & 0x1FF, n, 16, 333) | (before & 0xFE00);
                        n++;
                        adr = 2;
                        Work.monsterdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.monsterdata[val[1]][adr], n, 16, 256);
                        n++;
                        adr = 3;
                        Work.monsterdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.monsterdata[val[1]][adr], n, 16, 256);
                        n++;
                        adr = 7;
                        Work.monsterdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.monsterdata[val[1]][adr], n, 2, 256);
                        n++;
                        adr = 14;
                        Work.monsterdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.monsterdata[val[1]][adr], n, 10, 50000);
                        n++;
                        adr = 16;
                        Work.monsterdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.monsterdata[val[1]][adr], n, 10, 50000);
                        n++;
                        adr = 18;
                        Work.monsterdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.monsterdata[val[1]][adr], n, 10, 99);
                        n++;
                        adr = 19;
                        Work.monsterdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.monsterdata[val[1]][adr], n, 10, 99);
                        n++;
                        adr = 20;
                        Work.monsterdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.monsterdata[val[1]][adr], n, 10, 250);
                        n++;
                        adr = 21;
                        Work.monsterdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.monsterdata[val[1]][adr], n, 10, 250);
                        n++;
                        adr = 22;
                        Work.monsterdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.monsterdata[val[1]][adr], n, 10, 250);
                        n++;
                        adr = 23;
                        Work.monsterdata[val[1]][adr] = drawParam(DebugParamName_member[n],
                            Work.monsterdata[val[1]][adr], n, 10, 250);
                        break;
                    case MONSTER_WJ:    // monsterdata[val[1]][61]
                        // Sixteen entries at monster words 61..76. j records the value on the
                        // highlighted row, and confirm copies it into all sixteen: with the cursor
                        // on a row holding 0x2A, every entry becomes 0x2A.
                        titleBase = MONSTER_MAIN;
                        cntMax = 16;

                        j = 0;
                        for (i = 0; i < cntMax; i++)
                        {
                            adr = 61 + i;
                            Work.monsterdata[val[1]][adr] = RSDebug.drawParam(getName(4, Work.monsterdata[val[1]][adr]),
                                Work.monsterdata[val[1]][adr], (i), 16, 255);

                            if (i == proc[1])   // モンスターによって個数が相違するのでその時の数
                            {
                                j = Work.monsterdata[val[1]][adr];
                            }
                        }
                        if (Sys.checkKey2(1, 1 | (1 << 20)))
                        {
                            for (i = 0; i < cntMax; i++)
                            {
                                adr = 61 + i;
                                Work.monsterdata[val[1]][adr] = (j);
                            }

                        }

                        break;
                    case MONSTER_WA:    // monsterdata[val[1]][77]
                        // Eight entries at monster words 77..84, labeled with item names.
                        titleBase = MONSTER_MAIN;
                        cntMax = 8;
                        for (i = 0; i < cntMax; i++)
                        {
                            adr = 77 + i;
                            Work.monsterdata[val[1]][adr] = RSDebug.drawParam( RSDebug.getName(1, Work.monsterdata[val[1]][adr]),
                                Work.monsterdata[val[1]][adr], i, 16, 255);
                        }
                        break;
                }

                // 基本名表示
                Sys.setColor(255, 255, 255);
                // Member pages also show the selected member's name at y 18, the value of
                // PARTY_EMPFLG.
                Sys.drawString(DebgPageTitle[proc[0] - 1], 8, 4);
                if (proc[0] >= MEMBER_MAIN && proc[0] <= MEMBER_EXP)
                {
                    Sys.drawString(getPlayerName(val[1]), 132, PARTY_EMPFLG);
                }

                // Pages with sub-pages show the current sub-page number next to a fixed "1< >3"
                // marker.
                if (partCnt != 1)
                {
                    Sys.setColor(180, 180, 180);
                    Sys.drawString("1<　>3", 166, 4);
                    Sys.setColor(255, 255, 255);
                    Sys.drawString(System.Convert.ToString(proc[2]), 194, 4);
                }

                // パラメータの選択
                if (Sys.checkKey2(2, (1 << 17)))
                {
                    // Up and down move the row cursor and wrap at both ends over cntMax. On the
                    // map page the same key bits give the ±16 step.
                    proc[1] -= 1;
                    if (proc[1] < 0)
                    {
                        proc[1] = cntMax - 1;
                    }
                }
                if (Sys.checkKey2(2, (1 << 19)))
                {
                    proc[1] += 1;
                    if (proc[1] >= cntMax)
                    {
                        proc[1] = 0;
                    }
                }

                //パーティーの切り替え
                if (Sys.checkKey(2, 1))
                {
                    // The sub-page keys wrap over partCnt; with partCnt 1, proc[2] stays 0.
                    proc[2] -= 1;
                    if (proc[2] < 0)
                    {
                        proc[2] = partCnt - 1;
                    }
                }
                if (Sys.checkKey(2, 3))
                {
                    proc[2] += 1;
                    if (proc[2] >= partCnt)
                    {
                        proc[2] = 0;
                    }
                }


               
                if (Sys.checkKey(2, 4))
                {
                    // The member keys work on every non-map page and wrap over partydata[24]. On
                    // monster pages val[1] is the monster index, yet it is stepped by that same
                    // count.
                    val[1] -= 1;
                    if (val[1] < 0)
                    {
                        val[1] = Work.partydata[MEMBER_WAZACON] - 1;
                    }
                }
                if (Sys.checkKey(2, 6))
                {
                    val[1] += 1;
                    if (val[1] >= Work.partydata[MEMBER_WAZACON])
                    {
                        val[1] = 0;
                    }
                }

                // 戻る
                if (Sys.checkKey2(1, (1 << 22)))
                {
                    // Back from the main page (titleBase -1) leaves the debug screen. proc[0] is
                    // still set to -1 afterwards, and update() sets a new page on the next entry.
                    // Both back and page changes reset the row, the sub-page and the edited digit.
                    if (titleBase == -1)
                    {
                        exitDebugPage();		// ★★デバックページを抜ける
                    }
                    proc[0] = titleBase;	// 前のページに戻る
                    proc[1] = 0;
                    proc[2] = 0;
                    RSDebug.val[0] = 0;
                }
                // タイトルから次ページ
                if (Sys.checkKey2(1, 1 | (1 << 20)) && titleCnt != -1)
                {
                    // Confirm changes page only where the case set titleCnt, that is on the table
                    // pages and the member and monster lists.
                    proc[0] = titleCnt;	// 項目に飛ぶ
                    proc[1] = 0;
                    proc[2] = 0;
                    RSDebug.val[0] = 0;
                }
                break;
        }
    }

    // 第二引数："0"がページのタイトル位置　"1"がそれ以外（パーティーデータとか）
    private static int drawTitleTable(int titleBase, int titleCnt)
    {
        // Draws titleCnt rows from DebgPageTitle starting at index titleBase-1 and returns the
        // page of the highlighted row. MEMBER_MAIN calls (22, 6), so row 2 returns 24, whose title
        // is entry 23.
        int i;
        Sys.setColor(255, 255, 255);
        for (i = 0; i < titleCnt; i++)
        {
            drawParamName(DebgPageTitle[titleBase + i - 1], (i));
        }

        return proc[1] + titleBase;     // 引数のどの項目を扱っているか（表示では０からなので逆算している）
    }

    /// <summary>
    /// 項目名を表示する（選択中は赤）
    /// </summary>
    /// <param name="str">項目名</param>
    /// <param name="cnt">表示する行</param>
    private static void drawParamName(string str, int cnt)
    {
        // Rows sit at x 15, 13 pixels apart from y 32. The highlighted row is red and all others
        // white.
        if (cnt == proc[1])
        {
            Sys.setColor(255, 0, 0);
        }
        else {
            Sys.setColor(255, 255, 255);
        }
        Sys.drawString(str, 15, 32 + cnt * 13);
    }

    /// <summary>
    /// 引数のパラメータの値を増減させる
    /// </summary>
    /// <param name="str"></param>
    /// <param name="param">増減するパラメータ</param>
    /// <param name="cnt">選択できる値の種類</param>
    /// <param name="type"></param>
    /// <param name="max">パラメータの上限</param>
    /// <returns></returns>
    static private int drawParam(string str, int param, int cnt, int type, int max)
    {
        string p = null;
        int megika = 1;
        int i;

        // Only the highlighted row reacts to keys. Out-of-range results jump to the other end
        // instead of wrapping: for hex max 255 at digit 1 (step 16), 250 + 16 gives 0 and 0 - 16
        // gives 255. For a flag the step is 1 at any digit, and 1 + 1 > 1 gives 0 while 0 - 1
        // gives 1, so either key toggles it.
        if (cnt == proc[1])
        {
            for (i = 0; i < val[0]; i++)
            {
                megika *= type;
            }

            if (Sys.checkKey2(2, (1 << 16)))
            {
                param = param - megika;
            }
            if (Sys.checkKey2(2, (1 << 18)))
            {
                param = param + megika;
            }

            if (param > max)
            {
                param = 0;
            }

            if (param < 0)
            {
                param = max;
            }


            // A grey 14 by 12 box marks the edited digit. Values are right-aligned at x 225 with
            // 14 pixels per character, and the box moves left 14 pixels for each step of val[0].
            Sys.setColor(80, 80, 80);
            Sys.fillRect(225 - (val[0] * PARTY_MIKIRI2) - PARTY_NEWFLG, 32 + (cnt * PARTY_WAZA2),
                PARTY_MIKIRI2, PARTY_MIKIRI1);
        }

        drawParamName(str, cnt);

        // 表示する配列を指定する
        if (type == 1)
        {
            // flg
            if (param == 1)
            {
                p = "ON";
            }
            else {
                p = "OFF";
            }
        }
        // Type 1 is handled by the separate branch above, and this chain leaves its text alone.
        // Only types 1, 2, 10 and 16 produce text; hex uses the lower-case digits of
        // Convert.ToString.
        if (type == 2)
        {
            // bin
            p = System.Convert.ToString(param, 2);

        }
        else if (type == 16)
        {
            // hex
            p = System.Convert.ToString(param, 16);

        }
        else if (type == 10)    // dec
        {
            p = System.Convert.ToString(param);

        }

        // The value is right-aligned as x = 225 - length*14 on the same row as its label.
        Sys.drawString(p, 225 - (p.Length * PARTY_MIKIRI2), 32 + (cnt * PARTY_WAZA2));
        return param;
    }

    private static string getPlayerName(int no)
    {
        // The character number is the low 15 bits, without the emperor flag. 256 and 257 have
        // fixed names, and every other number comes from name table 2.
        int charaNo = Work.memberdata[no][0] & 32767;
        if (charaNo == 256)
        {
            return "最終皇帝　男";
        }
        else if (charaNo == 257)
        {
            return "最終皇帝　女";
        }
        else
        {
            return RSDebug.getName(2, charaNo);
        }
    }

    // ****************	メンバー	****************
    /// <summary>
    /// 文字列取得
    /// </summary>
    /// <param name="type">
    /// 3 モンスター名
    /// 2 基本名称
    /// 4 技名称
    /// 1 アイテム
    /// </param>
    /// <param name="no">取得する番号</param>
    /// <returns>取得した文字列</returns>
    static public string getName(int type, int no)
    {
        // Name bytes start at get_nameAdd(type, no) and run for namestr_size[type] & 0xFF bytes,
        // so every entry of a table has the same byte budget. A byte below 0x50 leads a two-byte
        // code, lead*256 + next - 0x1F00: 0x20, 0x05 gives 0x2005 - 0x1F00 = 0x105. A code of 0x50
        // ends the name early; any other code indexes one character of Window.fonttbl.
        int nameadr = Data.get_nameAdd(type, no);
        int nameend = nameadr + (Data.namestr_size[type] & 0xFF);
        int code;
        string p = string.Empty;

        while (nameadr < nameend)
        {
            code = (Data.namestr[nameadr++] & 0xFF);
            if (code < 0x50)
            {
                code = (code * 0x100) + (Data.namestr[nameadr++] & 0xFF);
                code -= 0x1f00;
            }
            if (code == 0x50)
            {
                break;
            }

            p += Window.fonttbl.Substring(code, 1);
        }

        return p;
    }

    /// <summary>
    /// Bit order for getbit() and setbit(): HI counts from bit 7 down and LOW from bit 0 up.
    /// </summary>
    private static int GETBIT_HI = 0;
    private static int GETBIT_LOW = 1;

    /// <summary>
    /// buff[baseAdd]の引数idのビットのいちを1か0か返す
    /// </summary>
    /// <param name="buff">目当てのデータが入っている配列</param>
    /// <param name="baseAdd">配列の添え字</param>
    /// <param name="id">ビットの位置</param>
    /// <param name="type">ビットの位置の基準</param>
    /// <returns></returns>
    private static int getbit(int[] buff, int baseAdd, int id, int type)
    {

        // id/8 picks the entry after baseAdd and id&7 the bit within it; the result is 1 or 0.
        int offset = id / 0x08;
        int bit;
        if (type == GETBIT_HI)
        {
            bit = 128 >> (id & 7);
        }
        else {
            bit = 1 << (id & 7);
        }

        if ((buff[baseAdd + offset] & bit) != 0)
        {
            return 1;
        }
        else {
            return 0;
        }
    }

    private static void setbit(int[] buff, int baseAdd, int id, int type, int param)
    {

        // Uses the same addressing as getbit(); param 1 sets the bit and any other value clears
        // it.
        int offset = id / 0x08;
        int bit;
        if (type == GETBIT_HI)
        {
            bit = 128 >> (id & 7);
        }
        else {
            bit = 1 << (id & 7);
        }

        if (param == 1)
        {
            buff[baseAdd + offset] = (buff[baseAdd + offset] | bit);
        }
        else {
            buff[baseAdd + offset] = (buff[baseAdd + offset] & ~bit);
        }
    }

    public static void npc_data_set(int memberId, int value1)
    {
        // Fills member memberId from a data record chosen by the low 15 bits of value1. Numbers
        // below 256 read npc_data, 288 and up read new_npc_data at no-288, and 256..287 go to
        // snpc_data_set(). Records are 10 bytes.
        int[] work2 = new int[5];
        int[] work = Work.memberdata[memberId];

        byte[] npc_data = Data.npc_data;
        int atai;
        int no = value1 & 32767;
        if (no >= 256)
        {
            if (no >= 288)
            {            // npc_new_data
                no -= 288;
                npc_data = Data.new_npc_data;
            }
            else {           // snpc_data
                snpc_data_set(memberId, no, value1);
                return;
            }
        }
        work2[0] = no * 0x0A;

        // Word 0 is written before get_obj_number() receives the member's array.
        work[0] = value1;
        work[2] = Data.get_obj_number(work);
        // Byte 0 goes to word 3. Bytes 1..3 each split into two nibbles, low first, across words
        // 128..133 (byte 0x3A gives 10 then 3). Byte 5 goes to word 103 and byte 9 to word 9;
        // bytes 4, 6, 7 and 8 are not read here.
        atai = npc_data[work2[0]] & 255;
        work[3] = atai;
        atai = npc_data[(work2[0] + 1)] & 255;
        work[128] = (atai & 15);
        work[129] = (atai >> 4);
        atai = npc_data[(work2[0] + 2)] & 255;
        work[130] = (atai & 15);
        work[131] = (atai >> 4);
        atai = npc_data[(work2[0] + 3)] & 255;
        work[132] = (atai & 15);
        work[133] = (atai >> 4);
        atai = npc_data[(work2[0] + 5)] & 255;
        work[103] = (atai);
        atai = npc_data[(work2[0] + 9)] & 255;
        work[9] = (atai);
    }

    private static void snpc_data_set(int memberId, int no, int value1)
    {
        int atai;
        int[] work = Work.memberdata[memberId];
        // snpc records are 43 bytes, numbered from 256. Word 2 is value1's low byte plus 32 (260
        // gives 4 + 32 = 36), word 9 comes from byte 41, and the other fields are laid out as in
        // npc_data_set().
        no = (no - 256) * 43;

        work[0] = (value1);
        work[2] = ((value1 & 0xFF) + 32);
        atai = Data.snpc_data[no] & 255;
        work[3] = (atai);
        atai = Data.snpc_data[no + 1] & 255;
        work[128] = (atai & 15);
        work[129] = (atai >> 4);
        atai = Data.snpc_data[no + 2] & 255;
        work[130] = (atai & 15);
        work[131] = (atai >> 4);
        atai = Data.snpc_data[no + 3] & 255;
        work[132] = (atai & 15);
        work[133] = (atai >> 4);
        atai = Data.snpc_data[no + 5] & 255;
        work[103] = (atai);
        atai = Data.snpc_data[no + 41] & 255;
        work[9] = (atai);
    }

    static public void update()
    {
        // Key 7 opens the map page only from process 2 while battle_flg, tono_flg and exevt_flg
        // are clear and Main.core.proc is 1, 0. Key 9 opens the main page from any process except
        // 4 and saves the soft labels first. Since the first entry sets Main.proc to 4, the second
        // check cannot also fire in the same call.
        if (Main.proc == 2)	// ★デバックメインページに移行
        {
            if (Sys.checkKey(1, 7)
                && Main.core.battle_flg == 0
                && Main.core.tono_flg == 0
                && Main.core.exevt_flg == 0
                && Main.core.proc[0] == 1
                && Main.core.proc[1] == 0)
            {
                Main.disp.retproc = Main.proc;
                Main.proc = 4;
                Main.disp.init = true;  // run() has already compared proc for this frame: RSDebug.init next frame
                proc[0] = 0;
            }
        }

        if (Main.proc != 4)		// ★マップデバック
        {
            if (Sys.checkKey(1, 9))
            {
                labeldispBuf[0] = Sys.labeldispno[0][0];
                labeldispBuf[1] = Sys.labeldispno[0][1];

                // Soft labels 0 and 1 are set to 0 and 4 while the screen is up.
                Sys.setSoftLabel(0, 0);
                Sys.setSoftLabel(1, 4);

                Main.disp.retproc = Main.proc;
                Main.proc = 4;
                Main.disp.init = true;
                proc[0] = 1;
            }
        }

        if (Sys.DEBUGMODE3)
        {
            // Under DEBUGMODE3, key 11 switches the frame time to flameTime (200 until edited on
            // ATHER). It returns to Sys.frametime when checkKey mode 0 is false and mode 3 is true
            // for that key.
            if (Sys.checkKey(1, 11))
            {
                Main.disp.frametime = flameTime;
            }
            if (Sys.checkKey(0, 11) == false && Sys.checkKey(3, 11) == true)
            {
                Main.disp.frametime = Sys.frametime;
            }
        }


    }

    /// <summary>
    /// デバッグプロセスを抜けて主人公のマップを表示
    /// </summary>
    static public void exitDebugPage()
    {
        // Always returns to process 2, and restores the soft labels last saved on a key-9 entry.
        Main.proc = 2;
        Sys.setSoftLabel(0, labeldispBuf[0]);
        Sys.setSoftLabel(1, labeldispBuf[1]);
    }

    static public void FullStatus()
    {
        // Applies the same max-out writes as ATHER row 2 outside the debug screen; member stats
        // are set for the first partydata[24] members.
        int i;
        for (i = 0; i < (256 / 8); i++)
        {
            Work.partydata[257 + i] = 255;
            Work.partydata[289 + i] = 255;
            Work.partydata[321 + i] = 255;
            Work.partydata[353 + i] = 255;
        }
        for (i = 0; i < 11; i++)
        {
            Work.partydata[385 + i] = (50);		// スキルレベルを50に
        }
        for (i = 0; i < 232; i++)
        {
            Work.partydata[421 + i] = (99);
        }

        // パーティー情報にも
        {
            int j;
            int cntMax = Work.partydata[MEMBER_WAZACON];
            for (j = 0; j < cntMax; j++)
            {
                Work.memberdata[j][16] = (999);
                Work.memberdata[j][18] = (99);
                Work.memberdata[j][19] = (99);
                Work.memberdata[j][20] = 250;
                Work.memberdata[j][21] = (250);
                Work.memberdata[j][22] = (250);
                Work.memberdata[j][23] = (250);

                for (i = 0; i < DebugParamName_skill.Length; i++)
                {
                    Work.memberdata[j][24 + i] = (50);		// 属性を最大値にしてスキルレベル最大
                }
            }
        }
    }

    static public int CopyStore(DGraphics g, int x, int y, int width, int height, bool Security)
    {
        return 0;
    }

    /// <summary>
    /// 引数の画像を指定サイズで切り抜いて渡す
    /// </summary>
    /// <param name="g"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="exp">切り抜いた画像の拡大度合い</param>
    /// <returns></returns>
    static public Image ExpImage(DGraphics g, int x, int y, int width, int height, int exp)
    {
        // Magnifies a width by height region by exp. Rows are first duplicated into a buffer laid
        // out width pixels wide, so row i fills rows i*exp .. i*exp+exp-1. The second loop spreads
        // each pixel into exp neighbours, walking from the end so that for i of 1 and up each
        // pixel is read before the writes (which start at i*exp) can reach it. The buffer becomes
        // a width*exp by height*exp image.
        int[] rgb = g.getRGBPixels(x, y, width, height, null, 0);

        int[] img = new int[rgb.Length * exp * exp];

        int i;

        for (i = 0; i < height; i++)
        {
            for (int k = 0; k < exp; k++)
            {
                Array.Copy(rgb, i * width, img,
                    i * exp * width + k * width, width);
            }
        }

        for (i = rgb.Length * exp - 1; i > 0; i--)
        {
            for (int j = 0; j < exp; j++)
            {
                img[i * exp + j] = img[i];
            }
        }

        Image exportImage;

        exportImage = Image.createImage(width * exp, height * exp, img, 0);

        return exportImage;
    }

    /// <summary>
    /// Magnifier state: the scale and the region's top-left, changed by the two functions below and
    /// read by ExpImage_DrawRange().
    /// </summary>
    static private int g_expImage_exp = 2;
    static private int g_expImage_posx = 60;
    static private int g_expImage_posy = 60;

    static public void ExpImage_PosChange(int posUpX, int posUpY)
    {
        // Moves the region by the given offsets without a clamp; ExpImage_DrawRange() clips it to
        // the screen.
        g_expImage_posx += posUpX;
        g_expImage_posy += posUpY;
    }

    static public void ExpImage_ExpChange()
    {
        // Cycles the scale 2, 3 ... 8 and then back to 2.
        g_expImage_exp++;
        if (g_expImage_exp > 8)
        {
            g_expImage_exp = 2;
        }
    }

    /// <summary>
    /// View modes for ExpImage_DrawRange(): NOMAL draws the magnified copy, and RANGE outlines the
    /// region.
    /// </summary>
    public const int EXPIMAGE_VIEW_NOMAL = (0);
    public const int EXPIMAGE_VIEW_RANGE = (EXPIMAGE_VIEW_NOMAL + 1);

    static public void ExpImage_DrawRange(DGraphics g, int view)
    {
        int x = g_expImage_posx;
        int y = g_expImage_posy;
        int width;
        int height;
        // The region is 240/exp pixels square (exp 3 gives 80, exp 7 gives 34) and is clipped to
        // the 240 by 240 screen. At exp 2, x = -10 gives width 110 from x 0, and x = 200 gives
        // width 40. Nothing is drawn when clipping leaves no area.
        width = height = 240 / g_expImage_exp;

        if (x < 0)
        {
            width = width + x;
            x = 0;
        }
        if (y < 0)
        {
            height = height + y;
            y = 0;
        }
        if (x + width > 240)
        {
            width = 240 - x;
        }
        if (y + height > 240)
        {
            height = 240 - y;
        }

        if (width > 0 && height > 0)
        {
            // RANGE outlines the region in red, and NOMAL draws the magnified copy at 0,0. Any
            // other view value draws nothing.
            if (view == EXPIMAGE_VIEW_RANGE)
            {
                g.setColor(DGraphics.getColorOfRGB(255, 0, 0));
                g.drawRect(x, y, width - 1, height - 1);
            }

            if (view == EXPIMAGE_VIEW_NOMAL)
            {
                g.drawImage(
                    ExpImage(g, x, y, width, height, g_expImage_exp),
                    0, 0
                    );
            }
        }


    }

}
