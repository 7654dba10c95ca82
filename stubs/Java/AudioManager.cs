// Stands in for the Java class android.media.AudioManager (the "audio" system service): whether
// another app is playing music, as the device setting ANDROID_OTHER_MUSIC_ACTIVE=1 says.
namespace android.media
{
	public class AudioManager
	{
		public bool isMusicActive()
		{
			return System.Environment.GetEnvironmentVariable("ANDROID_OTHER_MUSIC_ACTIVE") == "1";
		}
	}
}
