using Xunit;
using Xunit.Abstractions;

public class CoreTests
{
	readonly ITestOutputHelper o;
	public CoreTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Explore()
	{
		Harness.Start();
		for (int i = 0; i < 600; i++) {
			Player.Frame();
			if (i % 50 == 0) o.WriteLine(i + " proc " + Main.proc + " core " + (Main.core == null ? "-" : Main.core.proc[0] + "/" + Main.core.proc[1]) + " menu " + (Main.menu == null ? "-" : "" + Main.menu.menu_type) + " fade " + Sys.fadeflg + " errs " + Player.Errors.Count);
		}
		foreach (var e in Player.Errors) o.WriteLine(e.ToString());
	}
}
