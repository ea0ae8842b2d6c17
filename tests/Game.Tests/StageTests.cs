/*
 * Drives one stage through the same entry the planet map uses, then checks what the screen and the
 * game singletons report after taps, drags and waits. Each test starts the loading screen and
 * writes the stage name to SecurePrefs under LoadingStageName, usually through Enter, which
 * returns once wave 0 is activated. The helpers look objects up by name or type on every call, so
 * they see only what exists in the current frame. A Unity object destroyed since then tests false
 * as a bool, and the tests use this to wait for deaths and pickups. Money starts at 100, and the
 * prices below add up from there.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The stage's jobs, played as a player plays them: Stage1.2 (a stage without tutorials) entered
/// from the loading screen, taps and drags on what the screen shows, frames run.
/// </summary>
public class StageTests
{
	/// <summary>
	/// Stage every test uses unless another name is passed to Enter.
	/// </summary>
	internal const string STAGE = "Stage1.2";

	#region helpers
	/// <summary>The stage entered as the planet map enters it, played until its first wave is activated.</summary>
	internal static void Enter(string stage = STAGE)
	{
		Player.Start("LoadingScreen", null);
		SecurePrefs.SetString("LoadingStageName", stage);
		// WaveManager.instance is checked before the wave because the manager exists only once the
		// stage scene has loaded.
		Assert.True(Play.Until(() => WaveManager.instance && WaveManager.instance.GetWave(0).IsActivated, 8f));
	}

	internal static T Get<T>(string name) where T : Component
	{
		// GameObject.Find returns active objects only, so the result is null both for an inactive
		// or missing object and for one without a T.
		GameObject go = GameObject.Find(name);
		return go ? go.GetComponent<T>() : null;
	}

	internal static List<T> All<T>() where T : Component
	{
		List<T> l = new List<T>();
		// Returns an empty list when none exist, and the order is not one the tests rely on.
		foreach (Object o in Object.FindObjectsOfType(typeof(T))) l.Add((T)o);
		return l;
	}

	/// <summary>Active, and drawn when it has a renderer.</summary>
	internal static bool Shown(string name)
	{
		GameObject go = GameObject.Find(name);
		// An object without a renderer counts as shown just by being found, while one whose
		// renderer is disabled does not.
		return go && (!go.renderer || go.renderer.enabled);
	}

	/// <summary>
	/// Throws when the object is missing, because Get then returns null.
	/// </summary>
	internal static string Text(string name) { return Get<TextMesh>(name).text; }

	internal static float Money { get { return GameStatus.instance.CurrentMoney; } }

	internal static GemsPool Pool { get { return Level.instance.COMainGemsPool; } }

	/// <summary>A tap on this very object where the screen shows it (for names shared by several).</summary>
	internal static void TapOn(GameObject go)
	{
		// Aims at the collider's bounds centre when there is one, so the tap lands on what takes
		// it rather than on the pivot.
		Vector3 p = Player.CameraFor(go).WorldToScreenPoint(go.collider ? go.collider.bounds.center : go.transform.position);
		// Invariant culture keeps the decimal separator a dot, so it cannot be mistaken for the
		// comma between x and y.
		Player.Tap(p.x.ToString(CultureInfo.InvariantCulture) + "," + p.y.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>The first monster of the colour on the stage (not the boss), or null.</summary>
	internal static Monster FirstMonster(Monster.EMonsterType eType)
	{
		// Takes whatever All yields first, so with several of the colour on stage it may be any
		// one of them.
		foreach (Monster m in All<Monster>())
			if (!m.IsBoss && m.MonsterType == eType) return m;
		return null;
	}

	internal static MonsterBoss Boss()
	{
		List<MonsterBoss> l = All<MonsterBoss>();
		// Null before a boss has spawned, which Play.Until reads as not yet.
		return l.Count > 0 ? l[0] : null;
	}

	internal static Tower TowerOn(string place) { return TowerManager.instance.GetTowerByPlace(place); }

	internal static GameObject EndDialogButton(string name)
	{
		// Scoped to DialogEndGame because a button name such as ButtonReset also appears in the
		// pause menu; it throws if the dialog is absent.
		return GameObject.Find("DialogEndGame").transform.FindChild(name).gameObject;
	}

	/// <summary>Taps the first coin that can be picked up; false when none lies on the stage.</summary>
	internal static bool TapACoin()
	{
		// Coins without a collider are skipped, and at most one coin is tapped per call.
		foreach (Coin c in All<Coin>())
			if (c.collider) { TapOn(c.gameObject); return true; }
		return false;
	}
	#endregion

	[Fact]
	public void StageStartBringsThePanelTheStageTheIconsTheFadeTheCameraEntryAndTheFirstWave()
	{
		Player.Start("LoadingScreen", null);
		SecurePrefs.SetString("LoadingStageName", STAGE);
		// Each stage of loading is checked in turn: the GUI panel scene, then Level with the right
		// stage name, then the loading screen hidden.
		Assert.True(Play.UntilLoaded("GUIpanel", 1f));
		Assert.True(Play.Until(() => Level.instance, 1f));
		Assert.Equal(STAGE, Level.instance.StageName);

		Assert.True(Play.Until(() => GUILoadingScreen2.instance.ScreenState == GUILoadingScreen2.EScreenState.HIDE, 3f));
		Assert.Equal(Level.EGameState.MODE_NORMAL, Level.instance.StageState);
		// Panel prices are red 40 and blue 50, and the combined tower has no icon until it is
		// researched.
		Assert.Equal("40", Get<GUITowerButton>("Icon Tower Red")._TextPrice.text);
		Assert.Equal("50", Get<GUITowerButton>("Icon Tower Blue")._TextPrice.text);
		Assert.True(Shown("Icon Tower Red") && Shown("Icon Tower Blue"));
		Assert.Null(GameObject.Find("Icon Tower RedBlue"));

		// The camera flies in from afar; the first wave waits for it.
		Camera cam = Camera.main;
		// The camera starts at negative z, zoomed in below size 2, and settles at z 1.1 and size
		// 3.3; wave 0 activates only after this.
		Assert.True(cam.transform.position.z < 0f && cam.orthographicSize < 2f);
		Assert.False(WaveManager.instance.GetWave(0).IsActivated);
		Assert.True(Play.Until(() => WaveManager.instance.GetWave(0).IsActivated, 2.5f));
		Assert.Equal(1.1f, cam.transform.position.z, 3);
		Assert.Equal(3.3f, cam.orthographicSize, 3);
		Assert.True(Shown("TextWaves"));
		// Three waves, matching the play-button test, which starts waves 0 to 2.
		Assert.Equal("3", Text("TextWaves"));
	}

	[Fact]
	public void WavesWalkThePathAfterTheirCountdownTakeGemsCostLivesAndFollowToTheEnd()
	{
		Enter();
		// No monster after 5.5, but one within a further 1, which places the first spawn between
		// 5.5 and 6.5 after activation.
		Player.Wait(5.5f);
		Assert.Equal(0, MonsterManager.instance.NumMonsters);
		Assert.True(Play.Until(() => MonsterManager.instance.NumMonsters == 1, 1f));
		Monster first = FirstMonster(Monster.EMonsterType.MONSTER_RED);
		float fStartX = first.Position.x;
		Player.Wait(1f);
		Assert.True(first.SplinePos > 0f && first.Position.x > fStartX);

		// The monster takes one gem, so the pool of 10 holds 9; lives stay at 10 until it reaches
		// the end, then drop to 9 and the monster is gone.
		Assert.True(Play.Until(() => first.NumHoldingGems == 1, 15f));
		Assert.Equal(9, Pool.NumGemsInThePool);
		Assert.Equal(10, GameStatus.instance.CurrentLife);
		Assert.True(Play.Until(() => GameStatus.instance.CurrentLife == 9, 6f));
		Assert.True(Play.Until(() => !first, 1f));
		// Wave 1 is already activated by the time the first monster leaves.
		Assert.True(WaveManager.instance.GetWave(1).IsActivated);

		// Even with no towers the stage reaches END_GAME once every wave has been emitted.
		Assert.True(Play.Until(() => Level.instance.StageState == Level.EGameState.END_GAME, 40f));
		Assert.True(WaveManager.instance.IsAllWavesEmited());
	}

	[Fact]
	public void BuildingATowerPaysForItOnAFreePlaceOnlyAndNeedsTheMoney()
	{
		Enter();
		Player.Drag("Icon Tower Red", "TowerPlace4");
		Tower red = TowerOn("TowerPlace4");
		Assert.Equal(Tower.ETowerType.TOWER_RED, red.TowerType);
		Assert.Equal(Tower.ETowerState.TOWER_ACTIVE, red.TowerState);
		Assert.False(TowerPlaceManager.instance.GetTowerPlace("TowerPlace4").IsFree);
		// 100 - 40 = 60.
		Assert.Equal(60f, Money);

		// Ground is not a tower place, so nothing is built and nothing is paid.
		Player.Drag("Icon Tower Blue", "Ground");
		Assert.Single(All<Tower>());
		Assert.Equal(60f, Money);

		Player.Drag("Icon Tower Blue", "TowerPlace5");
		// 60 - 50 = 10, which is below red's 40, so its icon hides and dragging it builds nothing.
		Assert.Equal(10f, Money);
		Assert.False(Shown("Icon Tower Red"));
		Player.Drag("Icon Tower Red", "TowerPlace1");
		Assert.True(TowerPlaceManager.instance.GetTowerPlace("TowerPlace1").IsFree);
		Assert.Equal(2, TowerManager.instance.NumTowers);
		Assert.Equal(10f, Money);
	}

	[Fact]
	public void PanelShowsTheMoneyAsItEasesAndAStageWonPopsUpItsAchievement()
	{
		Enter();
		Assert.Equal("100", Text("TextMoney"));
		Player.Drag("Icon Tower Red", "TowerPlace4");
		// Right after paying, the text has not yet reached 60, because the shown money moves over
		// several frames.
		Assert.NotEqual("60", Text("TextMoney"));
		Assert.True(Play.Until(() => Text("TextMoney") == "60", 3f));
		// Coins are tapped on every check; the first kill's 10 brings the total to 70.
		Assert.True(Play.Until(() => { TapACoin(); return Text("TextMoney") == "70"; }, 25f));

		// Won with one kind of tower.
		Assert.True(Play.Until(() => { TapACoin(); return MenuTests.ShownAchievement() == "JD_E01"; }, 90f));
		Assert.True(Shown("BackgroundWon"));
		// The popup text is found under an object named after the achievement itself.
		Assert.Equal("Achievement unlocked: JD_E01", Text("JD_E01"));
	}

	[Fact]
	public void TowerHitsAMonsterWhoseCoinATapCollectsAndCoinsLeftLyingFadeAway()
	{
		Enter();
		Player.Drag("Icon Tower Red", "TowerPlace4");
		Monster first = null;
		Assert.True(Play.Until(() => first = FirstMonster(Monster.EMonsterType.MONSTER_RED), 8f));
		// A hit shows as DestArmor dropping below Armor.
		Assert.True(Play.Until(() => first.DestArmor < first.Armor, 10f));
		Assert.True(Play.Until(() => !first, 3f));
		Assert.True(Play.Until(() => All<Coin>().Count == 1, 1f));
		Coin coin = All<Coin>()[0];
		// The kill pays its 10 as a coin, not straight into the money.
		Assert.Equal(10f, coin.Money);

		Player.Wait(1f);
		Assert.True(TapACoin());
		// 60 + 10 = 70 once the tapped coin is collected, and the coin object is then destroyed.
		Assert.True(Play.Until(() => Money == 70f, 1f));
		Assert.True(Play.Until(() => !coin, 2f));

		// The next ones are left where they fell.
		Assert.True(Play.Until(() => All<Coin>().Count > 0, 5f));
		Coin left = All<Coin>()[0];
		// An untapped coin vanishes on its own within 15 and its money is never added, so money
		// stays 70.
		Assert.True(Play.Until(() => !left, 15f));
		Assert.Equal(70f, Money);
	}

	[Fact]
	public void TowerMenuShowsThePricesUpgradesForItsTimeAndSellsForCoins()
	{
		Enter();
		Player.Drag("Icon Tower Red", "TowerPlace4");
		Tower red = TowerOn("TowerPlace4");
		TapOn(red.gameObject);
		Player.Wait(0.5f);
		Assert.True(Shown("TextUpgradePrice") && Shown("TextSellPrice"));
		// Before the upgrade, both the upgrade price and the sell price are 30.
		Assert.Equal("30", Text("TextUpgradePrice"));
		Assert.Equal("30", Text("TextSellPrice"));

		Player.Tap("ButtonUpgrade");
		// 60 - 30 = 30, paid at the moment of the tap.
		Assert.Equal(30f, Money);
		Assert.True(red.IsUpgrading);
		// Still upgrading at 2.5 and done by 3.5, after which the range is 1.8.
		Player.Wait(2.5f);
		Assert.True(red.IsUpgrading);
		Assert.True(Play.Until(() => !red.IsUpgrading, 1f));
		Assert.Equal(1.8f, red.Range);

		TapOn(red.gameObject);
		Player.Wait(0.5f);
		Assert.Equal("40", Text("TextUpgradePrice"));
		// After the upgrade, the next upgrade costs 40 and the tower sells for 50.
		Assert.Equal("50", Text("TextSellPrice"));
		Player.Tap("ButtonSell");
		// Selling destroys the tower in the same tap and frees its place.
		Assert.False(red);
		Assert.True(TowerPlaceManager.instance.GetTowerPlace("TowerPlace4").IsFree);
		Assert.Equal(0, TowerManager.instance.NumTowers);
		float fCoins = 0f;
		foreach (Coin c in All<Coin>()) fCoins += c.Money;
		// The sale is paid as coins totalling 50 lying on the stage, so money stays 30 until they
		// are tapped.
		Assert.Equal(50f, fCoins);
		Assert.Equal(30f, Money);
	}

	[Fact]
	public void TowerRangeLetGoWhileFadingInFadesOutFromWhereItGot()
	{
		Enter();
		Player.Drag("Icon Tower Red", "TowerPlace4");
		Tower red = TowerOn("TowerPlace4");
		Renderer range = red.transform.FindChild("Range").renderer;
		// The range shows when the tower is built and hides by itself within 3; the test begins
		// from hidden.
		Assert.True(Play.Until(() => !range.enabled, 3f));

		// The tap elsewhere lands with the range two-thirds faded in.
		TapOn(red.gameObject);
		// Exactly one frame passes, so the fade-in is caught partway rather than complete.
		Player.Frame();
		Player.Tap("Ground");
		Assert.InRange(range.material.color.a, 0.55f, 0.65f);
		// It then fades out from that alpha and hides within 1.
		Assert.True(Play.Until(() => !range.enabled, 1f));
	}

	[Fact]
	public void BrainTowerResearchUnlocksTheNewTowersIcon()
	{
		Enter();
		Player.Tap("TowerBrain");
		Player.Wait(0.5f);
		Player.Tap("Research Tower RedBlue");
		Assert.True(TowerBrain.instance.IsResearching);
		Player.Wait(4.5f);
		// Research takes longer than 4.5 and less than 5.5, and the unlocked icon shows a price of
		// 120.
		Assert.Null(GameObject.Find("Icon Tower RedBlue"));
		Assert.True(Play.Until(() => GameObject.Find("Icon Tower RedBlue") && Get<GUITowerButton>("Icon Tower RedBlue")._TextPrice.text == "120", 1f));
		Assert.False(TowerBrain.instance.IsResearching);
	}

	[Fact]
	public void LaterTowersAreResearchedWhereTheStageHasThemAndTwinTowersBuiltSideBySideLink()
	{
		// Stage5.1 is used because its brain tower offers all seven research kinds checked below.
		Enter("Stage5.1");
		Player.Tap("TowerBrain");
		Player.Wait(0.5f);
		foreach (string kind in new[] { "RedBlue", "Slow", "Tesla", "Laser", "Twin", "General", "Drop Coins" })
			Assert.True(Shown("Research Tower " + kind));
		Player.Tap("Research Tower Twin");
		Assert.True(Play.Until(() => GameObject.Find("Icon Tower Twin"), 6f));

		Player.Drag("Icon Tower Twin", "TowerPlace4");
		// A lone twin is not connected; building the second on TowerPlace5 links both.
		Assert.False(TowerOn("TowerPlace4").IsTwinConnected);
		Player.Drag("Icon Tower Twin", "TowerPlace5");
		Assert.True(TowerOn("TowerPlace4").IsTwinConnected && TowerOn("TowerPlace5").IsTwinConnected);
		// Linking the twins stores 1 under JD_M03.
		Assert.Equal(1, SecurePrefs.GetInt("JD_M03", 0));
	}

	[Fact]
	public void GemCarrierKilledDropsItsGemAndATapReturnsItToThePool()
	{
		Enter();
		// On TowerPlace6, past the pool, the monster has taken its gem before the tower kills it.
		Player.Drag("Icon Tower Red", "TowerPlace6");
		Monster carrier = null;
		Assert.True(Play.Until(() => carrier = FirstMonster(Monster.EMonsterType.MONSTER_RED), 8f));
		Assert.True(Play.Until(() => carrier.NumHoldingGems == 1, 15f));
		// The gem is a child of the carrier, so the reference is taken before the carrier is
		// destroyed.
		Gem gem = carrier.GetComponentInChildren<Gem>();
		Assert.True(Play.Until(() => !carrier, 5f));
		// Dropped on death, the gem is FREE and drawn, and no life has been lost.
		Assert.Equal(Gem.EGemState.FREE, gem.GemState);
		Assert.True(gem.renderer.enabled);

		TapOn(gem.gameObject);
		// Tapped, it returns to the pool within 1.5, and lives stay at 10.
		Assert.True(Play.Until(() => gem.GemState == Gem.EGemState.IN_THE_POOL, 1.5f));
		Assert.Equal(10, GameStatus.instance.CurrentLife);
	}

	[Fact]
	public void BossEatsGemsFromThePoolAndDropsThemWhenKilled()
	{
		Enter();
		// A red tower past the pool, upgraded, kills the boss once it has eaten.
		Player.Drag("Icon Tower Red", "TowerPlace6");
		TapOn(TowerOn("TowerPlace6").gameObject);
		Player.Wait(0.5f);
		// 100 - 40 - 30 leaves 30.
		Player.Tap("ButtonUpgrade");
		MonsterBoss boss = null;
		Assert.True(Play.Until(() => boss = Boss(), 30f));
		Assert.True(Play.Until(() => boss.NumHoldingGems > 0, 25f));
		// The boss empties the pool, holding at least 2 gems by then.
		Assert.True(Play.Until(() => Pool.NumGemsInThePool == 0, 12f));
		Assert.True(boss.NumHoldingGems >= 2);
		// The gems are gathered while they are still its children, since after its death this list
		// is the only way to reach them.
		List<Gem> eaten = new List<Gem>(boss.GetComponentsInChildren<Gem>());
		Assert.True(Play.Until(() => !boss, 15f));

		Player.Wait(0.5f);
		foreach (Gem g in eaten)
			Assert.True(g.renderer.enabled);
		TapOn(eaten[0].gameObject);
		// A tap sets FLY_TO_POOL at once, before any further frame.
		Assert.Equal(Gem.EGemState.FLY_TO_POOL, eaten[0].GemState);
	}

	[Fact]
	public void PlayButtonStartsTheNextWaveEarlyAndIsLockedWhileOneEmitsAndAfterTheLast()
	{
		Enter();
		Assert.True(Shown("ButtonPlay"));
		Player.Tap("ButtonPlay");
		// Play starts wave 0 emitting immediately with its first monster out, earns time points
		// and hides the button.
		Assert.True(WaveManager.instance.GetWave(0).HasStartedEmitting);
		Assert.Equal(1, MonsterManager.instance.NumMonsters);
		Assert.True(GameStatus.instance.TimePoints > 0);
		Assert.False(Shown("ButtonPlay"));

		// Waves 1 and 2 each bring the button back once activated and are started early the same
		// way.
		for (int nWave = 1; nWave < 3; nWave++)
		{
			Assert.True(Play.Until(() => WaveManager.instance.GetWave(nWave).IsActivated, 5f));
			Assert.True(Shown("ButtonPlay"));
			Player.Tap("ButtonPlay");
			Assert.True(WaveManager.instance.GetWave(nWave).HasStartedEmitting);
		}
		Assert.True(WaveManager.instance.IsAllWavesEmited());
		Player.Wait(1f);
		// After the last wave the button stays hidden.
		Assert.False(Shown("ButtonPlay"));
	}

	[Fact]
	public void PauseMenuResumesRestartsQuitsAndSwitchesTheMusic()
	{
		Enter();
		Player.Drag("Icon Tower Red", "TowerPlace4");
		Player.Tap("ButtonPause");
		Player.Wait(0.5f);
		Assert.Equal(Level.EGameState.PAUSE, Level.instance.StageState);
		Assert.True(GUICamera.instance.IsPauseMenuVisible());
		float fCountdown = WaveManager.instance.GetWave(0).EnteringTimeToReachEndPath;
		Player.Wait(1f);
		// The wave countdown does not move while the game is paused.
		Assert.Equal(fCountdown, WaveManager.instance.GetWave(0).EnteringTimeToReachEndPath);
		Player.Tap("ButtonResume");
		Player.Wait(0.5f);
		Assert.Equal(Level.EGameState.MODE_NORMAL, Level.instance.StageState);
		Assert.False(GUICamera.instance.IsPauseMenuVisible());

		// Escape opens the same pause menu.
		Player.Key(KeyCode.Escape);
		Player.Wait(0.5f);
		Assert.True(GUICamera.instance.IsPauseMenuVisible());
		AudioSource music = Get<AudioSource>("MusicManager");
		Player.Tap("ButtonMusic");
		// Music toggles between the Ambient clip and the stage's own clip, Music followed by the
		// stage name.
		Assert.True(Play.Until(() => music.clip.name == "Ambient" && music.isPlaying, 2.5f));
		Player.Tap("ButtonMusic");
		Assert.True(Play.Until(() => music.clip.name == "Music " + STAGE && music.isPlaying, 2.5f));

		Player.Tap("ButtonReset");
		Player.Wait(0.5f);
		Assert.True(Shown("TextRestart"));
		fCountdown = WaveManager.instance.GetWave(0).EnteringTimeToReachEndPath;
		Player.Tap("YES");
		Player.Wait(0.5f);
		Assert.Equal(Level.EGameState.MODE_NORMAL, Level.instance.StageState);
		Assert.False(GUICamera.instance.IsPauseMenuVisible());
		Assert.Equal(100f, Money);
		Assert.Equal(0, TowerManager.instance.NumTowers);
		Assert.True(TowerPlaceManager.instance.GetTowerPlace("TowerPlace4").IsFree);
		// A restart resets money to 100, removes the tower and sets the countdown back above its
		// value before the restart.
		Assert.True(WaveManager.instance.GetWave(0).EnteringTimeToReachEndPath > fCountdown);

		Player.Tap("ButtonPause");
		Player.Wait(0.5f);
		Player.Tap("ButtonQuit");
		Player.Wait(0.5f);
		Assert.True(Shown("TextQuit"));
		Player.Tap("YES");
		// Confirming quit loads the Planeta scene.
		Assert.True(Play.UntilLoaded("Planeta", 4f));
	}

	[Fact]
	public void EndOfStageLostThenPlayedAgainAndWonCountsUpTheSummaryStoresTheScoreAndGoesOn()
	{
		Enter();
		Assert.True(Play.Until(() => GUICamera.instance.IsEndGameMenuVisible(), 60f));
		// Without towers lives fall to 0, and a lost stage stores no State key.
		Assert.Equal(0, GameStatus.instance.CurrentLife);
		Assert.True(Shown("BackgroundLost"));
		Assert.Null(GameObject.Find("BackgroundWon"));
		Assert.False(SecurePrefs.HasKey(STAGE + "State"));
		Player.Wait(1f);
		TapOn(EndDialogButton("ButtonReset"));
		Assert.True(Play.Until(() => WaveManager.instance.GetWave(0).IsActivated, 1f));
		Assert.False(GUICamera.instance.IsEndGameMenuVisible());
		Assert.Equal(10, GameStatus.instance.CurrentLife);
		Assert.Equal(100f, Money);
		// Reset restores lives to 10, money to 100 and all 10 gems.
		Assert.Equal(10, Pool.NumGemsInThePool);

		// Played again: a red and a blue tower in the middle, a second red one from the coins.
		Player.Drag("Icon Tower Red", "TowerPlace4");
		Player.Drag("Icon Tower Blue", "TowerPlace5");
		bool bThird = false;
		// At most 120 rounds of 0.5 with a coin tap in each; 100 - 40 - 50 leaves 10, so the third
		// tower waits for 30 more from coins.
		for (int i = 0; i < 120 && Level.instance.StageState != Level.EGameState.END_GAME; i++)
		{
			TapACoin();
			if (!bThird && Money >= 40f) { Player.Drag("Icon Tower Red", "TowerPlace3"); bThird = true; }
			Player.Wait(0.5f);
		}
		Assert.Equal(Level.EGameState.END_GAME, Level.instance.StageState);
		// Won without losing a life, so the stage is marked perfect.
		Assert.Equal(10, GameStatus.instance.CurrentLife);

		Assert.True(Play.Until(() => GUICamera.instance.IsEndGameMenuVisible(), 5f));
		TextMesh points = Get<TextMesh>("TextPoints");
		List<string> seen = new List<string>();
		// Each frame's points text is kept until the hi score shows, so the count-up can be
		// checked afterwards.
		Assert.True(Play.Until(() => { seen.Add(points.text); return Shown("TextHiScore"); }, 15f));
		GameStatus status = GameStatus.instance;
		// The lines appear one by one, each counting up, so a snapshot with exactly one newline
		// holds the time line plus monster points partway, above 0 and below their final value.
		Assert.Contains(seen, s => s.Split('\n').Length == 2 && int.Parse(s.Split('\n')[1]) > 0 && int.Parse(s.Split('\n')[1]) < status.MonstersPoints);
		// Final layout: time, monsters, gems, then towers plus coins summed on the fourth line,
		// each line ending in a newline.
		Assert.Equal(status.TimePoints + "\n" + status.MonstersPoints + "\n" + status.GemsPoints + "\n" + (status.TowersPoints + status.CoinsPoints) + "\n", points.text);
		Assert.Equal(status.TotalPoints.ToString(), Text("TextTotalPoints"));
		Assert.Equal(status.TotalPoints.ToString(), Text("TextHiScore"));
		Assert.True(Shown("NewHiScore") && Shown("BackgroundWon") && Shown("PerfectIcon"));
		// A first win stores the total as hi score, along with the perfect state, the
		// just-finished flag and the 10 gems kept.
		Assert.Equal(status.TotalPoints, SecurePrefs.GetInt(STAGE + "HiScore", 0));
		Assert.Equal((int)PlanetStageIcon.EStageStatus.STAGE_STATE_PERFECT, SecurePrefs.GetInt(STAGE + "State", 0));
		Assert.Equal(1, SecurePrefs.GetInt(STAGE + "StageJustFinished", 0));
		Assert.Equal(10, SecurePrefs.GetInt(STAGE + "GemHiScore", 0));
		Assert.Equal(10, SecurePrefs.GetInt("JustUnlockedGems", 0));

		TapOn(EndDialogButton("ButtonNext"));
		// Next leads to the Progress scene.
		Assert.True(Play.UntilLoaded("Progress", 4f));
	}
}
