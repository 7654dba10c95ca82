/*
 * Holds one scene part with its decomposed name data, overlay text, screen rectangle and overlay
 * visibility flag.
 */
using UnityEngine;

public class CSpriteAnalyze
{
	public SSObject.Parts SSTriangle2;

	public NameData Data;

	public string DrawString;

	public Rect DrawRect;

	public bool IsVisible;
}
