using Xunit;

public class PlayerTests
{
	[Fact]
	public void TheTitleTakesTheTypedConfirmKey()
	{
		Harness.ToTitle();
		Harness.Type("Circle");
		Assert.True(Player.RunUntil(() => Main.core.proc[1] != 110, 300));
		Assert.Empty(Player.Errors);
	}
}
