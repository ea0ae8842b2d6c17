/*
 * Shows a page sequence once the first earthquake power-up is caught. Catching it while entry 0 is
 * not done shows page 0 and marks the entry done. From then on, each closed dialog shows the next
 * page until the list runs out. A level restart clears the done flags and the page counter, so the
 * next earthquake catch starts the sequence again.
 */
using UnityEngine;

public class TutorialStage13 : TTutorial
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
	public TutorialData[] _TutorialData;

	/// <summary>
	/// Counts pages of entry 0 already shown; it starts at 0 because page 0 comes from the catch
	/// handler.
	/// </summary>
	private int m_nInitTutPage = 0;
	// Use this for initialization
    public override void  Awake()
    {
        PowerUpManager.EventPowerUpCatched  += EvCatchedPowerUp;
        DialogGeneral.EventMessageEndShow   += EvEndMessageShow;
        Level.EventGameRestart              += RestartStage;
    }
	
	public override void  Start()
	{
	}
	
	// Update is called once per frame
	public override void  Update ()
	{
	}

	public override void RestartStage()
    {
        print("Restart Tutorial 13");
        for(int i = 0; i < _TutorialData.Length; i++)
        {
            _TutorialData[i].m_fTimer   = 0.0f;
            _TutorialData[i].m_bDone    = false;
        }
        m_nInitTutPage          = 0;
    }

    public void EvCatchedPowerUp(PowerUpStage.EPowerUp ePowerUp)
    {

        // Other power-up types and later earthquakes are ignored; m_bDone lets this branch run
        // once per run.
        if (ePowerUp == PowerUpStage.EPowerUp.EARTHQUAKE
            && !_TutorialData[0].m_bDone)
        {
            GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[0], DialogGeneral.EMessageType.MESSAGE);
            _TutorialData[0].m_bDone = true;
        }
    }

    public void EvCameraZoomOutEnd()
    {
    }
	
    public void EvEndMessageShow()
    {
        // Only messages closed after the earthquake was caught turn the pages.
        if (!_TutorialData[0].m_bDone)
            return;
        m_nInitTutPage++;
        // Pages advance on every closed message, until the page list is used up.
        if (m_nInitTutPage < _TutorialData[0]._ThingsToDo.Length)
        {
            GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[m_nInitTutPage], DialogGeneral.EMessageType.MESSAGE);
        }
    }

    public void OnDestroy()
    {
        DialogGeneral.EventMessageEndShow   -= EvEndMessageShow;
        PowerUpManager.EventPowerUpCatched  -= EvCatchedPowerUp;
        Level.EventGameRestart              -= RestartStage;
    }
}
