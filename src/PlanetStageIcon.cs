/*
 * Keeps one stage's status, saved under the stage name plus "State" and loaded in Awake, and shows
 * a matching icon. The manager drives it: CheckIsWatingToUnlock and MakeStagesAvailable change
 * statuses, then UpdateIconImage picks the visual. Unlock makes a stage visible but locked, and
 * SetAvailable opens it or leaves it waiting for perfect levels; each change is saved at once.
 * UnlockStory sets a story flag that PlayStory later consumes by queueing the story on
 * PlanetStoryPlayer.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/PlanetStageIcon")]
public class PlanetStageIcon : MonoBehaviour
{
	/// <summary>
	/// Values are saved as ints and cast back, so members must keep their order and numbers.
	/// </summary>
	public enum EStageStatus
	{
		STAGE_STATE_HIDE = 0,
		STAGE_STATE_COMPLETED,
		STAGE_STATE_AVAILABLE,
		STAGE_STATE_NOT_AVAILABLE,
		STAGE_STATE_PERFECT,
		STAGE_STATE_WAIT_TO_UNLOCK,
	}
	
	public GameObject StageIcon;
	public int StageNumber;
	public int _NumPerfectsToUnlock;
	public Vector3 _ObeliskRotation;
	public Texture2D _Minimap;
	public GameObject _Story;
	public PlanetStageIcon _UnlockedByStage;
	public Renderer _Path;
	public bool _IsTutorial;
	public GameObject[] _UnlockStages;

	private Texture m_COButtonTex = null;
	private GameObject m_GOSelectedIcon = null;
	
	private string m_strStageName;
	private PlanetStageIcon.EStageStatus m_eStageStatus;
	
	private bool m_bStageJustFinished;
	private bool m_bStageJustUnlocked;
	
	public float TimeFadeIn = 2.0f;
	
	private bool m_bAddScaleInOut = true;
	
	public PlanetStageIcon.EStageStatus StageStatus
	{
		get {return m_eStageStatus;}
	}
	
	public string StageName
	{
		get {return m_strStageName;}
	}
	
	public bool IsStageJustFinished
	{
		get {return m_bStageJustFinished;}
		set {m_bStageJustFinished = value;}
	}
	
	public bool IsStageJustUnlocked
	{
		get {return m_bStageJustUnlocked;}
		set {m_bStageJustUnlocked = value;}
	}
	
	public bool AddScaleInOut
	{
		get {return m_bAddScaleInOut;}
		set {m_bAddScaleInOut = value;}
	}
	
	public GameObject GoSelectedIcon
	{
		get {return m_GOSelectedIcon;} 
	}
	
	void Awake()
	{
		m_strStageName = StagesNames.GetStageFileName(StageNumber);
		
		int iStageState = SecurePrefs.GetInt(m_strStageName + "State", -1);
		
		// A missing save (-1) hides the stage. A saved value outside 0 to 5 is cast as is and
		// matches no case in UpdateIconImage.
		if(iStageState == -1)
		{
			
			Debug.LogError("Nie udalo sie zalodowac stage z sava - " + StagesNames.GetStageFileName(StageNumber) + " ID = " + StageNumber);
			m_eStageStatus = PlanetStageIcon.EStageStatus.STAGE_STATE_HIDE;
			
		}
		else
		{
			m_eStageStatus = (PlanetStageIcon.EStageStatus) iStageState;
		}
			
		// The flag is deleted as it is read, so it counts for one load only.
		if(SecurePrefs.GetInt(m_strStageName + "StageJustFinished", -1) == 1)
		{			
			SecurePrefs.DeleteKey(m_strStageName + "StageJustFinished");
			IsStageJustFinished = true;
		}
	}

	void Start ()
	{
	}
	
	
	/// <summary>
	/// Registers itself, then opens each follower still NOT_AVAILABLE. For example, a follower
	/// needing 3 perfects becomes WAIT_TO_UNLOCK with 2 and AVAILABLE with 3. Either way its story
	/// is flagged and its own followers are set locked, so they show one step ahead. Followers in
	/// any other status are left alone, and each entry must carry a PlanetStageIcon.
	/// </summary>
	public void MakeStagesAvailable(int numPerfect, PlanetIconManager coManager)
	{
		coManager.AddIconJustUnlocked(this);

		for(int i = 0; i < _UnlockStages.Length; i++)
		{
			PlanetStageIcon coIcon = _UnlockStages[i].GetComponent<PlanetStageIcon>();
			if(coIcon.StageStatus == PlanetStageIcon.EStageStatus.STAGE_STATE_NOT_AVAILABLE)
			{	
				_UnlockStages[i].SetActiveRecursively(true);
				coIcon.SetAvailable(numPerfect);
				coManager.AddIconJustUnlocked(coIcon);
				if(coIcon.StageStatus == PlanetStageIcon.EStageStatus.STAGE_STATE_AVAILABLE || coIcon.StageStatus == PlanetStageIcon.EStageStatus.STAGE_STATE_WAIT_TO_UNLOCK)
				{
					coIcon.UnlockStory();
					coIcon.UnlockStages(coManager);
				}
			}
		}
	}

	/// <summary>
	/// Forces every follower to NOT_AVAILABLE whatever its status and registers it with the
	/// manager. The overload below hands each follower's animation straight to StageSelector
	/// instead.
	/// </summary>
	public void UnlockStages(PlanetIconManager coManager)
	{
		for(int i = 0; i < _UnlockStages.Length; i++)
		{
			_UnlockStages[i].SetActiveRecursively(true);
			PlanetStageIcon coIcon = _UnlockStages[i].GetComponentInChildren<PlanetStageIcon>();
			
			coIcon.Unlock();
			
			coManager.AddIconJustUnlocked(coIcon);
		}
	}
	public void UnlockStages()
	{
		for(int i = 0; i < _UnlockStages.Length; i++)
		{
			_UnlockStages[i].SetActiveRecursively(true);
			PlanetStageIcon coIcon = _UnlockStages[i].GetComponentInChildren<PlanetStageIcon>();
			
			coIcon.Unlock();
			StageSelector.instance.AddJustUnlockedStage(_UnlockStages[i].GetComponentInChildren<GUICtrlAnim>());
		}
	}
	
	public void Unlock()
	{
		m_eStageStatus = PlanetStageIcon.EStageStatus.STAGE_STATE_NOT_AVAILABLE;
		SecurePrefs.SetInt(m_strStageName + "State", (int)(m_eStageStatus));
	}	

	public void SetAvailable(int nNumPerfects)
	{	
		if(_NumPerfectsToUnlock <= nNumPerfects)
		{
			m_eStageStatus = PlanetStageIcon.EStageStatus.STAGE_STATE_AVAILABLE;	
		}
		else
		{
			m_eStageStatus = PlanetStageIcon.EStageStatus.STAGE_STATE_WAIT_TO_UNLOCK;	
		}
		
		SecurePrefs.SetInt(m_strStageName + "State", (int)(m_eStageStatus));	
		
		m_bStageJustUnlocked = true;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(transform.position, 0.05f);
	}

	/// <summary>
	/// Reports a pending story without clearing the flag; PlayStory clears it after queueing.
	/// </summary>
	public bool CheckStory()
	{
		if(_Story && SecurePrefs.GetInt(m_strStageName + "UnlockStory", 0) == 1)
		{
			return true;	
		}
		
		return false;
	}
	
	public void UnlockStory()
	{
		SecurePrefs.SetInt(m_strStageName + "UnlockStory", 1);
	}
	
	public void PlayStory()
	{
		if(_Story && SecurePrefs.GetInt(m_strStageName + "UnlockStory", 0) == 1)
		{
			PlanetStoryPlayer.instance.AddStory(_Story);	
			SecurePrefs.DeleteKey(m_strStageName + "UnlockStory");	
		}
	}
	
	/// <summary>
	/// Only a waiting stage is touched, and its state is saved even when the count is still too
	/// low.
	/// </summary>
	public void CheckIsWatingToUnlock(int nNumPerfects)
	{
		if(m_eStageStatus == PlanetStageIcon.EStageStatus.STAGE_STATE_WAIT_TO_UNLOCK)
		{
			if(_NumPerfectsToUnlock <= nNumPerfects)
			{
				m_eStageStatus = PlanetStageIcon.EStageStatus.STAGE_STATE_AVAILABLE;	
			}
		
			SecurePrefs.SetInt(m_strStageName + "State", (int)(m_eStageStatus));	
		}
	}
	
	/// <summary>
	/// The old icon is detached before Destroy, since Destroy takes effect later in the frame. A
	/// fresh copy of the StageIcon prefab is made, and the child named for the status is moved
	/// under this icon at its position. The rest of the copy is then destroyed.
	/// </summary>
	public void UpdateIconImage()
	{
		if(m_GOSelectedIcon != null)
		{
			m_GOSelectedIcon.transform.parent = null;
			Destroy(m_GOSelectedIcon);
		}
			
		GameObject Icon = (GameObject)Object.Instantiate(StageIcon);
		
		switch(m_eStageStatus)
		{
		
		case EStageStatus.STAGE_STATE_AVAILABLE:	
				
			m_GOSelectedIcon = Icon.transform.FindChild("ico02_available").gameObject;
			m_GOSelectedIcon.transform.position = transform.position;
			m_GOSelectedIcon.transform.parent = transform;
			
			// A just-unlocked icon gets its pulse later, from EvIconEndPopUp.
			if(!IsStageJustUnlocked)
			{
				m_GOSelectedIcon.AddComponent<PlanetStageIconScale>();
			}
			
			break;
		
		case EStageStatus.STAGE_STATE_COMPLETED:
			
			if(!_IsTutorial)
			{
				m_GOSelectedIcon = Icon.transform.FindChild("ico01_completed").gameObject;
			}
			else
			{
				m_GOSelectedIcon = Icon.transform.FindChild("ico06_tutorial").gameObject;
			}
			
			m_GOSelectedIcon.transform.position = transform.position;
			m_GOSelectedIcon.transform.parent = transform;
			
			break;
			
		case EStageStatus.STAGE_STATE_NOT_AVAILABLE:
			
			m_GOSelectedIcon = Icon.transform.FindChild("ico03_notavailable").gameObject;
			m_GOSelectedIcon.transform.position = transform.position;
			m_GOSelectedIcon.transform.parent = transform;	
			
			break;
			
		case EStageStatus.STAGE_STATE_PERFECT:
			
			m_GOSelectedIcon = Icon.transform.FindChild("ico04_perfect").gameObject;
			m_GOSelectedIcon.transform.position = transform.position;
			m_GOSelectedIcon.transform.parent = transform;	
			
			break;
			
		case EStageStatus.STAGE_STATE_HIDE:
			
			m_GOSelectedIcon = Icon.transform.FindChild("ico03_notavailable").gameObject;
			m_GOSelectedIcon.transform.position = transform.position;
			m_GOSelectedIcon.transform.parent = transform;	
			// A hidden stage still gets an icon child, but its whole object is switched off.
			gameObject.SetActiveRecursively(false);
			
			break;
			
		case EStageStatus.STAGE_STATE_WAIT_TO_UNLOCK:
			
			m_GOSelectedIcon = Icon.transform.FindChild("ico05_wait_for_perfect").gameObject;
			m_GOSelectedIcon.transform.position = transform.position;
			m_GOSelectedIcon.transform.parent = transform;	
			
			break;
			
		}
		
		Destroy(Icon);
		
	}
	
	/// <summary>
	/// Adds the pulse to an available icon unless AddScaleInOut is false, as the intro sets it;
	/// there, AddComponentIconScale adds the pulse instead. Either way, the just-unlocked flag is
	/// cleared.
	/// </summary>
	public void EvIconEndPopUp()
	{
		if(m_eStageStatus == PlanetStageIcon.EStageStatus.STAGE_STATE_AVAILABLE)
		{
			if(m_bAddScaleInOut)
			{
				m_GOSelectedIcon.AddComponent<PlanetStageIconScale>();
			}
		}
		
		m_bStageJustUnlocked = false;
	}
	
	public void AddComponentIconScale()
	{
		m_GOSelectedIcon.AddComponent<PlanetStageIconScale>();
	}
	
	/// <summary>
	/// Editor helper: copies the local rotation of the object named ObeliskHolder into
	/// _ObeliskRotation.
	/// </summary>
	[ContextMenu("Copy rotation from obelisk")]
	public void CopyRotationFromObelisk()
	{
		_ObeliskRotation = GameObject.Find("ObeliskHolder").transform.localRotation.eulerAngles;
	}
}
