// Stand-in for the Unity engine's legacy particles: ParticleEmitter and ParticleAnimator (particles are only counted).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Keeps the remaining life of each particle; while emit is on it emits
	/// (minEmission + maxEmission) / 2 particles a second.</summary>
	public class ParticleEmitter : Component
	{
		static readonly System.Random s_Rng = new System.Random(12345);
		List<float> m_Lives = new List<float>();
		float m_fDue;
		bool m_bEmitted;
		int m_nOwnId;

		public ParticleEmitter() { m_nOwnId = m_nId; }

		public bool emit { get; set; } = true;
		public bool enabled { get; set; } = true;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public int particleCount { get { return Lives.Count; } }
		internal bool HasEmitted { get { return Lives != null && m_bEmitted; } }

		/// <summary>Emits a random number of particles between minEmission and maxEmission.</summary>
		public void Emit()
		{
			float f = minEmission + (float)s_Rng.NextDouble() * (maxEmission - minEmission);
			Add((int)System.Math.Round(f));
		}
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			if (energy <= 0f) return;
			Lives.Add(energy);
			m_bEmitted = true;
		}

		void Add(int count)
		{
			for (int i = 0; i < count; i++) Lives.Add(minEnergy + (float)s_Rng.NextDouble() * (maxEnergy - minEnergy));
			if (count > 0) m_bEmitted = true;
		}

		/// <summary>The live particles; Instantiate's copy starts with none.</summary>
		List<float> Lives
		{
			get
			{
				if (m_nOwnId != m_nId) { m_nOwnId = m_nId; m_Lives = new List<float>(); m_fDue = 0f; m_bEmitted = false; }
				return m_Lives;
			}
		}

		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			List<float> lives = Lives;
			for (int i = lives.Count - 1; i >= 0; i--)
				if ((lives[i] -= dt) <= 0f) lives.RemoveAt(i);
			if (!emit || !enabled) { m_fDue = 0f; return; }
			m_fDue += dt * (minEmission + maxEmission) * 0.5f;
			int n = (int)m_fDue;
			m_fDue -= n;
			Add(n);
		}
	}

	public class ParticleAnimator : Component
	{
		public ParticleAnimator() { }

		/// <summary>Destroys the GameObject once its emitter has emitted, stopped emitting and has no particles left.</summary>
		public bool autodestruct { get; set; }

		internal override void EngineUpdate()
		{
			if (!autodestruct) return;
			ParticleEmitter pe = GetComponent<ParticleEmitter>();
			if (pe && !pe.emit && pe.particleCount == 0 && pe.HasEmitted) Destroy(gameObject);
		}
	}
}
