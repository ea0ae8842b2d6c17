using UnityEngine;

/// <summary>
/// The stage's logic clock. Each frame, unless the stage is paused, it sets the time scale from
/// speedUp and raises EventLogicUpdate with deltaTime the scaled step, then EventLogicDraw.
/// A restart requested through RestartStage is done at the start of the next frame, outside the
/// logic tick.
/// </summary>
[AddComponentMenu("Scripts/Managers/LogicManager")]
public class LogicManager : MonoBehaviour
{
	#region Static
	/// <summary>
	/// Game speed: 1 normal, 0 stopped, more than 1 sped up. It becomes Time.timeScale.
	/// </summary>
	public static int speedUp = 1;
	
	/// <summary>
	/// Length of the current logic step in seconds, already scaled by speedUp; 0 while paused.
	/// </summary>
	public static float deltaTime = 0.0f;
	
	/// <summary>
	/// Set true to have the stage restarted on the next frame.
	/// </summary>
	public static bool RestartStage = false;
	
	public delegate void delegateEvVoid();
	public static event delegateEvVoid EventLogicUpdate;
	public static event delegateEvVoid EventLogicDraw;
	#endregion
	
	#region Unity
	void Update()
	{
		if(RestartStage)
		{
			// Cleared first: listeners of the restart may ask for another one.
			RestartStage = false;
			deltaTime = 0.0f;
			Level.instance.EvRestartStage();
			// The restarted stage gets its first step on the next frame.
			return;
		}
		
		// While paused the clock stands still and nothing is updated or drawn again.
		if(Level.instance.StageState == Level.EGameState.PAUSE)
		{
			deltaTime = 0.0f;
			return;
		}
		
		// Time.deltaTime is scaled by the time scale the frame began with, so a new speed takes
		// effect from the next frame.
		Time.timeScale = speedUp;
		deltaTime = Time.deltaTime;
		
		// A stopped clock (speedUp 0) still draws, but updates nothing.
		if(speedUp > 0 && EventLogicUpdate != null)
			EventLogicUpdate();
		
		if(EventLogicDraw != null)
			EventLogicDraw();
	}
	#endregion
}
