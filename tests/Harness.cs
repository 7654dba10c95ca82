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
		Player.Quit = UnityEngine.Application.HostQuitRequested = false;
		Player.Load(scene);
	}

	// Boots the game to the title screen (menu 22) with the fade ended.
	public static void ToTitle(bool keepSaves = false)
	{
		Start("GameMain", keepSaves);
		Player.Frame();	// GameMain starts Main afresh, so no state of an earlier run is read
		// The boot stops on the sound test (menu 18); backing out of it leads to the title.
		Assert.True(RunUntil(() => Main.menu.menu_type == 18 && Main.core.proc[1] == 10 && !Sys.fadeflg, 900), "sound test not reached");
		Type("Cross");
		Assert.True(RunUntil(() => Main.proc == 2 && Main.menu.menu_type == 22 && Main.core.proc[1] == 110 && !Sys.fadeflg, 900), "title not reached");
	}

	// New game from the title, the opening's messages read on to the idle field.
	public static void NewGame()
	{
		ToTitle();
		Type("Circle");
		Assert.True(RunUntil(() => Main.core.proc[0] == 1 && !Sys.fadeflg, 1500), "field not reached");
		for (int i = 0; i < 30 && (Main.core.mess_flag != 0 || Main.core.ivent_sw != 0); i++) {
			Type("Circle", "wait 10");
		}
	}

	// The hero's cell on the 64 x 64 map.
	public static int X { get { return Main.core.man_map_adrs / 4 % 64; } }
	public static int Y { get { return Main.core.man_map_adrs / 4 / 64; } }

	// One step; runs until the hero and the screen stand still.
	public static void Step(string key)
	{
		Type(key + " 1");
		RunUntil(() => (Main.core.man_move_flag_h | Main.core.man_move_flag_v | Main.core.map_scrol_flag_h
			| Main.core.map_scrol_flag_v | Main.core.mapchgflg) == 0, 300);
	}

	// Walks along the row to x first, then along the column to y.
	public static void Walk(int x, int y)
	{
		for (int i = 0; i < 16 && X != x; i++) Step(X > x ? "Left" : "Right");
		for (int i = 0; i < 16 && Y != y; i++) Step(Y > y ? "Up" : "Down");
		Assert.Equal((x, y), (X, Y));
	}

	// Runs frames until the condition holds; false when maxFrames pass first.
	public static bool RunUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !Player.Quit && Player.LeftFor == null; i++) {
			if (done()) return true;
			Player.Frame();
		}
		return done();
	}

	// Types lines as the user would and runs the frames they take.
	public static void Type(params string[] lines)
	{
		Player.Feed(lines);
		while (Player.Pending) Player.Frame();
		Assert.Empty(Player.Errors);
	}
}
