/*
 * Picks a random angle and force, returned as x and y of a Vector2, from configured ranges, with a
 * default force range when none are set.
 */
using UnityEngine;

[System.Serializable()]
public class AngleRange
{
	public float 	StartAngle;
	public float	EndAngle;
	public float	StartForce 		= 0.04f;
	public float	EndForce		= 0.08f;
}
	
[AddComponentMenu("Scripts/Stage/MonsterOutAngle")]
public class MonsterOutAngle : MonoBehaviour {
	public AngleRange[] MonsterOutAngles;
	
	//PROPERTIES
	public Vector2 ForceAndAnge
	{
		get
		{
			if( MonsterOutAngles.Length > 1 ) {
				// The integer Range excludes its maximum, so any configured range may be chosen
				// with equal chance.
				int index = UnityEngine.Random.Range( 0, MonsterOutAngles.Length );
				return new Vector2 (
					UnityEngine.Random.Range( MonsterOutAngles[index].StartAngle, MonsterOutAngles[index].EndAngle ),
					UnityEngine.Random.Range( MonsterOutAngles[index].StartForce, MonsterOutAngles[index].EndForce )
				);
			}
			
			if( MonsterOutAngles.Length > 0 ) {
				return new Vector2 (
					UnityEngine.Random.Range( MonsterOutAngles[0].StartAngle, MonsterOutAngles[0].EndAngle ),
					UnityEngine.Random.Range( MonsterOutAngles[0].StartForce, MonsterOutAngles[0].EndForce )
				);
			}
			
			// No ranges: angle 0 and force between 0.04 and 0.08.
			return new Vector2 ( 0f, UnityEngine.Random.Range( 0.04f, 0.08f ) );
		}
	}
}
