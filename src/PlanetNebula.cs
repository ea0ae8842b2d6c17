/*
 * Spins the object each frame by fixed Euler angles about world axes; the step is not scaled by
 * time, so the speed follows the frame rate.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/PlanetNebula")]
public class PlanetNebula : MonoBehaviour {
	public float RotateXSpeed;
	public float RotateYSpeed;
	public float RotateZSpeed;
	private Transform m_COTransform;
	void Awake() 
	{
		m_COTransform = this.transform;
	}
	void Update () 
	{
		m_COTransform.rotation = (Quaternion.Euler (RotateXSpeed, RotateYSpeed,RotateZSpeed)) * (m_COTransform.rotation);  
	}
}
