/*
 * Drives a dropped power-up pickup through a small state machine advanced by LogicManager's update
 * and draw events, which Start subscribes to and OnDestroy removes. It first flies in an arc from
 * its spawn point by the offset SetSplineDir picks. It then keeps drifting in short diagonal legs
 * toward lower z until it leaves the coin mask or passes the level's bottom bound, when it shrinks
 * and raises EventPowerUpLost. EvMouseLBClick instead shrinks it toward the gem pool and hands it
 * back to PowerUpManager. Save and LoadPowerUp write and read its state under a caller-given key
 * prefix.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Power Up's/Template")]
[RequireComponent(typeof(ScaleObjFromZero))]
[RequireComponent(typeof(ScaleObjToZero))]
public class PowerUpStage : MonoBehaviour
{
	/// <summary>
	/// NONE is what PowerUpType returns until a subclass's Start assigns its own value after
	/// base.Start has run.
	/// </summary>
	public enum EPowerUp
	{
		NONE = 0,

		EARTHQUAKE,
		MONEY_RAIN,
		UPGRADE_ALL_TOWERS,
		METEOR_SHOWER,
		SLOW_CLOUD,
		STORM_CLOUD,
		MONSTER_CRASHER,
		TORNADO,
	}

	public delegate void delegateEvPowerUp(PowerUpStage coPowerUp);
	/// <summary>
	/// Raised from UpdateActive when a pickup is lost; it is static, so handlers hear from every
	/// instance, and it is only invoked when something has subscribed.
	/// </summary>
	public static event delegateEvPowerUp EventPowerUpLost;

	public int _SpriteId;
	/// <summary>
	/// Bounds in world units for the random length of the first throw offset chosen in
	/// SetSplineDir.
	/// </summary>
	public float MinThrowDist = 0.250f;
	public float MaxThrowDist = 0.400f;
	/// <summary>
	/// Seconds of logic time per flight leg; FlyAmplitude is the peak offset along world z, reached
	/// at mid-leg.
	/// </summary>
	public float FlyTime = 1.0f;
	public float FlyAmplitude = 2.0f;
	/// <summary>
	/// Length of each diagonal drift leg taken while ACTIVE.
	/// </summary>
	public float FallDist = 0.05f;
	public int _ShadowSpriteId = 26;

	protected bool  m_bBlendIn;
	protected EPowerUp m_ePowerUpType;
			
	protected float m_fBlend = 1.0f;
	protected float m_fBlendSpeed;
	protected float m_fFlyTimer;
	/// <summary>
	/// Offset from m_vFIStartPos covered over one leg; if SetSplineDir never sets it, it stays zero
	/// and the first flight just arcs and lands back at its start.
	/// </summary>
	protected Vector3 m_vFIDestPos = new Vector3();
	protected Vector3 m_vFIStartPos = new Vector3();
	protected float m_fCurrFallDist;
	protected float m_fCurrFlyAmplitude;
	protected Vector3 m_vSpeedDir = new Vector3();
	/// <summary>
	/// Render offsets added to m_vPosition; Start scales both by the tower height constants.
	/// </summary>
	protected Vector3 m_vVecUp = Vector3.up;
	protected Vector3 m_vVecUpShadow = Vector3.up;
	protected Vector2 m_vScreenPos = Vector2.zero;
	protected Vector2 m_vIconPos = new Vector2(10, 10);

	protected ScaleObjFromZero m_COScaleObjFromZero;
	protected ScaleObjToZero m_COScaleObjToZero;

	/// <summary>
	/// Any z below this counts as lost for an active pickup; it is read from the level bounds in
	/// Start.
	/// </summary>
	protected float  m_fMaxZ;
	/// <summary>
	/// The shadow slides along this direction by the arc height, so it separates from the sprite
	/// while in flight.
	/// </summary>
	private Vector3  m_vVecShadow = new Vector3(1, 0, -1);

	/// <summary>
	/// Cleared once a fade out finishes, after which update and draw leave this object alone.
	/// </summary>
	private bool m_bCanUpdate;
	protected Transform m_COTransform;
	/// <summary>
	/// Logical position that the states move; DrawLogic copies it to the transform with m_vVecUp
	/// added.
	/// </summary>
	protected Vector3 m_vPosition;
	protected Mesh m_Mesh;

	/// <summary>
	/// FADE_IN is the first arc flight, ACTIVE the drift legs, FADE_OUT the shrink after being
	/// lost, FADE_OUT_TO_POOL the shrink toward the gem pool, and IN_THE_POOL does nothing.
	/// </summary>
	protected enum EPowerUpState
	{
		STATE_FADE_IN,
		STATE_ACTIVE,
		STATE_FADE_OUT,
		STATE_FADE_OUT_TO_POOL,
		IN_THE_POOL,
	}

	protected EPowerUpState m_ePowerUpState;

	#region InstanceGetSet
	public EPowerUp PowerUpType
	{
		get { return (m_ePowerUpType); }
	}
	#endregion

	public virtual void Awake() {}
	public virtual void Start()
	{
		//
		// assigning the texture
		//
		MeshFilter coMeshFilter = GetComponent<MeshFilter>();
		// Reading MeshFilter.mesh gives this object its own mesh instance, so the sprite UVs leave
		// the shared mesh untouched; OnDestroy destroys that instance.
		coMeshFilter.mesh.uv = SpriteManager.instance.GetUV(_SpriteId);
		m_Mesh = coMeshFilter.mesh;

		//
		// setting initial position
		//
		m_COTransform = transform;
		m_vPosition = m_COTransform.position;

		//
		// getting scalers and tunig fade in and fade out
		//
		if (!m_COScaleObjFromZero)	m_COScaleObjFromZero = GetComponentInChildren<ScaleObjFromZero>();
		if (!m_COScaleObjToZero)	m_COScaleObjToZero = GetComponentInChildren<ScaleObjToZero>();

		// Starts invisible: zero scale, with the shrink scaler off until the pickup is lost or
		// collected.
		m_COScaleObjToZero.enabled = false;
		m_COTransform.localScale = Vector3.zero;

		//
		// initialize flying
		//
		m_fFlyTimer = FlyTime;
		m_vFIStartPos = m_vPosition;
		m_fCurrFallDist = FallDist;
		m_fCurrFlyAmplitude = FlyAmplitude;

		//
		// settings for shadow
		//
		m_vVecUp *= HelperClass.instance.TOW_DEF_MAX_Y + HelperClass.instance.TOW_DEF_MIN_Y;
		// The division binds to TOW_DEF_MIN_Y alone, so the shadow is lifted by MAX_Y plus half of
		// MIN_Y.
		m_vVecUpShadow *= HelperClass.instance.TOW_DEF_MAX_Y + HelperClass.instance.TOW_DEF_MIN_Y / 2.0f;
		m_vVecShadow.Normalize();
		//
		// play sound
		//
		SoundManager.instance.PlaySound(SoundManager.ESoundID.STAGE_POWERUP_DROP);

		//
		// Autoclick
		//
		if (LogicManager.speedUp > 1)
			EvMouseLBClick();

		m_fMaxZ = Level.instance.RightBottomScreenBound.z;
		// Updates are enabled and handlers subscribed last, once every field they read has been
		// set.
		m_bCanUpdate = true;

		//
		// subscribing events
		//
		LogicManager.EventLogicUpdate += LogicUpdate;	// subscribe
		LogicManager.EventLogicDraw += DrawLogic;	// subscribe
	}

	void OnDestroy()
	{
		// Removing the static handlers stops LogicManager from calling into a destroyed object.
		LogicManager.EventLogicUpdate -= LogicUpdate;	// unsubscribe
		LogicManager.EventLogicDraw -= DrawLogic;	// unsubscribe

		Destroy(m_Mesh);
	}

	private void LogicUpdate()
	{
		if (m_bCanUpdate)
		{
			// States only advance in normal game mode; drawing still runs, so the pickup freezes
			// in place otherwise.
			if (Level.instance.StageState == Level.EGameState.MODE_NORMAL)
			{
				switch (m_ePowerUpState)
				{
					case (EPowerUpState.STATE_FADE_IN):				{ UpdateFly(); break; }
					case (EPowerUpState.STATE_ACTIVE):				{ UpdateActive(); break; }
					case (EPowerUpState.STATE_FADE_OUT):			{ UpdateFadeOut(); break; }
					// Both fade states share UpdateFadeOut, which checks the state itself to
					// decide on the pool move.
					case (EPowerUpState.STATE_FADE_OUT_TO_POOL):	{ UpdateFadeOut(); break; }
					case (EPowerUpState.IN_THE_POOL):				{ break; }
				}
			}
		}
	}

	private void DrawLogic()
	{
		if (m_bCanUpdate)
		{
			// The visible scale follows ScaleObjToZero.Scale and is written only when it changes.
			if (m_COTransform.localScale.x != m_COScaleObjToZero.Scale)
			{
				m_COTransform.localScale = new Vector3(m_COScaleObjToZero.Scale, m_COScaleObjToZero.Scale, m_COScaleObjToZero.Scale);
			}

			m_COTransform.position = m_vPosition + m_vVecUp;

			DrawShadow();
		}
	}

	private void  UpdateFly()
	{
		if (m_fFlyTimer > 0)
		{
			m_fFlyTimer -= LogicManager.deltaTime;
			if (m_fFlyTimer > 0)
			{
				// Progress runs from 0 to 1 as the timer counts down; with FlyTime 1 and timer
				// 0.25, fNorm is 0.75 and the arc offset is 2*sin(0.75π) ≈ 1.41 along z.
				float fNorm = 1.0f - (m_fFlyTimer / FlyTime);

				m_vPosition = m_vFIStartPos + m_vFIDestPos * fNorm + Vector3.forward * m_fCurrFlyAmplitude * Mathf.Sin(Mathf.PI * fNorm);
			}
			else
			{
				// The last step is clamped to fNorm 1, where sin(π) is about zero, so the pickup
				// lands at start plus the full offset.
				m_fFlyTimer = 0;

				float fNorm = 1.0f - (m_fFlyTimer / FlyTime);

				m_vPosition = m_vFIStartPos + m_vFIDestPos * fNorm + Vector3.forward * m_fCurrFlyAmplitude * Mathf.Sin(Mathf.PI * fNorm);
				// Each finished leg sets ACTIVE and starts another leg of FallDist along a random
				// (±1,0,-1) diagonal with the same arc; FallDist 0.05 moves x and z about 0.035
				// each, so the pickup keeps drifting toward lower z.
				m_ePowerUpState = EPowerUpState.STATE_ACTIVE;
				m_vFIStartPos = m_vPosition;

				if (Random.value > 0.5f)
				{
					m_vFIDestPos = new Vector3(1, 0, -1);
				}
				else
				{
					m_vFIDestPos = new Vector3(-1, 0, -1);
				}
				m_vFIDestPos.Normalize();
				m_vFIDestPos *= m_fCurrFallDist;

				m_fFlyTimer = FlyTime;
			}
		}
	}

	private void  DrawShadow()
	{
		// Grounded, the shadow sits under the sprite; during a leg it is pushed along m_vVecShadow
		// by the current arc height, matching the offset UpdateFly adds.
		if (m_fFlyTimer <= 0)
		{
			SpriteManager.instance.DrawSpriteTS(m_vPosition + m_vVecUpShadow, 0.7f, 1.0f, _ShadowSpriteId);
		}
		else
		{
			float fNorm = 1.0f - (m_fFlyTimer / FlyTime);
			float fHeight = m_fCurrFlyAmplitude * Mathf.Sin(Mathf.PI * fNorm);

			SpriteManager.instance.DrawSpriteTS(m_vPosition + m_vVecUpShadow + m_vVecShadow * fHeight, 0.7f, 1.0f, _ShadowSpriteId);
		}
	}

	private void  UpdateActive()
	{
		UpdateFly();

		// UpdateFly runs first, so the lost check uses this tick's position; leaving the coin mask
		// or passing m_fMaxZ starts the shrink, removes the collider and raises the event.
		if (!Level.instance.GetCoinMask(m_vPosition)
			|| m_vPosition.z < m_fMaxZ)
		{
			m_ePowerUpState = EPowerUpState.STATE_FADE_OUT;
			m_COScaleObjToZero.enabled = true;

			Destroy(collider);

			if (EventPowerUpLost != null)
				EventPowerUpLost.Invoke(this);
		}
	}

	private void  UpdateFadeOut()
	{
		// The shrink counts as done once the scaler is disabled; only a collected pickup goes back
		// to PowerUpManager, and updates stop in both cases.
		if (m_COScaleObjToZero.enabled == false)
		{
			if (m_ePowerUpState == EPowerUpState.STATE_FADE_OUT_TO_POOL)
			{
				TSingleton<PowerUpManager>.singleton.AddPowerUp(this);
			}
			m_bCanUpdate = false;
		}
		else
		{
			if (m_ePowerUpState == EPowerUpState.STATE_FADE_OUT_TO_POOL)
			{
				// A collected pickup keeps moving toward the gem pool while it shrinks.
				m_vPosition += m_vSpeedDir * LogicManager.deltaTime;
			}
		}
	}

	public void  SetSplineDir(Vector3 vSplineDir)
	{
		// The throw is perpendicular to the path on the ground plane, (-z, x) or (z, -x) at
		// random, e.g. path (1,0,0) gives (0,0,±1); it is then scaled to a length in
		// [MinThrowDist, MaxThrowDist] and turned up to 45° about Y. A zero path direction
		// normalizes to zero, so there is no throw.
		vSplineDir.y = 0;
		if (Random.value >= 0.5f)
		{
			m_vFIDestPos.x = -vSplineDir.z;
			m_vFIDestPos.z = vSplineDir.x;
		}
		else
		{
			m_vFIDestPos.x = vSplineDir.z;
			m_vFIDestPos.z = -vSplineDir.x;
		}

		m_vFIDestPos.Normalize();
		m_vFIDestPos *= Random.Range(MinThrowDist, MaxThrowDist);
		m_vFIDestPos = Quaternion.Euler(0, Random.Range(-45f, 45f), 0) * m_vFIDestPos;
		m_vFIDestPos.y = 0;
	}

	/// <summary>
	/// Hook for subclasses; it does nothing here.
	/// </summary>
	public virtual void SetMonsterCarring(Monster monster)
	{
		// expanded if needed
	}

	private void EvMouseLBClick()
	{
		// The guard keeps repeat calls from re-aiming, replaying the sound or destroying the
		// collider again.
		if (m_ePowerUpState != EPowerUpState.STATE_FADE_OUT_TO_POOL)
		{
			m_ePowerUpState = EPowerUpState.STATE_FADE_OUT_TO_POOL;
			m_COScaleObjToZero.enabled = true;

			m_vSpeedDir = Level.instance.GOMainGemsPool.transform.position - m_vPosition;
			float fMag = m_vSpeedDir.magnitude;
			m_vSpeedDir.Normalize();
			// Speed is distance / ScaleTime, so the pool is reached as ScaleTime of logic time
			// passes: distance 3 and ScaleTime 0.5 give 6 units per second.
			m_vSpeedDir *= fMag / m_COScaleObjToZero.ScaleTime;

			SoundManager.instance.PlaySound(SoundManager.ESoundID.POWERUP_TAKE);

			Destroy(collider);
		}
	}

	#region Save& load
	/// <summary>
	/// Keys are strCoinName plus a field name, and LoadPowerUp reads the same names; the fly timer
	/// is stored under m_fFadeInTimer. Scaler data is written only for scalers that are enabled.
	/// </summary>
	public void Save(string strCoinName)
	{
		SecurePrefs.SetFloat(strCoinName + "m_fBlend", m_fBlend);
		SecurePrefs.SetFloat(strCoinName + "m_fBlendSpeed", m_fBlendSpeed);
		SecurePrefs.SetFloat(strCoinName + "m_fFadeInTimer", m_fFlyTimer);

		SecurePrefs.SetFloat(strCoinName + "m_vFIDestPosX", m_vFIDestPos.x);
		SecurePrefs.SetFloat(strCoinName + "m_vFIDestPosY", m_vFIDestPos.y);
		SecurePrefs.SetFloat(strCoinName + "m_vFIDestPosZ", m_vFIDestPos.z);
		
		SecurePrefs.SetFloat(strCoinName + "m_vFIStartPosX", m_vFIStartPos.x);
		SecurePrefs.SetFloat(strCoinName + "m_vFIStartPosY", m_vFIStartPos.y);
		SecurePrefs.SetFloat(strCoinName + "m_vFIStartPosZ", m_vFIStartPos.z);
		
		SecurePrefs.SetFloat(strCoinName + "PositionX", m_vPosition.x);
		SecurePrefs.SetFloat(strCoinName + "PositionY", m_vPosition.y);
		SecurePrefs.SetFloat(strCoinName + "PositionZ", m_vPosition.z);
		
		SecurePrefs.SetInt(strCoinName + "m_bBlendIn", System.Convert.ToInt32(m_bBlendIn));
		SecurePrefs.SetInt(strCoinName + "m_COScaleObjFromZero", System.Convert.ToInt32(m_COScaleObjFromZero.enabled));
		SecurePrefs.SetInt(strCoinName + "m_COScaleObjToZero", System.Convert.ToInt32(m_COScaleObjToZero.enabled));
		
		if (m_COScaleObjFromZero.enabled)
		{
			m_COScaleObjFromZero.Save(strCoinName);
		}

		if (m_COScaleObjToZero.enabled)
		{
			m_COScaleObjToZero.Save(strCoinName);
		}

		SecurePrefs.SetInt(strCoinName + "m_ePowerUpState", (int) m_ePowerUpState);
	}

	/// <summary>
	/// Must run after Start, which would otherwise reset the position, scale, timer and start point
	/// read here, and which sets m_COTransform used below; missing keys fall back to zero, off and
	/// STATE_FADE_IN.
	/// </summary>
	public void  LoadPowerUp(string strCoinName)
	{
		//
		// assigning temporary variables
		//
		Vector3 vTempPosition = new Vector3();

		//
		// reading the data from save file
		//
		m_fBlend = SecurePrefs.GetFloat(strCoinName + "m_fBlend", 0.0f);
		m_fBlendSpeed = SecurePrefs.GetFloat(strCoinName + "m_fBlendSpeed", 0.0f);
		m_fFlyTimer = SecurePrefs.GetFloat(strCoinName + "m_fFadeInTimer", 0.0f);
		
		m_vFIDestPos.x = SecurePrefs.GetFloat(strCoinName + "m_vFIDestPosX", 0.0f);
		m_vFIDestPos.y = SecurePrefs.GetFloat(strCoinName + "m_vFIDestPosY", 0.0f);
		m_vFIDestPos.z = SecurePrefs.GetFloat(strCoinName + "m_vFIDestPosZ", 0.0f);
		
		m_vFIStartPos.x = SecurePrefs.GetFloat(strCoinName + "m_vFIStartPosX", 0.0f);
		m_vFIStartPos.y = SecurePrefs.GetFloat(strCoinName + "m_vFIStartPosY", 0.0f);
		m_vFIStartPos.z = SecurePrefs.GetFloat(strCoinName + "m_vFIStartPosZ", 0.0f);
		
		vTempPosition.x = SecurePrefs.GetFloat(strCoinName + "PositionX", 0.0f);
		vTempPosition.y = SecurePrefs.GetFloat(strCoinName + "PositionY", 0.0f);
		vTempPosition.z = SecurePrefs.GetFloat(strCoinName + "PositionZ", 0.0f);
		this.m_vPosition = vTempPosition;
		
		m_bBlendIn = System.Convert.ToBoolean(SecurePrefs.GetInt(strCoinName + "m_bBlendIn", 0));
		if (!m_COScaleObjFromZero)	m_COScaleObjFromZero = gameObject.GetComponentInChildren<ScaleObjFromZero>();
		if (!m_COScaleObjToZero)	m_COScaleObjToZero = gameObject.GetComponentInChildren<ScaleObjToZero>();

		m_COScaleObjFromZero.enabled = System.Convert.ToBoolean(SecurePrefs.GetInt(strCoinName + "m_COScaleObjFromZero", 0));
		if (m_COScaleObjFromZero.enabled)
		{
			m_COScaleObjFromZero.Load(strCoinName);
		}
		
		m_COScaleObjToZero.enabled = System.Convert.ToBoolean(SecurePrefs.GetInt(strCoinName + "m_COScaleObjToZero", 0));
		if (m_COScaleObjToZero.enabled)
		{
			m_COScaleObjToZero.Load(strCoinName);
			m_COTransform.localScale = new Vector3(m_COScaleObjToZero.Scale, m_COScaleObjToZero.Scale, m_COScaleObjToZero.Scale);
		}

		m_ePowerUpState = (EPowerUpState) SecurePrefs.GetInt(strCoinName + "m_ePowerUpState", (int)EPowerUpState.STATE_FADE_IN);
		// deleting keys
		SecurePrefs.DeleteKey(strCoinName + "m_fMoney");
		// Keys are deleted once read, so a saved pickup can be loaded only once.
		SecurePrefs.DeleteKey(strCoinName + "m_fBlend");
		SecurePrefs.DeleteKey(strCoinName + "m_fBlendSpeed");
		SecurePrefs.DeleteKey(strCoinName + "m_fFadeInTimer");
		SecurePrefs.DeleteKey(strCoinName + "m_vFIDestPosX");
		SecurePrefs.DeleteKey(strCoinName + "m_vFIDestPosY");
		SecurePrefs.DeleteKey(strCoinName + "m_vFIDestPosZ");
		
		SecurePrefs.DeleteKey(strCoinName + "m_vFIStartPosX");
		SecurePrefs.DeleteKey(strCoinName + "m_vFIStartPosY");
		SecurePrefs.DeleteKey(strCoinName + "m_vFIStartPosZ");
		
		SecurePrefs.DeleteKey(strCoinName + "PositionX");
		SecurePrefs.DeleteKey(strCoinName + "PositionY");
		SecurePrefs.DeleteKey(strCoinName + "PositionZ");
		
		SecurePrefs.DeleteKey(strCoinName + "m_bBlendIn");
		SecurePrefs.DeleteKey(strCoinName + "m_ePowerUpState");
	}
	#endregion
}
