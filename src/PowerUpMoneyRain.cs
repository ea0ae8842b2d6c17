/*
 * Money rain power-up stage that sets its type to MONEY_RAIN after the base start-up, with coin
 * count, active time, a whole-stage flag and two rectangle corners as inspector data.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Power Up's/Money Rain")] 
[RequireComponent (typeof (ScaleObjFromZero))]
[RequireComponent (typeof (ScaleObjToZero))]
public class PowerUpMoneyRain : PowerUpStage
{
	[System.Serializable]
	public class PowerUpDataMoneyRain
	{
		public Vector3 _LeftTopRect;
		public Vector3 _RightBottomRect;
		
		public float _NumCoins 		= 10;
		public float _ActiveTime 	= 10;
		public bool _WholeStage		= true;
		
		
	}
	
	public PowerUpDataMoneyRain _PowerUpData;
	// Use this for initialization
	public override void Start ()
	{
		base.Start();
	
		m_ePowerUpType	= EPowerUp.MONEY_RAIN;
	}
}
