/*
 * Power-up cloud that slides in from the level edge, then drifts under device tilt and strikes one
 * random monster in its bounding sphere at intervals until its time ends. LogicManager's update
 * event drives three states: SHOWING moves along _AnimShowing from a start point to the target,
 * ACTIVE counts down, follows tilt and strikes, and HIDING does nothing while the StormCloudFinish
 * animation plays. EvEndAnimation destroys the object, and Stop enters HIDING from any other
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Power Up's/Storm Cloud Object")]
public class StormCloud : MonoBehaviour {
    public Vector3 _OffsetFromPool;

    /// <summary>
    /// Offset and radius of the sphere used for the monster query and the gizmo.
    /// </summary>
    public Vector3 _BSOffset = new Vector3(0, 0, 0);
    public float _BSRadius = 0.5f;

    public float _ActiveTime = 10.0f;
    public float _StormPower = 5.0f;
    public float _AccelerometrSpeed = 1.5f;
    /// <summary>
    /// Seconds between strikes; 0.5 allows at most two per second.
    /// </summary>
    public float _TimeBtwLightnings = 0.5f;


    /// <summary>
    /// Emits only while the last query found monsters.
    /// </summary>
    public ParticleEmitter _FxStorm = null;

    private Vector3 m_vDestPos;
    private Vector3 m_vPostion;
    private float m_fTimeToHitLightning = 0.0f;
    private Vector3 m_vLeftTopLevelBound;
    private Vector3 m_vRightBottomLevelBound;

    private List<MonsterManager.CMonsterDistPair> m_vMonstersInCloud = new List<MonsterManager.CMonsterDistPair>();
	
	private Vector3 m_vDeltaAccelerometr;	
	private Quaternion m_vFixRotation;

    private Vector3 m_vInitPos;
    private Vector3 m_vDir;

    public float _TimeAnimShowing = 0.5f;
    public AnimationCurve _AnimShowing;

    private float m_fTimerAnimShowing = 0.0f;
    enum EState {
        HIDING = 0,
        ACTIVE,
        SHOWING
    }

    private EState m_eState = EState.SHOWING;

    private iPhoneScreenOrientation m_eCurrorientation;
    private float m_fTimer = 0;
    private Transform m_COTransform;
    private AudioSource m_COSfx;

    void Awake()
    {
        m_COSfx = GetComponent<AudioSource>();
    }

    void Start()
    {
        m_COTransform = transform;
        // init private
        m_vDestPos = m_COTransform.position + _OffsetFromPool;
        
        m_vLeftTopLevelBound = Level.instance.LeftTopScreenBound;
        m_vRightBottomLevelBound = Level.instance.RightBottomScreenBound;
        m_eState = EState.SHOWING;

        // The entry starts at the target point with x moved 2 units past the RightBottom x bound.
        m_vInitPos = m_vDestPos;
        m_vInitPos.x = m_vRightBottomLevelBound.x + 2.0f;
        m_COTransform.position = m_vInitPos;
		
        // Whole entry path, scaled by the curve each tick.
        m_vDir = m_vDestPos - m_vInitPos;

        m_eCurrorientation = iPhoneSettings.screenOrientation;
        m_vFixRotation = HelperClass.CalibrateAccelerometer();
		
        LogicManager.EventLogicUpdate += LogicUpdate;
    }

    void OnDestroy()
    {
        LogicManager.EventLogicUpdate -= LogicUpdate;
    }

    void LogicUpdate()
    {
        switch (m_eState)
        {
            case EState.SHOWING:
                UpdateShowing();
                break;
            case EState.ACTIVE:
                UpdateActive();
                break;
            case EState.HIDING:
                break;
        }
    }

	void UpdateAccelerometr()
	{
        if (m_eCurrorientation != iPhoneSettings.screenOrientation)
        {
            m_eCurrorientation = iPhoneSettings.screenOrientation;
            m_vFixRotation = HelperClass.CalibrateAccelerometer();
        }

        m_vDeltaAccelerometr = HelperClass.FixAcceleration(Input.acceleration, ref m_vFixRotation);

        if (iPhoneSettings.screenOrientation == iPhoneScreenOrientation.LandscapeLeft)
        {
            m_vDeltaAccelerometr.z = m_vDeltaAccelerometr.x;
            m_vDeltaAccelerometr.x = -m_vDeltaAccelerometr.y;                                
        }
        else if (iPhoneSettings.screenOrientation == iPhoneScreenOrientation.LandscapeRight)
        {
            m_vDeltaAccelerometr.z = -m_vDeltaAccelerometr.x;
            m_vDeltaAccelerometr.x = m_vDeltaAccelerometr.y;                        
        }
        
		m_vDestPos += (m_vDeltaAccelerometr * (_AccelerometrSpeed * LogicManager.deltaTime));				
        // On x the clamp takes LeftTop as the lower bound and RightBottom as the upper.
        m_vDestPos.x = Mathf.Clamp(m_vDestPos.x, m_vLeftTopLevelBound.x, m_vRightBottomLevelBound.x);
        m_vDestPos.z = Mathf.Clamp(m_vDestPos.z, m_vRightBottomLevelBound.z, m_vLeftTopLevelBound.z);
	}
	
    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position + _BSOffset, (_BSRadius));
    }

    void UpdateShowing()
    {
        // The entry is timed with frame time even though it runs from the logic tick.
        m_fTimerAnimShowing += Time.deltaTime;
        if (m_fTimerAnimShowing >= _TimeAnimShowing)
        {
            // Clamping makes the last tick evaluate the curve at exactly 1; with _TimeAnimShowing
            // 0.5 and timer 0.25 the curve is read at 0.5.
            m_fTimerAnimShowing = _TimeAnimShowing;
            m_eState = EState.ACTIVE;
        }
        m_COTransform.position = m_vInitPos + (m_vDir * _AnimShowing.Evaluate(m_fTimerAnimShowing / _TimeAnimShowing));
    }

    void UpdateActive()
    {
        // Only this state stops outside normal mode; the entry keeps playing.
        if (Level.instance.StageState != Level.EGameState.MODE_NORMAL)
            return;       
		
		_ActiveTime -= LogicManager.deltaTime;
        if (_ActiveTime > 0.0f)
        {
            UpdateAccelerometr();
            m_vPostion = m_COTransform.position;
            m_vPostion.x = Mathf.Lerp(m_vPostion.x, m_vDestPos.x, 0.1f);
            m_vPostion.z = Mathf.Lerp(m_vPostion.z, m_vDestPos.z, 0.1f);
            m_vPostion.y = 1.0f;
            m_COTransform.position = m_vPostion;
            UpdateMonstersInCloud2();
        }
        else
        {
            // The power ends here, and HIDING makes later ticks do nothing until the object is
            // destroyed.
            TSingleton<PowerUpManager>.singleton.EndPowerStormCloud();
            gameObject.animation.Play("StormCloudFinish");
            m_eState = EState.HIDING;
        }
    }

	void UpdateMonstersInCloud()
	{
        if (m_fTimeToHitLightning > 0.0f)
            m_fTimeToHitLightning -= LogicManager.deltaTime;

        if (m_fTimeToHitLightning <= 0.0f)
        {
            m_fTimeToHitLightning = 1.0f;
        }

        MonsterManager.instance.GetMonstersInRange(ref m_vMonstersInCloud, m_COTransform.position + _BSOffset, _BSRadius);
        if (m_vMonstersInCloud.Count > 0)
        {
            Monster pmOActor;
            for (int i = 0; i < m_vMonstersInCloud.Count; i++)
            {
                pmOActor = m_vMonstersInCloud[i].m_COObj;
                pmOActor.Hit(_StormPower * LogicManager.deltaTime);
            }
            m_vMonstersInCloud.Clear();
        }
    }
    void UpdateMonstersInCloud2()
    {
        // The countdown uses frame time and stops at zero or below.
        if (m_fTimer > 0.0f)
            m_fTimer -= Time.deltaTime;

        // With no monster in range the timer stays expired, so the query repeats every tick until
        // one appears.
        if (m_fTimer <= 0.0f)
        {
            MonsterManager.instance.GetMonstersInRange(ref m_vMonstersInCloud, m_COTransform.position + _BSOffset, _BSRadius);
            if (m_vMonstersInCloud.Count > 0)
            {
                _FxStorm.emit = true;
                // Integer Random.Range excludes the maximum, so any index in the list can be
                // picked.
                int nIndex = Random.Range(0, m_vMonstersInCloud.Count);
                m_vMonstersInCloud[nIndex].m_COObj.EvHitByTesla(_StormPower);
                m_vMonstersInCloud.Clear();
                m_fTimer = _TimeBtwLightnings;
                // The sound restarts only after it has finished, so quick strikes do not cut it
                // off.
                if (!m_COSfx.isPlaying)
                    m_COSfx.Play();
            }
            else
                _FxStorm.emit = false;
        }
    }

    #region Events
    private void EvMouseLBClick() 
    {
    }

    public void Stop()
    {
        // The guard keeps a second call from restarting the finish animation.
        if (m_eState != EState.HIDING)
        {
            gameObject.animation.Play("StormCloudFinish");
            m_eState = EState.HIDING;
        }
    }

    public void EvEndAnimation()
    {
        // Destroying the object runs OnDestroy, which unhooks LogicUpdate.
        Destroy(gameObject);
    }
	#endregion
	
    //----------LOAD SAVE COINS------------------------------------------------
    public void Save(string strCoinName) {
    }

	public void LoadCoin(string strCoinName) {
	}
	//-------------------------------------------------------------------------
}
