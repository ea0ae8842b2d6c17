/*
 * Earthquake power-up stage: runs the PowerUpStage start-up, then marks its type as EARTHQUAKE,
 * with active time, amplitude and power set per instance in the inspector.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Power Up's/Earthquake")] 
[RequireComponent (typeof (ScaleObjFromZero))]
[RequireComponent (typeof (ScaleObjToZero))]
public class PowerUpEarthquake : PowerUpStage
{
	[System.Serializable]
	public class PowerUpDataEarthquake
	{
		public float _EarthquakeActiveTime		= 1;
		public float _EarthquakeAmplitude		= 0.1f;
		public float _EarthquakePower			= 15;
		
	}
	
	public PowerUpDataEarthquake _PowerUpData;
	// Use this for initialization
	public override void Start ()
	{
		base.Start();
	
		m_ePowerUpType	= EPowerUp.EARTHQUAKE;
	}
}
