/*
 * Storm cloud power-up: PowerUpStage supplies all behaviour, Start tags it STORM_CLOUD after base
 * setup, and a serializable holder exposes one GameObject.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Power Up's/Power Up Storm Cloud")]
[RequireComponent(typeof(ScaleObjFromZero))]
[RequireComponent(typeof(ScaleObjToZero))]
public class PowerUpStormCloud : PowerUpStage
{
	[System.Serializable]
	public class PowerUpDataStormClound
	{
		public GameObject _StormCloud;
	}

	public PowerUpDataStormClound _PowerUpData;

	// Use this for initialization
	public override void Start ()
	{
		base.Start();

		m_ePowerUpType = EPowerUp.STORM_CLOUD;
	}
}
