using UnityEngine;

/// <summary>
/// One touch (or the mouse standing in for it) owned by one scroller, as
/// iPhoneInputUtil.UpdateTouchWithAssings hands it out and refreshes it each frame.
/// </summary>
public class iPhoneTouchWrapper
{
	private int					m_nFingerId;
	private iPhoneTouchPhase	m_ePhase;
	private Vector2				m_vPosition;
	private Vector2				m_vDeltaPosition;
	private bool				m_bAssigned;
	private int					m_nLastFrame;
	
	#region Properties
	public iPhoneTouchPhase phase
	{
		get { return m_ePhase; }
	}
	
	/// <summary>
	/// Screen position in pixels, origin bottom-left.
	/// </summary>
	public Vector2 position
	{
		get { return m_vPosition; }
	}
	
	/// <summary>
	/// Movement in pixels since the last frame.
	/// </summary>
	public Vector2 deltaPosition
	{
		get { return m_vDeltaPosition; }
	}
	
	internal int FingerId
	{
		get { return m_nFingerId; }
	}
	
	internal bool IsAssigned
	{
		get { return m_bAssigned; }
	}
	
	/// <summary>
	/// Frame of the last refresh; an owner that stopped refreshing leaves its finger stale.
	/// </summary>
	internal int LastFrame
	{
		get { return m_nLastFrame; }
	}
	#endregion
	
	internal iPhoneTouchWrapper( int nFingerId, Vector2 vPosition )
	{
		m_nFingerId = nFingerId;
		m_ePhase = iPhoneTouchPhase.Began;
		m_vPosition = vPosition;
		m_vDeltaPosition = Vector2.zero;
		m_bAssigned = true;
		m_nLastFrame = Time.frameCount;
	}
	
	/// <summary>
	/// Gives the touch back, so its finger is free for the next touch that begins over a scroller.
	/// </summary>
	public void Deassign()
	{
		if( !m_bAssigned )
			return;
		
		m_bAssigned = false;
		iPhoneInputUtil.ReleaseFinger( this );
	}
	
	internal void Set( iPhoneTouchPhase ePhase, Vector2 vPosition, Vector2 vDeltaPosition )
	{
		m_ePhase = ePhase;
		m_vPosition = vPosition;
		m_vDeltaPosition = vDeltaPosition;
		m_nLastFrame = Time.frameCount;
	}
}
