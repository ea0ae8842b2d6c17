// Stands in for the iOS Game Center plug-in (a sign-in and leaderboard service that is not
// rebuilt): the object that receives the plug-in's answers and raises them as events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameCenterManager : MonoBehaviour
{
	public static event Action										playerAuthenticated;
	public static event Action<string>								reportScoreFinished;
	public static event Action<string>								reportScoreFailed;
	public static event Action<List<GameCenterScore>>				scoresForPlayerIdLoaded;
	public static event Action<string>								retrieveScoresForPlayerIdFailed;
	public static event Action<List<GameCenterPlayer>>				playerDataLoaded;
	public static event Action<string>								loadPlayerDataFailed;
	public static event Action<string>								reportAchievementFinished;
	public static event Action<string>								reportAchievementFailed;
	public static event Action<List<GameCenterAchievement>>			achievementsLoaded;
	public static event Action<string>								loadAchievementsFailed;

	private static List<Action>										m_vPending		= new List<Action>();
	private static GameCenterManager								m_Instance;

	#region Answers
	internal static void RaisePlayerAuthenticated()								{ if (playerAuthenticated != null) playerAuthenticated(); }
	internal static void RaiseReportScoreFinished(string s)						{ if (reportScoreFinished != null) reportScoreFinished(s); }
	internal static void RaiseReportScoreFailed(string s)						{ if (reportScoreFailed != null) reportScoreFailed(s); }
	internal static void RaiseScoresForPlayerIdLoaded(List<GameCenterScore> v)	{ if (scoresForPlayerIdLoaded != null) scoresForPlayerIdLoaded(v); }
	internal static void RaiseRetrieveScoresForPlayerIdFailed(string s)			{ if (retrieveScoresForPlayerIdFailed != null) retrieveScoresForPlayerIdFailed(s); }
	internal static void RaisePlayerDataLoaded(List<GameCenterPlayer> v)		{ if (playerDataLoaded != null) playerDataLoaded(v); }
	internal static void RaiseLoadPlayerDataFailed(string s)					{ if (loadPlayerDataFailed != null) loadPlayerDataFailed(s); }
	internal static void RaiseReportAchievementFinished(string s)				{ if (reportAchievementFinished != null) reportAchievementFinished(s); }
	internal static void RaiseReportAchievementFailed(string s)					{ if (reportAchievementFailed != null) reportAchievementFailed(s); }
	internal static void RaiseAchievementsLoaded(List<GameCenterAchievement> v)	{ if (achievementsLoaded != null) achievementsLoaded(v); }
	internal static void RaiseLoadAchievementsFailed(string s)					{ if (loadAchievementsFailed != null) loadAchievementsFailed(s); }
	#endregion

	#region Next frame
	/// <summary>
	/// Queues an answer for the next frame, as the plug-in delivers it after the call has
	/// returned; this object, made on first use and kept across loads, delivers it in Update.
	/// </summary>
	internal static void Later(Action aAnswer)
	{
		if (!m_Instance)
		{
			GameObject go = new GameObject("GameCenterManager");
			DontDestroyOnLoad(go);
			m_Instance = go.AddComponent<GameCenterManager>();
		}
		m_vPending.Add(aAnswer);
	}

	internal static void ClearPending()
	{
		m_vPending.Clear();
	}

	private void Update()
	{
		if (this != m_Instance)
			return;
		// Answers queued while these run wait for the next frame.
		Action[] vAnswers = m_vPending.ToArray();
		m_vPending.Clear();
		foreach (Action aAnswer in vAnswers)
			aAnswer();
	}
	#endregion
}
