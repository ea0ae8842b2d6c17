/*
 * Base for dialogs. Visibility goes through an attached DialogInOut transition or, without one,
 * through activating the game object directly. The ends of showing and hiding, and destruction,
 * are reported through delegates that carry the object name. Mouse input arrives through
 * EvMouseButtonDown/EvMouseClick, which raycast against _Buttons and pass the first hit collider's
 * name to ButtonPressed for subclasses to dispatch.
 */
using UnityEngine;

public class TDialog : MonoBehaviour 
{	
	public DialogInOut	_DialogInOut;
	public Collider[]	_Buttons;
	
	public bool 	_IsModal;
	
	public enum EButtonType
	{
		YES = 0,
		NO = 1,
	}
	
	public delegate void	delegateDialogShowEnd( string strDialogName );
	public delegateDialogShowEnd	EvDialogEndShowing;
	
	public delegate void	delegateDialogHideEnd( string strDialogName );
	public delegateDialogHideEnd	EvDialogEndHiding;
	
	public delegate void	delegateDialogDestroyed( string strDialogName );
	public delegateDialogDestroyed	EvDialogDestroyed;
	
	
	public bool IsModal
	{
		get{return _IsModal;}
		set{ _IsModal = value;}
	}
	
	public virtual bool Visible 
	{ 
		get
		{
			if( _DialogInOut )
			{	return _DialogInOut.Visible; }
			else
			{	return gameObject.active; }
		}
		set
		{ 
			// Without _DialogInOut the change is instant and the end callback fires at once. With
			// one, the callback comes later, when the transition reports its end through the
			// handlers wired in Awake.
			if( _DialogInOut )
			{	_DialogInOut.Visible = value;	}
			else
			{
				gameObject.SetActiveRecursively(value);
				if( value )
					EvEndShowing();
				else
					EvEndHiding();	
			}	
		}
	}
	public virtual bool IsActive
	{
		get
		{	if( _DialogInOut )
			{	return _DialogInOut.IsActive; }
			else
			{	return gameObject.active; }
		}		
	}							
	
	
	public virtual void Awake()
	{
		if( _DialogInOut )
		{	
			// Subclasses that override Awake must call base.Awake, or transition ends never reach
			// EvEndShowing/EvEndHiding.
			_DialogInOut._EvHidingEnd += EvEndHiding;
			_DialogInOut._EvShowingEnd += EvEndShowing;
		}
	}
	
	public virtual void EvMouseClick( UnityEngine.Vector3 vPos, Camera coCamera )
	{
		// Clicks are ignored unless IsActive is true. With DialogScaleInOut that means ACTIVE, not
		// while it is still scaling in.
		if( IsActive )
		{
			Ray	tRay = coCamera.ScreenPointToRay( vPos );	
			RaycastHit tHit;
			// When colliders overlap, the order of _Buttons decides which one wins, and only that
			// first hit is handled.
			for( int i = 0; i < _Buttons.Length; ++i )
			{
				if( _Buttons[i].Raycast( tRay, out tHit, Mathf.Infinity ) )
				{
					ButtonPressed( _Buttons[i].name );
					return;
				}
			}
		}
	}
	public virtual void	EvMouseButtonDown( UnityEngine.Vector3 vPos, Camera coCamera )
	{
		EvMouseClick( vPos, coCamera );
	}
	
	public virtual void	EvMouseButtonUp( UnityEngine.Vector3 vPos ){}
		
	public virtual void	EvMouseButton( UnityEngine.Vector3 vPos ){}
	
	public virtual void EvEndShowing()
	{
		if( EvDialogEndShowing != null )
		{
			EvDialogEndShowing(name);
		}
	}
	public virtual void EvEndHiding()
	{
		if( EvDialogEndHiding != null )
		{
			EvDialogEndHiding(name);
		}
	}
	
	protected virtual void ButtonPressed( string strName ){ print("Mouse button pressed on " + strName + " Parent -> " + transform.parent.name);}
	
	public virtual void OnDestroy()
	{
		if( EvDialogDestroyed != null )
		{
			EvDialogDestroyed(name);
		}
	}
}
