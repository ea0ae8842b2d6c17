/*
 * Drives a tutorial button that pulses while it holds queued help entries. A click, accepted only
 * when unlocked and in normal game mode, opens the tutorial dialog for the oldest entry, raises
 * EventButtonPressed and removes that entry. When the _InOut dialog finishes showing, the pulse
 * starts. When the tutorial dialog finishes hiding, the button hides if the queue is empty and
 * otherwise pulses again. Awake must run before EnableBounce is set to false, because that setter
 * restores the scale cached there.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/GUI/GUIButtonPause")]
public class GUIButtonNewMonster : MonoBehaviour
{
    public DialogInOut _InOut;
    public float _BounceSpeed = 7.0f;
    public float _MaxBounceAmplitude = 0.1f;

    public delegate void delegateVoid();
    /// <summary>
    /// Static, so subscribers hear presses from every instance; it is raised only after a help
    /// dialog has been requested.
    /// </summary>
    public static event delegateVoid EventButtonPressed;

    private bool m_bEnableBounce;
    private float m_fTimerBounce;
    private Transform m_COTransform;
    private Vector3 m_vInitScale;
    private bool m_bLocked = false;
    /// <summary>
    /// First-in-first-out queue of pending help entries; index 0 is the entry the next click shows.
    /// </summary>
    private List<MenuHelp.EUnlockHelp> m_eUnlockID = new List<MenuHelp.EUnlockHelp>();

    /*
     * 	PUBLIC FUNCTIONS
     */

    public bool Visible
    {
        set
        {
            _InOut.Visible = value;
            // Turning the pulse off also restores the cached scale, so a hidden button is not left
            // mid-pulse.
            if( value == false && EnableBounce == true )
            {
                EnableBounce = false;
            }
        }
    }

    //-------------------------------------------------------------------------------------

    public bool EnableBounce
    {
        get
        {
            return m_bEnableBounce;
        }

        set
        {
            if( m_bEnableBounce != value)
            {
                m_bEnableBounce = value;
                if( value == false )
                {
                    m_fTimerBounce = 0.0f;
                    m_COTransform.localScale = m_vInitScale;
                }
            }
        }
    }

    //-------------------------------------------------------------------------------------

    public bool Locked
    {
        get
        {
            return m_bLocked;
        }

        set
        {
            m_bLocked = value;
        }
    }

    //-------------------------------------------------------------------------------------

    public MenuHelp.EUnlockHelp UnlockID
    {
        set
        {
            // HELP_UNLOCK_NOTHING empties the queue instead of being queued; any other value is
            // appended, duplicates included.
            if( value != MenuHelp.EUnlockHelp.HELP_UNLOCK_NOTHING )
            {
                m_eUnlockID.Add( value );
            }
            else
            {
                m_eUnlockID.Clear();
            }
        }
    }

    /*
     * 	PRIVATE FUNCTIONS
     */

    //-------------------------------------------------------------------------------------

    void Awake()
    {
        m_COTransform = transform;
        m_vInitScale = m_COTransform.localScale;
        _InOut._EvShowingEnd += new DialogInOut.delegateInOutEnd( EvEndShowing );
        DialogTutorial.EventDialogEndHidng += new DialogTutorial.delegateButtonPressed( EvDialogTutorialEndHide );
    }

    //-------------------------------------------------------------------------------------

    private void EvClick()
    {
        if( m_bLocked == false && Level.instance.StageState == Level.EGameState.MODE_NORMAL )
        {
            // With an empty queue or an inactive dialog the click does nothing, so
            // EventButtonPressed never fires without a dialog.
            if( m_eUnlockID.Count > 0 && _InOut.IsActive )
            {
                GUICamera.instance.ShowDialogTutorial( true, m_eUnlockID[0] );

                if( EventButtonPressed != null )
                {
                    EventButtonPressed();
                }
                // The entry is removed only after ShowDialogTutorial has been given it.
                m_eUnlockID.RemoveAt(0);
                EnableBounce = false;
            }
        }
    }

    //-------------------------------------------------------------------------------------

    void Update()
    {
        if( m_bEnableBounce && _InOut.IsActive )
        {
            UpdateBounce();
        }
    }

    //-------------------------------------------------------------------------------------

    private void UpdateBounce()
    {
        m_fTimerBounce = m_fTimerBounce + Time.deltaTime * _BounceSpeed;
        // Scale oscillates around the cached size. With amplitude 0.1 it swings between 0.9 and
        // 1.1 times that size, and at speed 7 one cycle takes about 2π/7 ≈ 0.9 s.
        m_COTransform.localScale = m_vInitScale + m_vInitScale * _MaxBounceAmplitude * Mathf.Sin( m_fTimerBounce );
    }

    //-------------------------------------------------------------------------------------

    private void EvEndShowing()
    {
        EnableBounce = true;
    }

    //-------------------------------------------------------------------------------------

    private void EvDialogTutorialEndHide()
    {
        // An empty queue hides the button, and hiding also stops the pulse through the Visible
        // setter.
        if( m_eUnlockID.Count == 0 )
        {
            Visible = false;
        }
        else
        {
            EnableBounce = true;
        }
    }

    private void OnDestroy()
    {
        DialogTutorial.EventDialogEndHidng -= new DialogTutorial.delegateButtonPressed( EvDialogTutorialEndHide );
    }
}
