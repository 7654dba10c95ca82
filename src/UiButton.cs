/// <summary>
/// The field buttons as InputManager.set_enable_touch finds them. Touch areas are registered by
/// name (UiField.SetRect), and the by-id overload matches no area, so an ID is the area's name.
/// </summary>
public class UiButton
{
	public static class ID
	{
		public const string DUSH = UiField.DASH_BUTTON;
		public const string MENU = UiField.MENU_BUTTON;
		public const string WORLD = UiField.WORLD_BUTTON;
	}
}
