using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the stage's waves (its Wave children, in child order) one after another: a wave is
/// activated, enters, emits its monsters, and when it has emitted them all the next one is
/// activated.
/// </summary>
[AddComponentMenu("Scripts/Managers/WaveManager")]
public class WaveManager : MonoBehaviour
{
	public static WaveManager instance;

	#region private fields
	List<Wave> m_vWaves = new List<Wave>();
	int m_nCurrWaveIndex = 0;
	float m_fExtraMonstersInWave = 0f;
	bool m_bEndGame = false;
	bool m_bStartFinished = false;
	#endregion

	#region properties
	public int NumWaves
	{
		get
		{
			return m_vWaves.Count;
		}
	}

	/// <summary>
	/// Waves that have not started emitting yet.
	/// </summary>
	public int NumWavesLeft
	{
		get
		{
			int nLeft = 0;
			for (int i = 0; i < m_vWaves.Count; i++)
			{
				if (!m_vWaves[i].HasStartedEmitting)
					nLeft++;
			}
			return nLeft;
		}
	}

	/// <summary>
	/// Index of the wave activated last; NumWaves once the last wave has emitted all its monsters.
	/// </summary>
	public int CurrWaveIndex
	{
		get
		{
			return m_nCurrWaveIndex;
		}
	}

	/// <summary>
	/// The share of extra monsters for the finished playthroughs: a tenth fewer until the game is
	/// first finished, then a tenth more for each, up to six.
	/// </summary>
	public static float ExtraMonstersFor(int nFinishedGames)
	{
		return -0.1f + 0.1f*Mathf.Clamp(nFinishedGames, 0,6);
	}

	/// <summary>
	/// Share of monsters added to (or taken from) each wave, e.g. 0.2 turns 10 into 12.
	/// </summary>
	public float ExtraMonstersInWave
	{
		get
		{
			return m_fExtraMonstersInWave;
		}
		set
		{
			m_fExtraMonstersInWave = value;
		}
	}

	public bool StartFinished
	{
		get
		{
			return m_bStartFinished;
		}
	}
	#endregion

	#region life
	void Awake()
	{
		if (instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);

		instance = this;

		m_fExtraMonstersInWave = ExtraMonstersFor(SecurePrefs.GetInt("NumFinishedGame", 0));

		// Collected here, since other managers read NumWaves in their Start.
		Wave coWave;
		for (int i = 0; i < transform.childCount; i++)
		{
			coWave = transform.GetChild(i).GetComponent<Wave>();
			if (coWave)
			{
				coWave.Init(this, m_vWaves.Count);
				m_vWaves.Add(coWave);
			}
		}
	}

	void Start()
	{
		LogicManager.EventLogicUpdate += LogicUpdate;

		m_bStartFinished = true;
	}

	void OnDestroy()
	{
		LogicManager.EventLogicUpdate -= LogicUpdate;
	}

	void LogicUpdate()
	{
		if (m_bEndGame || Level.instance.StageState != Level.EGameState.MODE_NORMAL)
			return;

		// Only the current wave has a countdown or monsters to let out; earlier waves just wait for
		// their monsters to be killed.
		if (m_nCurrWaveIndex < m_vWaves.Count)
		{
			m_vWaves[m_nCurrWaveIndex].MyLogicUpdate(LogicManager.deltaTime);
		}
	}
	#endregion

	#region public
	/// <summary>
	/// Activates the current wave; does nothing when it is already active.
	/// </summary>
	public void ActivateWave()
	{
		if (m_nCurrWaveIndex < m_vWaves.Count && !m_vWaves[m_nCurrWaveIndex].IsActivated)
		{
			m_vWaves[m_nCurrWaveIndex].Activate();
		}
	}

	public Wave GetWave(int nWave)
	{
		return m_vWaves[nWave];
	}

	/// <summary>
	/// Lets the current wave out without waiting for the end of its entering time.
	/// </summary>
	public void StartEmittingNow()
	{
		if (m_nCurrWaveIndex < m_vWaves.Count)
		{
			m_vWaves[m_nCurrWaveIndex].StartEmittingNow();
		}
	}

	/// <summary>
	/// Holds the wave (before or after it is activated) or lets it go on.
	/// </summary>
	public void WaitEmitingMonsters(int nWave, bool bWait)
	{
		if (nWave < m_vWaves.Count)
		{
			m_vWaves[nWave].WaitEmiting = bWait;
		}
	}

	/// <summary>
	/// True once the last wave has let out its last monster.
	/// </summary>
	public bool IsAllWavesEmited()
	{
		return m_nCurrWaveIndex >= m_vWaves.Count;
	}

	public void RestartStage()
	{
		m_nCurrWaveIndex = 0;
		m_bEndGame = false;
		for (int i = 0; i < m_vWaves.Count; i++)
		{
			m_vWaves[i].RestartStage();
		}
	}
	#endregion

	#region events
	public void EvWaveEndedEmiting(Wave coWave)
	{
		m_nCurrWaveIndex++;
		ActivateWave();
	}

	public void EvEndGame()
	{
		m_bEndGame = true;
	}
	#endregion

	#region save/load
	public void Save()
	{
		HelperClass.SaveIntToPrefs(m_nCurrWaveIndex, "SaveGSCurrWaveIndex");
		for (int i = 0; i < m_vWaves.Count; i++)
		{
			m_vWaves[i].Save("SaveGSWave" + i);
		}
	}

	public void Load()
	{
		HelperClass.LoadIntFromPrefs(ref m_nCurrWaveIndex, "SaveGSCurrWaveIndex");
		for (int i = 0; i < m_vWaves.Count; i++)
		{
			m_vWaves[i].Load("SaveGSWave" + i);
		}
	}
	#endregion
}
