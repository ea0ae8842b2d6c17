/*
 * Inspector data for a shot effect and its offset; no behaviour.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Inne/Cannon")]
public class Cannon : MonoBehaviour 
{
	public GameObject FxShoot;
	public Vector3 FxOffsetPos;
}
