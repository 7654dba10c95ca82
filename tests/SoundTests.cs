// Sound: the tunes and effects the game plays through SoundManager on the native stand-in.
using System;
using System.Reflection;
using Xunit;

public class SoundTests
{
	// The native sound a CSound plays.
	static int NativeSound(CSound sound)
	{
		return (int)typeof(CSound).GetField("m_SoundID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sound);
	}

	[Fact]
	public void SetBgmStartsATuneAndTheNextOneReplacesIt()
	{
		Harness.ToTitle();
		CSound title = SoundManager.m_SoundList_BGM.GetSound(0);
		Assert.Equal("Sound/BGM/016_title.akb", title.GetFileName());
		int titleSound = NativeSound(title);
		Assert.Equal(1, SdLibAPI.SdSoundSystem_SoundCtrl_IsExist(titleSound));

		Sound.setBgm(3);
		Player.Frame();
		CSound field = SoundManager.m_SoundList_BGM.GetSound(0);
		Assert.Equal("Sound/BGM/003_mura1.akb", field.GetFileName());
		Assert.Equal(1, SdLibAPI.SdSoundSystem_SoundCtrl_IsExist(NativeSound(field)));
		Assert.Equal(0, SdLibAPI.SdSoundSystem_SoundCtrl_IsExist(titleSound));
	}

	[Fact]
	public void AfterAPauseTheTuneGoesOnAndResumingAsksAgainWhetherAnotherAppPlaysMusic()
	{
		Harness.ToTitle();
		CSound tune = SoundManager.m_SoundList_BGM.GetSound(0);
		Harness.Type("pause");
		Environment.SetEnvironmentVariable("ANDROID_OTHER_MUSIC_ACTIVE", "1");	// began while the game was away
		Harness.Type("resume");
		Environment.SetEnvironmentVariable("ANDROID_OTHER_MUSIC_ACTIVE", null);
		Assert.True(tune.IsPlay());
		Assert.True(SoundManager.IsPlayOtherAudio());
	}
}
