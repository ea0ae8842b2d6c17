using UnityEngine;

[AddComponentMenu("Scripts/GUI/StageSelIcon")]
public class StageSelIcon : MonoBehaviour
{
	private Transform m_COTransform;
	private Quaternion m_mRot1;

	void Start ()
	{
		m_COTransform = transform;
		m_mRot1= Quaternion.Euler (0, 0, 0);
	}	
	
	void Update () 
	{   
		
		// Forces a world rotation of identity every frame, keeping the icon upright while its
		// parent rotates.
		if( m_COTransform.rotation != m_mRot1 ) 
		{
			m_COTransform.rotation = m_mRot1;
		}
	}
	
	
	
	//Click
	void EvClick() 
	{
	}
	
	
}
