/*
 * Shows and hides a dialog by scaling its transform between zero and the scale it had at Awake,
 * over _FadeInOutTime seconds. Setting Visible moves a four-state machine, and Update advances
 * m_fTimer only in SCALE_IN and SCALE_OUT. Reaching either end fires _EvShowingEnd or
 * _EvHidingEnd. SetVisible instead jumps straight to ACTIVE or HIDE_SCALE and calls neither
 * callback.
 */
using UnityEngine;

public class DialogScaleInOut : DialogInOut 
{
	public	float		_FadeInOutTime = 0.5f;
	public	bool		_HideOnAwake = true;
	
	protected enum EState
	{
		HIDE_SCALE,
		SCALE_IN,
		ACTIVE,
		SCALE_OUT
	};
	protected EState		m_eState;
	protected float			m_fTimer;
	protected Transform		m_COTransform;
	
	protected Vector3		m_vInitScale;
	
	public override bool Visible 
	{ 
		// Visible is already true while scaling in, while IsActive waits for ACTIVE.
		get{ return m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN;  }
		set
		{ 
			if( value )
			{
				gameObject.SetActiveRecursively(true);
				// Reversing mid-transition keeps m_fTimer, so the scale carries on from where it
				// is. Example: hiding at timer 0.2 of 0.5 shrinks from 0.4 to 0 in 0.2 s.
				if( m_eState == EState.HIDE_SCALE || m_eState == EState.SCALE_OUT )
				{	m_eState = EState.SCALE_IN;
				}	
			}
			else
			{
				if( m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN )
				{	m_eState = EState.SCALE_OUT;
				}		
			}
		}
	}
	
	
	public override bool IsActive
	{
		get{ return (m_eState==EState.ACTIVE); }	
	}		
	
	
	void Awake()
	{
		m_COTransform = transform;
		// Every SetScale multiplies m_vInitScale, so the full-size scale must be captured before
		// SetVisible can set the scale to zero.
		m_vInitScale = m_COTransform.localScale;
		SetVisible( !_HideOnAwake );
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		switch( m_eState )
		{
			case EState.HIDE_SCALE:	break;	
			case EState.SCALE_IN:	UpdateScaleIn(); break;
			case EState.ACTIVE:	break;
			case EState.SCALE_OUT: UpdateScaleOut(); break;
			default:break;
		}
		
	}
	
	protected virtual void UpdateScaleOut()
	{
		m_fTimer -= Time.deltaTime;
		if( m_fTimer > 0.0f )
		{
			SetScale( m_fTimer / _FadeInOutTime );
		}
		else
		{
			m_fTimer = 0.0f;
			SetScale( 0.0f );
			m_eState = EState.HIDE_SCALE;
			if( _EvHidingEnd != null )
			{
				_EvHidingEnd();
			}	
		}
	}
	protected virtual void UpdateScaleIn()
	{
		m_fTimer += Time.deltaTime;
		// Example: _FadeInOutTime 0.5 and timer 0.1 give scale 0.2.
		if( m_fTimer < _FadeInOutTime )
		{	
			SetScale( m_fTimer / _FadeInOutTime );
		}
		else
		{
			m_fTimer = _FadeInOutTime;
			SetScale( 1.0f );
			m_eState = EState.ACTIVE;
			if( _EvShowingEnd != null )
			{
				_EvShowingEnd();
			}	
		}
	}	
	
	protected virtual void SetScale( float fScale )
	{
		m_COTransform.localScale = m_vInitScale * fScale;
	}
	
	public void SetVisible( bool bVisible )
	{
		if( bVisible )
		{
			SetScale( 1.0f );
			m_eState = EState.ACTIVE;
			gameObject.SetActiveRecursively(true);
			// The timer is set to match the state, so a later transition starts from the correct
			// end.
			m_fTimer = _FadeInOutTime;
		}
		else
		{
			SetScale( 0.0f );
			m_eState = EState.HIDE_SCALE;
			gameObject.SetActiveRecursively(false);
			m_fTimer = 0.0f;
		}
	}
	
	public void UpdateInitScale()
	{
		// The current localScale is taken as the new full size and the current fraction is
		// reapplied. The m_COTransform check skips that step before Awake has run.
		m_vInitScale = transform.localScale;
		print("Init Scale = " + m_vInitScale);
		if( m_COTransform )
		{
			SetScale( m_fTimer / _FadeInOutTime );
		}	
	}
}
