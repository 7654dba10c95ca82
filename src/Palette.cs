using UnityEngine;

public class Palette
{
	public Color32[] m_pal;
	public Image m_img;

	/// <summary>
	/// パレットを設定する
	/// </summary>
	/// <param name="no">変更対象</param>
	/// <param name="color">変更する色</param>
	public void setEntry(int no, Color32 color)
	{
	    // Marking the image dirty makes the colour change show.
	    m_pal[no] = color;
	    m_img.m_dirty = true;
	}
}
