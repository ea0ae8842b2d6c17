/*
 * Walks the main menu as a player would. The menu is reached from the title screen or from
 * Progress, and its buttons open scenes, web pages, a quit dialog and the dashboard. It also
 * covers the help pages, the encyclopedia wall, the credits and the achievement pop-ups. The
 * helpers are shared with PlanetTests: ToMenu seeds saved keys before the menu loads, and
 * TextShown and ShownAchievement read what is on screen. IsCompletedOnGameCenter asks the Game
 * Center binding and reads the answer at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MenuFadesTheTitleOutFromTheTitleScreenAndTheLoadingScreenOutFromElsewhere()
	{
		// Arriving from the title screen brings a FromTitleScreen object whose title image fades
		// out. Arriving from Progress must not bring it.
		Player.Start("TitleScreen", null);
		Assert.True(Play.UntilLoaded("MainMenu3D", 12f));
		Player.Frame();
		GUITexture title = GameObject.Find("FromTitleScreen/TitleImage").GetComponent<GUITexture>();
		Player.Wait(0.5f);
		// Half a second in, the alpha must be mid-fade, between 0.2 and 0.8, neither full nor
		// gone.
		Assert.InRange(title.color.a, 0.2f, 0.8f);
		Assert.True(Play.Until(() => GameObject.Find("FromTitleScreen") == null, 3f));
		Assert.Equal(GUILoadingScreen2.EScreenState.HIDE, GUILoadingScreen2.instance.ScreenState);
		Player.Tap("6.IDcopyright");
		Assert.Single(Engine.OpenedURLs);

		Player.Start("Progress", null);
		// With ProgressMainMenu set to 1, Escape in Progress leads back to the menu rather than to
		// the planet.
		SecurePrefs.SetInt("ProgressMainMenu", 1);
		Player.Wait(2f);
		Player.Key(KeyCode.Escape);
		Assert.True(Play.UntilLoaded("MainMenu3D", 4f));
		Assert.Null(GameObject.Find("FromTitleScreen"));
		Assert.True(Play.Until(() => GUILoadingScreen2.instance.ScreenState == GUILoadingScreen2.EScreenState.HIDE, 3f));
	}

	[Fact]
	public void StartGameOpensThePlanetMapOrTheStageSavedLast()
	{
		ToMenu();
		Player.Tap("1.Start Game");
		Assert.True(Play.UntilLoaded("Planeta", 4f));

		// With a save game stored, Start Game goes to the saved stage, and StageName then reads
		// its title: Donkey Meadows for Stage2.1.
		ToMenu(("IsSaveGame", 1), ("SaveGameStageName", "Stage2.1"));
		Player.Tap("1.Start Game");
		Assert.True(Play.Until(() => TextShown("StageName") == "Donkey Meadows", 6f));
	}

	[Fact]
	public void MenuButtonsOpenTheWebPagesTheProgressOnceEarnedAndQuitOnlyOnYes()
	{
		ToMenu(("NumOpenedMainMenu", 2), ("UnlockBtnMoreGames", 1));
		Player.Tap("5.More Games");
		Player.Tap("6.IDcopyright");
		Assert.Equal(2, new HashSet<string>(Engine.OpenedURLs).Count);

		// Without CompletedTut1 the progress button leads nowhere: after 3 s the menu is still the
		// loaded scene.
		Player.Tap("7.GameProgress");
		Player.Wait(3f);
		Assert.Equal("MainMenu3D", Application.loadedLevelName);

		// Quitting happens only on YES. NO removes the dialog and leaves QuitRequested false.
		Player.Tap("9.Exit (Mac)");
		Assert.NotNull(GameObject.Find("DialogConfirm"));
		Player.Tap("NO");
		Assert.Null(GameObject.Find("DialogConfirm"));
		Assert.False(Engine.QuitRequested);
		Player.Tap("9.Exit (Mac)");
		Player.Tap("YES");
		Assert.True(Engine.QuitRequested);

		ToMenu(("CompletedTut1", 1));
		Player.Tap("7.GameProgress");
		Assert.True(Play.UntilLoaded("Progress", 4f));
	}

	[Fact]
	public void ShownButtonsFollowTheUnlockKeysVisitByVisitAndHiScoreAndAchievementsOpenTheDashboard()
	{
		// CompletedTut1 lets 7.GameProgress open Progress, which the loop below uses to leave the
		// menu and come back.
		ToMenu(("CompletedTut1", 1));
		// Finishing Stage1.1 unlocks both; HiScore shows from the next visit, More Games from the
		// one after.
		SecurePrefs.SetInt("UnlockBtnHiScore", 1);
		SecurePrefs.SetInt("UnlockBtnMoreGames", 1);
		List<bool> hiScore = new List<bool>(), achievements = new List<bool>(), moreGames = new List<bool>();
		// Each pass records which buttons exist, then leaves for Progress and returns with Escape.
		// Visit 3 only records, so each list gets three samples.
		for (int visit = 1; ; visit++)
		{
			hiScore.Add(GameObject.Find("2.HiScore") != null);
			achievements.Add(GameObject.Find("8. Achievements") != null);
			moreGames.Add(GameObject.Find("5.More Games") != null);
			Assert.NotNull(GameObject.Find("9.Exit (Mac)"));
			if (visit == 3) break;
			Player.Tap("7.GameProgress");
			Assert.True(Play.UntilLoaded("Progress", 4f));
			Player.Wait(2f);
			Player.Key(KeyCode.Escape);
			Assert.True(Play.UntilLoaded("MainMenu3D", 4f));
			Player.Wait(2f);
		}
		Assert.Equal(new[] { false, true, true }, hiScore);
		Assert.Equal(new[] { false, true, true }, achievements);
		Assert.Equal(new[] { false, false, true }, moreGames);

		GameCenterBinding.DashboardCalls.Clear();
		Player.Tap("2.HiScore");
		Player.Wait(0.5f);
		Player.Tap("8. Achievements");
		Player.Wait(0.5f);
		// The HiScore tap must ask for the all-time leaderboard and the Achievements tap for the
		// achievements view, in tap order.
		Assert.Equal(new[] { "showLeaderboardWithTimeScope AllTime", "showAchievements" }, GameCenterBinding.DashboardCalls);
	}

	[Fact]
	public void HelpTurnsPagesByTapAndDragWithTheCounterAndGlidesBackToTheMenu()
	{
		ToMenu();
		Player.Tap("4.Help");
		Player.Wait(1f);
		TextMesh page = GameObject.Find("PageNumber").GetComponent<TextMesh>();
		// Help has six pages and the counter starts at 1. Each tap on NextImg or PrevImg moves one
		// page.
		Assert.Equal("(1/6)", page.text);
		Player.Tap("NextImg");
		Player.Tap("NextImg");
		Assert.Equal("(3/6)", page.text);
		Player.Tap("PrevImg");
		Assert.Equal("(2/6)", page.text);
		// A leftward drag from x 300 to 100 acts as Next, and the reverse drag as Prev. The 0.5 s
		// wait lets the first turn settle before the second drag.
		Player.Drag("300,160", "100,160");
		Assert.Equal("(3/6)", page.text);
		Player.Wait(0.5f);
		Player.Drag("100,160", "300,160");
		Assert.Equal("(2/6)", page.text);

		// Going back must glide the camera to the menu front, which AssertMenuFacesTheCamera
		// checks by position and by a working button.
		Player.Tap("DialogHelp/GoBack");
		Player.Wait(1f);
		AssertMenuFacesTheCamera();
	}

	[Fact]
	public void CordOpensTheEncyclopediaWallAndOnlyUnlockedIconsOpenTheirPage()
	{
		// Only the key for Icon0_TowRed is saved. The wall is created only after Sznurek is
		// tapped.
		ToMenu(("JellypediaIcon0_TowRed", 1));
		Assert.Null(GameObject.Find("Wall"));
		Player.Tap("Sznurek");
		Player.Wait(1f);
		Assert.NotNull(GameObject.Find("Wall"));

		// The locked Icon1_TowRB must open no page, while the unlocked Icon0_TowRed opens its own.
		Player.Tap("Icon1_TowRB");
		Player.Wait(0.5f);
		Assert.Null(GameObject.Find("Page Icon1_TowRB"));
		Player.Tap("Icon0_TowRed");
		Player.Wait(0.5f);
		Assert.Equal("Jellypedia: TowRed", GameObject.Find("Page Icon0_TowRed").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void CreditsScrollAndReadingThemThroughAwardsTheCreditsAchievement()
	{
		ToMenu();
		Player.Tap("3.Credits");
		Player.Wait(2f);
		Transform text = GameObject.Find("CreditsText").transform;
		float y = text.localPosition.y;
		Player.Wait(1f);
		// The text rises by more than 0.3 in one second, so it scrolls on its own, and JD_S04 is
		// not yet earned.
		Assert.True(text.localPosition.y > y + 0.3f);
		Assert.Equal(0, SecurePrefs.GetInt("JD_S04", 0));

		// Reading to the end within 20 s sets JD_S04 to 1. Escape then has to bring the camera
		// back to the menu.
		Assert.True(Play.Until(() => SecurePrefs.GetInt("JD_S04", 0) == 1, 20f));
		Player.Key(KeyCode.Escape);
		Player.Wait(1f);
		AssertMenuFacesTheCamera();
	}

	[Fact]
	public void AchievementsAreStoredReportedAndPoppedUpOneAfterAnother()
	{
		GameCenterBinding.Reset();
		ToMenu();
		// Nine taps on Spioch leave JD_S03 unearned, and the tenth, after the credits, earns it.
		for (int i = 0; i < 9; i++) Player.Tap("Spioch");
		Assert.Equal(0, SecurePrefs.GetInt("JD_S03", 0));

		Player.Tap("3.Credits");
		Assert.True(Play.Until(() => SecurePrefs.GetInt("JD_S04", 0) == 1, 20f));
		Player.Frame();
		// While the JD_S04 pop-up is up, JD_S03 is stored and reported at once, but its pop-up
		// waits. The order is JD_S04, then JD_S03, then nothing.
		Assert.Equal("JD_S04", ShownAchievement());
		Player.Key(KeyCode.Escape);
		Player.Wait(1f);
		Player.Tap("Spioch");
		Assert.Equal(1, SecurePrefs.GetInt("JD_S03", 0));
		Assert.True(IsCompletedOnGameCenter("JD_S03"));
		Assert.True(IsCompletedOnGameCenter("JD_S04"));
		Assert.Equal("JD_S04", ShownAchievement());

		Assert.True(Play.Until(() => ShownAchievement() == "JD_S03", 3f));
		Assert.True(Play.Until(() => ShownAchievement() == null, 4f));
	}

	[Fact]
	public void TheSleepyheadPlaysEveryCellOfItsSheetAndTheTentacleGrowsFromWhereItStands()
	{
		ToMenu();
		Material sheet = GameObject.Find("Spioch").renderer.material;
		HashSet<(float, float)> cells = new HashSet<(float, float)>();
		// Collects distinct texture offsets until eight are seen. A repeated offset makes Add
		// return false, which simply keeps the loop going. Every offset must lie in [0,1) on both
		// axes.
		Play.Until(() => cells.Add((sheet.mainTextureOffset.x, sheet.mainTextureOffset.y)) && cells.Count == 8, 12f);
		Assert.Equal(8, cells.Count);
		Assert.All(cells, c => Assert.True(c.Item1 >= 0f && c.Item1 < 1f && c.Item2 >= 0f && c.Item2 < 1f, c.ToString()));

		Transform tentacle = GameObject.Find("Macka").transform;
		Vector3[] v = tentacle.GetComponent<MeshFilter>().sharedMesh.vertices;
		// The world-space midpoint of the first two mesh vertices must lie within 0.01 of the
		// tentacle's pivot.
		Assert.True(Vector3.Distance(tentacle.TransformPoint((v[0] + v[1]) * 0.5f), tentacle.position) < 0.01f);
	}

	#region helpers
	/// <summary>A first launch with the given keys already saved, on to the menu once the title has faded.</summary>
	public static void ToMenu(params (string key, object value)[] keys)
	{
		// The title screen starts first so the keys are in the save before the menu scene loads.
		// Ints go to SetInt and everything else is cast to string, which throws for any other
		// type.
		Player.Start("TitleScreen", null);
		foreach ((string key, object value) in keys)
		{
			if (value is int n) SecurePrefs.SetInt(key, n);
			else SecurePrefs.SetString(key, (string)value);
		}
		Assert.True(Play.UntilLoaded("MainMenu3D", 12f));
		// The 2.5 s wait lets the title fade finish so that later taps reach the buttons.
		Player.Wait(2.5f);
	}

	/// <summary>The text of the named text mesh, or null when it is away.</summary>
	public static string TextShown(string name)
	{
		GameObject go = GameObject.Find(name);
		TextMesh text = go != null ? go.GetComponent<TextMesh>() : null;
		// A text mesh counts as shown only if its object exists and its renderer is enabled. A
		// disabled renderer reads as null, just like a missing object.
		return text != null && text.renderer.enabled ? text.text : null;
	}

	/// <summary>The achievement the pop-up shows, or null when it is away.</summary>
	public static string ShownAchievement()
	{
		GameObject popup = GameObject.Find("DialogNewAchievement");
		if (popup == null) return null;
		string shown = null;
		// Joins the names of the active child text meshes with spaces, so the result is a single
		// achievement id when exactly one is active.
		foreach (TextMesh t in popup.GetComponentsInChildren<TextMesh>())
			if (t.gameObject.active) shown = shown == null ? t.name : shown + " " + t.name;
		return shown;
	}

	public static bool IsCompletedOnGameCenter(string id)
	{
		// bCompleted is read right after getAchievements returns, so only an event raised during
		// that call counts. Otherwise the answer stays false.
		bool bCompleted = false;
		System.Action<List<GameCenterAchievement>> read = list => bCompleted = list.Exists(a => a.identifier == id && a.completed);
		GameCenterManager.achievementsLoaded += read;
		GameCenterBinding.getAchievements();
		GameCenterManager.achievementsLoaded -= read;
		return bCompleted;
	}

	/// <summary>The camera is back before the main panel and its buttons answer again.</summary>
	static void AssertMenuFacesTheCamera()
	{
		Vector3 cam = Camera.main.transform.position;
		// The camera must be back within 0.1 of x 0 and of z -10.
		Assert.InRange(cam.x, -0.1f, 0.1f);
		Assert.InRange(cam.z, -10.1f, -9.9f);
		Player.Tap("6.IDcopyright");
		Assert.Single(Engine.OpenedURLs);
	}
	#endregion
}
