// Starts the game from its start through the player's loop, each start with its own save folder.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	public static string SaveDir;

	// Loads a scene as the player does; a new save folder unless keepSaves (a restart).
	public static void Start(string scene = "GameMain", bool keepSaves = false)
	{
		if (!keepSaves || SaveDir == null) {
			SaveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveDir);
		}
		Player.Errors.Clear();
		Player.Quit = false;
		Player.Load(scene);
	}

	// Boots the game to the title screen (menu 22) with the fade ended.
	public static void ToTitle(bool keepSaves = false)
	{
		Start("GameMain", keepSaves);
		Player.Frame();	// GameMain starts Main afresh, so no state of an earlier run is read
		Assert.True(Player.RunUntil(() => Main.proc == 2 && Main.menu.menu_type == 22 && Main.core.proc[1] == 110 && !Sys.fadeflg, 900), "title not reached");
	}

	// Types lines as the user would and runs the frames they take.
	public static void Type(params string[] lines)
	{
		Player.Feed(lines);
		while (Player.Pending) Player.Frame();
		Assert.Empty(Player.Errors);
	}
}
