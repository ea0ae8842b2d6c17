using UnityEngine;

/// <summary>
/// A build spot of the stage. It holds at most one tower; a tower takes it when dropped on it and
/// frees it when sold or removed.
/// </summary>
[AddComponentMenu("Scripts/Stage/TowerPlace")]
public class TowerPlace : MonoBehaviour
{
	// A drop point this close to the place (on the ground plane) is on the place.
	public float _Radius = 0.3f;
	public float _PopUpTime = 0.5f;
	// Scale factor over the pop-up, time and value from 0 to 1.
	public AnimationCurve _PopUpCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.7f, 1.2f), new Keyframe(1.0f, 1.0f));

	#region private fields
	Tower m_COTower = null;
	Transform m_COTransform;
	Vector3 m_vInitScale;
	float m_fPopUpTimer;
	#endregion

	#region properties
	/// <summary>
	/// True while no tower stands on the place (a destroyed tower leaves it free).
	/// </summary>
	public bool IsFree
	{
		get
		{
			return m_COTower == null;
		}
	}

	public Tower TowerOnPlace
	{
		get
		{
			return m_COTower;
		}
	}
	#endregion

	#region life
	void Awake()
	{
		m_COTransform = transform;
		m_vInitScale = m_COTransform.localScale;

		// Update only runs the pop-up.
		enabled = false;
	}

	void Update()
	{
		m_fPopUpTimer += Time.deltaTime;
		if (m_fPopUpTimer >= _PopUpTime)
		{
			m_fPopUpTimer = _PopUpTime;
			enabled = false;
		}

		m_COTransform.localScale = m_vInitScale * _PopUpCurve.Evaluate(m_fPopUpTimer / _PopUpTime);
	}
	#endregion

	#region public
	/// <summary>
	/// The tower now stands on this place.
	/// </summary>
	public void SetTower(Tower coTower)
	{
		m_COTower = coTower;
	}

	/// <summary>
	/// The tower left the place; another one can be built here.
	/// </summary>
	public void FreePlace()
	{
		m_COTower = null;
	}

	/// <summary>
	/// True when vPos lies on the place, heights not counted.
	/// </summary>
	public bool IsOnPlace(Vector3 vPos)
	{
		Vector3 vDist = vPos - m_COTransform.position;
		vDist.y = 0.0f;
		return vDist.magnitude <= _Radius;
	}

	/// <summary>
	/// The place grows from nothing to its size, once the stage intro has ended.
	/// </summary>
	public void ActivatePopUp()
	{
		m_fPopUpTimer = 0.0f;
		m_COTransform.localScale = m_vInitScale * _PopUpCurve.Evaluate(0.0f);
		enabled = true;
	}

	public void RestartStage()
	{
		FreePlace();

		m_COTransform.localScale = m_vInitScale;
		enabled = false;
	}
	#endregion
}
