/*
 * Upgrade-all-towers power-up with only base behaviour, typed UPGRADE_ALL_TOWERS once base.Start
 * has run.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Power Up's/Upgrade All Towers")]
[RequireComponent(typeof(ScaleObjFromZero))]
[RequireComponent(typeof(ScaleObjToZero))]
public class PowerUpUpgradeAllTowers : PowerUpStage
{
	// Use this for initialization
	public override void Start()
	{
		base.Start();
		m_ePowerUpType = EPowerUp.UPGRADE_ALL_TOWERS;
	}
}
