// Core: the script engine's events, through the routines its parts call by other names.
using Xunit;

public class CoreTests
{
	[Fact]
	public void TheChangeMusicEventPlaysItsTuneThroughTheSoundCommand()
	{
		Harness.ToTitle();
		// New game; the opening's messages are read on to the idle field.
		for (int i = 0; i < 20 && !(Main.core.proc[0] == 1 && Main.core.mess_flag == 0 && Main.core.ivent_sw == 0); i++) {
			Harness.Type("Circle", "wait 20");
		}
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
