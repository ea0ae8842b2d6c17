/*
 * Orbits this object around the world origin on the (1,1,0) axis at m_fRotSpeed degrees per
 * second.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Inne/Cloud")]
public class Cloud : MonoBehaviour 
{
	private Vector3 m_vRotVector = new Vector3(1, 1, 0);
	
	public float m_fRotSpeed = 0.5f;
	
	void Update()
	{
		transform.position = Quaternion.AngleAxis(m_fRotSpeed*Time.deltaTime, m_vRotVector)*transform.position;
	}
}
