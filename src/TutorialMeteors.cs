/*
 * Runs a timed bonus round as a four-state machine, advanced mostly by closed dialogs. In
 * GREETINGS, each closed message shows the next page of entry 0; after the last page it shows
 * entry 1, releases wave 0 emission and moves to CATCH_POWERUP. The next closed message starts the
 * timer dialog, spawns a meteor power-up and enters KILLING_MONSTERS. Update then counts down and
 * respawns power-ups on a fixed interval, and a lost power-up is replaced at once. At expiry it
 * shows a win or fail text and enters END_GAME, whose pages show the kill count before the score
 * goes to GameStatus.
 */
using UnityEngine;

public class TutorialMeteors : TTutorial
{
    [System.Serializable]
    public class TutorialData
    {
        public string _Name;
        public string[] _ThingsToDo;
        public string _ToDoHurry;
        public string _ToDoFail;
        public string _ToDoSuccess;
        public float _MaxTimeToDo;

        [HideInInspector]
        public float m_fTimer;
        [HideInInspector]
        public bool m_bDone;
    }

	private enum EState
	{
		GREETINGS,
		CATCH_POWERUP,
		KILLING_MONSTERS,
		END_GAME,
	}

    public GameObject   _PowerUpMeteor;
    public Vector3      _InitPos;
    /// <summary>
    /// Seconds between power-up spawns while killing monsters.
    /// </summary>
    public float        _TimeSpawnBonus = 3.0f;
    public float _PlayingTime = 30;
    /// <summary>
    /// Index 0 holds the greeting pages, 1 the catch instruction and its fail text, and 2 the end
    /// pages and fail text. An array with fewer than three elements makes those reads throw
    /// IndexOutOfRangeException.
    /// </summary>
    public TutorialData[] _TutorialData;

    /// <summary>
    /// Starts as GREETINGS, the enum's zero value, because fields default to zero.
    /// </summary>
    private EState              m_eCurrState;
	private	int					m_nMonsterKilled 	= 0;
	/// <summary>
	/// Seeded from _PlayingTime in Awake and RestartStage, and only decremented in
	/// KILLING_MONSTERS.
	/// </summary>
	private	float				m_fTimeLeft 		= 0.0f;
    private float m_fTimeSpawnBonus = 0.0f;
    private int m_nCurrTutPage = 0;

    /// <summary>
    /// Utilizar en el Awake de cada clase que quiera recibir el evento
    /// </summary>
    public override void Awake()
    {
        PowerUpManager.EventPowerUpCatched  += EvCatchedPowerUp;
        PowerUpStage.EventPowerUpLost       += EvPowerUpLost;
        DialogGeneral.EventMessageEndShow   += EvEndMessageShow;
        PowerUpManager.EventPowerUpEnded    += EvPowerUpEnded;
        PowerUpManager.EventPowerUpStarted  += EvPowerUpStarted;
		GameStatus.EventCameraZoomOutEnded  += EvCameraZoomOutEnd;
		GameStatus.EventMonsterKilled 		+= EvMonsterKilled;
        Level.EventGameRestart              += RestartStage;


        // Inspector values are already deserialized when Awake runs, so this picks up the
        // configured playing time.
        m_fTimeLeft                         = _PlayingTime;
    }
	
    /// <summary>
    /// Comienza el mini juego.
    /// </summary>
    public override void Start()
    {
        Level.instance.IsBonusStage = true;
    }

	public override void  Update ()
	{
		// Time is consumed only in this state, so END_GAME stops both the countdown and the spawn
		// timer.
		if(m_eCurrState == EState.KILLING_MONSTERS)
		{
			m_fTimeLeft -= Time.deltaTime;
			// Cuando termine el tiempo
			if(m_fTimeLeft <= 0)
			{
				// Mira a ver cuántos has matado
				if(m_nMonsterKilled >= 5) // Has ganado el juego secreto.
				{
                    // Five or more kills wins: 5 kills shows page 0 of entry 2, while 4 shows the
                    // fail text. Either way, END_GAME's next closed dialog continues from page 1
                    // of entry 2.
                    GUICamera.instance.ShowDialogGeneral(true, _TutorialData[2]._ThingsToDo[0], DialogGeneral.EMessageType.MESSAGE);
				}
				else
				{
                    GUICamera.instance.ShowDialogGeneral(true, _TutorialData[2]._ToDoFail, DialogGeneral.EMessageType.MESSAGE);
				}
				// Cambia el estado de ronda
				m_eCurrState = EState.END_GAME;

                
                // El powerUp se acaba prematuramente.
                TSingleton<PowerUpManager>.singleton.StopPowerMeteorShower();

                // Marks the level as tutorial once the round is over; RestartStage sets it back to
                // MODE_NORMAL.
                Level.instance.StageState    = Level.EGameState.TUTORIAL;
			}

            // gestion
            m_fTimeSpawnBonus += Time.deltaTime;
            // No new power-up once the round has ended above.
            if(m_eCurrState == EState.KILLING_MONSTERS && m_fTimeSpawnBonus >= _TimeSpawnBonus)
            {
                // Subtracting instead of zeroing keeps the remainder: with an interval of 3 and
                // 3.02 accumulated, 0.02 carries into the next period, so the spacing does not
                // drift.
                m_fTimeSpawnBonus -= _TimeSpawnBonus;
                CreatePowerUp();
            }
		}
	}
	
	public override void RestartStage()
    {
        print("Restart Tutorial Tutorial Money");
        for (int i = 0; i < _TutorialData.Length; i++)
        {
            _TutorialData[i].m_fTimer = 0.0f;
            _TutorialData[i].m_bDone = false;
        }
        m_nCurrTutPage      = 0;
        Level.instance.StageState    = Level.EGameState.MODE_NORMAL;
        m_eCurrState    = EState.GREETINGS;
        m_nMonsterKilled= 0;
        m_fTimeLeft     = _PlayingTime;
        m_fTimeSpawnBonus = 0.0f;

        GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[0], DialogGeneral.EMessageType.MESSAGE);

        WaveManager.instance.WaitEmitingMonsters(0, true);
        // Resets the countdown dialog to the full time but keeps it disabled until the
        // CATCH_POWERUP message is closed.
        GUICamera.instance._CODialogTimer.SetTimer(_PlayingTime);
        GUICamera.instance._CODialogTimer.Enable = false;
    }

    public void EvCatchedPowerUp(PowerUpStage.EPowerUp ePowerUp)
    {
    }

    public void EvCameraZoomOutEnd()
    {
        // msgs
        GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[0], DialogGeneral.EMessageType.MESSAGE);
		GUICamera.instance._BtnSpeedUp.Locked = true;
		// Bloquear la emisión de monstruos		
		WaveManager.instance.WaitEmitingMonsters(0, true);

        // tiempo
        GUICamera.instance._CODialogTimer.SetTimer(_PlayingTime);
    }

    public void EvEndMessageShow()
    {
		if(m_eCurrState == EState.GREETINGS)
		{
			m_nCurrTutPage++;
			if (m_nCurrTutPage < _TutorialData[0]._ThingsToDo.Length)
			{
				GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[m_nCurrTutPage],DialogGeneral.EMessageType.MESSAGE);
			}
			else // Ya se le han explicado los contenidos.
			{
				// The counter restarts so END_GAME can walk entry 2 from page 1, because page 0 or
				// the fail text is shown by Update.
				m_nCurrTutPage = 0;
				GUICamera.instance.ShowDialogGeneral(true, _TutorialData[1]._ThingsToDo[0],DialogGeneral.EMessageType.MESSAGE);
				m_eCurrState = EState.CATCH_POWERUP;
				WaveManager.instance.WaitEmitingMonsters(0, false);
			}
		}
		else if(m_eCurrState == EState.CATCH_POWERUP)
		{
			GUICamera.instance.ShowDialogTimer(true);		
			CreatePowerUp();
			m_eCurrState = EState.KILLING_MONSTERS;
			GUICamera.instance._CODialogTimer.Enable = true;
		}
		else if(m_eCurrState == EState.END_GAME)
		{
			m_nCurrTutPage++;
			if (m_nCurrTutPage < _TutorialData[2]._ThingsToDo.Length)
			{
				// Each "X" in the page becomes the kill count; with 7 kills, "X killed" reads "7
				// killed".
				GUICamera.instance.ShowDialogGeneral(true, _TutorialData[2]._ThingsToDo[m_nCurrTutPage].Replace("X", m_nMonsterKilled.ToString()),
				                                     DialogGeneral.EMessageType.MESSAGE);
			}
			else // Ya se le han explicado los contenidos.
			{
				// Each kill is worth 10 points, so 7 kills gives 70 monster points.
				m_nCurrTutPage = 0;
				// seteamos los puntos de los monstruos
				GameStatus.instance.MonstersPoints = m_nMonsterKilled * 10;
				// Acaba el mini juego
				GameStatus.instance.EvEndBonusStage();
			}
		}
    }

	private void EvMonsterKilled(Monster coMonster)
	{
		// Counts every reported kill, whatever the current state; RestartStage zeroes it.
		m_nMonsterKilled++;
	}



    private void EvPowerUpEnded(PowerUpStage.EPowerUp ePowerUpType)
    {
    }

    private void EvPowerUpStarted(PowerUpStage.EPowerUp ePowerUpType)
    {
    }

    private void EvPowerUpLost(PowerUpStage coPowerUp)
    {
		// In CATCH_POWERUP a missed power-up only shows the fail text. Closing that text runs the
		// CATCH_POWERUP branch of EvEndMessageShow, which spawns the next one and starts the
		// round.
		if(m_eCurrState == EState.CATCH_POWERUP)
		{
			GUICamera.instance.ShowDialogGeneral(true, _TutorialData[1]._ToDoFail, DialogGeneral.EMessageType.MESSAGE);	
		}
        else if(m_eCurrState == EState.KILLING_MONSTERS)
        {
            CreatePowerUp();
        }
    }

	/// <summary>
	/// Spawns a copy of the meteor prefab at _InitPos, sends it left with no carrying monster, and
	/// registers it with CoinsManager.
	/// </summary>
	private void CreatePowerUp()
    {
		// Creamos un powerUp
		GameObject  goGameObject    = Instantiate(_PowerUpMeteor, _InitPos, _PowerUpMeteor.transform.localRotation) as GameObject;
		PowerUpStage  coPowerUp     = goGameObject.GetComponent<PowerUpStage>();
		coPowerUp.SetSplineDir(Vector3.left);
		coPowerUp.SetMonsterCarring(null);

        CoinsManager.instance.AddPowerUp(goGameObject);
    }

    //*************************************************************************/
    // EVENTS ACTION
    //*************************************************************************/
    public void OnDestroy()
    {
        DialogGeneral.EventMessageEndShow   -= EvEndMessageShow;
        PowerUpManager.EventPowerUpCatched  -= EvCatchedPowerUp;
        PowerUpManager.EventPowerUpEnded    -= EvPowerUpEnded;
        PowerUpManager.EventPowerUpStarted  -= EvPowerUpStarted;
		GameStatus.EventCameraZoomOutEnded	-= EvCameraZoomOutEnd;
		GameStatus.EventMonsterKilled 		-= EvMonsterKilled;
        PowerUpStage.EventPowerUpLost       -= EvPowerUpLost;
        Level.EventGameRestart              -= RestartStage;

    }
}
