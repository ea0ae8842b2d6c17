/*
 * Runs a paged tutorial for the brain tower that reads only the first TutorialData entry. When the
 * current wave index is 0, it holds monster emission for wave 0, shows the first page and turns on
 * the tower's tutorial. Each EventMessageEndShow moves to the next page, and the last page is
 * typed TASK_TO_DO. Once the pages run out, emission is released. When the research completes, the
 * counter jumps past the last page and the success text is shown.
 */
using UnityEngine;

/// <summary>
/// To control how the tutorial will be shown for the brain tower
/// </summary>
[AddComponentMenu("Scripts/GUI/TutorialFirstStage")]
public class TutorialBrainTower : TTutorial
{
    public TowerBrain _TowerBrain;

    public TutorialData[] _TutorialData;

    /// <summary>
    /// The index of the page in _TutorialData[0]._ThingsToDo that is currently shown. It is set
    /// past the end once the research completes.
    /// </summary>
    private int m_nInitTutPage;

    public int _CostBefore = 5;
    public float _TimeBefore = 5;
    public int _CostAfter = 5;
    public float _TimeAfter = 5;

    public override void Awake()
    {
        //Event for the end of the camera movement while zoom out
        GameStatus.EventCameraZoomOutEnded += EvCameraZoomOutEnd;
        GameStatus.EventWaveActivated += EvWaveActivated;

        DialogGeneral.EventMessageEndShow += EvEndMessageShow;
        TowerBrain.EventReasearchCompleted += EvBrainTowerCompleted;

        Level.EventGameRestart += RestartStage;
    }

    #region ResetMethode

    /// <summary>
    /// Overriding without calling base means the base-class Start and Update never run for this
    /// component.
    /// </summary>
    public override void Start() { }
    public override void Update() { }

    public override void RestartStage()
    {
        print("Restart Tutorial Brain Tower");
        for (int i = 0; i < _TutorialData.Length; i++)
        {
            _TutorialData[i].m_fTimer = 0;
            _TutorialData[i].m_bDone = false;
        }
        m_nInitTutPage = 0;
    }
    #endregion ResetMethode

    #region Event

    public void EvWaveActivated(Wave coWave)
    {
        // This checks the manager's current index, not coWave. _TutorialData[0] must have at least
        // one page, or the indexing below throws.
        if (WaveManager.instance.CurrWaveIndex == 0)
        {
            WaveManager.instance.WaitEmitingMonsters(0, true);

            // A single page is itself the task, so it is shown as TASK_TO_DO straight away.
            if (_TutorialData[0]._ThingsToDo.Length == 1)
            {
                GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[0], DialogGeneral.EMessageType.TASK_TO_DO);
            }
            else
            { 
                GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[0], DialogGeneral.EMessageType.MESSAGE);
            }
        
            _TowerBrain.ShowTutorial(true);
        }
    }

    public void EvCameraZoomOutEnd()
    {
    }

    public void EvEndMessageShow()
    {
        m_nInitTutPage++;
        // With 3 pages, the counter goes 1 (MESSAGE), then 2 (equal to Length-1, so TASK_TO_DO),
        // then 3, which releases emission.
        if (m_nInitTutPage < _TutorialData[0]._ThingsToDo.Length)
        {
            if (m_nInitTutPage == _TutorialData[0]._ThingsToDo.Length - 1)
            {
                GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[m_nInitTutPage], DialogGeneral.EMessageType.TASK_TO_DO);
            }
            else
            {
                GUICamera.instance.ShowDialogGeneral(true, _TutorialData[0]._ThingsToDo[m_nInitTutPage], DialogGeneral.EMessageType.MESSAGE);
            }
        }
        else
        {
           WaveManager.instance.WaitEmitingMonsters(0, false);
        }
    }

    public void EvBrainTowerCompleted(string strTower)
    {
        // Setting the counter to Length means the next EventMessageEndShow moves it beyond the
        // page count. That takes the else branch, which frees wave 0 instead of showing another
        // page.
        m_nInitTutPage = _TutorialData[0]._ThingsToDo.Length;
        GUICamera.instance.ShowDialogGeneral(false, _TutorialData[0]._ToDoSuccess, DialogGeneral.EMessageType.TASK_COMPLETED);
        _TowerBrain.ShowTutorial(false);
    }

    public void OnDestroy()
    {
        GameStatus.EventCameraZoomOutEnded -= EvCameraZoomOutEnd;
        GameStatus.EventWaveActivated -= EvWaveActivated;
        DialogGeneral.EventMessageEndShow -= EvEndMessageShow;
        TowerBrain.EventReasearchCompleted -= EvBrainTowerCompleted;
        
        Level.EventGameRestart -= RestartStage;
    }
    #endregion Event

    /// <summary>
    /// This class is serializable, so its arrays can be edited in the Unity Inspector.
    /// </summary>
    [System.Serializable]
    public class TutorialData
    {
        public string _Name;
        /// <summary>
        /// What are the things, subquests the player have to dones to finish the tutorial
        /// </summary>
        public string[] _ThingsToDo;
        public string _ToDoHurry;
        public string _ToDoFail;
        public string _ToDoSuccess;
        /// <summary>
        /// Time to accomplish the mission
        /// </summary>
        public float _MaxTimeToDo;

        [HideInInspector]
        public float m_fTimer;
        [HideInInspector]
        public bool m_bDone;        
    }

}
