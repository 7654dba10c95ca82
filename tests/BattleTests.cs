using Xunit;

[Collection("game")]
public class BattleTests
{
	// The hero walks to (x, y) and steps with key into a monster; returns once the battle is set up
	// and faded in.
	static void ToBattle(int x, int y, string key)
	{
		Harness.Walk(x, y);
		Harness.Step(key);
		Assert.True(Harness.RunUntil(() => Main.core.battle_flg != 0 && Main.core.battle_proc[1] == 110 && !Sys.fadeflg, 600), "no battle");
		Harness.Type("wait 1");	// the commands open the frame after the fade
	}

	// Attack on the first monster; returns its HP lost once the hero's blow has landed.
	static int FirstBlow()
	{
		int hp = Work.monsterdata[0][Work.MEMBER_hp];
		Harness.Type("Circle", "wait 20", "Circle");
		Assert.True(Harness.RunUntil(() => Work.monsterdata[0][Work.MEMBER_hp] < hp, 300), "no blow landed");
		return hp - Work.monsterdata[0][Work.MEMBER_hp];
	}

	// Circle picks "Attack", Circle the monster, until the battle is over.
	static void AttackUntilOver()
	{
		for (int i = 0; i < 40 && Main.core.battle_flg != 0; i++) {
			Harness.Type("Circle", "wait 20");
		}
		Assert.True(Harness.RunUntil(() => Main.core.battle_flg == 0, 600), "the battle did not end");
	}

	[Fact]
	public void AttackWinsAndTheHeroIsBackOnTheFieldWithTheBattleCountUpAndTheMonsterGone()
	{
		Harness.NewGame();
		ToBattle(34, 32, "Right");	// the start map's monster at (35,32)
		int count = Work.partydata[Work.PARTY_battle_count];
		int hpMax = Work.memberdata[0][Work.MEMBER_hp_max];
		// damage: the sword's power plus the hero's sword level, less the monster's defence
		int[] hero = Work.memberdata[0];
		Assert.Equal(Data.weapon_data[hero[Work.MEMBER_weapon0] * 4 + 1] + hero[Work.MEMBER_sword]
			- Data.monster_data[Work.monsterdata[0][Work.MEMBER_number] * 5 + 2], FirstBlow());
		AttackUntilOver();
		Assert.Equal(count + 1, Work.partydata[Work.PARTY_battle_count]);
		Assert.Equal(hpMax + 1, Work.memberdata[0][Work.MEMBER_hp_max]);
		Assert.Equal(Work.memberdata[0][Work.MEMBER_hp_max], Work.memberdata[0][Work.MEMBER_hp]);
		Assert.True(Harness.RunUntil(() => Main.core.proc[0] == 1 && !Sys.fadeflg && Main.core.mess_flag == 0, 300), "not back on the field");
		Harness.Step("Right");	// onto the monster's cell: it left at once
		Assert.Equal((35, 32, 0), (Harness.X, Harness.Y, Main.core.battle_flg));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void RunningAwayReturnsToTheFieldWithoutACount()
	{
		Harness.NewGame();
		ToBattle(34, 32, "Right");
		int count = Work.partydata[Work.PARTY_battle_count];
		Harness.Type("Down", "wait 5", "Circle");
		Assert.True(Harness.RunUntil(() => Main.core.battle_flg == 0, 600), "did not run away");
		Assert.Equal(count, Work.partydata[Work.PARTY_battle_count]);
		Assert.True(Harness.RunUntil(() => Main.core.proc[0] == 1 && !Sys.fadeflg, 300), "not back on the field");
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void LosingToTheSecondMapsFoeCostsALifePointAndEndsAtTheTitle()
	{
		Harness.NewGame();
		Harness.Walk(31, 34);
		Harness.Step("Down");	// the exit to the second map
		Assert.True(Harness.RunUntil(() => Main.map.mapno == 13 && Main.core.mapchgflg == 0, 300));
		ToBattle(31, 30, "Down");	// the foe at (31,31)
		int lp = Work.memberdata[0][Work.MEMBER_lp];
		Assert.Equal(1, FirstBlow());	// its defence is above the hero's attack: at least 1
		AttackUntilOver();
		Assert.Equal(lp - 1, Work.memberdata[0][Work.MEMBER_lp]);
		Assert.True(Harness.RunUntil(() => Main.menu.menu_type == 22 && Main.core.proc[1] == 110, 900), "title not reached");
		Assert.Equal(0, Work.partydata[Work.PARTY_battle_count]);
		Assert.Empty(Player.Errors);
	}
}
