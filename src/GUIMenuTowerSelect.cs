/*
 * Shows an upgrade button and a sell button around the selected tower, moving them so they stay on
 * screen near its edges. Unless Locked is set, onClickTower opens the menu for a tower that is not
 * upgrading and reports the selection to GameStatus. The unselect, hide, sell and restart calls
 * forward to both buttons and clear the tracked tower. Pause and new-monster presses hide the
 * menu.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/GUIMenuTowerSelect")]

public class GUIMenuTowerSelect : MonoBehaviour 
{
	public GUIButtonUpgrade _BtnUpgrade;
	public GuiButtonSell _BtnSell;
	
	public Vector2 _TowerMenuSize;
	public Vector2 _TowerOffset;
	
	private Tower m_COTower;
	
	private Vector2 m_vHalfMenuSize;
	
	private bool m_bLocked = false;
	
	public float _iPodScale = 2.0f;
	
	public bool Locked
	{
		get { return m_bLocked; }
		set { m_bLocked = value; }
	}
	public static GUIMenuTowerSelect instance;
	
	void Awake () 
	{
		if( instance != null )
		{
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		}
		instance = this; 
		
		// Screens narrower than 1024 pixels get the menu scaled up by _iPodScale, which is 2 by
		// default.
		if( Screen.width < 1024 )
			this.transform.localScale *= _iPodScale;
		 
		m_vHalfMenuSize = _TowerMenuSize * 0.5f;
		
		GUIButtonNewMonster.EventButtonPressed  += EvBtnInfoPressed;
		GUIButtonPause.EventButtonPressed		+= EvBtnPausePressed;
	}
	
	public void onClickTower(Tower tower)
	{
		if(!Locked)
		{
			// The tower is stored even when it is upgrading and the buttons are not shown.
			m_COTower = tower;
			
			if (m_COTower != null && !m_COTower.IsUpgrading)
			{
				_BtnUpgrade.onClickTower(tower);
				_BtnSell.onClickTower(tower);
				
				UpdateScreenPos();
				
				GameStatus.instance.EvShowTowerMenu(m_COTower);
			}
		}
	}
	
	public void PlaceOverTower(Tower tower)
	{
		m_COTower = tower;
		
		if (m_COTower != null )
		{
			UpdateScreenPos();
		}
	}
	
	public void onSellTower(Tower tower)
	{
		_BtnUpgrade.onSellTower(tower);
		_BtnSell.onSellTower(tower);
		
		m_COTower = null;
	}
	
	public void onUnselectTower()
	{
		// Unity's bool test on the tower is false both for null and for destroyed objects.
		if (m_COTower)
		{
			_BtnUpgrade.onUnselectTower();
			_BtnSell.onUnselectTower();
			
			m_COTower = null;
		}
	}
	
	public void HideMenu()
	{
		if (m_COTower)
		{
			_BtnUpgrade.onUnselectTower();
			_BtnSell.onUnselectTower();
			
			// Unlike onUnselectTower, this also tells the tower itself to unselect.
			m_COTower.UnselectTower();
			m_COTower = null;
		}
	}
	
	public void onUnselectTower(Tower coTower)
	{
		// Acts when no tower is tracked or when the given tower is the tracked one; any other
		// tower is ignored.
		if (m_COTower == null || coTower == m_COTower)
		{
			m_COTower = null;
			_BtnUpgrade.onUnselectTower();
			_BtnSell.onUnselectTower();
		}
	}
	
	public void Restart()
	{
		_BtnUpgrade.Restart();
		_BtnSell.Restart();
		
		m_COTower = null;
	}
	
	public bool IsOverTower(Tower coTower)
	{
		// Passing null returns true when no tower is selected.
		return m_COTower == coTower;
	}
	
	private void UpdateScreenPos()
	{
		Vector3 vScreenPos = Camera.mainCamera.WorldToScreenPoint(m_COTower.transform.position);
		// The tower position goes from world to screen on the main camera, then into the GUI
		// camera's world space, pushed 50 units deeper.
		transform.position = GUICamera.instance.COGUICamera.ScreenToWorldPoint(vScreenPos) + new Vector3(0,0,50);
		
		bool bTopIfOutOfScreen = false;
		bool bLeftIfOutOfScreen = false;
		bool bRightIfOutOfScreen = false;
		
		if(vScreenPos.y + _TowerMenuSize.y > Screen.height )
			bTopIfOutOfScreen = true;
		
		// Edge tests use the full menu size. On a 1024-wide screen, a tower at x 950 with a menu
		// width of 100 gives 1050, so the right edge applies; the left edge is checked only when
		// the right edge is not hit.
		if(vScreenPos.x + _TowerMenuSize.x > Screen.width )
			bRightIfOutOfScreen = true;
		else if(vScreenPos.x - _TowerMenuSize.x < 0 )
			bLeftIfOutOfScreen = true;
		
		if(bTopIfOutOfScreen)
		{
			if(bRightIfOutOfScreen)
			{
				_BtnUpgrade.transform.localPosition = new Vector3(0,-m_vHalfMenuSize.y - _TowerOffset.y,0);
				_BtnSell.transform.localPosition = new Vector3(-m_vHalfMenuSize.x - _TowerOffset.x,0,0);
			}
			else if(bLeftIfOutOfScreen)
			{
				_BtnSell.transform.localPosition = new Vector3(0,-m_vHalfMenuSize.y - _TowerOffset.y,0);
				_BtnUpgrade.transform.localPosition = new Vector3(m_vHalfMenuSize.x + _TowerOffset.x,0,0);
			}
			else
			{
				_BtnUpgrade.transform.localPosition = new Vector3(-m_vHalfMenuSize.x,-m_vHalfMenuSize.y,0);
				_BtnSell.transform.localPosition = new Vector3(m_vHalfMenuSize.x,-m_vHalfMenuSize.y,0);
			}
		}
		else if(bRightIfOutOfScreen)
		{
			_BtnSell.transform.localPosition = new Vector3(0,m_vHalfMenuSize.y + _TowerOffset.y,0);
			_BtnUpgrade.transform.localPosition = new Vector3(-m_vHalfMenuSize.x - _TowerOffset.x,0,0);
		}
		else if(bLeftIfOutOfScreen)
		{
			_BtnSell.transform.localPosition = new Vector3(m_vHalfMenuSize.x + _TowerOffset.x,0,0);
			_BtnUpgrade.transform.localPosition = new Vector3(0,m_vHalfMenuSize.y + _TowerOffset.y,0);
		}
		else
		{
			// Default layout: both buttons sit above the tower, upgrade to the left and sell to
			// the right, half a menu size from the centre.
			_BtnUpgrade.transform.localPosition = new Vector3(-m_vHalfMenuSize.x,m_vHalfMenuSize.y,0);
			_BtnSell.transform.localPosition = new Vector3(m_vHalfMenuSize.x,m_vHalfMenuSize.y,0);
		}
	}
	
	private void EvBtnInfoPressed()
	{
		HideMenu();
	}
	
	private void EvBtnPausePressed()
	{
		HideMenu();
	}
	
	private void OnDestroy()
	{
		GUIButtonNewMonster.EventButtonPressed -= EvBtnInfoPressed;
		GUIButtonPause.EventButtonPressed 		-= EvBtnPausePressed;
	}
	
}
