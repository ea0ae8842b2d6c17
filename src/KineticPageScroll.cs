/*
 * Snaps a kinetic scroll to whole pages. While a touch drags, movement along the target's up axis
 * adds to CurrentScroll and selects the nearest page. A release after movement steps one page in
 * the drag's direction. When steady or automatic, CurrentScroll eases toward CurrentPage times
 * PageWidth.
 */
using UnityEngine;

[ExecuteInEditMode]
public class KineticPageScroll : KineticScrollBase 
{
	public int PagesCount;
	
	public float PageWidth;
	
	public int CurrentPage;
	
	private bool m_bLastMoved;
	
	private float m_fLastValue;
	
	protected override void OnSteady()
	{
		float fMove = CurrentPage * PageWidth;
		// The lerp factor deltaTime times Sensetivity closes a fraction of the gap each frame.
		CurrentScroll = Mathf.Lerp( CurrentScroll, fMove, Time.deltaTime * Sensetivity );
	}

	protected override void OnAuto()
	{
		float fMove = CurrentPage * PageWidth;
		CurrentScroll = Mathf.Lerp( CurrentScroll, fMove, Time.deltaTime * Sensetivity );
	}
	
	protected override void OnManual(iPhoneTouchWrapper touch)
	{
		Vector3 v3Dir = Target.parent.InverseTransformDirection(Target.up);
		Vector3 v3Delta = Sensetivity * touch.deltaPosition;
		v3Delta.x /= Screen.width;
		v3Delta.y /= Screen.height;
		v3Delta.z = 0;
		
		float fValue = Vector3.Dot(v3Dir, v3Delta);
		
		// In the touch phase enum, Ended and Canceled are at or past Ended, and either counts as a
		// release only if the last frame moved.
		bool bEndMove 		= touch.phase >= iPhoneTouchPhase.Ended && m_bLastMoved;
		if ( touch.phase == iPhoneTouchPhase.Moved )
			m_bLastMoved = true;
		else
			m_bLastMoved = false;
		
		// A release that reports no movement takes its direction from the last moved frame.
		if ( bEndMove && fValue == 0 )
			fValue = m_fLastValue;
		m_fLastValue = fValue;
		
		
		if ( bEndMove )
		{	
			// On page 2 of 5, a positive drag goes to 3; on the last page, index 4, it stays at 4.
			CurrentPage		= Mathf.Clamp( CurrentPage + ((fValue > 0) ? 1 : -1), 0, PagesCount-1 );
		}
		else
		{
			CurrentScroll 	+= fValue;	
			// Adding 0.5 rounds to the nearest page: scroll 250 with width 100 gives floor(3.0),
			// which is 3.
			CurrentPage		= Mathf.Clamp( Mathf.FloorToInt( CurrentScroll / PageWidth + 0.5f ), 0, PagesCount-1 );
		}
	}
}
