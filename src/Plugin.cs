/// <summary>
/// Holds one compile-time string constant naming the plugin mode, rs2_plugin.
/// </summary>
public class Plugin {
	//開発で切り替えるモードフラグで全体的に有効になる
	public const string impmode = "rs2_plugin";
}
