using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("game")]
public class DebugTests
{
	[Fact]
	public void TheMapPageJumpsToThePickedMapAndLeavesTheDebugProcess()
	{
		Sys.DEBUGMODE = true;
		try {
			Harness.NewGame();
			Assert.Equal(12, Main.map.mapno);
			// Key 7 (a phone keypad key) opens the map page; the page takes the current map number
			// on its first frame.
			Harness.Type("keypad 7", "wait 1");
			Assert.Equal(4, Main.proc);
			Harness.Type("Right 1", "Circle 1");
			Assert.Equal(2, Main.proc);
			Assert.True(Harness.RunUntil(() => Main.map.mapno == 13 && Main.core.mapchgflg == 0 && !Sys.fadeflg, 300), "no jump");
			Assert.Equal((31, 26), (Harness.X, Harness.Y));	// the first jump entry of map 13
		} finally {
			Sys.DEBUGMODE = false;
		}
	}

	// RSDebug.update switches to proc 4 after run() has compared proc for the frame, so unless it
	// asks for the init itself RSDebug.init never runs and a page opens on the row left last time.
	[Fact]
	public void TheMainPageOpensOnItsFirstRowAfterTheMapPage()
	{
		Sys.DEBUGMODE = true;
		try {
			Harness.NewGame();
			Harness.Type("keypad 7", "wait 1", "Cross 1", "wait 1");
			Assert.Equal(2, Main.proc);
			Harness.Type("Select 1", "Circle 1");
			int[] page = (int[])typeof(RSDebug).GetField("proc", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Assert.Equal(RSDebug.SOUND, page[0]);	// row 0 of the main page
		} finally {
			Sys.DEBUGMODE = false;
		}
	}

	[Fact]
	public void TheBattleTestPageStartsABattleWithThePickedMainMonster()
	{
		Sys.DEBUGMODE = true;
		try {
			Harness.NewGame();
			RSDebug.battle_dbg_mainId = 0;
			// Select: the main page; row 4 "その他"; row 3 the main monster, one up; confirm.
			Harness.Type("Select 1", "Down 1", "Down 1", "Down 1", "Down 1", "Circle 1", "wait 1",
				"Down 1", "Down 1", "Down 1", "Right 1", "Circle 1");
			Assert.Equal(2, Main.proc);
			Assert.Equal(1, Main.core.battle_flg);
			Assert.True(Harness.RunUntil(() => Main.battle.monster_now > 0, 600), "no battle");
			Assert.Equal(1, Work.monsterdata[0][0] & 0x1FF);
		} finally {
			Sys.DEBUGMODE = false;
		}
	}

	// GameMain's menu: Menu (0, 0), on its pages Back (0, 0) and buttons every 42 pixels below: Param
	// is the fourth of the top page, PARAM_FLAGS the first of Param's. Lists start at (8, 132) with
	// 40-pixel rows; FlagEdit's "+1" is at (268, 132), its Back at (8, 90).
	[Fact]
	public void TheDebugMenuEditsAFlagAndJumpsToTheSecondFloor()
	{
		Sys.DEBUGMODE = true;
		try {
			Harness.NewGame();
			int before = Work.partydata[Work.PARTY_flag_tbl] & 15;	// flag 1, the low nibble
			Harness.Type("click 30 20", "click 50 146", "click 100 62", "click 100 190", "click 298 150");
			Assert.True(DebugMenu.m_debug_menu_opened);
			Assert.Equal(before + 1, Work.partydata[Work.PARTY_flag_tbl] & 15);
			// FlagEdit's Back, Param's Back, MapSelect, row 1 of the floor list
			Harness.Type("click 60 110", "click 50 20", "click 50 62", "click 100 190");
			Assert.True(Harness.RunUntil(() => Main.map.mapno == 13 && Main.core.mapchgflg == 0 && !Sys.fadeflg, 300), "no jump");
			Assert.Equal((31, 26), (Harness.X, Harness.Y));
			Harness.Type("click 50 20", "click 50 20", "wait 2");
			Assert.False(DebugMenu.m_debug_menu_opened);
		} finally {
			Sys.DEBUGMODE = false;
		}
		Harness.Start();
		Harness.Type("wait 1", "click 30 20", "wait 2");
		Assert.False(DebugMenu.m_debug_menu_opened);
	}

	[Fact]
	public void TheViewerLoadsTheFloorPickedFromTheFloorList()
	{
		Harness.Start("Simple");
		Player.Frame();
		Simple viewer = GameObject.Find("Simple").GetComponent<Simple>();
		// Menu, MapSelect, then row 1 of the list at (8, 132): the second floor of floor_list.bin.
		Harness.Type("click 30 20", "click 50 60", "click 100 190");
		BgMap bg = (BgMap)typeof(Simple).GetField("m_bg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(viewer);
		Assert.Equal(13, bg.m_map_no);
		Assert.Equal("second", bg.m_info.data_name);
		Assert.False(bg.isWall(31, 26));
		Assert.True(bg.isWall(25, 26));
	}

	// test_tk: wallpaper_01's areas (mtxt_cmd_215 at (330, 30), 300 x 60 after its 1.5 scale); its
	// buttons hide (10, 150) and show (10, 100) the sprites.
	[Fact]
	public void TheTouchTestSeesATouchOnAnAreaAndNoneOutsideAndHidesAndShowsItsSprites()
	{
		Harness.Start("test_tk");
		Harness.Type("wait 2");
		Player.Feed("touch 480 60 1");
		Player.Frame();
		Assert.Equal("mtxt_cmd_215", InputManager.get_button_name_down());
		Harness.Type("wait 1");
		Player.Feed("touch 700 300 1");
		Player.Frame();
		Assert.Equal("", InputManager.get_button_name_down());
		Harness.Type("wait 1", "click 85 170");
		Assert.Null(SpriteStudioManager.GetSpriteStudio("2_a/wallpaper_01_Control"));
		Harness.Type("click 85 120");
		Assert.NotNull(SpriteStudioManager.GetSpriteStudio("2_a/wallpaper_01_Control"));
		// An area name's layout flags: B anchors the text at the bottom, R at the right.
		NameData name = (NameData)typeof(NameData).Assembly.GetType("NameDecompose").GetMethod("decompose").Invoke(null, new object[] { "mtxt_cmd_215_B_R" });
		Assert.Equal((1, 2), ((int)name.basePointLR, (int)name.basePointUCB));
	}
}
