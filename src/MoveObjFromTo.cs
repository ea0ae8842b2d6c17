using UnityEngine;


/// <summary>
/// Move a object from a position to another during a period of time.
/// Available actions:
/// - MoveForward:		Starts the movement
/// - MoveBackward:		Starts the movement backward
/// - MoveBack:			If moving, invert direction. If stopped, move opposite to the last state.
/// - Stop:				Stop the object in the current state
/// - Resume:			If it has been stopped, continue in the last state
/// </summary>
public class MoveObjFromTo : MonoBehaviour
{
	public Vector3	_MoveFrom;
	public Vector3	_MoveTo;
	public float	_MovingTime = 0.5f;
	public bool		_MoveOnLoad;
	
	private enum EMovingState
	{
		STOP,
		MOVING_FROM_TO,
		MOVING_TO_FROM
	}
	
	private EMovingState	m_eMovingState;
	private EMovingState	m_eLastState;
	private float			m_fTimer;
	private Vector3			m_vDir;
	private Transform		m_COTransform;

	void Awake ()
	{
		if (_MoveOnLoad)
			m_eMovingState = EMovingState.MOVING_FROM_TO;
		else
			enabled = false;
		
		// Direction is cached here and in SetFromTo; assigning _MoveFrom or _MoveTo directly
		// leaves it stale until SetFromTo is called.
		m_vDir = _MoveTo - _MoveFrom;
		m_COTransform = transform;
	}
	
	void Update ()
	{
		switch (m_eMovingState)
		{
			case EMovingState.MOVING_FROM_TO:		UpdateFromTo();		break;
			case EMovingState.MOVING_TO_FROM:		UpdateToFrom();		break;
		}
	}
	
	/// <summary>
	/// Position is a linear blend driven by the timer, from 0 at _MoveFrom to _MovingTime at
	/// _MoveTo. With _MovingTime 0.5 and 0.25 elapsed, the object sits halfway.
	/// </summary>
	void UpdateFromTo ()
	{
		m_fTimer += Time.deltaTime;
		if (m_fTimer >= _MovingTime)
		{
			// Clamping before the position write makes the last frame land exactly on _MoveTo.
			// Stop only disables the component, so the write below still runs this frame.
			m_fTimer = _MovingTime;
			Stop();
		}
		m_COTransform.position = _MoveFrom + m_vDir*(m_fTimer/_MovingTime);
	}
	
	void UpdateToFrom ()
	{
		m_fTimer -= Time.deltaTime;
		if (m_fTimer <= 0)
		{
			m_fTimer = 0.0f;
			Stop();
		}
		m_COTransform.position = _MoveFrom + m_vDir*(m_fTimer/_MovingTime);
	}
	
	public void MoveForward ()
	{
		m_eMovingState = EMovingState.MOVING_FROM_TO;
		enabled = true;
	}
	
	public void MoveBackward ()
	{
		m_eMovingState = EMovingState.MOVING_TO_FROM;
		enabled = true;
	}
	
	/// <summary>
	/// The timer is kept, so reversing mid-move returns along the same line from the current point
	/// instead of jumping to an end.
	/// </summary>
	public void MoveBack ()
	{
		switch (m_eMovingState)
		{
			case EMovingState.MOVING_FROM_TO:	m_eMovingState = EMovingState.MOVING_TO_FROM;											break;
			case EMovingState.MOVING_TO_FROM:	m_eMovingState = EMovingState.MOVING_FROM_TO;											break;
			case EMovingState.STOP:
				if (m_eLastState == EMovingState.MOVING_FROM_TO)
					m_eMovingState = EMovingState.MOVING_TO_FROM;
				else
					m_eMovingState = EMovingState.MOVING_FROM_TO;
				break;
		}
		
		enabled = true;
	}
	
	public void Stop ()
	{
		// The last state is what lets Resume and MoveBack know which way the object was heading.
		m_eLastState = m_eMovingState;
		m_eMovingState = EMovingState.STOP;
		enabled = false;
	}
	
	public void Resume ()
	{
		m_eMovingState = m_eLastState;
		enabled = true;
	}
	
	/// <summary>
	/// The timer is reset to the start, but the state is not changed; call MoveForward or
	/// MoveBackward afterwards to animate.
	/// </summary>
	public void SetFromTo (Vector3 vFrom, Vector3 vTo)
	{
		_MoveFrom = vFrom;
		_MoveTo = vTo;
		m_vDir = _MoveTo - _MoveFrom;
		m_fTimer = 0;
	}
}
