// Stands in for the iOS Game Center plug-in (a sign-in and leaderboard service that is not
// rebuilt): the calls into the service. Game Center is available with one local player; what
// the game reports is kept here and read back, and each call is answered through the
// GameCenterManager events.
using System.Collections.Generic;

public static class GameCenterBinding
{
	private const	string												PLAYER_ID		= "G:0000000001";
	private const	string												PLAYER_ALIAS	= "Player";
	private const	string												NOT_SIGNED_IN	= "The local player is not signed in";

	/// <summary>
	/// Whether the local player is signed in; false until authenticateLocalPlayer. A host or a
	/// test may set it false to sign the player out (what was kept stays).
	/// </summary>
	public	static	bool												SignedIn;

	/// <summary>
	/// The dashboard screens asked for, in order, e.g. "showAchievements" or
	/// "showLeaderboardWithTimeScope AllTime"; they are recorded, not drawn.
	/// </summary>
	public	static	List<string>										DashboardCalls	= new List<string>();

	/// <summary>
	/// The achievements set up for the game on the service; getAchievements lists each of them
	/// with the player's completion.
	/// </summary>
	public	static	List<string>										AchievementIds	= new List<string>();

	// Best score per leaderboard category, per player.
	private	static	Dictionary<string, Dictionary<string, long>>		m_vScores		= new Dictionary<string, Dictionary<string, long>>();
	// Highest percent reported per achievement.
	private	static	Dictionary<string, float>							m_vAchievements	= new Dictionary<string, float>();

	/// <summary>
	/// Signs the player out and forgets scores, achievements, dashboard calls and undelivered
	/// answers.
	/// </summary>
	public static void Reset()
	{
		SignedIn = false;
		DashboardCalls.Clear();
		m_vScores.Clear();
		m_vAchievements.Clear();
		GameCenterManager.ClearPending();
	}

	#region Player
	public static bool isGameCenterAvailable()
	{
		return true;
	}

	public static bool isPlayerAuthenticated()
	{
		return SignedIn;
	}

	public static string playerIdentifier()
	{
		return SignedIn ? PLAYER_ID : null;
	}

	/// <summary>
	/// Signs in at once; playerAuthenticated comes on the next frame, as callers set up state
	/// for it after this returns.
	/// </summary>
	public static void authenticateLocalPlayer()
	{
		SignedIn = true;
		GameCenterManager.Later(GameCenterManager.RaisePlayerAuthenticated);
	}

	public static void loadPlayerData(string[] playerIds)
	{
		if (!SignedIn)
		{
			GameCenterManager.RaiseLoadPlayerDataFailed(NOT_SIGNED_IN);
			return;
		}
		List<GameCenterPlayer> vPlayers = new List<GameCenterPlayer>();
		foreach (string strId in playerIds)
			if (strId == PLAYER_ID)
				vPlayers.Add(new GameCenterPlayer { alias = PLAYER_ALIAS });
		GameCenterManager.RaisePlayerDataLoaded(vPlayers);
	}
	#endregion

	#region Leaderboards
	/// <summary>
	/// Keeps the best score of the local player for the category.
	/// </summary>
	public static void reportScore(long score, string category)
	{
		if (!SignedIn)
		{
			GameCenterManager.RaiseReportScoreFailed(NOT_SIGNED_IN);
			return;
		}
		if (!m_vScores.ContainsKey(category))
			m_vScores.Add(category, new Dictionary<string, long>());
		Dictionary<string, long> vBoard = m_vScores[category];
		if (!vBoard.ContainsKey(PLAYER_ID) || vBoard[PLAYER_ID] < score)
			vBoard[PLAYER_ID] = score;
		GameCenterManager.RaiseReportScoreFinished(category);
	}

	/// <summary>
	/// Reads back the player's kept score, ranked among the scores kept for the category (1 is
	/// the best); the list is empty if the player has none there. The answer comes on the next
	/// frame, as callers register the receiver and then clear its label after this returns.
	/// The failure event carries the category, which is how the game reads it.
	/// </summary>
	public static void retrieveScoresForPlayerId(string playerId, string category)
	{
		if (!SignedIn)
		{
			GameCenterManager.Later(() => GameCenterManager.RaiseRetrieveScoresForPlayerIdFailed(category));
			return;
		}
		List<GameCenterScore> vScores = new List<GameCenterScore>();
		Dictionary<string, long> vBoard;
		if (playerId != null && m_vScores.TryGetValue(category, out vBoard) && vBoard.ContainsKey(playerId))
		{
			int nRank = 1;
			foreach (long nOther in vBoard.Values)
				if (nOther > vBoard[playerId])
					nRank++;
			vScores.Add(new GameCenterScore { category = category, rank = nRank });
		}
		GameCenterManager.Later(() => GameCenterManager.RaiseScoresForPlayerIdLoaded(vScores));
	}

	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope)
	{
		DashboardCalls.Add("showLeaderboardWithTimeScope " + timeScope);
	}
	#endregion

	#region Achievements
	/// <summary>
	/// Keeps the highest percent reported; 100 means completed. reportAchievementFinished comes
	/// on the next frame, as callers queue the ID for resending after this returns and take it
	/// off the queue on that event.
	/// </summary>
	public static void reportAchievement(string identifier, float percentComplete)
	{
		if (!SignedIn)
		{
			GameCenterManager.Later(() => GameCenterManager.RaiseReportAchievementFailed(NOT_SIGNED_IN));
			return;
		}
		if (!m_vAchievements.ContainsKey(identifier) || m_vAchievements[identifier] < percentComplete)
			m_vAchievements[identifier] = percentComplete;
		GameCenterManager.Later(() => GameCenterManager.RaiseReportAchievementFinished(identifier));
	}

	/// <summary>
	/// Hands back fresh copies of the game's achievements and of any other kept one, so the
	/// receiver's changes stay its own.
	/// </summary>
	public static void getAchievements()
	{
		if (!SignedIn)
		{
			GameCenterManager.RaiseLoadAchievementsFailed(NOT_SIGNED_IN);
			return;
		}
		List<GameCenterAchievement> vAchievements = new List<GameCenterAchievement>();
		List<string> vIds = new List<string>(AchievementIds);
		foreach (string strId in m_vAchievements.Keys)
			if (!vIds.Contains(strId))
				vIds.Add(strId);
		foreach (string strId in vIds)
			vAchievements.Add(new GameCenterAchievement { identifier = strId, completed = m_vAchievements.ContainsKey(strId) && m_vAchievements[strId] >= 100f });
		GameCenterManager.RaiseAchievementsLoaded(vAchievements);
	}

	public static void resetAchievements()
	{
		m_vAchievements.Clear();
	}

	public static void showAchievements()
	{
		DashboardCalls.Add("showAchievements");
	}
	#endregion
}
