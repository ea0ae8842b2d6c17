/*
 * Runs the loading screen. On Start it reads the stage name saved in SecurePrefs and starts an
 * async scene load, then fills the loading screen's progress value each frame. An empty name loads
 * MainMenu3D, or GUIpanel for a saved game. Names other than the four listed scenes also go
 * through GUIpanel.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Inne/LoadingTexts")]
public class LoadingTexts : MonoBehaviour {
	
	private	string m_StageName ;
	private AsyncOperation  m_AsyncOperation;
	private bool m_bLoadingStage ;
	
	// Use this for initialization
	void Start ()
	{		
		GUILoadingScreen2.instance.LoadingProgress = 0.0f ;
		LoadLevel() ;
	}
	
	private void LoadLevel()
	{	
		m_StageName = SecurePrefs.GetString("LoadingStageName", string.Empty);
		
		if( m_StageName.Length == 0 )
		{
			if( SecurePrefs.GetInt( "IsSaveGame", 0 ) == 0 )
			{
				m_AsyncOperation = Application.LoadLevelAsync("MainMenu3D");
				GUILoadingScreen2.instance.SetVisible();
			}
			else
			{
				GUILoadingScreen2.instance.SetVisible();
				
				m_bLoadingStage = true ;
				// The saved stage name, defaulting to MainMenu3D, is copied into LoadingStageName
				// before GUIpanel loads.
				SecurePrefs.SetString( "LoadingStageName", SecurePrefs.GetString("SaveGameStageName", "MainMenu3D") );
				m_AsyncOperation = Application.LoadLevelAsync("GUIpanel");
				SecurePrefs.DeleteKey( "StageLoaded" );
			}
		}
		else
		{
			GUILoadingScreen2.instance.SetVisible();
			
			if( m_StageName != "Progress" &&
				m_StageName != "MainMenu3D" && 
				m_StageName != "Planeta" && 
				m_StageName != "EndGame" )
			{
				m_bLoadingStage = true ;
				m_AsyncOperation = Application.LoadLevelAsync("GUIpanel");
				SecurePrefs.DeleteKey( "StageLoaded" );
			}
			else
			{
				m_AsyncOperation = Application.LoadLevelAsync( m_StageName );
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( m_bLoadingStage )
		{
			// Climbs by 0.1 per frame and stops at 0.2 while GUIpanel is loading.
			float l_fProgress =  GUILoadingScreen2.instance.LoadingProgress + 0.1f;
			if(l_fProgress > 0.2f)
				l_fProgress = 0.2f;
			
			GUILoadingScreen2.instance.LoadingProgress = l_fProgress ;
		}
		else
		{
			float l_fProgress = GUILoadingScreen2.instance.LoadingProgress + 0.2f;
			// Progress is not read from the load: it rises 0.2 per frame (0.2, 0.4 … 1.0 after
			// five frames) and is forced to 1.0 once isDone.
			if(m_AsyncOperation.isDone || l_fProgress > 1.0f)
			{
				l_fProgress = 1.0f;
			}
		
			GUILoadingScreen2.instance.LoadingProgress = l_fProgress ;
		}
		
	}
}
