/*
 * Covers the Planeta map scene, reached through the menu by ToPlanet after seeding saved keys. It
 * checks choosing stages and what their panel shows, the unlock pop-ups and story after a finished
 * stage, and the first-visit intro. It also covers the final launcher and the ending, leaving the
 * map, and the hidden achievement for turning it. s_AfterFourStages is a shared seed, and results
 * are read through MenuTests.TextShown and the Game Center binding.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlanetTests
{
	// The save after the first four stages, the tutorial with a perfect; the intro seen.
	static readonly (string, object)[] s_AfterFourStages = {
		("PlanetAnimStartGame", 1), ("CompletedTut1", 1), ("NumPerfectLevels", 1), ("Stage1.0State", 4), ("Stage1.1State", 1),
		("Stage1.1HiScore", 1500), ("Stage1.2State", 1), ("Stage1.3State", 1), ("BonusStage_MoneyState", 2), ("Stage2.1State", 2),
		("TowerStage_TeslaState", 5), ("Stage2.2State", 3), ("BonusStage_TornadoState", 3) };

	[Fact]
	public void TappedStageTurnsToTheFrontAndShowsItsScoresAndStartOrWhatItStillNeeds()
	{
		GameCenterBinding.Reset();
		ToPlanet(s_AfterFourStages);
		Player.Tap("BonusStage_Tornado");
		Player.Wait(1f);
		Vector3 front = Player.ScreenPoint("BonusStage_Tornado");
		// A chosen stage turns to the front, centred within 4 px of screen point 240,160. Tornado
		// Field is still locked, so its panel names the stage to unlock, shows no hi score and has
		// no start button.
		Assert.InRange(front.x, 236f, 244f);
		Assert.InRange(front.y, 156f, 164f);
		Assert.Equal("Tornado Field", MenuTests.TextShown("StageName"));
		Assert.Equal("Donkey Meadows", MenuTests.TextShown("StageNameToUnlock"));
		Assert.Null(MenuTests.TextShown("HiScore"));
		Assert.Null(GameObject.Find("ButtonStartStage"));

		// A tap on another stage while one is chosen puts it away; the next one chooses.
		Player.Tap("TowerStage_Tesla");
		Player.Wait(0.5f);
		Player.Tap("TowerStage_Tesla");
		Player.Wait(1f);
		// TowerStage_Tesla's panel shows NumPerfectsToUnlock as 1x and no StageNameToUnlock, and
		// it still has no start button.
		Assert.Equal("1x", MenuTests.TextShown("NumPerfectsToUnlock"));
		Assert.Null(MenuTests.TextShown("StageNameToUnlock"));
		Assert.Null(GameObject.Find("ButtonStartStage"));

		// The score the stage sent to Game Center when it was played.
		GameCenterBinding.reportScore(1500, "id.JD.Stage1.1");
		Player.Tap("Stage1.1");
		Player.Wait(0.5f);
		Player.Tap("Stage1.1");
		Player.Wait(1f);
		Assert.Equal("Mountain\nSettlement", MenuTests.TextShown("StageName"));
		// HiScore shows the saved Stage1.1HiScore of 1500, and the rank comes from the binding
		// after the report above.
		Assert.Equal("1500", MenuTests.TextShown("HiScore"));
		Assert.Equal("Rank: 1", MenuTests.TextShown("StageRank"));
		// A tap on the chosen stage keeps it chosen.
		Player.Tap("Stage1.1");
		Player.Wait(0.5f);
		// Start loads GUIpanel, where StageName again reads the chosen stage's title.
		Player.Tap("ButtonStartStage");
		Assert.True(Play.Until(() => Application.loadedLevelName == "GUIpanel" && MenuTests.TextShown("StageName") == "Mountain\nSettlement", 6f));
	}

	[Fact]
	public void ReturningAfterAStagePopsItsUnlocksUpOneByOneThenPlaysTheirStory()
	{
		// With Stage1.0StageJustFinished set, arriving on the map pops up the stages that follow
		// it.
		ToPlanet(("PlanetAnimStartGame", 1), ("CompletedTut1", 1), ("Stage1.0State", 1), ("Stage1.0StageJustFinished", 1), ("Stage1.1State", 3));
		string[] stages = { "Stage1.0", "Stage1.1", "Stage1.2", "BonusStage_Money" };
		List<string> order = new List<string>();
		int nMostAtOnce = 0;
		// Each frame notes which of the four icons has an animation playing. It keeps the
		// first-seen order and the most playing at once, until the Stage1.1 story clone appears.
		Assert.True(Play.Until(() =>
		{
			List<string> popping = new List<string>(System.Array.FindAll(stages, s => GameObject.Find(s).GetComponentInChildren<Animation>().isPlaying));
			nMostAtOnce = Mathf.Max(nMostAtOnce, popping.Count);
			foreach (string s in popping) if (!order.Contains(s)) order.Add(s);
			return GameObject.Find("Story Stage1.1(Clone)") != null;
		}, 10f));
		// The icons must pop in the listed order and never two at a time.
		Assert.Equal(stages, order);
		Assert.Equal(1, nMostAtOnce);

		Player.Wait(1f);
		Assert.Equal("Story: Mountain\nSettlement", MenuTests.TextShown("Story Stage1.1(Clone)"));
		Player.Tap("240,160");
		Assert.True(Play.Until(() => GameObject.Find("Story Stage1.1(Clone)") == null, 2f));
		// Closing the story moves Stage1.1 from state 3 to 2 and sets Stage1.2 to 3.
		Assert.Equal(2, SecurePrefs.GetInt("Stage1.1State", -1));
		Assert.Equal(3, SecurePrefs.GetInt("Stage1.2State", -1));

		Player.Tap("Stage1.1");
		Player.Wait(1f);
		Assert.Equal("Mountain\nSettlement", MenuTests.TextShown("StageName"));
	}

	[Fact]
	public void FirstVisitPlaysThePlanetIntroWithItsStoryCardsBeforeTheMapOpens()
	{
		// With no keys the intro has not been seen, so stage icons and the back button stay away
		// until the ship and the first story card appear.
		ToPlanet();
		Assert.Null(GameObject.Find("Stage1.0"));
		Assert.Null(GameObject.Find("BackToMainMenu"));
		Assert.True(Play.Until(() => GameObject.Find("SpaceShipKiwi") != null, 8f));
		Assert.True(Play.Until(() => GameObject.Find("StoryIntro1(Clone)") != null, 12f));
		Assert.NotNull(GameObject.Find("Stage1.0"));
		Player.Wait(1f);
		Player.Tap("240,160");
		Assert.True(Play.Until(() => GameObject.Find("StoryIntro1(Clone)") == null, 2f));
		Player.Wait(1f);
		Assert.Equal("Story: defend the planet's gems", MenuTests.TextShown("StoryIntro2(Clone)"));
		Assert.Null(GameObject.Find("BackToMainMenu"));
		Player.Tap("240,160");

		Assert.True(Play.Until(() => GameObject.Find("BackToMainMenu") != null, 6f));
		Assert.Equal("Start here", MenuTests.TextShown("TextStartHere"));
		// After both cards, PlanetAnimStartGame is 1 and Stage1.0 and Stage1.1 hold states 2 and
		// 3.
		Assert.Equal(1, SecurePrefs.GetInt("PlanetAnimStartGame", 0));
		Assert.Equal(2, SecurePrefs.GetInt("Stage1.0State", -1));
		Assert.Equal(3, SecurePrefs.GetInt("Stage1.1State", -1));
	}

	[Fact]
	public void FinalLauncherCountsTheGemsStillToFindOrLaunchesTheEnding()
	{
		// Without CompletedLastStage there is no launch button.
		ToPlanet(("PlanetAnimStartGame", 1));
		Assert.Null(GameObject.Find("ButtonLaunchEndGame"));

		// With 170 gems the launcher reads 10 to go, and with 180 in the case below it reads
		// Launch.
		ToPlanet(("PlanetAnimStartGame", 1), ("CompletedLastStage", 1), ("JustUnlockedLastStage", 1), ("TotalGemHiScore", 170));
		Assert.Equal("Gems\nTo Go:\n10", MenuTests.TextShown("LaunchText"));
		Assert.NotNull(MenuTests.TextShown("DialogSaveAllCrystals"));
		Player.Tap("240,160");
		Assert.True(Play.Until(() => MenuTests.TextShown("DialogSaveAllCrystals") == null, 2f));
		// Launching short of gems only brings DialogSaveAllCrystals back, and the scene stays
		// Planeta.
		Player.Tap("ButtonLaunchEndGame");
		Assert.True(Play.Until(() => MenuTests.TextShown("DialogSaveAllCrystals") != null, 1f));
		Player.Wait(2f);
		Assert.Equal("Planeta", Application.loadedLevelName);

		ToPlanet(("PlanetAnimStartGame", 1), ("CompletedLastStage", 1), ("TotalGemHiScore", 180));
		Assert.Equal("Launch", MenuTests.TextShown("LaunchText"));
		Player.Tap("ButtonLaunchEndGame");
		Assert.True(Play.UntilLoaded("EndGame", 4f));
	}

	[Fact]
	public void LaunchedEndingFinishesTheGameKeepingAchievementsAndItsBackButtonTakesATap()
	{
		GameCenterBinding.Reset();
		// Seeded with an earned achievement, two finished playthroughs and a stage state, to see
		// what the ending keeps and what it clears.
		ToPlanet(("PlanetAnimStartGame", 1), ("CompletedLastStage", 1), ("TotalGemHiScore", 180), ("Stage1.1State", 1), ("JD_E01", 1), ("NumFinishedGame", 2));
		Player.Tap("ButtonLaunchEndGame");
		Assert.True(Play.UntilLoaded("EndGame", 4f));
		// The ending earns and reports JD_H04, keeps JD_E01 and counts a third playthrough. It
		// also sets Stage1.1State and CompletedLastStage to 0.
		Assert.Equal(1, SecurePrefs.GetInt("JD_H04", 0));
		Assert.True(MenuTests.IsCompletedOnGameCenter("JD_H04"));
		Assert.Equal(1, SecurePrefs.GetInt("JD_E01", 0));
		Assert.Equal(3, SecurePrefs.GetInt("NumFinishedGame", 0));
		Assert.Equal(0, SecurePrefs.GetInt("Stage1.1State", -1));
		Assert.Equal(0, SecurePrefs.GetInt("CompletedLastStage", 0));

		Assert.True(Play.Until(() => GameObject.Find("BackToMainMenu").renderer.enabled, 15f));
		Player.Tap("BackToMainMenu");
		Assert.True(Play.UntilLoaded("MainMenu3D", 4f));

		// A stage's waves grow a tenth with each finished playthrough.
		Engine.LoadLevel("Stage2.1");
		// With NumFinishedGame now 3, ExtraMonstersInWave must read 0.2 to three decimal places.
		Assert.Equal(0.2f, WaveManager.instance.ExtraMonstersInWave, 3);
	}

	[Fact]
	public void MapGoesBackToTheMenuByItsButtonOrEscape()
	{
		ToPlanet(("PlanetAnimStartGame", 1));
		Player.Tap("BackToMainMenu");
		Assert.True(Play.UntilLoaded("MainMenu3D", 4f));
		Player.Wait(2f);
		Player.Tap("1.Start Game");
		Assert.True(Play.UntilLoaded("Planeta", 4f));
		// Escape is pressed only once the loading screen is hidden.
		Assert.True(Play.Until(() => GUILoadingScreen2.instance.ScreenState == GUILoadingScreen2.EScreenState.HIDE, 4f));
		Player.Key(KeyCode.Escape);
		Assert.True(Play.UntilLoaded("MainMenu3D", 4f));
	}

	[Fact]
	public void TurningThePlanetTenTimesEarnsItsHiddenAchievement()
	{
		GameCenterBinding.Reset();
		ToPlanet(("PlanetAnimStartGame", 1));
		Vector3 icon = Player.ScreenPoint("Stage1.0");
		// Nine drags of 80 px to the right turn the planet, moving Stage1.0's icon by more than 20
		// px, yet leave JD_S02 unearned.
		for (int i = 0; i < 9; i++) Player.Drag("200,160", "280,160");
		Assert.True((Player.ScreenPoint("Stage1.0") - icon).magnitude > 20f);
		Assert.Equal(0, SecurePrefs.GetInt("JD_S02", 0));

		// The tenth drag earns JD_S02, reports it, and shows its pop-up within a second.
		Player.Drag("200,160", "280,160");
		Assert.Equal(1, SecurePrefs.GetInt("JD_S02", 0));
		Assert.True(MenuTests.IsCompletedOnGameCenter("JD_S02"));
		Assert.True(Play.Until(() => MenuTests.ShownAchievement() == "JD_S02", 1f));
	}

	#region helpers
	/// <summary>Through the menu's Start Game onto the map, with the given keys already saved, once the loading screen is gone.</summary>
	static void ToPlanet(params (string, object)[] keys)
	{
		// Seeds the keys through ToMenu, goes through Start Game, and waits for the loading screen
		// to hide, so callers begin with the map in view.
		MenuTests.ToMenu(keys);
		Player.Tap("1.Start Game");
		Assert.True(Play.UntilLoaded("Planeta", 4f));
		Assert.True(Play.Until(() => GUILoadingScreen2.instance.ScreenState == GUILoadingScreen2.EScreenState.HIDE, 4f));
	}
	#endregion
}
