/*
 * Runs the stage-selection planet. Each frame, Update plays the eased turn of the planet toward a
 * chosen icon and works through a queue of icon unlock animations. LateUpdate reads mouse taps and
 * releases and raycasts them into GUI buttons, planet icons or empty space. Selecting an icon
 * turns the planet to face the camera, shows the start dialog and, once the turn ends, moves the
 * selection effect onto the icon. The planet rotation and the selected index are saved in
 * SecurePrefs before a stage loads and restored in Awake. A first-run intro freezes input, and the
 * public Ev methods move it on step by step.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Scripts/GUI/StageSelector")]
public class	StageSelector: MonoBehaviour
{
	/// <summary>
	/// Maps turn progress (0 to 1) to the slerp fraction. The curve can overshoot or ease the turn
	/// without any change to RotateTime.
	/// </summary>
	public	AnimationCurve	_ClickRotation;
	public GameObject			FxIconSelected;
	public GameObject			_SpaceShipKiwi;
	public GameObject			_PlanetParachuter;
	public GameObject			_BackToMainMenu;
	public GameObject			_ButtonLaunchEndGame;
	public GameObject			_Diploglob;
	public PlanetIconManager	_IconManager;
	public DragRotateC			_PlanetDragRotate;
	public StartStageButton		_StartStageDialog;
	public AudioSource			_SfxParachuter;
	public AudioSource			_SfxChalwaKiwi;
	public AudioSource			_SfxEnterPlanet;
	public AudioSource			_SfxPlanetHello;
	public AudioSource			_SfxIconSelected;
	public AudioSource			_SfxIconNotActive;
	public AudioSource			_SfxIconAppear;
	public DialogInOut			_DialogSaveAllCrystals;
	public	GameObject[]		_IntroStory;

	/// <summary>
	/// Seconds left in the current turn toward an icon. Any value above zero means a turn is
	/// running, and LateUpdate then ignores all input.
	/// </summary>
	private	float				m_fTimerRotate;

	public	float				RotateTime = 0.6f;

	/// <summary>
	/// The rotation the planet had when the turn began. Update multiplies m_oEndRot onto it on the
	/// left, so the correction is applied in world space.
	/// </summary>
	private	Quaternion			m_oStartRot;
	private	Quaternion			m_oEndRot;

	/// <summary>
	/// A non-null m_COPlanetIcon means an icon is selected. Both fields are set and cleared
	/// together.
	/// </summary>
	private	GameObject				m_GOPlanetIcon;
	private	GameObject				m_GOFxIconSelected;
	private	PlanetStageIcon			m_COPlanetIcon;
	private	ParticleEmitter[]		m_FxIconSelected;
	private	bool					m_bLockInput;
	private	bool					m_bAnimStartGamePlaying;
	private	bool					m_bLockUpdateShowingIcons;
	private CinematicScreen			m_COCinematicScreen;

	public	float				m_fCameraZoomSpeed = 0.1f;

	/// <summary>
	/// Time of the last mouse press, used to tell a tap from a drag.
	/// </summary>
	private	float				m_fTimePressed;

	/// <summary>
	/// Index into _IconManager._Icons for next/prev stepping. It is saved with the planet rotation.
	/// </summary>
	private	int							m_nSelectedStage;

	/// <summary>
	/// FIFO of icon animations still to play. The head is treated as finished once its GUICtrlAnim
	/// disables itself.
	/// </summary>
	private	List<GUICtrlAnim>	m_vFinishedUnlockIcons = new List<GUICtrlAnim>();
	private	List<GUICtrlAnim>	m_vUnlockedStory = new List<GUICtrlAnim>();

	static public StageSelector instance;

	private	AnimationState _AnimDiploglob;

	/// <summary>
	/// Returns the squared angular velocity, not the speed itself, so compare it against squared
	/// thresholds.
	/// </summary>
	public float RotateSpeed
	{
	    get { return this.gameObject.rigidbody.angularVelocity.sqrMagnitude; }
	}

	public	bool	LockInput
	{
		get { return m_bLockInput; }
		set { m_bLockInput = value; }
	}

	//------------------------------------------------------------------------
	void	Awake ()
	{
		// Only a log, not a guard: a second instance still replaces the static reference.
		if (instance != null)
	    	Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		instance = this;

		LogicManager.speedUp = 1;

		// If PlanetRotX is absent, no rotation is taken to have been saved yet, so the current
		// rotation is stored as the starting value.
		if (!SecurePrefs.HasKey("PlanetRotX"))
		{
			SavePlanetRotation();
		}
		else
		{
			LoadPlanetRotation();
		}

		if (!FxIconSelected)
		{
			Debug.LogError("Prosze ustawic w Planecie -> pole FxIconSelected");
		}

		m_oStartRot = Quaternion.identity;
		m_oEndRot = Quaternion.identity;
		// The effect instance is parented to the planet so that it turns with it. Emission stays
		// off until a turn ends.
		m_GOFxIconSelected = Instantiate(FxIconSelected) as GameObject;
		m_GOFxIconSelected.transform.parent = transform;
		m_FxIconSelected = m_GOFxIconSelected.GetComponentsInChildren<ParticleEmitter>();
		EnableFxSelectIcon(false);

		Time.timeScale = 1;

		_AnimDiploglob = _Diploglob.animation["Take 001"];

		// Matched by the unsubscribe in OnDestroy, so a destroyed selector is never called back.
		GUILoadingScreen2.EvEndFadeOut += EvFadeOutEnd;
	}

	//------------------------------------------------------------------------
	void	Start ()
	{
		GUILoadingScreen2.instance.ActivateFadeOut();

		bool	bAnimationHasEnded = false;
		// The flag is written in EvAnimationStartGameEnded. It stays false on a first run, and
		// only then does the intro run.
		HelperClass.LoadBooleanFromNoDelete(ref bAnimationHasEnded, "PlanetAnimStartGame");

		_SpaceShipKiwi.SetActiveRecursively(false);
		_PlanetParachuter.SetActiveRecursively(false);

		if (!bAnimationHasEnded)
		{
			StartCoroutine(EnableAnimationStartGame());
		}
	}

	//------------------------------------------------------------------------
	void	Update ()
	{
		if (m_fTimerRotate > 0)
		{
	        // When the timer crosses zero, it is clamped so the last slerp lands exactly on
	        // m_oEndRot. The effect then appears at the icon's final position.
	        m_fTimerRotate -= Time.deltaTime;
	        if (m_fTimerRotate <= 0)
			{
				m_fTimerRotate = 0;
				EnableFxSelectIcon(true);
				m_GOFxIconSelected.transform.position = m_GOPlanetIcon.transform.position;
			}

			// Progress is 1 - timer/RotateTime. With RotateTime 0.6 and 0.3 s left, the curve is
			// evaluated at 0.5.
			transform.rotation = Quaternion.Slerp(Quaternion.identity, m_oEndRot, _ClickRotation.Evaluate(1 - (m_fTimerRotate / RotateTime))) * m_oStartRot;
		}

		UpdateJustFinished();
	}

	//------------------------------------------------------------------------
	void	LateUpdate ()
	{
        // Input is ignored while the intro runs, while the planet is turning, and until the
        // loading screen is fully hidden.
        if (m_bAnimStartGamePlaying || m_fTimerRotate > 0 || GUILoadingScreen2.instance.ScreenState != GUILoadingScreen2.EScreenState.HIDE)
		{
			return;
		}

        if (!m_bLockInput && Input.GetMouseButtonDown(0))
        {
			m_fTimePressed = Time.time;
        }
        if (!m_bLockInput && Input.GetMouseButtonUp(0))
        {
   			// A release within 0.1 s of the press counts as a tap, which can hit GUI buttons or
   			// icons.
   			if (Time.time - m_fTimePressed <= 0.1f)
   			{
   				CheckRayHit();
   			}
   			else
   			{
	            // A longer press was a drag. On release, only GUI buttons still react, and a
	            // release anywhere else, including on an icon, clears the selection.
	            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
	            RaycastHit hit;
	            if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
	            {
					if (!CheckHitGUI(hit))
					{
						UnselectPlanetIcon();
					}
				}
				else
				{
					UnselectPlanetIcon();
				}
   			}
        }

		// While an icon is selected, spin left over from dragging is cancelled each frame, so the
		// planet stays on the icon.
		if (m_COPlanetIcon)
		{
			rigidbody.angularVelocity = Vector3.zero;
		}
	}

	//------------------------------------------------------------------------
	void	UpdateJustFinished()
	{
		// The head of the queue is processed only once its animation component has switched itself
		// off. This makes the queued icons play one after another.
		if (m_vFinishedUnlockIcons.Count > 0 && !m_bLockUpdateShowingIcons)
		{
			if (m_vFinishedUnlockIcons[0].enabled == false)
			{
				_SfxIconAppear.Play();
				PlanetStageIcon coIcon = m_vFinishedUnlockIcons[0].transform.parent.gameObject.GetComponent<PlanetStageIcon>();
				coIcon.EvIconEndPopUp();
				if (coIcon.CheckStory())
				{
					// Stories for unlocked icons are collected here and played only once the queue
					// is empty or locked.
					m_vUnlockedStory.Add(m_vFinishedUnlockIcons[0]);
				}
				m_vFinishedUnlockIcons.RemoveAt(0);

				if (m_vFinishedUnlockIcons.Count > 0)
				{
	                // The next icon starts at once, without its own delay.
	                m_vFinishedUnlockIcons[0].Delay = 0;
				}
				else if (!m_bAnimStartGamePlaying)
				{
				    // The queue is empty, so the lock set in AddJustUnlockedStage is released,
				    // unless the intro still holds it.
				    _PlanetDragRotate.SetDragEnable(true);
				    m_bLockInput = false;
				}
			}
		}
		else if (m_vUnlockedStory.Count > 0)
		{
			for (int	i = 0; i < m_vUnlockedStory.Count; i++)
			{
				m_vUnlockedStory[i].transform.parent.GetComponent<PlanetStageIcon>().PlayStory();
			}
			m_vUnlockedStory.Clear();
		}
	}

	//------------------------------------------------------------------------
	private	bool	CheckHitGUI(RaycastHit hit)
	{
		// Any object tagged PlanetButton consumes the hit and returns true, whether or not it
		// performed an action.
		if (hit.collider.gameObject.tag == "PlanetButton")
		{
			if (hit.collider.gameObject.name == "ButtonStartStage")
			{
				if (m_COPlanetIcon)
				{
			        // The rotation and selected index are saved before loading, so returning to
			        // this scene restores the same view.
			        SavePlanetRotation();
					_StartStageDialog.EvClick();
					// The stage number of the selected icon is turned into a file name through
					// StagesNames. An unknown number throws KeyNotFoundException.
					SecurePrefs.SetString("LoadingStageName", StagesNames.GetStageFileName(m_COPlanetIcon.StageNumber));
					GUILoadingScreen2.instance.ActivateFadeIn();
				}
				else
				{
					_StartStageDialog.SetVisible(false);
					EnableFxSelectIcon(false);
				}
			}
			else
			{
				// Other buttons handle their own click through an EvClick message.
				hit.collider.gameObject.SendMessage("EvClick");
			}
			return true;
		}
		return false;
	}

	//------------------------------------------------------------------------
	private	bool	CheckHitPlanetIcon(RaycastHit hit)
	{
		// Icons are selectable only when nothing is selected; a hit on another icon while one is
		// shown hides it, and any hit on an icon is consumed here and returns true.
		if (hit.collider.gameObject.tag == "PlanetIcon")
		{
			if (m_GOPlanetIcon != hit.collider.gameObject)
			{
				if (_StartStageDialog.CanShow)
				{
					RotatePlanetToSelectedIcon(hit.collider.gameObject, hit.collider.transform.parent.GetComponent<PlanetStageIcon>());
				    // Finds the index of the new selection so that RotateToNextStage and
				    // RotateToPrevStage step from it. If it is not found, the old index stays.
				    for (int i = 0; i < _IconManager._Icons.Length; i++)
				    {
				        if (_IconManager._Icons[i] == m_COPlanetIcon)
				        {
				            m_nSelectedStage = i;
				            break;
				        }
				    }
				}
				else if (_StartStageDialog.CanHide)
				{
					HideStartStageButton();
				}
			}
			return true;
		}
		return false;
	}
	//------------------------------------------------------------------------
	private void RotatePlanetToSelectedIcon(GameObject goIcon, PlanetStageIcon coIcon)
	{
	    m_GOPlanetIcon = goIcon;
	    m_COPlanetIcon = coIcon;

	    _StartStageDialog.SetVisible(true);
	    _StartStageDialog.SetSelIcon(m_COPlanetIcon);

		EnableFxSelectIcon(false);

		// Starts the turn that Update runs. Angular velocity is zeroed so that physics spin does
		// not fight the slerp.
		m_fTimerRotate = RotateTime;
		rigidbody.angularVelocity = Vector3.zero;
		// The end rotation carries the planet-centre-to-icon direction onto the
		// planet-centre-to-camera direction, bringing the icon to the front.
		m_oEndRot.SetFromToRotation(m_GOPlanetIcon.transform.position - transform.position, Camera.main.transform.position - transform.position);
        m_oStartRot = transform.rotation;

		_PlanetDragRotate.SetDragEnable(false);
		// Unavailable and waiting-to-unlock stages can still be selected, but they play the
		// inactive sound.
		if (m_COPlanetIcon.StageStatus != PlanetStageIcon.EStageStatus.STAGE_STATE_NOT_AVAILABLE && m_COPlanetIcon.StageStatus != PlanetStageIcon.EStageStatus.STAGE_STATE_WAIT_TO_UNLOCK)
		{
			_SfxIconSelected.Play();
		}
		else
		{
			_SfxIconNotActive.Play();
		}
	}

	//------------------------------------------------------------------------
	private	void	HideStartStageButton()
	{
		_StartStageDialog.SetVisible(false);
		m_COPlanetIcon = null;
	    m_GOPlanetIcon = null;
		m_fTimerRotate = 0;
		EnableFxSelectIcon(false);
	}

	//------------------------------------------------------------------------
	public	void	RotateToNextStage()
	{
	    // Wraps to index 0 when there is no next icon or the next icon is inactive. With 5 icons
	    // and index 4, it goes to 0. Icon 0 itself is not checked for being active.
	    if (m_nSelectedStage + 1 < _IconManager._Icons.Length && _IconManager._Icons[m_nSelectedStage + 1].gameObject.active)
	    {
	        m_nSelectedStage++;
	    }
	    else
	    {
	        m_nSelectedStage = 0;
	    }

	    RotatePlanetToSelectedIcon(_IconManager._Icons[m_nSelectedStage].GoSelectedIcon, _IconManager._Icons[m_nSelectedStage]);
	}

	//------------------------------------------------------------------------
	public	void	RotateToPrevStage()
	{
	    if (m_nSelectedStage > 0 && _IconManager._Icons[m_nSelectedStage - 1].gameObject.active)
	    {
	        m_nSelectedStage--;
	    }
	    else
	    {
            // Wraps to the highest active icon. With 5 icons, index 0, and icons 3 and 4 inactive,
            // it picks 2. If no icon is active, the index is unchanged.
            for (int	i = _IconManager._Icons.Length - 1; i >= 0; i--)
            {
				if (_IconManager._Icons[i].gameObject.active)
                {
                    m_nSelectedStage = i;
                    break;
                }
            }
	    }

	    RotatePlanetToSelectedIcon(_IconManager._Icons[m_nSelectedStage].GoSelectedIcon, _IconManager._Icons[m_nSelectedStage]);
	}

	//------------------------------------------------------------------------
	void UnselectPlanetIcon()
	{
		_StartStageDialog.SetVisible(false);
		EnableFxSelectIcon(false);
		m_COPlanetIcon = null;
		m_GOPlanetIcon = null;
		m_fTimerRotate = 0;
	}

	//------------------------------------------------------------------------
	void	CheckRayHit()
	{
        // Taps do nothing while the save-all-crystals dialog is visible. Otherwise GUI buttons are
        // checked first, then icons, and a miss clears the selection.
        if (!_DialogSaveAllCrystals.Visible)
        {
        	Ray	ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
        	RaycastHit	hit;
        	if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
        	{
	            if (!CheckHitGUI(hit))
				{
					if (!CheckHitPlanetIcon(hit))
					{
						UnselectPlanetIcon();
					}
				}
	        }
	        else
	        {
	            UnselectPlanetIcon();
	        }
    	}
	}

    //------------------------------------------------------------------------
	IEnumerator	EnableAnimationStartGame()
	{
		// The Diploglob clip is set to a fixed point, allowed one frame to apply, then frozen with
		// speed 0 until PlayAnimWithDelay resumes it.
		_AnimDiploglob.normalizedTime = 0.53f;
		yield return null;
		_AnimDiploglob.speed = 0;

		_IconManager.SetActiveRecursively(false);
		_IconManager._Obelisk.SetActiveRecursively(false);
		_BackToMainMenu.SetActiveRecursively(false);

		m_bAnimStartGamePlaying = true;
		_PlanetDragRotate.SetDragEnable(false);
		// EnterPlanet is played for one frame and then stopped, which shows its first pose during
		// the 5 s wait before it plays for real.
		transform.parent.gameObject.animation.Play("EnterPlanet");
		yield return null;
		transform.parent.gameObject.animation.Stop("EnterPlanet");
		yield return new WaitForSeconds(5);
		transform.parent.gameObject.animation.Play("EnterPlanet");
	}

	public	virtual	void	EnableFxSelectIcon(bool enable_fx)
	{
		if (FxIconSelected)
		{
			for (int i = 0; i < m_FxIconSelected.Length; i++)
			{
				// Only stops or starts new emission. Particles already emitted finish on their
				// own.
				m_FxIconSelected[i].emit = enable_fx;
			}
		}
	}

	public	void	AddJustUnlockedStage(GUICtrlAnim icon)
	{
		// The first icon added to an empty queue locks drag and input. UpdateJustFinished unlocks
		// them when the queue drains.
		icon.enabled = true;
		m_vFinishedUnlockIcons.Add(icon);

		if (!m_bAnimStartGamePlaying && m_vFinishedUnlockIcons.Count == 1)
		{
			_PlanetDragRotate.SetDragEnable(false);
			m_bLockInput = true;
		}
	}

	public	void	AddJustFinishedStage(GUICtrlAnim icon)
	{
		// Inserted at the front and delayed by the fade time, so the finished stage animates
		// before any unlocks and after the loading screen fades. It does not lock input.
		icon.Delay = GUILoadingScreen2.instance.FadeTime;
		icon.enabled = true;
		m_vFinishedUnlockIcons.Insert(0, icon);
	}

	public	void	EvFadeOutEnd()
	{
		// The BotStartLevel key is deleted as it is read, so the bot start fires only once. The
		// stage name and a bot flag are stored, and the fade-in loads that stage.
		if (SecurePrefs.HasKey("BotStartLevel"))
		{
			string	strBotStartLevel = SecurePrefs.GetString("BotStartLevel", "Stage1.1");
			SecurePrefs.DeleteKey("BotStartLevel");
			SecurePrefs.SetString("LoadingStageName", strBotStartLevel);
			SecurePrefs.SetInt("LoadBotInLevel", 1);
			GUILoadingScreen2.instance.ActivateFadeIn();
		}
		else if (m_bAnimStartGamePlaying)
		{
			// The CinematicScreen is fetched only here. EvAnimationStartGameEnded uses it, so this
			// must run first.
			m_COCinematicScreen = GetComponent<CinematicScreen>();
			m_COCinematicScreen.ShowCinematic();
		}
	}

	public	void	EvAnimationStartGameEnded()
	{
		_SpaceShipKiwi.SetActiveRecursively(false);
		_PlanetDragRotate.SetDragEnable(true);
		_SfxChalwaKiwi.Stop();

		// Saves true, because the flag is cleared only after this, so the next Start skips the
		// intro.
		HelperClass.SaveBooleanToPrefs(m_bAnimStartGamePlaying, "PlanetAnimStartGame");
		m_COCinematicScreen.HideCinematic();
		m_bAnimStartGamePlaying = false;
		_BackToMainMenu.SetActiveRecursively(true);
		_BackToMainMenu.AddComponent<FadeIn>().Activate();
		_IconManager.EvAnimacionEnterPlanetEnded();
	}

	public	void	EvAnimStartGameEnableSpaceShip()
	{
		_SpaceShipKiwi.SetActiveRecursively(true);
		_SfxChalwaKiwi.Play(24100);
		_SfxPlanetHello.Play();
		// Restarts the frozen Diploglob animation 1.5 s after the ship appears.
		StartCoroutine(PlayAnimWithDelay(1.5f));
	}

	IEnumerator PlayAnimWithDelay(float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		_AnimDiploglob.speed = 1;
	}

	public	void	EvAnimStartGameEnableParachuterLanded()
	{
		_PlanetParachuter.SetActiveRecursively(false);
		_IconManager.InitIconsForIntro();
		// Disabling the EnterPlanet state pauses it while the intro stories play. EvEndStory
		// enables it again.
		transform.parent.gameObject.animation["EnterPlanet"].enabled = false;
		StartCoroutine(EnableIntroStory());
	}

	IEnumerator	EnableIntroStory()
	{
		yield return new WaitForSeconds(2);
		for (int	i = 0; i < _IntroStory.Length; i++)
		{
			PlanetStoryPlayer.instance.AddStory(_IntroStory[i]);
		}
		// With no intro stories, the intro resumes at once instead of waiting for a story to end.
		if (_IntroStory.Length == 0)
		{
			EvEndStory();
		}
	}

	public	void	EvAnimStartGameEnableParachuter()
	{
		_PlanetParachuter.SetActiveRecursively(true);
		_SpaceShipKiwi.GetComponent<MoveMaterialOffset>().enabled = false;
		_SfxParachuter.Play();
		_SfxChalwaKiwi.Pause();
	}

	public	void	EvEndStory()
	{
		// The intro resumes only while the ship is still shown. Otherwise the call does nothing.
		if (_SpaceShipKiwi.active)
		{
			transform.parent.gameObject.animation["EnterPlanet"].enabled = true;
			_SpaceShipKiwi.GetComponent<MoveMaterialOffset>().enabled = true;
			_SfxChalwaKiwi.Play();
		}
	}

	void OnDestroy()
	{
		GUILoadingScreen2.EvEndFadeOut -= EvFadeOutEnd;
	}

	void	SavePlanetRotation()
	{
		Vector3	v3 = new Vector3();
		float fangle = 0;
		// The rotation is stored as an angle and axis, and the selected index is stored alongside
		// it.
		transform.rotation.ToAngleAxis(out fangle, out v3);
        HelperClass.SaveVectorToPrefs(ref v3, "PlanetRot");
        SecurePrefs.SetFloat("PlanetRotAngle", fangle);
		SecurePrefs.SetInt("CurrSelStage", m_nSelectedStage);
	}

	void	LoadPlanetRotation()
	{
		Vector3	v3 = new Vector3();
        HelperClass.LoadVectorFromPrefs(ref v3, "PlanetRot");
		// Rebuilds the saved rotation. A missing angle defaults to 0, which gives no rotation.
		transform.rotation = Quaternion.AngleAxis(SecurePrefs.GetFloat("PlanetRotAngle", 0), v3);
		m_nSelectedStage = SecurePrefs.GetInt("CurrSelStage", 0);
	}
}
