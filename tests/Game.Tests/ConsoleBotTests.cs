using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug console, opened with the pause menu, and the bot it switches on, played on Stage2.1
/// (red monsters, blue ones, then a red boss) as a player plays them.
/// </summary>
public class ConsoleBotTests : System.IDisposable
{
	const string STAGE = "Stage2.1";

	// The bot speeds the logic clock up, a static of the game that outlives the stage.
	public void Dispose() { LogicManager.speedUp = 1; }

	#region helpers
	static void Pause()
	{
		Player.Tap("ButtonPause");
		Player.Wait(0.5f);
	}

	static void Resume()
	{
		Player.Tap("ButtonResume");
		Player.Wait(0.5f);
	}

	/// <summary>Console options clicked in the pause menu, then back to the stage. The bot, once
	/// on, restarts the stage at once, pause menu or not, so it is switched on last.</summary>
	static void WithConsole(params string[] options)
	{
		Pause();
		foreach (string option in options)
			Player.Click(option);
		Player.Frame();
		Resume();
	}

	static JellyBot2 Bot { get { return GameStatus.instance.COJellyBot; } }

	static List<Tower> Towers(Tower.ETowerType eType)
	{
		return PowerUpTests.All<Tower>().FindAll(t => t.TowerType == eType && TowerManager.instance.GetTowerByPlace(t.TowerPlaceName) == t);
	}

	/// <summary>The player restarts the stage from the pause menu.</summary>
	static void Restart()
	{
		Pause();
		Player.Tap("ButtonReset");
		Player.Wait(0.5f);
		Player.Tap("YES");
		Player.Wait(0.5f);
	}

	/// <summary>The bot's first tower sold by the player; its coins are taken at once with Take Coins.</summary>
	static void SellTheBotsTower()
	{
		Player.Tap("Tower Red(Clone)");
		Player.Wait(0.3f);
		Player.Tap("ButtonSell");
		Player.Wait(0.5f);
	}
	#endregion

	#region console
	[Fact]
	public void ThePauseMenuShowsTheConsoleAndResumingHidesIt()
	{
		PowerUpTests.Enter(STAGE);
		Assert.False(Console.Visible);
		Player.Click("God Mode");
		Assert.False(Console.GodMode);

		Pause();
		Assert.True(Console.Visible);
		Player.Click("God Mode");
		Assert.True(Console.GodMode);

		Resume();
		Assert.False(Console.Visible);
		Player.Click("God Mode");
		Assert.True(Console.GodMode);
	}

	[Fact]
	public void TheGameCountFieldStoresThePlaythroughsAndScalesTheWaves()
	{
		PowerUpTests.Enter(STAGE);
		Pause();
		Engine.TypeGUI("Liczba Przejsc Gry", "3");
		Player.Frame();
		Assert.Equal(3, SecurePrefs.GetInt("NumFinishedGame", 0));
		Assert.Equal(0.2f, WaveManager.instance.ExtraMonstersInWave, 3);
		Assert.Contains("3", Engine.GUIShown);
	}

	[Fact]
	public void MoneyOptionsAddTenThousandCoinsTakeCoinsAtOnceAndDoubleThemInCasual()
	{
		PowerUpTests.Enter(STAGE);
		Player.Drag("Icon Tower Red", "TowerPlace1");
		Assert.Equal(60f, GameStatus.instance.CurrentMoney);

		Pause();
		Player.Click("Extra Coins");
		Assert.Equal(10060f, GameStatus.instance.CurrentMoney);
		Player.Click("Extra Coins");
		Assert.Equal(60f, GameStatus.instance.CurrentMoney);
		Player.Click("Take Coins");
		Player.Click("Casual");
		Resume();

		// A red monster's ten coins, taken without a tap and counted twice.
		Assert.True(Play.Until(() => GameStatus.instance.CurrentMoney > 60f, 20f));
		Assert.Equal(80f, GameStatus.instance.CurrentMoney);
	}

	[Fact]
	public void AHurtMonsterShowsItsHealthBarOnlyWithTheOption()
	{
		PowerUpTests.Enter(STAGE);
		Player.Drag("Icon Tower Red", "TowerPlace1");
		Monster first = null;
		Assert.True(Play.Until(() => (first = PowerUpTests.All<Monster>().Find(m => m.DestArmor < m.Armor)) != null, 20f));
		Player.Frame();
		Assert.False(first._GOHealthBar.gameObject.active);

		WithConsole("Show Helth Bar");
		Monster next = null;
		Assert.True(Play.Until(() => (next = PowerUpTests.All<Monster>().Find(m => m != first && m.DestArmor < m.Armor && m.DestArmor > 0f)) != null, 10f));
		Player.Frame();
		Assert.True(next._GOHealthBar.gameObject.active);
	}

	[Fact]
	public void InGodModeAStageThatLostEveryGemEndsAsWon()
	{
		PowerUpTests.Enter(STAGE);
		WithConsole("God Mode");
		// No towers: the monsters carry all ten gems away.
		Assert.True(Play.Until(() => GameStatus.instance.CurrentLife == 0, 70f));
		Assert.True(Play.Until(() => GUICamera.instance.IsEndGameMenuVisible(), 10f));
		Assert.Equal(10, GameStatus.instance.CurrentLife);
		Assert.True(GameObject.Find("BackgroundWon"));
		Assert.False(GameObject.Find("BackgroundLost"));
	}

	[Fact]
	public void UnlockAllDeleteSaveAndDeleteAchievementsWorkOnTheSaveAndTheService()
	{
		Player.Start("TitleScreen", null);
		Player.Frame();
		SecurePrefs.SetString("LoadingStageName", STAGE);
		Engine.LoadLevel("LoadingScreen");
		Assert.True(Play.Until(() => Level.instance && Level.instance.StageState == Level.EGameState.MODE_NORMAL, 10f));
		Player.Wait(2.5f);
		SecurePrefs.SetInt("Stage3.1State", 3);
		SecurePrefs.SetInt("Stage3.2State", 4);
		GameCenterBinding.reportAchievement("JD_E01", 100f);

		Pause();
		Player.Click("Unlock All");
		Assert.Equal(2, SecurePrefs.GetInt("Stage6.3State", -1));
		Assert.Equal(2, SecurePrefs.GetInt("Stage3.1State", -1));
		Assert.Equal(4, SecurePrefs.GetInt("Stage3.2State", -1));

		Player.Click("Delete Save");
		Assert.Equal(0, SecurePrefs.GetInt("Stage6.3State", -1));
		Assert.Equal(2, SecurePrefs.GetInt("Stage1.0State", -1));
		Assert.Equal(1, SecurePrefs.GetInt("LaunchFirstTime", -1));

		List<GameCenterAchievement> achievements = null;
		System.Action<List<GameCenterAchievement>> loaded = a => achievements = a;
		GameCenterManager.achievementsLoaded += loaded;
		try
		{
			Player.Click("Delete Achievements");
			GameCenterBinding.getAchievements();
			Assert.DoesNotContain(achievements, a => a.completed);
		}
		finally { GameCenterManager.achievementsLoaded -= loaded; }
	}

	[Fact]
	public void ConsoleOptionsAreSavedOnLeavingTheStageAndBackInTheNextOne()
	{
		PowerUpTests.Enter(STAGE);
		Pause();
		foreach (string option in new[] { "God Mode", "Casual", "Bot - Play Pefect", "Bot - Sell Towers", "Bot - Use power ups", "Bot - Sell Weakest Tower", "Bot - Buy/Upgrade every 50" })
			Player.Click(option);
		Player.Tap("ButtonQuit");
		Player.Wait(0.5f);
		Player.Tap("YES");
		Assert.True(Play.UntilLoaded("Planeta", 5f));

		Engine.LoadLevel("Stage2.2");
		Console console = Console.instance;
		Assert.True(console._GodMode && Console.GodMode && console._CasualMode);
		Assert.True(console._BotPlayPerfect && console._BotSellTowers);
		Assert.True(Console.UsePowerUps && Console.SellWeakestTower && Console.BuyUpgradeEvery50);
		Assert.False(console._EnableBot);
		Assert.Equal("Enable Bot", Console.enableBot.text);
	}

	[Fact]
	public void TheBotLeftOnDrawsItsWindowInTheMainMenuWithoutAStage()
	{
		PowerUpTests.Enter(STAGE);
		WithConsole("Enable Bot");
		Pause();
		Player.Tap("ButtonQuit");
		Player.Wait(0.5f);
		Player.Tap("YES");
		Assert.True(Play.UntilLoaded("Planeta", 5f));

		int nErrors = Engine.Errors.Count;
		Engine.LoadLevel("MainMenu3D");
		Player.Wait(1f);
		// The window is up, with no game to give a bot to.
		Assert.Contains("Console", Engine.GUIShown);
		Assert.DoesNotContain(Engine.GUIShown, s => s.StartsWith("Max Nr Wave Killed"));
		Assert.Equal(nErrors, Engine.Errors.Count);
	}
	#endregion

	#region bot
	[Fact]
	public void EnableBotLetsTheBotPlayTheStageWithItsMoneyAndReportEachWave()
	{
		PowerUpTests.Enter(STAGE);
		Pause();
		Assert.Equal("Enable Bot", Console.enableBot.text);
		Player.Click("Enable Bot");
		Assert.Equal("Disable Bot", Console.enableBot.text);
		Player.Frame();
		Resume();

		// It starts the stage afresh and buys a red tower for the red wave with its 100 coins.
		Assert.Equal(1, Bot.TotalNumTries);
		Assert.Single(Towers(Tower.ETowerType.TOWER_RED));
		Assert.Equal(60f, GameStatus.instance.CurrentMoney);
		string place = Towers(Tower.ETowerType.TOWER_RED)[0].TowerPlaceName;

		// A lost try (the boss gets through) starts the stage again, until a try wins it. Each
		// restart writes its report and replays its plan.
		string log = "TempLog" + STAGE + ".txt";
		File.Delete(log);
		Assert.True(Play.Until(() => GUICamera.instance.IsEndGameMenuVisible(), 150f));
		Assert.True(GameObject.Find("BackgroundWon"));
		Assert.Equal(3, Bot.MaxWaveKilled);
		Assert.Equal(3, Bot.NumPerfects.Count);
		Assert.True(Bot.TotalNumTries > 1);
		Assert.Contains("Wave no: 2    perfect : 1", File.ReadAllText(log));
		Assert.Equal(place, Towers(Tower.ETowerType.TOWER_RED)[0].TowerPlaceName);
	}

	[Fact]
	public void TheBotRestartsAfterALossAndAtTheFirstMonsterThroughWhenSetToPlayPerfect()
	{
		PowerUpTests.Enter(STAGE);
		WithConsole("Take Coins", "Enable Bot");
		SellTheBotsTower();
		Assert.True(Play.Until(() => GameStatus.instance.CurrentLife < 10, 40f));
		Player.Wait(1f);
		Assert.Equal(1, Bot.TotalNumTries);
		Assert.True(Play.Until(() => Bot.TotalNumTries == 2, 40f));
		Assert.Equal(10, GameStatus.instance.CurrentLife);

		PowerUpTests.Enter(STAGE);
		WithConsole("Take Coins", "Bot - Play Pefect", "Enable Bot");
		SellTheBotsTower();
		int nThrough = 0;
		GameStatus.delegateEvMonster through = m => nThrough++;
		GameStatus.EventMonsterReachedEndPath += through;
		try
		{
			Assert.True(Play.Until(() => nThrough > 0, 40f));
			Player.Frame();
			Assert.Equal(2, Bot.TotalNumTries);
			Assert.Equal(1, nThrough);
			Assert.Equal(0, MonsterManager.instance.NumMonsters);
		}
		finally { GameStatus.EventMonsterReachedEndPath -= through; }
	}

	[Fact]
	public void AfterSteppingBackToAnEmptyPlanTheBotDropsTheMovesOfAFailedTry()
	{
		PowerUpTests.Enter(STAGE);
		Pause();
		// One try without a newly cleared wave before the bot steps back.
		Player.Command("type Cofanie Liczba Prob => 1");
		try
		{
			Player.Click("Take Coins");
			Player.Click("Enable Bot");
			Player.Frame();
			Resume();
			Assert.True(Play.Until(() => Bot.MaxWaveKilled == 1, 40f));

			// Two tries that clear nothing new: the bot steps back from the first wave to an empty
			// plan and buys afresh.
			Restart();
			Restart();
			JellyBot2.BotAction fresh = Assert.Single(Bot.WaveActions);

			// That try failed too, so its move is not replayed.
			Restart();
			Assert.DoesNotContain(fresh, Bot.WaveActions);
		}
		finally
		{
			Console.Visible = true;
			Player.Command("type Cofanie Liczba Prob => 20");
		}
	}

	[Fact]
	public void TheBotSellsTheTowersOfAColourLeftWithoutMonstersOnlyWhenSetTo()
	{
		foreach (bool bSell in new[] { true, false })
		{
			PowerUpTests.Enter(STAGE);
			WithConsole(bSell ? new[] { "Take Coins", "Bot - Sell Towers", "Enable Bot" } : new[] { "Take Coins", "Enable Bot" });
			// A red tower by the middle of the path: the last red monster dies there once the blue
			// wave walks, before the boss comes.
			SellTheBotsTower();
			Player.Drag("Icon Tower Red", "TowerPlace4");
			Assert.True(Play.Until(() => Bot.MaxWaveKilled == 1, 40f));
			Player.Frame();
			Assert.True(MonsterManager.instance.NumMonsters > 0);
			Assert.Equal(bSell ? 0 : 1, Towers(Tower.ETowerType.TOWER_RED).Count);
		}
	}

	[Fact]
	public void WavesKeepTheirIdsWhenTheBotSeesThemDestroyedOutOfOrder()
	{
		PowerUpTests.Enter(STAGE);
		WithConsole("Take Coins", "Enable Bot");
		// The red wave dies by the end of the path, the blue one by its start, so the second wave is
		// destroyed first.
		SellTheBotsTower();
		Player.Drag("Icon Tower Red", "TowerPlace6");
		Player.Drag("Icon Tower Blue", "TowerPlace1");
		List<int> destroyed = new List<int>();
		GameStatus.delegateEvWave ev = w => destroyed.Add(WaveManager.instance.GetWave(0) == w ? 0 : WaveManager.instance.GetWave(1) == w ? 1 : 2);
		GameStatus.EventWaveDestroid += ev;
		try
		{
			Assert.True(Play.Until(() => Bot.MaxWaveKilled == 2, 40f));
			Assert.Equal(new[] { 1, 0 }, destroyed.ToArray());
			for (int i = 0; i < WaveManager.instance.NumWaves; i++)
				Assert.Equal(i, WaveManager.instance.GetWave(i).WaveID);
		}
		finally { GameStatus.EventWaveDestroid -= ev; }
	}

	[Fact]
	public void TheBotBuysForABossWaveWithoutRegularMonstersAndWins()
	{
		PowerUpTests.Enter(STAGE);
		// The last wave brings its boss alone.
		WaveManager.instance.GetWave(2).MonstersToSpawn = null;
		WithConsole("Take Coins", "Enable Bot");
		Assert.True(Play.Until(() => GUICamera.instance.IsEndGameMenuVisible(), 150f));
		Assert.True(GameObject.Find("BackgroundWon"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ASavedUpgradeOfATowerSoldSinceIsDroppedWhenTheBotReplaysItsPlan()
	{
		PowerUpTests.Enter(STAGE);
		Pause();
		Player.Click("Take Coins");
		Player.Click("Enable Bot");
		Player.Frame();
		// Casual (after the bot's restart, which would double the money it starts with) doubles the
		// coins: after the red wave the bot has enough for a blue tower and an upgrade of it.
		Player.Click("Casual");
		Resume();
		Assert.True(Play.Until(() => Bot.MaxWaveKilled == 2, 40f));
		List<JellyBot2.BotAction> plan = Bot.WaveActions;
		JellyBot2.BotPlaceTower blue = (JellyBot2.BotPlaceTower)plan[1];
		Assert.Equal("Tower Blue", blue.m_GOTower.name);
		Assert.Equal(blue.m_strPlaceName, ((JellyBot2.BotUpgradeTower)plan[2]).m_strPlaceName);

		// Played again without Casual, the upgrade waits for money until the boss wave, which
		// begins by selling the blue tower.
		Pause();
		Player.Click("Casual");
		Player.Tap("ButtonReset");
		Player.Wait(0.5f);
		Player.Tap("YES");
		Assert.True(Play.Until(() => WaveManager.instance.GetWave(1).HasStartedEmitting, 10f));
		Assert.NotNull(TowerManager.instance.GetTowerByPlace(blue.m_strPlaceName));
		Assert.True(Play.Until(() => TowerManager.instance.GetTowerByPlace(blue.m_strPlaceName) == null, 30f));
		Player.Frame();
		Assert.Empty(Engine.Errors);
		// Its plan used up, it buys for the boss.
		Assert.True(Towers(Tower.ETowerType.TOWER_RED).Count > 1);
	}

	[Fact]
	public void AfterAWinTheNextStageOpensWithTheBotPlayingIt()
	{
		Player.Start("TitleScreen", null);
		Player.Frame();
		SecurePrefs.SetString("LoadingStageName", STAGE);
		Engine.LoadLevel("LoadingScreen");
		Assert.True(Play.Until(() => Level.instance && Level.instance.StageState == Level.EGameState.MODE_NORMAL, 10f));
		Player.Wait(2.5f);
		WithConsole("Take Coins", "Enable Bot");
		Assert.True(Play.Until(() => GUICamera.instance.IsEndGameMenuVisible(), 150f));
		Assert.Equal("Stage2.2", SecurePrefs.GetString("BotStartLevel", ""));

		// The bot goes on by itself, without a press on the summary.
		Assert.True(Play.UntilLoaded("Planeta", 5f));
		Assert.True(Play.Until(() => SecurePrefs.HasKey("LoadBotInLevel"), 5f));
		Assert.True(Play.Until(() => Level.instance && Level.instance.StageName == "Stage2.2" && !SecurePrefs.HasKey("LoadBotInLevel"), 10f));
		Assert.NotNull(Bot);
		Assert.Equal(22, LogicManager.speedUp);
		Assert.Equal(0, Bot.MaxWaveKilled);
	}
	#endregion
}
