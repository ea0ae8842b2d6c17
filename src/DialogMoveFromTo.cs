/*
 * Moves a dialog in world space between two stored positions along an animation curve, using a
 * four-state machine that Update advances each frame. Setting Visible only changes state and
 * reactivates the object. The per-frame updates step m_fTimer toward _MoveTime or zero and raise
 * _EvShowingEnd or _EvHidingEnd at the end of a move. SetVisible jumps to either end without
 * raising events, and Awake applies _HideOnAwake with it, so the starting state is set before any
 * other script's Start runs.
 */
using UnityEngine;

public class DialogMoveFromTo : DialogInOut 
{
    public float _MoveTime = 0.5f;
    public bool _HideOnAwake = true;
    
    public Vector3 _PositionFrom;
    public Vector3 _PositionTo;
    public AnimationCurve _Anim;
    protected enum EState {HIDE, MOVE_IN, ACTIVE, MOVE_OUT};
    protected EState m_eState = EState.HIDE;
    
    protected float m_fTimer = 0f;

    protected Transform m_COTransform;
    /// <summary>
    /// Computed once in Awake; later endpoint edits, including those from the Save Vector menu
    /// items, do not change the path until the object wakes again.
    /// </summary>
    protected Vector3 m_vDir;
    
    public override bool Visible
    {
        set
        {
            if( value )
            {
                gameObject.SetActiveRecursively( true );
                // Showing while moving out keeps m_fTimer, so the dialog returns from its current
                // point; showing while moving in or already shown changes no state.
                if( m_eState == EState.HIDE || m_eState == EState.MOVE_OUT )
                    m_eState = EState.MOVE_IN;
            }
            else if( m_eState == EState.ACTIVE || m_eState == EState.MOVE_IN )
            {
                m_eState = EState.MOVE_OUT;
            }
        }
        // True during both moves and while shown; only a finished move-out or SetVisible(false)
        // makes it false.
        get{ return !(m_eState == EState.HIDE ); }
    }
    
    
    public override bool IsActive
    {
        get{ return ( m_eState == EState.ACTIVE ); }
    }
    
    // Use this for initialization
    void Awake () 
    {
        m_COTransform = transform;
        m_vDir = _PositionTo - _PositionFrom;
    
        SetVisible( !_HideOnAwake );
    }
    
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
        switch( m_eState )
        {
            case EState.HIDE: 		break;
            case EState.MOVE_IN: 	UpdateMoveIn();	break;
            case EState.ACTIVE: 	break;
            case EState.MOVE_OUT: 	UpdateMoveOut(); break;
        }
    }
    
    private void UpdateMoveOut()
    {
        m_fTimer -= Time.deltaTime;
        
        if( m_fTimer > 0.0f )
        {
            // The curve input is timer over _MoveTime, so moving out retraces the move-in path
            // backwards: with _MoveTime 0.5, a timer of 0.25 gives input 0.5 in both directions.
            SetPos( m_fTimer / _MoveTime );
        }
        else 
        {
            m_fTimer = 0f;
            SetPos( 0f );
            m_eState = EState.HIDE;
            
            if( _EvHidingEnd != null )
                _EvHidingEnd();
        }
    }
    
    private void UpdateMoveIn()
    {
        m_fTimer += Time.deltaTime;
        if( m_fTimer < _MoveTime )
        {
            SetPos( m_fTimer / _MoveTime );
        }
        else
        {
            m_fTimer = _MoveTime;
            SetPos( 1f );
            m_eState = EState.ACTIVE;
            
            if( _EvShowingEnd != null )
                _EvShowingEnd();
        }
    }
    
    protected virtual void SetPos( float fPos )
    {
        // Writes the world position, unlike the local-position variant.
        m_COTransform.position = _PositionFrom + m_vDir * _Anim.Evaluate( fPos );
    }
    
    public void SetVisible( bool bVisible )
    {
        if( bVisible )
        {
            SetPos( 1f );
            m_eState = EState.ACTIVE;
            gameObject.SetActiveRecursively( true );
            m_fTimer = _MoveTime;
        }
        else 
        {
            SetPos( 0f );
            m_eState = EState.HIDE;
            // Deactivates the object, so Update stops running until the Visible setter reactivates
            // it; a hide that runs through MOVE_OUT leaves the object active.
            gameObject.SetActiveRecursively( false );
            m_fTimer = 0f;
        }
    }
    
    [ContextMenu("Save Vector From")]
    public void SaveVectorFrom()
    {
        _PositionFrom = transform.position;
    }
    [ContextMenu("Set Vector From")]
    public void SetVectorFrom()
    {
        transform.position = _PositionFrom;
    }
    [ContextMenu("Save Vector To")]
    public void SaveVectorTo()
    {
        _PositionTo = transform.position;
    }
    [ContextMenu("Set Vector To")]
    public void SetVectorTo()
    {
        transform.position = _PositionTo;
    }
}
