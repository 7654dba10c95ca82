/*
 * Holds one name descriptor built by NameDecompose: a kind code, two data fields, a serial number
 * and drawing flags. Only kind 0 resolves to text, through MsgDataManager; the texture and status
 * getters return an empty string and 0.
 */
using UnityEngine;


/// <summary>
/// 文字と判別コードを格納するクラス
/// </summary>
public class NameData
{
    /// <summary>
    /// 可変（読み込み時の変数指定）
    /// </summary>
    public const ushort VARIABLE_NUMBER = 10000;

    /// <summary>
    /// 画像及びメッセージシートと描画シンボル群での名前
    /// </summary>
    public string name;

    /// <summary>
    /// 画像及びメッセージ、メッセージ、透かししか無いので
    /// 対応させる画像群を増やす場合にはここへ記入
    /// 0から順に画像タイプID、メッセージ用IDが入る
    /// </summary>
    public ushort type;

    //メッセージの番号
    public int serialNumber;

    //投げた情報が変数の記し（10000）ならば
    //変数名を入れる
    public int data1;

    public int data2;

    public bool isShadow;

    public ushort basePointLR;

    public ushort basePointUCB;

    public ushort fontColor;

    public NameData()
    {
        //名前条にStringの文字をセットする
        name = string.Empty;

        // Defaults for an unrecognized name: kind 5 matches none of the codes 0 to 4 that
        // NameDecompose assigns, serial is 1, and basePointUCB 3 is the value 'U' sets.
        type = 5;
        serialNumber = 1;
        data1 = 0;
        data2 = 0;
        isShadow = false;

        basePointLR = 0;
        basePointUCB = 3;
        fontColor = 0;

    }

    public string GetMessageText()
    {
        if (type == 0)
        {
            // VARIABLE_NUMBER in data2, set by an 'n' part, looks up message ID 0 of sheet data1.
            if (data2 == VARIABLE_NUMBER)
            {
                return MsgDataManager.GetMenuMsg(data1, 0);
            }
            else
            {
                return MsgDataManager.GetMenuMsg(data1, data2);
            }
        }
        return string.Empty;
    }

    public string GetTextureName()
    {
        return string.Empty;
    }

    public int GetStatusValue()
    {
        return 0;
    }

    public Color GetColor()
    {
        // Codes 1 to 6 pick a color; 0 and any other value give black.
        Color color = Color.black;
        switch (fontColor)
        {
        case 1:
            color = Color.white;
            break;
        case 2:
            color = Color.gray;
            break;
        case 3:
            color = Color.red;
            break;
        case 4:
            color = Color.blue;
            break;
        case 5:
            color = Color.green;
            break;
        case 6:
            color = new Color32(93,227,247,255);
            break;
        }
        return color;
    }



}
