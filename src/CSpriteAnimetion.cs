/// <summary>
/// Plain data holder for a name, a count and a speed value.
/// </summary>
public class CSpriteAnimetion
{
	public string m_Name;

	public int m_Count;

	public float m_Speed;
}
