using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorials and the bonus fields, played as a player plays them: the stage entered from the
/// loading screen, the General's messages read and tapped away, towers dragged, power-ups and
/// coins tapped where the screen shows them.
/// </summary>
public class TutorialTests
{
	#region helpers
	static DialogGeneral General { get { return GUICamera.instance._CODialogGeneral; } }

	/// <summary>A message of the General is fully shown (and so takes a tap).</summary>
	static bool Readable() { return General.Visible && General._TextScaleInOut.IsActive; }

	/// <summary>The General's message once it is fully shown, or null.</summary>
	static string NextMessage(float fSeconds = 3f)
	{
		return Play.Until(Readable, fSeconds) ? General._Text.text : null;
	}

	/// <summary>Reads the message shown and taps it away.</summary>
	static string Read()
	{
		string text = NextMessage();
		Player.Tap("DialogGeneral");
		return text;
	}

	static int Monsters { get { return MonsterManager.instance.NumMonsters; } }

	static void TapOn(GameObject go)
	{
		Vector3 p = Player.CameraFor(go).WorldToScreenPoint(go.collider.bounds.center);
		Player.Tap(p.x.ToString(CultureInfo.InvariantCulture) + "," + p.y.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>Taps a power-up lying on the stage; false when there is none to catch.</summary>
	static bool TapPowerUp()
	{
		foreach (Object o in Object.FindObjectsOfType(typeof(PowerUpStage)))
		{
			PowerUpStage p = (PowerUpStage)o;
			if (p.collider) { TapOn(p.gameObject); return true; }
		}
		return false;
	}

	/// <summary>Taps a coin lying alone (the tap takes every pickup under it), away from the GUI buttons.</summary>
	static bool TapACoin()
	{
		foreach (Object o in Object.FindObjectsOfType(typeof(Coin)))
		{
			Coin c = (Coin)o;
			if (!c.collider) continue;
			Vector3 p = Camera.main.WorldToScreenPoint(c.collider.bounds.center);
			if (p.x < 60f || p.x > Screen.width - 60f || p.y < 60f || p.y > Screen.height - 60f) continue;
			if (Physics.RaycastAll(Camera.main.ScreenPointToRay(p), Mathf.Infinity, 1 << c.gameObject.layer).Length > 1) continue;
			TapOn(c.gameObject);
			return true;
		}
		return false;
	}

	/// <summary>Catches the money rains thrown in and taps their coins until n coins are taken; returns the coins taken.</summary>
	static int CatchCoins(int n)
	{
		int nCoins = 0;
		Coin.delegateEvCoin taken = c => nCoins++;
		Coin.EventCoinPressed += taken;
		try
		{
			for (float t = 0f; nCoins < n && t < 25f; t += Player.FRAME)
				if (!TapACoin() && !TapPowerUp()) Player.Frame();
		}
		finally { Coin.EventCoinPressed -= taken; }
		return nCoins;
	}

	/// <summary>Drags a caught power-up from its slot onto the first monster on the stage; false when there is none to use.</summary>
	static bool UsePowerUp()
	{
		GameObject slot = GameObject.Find("PowerUpSlot1");
		Monster target = Object.FindObjectOfType(typeof(Monster)) as Monster;
		if (!slot || !target) return false;
		Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
		Player.Drag("PowerUpSlot1", p.x.ToString(CultureInfo.InvariantCulture) + "," + p.y.ToString(CultureInfo.InvariantCulture));
		return true;
	}

	/// <summary>
	/// Plays a timed round until its result shows: with bFight, two towers by the path and every
	/// power-up thrown in caught and dragged onto a monster. Returns the monsters killed meanwhile.
	/// </summary>
	static int PlayTheRound(bool bFight)
	{
		int nKills = 0;
		GameStatus.delegateEvMonster killed = m => nKills++;
		GameStatus.EventMonsterKilled += killed;
		try
		{
			for (float t = 0f; !Readable() && t < 40f; t += Player.FRAME)
				if (!bFight || (!TapPowerUp() && !UsePowerUp())) Player.Frame();
		}
		finally { GameStatus.EventMonsterKilled -= killed; }
		return nKills;
	}
	#endregion

	[Theory]
	[InlineData("TowerStage_Tesla", "Tesla")]
	[InlineData("TowerStage_Laser", "Laser")]
	[InlineData("TowerStage_Twin", "Twin")]
	[InlineData("TowerStage_General", "General")]
	public void TowerTutorialHoldsTheFirstWaveWhileItsPagesAreTappedThenTheFirstTowerReleasesIt(string stage, string tower)
	{
		StageTests.Enter(stage);
		Assert.Equal("Welcome to the " + tower + " stage, commander.", Read());
		Assert.Equal("Drag a tower onto a place by the path.", Read());
		Assert.True(Play.Until(() => !General.Visible, 2f));
		Player.Wait(12f);
		Assert.Equal(0, Monsters);

		// The stage offers the tower it teaches.
		Player.Drag("Icon Tower " + tower, "TowerPlace1");
		Assert.Equal("Tower " + tower, TowerManager.instance.GetTowerByPlace("TowerPlace1").name.Replace("(Clone)", ""));
		Assert.Equal("Well placed!", Read());
		Assert.True(Play.Until(() => Monsters > 0, 10f));
	}

	[Fact]
	public void RestartDuringATowerTutorialHoldsTheFirstWaveAgainUntilATowerIsDropped()
	{
		StageTests.Enter("TowerStage_Laser");
		Read();
		Read();
		Player.Drag("Icon Tower Red", "TowerPlace1");
		Read();
		Assert.True(Play.Until(() => Monsters > 0, 10f));
		// Only the first tower was the task.
		Player.Drag("Icon Tower Red", "TowerPlace3");
		Player.Wait(1.5f);
		Assert.Equal(2, TowerManager.instance.NumTowers);
		Assert.False(General.Visible);

		Player.Tap("ButtonPause");
		Player.Wait(0.5f);
		Player.Tap("ButtonReset");
		Player.Wait(0.5f);
		Player.Tap("YES");
		// The pages are read again from the first, and the success message is the last word.
		Assert.Equal("Welcome to the Laser stage, commander.", Read());
		Assert.Equal("Drag a tower onto a place by the path.", Read());
		Player.Wait(12f);
		Assert.Equal(0, Monsters);
		Assert.Equal(0, TowerManager.instance.NumTowers);

		Player.Drag("Icon Tower Red", "TowerPlace1");
		Assert.Equal("Well placed!", Read());
		Assert.True(Play.Until(() => Monsters > 0, 10f));
		Assert.False(General.Visible);
	}

	[Fact]
	public void BrainTowerTutorialHoldsTheWaveUntilTheResearchItAsksForIsDone()
	{
		StageTests.Enter("Stage1.0");
		Assert.Equal("Welcome, commander! The monsters are coming for our gems.", Read());
		Assert.Equal("This is the brain tower: it invents new towers.", Read());
		// The last page is the task: a tap does not take it away, and the brain shows its hint.
		Assert.Equal("Tap the brain and research the RedBlue tower.", Read());
		Player.Wait(1f);
		Assert.Equal("Tap the brain and research the RedBlue tower.", NextMessage());
		Assert.NotNull(GameObject.Find("BrainHint"));

		Player.Tap("TowerBrain");
		Player.Wait(0.5f);
		Player.Tap("Research Tower RedBlue");
		Player.Wait(8f);
		Assert.Equal(0, Monsters);
		Assert.Equal("A new tower! You can build it now.", Read());
		Assert.Null(GameObject.Find("BrainHint"));
		Assert.True(Play.Until(() => Monsters > 0, 10f));
	}

	[Fact]
	public void StageTalkIsReadBeforeTheFirstWaveComes()
	{
		StageTests.Enter("Stage1.1");
		Assert.Equal("Monsters ahead, commander!", Read());
		Player.Wait(10f);
		Assert.Equal(0, Monsters);
		Assert.Equal("Keep them away from the gems.", Read());
		Assert.True(Play.Until(() => Monsters > 0, 10f));
	}

	[Fact]
	public void StageThirteenTalksAboutTheFirstEarthquakeCaught()
	{
		StageTests.Enter("Stage1.3");
		Player.Drag("Icon Tower Red", "TowerPlace1");
		Player.Drag("Icon Tower Blue", "TowerPlace3");
		Assert.True(Play.Until(() => TapPowerUp(), 30f));
		Assert.Equal("You caught an earthquake!", Read());
		Assert.Equal("Drag it onto the stage to shake the monsters.", Read());
		Assert.True(Play.Until(() => !General.Visible, 2f));
	}

	[Fact]
	public void StageThirteenRestartedOverItsEarthquakeMessageTurnsThePageOnlyAtTheNextCatch()
	{
		StageTests.Enter("Stage1.3");
		Player.Drag("Icon Tower Red", "TowerPlace1");
		Player.Drag("Icon Tower Blue", "TowerPlace3");
		Assert.True(Play.Until(() => TapPowerUp(), 30f));
		Assert.Equal("You caught an earthquake!", NextMessage());
		Player.Tap("ButtonPause");
		Player.Wait(0.5f);
		Player.Tap("ButtonReset");
		Player.Wait(0.5f);
		Player.Tap("YES");

		// The message left over is tapped away; nothing follows it until an earthquake is caught.
		Assert.Equal("You caught an earthquake!", Read());
		Assert.Null(NextMessage());
		Player.Drag("Icon Tower Red", "TowerPlace1");
		Player.Drag("Icon Tower Blue", "TowerPlace3");
		Assert.True(Play.Until(() => TapPowerUp(), 30f));
		Assert.Equal("You caught an earthquake!", Read());
		Assert.Equal("Drag it onto the stage to shake the monsters.", Read());
	}

	[Fact]
	public void NewMonsterButtonOpensTheMatchingHelpAndTheStageWaitsUntilItIsClosed()
	{
		StageTests.Enter("Stage1.1");
		Read();
		Read();
		Assert.True(Play.Until(() => GUICamera.instance._ButtonNewEnemy._InOut.IsActive, 2f));
		Player.Tap("ButtonNewMonster");
		Assert.True(Play.Until(() => GameObject.Find("Help MONSTER_RED_NORMAL"), 1f));
		Assert.Null(GameObject.Find("Help MONSTER_BLUE_NORMAL"));
		Assert.Equal(Level.EGameState.TUTORIAL, Level.instance.StageState);
		Player.Wait(10f);
		Assert.Equal(0, Monsters);

		Player.Tap("Ekran");
		Assert.True(Play.Until(() => Level.instance.StageState == Level.EGameState.MODE_NORMAL, 2f));
		Assert.Null(GameObject.Find("Help MONSTER_RED_NORMAL"));
		Assert.False(GUICamera.instance._ButtonNewEnemy._InOut.Visible);
		Assert.True(Play.Until(() => Monsters > 0, 10f));

		// The blue monsters of the second wave bring the button back as they come out.
		Assert.True(Play.Until(() => GUICamera.instance._ButtonNewEnemy._InOut.IsActive, 30f));
		Assert.True(WaveManager.instance.GetWave(1).HasStartedEmitting);
		Player.Tap("ButtonNewMonster");
		Assert.True(Play.Until(() => GameObject.Find("Help MONSTER_BLUE_NORMAL"), 1f));
		Assert.Null(GameObject.Find("Help MONSTER_RED_NORMAL"));
	}

	[Fact]
	public void FortuneFieldCountsTheCoinsCaughtAgainstTheTimerAndItsCoinsLiveHalfAsLong()
	{
		StageTests.Enter("BonusStage_Money");
		Assert.Equal("Welcome to the Fortune Field!", Read());
		Assert.Equal("Catch the money rain and tap its coins.", Read());
		Assert.True(Play.Until(() => GameObject.Find("TextTimer"), 2f));
		Assert.Equal("00:30", GameObject.Find("TextTimer").GetComponent<TextMesh>().text);

		Assert.True(Play.Until(() => TapPowerUp(), 3f));
		Assert.True(Play.Until(() => Object.FindObjectOfType(typeof(Coin)), 3f));
		Assert.Equal(5f, ((Coin)Object.FindObjectOfType(typeof(Coin))).ActiveTime);
		int nCoins = CatchCoins(8);
		Assert.InRange(nCoins, 8, 9);
		Assert.Equal("You caught " + nCoins + " coins!", NextMessage(30f));
		Assert.Equal("00:00", GameObject.Find("TextTimer").GetComponent<TextMesh>().text);
		Read();
		Assert.True(Play.Until(() => GUICamera.instance.IsEndGameMenuVisible(), 3f));
	}

	[Theory]
	[InlineData("BonusStage_Meteor", "Meteor Field", "meteor shower")]
	[InlineData("BonusStage_Tornado", "Tornado Field", "tornado")]
	[InlineData("BonusStage_Storm", "Storm Field", "storm cloud")]
	public void BonusFieldWinsWithFiveKillsBeforeTheTimerRunsOutAndScoresTheKills(string stage, string field, string powerUp)
	{
		StageTests.Enter(stage);
		Player.Drag("Icon Tower Red", "TowerPlace3");
		Player.Drag("Icon Tower Blue", "TowerPlace4");
		Assert.Equal("Welcome to the " + field + "!", Read());
		Player.Wait(8f);
		Assert.Equal(0, Monsters);
		Assert.Equal("Kill at least five monsters before the time is up.", Read());
		Assert.Equal("Catch the " + powerUp + " and drag it onto the monsters.", Read());
		Assert.True(Play.Until(() => GameObject.Find("TextTimer"), 2f));
		Assert.Equal("00:30", GameObject.Find("TextTimer").GetComponent<TextMesh>().text);

		int nKills = PlayTheRound(true);
		Assert.True(nKills >= 5);
		Assert.Equal("00:00", GameObject.Find("TextTimer").GetComponent<TextMesh>().text);
		Assert.Equal("Well done!", Read());
		Assert.Equal("You killed " + nKills + " monsters.", Read());
		Assert.True(Play.Until(() => GUICamera.instance.IsEndGameMenuVisible(), 3f));
		Assert.Equal(nKills * 10, GameStatus.instance.MonstersPoints);
	}

	[Fact]
	public void BonusFieldWithFewerThanFiveKillsSaysSoThenStillCountsThem()
	{
		StageTests.Enter("BonusStage_Meteor");
		Read();
		Read();
		Read();
		Assert.Equal(0, PlayTheRound(false));
		Assert.Equal("Not enough monsters killed...", Read());
		Assert.Equal("You killed 0 monsters.", Read());
		Assert.True(Play.Until(() => GUICamera.instance.IsEndGameMenuVisible(), 3f));
		Assert.Equal(0, GameStatus.instance.MonstersPoints);
	}

	[Fact]
	public void FortuneFieldNeedsMoreThanFiveCoins()
	{
		StageTests.Enter("BonusStage_Money");
		Read();
		Read();
		Assert.Equal(5, CatchCoins(5));
		Assert.Equal("Only 5 coins... try again!", NextMessage(30f));
	}
}
