/*
 * Pulses the scale between 0.8 and 1.2 times its Awake value; the sine phase advances 6 per
 * second, about 1.05 seconds per cycle.
 */
using UnityEngine;

public class PlanetStageIconScale : MonoBehaviour
{
	Vector3 m_vBasicScale;
	float m_fTimer = 0.0f;
	private float m_fAmplituda = 0.2f;
	
	void Awake()
	{
		m_vBasicScale = transform.localScale;
	}
	
	void Update ()
	{
		transform.localScale = m_vBasicScale + m_vBasicScale* (m_fAmplituda * Mathf.Sin(m_fTimer));
		m_fTimer+= 6.0f*Time.deltaTime;
	}
}
