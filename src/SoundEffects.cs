using UnityEngine;

/// <summary>
/// A looping sound on this object's AudioSource that fades in and out over _FadeTime.
/// </summary>
[AddComponentMenu("Scripts/Inne/SoundEffects")]
[RequireComponent(typeof(AudioSource))]
public class SoundEffects : MonoBehaviour
{
	public float _FadeTime = 1.0f;
	
	private enum EFadeState
	{
		NONE,
		FADE_IN,
		FADE_OUT,
	}
	
	private AudioSource	m_COAudio;
	private float		m_fMaxVolume = 1.0f;
	private EFadeState	m_eFadeState = EFadeState.NONE;
	
	#region Unity
	void Awake()
	{
		m_COAudio = GetComponent<AudioSource>();
		// The volume set on the source is the full volume a fade-in reaches.
		m_fMaxVolume = m_COAudio.volume;
		m_COAudio.loop = true;
		// The sound starts only through FadeIn.
		m_COAudio.playOnAwake = false;
	}
	
	void Update()
	{
		switch (m_eFadeState)
		{
			case EFadeState.FADE_IN:
				UpdateFadeIn();
				break;
			case EFadeState.FADE_OUT:
				UpdateFadeOut();
				break;
			case EFadeState.NONE:
				break;
		}
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// Starts the loop from silence, or from where a fade-out left it, and raises it to full volume.
	/// </summary>
	public void FadeIn()
	{
		if (!m_COAudio.isPlaying)
		{
			m_COAudio.volume = 0.0f;
			m_COAudio.Play();
		}
		m_eFadeState = EFadeState.FADE_IN;
	}
	
	/// <summary>
	/// Lowers the loop to silence, then stops it.
	/// </summary>
	public void FadeOut()
	{
		m_eFadeState = EFadeState.FADE_OUT;
	}
	
	private float FadeStep()
	{
		// A fade time of zero or less fades in one frame.
		if (_FadeTime <= 0.0f)
			return m_fMaxVolume;
		return m_fMaxVolume * Time.deltaTime / _FadeTime;
	}
	
	private void UpdateFadeIn()
	{
		float fVolume = m_COAudio.volume + FadeStep();
		if (fVolume >= m_fMaxVolume)
		{
			fVolume = m_fMaxVolume;
			m_eFadeState = EFadeState.NONE;
		}
		m_COAudio.volume = fVolume;
	}
	
	private void UpdateFadeOut()
	{
		float fVolume = m_COAudio.volume - FadeStep();
		if (fVolume > 0.0f && m_COAudio.isPlaying)
		{
			m_COAudio.volume = fVolume;
			return;
		}
		
		m_COAudio.volume = 0.0f;
		m_COAudio.Stop();
		m_eFadeState = EFadeState.NONE;
	}
	#endregion
}
