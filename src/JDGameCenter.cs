/*
 * Keeps a persistent bridge to Game Center for leaderboard scores, achievements and player names.
 * Scores and achievement ids are cached in static collections and sent only while
 * IsGameServiceActive holds; entries leave the caches when the matching GameCenterManager success
 * event arrives. Authentication starts either half a second after Start or from LaunchDashboard.
 * It leads to UpdateAll, which resends cached scores and requests the achievement list; when that
 * list arrives, cached achievements still incomplete are sent. The caches are saved to SecurePrefs
 * on quit and on pause, and Awake reads them back, deleting the stored keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class JDGameCenter : MonoBehaviour 
{
	/// <summary>
	/// Set when the dashboard is asked for before authentication; EvPlayerAuthenticated then opens
	/// it and clears the flag.
	/// </summary>
	public			static	bool											mLaunchDashboard	= false;
	public			static	bool											mUpdateGCFlag		= true;
	public			static	float											mUpdateGCTime		= 0f;
	
	/// <summary>
	/// Highest score per leaderboard id that has not been confirmed as reported.
	/// </summary>
	private 		static Dictionary<string, int> 							m_vCashedLeadrboards = new Dictionary<string, int>();
	/// <summary>
	/// Object waiting for each leaderboard's player score; it is set to null once answered so it
	/// gets one reply at most.
	/// </summary>
	private			static Dictionary<string, GameObject>					m_vRegisteredRank	= new Dictionary<string, GameObject>();
	
	
	/// <summary>
	/// Achievement ids reported or waiting to be reported and not yet confirmed.
	/// </summary>
	private 		static List<string>										m_vCashedAchievements	= new List<string>();
	/// <summary>
	/// Server-side achievement state from the last load, used to skip ids that are already
	/// completed.
	/// </summary>
	private 		static Dictionary<string, GameCenterAchievement> 		m_vAchievements 	= new Dictionary<string, GameCenterAchievement>();
	
	private			static	GameObject										m_GOPlayerName;
	private			static	bool											m_bShowAchievements;
	
	private void Awake() 
	{  
		// Keeps this object and its event subscriptions alive across scene loads.
		DontDestroyOnLoad(this);
		
		// Loading deletes the stored keys, so the static caches hold the only copy until the next
		// save.
		LoadHiScores();
		LoadAchievements();
		
		GameCenterManager.reportScoreFinished			+= EvReportScoreFinished;
		GameCenterManager.reportScoreFailed				+= EvReportScoreFailed;
		GameCenterManager.scoresForPlayerIdLoaded		+= EvRetrieveScoresDidLoad;
		GameCenterManager.retrieveScoresForPlayerIdFailed+= EvRetrieveScoresFailed;
		GameCenterManager.playerDataLoaded				+= EvPlayerDataLoaded;
		GameCenterManager.loadPlayerDataFailed			+= EvPlayerDataFailed;
		GameCenterManager.reportAchievementFinished		+= EvAchieventReportFinished;
		GameCenterManager.reportAchievementFailed		+= EvAchieventReportFailed;
		GameCenterManager.achievementsLoaded			+= EvAchieventsLoadFinished;
		GameCenterManager.loadAchievementsFailed		+= EvAchieventsLoadFailed;		
		GameCenterManager.playerAuthenticated			+= EvPlayerAuthenticated;		
	}

	private void Start()
	{
		Invoke("LogIn", 0.5f);
	}
	
	private void LogIn()
	{
		print("LogIn");
		if( GameCenterBinding.isGameCenterAvailable() && !GameCenterBinding.isPlayerAuthenticated() )
		{
			GameCenterBinding.authenticateLocalPlayer();
		}
	}
	
	public static void LaunchDashboard( bool bShowAchievements )
	{
		print("Launch Dashboard");
		
		if( GameCenterBinding.isGameCenterAvailable() )
		{
			if( !GameCenterBinding.isPlayerAuthenticated() )
			{
				print("Launch Dashboard - authenticateLocalPlayer");
				GameCenterBinding.authenticateLocalPlayer();
				mLaunchDashboard = true;
				m_bShowAchievements = bShowAchievements;
			}
			else
			{
				UpdateAll();
				if (bShowAchievements)
					GameCenterBinding.showAchievements();
				else
					GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
			}
		}
	}
	
	private static void UpdateAll()
	{
		print("Game Centert - UpdateAll");
		UpdateHighscores();
		UpdateAchievements();
	}
	
	public static void SubmitHighscore( int score, string leaderboardID )
	{
		print ("SubmitHighscore");
		// Keeps the higher score: with 500 cached, submitting 300 leaves 500 and submitting 800
		// replaces it.
		if (!m_vCashedLeadrboards.ContainsKey( leaderboardID ))
			m_vCashedLeadrboards.Add( leaderboardID, score );
		else if (m_vCashedLeadrboards[leaderboardID] < score)
			m_vCashedLeadrboards[leaderboardID] = score;

		// The submitted score is reported even when the cache keeps a higher one.
		if( IsGameServiceActive() )
			ReportScore( leaderboardID, score );
	}
	
	public static void UpdateHighscores()
	{
		print ("UpdateHighscores");
		if ( IsGameServiceActive() )
		{
			foreach (KeyValuePair<string, int> pair in m_vCashedLeadrboards)
				ReportScore(pair.Key, pair.Value);
		}
	}
	
	private static void ReportScore( string leaderboardID, int nScore )
	{
		print("ReportScore " + leaderboardID + " = " + nScore);
		GameCenterBinding.reportScore( nScore, leaderboardID );
	}
	
	public static bool GetPlayerScore( string strLeadrboardID, GameObject goObject )
	{
		
		if ( IsGameServiceActive())
		{
			// One object per leaderboard: a newer request replaces an older one, which then gets
			// no reply.
			if (!m_vRegisteredRank.ContainsKey( strLeadrboardID ))
				m_vRegisteredRank.Add( strLeadrboardID, goObject);
			else m_vRegisteredRank[strLeadrboardID] = goObject;
			
			print ("GetPlayerScore retrieveScoresForPlayerId = " + strLeadrboardID + " " + goObject.name);
			// True only means the request was sent; the result arrives later through
			// EvRetrieveScoresDidLoad or EvRetrieveScoresFailed.
			GameCenterBinding.retrieveScoresForPlayerId(GameCenterBinding.playerIdentifier(), strLeadrboardID);
			return true;
		}
		return false;
	}

	public static void UnlockAchievement( string achievementID )
	{
		print ("UNLOCK ACHIEVEMENT = " + achievementID);
		if ( IsGameServiceActive() )
		{
			// Sent when the id is unknown locally or not completed, and kept in the cache until
			// EvAchieventReportFinished removes it.
			if (!m_vAchievements.ContainsKey(achievementID) || !m_vAchievements[achievementID].completed )
			{
				GameCenterBinding.reportAchievement( achievementID, 100f );
				if (!m_vCashedAchievements.Contains( achievementID ))
					m_vCashedAchievements.Add( achievementID );
			}
		}
		else
		if (!m_vCashedAchievements.Contains( achievementID ))
			m_vCashedAchievements.Add( achievementID );
	}
	
	public static void UpdateAchievements()
	{
		if ( IsGameServiceActive() )
		{
			print ("UpdateAchievements");
			GameCenterBinding.getAchievements( );
		}
	}
	
	private static void UnlockAllCashedAchievements()
	{
		// Runs only after a server list has loaded, since every id missing from the list is
		// removed below.
		if (m_vAchievements.Count > 0)
		for (int i = m_vCashedAchievements.Count-1; i >= 0; i--)
		{
			if ( m_vAchievements.ContainsKey(m_vCashedAchievements[i]))
			{
				if (!m_vAchievements[m_vCashedAchievements[i]].completed)
					GameCenterBinding.reportAchievement( m_vCashedAchievements[i], 100f );
				else
					m_vCashedAchievements.RemoveAt(i);
			}
			else
			{
				print ("Usunalem nieznany achievement " + m_vCashedAchievements[i]);
				m_vCashedAchievements.RemoveAt(i);
			}
		}
	}
		
	public static void ResetAchievements()
	{
		if ( IsGameServiceActive() )
			GameCenterBinding.resetAchievements();
	}
	
	
	
	public static void GetProileName( GameObject goPlayerName )
	{
		if ( IsGameServiceActive() )
		{
			m_GOPlayerName = goPlayerName;
			string[] tPlayerIds = new string[1];
			tPlayerIds[0]		= GameCenterBinding.playerIdentifier();
			GameCenterBinding.loadPlayerData( tPlayerIds );
		}
	}
	
	public static void EvReportScoreFinished( string identifier )
	{
		print ("EvReportScoreFinished = " + identifier);
		if (m_vCashedLeadrboards.ContainsKey(identifier))
		{
			m_vCashedLeadrboards.Remove(identifier);
			print ("EvReportScoreFinishedAndDeleted = " + identifier);
		}
	}
	
	public void EvRetrieveScoresDidLoad(List<GameCenterScore> list)
	{
		print ("EvRetrieveScoresDidLoad Count = " + list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			print ("EvRetrieveScoresDidLoad = " + list[i].category);
			// The score's category is the leaderboard id; the null check skips objects that were
			// already answered.
			if ( m_vRegisteredRank.ContainsKey( list[i].category ) && m_vRegisteredRank[list[i].category] != null)
			{
				m_vRegisteredRank[list[i].category].SendMessage("SetGameCenterScore", list[i], SendMessageOptions.DontRequireReceiver );
				m_vRegisteredRank[list[i].category] = null;
			}
		}
	}
	
	public void EvRetrieveScoresFailed(string strCategory)
	{
		print ("EvRetrieveScoresFailed = " + strCategory);
		if ( m_vRegisteredRank.ContainsKey( strCategory ) && m_vRegisteredRank[strCategory] != null)
		{
			// Passing null tells the receiver that retrieving the score failed.
			m_vRegisteredRank[strCategory].SendMessage("SetGameCenterScore", null, SendMessageOptions.DontRequireReceiver );
			m_vRegisteredRank[strCategory] = null;
		}
	}
		
	public static void EvReportScoreFailed( string strError )
	{
		print ("EvReportScoreFailed = " + strError);
	}
		
	public void EvPlayerDataLoaded(List<GameCenterPlayer> vPlayers) 
	{
		// Only the first player's alias is sent, and the target is cleared whether or not it was
		// sent.
		if ( vPlayers.Count > 0 )
		if (m_GOPlayerName)
			m_GOPlayerName.SendMessage("EvGCPlayerName", vPlayers[0].alias, SendMessageOptions.DontRequireReceiver );
		m_GOPlayerName = null;
	}
		
	public void EvPlayerDataFailed(string strError)
	{
		print ("EvPlayerDataFailed = " + strError);
		m_GOPlayerName = null;
	}
	
	public void EvAchieventReportFailed(string strError)
	{
		print ("EvAchieventReportFailed = " + strError);
	}
	
	public void EvAchieventReportFinished(string strAchievement)
	{
		print ("EvAchieventReportFinished = " + strAchievement);
		if (m_vAchievements.ContainsKey(strAchievement))
			m_vAchievements[strAchievement].completed = true;
			
		if (m_vCashedAchievements.Contains( strAchievement ))
			m_vCashedAchievements.Remove( strAchievement );
	}
	
	public void EvAchieventsLoadFailed(string strError)
	{
		print ("Nie udalo sie zaladowac achievementy z powodu " + strError);
	}
	
	public void EvAchieventsLoadFinished(List<GameCenterAchievement> achievements)
	{
		print ("EvAchieventsLoadFinished num = " + achievements.Count);
		// The map is rebuilt from scratch; a repeated identifier makes Add throw, which is caught
		// and logged, so the first entry wins.
		m_vAchievements.Clear();
		for (int i = 0; i < achievements.Count; i++)
		{
			try
			{
				print ("EvAchieventLoadFinished -> " + achievements[i].identifier);
				m_vAchievements.Add(achievements[i].identifier, achievements[i]);
			}
			catch( System.Exception excO )
			{
				print ("Nie udalo sie dodac achievement " + achievements[i].identifier + " z powodu " + excO.Message);
			}
		}
		
		// Now that completion states are known, cached ids still incomplete are sent again.
		UnlockAllCashedAchievements();
	}

	public void EvPlayerAuthenticated()
	{
		print ("EvPlayerAuthenticated");
		// Cached scores and the achievement request go out before the dashboard opens.
		UpdateAll();

		if (mLaunchDashboard)
		{
			mLaunchDashboard = false;
			if (m_bShowAchievements)
				GameCenterBinding.showAchievements();
			else
				GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
		}
	}
	
	private void OnApplicationQuit()
	{
		print("JDGameCenter - OnApplicationQuit");
		SaveHiscores();
		SaveAchievements();
	}
	
	private void OnApplicationPause(bool bPause)
	{
		// A paused app may be ended by the system without OnApplicationQuit.
		if (bPause)
		{
			SaveHiscores();
			SaveAchievements();
		}
	}
		
	private static bool IsGameServiceActive()
	{
		// Network reachability is required as well, so while offline every score and achievement
		// only goes into the caches.
		return GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated() && Application.internetReachability != NetworkReachability.NotReachable;
	}
	
	/// <summary>
	/// Saved on quit and on pause; entries are indexed from 0 with the count stored first.
	/// </summary>
	private void SaveHiscores()
	{
		print ("SaveHiscores");
		SecurePrefs.SetInt( "SavedHiscoresNum", m_vCashedLeadrboards.Count );
		int i = 0;
		foreach (KeyValuePair<string, int> pair in m_vCashedLeadrboards)
		{
			SecurePrefs.SetString( "SavedHiscoresName"+i, pair.Key );
			SecurePrefs.SetInt   ( "SavedHiscoresScore"+i, pair.Value );
			i++;
		}
	}
	
	private void LoadHiScores()
	{
		print ("LoadHiScores");
		// With no stored count, the current cache size is used, which is 0 on a fresh start.
		int num = SecurePrefs.GetInt("SavedHiscoresNum", m_vCashedLeadrboards.Count);
		string strTemp = string.Empty;
		for (int i = 0; i < num; i++)
		{
			strTemp	 = SecurePrefs.GetString( "SavedHiscoresName"+i, string.Empty);
			SecurePrefs.DeleteKey("SavedHiscoresName"+i);
			// An empty name is skipped and its score key is left in place.
			if (strTemp.Length > 0)
			{
				// Add throws if a stored name repeats or is already in the cache.
				m_vCashedLeadrboards.Add( strTemp , SecurePrefs.GetInt( "SavedHiscoresScore"+i, 0));
				SecurePrefs.DeleteKey("SavedHiscoresScore"+i);
			}
		}
	}

	private void SaveAchievements()
	{
		// LoadAchievements reads back exactly this many entries.
		SecurePrefs.SetInt("NumCashedAch",m_vCashedAchievements.Count);
		for  (int i = 0; i < m_vCashedAchievements.Count; i++)
			SecurePrefs.SetString("CashedAch"+i,m_vCashedAchievements[i]);
	}
	
	private void LoadAchievements()
	{
		int num = SecurePrefs.GetInt("NumCashedAch",0);
		for  (int i = 0; i < num; i++)
		{
			// A missing entry comes back as the string "null"; once the server list loads, any id
			// it lacks is removed.
			m_vCashedAchievements.Add(SecurePrefs.GetString("CashedAch"+i,"null"));
			SecurePrefs.DeleteKey("CashedAch"+i);
		}
	}
}
