/*
 * Pins down the in-stage rules using StageTests.Enter and its helpers. It covers wave timing and
 * holding, gems taken from the pool and lives lost, the boss's eating rhythm, coin splitting and
 * payment, and the logic step under speed-up. It also covers refused placements and upgrades,
 * colour-matched hits, the later towers, the brain's research and the end-of-stage Next button.
 * All progress is by whole frames, so times are checked against FRAME with a margin of a few
 * frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the stage's jobs rest on, in the same stage as StageTests. A few place a wave, a gem
/// or coins in a state through the game's own public members, as the tutorials and power-ups do.
/// Rules whose path a job test already takes are left to it: a tower dropped on a free place or
/// elsewhere (BuildingATowerPaysForItOnAFreePlaceOnlyAndNeedsTheMoney), an upgrade paid and done
/// after its time and a sale freeing the place for coins
/// (TowerMenuShowsThePricesUpgradesForItsTimeAndSellsForCoins), a research unlocking its tower
/// (BrainTowerResearchUnlocksTheNewTowersIcon).
/// </summary>
public class StageRulesTests
{
	/// <summary>
	/// One simulated frame; the tolerances below are multiples of it.
	/// </summary>
	const float FRAME = Player.FRAME;

	static Wave Wave(int n) { return WaveManager.instance.GetWave(n); }

	[Fact]
	public void WavesActivateOneAfterAnotherAndLetOutTheirMonstersInOrder()
	{
		StageTests.Enter();
		// Wave 0 counts as activated at entry, while the other waves are stamped on the first
		// frame they report IsActivated.
		float[] activated = { Time.time, 0f, 0f };
		List<Monster> spawned = new List<Monster>();
		List<float> times = new List<float>();
		Assert.True(Play.Until(() =>
		{
			// Each new monster is stamped with the time of the frame on which it first appears.
			foreach (Monster m in StageTests.All<Monster>())
				if (!spawned.Contains(m)) { spawned.Add(m); times.Add(Time.time); }
			for (int i = 1; i < 3; i++)
				if (activated[i] == 0f && Wave(i).IsActivated) activated[i] = Time.time;
			return WaveManager.instance.IsAllWavesEmited();
		}, 40f));

		// Three red ones 2 s apart after 6 s, three blue ones after 5 s, then the boss after 5 s;
		// each wave is activated as the one before lets out its last monster.
		Assert.Equal(7, spawned.Count);
		float[] after = { 6f, 8f, 10f, 5f, 7f, 9f, 5f };
		for (int i = 0; i < spawned.Count; i++)
		{
			// Indices 0 to 2 are wave 0, 3 to 5 wave 1, and 6 is wave 2's boss. For example,
			// monster 4 is blue and due 7 s after wave 1 activates, within three frames.
			int nWave = i < 3 ? 0 : i < 6 ? 1 : 2;
			Assert.Equal(nWave, spawned[i].WaveID);
			Assert.Equal(i == 6, spawned[i].IsBoss);
			Assert.Equal(i >= 3 && i < 6 ? Monster.EMonsterType.MONSTER_BLUE : Monster.EMonsterType.MONSTER_RED, spawned[i].MonsterType);
			Assert.InRange(times[i] - activated[nWave], after[i] - 3 * FRAME, after[i] + 3 * FRAME);
		}
		// Wave 1 must activate within a frame of monster 2 appearing, and wave 2 within a frame of
		// monster 5.
		Assert.InRange(activated[1] - times[2], -FRAME, FRAME);
		Assert.InRange(activated[2] - times[5], -FRAME, FRAME);
	}

	[Fact]
	public void AHeldWaveNeitherCountsDownNorLetsOutMonstersUntilLetGo()
	{
		StageTests.Enter();
		// Holding wave 0 freezes its countdown at the value one frame in; 8 s later it is
		// unchanged and no monster is out.
		WaveManager.instance.WaitEmitingMonsters(0, true);
		Player.Frame();
		float fCountdown = Wave(0).EnteringTimeToReachEndPath;
		Player.Wait(8f);
		Assert.Equal(fCountdown, Wave(0).EnteringTimeToReachEndPath);
		Assert.Equal(0, MonsterManager.instance.NumMonsters);

		WaveManager.instance.WaitEmitingMonsters(0, false);
		// Once released, the first monster must come within the frozen countdown plus 0.2 s.
		Assert.True(Play.Until(() => MonsterManager.instance.NumMonsters == 1, fCountdown + 0.2f));
		// Held while letting out, the 2 s to the next monster stand still too.
		WaveManager.instance.WaitEmitingMonsters(0, true);
		Player.Wait(3f);
		Assert.Equal(1, MonsterManager.instance.NumMonsters);
		WaveManager.instance.WaitEmitingMonsters(0, false);
		// After 3 s held and 1.7 s free, the second monster is not out yet, but it must come
		// within 0.5 s more. The gap is about 2 s of free time, and the held time does not count.
		Player.Wait(1.7f);
		Assert.Equal(1, MonsterManager.instance.NumMonsters);
		Assert.True(Play.Until(() => MonsterManager.instance.NumMonsters == 2, 0.5f));
	}

	[Fact]
	public void MonstersTakeOneGemEachFromThePoolAndCostOneLifePerGemAtTheEnd()
	{
		StageTests.Enter();
		GemsPool pool = StageTests.Pool;
		// Two gems are left in the pool for the three red monsters.
		List<GameObject> aside = new List<GameObject>();
		for (int i = 0; i < 8; i++) aside.Add(pool.TakeGem());
		List<Monster> reds = new List<Monster>();
		List<int> held = new List<int>();
		// Tracks each wave-0 monster by reference with the most gems it ever held, until all three
		// are destroyed and convert to false.
		Assert.True(Play.Until(() =>
		{
			foreach (Monster m in StageTests.All<Monster>())
				if (m.WaveID == 0 && !reds.Exists(r => ReferenceEquals(r, m))) { reds.Add(m); held.Add(0); }
			for (int i = 0; i < reds.Count; i++)
				if (reds[i]) held[i] = Mathf.Max(held[i], reds[i].NumHoldingGems);
			return reds.Count == 3 && reds.TrueForAll(r => !r);
		}, 30f));
		// The first two reds take one gem each and the third finds none. Both gems are carried
		// off, leaving life at 8.
		Assert.Equal(new[] { 1, 1, 0 }, held);
		Assert.Equal(0, pool.NumGemsInThePool);
		Assert.Equal(8, GameStatus.instance.CurrentLife);

		// The blue ones find the pool empty; three gems are back in it when the boss comes.
		Assert.True(Play.Until(() => MonsterManager.instance.NumMonsters == 1 && StageTests.Boss(), 25f));
		Assert.Equal(8, GameStatus.instance.CurrentLife);
		// Returning three of the set-aside gems lets the boss collect all three. When it reaches
		// the end, life drops from 8 to 5.
		for (int i = 0; i < 3; i++) pool.AddGem(aside[i]);
		MonsterBoss boss = StageTests.Boss();
		Assert.True(Play.Until(() => boss.NumHoldingGems == 3, 20f));
		Assert.True(Play.Until(() => GameStatus.instance.CurrentLife != 8, 15f));
		Assert.Equal(5, GameStatus.instance.CurrentLife);
	}

	[Fact]
	public void TheBossEatsTheGemsOneAtATimeWithItsPauseBetween()
	{
		StageTests.Enter();
		MonsterBoss boss = null;
		// The assignment inside the lambda both stores the boss and serves as the condition,
		// through the object-to-bool conversion.
		Assert.True(Play.Until(() => boss = StageTests.Boss(), 30f));
		Assert.True(Play.Until(() => boss.NumHoldingGems == 1, 25f));
		for (int n = 1; n < 3; n++)
		{
			Assert.True(StageTests.Pool.NumGemsInThePool > 0);
			// Just before each TimeBtwEating elapses, the count is unchanged, and within four
			// frames it rises by one. The pool must still hold gems each time.
			Player.Wait(boss.TimeBtwEating - 2 * FRAME);
			Assert.Equal(n, boss.NumHoldingGems);
			Assert.True(Play.Until(() => boss.NumHoldingGems == n + 1, 4 * FRAME));
		}
	}

	[Fact]
	public void CoinsMadeHoldTheMoneyGivenUpToTheLeastCoinAndPayItWhenTapped()
	{
		StageTests.Enter();
		// CreateCoins returns the money it put into coins: all of 235 and 210, but none of 5. The
		// six coins sum to 445, which is 235 plus 210.
		Assert.Equal(235f, CoinsManager.instance.CreateCoins(new Vector3(0f, 0f, 1.5f), Vector3.right, 235f));
		Assert.Equal(210f, CoinsManager.instance.CreateCoins(new Vector3(0f, 0f, 1.5f), Vector3.right, 210f));
		Assert.Equal(0f, CoinsManager.instance.CreateCoins(new Vector3(0f, 0f, 1.5f), Vector3.right, 5f));
		List<float> values = new List<float>();
		foreach (Coin c in StageTests.All<Coin>()) values.Add(c.Money);
		values.Sort();
		Assert.Equal(new[] { 10f, 35f, 100f, 100f, 100f, 100f }, values);

		Player.Wait(1.1f);
		// TapACoin is tried up to six times, stopping at the first failure, and all the coins'
		// money must then be paid within a second.
		for (int i = 0; i < 6 && StageTests.TapACoin(); i++) { }
		Assert.True(Play.Until(() => StageTests.Money == 545f, 1f));
	}

	[Fact]
	public void ASpeedUpScalesTheLogicStepFromTheNextFrame()
	{
		StageTests.Enter();
		try
		{
			// After speedUp is set, a full frame passes before the step is checked, since the new
			// step applies from the next frame. The countdown then drops by two frames' worth per
			// frame.
			Player.Frame();
			Assert.Equal(FRAME, LogicManager.deltaTime, 5);
			LogicManager.speedUp = 2;
			Player.Frame();
			Player.Frame();
			Assert.Equal(2f * FRAME, LogicManager.deltaTime, 5);
			float fCountdown = Wave(0).EnteringTimeToReachEndPath;
			Player.Frame();
			Assert.Equal(fCountdown - 2f * FRAME, Wave(0).EnteringTimeToReachEndPath, 4);
		}
		finally
		{
			// speedUp is static, so it is reset even on failure to keep later tests at normal
			// speed.
			LogicManager.speedUp = 1;
		}
	}

	[Fact]
	public void ATowerDroppedOnATakenPlaceIsNeitherPaidNorRegistered()
	{
		StageTests.Enter();
		// The second drop onto TowerPlace4 must change neither the money, 60 after the red tower
		// alone, nor the tower count, and the red tower stays.
		Player.Drag("Icon Tower Red", "TowerPlace4");
		Player.Drag("Icon Tower Blue", "TowerPlace4");
		Assert.Equal(60f, StageTests.Money);
		Assert.Single(StageTests.All<Tower>());
		Assert.Equal(1, TowerManager.instance.NumTowers);
		Assert.Equal(Tower.ETowerType.TOWER_RED, StageTests.TowerOn("TowerPlace4").TowerType);
	}

	[Fact]
	public void AnUpgradeTheMoneyDoesNotCoverIsNotBought()
	{
		StageTests.Enter();
		Player.Drag("Icon Tower Red", "TowerPlace4");
		Player.Drag("Icon Tower Blue", "TowerPlace5");
		Tower red = StageTests.TowerOn("TowerPlace4");
		StageTests.TapOn(red.gameObject);
		Player.Wait(0.5f);
		// The upgrade costs 30 while 10 money is left, so the button is hidden and a tap where it
		// would be buys nothing.
		Assert.Equal("30", StageTests.Text("TextUpgradePrice"));
		Assert.False(StageTests.Shown("ButtonUpgrade"));
		Player.Tap("ButtonUpgrade");
		Assert.Equal(10f, StageTests.Money);
		Assert.False(red.IsUpgrading);
	}

	[Fact]
	public void ATowerHitsOnlyMonstersOfItsColour()
	{
		StageTests.Enter();
		Player.Drag("Icon Tower Red", "TowerPlace4");
		List<Monster> blues = new List<Monster>();
		bool bRedHit = false;
		float fBlueDamage = 0f;
		// Red monsters must lose armour to the red tower, and blue ones must take no damage until
		// all three blues are gone.
		Assert.True(Play.Until(() =>
		{
			foreach (Monster m in StageTests.All<Monster>())
			{
				if (m.MonsterType == Monster.EMonsterType.MONSTER_RED)
					bRedHit |= m.DestArmor < m.Armor;
				else
				{
					if (!blues.Contains(m)) blues.Add(m);
					fBlueDamage = Mathf.Max(fBlueDamage, m.Armor - m.DestArmor);
				}
			}
			return blues.Count == 3 && blues.TrueForAll(b => !b);
		}, 45f));
		Assert.True(bRedHit);
		Assert.Equal(0f, fBlueDamage);
	}

	static Tower Build(string tower, string place)
	{
		// Places a tower through TowerManager rather than by dragging an icon, and asserts that
		// the placement succeeded.
		Assert.True(TowerManager.instance.PlaceTowerOnPlace(Level.instance.GetTowerPrefab(tower), TowerPlaceManager.instance.GetTowerPlace(place)));
		return StageTests.TowerOn(place);
	}

	[Fact]
	public void TheLaterTowersSlowStrikeBeamDropCoinsAndMeetTowersEachInTheirOwnWay()
	{
		StageTests.Enter();
		GameStatus.instance.AddMoney(400f);
		Monster first = null;
		// First measures how far the red monster moves freely in 0.3 s. With the slow tower built,
		// it must lose armour and cover under 60% of that distance.
		Assert.True(Play.Until(() => (first = StageTests.FirstMonster(Monster.EMonsterType.MONSTER_RED)) && first.SplinePos > 0.03f, 10f));
		float fPos = first.SplinePos;
		Player.Wait(0.3f);
		float fFree = first.SplinePos - fPos;
		Tower slow = Build("Tower Slow", "TowerPlace1");
		Player.Wait(0.1f);
		Assert.True(first.DestArmor < first.Armor);
		fPos = first.SplinePos;
		Player.Wait(0.3f);
		Assert.True(first.SplinePos - fPos < 0.6f * fFree);
		slow.SellTower();

		// The drop-coins tower's icon is hidden while the tower stands.
		GUICamera.instance.UnlockTower(Level.instance.GetTowerPrefab("Tower Drop Coins"));
		Assert.NotNull(GameObject.Find("Icon Tower Drop Coins"));
		// Tesla, Laser and Drop Coins are built together. The drop-coins tower must drop a 10 coin
		// within 1 unit of itself.
		Tower tesla = Build("Tower Tesla", "TowerPlace2"), laser = Build("Tower Laser", "TowerPlace3"), coins = Build("Tower Drop Coins", "TowerPlace5");
		Player.Wait(0.5f);
		Assert.Null(GameObject.Find("Icon Tower Drop Coins"));
		Assert.Contains(StageTests.All<Coin>(), c => c.Money == 10f && (c.transform.position - coins.transform.position).magnitude < 1f);
		Build("Tower General", "TowerPlace4");
		// The last EvMetGeneral line in the engine log must read 2.
		Assert.Equal("EvMetGeneral = 2", Engine.Log.FindLast(l => l.StartsWith("EvMetGeneral")));
		Assert.True(Play.Until(() => tesla.NumKills > 0 && laser.NumKills > 0, 30f));

		// Selling the drop-coins tower must bring its icon back within a second.
		coins.SellTower();
		Assert.True(Play.Until(() => GameObject.Find("Icon Tower Drop Coins"), 1f));
	}

	[Fact]
	public void TheBrainThinksOfOneTowerAtATimeAndARestartTakesTheInventionBack()
	{
		StageTests.Enter();
		// A research is chosen from the brain's menu, and tapping the brain again while it works
		// leaves the menu closed. The RedBlue icon must appear within 5 s.
		Player.Tap("TowerBrain");
		Player.Wait(0.5f);
		Player.Tap("Research Tower RedBlue");
		Player.Wait(0.5f);
		Player.Tap("TowerBrain");
		Assert.False(GUIMenuTowerBrain.instance.IsVisible);
		Assert.True(Play.Until(() => GameObject.Find("Icon Tower RedBlue"), 5f));

		Player.Tap("ButtonPause");
		Player.Wait(0.5f);
		// A restart through pause, reset and YES removes the invented icon, keeps the basic one,
		// and lets the brain's menu open again.
		Player.Tap("ButtonReset");
		Player.Wait(0.5f);
		Player.Tap("YES");
		Player.Wait(0.5f);
		Assert.Null(GameObject.Find("Icon Tower RedBlue"));
		Assert.NotNull(GameObject.Find("Icon Tower Red"));
		Player.Tap("TowerBrain");
		Assert.True(GUIMenuTowerBrain.instance.IsVisible);
	}

	[Fact]
	public void NextAfterAStageThatUnlockedNoGemsGoesToThePlanetMap()
	{
		StageTests.Enter();
		// Left alone, the stage is lost with no life left. Next then goes to the planet map.
		Assert.True(Play.Until(() => GUICamera.instance.IsEndGameMenuVisible(), 60f));
		Assert.Equal(0, GameStatus.instance.CurrentLife);
		Player.Wait(1f);
		StageTests.TapOn(StageTests.EndDialogButton("ButtonNext"));
		Assert.True(Play.UntilLoaded("Planeta", 4f));
	}
}
