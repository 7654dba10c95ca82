using UnityEngine;

/// <summary>
/// Draws the glyphs of Effect's damage popups (Effect.draw): one glyph at a 240-space position in
/// the colour dam_roll last set. Glyphs 0..15 are digits (a value of 10000 or more puts a number
/// above 9 in the first slot), glyph 16 starts the two-glyph miss word (17 is its second half).
/// The other word glyphs have no text here and draw nothing.
/// </summary>
public class BattleUIDamage
{
	static Color32 m_color = new Color32(255, 255, 255, 255);

	public static void SetColor(float r, float g, float b)
	{
		m_color = new Color32((byte)(r * 255f), (byte)(g * 255f), (byte)(b * 255f), 255);
	}

	public static void Draw(int digit, int x, int y)
	{
		string s;
		if (digit < 16)
		{
			s = digit.ToString();
		}
		else if (digit == 16)
		{
			s = "MISS";
		}
		else
		{
			return;
		}
		GS.DrawString(s, Sys.get_screen_x(x), Sys.get_screen_y(y), 0, m_color, GS.FontEffect.SHADOW);
	}
}
