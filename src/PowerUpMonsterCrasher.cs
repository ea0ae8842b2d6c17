/*
 * Monster crasher power-up stage that sets its type to MONSTER_CRASHER after the base start-up and
 * keeps a crasher object plus a spline in its data.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Power Up's/Power Up Monster Crasher")]
[RequireComponent (typeof (ScaleObjFromZero))]
[RequireComponent (typeof (ScaleObjToZero))]
public class PowerUpMonsterCrasher : PowerUpStage
{
	[System.Serializable]
	public class PowerUpDataMonsterCrasher
	{
		public GameObject _MonsterCrasher;
		public RNS _MonsterSpline;
	}
	
	public PowerUpDataMonsterCrasher _PowerUpData;
		// Use this for initialization
	
		public override void Start ()
		{
			base.Start();
		
			m_ePowerUpType	= EPowerUp.MONSTER_CRASHER;
		}
		
		public override void SetMonsterCarring(Monster monster)
		{
			
			// Replaces any spline set in the inspector with the carried monster's own spline.
			_PowerUpData._MonsterSpline	= monster.Spline;
		}
	
}
