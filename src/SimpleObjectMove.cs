/*
 * Moves the object at a constant world-space velocity of (vel_x, vel_y, vel_z) units per second.
 */
using UnityEngine;

public class SimpleObjectMove : MonoBehaviour
{
	public float vel_x;	
	public float vel_y;	
	public float vel_z;	
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		transform.position += new Vector3(vel_x, vel_y, vel_z)*Time.deltaTime;
	}
}
