using UnityEngine;

/// <summary>
/// One cursor object: a main and a sub sprite that share position rules and are drawn only while
/// their visible flags are set.
/// </summary>
public class CSpriteStudioCursorObject
{
	/// <summary>
	/// メインカーソル
	/// </summary>
	public Util.Sprite m_SpriteMain;

	/// <summary>
	/// サブカーソル
	/// </summary>
	public Util.Sprite m_SpriteSub;

	/// <summary>
	/// 表示
	/// </summary>
	public bool m_IsVisibleMain;
	public bool m_IsVisibleSub;

	/// <summary>
	/// カーソルの座標
	/// </summary>
	public int m_MainPosX;
	public int m_MainPosY;
	public int m_SubPosX;
	public int m_SubPosY;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(Texture2D MainTexture, Texture2D SubTexture)
	{
		//メイン
		m_SpriteMain = new Util.Sprite(false);
		// Both sprites use priority 8000, half scale and flip 1, so they draw the same way over
		// the menu layouts.
		m_SpriteMain.SetPriority(8000);
		m_SpriteMain.SetTexture(MainTexture);
		m_SpriteMain.SetScale(0.5f);
		m_SpriteMain.SetFlip(1);

		//サブ
		m_SpriteSub = new Util.Sprite(false);
		m_SpriteSub.SetPriority(8000);
		m_SpriteSub.SetTexture(SubTexture);
		m_SpriteSub.SetScale(0.5f);
		m_SpriteSub.SetFlip(1);

		//表示
		m_IsVisibleMain = false;
		m_IsVisibleSub = false;

		//座標
		m_MainPosX = 0;
		m_MainPosY = 0;
		m_SubPosX = 0;
		m_SubPosY = 0;
	}

	/// <summary>
	/// 削除
	/// </summary>
	public void Release()
	{
		// Term is called on each sprite and the references are cleared, so Draw must not be called
		// after Release.
		m_SpriteMain.Term();
		m_SpriteSub.Term();

		m_SpriteMain = null;
		m_SpriteSub = null;
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset(bool IsVisibleMain)
	{
		m_IsVisibleMain = IsVisibleMain;
		m_IsVisibleSub = false;

		//座標
		m_MainPosX = 0;
		m_MainPosY = 0;
		m_SubPosX = 0;
		m_SubPosY = 0;
	}

	/// <summary>
	/// メインカーソルの描画
	/// </summary>
	public void DrawMain()
	{
		//メイン
		if(m_IsVisibleMain)
		{
			m_SpriteMain.Draw((float)m_MainPosX , (float)m_MainPosY);
		}
	}

	/// <summary>
	/// サブカーソルの描画
	/// </summary>
	public void DrawSub()
	{
		//サブ
		if(m_IsVisibleSub)
		{
			m_SpriteSub.Draw((float)m_SubPosX , (float)m_SubPosY);
		}
	}

	/// <summary>
	/// メインカーソルの表示を設定
	/// </summary>
	/// <param name="IsVisible">If set to <c>true</c> is visible.</param>
	public void SetVisibleMainCursor(bool IsVisible, int x, int y)
	{
		m_IsVisibleMain = IsVisible;

		//カーソルの座標を取得
		m_MainPosX = x;
		m_MainPosY = y;
	}

	/// <summary>
	/// サブカーソルの表示を設定
	/// </summary>
	/// <param name="IsVisible">If set to <c>true</c> is visible.</param>
	public void SetVisibleSubCursor(bool IsVisible)
	{
		m_IsVisibleSub = IsVisible;
		// The sub cursor copies the main cursor's current position, so it marks where the main
		// cursor was when this is called.
		m_SubPosX = m_MainPosX;
		m_SubPosY = m_MainPosY;
	}

	/// <summary>
	/// サブカーソルの表示を設定
	/// </summary>
	/// <param name="IsVisible">If set to <c>true</c> is visible.</param>
	public void SetVisibleSubCursorFixing(bool IsVisible)
	{
		// Only the flag changes here, so the sub cursor keeps its earlier position.
		m_IsVisibleSub = IsVisible;
	}

}
