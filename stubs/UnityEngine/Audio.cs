// Stand-in for the Unity engine's audio: AudioClip and AudioSource (nothing is heard; a source plays for its clip's length).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float m_fLength;

		AudioClip() { }

		public float length { get { return m_fLength; } }

		/// <summary>A clip of lengthSamples / frequency seconds (only the length is kept).</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, m_fLength = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		float m_fVolume = 1f;
		bool m_bPlaying, m_bPaused;
		float m_fTime, m_fDelay;
		int m_nPlayFrame;
		int m_nOwnId;
		bool m_bWasLive, m_bEverLive;
		int m_nTickFrame;

		public AudioSource() { m_nOwnId = m_nId; }

		public AudioClip clip { get; set; }
		public float volume { get { return m_fVolume; } set { m_fVolume = Mathf.Clamp(value, 0f, 1f); } }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get { return Observe() && m_bPlaying; } }
		public float time { get { Observe(); return m_fTime; } set { Observe(); m_fTime = value; } }

		/// <summary>Plays the clip from its start, or on from where Pause left it.</summary>
		public void Play() { Play(0UL); }
		/// <summary>Plays after a delay given in samples at 44100 Hz.</summary>
		public void Play(ulong delay)
		{
			if (!Observe())
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (!clip) return;
			if (!m_bPaused) m_fTime = 0f;
			m_bPaused = false;
			m_bPlaying = true;
			m_fDelay = delay / 44100f;
			m_nPlayFrame = Time.frameCount;
		}
		public void Stop() { Observe(); m_bPlaying = m_bPaused = false; m_fTime = m_fDelay = 0f; }
		public void Pause()
		{
			Observe();
			if (!m_bPlaying) return;
			m_bPlaying = false;
			m_bPaused = true;
		}

		/// <summary>Notes when the source comes (back) to life: seen inactive, or not ticked in the
		/// last frame. A comeback stops what played before, and the clip starts when playOnAwake is
		/// set. Returns whether the source is live.</summary>
		bool Observe() { return Observe(false); }
		bool Observe(bool bTick)
		{
			if (m_nOwnId != m_nId)
			{
				m_nOwnId = m_nId;
				m_bPlaying = m_bPaused = m_bWasLive = m_bEverLive = false;
				m_fTime = m_fDelay = 0f;
			}
			if (!enabled || !gameObject.m_bActive || m_bDestroyed || gameObject.m_bPrefab) { m_bWasLive = false; return false; }
			bool bWake = !m_bWasLive || m_nTickFrame < Time.frameCount - 1;
			m_bWasLive = true;
			if (bWake || bTick) m_nTickFrame = Time.frameCount;
			if (!bWake) return true;
			if (m_bEverLive) { m_bPlaying = m_bPaused = false; m_fTime = m_fDelay = 0f; }
			m_bEverLive = true;
			if (playOnAwake && clip && !m_bPlaying) Play();
			return true;
		}

		internal override void EngineUpdate()
		{
			if (!Observe(true) || !m_bPlaying) return;
			float dt = Time.deltaTime;
			if (m_fDelay > 0f)
			{
				m_fDelay -= dt;
				if (m_fDelay > 0f) return;
				dt = -m_fDelay;
				m_fDelay = 0f;
			}
			m_fTime += dt * System.Math.Abs(pitch);
			float len = clip ? clip.length : 0f;
			// A sound shorter than a frame still shows as playing in the frame after Play.
			if (m_fTime < len || m_nPlayFrame == Time.frameCount) return;
			if (loop && len > 0f) m_fTime %= len;
			else { m_bPlaying = false; m_fTime = 0f; }
		}
	}
}
