using System;
using System.IO;
using Xunit;

// The menus through the game's own loop: the title, the field menu's save, continue after a restart,
// a scripted instant menu type.
public class MenuTests
{
	// A new game up to the field, past the opening's messages.
	static void NewGameToField()
	{
		Harness.ToTitle();
		Harness.Type("Circle");
		Assert.True(Player.RunUntil(() => Main.core.proc[0] == 1 && !Sys.fadeflg, 900), "field not reached");
		for (int i = 0; i < 20 && Main.core.mess_flag != 0; i++) {
			Harness.Type("Circle", "wait 5");
		}
	}

	[Fact]
	public void NewGameFromTheTitleStartsTheOpeningWithTheHero()
	{
		Harness.ToTitle();
		Harness.Type("Circle");
		Assert.True(Player.RunUntil(() => Main.core.proc[1] >= 120, 100), "no game start");
		Assert.Equal(0, Main.menu.menu_io[0]);
		Assert.Equal(1, Work.partydata[Work.PARTY_party_number]);
		Assert.Equal(0x8000, Work.memberdata[0][Work.MEMBER_number]);
		Assert.Equal(60, Work.memberdata[0][Work.MEMBER_hp]);
		Assert.Equal(0, Work.memberdata[0][Work.MEMBER_weapon0]);
		Assert.Equal(224, Work.partydata[Work.PARTY_party_item]);
	}

	[Fact]
	public void SaveInTheFieldMenuIsLoadedByContinueAfterARestart()
	{
		NewGameToField();
		Work.memberdata[0][Work.MEMBER_lp] = 7;
		int map = Main.map.mapno, adrs = Main.core.man_map_adrs;

		Harness.Type("Cross");
		Assert.True(Player.RunUntil(() => Main.core.tono_proc[1] == 10 && !Sys.fadeflg && !Sys.fadedisp, 300), "no menu");
		Harness.Type("Down", "Down", "Circle", "Circle", "Cross", "Cross");	// Save, file 1, back, close
		Assert.True(Player.RunUntil(() => Main.core.tono_flg == 0, 300), "menu not closed");
		Assert.True(File.Exists(Path.Combine(Harness.SaveDir, "data0")));

		// A new process: nothing of the party is left in memory.
		Work.partydata[Work.PARTY_party_number] = 0;
		Array.Clear(Work.memberdata[0], 0, 256);
		Harness.ToTitle(true);
		Harness.Type("Down", "Circle", "Down", "Circle");	// Continue, then file 1 (row 0 is the auto-save)
		Assert.True(Player.RunUntil(() => Main.core.proc[0] == 1 && !Sys.fadeflg, 900), "field not reached");
		Assert.Equal(1, Work.partydata[Work.PARTY_party_number]);
		Assert.Equal(7, Work.memberdata[0][Work.MEMBER_lp]);
		Assert.Equal(map, Main.map.mapno);
		Assert.Equal(adrs, Main.core.man_map_adrs);
	}

	[Fact]
	public void ABrokenFileCannotBeChosenButTheAutoSaveCan()
	{
		Harness.ToTitle();
		Main.menu.roma2_work_init();
		Menu.save(0);	// file 1, and the auto-save with it
		string data0 = Path.Combine(Harness.SaveDir, "data0");
		byte[] file = File.ReadAllBytes(data0);
		file[1 + 100] ^= 1;
		File.WriteAllBytes(data0, file);
		Work.partydata[Work.PARTY_party_number] = 0;

		Harness.ToTitle(true);
		Harness.Type("Down", "Circle", "Down", "Circle");
		Player.RunUntil(() => false, 30);
		Assert.Equal(0, Work.partydata[Work.PARTY_party_number]);
		Assert.Equal(110, Main.core.proc[1]);

		Harness.Type("Up", "Circle");
		Assert.True(Player.RunUntil(() => Main.core.proc[1] >= 120, 100), "no game start");
		Assert.Equal(1, Main.menu.menu_io[0]);
		Assert.Equal(1, Work.partydata[Work.PARTY_party_number]);
	}

	[Fact]
	public void AScriptedJoinThenLpFullForOneMember()
	{
		Harness.ToTitle();
		Main.menu.roma2_work_init();
		Main.menu.menu_io[0] = 0;
		Main.menu.menu_io[1] = 0;
		Main.core.call_tonos_routine(4);	// the hero's record again, as a second member
		Assert.Equal(2, Work.partydata[Work.PARTY_party_number]);
		Assert.Equal(0, Work.memberdata[1][Work.MEMBER_number]);
		Assert.Equal(0xFF, Work.memberdata[1][Work.MEMBER_weapon0]);

		Work.memberdata[0][Work.MEMBER_lp] = 1;
		Work.memberdata[1][Work.MEMBER_lp] = 1;
		Main.menu.menu_io[0] = 2;	// members count from 1; 0 is everyone
		Main.core.call_tonos_routine(10);
		Assert.Equal(1, Work.memberdata[0][Work.MEMBER_lp]);
		Assert.Equal(10, Work.memberdata[1][Work.MEMBER_lp]);
	}
}
