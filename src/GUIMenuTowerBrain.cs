/*
 * Places the brain tower's research buttons in a ring on the GUI layer, over that tower's screen
 * position. InitMenu must run first. It positions the menu, keeps only the buttons whose tower
 * TowerBrain reports as available, and hides every button. ShowMenu then lays out and opens the
 * buttons not yet pressed, and HideMenu closes them all. Pause or new-monster button presses also
 * close the menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIMenuTowerBrain : MonoBehaviour 
{
	public const float ICON_SIZE = 64.0f;
	private const float DIST_RADIUS = ICON_SIZE*0.75f;

	public GameObject _ThinkingIcon;
		
	private Vector3 THINK_ICON_OFFSET = new Vector3(15,15,0);
	
	public static GUIMenuTowerBrain instance;
	
	private float m_fInitZPos = 10;
	private bool m_bIsVisible = false;
	
	private List<GuiButtonBrainTower> m_vActiveTowers = new List<GuiButtonBrainTower>();
	
	private Vector3 m_vBrainScreenPos;
	private Vector3 m_vIconsWorldPos;
	
	public bool IsVisible 
	{ 
		get { return m_bIsVisible; }
	}
	 
	void Awake () 
	{
		if(instance != null)
			Debug.LogError("Moze byc tylko jedno menu dla brain !!!");
		
		instance = this;
		// The menu keeps its scene depth; InitMenu reuses this z for the icons.
		m_fInitZPos = transform.position.z;
		
		GUIButtonPause.EventButtonPressed += EvPausePressed;
		GUIButtonNewMonster.EventButtonPressed  += EvPausePressed;
	}
	
	/// <summary>
	/// The button events are static, so the handlers are removed here to stop them from reaching a
	/// destroyed menu.
	/// </summary>
	private void OnDestroy()
	{
		GUIButtonPause.EventButtonPressed -= EvPausePressed;
		GUIButtonNewMonster.EventButtonPressed -= EvPausePressed;
	}
	
	private void EvPausePressed()
	{
		HideMenu();
	}
	
	public void InitMenu()
	{
		if(TowerBrain.instance != null)
		{
			CameraStageEnter coCamera = Camera.mainCamera.GetComponent<CameraStageEnter>();
			coCamera.InitEnd();
	
			// The screen point is taken between InitEnd and InitBegining on the camera component,
			// so it reflects the placement InitEnd sets; z is pushed 0.5 past the brain.
			m_vBrainScreenPos = Camera.mainCamera.WorldToScreenPoint(TowerBrain.instance.transform.position + new Vector3(0,0,0.5f));
			
			coCamera.InitBegining();

			// The main camera's screen point becomes a GUI camera world point, and its z is then
			// replaced with the menu's own depth.
			m_vIconsWorldPos = GUICamera.instance.COGUICamera.ScreenToWorldPoint(m_vBrainScreenPos);
			m_vIconsWorldPos.z = m_fInitZPos;
			
			transform.position = m_vIconsWorldPos;
			
			_ThinkingIcon.transform.position = m_vIconsWorldPos + THINK_ICON_OFFSET + new Vector3(0,0,2.5f);
			_ThinkingIcon.SetActiveRecursively(false);
			
			GuiButtonBrainTower[] tabT = transform.GetComponentsInChildren<GuiButtonBrainTower>();
			
			for(int i = 0; i < tabT.Length; i++)
			{
				if(TowerBrain.instance.IsAvailableTower(tabT[i].AvailableTower))
				{
					tabT[i].InitButton();
					m_vActiveTowers.Add(tabT[i]);
				}
				
				// Every button starts hidden, whether available or not; unavailable ones are never
				// added to the list.
				tabT[i].gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			Camera.mainCamera.GetComponent<CameraStageEnter>().InitBegining();
			
			for( int i = 0; i < transform.childCount; i++ )
			{
				transform.GetChild(i).gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public GuiButtonBrainTower GetButton(string strName)
	{
		for(int i = 0; i < m_vActiveTowers.Count; i++)
		{
			// Matches by GameObject name among the available buttons only, and returns null when
			// none match.
			if(m_vActiveTowers[i].name == strName)
				return m_vActiveTowers[i];
		}
		
		return null;
	}
	
	public void ShowMenu()
	{
		if( !m_bIsVisible )
		{
			m_bIsVisible = true;
			
			UpdateScreenPos();
			
			for(int i = 0; i < m_vActiveTowers.Count; i++)
			{
				GuiButtonBrainTower coButton = m_vActiveTowers[i];
				
				if(!coButton.WasPressed)
				{
					coButton.gameObject.SetActiveRecursively(true);
					coButton.onClickTower();
				}
			}
		}
	}
	
	public void HideMenu()
	{
		if( m_bIsVisible )
		{
			m_bIsVisible = false;
			
			for(int i = 0; i < m_vActiveTowers.Count; i++)
				m_vActiveTowers[i].onUnselectTower();
		}
	}
	
	public void ShowResearchTower(GuiButtonBrainTower coButton)
	{
		// The button moves to the spot up and to the right of the ring centre, and the thinking
		// icon is parented to it at a fixed local offset.
		coButton.transform.position = m_vIconsWorldPos + THINK_ICON_OFFSET;
		_ThinkingIcon.active = true;
		_ThinkingIcon.transform.parent = coButton.transform;
		_ThinkingIcon.transform.localScale = Vector3.one;
		_ThinkingIcon.transform.localPosition = new Vector3(-3.083359f,-1.597244f,2);
		
		coButton.onClickTower();
	}
	
	public void ShowResearchComplited(GuiButtonBrainTower coButton)
	{

	}
	
	private void UpdateScreenPos()
	{
		int nActive = 0;
		for(int i = 0; i < m_vActiveTowers.Count; i++)
		{
			if(!m_vActiveTowers[i].WasPressed)
				nActive++;
		}
		
		if( nActive > 0 )
		{
			// Unpressed buttons share the circle evenly on a radius of 64 * 0.75 = 48. With 3
			// left, the step is 120, so they sit at 0, 120 and 240 degrees around Z, starting
			// straight above the centre.
			float fStep = 360.0f / nActive;	
			
			nActive = 0;
			
			Vector3 vPos = new Vector3(0,DIST_RADIUS,0);
			
			for(int i = 0; i < m_vActiveTowers.Count; i++)
			{
				if(!m_vActiveTowers[i].WasPressed)
				{
					m_vActiveTowers[i].transform.position = m_vIconsWorldPos + Quaternion.Euler(0, 0, nActive * fStep) * vPos;
					
					nActive++;
				}
			}
		}
	}
	
	public void Restart()
	{
		_ThinkingIcon.transform.parent = transform;
		_ThinkingIcon.active = false;
		
		for(int i = 0; i < m_vActiveTowers.Count; i++ )
			m_vActiveTowers[i].Restart();
	}
	
	public void UnparentThinkingIcon()
	{
		_ThinkingIcon.transform.parent = transform;
	}
	
	public void SetParentThinkingIcon(GameObject goParent)
	{
		_ThinkingIcon.transform.parent = goParent.transform;
	}
}
