using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands each scroller the touch that began over its collider and keeps it that scroller's own
/// until it ends or is deassigned; other scrollers never take an assigned finger. With no touches
/// on screen the mouse stands in for one finger.
/// </summary>
public static class iPhoneInputUtil
{
	// Finger id of the mouse standing in for a touch.
	private const int MOUSE_FINGER_ID = -1;
	
	// Assigned finger ids, each with the wrapper that owns it.
	private static Dictionary<int, iPhoneTouchWrapper> m_vAssignedFingers = new Dictionary<int, iPhoneTouchWrapper>();
	
	#region Methods
	/// <summary>
	/// Returns coCurrent refreshed for this frame while it is still assigned; it is returned once
	/// more with phase Ended when its touch ends, and its finger is freed then. Otherwise returns a
	/// new wrapper for a free touch that began this frame over coCollider seen through coCamera,
	/// or null.
	/// </summary>
	public static iPhoneTouchWrapper UpdateTouchWithAssings( Collider coCollider, Camera coCamera, iPhoneTouchWrapper coCurrent )
	{
		if( coCurrent != null && IsOwner( coCurrent ) )
		{
			UpdateAssigned( coCurrent );
			return coCurrent;
		}
		
		return FindNewTouch( coCollider, coCamera );
	}
	
	/// <summary>
	/// Frees the wrapper's finger, if the wrapper still owns it.
	/// </summary>
	internal static void ReleaseFinger( iPhoneTouchWrapper coTouch )
	{
		iPhoneTouchWrapper coOwner;
		if( m_vAssignedFingers.TryGetValue( coTouch.FingerId, out coOwner ) && coOwner == coTouch )
		{
			m_vAssignedFingers.Remove( coTouch.FingerId );
		}
	}
	
	private static bool IsOwner( iPhoneTouchWrapper coTouch )
	{
		iPhoneTouchWrapper coOwner;
		return coTouch.IsAssigned
			&& m_vAssignedFingers.TryGetValue( coTouch.FingerId, out coOwner )
			&& coOwner == coTouch;
	}
	
	/// <summary>
	/// A finger is taken while its owner keeps refreshing it. An owner that skipped a whole frame
	/// (destroyed without deassigning, or a restarted player) no longer holds it.
	/// </summary>
	private static bool IsFingerTaken( int nFingerId )
	{
		iPhoneTouchWrapper coOwner;
		if( !m_vAssignedFingers.TryGetValue( nFingerId, out coOwner ) )
			return false;
		
		int nFrame = Time.frameCount;
		if( nFrame - coOwner.LastFrame > 1 || nFrame < coOwner.LastFrame )
		{
			m_vAssignedFingers.Remove( nFingerId );
			return false;
		}
		return true;
	}
	
	private static void UpdateAssigned( iPhoneTouchWrapper coTouch )
	{
		if( coTouch.FingerId == MOUSE_FINGER_ID )
		{
			Vector2 vMousePos = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
			Vector2 vDelta = vMousePos - coTouch.position;
			
			if( Input.GetMouseButton(0) )
			{
				// Held: moved when the pointer went anywhere since the last frame.
				if( vDelta != Vector2.zero )
					coTouch.Set( iPhoneTouchPhase.Moved, vMousePos, vDelta );
				else
					coTouch.Set( iPhoneTouchPhase.Stationary, vMousePos, vDelta );
			}
			else
			{
				coTouch.Set( iPhoneTouchPhase.Ended, vMousePos, vDelta );
				coTouch.Deassign();
			}
			return;
		}
		
		Touch[] tTouches = Input.touches;
		for( int i = 0; i < tTouches.Length; ++i )
		{
			if( tTouches[i].fingerId != coTouch.FingerId )
				continue;
			
			iPhoneTouchPhase ePhase = ToIPhonePhase( tTouches[i].phase );
			coTouch.Set( ePhase, tTouches[i].position, tTouches[i].deltaPosition );
			if( ePhase == iPhoneTouchPhase.Ended || ePhase == iPhoneTouchPhase.Canceled )
			{
				coTouch.Deassign();
			}
			return;
		}
		
		// The finger is gone without an end phase seen: it counts as lifted where it was.
		coTouch.Set( iPhoneTouchPhase.Ended, coTouch.position, Vector2.zero );
		coTouch.Deassign();
	}
	
	private static iPhoneTouchWrapper FindNewTouch( Collider coCollider, Camera coCamera )
	{
		if( !coCollider || !coCamera )
			return null;
		
		if( Input.touchCount > 0 )
		{
			Touch[] tTouches = Input.touches;
			for( int i = 0; i < tTouches.Length; ++i )
			{
				if( tTouches[i].phase != TouchPhase.Began )
					continue;
				if( IsFingerTaken( tTouches[i].fingerId ) )
					continue;
				if( !HitTest( coCollider, coCamera, tTouches[i].position ) )
					continue;
				
				return Assign( tTouches[i].fingerId, tTouches[i].position );
			}
			return null;
		}
		
		// No touch screen in use: a press of the left mouse button begins the touch.
		if( Input.GetMouseButtonDown(0) && !IsFingerTaken( MOUSE_FINGER_ID ) )
		{
			Vector2 vMousePos = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
			if( HitTest( coCollider, coCamera, vMousePos ) )
			{
				return Assign( MOUSE_FINGER_ID, vMousePos );
			}
		}
		return null;
	}
	
	private static iPhoneTouchWrapper Assign( int nFingerId, Vector2 vPosition )
	{
		iPhoneTouchWrapper coTouch = new iPhoneTouchWrapper( nFingerId, vPosition );
		m_vAssignedFingers[nFingerId] = coTouch;
		return coTouch;
	}
	
	private static bool HitTest( Collider coCollider, Camera coCamera, Vector2 vPosition )
	{
		Ray ray = coCamera.ScreenPointToRay( new Vector3( vPosition.x, vPosition.y, 0.0f ) );
		RaycastHit hit;
		return coCollider.Raycast( ray, out hit, Mathf.Infinity );
	}
	
	private static iPhoneTouchPhase ToIPhonePhase( TouchPhase ePhase )
	{
		switch( ePhase )
		{
			case TouchPhase.Began:		return iPhoneTouchPhase.Began;
			case TouchPhase.Moved:		return iPhoneTouchPhase.Moved;
			case TouchPhase.Stationary:	return iPhoneTouchPhase.Stationary;
			case TouchPhase.Ended:		return iPhoneTouchPhase.Ended;
			default:					return iPhoneTouchPhase.Canceled;
		}
	}
	#endregion
}
