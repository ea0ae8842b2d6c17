/*
 * Slides a dialog's local position between two stored points along an animation curve, using a
 * four-state machine (hidden, moving in, shown, moving out) that Update advances each frame. The
 * Visible setter only switches state and reactivates the object. The per-frame updates then step
 * m_fTimer toward _MoveTime or zero and raise _EvShowingEnd or _EvHidingEnd when a move completes.
 * SetVisible jumps straight to either end without raising events, and Start uses it to apply
 * _HideOnAwake.
 */
using UnityEngine;

public class DialogLocalMoveFromTo : DialogInOut 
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
    /// Offset from _PositionFrom to _PositionTo, computed once in Awake; later edits to either
    /// endpoint, including those from the Save Vector menu items, do not change the path until the
    /// next Awake.
    /// </summary>
    protected Vector3 m_vDir;
    
    public override bool Visible
    {
        set
        {
            if( value )
            {
                gameObject.SetActiveRecursively( true );
                // Reversing mid-move keeps m_fTimer, so the dialog heads back from where it is:
                // with _MoveTime 0.5, hiding at timer 0.2 takes 0.2 seconds to finish.
                if( m_eState == EState.HIDE || m_eState == EState.MOVE_OUT )
                    m_eState = EState.MOVE_IN;
            }
            else if( m_eState == EState.ACTIVE || m_eState == EState.MOVE_IN )
            {
                m_eState = EState.MOVE_OUT;
            }
        }
        // Visible stays true while moving out and becomes false only on reaching HIDE.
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
    }
    
    void Start () 
    {
        SetVisible( !_HideOnAwake );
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
            // Timer over _MoveTime is the curve input, running from 1 down to 0 as the dialog
            // leaves.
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
        // The curve output scales the offset, so curve values outside 0..1 place the dialog beyond
        // an endpoint.
        m_COTransform.localPosition = _PositionFrom + m_vDir * _Anim.Evaluate( fPos );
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
            // Hiding this way deactivates the whole object, so Update stops until the Visible
            // setter reactivates it; a hide that runs through MOVE_OUT leaves the object active.
            gameObject.SetActiveRecursively( false );
            m_fTimer = 0f;
        }
    }
    
    [ContextMenu("Save Vector From")]
    public void SaveVectorFrom()
    {
        _PositionFrom = transform.localPosition;
    }
    [ContextMenu("Set Vector From")]
    public void SetVectorFrom()
    {
        transform.localPosition = _PositionFrom;
    }
    [ContextMenu("Save Vector To")]
    public void SaveVectorTo()
    {
        _PositionTo = transform.localPosition;
    }
    [ContextMenu("Set Vector To")]
    public void SetVectorTo()
    {
        transform.localPosition = _PositionTo;
    }
}
