/*
 * Scale-in/out dialog that grows only while the left mouse button is held, following _BounceAnim,
 * and shrinks back linearly once the button is released. It reuses the inherited m_eState/m_fTimer
 * state machine, which DialogScaleInOut.Update advances each frame. It deactivates its object once
 * it has fully shrunk.
 */
using UnityEngine;

public class DialogPressBounceScaleInOut : DialogScaleInOut 
{
	public	AnimationCurve	_BounceAnim;

	public override bool Visible 
	{ 
		get{ return m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN;  }
		set
		{ 
			if( value )
			{
				gameObject.SetActiveRecursively(true);
				if( m_eState == EState.HIDE_SCALE || m_eState == EState.SCALE_OUT )
				{	
					m_eState = EState.SCALE_IN;
				}	
			}
			else
			{
				if( m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN )
				{	
					if( m_eState == EState.SCALE_IN )
					{
						// The timer is remapped so that shrinking starts from the curve's current
						// scale. Example: _FadeInOutTime 0.5, timer 0.25 and curve(0.5)=1.2 give a
						// timer of 0.6, so scale-out starts at 1.2 and takes 0.6 s.
						m_fTimer = _BounceAnim.Evaluate( m_fTimer / _FadeInOutTime ) * _FadeInOutTime;
					}	
					m_eState = EState.SCALE_OUT;
				}		
			}
		}
	}

	protected override void UpdateScaleOut()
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
			// Deactivation happens after _EvHidingEnd has been called.
			gameObject.SetActiveRecursively(false);
		}
	}
	
	protected override void UpdateScaleIn()
	{
		// Letting go of the button during scale-in sets Visible to false, which switches the state
		// to SCALE_OUT from the current timer.
		if( Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) )
		{
			m_fTimer += Time.deltaTime;
			if( m_fTimer < _FadeInOutTime )
			{	
				SetScale( _BounceAnim.Evaluate( m_fTimer / _FadeInOutTime ) );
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
		else
		{
			Visible = false;	
		}
	}	
	
	protected override void SetScale( float fScale )
	{
		m_COTransform.localScale = m_vInitScale * fScale;
	}

	public override void Reset()
	{
		m_fTimer = 0.0f;
		SetScale( 0.0f );
		m_eState = EState.HIDE_SCALE;
		gameObject.SetActiveRecursively(false);
	}
}
