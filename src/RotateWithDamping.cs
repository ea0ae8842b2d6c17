/*
 * Spins the object about its local Y axis from a random start angle, with the speed easing toward
 * zero every frame.
 */
using UnityEngine;

public class RotateWithDamping : MonoBehaviour
{
	public float _Speed = 10.0f;
	public float _Damping = 0.9f;
	private float m_fCurrSpeed;
	
	void Awake ()
	{
		m_fCurrSpeed = _Speed;
		transform.rotation = transform.rotation * Quaternion.Euler(0.0f, Random.value*360.0f, 0.0f);
	}
	
	void Update ()
	{
		transform.rotation = transform.rotation * Quaternion.Euler(0.0f, m_fCurrSpeed*Time.deltaTime, 0.0f);
		m_fCurrSpeed = Mathf.Lerp(m_fCurrSpeed, 0.0f, _Damping*Time.deltaTime);
	}
}
