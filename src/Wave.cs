using UnityEngine;

/// <summary>
/// One wave of the stage, a child of the WaveManager. Once activated it counts down its entering
/// time, then emits its monsters one by one onto the monsters path, and reports to GameStatus when
/// the last of them is killed or has left the stage.
/// </summary>
[AddComponentMenu("Scripts/Stage/Wave")]
public class Wave : MonoBehaviour
{
	public enum EWaveState
	{
		INACTIVE,
		ACTIVATED,
		ENTERING,
		EMITTING,
		EMITTED,
		DESTROYED
	}

	public delegate void delegateEvWave(Wave coWave);
	public static event delegateEvWave EventWaveStartedEmiting;
	public static event delegateEvWave EventWaveEndedEmiting;
	// Raised before a wave is started ahead of its entering time.
	public static event delegateEvWave EventForcedToEmitt;

	#region public fields
	public GameObject MonstersToSpawn;
	public GameObject MonstersBoss;
	public int NumMonstersToSpawn = 10;

	public float _EnteringTime = 10f;			// countdown before the first monster comes out
	public float _TimeBetweenMonsters = 1f;
	public GameObject _MonstersPath;			// RNS the monsters walk; the Level's default when empty
	public float _MonsterMoney = 5f;
	public float _BossMoney = 50f;
	public GameObject[] _PowerUps;				// pickups carried by randomly chosen monsters of the wave
	#endregion

	#region private fields
	PrivateData m_PrivateData = new PrivateData();
	WaveManager m_COWaveManager;
	Transform m_COTransform;
	GameObject m_GOMonstersPath;
	RNS m_COMonstersPath;
	MonsterOutAngle m_COMonsterOutAngle;
	float m_fExtraArmor = 1f;
	int m_nWaveID;
	#endregion

	#region properties
	public int WaveID
	{
		get
		{
			return m_nWaveID;
		}
		set
		{
			m_nWaveID = value;
		}
	}

	/// <summary>
	/// Seconds left of the entering countdown.
	/// </summary>
	public float EnteringTimeToReachEndPath
	{
		get
		{
			return m_PrivateData.m_fEnteringTimer;
		}
	}

	public int NumActiveMonsters
	{
		get
		{
			return m_PrivateData.m_nSpawned - m_PrivateData.m_nKilled - m_PrivateData.m_nReachedEnd;
		}
	}

	public bool AllMonstersAreKilled
	{
		get
		{
			return m_PrivateData.m_nKilled >= NumMonstersInWave;
		}
	}

	/// <summary>
	/// Share of the wave's monsters killed, 0..1.
	/// </summary>
	public float PercentKilled
	{
		get
		{
			if (NumMonstersInWave == 0)
				return 0f;

			return (float)m_PrivateData.m_nKilled / NumMonstersInWave;
		}
	}

	public bool IsActivated
	{
		get
		{
			return m_PrivateData.m_eState != EWaveState.INACTIVE;
		}
	}

	public bool HasStartedEmitting
	{
		get
		{
			return m_PrivateData.m_eState >= EWaveState.EMITTING;
		}
	}

	/// <summary>
	/// While set the wave stands still: no countdown and no monsters.
	/// </summary>
	public bool WaitEmiting
	{
		get
		{
			return m_PrivateData.m_bWait;
		}
		set
		{
			m_PrivateData.m_bWait = value;
		}
	}

	// Regular monsters of this activation plus the boss.
	int NumMonstersInWave
	{
		get
		{
			return m_PrivateData.m_nNumToSpawn + (MonstersBoss ? 1 : 0);
		}
	}
	#endregion

	#region life
	void Awake()
	{
		m_COTransform = transform;
		m_COMonsterOutAngle = GetComponent<MonsterOutAngle>();
	}

	void Start()
	{
		m_GOMonstersPath = _MonstersPath ? _MonstersPath : Level.instance.defaultMonstersPath;
		m_COMonstersPath = m_GOMonstersPath.GetComponent<RNS>();
		m_fExtraArmor = Level.instance.GetMonstersExtraArmor();
	}

	/// <summary>
	/// Called by the WaveManager for its current wave on each logic tick of normal play.
	/// </summary>
	public void MyLogicUpdate(float fDeltaTime)
	{
		if (m_PrivateData.m_bWait)
			return;

		switch (m_PrivateData.m_eState)
		{
			case EWaveState.ACTIVATED:
				StartEntering();
				break;

			case EWaveState.ENTERING:
				m_PrivateData.m_fEnteringTimer -= fDeltaTime;
				if (m_PrivateData.m_fEnteringTimer <= 0f)
				{
					StartEmitting();
				}
				break;

			case EWaveState.EMITTING:
				m_PrivateData.m_fSpawnTimer -= fDeltaTime;
				// A long step (sped-up game) may let out more than one monster.
				while (m_PrivateData.m_eState == EWaveState.EMITTING && m_PrivateData.m_fSpawnTimer <= 0f)
				{
					SpawnNextMonster();
					m_PrivateData.m_fSpawnTimer += _TimeBetweenMonsters;
				}
				break;
		}
	}
	#endregion

	#region public
	public void Init(WaveManager coWaveManager, int nWaveID)
	{
		m_COWaveManager = coWaveManager;
		m_nWaveID = nWaveID;
	}

	public void Activate()
	{
		m_PrivateData.m_eState = EWaveState.ACTIVATED;
		m_PrivateData.m_fEnteringTimer = _EnteringTime;
		m_PrivateData.m_fSpawnTimer = 0f;
		m_PrivateData.m_nNumToSpawn = Mathf.RoundToInt(NumMonstersToSpawn * (1f + m_COWaveManager.ExtraMonstersInWave));
		m_PrivateData.m_nSpawned = 0;
		m_PrivateData.m_nKilled = 0;
		m_PrivateData.m_nReachedEnd = 0;
		ChoosePowerUpCarriers();

		GameStatus.instance.EvWaveActivated(this);
	}

	/// <summary>
	/// Skips the rest of the entering countdown.
	/// </summary>
	public void StartEmittingNow()
	{
		if (m_PrivateData.m_eState == EWaveState.ACTIVATED || m_PrivateData.m_eState == EWaveState.ENTERING)
		{
			if (m_PrivateData.m_eState == EWaveState.ACTIVATED)
			{
				StartEntering();
			}

			// Raised while the countdown still holds the time that was skipped.
			if (EventForcedToEmitt != null)
				EventForcedToEmitt(this);

			StartEmitting();
		}
	}

	public void RestartStage()
	{
		m_PrivateData = new PrivateData();
	}
	#endregion

	#region events
	public void EvMonsterKilled(Monster coMonster)
	{
		m_PrivateData.m_nKilled++;
		CheckDestroyed();
	}

	public void EvMonsterReachEndPath(Monster coMonster)
	{
		m_PrivateData.m_nReachedEnd++;
		CheckDestroyed();
	}
	#endregion

	#region private
	void StartEntering()
	{
		m_PrivateData.m_eState = EWaveState.ENTERING;
		GameStatus.instance.EvWaveStartedEntering(this);
	}

	void StartEmitting()
	{
		m_PrivateData.m_eState = EWaveState.EMITTING;
		m_PrivateData.m_fEnteringTimer = 0f;
		m_PrivateData.m_fSpawnTimer = 0f;

		if (EventWaveStartedEmiting != null)
			EventWaveStartedEmiting(this);

		if (NumMonstersInWave == 0)
		{
			EndEmitting();
		}
	}

	void EndEmitting()
	{
		m_PrivateData.m_eState = EWaveState.EMITTED;

		if (EventWaveEndedEmiting != null)
			EventWaveEndedEmiting(this);

		m_COWaveManager.EvWaveEndedEmiting(this);
		CheckDestroyed();
	}

	void CheckDestroyed()
	{
		if (m_PrivateData.m_eState == EWaveState.EMITTED && NumActiveMonsters <= 0)
		{
			m_PrivateData.m_eState = EWaveState.DESTROYED;
			GameStatus.instance.EvWaveDestroid(this);
		}
	}

	/// <summary>
	/// The regular monsters come first, the boss last.
	/// </summary>
	void SpawnNextMonster()
	{
		int nIndex = m_PrivateData.m_nSpawned;
		bool bBoss = nIndex >= m_PrivateData.m_nNumToSpawn;
		GameObject goPrefab = bBoss ? MonstersBoss : MonstersToSpawn;

		// With a MonsterOutAngle the monsters are thrown out of the wave's own position and make
		// their way onto the path; otherwise they start at the beginning of the path.
		Vector3 vPos = m_COMonsterOutAngle ? m_COTransform.position : m_COMonstersPath.GetPosition(0f);
		GameObject goMonster = Instantiate(goPrefab, vPos, goPrefab.transform.rotation) as GameObject;
		Monster coMonster = goMonster.GetComponent<Monster>();

		if (m_COMonsterOutAngle)
		{
			coMonster.SetPath(m_GOMonstersPath);
			coMonster.InitEnterData(m_COMonsterOutAngle.ForceAndAnge);
		}
		else
		{
			coMonster.SetPath(m_GOMonstersPath, true);
		}

		coMonster.ParentWave = this;
		coMonster.WaveID = m_nWaveID;
		coMonster.IsBoss = bBoss;
		coMonster.ExtraArmor = m_fExtraArmor;
		coMonster.MonsterDestroyMoney = bBoss ? _BossMoney : _MonsterMoney;
		coMonster.GOPowerUp = GetPowerUp(nIndex);

		MonsterManager.instance.AddMonster(coMonster);

		m_PrivateData.m_nSpawned++;
		if (m_PrivateData.m_nSpawned >= NumMonstersInWave)
		{
			EndEmitting();
		}
	}

	/// <summary>
	/// Each pickup goes to a different monster; pickups beyond the number of monsters are left out.
	/// </summary>
	void ChoosePowerUpCarriers()
	{
		int nNumPowerUps = (_PowerUps != null) ? _PowerUps.Length : 0;
		m_PrivateData.m_tPowerUpCarriers = new int[nNumPowerUps];

		int nNumMonsters = NumMonstersInWave;
		for (int i = 0; i < nNumPowerUps; i++)
		{
			m_PrivateData.m_tPowerUpCarriers[i] = -1;
			if (i >= nNumMonsters)
				continue;

			int nCarrier;
			do
			{
				nCarrier = Random.Range(0, nNumMonsters);
			}
			while (System.Array.IndexOf(m_PrivateData.m_tPowerUpCarriers, nCarrier, 0, i) >= 0);

			m_PrivateData.m_tPowerUpCarriers[i] = nCarrier;
		}
	}

	GameObject GetPowerUp(int nMonsterIndex)
	{
		for (int i = 0; i < m_PrivateData.m_tPowerUpCarriers.Length; i++)
		{
			if (m_PrivateData.m_tPowerUpCarriers[i] == nMonsterIndex)
				return _PowerUps[i];
		}
		return null;
	}
	#endregion

	#region save/load
	public void Save(string strWaveName)
	{
		JellyPrefs.SaveObject(strWaveName, m_PrivateData);
	}

	public void Load(string strWaveName)
	{
		m_PrivateData = JellyPrefs.LoadObject(strWaveName, typeof(PrivateData)) as PrivateData;
	}

	[System.Serializable]
	public class PrivateData
	{
		public EWaveState m_eState = EWaveState.INACTIVE;
		public bool m_bWait = false;
		public float m_fEnteringTimer = 0f;
		public float m_fSpawnTimer = 0f;
		public int m_nNumToSpawn = 0;
		public int m_nSpawned = 0;
		public int m_nKilled = 0;
		public int m_nReachedEnd = 0;
		public int[] m_tPowerUpCarriers = new int[0];
	}
	#endregion
}
