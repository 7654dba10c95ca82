using UnityEngine;
using System;
using Sony.NP;

public class Trophy
{
	static bool m_NpReady = false;
	static Trophies.GameInfo	m_GameInfo = null;	// information about the game we are running
	static bool m_InitStart = false;


	private static int	m_NextTrophyIndex = 1;
	private static int m_StackTrophy = 0;


	public static void Init()
	{
		Sony.NP.Main.OnNPInitialized					+= new Sony.NP.Messages.EventHandler( OnNPInitialized );
		Debug.Log ("Initializing NP");

		Sony.NP.Main.enableInternalLogging = true;
		Sony.NP.Main.OnLog							+= new Sony.NP.Messages.EventHandler( OnLog );
		Sony.NP.Main.OnLogWarning						+= new Sony.NP.Messages.EventHandler( OnLogWarning );
		Sony.NP.Main.OnLogError						+= new Sony.NP.Messages.EventHandler( OnLogError );

		// Handlers are attached before Initialize so that log and ready events raised during
		// start-up are not missed.
		Sony.NP.Main.Initialize( Sony.NP.Main.kNpToolkitCreate_CacheTrophyIcons );

		// Trophy handlers are attached after Initialize but before the first Update, which is what
		// delivers callbacks.
		TrophyInitialize();
		// Set last so that Update does not pump the toolkit before Init has finished.
		m_InitStart = true;
	}

	public static void Update ()
	{
		if (m_InitStart)
		{
			// This must be called once per frame and outside of any other try/catch statement
			// It is responsible for updating signin stage and calling all Event Handler callbacks
			Sony.NP.Main.Update();

			if (IsReady ()) {
				// Award a trophy that was requested before NP was ready
				if (m_StackTrophy > 0) {
					// GetTrophy is called only after IsReady, so it cannot stash the id again; the
					// pending id is cleared only when the award call succeeds.
					if (GetTrophy (m_StackTrophy)) {
						m_StackTrophy = 0;
					}
				}
			}
		}
	}

	private static void OnNPInitialized( Sony.NP.Messages.PluginMessage msg )
	{
		// Readiness is one-way: nothing in this class sets it back to false.
		m_NpReady = true;
	}

	public static bool IsReady()
	{
		return m_NpReady;
	}

	public static bool GetTrophy( int id )
	{
		if( IsReady ())
		{
			// m_GameInfo is filled only by OnTrophyGotGameInfo, so this dereference assumes the
			// game-info callback has already run once NP reports ready. Valid ids run from 0 to
			// numTrophies-1; larger ids are rejected without a log.
			if (id < m_GameInfo.numTrophies) {
				if( ErrorHandler( Trophies.AwardTrophy( id ) ) == ErrorCode.NP_OK )
				{
					// Trophy Awarded, callback will occur later to notify
					return true;
				}
			}
		} else {
			// Only one pending id is kept: a second call before NP is ready overwrites the first,
			// and the call still returns false.
			m_StackTrophy = id;
		}

		return false;
	}
	// You do not need to call any of the other functions I show in here, they are just here for your information.
	// The only functions you need to call are Init() and Update()

	private static ErrorCode ErrorHandler( ErrorCode errorCode=ErrorCode.APPLICATION_PROVIDED_ERROR_CODE )
	{
		if ( errorCode != ErrorCode.NP_OK )
		{
			// Only on failure is the toolkit's last error read; if it reports NP_OK, the caller's
			// own code is passed through unchanged.
			ResultCode rc = new ResultCode();
			Trophies.GetLastError( ref rc );
			if ( rc.lastError != ErrorCode.NP_OK )
			{
				Debug.Log( "Error: " + rc.className + ": " + rc.lastError + ", sce error 0x" + rc.lastErrorSCE.ToString("X8") );
				// The toolkit's more specific error replaces the code passed in.
				return rc.lastError;
			}
		}
		return errorCode;
	}

	private static void OnLog( Sony.NP.Messages.PluginMessage msg )
	{
		Debug.Log( msg.Text );
	}

	private static void OnLogWarning( Sony.NP.Messages.PluginMessage msg )
	{
		Debug.Log( "Warning: " + msg.Text );
	}

	private static void OnLogError( Sony.NP.Messages.PluginMessage msg )
	{
		Debug.Log( "Error: " + msg.Text );
	}

	private static void OnSignedIn( Sony.NP.Messages.PluginMessage msg )
	{
		Debug.Log( msg.ToString() );

		// check if the player has signed in error. Show the error to play.
		// information : flight mode
		ResultCode rc = new ResultCode();
		User.GetLastSignInError( ref rc );
		// This code is treated as informational, not as a sign-in failure.
		if ( rc.lastError == ErrorCode.NP_ERROR_ADMIN_BANNED )
		{
			Debug.Log( "INFO: Signed in but flight mode is on" );
		}
		else if ( rc.lastError != ErrorCode.NP_OK )
		{
			Debug.Log( "Error: " + rc.className + ": " + rc.lastError + ", sce error 0x" + rc.lastErrorSCE.ToString("X8") );
		}
	}

	// log all calls
	private static void OnSomeEvent( Sony.NP.Messages.PluginMessage msg ) {
		Debug.Log( "###0 :" + msg.ToString() );
	}

	private static void OnConnectionDown( Sony.NP.Messages.PluginMessage msg )
	{
		Debug.Log( "Connection Down" );
		ResultCode rc = new ResultCode();
		Sony.NP.System.GetLastConnectionError( ref rc );
		Debug.Log( "Reason: " + rc.lastError + ", sce error 0x" + rc.lastErrorSCE.ToString("X8") );
	}

	// This callback used if the player got an error on sign in process.
	private static void OnSignInError( Sony.NP.Messages.PluginMessage msg )
	{
		ResultCode rc = new ResultCode();
		User.GetLastSignInError( ref rc );
		Debug.Log( rc.className + ": " + rc.lastError + ", sce error 0x" + rc.lastErrorSCE.ToString("X8") );
	}

	private void OnMessagingSessionInviteReceived( Sony.NP.Messages.PluginMessage msg )
	{
		Debug.Log( " OnMessagingSessionInviteReceived " );
	}

	private void OnMessagingSessionInviteAccepted(Sony.NP.Messages.PluginMessage msg)
	{
		Debug.Log(" OnMessagingSessionInviteAccepted ");
	}


	// notification callback functions follow
	// Not very useful for trophies, but keeping these around so you know how to track them.
	private static void TrophyInitialize()
	{
		Trophies.OnGotGameInfo += new Sony.NP.Messages.EventHandler( OnTrophyGotGameInfo );
		Trophies.OnGotGroupInfo += new Sony.NP.Messages.EventHandler( OnTrophyGotGroupInfo );
		Trophies.OnGotTrophyInfo += new Sony.NP.Messages.EventHandler( OnTrophyGotTrophyInfo );
		Trophies.OnGotProgress += new Sony.NP.Messages.EventHandler( OnTrophyGotProgress );

		// Award results are not acted on here; they are only logged.
		Trophies.OnAwardedTrophy += new Sony.NP.Messages.EventHandler( OnSomeEvent );
		Trophies.OnAwardTrophyFailed += new Sony.NP.Messages.EventHandler( OnSomeEvent );
		Trophies.OnAlreadyAwardedTrophy += new Sony.NP.Messages.EventHandler( OnSomeEvent );
		Trophies.OnUnlockedPlatinum += new Sony.NP.Messages.EventHandler( OnSomeEvent );
	}

	private static void DumpGameInfo() {
		Debug.Log( "title: " + m_GameInfo.title );
		Debug.Log( "desc: " + m_GameInfo.description );
		Debug.Log( "numTrophies: " + m_GameInfo.numTrophies );
		Debug.Log( "numGroups: " + m_GameInfo.numGroups );
		Debug.Log( "numBronze: " + m_GameInfo.numBronze );
		Debug.Log( "numSilver: " + m_GameInfo.numSilver );
		Debug.Log( "numGold: " + m_GameInfo.numGold );
		Debug.Log( "numPlatinum: " + m_GameInfo.numPlatinum );
	}

	private static void OnTrophyGotGameInfo( Sony.NP.Messages.PluginMessage msg )
	{
		// Get the game title, description and trophy counts
		m_GameInfo = Trophies.GetCachedGameInfo();
		DumpGameInfo();
	}

	private static void OnTrophyGotGroupInfo( Sony.NP.Messages.PluginMessage msg )
	{
		Debug.Log( "Got Group List!" );

		// Get the group info
		Trophies.GroupDetails[] groups = Trophies.GetCachedGroupDetails();
		Trophies.GroupData[] groupsData = Trophies.GetCachedGroupData();

		Debug.Log( "Groups: " + groups.Length );
		for( int i=0; i<groups.Length; i++ ) {
			Debug.Log( " " + i + ": "
					 + groups[i].groupId + ", "
					 +  groups[i].title + ", "
					 + groups[i].description + ", "
					+  groups[i].numTrophies + ", "
					+  groups[i].numPlatinum + ", "
					+  groups[i].numGold + ", "
					+ groups[i].numSilver + ", "
					+  groups[i].numBronze );

			// Assumes groupsData has at least as many entries as groups and in the same order;
			// index i is used for both arrays.
			Debug.Log( " " + i + ": "
					+  groupsData[i].groupId + ", "
					+  groupsData[i].unlockedTrophies + ", "
					+  groupsData[i].unlockedPlatinum + ", "
					+  groupsData[i].unlockedGold + ", "
					+  groupsData[i].unlockedSilver + ", "
					+  groupsData[i].unlockedBronze + ", "
					+  groupsData[i].progressPercentage
					+  groupsData[i].userId.ToString("X") );
		}
	}

	private static void OnTrophyGotTrophyInfo( Sony.NP.Messages.PluginMessage msg )
	{
		Debug.Log( "Got Trophy List!" );

		// Get the trophy info and progress
		Trophies.TrophyDetails[] details = Trophies.GetCachedTrophyDetails();
		Trophies.TrophyData[] data = Trophies.GetCachedTrophyData();
		Debug.Log( "Trophies: " + details.Length );
		for( int i=0; i<details.Length; i++ ) {
			// Assumes data lines up one-to-one with details by index.
			Debug.Log( " " + i + ": "
					 + details[i].name + ", "
					 + details[i].trophyId + ", "
					 + details[i].trophyGrade + ", "
					 + details[i].groupId + ", "
					 + details[i].hidden + ", "
					 + data[i].unlocked + ", "
					 + data[i].timestamp + ", "
					 + data[i].userId.ToString("X")
				);
		}
	}

	private static void OnTrophyGotProgress( Sony.NP.Messages.PluginMessage msg )
	{
		// Get the player progress. This includes total trophies available, total unlocked and a percentage
		Trophies.TrophyProgress progress = Trophies.GetCachedTrophyProgress();
		Debug.Log( "Progress for userId: 0x" + progress.userId.ToString("X") );

		Debug.Log( "progressPercentage: " + progress.progressPercentage );
		Debug.Log( "unlockedTrophies: " + progress.unlockedTrophies );
		Debug.Log( "unlockedPlatinum: " + progress.unlockedPlatinum );
		Debug.Log( "unlockedGold: " + progress.unlockedGold );
		Debug.Log( "unlockedSilver: " + progress.unlockedSilver );
		Debug.Log( "unlockedBronze: " + progress.unlockedBronze );
	}

}
