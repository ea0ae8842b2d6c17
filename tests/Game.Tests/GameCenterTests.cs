/*
 * Drives the game through a Game Center sign-in. A score and an achievement made while signed out
 * are queued, and they are saved to SecurePrefs when the game pauses. They are sent once the
 * player is signed in, after which new ones go straight through and leaderboard ranks show.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameCenterTests
{
	static bool IsCompletedOnGameCenter(string id)
	{
		bool bCompleted = false;
		// Only a callback fired during getAchievements itself is seen, since the handler is
		// removed right after the call.
		System.Action<List<GameCenterAchievement>> read = list => bCompleted = list.Exists(a => a.identifier == id && a.completed);
		GameCenterManager.achievementsLoaded += read;
		GameCenterBinding.getAchievements();
		GameCenterManager.achievementsLoaded -= read;
		return bCompleted;
	}

	static string RankShown(string leaderboard)
	{
		GameObject go = new GameObject("Rank");
		GUILeaderboardRank rank = go.AddComponent<GUILeaderboardRank>();
		rank._TextMesh = go.AddComponent<TextMesh>();
		rank._InitText = "Rank ";
		rank.SetRank(leaderboard);
		// Gives the rank request time to answer before the text is read.
		Player.Wait(0.2f);
		return rank._TextMesh.text;
	}

	[Fact]
	public void ScoresAndAchievementsReachGameCenterSignedInAndWaitForTheNextSignInOtherwise()
	{
		GameCenterBinding.Reset();
		Player.Start("Progress", null);
		JDGameCenter.SubmitHighscore(700, "id.JD.Monster.Killed");
		JDGameCenter.UnlockAchievement("JD_E03");
		Assert.False(GameCenterBinding.isPlayerAuthenticated());

		// Put aside, the game saves what waits, as the system may end it without a quit.
		Player.Command("pause");
		List<string> saved = new List<string>();
		for (int i = 0; i < SecurePrefs.GetInt("SavedHiscoresNum", 0); i++)
			saved.Add(SecurePrefs.GetString("SavedHiscoresName" + i, ""));
		for (int i = 0; i < SecurePrefs.GetInt("NumCashedAch", 0); i++)
			saved.Add(SecurePrefs.GetString("CashedAch" + i, ""));
		Assert.Contains("id.JD.Monster.Killed", saved);
		Assert.Contains("JD_E03", saved);

		Player.Wait(1f);
		Assert.True(GameCenterBinding.isPlayerAuthenticated());
		Assert.True(IsCompletedOnGameCenter("JD_E03"));
		Assert.Equal("Rank 1", RankShown("id.JD.Monster.Killed"));

		JDGameCenter.UnlockAchievement("JD_M02");
		JDGameCenter.SubmitHighscore(300, "id.JD.Rank.Global");
		Player.Wait(0.2f);
		Assert.True(IsCompletedOnGameCenter("JD_M02"));
		Assert.False(IsCompletedOnGameCenter("JD_M01"));
		Assert.Equal("Rank 1", RankShown("id.JD.Rank.Global"));
		// A board with no score submitted leaves the text empty, without even the "Rank " prefix.
		Assert.Equal("", RankShown("id.JD.Collected.Coins"));
	}
}
