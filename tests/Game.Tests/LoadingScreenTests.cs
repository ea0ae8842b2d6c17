using System;
using UnityEngine;
using Xunit;

public class LoadingScreenTests
{
	static bool RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && Engine.MissingScene == null; t += Player.FRAME)
		{
			if (done()) return true;
			Player.Frame();
		}
		return done();
	}

	[Fact]
	public void SceneChangeFadesInLoadsTheTargetThroughTheLoadingScreenAndFadesOut()
	{
		Player.Start("Progress", null);
		int nFadeOutEnds = 0;
		GUILoadingScreen2.delegateEvEndFadeOut ev = () => nFadeOutEnds++;
		GUILoadingScreen2.EvEndFadeOut += ev;
		try
		{
			Assert.True(RunUntil(() => nFadeOutEnds == 1, 3f));
			SecurePrefs.SetString("LoadingStageName", "EndGame");
			GUILoadingScreen2.instance.ActivateFadeIn();
			Assert.Equal(GUILoadingScreen2.EScreenState.FADE_IN, GUILoadingScreen2.instance.ScreenState);
			Assert.True(RunUntil(() => Application.loadedLevelName == "LoadingScreen", 3f));
			Assert.True(RunUntil(() => Application.loadedLevelName == "EndGame", 1f));
			Player.Frame();
			Assert.Equal(1f, GUILoadingScreen2.instance.LoadingProgress);
			Assert.True(RunUntil(() => nFadeOutEnds == 2, 3f));
			Assert.Equal(GUILoadingScreen2.EScreenState.HIDE, GUILoadingScreen2.instance.ScreenState);
		}
		finally { GUILoadingScreen2.EvEndFadeOut -= ev; }
	}

	[Theory]
	[InlineData("", "MainMenu3D")]
	[InlineData("Stage2.1", "GUIpanel")]
	public void LoadingTextsSendsAnEmptyNameToTheMenuAndAStageThroughTheGuiPanel(string target, string loaded)
	{
		Player.Start("Progress", null);
		SecurePrefs.SetString("LoadingStageName", target);
		Engine.LoadLevel("LoadingScreen");
		Player.Wait(0.5f);
		Assert.Equal(loaded, Engine.MissingScene);
	}

	[Fact]
	public void ProgressButtonsLoadTheirStageAndBackGoesToThePlanetOrTheMenu()
	{
		Player.Start("Progress", null);
		Player.Wait(2f);
		Player.Tap("Stage3.2");
		Assert.Equal("Stage3.2", SecurePrefs.GetString("LoadingStageName", ""));
		Player.Wait(3f);
		Assert.Equal("GUIpanel", Engine.MissingScene);

		Player.Start("Progress", null);
		Player.Wait(2f);
		Player.Tap("Back");
		Player.Wait(3f);
		Assert.Equal("Planeta", Engine.MissingScene);

		Player.Start("Progress", null);
		SecurePrefs.SetInt("ProgressMainMenu", 1);
		Player.Wait(2f);
		Player.Key(KeyCode.Escape);
		Player.Wait(3f);
		Assert.Equal("MainMenu3D", Engine.MissingScene);
	}

	[Fact]
	public void EndingCreditsRollStopWhileHeldWrapAndLeadBackToTheMenu()
	{
		Player.Start("EndGame", null);
		KineticScroll scroll = GameObject.Find("Credits").GetComponent<KineticScroll>();
		MeshRenderer back = GameObject.Find("BackToMainMenu").GetComponent<MeshRenderer>();
		Player.Wait(1f);
		float fScroll = scroll.CurrentScroll;
		Assert.True(fScroll > 1f);
		Assert.False(back.enabled);
		Player.Key(KeyCode.Escape);
		Assert.Null(Engine.MissingScene);

		Engine.SetMousePosition(Player.ScreenPoint("Credits"));
		Engine.SetMouseButton(0, true);
		Player.Wait(1f);
		Assert.InRange(scroll.CurrentScroll, fScroll - 0.5f, fScroll + 0.5f);
		Engine.SetMouseButton(0, false);

		Assert.True(RunUntil(() => back.enabled, 15f));
		float fMax = 0f;
		Assert.True(RunUntil(() => { fMax = Mathf.Max(fMax, scroll.CurrentScroll); return scroll.CurrentScroll < fMax - 10f; }, 20f));
		Assert.True(fMax >= 39f);

		Player.Key(KeyCode.Escape);
		Player.Wait(3f);
		Assert.Equal("MainMenu3D", Engine.MissingScene);
	}
}
