/*
 * Slides letterbox bars in and out by shrinking the main camera's viewport rect, with a background
 * camera turned on behind it. ShowCinematic and HideCinematic change the state and enable the
 * component. Update advances the fade, and the component turns itself off on reaching ACTIVE or
 * HIDE. Reversing in the middle of a fade rescales m_fTimer, so the bars keep their current
 * height.
 */
using UnityEngine;

public class CinematicScreen : MonoBehaviour 
{
	public bool _EnableOnStart;
	
	public float _TimeFadeIn = 0.5f;
	public float _TimeFadeOut = 0.5f;
	public float _MaxCinematic = 0.1f;
	
	public Camera _BgrCamera;
	//------------------
	private Rect m_ScreenRect = new Rect(0f, 0f, 1f, 1f);
	
	private float m_fTimer;
	private EState m_eState;
	
	private float m_fCinematicHeight;
	
	//----------------
	public enum EState
	{
		HIDE,
		FADE_IN,
		ACTIVE,
		FADE_OUT
	}
	//---------------
	
	void Awake(){
		if(_EnableOnStart){
			ShowCinematic();
		}
		else{
			this.enabled = false;
		}
	}
	//---------------
	
	void Update()
	{
		switch(m_eState)
		{
			case EState.HIDE: 	  this.enabled = false; break;
			case EState.FADE_IN:  UpdateFadeIn(); 		break;
			case EState.ACTIVE: 	  this.enabled = false; 		break;
			case EState.FADE_OUT: UpdateFadeOut();		break;
		}
	}
	
	private void UpdateFadeIn()
	{
		m_fTimer += Time.deltaTime;
		
		if(m_fTimer >= _TimeFadeIn){
			m_fTimer = _TimeFadeIn;
			
			m_eState = EState.ACTIVE;
		}
			
		// Halfway through a 0.5 s fade with _MaxCinematic 0.1, the bars are 0.05 high.
		m_fCinematicHeight = _MaxCinematic*(m_fTimer/_TimeFadeIn);
		SetCinematicHeight(m_fCinematicHeight);
				
	}
	
	private void UpdateFadeOut()
	{
		m_fTimer -= Time.deltaTime;
		
		if(m_fTimer <= 0){
			// The background camera goes off only once the bars are fully gone.
			_BgrCamera.gameObject.SetActiveRecursively(false);
			
			m_fTimer = 0f;
			
			m_eState = EState.HIDE;
		}
		
		m_fCinematicHeight = _MaxCinematic*(m_fTimer/_TimeFadeOut);
		SetCinematicHeight(m_fCinematicHeight);
	}
	
	public void SetCinematicHeight(float fHeight)
	{
		m_ScreenRect.y = fHeight;
		// A height of 0.1 leaves y 0.1 and height 0.8, which makes equal bars at top and bottom.
		m_ScreenRect.height = 1f-2f*fHeight;  
		
		Camera.mainCamera.rect = m_ScreenRect;
	}
	
	public void ShowCinematic()
	{
		switch(m_eState)
		{
		case EState.HIDE:
			_BgrCamera.gameObject.SetActiveRecursively(true);
			
			m_fTimer = 0f;
			m_eState = EState.FADE_IN;
			
			this.enabled = true;
			break;
		case EState.FADE_IN:
			break;
		case EState.ACTIVE:
			break;
		case EState.FADE_OUT:
			// Keeps the fraction, e.g. 0.5 of a 1 s fade-out becomes 0.25 of a 0.5 s fade-in.
			m_fTimer = (m_fTimer/_TimeFadeOut)*_TimeFadeIn;
			m_eState = EState.FADE_IN;
			break;
		}
	}
	
	public void HideCinematic()
	{
		switch(m_eState)
		{
		case EState.HIDE:
			break;
		case EState.FADE_IN:
			m_fTimer = (m_fTimer/_TimeFadeIn)*_TimeFadeOut;
			m_eState = EState.FADE_OUT;
			break;
		case EState.ACTIVE:
			m_fTimer = _TimeFadeOut;
			m_eState = EState.FADE_OUT;
			
			this.enabled = true;
			break;
		case EState.FADE_OUT:
			break;
		}
	}
	
	
}
