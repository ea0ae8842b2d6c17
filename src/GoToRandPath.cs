using UnityEngine;

[AddComponentMenu("Scripts/BSpline/GoToRandPath")]
/// <summary>
//  Used for transition between maps.
/// </summary>
/// 
public class GoToRandPath : MonoBehaviour
{
    public GameObject[] PathsOut;

    /// <summary>
    /// Each read picks a new random path; PathsOut must be non-empty, unlike in
    /// onMonsterReachEndPath.
    /// </summary>
    public RNS RandPath { get { return PathsOut[Random.Range(0, PathsOut.Length)].GetComponentInChildren<RNS>();  } }
    //Function called, when monster reach end spline end change spline to one random spline from PathsOut
    public void onMonsterReachEndPath(Monster monster) 
    {
        // With no outgoing paths the monster keeps its current path.
        if (PathsOut.Length > 0) {
            monster.SetPath(PathsOut[Random.Range(0, PathsOut.Length)], true);
        }
    }
};
