/*
 * Fades out two GUITextures one after the other, then destroys its own object. _GUITextureImage
 * fades over TimeFadeOut seconds, and only when it reaches zero does _GUITextureBgrnd start its
 * own fade of the same length. Both textures are laid out as a square the width of the screen,
 * centred vertically.
 */
using UnityEngine;

public class FromTitileScreen : MonoBehaviour 
{
	public	Texture 		TitleImage;
	public	Texture			TitleBackground;
	
	public	GUITexture		_GUITextureImage;
	public	GUITexture		_GUITextureBgrnd;
	
	private	float			m_fTimer;
	
	private	float			m_fTimerWhite;
	
	private bool 			m_bUpdateWhite;
	public	float			TimeFadeOut = 1.0f;
	
	
	
	private	float 			m_fBlend = 1.0f;
	private	float			m_fBlendWhite = 1.0f;
	
	private	Color			m_vColor = new Color(1,1,1,1);
	
	
	void Awake()
	{
		m_fTimer = TimeFadeOut;
		m_fTimerWhite = TimeFadeOut;
		
		
		// Example: on a 480x800 screen both insets become (0,160,480,480).
		_GUITextureImage.pixelInset = new Rect(0,(Screen.height - Screen.width)/2,Screen.width,Screen.width);
		_GUITextureBgrnd.pixelInset = new Rect(0,(Screen.height - Screen.width)/2,Screen.width,Screen.width);
		
		// Update overwrites the alpha every frame, so only the RGB of the image's starting colour
		// carries over, and it is shared by both textures.
		m_vColor = _GUITextureImage.color;
		
		_GUITextureImage.color = m_vColor;
		_GUITextureBgrnd.color = m_vColor;
	}
	
	/// <summary>
	/// Driven by Update, once a frame, so the fades last TimeFadeOut each; OnGUI runs several
	/// times a frame.
	/// </summary>
	void Update()
	{
		UpdateFadeOut();
		if(m_bUpdateWhite)
		{
			UpdateFadeOutWhite();
		}
		
		m_vColor.a = m_fBlendWhite;
		
		_GUITextureBgrnd.color = m_vColor;
		
		m_vColor.a = m_fBlend;
		_GUITextureImage.color = m_vColor;
	}
	
	void UpdateFadeOut()
	{
		m_fTimer -= Time.deltaTime;
		if( m_fTimer <= 0.0f )
		{
			m_fTimer = 0.0f;
			m_fBlend = 0.0f;
			// The flag is checked later in the same Update, so the background fade starts in the
			// frame the image reaches zero.
			m_bUpdateWhite = true;
		}
		else
		{
			m_fBlend = m_fTimer / TimeFadeOut;
		}
	}
	
	void UpdateFadeOutWhite()
	{
		m_fTimerWhite -= Time.deltaTime;
		if( m_fTimerWhite <= 0.0f )
		{
			m_fTimerWhite = 0.0f;
			m_fBlendWhite = 0.0f;
			// Destroy takes effect after this frame, so the colour writes in Update still run.
			Destroy(gameObject);
		}
		else
		{
			m_fBlendWhite = m_fTimerWhite / TimeFadeOut;
		}
	}
}
