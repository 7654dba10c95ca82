// Stands in for the Sony NP toolkit's trophy service. The game's trophy set is TrophyCount plain
// trophies in no group; the service keeps which are awarded and when, and raises its events
// through Main.Update.
using System.Collections.Generic;

namespace Sony.NP
{
	public class Trophies
	{
		const int TrophyCount = 32;

		public static Messages.EventHandler OnGotGameInfo;
		public static Messages.EventHandler OnGotGroupInfo;
		public static Messages.EventHandler OnGotTrophyInfo;
		public static Messages.EventHandler OnGotProgress;
		public static Messages.EventHandler OnAwardedTrophy;
		public static Messages.EventHandler OnAwardTrophyFailed;
		public static Messages.EventHandler OnAlreadyAwardedTrophy;
		public static Messages.EventHandler OnUnlockedPlatinum;

		// Awarded trophy ids and their times.
		static readonly Dictionary<int, global::System.DateTime> awarded = new Dictionary<int, global::System.DateTime>();

		public class GameInfo
		{
			public string title;
			public string description;
			public int numTrophies;
			public int numGroups;
			public int numBronze;
			public int numSilver;
			public int numGold;
			public int numPlatinum;
		}

		public class GroupDetails
		{
			public int groupId;
			public string title;
			public string description;
			public int numTrophies;
			public int numPlatinum;
			public int numGold;
			public int numSilver;
			public int numBronze;
		}

		public class GroupData
		{
			public int groupId;
			public int unlockedTrophies;
			public int unlockedPlatinum;
			public int unlockedGold;
			public int unlockedSilver;
			public int unlockedBronze;
			public int progressPercentage;
			public int userId;
		}

		public class TrophyDetails
		{
			public int trophyId;
			public string name;
			public int trophyGrade;
			public int groupId;
			public bool hidden;
		}

		public class TrophyData
		{
			public bool unlocked;
			public global::System.DateTime timestamp;
			public int userId;
		}

		public class TrophyProgress
		{
			public int userId;
			public int progressPercentage;
			public int unlockedTrophies;
			public int unlockedPlatinum;
			public int unlockedGold;
			public int unlockedSilver;
			public int unlockedBronze;
		}

		// At start the service reads the trophy set, then the user's progress.
		internal static void Start()
		{
			Main.Post(() => Main.Raise(OnGotGameInfo, "Got game info"));
			Main.Post(() => Main.Raise(OnGotGroupInfo, "Got group info"));
			Main.Post(() => Main.Raise(OnGotTrophyInfo, "Got trophy info"));
			Main.Post(() => Main.Raise(OnGotProgress, "Got progress"));
		}

		public static ErrorCode AwardTrophy(int id)
		{
			if (id < 0 || id >= TrophyCount)
			{
				Main.Post(() => Main.Raise(OnAwardTrophyFailed, "Award trophy failed: " + id));
				return ErrorCode.APPLICATION_PROVIDED_ERROR_CODE;
			}
			if (awarded.ContainsKey(id))
			{
				Main.Post(() => Main.Raise(OnAlreadyAwardedTrophy, "Already awarded trophy: " + id));
			}
			else
			{
				awarded[id] = global::System.DateTime.Now;
				Main.Post(() => Main.Raise(OnAwardedTrophy, "Awarded trophy: " + id));
			}
			return ErrorCode.NP_OK;
		}

		public static void GetLastError(ref ResultCode rc)
		{
			rc.NoError("Trophies");
		}

		public static GameInfo GetCachedGameInfo()
		{
			GameInfo info = new GameInfo();
			info.title = "Trophies";
			info.description = "";
			info.numTrophies = TrophyCount;
			info.numBronze = TrophyCount;
			return info;
		}

		public static GroupDetails[] GetCachedGroupDetails()
		{
			return new GroupDetails[0];
		}

		public static GroupData[] GetCachedGroupData()
		{
			return new GroupData[0];
		}

		public static TrophyDetails[] GetCachedTrophyDetails()
		{
			TrophyDetails[] details = new TrophyDetails[TrophyCount];
			for (int i = 0; i < TrophyCount; i++)
			{
				details[i] = new TrophyDetails();
				details[i].trophyId = i;
				details[i].name = "Trophy " + i;
			}
			return details;
		}

		public static TrophyData[] GetCachedTrophyData()
		{
			TrophyData[] data = new TrophyData[TrophyCount];
			for (int i = 0; i < TrophyCount; i++)
			{
				data[i] = new TrophyData();
				data[i].unlocked = awarded.ContainsKey(i);
				data[i].timestamp = data[i].unlocked ? awarded[i] : default(global::System.DateTime);
			}
			return data;
		}

		public static TrophyProgress GetCachedTrophyProgress()
		{
			TrophyProgress progress = new TrophyProgress();
			progress.unlockedTrophies = awarded.Count;
			progress.unlockedBronze = awarded.Count;
			progress.progressPercentage = awarded.Count * 100 / TrophyCount;
			return progress;
		}
	}
}
