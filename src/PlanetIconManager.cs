/*
 * Sets up the stage icons around a planet and gathers the ones that should play an unlock
 * animation. Start runs in a fixed order. First, waiting stages are promoted by the saved count of
 * perfect levels and finished stages open their followers. Only then are icon images, path
 * materials and the obelisk set, since these read the settled statuses. Icons join the
 * just-unlocked list through AddIconJustUnlocked, and the list goes to StageSelector at the end.
 */
using UnityEngine;
using System.Collections.Generic;


public class PlanetIconManager : MonoBehaviour
{
	public GameObject _TextStartHere;
	public GameObject _Obelisk;
	public Material _PathOn;
	
	public PlanetStageIcon[] _Icons;

	List<PlanetStageIcon> m_vJustUnlocked = new List<PlanetStageIcon>();
	
	private int m_nNumPerfects;
	
	
	void Awake()
	{
		m_nNumPerfects = SecurePrefs.GetInt ("NumPerfectLevels", 0);
	}
	
	
	void Start ()
	{
		CheckWaitingStages();
		CheckJustUnlockedStages();
		InitIconsImage();
		InitObelisk();
		StartShowingIcons();
	}
	
	private void InitObelisk()
	{
		// Walks back from the last icon, so the obelisk faces the highest-index stage that is
		// reached. If none is reached, its rotation is left as it was.
		for(int i = _Icons.Length - 1; i >= 0; i--)
		{
			if(_Icons[i].StageStatus == PlanetStageIcon.EStageStatus.STAGE_STATE_AVAILABLE ||
				_Icons[i].StageStatus == PlanetStageIcon.EStageStatus.STAGE_STATE_COMPLETED ||
				_Icons[i].StageStatus == PlanetStageIcon.EStageStatus.STAGE_STATE_PERFECT)
			{
				_Obelisk.transform.localRotation = Quaternion.Euler(_Icons[i]._ObeliskRotation);
				break;
			}
		}
	}
	
	private void InitIconsImage()
	{
		for(int i = 0; i < _Icons.Length; i++)
		{
			_Icons[i].UpdateIconImage();
			
			if(_Icons[i]._Path != null)
			{
				_Icons[i]._Path.gameObject.active = true;
				
				if(_Icons[i].StageStatus == PlanetStageIcon.EStageStatus.STAGE_STATE_AVAILABLE ||
				_Icons[i].StageStatus == PlanetStageIcon.EStageStatus.STAGE_STATE_COMPLETED ||
				_Icons[i].StageStatus == PlanetStageIcon.EStageStatus.STAGE_STATE_PERFECT)
				{
					// Paths of icons not yet reached are shown but keep their existing material.
					_Icons[i]._Path.material = _PathOn; 
				}
			}
		}
	}
	
	private void CheckJustUnlockedStages()
	{	
		for(int i = 0; i < _Icons.Length; i++)
		{
			if(_Icons[i].IsStageJustFinished)
			{
				_Icons[i].MakeStagesAvailable(m_nNumPerfects, this);
			}
		}
	}
	
	private void CheckWaitingStages()
	{
		for(int i = 0; i < _Icons.Length; i++)
		{
			_Icons[i].CheckIsWatingToUnlock (m_nNumPerfects);
		}
	}
	
	
	public void AddIconJustUnlocked(PlanetStageIcon coIcon)
	{
		m_vJustUnlocked.Add(coIcon);	
	}
	
	private void StartShowingIcons()
	{
		if(m_vJustUnlocked.Count > 0)
		{
			// Only the first just-unlocked icon's animation gets a 1.5-second delay; the others
			// keep theirs.
			m_vJustUnlocked[0].GetComponentInChildren<GUICtrlAnim>().Delay = 1.5f;
		}
		
		for(int i = 0; i < m_vJustUnlocked.Count; i++)
		{
			StageSelector.instance.AddJustUnlockedStage(m_vJustUnlocked[i].GetComponentInChildren<GUICtrlAnim>());
		}
	}
	
	public void InitIconsForIntro()
	{
		_Obelisk.SetActiveRecursively(true);
		_Icons[0].gameObject.SetActiveRecursively(true);
		// With 0 perfects, the first icon becomes available only if it needs none; otherwise it
		// waits. Its followers are then set locked and registered, and the list is never empty at
		// the handover below.
		_Icons[0].SetAvailable(0);
		AddIconJustUnlocked(_Icons[0]);
		_Icons[0].UnlockStages(this);
		_Icons[0].AddScaleInOut = false;
		InitIconsImage();
		
		if(m_vJustUnlocked.Count > 0)
		{
			m_vJustUnlocked[0].GetComponentInChildren<GUICtrlAnim>().Delay = 0.0f;
		}
		
		StageSelector.instance.AddJustUnlockedStage(m_vJustUnlocked[0].GetComponentInChildren<GUICtrlAnim>());
		_Icons[1].gameObject.SetActiveRecursively(false);
	}
	
	public void AddTextStartHere()
	{
		_TextStartHere.transform.parent = _Icons[0].transform.GetChild(0);
		_TextStartHere.transform.localRotation = Quaternion.identity;
		_TextStartHere.transform.localPosition = new Vector3(-0.258435f,	0.1465456f,	-0.2366778f);
		_TextStartHere.SetActiveRecursively(true);
		_TextStartHere.GetComponent<DialogBounceScaleInOut>().Visible = true;
		// The collider on the first icon's first child grows to a 0.45 radius along with the
		// attached text.
		_TextStartHere.transform.parent.GetComponent<SphereCollider>().radius = 0.45f;
	}
	
	public void SetActiveRecursively(bool bAcrive)
	{
		for(int i = 0; i < _Icons.Length; i++)
		{
			_Icons[i].gameObject.SetActiveRecursively(bAcrive);
		}
	}
	
	public void EvAnimacionEnterPlanetEnded()
	{
		_Icons[0].AddComponentIconScale();
		AddTextStartHere();
	}

	[ContextMenu("SetPathToIcons")]
	public void SetPathToIcons()
	{
		for(int i = 0; i < _Icons.Length; i++)
		{
			if(_Icons[i].transform.childCount > 0)
			{
				_Icons[i]._Path = _Icons[i].transform.GetChild(0).renderer;
			}
		}
	}
}
