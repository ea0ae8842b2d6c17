/*
 * Shrinks the object from its scale at Start to zero over _TimeScale seconds, then performs
 * _EndAction: nothing, disable this component, or destroy or deactivate the object. A _TimeScale
 * of zero or less zeroes the scale and performs the action at once in Start.
 */
using UnityEngine;

public class ScaleToZero : MonoBehaviour
{
	public float _TimeScale = 0.5f;
	public enum EAction
	{
		NOTHING				=	0,
		COMPONENT_DISABLE,
		DESTROY,
		OBJECT_DEACTIVATE
	}
	
	public EAction _EndAction;

	private Vector3 m_vBaseScale;
	
	private Transform	m_COTransform;
	private float		m_fTimer;
	
	void Awake ()
	{
		m_COTransform = transform;
	}

	void Start ()
	{
		if (_TimeScale > 0.0f)
		{
			m_vBaseScale = m_COTransform.localScale;
			m_fTimer = _TimeScale;
		}
		else
		{
			m_COTransform.localScale = Vector3.zero;
			DoAction();
		}
	}
	
	void Update ()
	{
		m_fTimer -= Time.deltaTime;
		
		if (m_fTimer > 0)
		{
			// Linear step: a base scale of 1 over 0.5 s removes 2 units per second.
			m_COTransform.localScale -= (m_vBaseScale/_TimeScale)*Time.deltaTime;
		}
		else
		{
			m_COTransform.localScale = Vector3.zero;
			DoAction();
		}
	}
	
	void DoAction ()
	{
		switch (_EndAction)
		{
			case EAction.NOTHING:																												break;
			case EAction.DESTROY:				Destroy(gameObject);																		break;
			case EAction.COMPONENT_DISABLE:		enabled = false;																			break;
			case EAction.OBJECT_DEACTIVATE:		gameObject.SetActiveRecursively(false);														break;
		}
	}
}
