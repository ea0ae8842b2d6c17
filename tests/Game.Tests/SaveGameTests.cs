/*
 * Checks the save store and resuming. First launch writes its starting keys, a relaunch keeps
 * edited ones, and values written straight through PlayerPrefs read as absent. A stage left
 * mid-play comes back paused with the same state. ResumeStageTests hands a temporary prefs path to
 * Player.Start so that one session's save is read by the next, and deletes the file afterwards.
 */
using UnityEngine;
using Xunit;

public class SaveGameTests
{
	[Fact]
	public void FirstLaunchInitialisesTheSaveAndASecondLaunchChangesNothing()
	{
		Player.Start("TitleScreen", null);
		Assert.Equal(1, SecurePrefs.GetInt("LaunchFirstTime", -1));
		Assert.Equal(0, SecurePrefs.GetInt("IsSaveGame", -1));
		Assert.Equal(2, SecurePrefs.GetInt("Stage1.0State", -1));
		// Stage 21 starts at state 0 while Stage1.0 starts at 2. The relaunch below must keep the
		// 3 written in between, so the starting values are not written again.
		Assert.Equal(0, SecurePrefs.GetInt(StagesNames.GetStageFileName(21) + "State", -1));

		SecurePrefs.SetInt(StagesNames.GetStageFileName(21) + "State", 3);
		Engine.LoadLevel("TitleScreen");
		Assert.Equal(3, SecurePrefs.GetInt(StagesNames.GetStageFileName(21) + "State", -1));
		Assert.Equal(2, SecurePrefs.GetInt("Stage1.0State", -1));
	}

	[Fact]
	public void AValueEditedOutsideTheGameReadsAsAbsent()
	{
		Player.Start("TitleScreen", null);
		SecurePrefs.SetInt("Money", 150);
		SecurePrefs.SetString("Name", "Jelly");
		Assert.Equal(150, SecurePrefs.GetInt("Money", -1));

		// Writing the same keys directly through PlayerPrefs makes SecurePrefs return the
		// defaults, -1 and none.
		PlayerPrefs.SetInt("Money", 99999);
		PlayerPrefs.SetString("Name", "Cheat");
		Assert.Equal(-1, SecurePrefs.GetInt("Money", -1));
		Assert.Equal("none", SecurePrefs.GetString("Name", "none"));
	}
}

public class ResumeStageTests
{
	static void PlayStage1_2(string prefs)
	{
		OpenStage1_2(prefs);
		// The camera's entry holds the input until it ends.
		Player.Wait(2.5f);
	}

	// Runs until the loading screen is gone and the camera's entry begins.
	static void OpenStage1_2(string prefs)
	{
		// The prefs path goes to Player.Start so the save lands in that file. The extra frame lets
		// the title screen start before the target is saved and the loading scene is loaded.
		Player.Start("TitleScreen", prefs);
		Player.Frame();
		SecurePrefs.SetString("LoadingStageName", "Stage1.2");
		Engine.LoadLevel("LoadingScreen");
		// Level.instance converts to false until the stage object exists, so StageState is read
		// only once it does.
		Assert.True(Play.Until(() => Level.instance && Level.instance.StageState == Level.EGameState.MODE_NORMAL
			&& GUILoadingScreen2.instance.ScreenState == GUILoadingScreen2.EScreenState.HIDE, 10f));
	}

	static string[] SavedStage(string prefs)
	{
		// Keeps only lines mentioning SaveGS or GameStatusData and sorts them ordinally, so two
		// saves compare equal whatever their line order.
		string[] tLines = System.Array.FindAll(System.IO.File.ReadAllLines(prefs), s => s.Contains("SaveGS") || s.Contains("GameStatusData"));
		System.Array.Sort(tLines, System.StringComparer.Ordinal);
		return tLines;
	}

	static void StartGameFromTheMenu(string prefs)
	{
		Player.Start("TitleScreen", prefs);
		Assert.True(Play.UntilLoaded("MainMenu3D", 10f));
		Player.Wait(1f);
		Player.Tap("1.Start Game");
	}

	[Fact]
	public void AStageInterruptedComesBackPausedAtTheNextStartAndPlayGoesOn()
	{
		// A unique temp file per test keeps runs from reading each other's saves, and finally
		// deletes it.
		string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "resume-" + System.Guid.NewGuid() + ".prefs");
		try
		{
			PlayStage1_2(prefs);
			Player.Drag("Icon Tower Red", "TowerPlace4");
			Player.Wait(12f);
			// Money, life, wave and monster count are captured after a tower is built and 12 s are
			// played. The pause command then leaves the save that the next start restores.
			float fMoney = GameStatus.instance.CurrentMoney;
			int nLife = GameStatus.instance.CurrentLife, nWave = WaveManager.instance.CurrWaveIndex;
			int nMonsters = MonsterManager.instance.NumMonsters;
			Assert.True(nMonsters > 0);
			Player.Command("pause");

			// A new session on the same file: Start Game must load the stage paused, with every
			// captured value equal.
			StartGameFromTheMenu(prefs);
			Assert.True(Play.Until(() => Level.instance && Level.instance.StageState == Level.EGameState.PAUSE, 10f));
			Assert.Equal("Stage1.2", Level.instance.StageName);
			Assert.Equal(fMoney, GameStatus.instance.CurrentMoney);
			Assert.Equal(nLife, GameStatus.instance.CurrentLife);
			Assert.Equal(nWave, WaveManager.instance.CurrWaveIndex);
			Assert.Equal(nMonsters, MonsterManager.instance.NumMonsters);
			Assert.Equal("TowerPlace4", TowerManager.instance.GetTowerByPlace("TowerPlace4").TowerPlaceName);

			Player.Wait(1f);
			Player.Tap("ButtonResume");
			Assert.True(Play.Until(() => Level.instance.StageState == Level.EGameState.MODE_NORMAL, 3f));
			// After resuming, a monster must move within a second, so play goes on.
			Transform monster = ((Monster)Object.FindObjectOfType(typeof(Monster))).transform;
			Vector3 vWhere = monster.position;
			Player.Wait(1f);
			Assert.NotEqual(vWhere, monster.position);
		}
		finally { System.IO.File.Delete(prefs); }
	}

	[Fact]
	public void AStageResumedMidUpgradeShowsItAllAgainAndSavesAsBefore()
	{
		string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "resume-" + System.Guid.NewGuid() + ".prefs");
		try
		{
			OpenStage1_2(prefs);
			Player.Command("pause");
			// Pausing while the camera's entry still runs leaves IsSaveGame at 0.
			Assert.Equal(0, SecurePrefs.GetInt("IsSaveGame", 1));

			Player.Wait(2.5f);
			Player.Drag("Icon Tower Red", "TowerPlace4");
			Player.Wait(12f);
			Player.Tap("Tower Red(Clone)");
			Player.Wait(1f);
			Player.Tap("ButtonUpgrade");
			Player.Wait(1f);
			Assert.True(TowerManager.instance.GetTowerByPlace("TowerPlace4").IsUpgrading);
			string strWaves = Player.Find("TextWaves").GetComponent<TextMesh>().text;
			Player.Command("pause");
			// The save written mid-upgrade is captured so the resumed stage, paused again, can be
			// shown to write the same lines.
			string[] tSaved = SavedStage(prefs);

			StartGameFromTheMenu(prefs);
			Assert.True(Play.Until(() => Level.instance && Level.instance.StageState == Level.EGameState.PAUSE, 10f));
			Assert.Equal(strWaves, Player.Find("TextWaves").GetComponent<TextMesh>().text);
			Assert.NotNull(Object.FindObjectOfType(typeof(GUIIconUpgrade)));
			// The screen bound must be set again on resume, not left at zero.
			Assert.NotEqual(Vector3.zero, Level.instance.RightBottomScreenBound);
			Player.Command("pause");
			Assert.Equal(tSaved, SavedStage(prefs));

			Player.Wait(1f);
			Player.Tap("ButtonResume");
			// The resumed stage must still play through to END_GAME.
			Assert.True(Play.Until(() => Level.instance.StageState == Level.EGameState.END_GAME, 120f));
		}
		finally { System.IO.File.Delete(prefs); }
	}

	[Fact]
	public void AStageThatEndedOrWasQuitFromItsPauseMenuIsNotResumed()
	{
		string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "resume-" + System.Guid.NewGuid() + ".prefs");
		try
		{
			PlayStage1_2(prefs);
			// A stage played to its end and then paused leaves IsSaveGame at 0, while one paused
			// in play sets it to 1.
			Assert.True(Play.Until(() => Level.instance.StageState == Level.EGameState.END_GAME, 120f));
			Player.Command("pause");
			Assert.Equal(0, SecurePrefs.GetInt("IsSaveGame", 0));

			PlayStage1_2(prefs);
			Player.Command("pause");
			Assert.Equal(1, SecurePrefs.GetInt("IsSaveGame", 0));
			Player.Tap("ButtonPause");
			Player.Wait(1f);
			// Quitting through the pause menu's YES lands on Planeta, and the next Start Game goes
			// to Planeta too, not back into the stage.
			Player.Tap("ButtonQuit");
			Player.Wait(1f);
			Player.Tap("YES");
			Assert.True(Play.UntilLoaded("Planeta", 5f));
			Player.Command("pause");

			StartGameFromTheMenu(prefs);
			Assert.True(Play.UntilLoaded("Planeta", 5f));
		}
		finally { System.IO.File.Delete(prefs); }
	}
}
