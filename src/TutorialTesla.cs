/*
 * Drives a tower-placement tutorial from game events. Greeting pages advance each time a dialog
 * closes, and wave 0 is held until the player drops a tower during wave 0. That drop shows the
 * success message and releases the wave. The flag limits the release to once per run, and
 * RestartStage rewinds both the flag and the page index. Handlers go onto static events in Awake
 * and must come off in OnDestroy.
 */
using UnityEngine;

public class TutorialTesla : TTutorial 
{
	#region public variables

	/// <summary>
	/// Only entry 0 is read: its pages and its success text.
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
	
	public TutorialData[] _TutorialData;

	#endregion
	
	#region private variables
	private int m_nInitTutPage;
	/// <summary>
	/// Stays true until the first tower drop during wave 0.
	/// </summary>
	private bool m_bWaitForTowerDrop = true;
	#endregion

	#region main MonoBehaviour functions
	
	public override void Awake()
	{
		DialogGeneral.EventMessageEndShow += EvEndMessageShow;
		GameStatus.EventCameraZoomOutEnded += EvCameraZoomOutEnd;	
		GameStatus.EventTowerDropped += EvDropTower;
		Level.EventGameRestart += RestartStage;
	}
	
	public override void Start () {}
	
	public override void Update () {}
	
	public override void RestartStage()
	{
		print("Restart Tutorial Laser");
		for(int i = 0 ; i < _TutorialData.Length ; ++i)
		{
			_TutorialData[i].m_fTimer = 0.0f;
			_TutorialData[i].m_bDone = false;
		}	

		m_nInitTutPage = 0;		
		m_bWaitForTowerDrop = true;

		WaveManager.instance.WaitEmitingMonsters(0,true);
		GUICamera.instance.ShowDialogGeneral(true,_TutorialData[0]._ThingsToDo[0],DialogGeneral.EMessageType.MESSAGE);
	}
	#endregion
	
	#region game event handlers

	public void EvCameraZoomOutEnd()
	{
		// Locks tower selection, holds wave 0 and shows the first page when the camera zoom-out ends.
		GUIMenuTowerSelect.instance.Locked = true;
		WaveManager.instance.WaitEmitingMonsters(0,true);
		GUICamera.instance.ShowDialogGeneral(true,_TutorialData[0]._ThingsToDo[0],DialogGeneral.EMessageType.MESSAGE);
	}

	public void EvEndMessageShow()
	{
		// The index also advances when the success message closes. Past the last page nothing more
		// is shown.
		m_nInitTutPage ++;
		if(m_nInitTutPage < _TutorialData[0]._ThingsToDo.Length)
		{
			GUICamera.instance.ShowDialogGeneral(true,_TutorialData[0]._ThingsToDo[m_nInitTutPage],DialogGeneral.EMessageType.MESSAGE);
		}
	}
	
	public void EvDropTower(Tower coTower)
	{
		// Drops after wave 0, or a second drop, change nothing.
		if(m_bWaitForTowerDrop && WaveManager.instance.CurrWaveIndex == 0)
		{
			GUICamera.instance.ShowDialogGeneral(true,_TutorialData[0]._ToDoSuccess,DialogGeneral.EMessageType.TASK_COMPLETED);
			WaveManager.instance.WaitEmitingMonsters(0,false);
			m_bWaitForTowerDrop = false;
		}
	}
	
	public void OnDestroy()
	{
		DialogGeneral.EventMessageEndShow -= EvEndMessageShow;
		GameStatus.EventCameraZoomOutEnded -= EvCameraZoomOutEnd;	
		GameStatus.EventTowerDropped -= EvDropTower;
		Level.EventGameRestart -= RestartStage;
	}
	#endregion
}
