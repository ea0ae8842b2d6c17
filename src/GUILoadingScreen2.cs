/*
 * Runs a single, persistent loading overlay as a state machine driven by Update. ActivateFadeIn
 * first fades the background in over FadeTime in unscaled time. It then fades the screen, progress
 * bar, fill and tip in over half a second, and then loads the LoadingScreen level. ActivateFadeOut
 * reverses this: the images fade out first and the background second, each step waiting while a
 * level is still loading, and the end raises EvEndFadeOut. All five materials take their alpha
 * from one shared color, m_vBgrColor, whose alpha is rewritten before each use.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/GUILoadingScreen")]

public class GUILoadingScreen2 : MonoBehaviour 
{
	public enum EScreenState
	{
		HIDE,
		FADE_IN,
		FADE_IN_IMG,
		FADE_OUT,
		FADE_OUT_IMG,
		VISIBLE
	}

	public static GUILoadingScreen2 instance;
	
	public GameObject _Screen;
	public GameObject _ProgressBar;
	public GameObject _Background;
	
	public Camera _Camera;
	
	public TextMesh _StrGameTip;
	public string[] _GameTips;

	private float m_fTimer;
	public 		  float FadeTime = 1;
	/// <summary>
	/// Length in seconds of the image fades that follow the background fade in and come before it
	/// on fade out.
	/// </summary>
	private float _FadeTimeJelly = 0.5f;
	
	private EScreenState m_eScreenState;
	
	private GameObject m_GOLoadingStr;
	private GameObject m_GOProgressFill;
	
	/// <summary>
	/// White with zero alpha; only the alpha ever changes, and the same value goes to whichever
	/// materials a step fades.
	/// </summary>
	private Color m_vBgrColor = new Color(1,1,1,0);
	private Color m_vTextColor;
	
	private float m_fLoadingProgress;
	private float m_fMaxScaleX;
	private Vector3 m_vProgressScale = Vector3.zero;
	
	private Material m_COScreenMaterial;
	private Material m_COBackgroundMaterial;
	private Material m_COProgressBarMaterial;
	private Material m_COProgressFillMaterial;
	private Material m_COStrGameTipMaterial;
	
	public EScreenState ScreenState {get {return m_eScreenState;} }
	
	public float LoadingProgress 		
	{ 
		set 
		{
			m_fLoadingProgress = value;
			// The fill width is a fraction of the X scale read in Awake; with an original X scale
			// of 4, a progress of 0.25 gives 1.
			m_vProgressScale.x = m_fMaxScaleX * m_fLoadingProgress;
			m_GOProgressFill.transform.localScale = m_vProgressScale;
		}
		get { return m_fLoadingProgress; }
	}
	
	public delegate void delegateEvEndFadeOut();
	public static event delegateEvEndFadeOut EvEndFadeOut;
	
	void Awake()
	{
		// A second copy destroys itself and returns before it caches any materials, which is why
		// Start checks the instance as well.
		if(instance != null)
		{
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		
		DontDestroyOnLoad(this.gameObject);
		
		m_GOProgressFill = _ProgressBar.transform.GetChild(0).gameObject;
		m_vProgressScale = m_GOProgressFill.transform.localScale;
		m_fMaxScaleX = m_vProgressScale.x;
		m_vProgressScale.x = 0;
		m_GOProgressFill.transform.localScale = m_vProgressScale;
		
		m_COScreenMaterial = _Screen.renderer.material;
		m_COBackgroundMaterial = _Background.renderer.material;
		m_COProgressBarMaterial = _ProgressBar.renderer.material;
		m_COProgressFillMaterial = m_GOProgressFill.renderer.material;
		m_COStrGameTipMaterial = _StrGameTip.renderer.material;
	}
	
	void Start () 
	{
		if (instance != this)
			return;
		
		m_COScreenMaterial.SetColor("_Color", m_vBgrColor);
		m_COBackgroundMaterial.SetColor("_Color", m_vBgrColor);
		m_COProgressBarMaterial.SetColor("_Color", m_vBgrColor);
		m_COProgressFillMaterial.SetColor("_Color", m_vBgrColor);
		m_COStrGameTipMaterial.SetColor("_Color", m_vBgrColor);
	}
	
	void Update ()
	{
		switch(m_eScreenState)
		{
		case EScreenState.HIDE:
		
		{
			this.enabled = false;
			_Camera.enabled = false;
			_Screen.SetActiveRecursively(false);
		}
		break;
		
		case EScreenState.FADE_IN:
		{
			UpdateFadeIn();
		}
		break;
		
		case EScreenState.FADE_IN_IMG:
		{
			UpdateFadeInImg();
		}
		break;
		
		case EScreenState.FADE_OUT:
		{
			UpdateFadeOut();
		}
		break;
		
		case EScreenState.FADE_OUT_IMG:
		{
			UpdateFadeOutImg();
		}
		break;
		
		case EScreenState.VISIBLE:
		{
			this.enabled = false;
			_Screen.SetActiveRecursively(false);
			_Camera.enabled = false;
		}
		break;
		}
	}
	
	private void UpdateFadeIn()
	{
		// Fade in runs on real time: with a time scale of 0.5 and a deltaTime of 0.01, 0.02 s are
		// removed. At a time scale of 0 the fixed step is used instead.
		if(Time.timeScale != 1.0f)
		{
			if(Time.timeScale > 0 )
				m_fTimer -= Time.deltaTime/Time.timeScale;
			else
				m_fTimer -= Time.fixedDeltaTime;
		}
		else
			m_fTimer -= Time.deltaTime;
		
		if( m_fTimer > 0 )
		{
			// Alpha rises linearly; with FadeTime 1 and 0.25 s left, it is 0.75.
			m_vBgrColor.a = 1 - m_fTimer / FadeTime ;
			m_COBackgroundMaterial.SetColor("_Color", m_vBgrColor);			
		}
		else
		{
			// The background ends fully opaque and the time scale goes back to 1 before the image
			// fade starts.
			Time.timeScale = 1.0f;
			m_vBgrColor.a = 1;
			m_COBackgroundMaterial.SetColor("_Color", m_vBgrColor);
			
			m_vBgrColor.a = 0;
			
			m_fTimer = _FadeTimeJelly;
			m_eScreenState = EScreenState.FADE_IN_IMG;
		}
	}
	
	private void UpdateFadeInImg()
	{
		m_fTimer -= Time.deltaTime;
		
		if( m_fTimer > 0 )
		{
			m_vBgrColor.a = 1 - m_fTimer / _FadeTimeJelly ;
			m_COScreenMaterial.SetColor("_Color", m_vBgrColor);	
			
			m_COProgressBarMaterial.SetColor("_Color", m_vBgrColor);
			m_COProgressFillMaterial.SetColor("_Color", m_vBgrColor);
			m_COStrGameTipMaterial.SetColor("_Color", m_vBgrColor);
		}
		else
		{
			m_vBgrColor.a = 1;
			m_COScreenMaterial.SetColor("_Color", m_vBgrColor);	
			
			m_COProgressBarMaterial.SetColor("_Color", m_vBgrColor);
			m_COProgressFillMaterial.SetColor("_Color", m_vBgrColor);
			m_COStrGameTipMaterial.SetColor("_Color", m_vBgrColor);
			
			Application.LoadLevel("LoadingScreen");
		}
	}
	
	private void UpdateFadeOut()
	{
		// The timer is frozen while a level is loading, so the fade out begins only after the load
		// finishes.
		if(!Application.isLoadingLevel)
		{
			m_fTimer -= Time.deltaTime;

			if( m_fTimer > 0 )
			{
				// Alpha falls linearly; with FadeTime 1 and 0.4 s left, it is 0.4.
				m_vBgrColor.a = m_fTimer / FadeTime ;
				m_COBackgroundMaterial.SetColor("_Color", m_vBgrColor);
			}
			else
			{
				m_vBgrColor.a = 0;
				m_COBackgroundMaterial.SetColor("_Color", m_vBgrColor);
			
				m_eScreenState = EScreenState.HIDE;
				
				this.enabled = false;
				_Screen.SetActiveRecursively(false);
				_Camera.enabled = false;
				
				// Subscribers hear only once the background has fully faded and the overlay camera
				// and screen are off.
				if( EvEndFadeOut != null )
					EvEndFadeOut();
			}
		}
	}
	
	private void UpdateFadeOutImg()
	{
		if(!Application.isLoadingLevel)
		{
			m_fTimer -= Time.deltaTime;
		
			if( m_fTimer > 0 )
			{
				m_vBgrColor.a = m_fTimer / _FadeTimeJelly ;
				m_COScreenMaterial.SetColor("_Color", m_vBgrColor);
				
				m_COProgressBarMaterial.SetColor("_Color", m_vBgrColor);
				m_COProgressFillMaterial.SetColor("_Color", m_vBgrColor);
				m_COStrGameTipMaterial.SetColor("_Color", m_vBgrColor);
			}
			else
			{
				m_vBgrColor.a = 0;			
				
				m_COScreenMaterial.SetColor("_Color", m_vBgrColor);
				
				m_COProgressBarMaterial.SetColor("_Color", m_vBgrColor);
				m_COProgressFillMaterial.SetColor("_Color", m_vBgrColor);
				m_COStrGameTipMaterial.SetColor("_Color", m_vBgrColor);
				
				m_vBgrColor.a = 1;
				
				m_eScreenState = EScreenState.FADE_OUT;
				m_fTimer = FadeTime;
			}
		}
	}
	
	/// <summary>
	/// Starts the fade out from a fully opaque overlay with a full progress bar; Update then runs
	/// FADE_OUT_IMG.
	/// </summary>
	public void ActivateFadeOut()
	{
		m_fTimer = _FadeTimeJelly;
		
		m_vBgrColor.a = 1;
		
		m_eScreenState = EScreenState.FADE_OUT_IMG;
		
		m_COScreenMaterial.SetColor("_Color", m_vBgrColor);
		m_COBackgroundMaterial.SetColor("_Color", m_vBgrColor);
		
		enabled = true;
		_Camera.enabled = true;
		_Screen.SetActiveRecursively(true);
		
		LoadingProgress = 1;
		
		m_COProgressBarMaterial.SetColor("_Color", m_vBgrColor);
		m_COProgressFillMaterial.SetColor("_Color", m_vBgrColor);
		m_COStrGameTipMaterial.SetColor("_Color", m_vBgrColor);
	}
	
	/// <summary>
	/// Starts a loading sequence: every overlay material goes transparent, a random tip is picked,
	/// the bar empties, and menu music fades out if a MusicManager exists.
	/// </summary>
	public void ActivateFadeIn()
	{
		m_fTimer = FadeTime;
		
		m_eScreenState = EScreenState.FADE_IN;
		
		m_vBgrColor.a = 0;
		m_COScreenMaterial.SetColor("_Color", m_vBgrColor);
		m_COBackgroundMaterial.SetColor("_Color", m_vBgrColor);
		
		// Random.Range with int bounds excludes the upper one, so the index runs from 0 to Length
		// - 1.
		_StrGameTip.text = _GameTips[UnityEngine.Random.Range(0, _GameTips.Length)];
		
		enabled = true;
		_Camera.enabled = true;
		_Screen.SetActiveRecursively(true);
		
		LoadingProgress = 0.0f;
		
		m_COProgressBarMaterial.SetColor("_Color", m_vBgrColor);
		m_COProgressFillMaterial.SetColor("_Color", m_vBgrColor);
		m_COStrGameTipMaterial.SetColor("_Color", m_vBgrColor);
		_ProgressBar.SetActiveRecursively(true);
		
		// Wyłącz dźwięk w menu;
		if( MusicManager.instance )
		{
			MusicManager.instance.FadeOut();
		}
	}
	
	/// <summary>
	/// Shows the whole overlay fully opaque at once with the component disabled, so no fade runs
	/// until an Activate method is called.
	/// </summary>
	public void SetVisible()
	{
		m_fTimer = 0;
			
		m_eScreenState = EScreenState.VISIBLE;
		
		m_vBgrColor.a = 1;
		m_COBackgroundMaterial.SetColor("_Color", m_vBgrColor);	
		
		m_COScreenMaterial.SetColor("_Color", m_vBgrColor);
	
		_ProgressBar.SetActiveRecursively(true);
		m_COProgressBarMaterial.SetColor("_Color", m_vBgrColor);
		m_COProgressFillMaterial.SetColor("_Color", m_vBgrColor);
		m_COStrGameTipMaterial.SetColor("_Color", m_vBgrColor);
		
		m_vBgrColor.a = 1;
		this.enabled = false;
		_Camera.enabled = true;
		_Screen.SetActiveRecursively(true);
	}
}
