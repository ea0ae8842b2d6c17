/*
 * When a monster reaches the end of its path, this picks a random entry from ShootePaths and
 * launches the monster along that path with the entry's settings. It then spawns the cannon's
 * firing effect at the cannon's offset.
 */
using UnityEngine;

[System.Serializable]
public class CanonPathData
{
	public GameObject ShootPath;
	public float SplinePosition = 0;
	public float Spread = 0;
	public float MaxZ		= 1;
	public float FlyTime	= 1;
}

[AddComponentMenu("Scripts/Inne/MonsterCannon")]
public class MonsterCannon : MonoBehaviour 
{
	public CanonPathData[]	ShootePaths;
	
	public GameObject		Cannon;
	private Cannon			m_COCannon;
	
	void Start()
	{
		m_COCannon = Cannon.GetComponent<Cannon>();
	}
	
	void onMonsterReachEndPath(Monster monster)
	{
		if(ShootePaths.Length > 0)
		{
			// Integer Random.Range excludes its upper bound, so three entries give an index of 0,
			// 1 or 2.
			int PathNum	= Random.Range(0,ShootePaths.Length);
			monster.ShootMonster(ShootePaths[PathNum].ShootPath, ShootePaths[PathNum].SplinePosition, ShootePaths[PathNum].Spread, ShootePaths[PathNum].MaxZ, ShootePaths[PathNum].FlyTime);
			
			GameObject goFX = Instantiate(m_COCannon.FxShoot) as GameObject;
			goFX.transform.parent = Cannon.transform;
			goFX.transform.localPosition = m_COCannon.FxOffsetPos;
		}
	}
} // class MonsterCannon
