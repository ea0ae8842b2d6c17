/*
 * A collectible coin that pops out with damped hops, waits, blinks, and then either is collected
 * through EvMouseLBClick or is lost. A collected coin glides to the gems pool as it shrinks, and a
 * lost coin shrinks in place. Start hooks LogicUpdate and DrawLogic into LogicManager's events,
 * and OnDestroy unhooks them. LogicUpdate dispatches on m_eCoinState and then copies m_vPosition
 * into the transform. Movement state lives in PrivateData so Save and LoadCoin can persist it;
 * m_vFIDeltaPos stays zero until SetSplineDir or SetFallingOutScreen sets it, so the first hop
 * only rises and falls in place.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Inne/Coin")]
public class Coin : MonoBehaviour
{
    /// <summary>
    /// Fields declared on Coin itself, such as the scale and the scale timer, are not part of what
    /// Save writes.
    /// </summary>
    [System.Serializable]
    public class PrivateData
    {
        #region PRIVATE_1
        /// <summary>
        /// Fed to Mathf.PingPong in UpdateBlink; starting at 1 means blinking begins fully visible.
        /// </summary>
        public float		m_fBlend		= 1.0f;
        public float		m_fBlendSpeed	= 0;
        /// <summary>
        /// Remaining lifetime; EvMouseLBClick and EvEndBonusStage act only while it is above zero.
        /// </summary>
        public float		m_ActiveTime = 10.0f;
        /// <summary>
        /// Elapsed and total time of the glide to the pool; EvMouseLBClick sets the total from the
        /// scale timer so the glide ends as the scale-out does.
        /// </summary>
        public float		m_FadeToPoolTime = 0;
        public float		m_FadeToPoolTimer = 1.0f;

        /// <summary>
        /// Time left in the current hop or fall, counting down from FlyTime; zero or less means the
        /// coin rests.
        /// </summary>
        public float		m_fFlyTimer = 0;

        public float m_fMoney;

        /// <summary>
        /// Both shrink by DampingFallDist after each landing.
        /// </summary>
        public float m_fCurrFallDist;
        public float m_fCurrFlyAmplitude;

        /// <summary>
        /// Every hop, fall and glide moves from m_vFIStartPos by m_vFIDeltaPos, scaled by the
        /// fraction of its timer used.
        /// </summary>
        public Vector3 m_vFIDeltaPos = new Vector3();
        public Vector3 m_vFIStartPos = new Vector3();

        /// <summary>
        /// Level's bottom-right bound pushed _OffsetFromBottomScreen further along z; hops stop at
        /// its z, and SetSplineDir picks the throw side against it.
        /// </summary>
        public Vector3 m_vBottomRightlevelBound;
        public Vector3 m_vPosition;

        public Coin.ECoinState		m_eCoinState;

        public Vector3	m_vVecUp		= Vector3.up;
        public Vector3	m_vVecUpShadow	= Vector3.up;
        public Vector3	m_vVecShadow	= new Vector3( 1, 0, -1 );
        #endregion
    }
    #region PRIVATE_0
    private PrivateData m_PrivateData = new PrivateData();

    private Transform	m_COTransform;
    private MeshRenderer m_CORenderer;

    private Color		m_vColor		= new Color( 1, 1, 1, 1 );
    #endregion

	public float	ActiveTime = 10.0f;
	public MeshRenderer _MeshRenderer;

    public float	MinThrowDist	= 0.25f;
    public float	MaxThrowDist	= 0.4f;

    public float	FlyTime		= 1.0f;
    public float	FlyAmplitude= 2;
    public float	BlinkingTime= 5.0f;
    public float	_BlinkingSpeed	= 1.0f;

    /// <summary>
    /// Each landing multiplies the current fall distance by DampingFallDist, and another hop
    /// follows only while the result is at least MinFallDist.
    /// </summary>
    public float	FallDist		= 0.05f;
    public float	DampingFallDist	= 0.9f;
    public float	MinFallDist		= 0.2f;

    public int		_ShadowSpriteId = 24;
    public float	_OffsetFromBottomScreen = 1.50f;

    public float	_ScaleTime	= 1.0f;
    public float	_MaxScale	= 1.0f;

    /// <summary>
    /// m_fScaleTimer climbs to _ScaleTime during scale-in and falls back during scale-out; the
    /// scale is _MaxScale times timer over _ScaleTime.
    /// </summary>
    private float	m_fCoinScale		= 0.0f;
    private float	m_fShadowScale		= 1.7f;
    private float	m_fScaleTimer		= 0;

    private GameObject	m_GOTutorial = null;

    /// <summary>
    /// Static events shared by all coins: pressed on collection, and lost when a coin leaves the
    /// coin mask, when its lifetime runs out or when a bonus stage ends.
    /// </summary>
    public delegate void	delegateEvCoin( Coin coCoin );
    public static event		delegateEvCoin EventCoinPressed;
    public static event		delegateEvCoin EventCoinLost;

    /// <summary>
    /// Both fade-out states shrink the coin; only STATE_FADE_OUT_TO_POOL also moves it.
    /// </summary>
    public enum ECoinState
    {
        STATE_FADE_IN,
        STATE_ACTIVE,
        STATE_BLINK,
        STATE_FADE_OUT,
        STATE_FADE_OUT_TO_POOL,
        STATE_FALL_DOWN,
    }

    public float Money
    {
        get { return m_PrivateData.m_fMoney; }
        set { m_PrivateData.m_fMoney = value; }
    }

    /// <summary>
    /// Spawn state: full hop timer, start point at the spawn position, inspector values copied, and
    /// zero scale so the coin grows in.
    /// </summary>
    void		Awake ()
    {
        m_COTransform = transform;

        m_PrivateData.m_fBlendSpeed = _BlinkingSpeed;

        m_PrivateData.m_fFlyTimer = FlyTime;

        m_PrivateData.m_vFIStartPos = m_COTransform.position;
        m_PrivateData.m_vPosition = m_COTransform.position;

        m_PrivateData.m_ActiveTime = ActiveTime;

        m_PrivateData.m_fCurrFallDist = FallDist;
        m_PrivateData.m_fCurrFlyAmplitude = FlyAmplitude;

        m_COTransform.localScale = Vector3.zero;
    }

    void Start()
    {
        m_PrivateData.m_vVecShadow = new Vector3( 1, 0, -1 ).normalized;
        m_PrivateData.m_vVecUp			= Vector3.up	* (HelperClass.instance.TOW_DEF_MAX_Y + HelperClass.instance.TOW_DEF_MIN_Y);
        m_PrivateData.m_vVecUpShadow	= Vector3.up	* (HelperClass.instance.TOW_DEF_MAX_Y + HelperClass.instance.TOW_DEF_MIN_Y / 2.0f);

        m_PrivateData.m_vBottomRightlevelBound	= Level.instance.RightBottomScreenBound;
        m_PrivateData.m_vBottomRightlevelBound.z += _OffsetFromBottomScreen;

        SoundManager.instance.PlaySound( SoundManager.ESoundID.STAGE_COIN_DROP );

        // With the game sped up, or with Console.TakeCoins set, the coin is collected at once;
        // m_fScaleTimer is still 0, so the glide time is 0 and the first tick's scale-out destroys
        // it.
        if( LogicManager.speedUp > 1.0f || Console.TakeCoins )
            EvMouseLBClick();

        LogicManager.EventLogicUpdate += LogicUpdate;
        LogicManager.EventLogicDraw += DrawLogic;
    }
    void OnDestroy()
    {
        LogicManager.EventLogicUpdate -= LogicUpdate;
        LogicManager.EventLogicDraw -= DrawLogic;
    }
    /// <summary>
    /// States advance only in MODE_NORMAL or END_GAME; otherwise the coin freezes, but its position
    /// is still written and passed to CalcPosY.
    /// </summary>
    void LogicUpdate()
    {
        if( Level.instance.StageState == Level.EGameState.MODE_NORMAL ||
            Level.instance.StageState == Level.EGameState.END_GAME )
        {
            switch( m_PrivateData.m_eCoinState )
            {
                case ECoinState.STATE_FADE_IN:
                    UpdateFly();
                    UpdateScaleIn();
                    break;
                case ECoinState.STATE_ACTIVE:
                    UpdateActive();
                    break;
                case ECoinState.STATE_BLINK:
                    UpdateBlink();
                    break;
                case ECoinState.STATE_FADE_OUT:
                    UpdateFadeOut();
                    UpdateScaleOut();
                    break;
                case ECoinState.STATE_FADE_OUT_TO_POOL:
                    UpdateFadeOut();
                    UpdateScaleOut();
                    break;
                case ECoinState.STATE_FALL_DOWN:
                    UpdateFallDown();
                    break;
            }
        }

        // The transform follows m_vPosition only here, so UpdateActive's mask check sees last
        // tick's position.
        m_COTransform.position = m_PrivateData.m_vPosition;
        HelperClass.instance.CalcPosY( m_COTransform );
    }
    public void		DrawLogic()
    {
        DrawShadow();
    }
    /// <summary>
    /// The shadow is offset along m_vVecShadow by the coin's current height; at rest it sits
    /// straight under the coin.
    /// </summary>
    void DrawShadow()
    {
        if( m_PrivateData.m_fFlyTimer <= 0 )
        {
            SpriteManager.instance.DrawSpriteTS(   m_PrivateData.m_vPosition +
                                                    m_PrivateData.m_vVecUpShadow,
                                                    m_fCoinScale * m_fShadowScale,
                                                    1.0f,
                                                    _ShadowSpriteId );
        }
        else if( m_PrivateData.m_eCoinState != ECoinState.STATE_FALL_DOWN )
        {
            // With FlyTime 1 and 0.5 s left, fFlyTime is 0.5, the sine is 1, and the shadow shifts
            // by the whole arc height.
            float	fFlyTime	= 1.0f - (m_PrivateData.m_fFlyTimer / FlyTime);
            float	fDeltaPos	= m_PrivateData.m_fCurrFlyAmplitude * Mathf.Sin( fFlyTime * Mathf.PI );

            SpriteManager.instance.DrawSpriteTS(   m_PrivateData.m_vPosition +
                                                    m_PrivateData.m_vVecUpShadow +
                                                    (m_PrivateData.m_vVecShadow * fDeltaPos),
                                                    m_fCoinScale * m_fShadowScale,
                                                    1.0f,
                                                    _ShadowSpriteId );
        }
        else
        {
            // During a fall the offset is the fall length times the fraction still to go, so it
            // reaches zero on landing.
            float	fDeltaPos	= m_PrivateData.m_vFIDeltaPos.magnitude * (m_PrivateData.m_fFlyTimer / FlyTime);

            SpriteManager.instance.DrawSpriteTS(   m_PrivateData.m_vPosition +
                                                    m_PrivateData.m_vVecUpShadow +
                                                    (m_PrivateData.m_vVecShadow * fDeltaPos),
                                                    m_fCoinScale * m_fShadowScale,
                                                    1.0f,
                                                    _ShadowSpriteId );
        }
    }
    /// <summary>
    /// A hop is a straight move by m_vFIDeltaPos plus a sine arc along +z of height
    /// m_fCurrFlyAmplitude; on landing it chains a smaller hop.
    /// </summary>
    void	UpdateFly()
    {
        if( m_PrivateData.m_fFlyTimer > 0 )
        {
            m_PrivateData.m_fFlyTimer -= LogicManager.deltaTime;
            if( m_PrivateData.m_fFlyTimer > 0 )
            {
                // For example, FlyTime 1 with 0.25 s gone gives fCurrTime 0.25: a quarter of the
                // delta plus sin(π/4) ≈ 0.71 of the amplitude.
                float	fCurrTime = 1.0f - (m_PrivateData.m_fFlyTimer / FlyTime);
                m_PrivateData.m_vPosition =  m_PrivateData.m_vFIStartPos +
                                                m_PrivateData.m_vFIDeltaPos * fCurrTime + Vector3.forward * m_PrivateData.m_fCurrFlyAmplitude * Mathf.Sin( fCurrTime * Mathf.PI );
                if( m_PrivateData.m_vPosition.z < m_PrivateData.m_vBottomRightlevelBound.z )
                {
                    // Ucinamy nam czas bo sie monetka wywraca ....
                    m_PrivateData.m_fFlyTimer = 0;
                    m_PrivateData.m_vPosition.z = m_PrivateData.m_vBottomRightlevelBound.z;
                }
            }
            else
            {
                m_PrivateData.m_fFlyTimer = 0.0f;
                // Landing snaps to the exact end point, whatever the last time step overshot.
                m_PrivateData.m_vPosition = m_PrivateData.m_vFIStartPos +
                                                    m_PrivateData.m_vFIDeltaPos;
                // A coin whose blinking ran out on this tick keeps fading out.
                if( m_PrivateData.m_eCoinState != ECoinState.STATE_FADE_OUT )
                    m_PrivateData.m_eCoinState = ECoinState.STATE_ACTIVE;

                // With FallDist 0.5, damping 0.9 and MinFallDist 0.2, hops of 0.45, 0.405 … 0.215
                // follow, eight in all; the defaults, 0.05 against 0.2, give none.
                m_PrivateData.m_fCurrFallDist *= DampingFallDist;
                if( m_PrivateData.m_fCurrFallDist >= MinFallDist )
                {
                    m_PrivateData.m_fCurrFlyAmplitude *= DampingFallDist;
                    m_PrivateData.m_vFIStartPos = m_PrivateData.m_vPosition;

                    // Bounces go diagonally toward -z, left or right at random.
                    if( UnityEngine.Random.value > 0.5f )
                    {
                        m_PrivateData.m_vFIDeltaPos = new Vector3( 1, 0, -1 );
                    }
                    else
                    {
                        m_PrivateData.m_vFIDeltaPos = new Vector3( -1, 0, -1 );
                    }
                    
                    m_PrivateData.m_vFIDeltaPos.Normalize();
                    m_PrivateData.m_vFIDeltaPos = m_PrivateData.m_vFIDeltaPos * m_PrivateData.m_fCurrFallDist;
                    m_PrivateData.m_fFlyTimer = FlyTime;

                }
            }
        }
        else if( m_PrivateData.m_eCoinState == ECoinState.STATE_FADE_IN )
        {
            // A coin that never hopped waits for the grow-in to finish; the exact comparison holds
            // because UpdateScaleIn ends by assigning _MaxScale.
            if( m_fCoinScale == _MaxScale )
            {
                m_PrivateData.m_eCoinState = ECoinState.STATE_ACTIVE;
            }
        }
    }
    /// <summary>
    /// A straight drop with no arc. On arrival the coin turns active and queues one diagonal bounce
    /// of the current fall distance, which UpdateFly plays when called from UpdateActive.
    /// </summary>
    void	UpdateFallDown()
    {
        m_PrivateData.m_fFlyTimer -= LogicManager.deltaTime;
        if( m_PrivateData.m_fFlyTimer > 0 )
        {
            float	fCurrTime = 1.0f - (m_PrivateData.m_fFlyTimer / FlyTime);

            m_PrivateData.m_vPosition =  m_PrivateData.m_vFIStartPos +
                                            m_PrivateData.m_vFIDeltaPos * fCurrTime;
        }
        else
        {
            m_PrivateData.m_vPosition = m_PrivateData.m_vFIStartPos +
                                                m_PrivateData.m_vFIDeltaPos;
            m_PrivateData.m_eCoinState = ECoinState.STATE_ACTIVE;

            m_PrivateData.m_vFIStartPos = m_PrivateData.m_vPosition;

            if( UnityEngine.Random.value > 0.5f )
            {
                m_PrivateData.m_vFIDeltaPos = new Vector3( 1, 0, -1 );
            }
            else
            {
                m_PrivateData.m_vFIDeltaPos = new Vector3( -1, 0, -1 );
            }
                    
            m_PrivateData.m_vFIDeltaPos.Normalize();
            m_PrivateData.m_vFIDeltaPos = m_PrivateData.m_vFIDeltaPos * m_PrivateData.m_fCurrFallDist;
            m_PrivateData.m_fFlyTimer = FlyTime;

        }
    }
    /// <summary>
    /// With ActiveTime 10 and BlinkingTime 5, blinking starts after 5 s of logic time; a pending
    /// hop still plays.
    /// </summary>
    void	UpdateActive()
    {
        m_PrivateData.m_ActiveTime -= LogicManager.deltaTime;
        if( m_PrivateData.m_ActiveTime <= BlinkingTime )
        {
            m_PrivateData.m_eCoinState = ECoinState.STATE_BLINK;
        }

        UpdateFly();

        // Sprawdz czy nie wyszedl poza ekran
        if( !Level.instance.GetCoinMask( m_COTransform.position ) )
        {
            m_PrivateData.m_eCoinState = ECoinState.STATE_FADE_OUT;
            // No lifetime is left to a lost coin, so the end of a bonus stage does not lose it again.
            m_PrivateData.m_ActiveTime = 0.0f;
            // Without a collider, physics raycasts no longer hit the coin.
            Destroy( collider );

            if( EventCoinLost != null )
            {
                EventCoinLost( this );
            }
        }
    }
    /// <summary>
    /// m_fBlend grows by _BlinkingSpeed per second, and PingPong folds it into 0..1; the coin is
    /// hidden at 0.5 or below. At speed 1 starting from 1, it hides from 1.5 to 2.5 and shows from
    /// 2.5 to 3.5.
    /// </summary>
    void	UpdateBlink()
    {
        m_PrivateData.m_ActiveTime -= LogicManager.deltaTime;

        if( m_PrivateData.m_ActiveTime > 0 )
        {
            m_PrivateData.m_fBlend += m_PrivateData.m_fBlendSpeed * LogicManager.deltaTime;
            m_vColor.a = Mathf.PingPong( m_PrivateData.m_fBlend, 1.0f );

            if( m_vColor.a <= 0.5f )
            {
                _MeshRenderer.enabled = false;
            }
            else
            {
                _MeshRenderer.enabled = true;
            }
        }
        else
        {
            // Lifetime over: the coin is lost just as in EvEndBonusStage, with the renderer forced
            // back on for the shrink.
            m_PrivateData.m_eCoinState = ECoinState.STATE_FADE_OUT;
            m_PrivateData.m_fBlend = 1.0f;
            m_vColor.a = m_PrivateData.m_fBlend;
            _MeshRenderer.enabled = true;

            if( EventCoinLost != null )
            {
                EventCoinLost( this );
            }

            Destroy( collider );
        }

        UpdateFly();
    }
    /// <summary>
    /// Linear glide to the pool, with elapsed time clamped so it ends exactly there. A glide time
    /// of 0 fails the guard, so nothing divides by zero and the coin shrinks in place.
    /// </summary>
    void	UpdateFadeOut()
    {
        if( m_PrivateData.m_eCoinState == ECoinState.STATE_FADE_OUT_TO_POOL &&
            m_PrivateData.m_FadeToPoolTime < m_PrivateData.m_FadeToPoolTimer )
        {
            m_PrivateData.m_FadeToPoolTime += LogicManager.deltaTime;
            if( m_PrivateData.m_FadeToPoolTime > m_PrivateData.m_FadeToPoolTimer )
                m_PrivateData.m_FadeToPoolTime = m_PrivateData.m_FadeToPoolTimer;

            m_PrivateData.m_vPosition = m_PrivateData.m_vFIStartPos + (m_PrivateData.m_vFIDeltaPos * (m_PrivateData.m_FadeToPoolTime / m_PrivateData.m_FadeToPoolTimer));
        }
    }

    void	UpdateScaleIn()
    {
        m_fScaleTimer += Time.deltaTime;
        if( m_fScaleTimer < _ScaleTime )
        {
            // For example, _ScaleTime 1 and _MaxScale 1 give scale 0.25 after 0.25 s.
            m_fCoinScale = _MaxScale * (m_fScaleTimer / _ScaleTime);
        }
        else
        {
            m_fCoinScale = _MaxScale;
            m_fScaleTimer = _ScaleTime;
        }
        m_COTransform.localScale = Vector3.one * m_fCoinScale;
    }
    /// <summary>
    /// Shrinks from wherever the timer stands, so a coin collected halfway through its grow-in
    /// vanishes in half of _ScaleTime; at zero it destroys the GameObject.
    /// </summary>
    void	UpdateScaleOut()
    {
        m_fScaleTimer -= Time.deltaTime;
        if( m_fScaleTimer > 0 )
        {
            m_fCoinScale = _MaxScale * (m_fScaleTimer / _ScaleTime);
        }
        else
        {
            m_fCoinScale = 0.0f;
            Destroy( gameObject );
        }
        m_COTransform.localScale = Vector3.one * m_fCoinScale;
    }

    /// <summary>
    /// Restarts the coin as a fall from vLevelBoundMax, at the coin's own x, straight down onto its
    /// current position over FlyTime, already at full scale.
    /// </summary>
    public void SetFallingOutScreen( Vector3 vLevelBoundMax )
    {
        m_fCoinScale = _MaxScale;
        m_fScaleTimer = _ScaleTime;
        m_COTransform.localScale = Vector3.one * m_fCoinScale;

        m_PrivateData.m_vFIStartPos = vLevelBoundMax;
        m_PrivateData.m_vFIStartPos.x = m_PrivateData.m_vPosition.x;

        m_PrivateData.m_vFIDeltaPos = m_PrivateData.m_vPosition - m_PrivateData.m_vFIStartPos;
        m_PrivateData.m_vPosition = m_PrivateData.m_vFIStartPos;
        m_PrivateData.m_fFlyTimer = FlyTime;

        m_COTransform.position = m_PrivateData.m_vPosition;

        m_PrivateData.m_eCoinState = ECoinState.STATE_FALL_DOWN;
    }
    public void SetMoney( float fMoney )
    {
        m_PrivateData.m_fMoney = fMoney;
    }
    /// <summary>
    /// The first throw goes at right angles to the spline direction in the xz plane. Above the
    /// bottom bound the side is random; at or below it, the side with non-negative z wins. For
    /// example, (1,0,0) gives (0,0,±1) above and (0,0,1) below.
    /// </summary>
    public void SetSplineDir( Vector3 vSplineDir )
    {
        vSplineDir.y = 0.0f;
        if( m_PrivateData.m_vPosition.z > m_PrivateData.m_vBottomRightlevelBound.z )
        {
            if( UnityEngine.Random.value >= 0.5f )
            {
                m_PrivateData.m_vFIDeltaPos.x = -vSplineDir.z;
                m_PrivateData.m_vFIDeltaPos.z = vSplineDir.x;
            }
            else
            {
                m_PrivateData.m_vFIDeltaPos.x = vSplineDir.z;
                m_PrivateData.m_vFIDeltaPos.z = -vSplineDir.x;
            }
        }
        else
        {
            if( vSplineDir.x <= 0.0f )
            {
                m_PrivateData.m_vFIDeltaPos.x = vSplineDir.z;
                m_PrivateData.m_vFIDeltaPos.z = -vSplineDir.x;
            }
            else
            {
                m_PrivateData.m_vFIDeltaPos.x = -vSplineDir.z;
                m_PrivateData.m_vFIDeltaPos.z = vSplineDir.x;
            }
        }

        m_PrivateData.m_vFIDeltaPos.Normalize();
        // The length is random between MinThrowDist and MaxThrowDist, and the direction is then
        // turned up to 45° either way about y.
        m_PrivateData.m_vFIDeltaPos = m_PrivateData.m_vFIDeltaPos * UnityEngine.Random.Range( MinThrowDist, MaxThrowDist );
        m_PrivateData.m_vFIDeltaPos = Quaternion.Euler( 0, UnityEngine.Random.Range( -45.0f, 45.0f ), 0 ) * m_PrivateData.m_vFIDeltaPos;

        m_PrivateData.m_vFIDeltaPos.y = 0.0f;
    }
    /// <summary>
    /// A null prefab does nothing. Otherwise the copy becomes a child, using the prefab's world
    /// position as its local offset, and EvMouseLBClick removes it.
    /// </summary>
    public void CreateTutorial( GameObject		goAnimPressCoin )
    {
        if( goAnimPressCoin )
        {
			m_GOTutorial = Instantiate( goAnimPressCoin, m_COTransform.position, Quaternion.identity ) as GameObject;
            m_GOTutorial.transform.parent = m_COTransform;

            m_GOTutorial.transform.localPosition = goAnimPressCoin.transform.position;
            m_GOTutorial.transform.localScale = goAnimPressCoin.transform.localScale;
        }
    }
    /// <summary>
    /// Sets the live countdown too, so it applies after Awake.
    /// </summary>
    public void SetActiveTime( float fActiveTime )
    {
        ActiveTime = fActiveTime;
        m_PrivateData.m_ActiveTime = fActiveTime;
    }
    /// <summary>
    /// m_ActiveTime above zero is the only guard, and it is zeroed here, so a second click does
    /// nothing.
    /// </summary>
    public void EvMouseLBClick()
    {
        if( m_PrivateData.m_ActiveTime > 0.0f )
        {
            m_PrivateData.m_FadeToPoolTimer = m_fScaleTimer;
            m_PrivateData.m_FadeToPoolTime = 0;
            m_PrivateData.m_ActiveTime = 0.0f;
            m_PrivateData.m_eCoinState = ECoinState.STATE_FADE_OUT_TO_POOL;
            m_PrivateData.m_vFIStartPos = m_PrivateData.m_vPosition;
            m_PrivateData.m_vFIDeltaPos = Level.instance.GOMainGemsPool.transform.position - m_PrivateData.m_vFIStartPos;

            if( m_GOTutorial )
            {
                Destroy( m_GOTutorial );
                m_GOTutorial = null;
            }

            if( m_PrivateData.m_fMoney < CoinsManager.instance._CoinMaxValue )
            {
                FxManager.instance.EmitFx( FxManager.EFxId.COIN_TAKE, m_COTransform.position );
            }
            else
            {
                FxManager.instance.EmitFx( FxManager.EFxId.COIN_TAKE_100, m_COTransform.position );
            }

            SoundManager.instance.PlaySound( SoundManager.ESoundID.STAGE_COIN_TAKE );

            Destroy( collider );

            if( EventCoinPressed != null )
            {
                EventCoinPressed( this );
            }
        }
    }
    /// <summary>
    /// Loses a coin that is still alive, the same way an expired blink does.
    /// </summary>
    public void EvEndBonusStage()
    {
        if( m_PrivateData.m_ActiveTime > 0.0f )
        {
            m_PrivateData.m_eCoinState = ECoinState.STATE_FADE_OUT;
            m_PrivateData.m_fBlend = 1.0f;
            m_vColor.a = m_PrivateData.m_fBlend;
            _MeshRenderer.enabled = true;

            if( EventCoinLost != null )
            {
                EventCoinLost( this );
            }

            Destroy( collider );
        }
    }
    public void Save( string strCoinName )
    {
        JellyPrefs.SaveObject( strCoinName, m_PrivateData );
    }
    /// <summary>
    /// Replaces the whole PrivateData and moves the transform straight to the saved position.
    /// </summary>
    public void LoadCoin( string strCoinName )
    {
        m_PrivateData = JellyPrefs.LoadObject( strCoinName, typeof( PrivateData ) ) as PrivateData;

        m_COTransform.position = m_PrivateData.m_vPosition;
    }
}
