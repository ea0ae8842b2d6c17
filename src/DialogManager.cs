/*
 * Keeps a registry of dialogs by name, tracks which ones are open and which one has input focus,
 * and routes mouse events to the focused dialog. Dialogs are registered in Start or through
 * AddDialog, which subscribes to their hiding-end and destroyed events so the opened list and
 * focus are updated when a dialog closes. Show calls make a dialog visible, add it to the opened
 * list once, and move focus to it unless a modal dialog holds focus. A button press with no modal
 * focus raycasts the dialog layer to choose the focus, and a release within 0.19 seconds of the
 * press also counts as a click.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogManager : TSingleton< DialogManager > 
{
	public Camera 		_Camera;
	public TDialog[]	_Dialogs;
	public int			_DialogLayer = 8;
	
	public static TDialog instance;
	
	private Dictionary< string, TDialog > 	m_vDialogs = new Dictionary< string, TDialog >();
	private List< TDialog >					m_vOpenedDialogs = new List< TDialog >();
	
	private TDialog 						m_coFocusDialog = null;
	
	private float							m_fTimeButtonPressed = 0.0f;

	public int NumOpenedDialogs{ get{ return m_vOpenedDialogs.Count; } }
	public int NumDialogs{ get{ return m_vDialogs.Count; } }

	// Use this for initialization
	void Start () 
	{
		for (int i = 0; i < _Dialogs.Length; ++i)
		{
			AddDialog( _Dialogs[i] );
			// Dialogs with no _DialogInOut that are already active count as open from the start,
			// since no show call will add them.
			if( _Dialogs[i]._DialogInOut == null && _Dialogs[i].gameObject.active == true )
				m_vOpenedDialogs.Add( _Dialogs[i] );
		}        
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void AddDialog( TDialog coNewDialog )
	{
	    // Names are the keys, so a second dialog with an existing name is neither registered nor
	    // subscribed; only a message is printed.
	    if( ! m_vDialogs.ContainsKey( coNewDialog.name ) )
		{
			m_vDialogs.Add( coNewDialog.name, coNewDialog );
			coNewDialog.EvDialogEndHiding += EvDialogEndHiding;
			coNewDialog.EvDialogDestroyed += RemoveDialog;
		}
		else {
			print( "Istnieje juz dialog o nazwie = " + coNewDialog.name );
		}
	}
	public void RemoveDialog( string strDialogName )
	{
	    if( m_vDialogs.ContainsKey( strDialogName ) )
		{
			// A destroyed dialog leaves the opened list and the focus as a hidden one does.
			EvDialogEndHiding( strDialogName );
			m_vDialogs.Remove( strDialogName );
		}
	}
	
	public void ShowDialogAt( string strDialogName, Vector3 vPos )
	{
	    if( m_vDialogs.ContainsKey( strDialogName ) )
		{
			m_vDialogs[ strDialogName ].transform.position = vPos;
			
		    m_vDialogs[ strDialogName ].Visible = true;
			
			if( !m_vOpenedDialogs.Contains( m_vDialogs[ strDialogName ] ) )
				m_vOpenedDialogs.Add( m_vDialogs[ strDialogName ] );
			
			// Here a modal focus keeps focus even when the shown dialog is modal too; ShowDialog
			// below lets a modal dialog take it.
			if( m_coFocusDialog == null )
				m_coFocusDialog = m_vDialogs[ strDialogName ];
			else if( !m_coFocusDialog.IsModal )
			    m_coFocusDialog = m_vDialogs[ strDialogName ];
		}
		else {
			print( "Error - Nie ma dialogu o nazwie = " + strDialogName );
		}
	}
	
	public void ShowDialog( string strDialogName )
	{
	    if( m_vDialogs.ContainsKey( strDialogName ) )
		{
		    m_vDialogs[ strDialogName ].Visible = true;
			
			if( !m_vOpenedDialogs.Contains( m_vDialogs[ strDialogName ] ) )
				m_vOpenedDialogs.Add( m_vDialogs[ strDialogName ] );
			
			if( m_coFocusDialog == null )
				m_coFocusDialog = m_vDialogs[ strDialogName ];
			else if( !m_coFocusDialog.IsModal || m_vDialogs[ strDialogName ]._IsModal )
			    m_coFocusDialog = m_vDialogs[ strDialogName ];
		}
		else {
			print( "Error - Nie ma dialogu o nazwie = " + strDialogName );
		}
	}
	public void HideDialog( string strDialogName )
	{
	    if( m_vDialogs.ContainsKey( strDialogName ) )
		{
		    // Removal from the opened list and any focus change happen later, when the dialog
		    // reports its hiding end.
		    m_vDialogs[ strDialogName ].Visible = false;
		}
		else {
			print( "Error - Nie ma dialogu o nazwie = " + strDialogName );
		}
	}
	
	public bool IsDialogVisible( string strDialogName )
	{
	    if( m_vDialogs.ContainsKey( strDialogName ) )
		{
		    return m_vDialogs[ strDialogName ].Visible;
		}
		else {
			print( "Error - Nie ma dialogu o nazwie = " + strDialogName );
		}
		
		return false;
	}

	public bool HasFocus( string strDialogName )
	{
		if(m_coFocusDialog != null && m_coFocusDialog.name == strDialogName)
		{
			return true;
		}
		return false;
	}
	
	public void EvDialogEndHiding( string strDialogName )
	{
		m_vOpenedDialogs.Remove(m_vDialogs[strDialogName]);
			
		if(m_coFocusDialog != null && m_vDialogs[ strDialogName ] == m_coFocusDialog)
		{
			m_coFocusDialog = null;
			// Focus passes to the last entry in the opened list, the most recently added dialog
			// that is still open.
			if(m_vOpenedDialogs.Count > 0)
				m_coFocusDialog = m_vOpenedDialogs[m_vOpenedDialogs.Count-1];
		}
	}
	
	public bool EvMouseButtonDown( Vector3 vPos )
	{
		m_fTimeButtonPressed = Time.time;
		// A modal focus takes every press, so clicks elsewhere never change focus.
		if(m_coFocusDialog && m_coFocusDialog.IsModal)
		{
			m_coFocusDialog.EvMouseButtonDown( vPos, _Camera );
		}
		else {
			Ray ray = _Camera.ScreenPointToRay( Input.mousePosition );
			RaycastHit hit;
			
			// The mask 1 << _DialogLayer hits only that layer, layer 8 by default; true is
			// returned only when a dialog was hit.
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << _DialogLayer ))
			{
				m_coFocusDialog = hit.transform.GetComponent<TDialog>();
				m_coFocusDialog.EvMouseButtonDown( vPos, _Camera );
				print( "Ustawilem focus -> " + m_coFocusDialog.name );
				return true;
			}
		}
		return false;
	}
	
	public void EvMouseButtonUp( Vector3 vPos )
	{
		// A press at 1.00 and a release at 1.15 give 0.15, so the dialog gets a click and then a
		// button up; released at 1.25, it gets only the button up.
		if(Time.time - m_fTimeButtonPressed < 0.19f && m_coFocusDialog)
		{
			m_coFocusDialog.EvMouseClick( vPos, _Camera );
		}
	
		if(m_coFocusDialog)
		{
			m_coFocusDialog.EvMouseButtonUp( vPos );
		}
	}
	
	public void EvMouseButton( Vector3 vPos )
	{
		if(m_coFocusDialog)			
		{
			m_coFocusDialog.EvMouseButton( vPos );
		}
	}
}
