/*
 * Runs a timed coin-catching bonus round as a four-state machine. GREETINGS shows one page of
 * entry 0; the first closed message shows entry 1's instruction and enters CATCH_POWERUP. The next
 * closed message starts the timer dialog, spawns a money-rain power-up and enters CATCHING_COINS.
 * In that state Update counts down while coin presses are tallied, and a new power-up is spawned
 * whenever one ends or is lost. At expiry a success or fail text with the count is shown, and
 * END_GAME waits for that message to close before ending the bonus stage.
 */
using UnityEngine;

public class TutorialMoneyRain : TTutorial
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
		CATCHING_COINS,
		END_GAME,
	}

    public GameObject   _PowerUpMoneyRain;
    public Vector3      _InitPos;
    public float _PlayingTime = 30;
    /// <summary>
    /// Entry 0 holds the greeting, 1 the catch instruction and its fail text, and 2 the success and
    /// fail texts, so at least three elements are read.
    /// </summary>
    public TutorialData[] _TutorialData;

    private EState              m_eCurrState;
	/// <summary>
	/// Incremented on every Coin.EventCoinPressed, in any state; RestartStage zeroes it.
	/// </summary>
	private	int					m_nCoinsPressed 	= 0;
	private	float				m_fTimeLeft 		= 0.0f;

    /// <summary>
    /// Utilizar en el Awake de cada clase que quiera recibir el evento
    /// </summary>
    public override void Awake()
    {
        PowerUpManager.EventPowerUpCatched  += EvCatchedPowerUp;
        PowerUpStage.EventPowerUpLost       += EvPowerUpLost;
        DialogGeneral.EventMessageEndShow   += EvEndMessageShow;
        Coin.EventCoinPressed               += EvCoinPressed;
        Coin.EventCoinLost                  += EvCoinLost;
        PowerUpManager.EventPowerUpEnded    += EvPowerUpEnded;
		GameStatus.EventCameraZoomOutEnded  += EvCameraZoomOutEnd;
		CoinsManager.EventCoinCreated		+= EvCreateCoin;
        Level.EventGameRestart              += RestartStage;


        m_fTimeLeft                         = _PlayingTime;
    }
	
    public override void Start()
    {
        Level.instance.IsBonusStage = true;
    }

	public override void  Update ()
	{
		if(m_eCurrState == EState.CATCHING_COINS)
		{
			m_fTimeLeft -= Time.deltaTime;
			// Cuando termine el tiempo
			if(m_fTimeLeft <= 0)
			{
				// Cambia el estado de ronda
				m_eCurrState = EState.END_GAME;
				// More than five presses wins: 6 shows the success text, while exactly 5 shows the
				// fail text. In either text each "X" becomes the count.
				if(m_nCoinsPressed > 5)
				{
                    GUICamera.instance.ShowDialogGeneral(true, _TutorialData[2]._ToDoSuccess.Replace("X", m_nCoinsPressed.ToString()), DialogGeneral.EMessageType.MESSAGE);
				}
				else
				{
                    GUICamera.instance.ShowDialogGeneral(true, _TutorialData[2]._ToDoFail.Replace("X", m_nCoinsPressed.ToString()), DialogGeneral.EMessageType.MESSAGE);
				}
                // Marks the level as tutorial once time is up; RestartStage sets it back to
                // MODE_NORMAL.
                Level.instance.StageState    = Level.EGameState.TUTORIAL;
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
        Level.instance.StageState    = Level.EGameState.MODE_NORMAL;
        m_eCurrState    = EState.GREETINGS;
        m_nCoinsPressed = 0;
        m_fTimeLeft     = _PlayingTime;

        GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[0], DialogGeneral.EMessageType.MESSAGE);
        // Resets the countdown to the full time but leaves it disabled until the CATCH_POWERUP
        // message is closed.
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
		GUICamera.instance._CODialogTimer.SetTimer(_PlayingTime);
    }

    public void EvEndMessageShow()
    {
		if(m_eCurrState == EState.GREETINGS)
		{
			// Only page 0 of entry 0 is ever shown, so one closed message is enough to move on.
			GUICamera.instance.ShowDialogGeneral(true, _TutorialData[1]._ThingsToDo[0], DialogGeneral.EMessageType.MESSAGE);
			m_eCurrState = EState.CATCH_POWERUP;
		}
		else if(m_eCurrState == EState.CATCH_POWERUP)
		{
			GUICamera.instance.ShowDialogTimer(true);		
			CreatePowerUp();
			m_eCurrState = EState.CATCHING_COINS;
			GUICamera.instance._CODialogTimer.Enable = true;
		}
		else if(m_eCurrState == EState.END_GAME)
		{
			GameStatus.instance.EvEndBonusStage();
		}
    }

    private void EvCoinPressed(Coin coCoin)
    {
		m_nCoinsPressed++;
    }

    private void EvCoinLost(Coin coCoin)
    {
    }
	
	public void EvCreateCoin(GameObject goCoin)
	{
		Coin coCoin 	= goCoin.GetComponent<Coin>();
		// Halves both durations of each new coin, so an active time of 4 becomes 2. There is no
		// state check, so this applies to every coin created while subscribed.
		coCoin.SetActiveTime(coCoin.ActiveTime/2);
		coCoin.BlinkingTime = coCoin.BlinkingTime/2;
	}

    private void EvPowerUpEnded(PowerUpStage.EPowerUp ePowerUpType)
    {
		// Crea uno nuevo cuando acabe la transicion
		if(m_eCurrState == EState.CATCHING_COINS)
		{
			// Replacing each ended power-up keeps money rain going until time is up; after
			// END_GAME no new one is spawned.
			CreatePowerUp();
		}
    }

    private void EvPowerUpLost(PowerUpStage coPowerUp)
    {
        if(m_eCurrState == EState.CATCH_POWERUP)
		{
			// Closing this fail text runs the CATCH_POWERUP branch of EvEndMessageShow, which
			// spawns the power-up and starts the round.
			GUICamera.instance.ShowDialogGeneral(true, _TutorialData[1]._ToDoFail, DialogGeneral.EMessageType.MESSAGE);	
		}
		else if(m_eCurrState == EState.CATCHING_COINS)
        {
            CreatePowerUp();
        }
    }

	private void CreatePowerUp()
    {
		// Creamos un powerUp
		GameObject  goGameObject    = Instantiate(_PowerUpMoneyRain, _InitPos, _PowerUpMoneyRain.transform.localRotation) as GameObject;
		// The prefab must carry a PowerUpStage component, because the next two calls use it
		// without a null check.
		PowerUpStage   coPowerUp    = goGameObject.GetComponent<PowerUpStage>();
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
        Coin.EventCoinPressed               -= EvCoinPressed;
        Coin.EventCoinLost                  -= EvCoinLost;
        PowerUpManager.EventPowerUpEnded    -= EvPowerUpEnded;
		GameStatus.EventCameraZoomOutEnded	-= EvCameraZoomOutEnd;
        PowerUpStage.EventPowerUpLost       -= EvPowerUpLost;
        CoinsManager.EventCoinCreated		-= EvCreateCoin;
        Level.EventGameRestart              -= RestartStage;
    }
}
