using System.IO;
using Xunit;

[Collection("game")]
public class MapTests
{
	[Fact]
	public void TheHeroWalksACellAtATimeUntilAWall()
	{
		Harness.NewGame();
		Assert.Equal(12, Main.map.mapno);
		Assert.Equal((31, 30), (Harness.X, Harness.Y));
		Harness.Step("Left");
		Assert.Equal((30, 30), (Harness.X, Harness.Y));
		Harness.Walk(24, 30);
		Harness.Step("Left");	// into the wall
		Assert.Equal((24, 30), (Harness.X, Harness.Y));
		Assert.True(Main.map.m_bg_map.isWall(23, 30));
		// Core rewrote the chest's cell from the chip attributes Map gave it: still solid.
		Assert.True(Main.map.m_bg_map.isWall(35, 26));

		// A person approaching (yotte mode 16, range 8) on the hero's row, 5 cells right, steps
		// left toward him, or aside on one draw in four; never by its distance.
		Core.People fighter = Main.core.people[2];
		fighter.yotte_mode[1] = 8;
		int left = 0;
		for (int i = 0; i < 64; i++) {
			fighter.yotte_mode[0] = 16;
			fighter.people_map_adrs = Main.core.man_map_adrs + 20;
			Main.core.curse_move(2);
			Assert.InRange(fighter.people_move_tbl_num, 1, 2);
			if (fighter.people_move_tbl_num == 2) left++;
		}
		Assert.True(left > 32);
	}

	[Fact]
	public void WalkingOntoTheExitFadesToTheNextMapAndAutoSaves()
	{
		Harness.NewGame();
		Harness.Walk(31, 34);
		bool faded = false;
		Harness.Type("Down 2");
		Assert.True(Harness.RunUntil(() => (faded |= Sys.fadeflg) && Main.map.mapno == 13 && Main.core.mapchgflg == 0 && !Sys.fadeflg && !AutoSave.m_IsAutoSave, 300));
		Assert.Equal((31, 26), (Harness.X, Harness.Y));
		Assert.Equal("second", Main.map.m_bg_map.m_info.data_name);
		byte[] save = File.ReadAllBytes(Path.Combine(Harness.SaveDir, "data2"));
		Assert.Equal(new byte[] { 13, 0, 31, 26 }, save[451..455]);	// map and cell, after 1 + 450 member bytes
	}
}
