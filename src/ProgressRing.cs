/*
 * Awake makes every vertex color white and transparent; the Percent setter gives vertex i and
 * vertex i plus half the array an alpha of percent*half - i, so vertices light up in index order.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/ProgressRing")]
public class ProgressRing : MonoBehaviour
{
	public MeshFilter _Mesh;
	public float m_fPercent;

	private Mesh m_COMesh;
	private Color[] m_tColors;
	private int m_nHalfLenColors;

	public float Percent
	{
		get
		{
			return m_fPercent;
		}
		set
		{
			m_fPercent = value;

			// With half 10 and Percent 0.35 this is 3.5: vertices 0–2 get alpha 1.5 or more,
			// vertex 3 gets 0.5, and the rest go negative.
			float fCurrIndex = m_nHalfLenColors * m_fPercent;

			for (int i = 0; i <= m_nHalfLenColors - 1; i++)
			{
				m_tColors[i].a = fCurrIndex - i;
				m_tColors[m_nHalfLenColors + i].a = fCurrIndex - i;
			}

			m_COMesh.colors = m_tColors;
		}
	}
	
	// Use this for initialization
	void Awake()
	{
		m_COMesh = _Mesh.mesh;
		m_tColors = m_COMesh.colors;
		m_nHalfLenColors = m_tColors.Length / 2;

		for (int i = 0; i < m_tColors.Length; i++)
		{
			m_tColors[i].a = 0.0f;
			m_tColors[i].r = 1f;
			m_tColors[i].g = 1f;
			m_tColors[i].b = 1f;
		}

		m_COMesh.colors = m_tColors;
	}
}
