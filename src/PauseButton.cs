/*
 * Keeps one lazily created pause sprite. Create builds it only while no instance exists, and Draw
 * renders it only when it exists. Release frees its texture and sprite and clears the instance, so
 * a later Create builds a fresh one.
 */
using UnityEngine;

public class PauseButton
{
	private Texture2D m_texture;
	private Util.Sprite m_sprite;

	private PauseButton()
	{
		m_texture = Util.LoadTexture("menu/btn/pause_start.png");
		m_texture.wrapMode = TextureWrapMode.Clamp;
		m_sprite = new Util.Sprite(false);
		m_sprite.SetPriority(8100);
		m_sprite.SetTexture(m_texture);
		m_sprite.SetScale(0.5f);
		m_sprite.SetFlip(Util.FLIP_HORIZONTAL);
		Vector2 pos = Vector2.zero;
		Vector2 size = Vector2.zero;
		size.x = m_texture.width * 0.5f;
		size.y = m_texture.height * 0.5f;
		// The button is centred horizontally on x 480 at half scale and placed upward from y 270.
		// For example, a 200x100 texture gives a size of 100x50 and a position of (430, 220.5).
		pos.x = 480 - (size.x * 0.5f);
		pos.y = 270 - size.y + 0.5f;
		m_sprite.m_x = pos.x;
		m_sprite.m_y = pos.y;
	}

	private static PauseButton buttonObject = null;
	public static void Create()
	{
		if (buttonObject == null)
			buttonObject = new PauseButton();
	}

	public static void Draw()
	{
		if (buttonObject != null)
			buttonObject.m_sprite.Draw();
	}

	public static void Release()
	{
		Util.Destroy(buttonObject.m_texture);
		buttonObject.m_sprite.Term();
		buttonObject.m_texture = null;
		buttonObject.m_sprite = null;
		buttonObject = null;
	}
}
