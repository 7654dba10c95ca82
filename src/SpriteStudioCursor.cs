using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static helper that blinks the text of the touched menu object and of listed flashing objects,
/// and draws a main cursor, a sub cursor and MaxFree free cursors.
/// </summary>
public class SpriteStudioCursor
{
	/// <summary>
	/// カーソルが出ているオブジェクト名
	/// </summary>
	public static string m_TouchObject;

	/// <summary>
	/// 前フレームのタッチしたオブジェクト名
	/// </summary>
	public static string m_PrevTouchObject;

	/// <summary>
	/// 文字
	/// </summary>
	static float m_StringColor;

	/// <summary>
	/// 文字の加算値
	/// </summary>
	static float m_StringColorAdd;

	/// <summary>
	/// メインカーソルに使用するテクスチャ
	/// </summary>
	static Texture2D m_TextureMainCursor;

	/// <summary>
	/// サブカーソルに使用するテクスチャ
	/// </summary>
	static Texture2D m_TextureSubCursor;

	/// <summary>
	/// 文字を減滅表示するオブジェクトリスト
	/// </summary>
	static List<string> m_FlashingObjectList = new List<string>();

	/// <summary>
	/// カーソル
	/// </summary>
	static CSpriteStudioCursorObject m_Cursor;

	/// <summary>
	/// フリー
	/// </summary>
	static int MaxFree = 5;
	/// <summary>
	/// Holds MaxFree cursors indexed 0 to MaxFree-1; SetVisibleFreeCursor and
	/// SetVisibleFreeSubCursor do not check the index.
	/// </summary>
	static CSpriteStudioCursorObject[] m_FreeCursor;

	/// <summary>
	/// カーソルのスペース
	/// </summary>
	static int m_CursorSpace;

	/// <summary>
	/// ２回続けて押されたかどうか
	/// </summary>
	static bool m_IsDoubleSelect;

	/// <summary>
	/// 初期化が完了してるか
	/// </summary>
	static bool m_IsInitialize = false;

	/// <summary>
	/// 初期化
	/// </summary>
	public static void Initialize()
	{
		m_TouchObject = string.Empty;
		m_PrevTouchObject = string.Empty;
		m_StringColor = 1.0f;
		// The text brightness starts at full and falls by 0.1 per Update.
		m_StringColorAdd = -0.1f;

		//カーソルテクスチャー読み込み
		m_TextureMainCursor = Util.LoadTexture("menu/btn/cursor_00.png");
		m_TextureMainCursor.wrapMode = TextureWrapMode.Clamp;
		m_TextureSubCursor = Util.LoadTexture("menu/btn/cursor_01.png");
		m_TextureSubCursor.wrapMode = TextureWrapMode.Clamp;

		//カーソル
		m_Cursor = new CSpriteStudioCursorObject();
		m_Cursor.Initialize(m_TextureMainCursor, m_TextureSubCursor);
		m_Cursor.m_IsVisibleMain = true;

		//フリー
		m_FreeCursor = new CSpriteStudioCursorObject[MaxFree];
		for (int i = 0; i < MaxFree; i++)
		{
			m_FreeCursor[i] = new CSpriteStudioCursorObject();
			m_FreeCursor[i].Initialize(m_TextureMainCursor, m_TextureSubCursor);
		}

		//幅
		m_CursorSpace = 5;
		// Update does nothing until this is set, so Initialize must run before the first Update.
		m_IsInitialize = true;
	}

	/// <summary>
	/// 削除
	/// </summary>
	public static void Release()
	{
		//リストを削除
		RemoveFlashingObjectAll();
		
		//画像を破棄
		Util.Destroy(m_TextureMainCursor);
		Util.Destroy(m_TextureSubCursor);
		m_TextureMainCursor = null;
		m_TextureSubCursor = null;

		//カーソルを解放
		m_Cursor.Release();

		//フリー
		for (int i = 0; i < MaxFree; i++)
		{
			m_FreeCursor[i].Release();
		}

		m_IsInitialize = false;
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	public static void Update()
	{
		//初期化が完了してない場合、処理しない
		if (!m_IsInitialize)
		{
			return ;
		}

		//ボタンが押されたオブジェクト名
		string TouchObjectName = InputManager.get_button_name_touch_up(0);

		//文字を描画する場合は状態を更新
		if (TouchObjectName != string.Empty && IsDrawStringObject(TouchObjectName))
		{
			// Touching the same object again sets the double-select flag without restarting the
			// blink or the sound.
			if (TouchObjectName == m_PrevTouchObject)
			{
				m_IsDoubleSelect = true;
			}

			//前回と同じ場合は処理しない
			if (TouchObjectName != m_PrevTouchObject)
			{
				Sound.setSe(212, 10);

				m_TouchObject = TouchObjectName;
				m_PrevTouchObject = TouchObjectName;
				m_StringColor = 1.0f;
				m_StringColorAdd = -0.1f;
				m_IsDoubleSelect = false;
			}
		}

		//文字の色
		m_StringColor += m_StringColorAdd;
		// Brightness bounces between 0 and 1: from 1.0 it takes about ten frames to go below 0,
		// then it is clamped to 0 and rises by 0.1 until it passes 1.
		if(1 < m_StringColor && 0 < m_StringColorAdd)
		{
			m_StringColor = 1.0f;
			m_StringColorAdd = -0.1f;
		}
		if(m_StringColor < 0 && m_StringColorAdd < 0)
		{
			m_StringColor = 0.0f;
			m_StringColorAdd = 0.1f;
		}


		//全スプライトスタジオオブジェクトに文字色を設定
		int Num = SpriteStudioManager.GetSpriteStudioCount();
		for(int i = 0; i < Num; i++)
		{
			//カーソルが当たってるオブジェクトを描画
			CSpriteStudioObject SS = SpriteStudioManager.GetSpriteStudioFromIndex(i);
			if (!SS.IsReady ())
			{
				continue;
			}
			DrawColorString(SS, m_TouchObject);

			//フラッシュするオブジェクトをに描画
			for(int ii = 0; ii < m_FlashingObjectList.Count; ii++)
			{
				//スタートと同じオブジェクトは処理しない
				if(m_FlashingObjectList[ii] == m_TouchObject)
				{
					continue;
				}

				DrawColorString(SS, m_FlashingObjectList[ii]);
			}
		}
		
		//サブカーソルを描画
		m_Cursor.DrawSub();

		//フリー
		for(int i =0; i < MaxFree; i++)
		{
			m_FreeCursor[i].DrawMain();
			m_FreeCursor[i].DrawSub();
		}
	}

	/// <summary>
	/// リセット
	/// </summary>
	public static void Reset()
	{
		m_TouchObject = string.Empty;
		m_PrevTouchObject = string.Empty;
		m_StringColor = 1.0f;
		m_StringColorAdd = -0.1f;
		m_Cursor.Reset(true);

		for (int i = 0; i < MaxFree; i++)
		{
			m_FreeCursor[i].Reset(false);
		}

		m_CursorSpace = 5;
	}

	/// <summary>
	/// 文字色を付けて描画する
	/// </summary>
	/// <param name="SSObject">SS object.</param>
	/// <param name="ObjectName">Object name.</param>
	static void DrawColorString(CSpriteStudioObject SSObject, string ObjectName)
	{
		//文字を未設定の場合は処理しない
		CSpriteAnalyze Anaylzer = SSObject.GetAnalyzeData(ObjectName);
		if(Anaylzer == null)
		{
			return ;
		}

		//座標
		Rect rect = SSObject.GetSpriteRect (Anaylzer.SSTriangle2.name);
		int X = (int)rect.x;
		int Y = (int)rect.y;
		
		//カーソルの座標
		m_Cursor.m_MainPosX = X - m_TextureMainCursor.width /2 - m_CursorSpace;
		m_Cursor.m_MainPosY = Y;

		//カーソルの座標を変更する
		if (Anaylzer.Data.basePointLR == (int)BasePointType.RIGHT)
		{ 
			X = (int)(rect.x + rect.width);
			Y = (int)rect.y;
		}
		else
		if (Anaylzer.Data.basePointLR == (int)BasePointType.CENTER)
		{ 
			X = (int)(rect.x + rect.width/2);
			Y = (int)rect.y;
		}


		if (Anaylzer.DrawString != string.Empty)
		{
			//文字の色
			Color DrawStringColor = GetStringColor(Anaylzer.Data.fontColor);
			
			//文字を描画
			int LR = Anaylzer.Data.basePointLR;
			int UCB = Anaylzer.Data.basePointUCB;

			//文字の大きさを考慮して、文字の座標を調整する
			float FontSize = 1.0f;
			// FontSizeW is computed but not used; only the height ratio scales the font.
			float FontSizeW = rect.width/GS.StrDot(Anaylzer.DrawString);
			float FontSizeH = rect.height/GS.m_font[GS.m_font_id].fontSize;
			// The scale is capped at 1, so the text only shrinks. When it shrinks, Y moves down by
			// the unused height: a 20-pixel rect at scale 0.8 moves it down 4.
			if(FontSizeH < FontSize)
			{
				FontSize = FontSizeH;
			}
			if(1.0f < FontSize)
			{
				FontSize = 1.0f;
			}
			if(FontSize < 1.0f)
			{
				Y = (int)rect.y + (int)(rect.height * (1.0f - FontSize));
			}

			GS.DrawStringMenu(Anaylzer.DrawString, X, Y 
			                  , 0
			                  , DrawStringColor
			                  , GS.FontEffect.CURSOR
			                  , LR, UCB
			                  , FontSize);
			
			//タッチしてるオブジェクつの場合はカーソルも描画
			if(m_TouchObject == ObjectName  )
			{
				m_Cursor.DrawMain();
			}
		}
	}

	/// <summary>
	/// 文字の色を取得する
	/// </summary>
	/// <returns>The string color.</returns>
	/// <param name="FontType">Font type.</param>
	static Color GetStringColor(ushort FontType)
	{
		//色を決定
		float R = m_StringColor;
		float G = m_StringColor;
		float B = m_StringColor;
		switch(FontType)
		{
		case 1:	//水色
			break;
		case 2:	//黒色
			R /= 2;
			G /= 2;
			B /= 2;
			break;
		case 3:	//橙色
			R = 1.0f;
			break;
		case 4:	//桃色
			B = 1.0f;
			break;
		case 5:	//不明色
			G = 1.0f;
			break;
		}

		return new Color(R,G,B,1.0f);
	}

	/// <summary>
	/// 指定したオブジェクトに描画する文字列が存在してるか
	/// </summary>
	/// <returns><c>true</c> if this instance is draw string object the specified ObjectName; otherwise, <c>false</c>.</returns>
	/// <param name="ObjectName">Object name.</param>
	static bool IsDrawStringObject(string ObjectName)
	{
		//全スプライトスタジオオブジェクトに文字色を設定
		int Num = SpriteStudioManager.GetSpriteStudioCount();
		for(int i = 0; i < Num; i++)
		{
			CSpriteStudioObject SS = SpriteStudioManager.GetSpriteStudioFromIndex(i);
			if(SS.IsReady ())
			{
				CSpriteAnalyze Analyze = SS.GetAnalyzeData(ObjectName);
				if(Analyze != null)
				{
					if(Analyze.DrawString != string.Empty)
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 減滅させるオブジェクトを追加
	/// </summary>
	/// <param name="ObjectName">Object name.</param>
	public static void AddFlashingObject(string ObjectName)
	{
		// Ignores duplicates, so one removal call always clears the entry.
		if(!m_FlashingObjectList.Contains(ObjectName))
		{
			m_FlashingObjectList.Add(ObjectName);
		}
	}

	/// <summary>
	/// 減滅させるオブジェクトを削除
	/// </summary>
	/// <param name="ObjectName">Object name.</param>
	public static void RemoveFlashingObject(string ObjectName)
	{
		m_FlashingObjectList.Remove(ObjectName);
	}

	/// <summary>
	/// 減滅させるオブジェクトを削除
	/// </summary>
	public static void RemoveFlashingObjectAll()
	{
		m_FlashingObjectList.Clear();
	}


	/// <summary>
	/// メインカーソルの表示を設定
	/// </summary>
	/// <param name="IsVisible">If set to <c>true</c> is visible.</param>
	public static void SetVisibleMainCursor(bool IsVisible)
	{
		m_Cursor.m_IsVisibleMain = IsVisible;
	}

	/// <summary>
	/// サブカーソルの表示を設定
	/// </summary>
	/// <param name="IsVisible">If set to <c>true</c> is visible.</param>
	public static void SetVisibleSubCursor(bool IsVisible)
	{
		m_Cursor.SetVisibleSubCursor(IsVisible);
	}

	/// <summary>
	/// サブカーソルの表示を設定
	/// </summary>
	/// <param name="IsVisible">If set to <c>true</c> is visible.</param>
	public static void SetVisibleSubCursorFixing(bool IsVisible)
	{
		m_Cursor.SetVisibleSubCursorFixing(IsVisible);
	}

	/// <summary>
	/// フリーの表示を設定
	/// </summary>
	/// <param name="i">The index.</param>
	/// <param name="IsVisible">If set to <c>true</c> is visible.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public static void SetVisibleFreeCursor(int i, bool IsVisible, int x=0, int y=0)
	{
		m_FreeCursor[i].SetVisibleMainCursor(IsVisible, x, y);
	}

	/// <summary>
	/// フリーのサブの表示を設定
	/// </summary>
	/// <param name="i">The index.</param>
	/// <param name="IsVisible">If set to <c>true</c> is visible.</param>
	public static void SetVisibleFreeSubCursor(int i, bool IsVisible)
	{
		m_FreeCursor[i].SetVisibleSubCursor(IsVisible);
	}

	/// <summary>
	/// カーソルのスペースを設定
	/// </summary>
	/// <param name="Space">Space.</param>
	public static void SetCursorSpace(int Space)
	{
		m_CursorSpace = Space;
	}

	/// <summary>
	/// ２回続けて押されたかどうか
	/// </summary>
	/// <returns><c>true</c> if this instance is double select; otherwise, <c>false</c>.</returns>
	public static bool IsDoubleSelect()
	{
		return m_IsDoubleSelect;
	}

	/// <summary>
	/// 文字列が拡張描画出来るかどうかを判定する
	/// 改行が無い場合はtrue
	/// </summary>
	/// <param name="str">文字列</param>
	/// <returns>拡張描画出来る場合はtrue、出来ない場合はfalse</returns>
	public static bool IsScaleString(string str)
	{
		// Text containing a newline cannot be drawn scaled.
		for (int i=0; i<str.Length; ++i)
		{
			if (str[i] == '\n')
			{
				return false;
			}
		}
		return true;
	}

}
