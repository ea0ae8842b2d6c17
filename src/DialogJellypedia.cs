/*
 * Runs an in-game encyclopedia wall that is opened and closed by clicking a pull line. Awake reads
 * each entry's active flag, either set in the component or stored in SecurePrefs, and leaves an
 * icon renderer drawn only for entries not yet active. Clicks on layer-16 GUIButton icons select
 * an active entry, move the highlight onto it and show its page. A shown page is reparented under
 * _Wall so it travels with the wall, and each page's hiding-end event moves every hidden page back
 * under _Pages. Main-menu input is locked when the wall opens and released from the wall's
 * hiding-end event.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogJellypedia : TDialog 
{
	[System.Serializable]
	public class JellypediaData
	{
		public DialogInOut _Page;
		public GameObject  _Icon;
		public bool _IsActive = false;
	}
	public Collider		_Line;
	public GameObject 	_HL;
	public GameObject 	_Wall;
	public GameObject 	_Pages;
	public MainMenuCameraScript _MainMenu;
	public DialogMoveFromTo 	_LineMoveFromTo;
	public Animation		 _LineAnimation;
	public DialogMoveFromToLinear _WallMoveFromTo;

    public JellypediaData[] _Icons;
	/// <summary>
	/// Index of the selected entry in _Icons, or -1 while none is selected; only IconPressed
	/// changes it.
	/// </summary>
	private int m_nSelectedIcon = -1;

	/// <summary>
	/// Pages currently parented under _Wall; each one stays here until it is hidden and
	/// EvPageEndHiding moves it back.
	/// </summary>
	private List< DialogInOut > m_vActivePages = new List< DialogInOut >();
	
	// Use this for initialization
	public override void Awake () 
	{
		base.Awake();
		
		for (int i = 0; i < _Icons.Length; ++i)
		{
			if(_Icons[i]._Page)
			{
				_Icons[i]._Page._EvHidingEnd += EvPageEndHiding;
			}
			if(_Icons[i]._IsActive)
			{
				_Icons[i]._Icon.renderer.enabled = false;
			}
			else if(SecurePrefs.GetInt("Jellypedia" + _Icons[i]._Icon.name, 0) == 1)
			{
				_Icons[i]._Icon.renderer.enabled = false;
				_Icons[i]._IsActive = true;
			}
			else {
			    _Icons[i]._Icon.renderer.enabled = true;
			}
		}
		
		_WallMoveFromTo._EvHidingEnd += EvWallEndHiding;
		_WallMoveFromTo._EvShowingEnd += EvWallEndShowing;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetMouseButtonDown( 0 ))
		{
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// The toggle happens only while the line mover is fully shown and its pull animation
			// is not already running, so a click during the pull does nothing.
			if(_LineMoveFromTo.IsActive && !_LineAnimation.IsPlaying("sznurek_pull") && _Line.Raycast(ray, out hit, Mathf.Infinity))
			{
				Visible = !Visible;
				if(Visible)
				{
					// Only opening locks input here; unlocking waits for EvWallEndHiding.
					_MainMenu.LockInput = Visible;
					if(m_nSelectedIcon == -1)
					{
						_HL.active = false;
					}
				}
				_LineAnimation.Play("sznurek_pull");
			}
			// The bitmask 1 << 16 limits the ray to layer 16, and IsActive keeps the icons
			// unclickable while the dialog is still moving.
			if(IsActive && Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 16) && hit.transform.tag == "GUIButton")
			{
				for (int i = 0; i < _Icons.Length; ++i)
				{
					if(_Icons[i]._Icon == hit.transform.gameObject)
					{
						IconPressed( i );
						break;
					}
				}				
			}
		}
	}
	
	private void IconPressed( int nIndex )
	{
		// Clicks on inactive entries, or on the entry already selected, are ignored.
		if(_Icons[nIndex]._IsActive && m_nSelectedIcon != nIndex)
		{
			if(m_nSelectedIcon != -1 && _Icons[m_nSelectedIcon]._Page)
			{
				_Icons[m_nSelectedIcon]._Page.Visible = false;
			}
			
			m_nSelectedIcon = nIndex;
			
			_HL.transform.position = _Icons[nIndex]._Icon.transform.position;
			_HL.active = true;
			
			if(_Icons[m_nSelectedIcon]._Page)
			{
				// Setting parent keeps the world position, so the local position is saved and
				// restored to keep the page's offset, now relative to _Wall.
				Vector3 vLocalPos = _Icons[m_nSelectedIcon]._Page.transform.localPosition;
				_Icons[m_nSelectedIcon]._Page.transform.parent = _Wall.transform;
				_Icons[m_nSelectedIcon]._Page.transform.localPosition = vLocalPos;
				m_vActivePages.Add(_Icons[m_nSelectedIcon]._Page);
				
				_Icons[m_nSelectedIcon]._Page.Visible = true;
			}
		}
	}
	
	private void EvPageEndHiding()
	{
		// The loop runs backwards so RemoveAt does not shift entries still to be checked; pages
		// that are still visible stay under _Wall.
		for (int i = m_vActivePages.Count - 1; i >= 0; --i)
		{
			if(!m_vActivePages[i].Visible)
			{
		   		Vector3 vLocalPos = m_vActivePages[i].transform.localPosition;
				m_vActivePages[i].transform.parent = _Pages.transform;
				m_vActivePages[i].transform.localPosition = vLocalPos;
				m_vActivePages.RemoveAt( i );
			}
		}
	}

	void EvWallEndHiding()
	{
		// LockInput becomes false after a close, but stays true if the dialog was reopened before
		// the wall finished hiding.
		_MainMenu.LockInput = Visible;
	}
	
	void EvWallEndShowing()
	{
		
	}
	public override void OnDestroy()
	{
		base.OnDestroy();
		_WallMoveFromTo._EvHidingEnd -= EvWallEndHiding;
		_WallMoveFromTo._EvShowingEnd -= EvWallEndShowing;
	}
	
	[ContextMenu("Set Icons")]
	public void SetIcons()
	{
		// Rebuilds the array from _Wall's children, discarding any page links and active flags set
		// before, and renames each child after its index.
		_Icons = new JellypediaData[_Wall.transform.childCount];
		for (int i = 0; i < _Wall.transform.childCount; ++i)
		{
		    _Icons[i] = new JellypediaData();
			_Icons[i]._Icon = _Wall.transform.GetChild( i ).gameObject;
			_Icons[i]._Icon.name = "Icon" + i.ToString();
		}
	}
	[ContextMenu("Show Icons")]
	public void ShowIcons()
	{
		// Disables every icon renderer, the same state Awake gives active entries.
		for (int i = 0; i < _Icons.Length; ++i)
		{
			_Icons[i]._Icon.renderer.enabled = false;
		}
	}
	[ContextMenu("Hide Icons")]
	public void HideIcons()
	{
		for (int i = 0; i < _Icons.Length; ++i)
		{
			_Icons[i]._Icon.renderer.enabled = true;
		}
	}
	[ContextMenu("Set All Active")]
	public void SetAllActive()
	{
		for (int i = 0; i < _Icons.Length; ++i)
		{
			_Icons[i]._IsActive = true;
		}
	}
	[ContextMenu("Set All Not Active")]
	public void SetAllNotActive()
	{
		for (int i = 0; i < _Icons.Length; ++i)
		{
			_Icons[i]._IsActive = false;
		}
	}
}
