/*
 * Watches game events, decides when achievements are earned and keeps progress counters. Awake
 * publishes the instance, loads 25 flags and six counters from SecurePrefs, and subscribes to coin
 * and monster-kill events; game code calls the other Ev methods directly. Every award goes through
 * AwardAchievement, which sets the flag, stores it, forwards it to JDGameCenter and raises
 * EventAchievementAwarded. EvRestartStage clears the per-stage flags, and OnDestroy writes the
 * counters back and unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;

public class JDAchievements : MonoBehaviour 
{
	public static	JDAchievements			instance;
	/// <summary>
	/// Holds the keys loaded in LoadAchievementsFromPrefs; the Ev methods read ids through the
	/// indexer, so an id outside that set throws KeyNotFoundException.
	/// </summary>
	private	Dictionary<string, bool>		m_vAchievements				= new Dictionary<string, bool>();

	private bool							m_bTowerUpgraded			= false;
	private bool							m_bTowerLostCoin			= false;
	private string							m_strLastPlacedTower		= string.Empty;
	/// <summary>
	/// Becomes true once two drops carry different tower names, and stays true until
	/// EvRestartStage.
	/// </summary>
	private bool							m_bUsingDiffrentTowerTypes	= false;

	private	int								m_nRetrievedGems			= 0;
	private int								m_nCoinsCollected			= 0;
	private int								m_nBukaKilledMonsters		= 0;
	private int								m_nTornadoKilledMonsters	= 0;
	private int								m_nMeteorKilledMonsters		= 0;
	private int								m_nTotalKilledMonsters		= 0;
	private int								m_nTowerDropped				= 0;
	
	public delegate void					delegateString( string strId );
	public static event delegateString		EventAchievementAwarded;
							
	
	void Awake()
	{
		
		instance		= this;
		
		// Loading uses Add, so a second load on the same instance would throw on duplicate keys;
		// Awake loads once.
		LoadAchievementsFromPrefs();
		
		// The static events hold references to this object, which is why OnDestroy removes the
		// same three handlers.
		Coin.EventCoinPressed			+=	new Coin.delegateEvCoin( EvCoinPressed );
		GameStatus.EventMonsterKilled	+=	new GameStatus.delegateEvMonster( EvMonsteKilled );
		Coin.EventCoinLost				+=	new Coin.delegateEvCoin( EvLostCoin );
	}

	void Start () 
	{
	}
	
	private void LoadAchievementsFromPrefs()
	{
		for (int i = 1; i <= 7; i++)
			m_vAchievements.Add("JD_E"+i.ToString("D2"), System.Convert.ToBoolean(SecurePrefs.GetInt("JD_E"+i.ToString("D2"), 0)) );
		for (int i = 1; i <= 9; i++)
			m_vAchievements.Add("JD_M"+i.ToString("D2"), System.Convert.ToBoolean(SecurePrefs.GetInt("JD_M"+i.ToString("D2"), 0)) );
		for (int i = 1; i <= 4; i++)
			m_vAchievements.Add("JD_H"+i.ToString("D2"), System.Convert.ToBoolean(SecurePrefs.GetInt("JD_H"+i.ToString("D2"), 0)) );
		for (int i = 1; i <= 5; i++)
			m_vAchievements.Add("JD_S"+i.ToString("D2"), System.Convert.ToBoolean(SecurePrefs.GetInt("JD_S"+i.ToString("D2"), 0)) );


		m_nRetrievedGems					= SecurePrefs.GetInt("JD_GEMS_RET", 0);
		m_nCoinsCollected					= SecurePrefs.GetInt("JD_COINS_COLL", 0);
		m_nBukaKilledMonsters				= SecurePrefs.GetInt("JD_BUKA_KILLED", 0);
		m_nTornadoKilledMonsters			= SecurePrefs.GetInt("JD_TORNADO_KILLED", 0);
		m_nMeteorKilledMonsters				= SecurePrefs.GetInt("JD_METEOR_KILLED", 0);
		m_nTotalKilledMonsters				= SecurePrefs.GetInt("JD_TOTAL_KILLED", 0);
	}
	
	public void EvTowerDropped( Tower coTower )
	{
		m_nTowerDropped++;
		if (!m_bUsingDiffrentTowerTypes)
		{
			// The first drop records its name and a later drop with a different name sets the
			// flag, after which names are no longer compared; drops A, A, B set it on the third.
			if (m_strLastPlacedTower.Length == 0)
				m_strLastPlacedTower = coTower.name;
			else if (m_strLastPlacedTower != coTower.name)
				m_bUsingDiffrentTowerTypes = true;
		}
	}

	public void EvTowerUpgrade( Tower coTower )
	{
		// Awarded when the upgraded tower can no longer be upgraded; the stage flag below is set
		// either way.
		if (!coTower.IsUpgradeable && !m_vAchievements["JD_E02"])
			AwardAchievement( "JD_E02" );
		
		m_bTowerUpgraded = true;
	}

	public void EvTowerInvented()
	{
		if (!m_vAchievements["JD_E03"])
			AwardAchievement( "JD_E03" );
	}
	
	public void EvLostCoin( Coin coCoin )
	{
		m_bTowerLostCoin = true;
	}
	
	public void EvGemsRetrieved()
	{
		m_nRetrievedGems++;
		// Equality fires only on the step from 99 to 100, so a counter loaded above 100 does not
		// trigger this again.
		if (m_nRetrievedGems == 100 && !m_vAchievements["JD_E06"])
			AwardAchievement( "JD_E06" );
	}
	
	public void EvCoinPressed( Coin coin )
	{
		m_nCoinsCollected++;
		if (m_nCoinsCollected == 1000 && !m_vAchievements["JD_E07"])
			AwardAchievement( "JD_E07" );
	}
	
	public void EvFinishedStage()
	{
		// Bonus stages skip the three per-stage awards but can still earn JD_M01.
		if (!Level.instance.IsBonusStage)
		{
			if (!m_bUsingDiffrentTowerTypes)
				if (!m_vAchievements["JD_E01"]) 
					AwardAchievement( "JD_E01" );

			// Needs both no upgrade since the last EvRestartStage and a perfect status from
			// GameStatus.
			if (!m_bTowerUpgraded && GameStatus.instance.IsPerfect)
				if (!m_vAchievements["JD_E04"])
					AwardAchievement( "JD_E04" );
					
			if (!m_bTowerLostCoin)
				if (!m_vAchievements["JD_E05"]) 
					AwardAchievement( "JD_E05" );
		}
			
		if (GameStatus.instance.CurrentMoney >= 3000)
			if (!m_vAchievements["JD_M01"])
				AwardAchievement( "JD_M01" );

		// Fires only with exactly one life left on a non-bonus stage.
		if (!Level.instance.IsBonusStage && GameStatus.instance.CurrentLife == 1)
			if (!m_vAchievements["JD_S05"])
				AwardAchievement( "JD_S05" );
	}

	public void EvTwinTowerBuilded()
	{
		// Because of short-circuit evaluation, the TowerManager check runs only while JD_M03 is
		// still unearned.
		if (!m_vAchievements["JD_M03"] && TowerManager.instance.CheckAchiveTwinTowersConnected() )
		{
			AwardAchievement( "JD_M03" );
		}
	}
	
	public void EvTowerMetGeneral( int nNumTowers)
	{
		print ("EvMetGeneral = " + nNumTowers);
		if (nNumTowers >= 5 && !m_vAchievements["JD_M02"])
			AwardAchievement( "JD_M02" );
	}
	
	public void EvBukaKilledMonster()
	{
		m_nBukaKilledMonsters++;
		if (m_nBukaKilledMonsters == 100 && !m_vAchievements["JD_M04"])
			AwardAchievement( "JD_M04" );
	}

	public void EvTornadoKilledMonster()
	{
		m_nTornadoKilledMonsters++;
		print ("Tornado Killed = " + m_nTornadoKilledMonsters);
		if (m_nTornadoKilledMonsters == 300 && !m_vAchievements["JD_M05"])
			AwardAchievement( "JD_M05" );
	}

	public void EvMeteorKilledMonster()
	{
		m_nMeteorKilledMonsters++;
		if (m_nMeteorKilledMonsters == 300 && !m_vAchievements["JD_M06"])
			AwardAchievement( "JD_M06" );
	}

	public void EvPowerupSlow( int nNumMonsterSlowed  )
	{
		if (nNumMonsterSlowed >= 30 && !m_vAchievements["JD_M07"])
			AwardAchievement( "JD_M07" );
	}

	public void EvPowerupUpgrade( int nNumTowersUpgraded )
	{
		if (nNumTowersUpgraded >= 15 && !m_vAchievements["JD_M08"])
			AwardAchievement( "JD_M08" );
	}

	public void EvEndGame()
	{
		if (!m_vAchievements["JD_H04"])
			AwardAchievement( "JD_H04" );
	}

	public void EvFinishedAllStages()
	{
		
		if (!m_vAchievements["JD_M09"])
			AwardAchievement( "JD_M09" );
	}


	public void EvBulletRedHit( int nNumMonsters )
	{
		if (nNumMonsters >= 20 && !m_vAchievements["JD_H01"])
			AwardAchievement( "JD_H01" );
	}


	public void EvBulletBlueHit( int nNumMonsters )
	{
		print ("Niebieska uderzyla = " + nNumMonsters);
		if (nNumMonsters >= 20 && !m_vAchievements["JD_H02"])
			AwardAchievement( "JD_H02" );
	}

	
	public void EvMonsteKilled( Monster coMonster )
	{
		m_nTotalKilledMonsters++;
		// The counter is fed by GameStatus.EventMonsterKilled and awards at exactly 30000.
		if (m_nTotalKilledMonsters == 30000 && !m_vAchievements["JD_H03"])
			AwardAchievement( "JD_H03" );
	}

	
	public void EvFoundAllSecrets()
	{
		if (!m_vAchievements["JD_S01"])
			AwardAchievement( "JD_S01" );
	}
	
	public void EvNumTurnedDiploglob( int nNumTurned )
	{
		if (nNumTurned >= 10 && !m_vAchievements["JD_S02"] )
			AwardAchievement( "JD_S02" );
	}
	

	public void EvNumTappedSleepyhead( int nNumTapped )
	{
		print ("Spioch Pressed " + nNumTapped);
		if (nNumTapped >= 10 && !m_vAchievements["JD_S03"] )
			AwardAchievement( "JD_S03" );
	}


	public void EvWatchedCredits()
	{
		if (!m_vAchievements["JD_S04"])
			AwardAchievement( "JD_S04" );
	}

	public void EvRestartStage()
	{
		// Only the per-stage state is reset here; the counters, including m_nTowerDropped, keep
		// counting. If this is not called between stages, the earlier stage's flags carry into
		// EvFinishedStage.
		m_bUsingDiffrentTowerTypes	= false;
		m_strLastPlacedTower		= string.Empty;
		m_bTowerUpgraded			= false;
		m_bTowerLostCoin			= false;
	}
	
	void AwardAchievement( string strId )
	{
		// The indexer setter adds a missing key, so an unknown id is recorded here instead of
		// throwing.
		m_vAchievements[strId] = true;
		SecurePrefs.SetInt( strId, 1 );
		JDGameCenter.UnlockAchievement( strId );
		// The event is raised last, so listeners run after the flag is stored and forwarded.
		if ( EventAchievementAwarded != null ) EventAchievementAwarded( strId );
	}
	
	// Only for testing achievement system
	public void TestAwarding( string strId )
	{
		// Only the event is raised; flags, SecurePrefs and JDGameCenter are left unchanged.
		if ( EventAchievementAwarded != null ) EventAchievementAwarded( strId );
	}
	
	public void OnDestroy()
	{
		print("On Destroy JDAchievements");
		
		// The counters reach SecurePrefs only here; m_nTowerDropped is not saved and starts at 0
		// in each instance.
		SecurePrefs.SetInt("JD_GEMS_RET", m_nRetrievedGems );
		SecurePrefs.SetInt("JD_COINS_COLL", m_nCoinsCollected );
		SecurePrefs.SetInt("JD_BUKA_KILLED", m_nBukaKilledMonsters );
		SecurePrefs.SetInt("JD_TORNADO_KILLED", m_nTornadoKilledMonsters );
		SecurePrefs.SetInt("JD_METEOR_KILLED", m_nMeteorKilledMonsters );
		SecurePrefs.SetInt("JD_TOTAL_KILLED", m_nTotalKilledMonsters );
		
		// A new delegate for the same method on this instance compares equal to the one added in
		// Awake, so this removes it.
		Coin.EventCoinPressed			-=	new Coin.delegateEvCoin( EvCoinPressed );
		Coin.EventCoinLost				-=	new Coin.delegateEvCoin( EvLostCoin );
		GameStatus.EventMonsterKilled	-=	new GameStatus.delegateEvMonster( EvMonsteKilled );
	}
}
