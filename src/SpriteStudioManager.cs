using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static registry of loaded menu layouts, drawn every frame in list order by UpdateAfter.
/// </summary>
public class SpriteStudioManager
{
	/// <summary>
	/// スプライトスタジオを管理するリスト
	/// </summary>
	static List<CSpriteStudioObject> m_SpriteStudioList = new List<CSpriteStudioObject>();

	/// <summary>
	/// バツボタン
	/// </summary>
	public static MenuButton m_MenuButton = new MenuButton();

	/// <summary>
	/// 解析データを取得するかどうか
	/// </summary>
	public static bool m_IsEnableAnalyze;

	/// <summary>
	/// 初期化
	/// </summary>
	public static void Initialize()
	{
		m_SpriteStudioList.Clear ();
		MenuIcon.Initialize ();
		SpriteStudioCursor.Initialize ();
		m_IsEnableAnalyze = true;
	}

	/// <summary>
	/// 破棄
	/// </summary>
	public static void Release()
	{
		m_MenuButton.Release ();
		SpriteStudioCursor.Release ();
		MenuIcon.Release ();
	}

	/// <summary>
	/// 更新前
	/// </summary>
	public static void UpdateBefore()
	{ 
	}

	/// <summary>
	/// 更新後
	/// </summary>
	public static void UpdateAfter()
	{ 
		// The cursor update runs first to set the text colours, then the background, the layouts
		// and the buttons are drawn.
		SpriteStudioCursor.Update();
		MenuBackground.Draw();
		//ピーンの更新描画
		for(int i = 0; i < m_SpriteStudioList.Count; i++)
		{
			m_SpriteStudioList[i].Update();
		}
		m_MenuButton.Draw ();
		MenuIcon.Update();
	}
	
	/// <summary>
	/// スプライトスタジオオブジェクトを追加
	/// </summary>
	/// <param name="FileName">File name.</param>
	public static CSpriteStudioObject AddSpriteStudio(string FileName, bool m_isFadeIn=false)
	{ 
		string FilePath = string.Empty;
		// Files in this list load from the menu/sspj_en folder and all others from menu/sspj;
		// lookup by name tries sspj_en first to match.
		string[] data = {"1_b_2_Control", "2_a_Control", "2_b_2_Control", "2_i_1_Control", 
			"2_j_2_a_Control","5_b_Control", "Title_1_c_2_Control", "Title_1_d_Control", "Title_3_b_Control"};
		if (System.Array.IndexOf(data, FileName) >= 0)
		{ 
			FilePath = "menu/sspj_en/" + FileName;
		}
		else
		{ 
			FilePath = "menu/sspj/" + FileName;
		}
		
		//重複していた場合はログを出す
		int Index = GetSpriteStudioIndex(FilePath);
		// A duplicate path is only logged. A second object is still added, and later lookups by
		// name find only the first.
		if(0 <= Index)
		{ 
			Debug.Log("errro");
		}
		
		//新規作成
		CSpriteStudioObject SS = new CSpriteStudioObject();
		SS.Initialize(FilePath, FileName, m_isFadeIn);
		m_SpriteStudioList.Add(SS);
		
		return SS; 
	}

	/// <summary>
	/// スプライトスタジオオブジェクトを削除
	/// </summary>
	/// <param name="FileName">File name.</param>
	public static void RemoveSpriteStudio(string FileName)
	{
		int Index = GetSpriteStudioIndex("menu/sspj_en/" + FileName);
		if(Index < 0)
		{
			Index = GetSpriteStudioIndex("menu/sspj/" + FileName);
			if(Index < 0)
			{
				return ;
			}
		}

		m_SpriteStudioList[Index].Release ();
		m_SpriteStudioList.RemoveAt (Index);
		// Unloads assets that nothing references any more after the layout is released; this can
		// be slow, so it only runs when a layout was found and removed.
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// スプライトスタジオオブジェクトをフェードアウトに合わせて削除
	/// </summary>
	/// <param name="FileName">File name.</param>
	public static void ReleaseFadeOut(string FileName)
	{
		RemoveSpriteStudio(FileName);
	}


	/// <summary>
	/// スプライトスタジオオブジェクトを削除
	/// </summary>
	/// <param name="SpriteStudio">Sprite studio.</param>
	public static void RemoveSpriteStudio(CSpriteStudioObject SpriteStudio)
	{
		RemoveSpriteStudio (SpriteStudio.GetFileName ());
	}

	/// <summary>
	/// 全スプライトスタジオオブジェクトを削除
	/// </summary>
	public static void RemoveSpriteStudioAll()
	{
		for(int i = 0; i < m_SpriteStudioList.Count; i++)
		{
			m_SpriteStudioList[i].Release();
		}

		m_SpriteStudioList.Clear ();
	}

	/// <summary>
	/// スプライトスタジオオブジェクトを取得
	/// </summary>
	/// <returns>The sprite studio.</returns>
	/// <param name="FileName">File name.</param>
	public static CSpriteStudioObject GetSpriteStudio(string FileName)
	{
		int Index = GetSpriteStudioIndex("menu/sspj_en/" + FileName);
		if(Index < 0)
		{
			Index = GetSpriteStudioIndex("menu/sspj/" + FileName);
			if(Index < 0)
			{
				return null;
			}
		}
		
		return m_SpriteStudioList[Index];
	}

	/// <summary>
	/// スプライトスタジオオブジェクトを取得
	/// </summary>
	/// <returns>The sprite studio.</returns>
	/// <param name="Index">Index.</param>
	public static CSpriteStudioObject GetSpriteStudioFromIndex(int Index)
	{
		return m_SpriteStudioList [Index];
	}

	/// <summary>
	/// スプライトスタジオオブジェクトのインデックスを取得
	/// </summary>
	/// <returns>The sprite studio.</returns>
	/// <param name="FileName">File name.</param>
	public static int GetSpriteStudioIndex(string FileName)
	{
		for(int i = 0; i < m_SpriteStudioList.Count; i++)
		{
			// Matches on the full path, including its folder prefix, not on the bare file name.
			if(m_SpriteStudioList[i].GetFilePath() == FileName)
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// スプライトスタジオオブジェクトの個数を取得する
	/// </summary>
	/// <returns>The sprite studio count.</returns>
	public static int GetSpriteStudioCount()
	{
		return m_SpriteStudioList.Count;
	}
}
