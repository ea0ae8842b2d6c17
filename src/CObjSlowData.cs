/*
 * Holds a slow amount and its duration, both set by the constructor.
 */
using UnityEngine;

public class CObjSlowData
{
	public float m_fSlow = 0.0f;
	public float m_fSlowTime = 0.0f;
	
	public CObjSlowData (float fSlow, float fTime)
	{
		m_fSlow = fSlow;
		m_fSlowTime = fTime;
	}
}
