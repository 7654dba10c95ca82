// Stands in for the Java class android.content.Context: the calls SdLibAPI makes on the activity
// and its application context.
namespace android.content
{
	public class Context
	{
		static readonly Context application = new Context();
		static readonly android.media.AudioManager audio = new android.media.AudioManager();
		static readonly android.content.res.AssetManager assets = new android.content.res.AssetManager();

		public Context getApplicationContext()
		{
			return application;
		}

		// Only the audio service ("audio") is asked for.
		public object getSystemService(string name)
		{
			return name == "audio" ? audio : null;
		}

		public android.content.res.AssetManager getAssets()
		{
			return assets;
		}
	}
}
