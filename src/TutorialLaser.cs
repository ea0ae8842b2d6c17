/*
 * Holds monsters back during the first wave until the player places a tower, paging through
 * instructions meanwhile. The end of the camera zoom-out locks the tower menu, pauses emission for
 * wave 0 and shows the first page. Each closed dialog shows the next page. The first tower drop
 * during wave index 0 shows the success text and resumes emission. Subscriptions made in Awake are
 * removed in OnDestroy, so a destroyed instance receives no further events.
 */
using UnityEngine;

public class TutorialLaser : TTutorial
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

	private int m_nInitTutPage = 0;

	/// <summary>
	/// True from load and after each restart until the first qualifying tower drop; later drops are
	/// ignored.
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
        // The counter keeps rising after the last page, so later closed messages show nothing;
        // only RestartStage brings it back to 0.
        m_nInitTutPage++;
        if (m_nInitTutPage < _TutorialData[0]._ThingsToDo.Length)
        {
            GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[m_nInitTutPage], DialogGeneral.EMessageType.MESSAGE);
        }
    }

    public void EvDropTower(Tower coTower)
    {
		// Example: a tower dropped while CurrWaveIndex is 1 leaves the flag true, but no message
		// is shown and emission is not touched.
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
