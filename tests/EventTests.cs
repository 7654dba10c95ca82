using Xunit;

// The field's events from the player: the opening, a talk with a choice, the chest, the sealed gate.
[Collection("game")]
public class EventTests
{
	// Confirm on what the hero faces; true when a message shows and waits for a key or a choice.
	static bool Talk()
	{
		Harness.Type("Circle");
		return Harness.RunUntil(() => Main.core.pauseflg != 0 || Main.core.is_message_select, 200);
	}

	static void Answer(params string[] keys)
	{
		Harness.Type(keys);
		Assert.True(Harness.RunUntil(() => Main.core.pauseflg != 0, 200));
		Harness.Type("Circle", "wait 10");
		Assert.Equal(0, Main.core.mess_flag);
	}

	[Fact]
	public void TheElderAsksAndTheAnswerSetsItsFlagAndTheStoryRecord()
	{
		Harness.NewGame();
		Assert.Equal(1, Main.core.get_flag_atai(73));	// the opening's message ran
		Assert.True(Main.core.get_record_flag(0, 1));	// and noted itself in the story record
		Harness.Walk(27, 29);
		Harness.Step("Up");	// (27,28), facing the elder at (27,27)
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
		Harness.NewGame();
		Assert.Equal((224, 1), (Work.partydata[Work.PARTY_party_item], Work.partydata[Work.PARTY_party_item + 1]));
		Harness.Walk(35, 28);
		Harness.Step("Up");	// (35,27), facing the chest at (35,26)
		Assert.True(Talk());
		Harness.Type("Circle", "wait 10");
		Assert.Equal(2, Work.partydata[Work.PARTY_party_item + 1]);
		Assert.Equal(1, Main.core.get_takara_flag(0));
		Assert.False(Talk());
		// A gold chest's parameter counts in 10000s.
		int gold = Work.partydata[Work.PARTY_budget];
		Main.core.ivent_no[1] = 3;
		Main.core.takara_gold_ivent();
		Assert.Equal(gold + 30000, Work.partydata[Work.PARTY_budget]);
		Harness.Type("Circle", "wait 10");

		Harness.Walk(31, 34);
		Harness.Step("Down");	// the exit to the second map
		Assert.True(Harness.RunUntil(() => Main.map.mapno == 13 && Main.core.mapchgflg == 0, 300));
		Harness.Step("Up");		// and back
		Assert.True(Harness.RunUntil(() => Main.map.mapno == 12 && Main.core.mapchgflg == 0 && !AutoSave.m_IsAutoSave, 300));
		Harness.Walk(31, 28);
		Harness.Walk(35, 28);
		Harness.Step("Up");
		Assert.False(Talk());
		Assert.Equal(2, Work.partydata[Work.PARTY_party_item + 1]);

		Harness.ToTitle(true);	// a restart, then Continue with the auto-save
		Harness.Type("Down", "wait 2", "Circle", "wait 2", "Circle", "wait 2");
		Assert.True(Harness.RunUntil(() => Main.core.proc[0] == 1 && !Sys.fadeflg, 600));
		Assert.Equal(1, Main.core.get_takara_flag(0));
		Harness.Walk(31, 28);
		Harness.Walk(35, 28);
		Harness.Step("Up");
		Assert.False(Talk());
		Assert.Equal(2, Work.partydata[Work.PARTY_party_item + 1]);
	}

	[Fact]
	public void TheFighterStartsABattleAndAfterItTheHeroWalksOn()
	{
		Harness.NewGame();
		Harness.Walk(30, 32);
		Harness.Step("Left");	// (29,32), facing the fighter at (28,32)
		Assert.True(Talk());
		Harness.Type("Circle");	// Yes
		Assert.True(Harness.RunUntil(() => Main.core.pauseflg != 0, 200));
		Harness.Type("Circle");
		Assert.True(Harness.RunUntil(() => Main.core.battle_flg != 0, 200));
		Assert.Equal((1, 1), (Main.battle.event_kind, Main.battle.event_num));
		for (int i = 0; i < 60 && Main.core.battle_flg != 0; i++) Harness.Type("Circle", "wait 20");
		Assert.True(Harness.RunUntil(() => Main.core.pauseflg != 0, 300));	// "Well fought!"
		Assert.Equal(1, Main.core.get_flag_atai(17));
		Harness.Type("Circle", "wait 10");
		Harness.Step("Up");
		Assert.Equal((29, 31), (Harness.X, Harness.Y));
	}

	[Fact]
	public void TheSealedGateStaysShutWhileTheAddOnIsUnpaid()
	{
		Harness.NewGame();
		Assert.Equal(0, Sys.pcf);
		Harness.Walk(38, 30);
		Harness.Step("Right");	// onto the gate cell (39,30)
		Assert.True(Harness.RunUntil(() => Main.core.pauseflg != 0, 200));
		Assert.Equal(0x048, RecordAssist.mess_no);
		Harness.Type("Circle", "wait 60");
		Assert.Equal(0, Main.core.mess_flag);
		Assert.Equal((12, 39, 30, 0), (Main.map.mapno, Harness.X, Harness.Y, Main.core.mapchgflg));
	}
}
