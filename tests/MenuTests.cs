using System;
using System.IO;
using Xunit;

// The menus through the game's own loop: the title, the field menu's save, continue after a restart,
// a scripted instant menu type, and the menus the start map's people open (shop, storage, dojo,
// succession, endings).
public class MenuTests
{
	// Up or down to row y first (the elder stands in column 27), then along it.
	static void Walk(int x, int y)
	{
		Harness.Walk(Harness.X, y);
		Harness.Walk(x, y);
	}

	// A modal menu (Core's tono_flg) is up and faded in.
	static void MenuUp(int type)
	{
		Assert.True(Harness.RunUntil(() => Main.core.tono_flg != 0 && Main.core.tono_proc[1] == 10, 300), "no menu");
		Player.Frame();	// the menu's first frame starts its fade-in
		Assert.True(Harness.RunUntil(() => !Sys.fadeflg, 100), "menu not shown");
		Assert.Equal(type, Main.core.tono_proc[0]);
	}

	// Talks to the person above the hero and reads his greeting, which opens his menu.
	static void OpenMenuOfThePersonAbove(int type)
	{
		Harness.Type("Circle");
		Assert.True(Harness.RunUntil(() => Main.core.pauseflg != 0, 200), "no greeting");
		Harness.Type("Circle");
		MenuUp(type);
	}

	// The menu closes and the person's last words are read.
	static void CloseMenuAndMessage()
	{
		Assert.True(Harness.RunUntil(() => Main.core.tono_flg == 0, 300), "menu not closed");
		Assert.True(Harness.RunUntil(() => Main.core.pauseflg != 0, 200), "no last words");
		Harness.Type("Circle", "wait 10");
		Assert.Equal(0, Main.core.mess_flag);
	}

	[Fact]
	public void NewGameFromTheTitleStartsTheOpeningWithTheHero()
	{
		Harness.ToTitle();
		Harness.Type("Circle");
		Assert.True(Harness.RunUntil(() => Main.core.proc[1] >= 120, 100), "no game start");
		Assert.Equal(0, Main.menu.menu_io[0]);
		Assert.Equal(1, Work.partydata[Work.PARTY_party_number]);
		Assert.Equal(0x8000, Work.memberdata[0][Work.MEMBER_number]);
		Assert.Equal(60, Work.memberdata[0][Work.MEMBER_hp]);
		Assert.Equal(0, Work.memberdata[0][Work.MEMBER_weapon0]);
		Assert.Equal(224, Work.partydata[Work.PARTY_party_item]);
	}

	// The boot stops on the sound test (menu 18): a tune row plays its tune, Start runs the opening
	// demo (event 8/4) with a new party to its end, menu 23 auto-saves it and the title follows; Cross there goes back.
	[Fact]
	public void TheSoundTestPlaysATuneAndItsStartRunsTheOpeningDemoToTheTitle()
	{
		Harness.Start();
		Player.Frame();
		Assert.True(Harness.RunUntil(() => Main.menu.menu_type == 18 && Main.core.proc[1] == 10 && !Sys.fadeflg, 900), "no sound test");
		Harness.Type("Down", "Circle");
		Assert.Equal(3, Sound.bgmwork[1]);
		Harness.Type("Up", "Circle");
		Assert.True(Harness.RunUntil(() => Main.core.proc[1] == 25, 600), "no demo");
		Assert.True(Harness.RunUntil(() => Main.menu.menu_type == 22 && !Sys.fadeflg, 300), "no title");
		Assert.Equal(0x38, Work.autodata[2531]);	// the auto-save holds the new party
		Assert.Equal(1, Work.partydata[Work.PARTY_party_number]);
		Harness.Type("Down");
		Assert.NotNull(SoundManager.m_SoundList_SE.GetSound("Sound/Battle_se/0D4.akb"));	// the cursor's sound (effect 212)
		Harness.Type("Cross");
		Assert.True(Harness.RunUntil(() => Main.menu.menu_type == 18, 300), "not back at the sound test");
	}

	// The field menu (Cross) saves to file 1, which also writes the auto-save.
	static void SaveToFileOne()
	{
		Harness.Type("Cross");
		Assert.True(Harness.RunUntil(() => Main.core.tono_proc[1] == 10 && !Sys.fadeflg && !Sys.fadedisp, 300), "no menu");
		Harness.Type("Down", "Down", "Circle", "Circle", "Cross", "Cross");	// Save, file 1, back, close
		Assert.True(Harness.RunUntil(() => Main.core.tono_flg == 0, 300), "menu not closed");
		Assert.True(File.Exists(Path.Combine(Harness.SaveDir, "data0")));
	}

	[Fact]
	public void SaveInTheFieldMenuIsLoadedByContinueAfterARestart()
	{
		Harness.NewGame();
		Work.memberdata[0][Work.MEMBER_lp] = 7;
		int map = Main.map.mapno, adrs = Main.core.man_map_adrs;

		SaveToFileOne();

		// A new process: nothing of the party is left in memory.
		Work.partydata[Work.PARTY_party_number] = 0;
		Array.Clear(Work.memberdata[0], 0, 256);
		Harness.ToTitle(true);
		Harness.Type("Down", "Circle", "Down", "Circle");	// Continue, then file 1 (row 0 is the auto-save)
		Assert.True(Harness.RunUntil(() => Main.core.proc[0] == 1 && !Sys.fadeflg, 900), "field not reached");
		Assert.Equal(1, Work.partydata[Work.PARTY_party_number]);
		Assert.Equal(7, Work.memberdata[0][Work.MEMBER_lp]);
		Assert.Equal(map, Main.map.mapno);
		Assert.Equal(adrs, Main.core.man_map_adrs);
	}

	[Fact]
	public void ABrokenFileCannotBeChosenButTheAutoSaveCan()
	{
		Harness.NewGame();
		SaveToFileOne();
		string data0 = Path.Combine(Harness.SaveDir, "data0");
		byte[] file = File.ReadAllBytes(data0);
		file[1 + 100] ^= 1;
		File.WriteAllBytes(data0, file);
		Work.partydata[Work.PARTY_party_number] = 0;

		Harness.ToTitle(true);
		Harness.Type("Down", "Circle", "Down", "Circle");
		Harness.RunUntil(() => false, 30);
		Assert.Equal(0, Work.partydata[Work.PARTY_party_number]);
		Assert.Equal(110, Main.core.proc[1]);

		Harness.Type("Up", "Circle");
		Assert.True(Harness.RunUntil(() => Main.core.proc[1] >= 120, 100), "no game start");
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

	[Fact]
	public void TheShopkeeperSellsAPotionForGoldAndLeavingReturnsToTheField()
	{
		Harness.NewGame();
		Walk(25, 25);
		Harness.Step("Up");	// facing the shopkeeper at (25,24)
		OpenMenuOfThePersonAbove(17);
		Harness.Type("Down", "Down", "Circle", "Cross");	// the Potion (10 gold), then leave
		CloseMenuAndMessage();
		Assert.Equal(90, Work.partydata[Work.PARTY_party_money]);
		Assert.Equal((224, 2), (Work.partydata[Work.PARTY_party_item], Work.partydata[Work.PARTY_party_item + 1]));
		Harness.Step("Down");
		Assert.Equal(26, Harness.Y);
	}

	[Fact]
	public void TheShopRefusesAnItemTheGoldCannotPay()
	{
		Harness.NewGame();
		Work.partydata[Work.PARTY_party_money] = 5;
		Main.menu.menu_io[0] = 0;	// as shop_rout opens shop 0
		Main.menu.menu_type = 17;
		Main.core.tono_proc_set();
		MenuUp(17);
		Harness.Type("Down", "Down", "Circle");
		Assert.Equal(5, Work.partydata[Work.PARTY_party_money]);
		Assert.Equal((224, 1), (Work.partydata[Work.PARTY_party_item], Work.partydata[Work.PARTY_party_item + 1]));
	}

	[Fact]
	public void AnItemPutInStorageIsThereWhenTheStorageOpensAgain()
	{
		Harness.NewGame();
		Walk(27, 25);
		Harness.Step("Up");	// facing the storekeeper at (27,24)
		OpenMenuOfThePersonAbove(5);
		Harness.Type("Circle", "Circle", "Cross", "Cross");	// Deposit, the Potion, back, leave
		CloseMenuAndMessage();
		Assert.Equal(0, Work.partydata[Work.PARTY_party_item + 1]);

		OpenMenuOfThePersonAbove(5);
		Harness.Type("Down", "Circle", "Circle", "Cross", "Cross");	// Take out, the Potion
		CloseMenuAndMessage();
		Assert.Equal((224, 1), (Work.partydata[Work.PARTY_party_item], Work.partydata[Work.PARTY_party_item + 1]));
		Assert.Equal(0, Work.partydata[Work.PARTY_stock_item + 224]);
	}

	// The dojo (menu 14): the member, then a technique the party knows; it goes into his first free
	// slot of eight, and picking it again takes it off.
	[Fact]
	public void TheDojoMasterSetsAKnownTechniqueOnTheChosenMemberAndTakesItOffAgain()
	{
		Harness.NewGame();
		Walk(29, 25);
		Harness.Step("Up");	// facing the master at (29,24)
		OpenMenuOfThePersonAbove(14);
		Harness.Type("Circle", "Circle");	// the hero, technique 0
		Assert.Equal(new[] { 0, 0xFF }, Work.memberdata[0][Work.MEMBER_waza_equip..(Work.MEMBER_waza_equip + 2)]);
		Harness.Type("Circle", "Cross", "Cross");
		Assert.Equal(0xFF, Work.memberdata[0][Work.MEMBER_waza_equip]);
		CloseMenuAndMessage();
	}

	[Fact]
	public void TheChosenHeirLeadsAndTheNextSuccessionOffersTheNextOfHisLine()
	{
		Harness.NewGame();
		Main.core.koutei_select();	// the script's succession command
		Assert.Equal(1, Main.menu.menu_io[8]);
		Assert.Equal(1, Main.menu.menu_io[0]);	// Aldo, the Fighter line's next colour after the hero
		MenuUp(2);
		Harness.Type("Circle");
		Assert.True(Harness.RunUntil(() => Main.core.tono_flg == 0, 300), "menu not closed");
		Assert.Equal(0x8001, Work.memberdata[0][Work.MEMBER_number]);
		Assert.Equal(58, Work.memberdata[0][Work.MEMBER_hp]);
		Assert.Equal(0, Work.memberdata[0][Work.MEMBER_weapon0]);	// the crown's sword passes on

		Main.core.koutei_select();
		Assert.Equal(2, Main.menu.menu_io[0]);	// Aldo has reigned: Berta is next
	}

	[Fact]
	public void TheSagesEndingsRunTheirPagesThenTheGameGoesBackToTheTitle()
	{
		Harness.NewGame();
		Walk(37, 25);
		Harness.Step("Up");	// facing the sage at (37,24)
		Harness.Type("Circle");
		Assert.True(Harness.RunUntil(() => Main.core.is_message_select, 200), "no question");
		Harness.Type("Circle");	// Yes
		MenuUp(29);
		var seen = new System.Collections.Generic.SortedSet<int>();
		for (int i = 0; i < 200 && Main.menu.menu_type != 22; i++) {
			if (Main.core.tono_flg != 0) seen.Add(Main.core.tono_proc[0]);
			Harness.Type("Circle", "wait 2");	// the next page
		}
		Assert.Equal(new[] { 29, 30, 31, 32 }, seen);
		Assert.True(Harness.RunUntil(() => Main.menu.menu_type == 22 && Main.core.proc[1] == 110, 900), "title not reached");
	}
}
