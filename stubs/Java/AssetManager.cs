// Stands in for the Java class android.content.res.AssetManager, which the game hands to the
// native sound library (an opaque object there).
namespace android.content.res
{
	public class AssetManager
	{
	}
}
