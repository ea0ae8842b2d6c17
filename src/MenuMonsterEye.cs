using UnityEngine;

/// <summary>
/// Moves an eye within a circle of _Radius around its start position, queuing at most one request
/// that arrives while it is still moving.
/// </summary>
public class MenuMonsterEye : MonoBehaviour {
	private enum EEyeState
	{
		/// <summary>
		/// NONE is also the "nothing queued" value of the next destination state.
		/// </summary>
		NONE,					// brak ktore podano w zakonczonym ruchu
		IN_CENTER,				// na srodku
		GOING_FROM_TO_CENTER,	// podazanie ze srodka i na odwrot
		GOING_LOOKING_AT,		// zmiana kierunku patrzenia
		LOOKING_AT,				// spojrzenie w jakis kierunek
	}
	
	// ========================================================= dane======
	// ======================================================================
	
	//----------------------------------------
	// obecny stan
	private		EEyeState			m_eCurrEyeState = EEyeState.IN_CENTER;
	//----------------------------------------
	// docelowy stan
	private		EEyeState			m_eDestEyeState = EEyeState.IN_CENTER;
	//----------------------------------------
	// nastepny docelowy stan
	private		EEyeState			m_eNextDestEyeState;

	//----------------------------------------
	// pozycja poczatkowa
	private		Vector3				m_vInitPos;
	//----------------------------------------
	// docelowa pozycja
	private		Vector3				m_vDestPos = new Vector3();
	//----------------------------------------
	// startowa pozycja
	private		Vector3				m_vStartPos = new Vector3();
	
	//----------------------------------------
	// promien "myslowego okregu" w ktorym porusza sie oko po swoim wzroku
	public		float				_Radius;

	//----------------------------------------
	// kat bazowy
	private		float				m_fCurrAngle;
	//----------------------------------------
	// kat docelowy
	private		float				m_fDestAngle;
	//----------------------------------------
	// kat docelowy na nastepny przebieg
	private		float				m_fNextDestAngle;
	//----------------------------------------
	// czas zmiany wzroku
	public		float				_EyeMoveTime = 1.0f;
	//----------------------------------------
	// zmierzony czas ruchu oka
	private		float				m_fTimer;


	// ================================================================ metody
	// ================================================================
	
	// ---------------------------------------------
	// zapamietanie warosci poczatkowych
	void						Awake ()
	{
		m_vInitPos = transform.position;
	}
	
	// -------------------------------------------
	void						Update ()
	{
		switch(m_eCurrEyeState)
		{
		case EEyeState.NONE:
			break;
		case EEyeState.IN_CENTER:
			break;
		case EEyeState.GOING_FROM_TO_CENTER:
			UpdateGoingFromToCenter();
			break;
		case EEyeState.GOING_LOOKING_AT:
			UpdateGoingLookingAt();
			break;
		case EEyeState.LOOKING_AT:
			break;

		}
	}
	
	// ------------------------------------------
	// aktualizacja poruszania sie od / do centru
	private	void				UpdateGoingFromToCenter()
	{
		m_fTimer += Time.deltaTime;
		if(m_fTimer < _EyeMoveTime)
		{
			// m_vDestPos holds an offset from the start, not an absolute position, so the move is
			// a linear lerp over _EyeMoveTime.
			transform.position =  m_vStartPos + m_vDestPos * (m_fTimer / _EyeMoveTime);
		}
		else
		{
			transform.position = m_vStartPos + m_vDestPos;
			m_eCurrEyeState = m_eDestEyeState;
			// Only one queued request is kept, so each newer request overwrites the one before it.
			if(m_eNextDestEyeState != EEyeState.NONE)
			{
				if(m_eNextDestEyeState == EEyeState.IN_CENTER)
				{
					LookAtCenter();
				}
				else
				{
					LookAt(m_fNextDestAngle);
				}
				m_eNextDestEyeState = EEyeState.NONE;
				m_fNextDestAngle = 0;
			}
		}
	}
	
	// ------------------------------------------
	// aktualizacja poruszania sie od jednego kierunku do drugiego
	private void				UpdateGoingLookingAt()
	{
		m_fTimer += Time.deltaTime;
		if(m_fTimer < _EyeMoveTime)
		{
			// Sweeps along the arc from the current angle by the signed delta m_fDestAngle rather
			// than cutting straight across.
			transform.position = m_vInitPos + 
				(Quaternion.Euler(0,0,m_fCurrAngle + m_fDestAngle * (m_fTimer / _EyeMoveTime))) * (Vector3.right * _Radius);
		}
		else
		{
			transform.position = m_vInitPos +
				(Quaternion.Euler(0,0,m_fCurrAngle + m_fDestAngle)) * (Vector3.right * _Radius);
			m_eCurrEyeState = m_eDestEyeState;
			// The angle is stored only once the move finishes, so later LookAt calls take their
			// delta from the angle reached here.
			m_fCurrAngle = m_fCurrAngle + m_fDestAngle;
			if(m_eNextDestEyeState != EEyeState.NONE)
			{
				if(m_eNextDestEyeState == EEyeState.IN_CENTER)
				{
					LookAtCenter();
				}
				else
				{
					LookAt(m_fNextDestAngle);
				}
				m_eNextDestEyeState = EEyeState.NONE;
				m_fNextDestAngle = 0;
			}
		}
	}
	
	// ------------------------------------------------
	// ustawia obrot na srodek
	public	void			LookAtCenter()
	{
		switch(m_eCurrEyeState)
		{
		case EEyeState.NONE:
			break;
		case EEyeState.IN_CENTER:
			break;
		case EEyeState.GOING_FROM_TO_CENTER:
			if(m_eDestEyeState != EEyeState.IN_CENTER)
			{
				m_eNextDestEyeState = EEyeState.IN_CENTER;
			}
			break;
		case EEyeState.GOING_LOOKING_AT:
			m_eNextDestEyeState = EEyeState.IN_CENTER;
			break;
		case EEyeState.LOOKING_AT:
			m_eCurrEyeState = EEyeState.GOING_FROM_TO_CENTER;
			m_eDestEyeState = EEyeState.IN_CENTER;
			m_vStartPos = transform.position;
			m_vDestPos = m_vInitPos - m_vStartPos;
			// The timer starts empty, so the return to the centre is animated over _EyeMoveTime.
			m_fTimer = 0;
			break;
		}
	}
	
	// -------------------------------------
	// ustawienie spojrzenia pod dany kat
	public void		LookAt(float fAngle)
	{
		switch(m_eCurrEyeState)
		{
		case EEyeState.NONE:
			break;
		case EEyeState.IN_CENTER:
			m_eCurrEyeState = EEyeState.GOING_FROM_TO_CENTER;
			m_eDestEyeState = EEyeState.LOOKING_AT;
			m_vStartPos = transform.position;
			// The offset is measured from the start position, which matches the centre only when
			// the eye is at rest there.
			m_vDestPos = (Quaternion.Euler(0,0,fAngle)) * Vector3.right;
			m_vDestPos *= _Radius;
			m_fTimer = 0;
			m_fCurrAngle = fAngle;
			m_fDestAngle = fAngle;
			break;
		case EEyeState.GOING_FROM_TO_CENTER:
			m_eNextDestEyeState = EEyeState.LOOKING_AT;
			m_fNextDestAngle = fAngle;
			break;
		case EEyeState.GOING_LOOKING_AT:
			m_eNextDestEyeState = EEyeState.LOOKING_AT;
			m_fNextDestAngle = fAngle;
			break;
		case EEyeState.LOOKING_AT:
			m_eCurrEyeState = EEyeState.GOING_LOOKING_AT;
			m_eDestEyeState = EEyeState.LOOKING_AT;
			// The delta is not wrapped, so going from 350 to 10 degrees sweeps back 340 degrees
			// instead of forward 20.
			m_fDestAngle = fAngle - m_fCurrAngle;
			m_fTimer = 0;
			break;
		}
	}
} // class MenuMonsterEye
