/*
 * Runs a timed bonus-stage tutorial as a state machine driven by game events. Greeting pages
 * advance each time a dialog closes, then the player is asked to catch a storm-cloud power-up,
 * then kills are counted until the play timer runs out. Update ticks the timer only in the killing
 * phase. When the timer expires, the kill count picks the result dialog, the storm cloud is
 * stopped and the stage switches to the tutorial state. Closing the last end page awards points
 * and ends the bonus stage. Handlers go onto static events in Awake and come off in OnDestroy, so
 * the two lists must stay paired.
 */
using UnityEngine;

public class TutorialStormCloud : TTutorial 
{
	#region public variables
	/// <summary>
	/// Inspector-filled text for one phase: entry 0 holds the greeting pages, entry 1 the catch
	/// prompt and its fail text, and entry 2 the end pages and fail text. The timer and done flag
	/// are only reset here.
	/// </summary>
	[System.Serializable]
	public class TutorialData
	{
		public string _Name;
		public string[] _ThingsToDo;
		public string _ToDoHurry;
		public string _ToDoFail;
		public string _ToDoSuccess;
		public float _MaxTimeToDo;
		[HideInInspector] public float m_fTimer;
		[HideInInspector] public bool m_bDone;
	}
	
	public GameObject _PowerUpStormCloud;
	public Vector3 _InitPos;
	public TutorialData[] _TutorialData;
	public float _PlayingTime = 30.0f;
	#endregion
	
	#region private variables

	/// <summary>
	/// Phases run in declared order, and RestartStage returns to GREETINGS.
	/// </summary>
	private enum EState
	{
		GREETINGS,
		CATCH_POWERUP,
		KILLING_MONSTERS,
		END_GAME,
	}
	
	private EState m_eCurrState;
	private int m_nMonsterKilled;
	private float m_fTimeLeft;
	/// <summary>
	/// Page index shared by the greeting and end phases; it goes back to 0 when a phase finishes.
	/// </summary>
	private int m_nCurrTutPage;

	#endregion

	#region main MonoBehaviour functions

	public override void Awake()
	{
		PowerUpManager.EventPowerUpCatched += EvCatchedPowerUp;
		PowerUpStage.EventPowerUpLost += EvPowerUpLost;
		DialogGeneral.EventMessageEndShow += EvEndMessageShow;
		PowerUpManager.EventPowerUpEnded += EvPowerUpEnded;
		PowerUpManager.EventPowerUpStarted += EvPowerUpStarted;
		GameStatus.EventCameraZoomOutEnded += EvCameraZoomOutEnd;	
		GameStatus.EventMonsterKilled += EvMonsterKilled;
		Level.EventGameRestart += RestartStage;	
		// Sets the countdown even if RestartStage never runs before the killing phase.
		m_fTimeLeft = _PlayingTime;
	}

	public override void Start () 
	{
		Level.instance.IsBonusStage = true;
	}

	public override void Update () {

		if(m_eCurrState == EState.KILLING_MONSTERS)
		{
			m_fTimeLeft -= Time.deltaTime;

			// With _PlayingTime 30, this fires on the first frame where the summed deltaTime
			// reaches 30 seconds. Setting END_GAME first makes it fire once.
			if(m_fTimeLeft <= 0.0f)
			{
				m_eCurrState = EState.END_GAME;

				// Four kills show the fail text and five show end page 0. Either way
				// m_nCurrTutPage is 0, so the next dialog close shows end page 1.
				if(m_nMonsterKilled >= 5)
				{
					GUICamera.instance.ShowDialogGeneral(true,_TutorialData[2]._ThingsToDo[0],DialogGeneral.EMessageType.MESSAGE);
				}
				else
				{
					GUICamera.instance.ShowDialogGeneral(true,_TutorialData[2]._ToDoFail,DialogGeneral.EMessageType.MESSAGE);
				}

				TSingleton<PowerUpManager>.singleton.StopStormCloud();

				Level.instance.StageState = Level.EGameState.TUTORIAL;
			}
		}
	
	}
	
	public override void RestartStage()
	{
		print("Restart Tutorial Tutorial Money");
		for(int i = 0 ; i < _TutorialData.Length ; ++i)
		{
			_TutorialData[i].m_fTimer = 0.0f;
			_TutorialData[i].m_bDone = false;
		}	

		m_nCurrTutPage = 0;

		Level.instance.StageState = Level.EGameState.MODE_NORMAL;
		
		m_eCurrState = EState.GREETINGS;
		m_nMonsterKilled = 0;
		m_fTimeLeft = _PlayingTime;
		GUICamera.instance.ShowDialogGeneral(true,_TutorialData[0]._ThingsToDo[0],DialogGeneral.EMessageType.MESSAGE);

		// Holds wave 0 until the greeting pages are finished.
		WaveManager.instance.WaitEmitingMonsters(0,true);
		
		GUICamera.instance._CODialogTimer.SetTimer(_PlayingTime);
		// The timer is preset but stays hidden until the catch prompt is closed.
		GUICamera.instance._CODialogTimer.Enable = false;
	}
	#endregion
	
	#region game event handlers
	
	public void EvCatchedPowerUp(PowerUpStage.EPowerUp ePowerUp)
	{
		
	}
	
	public void EvCameraZoomOutEnd()
	{	
		GUICamera.instance.ShowDialogGeneral(true,_TutorialData[0]._ThingsToDo[0],DialogGeneral.EMessageType.MESSAGE);
		GUICamera.instance._BtnSpeedUp.Locked = true;
		WaveManager.instance.WaitEmitingMonsters(0,true);

		GUICamera.instance._CODialogTimer.SetTimer(_PlayingTime);
	}
	
	public void EvEndMessageShow()
	{
		if(m_eCurrState == EState.GREETINGS)
		{
			m_nCurrTutPage++;
			
			// With three greeting pages, closes show pages 1 and 2. The third close reaches index
			// 3 and moves on to the catch prompt.
			if(m_nCurrTutPage < _TutorialData[0]._ThingsToDo.Length)
			{
				GUICamera.instance.ShowDialogGeneral(true,_TutorialData[0]._ThingsToDo[m_nCurrTutPage],DialogGeneral.EMessageType.MESSAGE);
			}
			else
			{	
				m_nCurrTutPage = 0;
				GUICamera.instance.ShowDialogGeneral(true,_TutorialData[1]._ThingsToDo[0],DialogGeneral.EMessageType.MESSAGE);
				m_eCurrState = EState.CATCH_POWERUP;
				// Releases wave 0 once the greetings are over.
				WaveManager.instance.WaitEmitingMonsters(0,false);
			}
		}
		else if(m_eCurrState == EState.CATCH_POWERUP)
		{
			// Closing the catch prompt spawns the power-up and starts the countdown.
			GUICamera.instance.ShowDialogTimer(true);

			CreatePowerUp();

			m_eCurrState = EState.KILLING_MONSTERS;
			GUICamera.instance._CODialogTimer.Enable = true;

		}
		else if(m_eCurrState == EState.END_GAME)
		{
			m_nCurrTutPage++;
			
			if(m_nCurrTutPage < _TutorialData[2]._ThingsToDo.Length)
			{
				// Each "X" becomes the kill count, so 7 kills turn "X monsters" into "7 monsters".
				// Page 0, shown from Update, gets no replacement.
				GUICamera.instance.ShowDialogGeneral(true,_TutorialData[2]._ThingsToDo[m_nCurrTutPage].Replace("X",m_nMonsterKilled.ToString()),DialogGeneral.EMessageType.MESSAGE);
			}
			else
			{	
				m_nCurrTutPage = 0;
				// Ten points per kill, e.g. 7 kills give 70.
				GameStatus.instance.MonstersPoints = m_nMonsterKilled * 10;

				GameStatus.instance.EvEndBonusStage();
			}
		}
	}

	private void EvMonsterKilled(Monster coMonster)
	{
		m_nMonsterKilled++;
	}
	
	private void EvPowerUpEnded(PowerUpStage.EPowerUp ePowerUpType)
	{
		if(m_eCurrState == EState.KILLING_MONSTERS)
		{
			// Spawns a replacement power-up whenever one ends during the killing phase.
			CreatePowerUp();
		}
	}
	
	private void EvPowerUpStarted(PowerUpStage.EPowerUp ePowerUpType)
	{
		
	}
	
	private void EvPowerUpLost(PowerUpStage coPowerUp)
	{
		if(m_eCurrState == EState.CATCH_POWERUP)
		{
			GUICamera.instance.ShowDialogGeneral(true,_TutorialData[1]._ToDoFail,DialogGeneral.EMessageType.MESSAGE);
		}
		else if(m_eCurrState == EState.KILLING_MONSTERS)
		{
			CreatePowerUp();
		}
	}
	
	/// <summary>
	/// Spawns the power-up prefab at _InitPos with the prefab's rotation, sends it left along its
	/// spline with no carried monster, and registers it with CoinsManager.
	/// </summary>
	private void CreatePowerUp()
	{	
		GameObject goPowerUp = Instantiate(_PowerUpStormCloud,_InitPos,_PowerUpStormCloud.transform.localRotation) as GameObject;
		PowerUpStage coPowerUp = goPowerUp.GetComponent<PowerUpStage>();
		coPowerUp.SetSplineDir(Vector3.left);
		coPowerUp.SetMonsterCarring(null);

		CoinsManager.instance.AddPowerUp(goPowerUp);
	}
	
	public void OnDestroy()
	{
		DialogGeneral.EventMessageEndShow -= EvEndMessageShow;
		PowerUpManager.EventPowerUpCatched -= EvCatchedPowerUp;
		PowerUpManager.EventPowerUpEnded -= EvPowerUpEnded;	
		PowerUpManager.EventPowerUpStarted -= EvPowerUpStarted;
		GameStatus.EventCameraZoomOutEnded -= EvCameraZoomOutEnd;	
		GameStatus.EventMonsterKilled -= EvMonsterKilled;
		PowerUpStage.EventPowerUpLost -= EvPowerUpLost;
		Level.EventGameRestart -= RestartStage;
	}
	#endregion
}
