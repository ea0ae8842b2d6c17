/*
 * Animates the object's local scale between zero and its scale at Awake, using separate curves and
 * durations for scaling in and out. Setting Visible starts either animation, and Update advances
 * whichever one is running until it settles in ACTIVE or HIDE. When scaling out ends,
 * _ScaleOutAction decides whether nothing happens, the component is disabled, or the object is
 * destroyed or deactivated. HideObj applies the same action instantly without changing the state.
 */
using UnityEngine;

/// <summary>
///
///	Two animation curves to detail the behaviour for scale In and Out.
/// Connects with other objects using events, this way it is inside the object
/// and doesn't require to be called form outside.
/// 
/// EVENTS:
/// [in]	"Visible": If true the object is scaled In, if false scaled Out.
/// </summary>
public class ScaleInOut : MonoBehaviour
{
	public float					_ScaleInTime = 0.5f;
	public float					_ScaleOutTime = 0.5f;
	public AnimationCurve			_ScaleInCurve;
	public AnimationCurve			_ScaleOutCurve;
	public EState					_InitState;
	
	public enum EState
	{
		HIDE			=	0,
		SCALE_OUT		,
		ACTIVE			,
		SCALE_IN		
	};
	
	public enum EScaleOutAction
	{
		NOTHING		=	0,
		DISABLE		,
		DESTROY		,
		HIDE
	}
	
	public EScaleOutAction			_ScaleOutAction;
	
	private Transform				m_COTransform;
	private Vector3					m_vInitScaleIn;
	private EState					m_eState;
	private float					m_fTimer;

	public bool Visible
	{
		// Visible = true is ignored in ACTIVE and SCALE_IN, and Visible = false is ignored in HIDE
		// and SCALE_OUT.
		set
		{
			if (value) //SCALE IN
			{
				if (m_eState == EState.HIDE)
				{
					m_eState = EState.SCALE_IN;
					// A hidden object may have been deactivated or disabled by the scale-out
					// action, so it is reactivated and re-enabled here.
					if (!gameObject.active)
						gameObject.SetActiveRecursively(true);
					enabled = true;
				}
				else if (m_eState == EState.SCALE_OUT)
				{
					m_eState = EState.SCALE_IN;
					// The in timer counts up and the out timer counts down, so the same fraction
					// carries over: 0.2 s left of a 0.5 s scale out is fraction 0.4, which becomes
					// 0.4 s into a 1 s scale in.
					m_fTimer = (m_fTimer/_ScaleOutTime)*_ScaleInTime;
				}
			}
			else
			{
				if (m_eState == EState.ACTIVE)
					m_eState = EState.SCALE_OUT;
				else if (m_eState == EState.SCALE_IN)
				{
					m_eState = EState.SCALE_OUT;
					// Reversing the other way also keeps the fraction: 0.3 s into a 0.5 s scale in
					// is 0.6, which leaves 0.3 s of a 0.5 s scale out to count down.
					m_fTimer = (m_fTimer/_ScaleInTime)*_ScaleOutTime;
				}
			}
		}
	}
	
	void Awake ()
	{
		m_COTransform = transform;
		m_vInitScaleIn = m_COTransform.localScale;
		
		// Starting hidden or scaling in begins from zero size, with the timer at the start of the
		// in animation.
		if (_InitState == EState.HIDE || _InitState == EState.SCALE_IN)
		{
			m_COTransform.localScale = Vector3.zero;
			m_fTimer = 0.0f;
		}
		else
		{
			// Starting ACTIVE or SCALE_OUT keeps the current scale, and a later scale out counts
			// down from the full out duration.
			m_fTimer = _ScaleOutTime;
		}

		m_eState = _InitState;
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{
		switch (m_eState)
		{
			case EState.SCALE_IN:		UpdateScaleIn();	break;
			case EState.ACTIVE:
				break;
			case EState.SCALE_OUT:		UpdateScaleOut();	break;
			case EState.HIDE:
				break;
		}
	}
	
	void UpdateScaleIn ()
	{
		m_fTimer += Time.deltaTime;
		
		if (m_fTimer < _ScaleInTime)
		{
			m_COTransform.localScale = m_vInitScaleIn*_ScaleInCurve.Evaluate(m_fTimer/_ScaleInTime);
		}
		else
		{
			m_COTransform.localScale = m_vInitScaleIn;
			// The timer is set to the full out time, so the next scale out runs its whole curve.
			m_fTimer = _ScaleOutTime;
			m_eState = EState.ACTIVE;
		}
	}
	
	void UpdateScaleOut ()
	{
		m_fTimer -= Time.deltaTime;

		if (m_fTimer > 0)
		{
			m_COTransform.localScale = m_vInitScaleIn*_ScaleOutCurve.Evaluate(m_fTimer/_ScaleOutTime);
		}
		else
		{
			m_COTransform.localScale = Vector3.zero;
			m_fTimer = 0;
			m_eState = EState.HIDE;
			
			switch (_ScaleOutAction)
			{
				case EScaleOutAction.NOTHING:																							break;
				case EScaleOutAction.DESTROY:		DestroyObject(gameObject);															break;
				case EScaleOutAction.DISABLE:		enabled = false;																	break;
				case EScaleOutAction.HIDE:			gameObject.SetActiveRecursively(false);												break;
			}
		}
	}
	
	public void HideObj ()
	{
		m_COTransform.localScale = Vector3.zero;
		m_fTimer = 0;

		switch (_ScaleOutAction)
		{
			case EScaleOutAction.NOTHING:																							break;
			case EScaleOutAction.DESTROY:		DestroyObject(gameObject);															break;
			case EScaleOutAction.DISABLE:		enabled = false;																	break;
			case EScaleOutAction.HIDE:			gameObject.SetActiveRecursively(false);												break;
		}
	}
}
