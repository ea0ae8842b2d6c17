/*
 * Builds a bending strip mesh that extends from this object toward a target and retracts again.
 * Awake sizes the strip from the distance to _MoveToPos, fills the triangle and UV arrays once,
 * and disables the component. The ShowMacka setter starts showing or hiding and re-enables the
 * component. While it is enabled, Update advances a timer that drives the per-quad height and the
 * sway amplitude through _ShowTimeCurve, and UpdateVertex then rebuilds all vertex positions
 * through InitGalaz.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class MackaSelector : MonoBehaviour {
	/// <summary>
	/// States run HIDE, SHOWING, ACTIVE, HIDING and back to HIDE, and ShowMacka can switch between
	/// SHOWING and HIDING partway through.
	/// </summary>
	private enum EState
	{
		HIDE,	// Nie uaktywniona
		SHOWING,// Wysuwanie
		ACTIVE, // Uaktywniona
		HIDING,	// Chowanie
	}
	// ================================================================= dane
	// =================================================================
	
	//----------------------------------------
	// punkt do jakiego wysuwa sie selektor
	public		GameObject				_MoveToPos;
	//----------------------------------------
	// krzywa okreslajaca predkosc pokazywania
	public		AnimationCurve			_ShowTimeCurve;
	//----------------------------------------
	// krzywa okreslajaca jak zmienia sie szerokosc selektora
	public		AnimationCurve			_ShapeCurve;
	
	//----------------------------------------
	// poczatkowa pozycja
	private		Vector3					m_vStartPos;
	//----------------------------------------
	// transform
	private		Transform				m_COTransform;
	//----------------------------------------
	// timer do pokazywania i chowania
	private		float					m_fTimer = 0;
	//----------------------------------------
	// czas pokazywania
	public		float					_ShowTime = 2.0f;
	//----------------------------------------
	// czas chowania
	public		float					_HideTime = 0.2f;
	//----------------------------------------
	// aktualna amplituda
	private		float					m_fCurrentAplitude;
	//----------------------------------------
	// opoznienie amplitudy
	private		float					m_fDeltaAmplitude;
	//----------------------------------------
	// maksymalna amplituda
	public		float					_MaxBounceAmplitude = 2.0f;
	//----------------------------------------
	// minimalna amplituda
	public		float					_MinBounceAmplitude = 2.0f;
	//----------------------------------------
	// wartosc h
	private		float					m_fCurrentHeight;
	//----------------------------------------
	// szybkosc bujania
	private		float					m_fBounceSpeed;
	//----------------------------------------
	// szybkosc bujania na start pokazywania
	public		float					_BounceSpeedShowing = 2.0f;
	//----------------------------------------
	// szybkosc bujania na ukrywanie
	public		float					_BounceSpeedHiding = 20.0f;
	//----------------------------------------
	// stan kelp i czasu
	private		EState					m_eState = EState.HIDE;

	//----------------------------------------
	// komponent od meshFilter
	private		MeshFilter				m_COMeshFilter;
	//----------------------------------------
	// tablica wierzcholkow
	private		Vector3[]				m_tVertices;
	//----------------------------------------
	// tablica kolorow wierzcholkow
	private		Color[]					m_tColor;
	//----------------------------------------
	// tablica normalnych dla wierzcholkow
	private		Vector3[]				m_tNormals;
	//----------------------------------------
	// tablica tworzacych trojkaty wierszcholkow
	private		int[]					m_tTriangles;
	//----------------------------------------
	// tablica i informacja o UV wierzcholkow
	private		Vector2[]				m_tUVs;
	//----------------------------------------
	private		Mesh					m_COMesh;
	//----------------------------------------
	// wysokosc quada
	private		float					m_fQuadHeight;
	//----------------------------------------
	// ilosc wierzcholkow pojedynczej galezi
	private		int						m_nNumVerticesPerBranch;
	//----------------------------------------
	// szerokosc konara
	public		float					_KonarSzerokosc = 2.0f;
	//----------------------------------------
	// ilosc czworokatow konara
	public		int						_KonarLiczbaQuadow = 6;

    /// <summary>
    /// When _MoveToPos is set, Awake replaces this with the offset to it. Its length divided by
    /// _KonarLiczbaQuadow gives each quad's full height, so without a target the height stays zero.
    /// </summary>
    private Vector3 m_vMoveDir = new Vector3(0, 0, 1);

	// ================================================================ metody
	// ================================================================

	void Awake()
	{
		// The amplitude starts at the maximum, which is the value UpdateHiding leaves once the
		// strip is fully hidden.
		m_fDeltaAmplitude = _MaxBounceAmplitude - _MinBounceAmplitude;
		m_fCurrentAplitude = _MaxBounceAmplitude;
		m_COTransform = transform;
        if (_MoveToPos)
        {
            m_vMoveDir = _MoveToPos.transform.position - m_COTransform.position;
            m_fQuadHeight = m_vMoveDir.magnitude / _KonarLiczbaQuadow;
        }

		// There is one left/right vertex pair per row: a base row plus one row per quad. For
		// example, 6 quads give 14 vertices.
		m_nNumVerticesPerBranch = 2 + _KonarLiczbaQuadow * 2;
		
		// =====[ generowanie mesh ]=====
		m_COMeshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		m_COMesh = new Mesh();
		
		m_tVertices		= new Vector3[m_nNumVerticesPerBranch];
		m_tNormals		= new Vector3[m_nNumVerticesPerBranch];
		m_tColor		= new Color[m_nNumVerticesPerBranch];
		m_tUVs			= new Vector2[m_nNumVerticesPerBranch];
		
		// Quad i uses vertices 2i to 2i+3, with even indices on the left and odd on the right.
		// Each quad is split into triangles (2i+2, 2i+1, 2i) and (2i+1, 2i+2, 2i+3).
		m_tTriangles	= new int[_KonarLiczbaQuadow * 3 * 2];
		int nTriIndex = 0;
		int nVertIndex = 0;
		for(int i = 0; i < _KonarLiczbaQuadow; ++i)
		{
			nTriIndex = 6 * i;
			nVertIndex = 2 * i;
			m_tTriangles[nTriIndex]		= nVertIndex + 2;
			m_tTriangles[nTriIndex + 1]	= nVertIndex + 1;
			m_tTriangles[nTriIndex + 2]	= nVertIndex;
			m_tTriangles[nTriIndex + 3]	= nVertIndex + 1;
			m_tTriangles[nTriIndex + 4]	= nVertIndex + 2;
			m_tTriangles[nTriIndex + 5]	= nVertIndex + 3;
		}
		
		InitUV(0);
		
		m_COMesh.vertices	= m_tVertices;
		m_COMesh.normals	= m_tNormals;
		m_COMesh.uv			= m_tUVs;
		m_COMesh.colors		= m_tColor;
		
		m_COMesh.subMeshCount	= 1;
		m_COMesh.SetTriangles(m_tTriangles, 0);
		m_COMesh.RecalculateBounds();

		m_COMeshFilter.mesh = m_COMesh;
		
		// Update does not run until ShowMacka enables the component. The following call writes the
		// first geometry with zero height and zero angle, which flattens every row onto the base
		// line.
		enabled = false;
		UpdateVertex();
	}

	void OnDestroy()
	{
		// The mesh was made in Awake, so it goes with the object.
		Destroy(m_COMesh);
	}
	
	// --------------------------------------------------
	// ustawia czy galaz ma sie pokazac czy schowac
	public bool ShowMacka
	{
		set
		{
			if(value && (m_eState == EState.HIDE || m_eState == EState.HIDING))
			{
				m_eState = EState.SHOWING;
				enabled = true;
				m_fBounceSpeed = _BounceSpeedShowing;
				// This keeps the progress fraction while switching durations. For example,
				// reversing at 0.1 of a 0.2 s hide gives a fraction of 0.5, so the timer becomes
				// 1.0 of a 2.0 s show. Starting from HIDE, the timer stays at 0.
				m_fTimer = (_ShowTime) * (m_fTimer / _HideTime);
			}
			if(!value && (m_eState == EState.ACTIVE || m_eState == EState.SHOWING))
			{
				m_eState = EState.HIDING;
				enabled = true;
				m_fBounceSpeed = _BounceSpeedHiding;
				// The same rescaling runs the other way. From ACTIVE the timer equals _ShowTime,
				// so hiding starts at the full _HideTime.
				m_fTimer = (_HideTime) * (m_fTimer / _ShowTime);
			}
		}
	}

	// -----------------------------------------------------
	void	Start()
	{
		
	}
	
	// --------------------------------------
	void	Update()
	{
		switch(m_eState)
		{
		case EState.HIDE:
			enabled = false;
			break;
		case EState.SHOWING:
			UpdateShowing();
			UpdateVertex();
			break;
		case EState.ACTIVE:
			UpdateVertex();
			break;
		case EState.HIDING:
			UpdateHiding();
			UpdateVertex();
			break;
		}
	}
	
	// ----------------------------------------------------
	//	aktualizacja stanu pokazywania
	public void	UpdateShowing()
	{
		// The timer is clamped to _ShowTime. The frame that reaches it still samples the curves at
		// the end point, and only the next call switches to ACTIVE.
		if(m_fTimer < _ShowTime)
		{
			m_fTimer += Time.deltaTime;
			if(m_fTimer >= _ShowTime)
			{
				m_fTimer = _ShowTime;
			}
			m_fCurrentHeight	= m_fQuadHeight * _ShowTimeCurve.Evaluate(m_fTimer / _ShowTime);
			// The curve is sampled at the remaining fraction, so amplitude goes from min plus
			// delta times curve(1) at the start to min plus delta times curve(0) at the end.
			m_fCurrentAplitude	= _MinBounceAmplitude + m_fDeltaAmplitude * _ShowTimeCurve.Evaluate(1.0f - (m_fTimer / _ShowTime));
		}
		else
		{
			m_fCurrentHeight	= m_fQuadHeight;
			m_fCurrentAplitude	= _MinBounceAmplitude;
			m_eState = EState.ACTIVE;
		}
	}
	
	// ---------------------------------------
	// wykonywany update stanu chowania
	public void					UpdateHiding()
	{
		if(m_fTimer > 0)
		{
			m_fTimer -= Time.deltaTime;
			if(m_fTimer <= 0)
			{
				m_fTimer = 0;
			}
			// This samples the same curve against _HideTime, so the strip retraces the showing
			// motion over the hide duration.
			m_fCurrentHeight	= m_fQuadHeight * _ShowTimeCurve.Evaluate(m_fTimer / _HideTime);
			m_fCurrentAplitude	= _MinBounceAmplitude + m_fDeltaAmplitude * _ShowTimeCurve.Evaluate(1.0f - (m_fTimer / _HideTime));

		}
		else
		{
			// Update still calls UpdateVertex after this, so the collapsed strip is written once
			// before the component stops.
			m_fCurrentHeight	= 0;
			m_fCurrentAplitude	= _MaxBounceAmplitude;
			m_eState = EState.HIDE;
			enabled = false;
		}
	}
	
	// ------------------------
	//	aktualizacja pozycji w danych renderujacych
	private void	UpdateVertex()
	{
		Vector3	vec_H = new Vector3(0, m_fCurrentHeight, 0);
		// Vector3.left points along negative X, so p1 sits at -_KonarSzerokosc and p2 at
		// +_KonarSzerokosc, which makes the base row twice that wide.
		Vector3	vec_W = Vector3.left * _KonarSzerokosc;
		Vector3 p1 = vec_W;
		Vector3 p2 = -vec_W;
		InitGalaz(0, p1, p2, vec_H, vec_W, 0, 0.2f);
	}
	
	// ---------------------------------------
	// zainicjowanie UV
	private void	InitUV(int startIndex)
	{
		// V grows by 4/N per row, running from 0 at the base to 4 at the tip; for example, 6 quads
		// step by about 0.667. U is set to 1 on odd (right) vertices.
		float fRange = 4.0f / _KonarLiczbaQuadow;
		int nIndex = startIndex;
		for(int i = 0; i < _KonarLiczbaQuadow; ++i)
		{
			nIndex = startIndex + i * 2;
			m_tUVs[nIndex].y		= i * fRange;
			m_tUVs[nIndex + 1].x	= 1.0f;
			m_tUVs[nIndex + 1].y	= m_tUVs[nIndex].y;

			m_tUVs[nIndex + 2].y	= m_tUVs[nIndex + 1].y + fRange;
			m_tUVs[nIndex + 3].x	= 1.0f;
			m_tUVs[nIndex + 3].y	= m_tUVs[nIndex + 2].y;
		}
	}
	
	// --------------------------------------
	// inicjacja galezi
	private void InitGalaz(int nStartIndex, Vector3 p1, Vector3 p2, Vector3 nextVect, Vector3 leftVec, int nGalazIndex, float fSpeed)
	{
		Vector3 vNewCenter;
		// Quaternion.Euler takes degrees, so the bend swings between plus and minus
		// m_fCurrentAplitude degrees at the rate m_fBounceSpeed.
		float fAngle = Mathf.Sin(Time.time * m_fBounceSpeed) * m_fCurrentAplitude;
		int nIndex = nStartIndex;
		float fTime = 0.0f;

		m_tVertices[nIndex]		= p1;
		m_tVertices[nIndex + 1]	= p2;
		
		for(int i = 0; i < _KonarLiczbaQuadow; ++i)
		{
			nIndex = nStartIndex + i * 2;
			fTime += 1.0f / _KonarLiczbaQuadow;
			
			vNewCenter = ((p1 + p2) * 0.5f) + nextVect;
			// fTime reaches 1 on the last row, so the shape curve is sampled from 1-1/N near the
			// base down to 0 at the tip, scaling each row's half-width.
			m_tVertices[nIndex + 2] = vNewCenter + leftVec * _ShapeCurve.Evaluate(1.0f - fTime);
			m_tVertices[nIndex + 3] = vNewCenter - leftVec * _ShapeCurve.Evaluate(1.0f - fTime);
			
			p1 = m_tVertices[nIndex + 2];
			p2 = m_tVertices[nIndex + 3];
			
			// The direction is turned after each row is placed, so the first quad stands straight
			// and each later quad adds its turn to the ones before it.
			nextVect = Quaternion.Euler(0,0,fAngle) * nextVect;
			leftVec = Quaternion.Euler(0,0,fAngle) * leftVec;
			
			// The angle grows by fSpeed each step. With 0.2, a 10 degree bend becomes 12, 14.4 and
			// 17.28 degrees on the following segments.
			fAngle += fAngle * fSpeed;
		}
		
		m_COMesh.vertices = m_tVertices;
	}
}
