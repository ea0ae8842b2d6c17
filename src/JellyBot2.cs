/*
 * Plays a tower-defence stage by reacting to game events. When the first wave enters, and each
 * time the tracked wave is cleared, it replays affordable steps from a recorded plan; once the
 * plan runs out, it buys and upgrades towers chosen from the current wave's monster names plus
 * random rolls. Each purchase made outside replay is appended to the plan, tagged with the wave
 * index. A restart keeps only the purchases up to the last cleared wave and, after too many
 * restarts without progress, cuts the plan back by a growing number of waves. Statistics go to a
 * text log on each restart.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class JellyBot2 : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake so the component can be reached statically.
	/// </summary>
	public static JellyBot2 instance;
	//==================================================================
	private int m_nActivatedWaves = 0;
	/// <summary>
	/// The wave purchases are aimed at; its boss, or otherwise its regular monster, decides which
	/// tower GetTower returns.
	/// </summary>
	private Wave m_COCurrentWave = null;
	/// <summary>
	/// Index of the wave expected to be cleared next; recorded actions are tagged with it and
	/// RestartStage sets it back to 0.
	/// </summary>
	private int m_nKillingCurrentWave = 0;
	/// <summary>
	/// Restarts since the plan last grew; SaveBotActions zeroes it on progress and RestartStage
	/// compares it with m_nNumTriesBeforeReturn.
	/// </summary>
	private int m_nCurrNumTries = 0;
	private int m_nTotalNumTries = 0;
	/// <summary>
	/// Highest count of cleared waves over all runs (clearing wave index 4 stores 5); bounds the
	/// loops in WriteLogToFile.
	/// </summary>
	private int m_nMaxWaveKilled = 0;
	/// <summary>
	/// Same count as m_nMaxWaveKilled but lowered when RestartStage steps back, so those waves must
	/// be reached again.
	/// </summary>
	private int m_nCurrMaxWaveKilled = 0;
	
	/// <summary>
	/// Coin money picked up since the last coin-triggered purchase; reset at 50 or on restart.
	/// </summary>
	private float m_fCoinsCatched = 0;
	
	public bool _PlayPerfect = true;
	public bool _SellTowers = true;
	
	/// <summary>
	/// Alternation flags for GetTower: true means the next pick for that monster kind is the
	/// single-colour tower, false means the red-blue one.
	/// </summary>
	private bool m_bLastRedNormalRB = true;
	private bool m_bLastBlueNormalRB = true;
	private bool m_bLastBlueFastRB = true;
	
	public int PrevSpeed {
		get {
			return m_nPrevSpeed;	
		}
		set {
			m_nPrevSpeed = value;	
		}
	}
	
	private int m_nPrevSpeed = 1;
	
	/// <summary>
	/// Replay queue for the current run, refilled from the full plan on each restart and consumed
	/// from the front by ActivateSavedActions.
	/// </summary>
	private List<BotAction> m_vCurrentActions = new List<BotAction>();
	/// <summary>
	/// Full recorded plan in purchase order; RestartStage trims it only from the end, so that order
	/// matters.
	/// </summary>
	private List<BotAction> m_vAllSavedWaveActions = new List<BotAction>();
	
	public List<BotAction> WaveActions {
		get {
			return m_vAllSavedWaveActions;	
		}
		set {
			m_vAllSavedWaveActions = value;
		}
	}
	
	/// <summary>
	/// Index is the wave index; the value counts how often SaveBotActions saw that wave become the
	/// furthest cleared one in a run.
	/// </summary>
	private List<int> m_vNumPerfects = new List<int>();
	
	public List<int> NumPerfects {
		get {
			return m_vNumPerfects;	
		}
		set {
			m_vNumPerfects = value;
		}
	}
	
	/// <summary>
	/// Restart counts keyed by wave: RestartStage keys by the wave being fought, SaveBotActions by
	/// the cleared-wave count.
	/// </summary>
	private Dictionary<int, int> m_vNumRestertStage = new Dictionary<int, int>();
	public Dictionary<int, int> NumRestartStage {
		get {
			return m_vNumRestertStage;	
		}
		set {
			m_vNumRestertStage = value;
		}
	}
	
	/// <summary>
	/// Step-backs taken from a given m_nCurrMaxWaveKilled; the value is also how many waves to step
	/// back, so repeated failures at the same point step back further.
	/// </summary>
	private Dictionary<int, int> m_vNumReturns = new Dictionary<int, int> ();
	
	/// <summary>
	/// Restarts allowed without progress before RestartStage steps back.
	/// </summary>
	private int m_nNumTriesBeforeReturn = 20;
	
	public int CurrNumTries {
		get {
			return m_nCurrNumTries;	
		}
		set {
			m_nCurrNumTries = value;	
		}
	}
	
	public int TotalNumTries {
		get {
			return m_nTotalNumTries;	
		}
		set {
			m_nTotalNumTries = value;	
		}
	}
	
	public int MaxWaveKilled {
		get {
			return m_nMaxWaveKilled;	
		}
		set {
			m_nMaxWaveKilled = value;	
		}
	}
	
	public int NumTriesBeforeReturn {
		get {
			return m_nNumTriesBeforeReturn;
		}
		set {
			m_nNumTriesBeforeReturn = value;
			// Values below 1 are raised to 1.
			if (m_nNumTriesBeforeReturn < 1)
				m_nNumTriesBeforeReturn = 1;
		}
	}
	
	/// <summary>
	/// Kill tallies per tower place name, one entry per distinct tower name dropped there; read
	/// back only by WriteLogToFile.
	/// </summary>
	private Dictionary<string, List<TowerPlaceData>> m_vTowerPlaceData = new Dictionary<string, List<TowerPlaceData>>();
	
	//==================================================================
	void Awake() {
		instance = this;
		
		// Every handler subscribed here is removed in OnDestroy; the two lists must stay in step.
		Coin.EventCoinPressed += new Coin.delegateEvCoin(EvCoinPressed);
		
		GameStatus.EventTowerDropped += new GameStatus.delegateEvTower(EvTowerDropped);
		
		GameStatus.EventWaveStartedEntering += new GameStatus.delegateEvWave(EvWaveStartedEntering);
		GameStatus.EventWaveDestroid += new GameStatus.delegateEvWave(EvWaveDestroid);
		
		GameStatus.EventMonsterReachedEndPath += new GameStatus.delegateEvMonster(EvMonsterReachEndPath);
		
		GameStatus.EventGamePaused += new GameStatus.delegateEvBool(EvGamePaused);
		
		Level.EventGameRestart += new Level.delegateEvVoid(RestartStage);
		
		Tower.EventTowerKilledMonster += new Tower.delegateTower(EvTowerKilledMonster);
	}
	
	//==================================================================
	void Start () {
		// Raises the same restart flag that EvMonsterReachEndPath and EvEndGame set.
		LogicManager.RestartStage = true;
		SoundManager.instance._Enabled = false;
	}
	
	void Update () {
		// Polled every frame with a fixed particle-object name.
		FxManager.instance.CheckParticlesIfActive("FX RED - Bullet Trail(Clone)");
	}
	
	//==================================================================
	void OnDestroy() {
		// Removing a newly built delegate works because delegates compare equal by target and
		// method, so this matches the one added in Awake.
		Coin.EventCoinPressed -= new Coin.delegateEvCoin(EvCoinPressed);
		
		GameStatus.EventTowerDropped -= new GameStatus.delegateEvTower(EvTowerDropped);
		
		GameStatus.EventWaveStartedEntering -= new GameStatus.delegateEvWave(EvWaveStartedEntering);
		GameStatus.EventWaveDestroid -= new GameStatus.delegateEvWave(EvWaveDestroid);
		
		GameStatus.EventMonsterReachedEndPath -= new GameStatus.delegateEvMonster(EvMonsterReachEndPath);
		
		GameStatus.EventGamePaused -= new GameStatus.delegateEvBool(EvGamePaused);
		
		Level.EventGameRestart -= new Level.delegateEvVoid(RestartStage);
		
		Tower.EventTowerKilledMonster -= new Tower.delegateTower(EvTowerKilledMonster);
	}
	
	//==================================================================
	private GameObject GetTower(GameObject goMonster) {
		// Colour is matched first, then the Fast, Normal, Slow and Boss keywords in that order, so
		// a name holding two keywords takes the first one checked.
		if (goMonster.name.Contains("Monster Red")) {
			if (goMonster.name.Contains("Fast")) {
				return GUICamera.instance.GetActiveTower("Tower RedBlue");
			}
			else if (goMonster.name.Contains("Normal")) {
				
				//========================================
				if (m_bLastRedNormalRB) {
					// Red normal monsters alternate towers: three calls in a row give Red,
					// RedBlue, Red.
					m_bLastRedNormalRB = !m_bLastRedNormalRB;
					return GUICamera.instance.GetActiveTower("Tower Red");
				}
				else {
					m_bLastRedNormalRB = !m_bLastRedNormalRB;
					return GUICamera.instance.GetActiveTower("Tower RedBlue");					
				}
			}
			else if (goMonster.name.Contains("Slow")) {
				return GUICamera.instance.GetActiveTower("Tower Red");
			}
			else if (goMonster.name.Contains("Boss")) {
				return GUICamera.instance.GetActiveTower("Tower Red");
			}
			
			// Red monster with no known keyword: prints its name and returns null, which
			// PlaceTower treats as nothing to buy.
			print("Nieznany potworek - " + goMonster.name);
			
			return null;
		}
		else if (goMonster.name.Contains("Monster Blue")) {
			if (goMonster.name.Contains("Fast")) {
				
				//========================================
				if (m_bLastBlueFastRB) {
					// Blue fast monsters alternate Blue and RedBlue with their own flag,
					// independent of the blue normal flag.
					m_bLastBlueFastRB = !m_bLastBlueFastRB;
					return GUICamera.instance.GetActiveTower("Tower Blue");
				}
				else {
					m_bLastBlueFastRB = !m_bLastBlueFastRB;
					return GUICamera.instance.GetActiveTower("Tower RedBlue");					
				}
			}
			else if (goMonster.name.Contains("Normal")) {
				
				//========================================
				if (m_bLastBlueNormalRB) {
					m_bLastBlueNormalRB = !m_bLastBlueNormalRB;
					return GUICamera.instance.GetActiveTower("Tower Blue");
				}
				else {
					m_bLastBlueNormalRB = !m_bLastBlueNormalRB;
					return GUICamera.instance.GetActiveTower("Tower RedBlue");					
				}
			}
			else if (goMonster.name.Contains("Slow")) {
				return GUICamera.instance.GetActiveTower("Tower Blue");
			}
			else if (goMonster.name.Contains("Boss")) {
				return GUICamera.instance.GetActiveTower("Tower Blue");
			}
			
			print("Nieznany potworek - " + goMonster.name);
			
			return null;
		}
		// Neither colour appears in the name.
		print("Nieznany potworek - " + goMonster.name);
		
		return null;
	}
	
	//==================================================================
	private bool PlaceTower() {
		GameObject goTower = null;
		TowerPlace coTowerPlace = null;
		bool bResult = false;
			
		// A boss on the wave takes priority over its regular monsters when choosing the tower.
		if (m_COCurrentWave.MonstersBoss) {
			// GetTower flips its alternation flag even if the placement below is unaffordable or
			// fails.
			goTower = GetTower(m_COCurrentWave.MonstersBoss);
			coTowerPlace = TowerManager.instance.GetRandTowerPlace();
			// Only TowerCost[0], the base price, is checked against money; the place is picked at
			// random and may be null.
			if (goTower && coTowerPlace 
				&& goTower.GetComponent<Tower>().TowerCost[0] <= GameStatus.instance.CurrentMoney) {
				
				bResult = TowerManager.instance.PlaceTowerOnPlace(goTower, coTowerPlace);
				if (bResult) {
					// Only successful placements enter the plan, tagged with the current wave
					// index.
					CreateBAPlaceTower(goTower, coTowerPlace.name);
				}
				
			}
		}
		else if (m_COCurrentWave.MonstersToSpawn) {
			
			goTower = GetTower(m_COCurrentWave.MonstersToSpawn);
			coTowerPlace = TowerManager.instance.GetRandTowerPlace();
			
			if (goTower && coTowerPlace
				&& goTower.GetComponent<Tower>().TowerCost[0] <= GameStatus.instance.CurrentMoney) {
				
				bResult = TowerManager.instance.PlaceTowerOnPlace(goTower, coTowerPlace);
				if (bResult) {
					CreateBAPlaceTower(goTower, coTowerPlace.name);
				}
				
			}
			
		}
		
		// False when nothing was placed, which ends the buying loops in EvWaveDestroid and
		// EvWaveStartedEntering.
		return bResult;
	}
	
	//==================================================================
	private void UpdateNextCurrentWave() {
		// Moves past the cleared wave, then skips waves with no active, boss or pending monsters;
		// e.g. with index 2 cleared, wave 3 empty and wave 4 populated, the index becomes 4 and
		// m_COCurrentWave becomes wave 4. If no wave qualifies, the index ends at NumWaves and
		// m_COCurrentWave keeps its previous value.
		m_nKillingCurrentWave++;
			Wave coWave = null;
			while (m_nKillingCurrentWave < WaveManager.instance.NumWaves) {
				coWave = WaveManager.instance.GetWave(m_nKillingCurrentWave);
				if (coWave.NumActiveMonsters > 0 || coWave.MonstersBoss 
					|| coWave.NumMonstersToSpawn > 0) {
					m_COCurrentWave = coWave;
					return;
				}
				else {
					m_nKillingCurrentWave++;
				}
			}
	}
	
	//==================================================================
	private bool UpgradeTower(Tower coTower) {
		// A null tower from a lookup simply yields false.
		if (coTower != null && coTower.TowerState == Tower.ETowerState.TOWER_ACTIVE &&
				coTower.UpgradeCost <= GameStatus.instance.CurrentMoney) {
			// Payment goes through GameStatus before the tower upgrades itself; BotUpgradeTower
			// uses the same order.
			GameStatus.instance.EvBuyUpgradeTower(coTower);
			coTower.UpgradeTower(true);
			
			// Recorded by place name, so replay upgrades whatever tower stands there at that time.
			CreateBAUpgradeTower(coTower.TowerPlaceName);
			
			return true;
		}
		
		return false;
	}
	
	//==================================================================
	private void CreateBAPlaceTower(GameObject goTower, string strPlaceName) {
		m_vAllSavedWaveActions.Add(new BotPlaceTower(this, goTower, strPlaceName, m_nKillingCurrentWave));
	}
	
	//==================================================================
	private void CreateBAUpgradeTower(string strPlaceName) {
		m_vAllSavedWaveActions.Add(new BotUpgradeTower(this, strPlaceName, m_nKillingCurrentWave));
	}
	
	//==================================================================
	private void CreateEmptyAction() {
		m_vAllSavedWaveActions.Add(new BotEmptyAction());
	}
	
	//==================================================================
	public class BotAction {
		public int m_nCurrentWave;
		
		
		public BotAction() {
			
		}
		//--------------------------------------
		public virtual bool Activate() {
			return false;
		}
		//--------------------------------------
		public virtual float GetActionCost() {
			return 0f;
		}
		//--------------------------------------
		public int CurrentWave {
			get {
				return m_nCurrentWave;
			}
		}
	}
	//==================================================================
	public class BotEmptyAction : BotAction {
		public BotEmptyAction() {
			
		}
		//--------------------------------------
		public override bool Activate() {
			return false;
		}
		
		public override float GetActionCost() {
			return 0f;
		}
	}
	//==================================================================
	public class BotPlaceTower : BotAction {
		/// <summary>
		/// The tower object GetTower returned; the place is looked up again by name at replay.
		/// </summary>
		public GameObject m_GOTower;
		public string m_strPlaceName;
		public JellyBot2 m_COBot;
		
		//--------------------------------------
		public BotPlaceTower(JellyBot2 coBot, GameObject goTower, string strPlaceName, int nCurrentWave) {
			m_COBot = coBot;
			m_GOTower = goTower;
			m_strPlaceName = strPlaceName;
			m_nCurrentWave = nCurrentWave;
		}

		//--------------------------------------
		public override bool Activate() {
			
			return TowerManager.instance.PlaceTowerOnPlace(m_GOTower, 
					TowerPlaceManager.instance.GetTowerPlace(m_strPlaceName));
		}
		//--------------------------------------
		public override float GetActionCost() {
			// Base price only, matching PlaceTower's check.
			return m_GOTower.GetComponent<Tower>().TowerCost[0];
		}
	}
	//==================================================================
	public class BotUpgradeTower : BotAction {
		public string m_strPlaceName;
		public JellyBot2 m_COBot;
		
		//--------------------------------------
		public BotUpgradeTower(JellyBot2 coBot, string strPlaceName, int nCurrentWave) {
			m_COBot = coBot;
			m_strPlaceName = strPlaceName;
			m_nCurrentWave = nCurrentWave;
		}
		//--------------------------------------
		public override bool Activate() {
			
			// Same checks and payment order as JellyBot2.UpgradeTower, but nothing is recorded, so
			// a replay does not grow the plan.
			Tower coTower = TowerManager.instance.GetTowerByPlace(m_strPlaceName);
			if (coTower != null && coTower.TowerState == Tower.ETowerState.TOWER_ACTIVE &&
				coTower.UpgradeCost <= GameStatus.instance.CurrentMoney) {
				GameStatus.instance.EvBuyUpgradeTower(coTower);
				coTower.UpgradeTower(true);
				return true;
			}
			
			return false;
		}
		//--------------------------------------
		public override float GetActionCost() {
			Tower coTower = TowerManager.instance.GetTowerByPlace(m_strPlaceName);
			// With no tower on the place the cost is 0, so ActivateSavedActions activates it, the
			// activation fails, and the action is dropped instead of blocking the queue.
			return coTower != null ? coTower.UpgradeCost : 0f;
		}
	}
	//==================================================================
	public class BotWaveActions {
		public List<BotAction> m_vActions;
		public int m_nCurrentMoney;
		public int m_nNumMonstersOnStage;
		public int m_nCurrentLife;
		
		
		//--------------------------------------
		public BotWaveActions(int nCurrentMoney, int nCurrentLife, int nNumMonsters, List<BotAction> vActions) {
			m_vActions = vActions;
			m_nCurrentMoney = nCurrentMoney;
			m_nNumMonstersOnStage = nNumMonsters;
			m_nCurrentLife = nCurrentLife;
		}
	}
	//==================================================================
	private void ActivateSavedActions() {
		
		// Runs the queue strictly in order: each affordable head is activated and removed (i--
		// keeps the index on the new head), and the first unaffordable action ends the pass. E.g.
		// with 60 money and costs 50, 70, 10, the first runs and the pass stops at 70 even though
		// 10 would fit.
		for (int i = 0; i < m_vCurrentActions.Count; ++i) {
			if (m_vCurrentActions[i].GetActionCost() <= GameStatus.instance.CurrentMoney) {
				m_vCurrentActions[i].Activate();
				m_vCurrentActions.RemoveAt(i);
				i--;
			}
			else {
				break;
			}
		}
	}
	//==================================================================
	private void SaveBotActions() {
		// Progress bookkeeping runs only when the replay queue is empty, i.e. the run is past its
		// recorded plan.
		if (m_vCurrentActions.Count == 0) {
			
			// The plan grew since the last save, so this run made new progress and the no-progress
			// counter restarts.
			if (m_nSavedActions < m_vAllSavedWaveActions.Count) {
				m_nCurrNumTries = 0;
			}
			
			if (m_nMaxWaveKilled < this.m_nKillingCurrentWave + 1) {
				m_nMaxWaveKilled = this.m_nKillingCurrentWave + 1;
			}
			
			if (m_nCurrMaxWaveKilled < this.m_nKillingCurrentWave + 1) {
				m_nCurrMaxWaveKilled = this.m_nKillingCurrentWave + 1;
				
				// First time this many waves were reached: perfect and restart counts start at 1.
				// Otherwise index m_nKillingCurrentWave equals m_nCurrMaxWaveKilled - 1 here and
				// is incremented.
				if (m_vNumPerfects.Count < m_nCurrMaxWaveKilled) {
					m_vNumPerfects.Add(1);
					if (!m_vNumRestertStage.ContainsKey(m_nCurrMaxWaveKilled)) {
						m_vNumRestertStage.Add(m_nCurrMaxWaveKilled, 1);
					}
					else {
						print("Slownik posiada juz dany klucz = " + m_nCurrMaxWaveKilled);
					}
				}
				else {
					m_vNumPerfects[m_nKillingCurrentWave]++;
					m_vNumRestertStage[m_nKillingCurrentWave]++;
				}
			}
		}
		
		// Runs on every call; RestartStage trims the plan back to this length.
		m_nSavedActions = m_vAllSavedWaveActions.Count;
	}
	//==================================================================
	private void ResetBuyQueque() {
		// The next GetTower pick for each alternating kind is the single-colour tower again.
		m_bLastRedNormalRB = true;
		m_bLastBlueNormalRB = true;
		m_bLastBlueFastRB = true;
	}
	//==================================================================
	private void SellWeakestTower() {
		// Selling happens only with four or more towers.
		if (TowerManager.instance.NumTowers > 3) {
			Tower coTower = TowerManager.instance.GetTowerThePussy();
			if(coTower) {
				coTower.SellTower();
			}
		}
	}
	//==================================================================
	public void WriteLogToFile(string strPath, bool bAppend) {
		// Writes local time, a separator, total tries, one line per wave up to m_nMaxWaveKilled
		// with perfect and restart counts, the kill tallies per place, then the restart counts and
		// perfect counts again as bare columns.
		StreamWriter sw = new StreamWriter(strPath, bAppend);

		string strLine = System.DateTime.Now.ToString();
		sw.WriteLine(strLine);
		
		strLine = "*********************************************************************************************\n";
		sw.WriteLine(strLine);
		
		strLine = "Calkowita liczba prob = " + TotalNumTries;
		sw.WriteLine(strLine);
		
		strLine = string.Empty;
		
		int nIt = 0;
		int nPerf = 0;
		for (int i = 0; i < this.m_nMaxWaveKilled; ++i) {
			
			nIt = 0;
			nPerf = 0;
			
			// Restart counts are looked up with the 0-based loop index as key, perfects with it as
			// list index; missing entries print as 0.
			if (m_vNumRestertStage.ContainsKey(i)) {
				nIt = m_vNumRestertStage[i];
			}
			
			if (m_vNumPerfects.Count > i) {
				nPerf =  m_vNumPerfects[i];
			}
			
			strLine += "Wave no: " + (i + 1) + "    perfect : " + nPerf + "     iteracje : " + nIt + "\n";
		}
		
		sw.WriteLine(strLine);
		//-----------------------------------
		strLine = string.Empty;
		
		Dictionary<string, List<TowerPlaceData>>.Enumerator coTowerPlaceDataEnum = m_vTowerPlaceData.GetEnumerator();
		List<TowerPlaceData> coTowerPdList = null;
		while (coTowerPlaceDataEnum.MoveNext()) {
			coTowerPdList = coTowerPlaceDataEnum.Current.Value;
			strLine = coTowerPlaceDataEnum.Current.Key + " -> ";
			
			for (int i = 0; i < coTowerPdList.Count; ++i) {
				strLine += coTowerPdList[i].TowerName +  " = " + coTowerPdList[i].NumKills + " || ";
			}
			
			// Unity appends "(Clone)" to instantiated object names; it is replaced by a space.
			strLine = strLine.Replace("(Clone)", " ");
			sw.WriteLine(strLine);
			
		}//while
		
		strLine = "Iteracje:";
		sw.WriteLine(strLine);
		
		strLine = string.Empty;
		nIt = 0;
		nPerf = 0;
		for (int i = 0; i < this.m_nMaxWaveKilled; ++i) {
			
			nIt = 0;

			
			if (m_vNumRestertStage.ContainsKey(i)) {
				nIt = m_vNumRestertStage[i];
			}
			
	
			// One number per line, wave by wave.
			strLine += nIt + "\n";
		}
		
		sw.WriteLine(strLine);
		//---------------
		strLine = "Perfecty:";
		sw.WriteLine(strLine);
		
		strLine = string.Empty;
		nIt = 0;
		nPerf = 0;
		for (int i = 0; i < this.m_nMaxWaveKilled; ++i) {
			
			nPerf = 0;
			
			
			if (m_vNumPerfects.Count > i) {
				nPerf =  m_vNumPerfects[i];
			}
			

			strLine += nPerf + "\n";
		}
		
		sw.WriteLine(strLine);
		//-----------------------------------
		
		
		sw.Close();
		
	}
	
	//==================================================================
	//==================================================================
	public class TowerPlaceData {
		private int m_nNumKills = 0;
		private string m_strTowerName = string.Empty;
		
		public TowerPlaceData(string strTowerName, int nNumKills) {
			m_strTowerName = strTowerName;
			m_nNumKills = nNumKills;
		}
		
		public string TowerName {
			get {
				return m_strTowerName;
			}
			set {
				m_strTowerName = value;
			}
		}
		
		public int NumKills {
			get {
				return m_nNumKills;
			}
			set {
				m_nNumKills = value;
			}
		}
	}
	
	//==================================================================
	//==================================================================
	public void RestartStage() {
		
		// The log name is built from the stage name; false overwrites, so the file holds the stats
		// as of the latest restart.
		WriteLogToFile("TempLog" + Level.instance.StageName + ".txt", false);
		
		// Counts a restart against the wave being fought when the run ended.
		if (!m_vNumRestertStage.ContainsKey(this.m_nKillingCurrentWave)) {
			m_vNumRestertStage.Add(this.m_nKillingCurrentWave, 1);
		}
		else {
			m_vNumRestertStage[this.m_nKillingCurrentWave]++;
		}
		
		// Per-run state goes back to the stage start; totals and the plan carry over.
		m_nActivatedWaves = 0;
		m_nKillingCurrentWave = 0;
		//===============
		m_fCoinsCatched = 0;
		m_nCoinUpgradeCounter = 1;
		//===============
		m_bFirstCoinBuyUpgrade = true;
		m_nTotalNumTries++;
		m_nCurrNumTries++;
		
		ResetBuyQueque();
		
		// Restores the speed saved when the restart was requested.
		LogicManager.speedUp = m_nPrevSpeed;
		
		// Drops actions bought after the last save; e.g. 12 saved and 15 now, so the last 3 go
		// because they did not lead to a cleared wave.
		while (m_vAllSavedWaveActions.Count > m_nSavedActions) {
			m_vAllSavedWaveActions.RemoveAt(m_vAllSavedWaveActions.Count - 1);	
		}
		//------------------------
		if (m_nCurrNumTries > m_nNumTriesBeforeReturn 
			&& m_vAllSavedWaveActions.Count > 0) {
			
			if (!m_vNumReturns.ContainsKey(m_nCurrMaxWaveKilled)) {
				m_vNumReturns.Add(m_nCurrMaxWaveKilled, 1);
			}
			else {
				m_vNumReturns[m_nCurrMaxWaveKilled]++;
			}
			
			int nNumReturns = m_vNumReturns[m_nCurrMaxWaveKilled];
			print("Cofam sie o " + nNumReturns);
			
			m_nCurrMaxWaveKilled -= nNumReturns;
			
			// Stepping back past the start discards the plan and return history, so the bot starts
			// fresh.
			if (m_nCurrMaxWaveKilled <= 0) {
				m_nCurrMaxWaveKilled = 0;
				m_vNumReturns.Clear();
				m_vAllSavedWaveActions.Clear();
			}
			else {
				// Removes from the end while tags are at or above the new count, stopping at the
				// first lower one.
				for (int i = m_vAllSavedWaveActions.Count - 1;  i >= 0; --i) {
					if (m_vAllSavedWaveActions[i].CurrentWave >= m_nCurrMaxWaveKilled) {
						m_vAllSavedWaveActions.RemoveAt(i);
					}
					else {
						break;	
					}
				}
			}
			
			print("m_nCurrMaxWaveKilled = " + m_nCurrMaxWaveKilled);
			
			m_nCurrNumTries = 0;
			// The shortened plan is what later restarts trim back to.
			m_nSavedActions = m_vAllSavedWaveActions.Count;
		}//if
		//------------------------
		m_vCurrentActions.Clear();
		// The queue gets the same action objects as the plan, in plan order.
		m_vCurrentActions.AddRange(m_vAllSavedWaveActions);
		
		// Out-of-order cleared waves belonged to the ended run.
		m_vWavesDestroid.Clear();
	}
	
	//==================================================================
	public void ClearData() {
		// Forgets the plan and step-back history; try counters and per-wave counts are kept.
		this.m_nCurrMaxWaveKilled = 0;
		this.m_vNumReturns.Clear();
		this.m_vAllSavedWaveActions.Clear();
	}
	
	//==================================================================
	public string SetNextLevelName() {
		// Stores the stage after the current one under BotStartLevel, cycling from Stage6.3 back
		// to Stage1.1; an unlisted stage name writes nothing. Always returns an empty string.
		switch (Level.instance.StageName) {
			case "Stage1.1":
				SecurePrefs.SetString("BotStartLevel", "Stage1.2");
				break;
			case "Stage1.2":
				SecurePrefs.SetString("BotStartLevel", "Stage1.3");
				break;
			case "Stage1.3":
				SecurePrefs.SetString("BotStartLevel", "Stage2.1");
				break;
			case "Stage2.1":
				SecurePrefs.SetString("BotStartLevel", "Stage2.2");
				break;
			case "Stage2.2":
				SecurePrefs.SetString("BotStartLevel", "Stage2.3");
				break;
			case "Stage2.3":
				SecurePrefs.SetString("BotStartLevel", "Stage3.1");
				break;
			case "Stage3.1":
				SecurePrefs.SetString("BotStartLevel", "Stage3.2");
				break;
			case "Stage3.2":
				SecurePrefs.SetString("BotStartLevel", "Stage3.3");
				break;
			case "Stage3.3":
				SecurePrefs.SetString("BotStartLevel", "Stage4.1");
				break;
			case "Stage4.1":
				SecurePrefs.SetString("BotStartLevel", "Stage4.2");
				break;
			case "Stage4.2":
				SecurePrefs.SetString("BotStartLevel", "Stage4.3");
				break;
			case "Stage4.3":
				SecurePrefs.SetString("BotStartLevel", "Stage5.1");
				break;
			case "Stage5.1":
				SecurePrefs.SetString("BotStartLevel", "Stage5.2");
				break;
			case "Stage5.2":
				SecurePrefs.SetString("BotStartLevel", "Stage5.3");
				break;
			case "Stage5.3":
				SecurePrefs.SetString("BotStartLevel", "Stage6.1");
				break;
			case "Stage6.1":
				SecurePrefs.SetString("BotStartLevel", "Stage6.2");
				break;
			case "Stage6.2":
				SecurePrefs.SetString("BotStartLevel", "Stage6.3");
				break;
			case "Stage6.3":
				SecurePrefs.SetString("BotStartLevel", "Stage1.1");
				break;				
		}
		
		return string.Empty;
	}
	
	//==================================================================
	public void EvMonsterReachEndPath(Monster monster) {
		// In perfect mode any monster reaching the end requests a restart while total tries are
		// under Console.m_nMaxNumTries; speed is saved first so RestartStage can restore it.
		if (_PlayPerfect && TotalNumTries < Console.m_nMaxNumTries)  {
			m_nPrevSpeed = LogicManager.speedUp;
			LogicManager.RestartStage = true;
		}
	}
	
	//==================================================================
	List<int> m_vWavesDestroid = new List<int>();
	public void EvWaveDestroid(Wave coWave) {
		if (coWave.AllMonstersAreKilled) {
			// A later wave cleared first is parked in m_vWavesDestroid and handled when its turn
			// comes.
			if (coWave.WaveID == m_nKillingCurrentWave) {
				SaveBotActions();
				//========= SELL TOWERS ==================
				if (_SellTowers && MonsterManager.instance.NumMonsters > 0) {
					if (GameStatus.instance.NumMonsterType(Monster.EMonsterType.MONSTER_RED) == 0) {
						TowerManager.instance.SellAllTypeTowers(Tower.ETowerType.TOWER_RED);
						m_bLastRedNormalRB = true;
						m_bLastBlueNormalRB = true;
						m_bLastBlueFastRB = true;
					}
					else if (GameStatus.instance.NumMonsterType(Monster.EMonsterType.MONSTER_BLUE) == 0) {
						TowerManager.instance.SellAllTypeTowers(Tower.ETowerType.TOWER_BLUE);
						m_bLastRedNormalRB = true;
						m_bLastBlueNormalRB = true;
						m_bLastBlueFastRB = true;
					}
				}
				//==========================
				UpdateNextCurrentWave();
				//-------------
				int nWaveID = coWave.WaveID;
				// Catches up on waves cleared out of order; e.g. with waves 3 and 4 parked and
				// wave 2 cleared, it saves and advances twice, removing 3 and 4.
				while (m_vWavesDestroid.Contains(nWaveID + 1)) {
					SaveBotActions();
					UpdateNextCurrentWave();
					nWaveID++;
					
					m_vWavesDestroid.Remove(nWaveID);
				}
				//===============================================================
				if (Console.SellWeakestTower) {
					SellWeakestTower();
				}
				
				Monster.EMonsterType monsterType = Monster.EMonsterType.MONSTER_RED;
				// The WaveID check skips a wave UpdateNextCurrentWave left unchanged past the last
				// wave; a red boss sells blue towers, any other boss sells red ones.
				if (m_COCurrentWave.MonstersBoss && m_COCurrentWave.WaveID == m_nKillingCurrentWave) {
					Monster coMonster = m_COCurrentWave.MonstersBoss.GetComponent<Monster>();
					monsterType = coMonster.MonsterType;
					if (coMonster.MonsterType == Monster.EMonsterType.MONSTER_RED) {
						TowerManager.instance.SellAllTypeTowers(Tower.ETowerType.TOWER_BLUE);
					}	//HACK : przed : BOSS uzywa Monster_Red
					else {
						TowerManager.instance.SellAllTypeTowers(Tower.ETowerType.TOWER_RED);	
					}
				}
				else if (m_COCurrentWave.MonstersToSpawn) {
					monsterType = m_COCurrentWave.MonstersToSpawn.GetComponent<Monster>().MonsterType;
				}
				//====================================
				ActivateSavedActions();
				
				if (m_vCurrentActions.Count == 0) {
					
					float fRand = 0;
					bool bPlaced = true;
					// Each round places once and then buys again; the loop stops when a round's
					// final buy returns false.
					while (bPlaced) {
						//--------------------------
						PlaceTower();
						//--------------------------
						// A wave of only its boss has no regular monster and is bought for as any other.
						if (!m_COCurrentWave.MonstersToSpawn || m_COCurrentWave.MonstersToSpawn.name != "Monster Blue Slow") {
							fRand = UnityEngine.Random.value;
							// At 0.5 or below: place again, else upgrade the top killer of the
							// wave's colour, then the top red-blue one. Above 0.5: upgrade the
							// overall top killer, else place.
							if (fRand <= 0.5f) {
								bPlaced = true;
								if (! PlaceTower()) {
									
									if (monsterType == Monster.EMonsterType.MONSTER_RED) {
										bPlaced = UpgradeTower(TowerManager.instance.GetTowerTheKiller(
											Tower.ETowerType.TOWER_RED));
										if (! bPlaced) {
											bPlaced = UpgradeTower(TowerManager.instance.GetTowerTheKiller(
												Tower.ETowerType.TOWER_RED_BLUE));
										}
										
									}
									else {
										bPlaced = UpgradeTower(TowerManager.instance.GetTowerTheKiller(
											Tower.ETowerType.TOWER_BLUE));
										if (! bPlaced) {
											bPlaced = UpgradeTower(TowerManager.instance.GetTowerTheKiller(
												Tower.ETowerType.TOWER_RED_BLUE));
										}
										
									}
								}
							}
							else {
								bPlaced = true;
								if (!UpgradeTower(TowerManager.instance.GetTowerTheKiller())) {
									bPlaced = PlaceTower();
								}
							}
						}
						else {
							
							// A Blue Slow wave only upgrades the top blue tower.
							bPlaced = UpgradeTower(TowerManager.instance.GetTowerTheKiller(
								Tower.ETowerType.TOWER_BLUE));
						}
						
					}//while
					// Alternation starts fresh for the next buying round.
					ResetBuyQueque();
				}//if CurrentActions.count
				
				TowerManager.instance.ResetTowerCounterKills();
			}
			else {
				m_vWavesDestroid.Add(coWave.WaveID);	
			}
		}
		else { //if(!allmonsterskilled)
			// Outside perfect mode a wave that ends without being fully killed still moves the
			// tracked wave on.
			if (!_PlayPerfect) {
				UpdateNextCurrentWave();
			}
		}
	}
	
	//==================================================================
	public void EvWaveStartedEntering(Wave currWave) {
		
		// Only the first wave of a run sets game speed from GameStatus and triggers opening
		// purchases.
		if (m_nActivatedWaves == 0) {
			LogicManager.speedUp = GameStatus.instance.SpeedUp;
			
			m_COCurrentWave = currWave;
			ActivateSavedActions();
			
			if (m_vCurrentActions.Count == 0) {
				while (PlaceTower()) ;
				ResetBuyQueque();
			}
		}
		
		m_nActivatedWaves++;
	}
	
	//==================================================================
	public void EvEndGame() {
		// Same as a leak in perfect mode, without the mode or try checks.
		m_nPrevSpeed = LogicManager.speedUp;
		LogicManager.RestartStage = true;
	}
	
	//==================================================================
	private int m_nCoinUpgradeCounter = 1;
	private bool m_bFirstCoinBuyUpgrade = true;
	public void EvCoinPressed(Coin coCoin) {
		m_fCoinsCatched += coCoin.Money;
		// E.g. 45 followed by a 10 coin gives 55, reset to 0, so the 5 over is not carried.
		if (Console.BuyUpgradeEvery50 && m_fCoinsCatched >= 50f) {
			m_fCoinsCatched = 0f;
			ActivateSavedActions();
			if (m_vCurrentActions.Count == 0) {
				CoinUpgradeBuy();
			}
		}
	}
	
	private void CoinUpgradeBuy() {
		
		Monster.EMonsterType monsterType = Monster.EMonsterType.MONSTER_RED;
		if (m_COCurrentWave.MonstersBoss) {
			Monster coMonster = m_COCurrentWave.MonstersBoss.GetComponent<Monster>();
			monsterType = coMonster.MonsterType;
		}	//HACK : przed : BOSS uzywa Monster_Red
		else {
			monsterType = m_COCurrentWave.MonstersToSpawn.GetComponent<Monster>().MonsterType;
		}
		
		float fRand = 0f;
		bool bResult = true;
		
		fRand = UnityEngine.Random.value;
		// The first coin purchase of a run scales the roll into 0 to 0.66, so it never takes the
		// do-nothing branch; e.g. a raw 0.9 becomes 0.594 and upgrades.
		if (m_bFirstCoinBuyUpgrade) {
			fRand *= 0.66f;
			m_bFirstCoinBuyUpgrade = false;
		}
		
		// Roughly a third each: place a tower, upgrade a random tower of the wave's colour then a
		// red-blue one, or buy nothing.
		if (fRand <= 0.33f) {
			bResult = PlaceTower();
			m_nCoinUpgradeCounter++;
		}
		else if (fRand <= 0.66f) {
			m_nCoinUpgradeCounter++;
			//=========================
			if (monsterType == Monster.EMonsterType.MONSTER_RED) {
				bResult = UpgradeTower(TowerManager.instance.GetRandTower(Tower.ETowerType.TOWER_RED));
				if (!bResult) {
					bResult = UpgradeTower(TowerManager.instance.GetRandTower(Tower.ETowerType.TOWER_RED_BLUE));
				}
			}
			else {
				bResult = UpgradeTower(TowerManager.instance.GetRandTower(Tower.ETowerType.TOWER_BLUE));
				if (!bResult) {
					bResult = UpgradeTower(TowerManager.instance.GetRandTower(Tower.ETowerType.TOWER_RED_BLUE));
				}
			}
		}
		else {
			bResult = false;
			m_nCoinUpgradeCounter++;
		}
	}
	
	//==================================================================
	private int m_nSavedActions = 0;
	
	
	//==================================================================
	public void EvTowerKilledMonster(Tower coTower) {
		// A place with no entry yet gets one through EvTowerDropped, so the kill is counted on the
		// new entry.
		if (!m_vTowerPlaceData.ContainsKey(coTower.TowerPlaceName)) {
			EvTowerDropped(coTower);
		}
		List<TowerPlaceData> coList = m_vTowerPlaceData[coTower.TowerPlaceName];
		for (int i = 0; i < coList.Count; ++i) {
			if (coList[i].TowerName == coTower.name) {
				coList[i].NumKills++;
				break;
			}
		}
	}
	//==================================================================
	public void EvTowerDropped(Tower coTower) {
		// Per place, each tower name is listed once with kills starting at 0; a different tower on
		// the same place adds a second entry.
		if (m_vTowerPlaceData.ContainsKey(coTower.TowerPlaceName) ) {
			List<TowerPlaceData> coList = m_vTowerPlaceData[coTower.TowerPlaceName];
			bool bContains = false;
			
			for (int i = 0; i < coList.Count; ++i) {
				if (coList[i].TowerName == coTower.name) {
					bContains = true;
					break;
				}
			}
			
			if (!bContains) {
				coList.Add(new TowerPlaceData(coTower.name, 0));
			}
		}
		else {
			List<TowerPlaceData> coList = new List<TowerPlaceData>();
			coList.Add(new TowerPlaceData(coTower.name, 0));
			
			m_vTowerPlaceData.Add(coTower.TowerPlaceName, coList);
		}
	}
	
	public void EvGamePaused(bool bPause) {
		// Speed is saved on pause and restored on resume; RestartStage restores this same
		// PrevSpeed.
		if (bPause) {
			PrevSpeed = LogicManager.speedUp;
		}
		else {
			LogicManager.speedUp = PrevSpeed;
		}	
	}
}
