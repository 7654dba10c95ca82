// Sound: the tunes and effects the game plays through SoundManager on the native stand-in, and the
// two sound test scenes.
using System;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class SoundTests
{
	// The native sound a CSound plays.
	static int NativeSound(CSound sound)
	{
		return (int)typeof(CSound).GetField("m_SoundID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sound);
	}

	static int Field(SoundPluginTest scene, string name)
	{
		return (int)typeof(SoundPluginTest).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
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

	// Stopping the tune fades it out over a second; the same tune asked for during the fade starts anew.
	[Fact]
	public void StopBgmFadesTheTuneOutAndTheSameTuneCanStartAgainDuringTheFade()
	{
		Harness.ToTitle();
		CSound title = SoundManager.m_SoundList_BGM.GetSound(0);
		int fading = NativeSound(title);
		Sound.stopBgm();
		Harness.Type("wait 5");
		Assert.Equal(1, SdLibAPI.SdSoundSystem_SoundCtrl_IsExist(fading));

		Sound.setBgm(16);
		Harness.Type("wait 2");
		CSound again = SoundManager.m_SoundList_BGM.GetSound(0);
		Assert.NotSame(title, again);
		Assert.Equal(1, SdLibAPI.SdSoundSystem_SoundCtrl_IsExist(NativeSound(again)));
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

	// SoundPluginTest registers its bank and plays its first sound, which lasts half a second; on quit
	// the bank is removed.
	[Fact]
	public void SoundPluginTestPlaysItsBanksSoundToItsEndAndQuittingRemovesTheBank()
	{
		Harness.Start("SoundPluginTest");
		Player.Frame();
		SoundPluginTest scene = GameObject.Find("SoundPluginTest").GetComponent<SoundPluginTest>();
		int sound = Field(scene, "m_soundID");
		Assert.NotEqual(0, Field(scene, "m_bankID"));
		Assert.Equal(1, SdLibAPI.SdSoundSystem_SoundCtrl_IsExist(sound));
		Thread.Sleep(600);
		Player.Frame();
		Assert.Equal(0, SdLibAPI.SdSoundSystem_SoundCtrl_IsExist(sound));
		Player.End();
		Assert.Equal(0, Field(scene, "m_bankID"));
	}

	// test_sound's buttons: BGM 1 and BGM 2 start (one tune at a time), SE 1, BGM 2's stop.
	[Fact]
	public void TestSoundsButtonsStartATuneReplaceItPlayAnEffectAndStopTheTune()
	{
		Harness.Start("test_sound");
		Harness.Type("wait 1", "click 245 80", "wait 1");
		CSound first = SoundManager.m_SoundList_BGM.GetSound(0);
		Assert.Equal("Sound/BGM/033_kujinsi.akb", first.GetFileName());
		Harness.Type("click 245 180", "click 405 80", "wait 1");
		CSound second = SoundManager.m_SoundList_BGM.GetSound(0);
		Assert.Equal("Sound/BGM/026_koutei.akb", second.GetFileName());
		Assert.True(second.IsPlay());
		Assert.Equal(0, SdLibAPI.SdSoundSystem_SoundCtrl_IsExist(NativeSound(first)));
		Assert.True(SoundManager.m_SoundList_SE.GetSound("Sound/Battle_se/027_hirameki.akb").IsPlay());
		Harness.Type("click 245 230", "wait 1");
		Assert.Null(SoundManager.m_SoundList_BGM.GetSound("Sound/BGM/026_koutei.akb"));
		Assert.Equal(0, SdLibAPI.SdSoundSystem_SoundCtrl_IsExist(NativeSound(second)));
	}
}
