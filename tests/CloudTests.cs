// Cloud save (NetConnection over UnityCloud) and trophies (Trophy over the NP toolkit).
using System;
using System.IO;
using Xunit;

public class CloudTests
{
	// Asks for a request and runs the task it starts to its end.
	static int Run(NetConnection net, int request)
	{
		// The task gets ten Update calls to finish, and the state read after the last one is
		// returned; a task that needs more frames would be read mid-way.
		net.NoticeReceive(request);
		for (int i = 0; i < 10; i++) net.Update();
		return net.GetState();
	}

	[Fact]
	public void NetConnectionUploadsANewerLocalSaveAndDownloadsItIntoAnEmptyFolder()
	{
		string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		string local = Path.Combine(root, "local"), empty = Path.Combine(root, "empty"), cloud = Path.Combine(root, "cloud");
		Directory.CreateDirectory(local);
		Directory.CreateDirectory(empty);
		Directory.CreateDirectory(cloud);
		Environment.SetEnvironmentVariable("UNITY_CLOUD_PATH", cloud);
		byte[] save = new byte[10133];
		// Bytes wrap at 256, giving a repeating but position-dependent pattern, so a truncated or
		// shifted copy fails the comparisons at the end.
		for (int i = 0; i < save.Length; i++) save[i] = (byte)(i * 7);
		File.WriteAllBytes(Path.Combine(local, "data0"), save);

		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", local);
		NetConnection net = new NetConnection();
		// The same request sequence is run twice; only the state after request 28 differs, 25 with
		// a local save here and 26 with the empty folder below.
		Assert.Equal(18, Run(net, 2));
		Assert.Equal(25, Run(net, 28));
		Assert.Equal(19, Run(net, 21));
		Assert.Single(Directory.GetFiles(cloud));
		Assert.Equal(18, Run(net, 2));	// signing in again in the same session

		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", empty);
		// Cleared so that the final comparison shows the download itself filled Work.savedata.
		Array.Clear(Work.savedata, 0, Work.savedata.Length);
		net = new NetConnection();
		Assert.Equal(18, Run(net, 2));
		Assert.Equal(26, Run(net, 28));
		Assert.Equal(19, Run(net, 21));
		Assert.Equal(save, File.ReadAllBytes(Path.Combine(empty, "data0")));
		Assert.Equal(save, Work.savedata);
	}

	[Fact]
	public void TrophyAwardsATrophyAskedForBeforeItWasReadyOnceItIs()
	{
		// Asked before Init, the trophy is refused, yet trophy 3 is unlocked after Init and a
		// single Update.
		Assert.False(Trophy.GetTrophy(3));
		Trophy.Init();
		Assert.False(Sony.NP.Trophies.GetCachedTrophyData()[3].unlocked);
		Trophy.Update();
		Assert.True(Trophy.IsReady());
		Assert.True(Sony.NP.Trophies.GetCachedTrophyData()[3].unlocked);
	}
}
