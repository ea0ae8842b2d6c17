/*
 * Displays health by choosing one of _NumFrames horizontal bands of a texture. Awake maps the
 * mesh's four UVs onto the bottom band, and SetHealthUV moves them to the band that matches a
 * health fraction.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MonsterHealthbar : MonoBehaviour
{
	//----------------------------------------
	// mesh filter
	private		MeshFilter	m_COMeshFilter;
	//----------------------------------------
	// odleglosc Y pomiedzy Y
	private		float		m_fDeltaY;
	//----------------------------------------
	// ile jest klatek animacji
	public		int			_NumFrames = 16;
	//----------------------------------------
	// UV
	private		Vector2[]	m_UV = new Vector2[4];
	//----------------------------------------
	// ostatnia wartosc odpytana
	private int m_nLastFrame = -1;
	
	// --------------------------------------
	// zainicjowanie wartosci poczatkowych
	void Awake()
	{
		m_fDeltaY = 1.0f / _NumFrames;	
		m_COMeshFilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		
		m_UV[0].x = 0; 	m_UV[0].y = 0;
		m_UV[1].x = 1; 	m_UV[1].y = 0;
		m_UV[2].x = 1; 	m_UV[2].y = m_fDeltaY;
		m_UV[3].x = 0; 	m_UV[3].y = m_fDeltaY;
		m_COMeshFilter.mesh.uv = m_UV;
	}
	
	// -------------------------------------
	// ustawianie wartosci UV w zaleznosci od zycia
	public void SetHealthUV(float fPercent)
	{
		// Truncation picks the band. For example, 16 frames and 0.5 give (int)(15*0.5) = 7, so V
		// runs from 7/16 to 8/16, and a value of 1 selects band 15, the top one.
		int nFrame = (int)((_NumFrames - 1) * fPercent);
		if(m_nLastFrame != nFrame)
		{
			m_nLastFrame = nFrame;
			m_UV[0].y = nFrame * m_fDeltaY;		m_UV[1].y = nFrame * m_fDeltaY;
			m_UV[2].y = (nFrame + 1) * m_fDeltaY;m_UV[3].y = (nFrame + 1) * m_fDeltaY;
			m_COMeshFilter.mesh.uv = m_UV;
		}
	}
	
	//-------------------------------------
	// usuwanie encji
	void OnDestroy()
	{
		Object.Destroy(m_COMeshFilter.mesh);
	}
	
} // MonsterHealthbar
