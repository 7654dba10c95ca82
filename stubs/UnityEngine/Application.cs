// The plain stand-in for Unity's engine: application paths and requests, screen, quality, device and the console log.
using System;
using System.IO;

namespace UnityEngine
{
	public enum ThreadPriority
	{
		High = 4,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2,
	}

	public enum AndroidActivityIndicatorStyle
	{
		Large = 0,
	}

	// Paths: <project root> is $UNITY_PROJECT_PATH, else the nearest ancestor of the program's
	// folder (then of the current folder) holding an Assets folder. persistentDataPath is
	// $UNITY_PERSISTENT_DATA_PATH, else <temp>/unity-persistent; it is created when missing.
	public static class Application
	{
		public static string streamingAssetsPath { get { return Path.Combine(ProjectRoot, "Assets", "StreamingAssets"); } }

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(dir)) {
					dir = Path.Combine(Path.GetTempPath(), "unity-persistent");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		internal static string ProjectRoot
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("UNITY_PROJECT_PATH");
				if (!string.IsNullOrEmpty(env)) {
					return env;
				}
				return FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory()) ?? Directory.GetCurrentDirectory();
			}
		}

		static string FindRoot(string start)
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
				if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) {
					return d.FullName;
				}
			}
			return null;
		}

		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		// The device is on a network; nothing here connects anywhere (the cloud stand-in is a folder).
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		static string requestedLevel;

		// LoadLevelAdditive (called only by Util.SceneAdd, which nothing calls) asks as LoadLevel does.
		public static void LoadLevel(string name) { requestedLevel = name; }
		public static void LoadLevelAdditive(string name) { requestedLevel = name; }
		public static void Quit() { HostQuitRequested = true; }

		// Host-facing: true once Quit has been called.
		public static bool HostQuitRequested { get; set; }

		// Host-facing: the scene last asked for (null if none), which is then forgotten. Loading it
		// is the host's job.
		public static string HostTakeLevelRequest()
		{
			string name = requestedLevel;
			requestedLevel = null;
			return name;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 540;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public static class Debug
	{
		// src's own global Debug takes its other calls (and drops them).
		public static void Log(object message) { Console.Out.WriteLine(message); }
	}
}
