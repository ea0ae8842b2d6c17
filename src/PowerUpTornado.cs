/*
 * Tornado power-up: PowerUpStage does the work, Start sets TORNADO after base setup, and a
 * serializable holder exposes one GameObject.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Power Up's/Power Up Tornado")]
[RequireComponent(typeof(ScaleObjFromZero))]
[RequireComponent(typeof(ScaleObjToZero))]
public class PowerUpTornado : PowerUpStage
{
	[System.Serializable]
	public class PowerUpDataTornado
	{
		public GameObject _Tornado;
	}

	public PowerUpDataTornado _PowerUpData;

	// Use this for initialization
	public override void Start ()
	{
		base.Start();

		m_ePowerUpType = EPowerUp.TORNADO;
	}
}
