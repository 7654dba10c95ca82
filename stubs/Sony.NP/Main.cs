// Stands in for the Sony NP toolkit's Main: Initialize starts the toolkit, and Update, called
// once a frame, raises the events queued since the last call (on this machine the toolkit is
// ready at the first Update after Initialize, with its trophy information).
using System.Collections.Generic;

namespace Sony.NP
{
	public class Main
	{
		public const int kNpToolkitCreate_CacheTrophyIcons = 1;

		public static bool enableInternalLogging;

		public static Messages.EventHandler OnNPInitialized;
		public static Messages.EventHandler OnLog;
		public static Messages.EventHandler OnLogWarning;
		public static Messages.EventHandler OnLogError;

		static readonly List<global::System.Action> queue = new List<global::System.Action>();

		public static void Initialize(int createFlags)
		{
			Log("NP toolkit initialized");
			Post(() => Raise(OnNPInitialized, "NP initialized"));
			Trophies.Start();
		}

		public static void Update()
		{
			global::System.Action[] events = queue.ToArray();
			queue.Clear();
			foreach (global::System.Action e in events)
			{
				e();
			}
		}

		// Queues an event for the next Update.
		internal static void Post(global::System.Action e)
		{
			queue.Add(e);
		}

		internal static void Raise(Messages.EventHandler handler, string text)
		{
			if (handler != null)
			{
				handler(new Messages.PluginMessage(text));
			}
		}

		static void Log(string text)
		{
			if (enableInternalLogging)
			{
				Post(() => Raise(OnLog, text));
			}
		}
	}
}
