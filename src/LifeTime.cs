/*
 * Counts lifeTime down each frame and destroys the GameObject once it reaches zero; a value of
 * zero or less never expires.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Inne/LifeTime")]
public class LifeTime : MonoBehaviour {
	public	float lifeTime ;
	
	// Update is called once per frame
	void Update () {
		if(lifeTime>0.0f)
		{
			lifeTime-=Time.deltaTime ;
			if(lifeTime<=0.0f)
				Destroy (gameObject);
		}
	}
	
	public void SetLifeTime(float fLifeTime)
	{
		lifeTime=fLifeTime;
	}
}
