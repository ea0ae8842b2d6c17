/*
 * Meteor shower power-up stage that sets its type to METEOR_SHOWER after the base start-up and
 * carries the meteor prefab, count, active time and shoot range, with _ShootPos hidden from the
 * inspector.
 */
using UnityEngine;


[AddComponentMenu("Scripts/Power Up's/Meteor Shower")] 
[RequireComponent (typeof (ScaleObjFromZero))]
[RequireComponent (typeof (ScaleObjToZero))]

public class PowerUpMeteorShower : PowerUpStage
{
	[System.Serializable]
	public class PowerUpDataMeteorShower
	{
			[HideInInspector]
		public Vector3 _ShootPos;
		public GameObject _Meteor;
		public float _NumMeteors = 10;
		
		public float _ActiveTime 	= 10;
		public float _ShootRange 	= 1;
		
	}
	
	public PowerUpDataMeteorShower _PowerUpData;
	// Use this for initialization
	public override void Start ()
	{
		base.Start();
		
		m_ePowerUpType	= EPowerUp.METEOR_SHOWER;
	}
}
