/*
 * Pairs a loaded texture with the file name used to find it.
 */
using UnityEngine;

public class CSpriteTexture
{
	public string m_FileName;

	public Texture2D m_Texture2D;
}
