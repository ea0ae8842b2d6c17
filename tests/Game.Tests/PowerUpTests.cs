using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// Power-ups played as a player plays them: towers kill the monsters that carry pickups, taps catch
/// the pickups, and a pickup's button dragged onto the field and let go there uses it. A stage's
/// monsters carry the power-ups met up to it: Stage2.1 an earthquake (first wave) and a money rain
/// (second wave); Stage2.3 a meteor shower, an upgrade of all towers and an earthquake; Stage4.1 a
/// slow cloud, a tornado and a meteor shower; Stage6.1 a storm cloud, a monster crasher and a slow
/// cloud.
/// </summary>
public class PowerUpTests : System.IDisposable
{
	// Monsters killed during the test; red towers never kill the blue monsters of the second wave.
	readonly List<Monster> m_Killed = new List<Monster>();
	readonly List<PowerUpStage.EPowerUp> m_Caught = new List<PowerUpStage.EPowerUp>();
	public PowerUpTests()
	{
		GameStatus.EventMonsterKilled += Killed;
		PowerUpManager.EventPowerUpCatched += Caught;
	}
	public void Dispose()
	{
		GameStatus.EventMonsterKilled -= Killed;
		PowerUpManager.EventPowerUpCatched -= Caught;
	}
	void Killed(Monster m) { m_Killed.Add(m); }
	void Caught(PowerUpStage.EPowerUp e) { m_Caught.Add(e); }

	int SecondWaveKilled { get { return m_Killed.FindAll(m => m.WaveID == 1).Count; } }

	#region helpers
	/// <summary>The stage started, played until the camera's entry has ended and taps are taken.</summary>
	internal static void Enter(string stage)
	{
		Player.Start(stage, null);
		Assert.True(Play.Until(() => Level.instance && Level.instance.StageState == Level.EGameState.MODE_NORMAL, 5f));
		Player.Wait(2.5f);
	}

	internal static List<T> All<T>() where T : Component
	{
		List<T> l = new List<T>();
		foreach (Object o in Object.FindObjectsOfType(typeof(T))) l.Add((T)o);
		return l;
	}

	/// <summary>The screen point where the main camera shows a point of the stage.</summary>
	internal static string At(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return p.x.ToString(CultureInfo.InvariantCulture) + "," + p.y.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>Pickups lying on the stage that a tap takes.</summary>
	static List<PowerUpStage> Lying()
	{
		return All<PowerUpStage>().FindAll(p => p.collider);
	}

	/// <summary>Taps the pickups of these kinds as they lie until they have reached the pool;
	/// pickups of other kinds are left lying.</summary>
	void Catch(float seconds, params PowerUpStage.EPowerUp[] kinds)
	{
		Assert.True(Play.Until(() =>
		{
			foreach (PowerUpStage p in Lying())
				if (System.Array.IndexOf(kinds, p.PowerUpType) >= 0)
					Player.Tap(At(p.collider.bounds.center));
			return System.Array.TrueForAll(kinds, k => m_Caught.Contains(k));
		}, seconds));
	}

	/// <summary>Two red towers by the start of the path: the first wave's monsters die early.</summary>
	static void RedTowersAtTheStart()
	{
		Player.Drag("Icon Tower Red", "TowerPlace1");
		Player.Drag("Icon Tower Red", "TowerPlace3");
	}

	static GUIButtonPowerUp[] Buttons { get { return PowerUpManager.singleton._PowerUpSlots; } }

	static GUIButtonPowerUp Button(PowerUpStage.EPowerUp eKind)
	{
		foreach (GUIButtonPowerUp b in Buttons)
			if (b.Visible && b.ActivePowerUp.PowerUpType == eKind) return b;
		return null;
	}

	/// <summary>Drags the button holding the power-up onto the stage and lets it go there. A coin
	/// or pickup lying under the button takes the press first, so it is tapped away before.</summary>
	static void Use(PowerUpStage.EPowerUp eKind, Vector3 world)
	{
		string button = Button(eKind).name;
		Vector3 p = Player.ScreenPoint(button);
		for (int i = 0; i < 10 && Physics.RaycastAll(Camera.main.ScreenPointToRay(p), Mathf.Infinity, 1 << 13).Length > 0; i++)
			Player.Tap(button);
		Player.Drag(button, At(world));
	}

	static List<Monster> Monsters { get { return All<Monster>(); } }

	/// <summary>Waits for the second wave's monsters to come and returns the first of them.</summary>
	static Monster SecondWaveMonster(float seconds)
	{
		Monster m = null;
		Assert.True(Play.Until(() => (m = Monsters.Find(x => x.WaveID == 1)) != null, seconds));
		return m;
	}
	#endregion

	[Fact]
	public void AKilledCarrierDropsItsPickupAndATapSendsItToAPowerUpButton()
	{
		Enter("Stage2.1");
		Player.Drag("Icon Tower Red", "TowerPlace1");
		Assert.True(Play.Until(() => GameObject.Find("PowerUp Earthquake(Clone)"), 20f));
		Assert.Contains("tap PowerUp Earthquake(Clone)", Player.Show());
		Assert.False(GameObject.Find("PowerUpSlot1"));

		Player.Tap("PowerUp Earthquake(Clone)");
		Assert.True(Play.Until(() => GameObject.Find("PowerUpSlot1"), 1f));
		Assert.Equal(PowerUpStage.EPowerUp.EARTHQUAKE, Buttons[0].ActivePowerUp.PowerUpType);
		Assert.DoesNotContain("tap PowerUp Earthquake(Clone)", Player.Show());
	}

	[Fact]
	public void PickupsCaughtWithTheButtonsFullWaitInTurnAndTakeTheButtonAButtonFreed()
	{
		Enter("Stage2.3");
		RedTowersAtTheStart();
		Catch(25f, PowerUpStage.EPowerUp.METEOR_SHOWER, PowerUpStage.EPowerUp.UPGRADE_ALL_TOWERS, PowerUpStage.EPowerUp.EARTHQUAKE);
		PowerUpStage.EPowerUp eFirst = Buttons[0].ActivePowerUp.PowerUpType;
		PowerUpStage.EPowerUp eSecond = Buttons[1].ActivePowerUp.PowerUpType;
		Assert.NotEqual(eFirst, eSecond);

		// A short drag only puts the button back and shows its hint; each of these power-ups works
		// wherever it is let go.
		Player.Drag("PowerUpSlot1", "30,110");
		Assert.Equal(eFirst, Buttons[0].ActivePowerUp.PowerUpType);
		Assert.True(Buttons[0]._Hint.active);

		Player.Drag("PowerUpSlot1", At(Vector3.zero));
		PowerUpStage.EPowerUp eQueued = Buttons[0].ActivePowerUp.PowerUpType;
		Assert.NotEqual(eFirst, eQueued);
		Assert.NotEqual(eSecond, eQueued);
		Player.Drag("PowerUpSlot1", At(Vector3.zero));
		Assert.False(Buttons[0].Visible);
		Assert.Equal(eSecond, Buttons[1].ActivePowerUp.PowerUpType);
	}

	[Fact]
	public void AMoneyRainPickupStartsAtOnceAndCoinsFallOverTheField()
	{
		Enter("Stage2.1");
		Player.Drag("Icon Tower Blue", "TowerPlace1");
		Assert.True(Play.Until(() => GameObject.Find("PowerUp MoneyRain(Clone)"), 30f));
		List<Coin> before = All<Coin>();
		Catch(2f, PowerUpStage.EPowerUp.MONEY_RAIN);
		Assert.False(GameObject.Find("PowerUpSlot1"));
		// Three coins over two seconds, anywhere on the screen.
		Assert.True(Play.Until(() => All<Coin>().FindAll(c => !before.Contains(c)).Count >= 3, 3f));
	}

	[Fact]
	public void APickupLeftLyingDriftsDownTheStageAndIsLost()
	{
		Enter("Stage2.1");
		Player.Drag("Icon Tower Red", "TowerPlace1");
		PowerUpStage pickup = null;
		Assert.True(Play.Until(() => (pickup = Lying().Find(p => true)) != null, 20f));
		int nLost = 0;
		PowerUpStage.delegateEvPowerUp lost = p => nLost++;
		PowerUpStage.EventPowerUpLost += lost;
		try
		{
			Assert.True(Play.Until(() => !pickup.collider, 40f));
			Assert.Equal(1, nLost);
			Assert.True(pickup.transform.position.z < Level.instance.RightBottomScreenBound.z + 0.5f);
			Player.Wait(1f);
			Assert.False(GameObject.Find("PowerUpSlot1"));
		}
		finally { PowerUpStage.EventPowerUpLost -= lost; }
	}

	[Fact]
	public void EarthquakeShakesTheCameraHurtsEveryMonsterAndHoldsThePauseButtonUntilItEnds()
	{
		Enter("Stage2.1");
		Player.Drag("Icon Tower Red", "TowerPlace1");
		Catch(20f, PowerUpStage.EPowerUp.EARTHQUAKE);
		Monster blue = SecondWaveMonster(20f);
		Vector3 vCamera = Camera.main.transform.position;
		List<Monster> hurt = Monsters;
		float[] armour = hurt.ConvertAll(m => m.DestArmor).ToArray();

		Use(PowerUpStage.EPowerUp.EARTHQUAKE, blue.Position);
		Assert.False(GameObject.Find("PowerUpSlot1"));
		Assert.True(GUICamera.instance.LockBtnPause);
		bool bShaken = false;
		Assert.True(Play.Until(() => { bShaken |= Camera.main.transform.position != vCamera; return !GUICamera.instance.LockBtnPause; }, 3f));
		Assert.True(bShaken);
		for (int i = 0; i < hurt.Count; i++)
			Assert.True(!hurt[i] || hurt[i].DestArmor < armour[i]);
	}

	[Fact]
	public void AnEarthquakeLetGoOverTheSummaryStopsWhenTheStageIsPlayedAgain()
	{
		Enter("Stage2.1");
		Player.Drag("Icon Tower Red", "TowerPlace1");
		Catch(20f, PowerUpStage.EPowerUp.EARTHQUAKE);

		// The button is held till the stage's summary shows and let go on the field.
		Engine.SetMousePosition(Player.ScreenPoint(Button(PowerUpStage.EPowerUp.EARTHQUAKE).name));
		Player.Frame();
		Engine.SetMouseButton(0, true);
		Player.Frame();
		Engine.SetMousePosition(Player.ScreenPoint(At(Vector3.zero)));
		Assert.True(Play.Until(() => GUICamera.instance.IsEndGameMenuVisible(), 60f));
		Engine.SetMouseButton(0, false);
		Player.Frame();
		Assert.True(GUICamera.instance.LockBtnPause);

		Player.Wait(1f);
		StageTests.TapOn(StageTests.EndDialogButton("ButtonReset"));
		Assert.True(Play.Until(() => WaveManager.instance.GetWave(0).IsActivated, 1f));
		Assert.False(GUICamera.instance.LockBtnPause);
		Assert.All(PowerUpManager.singleton.GetComponentsInChildren<ParticleEmitter>(), e => Assert.False(e.emit));
	}

	[Fact]
	public void UpgradeAllTowersGivesEveryStandingTowerItsNextLevelForNothing()
	{
		Enter("Stage2.3");
		RedTowersAtTheStart();
		Catch(25f, PowerUpStage.EPowerUp.UPGRADE_ALL_TOWERS);
		List<Tower> towers = All<Tower>();
		float fMoney = GameStatus.instance.CurrentMoney;

		Use(PowerUpStage.EPowerUp.UPGRADE_ALL_TOWERS, Vector3.zero);
		Assert.All(towers, t => Assert.Equal(6f, t.Power));
		Assert.Equal(fMoney, GameStatus.instance.CurrentMoney);
		Assert.Null(Button(PowerUpStage.EPowerUp.UPGRADE_ALL_TOWERS));
	}

	[Fact]
	public void MeteorShowerDropsMeteorsAroundThePointThatHurtMonstersInTheirRange()
	{
		Enter("Stage2.3");
		RedTowersAtTheStart();
		Catch(25f, PowerUpStage.EPowerUp.METEOR_SHOWER);
		Monster blue = SecondWaveMonster(20f);
		Player.Wait(1f);
		// Just ahead of the first blue monster, which red towers don't hurt.
		Vector3 vPoint = blue.Spline.GetPosition(blue.SplinePos + 0.05f);
		List<Monster> blues = Monsters.FindAll(m => m.WaveID == 1);
		float[] armour = blues.ConvertAll(m => m.DestArmor).ToArray();

		Use(PowerUpStage.EPowerUp.METEOR_SHOWER, vPoint);
		Assert.True(Play.Until(() => All<PowerUpMeteor>().Count > 0, 1f));
		Assert.True(Play.Until(() => All<PowerUpMeteor>().Count == 0, 5f));
		Assert.True(blues[0].DestArmor < armour[0]);
		for (int i = 1; i < blues.Count; i++)
			if ((blues[i].Position - vPoint).magnitude > 3f) Assert.Equal(armour[i], blues[i].DestArmor);
	}

	[Fact]
	public void SlowCloudSlowsEveryMonsterForItsTime()
	{
		Enter("Stage4.1");
		RedTowersAtTheStart();
		Catch(25f, PowerUpStage.EPowerUp.SLOW_CLOUD);
		Monster blue = SecondWaveMonster(20f);
		Player.Wait(2f);
		float fBefore = blue.SplinePos;
		Player.Wait(1f);
		float fSpeed = blue.SplinePos - fBefore;

		Use(PowerUpStage.EPowerUp.SLOW_CLOUD, blue.Position);
		Assert.All(Monsters, m => Assert.True(m._GOSlowCloud.active));
		fBefore = blue.SplinePos;
		Player.Wait(1f);
		Assert.InRange(blue.SplinePos - fBefore, fSpeed * 0.4f, fSpeed * 0.6f);
		Assert.True(Play.Until(() => !blue._GOSlowCloud.active, 3f));
		fBefore = blue.SplinePos;
		Player.Wait(1f);
		Assert.InRange(blue.SplinePos - fBefore, fSpeed * 0.9f, fSpeed * 1.1f);
	}

	[Fact]
	public void TornadoStaysWhereItIsLetGoAndThrowsTheMonstersItMeetsTillItsTimeIsUp()
	{
		Enter("Stage4.1");
		RedTowersAtTheStart();
		Catch(25f, PowerUpStage.EPowerUp.TORNADO);
		Monster blue = SecondWaveMonster(20f);
		Player.Wait(1f);
		Vector3 vPoint = blue.Position;

		Use(PowerUpStage.EPowerUp.TORNADO, vPoint);
		GameObject tornado = GameObject.Find("Tornado");
		Assert.True(Play.Until(() => m_Killed.Contains(blue), 3f));
		Player.Wait(1f);
		Assert.InRange(tornado.transform.position.x, vPoint.x - 0.1f, vPoint.x + 0.1f);
		Assert.InRange(tornado.transform.position.z, vPoint.z - 0.1f, vPoint.z + 0.1f);
		// Four seconds, then its finish animation takes it away.
		Assert.True(Play.Until(() => !tornado, 4f));
	}

	[Fact]
	public void StormCloudFliesInAndStrikesMonstersInItsRangeAtIntervalsTillItEnds()
	{
		Enter("Stage6.1");
		RedTowersAtTheStart();
		Catch(25f, PowerUpStage.EPowerUp.STORM_CLOUD);
		SecondWaveMonster(20f);
		// The corner every monster turns, which the second wave's blue monsters have still to reach.
		Vector3 vPoint = new Vector3(-2.2f, 0f, 2.8f);
		int nEnded = 0;
		PowerUpManager.delegateEvPowerUp ended = e => { if (e == PowerUpStage.EPowerUp.STORM_CLOUD) nEnded++; };
		PowerUpManager.EventPowerUpEnded += ended;
		try
		{
			Use(PowerUpStage.EPowerUp.STORM_CLOUD, vPoint);
			GameObject cloud = GameObject.Find("Storm Cloud");
			Assert.True(cloud.transform.position.x > Level.instance.RightBottomScreenBound.x);
			Player.Wait(2f);
			Assert.InRange(cloud.transform.position.x, vPoint.x - 0.2f, vPoint.x + 0.2f);
			Assert.InRange(cloud.transform.position.z, vPoint.z - 0.2f, vPoint.z + 0.2f);
			Assert.True(Play.Until(() => !cloud, 5f));
			Assert.Equal(1, nEnded);
			Assert.Contains(All<Monster>(), m => m.WaveID == 1 && m.DestArmor < m.Armor * Level.instance.GetMonstersExtraArmor());
		}
		finally { PowerUpManager.EventPowerUpEnded -= ended; }
	}

	[Fact]
	public void MonsterCrasherRollsBackAlongThePathCrushingMonstersTillItsHealthIsSpent()
	{
		Enter("Stage6.1");
		RedTowersAtTheStart();
		Catch(25f, PowerUpStage.EPowerUp.MONSTER_CRASHER);
		SecondWaveMonster(20f);
		Assert.True(Play.Until(() => Monsters.FindAll(m => m.WaveID == 1).Count == 3, 6f));

		Use(PowerUpStage.EPowerUp.MONSTER_CRASHER, Vector3.zero);
		GameObject crasher = GameObject.Find("Monster Crasher");
		Vector3 vStart = crasher.transform.position;
		Assert.True(vStart.x > 4f);
		Player.Wait(0.5f);
		Assert.True(crasher.transform.position.x < vStart.x);
		Assert.True(Play.Until(() => !crasher, 8f));
		Assert.True(SecondWaveKilled > 0);
	}
}
