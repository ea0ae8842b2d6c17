/*
 * Seeds persistent player data on first launch and offers ways to wipe it. Awake checks a marker
 * key, and when it is absent InitFirstTime writes the marker, clears the save flag, hides every
 * stage that StagesNames enumerates and makes stage 10's entry available. ClearSave and
 * StaticClearSave clear PlayerPrefs and then reseed. InitEngGame does the same, but it first reads
 * the achievement flags, counters and scores through SecurePrefs and writes them back afterwards,
 * so they outlive the reset while the finished-game count goes up by one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Inne/InitSaveGame")]
public class InitSaveGame : MonoBehaviour
{
	private void Awake()
	{
		// The marker is only ever written as 1, so the -1 default means no marker is stored yet.
		if(SecurePrefs.GetInt("LaunchFirstTime", -1) == -1)
		{
			InitFirstTime();
		}
	}
		
	private static void InitFirstTime()
	{
		SecurePrefs.SetInt("LaunchFirstTime",1);
		SecurePrefs.SetInt("IsSaveGame",0);

		System.Collections.IDictionaryEnumerator enumerator = StagesNames.GetStageFileNamesEnumerator();
		while(enumerator.MoveNext())
		{
			// Each stage key is the enumerator's value with "State" appended, and every stage
			// starts hidden.
			SecurePrefs.SetInt(enumerator.Value.ToString()+ "State",(int)PlanetStageIcon.EStageStatus.STAGE_STATE_HIDE);
		}
		// This is written after the loop, so for a key the loop also wrote, the available state
		// replaces the hidden one.
		SecurePrefs.SetInt(StagesNames.GetStageFileName(10) + "State",(int)PlanetStageIcon.EStageStatus.STAGE_STATE_AVAILABLE);
		
	}
	[ContextMenu("Skasuj Save'a")]
	public void ClearSave()
	{
		PlayerPrefs.DeleteAll();
		// Reseeding right after the wipe restores the marker, so the next Awake does not seed
		// again.
		InitFirstTime();
	}
	
	public static void StaticClearSave()
	{
		PlayerPrefs.DeleteAll();
		InitFirstTime();
	}
	
	[ContextMenu("Unlock Buttons")]
	public void UnlockButtons()
	{
		SecurePrefs.SetInt("UnlockBtnHiScore",1);
		SecurePrefs.SetInt("UnlockBtnCredits",1);
		SecurePrefs.SetInt("UnlockBtnMoreGames",1);
		SecurePrefs.SetInt("NumOpenedMainMenu",4);
	}
	
	[ContextMenu("Unlock Last Stage")]
	public void UnlockLastStage()
	{
		SecurePrefs.SetInt("CompletedLastStage",1);
		SecurePrefs.SetInt("JustUnlockedLastStage",1);
	}
	
	public static void InitEngGame()
	{
		// Captures the same 25 flag keys that JDAchievements loads (E01–E07, M01–M09, H01–H04,
		// S01–S05) before the wipe erases them; a missing key reads as 0.
		Dictionary<string, int> achi = new Dictionary<string, int>();
		
		for (int i = 1; i <= 7; i++)
			achi.Add("JD_E"+i.ToString("D2"), SecurePrefs.GetInt("JD_E"+i.ToString("D2"), 0));
		for (int i = 1; i <= 9; i++)
			achi.Add("JD_M"+i.ToString("D2"), SecurePrefs.GetInt("JD_M"+i.ToString("D2"), 0));
		for (int i = 1; i <= 4; i++)
			achi.Add("JD_H"+i.ToString("D2"), SecurePrefs.GetInt("JD_H"+i.ToString("D2"), 0));
		for (int i = 1; i <= 5; i++)
			achi.Add("JD_S"+i.ToString("D2"), SecurePrefs.GetInt("JD_S"+i.ToString("D2"), 0));

		int nRetrievedGems		= SecurePrefs.GetInt("JD_GEMS_RET", 0);
		int nCoinsCollected		= SecurePrefs.GetInt("JD_COINS_COLL", 0);
		int nBukaKilledMonsters	= SecurePrefs.GetInt("JD_BUKA_KILLED", 0);
		int nTornadoKilledMonsters	= SecurePrefs.GetInt("JD_TORNADO_KILLED", 0);
		int nMeteorKilledMonsters	= SecurePrefs.GetInt("JD_METEOR_KILLED", 0);
		int nTotalKilledMonsters		= SecurePrefs.GetInt("JD_TOTAL_KILLED", 0);

		int nMonsterKilledScores 	= SecurePrefs.GetInt("id.JD.Monster.KilledScores", 0);
		int nCoinsCollectedScores	= SecurePrefs.GetInt("id.JD.Collected.CoinsScores", 0);
		// The count is raised before the wipe, so a stored 2 is written back as 3.
		int nFinishedGame			= SecurePrefs.GetInt("NumFinishedGame", 0) + 1;
																																				
		// Anything not captured above is lost here, including stage states, which InitFirstTime
		// then puts back to their initial values.
		PlayerPrefs.DeleteAll();
		InitFirstTime();
		
		foreach (KeyValuePair<string, int> KeyAndVal in achi )
			SecurePrefs.SetInt(KeyAndVal.Key, KeyAndVal.Value);
		
		// These are the same four values that UnlockButtons writes, so the menu buttons stay
		// unlocked after the reset.
		SecurePrefs.SetInt("UnlockBtnHiScore",1);
		SecurePrefs.SetInt("UnlockBtnCredits",1);
		SecurePrefs.SetInt("UnlockBtnMoreGames",1);
		SecurePrefs.SetInt("NumOpenedMainMenu",4);
		
		SecurePrefs.SetInt("id.JD.Monster.KilledScores", nMonsterKilledScores);
		SecurePrefs.SetInt("id.JD.Collected.CoinsScores", nCoinsCollectedScores);
		SecurePrefs.SetInt("NumFinishedGame", nFinishedGame);
		
		SecurePrefs.SetInt("JD_GEMS_RET", nRetrievedGems);
		SecurePrefs.SetInt("JD_COINS_COLL", nCoinsCollected);
		SecurePrefs.SetInt("JD_BUKA_KILLED", nBukaKilledMonsters);
		SecurePrefs.SetInt("JD_TORNADO_KILLED", nTornadoKilledMonsters);
		SecurePrefs.SetInt("JD_METEOR_KILLED", nMeteorKilledMonsters);
		SecurePrefs.SetInt("JD_TOTAL_KILLED", nTotalKilledMonsters);
	}

	private void LoadAchievementsFromPrefs()
	{
	}
}
