// The Boot scene (permission, expansion file, next scene) and the quit dialog of the game.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	// A fresh expansion folder, with or without the main expansion file.
	static void Obb(bool present, bool permitted)
	{
		// A new GUID-named folder on every call, so a main.1.obb written by an earlier test can
		// never make the file seem present here.
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		if (present) File.WriteAllBytes(Path.Combine(dir, "main.1.obb"), new byte[0]);
		Environment.SetEnvironmentVariable("OBB_PATH", dir);
		// Setting the variable to null deletes it, so a test without the permission does not keep
		// the "1" left by an earlier test.
		Environment.SetEnvironmentVariable("ANDROID_PERMISSION_GRANTED", permitted ? "1" : null);
	}

	[Fact]
	public void WithoutThePermissionTheDialogAsksAndOnceGrantedBootGoesOn()
	{
		Obb(true, false);
		Harness.Start("Boot");
		Harness.Type("wait 3");
		Assert.Null(Player.LeftFor);	// the dialog waits for its Confirm

		Harness.Type("dialog 1", "allow", "wait 1");
		Assert.Equal("CheckLVL", Player.LeftFor);
	}

	[Fact]
	public void WithTheExpansionFileBootChangesToCheckLVL()
	{
		Obb(true, true);
		Harness.Start("Boot");
		Player.Frame();
		Assert.Equal("CheckLVL", Player.LeftFor);
	}

	[Fact]
	public void WithoutTheExpansionFileTheDownloadRunsAndItsEndButtonQuits()
	{
		Obb(false, true);
		Harness.Start("Boot");
		Player.Frame();
		Boot boot = GameObject.Find("Boot").GetComponent<Boot>();
		Assert.Equal("Downloading...", boot.text.text);
		Assert.NotNull(GameObject.Find("DetailButton"));
		Harness.Type("press EndButton");	// not shown yet
		Assert.False(Player.Quit);

		Assert.True(Harness.RunUntil(() => boot.text.text == "Data Downloaded,Please restart.", 300));
		Assert.NotNull(GameObject.Find("EndButton"));
		Assert.Null(GameObject.Find("DetailButton"));
		Assert.Null(Player.LeftFor);
		Harness.Type("press EndButton");
		Assert.True(Player.Quit);
	}

	[Fact]
	public void TheBackKeyOpensTheQuitDialogNoGoesOnAndYesFadesOutAndQuits()
	{
		Harness.NewGame();
		Harness.Type("Escape", "wait 1");
		Assert.Equal(0f, Time.timeScale);	// the dialog is up
		int x = Harness.X;
		Harness.Type("Right 4", "Cross");	// the dialog holds the input
		Assert.Equal(x, Harness.X);
		Assert.Equal(0, Main.core.tono_flg);

		// Answering No must bring the time scale back to 1 and leave no ApplicationQuit behaviour
		// in the scene.
		Harness.Type("dialog 2", "wait 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain(GameObject.AllBehaviours(), b => b is ApplicationQuit);

		Harness.Type("Escape", "wait 1", "dialog 1", "wait 10");
		// Yes fades out before quitting, so ten frames are not yet enough and the quit must come
		// within the next 30.
		Assert.False(Player.Quit);
		Assert.True(Harness.RunUntil(() => Player.Quit, 30));
	}
}
