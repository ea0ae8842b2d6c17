/*
 * Drag-to-use power-up button. Pressing it in normal mode starts a drag that moves the button with
 * the mouse, converted through Camera.allCameras[1]. On release, a drag longer than _NumPixelsDrag
 * screen pixels activates the power-up through PowerUpManager and loads the manager's cached one.
 * A shorter drag shows the hint for _HintActiveTime and animates the button back along
 * _AnimReturn. Setting ActivePowerUp shows the object and picks its icon, or hides the object when
 * the value is null. Update runs the hint timer, the drag and the return animation.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/GUIButtonPowerUp")]
public class GUIButtonPowerUp : MonoBehaviour 
{
	public FastGUITextureC _COFastGUI;
    public int _NumPixelsDrag = 20;
    public float _ReturnTime = 0.5f;
    public AnimationCurve _AnimReturn;
    public GameObject _Hint;
    public float _HintActiveTime = 1.0f;

    /// <summary>
    /// True from EvClick until the mouse is released or the tutorial state cancels the drag.
    /// </summary>
    private bool m_bButtonPressed;
    private bool m_bHintEnabled;
    private float m_fHintTimer;
    /// <summary>
    /// Holds the screen position of the press during a drag. After a short release it holds the
    /// local position that the return animation starts from.
    /// </summary>
    private Vector3 m_vLastPosPressed;
    private PowerUpStage m_COActivePowerUp;
    private Vector3 m_vInitBtnPos;
    private Transform m_COTransform;
    private float m_fReturnTimer;
    private Vector3 m_vReturnDir;
    /// <summary>
    /// Mouse position from the previous frame, so each frame moves the button only by that frame's
    /// delta.
    /// </summary>
    private Vector3 m_vLastMousePos;


    /*
     * 	PUBLIC FUNCTIONS
     */

    //-------------------------------------------------------------------------------------

    public PowerUpStage ActivePowerUp
    {
        get
        {
            return m_COActivePowerUp;
        }
        set
        {
            m_COActivePowerUp = value;
            if( m_COActivePowerUp != null )
            {
                Visible = true;
                SetPowerUp( m_COActivePowerUp.PowerUpType );
            }
            else
            {
                Visible = false;
            }
        }
    }

    /*
     *	FUNCTIONS
     */
    //-------------------------------------------------------------------------------------
    void Awake()
    {
        m_COTransform = transform;
        // Local rest position that every reset and return path restores.
        m_vInitBtnPos = m_COTransform.localPosition;

        // Hidden until a power-up is assigned.
        Visible = false;
	}

    //-------------------------------------------------------------------------------------

    void Update()
    {
        if( m_bHintEnabled == true )
        {
            m_fHintTimer += Time.deltaTime;
            if( m_fHintTimer >= _HintActiveTime )
            {
                _Hint.active = false;
                m_bHintEnabled = false;
                m_fHintTimer = 0.0f;
            }
        }

        if( m_bButtonPressed == true )
        {
            UpdatePressed();
        }
        else
        {
            // The timer counts down from _ReturnTime, so 1 - timer/_ReturnTime runs from 0 to 1.
            // For example, with 0.5 s total and 0.2 s left, the curve is sampled at 0.6.
            if( m_fReturnTimer > 0.0f )
            {
                m_fReturnTimer -= Time.deltaTime;
                if( m_fReturnTimer > 0.0f )
                {
                    m_COTransform.localPosition = m_vLastPosPressed + m_vReturnDir * _AnimReturn.Evaluate( 1.0f - m_fReturnTimer / _ReturnTime );
                }
                else
                {
                    // The last step snaps exactly to rest, whatever value the curve ends on.
                    m_COTransform.localPosition = m_vInitBtnPos;
                }
            }
        }
    }

	//-------------------------------------------------------------------------------------

	public void EvClick()
	{
        // Without an active power-up there is nothing to drag, so the press is ignored.
        if( Level.instance.StageState == Level.EGameState.MODE_NORMAL && m_COActivePowerUp != null )
        {
            m_bButtonPressed = true;
            m_vLastPosPressed = Input.mousePosition;
            m_vLastMousePos = m_vLastPosPressed;
        }
	}

    //-------------------------------------------------------------------------------------

    public void SetPowerUp( PowerUpStage.EPowerUp eCurrPowerUp )
    {
        SetPowerUp( eCurrPowerUp, _COFastGUI );
    }

    //-------------------------------------------------------------------------------------

    public void SetPowerUp( PowerUpStage.EPowerUp ePowerUp, FastGUITextureC coFastGUI )
    {
        // Each case selects a rectangle measured in eighths of the texture, 0.75/8 wide and 1.5/8
        // tall. Unhandled types log an error and get a zero-size rectangle.
        switch( ePowerUp )
        {
            case( PowerUpStage.EPowerUp.EARTHQUAKE ):
                {
                    coFastGUI.UvStart = new Vector2( 5.0f / 8.0f, 4.0f / 8.0f );
                    coFastGUI.UvEnd = new Vector2( 5.75f / 8.0f, 5.5f / 8.0f );

                }
                break;
            case( PowerUpStage.EPowerUp.MONEY_RAIN ):
                {
                    coFastGUI.UvStart = new Vector2( 5.75f / 8.0f, 4.0f / 8.0f );
                    coFastGUI.UvEnd = new Vector2( 6.5f / 8.0f, 5.5f / 8.0f );
                }
                break;
            case( PowerUpStage.EPowerUp.UPGRADE_ALL_TOWERS ):
                {
                    coFastGUI.UvStart = new Vector2( 5.0f / 8.0f, 5.5f / 8.0f );
                    coFastGUI.UvEnd = new Vector2( 5.75f / 8.0f, 7.0f / 8.0f );
                }
                break;
            case( PowerUpStage.EPowerUp.METEOR_SHOWER ):
                {
                    coFastGUI.UvStart = new Vector2( 5.75f / 8.0f, 5.5f / 8.0f );
                    coFastGUI.UvEnd = new Vector2( 6.5f / 8.0f, 7.0f / 8.0f );
                }
                break;
            case( PowerUpStage.EPowerUp.SLOW_CLOUD ):
                {
                    coFastGUI.UvStart = new Vector2( 6.5f / 8.0f, 4.0f / 8.0f );
                    coFastGUI.UvEnd = new Vector2( 7.25f / 8.0f, 5.5f / 8.0f );
                }
                break;
            case( PowerUpStage.EPowerUp.STORM_CLOUD ):
                {
                    coFastGUI.UvStart = new Vector2( 6.5f / 8.0f, 5.5f / 8.0f );
                    coFastGUI.UvEnd = new Vector2( 7.25f / 8.0f, 7.0f / 8.0f );
                }
                break;
            case( PowerUpStage.EPowerUp.MONSTER_CRASHER ):
                {
                    coFastGUI.UvStart = new Vector2( 7.25f / 8.0f, 5.5f / 8.0f );
                    coFastGUI.UvEnd = new Vector2( 8.0f / 8.0f, 7.0f / 8.0f );
                }
                break;
            case( PowerUpStage.EPowerUp.TORNADO ):
                {
                    coFastGUI.UvStart = new Vector2( 7.25f / 8.0f, 4.0f / 8.0f );
                    coFastGUI.UvEnd = new Vector2( 8.0f / 8.0f, 5.5f / 8.0f );
                }
                break;
            default:
                {
                    Debug.LogError( "Power Up nie jest obsluzony - " + ePowerUp );
                    coFastGUI.UvStart = new Vector2();
                    coFastGUI.UvEnd = new Vector2();
                }
                break;
        }
        // Called after the switch so every branch, the default included, pushes its UVs.
        coFastGUI.UpdateUVs();
    }

    //-------------------------------------------------------------------------------------

    public bool Visible
    {
        get
        {
            // Reads the object's own active flag. Hiding deactivates this whole GameObject, which
            // also stops Update.
            return gameObject.active;
        }
        set
        {
            gameObject.active = value;
            if( value == false )
            {
                // The hint is only forced off when hiding; showing leaves the hint unchanged.
                _Hint.active = value;
            }
        }
    }

    /*
     *  PRIVATE FUNCTIONS
     */

    //-------------------------------------------------------------------------------------

    private void UpdatePressed()
    {

        // Entering the tutorial mid-drag cancels the drag and snaps the button back, with no hint
        // and no activation.
        if( Level.instance.StageState == Level.EGameState.TUTORIAL )
        {
            m_bButtonPressed = false;
            m_COTransform.localPosition = m_vInitBtnPos;
            m_fReturnTimer = 0.0f;

            return;
        }

        if( Input.GetMouseButtonUp( 0 ) )
        {
            m_bButtonPressed = false;
            // Compares squared lengths to skip a square root: with 20 pixels the squared distance
            // must exceed 400, meaning more than 20 pixels.
            if( ( Input.mousePosition - m_vLastPosPressed ).sqrMagnitude > _NumPixelsDrag*_NumPixelsDrag )
            {
                TSingleton<PowerUpManager>.singleton.ActivatePowerUp( m_COActivePowerUp );
                // Assigned through the property so the icon and visibility follow whatever the
                // manager returns.
                ActivePowerUp = TSingleton<PowerUpManager>.singleton.GetCashedPowerUp();
                m_COTransform.localPosition = m_vInitBtnPos;
                m_fReturnTimer = 0.0f;
            }
            else
            {
                // The stored position switches to the dragged local position, so the return
                // animation starts where the button was released.
                m_vLastPosPressed = m_COTransform.localPosition;
                m_vReturnDir = m_vInitBtnPos - m_vLastPosPressed;
                m_fReturnTimer = _ReturnTime;
                m_fHintTimer = 0.0f;
                m_bHintEnabled = true;
                _Hint.active = true;

            }
        }
        else if( Input.GetMouseButton( 0 ) )
        {
            // Both screen positions go through the same camera and the button moves by their
            // difference, so it follows the cursor without jumping to it.
            Vector3 vDeltaPos = Camera.allCameras[1].ScreenToWorldPoint( Input.mousePosition ) - Camera.allCameras[1].ScreenToWorldPoint( m_vLastMousePos );
            m_COTransform.position += vDeltaPos;
            m_vLastMousePos = Input.mousePosition;
        }

    }
}
