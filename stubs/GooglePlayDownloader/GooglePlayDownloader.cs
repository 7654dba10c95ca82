// Stands in for the Google Play expansion-file (OBB) downloader plug-in. The expansion folder is
// the one the setting OBB_PATH names (unset: no shared storage, so no folder); the main expansion
// file is a file main.<version>.obb there. FetchOBB starts a download that takes DownloadSeconds
// of the player's time; its progress is logged as the game asks for the file, and at the end a
// blank main.1.obb is written into the folder. No network is used.
using System;
using System.IO;
using UnityEngine;

public class GooglePlayDownloader
{
	const float DownloadSeconds = 3f;

	// The download: running, and how far (0 to 1).
	static bool downloading;
	static float progress;
	static float started;
	static int loggedStep;

	public static string GetExpansionFilePath()
	{
		Poll();
		return Folder();
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		Poll();
		if (expansionFilePath == null || !Directory.Exists(expansionFilePath))
		{
			return null;
		}
		string[] files = Directory.GetFiles(expansionFilePath, "main.*.obb");
		return files.Length > 0 ? files[0] : null;
	}

	public static void FetchOBB()
	{
		if (downloading)
		{
			return;
		}
		downloading = true;
		progress = 0f;
		started = Time.time;
		loggedStep = 0;
		Debug.Log("[obb] download started");
	}

	static string Folder()
	{
		string dir = Environment.GetEnvironmentVariable("OBB_PATH");
		return string.IsNullOrEmpty(dir) ? null : dir;
	}

	static void Poll()
	{
		if (!downloading)
		{
			return;
		}
		progress = Math.Min(1f, (Time.time - started) / DownloadSeconds);
		int step = (int)(progress * 10f);
		if (step > loggedStep)
		{
			loggedStep = step;
			Debug.Log("[obb] download " + step * 10 + "%");
		}
		if (progress >= 1f)
		{
			downloading = false;
			string dir = Folder();
			if (dir != null)
			{
				Directory.CreateDirectory(dir);
				File.WriteAllBytes(Path.Combine(dir, "main.1.obb"), new byte[0]);
			}
			Debug.Log("[obb] download finished");
		}
	}
}
