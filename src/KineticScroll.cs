/*
 * Moves a target along its own up axis as a finger drags it. On release it keeps coasting on the
 * last drag delta, slowed by friction. If it was dragged past either end of 0..MaxScroll, it eases
 * back inside. The base class's state machine calls these hooks, and each hook only changes
 * CurrentScroll.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/KineticScroll")]
public class KineticScroll : KineticScrollBase
{
	public float MaxScroll;
	public float Friction;
	
	public float NormalizedValue 
	{
		get
		{
			// For example, CurrentScroll 5 with MaxScroll 20 gives 0.25.
			return CurrentScroll / MaxScroll;
		}
	}
	
	private Vector3 m_vLastDelta;
	
	protected override void OnAuto()
	{
		// базовая проверка - не вышел ли я за кл.точки скроллинга
		float l_fClampedScroll = CurrentScroll;
		
		// если да то верну в кл.пределы
		if( l_fClampedScroll < 0.0f) 
		{
			l_fClampedScroll = 0.0f;
			// This eases back rather than snapping: each frame closes Time.deltaTime * ReturnSpeed
			// of the gap, so 5 at 60 fps covers about 8% per frame.
			CurrentScroll = Mathf.Lerp( CurrentScroll, l_fClampedScroll, Time.deltaTime * ReturnSpeed );
		}
		else if( l_fClampedScroll > MaxScroll ) 
		{
			l_fClampedScroll = MaxScroll;
			CurrentScroll = Mathf.Lerp( CurrentScroll, l_fClampedScroll, Time.deltaTime * ReturnSpeed );
		}
		else
		{
			// если нет - добавлю вместе с трящкой
			Vector3 l_vGetDirection = Target.parent.InverseTransformDirection(Target.up);
			
			m_vLastDelta = Vector3.Lerp(m_vLastDelta, Vector3.zero, Time.deltaTime * Friction);
			
			// Only the part of the decaying delta that lies along the scroll axis counts, and
			// clamping here stops coasting at either end.
			CurrentScroll = Mathf.Clamp( CurrentScroll + Vector3.Dot(l_vGetDirection, m_vLastDelta), 0.0f, MaxScroll );
		}
	}

    protected override void OnManual( iPhoneTouchWrapper touch )
    {
        Vector3 l_vDirection = Target.parent.InverseTransformDirection( Target.up );
        // Pixel deltas are divided by the screen size, so a drag over the full screen height adds
        // Sensetivity to the scroll.
        Vector3 l_vGetDelta = Sensetivity * touch.deltaPosition;
        l_vGetDelta.x /= Screen.width;
        l_vGetDelta.y /= Screen.height;
        l_vGetDelta.z = 0.0f;
		
		m_vLastDelta = l_vGetDelta; 
        
        // m_fPrevScroll holds the value from the end of the previous update, so this adds only
        // this frame's projected drag.
        CurrentScroll = m_fPrevScroll + Vector3.Dot(l_vDirection, l_vGetDelta);
		
		// если задлено что выходить за конечные пределы скроллинга нельзя - зажмеи скролл в них
		if( ReturnSpeed < 0.0f ) CurrentScroll = Mathf.Clamp( CurrentScroll, 0.0f, MaxScroll );
    }

    protected override void OnPressed( iPhoneTouchWrapper touch )
    {
        CurrentScroll = m_fPrevScroll;
    }
}
