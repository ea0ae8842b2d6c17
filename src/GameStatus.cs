/*
 * Tracks the running state of one stage: lives, money, per-type monster and tower counts, and the
 * five score components. Other stage objects report to it through the public Ev methods, which
 * update the counters and then re-raise a matching static event, so listeners never need a
 * reference to the sender. Each logic tick animates the displayed money and checks for the end of
 * the stage. Once the state is END_GAME, a countdown runs EndGame, which scores the stage, writes
 * records through SecurePrefs, shuts the managers down and shows the end menu.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Stage/GameStatus")]
public class GameStatus : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; a second instance logs a message and then replaces the first.
	/// </summary>
	public static GameStatus instance;
	
#region public delegates
	
	public delegate void delegateEvTower(Tower coTower);
	
	public delegate void delegateEvWave(Wave coWave);
	
	public delegate void delegateEvMonster(Monster coMonster);
	
	public delegate void delegateEvVoid();
	
	public delegate void delegateEvBool(bool bEnabled);
	
	public delegate void delegateEvGameObject(GameObject goObject);
	
#endregion public delegates
	
#region static events
	
	public static event delegateEvTower EventTowerDropped;
	public static event delegateEvTower EventTowerMenuShowed;
	public static event delegateEvTower EventTowerSold;
	public static event delegateEvTower EventTowerBoughtUpgrade;
	public static event delegateEvTower EventTowerBought;
	public static event delegateEvWave EventWaveActivated;
	public static event delegateEvWave EventWaveStartedEntering;
	public static event delegateEvWave EventWaveDestroid;
	public static event delegateEvMonster EventMonsterReachedEndPath;
	public static event delegateEvMonster EventMonsterCreated;
	public static event delegateEvMonster EventMonsterKilled;
	public static event delegateEvVoid EventCameraZoomOutEnded;
	public static event delegateEvBool EventGamePaused;
	public static event delegateEvVoid EventGameEnded;
	
#endregion static events
	
	/// <summary>
	/// Seconds the end menu waits after a won stage; a lost stage uses no delay.
	/// </summary>
	const float TIME_BEFORE_DRAW_END_MENU = 4.0f;
	
	const float POINTS_PERCENT_TOWERS = 0.9f;
	const int POINTS_FOR_COINS = 1;
	const int POINTS_FOR_ALL_GEMS = 10;
	const int POINTS_FOR_KILLED_ALL_WAVE_MONSTERS = 100;
	const int POINTS_FOR_ = 10;
	const int POINTS_FOR_EXTRA_TIME = 10;
	const int m_nMaxTypeMonsters = (int)Monster.EMonsterType.MAX;
	const int m_nMaxTypeTowers = (int)Tower.ETowerType.MAX;
	bool m_bStartFinished = false;
	JellyBot2 m_COJellyBot;
	
	/// <summary>
	/// Value given to LogicManager.speedUp when fast play is toggled on; the SpeedUp setter keeps
	/// it between 0 and 99.
	/// </summary>
	int m_nSpeedUp = 22;
	
	/// <summary>
	/// Fraction of a tower's total cost refunded on sale, before EvSellTower rounds the refund to
	/// tens.
	/// </summary>
	public float PercentTowerSell = 0.75f;
	
	/// <summary>
	/// Holds every value that SaveGame persists; Load replaces the whole object.
	/// </summary>
	PrivateData m_PrivateData = new PrivateData();
	
	/// <summary>
	/// Ratio of remaining life to initial life, computed in EndGame and used to scale every score
	/// component.
	/// </summary>
	float m_fLifePercent = 1.0f;
	
	/// <summary>
	/// Displayed money, which UpdateArcadePoints moves smoothly toward CurrentMoney instead of
	/// jumping.
	/// </summary>
	public float DestMoney
	{
		get
		{
			return m_PrivateData.m_fDestMoney;
		}
	}
	
	
#region Point values
	
	public int CurrentLife
	{
		get
		{
			return m_PrivateData.m_nCurrentLife;
		}
	}
	
	public float CurrentMoney
	{
		get
		{
			return m_PrivateData.m_fCurrentMoney;
		}
		set
		{
			m_PrivateData.m_fCurrentMoney = value;
		}
	}
	
	/// <summary>
	/// Sum of the five components; after EndGame scales them, this total becomes the stored high
	/// score.
	/// </summary>
	public int TotalPoints
	{
		get
		{
			return TimePoints + MonstersPoints + CoinsPoints + GemsPoints + TowersPoints;
		}
	}
	public int TimePoints
	{
		get
		{
			return m_PrivateData.m_nPointsTime;
		}
		set
		{
			m_PrivateData.m_nPointsTime = value;
		}
	}
	
	public int MonstersPoints
	{
		get
		{
			return m_PrivateData.m_nPointsMonsters;
		}
		set
		{
			m_PrivateData.m_nPointsMonsters = value;
		}
	}
	
	public int CoinsPoints
	{
		get
		{
			return m_PrivateData.m_nPointsCoins;
		}
		set
		{
			m_PrivateData.m_nPointsCoins = value;
		}
	}
	
	public int GemsPoints
	{
		get
		{
			return m_PrivateData.m_nPointsGems;
		}
		set
		{
			m_PrivateData.m_nPointsGems = value;
		}
	}
	
	public int TowersPoints
	{
		get
		{
			return m_PrivateData.m_nPointsTowers;
		}
		set
		{
			m_PrivateData.m_nPointsTowers = value;
		}
	}
	
	/// <summary>
	/// Stored per stage under the stage name. The setter always copies the old value to
	/// PrevHiScore. Only on an improvement does it store the new score, add the gain to the global
	/// running total and submit that total, plus the stage score outside bonus stages. Example: a
	/// best of 500 replaced by 800 adds 300 to the global total.
	/// </summary>
	public int HiScore
	{
		get
		{
			return SecurePrefs.GetInt(Level.instance.StageName + "HiScore", 0);
		}
		
		set
		{
			int nPrevHiScore = SecurePrefs.GetInt(Level.instance.StageName + "HiScore", 0);
			SecurePrefs.SetInt(Level.instance.StageName + "PrevHiScore", nPrevHiScore);  
			if(nPrevHiScore < value)
			{
				SecurePrefs.SetInt(Level.instance.StageName + "HiScore", value);
	
				int nTotalHiScores = SecurePrefs.GetInt("id.JD.Rank.GlobalScores", 0) + (value - nPrevHiScore);
				SecurePrefs.SetInt("id.JD.Rank.GlobalScores", nTotalHiScores);
				JDGameCenter.SubmitHighscore(nTotalHiScores, "id.JD.Rank.Global");
				if(!Level.instance.IsBonusStage)
				{
					JDGameCenter.SubmitHighscore(value, "id.JD." + Level.instance.StageName);
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// The setter only raises the per-stage best and records the gain. For example, a best of 3
	/// replaced by 5 adds 2 to TotalGemHiScore and sets JustUnlockedGems to 2. Any value not above
	/// the best resets JustUnlockedGems to 0.
	/// </summary>
	public int GemHiscore
	{
		get
		{
			return SecurePrefs.GetInt(Level.instance.StageName + "GemHiScore", 0);
		}
		set
		{
			int nPrevGemHiScore = SecurePrefs.GetInt(Level.instance.StageName + "GemHiScore", 0);
			if(nPrevGemHiScore < value)
			{
				SecurePrefs.SetInt(Level.instance.StageName + "GemHiScore", value);
				SecurePrefs.SetInt("TotalGemHiScore", SecurePrefs.GetInt("TotalGemHiScore", 0) + (value - nPrevGemHiScore));
				
				SecurePrefs.SetInt("JustUnlockedGems", value - nPrevGemHiScore);
			}
			else
			{
				SecurePrefs.SetInt("JustUnlockedGems", 0);
			}
		}
	}
	public int JustUnlockedGems
	{
		get{return SecurePrefs.GetInt("JustUnlockedGems", 0);}
	}
	
	public int PrevHiScore
	{
		get
		{
			return SecurePrefs.GetInt(Level.instance.StageName + "PrevHiScore", 0);
		}
	}
	
#endregion
	
	public bool StartFinished
	{
		get
		{
			return m_bStartFinished;
		}
	}
	
	public int SpeedUp
	{
		get
		{
			return m_nSpeedUp;
		}
		set
		{
			m_nSpeedUp = Mathf.Clamp(value, 0, 99);
		}
	}
	
	/// <summary>
	/// True while no life has been lost in the stage.
	/// </summary>
	public bool IsPerfect
	{
		get
		{
			return m_PrivateData.m_nCurrentLife == Level.instance.initLife;
		}
	}
	
	public JellyBot2 COJellyBot
	{
		get
		{
			return m_COJellyBot;
		}
		set
		{
			m_COJellyBot = value;
		}
	}
	
	void Awake()
	{
		if(instance != null)
		{
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		}
		instance = this;
		// Picks up a bot already attached to this object; EnableBot can add one later.
		m_COJellyBot = gameObject.GetComponent<JellyBot2>();
		
		// Each of these static subscriptions is removed in OnDestroy, so a destroyed GameStatus
		// stays off the listener lists.
		Coin.EventCoinPressed += EvClickCoin;
		Wave.EventForcedToEmitt += EvForcedToEmitt;
		PowerUpManager.EventPowerUpStarted += EvPowerUpStarted;
		PowerUpManager.EventPowerUpEnded += EvPowerUpEnded;
	}
	
	// Use this for initialization
	void Start()
	{
		// Money is added rather than assigned, so any amount already present is kept. DestMoney is
		// then set to match, so the display does not count up from zero.
		m_PrivateData.m_nCurrentLife = Level.instance.initLife;
		m_PrivateData.m_fCurrentMoney += Level.instance.initMoney;
		m_PrivateData.m_fDestMoney = m_PrivateData.m_fCurrentMoney;
		m_PrivateData.m_nNumWaves = WaveManager.instance.NumWaves;
		
		m_bStartFinished = true;
		
		// Logic updates begin only after the initial values above are in place.
		LogicManager.EventLogicUpdate += LogicUpdate;
	}
	
	void OnDestroy()
	{
		LogicManager.EventLogicUpdate -= LogicUpdate;
		Coin.EventCoinPressed -= EvClickCoin;
		Wave.EventForcedToEmitt -= EvForcedToEmitt;
		PowerUpManager.EventPowerUpStarted -= EvPowerUpStarted;
		PowerUpManager.EventPowerUpEnded -= EvPowerUpEnded;
	}
	
	void LogicUpdate()
	{
		// In normal play, every tick updates the money display and checks for the end. In
		// END_GAME, the countdown runs only while the end menu is hidden, and EndGame is what
		// shows that menu.
		if(Level.instance.StageState == Level.EGameState.MODE_NORMAL)
		{
			UpdateArcadePoints();
			CheckEndGame();
		}
		else if(Level.instance.StageState == Level.EGameState.END_GAME && !GUICamera.instance.IsEndGameMenuVisible())
		{
			UpdateArcadePoints();
			
			// With 4 seconds left and ticks of 0.02 seconds, EndGame runs after about 200 ticks.
			if(m_PrivateData.m_fTimeToDrawEndMenu <= 0.0f)
				EndGame();
			else
				m_PrivateData.m_fTimeToDrawEndMenu -= LogicManager.deltaTime;
		}
	}
	
	/// <summary>
	/// Indexes the array by type number directly, so a number outside the monster-type range
	/// throws.
	/// </summary>
	public int GetNumMonsters(int type)
	{
		return m_PrivateData.m_tNumMonsters[type];
	}
	
	public int NumMonsterType(Monster.EMonsterType monsterType)
	{
		return m_PrivateData.m_tNumMonsters[(int)monsterType];
	}
	
	/// <summary>
	/// Toggles fast play. At speed 1 it switches to m_nSpeedUp and returns true; at any other speed
	/// it returns to 1 and returns false.
	/// </summary>
	public bool ButtonPlayPressed()
	{
		if(LogicManager.speedUp == 1)
		{
			LogicManager.speedUp = m_nSpeedUp;
			return true;
		}
		LogicManager.speedUp = 1;
		return false;
	}
	
	public float GetPercentSellTower()
	{
		return PercentTowerSell;
	}
	
	/// <summary>
	/// Resets lives, money, score components and per-type counts for a fresh attempt, and clears
	/// the saved-game flag. Autorotation is turned back on in case a power-up had locked it.
	/// </summary>
	public void RestartStage()
	{
		SecurePrefs.SetInt("IsSaveGame", 0);
		
		m_PrivateData.m_nCurrentLife = Level.instance.initLife;
		m_PrivateData.m_fCurrentMoney = Level.instance.initMoney;
		
		TimePoints = 0;
		MonstersPoints = 0;
		CoinsPoints = 0;
		GemsPoints = 0;
		TowersPoints = 0;
		
		m_PrivateData.m_nMonstersKilled = 0;
		m_PrivateData.m_nCollectedCoins = 0;
	
		int Item = 0;
		for(Item = 0;Item < m_nMaxTypeMonsters;Item++)
		{
			m_PrivateData.m_tNumMonsters[Item] = 0;
		}
	
		for(Item = 0;Item < m_nMaxTypeTowers;Item++)
		{
			m_PrivateData.m_tNumTowers[Item] = 0;
		}
		
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
				
		// Console options apply after the reset. Casual mode doubles the starting money, then the
		// extra-money option adds 10000, so 500 becomes 1000 and then 11000.
		if(Console.instance)
		{
			if(Console.instance._CasualMode)
				CurrentMoney *= 2.0f;
			
			if(Console.instance._AddExtraMoney)
				CurrentMoney += 10000;
		}
	}
	
	/// <summary>
	/// Coin pickups go through here, so casual mode doubles each of them as well.
	/// </summary>
	public void AddMoney(float fValue)
	{
		if(Console.instance && Console.instance._CasualMode)
			fValue *= 2.0f;
		m_PrivateData.m_fCurrentMoney += fValue;
	}
	
	public void SetTimeBeforeDrawEndGameDialog(float fTime)
	{
		m_PrivateData.m_fTimeToDrawEndMenu = fTime;
	}
	
	public void EnableBot(bool bEnabled, bool bPlayPerfect, bool bSellTowers)
	{
		if(bEnabled)
		{
			if(!m_COJellyBot)
				m_COJellyBot = gameObject.AddComponent<JellyBot2>();
			
			m_COJellyBot._PlayPerfect = bPlayPerfect;
			m_COJellyBot._SellTowers = bSellTowers;
		}
		else if(m_COJellyBot)
		{
			GameObject.Destroy(m_COJellyBot);
		}
	}
	
#region EVENTS
	/// <summary>
	/// The gem bonus is 10 per remaining life, so 12 lives add 120. The monster bonus is 100 times
	/// PercentKilled, rounded, so 0.85 adds 85.
	/// </summary>
	public void EvWaveDestroid(Wave coWave)
	{
		//Add GemPoints for gems bonus
		GemsPoints += POINTS_FOR_ALL_GEMS * m_PrivateData.m_nCurrentLife;
		MonstersPoints += Mathf.RoundToInt(POINTS_FOR_KILLED_ALL_WAVE_MONSTERS * coWave.PercentKilled);
		if(EventWaveDestroid != null)
			EventWaveDestroid(coWave);
	}
	
	public void EvWaveStartedEntering(Wave currWave)
	{
		if(EventWaveStartedEntering != null)
			EventWaveStartedEntering(currWave);
	}
	
	public void EvWaveActivated(Wave coWave)
	{
		if(EventWaveActivated != null)
			EventWaveActivated(coWave);
	}
	
	/// <summary>
	/// Counted for the collected-coins total submitted at the end of a non-bonus stage.
	/// </summary>
	public void EvClickCoin(Coin coCoin)
	{
		m_PrivateData.m_nCollectedCoins++;
		AddMoney(coCoin.Money);
	}
	
	/// <summary>
	/// Rewards an early wave: EnteringTimeToReachEndPath times 10, truncated, so 3.47 gives 34 time
	/// points.
	/// </summary>
	public void EvForcedToEmitt(Wave coWave)
	{
		m_PrivateData.m_nPointsTime += (int)(coWave.EnteringTimeToReachEndPath * POINTS_FOR_EXTRA_TIME);
	}
	
	public void EvMonsterReachEndPath(Monster monster)
	{
		// Lives are lost only when the monster still has armour and carries gems, one life per
		// gem.
		if(monster.DestArmor > 0.0f && monster.NumHoldingGems > 0)
		{
			m_PrivateData.m_nCurrentLife -= monster.NumHoldingGems;
		}
		
		// The type check keeps the index inside the count arrays, which are sized to the enum's
		// MAX.
		if(monster.MonsterType < Monster.EMonsterType.MAX)
		{
			m_PrivateData.m_tNumMonsters[(int)monster.MonsterType]-=1;
			// When the last monster of a type leaves, towers are put to sleep; EvCreateMonster
			// wakes them when a count rises from zero.
			if(m_PrivateData.m_tNumMonsters[(int)monster.MonsterType] == 0)
			{
				TowerManager.instance.SetTowersSleep();
			}
		}
		else
		{
			Debug.LogError("Trzeba dodac obsluge tego potworka. Kontakt z programista konieczny");
		}
		
		if(EventMonsterReachedEndPath != null)
			EventMonsterReachedEndPath(monster);
	}
	
	public void EvKillMonster(Monster monster)
	{
		//Pobranie pozycji na podstawie sciezki aby wylosowac prawidlowy kierunek monety
		float currSplinePos = monster.SplinePos - 0.05f;
		if(currSplinePos < 0.0f)
			currSplinePos = 0.0f;
		
		float newSplinePos = monster.SplinePos + 0.05f;
			
		Vector3 splineDir = monster.Spline.GetPosition(newSplinePos) - monster.Spline.GetPosition(currSplinePos);
		
		// Money from kills builds up in m_fCoinValue until it reaches one coin's value. The amount
		// CreateCoins returns is subtracted, and the rest carries over to later kills and tower
		// sales.
		m_PrivateData.m_fCoinValue += monster.MonsterDestroyMoney;
		if(m_PrivateData.m_fCoinValue >= CoinsManager.instance._CoinValue)
			m_PrivateData.m_fCoinValue -= CoinsManager.instance.CreateCoins(monster.Position, splineDir, m_PrivateData.m_fCoinValue);

		if(monster.GOPowerUp)
		{
			// The power-up is thrown opposite to the monster's direction of travel and handed to
			// CoinsManager.
			GameObject goPowerUpStage = Instantiate(monster.GOPowerUp, monster.Position, monster.GOPowerUp.transform.localRotation) as GameObject;
			PowerUpStage coPowerUp = goPowerUpStage.GetComponent<PowerUpStage>();
			coPowerUp.SetSplineDir(splineDir * -1);
			coPowerUp.SetMonsterCarring(monster);
			CoinsManager.instance.AddPowerUp(goPowerUpStage);
		}
		
		if(monster.MonsterType < Monster.EMonsterType.MAX)
		{
			m_PrivateData.m_tNumMonsters[(int)monster.MonsterType]--;
			if(m_PrivateData.m_tNumMonsters[(int)monster.MonsterType]== 0)
			{
				TowerManager.instance.SetTowersSleep();
			}
		}
		else
		{
			Debug.LogError("Trzebab dodac obsluge tego potworka. Kontakt z programista konieczny");
		}
		m_PrivateData.m_nMonstersKilled++;
		
		if(EventMonsterKilled != null)
			EventMonsterKilled(monster);
	}
	
	public void EvCreateMonster(Monster monster)
	{
		if(monster.MonsterType < Monster.EMonsterType.MAX)
		{
			// Towers wake only when a type's count goes from zero to one.
			if(m_PrivateData.m_tNumMonsters[(int)monster.MonsterType] == 0)
			{
				m_PrivateData.m_tNumMonsters[(int)monster.MonsterType]++;
				TowerManager.instance.SetTowersWakeUp();
			}
			else
			{
				m_PrivateData.m_tNumMonsters[(int)monster.MonsterType]++;
			}
		}
		else
		{
			Debug.LogError("Trzebab dodac obsluge tego potworka. Kontakt z programista konieczny");
		}
		
		if(EventMonsterCreated != null)
			EventMonsterCreated(monster);
	}
	
	public void EvBuyTower(Tower tower)
	{
		// The cost comes off CurrentMoney, so the displayed DestMoney animates down to the new
		// balance.
		m_PrivateData.m_fCurrentMoney -= tower.TowerValue;
		
		if(tower.TowerType < Tower.ETowerType.MAX)
		{
			m_PrivateData.m_tNumTowers[(int)tower.TowerType]++;
		}
		else
		{
			Debug.LogError("Trzebab dodac obsluge tej wiezyczki. Kontakt z programista konieczny");
		}
		
		if(EventTowerBought != null)
			EventTowerBought(tower);
	}
	
	public void EvBuyUpgradeTower(Tower tower)
	{
		m_PrivateData.m_fCurrentMoney -= tower.UpgradeCost;
		
		if(EventTowerBoughtUpgrade != null)
			EventTowerBoughtUpgrade(tower);
	}
	
	public void EvSellTower(Tower tower)
	{
		// The refund is rounded to the nearest ten, half up. A cost of 130 at 0.75 truncates to
		// 97, whose remainder 7 rounds up to 100. A cost of 122 gives 91, whose remainder 1 rounds
		// down to 90.
		int nCalculateValue = (int)(tower.TotalCost*PercentTowerSell);
		int nSubValue = nCalculateValue%10;
		if(nSubValue >= 5)
		{
			m_PrivateData.m_fCoinValue +=(nCalculateValue + 10 - nSubValue);
		}
		else
		{
			m_PrivateData.m_fCoinValue +=(nCalculateValue - nSubValue);
		}
		
		// The refund goes into the shared coin accumulator and is paid out as coins at the tower,
		// not added to money directly.
		if(m_PrivateData.m_fCoinValue >= CoinsManager.instance._CoinValue)
			m_PrivateData.m_fCoinValue -= CoinsManager.instance.CreateCoins(tower.transform.position, Vector3.forward, m_PrivateData.m_fCoinValue);

		if(tower.TowerType < Tower.ETowerType.MAX)
		{
			m_PrivateData.m_tNumTowers[(int)tower.TowerType]--;
		}
		else
		{
			Debug.LogError("Trzebab dodac obsluge tej wiezyczki. Kontakt z programista konieczny");
		}
		
		if(EventTowerSold != null)
			EventTowerSold(tower);
	}
	
	public void EvDropTower(Tower tower)
	{
		if(EventTowerDropped != null)
			EventTowerDropped(tower);
	}
	
	public void EvShowTowerMenu(Tower tower)
	{
		if(EventTowerMenuShowed != null)
			EventTowerMenuShowed(tower);
	}
	
	public void EvCameraZoomOutEnd()
	{
		Level.instance.EvCameraZoomOutEnded();
		if(EventCameraZoomOutEnded != null)
			EventCameraZoomOutEnded();
	}
	
	public void EvGamePaused(bool bEnabled)
	{
		if(EventGamePaused != null)
			EventGamePaused(bEnabled);
		
	}
	
	/// <summary>
	/// Ends a bonus stage at once. Setting GemHiscore to 0 records no new gems, the total is
	/// submitted as the high score, and a zero end-menu delay lets the next END_GAME tick run
	/// EndGame.
	/// </summary>
	public void EvEndBonusStage()
	{
		Level.instance.UpdateStageStatus();
		GemHiscore = 0;
		HiScore = TotalPoints;
		
		Level.instance.StageState = Level.EGameState.END_GAME;
		m_PrivateData.m_fTimeToDrawEndMenu = 0.0f;
		TSingleton<PowerUpManager>.singleton.StopPowerEarthquake();
		
		LogicManager.speedUp = 1;
		
		CoinsManager.instance.EvEndBonusStage();
		Level.instance.COMainGemsPool.EvEndGame();
		WaveManager.instance.EvEndGame();
		TowerManager.instance.EvEndGame();
		MonsterManager.instance.EvEndGame();
	}
	
	public void EvPowerUpStarted(PowerUpStage.EPowerUp ePowerUp)
	{
		// Autorotation stays locked while a tornado or storm-cloud power-up runs, and
		// EvPowerUpEnded restores it.
		if(ePowerUp == PowerUpStage.EPowerUp.TORNADO || ePowerUp == PowerUpStage.EPowerUp.STORM_CLOUD)
		{
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
		}
	}
	
	public void EvPowerUpEnded(PowerUpStage.EPowerUp ePowerUp)
	{
		if(ePowerUp == PowerUpStage.EPowerUp.TORNADO || ePowerUp == PowerUpStage.EPowerUp.STORM_CLOUD)
		{
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
		}
	}
#endregion
	
	
	void UpdateArcadePoints()
	{
		// Each tick moves the displayed money 10 percent of the gap and snaps it once within 1.
		// Going from 0 toward 100, it shows 10, then 19, then 27.1.
		if(m_PrivateData.m_fDestMoney != m_PrivateData.m_fCurrentMoney)
		{
			m_PrivateData.m_fDestMoney = Mathf.Lerp(m_PrivateData.m_fDestMoney, m_PrivateData.m_fCurrentMoney, 0.1f);
			
			if(Mathf.Abs(m_PrivateData.m_fDestMoney - m_PrivateData.m_fCurrentMoney) <= 1.0f)
				m_PrivateData.m_fDestMoney = m_PrivateData.m_fCurrentMoney;
		}
	}
	
	void CheckEndGame()
	{
		// The stage ends when lives are exactly zero (without god mode) or the level reports
		// completion. The state change stops this check from running again, so EventGameEnded
		// fires once.
		if((m_PrivateData.m_nCurrentLife == 0 && !Console.GodMode) || Level.instance.IsLevelComplited())
		{
			Level.instance.StageState = Level.EGameState.END_GAME;
			if(m_PrivateData.m_nCurrentLife > 0)
			{
				m_PrivateData.m_fTimeToDrawEndMenu = TIME_BEFORE_DRAW_END_MENU;
			}
			else
			{
				m_PrivateData.m_fTimeToDrawEndMenu = 0.0f;
				// A lost stage records no gems, and setting 0 also resets JustUnlockedGems.
				GemHiscore = 0;
			}
			
			if(EventGameEnded != null)
				EventGameEnded();
		}
	}
	
	void EndGame()
	{
		CoinsManager.instance.DeactivateAllCoins();
		// God mode restores full life, so the stage is always scored as won.
		if(Console.GodMode)
		{
			m_PrivateData.m_nCurrentLife = Level.instance.initLife;
		}
	
		if(m_PrivateData.m_nCurrentLife > 0)
		{
			Level.instance.UpdateStageStatus();
			
			if(!Level.instance.IsBonusStage)
				GemHiscore = m_PrivateData.m_nCurrentLife;
			else
				SecurePrefs.SetInt("JustUnlockedGems", 0);
			
#region scoring
			
			// The stage named Stage1.0 skips scoring and the high-score update.
			if(Level.instance.StageName != "Stage1.0")
			{
				JDAchievements.instance.EvFinishedStage();
				// Towers are worth 90 percent of their value and each unit of leftover money is
				// worth one point, before scaling.
				TowersPoints = Mathf.RoundToInt(TowerManager.instance.GetAllTowersValue() * POINTS_PERCENT_TOWERS);
				CoinsPoints = (int)((m_PrivateData.m_fCurrentMoney) * POINTS_FOR_COINS);
				
				m_fLifePercent = (float)m_PrivateData.m_nCurrentLife / Level.instance.initLife;
				
				// The multiplier grows with NumFinishedGame and is capped at 4. For example, 15 of
				// 20 lives and 5 finished games give 0.75 times 4, which is 3, so 1000 tower
				// points become 3000.
				int nMultiplier = Mathf.Clamp(SecurePrefs.GetInt("NumFinishedGame", 0), 0, 3) + 1;
				
				TowersPoints = Mathf.RoundToInt(TowersPoints * m_fLifePercent * nMultiplier);
				CoinsPoints = Mathf.RoundToInt(CoinsPoints * m_fLifePercent * nMultiplier);
				if(!Level.instance.IsBonusStage)
				{
					GemsPoints =  Mathf.RoundToInt(GemsPoints * m_fLifePercent * nMultiplier);
				}
				else
				{
					GemsPoints = 0;
				}
				MonstersPoints =  Mathf.RoundToInt(MonstersPoints * m_fLifePercent * nMultiplier);
				TimePoints = Mathf.RoundToInt(TimePoints * m_fLifePercent * nMultiplier);
				
				HiScore = TotalPoints;
			}
			
			
#endregion
		}
		else
		{
			SoundManager.instance.PlaySound(SoundManager.ESoundID.STAGE_LOST);
			print("Stage Lost");
		}
		
		if(!Level.instance.IsBonusStage)
		{
			// Outside bonus stages, this run's kills and collected coins are added to stored
			// totals and submitted as cumulative leaderboard scores.
			int nTotalMonsterKilled = SecurePrefs.GetInt("id.JD.Monster.KilledScores", 0) + m_PrivateData.m_nMonstersKilled;
			SecurePrefs.SetInt("id.JD.Monster.KilledScores", nTotalMonsterKilled);
			JDGameCenter.SubmitHighscore(nTotalMonsterKilled, "id.JD.Monster.Killed");
			
			int nTotalCoinsCollected = SecurePrefs.GetInt("id.JD.Collected.CoinsScores", 0) + m_PrivateData.m_nCollectedCoins;
			SecurePrefs.SetInt("id.JD.Collected.CoinsScores", nTotalCoinsCollected);
			JDGameCenter.SubmitHighscore(nTotalCoinsCollected, "id.JD.Collected.Coins");
		}
		
#region Clearing
		TSingleton<PowerUpManager>.singleton.StopPowerEarthquake();
		
		// If the bot lost and still has tries left, it handles what follows and the end menu is
		// not shown. Otherwise the bot keeps the current speed and picks the next level before the
		// normal shutdown.
		if(m_COJellyBot && m_PrivateData.m_nCurrentLife <= 0 && m_COJellyBot.TotalNumTries < Console.m_nMaxNumTries)
		{
			m_COJellyBot.EvEndGame();
		}
		else
		{
			if(m_COJellyBot)
			{
				m_COJellyBot.PrevSpeed = LogicManager.speedUp;
				m_COJellyBot.SetNextLevelName();
			}
			LogicManager.speedUp = 1;
			
			CoinsManager.instance.EvEndGame();
			Level.instance.COMainGemsPool.EvEndGame();
			WaveManager.instance.EvEndGame();
			TowerManager.instance.EvEndGame();
			MonsterManager.instance.EvEndGame();
			
			GUICamera.instance.ShowEndGameMenu();
		}
#endregion
	}
	
	public void SaveGame()
	{
		// Saves the whole PrivateData, including the per-type counts.
		JellyPrefs.SaveObject("GameStatusData", m_PrivateData);
	}
	
	public void Load()
	{
		m_PrivateData = JellyPrefs.LoadObject("GameStatusData", typeof(PrivateData)) as PrivateData;
		// The monsters recreated after this count themselves again as they wake.
		System.Array.Clear(m_PrivateData.m_tNumMonsters, 0, m_PrivateData.m_tNumMonsters.Length);
	}
	
	[System.Serializable]
	public class PrivateData
	{
		public int		m_nCurrentLife;
		public int		m_nNumWaves;
		public int		m_nMonstersKilled;
		public int		m_nCollectedCoins;
		public int		m_nPointsTime;
		public int		m_nPointsMonsters;
		public int		m_nPointsTowers;
		public int		m_nPointsGems;
		public int		m_nPointsCoins;
		public float	m_fCurrentMoney;
		public float	m_fDestMoney;
		public float	m_fTimeToDrawEndMenu;
		public float	m_fCoinValue;
		
		/// <summary>
		/// The arrays are sized by the enum MAX values, so every valid type has a slot.
		/// </summary>
		public int[] m_tNumTowers = new int[m_nMaxTypeTowers];
		public int[] m_tNumMonsters = new int[m_nMaxTypeMonsters];
	}
}
