/*
 * Drives scenes frame by frame through Player and Play and checks the loading-screen flow. A scene
 * change fades in, passes through the LoadingScreen scene to the name saved under
 * LoadingStageName, and fades out. The tests also check where the Progress and EndGame screens
 * lead. Each test starts from a fresh Player.Start, so a key saved in one step is read by the next
 * scene it loads.
 */
using System;
using UnityEngine;
using Xunit;

public class LoadingScreenTests
{
	[Fact]
	public void SceneChangeFadesInLoadsTheTargetThroughTheLoadingScreenAndFadesOut()
	{
		Player.Start("Progress", null);
		// Counts the ends of fade-outs through a static event. The handler is removed in finally,
		// so it never outlives this test.
		int nFadeOutEnds = 0;
		GUILoadingScreen2.delegateEvEndFadeOut ev = () => nFadeOutEnds++;
		GUILoadingScreen2.EvEndFadeOut += ev;
		try
		{
			// Waiting for the first fade-out, the one that reveals Progress, leaves the screen
			// hidden before ActivateFadeIn is called.
			Assert.True(Play.Until(() => nFadeOutEnds == 1, 3f));
			// The target is saved before the fade-in, because the LoadingScreen scene is expected
			// to pick what it loads from this key.
			SecurePrefs.SetString("LoadingStageName", "EndGame");
			GUILoadingScreen2.instance.ActivateFadeIn();
			Assert.Equal(GUILoadingScreen2.EScreenState.FADE_IN, GUILoadingScreen2.instance.ScreenState);
			Assert.True(Play.Until(() => Application.loadedLevelName == "LoadingScreen", 3f));
			// The 1 s limit holds the load of EndGame itself to a short time once the loading
			// scene is up.
			Assert.True(Play.Until(() => Application.loadedLevelName == "EndGame", 1f));
			Player.Frame();
			// One frame after the target is in, the progress must read exactly 1.
			Assert.Equal(1f, GUILoadingScreen2.instance.LoadingProgress);
			// A count of 2 means the second fade-out, the one over the loaded target, has ended.
			Assert.True(Play.Until(() => nFadeOutEnds == 2, 3f));
			Assert.Equal(GUILoadingScreen2.EScreenState.HIDE, GUILoadingScreen2.instance.ScreenState);
		}
		finally { GUILoadingScreen2.EvEndFadeOut -= ev; }
	}

	/// <summary>
	/// An empty saved name sends the loading scene to MainMenu3D. A stage name, Stage2.1 here, goes
	/// through GUIpanel.
	/// </summary>
	[Theory]
	[InlineData("", "MainMenu3D")]
	[InlineData("Stage2.1", "GUIpanel")]
	public void LoadingTextsSendsAnEmptyNameToTheMenuAndAStageThroughTheGuiPanel(string target, string loaded)
	{
		Player.Start("Progress", null);
		SecurePrefs.SetString("LoadingStageName", target);
		Engine.LoadLevel("LoadingScreen");
		Assert.True(Play.UntilLoaded(loaded, 0.5f));
	}

	[Fact]
	public void ProgressButtonsLoadTheirStageAndBackGoesToThePlanetOrTheMenu()
	{
		Player.Start("Progress", null);
		Player.Wait(2f);
		Player.Tap("Stage3.2");
		Assert.Equal("Stage3.2", SecurePrefs.GetString("LoadingStageName", ""));
		Assert.True(Play.UntilLoaded("GUIpanel", 3f));

		Player.Start("Progress", null);
		Player.Wait(2f);
		Player.Tap("Back");
		Assert.True(Play.UntilLoaded("Planeta", 3f));

		Player.Start("Progress", null);
		SecurePrefs.SetInt("ProgressMainMenu", 1);
		Player.Wait(2f);
		Player.Key(KeyCode.Escape);
		Assert.True(Play.UntilLoaded("MainMenu3D", 3f));
	}

	[Fact]
	public void EndingCreditsRollStopWhileHeldWrapAndLeadBackToTheMenu()
	{
		Player.Start("EndGame", null);
		KineticScroll scroll = GameObject.Find("Credits").GetComponent<KineticScroll>();
		MeshRenderer back = GameObject.Find("BackToMainMenu").GetComponent<MeshRenderer>();
		Player.Wait(2f);
		float fScroll = scroll.CurrentScroll;
		Assert.True(fScroll > 1f);
		Assert.False(back.enabled);
		Player.Key(KeyCode.Escape);
		Assert.Equal(GUILoadingScreen2.EScreenState.HIDE, GUILoadingScreen2.instance.ScreenState);

		Engine.SetMousePosition(Player.ScreenPoint("Credits"));
		Engine.SetMouseButton(0, true);
		Player.Wait(1f);
		Assert.InRange(scroll.CurrentScroll, fScroll - 0.5f, fScroll + 0.5f);
		Engine.SetMouseButton(0, false);

		Assert.True(Play.Until(() => back.enabled, 15f));
		float fMax = 0f;
		Assert.True(Play.Until(() => { fMax = Mathf.Max(fMax, scroll.CurrentScroll); return scroll.CurrentScroll < fMax - 10f; }, 20f));
		Assert.True(fMax >= 39f);

		Player.Key(KeyCode.Escape);
		Assert.True(Play.UntilLoaded("MainMenu3D", 3f));
	}
}
