using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the towers standing on the stage and drives their logic from LogicManager's tick; the
/// bot's questions about towers and places are answered here too.
/// </summary>
[AddComponentMenu("Scripts/Managers/TowerManager")]
public class TowerManager : MonoBehaviour
{
	public static TowerManager instance;

	#region private fields
	List<Tower> m_lTowers = new List<Tower>();
	List<Tower> m_lTowersTmp = new List<Tower>();
	List<TowerPlace> m_lPlacesTmp = new List<TowerPlace>();
	bool m_bEndGame = false;
	bool m_bStartFinished = false;
	#endregion

	#region properties
	public int NumTowers
	{
		get
		{
			return m_lTowers.Count;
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
		if (m_bEndGame || (Level.instance.StageState != Level.EGameState.MODE_NORMAL))
			return;

		for (int i = 0; i < m_lTowers.Count; i++)
			m_lTowers[i].MyLogicUpdate();
	}
	#endregion

	#region towers
	/// <summary>
	/// Registers a tower just placed (or loaded).
	/// </summary>
	public void AddTower(Tower coTower)
	{
		m_lTowers.Add(coTower);
		coTower.UpdateSleep();
		UpdateTowersLinks(true);
	}

	public void RemoveTower(Tower coTower)
	{
		m_lTowers.Remove(coTower);
		UpdateTowersLinks(false);
	}

	/// <summary>
	/// The bot's drop of a tower from its prefab on a place, by the player's rules: only a free
	/// place takes it, and it is paid for.
	/// </summary>
	public bool PlaceTowerOnPlace(GameObject goTowerPrefab, TowerPlace coPlace)
	{
		if (coPlace == null || !coPlace.IsFree)
			return false;

		GameObject goTower = Instantiate(goTowerPrefab) as GameObject;
		Tower coTower = goTower.GetComponent<Tower>();
		coTower.StartDraging(NumTowers + 1);
		coTower.PrefabName = goTowerPrefab.name;

		return coTower.DropOnPlace(coPlace, false);
	}

	/// <summary>
	/// A free tower place chosen at random, or null when all are taken.
	/// </summary>
	public TowerPlace GetRandTowerPlace()
	{
		m_lPlacesTmp.Clear();
		List<TowerPlace> lPlaces = TowerPlaceManager.instance.TowerPlaces;
		for (int i = 0; i < lPlaces.Count; i++)
		{
			if (lPlaces[i].IsFree)
				m_lPlacesTmp.Add(lPlaces[i]);
		}

		if (m_lPlacesTmp.Count == 0)
			return null;

		TowerPlace coResult = m_lPlacesTmp[Random.Range(0, m_lPlacesTmp.Count)];
		m_lPlacesTmp.Clear();
		return coResult;
	}

	public Tower GetTowerByPlace(string strPlaceName)
	{
		for (int i = 0; i < m_lTowers.Count; i++)
		{
			if (m_lTowers[i].TowerPlaceName == strPlaceName)
				return m_lTowers[i];
		}
		return null;
	}

	/// <summary>
	/// Of the towers that can still be upgraded, the one with the most kills, or null.
	/// </summary>
	public Tower GetTowerTheKiller()
	{
		Tower coKiller = null;
		for (int i = 0; i < m_lTowers.Count; i++)
		{
			if (m_lTowers[i].IsUpgradeable && (coKiller == null || m_lTowers[i].NumKills > coKiller.NumKills))
				coKiller = m_lTowers[i];
		}
		return coKiller;
	}

	/// <summary>
	/// Of the towers of this type that can still be upgraded, the one with the most kills, or null.
	/// </summary>
	public Tower GetTowerTheKiller(Tower.ETowerType eType)
	{
		Tower coKiller = null;
		for (int i = 0; i < m_lTowers.Count; i++)
		{
			if (m_lTowers[i].TowerType == eType && m_lTowers[i].IsUpgradeable && (coKiller == null || m_lTowers[i].NumKills > coKiller.NumKills))
				coKiller = m_lTowers[i];
		}
		return coKiller;
	}

	/// <summary>
	/// The tower with the fewest kills, or null.
	/// </summary>
	public Tower GetTowerThePussy()
	{
		Tower coPussy = null;
		for (int i = 0; i < m_lTowers.Count; i++)
		{
			if (coPussy == null || m_lTowers[i].NumKills < coPussy.NumKills)
				coPussy = m_lTowers[i];
		}
		return coPussy;
	}

	public void ResetTowerCounterKills()
	{
		for (int i = 0; i < m_lTowers.Count; i++)
			m_lTowers[i].NumKills = 0;
	}

	/// <summary>
	/// A tower of this type chosen at random, or null.
	/// </summary>
	public Tower GetRandTower(Tower.ETowerType eType)
	{
		m_lTowersTmp.Clear();
		for (int i = 0; i < m_lTowers.Count; i++)
		{
			if (m_lTowers[i].TowerType == eType)
				m_lTowersTmp.Add(m_lTowers[i]);
		}

		if (m_lTowersTmp.Count == 0)
			return null;

		Tower coResult = m_lTowersTmp[Random.Range(0, m_lTowersTmp.Count)];
		m_lTowersTmp.Clear();
		return coResult;
	}

	public void SellAllTypeTowers(Tower.ETowerType eType)
	{
		// Selling removes the tower from m_lTowers, so the towers to sell are gathered first.
		m_lTowersTmp.Clear();
		for (int i = 0; i < m_lTowers.Count; i++)
		{
			if (m_lTowers[i].TowerType == eType)
				m_lTowersTmp.Add(m_lTowers[i]);
		}

		for (int i = 0; i < m_lTowersTmp.Count; i++)
			m_lTowersTmp[i].SellTower();
		m_lTowersTmp.Clear();
	}

	/// <summary>
	/// GameStatus: the last monster of a colour has left the stage; towers with nothing to hit sleep.
	/// </summary>
	public void SetTowersSleep()
	{
		for (int i = 0; i < m_lTowers.Count; i++)
			m_lTowers[i].UpdateSleep();
	}

	/// <summary>
	/// GameStatus: the first monster of a colour has come; towers that hit it wake up.
	/// </summary>
	public void SetTowersWakeUp()
	{
		for (int i = 0; i < m_lTowers.Count; i++)
			m_lTowers[i].UpdateSleep();
	}

	/// <summary>
	/// The upgrade power-up: each tower that can be upgraded and is not upgrading now gets its next
	/// level for free, at once.
	/// </summary>
	public void UpgradeAllTowers()
	{
		int nNumUpgraded = 0;
		for (int i = 0; i < m_lTowers.Count; i++)
		{
			if (m_lTowers[i].TowerState == Tower.ETowerState.TOWER_ACTIVE && m_lTowers[i].IsUpgradeable)
			{
				m_lTowers[i].UpgradeTower(false);
				nNumUpgraded++;
			}
		}

		JDAchievements.instance.EvPowerupUpgrade(nNumUpgraded);
	}

	/// <summary>
	/// What all the standing towers cost.
	/// </summary>
	public int GetAllTowersValue()
	{
		int nValue = 0;
		for (int i = 0; i < m_lTowers.Count; i++)
			nValue += m_lTowers[i].TotalCost;
		return nValue;
	}

	/// <summary>
	/// True when a twin tower has another twin tower in its range.
	/// </summary>
	public bool CheckAchiveTwinTowersConnected()
	{
		for (int i = 0; i < m_lTowers.Count; i++)
		{
			if (m_lTowers[i].TowerType == Tower.ETowerType.TOWER_TWIN && m_lTowers[i].IsTwinConnected)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Works out who reaches whom: each general meets the towers in its range, each twin tower is
	/// connected when another twin tower stands in its range. With bReportGenerals each general
	/// tells JDAchievements how many towers it met.
	/// </summary>
	public void UpdateTowersLinks(bool bReportGenerals)
	{
		for (int i = 0; i < m_lTowers.Count; i++)
		{
			m_lTowers[i].IsTwinConnected = false;
		}

		Tower coTower;
		Tower coOther;
		for (int i = 0; i < m_lTowers.Count; i++)
		{
			coTower = m_lTowers[i];
			if (coTower.TowerType != Tower.ETowerType.TOWER_GENERAL && coTower.TowerType != Tower.ETowerType.TOWER_TWIN)
				continue;

			int nNumMet = 0;
			for (int j = 0; j < m_lTowers.Count; j++)
			{
				coOther = m_lTowers[j];
				if (coOther == coTower || GetGroundDist(coTower, coOther) > coTower.Range)
					continue;

				if (coTower.TowerType == Tower.ETowerType.TOWER_GENERAL)
				{
					nNumMet++;
				}
				else if (coOther.TowerType == Tower.ETowerType.TOWER_TWIN)
				{
					coTower.IsTwinConnected = true;
				}
			}

			if (bReportGenerals && coTower.TowerType == Tower.ETowerType.TOWER_GENERAL)
				JDAchievements.instance.EvTowerMetGeneral(nNumMet);
		}
	}

	float GetGroundDist(Tower coTowerA, Tower coTowerB)
	{
		Vector3 vDist = coTowerA.transform.position - coTowerB.transform.position;
		vDist.y = 0f;
		return vDist.magnitude;
	}
	#endregion

	#region events
	public void EvEndGame()
	{
		m_bEndGame = true;
		for (int i = 0; i < m_lTowers.Count; i++)
			m_lTowers[i].EvEndGame();
	}

	/// <summary>
	/// All towers leave the stage without refund and their places are freed.
	/// </summary>
	public void RestartStage()
	{
		for (int i = 0; i < m_lTowers.Count; i++)
			m_lTowers[i].RemoveFromStage();
		m_lTowers.Clear();

		m_bEndGame = false;
	}
	#endregion

	#region save/load
	public void Save()
	{
		for (int i = 0; i < m_lTowers.Count; i++)
			m_lTowers[i].Save("SaveGSTower" + i);
		HelperClass.SaveIntToPrefs(m_lTowers.Count, "SaveGSNumTowers");
	}

	/// <summary>
	/// Rebuilds the saved towers from their prefabs on their places; they were paid for before the
	/// save, so nothing is paid or raised.
	/// </summary>
	public void Load()
	{
		int nNumTowers = HelperClass.LoadIntFromPrefs("SaveGSNumTowers");
		Tower.PrivateData pPrivateData;
		GameObject goPrefab;
		Tower coTower;
		for (int i = 0; i < nNumTowers; i++)
		{
			pPrivateData = JellyPrefs.LoadObject("SaveGSTower" + i, typeof(Tower.PrivateData)) as Tower.PrivateData;

			goPrefab = Level.instance.GetTowerPrefab(pPrivateData.m_strPrefabName);
			coTower = (Instantiate(goPrefab) as GameObject).GetComponent<Tower>();
			coTower.Load(pPrivateData);

			m_lTowers.Add(coTower);
			coTower.UpdateSleep();
		}
		UpdateTowersLinks(false);
	}
	#endregion
}
