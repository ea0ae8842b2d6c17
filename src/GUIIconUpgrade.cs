/*
 * Shows one tower's upgrade icon, its price and a progress ring while the tower upgrades, then
 * hides the icon and destroys it. onClickTower must hand over the tower before the first Update,
 * because Update destroys the icon whenever the tower is null. While the tower reports
 * TOWER_UPGRADING, each frame copies its upgrade percent into the ring. Once the tower stops
 * upgrading, the ScaleShake hide animation starts. The object is destroyed when ScaleShake reports
 * HEAD_STATE_HIDE, and the hide-end event clears every mesh.
 */
using UnityEngine;

[RequireComponent (typeof(ScaleShake))]
[AddComponentMenu("Scripts/GUI/GUIIconUpgrade")]

public class GUIIconUpgrade : MonoBehaviour 
{
	public ScaleShake _ScaleShake;
	
	public GameObject _TextUpgradePrice;
	
	public MeshRenderer _MeshObjActive;
	public MeshRenderer _MeshObjNotActive;
	public MeshRenderer _MeshUpgradeProgress;
	public ProgressRing _ProgressRing;
	
	public AudioSource _SfxPressed;
	 	
	private TextMesh m_COTextUpgradePrice;
	private MeshRenderer m_COMeshUpgradePrice;
	
	private Tower m_COTower;
	
	private enum EStatus
	{
		UPGRADING,
		HIDING,
		DESTROYED
	}
	/// <summary>
	/// Starts as UPGRADING, the enum's first value, because nothing assigns it before Update runs.
	/// </summary>
	private EStatus m_eStatus;
	
	void Awake () 
	{
		if( transform.GetChildCount() == 0)
			Debug.Log("Tower button nie ma dziecka z obrazkiem nieaktywnej wiezy");
		m_COTextUpgradePrice = _TextUpgradePrice.GetComponent<TextMesh>();
		m_COMeshUpgradePrice = _TextUpgradePrice.GetComponent<MeshRenderer>();
		
		_ProgressRing.enabled = false;
		_MeshObjActive.enabled = false;
		_MeshObjNotActive.enabled = false;
		_MeshUpgradeProgress.enabled = false;
		
		_ScaleShake.EventEndHiding += EventEndHiding;
	}

	void Start () 
	{
	}

	void Update () 
	{
		if (m_COTower == null)
		{
			Destroy(this.gameObject);
			// Setting DESTROYED before the switch sends control to the empty case, so the
			// UPGRADING branch never reads the null tower.
			m_eStatus = EStatus.DESTROYED;
		}
		
		switch(m_eStatus)
		{
		case EStatus.UPGRADING:
		
		if (m_COTower.TowerState == Tower.ETowerState.TOWER_UPGRADING)
		{
			UpdateUpgradeProgress();
		}
		else
		{
			onUnselectTower();
			m_eStatus = EStatus.HIDING;
		}
		
		break;
		
		case EStatus.HIDING:
		
		// HEAD_STATE_HIDE marks the end of the hiding animation; checking it any earlier would
		// cut the shrink short.
		if (_ScaleShake.getState() == ScaleShake.eHEAD_STATE.HEAD_STATE_HIDE)
		{
			Destroy(this.gameObject);
			m_eStatus = EStatus.DESTROYED;
		}
		
		break;
		
		case EStatus.DESTROYED:
		
		break;
		}
	}
	
	private void EvClick()
	{
	}
	
	public void PlaySoundUpgrade()
	{
		_SfxPressed.Play();
	}

	public void onClickTower(Tower tower)
	{
		m_COTower = tower;
		InitIcon();
		UpdateUpgradeProgress();
	}
	
	public void onUnselectTower()
	{
		_ScaleShake.SetVisible();
		_ScaleShake.InitScale = false;
		_ScaleShake.enabled = true;
		_ScaleShake.StartHiding();
	}
	
	public void onSellTower(Tower tower)
	{
		_ScaleShake.StartHiding();
	}
	
	void InitIcon()
	{
		_MeshObjActive.enabled = true;
		// Always false here, because the active mesh was just enabled; the price text is shown
		// together with the active mesh.
		_MeshObjNotActive.enabled = !_MeshObjActive.enabled;
		
		m_COMeshUpgradePrice.enabled = _MeshObjActive.enabled;
		
		m_COTextUpgradePrice.text = m_COTower.UpgradeCost.ToString();
	}
	
	public void UpdateUpgradeProgress()
	{
		_MeshObjActive.enabled = true;
		
		_ProgressRing.enabled = true;
		_MeshUpgradeProgress.enabled = true;
		
		// Refreshed from the tower every frame while it is upgrading.
		_ProgressRing.Percent = m_COTower.PercentToUpgrade;
		_ProgressRing.enabled = true;
	}
	
	void EventEndHiding()
	{
		_MeshObjActive.enabled = false;
		_MeshObjNotActive.enabled = false;
		m_COMeshUpgradePrice.enabled = false;
		_MeshUpgradeProgress.enabled = false;
		_ProgressRing.enabled = false;
	}
	
	public void Restart()
	{
		onUnselectTower();
	}
}
