// Stand-in for the Unity engine's legacy animation: Animation, AnimationState, AnimationClip, AnimationEvent.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; } = "";
		public string stringParameter { get; set; } = "";
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
		public SendMessageOptions messageOptions { get; set; }

		/// <summary>The one argument SendMessage passes: the first parameter that is set.</summary>
		internal object Parameter
		{
			get
			{
				// Unity chooses the argument from the receiving method's parameter type and can
				// pass the AnimationEvent itself. This stub sends a single value picked in this
				// fixed order, so a float or int parameter of zero is sent as no value.
				if (!string.IsNullOrEmpty(stringParameter)) return stringParameter;
				if (objectReferenceParameter) return objectReferenceParameter;
				if (floatParameter != 0f) return floatParameter;
				if (intParameter != 0) return intParameter;
				return null;
			}
		}
	}

	/// <summary>Clips carry no curves here: only a length (set by whoever builds the clip) and events.</summary>
	public sealed class AnimationClip : Object
	{
		List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public AnimationClip() { }

		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events
		{
			get { return m_Events.ToArray(); }
			set { m_Events = new List<AnimationEvent>(); foreach (AnimationEvent e in value ?? new AnimationEvent[0]) AddEvent(e); }
		}
		internal List<AnimationEvent> EventList { get { return m_Events; } }

		public void AddEvent(AnimationEvent evt)
		{
			int i = m_Events.Count;
			while (i > 0 && m_Events[i - 1].time > evt.time) i--;
			m_Events.Insert(i, evt);
		}
	}

	public sealed class AnimationState
	{
		internal float m_fTime;
		internal bool m_bFresh;
		internal int m_nStamp;

		internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; if (clip) wrapMode = clip.wrapMode; }

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public float length { get { return clip ? clip.length : 0f; } }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float speed { get; set; } = 1f;
		public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
		public float time { get { return m_fTime; } set { m_fTime = value; } }
		public float normalizedTime { get { return length > 0f ? m_fTime / length : 0f; } set { m_fTime = value * length; } }
	}

	/// <summary>Plays clips: each frame a playing state's time moves by deltaTime * speed and the
	/// clip's events crossed on the way are sent to the GameObject.</summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		AnimationClip m_Clip;
		int m_nOwnId;
		bool m_bWasLive, m_bEverLive;
		int m_nTickFrame;

		public Animation() { m_nOwnId = m_nId; }

		public AnimationClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; if (value && Find(value.name) == null) AddClip(value, value.name); }
		}
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { Observe(); return States.Exists(s => s.enabled); } }
		public AnimationState this[string name] { get { return Find(name); } }

		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = new AnimationState(newName, clip);
			int i = States.FindIndex(x => x.name == newName);
			if (i >= 0) m_States[i] = s; else m_States.Add(s);
		}
		public void RemoveClip(string clipName) { States.RemoveAll(s => s.name == clipName); }
		public AnimationClip GetClip(string name) { AnimationState s = Find(name); return s != null ? s.clip : null; }

		public bool Play() { return m_Clip ? Play(m_Clip.name) : false; }
		public bool Play(string animation)
		{
			Observe();
			AnimationState s = Find(animation);
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			// AnimationState has no layer in this stub, so Play stops every other playing state.
			// Unity's default Play stops only states on the same layer.
			foreach (AnimationState o in m_States) if (o != s && o.enabled) StopState(o);
			s.weight = 1f;
			if (s.enabled) return true;
			s.enabled = true;
			s.m_nStamp++;
			if (s.speed < 0f && s.m_fTime <= 0f) s.m_fTime = s.length;
			s.m_bFresh = s.speed < 0f ? s.m_fTime >= s.length : s.m_fTime <= 0f;
			return true;
		}

		public void Stop() { Observe(); foreach (AnimationState s in States) StopState(s); }
		public void Stop(string name) { Observe(); AnimationState s = Find(name); if (s != null) StopState(s); }
		public void Rewind() { Observe(); foreach (AnimationState s in States) RewindState(s); }
		public void Rewind(string name) { Observe(); AnimationState s = Find(name); if (s != null) RewindState(s); }
		public bool IsPlaying(string name) { Observe(); AnimationState s = Find(name); return s != null && s.enabled; }

		static void StopState(AnimationState s) { s.enabled = false; s.weight = 0f; RewindState(s); }
		static void RewindState(AnimationState s) { s.m_fTime = 0f; s.m_bFresh = true; s.m_nStamp++; }

		AnimationState Find(string name) { return States.Find(s => s.name == name); }

		/// <summary>The states, made afresh (from the clips) in a copy made by Instantiate.</summary>
		List<AnimationState> States
		{
			get
			{
				if (m_nOwnId != m_nId)
				{
					m_nOwnId = m_nId;
					m_bWasLive = m_bEverLive = false;
					List<AnimationState> l = new List<AnimationState>();
					foreach (AnimationState s in m_States) l.Add(new AnimationState(s.name, s.clip) { wrapMode = s.wrapMode, speed = s.speed });
					m_States = l;
				}
				return m_States;
			}
		}

		/// <summary>Notes when the component comes (back) to life: seen inactive, or not ticked in
		/// the last frame. A comeback stops what played before, and the default clip starts when
		/// playAutomatically is set.</summary>
		void Observe() { Observe(false); }
		void Observe(bool bTick)
		{
			List<AnimationState> states = States;
			if (!enabled || !gameObject.m_bActive || m_bDestroyed || gameObject.m_bPrefab) { m_bWasLive = false; return; }
			bool bWake = !m_bWasLive || m_nTickFrame < Time.frameCount - 1;
			m_bWasLive = true;
			if (bWake || bTick) m_nTickFrame = Time.frameCount;
			if (!bWake) return;
			if (m_bEverLive) foreach (AnimationState s in states) if (s.enabled) StopState(s);
			m_bEverLive = true;
			if (playAutomatically && m_Clip && !states.Exists(s => s.enabled)) Play();
		}

		internal override void EngineUpdate()
		{
			Observe(true);
			if (!m_bWasLive) return;
			List<KeyValuePair<AnimationState, int>> playing = new List<KeyValuePair<AnimationState, int>>();
			foreach (AnimationState s in m_States) if (s.enabled) playing.Add(new KeyValuePair<AnimationState, int>(s, s.m_nStamp));
			foreach (KeyValuePair<AnimationState, int> kv in playing)
			{
				if (!this || !gameObject.m_bActive || !enabled) return;
				if (kv.Key.enabled && kv.Key.m_nStamp == kv.Value) Advance(kv.Key);
			}
		}

		void Advance(AnimationState s)
		{
			float len = s.length, t0 = s.m_fTime, t1 = t0 + Time.deltaTime * s.speed;
			WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode != WrapMode.Default ? wrapMode : WrapMode.Once;
			bool bWraps = (w == WrapMode.Loop || w == WrapMode.PingPong) && len > 0f;
			bool bFresh = s.m_bFresh;
			s.m_bFresh = false;
			if (!bWraps) t1 = Mathf.Clamp(t1, 0f, len);
			s.m_fTime = t1;
			int nStamp = s.m_nStamp;
			if (!FireEvents(s, t0, t1, bFresh, bWraps ? (w == WrapMode.Loop ? 1 : 2) : 0, len, nStamp)) return;
			bool bEnd = s.speed < 0f ? t1 <= 0f : t1 >= len;
			if (!bWraps && w != WrapMode.ClampForever && bEnd) StopState(s);
		}

		/// <summary>Sends the events met between t0 and t1 (t0 itself only on a fresh start), in
		/// playing order. Looping time runs on past the length: in cycle k an event at e is met at
		/// e + k*len (loop) or at e + 2k*len and 2(k+1)*len - e (ping-pong). Returns false when a
		/// receiver stopped or restarted the state.</summary>
		bool FireEvents(AnimationState s, float t0, float t1, bool bFresh, int nWrap, float len, int nStamp)
		{
			List<AnimationEvent> events = s.clip ? s.clip.EventList : null;
			if (events == null || events.Count == 0) return true;
			bool bFwd = t1 >= t0;
			float period = nWrap * len;
			// The cycle that a fresh start begins: its events at t0 are met, the previous cycle's are not.
			long kStart = nWrap == 0 ? 0 : bFwd ? (long)System.Math.Floor(t0 / period) : (long)System.Math.Ceiling(t0 / period) - 1;
			List<Met> met = new List<Met>();
			AnimationEvent[] a = events.ToArray();
			for (int i = 0; i < a.Length; i++)
			{
				AnimationEvent e = a[i];
				long k0 = 0, k1 = 0;
				if (nWrap != 0)
				{
					k0 = (long)System.Math.Floor((System.Math.Min(t0, t1) - e.time) / period) - 1;
					k1 = (long)System.Math.Floor((System.Math.Max(t0, t1) - e.time) / period) + 1;
				}
				for (long k = k0; k <= k1 && k - k0 < 1000; k++)
				{
					Meet(met, new Met { u = nWrap == 0 ? e.time : e.time + k * period, k = k, i = i, e = e }, t0, t1, bFwd, bFresh && k == kStart);
					if (nWrap == 2 && e.time > 0f && e.time < len)
						Meet(met, new Met { u = (k + 1) * period - e.time, k = k, i = a.Length + (a.Length - i), e = e }, t0, t1, bFwd, bFresh && k == kStart);
				}
			}
			met.Sort((x, y) =>
			{
				int c = x.u.CompareTo(y.u);
				if (c == 0) c = x.k.CompareTo(y.k);
				if (c == 0) c = x.i.CompareTo(y.i);
				return bFwd ? c : -c;
			});
			foreach (Met m in met)
			{
				if (!this || !gameObject.m_bActive || !s.enabled || s.m_nStamp != nStamp) return false;
				if (!Engine.Deliver(gameObject, m.e.functionName, m.e.Parameter) && m.e.messageOptions == SendMessageOptions.RequireReceiver)
					Debug.LogError("'" + m.e.functionName + "' AnimationEvent has no receiver! Are you missing a component?");
			}
			return this && s.enabled && s.m_nStamp == nStamp;
		}

		struct Met { public float u; public long k; public int i; public AnimationEvent e; }

		static void Meet(List<Met> met, Met m, float t0, float t1, bool bFwd, bool bFromT0)
		{
			bool bIn = bFwd ? (m.u > t0 || (bFromT0 && m.u == t0)) && m.u <= t1 : (m.u < t0 || (bFromT0 && m.u == t0)) && m.u >= t1;
			if (bIn) met.Add(m);
		}
	}
}
