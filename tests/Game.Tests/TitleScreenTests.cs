/*
 * Plays the title screen frame by frame and checks the two images shown, how far they fade in and
 * which scene is asked for next, then checks that Escape quits without moving on.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TitleScreenTests
{
	[Fact]
	public void TitleImagesFadeInHoldAndOutThenMainMenuIsAskedFor()
	{
		Player.Start("TitleScreen", null);
		GUITexture gui = GameObject.Find("TitleScreen").GetComponent<GUITexture>();
		float fMaxAlpha = 0f;
		string firstImage = null, secondImage = null;
		// Stops after 300 frames, when the scene changes or when the title object is destroyed,
		// recording the highest alpha and the first and any later texture.
		for (int i = 0; i < 300 && Application.loadedLevelName == "TitleScreen"; i++)
		{
			Player.Frame();
			if (!gui) break;
			fMaxAlpha = Mathf.Max(fMaxAlpha, gui.color.a);
			if (firstImage == null) firstImage = gui.texture.name;
			if (gui.texture.name != firstImage) secondImage = gui.texture.name;
		}
		Assert.Equal("Title1", firstImage);
		Assert.Equal("Title2", secondImage);
		// The images fade up to half alpha, not full.
		Assert.InRange(fMaxAlpha, 0.49f, 0.5f);
		Assert.True(Play.UntilLoaded("MainMenu3D", 1f));
		// On the way to the main menu, LoadingStageName is set to TitleScreen.
		Assert.Equal("TitleScreen", SecurePrefs.GetString("LoadingStageName", ""));
	}

	[Fact]
	public void EscapeQuitsInsteadOfGoingOn()
	{
		Player.Start("TitleScreen", null);
		Player.Key(KeyCode.Escape);
		Assert.True(Engine.QuitRequested);
		Assert.Equal("TitleScreen", Application.loadedLevelName);
	}
}
