/*
 * Holds monsters during wave 0 while a page sequence is read. When the wave with ID 0 activates,
 * page 0 of entry 0 is shown and emission for wave 0 is paused. Each closed dialog shows the next
 * page, and every close after the last page resumes emission. A restart resets only the page
 * counter.
 */
using UnityEngine;

public class TutorialStageTalk : TTutorial
{
    [System.Serializable]
    public class TutorialData
    {
        public string _Name;
        public string[] _ThingsToDo;

        [HideInInspector]
        public float m_fTimer;
        [HideInInspector]
        public bool m_bDone;
    }
	public TutorialData[] _TutorialData;

	private int m_nInitTutPage = 0;
	// Use this for initialization
    public override void  Awake()
    {
        GameStatus.EventWaveActivated +=EvWaveActivated;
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
        m_nInitTutPage          = 0;
    }
	
	public void EvWaveActivated(Wave coWave)
	{
		// Only wave ID 0 starts the talk; later waves leave the dialog and emission alone.
		if(coWave.WaveID == 0)
		{
			GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[0], DialogGeneral.EMessageType.MESSAGE);
			// Bloquear la emisión de monstruos		
			WaveManager.instance.WaitEmitingMonsters(0, true);
		}
	}
	
    public void EvEndMessageShow()
    {
        m_nInitTutPage++;
        // With three pages, the first and second closes show pages 1 and 2; the third close brings
        // the counter to 3 and resumes emission.
        if (m_nInitTutPage < _TutorialData[0]._ThingsToDo.Length)
        {
            GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[m_nInitTutPage], DialogGeneral.EMessageType.MESSAGE);
        }
		else
		{
			// Desbloquear la emisión de monstruos		
			WaveManager.instance.WaitEmitingMonsters(0, false);
		}
    }

    public void OnDestroy()
    {
        DialogGeneral.EventMessageEndShow   -= EvEndMessageShow;
        GameStatus.EventWaveActivated 		-= EvWaveActivated;
        Level.EventGameRestart              -= RestartStage;
    }
}
