using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The tornado power-up: steered by tilting the device like the storm cloud, it throws every
/// monster it meets off the path (a throw always kills). When its time runs out it ends the
/// power-up through PowerUpManager and plays its finish animation, whose EvEndAnimation event
/// destroys it.
/// </summary>
[AddComponentMenu("Scripts/Power Up's/Tornado Object")]
public class Tornado : MonoBehaviour
{
	public Vector3 _OffsetFromPool;

	public Vector3 _BSOffset = new Vector3(0, 0, 0);
	public float _BSRadius = 0.5f;

	public float _ActiveTime = 10.0f;
	public float _AccelerometrSpeed = 1.5f;

	private Vector3 m_vDestPos;
	private Vector3 m_vPostion;
	private Vector3 m_vLeftTopLevelBound;
	private Vector3 m_vRightBottomLevelBound;
	private Vector3 m_vDeltaAccelerometr;
	private Quaternion m_vFixRotation;

	private List<MonsterManager.CMonsterDistPair> m_vMonstersInTornado = new List<MonsterManager.CMonsterDistPair>();

	enum EState {
		HIDING = 0,
		ACTIVE,
	}

	private EState m_eState = EState.ACTIVE;

	private iPhoneScreenOrientation m_eCurrorientation;
	private Transform m_COTransform;

	#region MonoBehaviour
	void Start()
	{
		m_COTransform = transform;
		// PowerUpManager has put the tornado at the tapped point before Start.
		m_vDestPos = m_COTransform.position + _OffsetFromPool;

		m_vLeftTopLevelBound = Level.instance.LeftTopScreenBound;
		m_vRightBottomLevelBound = Level.instance.RightBottomScreenBound;
		m_eState = EState.ACTIVE;

		m_eCurrorientation = iPhoneSettings.screenOrientation;
		m_vFixRotation = HelperClass.CalibrateAccelerometer();

		LogicManager.EventLogicUpdate += LogicUpdate;
	}

	void OnDestroy()
	{
		LogicManager.EventLogicUpdate -= LogicUpdate;
	}
	#endregion

	void LogicUpdate()
	{
		switch (m_eState)
		{
			case EState.ACTIVE:
				UpdateActive();
				break;
			case EState.HIDING:
				break;
		}
	}

	void UpdateActive()
	{
		// The active time does not run outside normal play.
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
			UpdateMonstersInTornado();
		}
		else
		{
			TSingleton<PowerUpManager>.singleton.EndPowerPowerTornado();
			gameObject.animation.Play("TornadoFinish");
			m_eState = EState.HIDING;
		}
	}

	void UpdateAccelerometr()
	{
		// Recalibrated when the screen orientation changes.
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
		// Kept on the screen: x from the left bound to the right one, z from the bottom to the top.
		m_vDestPos.x = Mathf.Clamp(m_vDestPos.x, m_vLeftTopLevelBound.x, m_vRightBottomLevelBound.x);
		m_vDestPos.z = Mathf.Clamp(m_vDestPos.z, m_vRightBottomLevelBound.z, m_vLeftTopLevelBound.z);
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(transform.position + _BSOffset, _BSRadius);
	}

	void UpdateMonstersInTornado()
	{
		MonsterManager.instance.GetMonstersInRange(ref m_vMonstersInTornado, m_COTransform.position + _BSOffset, _BSRadius);
		if (m_vMonstersInTornado.Count > 0)
		{
			for (int i = 0; i < m_vMonstersInTornado.Count; i++)
			{
				// A monster already thrown, a boss or one in another state refuses the hit.
				if (m_vMonstersInTornado[i].m_COObj.EvHitByTornado(m_COTransform.position))
				{
					JDAchievements.instance.EvTornadoKilledMonster();
				}
			}
			m_vMonstersInTornado.Clear();
		}
	}

	#region Events
	/// <summary>
	/// Ends the tornado early with its finish animation; PowerUpManager is not told.
	/// </summary>
	public void Stop()
	{
		if (m_eState != EState.HIDING)
		{
			gameObject.animation.Play("TornadoFinish");
			m_eState = EState.HIDING;
		}
	}

	public void EvEndAnimation()
	{
		Destroy(gameObject);
	}
	#endregion
}
