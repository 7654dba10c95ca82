using Xunit;

// The field's events from the player: the opening, a talk with a choice, the chest, the sealed gate.
[Collection("game")]
public class EventTests
{
	static int X { get { return (Main.core.man_map_adrs & 255) / 4; } }
	static int Y { get { return Main.core.man_map_adrs / 256; } }

	// New game from the title; the opening's message is read and closed with the confirm key.
	static void NewGame()
	{
		Harness.ToTitle();
		Harness.Type("Circle");
		Assert.True(Player.RunUntil(() => Main.core.proc[0] == 1 && Main.core.pauseflg != 0, 900), "opening not shown");
		Assert.Equal(0x800, RecordAssist.mess_no);
		while (Main.core.mess_flag != 0) Harness.Type("Circle", "wait 10");
		Assert.Equal(1, Main.core.get_flag_atai(73));
		Assert.True(Main.core.get_record_flag(0, 1));
	}

	static void Step(string key)
	{
		Harness.Type(key + " 1");
		Player.RunUntil(() => (Main.core.man_move_flag_h | Main.core.man_move_flag_v | Main.core.map_scrol_flag_h
			| Main.core.map_scrol_flag_v | Main.core.mapchgflg) == 0, 300);
	}

	// Walks along the row first, then the column.
	static void Walk(int x, int y)
	{
		for (int i = 0; i < 16 && X != x; i++) Step(X > x ? "Left" : "Right");
		for (int i = 0; i < 16 && Y != y; i++) Step(Y > y ? "Up" : "Down");
		Assert.Equal((x, y), (X, Y));
	}

	// Confirm on what the hero faces; true when a message shows and waits for a key or a choice.
	static bool Talk()
	{
		Harness.Type("Circle");
		return Player.RunUntil(() => Main.core.pauseflg != 0 || Main.core.is_message_select, 200);
	}

	static void Answer(params string[] keys)
	{
		Harness.Type(keys);
		Assert.True(Player.RunUntil(() => Main.core.pauseflg != 0, 200));
		Harness.Type("Circle", "wait 10");
		Assert.Equal(0, Main.core.mess_flag);
	}

	[Fact]
	public void TheElderAsksAndTheAnswerSetsItsFlagAndTheStoryRecord()
	{
		NewGame();
		Walk(27, 29);
		Step("Up");	// (27,28), facing the elder at (27,27)
		Assert.True(Talk());
		Assert.Equal(2, Main.core.select_count);
		Answer("Down", "wait 2", "Circle");	// No
		Assert.Equal(2, Main.core.get_flag_atai(16));
		Assert.True(Main.core.get_record_flag(1, 2));
		Assert.False(Main.core.get_record_flag(1, 1));

		Assert.True(Talk());	// asked again, since he was turned down
		Answer("Circle");	// Yes
		Assert.Equal(1, Main.core.get_flag_atai(16));
		Assert.True(Main.core.get_record_flag(1, 1));

		Assert.True(Talk());
		Assert.False(Main.core.is_message_select);	// now only his thanks
		Assert.Equal(0x004, RecordAssist.mess_no);
	}

	[Fact]
	public void TheChestGivesItsPotionOnceAlsoAfterAMapChangeAndAReload()
	{
		NewGame();
		Assert.Equal((224, 1), (Work.partydata[33], Work.partydata[34]));
		Walk(35, 28);
		Step("Up");	// (35,27), facing the chest at (35,26)
		Assert.True(Talk());
		Harness.Type("Circle", "wait 10");
		Assert.Equal(2, Work.partydata[34]);
		Assert.Equal(1, Main.core.get_takara_flag(0));
		Assert.False(Talk());

		Walk(31, 34);
		Step("Down");	// the exit to the second map
		Assert.True(Player.RunUntil(() => Main.map.mapno == 13 && Main.core.mapchgflg == 0, 300));
		Step("Up");		// and back
		Assert.True(Player.RunUntil(() => Main.map.mapno == 12 && Main.core.mapchgflg == 0 && !AutoSave.m_IsAutoSave, 300));
		Walk(31, 28);
		Walk(35, 28);
		Step("Up");
		Assert.False(Talk());
		Assert.Equal(2, Work.partydata[34]);

		Harness.ToTitle(true);	// a restart, then Continue with the auto-save
		Harness.Type("Down", "wait 2", "Circle", "wait 2", "Circle", "wait 2");
		Assert.True(Player.RunUntil(() => Main.core.proc[0] == 1 && !Sys.fadeflg, 600));
		Assert.Equal(1, Main.core.get_takara_flag(0));
		Walk(31, 28);
		Walk(35, 28);
		Step("Up");
		Assert.False(Talk());
		Assert.Equal(2, Work.partydata[34]);
	}

	[Fact]
	public void TheFighterStartsABattleAndAfterItTheHeroWalksOn()
	{
		NewGame();
		Walk(30, 32);
		Step("Left");	// (29,32), facing the fighter at (28,32)
		Assert.True(Talk());
		Harness.Type("Circle");	// Yes
		Assert.True(Player.RunUntil(() => Main.core.pauseflg != 0, 200));
		Harness.Type("Circle");
		Assert.True(Player.RunUntil(() => Main.core.battle_flg != 0, 200));
		Assert.Equal((1, 1), (Main.battle.event_kind, Main.battle.event_num));
		for (int i = 0; i < 60 && Main.core.battle_flg != 0; i++) Harness.Type("Circle", "wait 20");
		Assert.True(Player.RunUntil(() => Main.core.pauseflg != 0, 300));	// "Well fought!"
		Assert.Equal(1, Main.core.get_flag_atai(17));
		Harness.Type("Circle", "wait 10");
		Step("Up");
		Assert.Equal((29, 31), (X, Y));
	}

	[Fact]
	public void TheSealedGateStaysShutWhileTheAddOnIsUnpaid()
	{
		NewGame();
		Assert.Equal(0, Sys.pcf);
		Walk(38, 30);
		Step("Right");	// onto the gate cell (39,30)
		Assert.True(Player.RunUntil(() => Main.core.pauseflg != 0, 200));
		Assert.Equal(0x048, RecordAssist.mess_no);
		Harness.Type("Circle", "wait 60");
		Assert.Equal(0, Main.core.mess_flag);
		Assert.Equal((12, 39, 30, 0), (Main.map.mapno, X, Y, Main.core.mapchgflg));
	}
}
