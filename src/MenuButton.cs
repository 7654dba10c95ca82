/*
 * Draws three fixed menu buttons and swaps layout "btn_" parts to their pressed image while
 * touched. Each instance button index (0 close, 1 left, 2 right) picks its name, image file and
 * position pair from the parallel static arrays. Showing a button registers a 60x60 touch rect
 * under its name, and hiding it removes that rect. The static methods share m_PushName, so only
 * one part is pressed at a time. LoadPushButtonTexture loads the pressed image beforehand,
 * UpdatePushButton sets it, and UpdateRemoveButton restores the part and clears it.
 */
using UnityEngine;

/// <summary>
/// メニューのボタン。インスタンスは閉じる(バツ)ボタンと左右の切り替えボタンで、
/// SpriteStudioManager.m_MenuButton として毎フレーム描かれ、タッチ範囲は
/// MENU_BUTTON_ID の名前で登録する。静的メソッドはレイアウト(.ssb)の "btn_" ボタンを
/// 押している間だけ押下画像に差し替える。
/// </summary>
public class MenuButton
{
	private const int PRIORITY = 4500;

	private static readonly string[] m_Name = {
		MENU_BUTTON_ID.menu_close.ToString(),
		MENU_BUTTON_ID.menu_chara_kirikae_left.ToString(),
		MENU_BUTTON_ID.menu_chara_kirikae_right.ToString(),
	};
	private static readonly string[] m_FileName = { "menu/btn_en/btn_close.png", "menu/btn/L_btn.png", "menu/btn/R_btn.png" };
	// Screen positions (960x540): the close button top right, the page buttons at the sides.
	private static readonly int[] m_Pos = { 880, 20, 20, 250, 900, 250 };
	private const int SIZE = 60;

	private bool[] m_IsVisible = new bool[3];
	private Util.Sprite[] m_Sprite = new Util.Sprite[3];

	// 押しているボタン（パーツ名）
	private static string m_PushName;

	public void IsVisibleCloseButton(bool IsVisible)
	{
		SetVisible(0, IsVisible);
	}

	public void IsVisibleLeftButton(bool IsVisible)
	{
		SetVisible(1, IsVisible);
	}

	public void IsVisibleRightButton(bool IsVisible)
	{
		SetVisible(2, IsVisible);
	}

	private void SetVisible(int no, bool IsVisible)
	{
		m_IsVisible[no] = IsVisible;
		if (IsVisible)
		{
			// Index no reads the pair at 2*no: for the right button (2) that is (900, 250).
			InputManager.add_touch_rect(m_Pos[no * 2], m_Pos[no * 2 + 1], SIZE, SIZE, m_Name[no]);
		}
		else
		{
			InputManager.remove_touch_rect(m_Name[no]);
		}
	}

	public void Draw()
	{
		for (int i = 0; i < m_Sprite.Length; i++)
		{
			if (!m_IsVisible[i])
			{
				continue;
			}
			// Textures are loaded on first use: the manager creates this object before Util is
			// ready.
			if (m_Sprite[i] == null)
			{
				m_Sprite[i] = new Util.Sprite(false);
				m_Sprite[i].SetTexture(Util.LoadTexture(m_FileName[i]));
				m_Sprite[i].SetPriority(PRIORITY);
			}
			m_Sprite[i].Draw(m_Pos[i * 2], m_Pos[i * 2 + 1]);
		}
	}

	public void Release()
	{
		for (int i = 0; i < m_Sprite.Length; i++)
		{
			// Hiding first also removes each button's touch rect, whether or not its sprite was
			// ever made.
			SetVisible(i, false);
			if (m_Sprite[i] != null)
			{
				m_Sprite[i].Term();
				m_Sprite[i] = null;
			}
		}
	}

	private static string PushTextureName(string name)
	{
		// For part "btn_a" this gives "menu/btn_en/btn_a_push.png".
		return "menu/btn_en/" + name + "_push.png";
	}

	/// <summary>
	/// レイアウトのテクスチャが "btn_" ボタンなら押下画像も読んでおく。
	/// </summary>
	public static void LoadPushButtonTexture(CSpriteStudioObject SpriteStudio, string name)
	{
		if (name.StartsWith("btn_"))
		{
			SpriteStudio.LoadTexture(PushTextureName(name));
		}
	}

	/// <summary>
	/// 押されたボタンを押下画像にする。
	/// </summary>
	public static void UpdatePushButton(CSpriteStudioObject SpriteStudio)
	{
		string name = InputManager.get_button_name_touch(0);
		// A new press is taken only when none is held and the touched part has a texture in this
		// layout (id >= 0).
		if (m_PushName == null && name.StartsWith("btn_") && SpriteStudio.GetTextureID(name) >= 0)
		{
			m_PushName = name;
			SpriteStudio.SetTexture(name, PushTextureName(name));
		}
	}

	/// <summary>
	/// 指が離れたボタンを元の画像に戻す。
	/// </summary>
	public static void UpdateRemoveButton(CSpriteStudioObject SpriteStudio)
	{
		// Nothing is done while the same part is still touched.
		if (m_PushName == null || InputManager.get_button_name_touch(0) == m_PushName)
		{
			return;
		}
		int id = SpriteStudio.GetTextureID(m_PushName);
		if (id >= 0)
		{
			// The part's own texture from the layout root replaces the pressed image.
			SpriteStudio.SetTexture(id, SpriteStudio.GetSSPartsRoot().m_tex[id].m_tex);
			m_PushName = null;
		}
	}
}
