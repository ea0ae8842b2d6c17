/*
 * Sends a monster that reaches its path's end onto a random entry of PathsOut; the length check
 * avoids indexing an empty array.
 */
using UnityEngine;

[AddComponentMenu("Scripts/BSpline/ReturnToRandPath")]
public class ReturnToRandPath : MonoBehaviour
{
	public GameObject[] PathsOut;
	
	public RNS RandPath
	{
		get {
			return PathsOut[Random.Range(0,PathsOut.Length)].GetComponentInChildren<RNS>();
		}
	}

	public void onMonsterReachEndPath(Monster monster)
	{
		if (PathsOut.Length > 0)
			monster.SetPath(PathsOut[Random.Range(0,PathsOut.Length)],true);
	}
}
