/*
 * Moves a dialog in world space between two points, with the curve shaping only the move in.
 * UpdateMoveIn feeds timer over _MoveTime through _Anim, while UpdateMoveOut and SetPos use plain
 * linear fractions. The Visible setter switches among four states, Update advances the current
 * move and raises _EvShowingEnd or _EvHidingEnd when it completes, and SetVisible jumps to either
 * end without raising events.
 */
using UnityEngine;

public class DialogMoveFromToLinear : DialogInOut 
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
    /// Computed once in Awake, so endpoint changes made afterwards, such as by the Save Vector menu
    /// items, leave the path unchanged.
    /// </summary>
    protected Vector3 m_vDir;
    
    public override bool Visible
    {
        set
        {
            if( value )
            {
                gameObject.SetActiveRecursively( true );
                if( m_eState == EState.HIDE || m_eState == EState.MOVE_OUT )
                    m_eState = EState.MOVE_IN;
            }
            else if( m_eState == EState.ACTIVE || m_eState == EState.MOVE_IN )
            {	
				// Moving out is linear, so the timer is remapped to the curve's current output:
				// with _MoveTime 0.5, timer 0.25 and a curve value of 0.8 at 0.5, the timer
				// becomes 0.4, and the dialog starts back from the same 0.8 fraction instead of
				// jumping.
				if(m_eState == EState.MOVE_IN)
					m_fTimer = _Anim.Evaluate(m_fTimer / _MoveTime) * _MoveTime;
                m_eState = EState.MOVE_OUT;
            }
        }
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
        // A dialog already shown by another script's Start keeps moving in.
        if( m_eState == EState.HIDE )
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
            // Linear retreat: the position fraction equals the remaining time over _MoveTime.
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
            // The curve turns the elapsed fraction into a position fraction; at the end SetPos(1)
            // is used directly, so the dialog lands on _PositionTo whatever the curve's last value
            // is.
            SetPos( _Anim.Evaluate(m_fTimer / _MoveTime) );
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
        // fPos is a plain fraction of the offset: 0 gives _PositionFrom and 1 gives _PositionTo.
        m_COTransform.position = _PositionFrom + m_vDir * fPos;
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
            // Deactivates the object, which stops Update until the Visible setter reactivates it.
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
