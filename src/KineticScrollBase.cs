/*
 * Follows one touch on the target's collider and moves the target along its local up axis by
 * CurrentScroll. Update gets or keeps the touch through iPhoneInputUtil and drops it if it leaves
 * the optional screen rect. UpdateScroll then steps a Steady, Pressed, Manual, Auto state machine
 * that calls the virtual hooks subclasses override. After every step the target position is
 * rebuilt from m_StartPosition plus the scroll. m_fPrevScroll then records the value, so the hooks
 * can work in per-frame deltas. Init runs from Awake, before any update, because it derives the
 * start position and the pixel scan rect.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/KineticScrollBase")]
public class KineticScrollBase : MonoBehaviour
{
	public float Sensetivity;
	public float ReturnSpeed;
	public Transform Target;
	/// <summary>
	/// These are normalized screen units, and Init reads width and height as the right and top
	/// edges, not as sizes: (0.1, 0, 0.9, 1) spans from 0.1 to 0.9 of the screen width.
	/// </summary>
	public Rect ScreenScanRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
	
    protected enum State
    {
        Steady,
        Pressed,
        Manual,
		Auto
    }
	
	public delegate void ScrollChangedDelegate(KineticScrollBase scroll, float prevScroll) ;
	
	private event ScrollChangedDelegate m_ScrollChanged;
	
	public event ScrollChangedDelegate ScrollChanged
	{
		add
		{
			m_ScrollChanged += value;
		}
		remove
		{
			m_ScrollChanged -= value;
		}
	}
	
    protected State m_State;
    protected Vector3 m_StartPosition;

    private Camera m_Camera;
    private iPhoneTouchWrapper m_Touch;
	
    protected float m_fPrevScroll;
    protected State m_PrevState;
	public float m_fCurrentScroll;
    public float CurrentScroll
    {
        get 
        {
            return m_fCurrentScroll;
        }

        set 
		{ 
			// Handlers run only on a real change, and they see the new value already stored, with
			// the old one passed as prevScroll.
			if(m_fCurrentScroll != value)
			{
				if( m_ScrollChanged != null ) 
				{
					float l_fPrevScroll = m_fCurrentScroll;
					m_fCurrentScroll = value;
					m_ScrollChanged( this, l_fPrevScroll );
				}
				else
				{
					m_fCurrentScroll = value;
				}
			}
		}
    }

    public bool IsPressed
    {
        get
        {
            // Auto counts as released, so coasting reports not pressed.
            return m_State == State.Pressed || m_State == State.Manual;
        }
    }
	
	private Rect m_ScreenScanRect;
	private bool m_bUseScreenRect;
	
	public void DeassignTouch()
	{
		if( m_Touch != null )
		{
			m_Touch.Deassign();
			// Forgetting the touch makes the next Update start from no touch.
			m_Touch = null;
		}
	}

    public void Init()
    {		
        // The current offset is subtracted so the formula in UpdateScroll reproduces the present
        // placement. With scroll 3 the start lies 3 units back along the target's up axis.
        m_StartPosition = Target.localPosition - Target.localRotation * (Vector3.up * CurrentScroll);
        
		m_fPrevScroll = CurrentScroll;
        m_State = State.Steady;
        m_PrevState = State.Steady;
		
		m_ScreenScanRect.xMin = ScreenScanRect.x * Screen.width;
		m_ScreenScanRect.xMax = ScreenScanRect.width * Screen.width;
		
		m_ScreenScanRect.yMin = ScreenScanRect.y * Screen.height;
		m_ScreenScanRect.yMax = ScreenScanRect.height * Screen.height;
		
		// The rect test is enabled only when the rect is smaller than the whole screen; the
		// default (0,0,1,1) turns it off.
		m_bUseScreenRect = ScreenScanRect.xMin > 0.0f || ScreenScanRect.yMin > 0.0f ||
							ScreenScanRect.xMax < 1.0f || ScreenScanRect.yMax < 1.0f;
    }

    public void UpdateScroll( iPhoneTouchWrapper touch )
    {
        switch( m_State )
        {
            case State.Steady:
            {
                OnSteady();
                // A new touch only changes state here, so OnPressed first runs on the next frame.
                if( touch != null ) m_State = State.Pressed;
                break;
            }

            case State.Pressed:
            {
                if( touch != null )
                {
                    OnPressed( touch );

                    // Stationary touches stay in Pressed, and only movement starts a drag.
                    if( touch.phase == iPhoneTouchPhase.Moved ) m_State = State.Manual;
                    else if( touch.phase == iPhoneTouchPhase.Ended || touch.phase == iPhoneTouchPhase.Canceled ) m_State = State.Steady;
                }
                else
                {
                    m_State = State.Steady;
                }
                break;
            }

            case State.Manual:
            {
                if( touch != null ) 
                {
                    OnManual( touch );
                    // A touch that ends normally coasts in Auto, but a touch that disappears
                    // (null) goes straight to Steady with no coasting.
                    if( touch.phase == iPhoneTouchPhase.Ended || touch.phase == iPhoneTouchPhase.Canceled ) m_State = State.Auto;
                }
                else
                {
                    m_State = State.Steady;
                }
                break;
            }

            case State.Auto:             
			{
                OnAuto();
                // Auto never returns to Steady by itself; only a new touch interrupts it.
                if( touch != null ) m_State = State.Pressed;
                break;
            }
        }

        // The position is rebuilt in every state, so any change to CurrentScroll shows on the same
        // frame.
        Target.localPosition = m_StartPosition + CurrentScroll * Target.parent.InverseTransformDirection( Target.up );
		
		m_fPrevScroll = CurrentScroll;
        m_PrevState = m_State;
    }
	
	public void Awake()
	{
		Init();
	}
	
    public void Start()
    {
		GameObject l_GOMainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		if( l_GOMainCamera != null && l_GOMainCamera.camera != null )
		{
			m_Camera = l_GOMainCamera.camera;
		}
		else
		{
        	m_Camera = Camera.mainCamera;
		}
    }
	
	void OnDisable()
	{
		DeassignTouch();
	}
	
    public void Update()
    {
        m_Touch = iPhoneInputUtil.UpdateTouchWithAssings(Target.collider, m_Camera, m_Touch);
		
		if( m_Touch != null )
		{
			// A touch that leaves the rect is released, so on the next frame a Manual drag falls
			// to Steady without coasting.
			if( m_bUseScreenRect && !m_ScreenScanRect.Contains(m_Touch.position) ) 
			{
				DeassignTouch();
			}
		}
		
        UpdateScroll( m_Touch );
    }
	
	
 	public void Reset() 
	{
    	// Unity calls Reset when the component is reset in the editor; this leaves it disabled.
    	ReturnSpeed = Sensetivity;
    	enabled = false;
  	}


    protected virtual void OnSteady()
    {
    }

	protected virtual void OnAuto()
    {
    }

    protected virtual void OnManual( iPhoneTouchWrapper touch )
    {
    }

    protected virtual void OnPressed( iPhoneTouchWrapper touch )
    {
    }
}
