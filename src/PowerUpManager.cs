/*
 * Runs the game's power-ups. AddPowerUp takes caught pickups and parks them in a GUI slot or a
 * queue; ActivatePowerUp copies each pickup's data into a record this manager owns, starts the
 * effect and destroys the pickup. Update drives the earthquake, money rain and meteor shower each
 * frame while the level is in normal play. Clouds, tornado and crasher are spawned as scene
 * objects, one of each at a time. Static events report catch, start and end. SavePowerUps and
 * LoadPowerUps persist the records, storing prefabs by name, and RestartStage tears down queued
 * pickups, slots and spawned objects.
 */
using UnityEngine;
using System.Collections.Generic;
using Defs;

public class PowerUpManager : TSingleton<PowerUpManager>
{
	/// <summary>
	/// Signature shared by the three static events below; subscribers receive only the power-up
	/// type, not the pickup object.
	/// </summary>
	public delegate void delegateEvPowerUp(PowerUpStage.EPowerUp ePowerUp);
	/// <summary>
	/// Static, so handlers attach to the class rather than to the singleton instance; each raise
	/// site checks for null first because an event with no subscribers is null.
	/// </summary>
	public static event delegateEvPowerUp EventPowerUpCatched;
	public static event delegateEvPowerUp EventPowerUpEnded;
	public static event delegateEvPowerUp EventPowerUpStarted;
	
#region PowerUp objects
	public GameObject				_Meteor;
	public GameObject				_Buka;
	public GameObject				_Slow;
	public GameObject				_Tornado;
	public GameObject				_CoinShower;
	public GameObject				_FxEarthQuake;
	/// <summary>
	/// GUI slots that hold caught power-ups; FindFreeSlot scans them in array order, so earlier
	/// entries fill first.
	/// </summary>
	public GUIButtonPowerUp[]		_PowerUpSlots;
	/// <summary>
	/// Handles to the single live instance of each spawned effect, kept so a new start or
	/// RestartStage can remove the previous one.
	/// </summary>
	private GameObject						m_GOSlowCloud;
	private GameObject						m_GOStormCloud;
	private GameObject						m_GOTornado;
	private GameObject						m_GOMonsterCrasher;
#endregion
	
#region Cache powerups
	/// <summary>
	/// First-in, first-out queue of pickups caught while every slot was full; GetCashedPowerUp
	/// takes from the front.
	/// </summary>
	private List<PowerUpStage>	m_vQueuePowerUps = new List<PowerUpStage>();
	/// <summary>
	/// Only read, never changed in this class; while true, pickups with no free slot are queued
	/// instead of placed.
	/// </summary>
	private bool				m_bEnableQueuePowerUps = true;
#endregion
	
#region Earthquake power
	protected float				m_fTimerEarthQuake;
	protected bool				m_bEarthquakeEnabled = false;
	/// <summary>
	/// Setting this also locks or unlocks the pause button on GUICamera, so while the quake runs
	/// the game cannot be paused; all enable and disable paths go through this property for that
	/// reason.
	/// </summary>
	public bool EarthquakeEnabled {
		get{ return m_bEarthquakeEnabled; }
		set {	m_bEarthquakeEnabled = value;
				GUICamera.instance.LockBtnPause = value;
			}
	}
	/// <summary>
	/// Particle emitters under the earthquake effect object created in Start; EnableFxEarthquake
	/// toggles them all together.
	/// </summary>
	protected ParticleEmitter[] m_tFxEarthquake;  
	
	// Info from InitPowerUpEarthquake
	private PowerUpEarthquake.PowerUpDataEarthquake	m_COPowerUpEarthquake = new PowerUpEarthquake.PowerUpDataEarthquake();
#endregion
	
#region MoneyRain power
	protected float				m_fTimerMoneyRain;
	protected float				m_fNumCoinsToSpawn;
	protected bool				m_bMoneyRainEnabled = false;

	// Info from InitPowerUpMoneyRain
	private PowerUpMoneyRain.PowerUpDataMoneyRain	m_COPowerUpMoneyRain = new PowerUpMoneyRain.PowerUpDataMoneyRain();
#endregion
	
#region Meteor Shooter power
	protected float				m_fTimerMeteorShower;
	protected float				m_fNumMeteorsToSpawn;
	protected bool				m_bMeteorShowerEnabled = false;

	// Info from InitPowerUpMeteorShower
	private PowerUpMeteorShower.PowerUpDataMeteorShower	m_COPowerUpMeteorShower = new PowerUpMeteorShower.PowerUpDataMeteorShower();
#endregion
	
#region SlowCloud power
	// Info from InitPowerUpSlowCloud
	private PowerUpSlowCloud.PowerUpDataSlowClound	m_COPowerUpSlowData = new PowerUpSlowCloud.PowerUpDataSlowClound();
#endregion
	
#region StormCloud power
	// Info from InitPowerUpStormCloud
	private PowerUpStormCloud.PowerUpDataStormClound	m_COPowerUpStormData = new PowerUpStormCloud.PowerUpDataStormClound();
#endregion
	
#region Tornado power
	// Info from InitPowerUpTornado
	private PowerUpTornado.PowerUpDataTornado	m_COPowerUpTornado = new PowerUpTornado.PowerUpDataTornado();
#endregion
	
#region MonsterCrasher power
	// Info from InitPowerUpMonsterCrasher
	private PowerUpMonsterCrasher.PowerUpDataMonsterCrasher	m_COPowerUpMonsterCrasher = new PowerUpMonsterCrasher.PowerUpDataMonsterCrasher();
#endregion
	
	// Earthquake
	protected Vector3			m_vCameraBasePos = new Vector3();
	
	/// <summary>
	/// Creates the earthquake particle effect once, parented to this manager, and caches its
	/// emitters. This must run before any earthquake start or stop, since EnableFxEarthquake walks
	/// m_tFxEarthquake.
	/// </summary>
	void Start ()
	{
		GameObject fx = Instantiate(_FxEarthQuake) as GameObject;
		fx.transform.parent = transform;
		m_tFxEarthquake = fx.GetComponentsInChildren<ParticleEmitter>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Timed effects only count down in MODE_NORMAL, so in any other game state their timers
		// and spawns are held where they are.
		if(Level.instance != null && Level.instance.StageState == Level.EGameState.MODE_NORMAL)
		{
			if(EarthquakeEnabled)
			{
				UpdatePowerEarthquake();
			}
			if(m_bMoneyRainEnabled)
			{
				UpdatePowerMoneyRain();
			}
			if(m_bMeteorShowerEnabled)
			{
				UpdatePowerMeteorShower();
			}
		}
	}
	
#region Earthquake power
	/// <summary>
	/// Starts a quake from the data copied in by InitPowerUpEarthquake: the timer is set to the
	/// full active time and the current camera position is remembered as the origin the shake
	/// offsets from.
	/// </summary>
	public void StartPowerEarthquake()
	{	
		EarthquakeEnabled = true;
		m_fTimerEarthQuake = m_COPowerUpEarthquake._EarthquakeActiveTime;   
		m_vCameraBasePos = Camera.main.transform.position;
		EnableFxEarthquake(true);
	}
	
	/// <summary>
	/// Starts a quake with caller-given power and duration. If a quake is already running it is not
	/// restarted; instead the remaining time is raised to at least half the active time. Example:
	/// active time 4, 1.5 left, call again, timer becomes 2; with 3 left it stays 3.
	/// </summary>
	public void StartPowerEarthquake(float fPower, float fActiveTime)
	{
		if(!EarthquakeEnabled)
		{
			m_COPowerUpEarthquake._EarthquakePower = fPower;
			m_COPowerUpEarthquake._EarthquakeActiveTime = fActiveTime;
			EarthquakeEnabled = true;
			m_fTimerEarthQuake = m_COPowerUpEarthquake._EarthquakeActiveTime;   
			m_vCameraBasePos = Camera.main.transform.position;
		}
		else if(m_fTimerEarthQuake<m_COPowerUpEarthquake._EarthquakeActiveTime/2)
		{
			m_fTimerEarthQuake = m_COPowerUpEarthquake._EarthquakeActiveTime/2;
		}
		
	}
	
	/// <summary>
	/// Does nothing when no quake runs, so it is harmless to call from RestartStage and
	/// StopPowerMeteorShower regardless of state.
	/// </summary>
	public void StopPowerEarthquake()
	{
		if(EarthquakeEnabled)
		{
			EarthquakeEnabled = false;
			m_fTimerEarthQuake = 0.0f;
			EnableFxEarthquake(false);
		}
	}
	
	private void EnableFxEarthquake(bool bEmit)
	{
		for(int i = 0; i < m_tFxEarthquake.Length; i++)
		{
			m_tFxEarthquake[i].emit = bEmit;
		}
	}
	
	/// <summary>
	/// Each frame the camera is moved from the stored base position along z by a random offset up
	/// to the amplitude, doubled while Space is held. The factor t = sin(pi * elapsed fraction) is
	/// 0 at start, 1 at halfway and 0 at the end, so the shake swells and fades. Example: active 4,
	/// 2 left gives sin(pi/2) = 1, full strength.
	/// </summary>
	private void UpdatePowerEarthquake()
	{
		m_fTimerEarthQuake -= LogicManager.deltaTime;
		if (m_fTimerEarthQuake > 0) 
		{	
			float amp = m_COPowerUpEarthquake._EarthquakeAmplitude;
			if(Input.GetKey(KeyCode.Space))
				amp += m_COPowerUpEarthquake._EarthquakeAmplitude;
			
			float randomX = Random.Range (-amp, amp);
			float t = Mathf.Sin (Mathf.PI * (1 - m_fTimerEarthQuake / m_COPowerUpEarthquake._EarthquakeActiveTime));
			Camera.main.transform.position = m_vCameraBasePos + new Vector3 (0, 0, randomX * t);
			
			// Fake damage
			if(m_COPowerUpEarthquake._EarthquakePower > 0)
			{
				// Damage per frame is deltaTime times power divided by active time, so summed over
				// the whole quake it comes to about the power value. Example: power 100 over 4
				// seconds deals 25 per second.
				float dmg = LogicManager.deltaTime*(m_COPowerUpEarthquake._EarthquakePower/m_COPowerUpEarthquake._EarthquakeActiveTime);
				MonsterManager.instance.EvEarthquake(dmg);
			}
		}
		else
		{
			// On timeout the pause lock and particles are released, but no ended event is raised
			// for the earthquake.
			EarthquakeEnabled = false;
			EnableFxEarthquake(false);
		}
	}
#endregion
	
#region MoneyRain power

	/// <summary>
	/// Arms the rain from the copied data; the coin count is a float so the spawn schedule in
	/// UpdatePowerMoneyRain can compare it with the timer directly.
	/// </summary>
	public void StartPowerMoneyRain()
	{	
		m_bMoneyRainEnabled = true;
		m_fTimerMoneyRain = m_COPowerUpMoneyRain._ActiveTime;   
		m_fNumCoinsToSpawn = m_COPowerUpMoneyRain._NumCoins;
	}
	
	public void StopPowerMoneyRain()
	{
		m_bMoneyRainEnabled = false;
		m_fTimerMoneyRain = 0.0f;    
	}
	
	/// <summary>
	/// Spreads coins evenly over the active time: a coin is due whenever remaining coins times the
	/// interval (active time / coin count) reaches the remaining time. Example: 10 seconds and 5
	/// coins give an interval of 2, so coins drop at the timer marks 10, 8, 6, 4 and 2, at most one
	/// per frame.
	/// </summary>
	private void UpdatePowerMoneyRain()
	{
		m_fTimerMoneyRain -= LogicManager.deltaTime;
		if (m_fTimerMoneyRain > 0) 
		{	
			// With zero coins the interval is infinite and 0 times infinity is NaN, so this test
			// is false and no coin spawns.
			if(m_fNumCoinsToSpawn*(m_COPowerUpMoneyRain._ActiveTime/m_COPowerUpMoneyRain._NumCoins) >= m_fTimerMoneyRain)
			{
				m_fNumCoinsToSpawn--;
				Coin cn;
				// Whole-stage mode scatters coins between the level's screen bounds; otherwise
				// they fall inside the rectangle copied from the pickup. The y coordinate is
				// always 0.
				if(m_COPowerUpMoneyRain._WholeStage)
				{
					cn = CoinsManager.instance.CreateCoin(
					new Vector3(	Random.Range(Level.instance.RightBottomScreenBound.x,Level.instance.LeftTopScreenBound.x), 
									0,
									Random.Range(Level.instance.RightBottomScreenBound.z,Level.instance.LeftTopScreenBound.z)))
					.GetComponent<Coin>();
				}
				else
				{
					cn = CoinsManager.instance.CreateCoin(
					new Vector3(	Random.Range(m_COPowerUpMoneyRain._LeftTopRect.x,m_COPowerUpMoneyRain._RightBottomRect.x), 
									0,
									Random.Range(m_COPowerUpMoneyRain._LeftTopRect.z,m_COPowerUpMoneyRain._RightBottomRect.z))).GetComponent<Coin>();
				}
				// Each coin gets CoinsManager's standard value and is told to fall relative to the
				// top-left screen bound.
				cn.SetMoney(CoinsManager.instance._CoinValue);
				cn.SetFallingOutScreen(Level.instance.LeftTopScreenBound);
			}
		}
		else 
		{
			m_bMoneyRainEnabled = false;
			if(EventPowerUpEnded != null)
				EventPowerUpEnded(PowerUpStage.EPowerUp.MONEY_RAIN);
		}
	}
#endregion
	
#region Meteor Shooter power

	/// <summary>
	/// Requires a meteor prefab copied in by InitPowerUpMeteorShower; without it nothing starts and
	/// no started event fires.
	/// </summary>
	public void StartPowerMeteorShower()
	{	
		if(m_COPowerUpMeteorShower._Meteor)
		{
			m_bMeteorShowerEnabled = true;
			m_fTimerMeteorShower = m_COPowerUpMeteorShower._ActiveTime;   
			m_fNumMeteorsToSpawn = m_COPowerUpMeteorShower._NumMeteors;
			
			if(EventPowerUpStarted != null)
				EventPowerUpStarted(PowerUpStage.EPowerUp.METEOR_SHOWER);
		}
		else
		{
			Debug.LogError("Nie ma meteoru");
		}
	}
	
	/// <summary>
	/// Also stops any running earthquake, since the two effects are tied together here.
	/// </summary>
	public void StopPowerMeteorShower()
	{
		m_bMeteorShowerEnabled = false;
		m_fTimerMeteorShower = 0.0f;  
		StopPowerEarthquake(); 
	}
	
	/// <summary>
	/// Uses the same even-spacing schedule as the money rain, with the meteor count and active time
	/// in place of the coin values.
	/// </summary>
	private void UpdatePowerMeteorShower()
	{
		m_fTimerMeteorShower -= LogicManager.deltaTime;
		if (m_fTimerMeteorShower > 0) 
		{	
			if(m_fNumMeteorsToSpawn*(m_COPowerUpMeteorShower._ActiveTime/m_COPowerUpMeteorShower._NumMeteors) >= m_fTimerMeteorShower)
			{
				m_fNumMeteorsToSpawn--;
				PowerUpMeteor pum;
				Vector3 vShootPos = m_COPowerUpMeteorShower._ShootPos;
				// -range + 2 * Random(0, range) gives a uniform offset in [-range, range].
				// Example: range 3 and a draw of 1 give -1.
				vShootPos.x += -m_COPowerUpMeteorShower._ShootRange+2*Random.Range(0.0f,m_COPowerUpMeteorShower._ShootRange);
				vShootPos.z += -m_COPowerUpMeteorShower._ShootRange+2*Random.Range(0.0f,m_COPowerUpMeteorShower._ShootRange);
				pum = (Instantiate(m_COPowerUpMeteorShower._Meteor,vShootPos,Quaternion.identity) as GameObject).GetComponent<PowerUpMeteor>();
				// Every meteor is aimed at the same ground point, the right x bound and top z
				// bound of the level, with an angle of pi/3.
				pum.SetStartEnd(new Vector3(	Level.instance.RightBottomScreenBound.x,0, 
												Level.instance.LeftTopScreenBound.z), Mathf.PI/3 );
			}
		}
		else 
		{
			m_bMeteorShowerEnabled = false;
			if(EventPowerUpEnded != null)
				EventPowerUpEnded(PowerUpStage.EPowerUp.METEOR_SHOWER);
		}
	}
#endregion
	
#region SlowCloud power
	/// <summary>
	/// Instantiates the cloud prefab only to read the slow amount and duration from its SlowCloud
	/// component, passes them to MonsterManager, and then destroys the instance; the slow itself is
	/// applied by MonsterManager.
	/// </summary>
	public void StartPowerSlowCloud()
	{	
		if(m_COPowerUpSlowData._SlowCloud)
		{
			if(m_GOSlowCloud)
				Destroy(m_GOSlowCloud);
			
			m_GOSlowCloud = Instantiate(m_COPowerUpSlowData._SlowCloud) as GameObject;
			SlowCloud sc = m_GOSlowCloud.GetComponent<SlowCloud>();
			
			MonsterManager.instance.EvPowerupSlow(sc._SlowValueActiveTime, sc._SlowValue);
			Destroy(m_GOSlowCloud);
		}
		else
		{
			Debug.LogError("Nie ma Chmurki ze slowem");
		}
	}

	/// <summary>
	/// Clearing the prefab reference means SavePowerUps stops recording this cloud and a later load
	/// will not restart it.
	/// </summary>
	public void EndPowerSlowCloud()
	{
		m_COPowerUpSlowData._SlowCloud = null;
		if(EventPowerUpEnded != null)
			EventPowerUpEnded(PowerUpStage.EPowerUp.SLOW_CLOUD);
	}
#endregion
	
#region StormCloud power
	/// <summary>
	/// Replaces any previous storm cloud, so at most one exists. The clone gets the prefab's name,
	/// and is placed at the mouse position projected into the world, with its height set by
	/// HelperClass.CalcPosY.
	/// </summary>
	public void StartPowerStormCloud()
	{	
		if(m_COPowerUpStormData._StormCloud)
		{
			if(m_GOStormCloud)
				Destroy(m_GOStormCloud);
			
			m_GOStormCloud = Instantiate(m_COPowerUpStormData._StormCloud) as GameObject;
			m_GOStormCloud.name = m_COPowerUpStormData._StormCloud.name;
			
			Vector3 vPos = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
			HelperClass.instance.CalcPosY(ref vPos);
			m_GOStormCloud.transform.position = vPos;
			
			if(EventPowerUpStarted != null)
				EventPowerUpStarted(PowerUpStage.EPowerUp.STORM_CLOUD);
		}
		else
		{
			Debug.LogError("Nie ma Chmurki ze sztormem");
		}
	}
	
	/// <summary>
	/// Clears the prefab reference, which also turns StopStormCloud into a no-op and drops the
	/// cloud from the next save.
	/// </summary>
	public void EndPowerStormCloud()
	{
		m_COPowerUpStormData._StormCloud = null;
		if(EventPowerUpEnded != null)
			EventPowerUpEnded(PowerUpStage.EPowerUp.STORM_CLOUD);
	}
	
	/// <summary>
	/// Acts only while both the prefab reference and the live instance exist, and asks the
	/// instance's StormCloud component to stop.
	/// </summary>
	public void StopStormCloud()
	{
		if(m_COPowerUpStormData._StormCloud && m_GOStormCloud)
			m_GOStormCloud.GetComponent<StormCloud>().Stop();
	}
#endregion
	
#region Tornado Shooter power
	/// <summary>
	/// Same pattern as the storm cloud: remove the old tornado, spawn at the origin with the
	/// prefab's rotation, copy the prefab name, then move it to the mouse's world position.
	/// </summary>
	public void StartPowerTornado()
	{	
		if(m_COPowerUpTornado._Tornado)
		{
			if(m_GOTornado)
				Destroy(m_GOTornado);
			
			m_GOTornado = Instantiate(m_COPowerUpTornado._Tornado,Vector3.zero,m_COPowerUpTornado._Tornado.transform.rotation) as GameObject;
			m_GOTornado.name = m_COPowerUpTornado._Tornado.name;
			
			Vector3 vPos = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
			HelperClass.instance.CalcPosY(ref vPos);
			m_GOTornado.transform.position = vPos;
			
			if(EventPowerUpStarted != null)
				EventPowerUpStarted(PowerUpStage.EPowerUp.TORNADO);
		}
		else
		{
			Debug.LogError("Nie ma Chmurki ze sztormem");
		}
	}
	
	/// <summary>
	/// Clears the tornado prefab reference so saving skips it and StopTornado does nothing, then
	/// raises the ended event.
	/// </summary>
	public void EndPowerPowerTornado()
	{
		m_COPowerUpTornado._Tornado = null;
		if(EventPowerUpEnded != null)
			EventPowerUpEnded(PowerUpStage.EPowerUp.TORNADO);
	}
	
	/// <summary>
	/// Needs both the prefab reference and a live tornado before calling Stop on its Tornado
	/// component.
	/// </summary>
	public void StopTornado()
	{
		if(m_COPowerUpTornado._Tornado != null && m_GOTornado)
			m_GOTornado.GetComponent<Tornado>().Stop();
	}
#endregion
	
#region MonsterCrasher power
	/// <summary>
	/// An existing crasher is told to kill itself rather than being destroyed directly. The new one
	/// receives the spline copied from the pickup, looked up on a child component.
	/// </summary>
	public void StartPowerMonsterCrasher()
	{	
		if(m_COPowerUpMonsterCrasher._MonsterCrasher)
		{
			if(m_GOMonsterCrasher)
				m_GOMonsterCrasher.GetComponent<MonsterCrasher>().KillYourself();
			
			m_GOMonsterCrasher = Instantiate(m_COPowerUpMonsterCrasher._MonsterCrasher) as GameObject;
			m_GOMonsterCrasher.name = m_COPowerUpMonsterCrasher._MonsterCrasher.name;
			
			MonsterCrasher mc = m_GOMonsterCrasher.GetComponentInChildren<MonsterCrasher>();
			mc.Spline = m_COPowerUpMonsterCrasher._MonsterSpline;
		}
		else
		{
			Debug.LogError("Nie ma Monster Crasher'a");
		}
	}
	
	/// <summary>
	/// Clearing the prefab reference keeps SavePowerUps from writing the crasher or its spline
	/// name.
	/// </summary>
	public void EndPowerMonsterCrasher()
	{
		m_COPowerUpMonsterCrasher._MonsterCrasher = null;
	}
#endregion
	
#region Cahed powerups 
	/// <summary>
	/// The caught event fires before anything else. Money rain never takes a slot and is activated
	/// at once. Other types go into the first free slot; if none is free and queuing is on, the
	/// pickup is queued and false is returned. Otherwise true is returned.
	/// </summary>
	public bool AddPowerUp(PowerUpStage powerUp)
	{	
		if(EventPowerUpCatched != null)
			EventPowerUpCatched(powerUp.PowerUpType);
		
		GUIButtonPowerUp powerUpSlot = FindFreeSlot();
		if(m_bEnableQueuePowerUps && powerUpSlot == null && powerUp.PowerUpType != PowerUpStage.EPowerUp.MONEY_RAIN)
		{
			m_vQueuePowerUps.Add(powerUp);
			return false;
		}
		
		if(powerUp.PowerUpType == PowerUpStage.EPowerUp.MONEY_RAIN)
		{
			ActivatePowerUp(powerUp);
		}	
		else if(powerUpSlot != null)
		{
			powerUpSlot.ActivePowerUp	= powerUp;
		}
		return true;
	}
	
	/// <summary>
	/// Returns the first slot whose ActivePowerUp is null, or null when every slot is taken or the
	/// array is empty.
	/// </summary>
	private GUIButtonPowerUp FindFreeSlot()
	{
		for(int i = 0; i < _PowerUpSlots.Length; ++i)
		{
			if(_PowerUpSlots[i].ActivePowerUp == null)
			{
				return _PowerUpSlots[i];
			}
		}
		return null;
	}
#endregion
	
#region Activate powerup
	/// <summary>
	/// Each branch copies the pickup's data into this manager's record before starting, because the
	/// pickup's game object is destroyed at the end of this method even for NONE or a type without
	/// a branch.
	/// </summary>
	public void ActivatePowerUp(PowerUpStage powerUp)
	{
		switch(powerUp.PowerUpType)
		{
			case PowerUpStage.EPowerUp.NONE: break;
			case PowerUpStage.EPowerUp.EARTHQUAKE:
				InitPowerUpEarthquake(powerUp as PowerUpEarthquake);
				SoundManager.instance.PlaySound(SoundManager.ESoundID.START_POWER_UP);
				SoundManager.instance.PlaySound(SoundManager.ESoundID.POWERUP_START_EARTHQUAKE);
				StartPowerEarthquake();
				break;
			case PowerUpStage.EPowerUp.MONEY_RAIN:
				InitPowerUpMoneyRain(powerUp as PowerUpMoneyRain);
				SoundManager.instance.PlaySound(SoundManager.ESoundID.START_POWER_UP);
				StartPowerMoneyRain();
				break;
			case PowerUpStage.EPowerUp.UPGRADE_ALL_TOWERS:
				SoundManager.instance.PlaySound(SoundManager.ESoundID.START_POWER_UP);
				TowerManager.instance.UpgradeAllTowers();
				break;
			case PowerUpStage.EPowerUp.METEOR_SHOWER:
				InitPowerUpMeteorShower(powerUp as PowerUpMeteorShower);
				SoundManager.instance.PlaySound(SoundManager.ESoundID.START_POWER_UP);
				StartPowerMeteorShower();
				break;
			case PowerUpStage.EPowerUp.SLOW_CLOUD: 
				InitPowerUpSlowCloud(powerUp as PowerUpSlowCloud);
				SoundManager.instance.PlaySound(SoundManager.ESoundID.START_POWER_UP);
				StartPowerSlowCloud();
				break;
			case PowerUpStage.EPowerUp.STORM_CLOUD: 
				InitPowerUpStormCloud(powerUp as PowerUpStormCloud);
				SoundManager.instance.PlaySound(SoundManager.ESoundID.START_POWER_UP);
				StartPowerStormCloud();
				break;
			case PowerUpStage.EPowerUp.MONSTER_CRASHER: 
				InitPowerUpMonsterCrasher(powerUp as PowerUpMonsterCrasher);
				SoundManager.instance.PlaySound(SoundManager.ESoundID.START_POWER_UP);
				StartPowerMonsterCrasher();
				break;
			case PowerUpStage.EPowerUp.TORNADO: 
				InitPowerUpTornado(powerUp as PowerUpTornado);
				SoundManager.instance.PlaySound(SoundManager.ESoundID.START_POWER_UP);
				StartPowerTornado();
				break;
		}
		
		Destroy(powerUp.gameObject);
	}
	
	/// <summary>
	/// Removes and returns the oldest queued pickup, or null when the queue is empty.
	/// </summary>
	public PowerUpStage GetCashedPowerUp()
	{
		if(m_vQueuePowerUps.Count > 0)
		{
			PowerUpStage powerUp = m_vQueuePowerUps[0];
			m_vQueuePowerUps.RemoveAt(0);
			return powerUp;
		}
		else 
			return null;
	}
#endregion
	
#region Init powerup
	/// <summary>
	/// Copies values rather than keeping the pickup, since ActivatePowerUp destroys the pickup
	/// right after.
	/// </summary>
	private void InitPowerUpEarthquake(PowerUpEarthquake powerUp)
	{
		// Earthquake
		m_COPowerUpEarthquake._EarthquakeActiveTime = powerUp._PowerUpData._EarthquakeActiveTime;
		m_COPowerUpEarthquake._EarthquakeAmplitude = powerUp._PowerUpData._EarthquakeAmplitude;
		m_COPowerUpEarthquake._EarthquakePower = powerUp._PowerUpData._EarthquakePower;
	}
	
	private void InitPowerUpMoneyRain(PowerUpMoneyRain powerUp)
	{
		// MoneyRain
		m_COPowerUpMoneyRain._ActiveTime = powerUp._PowerUpData._ActiveTime;
		m_COPowerUpMoneyRain._NumCoins = powerUp._PowerUpData._NumCoins;
		m_COPowerUpMoneyRain._WholeStage = powerUp._PowerUpData._WholeStage;
		m_COPowerUpMoneyRain._LeftTopRect = powerUp._PowerUpData._LeftTopRect;
		m_COPowerUpMoneyRain._RightBottomRect = powerUp._PowerUpData._RightBottomRect;
	}
	
	private void InitPowerUpMeteorShower(PowerUpMeteorShower powerUp)
	{
		// Meteors
		m_COPowerUpMeteorShower._ActiveTime = powerUp._PowerUpData._ActiveTime;
		m_COPowerUpMeteorShower._NumMeteors = powerUp._PowerUpData._NumMeteors;
		// The shoot centre is fixed here, from the mouse position at activation time, so every
		// meteor of the shower clusters around that point.
		Vector3 vPos = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
		HelperClass.instance.CalcPosY(ref vPos);
		m_COPowerUpMeteorShower._ShootPos = vPos;
		m_COPowerUpMeteorShower._ShootRange = powerUp._PowerUpData._ShootRange;
		m_COPowerUpMeteorShower._Meteor = powerUp._PowerUpData._Meteor;
		
	}
	
	private void InitPowerUpSlowCloud(PowerUpSlowCloud powerUp)
	{
		// Slow powerup
		m_COPowerUpSlowData._SlowCloud = powerUp._PowerUpData._SlowCloud;
	}
	
	private void InitPowerUpStormCloud(PowerUpStormCloud powerUp)
	{
		m_COPowerUpStormData._StormCloud = powerUp._PowerUpData._StormCloud;
	}
	
	private void InitPowerUpTornado(PowerUpTornado powerUp)
	{
		m_COPowerUpTornado._Tornado = powerUp._PowerUpData._Tornado;
	}
	
	private void InitPowerUpMonsterCrasher(PowerUpMonsterCrasher powerUp)
	{
		m_COPowerUpMonsterCrasher._MonsterSpline = powerUp._PowerUpData._MonsterSpline;
		m_COPowerUpMonsterCrasher._MonsterCrasher = powerUp._PowerUpData._MonsterCrasher;
	}
#endregion
	
	/// <summary>
	/// Destroys queued pickups before clearing the list so their game objects do not linger. Then
	/// it removes spawned clouds, tornado and crasher, destroys pickups held in slots and empties
	/// those slots, and finally switches off the timed effects.
	/// </summary>
	public void RestartStage()
	{
		// Destroy cached powerups
		for(int i = 0; i < m_vQueuePowerUps.Count; i++)
		{
			Destroy(m_vQueuePowerUps[i].gameObject);
		}
		m_vQueuePowerUps.Clear();
		
		// Destroy cloud
		if(m_GOSlowCloud)
			Destroy(m_GOSlowCloud);
		if(m_GOStormCloud)
			Destroy(m_GOStormCloud);
		
		// Destroy tornado
		if(m_GOTornado)
			Destroy(m_GOTornado);
		
		// Destroy MonsterCrasher
		if(m_GOMonsterCrasher)
			m_GOMonsterCrasher.GetComponent<MonsterCrasher>().KillYourself();
		
		// Clear powerup slots
		for(int i = 0; i < _PowerUpSlots.Length; i++)
		{
			if(_PowerUpSlots[i].ActivePowerUp != null)
			{
				Destroy(_PowerUpSlots[i].ActivePowerUp.gameObject);
				_PowerUpSlots[i].ActivePowerUp = null;
			}
		}
		
		// Stopping the quake also frees the pause button and ends its particle emission.
		m_bMoneyRainEnabled = false;
		StopPowerEarthquake();
		m_bMeteorShowerEnabled = false;
	}
	
	/// <summary>
	/// Restores saved power-up data. Prefabs are stored by name and reloaded with Resources.Load; a
	/// stored empty name means none was saved, and that effect is skipped. Slow cloud, storm cloud,
	/// tornado and crasher are restarted right away when found, while the meteor shower restarts
	/// only if it is already marked enabled.
	/// </summary>
	public void LoadPowerUps()
	{
		// MoneyRain
		HelperClass.LoadFloatFromPrefs(ref m_COPowerUpMoneyRain._ActiveTime,"SaveGSMoneyRainActiveTime");
		HelperClass.LoadFloatFromPrefs(ref m_COPowerUpMoneyRain._NumCoins,"SaveGSMoneyRainNumCoins");
		HelperClass.LoadBooleanFrom(ref m_COPowerUpMoneyRain._WholeStage,"SaveGSMoneyRainWholeStage");
		HelperClass.LoadVectorFromPrefs(ref m_COPowerUpMoneyRain._LeftTopRect,"SaveGSMoneyRainLT");
		HelperClass.LoadVectorFromPrefs(ref m_COPowerUpMoneyRain._RightBottomRect,"SaveGSMoneyRainRB");
		
		// MeteorShower
		HelperClass.LoadFloatFromPrefs(ref m_COPowerUpMeteorShower._ActiveTime,"SaveGSMeteorSAC");
		HelperClass.LoadFloatFromPrefs(ref m_COPowerUpMeteorShower._NumMeteors,"SaveGSMeteorSNumM");
		string strMeteor = HelperClass.LoadStrFromPrefs("SaveGSMeteorSName");
		if(strMeteor.Length > 0)
		{
			m_COPowerUpMeteorShower._Meteor = Resources.Load(strMeteor, typeof(GameObject)) as GameObject;
			if(m_bMeteorShowerEnabled)
			{
				StartPowerMeteorShower();
			}
		}
		
		// SlowCloud
		string strSlowCloud = HelperClass.LoadStrFromPrefs("SaveGSSlowCloudName");
		if(strSlowCloud.Length > 0)
		{
			m_COPowerUpSlowData._SlowCloud = Resources.Load(strSlowCloud, typeof(GameObject)) as GameObject;
			StartPowerSlowCloud();
		}
		
		// StormCloud
		string strStormCloud = HelperClass.LoadStrFromPrefs("SaveGSStormCloudName");
		if(strStormCloud.Length > 0)
		{
			m_COPowerUpStormData._StormCloud = Resources.Load(strStormCloud, typeof(GameObject)) as GameObject;
			StartPowerStormCloud();
		}
		
		// Tornado
		string strTornado = HelperClass.LoadStrFromPrefs("SaveGSTornadoName");
		if(strTornado.Length > 0)
		{
			m_COPowerUpTornado._Tornado = Resources.Load(strTornado, typeof(GameObject)) as GameObject;
			StartPowerTornado();
		}
		
		// MonsterCrasher
		string strMonsterCrasher = HelperClass.LoadStrFromPrefs("SaveGSMonsterCrasherName");
		if(strMonsterCrasher.Length > 0)
		{
			m_COPowerUpMonsterCrasher._MonsterCrasher = Resources.Load(strMonsterCrasher, typeof(GameObject)) as GameObject;
			strMonsterCrasher = HelperClass.LoadStrFromPrefs("SaveGSMonsterCrasherSplineName");
			// The spline is looked up in the current scene by its saved object name, so a scene
			// object of that name must exist when this runs.
			m_COPowerUpMonsterCrasher._MonsterSpline = GameObject.Find(strMonsterCrasher).GetComponent<RNS>();
			StartPowerMonsterCrasher();
		}
	}
	
	/// <summary>
	/// Mirror of LoadPowerUps: numeric settings are written directly and prefabs as their names.
	/// Names are written only for prefab references still set, so effects ended through the End
	/// methods are left out.
	/// </summary>
	public void SavePowerUps()
	{
		// Earthquake
		SecurePrefs.SetFloat("SaveGSEartquakeATime",m_COPowerUpEarthquake._EarthquakeActiveTime);
		SecurePrefs.SetFloat("SaveGSEartquakeAmplitude",m_COPowerUpEarthquake._EarthquakeAmplitude);
		SecurePrefs.SetFloat("SaveGSEartquakePower",m_COPowerUpEarthquake._EarthquakePower);
		
		
		// MoneyRain
		SecurePrefs.SetInt("SaveGSMoneyRainWholeStage",System.Convert.ToInt32(m_COPowerUpMoneyRain._WholeStage));
		SecurePrefs.SetFloat("SaveGSMoneyRainActiveTime",m_COPowerUpMoneyRain._ActiveTime);
		SecurePrefs.SetFloat("SaveGSMoneyRainNumCoins",m_COPowerUpMoneyRain._NumCoins);
		HelperClass.SaveVectorToPrefs(ref m_COPowerUpMoneyRain._LeftTopRect,"SaveGSMoneyRainLT");
		HelperClass.SaveVectorToPrefs(ref m_COPowerUpMoneyRain._RightBottomRect,"SaveGSMoneyRainRB");
		
		// MeteorShower
		HelperClass.SaveFloatToPrefs(m_COPowerUpMeteorShower._ActiveTime,"SaveGSMeteorSAC");
		HelperClass.SaveFloatToPrefs(m_COPowerUpMeteorShower._NumMeteors,"SaveGSMeteorSNumM");
		if(m_COPowerUpMeteorShower._Meteor)
		{
			HelperClass.SaveStrToPrefs(m_COPowerUpMeteorShower._Meteor.name,"SaveGSMeteorSName");
		}
		
		// SlowCloud
		if(m_COPowerUpSlowData._SlowCloud)
		{
			HelperClass.SaveStrToPrefs(m_COPowerUpSlowData._SlowCloud.name,"SaveGSSlowCloudName");
		}
		
		// StormCloud
		if(m_COPowerUpStormData._StormCloud)
		{
			HelperClass.SaveStrToPrefs(m_COPowerUpStormData._StormCloud.name,"SaveGSStormCloudName");
		}
		
		// Tornado
		if(m_COPowerUpTornado._Tornado)
		{
			HelperClass.SaveStrToPrefs(m_COPowerUpTornado._Tornado.name,"SaveGSTornadoName");
		}
		
		// MonsterCrasher
		if(m_COPowerUpMonsterCrasher._MonsterCrasher)
		{
			HelperClass.SaveStrToPrefs(m_COPowerUpMonsterCrasher._MonsterCrasher.name,"SaveGSMonsterCrasherName");
			// The crasher's spline is saved by its game object's name so LoadPowerUps can find it
			// again with GameObject.Find.
			HelperClass.SaveStrToPrefs(m_COPowerUpMonsterCrasher._MonsterSpline.gameObject.name,"SaveGSMonsterCrasherSplineName");
		}
	}
}
