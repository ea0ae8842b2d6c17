/*
 * Runs one stage scene as a singleton: it works out the stage name and number, holds the stage
 * state, and connects the pause and end dialogs to its handlers. Save, load and restart each call
 * into game status, coins, waves, monsters, the main gem pool and towers in a fixed order, and
 * progress and flags are kept in SecurePrefs keys. LoadGame sets m_bGameLoaded, so the loading
 * screen's fade-out opens the pause menu instead of the entry camera. It also answers questions
 * about completion, screen bounds, difficulty armor scaling and where coins may appear.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(HelperClass))]
[RequireComponent (typeof(GameStatus))]
[RequireComponent (typeof(Drag))]
[AddComponentMenu("Scripts/Stage/Level")]
public class Level : MonoBehaviour
{

	/// <summary>
	/// UpdateStageStatus compares the current life against this, so ending with exactly this much
	/// life makes a non-bonus stage perfect.
	/// </summary>
	public int initLife = 10;
	public int initMoney = 100;
	
	public GameObject defaultWavePathIn;
	public GameObject defaultWavePathOut;
	public GameObject defaultMonstersPath;
	
	/// <summary>
	/// Optional; when unset, GetCoinMask allows coins everywhere.
	/// </summary>
	public Texture2D MaskForCoins;
	
	public enum EDifficult
	{
		EASY,
		MEDIUM,
		HARD
	}
	
	public GameObject[] m_tAvailableTowers;
	public EDifficult Difficult;
	
	/// <summary>
	/// Armor multipliers returned by GetMonstersExtraArmor: EASY 1.0, MEDIUM 1.5, HARD 2.0.
	/// </summary>
	private float m_fDifficultEasy = 1.0f;
	private float m_fDifficultMedium = 1.50f;
	private float m_fDifficultHard = 2.0f;
	/// <summary>
	/// Set in Awake; a second Level logs an error but still replaces it.
	/// </summary>
	public static Level instance;
	
	public enum EGameState
	{
		FADE_IN,
		TUTORIAL,
		MODE_NORMAL,
		PAUSE,
		END_GAME,
		MODE_BUILD
	}
	
	GameObject m_GOMainGemsPool;
	GemsPool m_COMainGemsPool;

	public GameObject GOMainGemsPool {
		get {
			return m_GOMainGemsPool;
		}
		set {
			m_GOMainGemsPool = value;
		}
	}

	public GemsPool COMainGemsPool {
		get {
			return m_COMainGemsPool;
		}
	}

	int m_nStageNr;
	string m_strStageName;
	EGameState m_eStageState;
	/// <summary>
	/// Set only by LoadGame; it decides what EvLoadingScreenFadeOutEnd does.
	/// </summary>
	bool m_bGameLoaded;
	Drag m_CODrag;
	MeshRenderer m_COMeshRenderer;
	CameraStageEnter m_COCameraStageEnter;
	/// <summary>
	/// Within this class it is only reset to 0, on restart.
	/// </summary>
	public int m_Frames = 0;
	
	/// <summary>
	/// World-space screen corners with y flattened to 0, filled by EvCameraZoomOutEnded.
	/// </summary>
	Vector3 m_vLetTopScreenBound;
	Vector3 m_vRightBottomScreenBound;
	
	
	bool m_bIsBonusStage;
	
	public EGameState StageState {
		get {
			return m_eStageState;
		}
		set {
			
			m_eStageState = value;
			
		}
	}
	
	public string StageName {
		get {
			return m_strStageName;
		}
		set {
			m_strStageName = value;
		}
	}
	
	public Vector3 RightBottomScreenBound {
		get {
			return m_vRightBottomScreenBound;
		}
	}
	
	public Vector3 LeftTopScreenBound {
		get {
			return m_vLetTopScreenBound;
		}
	}
	
	public bool IsBonusStage {
		get {
			return m_bIsBonusStage;
		}
		set {
			m_bIsBonusStage = value;
		}
	}
	

	public delegate void delegateEvVoid();
	/// <summary>
	/// Raised by EvRestartStage after the managers have been reset and before the first wave is
	/// activated again.
	/// </summary>
	public static event delegateEvVoid EventGameRestart;
	
		
	void Awake ()
	{
		Application.runInBackground = true;
		if (instance != null)
			Debug.Log ("Error:  Already an instance of a manager.  Should only be one", this);
			
		instance = this;

		// Needs a child named GemsPool; without one, reading gameObject here throws.
		m_GOMainGemsPool = transform.FindChild("GemsPool").gameObject;
		m_COMainGemsPool = m_GOMainGemsPool.GetComponent<GemsPool>();
		
		// With no GUI camera yet, the stage name comes from the loaded scene and the GUIpanel
		// scene is added on top. Otherwise the name is read from LoadingStageName, which is then
		// cleared to empty.
		if (!GUICamera.instance)
		{
			m_strStageName = Application.loadedLevelName; 
			m_nStageNr = StagesNames.GetStageNr (Application.loadedLevelName);
			Application.LoadLevelAdditive ("GUIpanel"); 
		}
		else
		{
			m_strStageName = SecurePrefs.GetString("LoadingStageName",string.Empty); 
			m_nStageNr = StagesNames.GetStageNr(m_strStageName);
			SecurePrefs.SetString("LoadingStageName",string.Empty);
		}
		
		m_CODrag = GetComponent<Drag> ();
		m_COMeshRenderer = GetComponent<MeshRenderer>();
		m_COCameraStageEnter = Camera.mainCamera.GetComponent<CameraStageEnter> ();
		
		// Removed again in OnDestroy; these static events would otherwise keep calling a destroyed
		// Level.
		DialogPauseMenu.EventBtnResumePressed += EvDlgPauseBtnResumePressed;
		DialogPauseMenu.EventBtnRestartPressed += EvDlgPauseBtnRestartPressed;
		DialogEndGame.EventBtnRestartPressed += EvDlgSummaryBtnRestartPressed;
		
		
	}
	
	// Use this for initialization
	void Start ()
	{
		// The flag is one-shot: it is deleted before the bot starts, so the next stage load does
		// not start the bot again.
		if (SecurePrefs.HasKey("LoadBotInLevel"))
		{
			SecurePrefs.DeleteKey("LoadBotInLevel");
			Console.instance.StartBot();
		}
			
		SetFilterMode(FilterMode.Bilinear);
	}
	
	/// <summary>
	/// Pausing only sets the state and shows the console. Unpausing also forces Time.timeScale back
	/// to 1. GameStatus is told in both cases.
	/// </summary>
	public void EnablePauseMenu (bool pause)
	{	
		Console.Visible = pause;
		
		if (pause)
		{
			m_eStageState = EGameState.PAUSE;
		}
		else
		{	
			Time.timeScale = 1.0f;
			m_eStageState = EGameState.MODE_NORMAL;
		}
		
		GameStatus.instance.EvGamePaused(pause);
		
	}
	
	public void CreateTowerToDrag (GameObject tower, Vector2 vPosScreen)
	{
		GameObject goTower = Instantiate(tower) as GameObject;
		Tower coTower = goTower.GetComponent<Tower>();
		// The new tower gets the number after the current tower count, so 4 towers give 5.
		// PrefabName keeps the prefab's own name, because Unity adds "(Clone)" to the instance's
		// name.
		coTower.StartDraging(TowerManager.instance.NumTowers+1);
		coTower.PrefabName = tower.name;
		
		m_CODrag.StartDraging(goTower, vPosScreen);
	}
	
	public bool IsLevelComplited ()
	{
		// The stage is complete only when no monsters are alive or dying and every wave has been
		// emitted; a single dying monster still holds it open.
		if (MonsterManager.instance.NumMonsters > 0 || !WaveManager.instance.IsAllWavesEmited() || MonsterManager.instance.NumMonstersDying > 0)
			return false;
		 
		return true;
	}
	
	public bool IsDragingTower ()
	{
		return m_CODrag.IsDragingTower();
	}
	
	public Vector3 GetBoundRightBottom ()
	{
		// Min corner of this object's renderer bounds in world space.
		return m_COMeshRenderer.bounds.min;
	}
	
	public Vector3 GetBoundLeftTop ()
	{
		// Max corner of this object's renderer bounds in world space.
		return m_COMeshRenderer.bounds.max;
	}
	
	public bool IsLastStage ()
	{
		// The stage is last when no stage numbered one higher exists.
		return !StagesNames.IsStageExist (m_nStageNr+1);
	}
	
	public bool IsStageExist (int stageNr)
	{
		return StagesNames.IsStageExist (stageNr);
	}
	
	public string GetNextStageName ()
	{
		return StagesNames.GetStageFileName (m_nStageNr+1);
	}
	
	public void StartNextStage ()
	{
		// Leaving the stage drops any pending save flag. When gems were just unlocked and no bot
		// is running, the target is Progress with ProgressMainMenu set to 0; otherwise it is
		// Planeta. The loading screen fade-in then starts.
		SecurePrefs.SetInt ("IsSaveGame", 0);
		
		if (SecurePrefs.GetInt("JustUnlockedGems",0) != 0 && GameStatus.instance.COJellyBot == null) 
		{
			SecurePrefs.SetString ("LoadingStageName", "Progress");
			SecurePrefs.SetInt ("ProgressMainMenu", 0);
		}
		else
		{
			SecurePrefs.SetString ("LoadingStageName", "Planeta");
			
		}

		GUILoadingScreen2.instance.ActivateFadeIn (); 
	}
	
	public void UpdateStageStatus ()
	{
		// A missing key reads as STAGE_STATE_HIDE. PERFECT is final: once it is reached, nothing
		// here changes the state and UnlockThings no longer runs. Example with initLife 10:
		// finishing an AVAILABLE stage at 10 life writes PERFECT and adds 1 to NumPerfectLevels;
		// at 7 life it writes COMPLETED; finishing a COMPLETED stage again at 7 only reruns
		// UnlockThings.
		PlanetStageIcon.EStageStatus state = (PlanetStageIcon.EStageStatus)SecurePrefs.GetInt(m_strStageName + "State", (int)PlanetStageIcon.EStageStatus.STAGE_STATE_HIDE);
		
		if ( state != PlanetStageIcon.EStageStatus.STAGE_STATE_PERFECT)
		{
			UnlockThings(state);
			
			// Bonus stages never reach PERFECT here, whatever life is left.
			if (GameStatus.instance.CurrentLife == initLife && !IsBonusStage)
			{
				SecurePrefs.SetInt(m_strStageName + "State", (int)PlanetStageIcon.EStageStatus.STAGE_STATE_PERFECT);
				SecurePrefs.SetInt(m_strStageName + "StageJustFinished", 1);
				
				SecurePrefs.SetInt ("NumPerfectLevels", SecurePrefs.GetInt("NumPerfectLevels", 0) + 1);
			}
			else if (state != PlanetStageIcon.EStageStatus.STAGE_STATE_COMPLETED)
			{
				SecurePrefs.SetInt(m_strStageName + "State", (int)PlanetStageIcon.EStageStatus.STAGE_STATE_COMPLETED);
				SecurePrefs.SetInt(m_strStageName + "StageJustFinished", 1);
			}
		}
	}
	
	public float GetMonstersExtraArmor ()
	{
		// The 1.0 default stays only if Difficult holds a value outside the three cases.
		float extraArmor = 1.0f;
		switch (Difficult)
		{
		case EDifficult.EASY:
			extraArmor = m_fDifficultEasy;   break;
			
		case EDifficult.MEDIUM:
			extraArmor = m_fDifficultMedium;	break;
			
		case EDifficult.HARD:
			extraArmor = m_fDifficultHard;break;
			
		}
		
		return extraArmor;
		
	}
	
	public GameObject GetTowerPrefab (string strName)
	{
		return GUICamera.instance.GetTowerPrefab(strName);
	}
	
	public bool GetCoinMask (Vector3 vPosition)
	{
		// Without a mask, or when nothing is hit below the point, coins are allowed.
		if (MaskForCoins)
		{
			RaycastHit hitInfo;
			// Casts straight down against layer 10 only (mask 1<<10 = 1024). textureCoord is
			// meaningful only when the hit collider is a MeshCollider.
			if (Physics.Raycast(vPosition, -Vector3.up, out hitInfo, Mathf.Infinity, 1<<10))
			{
				// UV is scaled to pixel indices: UV (0.5, 0.25) on a 256x128 mask gives pixel
				// (128, 32), and any nonzero alpha there allows a coin.
				Vector2 vTileTex = hitInfo.textureCoord;
				vTileTex.x *= MaskForCoins.width;
				vTileTex.y *= MaskForCoins.height;
				if (MaskForCoins.GetPixel((int)vTileTex.x, (int)vTileTex.y).a != 0.0f)
					return true;
	
				return false;
			}
			
			return true;
		}
		
		return true;
		
	}
	
	/// <summary>
	/// status is the stored state from before this finish. Because of that, JustUnlockedLastStage
	/// and the achievement fire only when Stage6.3 is finished from AVAILABLE, not when a COMPLETED
	/// Stage6.3 is replayed.
	/// </summary>
	void UnlockThings (PlanetStageIcon.EStageStatus status)
	{
		
		switch (StageName)
		{
		case "Stage1.0":
			SecurePrefs.SetInt("CompletedTut1",1); 
			break;
		case "Stage1.1":
			SecurePrefs.SetInt("UnlockBtnHiScore",1);
			SecurePrefs.SetInt("UnlockBtnMoreGames",1);
			break;
		case "Stage6.3":
			SecurePrefs.SetInt ("CompletedLastStage",1);
			if (status == PlanetStageIcon.EStageStatus.STAGE_STATE_AVAILABLE)
			{
				SecurePrefs.SetInt ("JustUnlockedLastStage",1);
				JDAchievements.instance.EvFinishedAllStages();
				
			}
			break;
		default:
			break;
		}
		
		// Entries are looked up by stage number. Null means there are none; otherwise each name
		// sets a "Jellypedia" + name flag to 1.
		string[] jellypediaUnlocks = StagesNames.GetUnlockJellypedia (m_nStageNr);
		if (jellypediaUnlocks != null)
		for (int i=0; i < jellypediaUnlocks.Length; i++)
		{
			SecurePrefs.SetInt ("Jellypedia"+jellypediaUnlocks[i],1);
		}
	}
	
	public void SetFilterMode(FilterMode filterMode)
  	{
		m_COMeshRenderer.material.GetTexture("_MainTex").filterMode = filterMode;
	}

	/// <summary>
	/// Called on application pause: a stage in play is written the way LoadGame reads it back; a
	/// stage that has ended, or whose first wave is not yet activated or is held by the opening
	/// talk, leaves no save pending.
	/// </summary>
	void SaveGame ()
	{
		Wave coFirstWave = WaveManager.instance.GetWave (0);
		if ((m_eStageState != EGameState.MODE_NORMAL && m_eStageState != EGameState.PAUSE) || !coFirstWave.IsActivated || coFirstWave.WaitEmiting)
		{
			SecurePrefs.SetInt ("IsSaveGame", 0);
			return;
		}
		
		// Same order as LoadGame; TowerBrain is saved only when one exists.
		GameStatus.instance.SaveGame ();
		CoinsManager.instance.Save ();
		WaveManager.instance.Save ();
		MonsterManager.instance.Save ();
		m_COMainGemsPool.Save ();
		TowerManager.instance.Save ();
		GUICamera.instance.SaveGame ();
		if (TowerBrain.instance != null)
			TowerBrain.instance.Save ();
		TSingleton<PowerUpManager>.singleton.SavePowerUps ();
		
		// IsSaveGame becomes 1 only after every manager has written its data, together with the
		// stage name.
		SecurePrefs.SetString ("SaveGameStageName", m_strStageName);
		SecurePrefs.SetInt ("IsSaveGame", 1);
	}
	
	public bool CanLoadGame ()
	{
		// Six of the systems that LoadGame restores must have finished Start; TowerBrain,
		// GUICamera and PowerUpManager are not checked.
		return GameStatus.instance.StartFinished && CoinsManager.instance.StartFinished && WaveManager.instance.StartFinished && MonsterManager.instance.StartFinished &&
		       m_COMainGemsPool.StartFinished && TowerManager.instance.StartFinished;
	}
	
	public void LoadGame ()
	{
		// The flag and the stage name are removed before loading, so no save is flagged until
		// SaveGame runs again.
		SecurePrefs.DeleteKey ("IsSaveGame");
		SecurePrefs.DeleteKey ("SaveGameStageName");
		
		// With the entry camera disabled, the screen bounds are filled right away by calling
		// EvCameraZoomOutEnded directly.
		m_COCameraStageEnter.Enable (false);
		EvCameraZoomOutEnded ();
		
		// Same order as SaveGame.
		GameStatus.instance.Load ();
		CoinsManager.instance.Load();
		WaveManager.instance.Load ();
		MonsterManager.instance.Load ();
		m_COMainGemsPool.Load ();
		TowerManager.instance.Load ();
		GUICamera.instance.Load();
		
		if (TowerBrain.instance != null)
		TowerBrain.instance.Load ();
		TSingleton<PowerUpManager>.singleton.LoadPowerUps ();
		
		// EvLoadingScreenFadeOutEnd reads this and opens the stage paused.
		m_bGameLoaded = true;
	}
	
	
	[ContextMenu("Skasuj Save'a")]
	public void ClearSave ()
	{
		
		// Wipes all PlayerPrefs, then marks first launch, no save, every listed stage hidden and
		// stage 11 available.
		PlayerPrefs.DeleteAll ();
		SecurePrefs.SetInt ("LaunchFirstTime", 1);
		SecurePrefs.SetInt ("IsSaveGame", 0);
		
		IDictionaryEnumerator etSaves = StagesNames.GetStageFileNamesEnumerator();
		while(etSaves.MoveNext())
		{
			SecurePrefs.SetInt (etSaves.Value.ToString() + "State", (int)PlanetStageIcon.EStageStatus.STAGE_STATE_HIDE);
		}
		
		SecurePrefs.SetInt (StagesNames.GetStageFileName(11) + "State", (int)PlanetStageIcon.EStageStatus.STAGE_STATE_AVAILABLE);
		
	}
	
	public void EvStopDrawTutorial ()
	{
		if (m_eStageState == EGameState.TUTORIAL)
		{
			// Only the tutorial state is left here; in any other state the call does nothing.
			m_eStageState = EGameState.MODE_NORMAL; 
			m_COCameraStageEnter.Enable (true);
		}
	}
	
	public void EvRestartStage ()
	{
		// The time scale is reset first in case it was changed before the restart.
		Time.timeScale = 1.0f; 
		m_Frames = 0;
		
		SoundManager.instance.StopAllSounds ();
		MusicManager.instance.EvRestartStage ();
		
		StageState = EGameState.MODE_NORMAL;
		GameStatus.instance.RestartStage ();
		CoinsManager.instance.RestartStage();
		MonsterManager.instance.RestartStage ();
		TowerManager.instance.RestartStage();
		WaveManager.instance.RestartStage();
		
		TSingleton<PowerUpManager>.singleton.RestartStage ();
		
		TowerPlaceManager.instance.RestartStage ();
		GUIMenuTowerSelect.instance.Restart ();
		m_COMainGemsPool.Restart ();
		
		if (EventGameRestart != null)
			EventGameRestart();
		
		JDAchievements.instance.EvRestartStage();
		
		// Runs last, so the first wave starts only after every system and every EventGameRestart
		// listener has reset.
		WaveManager.instance.ActivateWave ();
	}
	
	void OnApplicationPause () 
	{
		SaveGame ();
	}
	
	
	public void EvLoadingScreenFadeOutEnd ()
	{
		
		// A resumed save opens paused instead of running the stage entry camera.
		if (!m_bGameLoaded)
		{
			StageState = EGameState.MODE_NORMAL;
			m_COCameraStageEnter.Enable (true);
		}
		else
		{
			EnablePauseMenu (true);
			GUICamera.instance.ShowPauseMenu (true);
		}
	}
	
	public void EvDlgPauseBtnResumePressed ()
	{
		EnablePauseMenu (false);
	}

	public void EvDlgPauseBtnRestartPressed ()
	{
		print ("Odpalam restart stage");
		// Unpausing first restores the normal state and time scale; the summary dialog's restart
		// skips this step.
		EnablePauseMenu (false);
		EvRestartStage();
		
	}
	
	public void EvDlgSummaryBtnRestartPressed ()
	{
		EvRestartStage();
	}
	
	public void EvCameraZoomOutEnded ()
	{
		
		// Screen point (0, Screen.height) is the top-left corner and (Screen.width, 0) the
		// bottom-right; both are mapped to world space and dropped to y = 0.
		m_vLetTopScreenBound = Camera.mainCamera.ScreenToWorldPoint (new Vector3(0,Screen.height,0));
		m_vLetTopScreenBound.y = 0.0f;
		
		
		m_vRightBottomScreenBound = Camera.mainCamera.ScreenToWorldPoint (new Vector3(Screen.width,0,0));
		m_vRightBottomScreenBound.y = 0.0f;
		
	}

	void OnDestroy () 
	{
		DialogPauseMenu.EventBtnResumePressed -= EvDlgPauseBtnResumePressed;
		DialogPauseMenu.EventBtnRestartPressed -= EvDlgPauseBtnRestartPressed;
		DialogEndGame.EventBtnRestartPressed -= EvDlgSummaryBtnRestartPressed;
	}
	
}
