/*
 * Resets the world rotation to identity each frame, so the icon stays upright however its parents
 * turn.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/StageSelIcon")]
public class StageSelIcon : MonoBehaviour
{
	private Transform m_COTransform;
	private Quaternion m_oUprightRot;

	void Start ()
	{
		m_COTransform = transform;
		m_oUprightRot= Quaternion.Euler (0, 0, 0);
	}	
	
	void Update () 
	{   
		
		if( m_COTransform.rotation != m_oUprightRot ) 
		{
			m_COTransform.rotation = m_oUprightRot;
		}
	}
	
	
	
	//Click
	void EvClick() 
	{
	}
	
	
}
