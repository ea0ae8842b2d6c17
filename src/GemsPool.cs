using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The gems the player defends: created in the pool at start, taken by the monsters that reach it,
/// and given back when a gem flies home.
/// </summary>
[AddComponentMenu("Scripts/Stage/GemsPool")]
public class GemsPool : MonoBehaviour
{
	// Part of PoolRadius on which the gems in the pool lie, in a ring around its centre.
	const float GEMS_RING_PART = 0.5f;

	public GameObject _GemPrefab;

	// A monster closer than this (plus its own radius) has reached the pool.
	public float BSRadius = 0.5f;
	// A gem that lands this close to the centre is back in the pool.
	public float PoolRadius = 0.5f;

	#region private fields
	// Every gem of this pool, wherever it is now.
	List<GameObject> m_lGems = new List<GameObject>();
	List<GameObject> m_lGemsInThePool = new List<GameObject>();
	List<MonsterManager.CMonsterDistPair> m_lMonstersInRange = new List<MonsterManager.CMonsterDistPair>();
	Transform m_COTransform;
	bool m_bEndGame = false;
	bool m_bStartFinished = false;
	#endregion

	#region properties
	public int NumGemsInThePool
	{
		get
		{
			return m_lGemsInThePool.Count;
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
		m_COTransform = transform;
	}

	void Start()
	{
		CreateGems();

		LogicManager.EventLogicUpdate += LogicUpdate;

		m_bStartFinished = true;
	}

	void OnDestroy()
	{
		LogicManager.EventLogicUpdate -= LogicUpdate;
	}

	void LogicUpdate()
	{
		if (m_bEndGame || (Level.instance.StageState != Level.EGameState.MODE_NORMAL) || (m_lGemsInThePool.Count == 0))
		{
			return;
		}

		MonsterManager.instance.GetMonstersInRange(ref m_lMonstersInRange, m_COTransform.position, BSRadius);
		Monster coMonster;
		for (int i = 0; i < m_lMonstersInRange.Count; i++)
		{
			if (m_lGemsInThePool.Count == 0)
			{
				break;
			}

			coMonster = m_lMonstersInRange[i].m_COObj;
			// A monster steals from the pool once; the flag is set only when it got a gem, so one
			// that could not take it yet tries again on the next tick.
			if (!coMonster.HasPassedPool && coMonster.TakeGem(m_lGemsInThePool[m_lGemsInThePool.Count - 1], this))
			{
				coMonster.HasPassedPool = true;
				TakeGem();
				SoundManager.instance.PlaySound(SoundManager.ESoundID.GEM_TAKE_MONSTER);
			}
		}
		m_lMonstersInRange.Clear();
	}
	#endregion

	#region public
	/// <summary>
	/// Takes the last gem out of the pool and returns it, or null when the pool is empty.
	/// </summary>
	public GameObject TakeGem()
	{
		if (m_lGemsInThePool.Count == 0)
		{
			return null;
		}

		GameObject goGem = m_lGemsInThePool[m_lGemsInThePool.Count - 1];
		m_lGemsInThePool.RemoveAt(m_lGemsInThePool.Count - 1);
		UpdateGemsPositions();
		return goGem;
	}

	/// <summary>
	/// A gem is back in the pool: it lies in its place again, at its basic scale.
	/// </summary>
	public void AddGem(GameObject goGem)
	{
		goGem.transform.parent = m_COTransform;
		goGem.GetComponent<Gem>().GemState = Gem.EGemState.IN_THE_POOL;
		m_lGemsInThePool.Add(goGem);
		UpdateGemsPositions();
	}

	public void Restart()
	{
		for (int i = 0; i < m_lGems.Count; i++)
		{
			Destroy(m_lGems[i]);
		}
		m_lGems.Clear();
		m_lGemsInThePool.Clear();

		m_bEndGame = false;
		CreateGems();
	}
	#endregion

	#region events
	/// <summary>
	/// A monster let a gem go: it leaves the monster's tree, so it outlives the monster.
	/// </summary>
	public void onMonsterDropGem(GameObject goGem, Gem coGem)
	{
		goGem.transform.parent = m_COTransform;
	}

	public void EvEndGame()
	{
		m_bEndGame = true;
	}
	#endregion

	#region save/load
	/// <summary>
	/// Saves the gems in the pool (those flying home count in) and the place of each gem lying
	/// free on the stage. Gems carried by monsters are saved by the monsters.
	/// </summary>
	public void Save()
	{
		int nNumInThePool = 0;
		int nNumFree = 0;
		Gem coGem;
		for (int i = 0; i < m_lGems.Count; i++)
		{
			if (!m_lGems[i])
			{
				continue;
			}

			coGem = m_lGems[i].GetComponent<Gem>();
			switch (coGem.GemState)
			{
				case Gem.EGemState.IN_THE_POOL:
				case Gem.EGemState.FLY_TO_POOL:
					nNumInThePool++;
					break;

				case Gem.EGemState.FREE:
				case Gem.EGemState.FLY_TO_POSITION:
				case Gem.EGemState.FLY_SCALE_IN_TO_POSITION:
					HelperClass.SaveVectorToPrefs(m_lGems[i].transform.position, "SaveGS" + name + "FreeGem" + nNumFree);
					nNumFree++;
					break;
			}
		}
		HelperClass.SaveIntToPrefs(nNumInThePool, "SaveGS" + name + "NumInThePool");
		HelperClass.SaveIntToPrefs(nNumFree, "SaveGS" + name + "NumFree");
	}

	/// <summary>
	/// Runs after MonsterManager.Load, whose monsters have already taken the gems they carry out
	/// of this pool: the free gems are laid back on the stage and the gems lost are removed.
	/// </summary>
	public void Load()
	{
		int nNumInThePool = HelperClass.LoadIntFromPrefs("SaveGS" + name + "NumInThePool");
		int nNumFree = HelperClass.LoadIntFromPrefs("SaveGS" + name + "NumFree");

		GameObject goGem;
		Gem coGem;
		Vector3 vPos = new Vector3();
		for (int i = 0; i < nNumFree; i++)
		{
			HelperClass.LoadVectorFromPrefs(ref vPos, "SaveGS" + name + "FreeGem" + i);
			goGem = TakeGem();
			coGem = goGem.GetComponent<Gem>();
			goGem.transform.position = vPos;
			coGem.GemState = Gem.EGemState.FREE;
			SphereCollider coCollider = goGem.AddComponent<SphereCollider>();
			coCollider.isTrigger = true;
			coCollider.radius = coGem.BSRadius;
		}

		while (m_lGemsInThePool.Count > nNumInThePool)
		{
			goGem = TakeGem();
			m_lGems.Remove(goGem);
			Destroy(goGem);
		}
	}
	#endregion

	void CreateGems()
	{
		GameObject goGem;
		Gem coGem;
		for (int i = 0; i < Level.instance.initLife; i++)
		{
			goGem = Instantiate(_GemPrefab, m_COTransform.position, _GemPrefab.transform.rotation) as GameObject;
			goGem.transform.parent = m_COTransform;
			coGem = goGem.GetComponent<Gem>();
			coGem.COGemsPool = this;
			coGem.GemState = Gem.EGemState.IN_THE_POOL;

			m_lGems.Add(goGem);
			m_lGemsInThePool.Add(goGem);
		}
		UpdateGemsPositions();
	}

	/// <summary>
	/// Lays the gems in the pool evenly on a ring around its centre.
	/// </summary>
	void UpdateGemsPositions()
	{
		int nCount = m_lGemsInThePool.Count;
		float fRingRadius = PoolRadius * GEMS_RING_PART;
		Vector3 vPos;
		Gem coGem;
		for (int i = 0; i < nCount; i++)
		{
			vPos = m_COTransform.position + Quaternion.Euler(0f, i * 360f / nCount, 0f) * new Vector3(fRingRadius, 0f, 0f);
			HelperClass.instance.CalcPosY(ref vPos);

			coGem = m_lGemsInThePool[i].GetComponent<Gem>();
			coGem.PoolIndex = i;
			coGem.UpdatePosInPool(vPos);
		}
	}
}
