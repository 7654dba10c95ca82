// The Boot scene (permission, expansion file, next scene) and the quit dialog of the game.
using System;
using System.IO;
using com.evvator.unityandroidaccessor;
using unity.plugins.dialog;
using UnityEngine;
using Xunit;

public class BootTests
{
	// A fresh expansion folder, with or without the main expansion file.
	static void Obb(bool present, bool permitted)
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		if (present) File.WriteAllBytes(Path.Combine(dir, "main.1.obb"), new byte[0]);
		Environment.SetEnvironmentVariable("OBB_PATH", dir);
		Environment.SetEnvironmentVariable("ANDROID_PERMISSION_GRANTED", permitted ? "1" : null);
	}

	[Fact]
	public void WithoutThePermissionTheDialogAsksAndOnceGrantedBootGoesOn()
	{
		Obb(true, false);
		Harness.Start("Boot");
		Player.Frame();
		Assert.True(NativeDialog.IsOpen);
		Assert.Equal("Authorizing \"Storage\"", NativeDialog.Title);
		Assert.Equal(new[] { "Confirm" }, NativeDialog.Buttons);
		Player.Frame();
		Assert.Null(Player.LeftFor);

		NativeDialog.Press(1);
		Assert.True(UniAndroidPermission.IsAsking);
		UniAndroidPermission.Answer(true);
		Assert.True(UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE));
		Player.Frame();
		Assert.Equal("CheckLVL", Player.LeftFor);
	}

	[Fact]
	public void WithTheExpansionFileBootChangesToCheckLVL()
	{
		Obb(true, true);
		Harness.Start("Boot");
		Player.Frame();
		Assert.False(NativeDialog.IsOpen);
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

		Assert.True(Player.RunUntil(() => boot.text.text == "Data Downloaded,Please restart.", 300));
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
		Harness.Type("Escape");
		Player.Frame();
		Assert.True(UnityAndroidDialog.IsOpen);
		Assert.Equal(0f, Time.timeScale);
		int x = Harness.X;
		Harness.Type("Right 4", "Cross");	// the dialog holds the input
		Assert.Equal(x, Harness.X);
		Assert.Equal(0, Main.core.tono_flg);

		UnityAndroidDialog.Press(2);
		Player.Frame();
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain(GameObject.AllBehaviours(), b => b is ApplicationQuit);

		Harness.Type("Escape");
		Player.Frame();
		UnityAndroidDialog.Press(1);
		for (int i = 0; i < 10; i++) Player.Frame();
		Assert.False(Player.Quit);
		Assert.True(Player.RunUntil(() => Player.Quit, 30));
	}
}
