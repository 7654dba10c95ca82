// Stands in for the Java class android.app.Activity: the player's current activity, which
// UnityPlayer.currentActivity returns (an Activity is a Context).
namespace android.app
{
	public class Activity : android.content.Context
	{
	}
}
