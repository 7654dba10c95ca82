// Core: the script engine's events, through the routines its parts call by other names.
using Xunit;

public class CoreTests
{
	[Fact]
	public void TheChangeMusicEventPlaysItsTuneThroughTheSoundCommand()
	{
		Harness.NewGame();
		Assert.Equal(12, Main.map.mapno);

		// Event 29 with argument 13, as a map or script event word 0x0D1D starts it.
		Main.core.ivent_no[0] = 29;
		Main.core.ivent_no[1] = 13;
		Main.core.ivent_sw = 1;
		Player.Frame();

		Assert.Equal("Sound/BGM/013_pro4.akb", SoundManager.m_SoundList_BGM.GetSound(0).GetFileName());
		Assert.Equal(13, Work.partydata[Work.PARTY_music_no]);
		Assert.Empty(Player.Errors);
	}
}
