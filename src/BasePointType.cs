/// <summary>
/// Five reference positions, numbered 0 (LEFT) to 4 (CENTER) by default.
/// </summary>
internal enum BasePointType
{
	LEFT,
	RIGHT,
	BOTTOM,
	UPPER,
	CENTER
}
