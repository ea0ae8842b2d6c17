/*
 * Drives the start-stage button and info panel of the stage selector. SetVisible runs a four-state
 * cycle: HIDE goes to SHOWING when the fade-in starts, then to ACTIVE in EvEndAnimationFadeIn;
 * ACTIVE goes to HIDING, then back to HIDE in EvEndAnimationFadeOut. Planet dragging is locked
 * from the start of a show until the hide begins. SetSelIcon fills the panel for the chosen stage
 * by its status and starts a minimap cross-fade, which Update plays out over
 * _TimeBlendStageMinimap seconds. The static instance field holds the most recently woken
 * component.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/StartStageButton")]

public class StartStageButton : MonoBehaviour
{
private enum EButtonState :int
{
    HIDE = 0,
    HIDING = 1,
    ACTIVE = 2,
    SHOWING = 3,
}
// Publiczne $#
    public DialogFadeInOut _ButtonStartStage;
    public GameObject _ButtonStartStageBlink;
    public TextMesh _COTxtStageName, _COTxtHiScore, _COStrTxtHiScore;
    public DialogFadeInOut _TextNumPerfectToUnlock;
    public TextMesh _COTxtNumPerfectsToUnlock;
    public DialogFadeInOut _TextStageToUnlock;
    public TextMesh _COTxtStageNameToUnlock;
    public GameObject _GOMiniMap;
    
    public Texture2D _TextureStageLocked;
    

    public float _TimeBlendStageMinimap = 0.4f;

    public Macka2Selector           _MackaSelectora;
    public GUILeaderboardRank       _GameCenterRank;

    public AudioSource _SfxShow, _SfxHide, _SfxClick, _SfxStartStage;
    // Prywatne $#
    private float   m_fTimer = 0f;  // Timer
    
    /// <summary>
    /// Starts as HIDE, the zero value, and changes only in SetVisible and the two fade-end
    /// handlers. Each fade animation must end with its handler being called before the next show or
    /// hide is accepted.
    /// </summary>
    private EButtonState    m_eButtonState;  
    /// <summary>   Liczba leveli, na których uzyskano Perfect
    /// </summary>
    private int             m_nNumPerfectLevels;

    /// <summary>
    /// Only its alpha is ever changed; it is the value written to the minimap's _Color during a
    /// blend.
    /// </summary>
    private Color m_vColor;
    // Statyczne $#
    public              static StartStageButton instance;

    //
    public  bool    CanShow { get { return m_eButtonState == EButtonState.HIDE; } }
    /// <summary>
    /// Both mirror the states SetVisible accepts; a request in any other state is ignored.
    /// </summary>
    public  bool    CanHide { get { return m_eButtonState == EButtonState.ACTIVE; } }

    void Awake()
    {
        instance = this;
        // Read once here, so the unlock count shown by SetWaitToActive reflects the perfect count
        // at load.
        m_nNumPerfectLevels = SecurePrefs.GetInt("NumPerfectLevels", 0);
        // The blink object appears only after the small button finishes showing.
        _ButtonStartStage._EvShowingEnd += EvButtonPlayeFadeInEnd;
    }

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Minimap cross-fade set up by SetMinimap; e.g. with a blend time of 0.4 and 0.1 s left,
        // alpha is 1 - 0.1 / 0.4 = 0.75.
        if (m_fTimer > 0f) 
        {
            m_fTimer -= Time.deltaTime;

            if (m_fTimer > 0f)
            {
                m_vColor.a = 1f - m_fTimer / _TimeBlendStageMinimap;
                _GOMiniMap.renderer.material.SetColor("_Color", m_vColor);
            }                
            else 
            {
                // When time runs out, the _SecTex texture becomes the base texture and alpha
                // returns to 0, ready for the next blend.
                m_vColor.a = 0f;
                m_fTimer = 0f;

                _GOMiniMap.renderer.material.SetTexture("_MainTex", _GOMiniMap.renderer.material.GetTexture("_SecTex"));
                _GOMiniMap.renderer.material.SetColor("_Color", m_vColor);
            }
        }  
	}
    #region SET_Button
    /// <summary>
    ///  Ukryj ten Button
    /// </summary>
    /// <param name="visible">Ustaw Widocznosc</param>
    public  void    SetVisible      (bool visible)
    {
        if (visible)
        {
            // A show is accepted only from HIDE; while HIDING it is dropped, not queued.
            if (m_eButtonState == EButtonState.HIDE)
            {
                m_eButtonState = EButtonState.SHOWING;

                gameObject.animation.Play("ButStartStageFadeIn");
                _SfxShow.Play();

                StageSelector.instance._PlanetDragRotate.SetDragEnable(false);
            }
            else if (m_eButtonState == EButtonState.HIDING)
            {
            }
        }
        else
        {
            // A hide is accepted only when ACTIVE; while SHOWING it is dropped, not queued.
            if (m_eButtonState == EButtonState.ACTIVE)
            {
                m_eButtonState = EButtonState.HIDING;
                
                gameObject.animation.Play("ButStartStageFadeOut");
                _MackaSelectora.ShowMacka = false;
                _SfxHide.Play();
                _SfxClick.Play();

                StageSelector.instance._PlanetDragRotate.SetDragEnable(true);
                StageSelector.instance._PlanetDragRotate.ForceUpdate();
            }
            else if (m_eButtonState == EButtonState.SHOWING)
            {
            }
        }
    }

    /// <summary>
    /// Zmiana wyświetlanej planety
    /// </summary>
    /// <param name="icon">Wyświetlana planety</param>
    public  void    SetSelIcon      (PlanetStageIcon icon)
    {
        // The rank text is cleared for every status, so a hidden stage also leaves it blank; only
        // SetActive requests a new rank.
        _GameCenterRank._TextMesh.text = string.Empty;
        // Completed, available and perfect stages share the playable layout; a hidden stage
        // changes nothing else.
        switch (icon.StageStatus)
        {
            case PlanetStageIcon.EStageStatus.STAGE_STATE_COMPLETED:
                SetActive(icon);
                break;
            case PlanetStageIcon.EStageStatus.STAGE_STATE_AVAILABLE:
                SetActive(icon);
                break;
            case PlanetStageIcon.EStageStatus.STAGE_STATE_NOT_AVAILABLE:
                SetNotActive(icon);
                break;
            case PlanetStageIcon.EStageStatus.STAGE_STATE_PERFECT:
                SetActive(icon);
                break;
            case PlanetStageIcon.EStageStatus.STAGE_STATE_WAIT_TO_UNLOCK:
                SetWaitToActive(icon);
                break;
            case PlanetStageIcon.EStageStatus.STAGE_STATE_HIDE:
                break;
        }
    }
    
    /// <summary>
    /// Wywoływane przy wybraniu Levelu dostępnego
    /// </summary>
    /// <param name="icon">Icona wybranego Levelu</param>
    private void    SetActive      (PlanetStageIcon icon)
    {
        _COTxtHiScore.gameObject.active = true;
        _COStrTxtHiScore.gameObject.active = true;

        // Stanowy HiScore
        if (icon != null)
        {
            // The high score key is the stage file name plus HiScore, defaulting to 0 for a stage
            // never scored.
            _COTxtHiScore.text = SecurePrefs.GetInt(
                StagesNames.GetStageFileName(icon.StageNumber) + "HiScore", 0).ToString();

            _COTxtStageName.text = StagesNames.GetStageName(icon.StageNumber);

            // The rank id is id.JD. followed by the same stage file name.
            _GameCenterRank.SetRank("id.JD." + StagesNames.GetStageFileName(icon.StageNumber));
        }
        else
        {
            Debug.LogError("Plansza nie ma PlanetStageIcon");
        }
        
        // The blink object is not turned on here; that waits for the button's showing-end event.
        _ButtonStartStage.Visible = true;

        _TextNumPerfectToUnlock.Visible = false;
        _TextStageToUnlock.Visible = false;

        SetMinimap(icon, false);
    }

    // Wywoływane przy wybraniu Levelu niedostępnego
    private void    SetNotActive      (PlanetStageIcon icon)
    {
        _TextNumPerfectToUnlock.Visible = false;
        _TextStageToUnlock.Visible = true;

        if (icon != null)
        {
            _COTxtStageName.text = StagesNames.GetStageName(icon.StageNumber);

            // Without _UnlockedByStage, the unlock text keeps its previous value and an error is
            // logged.
            if (icon._UnlockedByStage != null)
            {
                _COTxtStageNameToUnlock.text = StagesNames.GetStageName(
                    icon._UnlockedByStage.StageNumber);
            }
            else
            {
                Debug.LogError("Icona Levelu " + gameObject.name + " nie ma ustawionego pola " +
                    "_UnlockedByStage");
            }
        }
        else
        {
            Debug.LogError("Plansza nie ma PlanetStageIcon");
        }
        // Hides the score, the button and the blink, the reverse of SetActive.
        _COTxtHiScore.gameObject.active = false;
        _COStrTxtHiScore.gameObject.active = false;
        _ButtonStartStage.Visible = false;
        _ButtonStartStageBlink.active = false;

        SetMinimap(icon, true);
    }

    private void    SetWaitToActive     (PlanetStageIcon icon)
    {
        _TextNumPerfectToUnlock.Visible = true;
        _TextStageToUnlock.Visible = false;

        if (icon != null)
        {
            _COTxtStageName.text = StagesNames.GetStageName(icon.StageNumber);
            _COTxtNumPerfectsToUnlock.gameObject.active = true;
            // Remaining perfects, e.g. 5 required with 3 held shows 2x.
            _COTxtNumPerfectsToUnlock.text = 
                (icon._NumPerfectsToUnlock - m_nNumPerfectLevels).ToString() + "x";
        }
        else
        {
            Debug.LogError("Plansza nie ma PlanetStageIcon");
        }
        _COTxtHiScore.gameObject.active = false;
        _COStrTxtHiScore.gameObject.active = false;
        _ButtonStartStage.Visible = false;
        _ButtonStartStageBlink.active = false;

        SetMinimap(icon, true);
    }
    #endregion

    private void    SetMinimap(PlanetStageIcon icon, bool bLocked)
    {
        // A locked stage and a stage without a minimap both fade to _TextureStageLocked. Each call
        // restarts the timer, so a new selection mid-blend replaces the pending texture before it
        // reaches _MainTex.
        if (icon != null && icon._Minimap != null)
        {
            if (!(bLocked))
            {
                _GOMiniMap.renderer.material.SetTexture("_SecTex", icon._Minimap);
                m_fTimer = _TimeBlendStageMinimap;
            }
            else
            {
                _GOMiniMap.renderer.material.SetTexture("_SecTex", _TextureStageLocked);
                m_fTimer = _TimeBlendStageMinimap;
            }
        }
        else
        {
            _GOMiniMap.renderer.material.SetTexture("_SecTex", _TextureStageLocked);
            m_fTimer = _TimeBlendStageMinimap;
        }
    }
    #region Evenet_Handle
    /// <summary>
    /// Odtworzenie dźwięku startu planszy
    /// </summary>
    public  void    EvClick()
    {
        // The start sound plays only while the start button's object is active.
        if (_ButtonStartStage.gameObject.active)
        {
            _SfxStartStage.Play();
        }
    }

    /// <summary>
    /// Wywolanie gdy Button przycisk zostal zwizualizowany
    /// </summary>
    public  void    EvEndAnimationFadeIn()
    {
        // Completes the show: the button now accepts a hide, and the selector is shown.
        m_eButtonState = EButtonState.ACTIVE;
        _MackaSelectora.ShowMacka = true;
    }

    /// <summary>
    /// Wywołane gdy Button został ukryty
    /// </summary>
    public  void    EvEndAnimationFadeOut()
    {
        // Completes the hide, so the next SetVisible(true) is accepted.
        m_eButtonState = EButtonState.HIDE;        
    }
    /// <summary>
    /// Wywolane po tym maly button sie wysunie
    /// </summary>
    public  void    EvButtonPlayeFadeInEnd()
    {
        _ButtonStartStageBlink.active = true;
    }
    #endregion
}
