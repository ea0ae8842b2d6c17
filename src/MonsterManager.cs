using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the monsters of the stage and drives their logic and drawing from LogicManager's ticks.
/// </summary>
[AddComponentMenu("Scripts/Managers/MonsterManager")]
public class MonsterManager : MonoBehaviour
{
	public static MonsterManager instance;

	/// <summary>
	/// A monster found by a range query, with its ground distance to the query point.
	/// </summary>
	public class CMonsterDistPair
	{
		public float m_fDist;
		public Monster m_COObj;

		public CMonsterDistPair(float fDist, Monster coMonster)
		{
			m_fDist = fDist;
			m_COObj = coMonster;
		}
	}

	#region private fields
	List<Monster> m_lMonsters = new List<Monster>();
	// Copy of the list walked during a tick, so monsters can leave the manager from their own update.
	List<Monster> m_lMonstersToUpdate = new List<Monster>();
	List<Monster> m_lMonstersDying = new List<Monster>();
	HelperClass.mySortDistClass m_COSortDist = new HelperClass.mySortDistClass();
	bool m_bStartFinished = false;
	#endregion

	#region properties
	public int NumMonsters
	{
		get
		{
			return m_lMonsters.Count;
		}
	}

	public int NumMonstersDying
	{
		get
		{
			return m_lMonstersDying.Count;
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
		LogicManager.EventLogicDraw += LogicDraw;

		m_bStartFinished = true;
	}

	void OnDestroy()
	{
		LogicManager.EventLogicUpdate -= LogicUpdate;
		LogicManager.EventLogicDraw -= LogicDraw;
	}

	void LogicUpdate()
	{
		// A monster that dies or leaves the stage removes itself from m_lMonsters inside its
		// update, so the tick walks a copy taken before it starts.
		m_lMonstersToUpdate.Clear();
		m_lMonstersToUpdate.AddRange(m_lMonsters);
		for (int i = 0; i < m_lMonstersToUpdate.Count; i++)
		{
			m_lMonstersToUpdate[i].MyLogicUpdate();
		}
		m_lMonstersToUpdate.Clear();
	}

	void LogicDraw()
	{
		for (int i = 0; i < m_lMonsters.Count; i++)
		{
			m_lMonsters[i].Draw();
		}
	}
	#endregion

	#region public
	/// <summary>
	/// Registers a spawned monster; from the next tick it is updated, drawn and found by the range
	/// queries.
	/// </summary>
	public void AddMonster(Monster coMonster)
	{
		m_lMonsters.Add(coMonster);
	}

	/// <summary>
	/// Fills vMonsters with the monsters whose circle on the ground plane touches the circle of
	/// fRange around vPos.
	/// </summary>
	public void GetMonstersInRange(ref List<CMonsterDistPair> vMonsters, Vector3 vPos, float fRange)
	{
		vMonsters.Clear();

		Monster coMonster;
		Vector3 vDist;
		float fDist;
		for (int i = 0; i < m_lMonsters.Count; i++)
		{
			coMonster = m_lMonsters[i];
			// Heights are only the stage's draw offset, so distances are taken in X and Z.
			vDist = coMonster.Position - vPos;
			vDist.y = 0f;
			fDist = vDist.magnitude;
			if (fDist <= fRange + coMonster.Radius)
			{
				vMonsters.Add(new CMonsterDistPair(fDist, coMonster));
			}
		}
	}

	/// <summary>
	/// Same as GetMonstersInRange, with the monster furthest along its path first.
	/// </summary>
	public void GetMonstersInRangeSorted(ref List<CMonsterDistPair> vMonsters, Vector3 vPos, float fRange)
	{
		GetMonstersInRange(ref vMonsters, vPos, fRange);
		vMonsters.Sort(ComparePairs);
	}

	/// <summary>
	/// The closest monster that can take a gem now (alive and holding none), or null.
	/// </summary>
	public Monster GetClosestMonsterWithoutGem(Vector3 vPos)
	{
		Monster coClosest = null;
		float fClosestDist = 0f;
		float fDist;
		Monster coMonster;
		for (int i = 0; i < m_lMonsters.Count; i++)
		{
			coMonster = m_lMonsters[i];
			if (coMonster.HasGems || coMonster.DestArmor <= 0f)
			{
				continue;
			}

			fDist = (coMonster.Position - vPos).sqrMagnitude;
			if (coClosest == null || fDist < fClosestDist)
			{
				coClosest = coMonster;
				fClosestDist = fDist;
			}
		}
		return coClosest;
	}

	public void RestartStage()
	{
		for (int i = 0; i < m_lMonsters.Count; i++)
		{
			Destroy(m_lMonsters[i].gameObject);
		}
		m_lMonsters.Clear();
		m_lMonstersDying.Clear();
	}
	#endregion

	#region events
	/// <summary>
	/// Removes the monster from the stage; its gems go with it.
	/// </summary>
	public void EvKillMonster(Monster coMonster)
	{
		m_lMonsters.Remove(coMonster);
		m_lMonstersDying.Remove(coMonster);
		Destroy(coMonster.gameObject);
	}

	public void EvMonsterStartDying(Monster coMonster)
	{
		m_lMonstersDying.Add(coMonster);
	}

	public void EvMonsterEndDying(Monster coMonster)
	{
		m_lMonstersDying.Remove(coMonster);
	}

	public void EvEarthquake(float fDamage)
	{
		for (int i = 0; i < m_lMonsters.Count; i++)
		{
			m_lMonsters[i].Hit(fDamage);
		}
	}

	public void EvPowerupSlow(float fSlowTime, float fSlowValue)
	{
		for (int i = 0; i < m_lMonsters.Count; i++)
		{
			m_lMonsters[i].EvStayInSlowCloud(fSlowTime, fSlowValue);
		}
		JDAchievements.instance.EvPowerupSlow(m_lMonsters.Count);
	}

	public void EvEndGame()
	{
		for (int i = 0; i < m_lMonsters.Count; i++)
		{
			m_lMonsters[i].EvEndGame();
		}
	}
	#endregion

	#region save/load
	/// <summary>
	/// Saves every monster on the stage but the dying ones, whose death animation is not saved.
	/// </summary>
	public void Save()
	{
		int nNumSaved = 0;
		for (int i = 0; i < m_lMonsters.Count; i++)
		{
			if (m_lMonstersDying.Contains(m_lMonsters[i]))
			{
				continue;
			}
			m_lMonsters[i].Save("SaveGSMonster" + nNumSaved);
			nNumSaved++;
		}
		HelperClass.SaveIntToPrefs(nNumSaved, "SaveGSNumMonsters");
	}

	/// <summary>
	/// Recreates the saved monsters from their wave's prefab (the boss prefab for a boss) and
	/// registers them.
	/// </summary>
	public void Load()
	{
		int nNumMonsters = HelperClass.LoadIntFromPrefs("SaveGSNumMonsters");
		string strMonsterName;
		Monster.PrivateData pPrivateData;
		Wave coWave;
		GameObject goPrefab;
		GameObject goMonster;
		Monster coMonster;
		for (int i = 0; i < nNumMonsters; i++)
		{
			strMonsterName = "SaveGSMonster" + i;
			pPrivateData = JellyPrefs.LoadObject(strMonsterName, typeof(Monster.PrivateData)) as Monster.PrivateData;

			coWave = GameObject.Find(pPrivateData.m_strParentName).GetComponent<Wave>();
			if (pPrivateData.m_bIsBoss)
			{
				goPrefab = coWave.MonstersBoss;
			}
			else
			{
				goPrefab = coWave.MonstersToSpawn;
			}

			goMonster = Instantiate(goPrefab, pPrivateData.m_vPosition, goPrefab.transform.rotation) as GameObject;
			coMonster = goMonster.GetComponent<Monster>();
			coMonster.ParentWave = coWave;
			// Scales the prefab's Armor as the wave did; the saved armour values come with the data.
			coMonster.ExtraArmor = Level.instance.GetMonstersExtraArmor();
			coMonster.Load(strMonsterName, pPrivateData);

			AddMonster(coMonster);
		}
	}
	#endregion

	int ComparePairs(CMonsterDistPair coPairA, CMonsterDistPair coPairB)
	{
		return m_COSortDist.Compare(coPairA.m_COObj, coPairB.m_COObj);
	}
}
