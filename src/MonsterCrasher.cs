using UnityEngine;

/// <summary>
/// A power-up that runs backward along a spline and damages monsters in range until its own health
/// runs out.
/// </summary>
[AddComponentMenu("Scripts/Power Up's/Monster Crasher Object")]
public class MonsterCrasher : MonoBehaviour
{
	private enum EBukkaState
	{
		MOVING,
		DYING
	}
	
	// ============================================================= dane
	// ==================================================================

	//----------------------------------------
	// aktualna krzywa
	private		RNS			m_COSpline;
	//----------------------------------------
	// aktualna pozycja
	private		Vector3		m_vPosition;
	//----------------------------------------
	// szybkosc poruszania sie
	public	float			_SplineSpeed = 5.0f;
	//----------------------------------------
	// aktualna pozycja na krzywej
	private		float		m_fSplinePos = 1.0f;
	//----------------------------------------
	private		EBukkaState m_eBukkaState = EBukkaState.MOVING;
	//----------------------------------------
	// transform obiektu
	private		Transform	m_COTransform;
	//----------------------------------------
	// dzwieki bukki
	private		AudioSource m_COAudio;
	
	//---------------------------------------------
	// zasiewg rozaniania przeciwnikow
	public		float						_BSRange = 1.0f;
	//----------------------------------------
	// ilosc punktow obrazen zadawane przez kursor
	public		float						_Health = 10;
	//----------------------------------------
	// lista wskaznikow na monstery ktore znajduja sie w zasiegu kursora
	private	System.Collections.Generic.List<MonsterManager.CMonsterDistPair>	m_vMonstersInRange
							= new System.Collections.Generic.List<MonsterManager.CMonsterDistPair>();
	
	// ========================================================== metody
	// ==========================================================
	
	// ----------------------------------------
	// aktualna krzywa
	public  RNS	Spline
	{
		get
		{
			return m_COSpline;
		}
		set
		{
			m_COSpline = value;
			
			// sprawdzanie czy RandPath
			GoToRandPath comp = m_COSpline.gameObject.GetComponentInChildren<GoToRandPath>();
			// Follows chained GoToRandPath redirects until it reaches a spline that has none.
			while(comp)
			{
				m_COSpline = comp.RandPath;
				comp = m_COSpline.gameObject.GetComponentInChildren<GoToRandPath>();
			}
			// ustawienie pozycji kursora na poczatek krzywej
			m_COTransform.position = m_COSpline.GetPosition(1.0f);
		}
	}

	// ------------------------------------------
	void Awake()
	{
		m_COTransform = transform;
		// The inspector value is scaled down by 100 here, so it must be read only once, in Awake.
		_SplineSpeed /= 100.0f;
		m_COAudio = gameObject.GetComponent<AudioSource>();
		GameStatus.EventGamePaused += EvGamePaused;
		// dodanie do uchwytu eventu POST logic update
		LogicManager.EventLogicUpdate += LogicUpdate;
	}

	// ------------------------------------------
	void OnDestroy()
	{
		// usuniecie z uchwytu eventu POST logic update
		LogicManager.EventLogicUpdate -= LogicUpdate;
		GameStatus.EventGamePaused -= EvGamePaused;
	}

	// -----------------------------------------
	void LogicUpdate()
	{
		if(Level.instance.StageState == Level.EGameState.MODE_NORMAL)
		{
			switch(m_eBukkaState)
			{
			case EBukkaState.MOVING:
				UpdateMoving();
				break;
			case EBukkaState.DYING:
				UpdateDying();
				break;
			}
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position, _BSRange);
	}
	
	// ---------------------------------------------
	// aktualizowanie gdy sie porusza
	private	void	UpdateMoving()
	{
		// Dividing by the spline length keeps the speed in world units whatever the spline's size.
		m_fSplinePos -= _SplineSpeed * LogicManager.deltaTime / m_COSpline.MaxDistance;
		if(m_fSplinePos > 0.05f)
		{
			m_vPosition = m_COSpline.GetPosition(m_fSplinePos);
			HelperClass.instance.CalcPosY(ref m_vPosition);
			m_COTransform.position = m_vPosition;
			UpdateMonstersInRange();	// szukanie przeciwnikow znajdujacych sie w okoli kursora i zadawania im obrazen
		}
		else
		{
			ReturnToRandPath ret =  m_COSpline.gameObject.GetComponent<ReturnToRandPath>();
			if(ret)
			{
				m_COSpline = ret.RandPath;
				// Carries the overshoot below zero onto the next spline, which starts at 1.
				m_fSplinePos = 1 + m_fSplinePos;
			}
			else
			{
				m_eBukkaState = EBukkaState.DYING;
				gameObject.animation.Stop();
				gameObject.animation.Play("Dead");
			}
		}
	}
	
	// -------------------------------------------------
	// aktualizacja stanu umierania
	private	void	UpdateDying()
	{
		if(gameObject.animation["Dead"].normalizedTime >= 1)
		{	
			m_fSplinePos = 0;
			TSingleton<PowerUpManager>.singleton.EndPowerMonsterCrasher();
			Destroy(gameObject);
			return;
		}
	}
	
	// ------------------------------------------------
	// aktualizowanie przeciwnikow ktorzy znajduja sie w zasiegu kursora
	private void	UpdateMonstersInRange()
	{
		// Szukanie monsterow znajdujacych sie w zasiegu kursora
		MonsterManager.instance.GetMonstersInRange(ref m_vMonstersInRange, transform.position, _BSRange);
		if(m_vMonstersInRange.Count > 0)
		{
			// -------------------------------
			// przeliczanie wyniku za kazdego trafionego monstera
			Monster comp;
			float fDestAromor = 0;
			for(int i = 0; i < m_vMonstersInRange.Count; ++i)
			{
				comp = m_vMonstersInRange[i].m_COObj;
				if( comp.DestArmor > 0)	// jesli monster nie jest juz martwy wyliczanie punktow za niego
				{
					fDestAromor = comp.DestArmor;
					// Deals the power-up's remaining health as damage, then loses the armour the
					// monster had before the hit.
					if(comp.Hit(_Health))
					{
						JDAchievements.instance.EvBukaKilledMonster();
					}
					// odjecie punktow z wartosci
					_Health -= fDestAromor;
					
					// sprawdzanie czy bukaCursor umarl w wyniku zadanych obrazen
					if(_Health <= 0)
					{
						// uznajemy bykaCursor za smiertelnie ranny i zmieniamy jego stan
						m_vMonstersInRange.Clear();
						m_eBukkaState = EBukkaState.DYING;
						gameObject.animation.Stop();
						gameObject.animation.Play("Dead");
						return;
					}
				}
			}
			m_vMonstersInRange.Clear();
		}
	}
	
	
	public void KillYourself()
	{
		if(m_eBukkaState != EBukkaState.DYING)
		{	
			m_eBukkaState = EBukkaState.DYING;
			gameObject.animation.Stop();
			gameObject.animation.Play("Dead");
		}
	}
	
	// -------------------------------------
	public void EvGamePaused(bool bPause)
	{
		if(bPause)
		{
			m_COAudio.Pause();
	   }
	   else
	   {
			m_COAudio.Play();
	   }
	}
	
	// -------------------------------------
	// zapis
	public void Save(string strCoinName)
	{
	}
	
	// -------------------------------------
	// wczytanie
	public void LoadCoin(string strCoinName)		
	{
	}
}
