// Stands in for the Java class com.unity3d.player.UnityPlayer of Unity's Android player, which
// AndroidJavaClass reaches by name: its current activity and UnitySendMessage, through which the
// Java plug-ins call back into the game.
using System.Reflection;
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static android.app.Activity currentActivity = new android.app.Activity();

		// Calls the method of that name on the named object's component, with the message.
		public static void UnitySendMessage(string gameObject, string methodName, string message)
		{
			GameObject obj = GameObject.Find(gameObject);
			if (obj == null)
			{
				Debug.Log("UnitySendMessage: no object " + gameObject);
				return;
			}
			MonoBehaviour target = obj.GetComponent<MonoBehaviour>();
			MethodInfo method = target == null ? null : target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method == null)
			{
				Debug.Log("UnitySendMessage: " + gameObject + " has no receiver " + methodName);
				return;
			}
			method.Invoke(target, new object[] { message });
		}
	}
}
