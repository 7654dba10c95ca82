// Stands in for the UniAndroidPermission plug-in (Android runtime permissions). A permission is
// held when the device setting ANDROID_PERMISSION_GRANTED=1 says so or when the user allowed it
// in this run. RequestPremission opens the system's permission prompt (Boot passes no
// callbacks, so none are kept); the player answers it with Answer.
using System;
using System.Collections.Generic;

public class UniAndroidPermission
{
	static readonly List<AndroidPermission> granted = new List<AndroidPermission>();

	// The open prompt, which the player answers.
	static bool IsAsking;
	static AndroidPermission asked;

	public static bool IsPermitted(AndroidPermission permission)
	{
		return granted.Contains(permission) || Environment.GetEnvironmentVariable("ANDROID_PERMISSION_GRANTED") == "1";
	}

	public static void RequestPremission(AndroidPermission permission, Action onAllow = null, Action onDeny = null)
	{
		asked = permission;
		IsAsking = true;
		UnityEngine.Debug.Log("[permission] allow " + permission + "?");
	}

	// Host side: the user allows or denies the asked permission.
	public static void Answer(bool allow)
	{
		if (!IsAsking)
		{
			return;
		}
		IsAsking = false;
		if (allow && !granted.Contains(asked))
		{
			granted.Add(asked);
		}
	}
}
