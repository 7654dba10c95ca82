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
	}

	[Fact]
	public void WalkingOntoTheExitFadesToTheNextMapAndAutoSaves()
	{
		Harness.NewGame();
		Harness.Walk(31, 34);
		bool faded = false;
		Harness.Type("Down 2");
		Assert.True(Player.RunUntil(() => (faded |= Sys.fadeflg) && Main.map.mapno == 13 && Main.core.mapchgflg == 0 && !Sys.fadeflg && !AutoSave.m_IsAutoSave, 300));
		Assert.Equal((31, 26), (Harness.X, Harness.Y));
		Assert.Equal("second", Main.map.m_bg_map.m_info.data_name);
		byte[] save = File.ReadAllBytes(Path.Combine(Harness.SaveDir, "data2"));
		Assert.Equal(new byte[] { 13, 0, 31, 26 }, save[451..455]);	// map and cell, after 1 + 450 member bytes
	}

	[Fact]
	public void MapTenkaiSubExpandsRunsOfTheFillCodesAndLiterals()
	{
		// Fill codes 0 (in) and 1 (out). Stream 1: 200 x 0, 7, 1 x (15 x 255 + 70) = 4096 cells;
		// stream 2: 0 x (16 x 255 + 16).
		var packed = new System.Collections.Generic.List<byte> { 0, 200, 7 };
		for (int i = 0; i < 15; i++) packed.AddRange(new byte[] { 1, 255 });
		packed.AddRange(new byte[] { 1, 70 });
		int second = packed.Count;
		for (int i = 0; i < 16; i++) packed.AddRange(new byte[] { 0, 255 });
		packed.AddRange(new byte[] { 0, 16 });
		Map map = new Map();
		map.scrpack = packed.ToArray();

		Assert.Equal(second, map.map_tenkai_sub(0, 1, 0));
		Assert.Equal(new byte[] { 0, 7, 1 }, Sys.tmpbuff[199..202]);
		Assert.Equal(1, Sys.tmpbuff[0xFFF]);
		Assert.Equal(packed.Count, map.map_tenkai_sub(0, 1, second));
		Assert.Equal(new byte[0x1000], Sys.tmpbuff[0..0x1000]);
	}
}
