/*
 * Power-up cloud that drifts over the level under device tilt and slows every monster inside its
 * sphere collider until its time runs out. Start sets a target point offset from the spawn
 * position, caches the level's screen bounds and an accelerometer calibration, and hooks
 * LogicUpdate to LogicManager's update event, which OnDestroy unhooks. Each logic tick in normal
 * mode counts down, moves the target by tilt, eases the cloud toward it and applies the slow. When
 * time is up it passes its first child icon to FxManager, tells PowerUpManager the power ended and
 * destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Power Up's/Slow Cloud Object")]
public class SlowCloud : MonoBehaviour
{
    public Vector3 _OffsetFromPool;
    /// <summary>
    /// Decremented in place, so it also holds the remaining time.
    /// </summary>
    public float _ActiveTime = 10.0f;
    public float _SlowValue = 0.75f;
    public float _SlowValueActiveTime = 1.0f;
    public float _AccelerometrSpeed = 1.5f;

    private Vector3 m_vDestPos;
    private Vector3 m_vPostion;
    private Vector3 m_vLeftTopLevelBound;
    private Vector3 m_vRightBottomLevelBound;
    private Vector3 m_vDeltaAccelerometr;
    private Quaternion m_vFixRotation;
    private List<MonsterManager.CMonsterDistPair> m_vMonstersInCloud = new List<MonsterManager.CMonsterDistPair>();

    private iPhoneScreenOrientation m_eCurrorientation;

    void Start()
    {
        // init private
        m_vDestPos = transform.position + _OffsetFromPool;
        m_vLeftTopLevelBound = Level.instance.LeftTopScreenBound;
        m_vRightBottomLevelBound = Level.instance.RightBottomScreenBound;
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
        // The countdown and movement both stop while the stage is not in normal mode.
        if (Level.instance.StageState != Level.EGameState.MODE_NORMAL)
            return;

        _ActiveTime -= LogicManager.deltaTime;
        if (_ActiveTime > 0.0f)
        {
            UpdateAccelerometr();
            m_vPostion = transform.position;
            // Lerp by 0.1 covers a tenth of the remaining gap per tick, so the approach slows near
            // the target: x 0 toward 5 gives 0.5, then 0.95.
            m_vPostion.x = Mathf.Lerp(m_vPostion.x, m_vDestPos.x, 0.1f);
            m_vPostion.z = Mathf.Lerp(m_vPostion.z, m_vDestPos.z, 0.1f);
            // Height is pinned to 1 whatever the target's y.
            m_vPostion.y = 1.0f;
            transform.position = m_vPostion;
			UpdateMonstersInCloud();
        }
        else
        {
            // GetChild(0) throws if the cloud has no children, so the icon must be its first
            // child.
            GameObject vGOIcon = transform.GetChild(0).gameObject;
            FxManager.instance.EnableEmitingFx(vGOIcon, false);
            FxManager.instance.AddFx(vGOIcon);
            
            TSingleton<PowerUpManager>.singleton.EndPowerSlowCloud();
			
			Destroy(gameObject);
		}
    }
	
	void UpdateAccelerometr() {
        // A change of screen orientation triggers a new calibration before the tilt is read.
        if (m_eCurrorientation != iPhoneSettings.screenOrientation)
        {
            m_eCurrorientation = iPhoneSettings.screenOrientation;
            m_vFixRotation = HelperClass.CalibrateAccelerometer();
        }

        m_vDeltaAccelerometr = HelperClass.FixAcceleration(Input.acceleration, ref m_vFixRotation);

        // In landscape the device axes are remapped onto world x and z, with opposite signs for
        // left and right; other orientations use the corrected vector as it is.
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
        // Example: speed 1.5, tick 0.02, tilt 0.5 on x moves the target 0.015 units.
        m_vDestPos += (m_vDeltaAccelerometr * (_AccelerometrSpeed * LogicManager.deltaTime));
        // Mathf.Clamp takes RightBottom as the lower and LeftTop as the upper bound on both axes.
        m_vDestPos.x = Mathf.Clamp(m_vDestPos.x, m_vRightBottomLevelBound.x, m_vLeftTopLevelBound.x);
        m_vDestPos.z = Mathf.Clamp(m_vDestPos.z, m_vRightBottomLevelBound.z, m_vLeftTopLevelBound.z);		
	}

    void OnDrawGizmos()
    {
    }

    void UpdateMonstersInCloud()
    {
        // The collider must be a SphereCollider; its radius is the query range, and the list is
        // reused between ticks and cleared after use.
        MonsterManager.instance.GetMonstersInRange(ref m_vMonstersInCloud, transform.position, (collider as SphereCollider).radius);
        if (m_vMonstersInCloud.Count > 0)
        {
            Monster pmOActor;
            for (int i = 0; i < m_vMonstersInCloud.Count; i++)
            {
                pmOActor = m_vMonstersInCloud[i].m_COObj;
                pmOActor.EvStayInSlowCloud(_SlowValueActiveTime, _SlowValue);
            }
            m_vMonstersInCloud.Clear();
        }
    }
    #region events
    private void EvMouseLBClick()
    {
    }
    #endregion

    //----------LOAD SAVE COINS------------------------------------------------
    public void Save(string strCoinName)
    {
    }

    public void LoadCoin(string strCoinName)
    {
    }
    //-------------------------------------------------------------------------
}
