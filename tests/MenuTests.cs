using System;
using System.IO;
using Xunit;
using Xunit.Abstractions;

[Collection("game")]
public class MenuTests
{
	readonly ITestOutputHelper o;
	public MenuTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Explore()
	{
		string dir = Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid());
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
		Player.Load("GameMain");
		bool t = Player.RunUntil(() => Main.core != null && Main.proc == 2 && Main.core.proc[1] == 110, 2000);
		o.WriteLine("title " + t + " frame " + Player.FrameCount + " type " + Main.menu.menu_type);
		Player.Feed("Circle");
		t = Player.RunUntil(() => Main.core.proc[0] == 1, 2000);
		o.WriteLine("field " + t + " frame " + Player.FrameCount + " map " + Main.map.mapno + " party " + Work.partydata[24] + " errs " + Player.Errors.Count);
		foreach (var e in Player.Errors) o.WriteLine(e.ToString());
		Player.RunUntil(() => false, 200);
		o.WriteLine("ivent_sw " + Main.core.ivent_sw + " tono " + Main.core.tono_flg + " mess " + Main.core.mess_flag);
		Player.Feed("Cross");
		t = Player.RunUntil(() => Main.core.tono_flg != 0, 300);
		o.WriteLine("menu " + t + " type " + Main.menu.menu_type);
		Player.RunUntil(() => false, 60);
		Player.Feed("Down", "Down", "Circle", "Circle");
		Player.RunUntil(() => false, 60);
		o.WriteLine("slot ok " + Menu.slot_ok(Work.savedata, 1) + " file " + File.Exists(Path.Combine(dir, "data0")));
		Player.Feed("Cross", "Cross");
		t = Player.RunUntil(() => Main.core.tono_flg == 0, 300);
		o.WriteLine("closed " + t + " errs " + Player.Errors.Count);
		foreach (var e in Player.Errors) o.WriteLine(e.ToString());
	}
}
