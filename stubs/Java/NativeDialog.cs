// Stands in for the Java class unity.plugins.dialog.NativeDialog of the native dialog plug-in
// (the Android side of PlatformDialog, called by AndroidDialog). The open dialog is held here;
// the player presses its buttons with Press, and the choice goes back to the game as Android
// does it: UnitySendMessage("PlatformDialog", "OnSubmit" or "OnCancel", "").
using com.unity3d.player;

namespace unity.plugins.dialog
{
	public class NativeDialog
	{
		const string CallbackObject = "PlatformDialog";

		static string positiveLabel = "OK";
		static string negativeLabel = "Cancel";

		// The open dialog and its button labels (positive first; type 0 has only the positive
		// button). ShowDialog logs it with its title and message.
		public static bool IsOpen;
		static string[] Buttons;

		public static void SetButtonLabel(string positive, string negative)
		{
			positiveLabel = positive;
			negativeLabel = negative;
		}

		public static void ShowDialog(string title, string message, int type)
		{
			Buttons = type == 0 ? new string[] { positiveLabel } : new string[] { positiveLabel, negativeLabel };
			IsOpen = true;
			UnityEngine.Debug.Log("[dialog] " + title + ": " + message + " [" + string.Join("/", Buttons) + "]");
		}

		// Host side: the user presses button 1 (positive) or 2 (negative) of the open dialog.
		public static void Press(int button)
		{
			if (!IsOpen || button < 1 || button > Buttons.Length)
			{
				return;
			}
			IsOpen = false;
			UnityPlayer.UnitySendMessage(CallbackObject, button == 1 ? "OnSubmit" : "OnCancel", "");
		}
	}
}
