/*
 * Splits an underscore-separated name such as 'mtxt_itm_3_s_R' into a NameData. The first part
 * selects the kind, and the next one to three parts supply its data and are rejoined as the name.
 * Every part after those is read as a flag. useCnt marks where the name ends and the flags begin.
 */
using System.Collections.Generic;

//--------------------------------------------------------------------------------------------------
//変数含む名前の分解処理
class NameDecompose
{
    static Dictionary<string, int> StatusSheetTypeTbl;
    static Dictionary<string, int> MsgSheetTypeTbl;

    /// <summary>
    /// 文字列を名前情報に分解
    /// </summary>
    public static NameData decompose(string namingConvention)
    {
        // string.Split returns at least one element, so part 0 exists; the known prefixes also
        // read conts[1] and so need at least two parts.
        string[] conts = namingConvention.Split('_');
        int icntMax = conts.Length;
        if (icntMax == 0) return null;

        NameData nd = new NameData();

        //変数名に使用しているデータ数(変数以外の部分を認識するためのもの)
        int useCnt = 0;
        switch (conts[0])
        {
        //メニューメッセージ
        case "mtxt":
            {
                nd.type = 0;
                // An unknown sheet name gives 18, which GetMenuMsg rejects, so such names resolve
                // to empty text.
                nd.data1 = GetMenuSheetType(conts[1]);
                if (icntMax == 2){ useCnt = 2; }
                else
                {
                    // 'n' stores VARIABLE_NUMBER, and a non-number ends the name after two parts.
                    // Example 'mtxt_itm_3_s_R': data1 is 6 and data2 is 3. 's' fails as a serial,
                    // so useCnt is 3 and the name is 'mtxt_itm_3'. 's' sets isShadow and 'R' sets
                    // basePointLR to 1.
                    if (conts[2] == "n")
                    {
                        nd.data2 = 10000;
                    }
                    else
                    {
                        int wordNo = 0;
                        if (int.TryParse(conts[2], out wordNo)) nd.data2 = wordNo;
                        else { useCnt = 2; break; }
                    }

                    if (icntMax == 3) { useCnt = 3; }
                    else
                    {
                        int serial = 0;
                        if (int.TryParse(conts[3], out serial)) nd.serialNumber = serial;
                        else { useCnt = 3; break; }
                        useCnt = 4;
                        break;
                    }
                }
                break;
            }
        //ストーリーテキスト
        case "stxt":
            {
                nd.type = 1;
                // Part 1 must be numeric or int.Parse throws; any third part, whatever its text,
                // is taken as the variable marker and kept in the name, so it is never read as a
                // flag.
                nd.data1 = int.Parse(conts[1]);
                if (icntMax >= 3)
                {
                    nd.data2 = 10000;
                    useCnt = 3;
                }
                else useCnt = 2;
                break;
            }
        //メニュー画像
        case "mpic":
            {
                nd.type = 2;
                nd.data1 = GetMenuSheetType(conts[1]);
                if (icntMax == 2) { useCnt = 2; }
                else
                {
                    if (conts[2] == "n")
                    {
                        nd.data2 = 10000;
                    }
                    else
                    {
                        int wordNo = 0;
                        if (int.TryParse(conts[2], out wordNo)) nd.data2 = wordNo;
                        else { useCnt = 2; break; }
                    }
                    useCnt = 3;
                    break;
                }
                break;
            }
        //ステータスメッセージ
        case "sttxt":
            {
                nd.type = 3;
                nd.data1 = GetStatusType(conts[1]);
                if (icntMax == 2) { useCnt = 2; }
                else
                {
                    int wordNo = 0;
                    // A numeric part 2 becomes serialNumber; otherwise serialNumber stays 1 and
                    // part 2 is read as a flag.
                    if (int.TryParse(conts[2], out wordNo)) nd.serialNumber = int.Parse(conts[2]);
                    else { useCnt = 2; break; }
                    useCnt = 3;
                    break;
                }
                break;
            }
        //ステータス画像
        case "stpic":
            {
                nd.type = 4;
                nd.data1 = GetStatusType(conts[1]);
                if (icntMax == 2) { useCnt = 2; }
                else
                {
                    int wordNo = 0;
                    if (int.TryParse(conts[2], out wordNo)) nd.serialNumber = int.Parse(conts[2]);
                    else { useCnt = 2; break; }
                    useCnt = 3;
                    break;
                }
                break;
            }

        // Unknown prefix: useCnt stays 0, the name stays empty and every part, including the
        // first, goes through the flag loop.
        default:
            if (icntMax == 0) return null;
            break;
        }

        for (int i = 0; i < useCnt; i++)
        {
            // Rejoins the first useCnt parts with underscores between them and none after the
            // last.
            nd.name += conts[i];
            if (i + 1 == useCnt) break;
            nd.name += "_";
        }

        // Unknown flags are ignored; the last of R, L, C sets the horizontal anchor, of B, U the
        // vertical one.
        for (int i = useCnt; i < icntMax; i++)
        {
            // 'C' writes 4 into the same field as L and R, so whichever of the three comes last
            // wins.
            switch (conts[i])
            {
            case "s":
                nd.isShadow = true;
                break;
            case "R":
                nd.basePointLR = 1;
                break;
            case "L":
                nd.basePointLR = 0;
                break;
            case "B":
                nd.basePointUCB = 2;
                break;
            case "U":
                nd.basePointUCB = 3;
                break;
            case "C":
                nd.basePointLR = 4;
                break;
            }
        }

        return nd;
    }

    //メニュー文章のタイプ
    private static int GetMenuSheetType(string parts)
    {
        // Short names in the same order as MsgDataManager's sheet list, so the returned index is
        // that sheet's slot; unknown names give 18.
        string[] MenuSheetList = { "player", "placem", "placew", "area", "cmd", "npc", "itm",
                                 "itmtxt", "frm", "frmtxt", 
                                 "frmc", "job", "monst", "mgc", "mgctxt", "floor", "record" };

        for (int i = 0, max = MenuSheetList.Length; i < max; i++)
        {
            if (MenuSheetList[i] == parts) return i;
        }
        return 18;
    }
    private static int GetStatusType(string parts)
    {
        // The 28 names map to 0 to 27; an unknown name gives 28.
        string[] StatusSheetList = {"hp", "lp", "crown", "sex", "jutsu", "waza", "ude", "kiyo", "maryo",
                                             "tairyo", "kogeki", "bougyo", "boumax", "botoku", "zoku", "syouhi", "buki",
                                             "time", "year", "money", "sobisu", "motisu", "hpmax", "lpmax", "jutsux", "wazax",
                                              "page", "pagex"};
        for (int i = 0, max = StatusSheetList.Length; i < max; i++)
        {
            if (StatusSheetList[i] == parts) return i;
        }
        return 28;
    }



}
