/*
 * Animates a collectible dropped by a boss: Activate places it at the boss, picks a throw
 * direction beside the boss's spline and enters the fly state. On each LogicManager tick in normal
 * play or end game, a small state machine runs a sine-shaped flight, then an active phase with
 * damped hops that ends by disabling the component after ActiveTime, or a shrink once the coin
 * leaves the level's coin mask. All motion state lives in PrivateData, which Save and LoadCoin
 * pass through JellyPrefs, so a loaded coin resumes mid-flight.
 */
using UnityEngine;

using System;
[AddComponentMenu("Scripts/Inne/GemLikeCoin")]
public class GemLikeCoin : MonoBehaviour
{
    public enum ECoinState
    {
        STATE_FADE_IN,
        STATE_ACTIVE,
        SCALE_OUT

    }

    /// <summary>
    /// Only the fields in this class are written by Save; the tuning fields on the component are
    /// not.
    /// </summary>
    [Serializable]
    public class PrivateData
    {
        // Prywatne dane wykorzystywane do zapisu i odczytu
        public float m_ActiveTime = 10f;
        public float m_fCoinScale = 1f;
        public Vector3 m_vFIDestPos = new Vector3();
        public Vector3 m_vFIStartPos = new Vector3();
        public float m_fFlyTimer;
        public float m_fCurrFallDist;
        public float m_fCurrFlyAmplitude;
        public float m_fScaleOutTime;
        public Vector3 m_vBottomRightlevelBound;
        public Vector3 m_vPosition;
        public Vector3 m_vVecUp = Vector3.up;
        public Vector3 m_vVecUpShadow = Vector3.up;
        public Vector3 m_vVecShadow = new Vector3(1f, 0f, -1f);
        public GemLikeCoin.ECoinState m_eCoinState;
    }

    public float ActiveTime = 10f;
    
    public float MinThrowDist = 0.25f;
    public float MaxThrowDist = 0.4f;
    public float FlyTime = 1.0f;
    public float _MaxFlyTime = 1.0f;
    public float FlyAmplitude = 2f;
    public float FallDist = 0.05f;
    public float DampingFallDist = 0.9f;
    public float MinFallDist = 0.2f;

    /// <summary>
    /// Captured in Awake, before Activate zeroes localScale; the scale-out shrinks from this value.
    /// </summary>
    private Vector3 m_vBasicScale;

    private PrivateData m_PrivateData = new PrivateData();

    public int _ShadowSpriteId = 24;
    public float _OffsetFromBottomScreen = 1.5f;

    private Transform m_COTransform;

    public float _ScaleOutTime = 0.5f;

    void Awake()
    {
        m_COTransform = transform;

        m_vBasicScale = m_COTransform.localScale;
    }

    void Start()
    {
        m_PrivateData.m_vBottomRightlevelBound = Level.instance.RightBottomScreenBound;
        m_PrivateData.m_vBottomRightlevelBound.z += _OffsetFromBottomScreen;

        LogicManager.EventLogicUpdate += LogicUpdate;
    }
    void OnDestroy()
    {
        LogicManager.EventLogicUpdate -= LogicUpdate;
    }

    void LogicUpdate()
    {
        // A disabled coin skips the whole tick, including the position write below, so it stays
        // where it stopped.
        if (!enabled)
            return;

        if (Level.instance.StageState == Level.EGameState.MODE_NORMAL || Level.instance.StageState == Level.EGameState.END_GAME)
        {
            switch (m_PrivateData.m_eCoinState)
            {
                case ECoinState.STATE_FADE_IN: UpdateFly(); break;
                case ECoinState.STATE_ACTIVE: UpdateActive(); break;
                case ECoinState.SCALE_OUT: UpdateScaleOut(); break;
            }
        }
        // Outside the two play states the stored position is still reapplied each tick, with y
        // recomputed from z by CalcPosY.
        m_COTransform.position = m_PrivateData.m_vPosition;
        HelperClass.instance.CalcPosY(m_COTransform);
    }

    void DrawShadow()
    {
        // While grounded the shadow sits under the coin; in flight it is pushed along m_vVecShadow
        // by the same sine height the coin has.
        if (m_PrivateData.m_fFlyTimer <= 0f)
        {
            SpriteManager.instance.DrawSpriteTS(m_PrivateData.m_vPosition + m_PrivateData.m_vVecUpShadow, m_PrivateData.m_fCoinScale, 1f, _ShadowSpriteId);
        }
        else
        {
            float fTime = 1f - m_PrivateData.m_fFlyTimer / FlyTime;
            float fPos = m_PrivateData.m_fCurrFlyAmplitude * Mathf.Sin(Mathf.PI * fTime );
            SpriteManager.instance.DrawSpriteTS(m_PrivateData.m_vPosition + m_PrivateData.m_vVecUpShadow + m_PrivateData.m_vVecShadow * fPos, m_PrivateData.m_fCoinScale, 1f, _ShadowSpriteId);
        }
    }

    void UpdateFly()
    {
        if (m_PrivateData.m_fFlyTimer > 0f)
        {
            m_PrivateData.m_fFlyTimer -= LogicManager.deltaTime;
            if (m_PrivateData.m_fFlyTimer > 0f)
            {
                float fTime = 1f - m_PrivateData.m_fFlyTimer / FlyTime;
                // fTime runs from 0 to 1, moving linearly along m_vFIDestPos while a sine term
                // lifts the coin along +z, peaking at fTime 0.5; with FlyAmplitude 2 the midpoint
                // lies 2 units past the straight path.
                m_PrivateData.m_vPosition = m_PrivateData.m_vFIStartPos + (m_PrivateData.m_vFIDestPos * fTime) + Vector3.forward * (m_PrivateData.m_fCurrFlyAmplitude * Mathf.Sin(Mathf.PI * fTime));
                if (m_PrivateData.m_vPosition.z < m_PrivateData.m_vBottomRightlevelBound.z)
                {
                    m_PrivateData.m_fFlyTimer = 0f;
                    m_PrivateData.m_eCoinState = ECoinState.STATE_ACTIVE;
                }
            }
            else
            {
                m_PrivateData.m_fFlyTimer = 0f;
                m_PrivateData.m_vPosition = m_PrivateData.m_vFIStartPos + m_PrivateData.m_vFIDestPos;
                m_PrivateData.m_eCoinState = ECoinState.STATE_ACTIVE;

                // Each landing shrinks the hop length by DampingFallDist; with the defaults 0.05
                // becomes 0.045, under MinFallDist 0.2, so no further hop starts unless those
                // fields are changed.
                m_PrivateData.m_fCurrFallDist *= DampingFallDist;
                if (m_PrivateData.m_fCurrFallDist >= MinFallDist)
                {
                    m_PrivateData.m_fCurrFlyAmplitude *= DampingFallDist;
                    m_PrivateData.m_vFIStartPos = m_PrivateData.m_vPosition;
                    // The next hop goes diagonally toward -z, left or right at random, with a
                    // length equal to the damped fall distance.
                    if (UnityEngine.Random.value > 0.5f)
                        m_PrivateData.m_vFIDestPos = new Vector3(1f, 0f, -1f);
                    else
                        m_PrivateData.m_vFIDestPos = new Vector3(-1f, 0f, -1f);

                    m_PrivateData.m_vFIDestPos.Normalize();
                    m_PrivateData.m_vFIDestPos *= m_PrivateData.m_fCurrFallDist;
                    m_PrivateData.m_fFlyTimer = FlyTime;
                }
            }
        }
    }

    void UpdateActive()
    {
        m_PrivateData.m_ActiveTime -= Time.deltaTime;
        if (m_PrivateData.m_ActiveTime > 0f)
        {
            // A hop still pending after the first landing keeps running from here, since the state
            // is already active.
            UpdateFly();
            // Leaving the level's coin mask starts the shrink instead of waiting for the lifetime
            // to run out.
            if (!Level.instance.GetCoinMask(m_PrivateData.m_vPosition))
            {
                m_PrivateData.m_eCoinState = ECoinState.SCALE_OUT;
                m_PrivateData.m_fScaleOutTime = _ScaleOutTime;

            }
        }
        else
        {
            enabled = false;
        }
    }

    void UpdateScaleOut()
    {
        m_PrivateData.m_fScaleOutTime -= Time.deltaTime;
        if (m_PrivateData.m_fScaleOutTime > 0)
        {
            // Linear shrink: with _ScaleOutTime 0.5 and 0.25 s left, the coin is at half its basic
            // scale.
            m_COTransform.localScale = m_vBasicScale * (m_PrivateData.m_fScaleOutTime / _ScaleOutTime);

        }
        else
        {
            m_COTransform.localScale = Vector3.zero;
            enabled = false;
        }
    }

    public void SetSplineDir(Vector3 vSplineDir)
    {
        // The throw direction is the spline direction turned 90 degrees in the XZ plane, either
        // (-z, x) or (z, -x).
        vSplineDir.y = 0f;

        if (m_PrivateData.m_vPosition.z > m_PrivateData.m_vBottomRightlevelBound.z)
        {
            if (UnityEngine.Random.value >= 0.5f)
            {
                m_PrivateData.m_vFIDestPos.x = -vSplineDir.z;
                m_PrivateData.m_vFIDestPos.z = vSplineDir.x;
            }
            else
            {
                m_PrivateData.m_vFIDestPos.x = vSplineDir.z;
                m_PrivateData.m_vFIDestPos.z = -vSplineDir.x;
            }
        }
        else
        {
            // At or below the bottom bound the side is chosen so the z component is never
            // negative, throwing the coin away from the bottom edge; a direction (1, 0, 0) gives
            // (0, 0, 1).
            if (vSplineDir.x <= 0.0f)
            {
                m_PrivateData.m_vFIDestPos.x = vSplineDir.z;
                m_PrivateData.m_vFIDestPos.z = -vSplineDir.x;
            }
            else
            {
                m_PrivateData.m_vFIDestPos.x = -vSplineDir.z;
                m_PrivateData.m_vFIDestPos.z = vSplineDir.x;
            }
        }

        // The length becomes a random value between MinThrowDist and MaxThrowDist and the
        // direction is turned by a random angle within 45 degrees either way around y; a zero
        // spline direction normalises to zero and gives no throw.
        m_PrivateData.m_vFIDestPos.Normalize();
        m_PrivateData.m_vFIDestPos *= UnityEngine.Random.Range(MinThrowDist, MaxThrowDist);
        m_PrivateData.m_vFIDestPos = Quaternion.Euler(0, UnityEngine.Random.Range(-45f, 45f), 0) * m_PrivateData.m_vFIDestPos;
        m_PrivateData.m_vFIDestPos.y = 0.0f;
    }

    public void EvMouseLBClick()
    {
    }

    public void Activate(MonsterBoss boss)
    {
        enabled = true;
        m_PrivateData.m_eCoinState = ECoinState.STATE_FADE_IN;
        m_COTransform.localScale = Vector3.zero;

        m_COTransform.position = boss.transform.position;
        m_PrivateData.m_vPosition = m_COTransform.position;
        m_PrivateData.m_fFlyTimer = UnityEngine.Random.Range(FlyTime, _MaxFlyTime);
        m_PrivateData.m_vFIStartPos = m_COTransform.position;
        m_PrivateData.m_ActiveTime = ActiveTime;
        m_PrivateData.m_fCurrFallDist = FallDist;
        m_PrivateData.m_fCurrFlyAmplitude = FlyAmplitude;

        // The spline is sampled 0.05 either side of the boss, with the lower point clamped at 0:
        // SplinePos 0.02 samples 0 and 0.07.
        float fPos = boss.SplinePos - 0.05f;

        if (fPos < 0f)
            fPos = 0f;

        float fPos1 = boss.SplinePos + 0.05f;

        Vector3 vSplineDir = boss.Spline.GetPosition(fPos1) - boss.Spline.GetPosition(fPos);
        SetSplineDir(vSplineDir);
    }
	
    public void Save( string strCoinName )
    {
        JellyPrefs.SaveObject(strCoinName, m_PrivateData);
    }
    public void  LoadCoin(string strCoinName )
    {
        // Replaces all motion state at once, coin state and timers included, then moves the
        // transform to the saved position.
        m_PrivateData = JellyPrefs.LoadObject(strCoinName, typeof(PrivateData)) as PrivateData;
        
        m_COTransform.position = m_PrivateData.m_vPosition;

    }

};
