/*
 * Drives one enemy on the stage: a state machine stepped by MyLogicUpdate moves it along an RNS
 * path by a 0..1 position, eases its armor toward a target after hits, and shrinks its drawn scale
 * in step with that armor. Hit, slow, lightning, tornado, gem and end-game events change the
 * shared PrivateData state, and the next update acts on it. Kills and path ends are reported to
 * GameStatus, the parent Wave and MonsterManager. Position is worked out in PrivateData and copied
 * to the transform at the end of each update, while Draw separately toggles the slow cloud and
 * health bar for sprite monsters. Save and Load write that state under keys prefixed by a monster
 * name, and ResetData refills a reused object from a template before rerunning Awake and Start.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Scripts/Stage/Monster")]
public class Monster : MonoBehaviour
{
	/// <summary>
	/// Length of the lightning or laser stun. Every hit rearms it to this value, so repeated hits
	/// keep the monster stopped until 0.2 s pass without one.
	/// </summary>
	private const float TIME_HIT_BY_TESLA = 0.2f;
	/// <summary>
	/// Also the divisor for the shrink in UpdateLeavingStage: the scale runs from full with 0.5 s
	/// left down to zero when the timer ends.
	/// </summary>
	public const float _TIME_LEAVE_STAGE = 0.5f; //czeas wchodzenia do studzienki

    /// <summary>
    /// ENTERING, MOVING, FLYING, HIT_BY_TORNADO and TAKING_GEM advance only in Level's MODE_NORMAL;
    /// the other states run in any stage state except PAUSE.
    /// </summary>
    public enum EMonsterState
    {
        ENTERING,
        MOVING,
        FLYING,
		END_GAME,
		FLYING_END_GAME,
		PAUSE,
		TAKING_GEM,
		HIT_BY_TORNADO,
		LEAVING_STAGE,
		HIT_BY_TESLA,
		ANIM_DIE
    }

    public enum EMonsterType
    {
        MONSTER_RED,
        MONSTER_BLUE,
        MAX,
    }

    //private-fields
	protected SkinnedMeshRenderer m_SkinnedMeshRenderer;
    /// <summary>
    /// Holds every per-run value that Save writes through JellyPrefs and that Load swaps in as a
    /// whole object.
    /// </summary>
    protected PrivateData m_PrivateData = new PrivateData();

    //public-fields
    public float _MinSpeed;
    public EMonsterType MonsterType;
    public int _SpriteId;
    public int _SpiteSlowId;
    public Vector3 _DrawOffset;
    /// <summary>
    /// Divided by 100 in Awake, then advanced each tick as speed times deltaTime over the path's
    /// MaxDistance.
    /// </summary>
    public float splineSpeed = 0.01f; // m/s
    public float Armor = 10f; //wytrzymalosc
	public float TimeScaleMonsterHit = 1f; //czas skalowania sie monstra, przy trafieniu -> czas min znajdowania sie w tym stanie
	public float MinScale = 0.5f; //minimalna skala wz glem skali bazowej, przy ktorej monstro obumiera
	public float AnimSpeed = -1f;
    public SoundManager.ESoundID SfxDie;
    public SoundManager.ESoundID SfxHit;
    public FxManager.EFxId _FxDie;
	/// <summary>
	/// Unscaled radius; the Radius property multiplies it by the current scale.
	/// </summary>
	public float m_fRadius = 1f;
	public MonsterHealthbar _GOHealthBar;
	public MeshFilter _COSlowMeshFilter;
    public GameObject _GOSlowCloud;
	public int _NumFrames = 1;
	public float _TimeBtwFrames = 1f;
	public GameObject _GOMonster;
    public Vector3 _SpeedJumpIntoHole = new Vector3(0f, 0f, -0.5f);
    public Vector3 _DrawBarOffset = new Vector3(0f, 0f, 0.21f);
    public Vector2 _BarSize = new Vector2(0.3f, 0.043f);

	protected ScaleObjFromZero m_COScaleFromZero;
    protected GameObject m_GOPowerUp;
    /// <summary>
    /// Timed speed multipliers from bullets. They multiply together, and each drops out when its
    /// own time runs out.
    /// </summary>
    protected List<CObjSlowData> m_vSlowData = new List<CObjSlowData>();
	protected CMonsterFlyData m_MonsterFlyData = new CMonsterFlyData();
    /// <summary>
    /// Slow from standing in a cloud. A later cloud overwrites it rather than stacking, and a time
    /// of 0 or less means it is inactive.
    /// </summary>
    protected CObjSlowData m_SpeedModifier = new CObjSlowData(1f, 0f);
	protected Transform m_COTransform;
    protected RNS m_COSpline;
    protected GameObject m_GOSpline;
	/// <summary>
	/// Gems being carried; TakeGem lets in at most one, while Load restores as many as were saved.
	/// </summary>
	protected List<GemTaken> m_vGemsTaken = new List<GemTaken>();
	protected Wave m_COParentWave;
	protected Vector3 m_vDrawOffsetSlow = new Vector3(0f, 0.01f, 0f);
	/// <summary>
	/// False until Start runs. Before then MyLogicUpdate returns at once and doesn't touch the
	/// transform; ResetData clears it and Start sets it again.
	/// </summary>
	protected bool m_bCanUpdate = false;
	protected int m_nFrames = 0;
	protected MeshFilter m_COMeshFilter;
	protected Transform m_COMonsterTransform;
	protected int m_nFrameHealth = 74; //wyswietlanie paska zycia przez okreslona ilosc klatek

    protected Vector3 m_vOffsetForFX = new Vector3(0f,0.001f,0f);

	/// <summary>
	/// Vertex colors for the four-vertex slow mesh, whose alpha SetSlowBlend sets.
	/// </summary>
	protected Color[] m_vSlowColor = new Color[4];

	/// <summary>
	/// The two mesh instances made by reading MeshFilter.mesh in Start, kept so OnDestroy can
	/// destroy them.
	/// </summary>
	protected Mesh[] m_Meshes;

	//public properties
    public virtual SoundManager.ESoundID sfxHit { get { return SfxHit; } }

    /// <summary>
    /// Collision radius follows the current scale: m_fRadius 1 at scale 0.6 gives 0.6. The setter
    /// stores the unscaled value.
    /// </summary>
    public virtual float Radius
    {
        get { return m_fRadius * m_PrivateData.m_fScale; }
        set { m_fRadius = value; }
    }

    public RNS Spline
    {
        get
        {
            return m_COSpline;
        }
        // Switching path restarts at its start and records the object's name, which Load passes to
        // GameObject.Find to get the path back. SetPath without the flag puts the old position
        // back afterwards.
        set
        {
            m_COSpline = value;
            m_GOSpline = m_COSpline.gameObject;
            m_PrivateData.m_strPathName = m_GOSpline.name;
            m_PrivateData.m_fSplinePos = 0f;
        }
    }

    /// <summary>
    /// Writes the scale to the sprite model only when there is no skinned mesh, and resizes the
    /// slow cloud with it while the cloud is shown. The getter returns the stored value, not the
    /// transform's.
    /// </summary>
    private float MonsterScale
    {
        set
        {
			if (!m_SkinnedMeshRenderer)
			{
				m_COMonsterTransform.localScale = new Vector3(value, value, value);
				if (_GOSlowCloud.active)
				{
					_GOSlowCloud.transform.localScale = m_COMonsterTransform.localScale;
				}
			}
        }

		get
		{
			return m_PrivateData.m_fScale;
		}
    }

    /// <summary>
    /// Reads add _DrawOffset but writes store the raw value, so setting p and reading it back gives
    /// p plus the offset.
    /// </summary>
    public Vector3 Position
    {
        get
        {
			return m_PrivateData.m_vPosition  + _DrawOffset;
        }
        set
        {
            m_PrivateData.m_vPosition = value;
        }
    }
    
    public bool IsBoss
    {
        get { return m_PrivateData.m_bIsBoss; }
        set { m_PrivateData.m_bIsBoss = value; }
    }

	public string ParentName
	{
		set
		{
			m_PrivateData.m_strParentName = value;
		}

		get
		{
			return m_PrivateData.m_strParentName;
		}
	}
    
    public Wave ParentWave
    {
        get
        {
            return m_COParentWave;
        }
        set
        {
            m_COParentWave = value;
            // Also stores the wave's object name as ParentName, replacing any name set directly.
            m_PrivateData.m_strParentName = value.gameObject.name;
        }
    }

	public Vector3 DrawPos
	{
		get
		{
			return m_PrivateData.m_vDrawPos;
		}
	}

    public GameObject GOPowerUp
    {
        get { return m_GOPowerUp; }
        set { m_GOPowerUp = value; }
    }
    
    public float DestArmor
    {
		get
		{
			return m_PrivateData.m_fDestArmor;
		}
		
		set
		{
			m_PrivateData.m_fDestArmor = value;
		}
    }
    
    public float SplinePos
    {
		get
		{
			return m_PrivateData.m_fSplinePos;		
		}    
    }
    
    public float MonsterDestroyMoney
    {
        get { return m_PrivateData.m_fMonsterDestroyMoney; }
        set { m_PrivateData.m_fMonsterDestroyMoney = value; }
    }
    
	/// <summary>
	/// Multiplies base Armor and refills current and target armor to the new maximum: Armor 10 with
	/// 1.5 gives 15 at full health.
	/// </summary>
	public float ExtraArmor
    {
		set
		{
			Armor *= value;
			m_PrivateData.m_fCurrentArmor = Armor;
			DestArmor = m_PrivateData.m_fCurrentArmor;
		}
    }

	public int WaveID
	{
		get
		{
			return m_PrivateData.m_nWaveID;
		}
		set
		{
			m_PrivateData.m_nWaveID = value;
		}
	}

	public int NumHoldingGems
	{
		get
		{
			return m_vGemsTaken.Count;
		}
	}
	public bool HasGems
	{
		get
		{
			return m_vGemsTaken.Count > 0;
		}
	}
	public bool HasPassedPool
	{
		get
		{
			return m_PrivateData.m_bPassedHealthPool;
		}
		set
		{
			m_PrivateData.m_bPassedHealthPool = value;
		}
	}
	public ScaleObjFromZero COScaleFromZero
	{
		get
		{
			return m_COScaleFromZero;
		}
	}

	#region LIFE

	public virtual void Awake()
	{
		// Opaque white for all four slow-mesh vertex colors; SetSlowBlend later changes only their
		// alpha.
		for (int i = 0; i < m_vSlowColor.Length; i++)
		{
			m_vSlowColor[i] = Color.white;
		}

        m_COTransform = transform;
        m_COScaleFromZero = gameObject.GetComponent<ScaleObjFromZero>();
        // With a scale-in component the sprite's base scale comes from it; otherwise it keeps the
        // PrivateData value.
        if (m_COScaleFromZero)
        {
            m_PrivateData.m_fBasicScale = m_COScaleFromZero.BasicSpriteScale;
        }

        m_PrivateData.m_fCurrentArmor = Armor;
        m_PrivateData.m_fDestArmor = m_PrivateData.m_fCurrentArmor;
        m_PrivateData.m_vBasicScale = m_COTransform.localScale;

        // Launch speed that reaches m_fMaxJump under gravity 9.81: with the default 0.6 that is
        // sqrt(11.772), about 3.43.
        m_PrivateData.m_fV0 = Mathf.Sqrt(2f * 9.81f * m_PrivateData.m_fMaxJump);
        m_PrivateData.m_fJumpV = m_PrivateData.m_fV0;

        // Inspector speeds are divided by 100 here. ResetData copies both from the template
        // monster before calling Awake again, so a recycled monster is divided once too.
        splineSpeed /= 100f;
        _MinSpeed /= 100f;

        // Awake runs again from ResetData, so GameStatus gets this event once for every spawn,
        // reuse or load, not once per object.
        GameStatus.instance.EvCreateMonster(this);

		m_PrivateData.m_vPosition = m_COTransform.position;
		// Adds to the current value, so ResetData puts the default back before it calls Awake
		// again.
		m_vDrawOffsetSlow += _DrawOffset;


		// Monsters without a skinned mesh are drawn as sprites on _GOMonster, and the rest of the
		// class branches on this field.
		m_SkinnedMeshRenderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		if (!m_SkinnedMeshRenderer)
		{
			m_COMonsterTransform = _GOMonster.transform;
			m_COMeshFilter = _GOMonster.GetComponent<MeshFilter>();
		}
	}

	public virtual void Start()
	{
        // Movement reads positions from the path and divides by its MaxDistance, so a path must be
        // set through Spline or SetPath before the first update.
        if (!m_COSpline)
        {
            Debug.LogError("Monster doesn't have m_GOSpline");
        }

		m_bCanUpdate = true;

		if (!m_SkinnedMeshRenderer)
		{
			InitUV(_SpriteId);

			m_Meshes = new Mesh[2];
			// Reading .mesh gives each renderer its own mesh copy, so UV and color changes affect
			// only this monster; OnDestroy frees both copies.
			m_Meshes[0] = m_COMeshFilter.mesh;
			m_Meshes[1] = _COSlowMeshFilter.mesh;

			_GOSlowCloud.active = false;
		}
	}
	
    /// <summary>
    /// Steps the monster once per logic tick. The state picks the update, then m_vDrawPos, which is
    /// the path position or, while flying, the arc point in m_vTmpVec, is written to the transform.
    /// </summary>
    public virtual void MyLogicUpdate()
    {
        if(!m_bCanUpdate )
        {
            return;
        }

		m_nFrames++;
        // In a paused stage no state runs, but the transform is still set from the last draw
        // position.
        if (Level.instance.StageState != Level.EGameState.PAUSE)
        {
            switch (m_PrivateData.m_eMonsterState)
            {
                case EMonsterState.ENTERING:
                    if (Level.instance.StageState == Level.EGameState.MODE_NORMAL)
                    {
                        UpdateEntering(LogicManager.deltaTime);
                    }
                    m_PrivateData.m_vDrawPos = m_PrivateData.m_vPosition;
                    break;

                case EMonsterState.MOVING:
                    if (Level.instance.StageState == Level.EGameState.MODE_NORMAL)
                    {
                        UpdateMoving();
                    }
                    m_PrivateData.m_vDrawPos = m_PrivateData.m_vPosition;
                    break;

                case EMonsterState.FLYING:
                    if (Level.instance.StageState == Level.EGameState.MODE_NORMAL)
                    {
                        UpdateFlying();
                    }
                    m_PrivateData.m_vDrawPos = m_PrivateData.m_vTmpVec;
                    break;

                case EMonsterState.HIT_BY_TORNADO:
                    if (Level.instance.StageState == Level.EGameState.MODE_NORMAL)
                    {
                        UpdateFlying();
                        m_PrivateData.m_fRotate += m_PrivateData.m_fHitTornadoSpinSpeed * LogicManager.deltaTime;
                        m_COTransform.rotation = Quaternion.Euler(0f, m_PrivateData.m_fRotate, 0f);
                        // At landing UpdateFlying has already zeroed the fly time and switched the
                        // state to FLYING_END_GAME, so a thrown monster dies on the tick it lands.
                        if (m_MonsterFlyData.m_fFlyTime <= 0f)
                        {
                            DestArmor = 0f;
                            EvKilled();
                        }
                    }
                    m_PrivateData.m_vDrawPos = m_PrivateData.m_vTmpVec;
                    break;

				// The draw position isn't updated here and no movement or armor easing runs, so
				// the monster holds its last spot until the stun ends.
				case EMonsterState.HIT_BY_TESLA:
					UpdateHitByTesla();
					break;
                case EMonsterState.END_GAME:
                    UpdateEndGame();
                    m_PrivateData.m_vDrawPos = m_PrivateData.m_vPosition;
                    break;

                case EMonsterState.FLYING_END_GAME:
                    UpdateFlying();
                    m_PrivateData.m_vDrawPos = m_PrivateData.m_vTmpVec;
                    break;
                case EMonsterState.PAUSE:

                    m_PrivateData.m_vDrawPos = m_PrivateData.m_vPosition;
                    break;
                case EMonsterState.TAKING_GEM:
                    if (Level.instance.StageState == Level.EGameState.MODE_NORMAL)
                    {
                        UpdateTakingGems();
                    }
                    m_PrivateData.m_vDrawPos = m_PrivateData.m_vPosition;
                    break;

                case EMonsterState.LEAVING_STAGE:
                    UpdateLeavingStage();
                    m_PrivateData.m_vDrawPos = m_PrivateData.m_vPosition;
                    break;

				case EMonsterState.ANIM_DIE:
					UpdateAnimDie();
					break;
            }
        }
		m_COTransform.position = m_PrivateData.m_vDrawPos;
	} 
    #endregion

	#region Update
	/// <summary>
	/// Sets the same alpha on all four slow-mesh colors; Unity accepts the array only if its length
	/// matches the mesh's vertex count.
	/// </summary>
	protected void SetSlowBlend(float fBlend)
	{
		for (int i = 0; i < m_vSlowColor.Length; i++)
		{
			m_vSlowColor[i].a = fBlend;
		}
		_COSlowMeshFilter.mesh.colors = m_vSlowColor;
	}
	/// <summary>
	/// Moves in a straight line at constant speed toward the landing point while m_vTmpVec adds a
	/// sine arc on z that is zero at both ends and m_fMaxZ halfway. With a 1 s flight and 0.5 s
	/// left, the offset is the full m_fMaxZ.
	/// </summary>
	protected void UpdateFlying()
	{
		if(m_PrivateData.m_bVisible)
		{
			m_MonsterFlyData.m_fFlyTime -= LogicManager.deltaTime;
			if (m_MonsterFlyData.m_fFlyTime > 0f)
			{
				m_PrivateData.m_vPosition += m_MonsterFlyData.m_vDir * m_MonsterFlyData.m_fSpeed * LogicManager.deltaTime;
				m_PrivateData.m_vTmpVec = Vector3.zero;
				m_PrivateData.m_vTmpVec.z = m_MonsterFlyData.m_fMaxZ * Mathf.Sin(Mathf.PI * (1f - m_MonsterFlyData.m_fFlyTime / m_MonsterFlyData.m_fInitFlyTime));
				m_PrivateData.m_vTmpVec = m_PrivateData.m_vPosition + m_PrivateData.m_vTmpVec;
                HelperClass.instance.CalcPosY(ref m_PrivateData.m_vTmpVec);
				if (m_SkinnedMeshRenderer)
				{
					// The skinned model's parent is moved to the arc point directly, and at
					// landing it is reset to the local origin.
					m_SkinnedMeshRenderer.transform.parent.gameObject.transform.position = m_PrivateData.m_vTmpVec;
				}
			}
			else
			{
				m_MonsterFlyData.m_fFlyTime = 0f;
				m_PrivateData.m_vTmpVec = m_MonsterFlyData.m_vDestPos;
                HelperClass.instance.CalcPosY(ref m_PrivateData.m_vTmpVec);
				if (m_SkinnedMeshRenderer)
				{
					m_SkinnedMeshRenderer.transform.parent.gameObject.transform.localPosition = Vector3.zero;
				}
				m_PrivateData.m_vPosition = m_PrivateData.m_vTmpVec;
				// A normal throw returns to walking. A tornado or end-game flight ends in
				// FLYING_END_GAME, which keeps landing in this branch and so stays at the landing
				// point.
				if (m_PrivateData.m_eMonsterState == EMonsterState.FLYING)
				{
					m_PrivateData.m_eMonsterState = EMonsterState.MOVING;
				}
				else
				{
					m_PrivateData.m_eMonsterState = EMonsterState.FLYING_END_GAME;
				}
			}
		}
	}
	/// <summary>
	/// Advances a walking monster: sets scale from the scale-in component or from eased armor,
	/// moves along the path at the slowed speed, and handles the path's end.
	/// </summary>
	protected void UpdateMoving()
	{
		if(m_PrivateData.m_bVisible && !m_PrivateData.m_bIsKilled)
		{
			UpdateAnimFrame();
            // While scale-in runs it owns the scale, and damage easing waits. Once it disables
            // itself it is destroyed, which takes effect at the end of the frame.
            if (m_COScaleFromZero)
            {
                if(m_COScaleFromZero.enabled)
                {
                    m_PrivateData.m_fScale = m_COScaleFromZero.Scale;
                    MonsterScale = m_PrivateData.m_fScale;
                }

				else
				{
					Destroy(m_COScaleFromZero);
				}
            }
            else
            {
                // Eases current armor toward the target at m_fDeltaScaleMonsterHit per second from
                // either side. Armor 10 hit for 4 with TimeScaleMonsterHit 1 gives a rate of 4, so
                // current goes from 10 to 6 in 1 s and the scale to 0.6 of base.
                if(m_PrivateData.m_fCurrentArmor != m_PrivateData.m_fDestArmor)
                {
                    m_PrivateData.m_fCurrentArmor -= m_PrivateData.m_fDeltaScaleMonsterHit * LogicManager.deltaTime;
                    if (((m_PrivateData.m_fDeltaScaleMonsterHit >= 0f) && (m_PrivateData.m_fCurrentArmor <= m_PrivateData.m_fDestArmor)) || ((m_PrivateData.m_fDeltaScaleMonsterHit < 0f) && (m_PrivateData.m_fCurrentArmor >= m_PrivateData.m_fDestArmor)) )
                    {
                        m_PrivateData.m_fCurrentArmor = m_PrivateData.m_fDestArmor;
                        if(m_PrivateData.m_fCurrentArmor == 0f)
                        {
                            // Death is triggered here, when the eased armor lands on 0, not at the
                            // hit itself.
                            EvKilled();
                        }
                    }
                    m_PrivateData.m_fScale = m_PrivateData.m_fBasicScale * (m_PrivateData.m_fCurrentArmor / Armor);
                    // The floor is an absolute scale, not one relative to the base scale.
                    if (m_PrivateData.m_fScale < MinScale) 
                    {
                        m_PrivateData.m_fScale = MinScale;
                    }
                    MonsterScale = m_PrivateData.m_fScale;
                }
            }
			
            if((m_vSlowData.Count == 0) && (m_SpeedModifier.m_fSlowTime <= 0f))
            {
                m_PrivateData.m_fSplinePos += (splineSpeed * LogicManager.deltaTime) / m_COSpline.MaxDistance;
            }
            else
            {
                // Worked case: splineSpeed 0.02 after Awake, cloud slow 0.5 and one bullet slow
                // 0.8 give 0.008. With _MinSpeed 0.01 that is raised to 0.01, then divided by
                // MaxDistance to become a step in 0..1.
                float fSlow = 1f;
                if (m_SpeedModifier.m_fSlowTime > 0f)
                {
                    m_SpeedModifier.m_fSlowTime -= LogicManager.deltaTime;
                    fSlow = m_SpeedModifier.m_fSlow;
                }
                if(m_vSlowData.Count > 0)
                {
                    // Walks backwards so RemoveAt doesn't shift entries that are still to be
                    // visited.
                    for (int n = m_vSlowData.Count - 1; n >= 0; n--) 
                    {
                        m_vSlowData[n].m_fSlowTime -= LogicManager.deltaTime;
                        if (m_vSlowData[n].m_fSlowTime > 0f)
                        {
                            fSlow *= m_vSlowData[n].m_fSlow;
                        } 
                        else 
                        {
                            m_vSlowData.RemoveAt(n);
                        }
                    }
                }
                float fFullSpped = (splineSpeed * fSlow);
                if (fFullSpped < _MinSpeed)
                {
                    fFullSpped = _MinSpeed;
                } 
                m_PrivateData.m_fSplinePos += (LogicManager.deltaTime * fFullSpped) / m_COSpline.MaxDistance;
            }

			// At the end, GoToRandPath on the path object may move the monster onward. Only when
			// SplinePos is still 1 after that callback does the monster report the end and start
			// leaving; the Spline setter zeroes it, so a switch made through it skips that.
			if(m_PrivateData.m_fSplinePos >= 1f)
			{
				m_PrivateData.m_fSplinePos = 1f;
                GoToRandPath randPath = m_GOSpline.GetComponent<GoToRandPath>();
                if(randPath)
                {
                    randPath.onMonsterReachEndPath(this);
                }
				if(m_PrivateData.m_fSplinePos == 1f)
				{
					EvMonsterReachEndPath();
					m_PrivateData.m_vTmpVec = m_COSpline.GetPosition(m_PrivateData.m_fSplinePos);
                    HelperClass.instance.CalcPosY(ref m_PrivateData.m_vTmpVec);
					m_PrivateData.m_vPosition = m_PrivateData.m_vTmpVec;
				}
			}
			else
			{
				m_PrivateData.m_vTmpVec = m_COSpline.GetPosition(m_PrivateData.m_fSplinePos);
                HelperClass.instance.CalcPosY(ref m_PrivateData.m_vTmpVec);
				m_PrivateData.m_vPosition = m_PrivateData.m_vTmpVec;
			}
		}
	}
	/// <summary>
	/// Cycles frames 0 to _NumFrames-1 every _TimeBtwFrames: with 3 frames it shows 0, 1, 2, 0. The
	/// timer resets to 0, so any time past the interval is dropped.
	/// </summary>
	protected void UpdateAnimFrame()
	{
        if ((_NumFrames > 1) && (m_PrivateData.m_eMonsterState != EMonsterState.HIT_BY_TESLA))
		{
			m_PrivateData.m_fAnimTimer += LogicManager.deltaTime;
			if (m_PrivateData.m_fAnimTimer >= _TimeBtwFrames)
			{
				m_PrivateData.m_fAnimTimer = 0f;
				m_PrivateData.m_nCurrentFrame ++;
				if (m_PrivateData.m_nCurrentFrame >= _NumFrames)
				{
					m_PrivateData.m_nCurrentFrame = 0;
				}
				InitUV (_SpriteId + m_PrivateData.m_nCurrentFrame);
			}
		}
	}
	/// <summary>
	/// Does the same scaling and path advance as UpdateMoving, plus a blend from the spawn point
	/// onto the path over m_fTimeToEnter seconds.
	/// </summary>
	public void UpdateEntering(float deltaTime)
	{
		if(m_PrivateData.m_bVisible && !m_PrivateData.m_bIsKilled)
		{
			UpdateAnimFrame();
			
            if (m_COScaleFromZero)
            {
                m_PrivateData.m_fScale = m_COScaleFromZero.Scale;
                MonsterScale = m_PrivateData.m_fScale;
                if(!m_COScaleFromZero.enabled)
                {
                    Destroy(m_COScaleFromZero);
                }
            }
            else
            {
                // Only the <= test is made here, so a rise toward a higher target, as after
                // RestoreHealth, snaps to it on the first tick.
                if (m_PrivateData.m_fCurrentArmor != m_PrivateData.m_fDestArmor)
                {
                    m_PrivateData.m_fCurrentArmor -= m_PrivateData.m_fDeltaScaleMonsterHit * deltaTime;
                    if (m_PrivateData.m_fCurrentArmor <= m_PrivateData.m_fDestArmor)
                    {
                        m_PrivateData.m_fCurrentArmor = m_PrivateData.m_fDestArmor;
                        if (m_PrivateData.m_fCurrentArmor == 0f)
                        {
                            EvKilled();
                        }
                    }
                    m_PrivateData.m_fScale = m_PrivateData.m_fBasicScale * (m_PrivateData.m_fCurrentArmor / Armor);
                    if (m_PrivateData.m_fScale < MinScale)
                    {
                        m_PrivateData.m_fScale = MinScale;
                    }
                    MonsterScale = m_PrivateData.m_fScale;
                }
            }
            if ((m_vSlowData.Count == 0) && (m_SpeedModifier.m_fSlowTime <= 0f))
            {
                m_PrivateData.m_fSplinePos += (splineSpeed * LogicManager.deltaTime) / m_COSpline.MaxDistance;
            }
            else
            {
                float fSlow = 1f;
                if (m_SpeedModifier.m_fSlowTime > 0f)
                {
                    m_SpeedModifier.m_fSlowTime -= LogicManager.deltaTime;
                    fSlow = m_SpeedModifier.m_fSlow;
                }
                if (m_vSlowData.Count > 0)
                {
                    for (int n = m_vSlowData.Count - 1; n >= 0; n--)
                    {
                        m_vSlowData[n].m_fSlowTime -= LogicManager.deltaTime;
                        if (m_vSlowData[n].m_fSlowTime > 0f)
                        {
                            fSlow *= m_vSlowData[n].m_fSlow;
                        }
                        else
                        {
                            m_vSlowData.RemoveAt(n);
                        }
                    }
                }
                float fFullSpped = (splineSpeed * fSlow);
                if (fFullSpped < _MinSpeed)
                {
                    fFullSpped = _MinSpeed;
                }
                m_PrivateData.m_fSplinePos += (LogicManager.deltaTime * fFullSpped) / m_COSpline.MaxDistance;
            }
			
			// Each tick adds m_vForce, then closes a growing share of the gap to the path point, 1
			// - timer/m_fTimeToEnter: with 8 s and 6 s left it closes 25%.
			m_PrivateData.m_fTimer -= deltaTime;
			if( m_PrivateData.m_fTimer > 0f)
			{
				m_PrivateData.m_vPosition += m_PrivateData.m_vForce;
				m_PrivateData.m_vTmpVec = (m_COSpline.GetPosition(m_PrivateData.m_fSplinePos) - m_PrivateData.m_vPosition);
				float fMag = m_PrivateData.m_vTmpVec.magnitude;
				m_PrivateData.m_vTmpVec.Normalize();
				m_PrivateData.m_vTmpVec *= (fMag * (1f - m_PrivateData.m_fTimer / m_PrivateData.m_fTimeToEnter) );
				m_PrivateData.m_vPosition += m_PrivateData.m_vTmpVec;
                HelperClass.instance.CalcPosY(ref m_PrivateData.m_vPosition);
			}
			else
			{
				// Entry done: snap onto the path, switch to walking, drop scale-in and set the
				// scale from armor.
				m_PrivateData.m_vTmpVec = m_COSpline.GetPosition(m_PrivateData.m_fSplinePos);
                HelperClass.instance.CalcPosY(ref m_PrivateData.m_vTmpVec);
				m_PrivateData.m_vPosition = m_PrivateData.m_vTmpVec;
				m_PrivateData.m_eMonsterState = EMonsterState.MOVING;

                if (m_COScaleFromZero)
				{
					Destroy (m_COScaleFromZero);
				}

                m_PrivateData.m_fScale = m_PrivateData.m_fBasicScale * (m_PrivateData.m_fCurrentArmor / Armor);
                if (m_PrivateData.m_fScale < MinScale)
                {
                    m_PrivateData.m_fScale = MinScale;
                }
                MonsterScale = m_PrivateData.m_fScale;
            }

		}
	}
	/// <summary>
	/// Hops in place from m_vEndGameJumpStartPos along z under gravity 9.81. It rises until the
	/// velocity reaches 0 and is snapped to start plus m_fMaxJump, then falls until the velocity is
	/// back at m_fV0 and is snapped to the start; the snaps remove drift from the per-step
	/// integration.
	/// </summary>
	protected void UpdateEndGame()
	{
		if(m_PrivateData.m_fWaitToJump > 0f)
		{
			m_PrivateData.m_fWaitToJump -= LogicManager.deltaTime;
		}
		else
		{
			m_PrivateData.m_vTmpVec = m_PrivateData.m_vPosition;
			if(m_PrivateData.m_bJumpUp)
			{
				m_PrivateData.m_vTmpVec.z += m_PrivateData.m_fJumpV * LogicManager.deltaTime - 9.81f * LogicManager.deltaTime * LogicManager.deltaTime * 0.5f;
				m_PrivateData.m_fJumpV -= 9.81f * LogicManager.deltaTime;
				if(m_PrivateData.m_fJumpV <= 0f)
				{
					m_PrivateData.m_vTmpVec = m_PrivateData.m_vEndGameJumpStartPos;
					m_PrivateData.m_vTmpVec.z += m_PrivateData.m_fMaxJump;
					m_PrivateData.m_fJumpV = 0f;
					m_PrivateData.m_bJumpUp = !m_PrivateData.m_bJumpUp;
				}
			}
			else
			{
				m_PrivateData.m_vTmpVec.z -= (m_PrivateData.m_fJumpV * LogicManager.deltaTime + 9.81f * LogicManager.deltaTime * LogicManager.deltaTime * 0.5f);
				m_PrivateData.m_fJumpV += 9.81f * LogicManager.deltaTime;
				if(m_PrivateData.m_fJumpV >= m_PrivateData.m_fV0)
				{
					m_PrivateData.m_vTmpVec = m_PrivateData.m_vEndGameJumpStartPos;
					m_PrivateData.m_fJumpV = m_PrivateData.m_fV0;
					m_PrivateData.m_bJumpUp = !m_PrivateData.m_bJumpUp;
					// Each landing waits a random 0..1 s before the next hop.
					m_PrivateData.m_fWaitToJump = Random.value;
				}
			}
			m_PrivateData.m_vPosition = m_PrivateData.m_vTmpVec;
		}
	}

	public virtual void UpdateTakingGems()
	{

	}

	protected virtual void UpdateAnimDie()
	{

	}
    
    /// <summary>
    /// Sinks along _SpeedJumpIntoHole and shrinks to zero over _TIME_LEAVE_STAGE, then hands the
    /// monster to MonsterManager. With 0.25 s left the blend is 0.5.
    /// </summary>
    public void UpdateLeavingStage()
    {
        m_PrivateData.m_fTimer -= LogicManager.deltaTime;
        if(m_PrivateData.m_fTimer > 0f)
        {
		    // The step uses deltaTime divided by Time.timeScale: at timeScale 2, a deltaTime of
		    // 0.04 moves as 0.02.
		    m_PrivateData.m_vPosition += _SpeedJumpIntoHole * (LogicManager.deltaTime / Time.timeScale);
            float fBlend = m_PrivateData.m_fTimer / _TIME_LEAVE_STAGE;
            m_PrivateData.m_fScale = m_PrivateData.m_fBasicScale * fBlend;
			MonsterScale = m_PrivateData.m_fScale;

            // Only the first carried gem shrinks with the monster, and not for a boss.
            if((!IsBoss) && (m_vGemsTaken.Count > 0))
            {
				m_vGemsTaken[0].m_COGemTaken.Scale = fBlend * m_vGemsTaken[0].m_COGemTaken.BasicScale;
            }
        }
        else
        {
            DestroyAndRemoveFromManager();
        }
    }

	/// <summary>
	/// Counts down the stun and restores the state that was active before the first of the chained
	/// hits.
	/// </summary>
	protected void UpdateHitByTesla()
	{
		m_PrivateData.m_fTeslaHitTimer -= LogicManager.deltaTime;

		if(m_PrivateData.m_fTeslaHitTimer <= 0f)
		{
			m_PrivateData.m_eMonsterState = m_PrivateData.m_eMonsterPrevState;
		}
	}
	#endregion

	/// <summary>
	/// Sets the target back to full with a negative rate, so armor climbs: current 4 of 10 with
	/// TimeScaleMonsterHit 1 gives -6, rising 6 per second in UpdateMoving.
	/// </summary>
	public virtual void RestoreHealth()
	{
        DestArmor = Armor;
        _GOHealthBar.gameObject.active = false;
		m_PrivateData.m_fDeltaScaleMonsterHit = (m_PrivateData.m_fCurrentArmor - m_PrivateData.m_fDestArmor) / TimeScaleMonsterHit;
	}

	#region public

	/// <summary>
	/// Unlike Awake, searches children for both components, then clears m_bInitStart.
	/// </summary>
	public void InitStart()
	{
		m_SkinnedMeshRenderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		m_COScaleFromZero = gameObject.GetComponentInChildren<ScaleObjFromZero>();
		if(m_COScaleFromZero)
		{
            m_PrivateData.m_fBasicScale = m_COScaleFromZero.BasicSpriteScale;
		}
		m_PrivateData.m_bInitStart = false;
	}

	/// <summary>
	/// Starts entry by rotating m_vForce about y by vData.x degrees and scaling it by vData.y, so
	/// (1,0,0) with (90, 0.05) becomes (0,0,-0.05) per tick. It works on the current m_vForce,
	/// which ResetData sets back to (1,0,0).
	/// </summary>
	public void InitEnterData(Vector2 vData)
	{
		m_PrivateData.m_eMonsterState = EMonsterState.ENTERING;
		m_PrivateData.m_eMonsterPrevState = EMonsterState.ENTERING;
		m_PrivateData.m_fTimer = m_PrivateData.m_fTimeToEnter;
		m_PrivateData.m_vForce = Quaternion.Euler(0f, vData.x, 0f) * m_PrivateData.m_vForce;
		m_PrivateData.m_vForce *= vData.y;
	}

	/// <summary>
	/// Reports to MonsterManager before setting the flag. The flag stops walking and entering and
	/// blocks later hits and gem pickups.
	/// </summary>
	public void DestroyAndRemoveFromManager()
	{
        MonsterManager.instance.EvKillMonster(this);
        m_PrivateData.m_bIsKilled = true;
	}

	/// <summary>
	/// Destroys the carried gem objects after telling each one, unlike DropGems, which hands them
	/// back to their pool.
	/// </summary>
	public void RemoveGems()
	{
        for (int i = m_vGemsTaken.Count - 1; i >= 0; i--)
        {
            m_vGemsTaken[i].m_COGemTaken.EvDestroyed();
            Destroy(m_vGemsTaken[i].m_GOGemTaken);
        }
		m_vGemsTaken.Clear();
	}

    /// <summary>
    /// Marks the monster dead without telling any manager.
    /// </summary>
    public void DestroyMonster()
    {
        m_PrivateData.m_bIsKilled = true;
    }

	/// <summary>
	/// Accepts a gem only while the monster is alive, visible, walking and empty-handed; false
	/// means the gem wasn't taken.
	/// </summary>
	public virtual bool TakeGem(GameObject gem, GemsPool pool)
	{
        if ((!m_PrivateData.m_bIsKilled) && m_PrivateData.m_bVisible && (m_vGemsTaken.Count == 0) && (m_PrivateData.m_eMonsterState == EMonsterState.MOVING))
        {
            m_vGemsTaken.Add(new GemTaken(this, gem, pool));
            return true;
        }
        return false;
	}

    public void SetPath(GameObject goPath, bool bInitPos) 
    {
        Spline = goPath.GetComponent<RNS>();
        // With bInitPos the monster is placed at the new path's start, because the Spline setter
        // has just zeroed the position.
        if (bInitPos)
        {
            m_PrivateData.m_vPosition = m_COSpline.GetPosition(m_PrivateData.m_fSplinePos);
        }
    }

    /// <summary>
    /// Switches path but keeps the 0..1 value, so 0.4 on one path becomes 0.4 on the other, not the
    /// same world point.
    /// </summary>
    public void SetPath(GameObject goPath)
    {
        float fSplinePos = m_PrivateData.m_fSplinePos;
        Spline = goPath.GetComponent<RNS>();
        m_PrivateData.m_fSplinePos = fSplinePos;
    }
    
	public virtual void SetAnimWalkNormalizedTime(float fNormalizedTime)
	{

	}

    /// <summary>
    /// Launches from the end of the current path onto goPath. The launch point is read at 1 before
    /// the switch, and the landing point at fSplinePos plus a random spread, clamped to 0..1. Speed
    /// is distance over fFlyTime, so a 3-unit gap in 1.5 s flies at 2 per second; after landing the
    /// monster walks on from that path value.
    /// </summary>
    public void ShootMonster(GameObject goPath, float fSplinePos, float fSpread, float fMaxZ, float fFlyTime)
    {
        m_PrivateData.m_fSplinePos = 1f;
        m_PrivateData.m_vPosition = m_COSpline.GetPosition(m_PrivateData.m_fSplinePos);
        SetPath(goPath, false);
        m_PrivateData.m_fSplinePos = fSplinePos + Random.Range(-fSpread, fSpread);
        m_PrivateData.m_fSplinePos = Mathf.Clamp(m_PrivateData.m_fSplinePos, 0f, 1f);
        m_MonsterFlyData.m_vDestPos = m_COSpline.GetPosition(m_PrivateData.m_fSplinePos);
        m_MonsterFlyData.m_vDir = m_MonsterFlyData.m_vDestPos - m_PrivateData.m_vPosition;
        m_MonsterFlyData.m_fDistance = m_MonsterFlyData.m_vDir.magnitude;
        m_MonsterFlyData.m_vDir.Normalize();
        m_MonsterFlyData.m_fInitFlyTime = fFlyTime;
        m_MonsterFlyData.m_fFlyTime = m_MonsterFlyData.m_fInitFlyTime;
        m_MonsterFlyData.m_fSpeed = m_MonsterFlyData.m_fDistance / m_MonsterFlyData.m_fInitFlyTime;
        m_MonsterFlyData.m_fMaxZ = fMaxZ;
        m_PrivateData.m_eMonsterState = EMonsterState.FLYING;
    }
	#endregion


	#region Draw
	/// <summary>
	/// Sprite monsters only: shows the slow cloud while any slow is active, sized to the current
	/// scale when it appears, and refreshes the health bar.
	/// </summary>
	public virtual void Draw()
	{
		if (!m_SkinnedMeshRenderer)
		{
			
			if ((m_vSlowData.Count > 0) || (m_SpeedModifier.m_fSlowTime > 0f))
			{
				if (!_GOSlowCloud.active)
				{
					_GOSlowCloud.active = true;
					_GOSlowCloud.transform.localScale = new Vector3(m_PrivateData.m_fScale, m_PrivateData.m_fScale, m_PrivateData.m_fScale);
				}
				m_PrivateData.m_fSlowImgBlend = 1f;
			}
			else
			{
				if (_GOSlowCloud.active)
				{
					_GOSlowCloud.active = false;
				}
			}

			UpdateHealthBarUV();
		}
	}


	/// <summary>
	/// The bar shows only when target armor differs from Armor, is above 0, and Console enables it.
	/// It fills to target over Armor, so 6 of 10 gives 0.6 at once rather than easing with the
	/// scale.
	/// </summary>
	void UpdateHealthBarUV()
	{
        if ((m_PrivateData.m_fDestArmor != Armor) && (m_PrivateData.m_fDestArmor > 0f) && (Console.instance._ShowHelathBar))
        {
            if (!_GOHealthBar.gameObject.active)
            {
                _GOHealthBar.gameObject.active = true;
            }
            _GOHealthBar.SetHealthUV(m_PrivateData.m_fDestArmor / Armor);
        }
        else
        {
            if (_GOHealthBar.gameObject.active)
            {
                _GOHealthBar.gameObject.active = false;
            }
        }
	}

	/// <summary>
	/// Bosses keep their UVs; other monsters get the sprite's UVs on the body and the slow sprite's
	/// UVs on the cloud.
	/// </summary>
	void InitUV(int nSpriteID)
	{
		if(!IsBoss)
		{
			m_COMeshFilter.mesh.uv = SpriteManager.instance.GetUV(nSpriteID);

			_COSlowMeshFilter.mesh.uv = SpriteManager.instance.GetUV(_SpiteSlowId);
		}
	}

	/// <summary>
	/// An invisible monster skips walking, entering and flying, and can't take gems.
	/// </summary>
	private void SetVisible(bool visible)
	{
		m_PrivateData.m_bVisible = visible;
		if (m_SkinnedMeshRenderer) m_SkinnedMeshRenderer.enabled = visible;
	}

	#endregion


	#region Events

	/// <summary>
	/// NONE means no effect. The effect is placed at the draw position, which for a flying monster
	/// is the arc point.
	/// </summary>
	protected virtual void EmitFxDie()
	{
        if (_FxDie != FxManager.EFxId.NONE)
        {
            FxManager.instance.EmitFx(_FxDie, m_PrivateData.m_vDrawPos + m_vOffsetForFX);
        }
    }

	/// <summary>
	/// Each gem's pool is told first, then the gem itself; the list is emptied afterwards.
	/// </summary>
	protected virtual void DropGems()
	{
		GemTaken coGem;
		for (int i = 0; i < m_vGemsTaken.Count; i++)
		{
			coGem = m_vGemsTaken[i];
			coGem.m_COPool.onMonsterDropGem(coGem.m_GOGemTaken, coGem.m_COGemTaken);
			coGem.m_COGemTaken.EvMonsterDrop();
		}
		m_vGemsTaken.Clear();
	}

    /// <summary>
    /// Lowers target armor only, and the scale catches up over TimeScaleMonsterHit seconds. It
    /// returns true only on the hit that takes the target to 0, which is then clamped; later hits
    /// return false because the target is no longer above 0.
    /// </summary>
    public bool Hit(float fPower)
    {
        if (!m_PrivateData.m_bIsKilled && (m_PrivateData.m_fDestArmor > 0f))
        {
            DestArmor -= fPower;
            m_PrivateData.m_fDeltaScaleMonsterHit = (m_PrivateData.m_fCurrentArmor - m_PrivateData.m_fDestArmor) / TimeScaleMonsterHit;
            if (m_PrivateData.m_fDestArmor <= 0f)
            {
				DestArmor = 0f; //przy hit_by_bullet monstro natychmiast jest martwe
                return true;
            }
            return false;
        }
        return false;
    }

	/// <summary>
	/// Stuns as EvHitByLaser does, then applies damage through EvHitByBullet and returns its
	/// result.
	/// </summary>
	public bool EvHitByTesla(float fPower)
	{
		// The previous state is saved only on the first hit of a chain, so a later hit never
		// stores HIT_BY_TESLA as the state to return to.
		if(m_PrivateData.m_eMonsterState != EMonsterState.HIT_BY_TESLA)
		{
			m_PrivateData.m_eMonsterPrevState = m_PrivateData.m_eMonsterState;
			m_PrivateData.m_eMonsterState = EMonsterState.HIT_BY_TESLA;

			// Frame _NumFrames is the sprite just after the walk cycle and shows while the monster
			// is stunned; UpdateAnimFrame skips this state, so that sprite stays.
			m_PrivateData.m_nCurrentFrame = _NumFrames;
			InitUV (_SpriteId + m_PrivateData.m_nCurrentFrame);
		}

		m_PrivateData.m_fTeslaHitTimer = TIME_HIT_BY_TESLA;

		return EvHitByBullet(fPower);
	}

	public void EvHitByLaser()
	{
		if(m_PrivateData.m_eMonsterState != EMonsterState.HIT_BY_TESLA)
		{
			m_PrivateData.m_eMonsterPrevState = m_PrivateData.m_eMonsterState;
			m_PrivateData.m_eMonsterState = EMonsterState.HIT_BY_TESLA;
			
			m_PrivateData.m_nCurrentFrame = _NumFrames;
			InitUV (_SpriteId + m_PrivateData.m_nCurrentFrame);
		}
		
		m_PrivateData.m_fTeslaHitTimer = TIME_HIT_BY_TESLA;
	}

	public bool EvHitByBullet(float fPower)
	{
		return EvHitByBullet(fPower, 0f, 0f);
	}

    /// <summary>
    /// A slow is added only when the hit leaves the monster alive, and slows stack by
    /// multiplication in UpdateMoving.
    /// </summary>
    public bool EvHitByBullet(float fPower, float fSlowTime, float fSlow)
    {
        if (!m_PrivateData.m_bIsKilled && (m_PrivateData.m_fDestArmor > 0f))
        {
            DestArmor -= fPower;
            m_PrivateData.m_fDeltaScaleMonsterHit = (m_PrivateData.m_fCurrentArmor - m_PrivateData.m_fDestArmor) / TimeScaleMonsterHit;
            if (m_PrivateData.m_fDestArmor <= 0f)
            {
                DestArmor = 0f; //przy hit_by_bullet monstro natychmiast jest martwe
                return true;
            }
            if (fSlowTime > 0f)
            {
                m_vSlowData.Add(new CObjSlowData(fSlow, fSlowTime));
            }       
        }
        return false;
    }

    public void EvStayInSlowCloud(float fSlowTime, float fSlowValue)
    {
        m_SpeedModifier.m_fSlow = fSlowValue;
        m_SpeedModifier.m_fSlowTime = fSlowTime;
    }
    
	/// <summary>
	/// Throws a walking or entering non-boss 1.5 units away from vPosition, turned by a random ±45°
	/// about y, over 1 s with an arc of 1.5 and spinning at 800°/s either way; it dies on landing.
	/// Carried gems are dropped first. Returns whether the monster was thrown.
	/// </summary>
	public bool EvHitByTornado(Vector3 vPosition)
	{
		if (!IsBoss)
		{
			if ((m_PrivateData.m_eMonsterState == EMonsterState.MOVING) || (m_PrivateData.m_eMonsterState == EMonsterState.ENTERING))
			{
				DropGems();
				m_MonsterFlyData.m_fMaxZ = 1.5f;
				m_MonsterFlyData.m_fDistance = 1.5f;
				m_MonsterFlyData.m_vDir = m_PrivateData.m_vPosition - vPosition;
				// Zeroing y keeps the throw flat; if the monster stands on vPosition, the
				// direction normalises to zero and it lands in place.
				m_MonsterFlyData.m_vDir.y = 0f;
				m_MonsterFlyData.m_vDir = Quaternion.Euler(0f, Random.Range(-45f, 45f), 0f) * m_MonsterFlyData.m_vDir;
				m_MonsterFlyData.m_vDir.Normalize();
				m_MonsterFlyData.m_vDestPos = m_PrivateData.m_vPosition + m_MonsterFlyData.m_vDir * m_MonsterFlyData.m_fDistance;
				m_MonsterFlyData.m_fInitFlyTime = 1f;
				m_MonsterFlyData.m_fFlyTime = m_MonsterFlyData.m_fInitFlyTime;
				m_MonsterFlyData.m_fSpeed = m_MonsterFlyData.m_fDistance / m_MonsterFlyData.m_fInitFlyTime;
				m_PrivateData.m_eMonsterState = EMonsterState.HIT_BY_TORNADO;
				if (Random.Range(0, 100) >= 50)
				{
					m_PrivateData.m_fHitTornadoSpinSpeed = 800f;
				}
				else
				{
					m_PrivateData.m_fHitTornadoSpinSpeed = -800f;
				}
				return true;
			}
		}
		return false;
	}
    
	/// <summary>
	/// Every state but FLYING, LEAVING_STAGE and HIT_BY_TORNADO switches to hopping on the first
	/// walk frame, while a flying monster only logs a warning. The hop start and a random 0..1 s
	/// wait are recorded in every case.
	/// </summary>
	public virtual void EvEndGame()
	{
		m_PrivateData.m_fWaitToJump = Random.Range(0f, 1f);
        if (m_PrivateData.m_eMonsterState == EMonsterState.FLYING)
        {
            Debug.LogWarning("Musze to uzupelnic, co sie dzieje gdy podczas lotu ");
        }
        else if ((m_PrivateData.m_eMonsterState != EMonsterState.LEAVING_STAGE) && (m_PrivateData.m_eMonsterState != EMonsterState.HIT_BY_TORNADO))
        {
            m_PrivateData.m_eMonsterState = EMonsterState.END_GAME;
			m_PrivateData.m_nCurrentFrame = 0;
			InitUV(_SpriteId + m_PrivateData.m_nCurrentFrame);
        }
		m_PrivateData.m_vEndGameJumpStartPos = m_PrivateData.m_vPosition;
	}

    /// <summary>
    /// Pausing freezes only the scale-in component and leaves the state as it is.
    /// </summary>
    public void EvPauseEnabled()
    {
		if(m_COScaleFromZero)
		{
			m_COScaleFromZero.enabled = false;
		}
		
    }
    
    public void EvPauseDisabled()
    {
        // Resuming restores the previous state only over a PAUSE state; the same field holds the
        // state before a lightning hit or entry, and the pause itself changes no state.
        if (m_PrivateData.m_eMonsterState == EMonsterState.PAUSE)
            m_PrivateData.m_eMonsterState = m_PrivateData.m_eMonsterPrevState;
		if(m_COScaleFromZero)
		{
			m_COScaleFromZero.enabled = true;
		}
    }

    /// <summary>
    /// Notifies GameStatus and the parent wave, then starts the 0.5 s sink handled by
    /// UpdateLeavingStage.
    /// </summary>
    void EvMonsterReachEndPath()
    {
        GameStatus.instance.EvMonsterReachEndPath(this);
        m_COParentWave.EvMonsterReachEndPath(this);
        m_PrivateData.m_eMonsterState = EMonsterState.LEAVING_STAGE;

        m_PrivateData.m_fTimer = _TIME_LEAVE_STAGE;
    }

    /// <summary>
    /// Order of a kill: status, death effect at the draw position, gem drop, wave, sound, then
    /// removal through MonsterManager.
    /// </summary>
    protected virtual void EvKilled()
    {
        GameStatus.instance.EvKillMonster(this);
        EmitFxDie();
        DropGems();
        m_COParentWave.EvMonsterKilled(this);
        SoundManager.instance.PlaySound(SfxDie);
        DestroyAndRemoveFromManager();
    }
	#endregion

    #region save/load

    /// <summary>
    /// Writes PrivateData as one object, then counts and entries for gems and slows, the fly data
    /// and the speed modifier, each under strMonsterName plus a suffix; Load must read the same
    /// keys.
    /// </summary>
    public void Save(string strMonsterName)
    {
        JellyPrefs.SaveObject(strMonsterName, m_PrivateData);
        HelperClass.SaveIntToPrefs(m_vGemsTaken.Count, strMonsterName + "NumGemsTaken");

        for (int i = 0; i < m_vGemsTaken.Count; i++)
        {
            m_vGemsTaken[i].Save(strMonsterName, i);
        }

		JellyPrefs.SaveObject(strMonsterName + "FlyData", m_MonsterFlyData);
        // This value is also inside PrivateData, but Load reads this key after taking PrivateData,
        // so this value wins.
        HelperClass.SaveFloatToPrefs(m_PrivateData.m_fHitTornadoSpinSpeed, strMonsterName + "SpinSpeed");
        SecurePrefs.SetInt(strMonsterName + "SlowNum", m_vSlowData.Count);
        for (int j = 0; j < m_vSlowData.Count; j++)
        {
            SecurePrefs.SetFloat(strMonsterName + "SDSlow" + j, m_vSlowData[j].m_fSlow);
            SecurePrefs.SetFloat(strMonsterName + "SDSlowTime" + j, m_vSlowData[j].m_fSlowTime);
        }

		// Scale-in is saved only while it is still running. Load treats a missing flag as finished
		// and removes the component, so a flag left by an earlier save goes.
		if ((m_COScaleFromZero) && (m_COScaleFromZero.enabled))
		{
            SecurePrefs.SetInt(strMonsterName + "ScaleObj", System.Convert.ToInt32(m_COScaleFromZero.enabled));
            m_COScaleFromZero.Save(strMonsterName);
		}
		else
		{
            SecurePrefs.DeleteKey(strMonsterName + "ScaleObj");
		}

        HelperClass.SaveFloatToPrefs(m_SpeedModifier.m_fSlow, strMonsterName + "SDSpeedModiSlow");
        HelperClass.SaveFloatToPrefs(m_SpeedModifier.m_fSlowTime, strMonsterName + "SDSpeedModiSlowTime");
    }

    /// <summary>
    /// Takes pPrivateData as the new state object, finds the path by its stored name and keeps its
    /// 0..1 position. It then appends gems and slows to the current lists, so it expects them
    /// empty, as after ResetData.
    /// </summary>
    public void Load(string strMonsterName, PrivateData pPrivateData)
    {
        m_PrivateData = pPrivateData;
        SetPath(GameObject.Find(m_PrivateData.m_strPathName));
        m_COTransform.position = m_PrivateData.m_vPosition;

        int nSize = HelperClass.LoadIntFromPrefs(strMonsterName + "NumGemsTaken");
        GemTaken coGemTaken;
        for (int i = 0; i < nSize; i++)
        {
            coGemTaken = new GemTaken();
            coGemTaken.Load(this, strMonsterName, i);
            m_vGemsTaken.Add(coGemTaken);
        }
        m_MonsterFlyData = JellyPrefs.LoadObject(strMonsterName + "FlyData", typeof(CMonsterFlyData)) as CMonsterFlyData;
        HelperClass.LoadFloatFromPrefs(ref m_PrivateData.m_fHitTornadoSpinSpeed, strMonsterName + "SpinSpeed");
        nSize = HelperClass.LoadIntFromPrefs(strMonsterName + "SlowNum");
        float fSlow;
        float fSlowTime;
        for (int i = 0; i < nSize; i++)
        {
            fSlow = HelperClass.LoadFloatFromPrefs(strMonsterName + "SDSlow" + i);
            fSlowTime = HelperClass.LoadFloatFromPrefs(strMonsterName + "SDSlowTime" + i);
            m_vSlowData.Add(new CObjSlowData(fSlow, fSlowTime));
        }
        HelperClass.LoadFloatFromPrefs(ref m_SpeedModifier.m_fSlow, strMonsterName + "SDSpeedModiSlow");
        HelperClass.LoadFloatFromPrefs(ref m_SpeedModifier.m_fSlowTime, strMonsterName + "SDSpeedModiSlowTime");

        if (m_COScaleFromZero)
        {
            bool bEna = false;
            HelperClass.LoadBooleanFrom(ref bEna, strMonsterName + "ScaleObj");
            m_COScaleFromZero.enabled = bEna;
            if (bEna)
            {
                m_COScaleFromZero.Load(strMonsterName);
            }
            else
            {
                Destroy(m_COScaleFromZero);
            }
        }
		// Applies the loaded scale to the sprite model.
		MonsterScale = m_PrivateData.m_fScale;
    }

    /// <summary>
    /// Refits a pooled monster from the template coMonster: copies the tuning fields, resets every
    /// PrivateData field and the lists to their defaults, adds a fresh ScaleObjFromZero copied from
    /// coScaleObj, then reruns Awake and Start. Awake reads the Armor and speeds copied here, so
    /// the copies must come first.
    /// </summary>
    public void ResetData(Monster coMonster, ScaleObjFromZero coScaleObj)
    {
        m_GOPowerUp = null;
        MonsterType = coMonster.MonsterType;
        splineSpeed = coMonster.splineSpeed;
        _MinSpeed = coMonster._MinSpeed;
        Armor = coMonster.Armor;
        TimeScaleMonsterHit = coMonster.TimeScaleMonsterHit;
        MinScale = coMonster.MinScale;
        AnimSpeed = coMonster.AnimSpeed;
        m_fRadius = coMonster.m_fRadius;
        _SpriteId = coMonster._SpriteId;
        _SpiteSlowId = coMonster._SpiteSlowId;
        _NumFrames = coMonster._NumFrames;
        _TimeBtwFrames = coMonster._TimeBtwFrames;
        _DrawOffset = coMonster._DrawOffset;
        _SpeedJumpIntoHole = coMonster._SpeedJumpIntoHole;
        SfxDie = coMonster.SfxDie;
        SfxHit = coMonster.SfxHit;
		_FxDie = coMonster._FxDie;
        _DrawBarOffset = coMonster._DrawBarOffset;
        _BarSize = coMonster._BarSize;

        m_PrivateData.m_bVisible = true;
        m_PrivateData.m_bIsKilled = false;
        m_PrivateData.m_bInitStart = true;
        m_PrivateData.m_bJumpUp = true;
        m_PrivateData.m_bIsBoss = false;
        m_PrivateData.m_bPassedHealthPool = false;
        m_PrivateData.m_nWaveID = 0;
        m_PrivateData.m_nCurrentFrame = 0;
        m_PrivateData.m_fDeltaScaleMonsterHit = 1f;
        m_PrivateData.m_fSplinePos = 0f;
        m_PrivateData.m_fCurrentArmor = 0f;
        m_PrivateData.m_fDestArmor = 0f;
        m_PrivateData.m_fMonsterDestroyMoney = 0f;
        m_PrivateData.m_fMaxJump = 0.6f;
        m_PrivateData.m_fV0 = 0f;
        m_PrivateData.m_fJumpV = 0f;
        m_PrivateData.m_fWaitToJump = 0f;
        m_PrivateData.m_fScale = 1f;
        m_PrivateData.m_fRotate = 0f;
        m_PrivateData.m_fBasicScale = 1f;
        m_PrivateData.m_fTimer = 0f;
        m_PrivateData.m_fAnimTimer = 0f;
        m_PrivateData.m_fTimeToEnter = 8f;
        m_PrivateData.m_fHitTornadoSpinSpeed = 0f;
        m_PrivateData.m_fSlowImgBlend = 0f;
		m_PrivateData.m_fTeslaHitTimer = 0f;
        m_PrivateData.m_strPathName = string.Empty;
        m_PrivateData.m_strParentName = string.Empty;
        m_PrivateData.m_eMonsterState = EMonsterState.MOVING;
        m_PrivateData.m_eMonsterPrevState = EMonsterState.MOVING;
        m_PrivateData.m_vBasicScale = new Vector3();
        m_PrivateData.m_vTmpVec = new Vector3();
        m_PrivateData.m_vEndGameJumpStartPos = new Vector3();
        m_PrivateData.m_vPosition = new Vector3();
        m_PrivateData.m_vDrawPos = new Vector3();
        m_PrivateData.m_vForce = new Vector3(1f, 0f, 0f);


        m_vSlowData.Clear();
        m_MonsterFlyData = new CMonsterFlyData();
        m_SpeedModifier = new CObjSlowData(1f, 0f);
        m_vGemsTaken.Clear();
        m_vDrawOffsetSlow = new Vector3(0f, 0.01f, 0f);
		m_bCanUpdate = false;
		m_nFrames = 0;
		m_nFrameHealth = 74;
		// New array, which Awake fills with white.
		m_vSlowColor = new Color[4];

        _GOMonster.transform.localScale = Vector3.one;

        // Awake then takes the base scale from this component.
        m_COScaleFromZero = gameObject.AddComponent<ScaleObjFromZero>();
        m_COScaleFromZero.ResetData(coScaleObj);
        Awake();
        Start();
    }
    #endregion

	/// <summary>
	/// Draws the sphere at Position, so it includes _DrawOffset, with the same radius the Radius
	/// property gives.
	/// </summary>
	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(Position, m_fRadius * m_PrivateData.m_fScale);
	}

	/// <summary>
	/// Adding a field here means adding its reset to ResetData as well, or a reused monster keeps
	/// the old value.
	/// </summary>
	public class PrivateData
	{
		public bool m_bVisible = true;
		public bool m_bIsKilled = false;
        public bool m_bInitStart = true; //czy byl odpalony ten monster
        public bool m_bJumpUp = true;
        public bool m_bIsBoss = false;
		public bool m_bPassedHealthPool = false;

		public int m_nWaveID = 0;
		public int m_nCurrentFrame = 0;

        public float m_fDeltaScaleMonsterHit = 1f;
        public float m_fSplinePos = 0f;
        public float m_fMaxJump = 0.6f;
        public float m_fCurrentArmor = 0f;
        public float m_fDestArmor = 0f;
        public float m_fMonsterDestroyMoney = 0f;
        /// <summary>
        /// No initializer, so it starts at 0 until Awake computes it from m_fMaxJump.
        /// </summary>
        public float m_fV0;
        public float m_fJumpV = 0f;
        public float m_fWaitToJump = 0f;
        public float m_fScale = 1f;
        public float m_fRotate = 0f;
        public float m_fBasicScale = 1f;
        public float m_fTimer = 0f;
        public float m_fAnimTimer = 0f;
        public float m_fTimeToEnter = 8f;
		public float m_fHitTornadoSpinSpeed = 0f;
		public float m_fSlowImgBlend = 0f;
		public float m_fTeslaHitTimer = 0f;
        
		public string m_strPathName;
		public string m_strParentName;
        public EMonsterState m_eMonsterState = EMonsterState.MOVING;
        public EMonsterState m_eMonsterPrevState = EMonsterState.MOVING;

        public Vector3 m_vBasicScale = new Vector3();
        public Vector3 m_vTmpVec = new Vector3();
        public Vector3 m_vEndGameJumpStartPos = new Vector3();
		public Vector3 m_vPosition = new Vector3();
		public Vector3 m_vDrawPos = new Vector3();
		public Vector3 m_vForce = new Vector3(1f, 0f, 0f);
    }

	/// <summary>
	/// Frees the two mesh copies made in Start; monsters with a skinned mesh never create the
	/// array, so nothing is freed for them.
	/// </summary>
	void OnDestroy()
	{
		if(m_Meshes != null && m_Meshes.Length > 0)
		{
			Destroy(m_Meshes[0]);
			Destroy(m_Meshes[1]);
		}
	}
}
