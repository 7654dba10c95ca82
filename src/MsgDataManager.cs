/*
 * Loads menu messages, story synopses and a revision string from Unity text resources into static
 * tables, then answers lookups by sheet and message ID. ReadFile must run before any Get call;
 * until then lookups return an empty string, null or the empty revision. Menu sheets sit in a
 * 17-slot array indexed by GetSheetTypeID, in the same order as NameDecompose's short sheet names.
 */
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------------------------------------------------------
class MsgDataManager
{
    //メッセージシート

    //テキストファイルパス
    private const string MENU_MSG_FILE_PATH = "ENGLISH_ROADMENU_WIN32";
    private const string SCENARIO_FILE_PATH = "ENGLISH_ROADSTORY_WIN32";
    private const string REV_FILE_PATH = "rev";

    //各シートID
    //player_list,place_m,place_w,area_list,command_menu,npc_name_list,
    //item_menu,item_txt,formation_menu,formation_txt,formation_char,
    //job_name_menu,monster_menu,magic_menu,magic_txt,floor_menu,record_menu

    private class MsgData
    {
        public string msg;
    }
    private class ScenarioData
    {
        public string scenarioName;
        public string[] scenarioText;

        public void DebagText()
        { 
            Debug.Log(scenarioName);
            foreach (string text in scenarioText)
            {
                Debug.Log(text);
            }
        }
    }

    /// <summary>
    /// One dictionary per known sheet; slots for sheets missing from the file stay null, which
    /// GetMenuMsg checks.
    /// </summary>
    private static Dictionary<int, MsgData>[] mMenuMsgList = new Dictionary<int, MsgData>[17];
    private static Dictionary<int, ScenarioData> mScenarioList = new Dictionary<int, ScenarioData>();
    private static string mRev = string.Empty;

    public static void ReadFile()
    {
        ReadMenuMsg();
        ReadScenario();
        ReadRev();
    }

    private static void ReadMenuMsg()
    {
        TextAsset ta = Resources.Load(MENU_MSG_FILE_PATH) as TextAsset;
        if (ta == null)
        {
            Debug.Log("メニューMSG読み込み失敗");
            return;
        }

        // Each '{' starts a sheet whose name ends at '}', followed by '^id~text' entries. Example:
        // '{item_menu}^1~Potion^2~Ether' fills slot 6 with 1 to Potion and 2 to Ether. Piece 0,
        // before the first brace, is skipped.
        string[] sheetsText = ta.text.Split('{');
        for (int sheetmCnt = 1, sheetsMax = sheetsText.Length; sheetmCnt < sheetsMax; sheetmCnt++)
        {
            //シート名取得
            string sheetName = sheetsText[sheetmCnt].Split('}')[0];
            // Unknown names give 18 and the sheet is skipped, which also keeps the index inside
            // the 17-slot array.
            int sheetTypeId = GetSheetTypeID(sheetName);

            //特殊シートは飛ばす
            if (sheetTypeId == 18) continue;

            mMenuMsgList[sheetTypeId] = new Dictionary<int, MsgData>();

            char[] splitWord = { '^' };
            string[] wordsText = sheetsText[sheetmCnt].Split(splitWord);
            for (int wordCnt = 1, wordMax = wordsText.Length; wordCnt < wordMax; wordCnt++)
            {
                string[] secondSplit = wordsText[wordCnt].Split('~');
                // Pieces without '~' are ignored. The ID must parse or int.Parse throws, a
                // repeated ID in one sheet makes Add throw, and text after a second '~' is
                // dropped.
                if (secondSplit.Length > 1)
                {
                    int msg_id = int.Parse(secondSplit[0]);
                    MsgData data = new MsgData();
                    data.msg = secondSplit[1];
                    mMenuMsgList[sheetTypeId].Add(msg_id, data);
                }
            }
        }
    }

    private static void ReadScenario()
    {
        TextAsset ta = Resources.Load(SCENARIO_FILE_PATH) as TextAsset;
        if (ta == null)
        {
            Debug.Log("あらすじ読み込み失敗");
            return;
        }
        // Each '^' record reads 'no~name~x~text~x~text...', with texts at odd positions from 3;
        // six fields give (6 - 2) / 2 = 2 texts, from positions 3 and 5.
        string[] wordsText = ta.text.Split('^');
        for (int wordCnt = 0, wordMax = wordsText.Length; wordCnt < wordMax; wordCnt++)
        {
            string[] secondSplit = wordsText[wordCnt].Split('~');
            if (secondSplit.Length > 1)
            {
                ScenarioData data = new ScenarioData();

                // Record 9999 is skipped, but records after it are still read.
                int scenarioNo = int.Parse(secondSplit[0]);
                //終端コードは読み込まない
                if (scenarioNo == 9999) continue;

                data.scenarioName = secondSplit[1];
                data.scenarioText = new string[(secondSplit.Length - 2) / 2];
                for (int i = 0, max = data.scenarioText.Length; i < max; i++)
                {
                    // A text whose second character is a newline loses its first two characters.
                    data.scenarioText[i] = secondSplit[1 + (i + 1) * 2];
                    //日本語版にとっては不要な処理
                    if (data.scenarioText[i].Length > 1 && data.scenarioText[i][1] == '\n')
                        data.scenarioText[i] = data.scenarioText[i].Remove(0, 2);
                }

                // A duplicate number is logged, then Add throws on it.
                if (mScenarioList.ContainsKey(scenarioNo))
                    Debug.Log(scenarioNo + "," + data.scenarioName);

                mScenarioList.Add(scenarioNo, data);
            }
        }
    }

    private static void ReadRev()
    {
        TextAsset ta = Resources.Load(REV_FILE_PATH) as TextAsset;
        if (ta == null) return;
        char[] splitWord = { '\n' };
        // Only the first line is kept; without the resource mRev stays empty.
        mRev = ta.text.Split(splitWord)[0];
    }

    public static string GetMenuMsg(int sheetTypeId, int msg_id)
    {
        if (sheetTypeId >= 0 && sheetTypeId < 17)
        {
            if (sheetTypeId == 0)
            {
                // For sheet 0, IDs 257 and 258 (index 256 and 257) return a name from Main.menu
                // instead of the table.
                int index = msg_id - 1;
                //経験値記録床の名前　意味は256：No1教官　257：No1兵卒
                if (index == 256 || index == 257)
                {
                    return Main.menu.get_lastempname(-1);
                }
            }
            Dictionary<int, MsgData> data = mMenuMsgList[sheetTypeId];
            if (data != null && data.ContainsKey(msg_id))
            {
                return data[msg_id].msg;
            }
        }
        // Out-of-range sheets, unloaded sheets and missing IDs all yield an empty string.
        return string.Empty;
    }

    public static string[] GetScenario(int scenarioId)
    {
        if(mScenarioList.ContainsKey(scenarioId))
        {
            return mScenarioList[scenarioId].scenarioText;
        }
        // Null, not an empty array, for an unknown ID.
        return null;
    }
    public static string GetRev() { return mRev; }

    private static int GetSheetTypeID(string sheet_name)
    {
        string[] SheetList = { "player_list", "place_m", "place_w", "area_list", "command_menu",
                             "npc_name_list", "item_menu", "item_txt", "formation_menu", "formation_txt",
                             "formation_char", "job_name_menu", "monster_menu", "magic_menu", "magic_txt",
                             "floor_menu", "record_menu" };

        for (int i = 0, max = SheetList.Length; i < max; i++)
        {
            if (SheetList[i] == sheet_name) return i;
        }

        return 18;
    }
}
