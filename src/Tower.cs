using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One tower of the stage. It is dragged from a tower button, bought when dropped on a free tower
/// place, then fires each logic tick at the monsters of its colours in range (TowerManager drives
/// it), is upgraded level by level and sold for a part of what it cost.
/// Per-level arrays (TowerCost, _Power, _Range, _FireRate, _UpgradeTime, _MonstersToUpgrade) hold
/// one entry per level; entry i of TowerCost and _UpgradeTime is the price and the time of
/// reaching level i, entry 0 of TowerCost is the price of the tower.
/// </summary>
[AddComponentMenu("Scripts/Stage/Tower")]
public class Tower : MonoBehaviour
{
	public enum ETowerType
	{
		TOWER_RED,
		TOWER_BLUE,
		TOWER_RED_BLUE,
		TOWER_SLOW,
		TOWER_TESLA,
		TOWER_LASER,
		TOWER_TWIN,
		TOWER_GENERAL,
		TOWER_DROP_COINS,
		MAX
	}

	public enum ETowerState
	{
		TOWER_DRAGING,
		TOWER_ACTIVE,
		TOWER_UPGRADING
	}

	public delegate void delegateTower(Tower coTower);
	public static event delegateTower EventTowerKilledMonster;

	#region public fields
	public ETowerType _TowerType;
	public int[] TowerCost;
	public float[] _Power;				// damage of a shot; a coin's money for the drop-coins tower
	public float[] _Range;
	public float[] _FireRate;			// seconds between shots (between coins for the drop-coins tower)
	public float[] _UpgradeTime;
	public int[] _MonstersToUpgrade;	// kills shown on the upgrade ring before level i
	public float _HitRadius = 0f;		// a bullet also hits the monsters this close to its target
	public float _SlowTime = 0f;		// slow tower: how long a hit monster is slowed
	public float _SlowValue = 1f;		// slow tower: speed factor of a slowed monster
	public FxManager.EFxId _FxFire = FxManager.EFxId.NONE;
	public FxManager.EFxId _FxHit = FxManager.EFxId.NONE;
	public FxManager.EFxId _FxUpgrade = FxManager.EFxId.NONE;
	public GameObject _FxSell;
	#endregion

	#region private fields
	PrivateData m_PrivateData = new PrivateData();
	Transform m_COTransform;
	TowerPlace m_COTowerPlace;
	FadeInOutTowerRange m_CORange;
	Cannon[] m_tCannons;
	Gatling[] m_tGatlings;
	List<MonsterManager.CMonsterDistPair> m_lMonstersInRange = new List<MonsterManager.CMonsterDistPair>();
	List<MonsterManager.CMonsterDistPair> m_lMonstersHit = new List<MonsterManager.CMonsterDistPair>();
	bool m_bSleep = true;
	bool m_bTwinConnected = false;
	#endregion

	#region properties
	public ETowerType TowerType
	{
		get
		{
			return _TowerType;
		}
	}

	public ETowerState TowerState
	{
		get
		{
			return m_PrivateData.m_eTowerState;
		}
	}

	public bool CanBePressed
	{
		get
		{
			return m_PrivateData.m_eTowerState != ETowerState.TOWER_DRAGING;
		}
	}

	public bool IsUpgrading
	{
		get
		{
			return m_PrivateData.m_eTowerState == ETowerState.TOWER_UPGRADING;
		}
	}

	public bool IsUpgradeable
	{
		get
		{
			return m_PrivateData.m_nLevel < TowerCost.Length - 1;
		}
	}

	/// <summary>
	/// Price of the tower itself.
	/// </summary>
	public int TowerValue
	{
		get
		{
			return TowerCost[0];
		}
	}

	/// <summary>
	/// Price of the next level; 0 at the last level.
	/// </summary>
	public int UpgradeCost
	{
		get
		{
			if (!IsUpgradeable)
				return 0;
			return TowerCost[m_PrivateData.m_nLevel + 1];
		}
	}

	/// <summary>
	/// The tower and every level it has reached.
	/// </summary>
	public int TotalCost
	{
		get
		{
			int nCost = 0;
			for (int i = 0; i <= m_PrivateData.m_nLevel; i++)
				nCost += TowerCost[i];
			return nCost;
		}
	}

	/// <summary>
	/// Part of the running upgrade done, 0 to 1; 0 when not upgrading.
	/// </summary>
	public float PercentToUpgrade
	{
		get
		{
			if (!IsUpgrading)
				return 0f;
			return 1f - m_PrivateData.m_fUpgradeTimer / _UpgradeTime[m_PrivateData.m_nLevel + 1];
		}
	}

	/// <summary>
	/// Part of this level's kills still to be made, 1 to 0; 0 at the last level.
	/// </summary>
	public float MonstersPercentToUpgrade
	{
		get
		{
			if (!IsUpgradeable || _MonstersToUpgrade[m_PrivateData.m_nLevel + 1] <= 0)
				return 0f;
			return Mathf.Clamp01(1f - (float)m_PrivateData.m_nKillsAtLevel / _MonstersToUpgrade[m_PrivateData.m_nLevel + 1]);
		}
	}

	public float Range
	{
		get
		{
			return _Range[m_PrivateData.m_nLevel];
		}
	}

	public float Power
	{
		get
		{
			return _Power[m_PrivateData.m_nLevel];
		}
	}

	/// <summary>
	/// Kills since the last ResetTowerCounterKills.
	/// </summary>
	public int NumKills
	{
		get
		{
			return m_PrivateData.m_nKills;
		}
		set
		{
			m_PrivateData.m_nKills = value;
		}
	}

	public string TowerPlaceName
	{
		get
		{
			return m_PrivateData.m_strTowerPlaceName;
		}
	}

	public string PrefabName
	{
		get
		{
			return m_PrivateData.m_strPrefabName;
		}
		set
		{
			m_PrivateData.m_strPrefabName = value;
		}
	}

	/// <summary>
	/// Set by TowerManager: a twin tower with another twin tower in its range.
	/// </summary>
	public bool IsTwinConnected
	{
		get
		{
			return m_bTwinConnected;
		}
		set
		{
			m_bTwinConnected = value;
		}
	}
	#endregion

	#region life
	void Awake()
	{
		m_COTransform = transform;
		m_CORange = GetComponentInChildren<FadeInOutTowerRange>();
		m_tCannons = GetComponentsInChildren<Cannon>();
		m_tGatlings = GetComponentsInChildren<Gatling>();
		EnableGatlings(null);
	}

	/// <summary>
	/// Called by TowerManager each logic tick while the tower stands on its place.
	/// </summary>
	public void MyLogicUpdate()
	{
		switch (m_PrivateData.m_eTowerState)
		{
		case ETowerState.TOWER_UPGRADING:
			UpdateUpgrading();
			break;

		case ETowerState.TOWER_ACTIVE:
			if (!m_bSleep)
				UpdateFire();
			break;
		}
	}

	void UpdateUpgrading()
	{
		m_PrivateData.m_fUpgradeTimer -= LogicManager.deltaTime;
		if (m_PrivateData.m_fUpgradeTimer <= 0f)
			EndUpgrade();
	}

	void UpdateFire()
	{
		if (_TowerType == ETowerType.TOWER_GENERAL)
			return;

		m_PrivateData.m_fFireTimer -= LogicManager.deltaTime;
		if (m_PrivateData.m_fFireTimer > 0f)
			return;

		bool bFired;
		switch (_TowerType)
		{
		case ETowerType.TOWER_DROP_COINS:
			bFired = DropCoin();
			break;
		case ETowerType.TOWER_TESLA:
			bFired = FireTesla();
			break;
		case ETowerType.TOWER_LASER:
			bFired = FireLaser();
			break;
		default:
			bFired = FireBullet();
			break;
		}

		// Without a target the tower stays loaded and fires as soon as a monster comes in range.
		if (bFired)
			m_PrivateData.m_fFireTimer = _FireRate[m_PrivateData.m_nLevel];
		else
			m_PrivateData.m_fFireTimer = 0f;
	}
	#endregion

	#region shooting
	bool HitsMonster(Monster coMonster)
	{
		if (coMonster.DestArmor <= 0f)
			return false;

		if (coMonster.MonsterType == Monster.EMonsterType.MONSTER_RED)
			return _TowerType != ETowerType.TOWER_BLUE;

		return _TowerType != ETowerType.TOWER_RED;
	}

	/// <summary>
	/// The monster of this tower's colours furthest along the path in range, or null.
	/// </summary>
	Monster FindTarget()
	{
		MonsterManager.instance.GetMonstersInRangeSorted(ref m_lMonstersInRange, m_COTransform.position, Range);
		for (int i = 0; i < m_lMonstersInRange.Count; i++)
		{
			if (HitsMonster(m_lMonstersInRange[i].m_COObj))
				return m_lMonstersInRange[i].m_COObj;
		}
		return null;
	}

	bool FireBullet()
	{
		Monster coTarget = FindTarget();
		EnableGatlings(coTarget);
		if (coTarget == null)
			return false;

		EmitFire(coTarget);

		// The bullet hits its target and, with a hit radius, the monsters of its colours around it.
		m_lMonstersHit.Clear();
		if (_HitRadius > 0f)
			MonsterManager.instance.GetMonstersInRange(ref m_lMonstersHit, coTarget.Position, _HitRadius);
		else
			m_lMonstersHit.Add(new MonsterManager.CMonsterDistPair(0f, coTarget));

		float fPower = Power;
		int nNumHit = 0;
		Monster coMonster;
		for (int i = 0; i < m_lMonstersHit.Count; i++)
		{
			coMonster = m_lMonstersHit[i].m_COObj;
			if (!HitsMonster(coMonster))
				continue;

			nNumHit++;
			bool bKilled;
			if (_TowerType == ETowerType.TOWER_SLOW)
				bKilled = coMonster.EvHitByBullet(fPower, _SlowTime, _SlowValue);
			else
				bKilled = coMonster.EvHitByBullet(fPower);

			if (bKilled)
				EvKilledMonster();
		}

		if (_TowerType == ETowerType.TOWER_RED)
			JDAchievements.instance.EvBulletRedHit(nNumHit);
		else if (_TowerType == ETowerType.TOWER_BLUE)
			JDAchievements.instance.EvBulletBlueHit(nNumHit);

		return true;
	}

	/// <summary>
	/// Lightning strikes every monster of the tower's colours in range.
	/// </summary>
	bool FireTesla()
	{
		MonsterManager.instance.GetMonstersInRange(ref m_lMonstersInRange, m_COTransform.position, Range);
		float fPower = Power;
		Monster coTarget = null;
		Monster coMonster;
		for (int i = 0; i < m_lMonstersInRange.Count; i++)
		{
			coMonster = m_lMonstersInRange[i].m_COObj;
			if (!HitsMonster(coMonster))
				continue;

			if (coTarget == null)
			{
				coTarget = coMonster;
				EmitFire(coTarget);
			}

			if (coMonster.EvHitByTesla(fPower))
				EvKilledMonster();
		}

		return coTarget != null;
	}

	bool FireLaser()
	{
		Monster coTarget = FindTarget();
		EnableGatlings(coTarget);
		if (coTarget == null)
			return false;

		EmitFire(coTarget);
		coTarget.EvHitByLaser();
		if (coTarget.Hit(Power))
			EvKilledMonster();

		return true;
	}

	bool DropCoin()
	{
		Coin coCoin = CoinsManager.instance.CreateCoin(m_COTransform.position).GetComponent<Coin>();
		coCoin.SetMoney(Power);
		coCoin.SetSplineDir(Vector3.forward);
		return true;
	}

	/// <summary>
	/// Turns the cannons to the target and shows the shot.
	/// </summary>
	void EmitFire(Monster coTarget)
	{
		Vector3 vTarget = coTarget.Position;
		for (int i = 0; i < m_tCannons.Length; i++)
		{
			Transform toCannon = m_tCannons[i].transform;
			Vector3 vLook = vTarget;
			vLook.y = toCannon.position.y;
			toCannon.LookAt(vLook);

			if (m_tCannons[i].FxShoot)
			{
				GameObject goFx = Instantiate(m_tCannons[i].FxShoot, toCannon.position + toCannon.rotation * m_tCannons[i].FxOffsetPos, toCannon.rotation) as GameObject;
				FxManager.instance.AddFx(goFx);
			}
		}

		if (_FxFire != FxManager.EFxId.NONE)
			FxManager.instance.EmitFx(_FxFire, m_COTransform.position);
		if (_FxHit != FxManager.EFxId.NONE)
			FxManager.instance.EmitFx(_FxHit, vTarget);
	}

	/// <summary>
	/// Gatling parts shoot at the target while there is one.
	/// </summary>
	void EnableGatlings(Monster coTarget)
	{
		for (int i = 0; i < m_tGatlings.Length; i++)
		{
			if (coTarget != null)
				m_tGatlings[i].Target = coTarget.gameObject;
			m_tGatlings[i].enabled = coTarget != null;
		}
	}

	void EvKilledMonster()
	{
		m_PrivateData.m_nKills++;
		m_PrivateData.m_nKillsAtLevel++;

		if (EventTowerKilledMonster != null)
			EventTowerKilledMonster(this);
	}

	/// <summary>
	/// The tower sleeps while no monster of its colours is on the stage.
	/// </summary>
	public void UpdateSleep()
	{
		bool bRed = _TowerType != ETowerType.TOWER_BLUE && GameStatus.instance.NumMonsterType(Monster.EMonsterType.MONSTER_RED) > 0;
		bool bBlue = _TowerType != ETowerType.TOWER_RED && GameStatus.instance.NumMonsterType(Monster.EMonsterType.MONSTER_BLUE) > 0;
		m_bSleep = !(bRed || bBlue);

		if (m_bSleep)
			EnableGatlings(null);
	}
	#endregion

	#region placing
	/// <summary>
	/// Level.CreateTowerToDrag: the new tower follows the finger until Drag sends OnDropTower.
	/// </summary>
	public void StartDraging(int nTowerNumber)
	{
		m_PrivateData.m_nTowerNumber = nTowerNumber;
		m_PrivateData.m_eTowerState = ETowerState.TOWER_DRAGING;

		if (m_CORange)
			m_CORange.FadeIn();
	}

	/// <summary>
	/// Drag's message when the finger is lifted: the tower is bought on the free place under it,
	/// or removed unpaid.
	/// </summary>
	void OnDropTower(bool bByPlayer)
	{
		DropOnPlace(TowerPlaceManager.instance.GetTowerPlaceAt(m_COTransform.position), bByPlayer);
	}

	/// <summary>
	/// Drag's message when another tower is picked while this one is still dragged.
	/// </summary>
	void KillYourself()
	{
		if (m_PrivateData.m_eTowerState == ETowerState.TOWER_DRAGING)
			Destroy(gameObject);
	}

	/// <summary>
	/// Takes a free place, pays for the tower and registers it; returns false (and removes the
	/// tower) when the place is missing or taken.
	/// </summary>
	public bool DropOnPlace(TowerPlace coPlace, bool bByPlayer)
	{
		if (coPlace == null || !coPlace.IsFree)
		{
			if (m_CORange)
				m_CORange.FadeOut();
			Destroy(gameObject);
			return false;
		}

		TakePlace(coPlace);
		m_PrivateData.m_eTowerState = ETowerState.TOWER_ACTIVE;
		m_PrivateData.m_fFireTimer = 0f;

		if (m_CORange)
		{
			m_CORange.EvOnTowerPlace();
			if (bByPlayer)
				m_CORange.FadeIn(m_CORange._TimeActive);
			else
				m_CORange.FadeOut();
		}

		GameStatus.instance.EvBuyTower(this);
		if (_TowerType == ETowerType.TOWER_DROP_COINS)
			GUICamera.instance.EvBuyTowerDropCoin();

		TowerManager.instance.AddTower(this);

		GameStatus.instance.EvDropTower(this);
		JDAchievements.instance.EvTowerDropped(this);
		if (_TowerType == ETowerType.TOWER_TWIN)
			JDAchievements.instance.EvTwinTowerBuilded();

		return true;
	}

	void TakePlace(TowerPlace coPlace)
	{
		m_COTowerPlace = coPlace;
		m_COTowerPlace.SetTower(this);
		m_PrivateData.m_strTowerPlaceName = coPlace.name;

		Vector3 vPos = coPlace.transform.position;
		HelperClass.instance.CalcPosY(ref vPos);
		m_COTransform.position = vPos;
	}

	/// <summary>
	/// Frees the place and removes the tower, without refund.
	/// </summary>
	public void RemoveFromStage()
	{
		if (m_COTowerPlace)
			m_COTowerPlace.FreePlace();
		m_COTowerPlace = null;

		Destroy(gameObject);
	}
	#endregion

	#region menu and upgrade
	/// <summary>
	/// A tap on the placed tower opens the tower menu and shows the range.
	/// </summary>
	public void OnClick()
	{
		if (m_CORange)
			m_CORange.FadeIn();

		GUIMenuTowerSelect.instance.onClickTower(this);
	}

	public void UnselectTower()
	{
		if (m_CORange)
			m_CORange.FadeOut();
	}

	/// <summary>
	/// The upgrade button: pays for the next level, which is reached after its upgrade time.
	/// </summary>
	public void BuyUpgrade()
	{
		GameStatus.instance.EvBuyUpgradeTower(this);
		UpgradeTower(true);
	}

	/// <summary>
	/// Starts the next level, unpaid: timed (the tower does not fire meanwhile) or at once.
	/// </summary>
	public void UpgradeTower(bool bTimed)
	{
		if (!IsUpgradeable)
			return;

		if (bTimed)
		{
			m_PrivateData.m_eTowerState = ETowerState.TOWER_UPGRADING;
			m_PrivateData.m_fUpgradeTimer = _UpgradeTime[m_PrivateData.m_nLevel + 1];
			EnableGatlings(null);
		}
		else
		{
			EndUpgrade();
		}
	}

	void EndUpgrade()
	{
		m_PrivateData.m_nLevel++;
		m_PrivateData.m_nKillsAtLevel = 0;
		m_PrivateData.m_fUpgradeTimer = 0f;
		m_PrivateData.m_eTowerState = ETowerState.TOWER_ACTIVE;

		if (_FxUpgrade != FxManager.EFxId.NONE)
			FxManager.instance.EmitFx(_FxUpgrade, m_COTransform.position);

		// The range has changed, so generals and twins look again at whom they reach.
		TowerManager.instance.UpdateTowersLinks(false);

		JDAchievements.instance.EvTowerUpgrade(this);
	}

	/// <summary>
	/// Sells the tower: coins worth the sell part of TotalCost drop, the place is freed.
	/// </summary>
	public void SellTower()
	{
		if (GUIMenuTowerSelect.instance.IsOverTower(this))
			GUIMenuTowerSelect.instance.onSellTower(this);

		GameStatus.instance.EvSellTower(this);
		if (_TowerType == ETowerType.TOWER_DROP_COINS)
			GUICamera.instance.EvSellTowerDropCoin();

		if (_FxSell)
			Instantiate(_FxSell, m_COTransform.position, _FxSell.transform.rotation);

		TowerManager.instance.RemoveTower(this);
		RemoveFromStage();
	}

	public void EvEndGame()
	{
		EnableGatlings(null);
	}
	#endregion

	#region save/load
	public void Save(string strTowerName)
	{
		JellyPrefs.SaveObject(strTowerName, m_PrivateData);
	}

	/// <summary>
	/// Puts a tower made from its prefab back on its saved place, as saved (paid already).
	/// </summary>
	public void Load(PrivateData pPrivateData)
	{
		m_PrivateData = pPrivateData;
		TakePlace(TowerPlaceManager.instance.GetTowerPlace(m_PrivateData.m_strTowerPlaceName));

		if (m_CORange)
			m_CORange.EvOnTowerPlace();

		if (_TowerType == ETowerType.TOWER_DROP_COINS)
			GUICamera.instance.EvBuyTowerDropCoin();

		// An upgrade under way shows its progress icon again where the menu would put it; the menu
		// is then let go of the tower, as after buying the upgrade.
		if (IsUpgrading)
		{
			GUIMenuTowerSelect.instance.PlaceOverTower(this);
			GUIButtonUpgrade.instance.CreateUpgradeIcon(this);
			GUIMenuTowerSelect.instance.onUnselectTower(this);
		}
	}

	[System.Serializable]
	public class PrivateData
	{
		public int m_nTowerNumber;
		public int m_nLevel;
		public int m_nKills;
		public int m_nKillsAtLevel;
		public float m_fFireTimer;
		public float m_fUpgradeTimer;
		public string m_strPrefabName = string.Empty;
		public string m_strTowerPlaceName = string.Empty;
		public ETowerState m_eTowerState = ETowerState.TOWER_DRAGING;
	}
	#endregion
}
