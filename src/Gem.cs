/*
 * Gems move through a state machine that is stepped by LogicManager's EventLogicUpdate rather than
 * by Unity's Update. Awake caches the transform, base scale and GemLikeCoin, Start subscribes to
 * the event, and OnDestroy unsubscribes. Monsters, the boss, the pool and clicks call the Ev
 * methods, and each of these sets a state and usually a countdown timer that the matching Update
 * method runs down. A FREE gem checks each tick for a monster in range to take it. A click sends a
 * gem either to the closest monster without a gem or back to the pool through FlyToPool.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Stage/Gem")]
public class Gem : MonoBehaviour
{
    /// <summary>
    /// LogicUpdate reads these states each tick. HIDE and DESTROYED do nothing per tick, and a gem
    /// stays in either one until an Ev method or the GemState setter moves it.
    /// </summary>
    public enum EGemState
    {
        IN_THE_POOL = 0,
        TAKEN,
        FREE,
        FLY_TO_POOL,
        FLY_TO_POSITION,
        FLY_SCALE_OUT_TO_POSITION,
        FLY_SCALE_IN_TO_POSITION,
        FLY_TO_MONSTER,
        HIDE,
        DESTROYED,
        FLY_TO_BOSS,
        FLY_LIKE_COIN
    };

    public int SpriteId;

    private GemsPool m_COGemsPool = null;

    private EGemState m_eGemState;
    /// <summary>
    /// Only setting IN_THE_POOL has side effects: it re-enables this component, disables the coin
    /// behaviour and restores the basic scale. Code in this class mostly writes m_eGemState
    /// directly, so these resets happen only when a caller goes through the property.
    /// </summary>
    public EGemState GemState
    {
        get { return m_eGemState; }
        set
        {
            m_eGemState = value;
            if (value == EGemState.IN_THE_POOL)
            {
                print("Gem in the pool");
                this.enabled = true;
                m_COGemLikeCoin.enabled = false;
                m_COTransform.localScale = new Vector3(m_fBasicScale, m_fBasicScale, m_fBasicScale);
            }
        }

    }

    public GemsPool COGemsPool
    {
        get { return m_COGemsPool; }
        set { m_COGemsPool = value; }
    }

    public int PoolIndex
    {
        get { return m_nPoolIndex; }
        set { m_nPoolIndex = value; }
    }

    public Vector3 PoolPos
    {
        get { return m_vPoolPos; }
        set { m_vPoolPos = value; }
    }

    public float TimeFlyToPool = 1.0f;
    private float m_fTimer = 0.0f;
    private Monster m_COParentMonster = null;

    private Vector3 m_vSpeed = new Vector3();

    public float BSRadius = 0.7f;
    private float m_fScale = 1.0f;
    /// <summary>
    /// The setter writes the value to all three axes of localScale. It needs m_COTransform, so
    /// Awake caches the transform before it first uses this setter.
    /// </summary>
    public float Scale
    {
        get { return m_fScale; }
        set
        {
            m_fScale = value;
            m_COTransform.localScale = new Vector3(m_fScale, m_fScale, m_fScale);
        }
    }

    /// <summary>
    /// This is where a carried gem sits relative to its monster's DrawPos: 0.1 up and 0.3 along z.
    /// </summary>
    private Vector3 m_vMonsterOffsetPos = new Vector3(0.0f, 0.1f, 0.3f);
    private Vector3 m_vPoolPos;
    private int m_nPoolIndex;
    private Vector3 m_vFlyDestPos = new Vector3();
    private Vector3 m_vFlyStartPos = new Vector3();

    /// <summary>
    /// Flights to a monster or boss, to a position, and the scale-out all last this long, in
    /// seconds. The timer counts down from this value.
    /// </summary>
    private float m_fTimeFlyFromPool = 0.5f;
    private float m_fTimeScaleIn = 0.4f;

    /// <summary>
    /// This list is reused for each range query to avoid allocating, and it is cleared after every
    /// scan.
    /// </summary>
    private List<MonsterManager.CMonsterDistPair> m_vColliders = new List<MonsterManager.CMonsterDistPair>();

    private Transform m_COTransform;

    private bool m_bDrawEnabled = true;
    private MeshRenderer m_COMeshRenderer;

    private GemLikeCoin m_COGemLikeCoin;

    public bool IsDestroyed { get { return (m_eGemState == EGemState.DESTROYED); } }

    // Use this for initialization
    void Awake()
    {
        m_COTransform = transform;
        // The x component of the current scale becomes both Scale and the basic scale, so a
        // prefab's uniform scale is the target that every scale animation returns to.
        Scale = m_COTransform.localScale.x;
        m_fBasicScale = m_fScale;
        m_COGemLikeCoin = GetComponent<GemLikeCoin>();
    }

    // Use this for initialization
    void Start()
    {
        m_COMeshRenderer = GetComponent<MeshRenderer>();
        // The renderer is fetched before subscribing, because handlers driven by the event may
        // toggle it.
        LogicManager.EventLogicUpdate += LogicUpdate;

    }

    void OnDestroy()
    {
        LogicManager.EventLogicUpdate -= LogicUpdate;
    }

    void LogicUpdate()
    {
        // The subscription outlives disabling the component, so a disabled gem still receives the
        // event and simply skips the tick.
        if (this.enabled == false) return;

        switch (m_eGemState)
        {
            case EGemState.FREE:
                {
                    UpdateFree();
                }
                break;
            case EGemState.TAKEN:
                {
                    // A carried gem is snapped to its monster every tick, so it follows the
                    // monster's movement.
                    m_COTransform.position = m_COParentMonster.DrawPos + m_vMonsterOffsetPos;
                }
                break;
            case EGemState.IN_THE_POOL:
                {
                    m_COTransform.position = m_vPoolPos;
                }
                break;
            case EGemState.FLY_TO_POOL:
                {
                    UpdateFlyToPool();
                }
                break;
            case EGemState.FLY_TO_POSITION:
                {
                    UpdateFlyToPosition();
                }
                break;
            case EGemState.FLY_SCALE_OUT_TO_POSITION:
                {
                    UpdateFlyScaleOutToPosition();
                    // The timer counts down from 0.5, so the gem shrinks as it nears the monster.
                    // For example, timer 0.25 gives half the basic scale, and timer 0 gives zero.
                    Scale = (m_fTimer / m_fTimeFlyFromPool) * m_fBasicScale;
                    m_COTransform.localScale = new Vector3(Scale, Scale, Scale);
                }
                break;
            case EGemState.FLY_SCALE_IN_TO_POSITION:
                {
                    UpdateFlyScaleInToPosition();
                    // The timer runs down from m_fTimeScaleIn, so the factor grows from zero to
                    // the full basic scale when the timer hits zero.
                    Scale = (1.0f - m_fTimer / m_fTimeScaleIn) * m_fBasicScale;
                    m_COTransform.localScale = new Vector3(Scale, Scale, Scale);
                }
                break;
            case EGemState.FLY_TO_MONSTER:
                {
                    UpdateFlyToMonster();
                }
                break;
            case EGemState.FLY_TO_BOSS:
                {
                    UpdateFlyToMonster();
                    // A gem flying to a boss shrinks the same way. At arrival its scale is zero,
                    // and UpdateFlyToMonster hides its renderer.
                    Scale = (m_fTimer / m_fTimeFlyFromPool) * m_fBasicScale;
                    m_COTransform.localScale = new Vector3(Scale, Scale, Scale);
                }
                break;
            case EGemState.FLY_LIKE_COIN:
                {
                    UpdateLikeCoin();
                }
                break;
            case EGemState.HIDE:
                break;
            case EGemState.DESTROYED:
                break;
        }

    }

    void OnDrawGizmos()
    {
    }

    private void UpdateFree()
    {
        if (Level.instance.StageState == Level.EGameState.MODE_NORMAL)
        {
            // Monsters are only checked in MODE_NORMAL. If TakeGem returns false, the next monster
            // in range is tried, and the first monster that accepts ends the scan.
            MonsterManager.instance.GetMonstersInRange(ref m_vColliders, m_COTransform.position, BSRadius);
            if (m_vColliders.Count > 0)
            {
                for (int i = 0; i < m_vColliders.Count; i++)
                {
                    Monster monster = m_vColliders[i].m_COObj;
                    if (monster.TakeGem(gameObject, m_COGemsPool))
                    {
                        SoundManager.instance.PlaySound(SoundManager.ESoundID.GEM_TAKE_MONSTER);
                        m_vColliders.Clear();
                        break;
                    }
                }
                m_vColliders.Clear();
            }
        }
    }

    private void UpdateFlyToPool()
    {
        if (Level.instance.StageState == Level.EGameState.MODE_NORMAL)
        {
            // The speed computed in FlyToPool carries the gem in a straight line. When time runs
            // out, the gem snaps to the pool slot to absorb overshoot and is handed back with
            // AddGem.
            m_fTimer -= LogicManager.deltaTime;
            if (m_fTimer > 0.0f)
            {
                m_COTransform.position += m_vSpeed * LogicManager.deltaTime;
            }
            else
            {
                m_COTransform.position = m_vPoolPos;
                m_eGemState = EGemState.IN_THE_POOL;
                m_COGemsPool.AddGem(gameObject);
            }
        }
    }

    private void UpdateFlyToPosition()
    {
        if (Level.instance.StageState != Level.EGameState.PAUSE)
        {
            m_fTimer -= LogicManager.deltaTime;
            if (m_fTimer > 0.0f)
            {
                Vector3 vFlyTempVector = m_vFlyDestPos - m_COTransform.position;
                float fDist = vFlyTempVector.magnitude;
                vFlyTempVector.Normalize();

                // The distance is remeasured from the current position each tick, and the gem
                // covers the fraction 1 - timer/0.5 of what remains, so it accelerates. For
                // example, at timer 0.4 it moves 20% of the gap, and at timer 0.1 it moves 80%.
                m_COTransform.position += vFlyTempVector * (fDist * (1.0f - m_fTimer / m_fTimeFlyFromPool));
            }
            else
            {
                m_COTransform.position = m_vFlyDestPos;
                m_eGemState = EGemState.FREE;

                // A gem that lands within the pool radius (measured in 3D) is sent back at once as
                // if clicked. Otherwise it gets a trigger sphere of radius BSRadius while it lies
                // free.
                if ((m_COTransform.position - m_COGemsPool.transform.position).magnitude <= m_COGemsPool.PoolRadius)
                {
                    EvMouseLBClick();
                }
                else
                {
                    SphereCollider COCollider = gameObject.AddComponent<SphereCollider>();
                    COCollider.isTrigger = true;
                    COCollider.radius = BSRadius;
                }
            }
        }
    }

    private void UpdateFlyScaleInToPosition()
    {
        if (Level.instance.StageState != Level.EGameState.PAUSE)
        {
            m_fTimer -= LogicManager.deltaTime;
            if (m_fTimer > 0.0f)
            {
                Vector3 vFlyTempVector = m_vFlyDestPos - m_vFlyStartPos;
                // This step interpolates linearly from the stored start point. For example, at
                // timer 0.2 of 0.4 the gem is halfway there.
                m_COTransform.position = m_vFlyStartPos + vFlyTempVector * (1.0f - m_fTimer / m_fTimeScaleIn);
            }
            else
            {
                m_COTransform.position = m_vFlyDestPos;
                m_eGemState = EGemState.FREE;

                if ((m_COTransform.position - m_COGemsPool.transform.position).magnitude <= m_COGemsPool.PoolRadius)
                {
                    EvMouseLBClick();
                }
                else
                {
                    SphereCollider COCollider = gameObject.AddComponent<SphereCollider>();
                    COCollider.isTrigger = true;
                    COCollider.radius = BSRadius;
                }
            }
        }
    }

    private void UpdateFlyScaleOutToPosition()
    {
        // Unlike FLY_TO_POSITION, which runs in any state except PAUSE, this flight only advances
        // in MODE_NORMAL. It ends in HIDE, where ticks no longer move the gem.
        if (Level.instance.StageState == Level.EGameState.MODE_NORMAL)
        {
            m_fTimer -= LogicManager.deltaTime;
            if (m_fTimer > 0.0f)
            {
                Vector3 vFlyTempVector = m_vFlyDestPos - m_COTransform.position;
                float fDist = vFlyTempVector.magnitude;
                vFlyTempVector.Normalize();

                m_COTransform.position += vFlyTempVector * (fDist * (1.0f - m_fTimer / m_fTimeFlyFromPool));
            }
            else
            {
                m_COTransform.position = m_vFlyDestPos;
                m_eGemState = EGemState.HIDE;
            }
        }
    }

    private void UpdateFlyToMonster()
    {
        if (Level.instance.StageState == Level.EGameState.MODE_NORMAL)
        {
            m_fTimer -= LogicManager.deltaTime;
            if (m_fTimer > 0.0f)
            {
                // m_vFlyDestPos is reused here as a scratch direction. The target is recomputed
                // every tick, so the gem homes in on a moving monster.
                m_vFlyDestPos = m_COParentMonster.DrawPos + m_vMonsterOffsetPos - m_COTransform.position;
                float fDist = m_vFlyDestPos.magnitude;
                m_vFlyDestPos.Normalize();

                m_COTransform.position += m_vFlyDestPos * (fDist * (1.0f - m_fTimer / m_fTimeFlyFromPool));
            }
            else
            {
                m_COTransform.position = m_COParentMonster.DrawPos + m_vMonsterOffsetPos;
                m_eGemState = EGemState.TAKEN;
                // A gem carried by a boss is made invisible. EvMonsterDrop and EvBossDrop switch
                // the renderer back on.
                if (m_COParentMonster.IsBoss)
                {
                    m_bDrawEnabled = false;
                    m_COMeshRenderer.enabled = m_bDrawEnabled;
                }
            }
        }
    }

    private void UpdateLikeCoin()
    {
        if (Level.instance.StageState != Level.EGameState.PAUSE)
        {
            m_fTimer -= LogicManager.deltaTime;
            if (m_fTimer <= 0.0f)
            {
                m_fTimer = 0.0f;
                // Scaled in, the gem lies free for a tap to send it back to the pool.
                m_eGemState = EGemState.FREE;
                SphereCollider COCollider = gameObject.AddComponent<SphereCollider>();
                COCollider.isTrigger = true;
                COCollider.radius = BSRadius;
            }

            // When the timer ends it is clamped to zero first, so the last tick sets the scale to
            // exactly m_fBasicScale before the state becomes FREE.
            Scale = (1.0f - m_fTimer / m_fTimeScaleIn) * m_fBasicScale;
            m_COTransform.localScale = new Vector3(Scale, Scale, Scale);
        }
    }

    public void UpdatePosInPool(Vector3 vPos)
    {
        m_vPoolPos = vPos;
    }

    private void SetPosition(Vector3 pos)
    {
    }

    public void SetOnMonster(Monster monster)
    {
        // The sphere is only added while a gem lies FREE, so it is removed before the gem is
        // attached to a monster.
        if (gameObject.collider)
        {
            Destroy(gameObject.collider);
        }
        m_COParentMonster = monster;
        // Unlike EvMonsterCatch, this method skips the flight and places the gem on the monster
        // immediately.
        m_eGemState = EGemState.TAKEN;
        m_COTransform.position = m_COParentMonster.DrawPos + m_vMonsterOffsetPos;
    }

    public void EvMonsterCatch(Monster monster)
    {
        if (gameObject.collider)
        {
            Destroy(gameObject.collider);
        }
        m_COParentMonster = monster;

        if (!monster.IsBoss)
        {
            m_eGemState = EGemState.FLY_TO_MONSTER;
        }
        else
        {
            m_eGemState = EGemState.FLY_TO_BOSS;
        }

        m_fTimer = m_fTimeFlyFromPool;
    }

    public void EvMonsterEat(Monster monster)
    {
        if (gameObject.collider)
        {
            Destroy(gameObject.collider);
        }
        m_COParentMonster = monster;

        m_eGemState = EGemState.FLY_SCALE_OUT_TO_POSITION;

        m_fTimer = m_fTimeFlyFromPool;

        // The destination is the monster's Position, not the carry point at DrawPos plus the
        // offset.
        m_vFlyDestPos = monster.Position;
    }

    public void EvMonsterDrop()
    {
        // A drop during the catch flight keeps the parent and redirects the gem to the monster's
        // Position. The timer continues from its current value, so only the remaining time is used
        // for the new flight.
        if (m_eGemState == EGemState.FLY_TO_MONSTER || m_eGemState == EGemState.FLY_TO_BOSS)
        {
            m_vFlyDestPos = m_COParentMonster.Position;
            m_eGemState = EGemState.FLY_TO_POSITION;
        }
        else
        {
            m_COTransform.position = m_COParentMonster.Position;
            if (m_COParentMonster.IsBoss)
            {
                m_bDrawEnabled = true;
                m_COMeshRenderer.enabled = m_bDrawEnabled;
            }

            m_COParentMonster = null;
            m_eGemState = EGemState.FREE;

            Vector3 vGemPos = m_COTransform.position;
            Vector3 vPoolPos = m_COGemsPool.transform.position;
            // With the heights zeroed, the pool test uses horizontal distance only, unlike the 3D
            // test used after landing.
            vGemPos.y = 0.0f;
            vPoolPos.y = 0.0f;
            // The gem goes straight back through the click logic if it is near the pool, outside
            // the screen bounds, or if a JellyBot2 instance exists.
            if ((vGemPos - vPoolPos).magnitude <= m_COGemsPool.PoolRadius || !IsVisibleOnStage() || JellyBot2.instance != null)
            {
                EvMouseLBClick();
            }
            else
            {
                // A collider may already be present, so a new sphere is only added when none is
                // found.
                SphereCollider COCollider = gameObject.GetComponent<SphereCollider>();
                if (COCollider == null)
                {
                    SphereCollider coNewCollider = gameObject.AddComponent<SphereCollider>();
                    coNewCollider.isTrigger = true;
                    coNewCollider.radius = BSRadius;
                }
                SoundManager.instance.PlaySound(SoundManager.ESoundID.GEM_DROPED);
            }
        }

        HelperClass.instance.CalcPosY(m_COTransform);
    }

    /// <summary>
    /// Changing BasicScale alters the target of later scale animations, not the current scale.
    /// </summary>
    private float m_fBasicScale = 1.0f;

    public float BasicScale
    {
        get { return m_fBasicScale; }
        set { m_fBasicScale = value; }
    }

    public void EvBossDrop(Vector3 vDestPos, MonsterBoss coBoss)
    {
        m_vFlyDestPos = vDestPos;
        m_vFlyStartPos = m_COTransform.position;

        m_eGemState = EGemState.FLY_LIKE_COIN;

        // GemLikeCoin is started with the boss, while the timer below drives this class's
        // scale-in.
        m_COGemLikeCoin.Activate(coBoss);


        // The timer starts at the scale-in time, so the gem scales in over 0.4 s before it lies
        // free.
        m_fTimer = m_fTimeScaleIn;

        m_COMeshRenderer.enabled = true;
        m_COParentMonster = null;
    }

    public void EvBossKilled()
    {
        m_COTransform.position = m_COParentMonster.Position;
        m_eGemState = EGemState.FLY_SCALE_IN_TO_POSITION;
        m_fTimer = m_fTimeScaleIn;
        Vector3 vDestOffsetDir = new Vector3(1.0f, 0.0f, 0.0f);
        // The landing spot is one unit from the boss in a random horizontal direction. For
        // example, at an angle of 90 degrees, (1,0,0) rotates to (0,0,-1).
        m_vFlyDestPos = m_COParentMonster.Position + Quaternion.Euler(0, Random.Range(0.0f, 360.0f), 0) * vDestOffsetDir;
        m_COParentMonster = null;
    }

    public void EvDestroyed()
    {
        m_eGemState = EGemState.DESTROYED;
    }

    public void EvMouseLBClick()
    {
        // Gems in any other state ignore the click.
        if (m_eGemState == EGemState.FREE || m_eGemState == EGemState.FLY_LIKE_COIN)
        {
            if (gameObject.collider)
            {
                Destroy(gameObject.collider);
            }
            Monster monster = MonsterManager.instance.GetClosestMonsterWithoutGem(m_COTransform.position);
            if (monster != null)
            {
                float fDistToMonster = (monster.Position - m_COTransform.position).magnitude;
                // Subtracting the pool's BSRadius measures to the pool's edge, and a tie goes to
                // the pool. For example, with a monster 3 away and the pool centre 4 away with
                // radius 1.5, the pool distance is 2.5, which is at most 3, so the gem flies to
                // the pool.
                float fDistToPool = (m_vPoolPos - m_COTransform.position).magnitude - m_COGemsPool.BSRadius;

                if (fDistToPool <= fDistToMonster)
                {
                    JDAchievements.instance.EvGemsRetrieved();
                    FlyToPool();
                }
                else
                {
                    SoundManager.instance.PlaySound(SoundManager.ESoundID.GEM_TAKE_MONSTER);
                    monster.TakeGem(gameObject, m_COGemsPool);
                }
            }
            else
            {
                JDAchievements.instance.EvGemsRetrieved();
                FlyToPool();
            }
        }
    }

    private void FlyToPool()
    {
        m_eGemState = EGemState.FLY_TO_POOL;
        m_fTimer = TimeFlyToPool;
        // The offset is normalized and then rescaled by its length over the flight time. With the
        // default TimeFlyToPool of 1, a gem 5 units away therefore moves at 5 units per second.
        m_vSpeed.Set(m_vPoolPos.x - m_COTransform.position.x, m_vPoolPos.y - m_COTransform.position.y, m_vPoolPos.z - m_COTransform.position.z);
        float len = m_vSpeed.magnitude;
        m_vSpeed.Normalize();
        m_vSpeed *= len / TimeFlyToPool;
        SoundManager.instance.PlaySound(SoundManager.ESoundID.STAGE_GEM_TAKE);
    }

    private bool IsVisibleOnStage()
    {
        // Top has the larger z and bottom the smaller. A position exactly on a bound still counts
        // as visible.
        if (m_COTransform.position.x < Level.instance.LeftTopScreenBound.x ||
        m_COTransform.position.x > Level.instance.RightBottomScreenBound.x ||
        m_COTransform.position.z > Level.instance.LeftTopScreenBound.z ||
        m_COTransform.position.z < Level.instance.RightBottomScreenBound.z)
        {
            return false;
        }

        return true;
    }
}
