using UnityEngine;

/// <summary>
/// Plays the scene's music on its AudioSource: the stage clip, or the ambient clip while the
/// player has switched music off in the pause menu, with timed fades between them.
/// </summary>
[AddComponentMenu("Scripts/Managers/MusicManager")]
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour
{
	public static MusicManager instance;
	
	public AudioClip	_Ambient;
	public float		_FadeTime = 1.0f;
	
	private enum EFadeState
	{
		NONE,
		FADE_OUT,
		FADE_IN,
	}
	
	private AudioSource	m_COAudio;
	private AudioClip	m_COInitClip;
	private AudioClip	m_CONextClip;
	private float		m_fMaxVolume = 1.0f;
	private EFadeState	m_eFadeState = EFadeState.NONE;
	private bool		m_bSwitchClip = false;
	private bool		m_bBossOnStage = false;
	
	#region Properties
	/// <summary>
	/// The stage's own music: the clip the AudioSource held when the scene was built.
	/// </summary>
	public AudioClip COInitClip
	{
		get { return m_COInitClip; }
	}
	
	/// <summary>
	/// True while a boss is on the stage; the pause menu then leaves the music setting alone.
	/// </summary>
	public bool BossOnStage
	{
		get { return m_bBossOnStage; }
	}
	#endregion
	
	#region Unity
	void Awake()
	{
		if( instance != null )
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		
		instance = this;
		
		m_COAudio = GetComponent<AudioSource>();
		m_COInitClip = m_COAudio.clip;
		// The volume set on the source is the full volume that fades return to.
		m_fMaxVolume = m_COAudio.volume;
		m_COAudio.loop = true;
		
		MonsterBoss.EventBossCreated += EvBossCreated;
		MonsterBoss.EventBossKilled += EvBossKilled;
		
		PlayStageMusic();
	}
	
	void OnDestroy()
	{
		MonsterBoss.EventBossCreated -= EvBossCreated;
		MonsterBoss.EventBossKilled -= EvBossKilled;
	}
	
	void Update()
	{
		switch( m_eFadeState )
		{
			case EFadeState.FADE_OUT:
				UpdateFadeOut();
				break;
			case EFadeState.FADE_IN:
				UpdateFadeIn();
				break;
			case EFadeState.NONE:
				break;
		}
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// Fades the music to silence and stops it.
	/// </summary>
	public void FadeOut()
	{
		m_bSwitchClip = false;
		m_CONextClip = null;
		m_eFadeState = EFadeState.FADE_OUT;
	}
	
	/// <summary>
	/// Fades the current music out, then plays coClip from its start, fading it in.
	/// </summary>
	public void FadeOutFadeIn( AudioClip coClip )
	{
		m_bSwitchClip = true;
		m_CONextClip = coClip;
		m_eFadeState = EFadeState.FADE_OUT;
	}
	
	/// <summary>
	/// Starts the stage music over at full volume; a restarted stage has no boss yet.
	/// </summary>
	public void EvRestartStage()
	{
		m_bBossOnStage = false;
		PlayStageMusic();
	}
	
	private void EvBossCreated( MonsterBoss coBoss )
	{
		m_bBossOnStage = true;
	}
	
	private void EvBossKilled( MonsterBoss coBoss )
	{
		m_bBossOnStage = false;
	}
	
	/// <summary>
	/// The stage clip, or the ambient clip when the player has turned music off; a missing key
	/// counts as music on, as in the pause menu.
	/// </summary>
	private AudioClip GetStageClip()
	{
		if( PlayerPrefs.GetInt("MusicEnabled",1) == 0 )
			return _Ambient;
		return m_COInitClip;
	}
	
	private void PlayStageMusic()
	{
		m_eFadeState = EFadeState.NONE;
		m_bSwitchClip = false;
		m_CONextClip = null;
		
		m_COAudio.Stop();
		m_COAudio.clip = GetStageClip();
		m_COAudio.volume = m_fMaxVolume;
		if( m_COAudio.clip != null )
			m_COAudio.Play();
	}
	
	private float FadeStep()
	{
		// A fade time of zero or less fades in one frame.
		if( _FadeTime <= 0.0f )
			return m_fMaxVolume;
		return m_fMaxVolume * Time.deltaTime / _FadeTime;
	}
	
	private void UpdateFadeOut()
	{
		float fVolume = m_COAudio.volume - FadeStep();
		if( fVolume > 0.0f && m_COAudio.isPlaying )
		{
			m_COAudio.volume = fVolume;
			return;
		}
		
		// Silent: stop, and switch clip when a fade-in follows.
		m_COAudio.volume = 0.0f;
		m_COAudio.Stop();
		
		if( m_bSwitchClip )
		{
			m_bSwitchClip = false;
			m_COAudio.clip = m_CONextClip;
			m_CONextClip = null;
			if( m_COAudio.clip != null )
			{
				m_COAudio.Play();
				m_eFadeState = EFadeState.FADE_IN;
				return;
			}
		}
		m_eFadeState = EFadeState.NONE;
	}
	
	private void UpdateFadeIn()
	{
		float fVolume = m_COAudio.volume + FadeStep();
		if( fVolume >= m_fMaxVolume )
		{
			fVolume = m_fMaxVolume;
			m_eFadeState = EFadeState.NONE;
		}
		m_COAudio.volume = fVolume;
	}
	#endregion
}
