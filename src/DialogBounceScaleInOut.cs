using UnityEngine;

/// <summary>
/// A dialog that is automatically displayed using a scale animation.
/// Usefull for any Dialog GUI that appears from the center of the screen.
/// </summary>
public class DialogBounceScaleInOut : DialogScaleInOut
{
	public 		AnimationCurve		_BounceAnim;

	//--------------------------------------------
	//	EVENTS
	//--------------------------------------------
	public override bool Visible
	{
		get
		{
			return m_eState != EState.HIDE_SCALE;
		}

		set
		{
			if (value)
			{
				gameObject.SetActiveRecursively(true);
				
				// While already SCALE_IN or ACTIVE the state is kept, so no restart happens.
				if (m_eState == EState.HIDE_SCALE || m_eState == EState.SCALE_OUT)
					m_eState = EState.SCALE_IN;
				
				return;
			}
			
			if (m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN)
			{
				// The timer becomes the bounce curve's current value in time units, so scale out
				// starts from the size on screen rather than jumping.
				if (m_eState == EState.SCALE_IN)
					m_fTimer = _BounceAnim.Evaluate(m_fTimer/_FadeInOutTime)*_FadeInOutTime;
				
				m_eState = EState.SCALE_OUT;
			}
		}
	}

	//	EVENTS ANIMATION DONE
	#region scaling callbacks
	protected override void UpdateScaleOut ()
	{
		m_fTimer -= Time.deltaTime;
		
		if (m_fTimer > 0)
		{
			SetScale(m_fTimer/_FadeInOutTime);
		}
		else
		{
			m_fTimer = 0;
			SetScale(0.0f);
			m_eState = EState.HIDE_SCALE;
			
			// The callback runs before the object is deactivated, so handlers can still reach it.
			if (_EvHidingEnd != null)
				_EvHidingEnd();

			// Deactivation happens after scale out, unless the callback showed it again; Visible =
			// true reactivates it.
			if (m_eState == EState.HIDE_SCALE)
				gameObject.SetActiveRecursively(false);
		}
	}
	
	protected override void UpdateScaleIn ()
	{
		m_fTimer += Time.deltaTime;
		
		if (m_fTimer < _FadeInOutTime)
		{
			SetScale(_BounceAnim.Evaluate(m_fTimer/_FadeInOutTime));
		}
		else
		{
			m_fTimer = _FadeInOutTime;
			SetScale(1.0f);
			m_eState = EState.ACTIVE;
			
			if (_EvShowingEnd != null)
				_EvShowingEnd();
		}
	}

	protected override void SetScale(float fScale)
	{
		m_COTransform.localScale = m_vInitScale*fScale;
	}
	#endregion
}
