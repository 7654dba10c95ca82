using Xunit;

[Collection("game")]
public class BattleTests
{
	// A new game from the title (the opening's messages read to their end), then the hero walks
	// from his start cell (31,30) into the start map's monster at (35,32); returns once the battle
	// is set up and faded in.
	static void ToBattle()
	{
		Harness.NewGame();
		Harness.Walk(34, 32);
		Harness.Step("Right");
		Assert.True(Player.RunUntil(() => Main.core.battle_flg != 0 && Main.core.battle_proc[1] == 110 && !Sys.fadeflg, 600), "no battle");
		Harness.Type("wait 1");	// the commands open the frame after the fade
	}

	// Circle picks "Attack", Circle the monster, until the battle is over.
	static void AttackUntilOver()
	{
		for (int i = 0; i < 40 && Main.core.battle_flg != 0; i++) {
			Harness.Type("Circle", "wait 20");
		}
		Assert.True(Player.RunUntil(() => Main.core.battle_flg == 0, 600), "the battle did not end");
	}

	[Fact]
	public void AttackWinsAndTheHeroIsBackOnTheFieldWithTheBattleCountUp()
	{
		ToBattle();
		int count = Work.partydata[Work.PARTY_battle_count];
		int hpMax = Work.memberdata[0][Work.MEMBER_hp_max];
		AttackUntilOver();
		Assert.Equal(count + 1, Work.partydata[Work.PARTY_battle_count]);
		Assert.Equal(hpMax + 1, Work.memberdata[0][Work.MEMBER_hp_max]);
		Assert.Equal(Work.memberdata[0][Work.MEMBER_hp_max], Work.memberdata[0][Work.MEMBER_hp]);
		Assert.True(Player.RunUntil(() => Main.core.proc[0] == 1 && !Sys.fadeflg, 300), "not back on the field");
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void RunningAwayReturnsToTheFieldWithoutACount()
	{
		ToBattle();
		int count = Work.partydata[Work.PARTY_battle_count];
		Harness.Type("Down", "wait 5", "Circle");
		Assert.True(Player.RunUntil(() => Main.core.battle_flg == 0, 600), "did not run away");
		Assert.Equal(count, Work.partydata[Work.PARTY_battle_count]);
		Assert.True(Player.RunUntil(() => Main.core.proc[0] == 1 && !Sys.fadeflg, 300), "not back on the field");
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void APartyWithNoMemberStandingLosesALifePointAndEndsAtTheTitle()
	{
		ToBattle();
		int lp = Work.memberdata[0][Work.MEMBER_lp];
		Work.memberdata[0][Work.MEMBER_hp] = 1;
		for (int i = 2; i < Data.mon_act.Length; i += 3) {
			Data.mon_act[i] = 100;	// every monster blow hits
		}
		AttackUntilOver();
		Assert.Equal(lp - 1, Work.memberdata[0][Work.MEMBER_lp]);
		Assert.True(Player.RunUntil(() => Main.menu.menu_type == 22 && Main.core.proc[1] == 110, 900), "title not reached");
		Assert.Equal(0, Work.partydata[Work.PARTY_battle_count]);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void DamageIsAttackLessDefenceAtLeastOneAndTheLastBlowMarksTheMonsterDown()
	{
		Data.weapon_data = new byte[] { 0, 14, 100, 0 };	// code 0: a sword, power 14, always hits
		Data.monster_data = new byte[] { 30, 0, 20, 1, 0 };	// type 0: 30 HP, defence 20
		Work.memberdata[0][Work.MEMBER_weapon0] = 0;
		Work.memberdata[0][Work.MEMBER_sword] = 3;
		Work.monsterdata[0][Work.MEMBER_number] = 0;
		Work.monsterdata[0][Work.MEMBER_hp] = 30;
		Battle b = new Battle();
		b.monster_now = 1;

		Assert.Equal(1, b.member_attack(0, 0));
		Data.monster_data[2] = 2;
		Assert.Equal(15, b.member_attack(0, 0));
		Assert.Equal(14, Work.monsterdata[0][Work.MEMBER_hp]);
		Assert.Equal(new[] { 0, 128, 1, 15, 0 }, new[] { b.mbox[0], b.mbox[11], b.mbox[16], b.mbox[17], b.mbox[14] });
		Assert.Equal(15, b.member_attack(0, 0));
		Assert.Equal(0, Work.monsterdata[0][Work.MEMBER_hp]);
		Assert.Equal(32768, b.mbox[14]);
	}
}
