/*
 * Per-name touch area settings, with a flag showing whether InputManager already has it.
 */
using UnityEngine;

public class CSpriteTouch
{
	public string m_Name;

	public float m_ScaleX;

	public float m_ScaleY;

	public bool m_IsInitEnable;

	public bool m_IsAdd;
}
