/*
 * Moves the main-menu camera along one of several RNS paths and routes the main menu's button
 * presses. Awake subscribes to the dialogs' ButtonClicked events and the quit confirm's events,
 * and hides buttons based on a stored open counter and the platform. Each frame, Update steps a
 * 0–1 timer forward or back by Speed, reshapes it with _AnimMove, and samples the active path for
 * the camera's yaw, position and orthographic size. Credits and Help switch to their own path from
 * its start and raise a static event that MenuCreditsNorrivio and MenuHelp listen for; those
 * screens call HelpDialog_GoBack to run the camera back. m_bLockStartAndCredits blocks other menu
 * actions while such a screen or the quit confirm is open.
 */
using UnityEngine;
using System;

[AddComponentMenu("Scripts/GUI/MainMenuCameraScript")]
public class MainMenuCameraScript : MonoBehaviour
{
    public delegate void delegateVoid();
    /// <summary>
    /// Static events raised from MainDialog_ButtonClicked after Help or Credits has started its
    /// camera move; MenuHelp and MenuCreditsNorrivio subscribe in Start and unsubscribe in
    /// OnDestroy.
    /// </summary>
    public static event delegateVoid EventBtnHelpPressed;
    public static event delegateVoid EventBtnCreditsPressed;
	
    /// <summary>
    /// Camera paths: Awake starts on PathToMain, and Credits and Help swap m_ActiveRNS to
    /// PathToAbout and PathToHelp.
    /// </summary>
    public RNS PathToMain;
    public RNS PathToOptions;
    public RNS PathToAbout;
    public RNS PathToHelp;

    public GUIDialog3DScript MainDialog;
    public GUIDialog3DScript OptionsDialog;
    public GUIDialog3DScript AboutDialog;
    public GUIDialog3DScript HelpDialog;
	
    public GUILeaderboardRank _GlobalRank;
    public TextMesh _GameProgress;

    public float Speed;
    public GameObject LevelButtonPrefab;
    public GameObject _StartGameButton;
    public GameObject _FromTitleScreen;
    public GameObject _BtnHiScore;
    public GameObject _BtnCredits;
    public GameObject _BtnMoreGames;
    public GameObject _BtnAchievements;
    public GameObject _BtnExitGame;
    public DialogMoveFromTo _JellypediaLine;

    public AnimationCurve _AnimMove;
    /// <summary>
    /// m_ActiveRNS is the path Update samples; m_fPosition is _AnimMove evaluated at m_fTimer, and
    /// other scripts read it through Position to tell how far the camera has travelled.
    /// </summary>
    private RNS m_ActiveRNS;
    private float m_fPosition;

    /// <summary>
    /// When true, Update lowers the timer so the camera returns along the active path to its start.
    /// </summary>
    private bool m_bGoBack;
    private GameObject m_GOHelp;
    private GameObject m_GOCredits;
    private bool m_bLockInput = false;
	
    private GameObject m_GOLastButtonpressed;
	
	public DialogManager _DialogManager;
	
	/// <summary>
	/// Set when Credits, Help or the quit confirm opens, and cleared by HelpDialog_GoBack or
	/// EvQuitEndHiding; while it is set, the main dialog's actions and quitting with Escape are
	/// ignored.
	/// </summary>
	private bool m_bLockStartAndCredits = false;
	
	public float Position {
		get {return m_fPosition;}
	}
	
	/// <summary>
	/// Linear progress in 0..1. Speed is added once per frame, not scaled by time, so Speed 0.02
	/// gives a 50-frame move.
	/// </summary>
	private float m_fTimer = 0;
	
	private Transform m_COTransform;
	
	public bool LockInput {
		get {return m_bLockInput;}
		set {m_bLockInput = value;}
	}

    void Awake()
    {
		m_COTransform = transform;
        MainDialog.ButtonClicked += new GUIDialog3DScript.ButtonClickedDelegate(MainDialog_ButtonClicked);
        OptionsDialog.ButtonClicked += new GUIDialog3DScript.ButtonClickedDelegate(OptionsDialog_ButtonClicked);
        AboutDialog.ButtonClicked += new GUIDialog3DScript.ButtonClickedDelegate(CreditsDialog_ButtonClicked);
        m_ActiveRNS = PathToMain;

		SecurePrefs.SetInt("Stage0.0_testgroundState", (int)PlanetStageIcon.EStageStatus.STAGE_STATE_AVAILABLE);
			
		// Counter-based reveal. At 0 (first visit) it stores 1 and hides HiScore, Achievements and
		// More Games. At 1 it advances to 2 and hides only More Games once UnlockBtnHiScore is 1,
		// otherwise it hides all three. At 2 it advances to 3 once UnlockBtnMoreGames is 1,
		// otherwise it hides More Games. At 3 or above it hides nothing here.
		int numOpenedMainMenu = SecurePrefs.GetInt("NumOpenedMainMenu", 0);
		if(numOpenedMainMenu == 0)
		{
			SecurePrefs.SetInt("NumOpenedMainMenu", 1);
			_BtnHiScore.SetActiveRecursively(false);
			_BtnAchievements.SetActiveRecursively(false);
			_BtnMoreGames.SetActiveRecursively(false);
		}
		else if(numOpenedMainMenu == 1)
		{
			if(SecurePrefs.GetInt("UnlockBtnHiScore", 0) == 1)
			{
				SecurePrefs.SetInt("NumOpenedMainMenu", 2);
				_BtnMoreGames.SetActiveRecursively(false);
			}
			else
			{
				_BtnHiScore.SetActiveRecursively(false);
				_BtnAchievements.SetActiveRecursively(false);
				_BtnMoreGames.SetActiveRecursively(false);
			}
		}
		else if(numOpenedMainMenu == 2)
		{
			if(SecurePrefs.GetInt("UnlockBtnMoreGames", 0) == 1)
			{
				SecurePrefs.SetInt("NumOpenedMainMenu", 3);
			}
			else
			{
				_BtnMoreGames.SetActiveRecursively(false);
			}
		}
		
		/***********TUTAJ PACHAM CO WYSWIETLAC NA WYBRANEJ PLATFORMIE*************/
		if(Application.platform == RuntimePlatform.OSXPlayer)
		{
			// On the Mac player HiScore and Achievements are hidden. On every other platform
			// except the Windows editor, Exit is hidden, so Exit stays visible only on Mac and in
			// the Windows editor.
			_BtnHiScore.SetActiveRecursively(false);
			_BtnAchievements.SetActiveRecursively(false);
		}
		else if (Application.platform != RuntimePlatform.WindowsEditor)
		{
			_BtnExitGame.SetActiveRecursively(false);
		}	
		
		// These are static events, so OnDestroy removes the same handlers to stop a destroyed menu
		// from receiving them.
		DialogConfirm.EventButtonPressed += new DialogConfirm.delegateButton(EvQuitConfirmed);
		DialogConfirm.EventEndHiding += new DialogConfirm.delegateVoid(EvQuitEndHiding);
    }

    void Start()
    {
		// LoadingStageName defaults to "TitleScreen" when it was never stored. Arriving from any
		// other stage fades the loading screen out; arriving from the title screen activates
		// _FromTitleScreen instead.
		string LoadingStageName = SecurePrefs.GetString("LoadingStageName", "TitleScreen");
		if(LoadingStageName != "TitleScreen")
		{
			GUILoadingScreen2.instance.ActivateFadeOut();
		}
		else
		{
			_FromTitleScreen.SetActiveRecursively(true);
		}
		
        m_GOHelp = GameObject.Find("DialogHelp");
        m_GOCredits = GameObject.Find("DialogAbout");
		
		m_GOLastButtonpressed = _StartGameButton;
		
		_GlobalRank.SetRank("id.JD.Rank.Global");
		
		// Appends the progress percent, TotalGemHiScore / (stages × 10) × 100, with one decimal.
		// For example, 45 gems over 9 stages gives 45 / 90 × 100 = "50.0%".
		_GameProgress.text = _GameProgress.text + (SecurePrefs.GetInt("TotalGemHiScore", 0)/(StagesNames.NumGameplayStages()*10.0f)*100.0f).ToString("F1") + "%";
    }

	void OnDestroy()
	{
		DialogConfirm.EventButtonPressed -= new DialogConfirm.delegateButton(EvQuitConfirmed);
		DialogConfirm.EventEndHiding -= new DialogConfirm.delegateVoid(EvQuitEndHiding);
	}

    void Update()
    {
		// An open dialog (the quit confirm) takes the presses.
		if(Input.GetMouseButtonDown(0) && _DialogManager.NumOpenedDialogs != 0)
			_DialogManager.EvMouseButtonDown(Input.mousePosition);
		
		// Escape quits only while no sub-screen or confirm is open; while locked, the help and
		// credits screens handle Escape themselves.
		if(!m_bLockStartAndCredits)
		{
        	if(Input.GetKeyUp(KeyCode.Escape))
        	{
            	Application.Quit();
        	}
		}
		
		if(m_fTimer != 0 || m_fTimer != 1) {
			// The timer moves toward the path end or back toward its start and is clamped to 0..1.
			// It is then reshaped by the curve, and the camera's yaw, position and orthographic
			// size are all taken from the active path at that shaped position.
			if(!m_bGoBack)
				m_fTimer += Speed;
			else 
				m_fTimer -= Speed;
			
			m_fTimer = Mathf.Clamp(m_fTimer, 0, 1);
			m_fPosition = _AnimMove.Evaluate(m_fTimer);
			
			m_COTransform.rotation = Quaternion.Euler(0, m_ActiveRNS.GetAngle(m_fPosition), 0);
			m_COTransform.position = m_ActiveRNS.GetPosition(m_fPosition);
			Camera.main.orthographicSize = m_ActiveRNS.GetOrtographic(m_fPosition);
		}
    }

    /// <summary>
    /// Opcje ;P
    /// </summary>
    private void OptionsDialog_ButtonClicked(GUIDialog3DScript dialog)
    {
        if (m_bLockInput == false)
        {
            switch (dialog.PressedButton.name)
            {
                case "GoBack":
                    // Reverses the camera along the current path; setting enabled ensures Update
                    // runs to animate the return.
                    m_bGoBack = true;
                    enabled = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Wired to AboutDialog in Awake.
    /// </summary>
    private void CreditsDialog_ButtonClicked(GUIDialog3DScript dialog)
    {
        if (m_bLockInput == false)
        {
            switch (dialog.PressedButton.name)
            {
                case "GoBack":
                    m_bGoBack = true;
                    enabled = true;
                    break;
            }
        }
    }
	
	/// <summary>
	/// Records the button and starts the fade on its descendant named "plane_xy_GLOW", which must
	/// carry a FadeInOutItem.
	/// </summary>
	public void SwitchButtonGlow(GameObject goButtonPressed)
	{
		m_GOLastButtonpressed = goButtonPressed;
		m_GOLastButtonpressed.transform.FindChildRecursively("plane_xy_GLOW").GetComponent<FadeInOutItem>().Activate();
	}

    /// <summary>
    /// Main ;P
    /// </summary>
    private void MainDialog_ButtonClicked(GUIDialog3DScript dialog)
    {
		if (m_bLockInput == false)
        {
			// Presses count only while the camera rests near either end of its path, so clicks
			// during a move are dropped. Buttons are matched by GameObject name, so renaming one
			// in the scene disconnects it.
			if(m_fPosition > 0.98f || m_fPosition < 0.02f)
			{
             	switch (dialog.PressedButton.name)
     	        {
        	        case "1.Start Game":
						if(m_bLockStartAndCredits == false)
						{
							PlaySfxPress(dialog);
							SwitchButtonGlow(dialog.PressedButton.gameObject);
							
							Debug.LogWarning("DEV - Tutaj moge zablokowac ladowanie sie sava");
							// Continues the saved stage when IsSaveGame is 1, otherwise goes to
							// "Planeta". Input is then locked so further clicks during the fade-in
							// are ignored, and it is not unlocked here.
							if(SecurePrefs.GetInt("IsSaveGame", 0) == 1)
							{
								SecurePrefs.SetString("LoadingStageName",
								SecurePrefs.GetString("SaveGameStageName", string.Empty));
							}
							else
							{
								SecurePrefs.SetString("LoadingStageName", "Planeta");
							}
							m_bLockInput = true;
							GUILoadingScreen2.instance.ActivateFadeIn();
						}
        	            break;

	                case "2.HiScore":
						if(m_bLockStartAndCredits == false)
						{
							PlaySfxPress(dialog);
							SwitchButtonGlow(dialog.PressedButton.gameObject);
							// Toggles Console visibility and opens the dashboard with false;
							// Achievements passes true.
							Console.Visible = !Console.Visible;
							JDGameCenter.LaunchDashboard(false);
						}
        	            break;

	                case "3.Credits":
						if(m_bLockStartAndCredits == false)
						{
							PlaySfxPress(dialog);
							SwitchButtonGlow(dialog.PressedButton.gameObject);
        		            // Restarts from the beginning of PathToAbout by zeroing both timer and
        		            // position, locks the menu, then notifies the credits screen.
        		            m_bGoBack = false;
        		            enabled = true;
        		            m_fTimer = 0;
            		        m_fPosition = 0;
            		        m_ActiveRNS = PathToAbout;
							m_bLockStartAndCredits = true;
							
							if(EventBtnCreditsPressed != null) {
								EventBtnCreditsPressed();
							}
						}
    	                break;
	
	                case "4.Help":
						if(m_bLockStartAndCredits == false)
						{
							PlaySfxPress(dialog);
							SwitchButtonGlow(dialog.PressedButton.gameObject);
        		            m_bGoBack = false;
							enabled = true;
							m_fPosition = 0;
							m_fTimer = 0;
							m_ActiveRNS = PathToHelp;
							// Also hides _JellypediaLine, which HelpDialog_GoBack shows again.
							_JellypediaLine.Visible = false;
							
							m_bLockStartAndCredits = true;
							
							if(EventBtnHelpPressed != null) {
								EventBtnHelpPressed();
							}
						}
        	            break;

                	case "5.More Games":
						if(m_bLockStartAndCredits == false)
						{
              	          Application.OpenURL("http://www.lorlarix.example/redirect/id_JellyDefense_android_market.html");
						}
                    	break;
					
					case "6.IDcopyright":
						if(m_bLockStartAndCredits == false)
						{
							PlaySfxPress(dialog);
                       	 	Application.OpenURL("http://www.lorlarix.example/");
						}
                    	break;
					
					case "7.GameProgress":
						// Progress opens only after CompletedTut1 is 1; it flags ProgressMainMenu
						// and loads the "Progress" stage.
						if(m_bLockStartAndCredits == false && SecurePrefs.GetInt("CompletedTut1", 0) == 1)
						{
							SecurePrefs.SetString("LoadingStageName", "Progress");
							m_bLockInput = true;
							SecurePrefs.SetInt("ProgressMainMenu", 1);
							GUILoadingScreen2.instance.ActivateFadeIn();
						}
                    	break;
					
					case "8. Achievements":
						if(m_bLockStartAndCredits == false)
						{
							JDGameCenter.LaunchDashboard(true);
						}
						break;
						
					case "9.Exit (Mac)":
						if(m_bLockStartAndCredits == false)
						{
							// While the confirm is open, Update forwards mouse presses to
							// _DialogManager. EvQuitEndHiding unlocks once it has hidden,
							// whichever button was chosen.
							_DialogManager.ShowDialog("DialogConfirm");
							m_bLockStartAndCredits = true;
						}
						break;
        	    }
			}
        }
    }
	
	#region DialogConfirm
	/// <summary>
	/// Quits only on YES; any other button just lets the dialog hide.
	/// </summary>
	protected void EvQuitConfirmed(TDialog.EButtonType eButtonType)
	{
		if (eButtonType == TDialog.EButtonType.YES)
		{
			print("Quit");
			Application.Quit();
		}
	}

	protected void EvQuitEndHiding()
	{
		m_bLockStartAndCredits = false;
	}
	#endregion
	
    /// <summary>
    /// Plays the first AudioSource found under the pressed button, if there is one.
    /// </summary>
    private void PlaySfxPress(GUIDialog3DScript dialog)
	{
      	AudioSource audioSource = dialog.PressedButton.GetComponentInChildren<AudioSource>();
   
    	if (audioSource)
        	audioSource.Play();
	}
	
    // Help.				
    private void HelpDialog_ButtonClicked(GUIDialog3DScript dialog)
    {
    }

    /// <summary>
    /// Shared back path for the Help and Credits screens: reverses the camera, unlocks the menu and
    /// restores the Jellypedia line. It does nothing while m_bLockInput is set, for example during
    /// a stage fade-in.
    /// </summary>
    public void HelpDialog_GoBack()
    {
		print("HelpDialog_GoBack");
		
        if (m_bLockInput == false)
        {
            m_bGoBack = true;
            enabled = true;
			m_bLockStartAndCredits = false;
			_JellypediaLine.Visible = true;
		}
    }
}
