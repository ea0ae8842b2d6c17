/*
 * Slow cloud power-up stage that sets its type to SLOW_CLOUD after the base start-up and holds the
 * cloud object as inspector data.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Power Up's/Power Up Slow Cloud")]
[RequireComponent (typeof (ScaleObjFromZero))]
[RequireComponent (typeof (ScaleObjToZero))]
public class PowerUpSlowCloud : PowerUpStage
{
	[System.Serializable]
	public class PowerUpDataSlowClound
	{
		public GameObject _SlowCloud;
	}
	
	public PowerUpDataSlowClound _PowerUpData;
		// Use this for initialization
	
		public override void Start ()
		{
			base.Start();
		
			m_ePowerUpType	= EPowerUp.SLOW_CLOUD;
		}
	
}
