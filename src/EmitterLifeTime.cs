/*
 * Stops emission on every child ParticleEmitter found at Start once lifeTime seconds have passed,
 * without destroying anything. A lifeTime of zero or less never stops them.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Inne/EmitterLifeTime")]
public class EmitterLifeTime : MonoBehaviour
{
	public float lifeTime;

	protected Component[]	m_Fx;

	// Use this for initialization
	void Start ()
	{
	m_Fx = GetComponentsInChildren( typeof( ParticleEmitter ) );
	}
	
	// Update is called once per frame
	void Update ()
	{

	if( lifeTime > 0 )
	{
		lifeTime -= Time.deltaTime;
		if( lifeTime <= 0 )
		{
		 lifeTime = 0;
		 foreach( ParticleEmitter pe in m_Fx )
		 {
		  pe.emit = false;
		 }
		}
	}
	}

	public void		SetLifeTime( float fLifeTime )
	{
	 lifeTime = fLifeTime;
	}
}
