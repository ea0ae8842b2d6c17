/*
 * Runs a dialog-driven opening for the first wave. When the camera zoom-out ends, it locks the
 * tower-select menu, holds monster emission for wave 0 and shows page 0 of the first data entry.
 * Each closed dialog then shows the next page. The first tower dropped while wave index 0 is
 * current shows the success text and releases emission. Handlers are attached in Awake and
 * detached in OnDestroy, and a level restart resets timers, flags and the page counter before
 * reopening page 0.
 */
using UnityEngine;

public class TutorialGeneral : TTutorial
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
	/// <summary>
	/// Only element 0 is read by the handlers, so at least one element with a non-empty page list
	/// is needed. RestartStage still clears the timer and done flag of every element.
	/// </summary>
	public TutorialData[] _TutorialData;

	private int m_nInitTutPage = 0;

	/// <summary>
	/// Lets the tower-drop handler act once per run; RestartStage sets it back to true.
	/// </summary>
	private bool m_bWaitForTowerDrop = true;
	// Use this for initialization
    public override void  Awake()
    {
        DialogGeneral.EventMessageEndShow   += EvEndMessageShow;
		GameStatus.EventCameraZoomOutEnded  += EvCameraZoomOutEnd;
		GameStatus.EventTowerDropped        += EvDropTower;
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
        print("Restart Tutorial Laser");
        for(int i = 0; i < _TutorialData.Length; i++)
        {
            _TutorialData[i].m_fTimer   = 0.0f;
            _TutorialData[i].m_bDone    = false;
        }
        m_nInitTutPage          = 0;
		m_bWaitForTowerDrop		= true;
		WaveManager.instance.WaitEmitingMonsters(0, true);
		GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[0], DialogGeneral.EMessageType.MESSAGE);
    }

    public void EvCameraZoomOutEnd()
    {
		// Bloquear el boton de atacar
		GUIMenuTowerSelect.instance.Locked = true;
		// Bloquear la emisión de monstruos		
		WaveManager.instance.WaitEmitingMonsters(0, true);
		GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[0], DialogGeneral.EMessageType.MESSAGE);
    }
	
    public void EvEndMessageShow()
    {
        // Page 0 is shown when the camera's entry ends; this advances on each closed message and,
        // past the last page, shows nothing more.
        m_nInitTutPage++;
        if (m_nInitTutPage < _TutorialData[0]._ThingsToDo.Length)
        {
            GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[m_nInitTutPage], DialogGeneral.EMessageType.MESSAGE);
        }
    }

    public void EvDropTower(Tower coTower)
    {
		// Both checks are needed: the flag stops a second success message, and the wave index
		// keeps drops in later waves from reaching this branch.
		if(m_bWaitForTowerDrop && WaveManager.instance.CurrWaveIndex == 0)
		{
			GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ToDoSuccess, DialogGeneral.EMessageType.TASK_COMPLETED);
			WaveManager.instance.WaitEmitingMonsters(0, false);
			m_bWaitForTowerDrop = false;
		}
    }

    public void OnDestroy()
    {
        DialogGeneral.EventMessageEndShow   -= EvEndMessageShow;
		GameStatus.EventCameraZoomOutEnded	-= EvCameraZoomOutEnd;
		GameStatus.EventTowerDropped        -= EvDropTower;
        Level.EventGameRestart              -= RestartStage;
    }
}
