using UnityEngine;

/// <summary>
/// When enabled, waits Delay seconds, plays the pop-up (the default clip of the Animation on this
/// object) and disables itself once the clip has ended, so callers can wait on enabled.
/// </summary>
[AddComponentMenu("Scripts/GUI/GUICtrlAnim")]
public class GUICtrlAnim : MonoBehaviour
{
	public float _Delay = 0.0f;

	private float m_fTimer;
	private bool m_bPlaying;

	/// <summary>
	/// Seconds to wait after being enabled; setting 0 while waiting starts the pop-up on the next
	/// frame.
	/// </summary>
	public float Delay {
		get { return _Delay; }
		set { _Delay = value; }
	}

	void OnEnable()
	{
		m_fTimer = 0.0f;
		m_bPlaying = false;
	}

	void Update()
	{
		if (!m_bPlaying)
		{
			m_fTimer += Time.deltaTime;
			if (m_fTimer >= _Delay)
			{
				m_bPlaying = true;
				animation.Rewind();
				animation.Play();
			}
		}
		else if (!animation.isPlaying)
		{
			m_bPlaying = false;
			enabled = false;
		}
	}
}
