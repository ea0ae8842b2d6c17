using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The brain building of a stage: a tap on it opens the research menu, and a research started
/// there runs for _ResearchTime, then unlocks its tower for building. One research at a time.
/// </summary>
[AddComponentMenu("Scripts/Stage/TowerBrain")]
public class TowerBrain : MonoBehaviour
{
	public static TowerBrain instance;

	#region public delegates
	public delegate void delegateEvString(string strTowerName);
	#endregion

	#region static events
	// Raised with the prefab name of the tower just invented ("Tower Twin", "Tower Tesla"...).
	public static event delegateEvString EventReasearchCompleted;
	#endregion

	// Tower prefabs that can be researched in this stage.
	public GameObject[] _AvailableTowers;
	public float _ResearchTime = 10.0f;
	// Hint over the brain, shown by the brain tower tutorial.
	public GameObject _Tutorial;

	#region private fields
	PrivateData m_PrivateData = new PrivateData();
	GuiButtonBrainTower m_COResearchButton = null;
	List<string> m_lResearched = new List<string>();
	#endregion

	#region properties
	public bool IsResearching
	{
		get
		{
			return m_PrivateData.m_bResearching;
		}
	}
	#endregion

	#region life
	void Awake()
	{
		if (instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);

		instance = this;
	}

	void Start()
	{
		LogicManager.EventLogicUpdate += LogicUpdate;
	}

	void OnDestroy()
	{
		LogicManager.EventLogicUpdate -= LogicUpdate;
	}

	void LogicUpdate()
	{
		if (m_PrivateData.m_bResearching)
		{
			m_PrivateData.m_fTimer -= LogicManager.deltaTime;
			if (m_PrivateData.m_fTimer <= 0.0f)
			{
				m_PrivateData.m_fTimer = 0.0f;
				EndResearch();
			}
		}
	}
	#endregion

	#region public
	public bool IsAvailableTower(GameObject goTower)
	{
		for (int i = 0; i < _AvailableTowers.Length; i++)
		{
			if (_AvailableTowers[i].name == goTower.name)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Starts researching the button's tower; the button moves aside with the thinking icon.
	/// </summary>
	public void StartResearch(GuiButtonBrainTower coButton)
	{
		StartResearch(coButton, _ResearchTime);
	}

	public void ShowTutorial(bool bShow)
	{
		_Tutorial.SetActiveRecursively(bShow);
	}

	/// <summary>
	/// Research stops and nothing stays invented; the buttons are reset by GUIMenuTowerBrain.
	/// </summary>
	public void RestartStage()
	{
		m_PrivateData.m_bResearching = false;
		m_PrivateData.m_fTimer = 0.0f;
		m_COResearchButton = null;
		m_lResearched.Clear();
	}
	#endregion

	#region events
	void EvMouseLBClick()
	{
		// While the brain is thinking, it takes no new research.
		if (!m_PrivateData.m_bResearching)
			GUIMenuTowerBrain.instance.ShowMenu();
	}
	#endregion

	#region private
	void StartResearch(GuiButtonBrainTower coButton, float fTime)
	{
		m_COResearchButton = coButton;
		m_PrivateData.m_bResearching = true;
		m_PrivateData.m_fTimer = fTime;

		coButton.EvResearchStarted();

		GUIMenuTowerBrain.instance.HideMenu();
		GUIMenuTowerBrain.instance.ShowResearchTower(coButton);
	}

	void EndResearch()
	{
		GuiButtonBrainTower coButton = m_COResearchButton;

		m_PrivateData.m_bResearching = false;
		m_COResearchButton = null;
		m_lResearched.Add(coButton.name);

		GUICamera.instance.UnlockTower(coButton.AvailableTower);
		coButton.EvResearchCompleted();
		GUIMenuTowerBrain.instance.ShowResearchComplited(coButton);

		JDAchievements.instance.EvTowerInvented();

		if (EventReasearchCompleted != null)
			EventReasearchCompleted(coButton.AvailableTower.name);
	}
	#endregion

	#region save/load
	public void Save()
	{
		if (m_COResearchButton != null)
			m_PrivateData.m_strResearchButton = m_COResearchButton.name;
		else
			m_PrivateData.m_strResearchButton = null;

		m_PrivateData.m_nNumResearched = m_lResearched.Count;
		JellyPrefs.SaveObject("TowerBrainData", m_PrivateData);

		for (int i = 0; i < m_lResearched.Count; i++)
			SecurePrefs.SetString("TowerBrainResearched" + i, m_lResearched[i]);
	}

	/// <summary>
	/// Puts back the invented towers' buttons and a running research; the unlocked icons come back
	/// through GUICamera.Load.
	/// </summary>
	public void Load()
	{
		PrivateData pPrivateData = JellyPrefs.LoadObject("TowerBrainData", typeof(PrivateData)) as PrivateData;

		m_lResearched.Clear();
		GuiButtonBrainTower coButton;
		for (int i = 0; i < pPrivateData.m_nNumResearched; i++)
		{
			m_lResearched.Add(SecurePrefs.GetString("TowerBrainResearched" + i, string.Empty));
			coButton = GUIMenuTowerBrain.instance.GetButton(m_lResearched[i]);
			coButton.EvResearchLoaded();
		}

		m_PrivateData = pPrivateData;
		if (m_PrivateData.m_bResearching)
			StartResearch(GUIMenuTowerBrain.instance.GetButton(m_PrivateData.m_strResearchButton), m_PrivateData.m_fTimer);
	}

	[System.Serializable]
	public class PrivateData
	{
		public bool		m_bResearching;
		public float	m_fTimer;
		public string	m_strResearchButton;
		public int		m_nNumResearched;
	}
	#endregion
}
