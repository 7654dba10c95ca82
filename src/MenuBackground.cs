using UnityEngine;

/// <summary>
/// メニューの背景。SpriteStudioManager.UpdateAfter が毎フレーム Draw を呼ぶ。
/// 表示中だけ画面全体を塗る（背景画像はまだ無いので単色）。フェードイン中の
/// レイアウトに合わせて SetAlpha/SetScale で薄く・小さくなる。
/// </summary>
public static class MenuBackground
{
	// ウィンドウ枠 (2900) の下、フィールド (〜2890) の上
	private const int PRIORITY = 2895;

	private static bool m_IsVisible;
	private static float m_Alpha = 1f;
	private static float m_Scale = 1f;

	public static void SetVisible(bool IsVisible)
	{
		m_IsVisible = IsVisible;
		m_Alpha = 1f;
		m_Scale = 1f;
	}

	public static void SetAlpha(float Alpha)
	{
		m_Alpha = Alpha;
	}

	public static void SetScale(float Scale)
	{
		m_Scale = Scale;
	}

	public static void Draw()
	{
		if (!m_IsVisible)
		{
			return;
		}
		// The rectangle shrinks toward the screen centre: scale 0.9 leaves 48 pixels each side.
		float w = GS.SCREEN_W * m_Scale;
		float h = GS.SCREEN_H * m_Scale;
		GS.FillRect((GS.SCREEN_W - w) / 2f, (GS.SCREEN_H - h) / 2f, PRIORITY, w, h,
			new Color32(16, 16, 40, (byte)(255 * m_Alpha)));
	}
}
