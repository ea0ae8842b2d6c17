/*
 * Serializable record of a monster's flight: timing, distance, direction, destination, speed and a
 * maximum Z value.
 */
using UnityEngine;

[System.Serializable]
public class CMonsterFlyData
{
	public float m_fFlyTime = 0.0f;
	public float m_fInitFlyTime = 0.0f;
	public float m_fDistance = 0.0f;
	public Vector3 m_vDir = new Vector3();
	public Vector3 m_vDestPos = new Vector3();
	public float m_fSpeed = 0.0f;
	public float m_fMaxZ = 0.0f;
}
