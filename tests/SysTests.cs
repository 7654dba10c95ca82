using System.Collections.Generic;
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
}
