using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class SysTests
{
	const int RIGHT = 1 << 18;   // Display_KEY_RIGHT
	const int SELECT = 1 << 20;  // Display_KEY_SELECT

	[Fact]
	public void KeyEdgesAndRepeat()
	{
		Sys.frametime = 33;
		Sys.syncKey(0);

		// Pressed on frame 0 and held: key[2] fires at once, after 400 ms, then every 120 ms.
		List<int> fired = new List<int>();
		for (int frame = 0; frame <= 21; frame++) {
			Sys.syncKey(RIGHT);
			Assert.True(Sys.checkKey(0, 18));
			Assert.Equal(frame == 0, Sys.checkKey2(1, RIGHT));
			if (Sys.checkKey2(2, RIGHT)) {
				fired.Add(frame);
			}
		}
		Assert.Equal(new[] { 0, 13, 17, 21 }, fired);

		// A second key held with it is a new press of that key only, and restarts the wait.
		Sys.syncKey(RIGHT | SELECT);
		Assert.Equal(SELECT, Sys.key[1]);
		Assert.Equal(SELECT, Sys.key[2]);
		Assert.Equal(0, Sys.key[3]);

		// Letting go is a release edge for one frame.
		Sys.syncKey(0);
		Assert.Equal(RIGHT | SELECT, Sys.key[3]);
		Assert.False(Sys.checkKey(0, 18));
		Sys.syncKey(0);
		Assert.Equal(0, Sys.key[3]);
	}

	// The frames a fade runs until it ends (one more than 11 when it overruns).
	static int FadeFrames()
	{
		int frames = 0;
		while (Sys.fadeflg && frames <= 11) {
			Sys.syncFade();
			frames++;
		}
		return frames;
	}

	[Fact]
	public void FadeOutThenInRunsToTheEnd()
	{
		Util.Init();
		Sys.frametime = 33;

		// 350 ms at 33 ms a frame is 11 frames each way.
		Sys.setFade(350);
		Assert.True(Sys.fadeflg);
		Assert.Equal(11, FadeFrames());
		Assert.True(Sys.fadedisp);
		Sys.syncFade();
		Assert.True(Sys.fadedisp);

		Sys.setFade(-350);
		Assert.Equal(11, FadeFrames());
		Assert.False(Sys.fadedisp);
	}

	[Fact]
	public void ScratchpadWrittenIsReadBackAfterRestart()
	{
		string old = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
		string dir = Path.Combine(Path.GetTempPath(), "systests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
		try {
			// First boot: there is no save file, so the buffer reads as zeros whatever it held.
			byte[] save = new byte[2534];
			save[0] = 7;
			Sys.readScratchpad(2, 0, save, save.Length);
			Assert.All(save, b => Assert.Equal(0, b));

			for (int i = 0; i < save.Length; i++) {
				save[i] = (byte)(i * 7 + 1);
			}
			Sys.writeScratchpad(2, 0, save, save.Length);
			// A write past the end of a new file leaves zeros before it.
			Sys.writeScratchpad(1, 4, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 8);

			// Restart: nothing of the last run is left but the files.
			byte[] load = new byte[2534];
			Sys.readScratchpad(2, 0, load, load.Length);
			Assert.Equal(save, load);
			byte[] rec = new byte[16];
			Sys.readScratchpad(1, 0, rec, rec.Length);
			Assert.Equal(new byte[] { 0, 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 0, 0, 0, 0 }, rec);
			Assert.True(File.Exists(Path.Combine(dir, "data2")));
		} finally {
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", old);
			Directory.Delete(dir, true);
		}
	}
}
