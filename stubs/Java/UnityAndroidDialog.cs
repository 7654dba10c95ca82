// Stands in for the Java class com.evvator.unityandroidaccessor.UnityAndroidDialog, the yes/no
// dialog ApplicationQuit opens. m_result is -1 before any dialog, 0 while it waits, 1 for yes and
// 2 for no; the player presses the buttons of the open dialog with Press.
namespace com.evvator.unityandroidaccessor
{
	public class UnityAndroidDialog
	{
		public static int m_result = -1;

		public static bool IsOpen;

		public static void ShowDialog(string title, string message, string yes, string no)
		{
			IsOpen = true;
			m_result = 0;
			UnityEngine.Debug.Log("[dialog] " + title + ": " + message + " [" + yes + "/" + no + "]");
		}

		// Host side: the user presses button 1 (yes) or 2 (no) of the open dialog.
		public static void Press(int button)
		{
			if (!IsOpen || (button != 1 && button != 2))
			{
				return;
			}
			IsOpen = false;
			m_result = button;
		}
	}
}
