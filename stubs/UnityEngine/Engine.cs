// The engine player's driver for the host and tests (not a Unity type): runs frames in Unity's
// order, loads scenes through the host's builders, takes input and GUI clicks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<Object> s_Destroys = new List<Object>();
		internal static List<KeyValuePair<Object, float>> s_DelayedDestroys = new List<KeyValuePair<Object, float>>();
		internal static List<Behaviour> s_AwakeQueue = new List<Behaviour>();
		internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static List<InvokeItem> s_Invokes = new List<InvokeItem>();
		internal static List<KeyValuePair<string, AsyncOperation>> s_PendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		internal static int s_nDefer;
		internal static bool s_bBuildingPrefab;
		internal static string s_GUIClicked, s_GUITypedOver, s_GUITyped;
		internal static bool s_bGUITypeNext;
		internal static List<string> s_GUIShown = new List<string>();
		/// <summary>The texts of the OnGUI controls drawn in the last frame.</summary>
		public static List<string> GUIShown = new List<string>();

		internal class InvokeItem
		{
			public MonoBehaviour m_Target;
			public string m_Method;
			public float m_fTime, m_fRepeat;
		}

		/// <summary>Builds the named scene's objects; returns false for a scene it doesn't know.</summary>
		public static Func<string, bool> SceneBuilder;
		/// <summary>A scene that the game asked for and no builder knows, or null.</summary>
		public static string MissingScene;
		public static bool QuitRequested;
		public static readonly List<string> OpenedURLs = new List<string>();
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> Errors = new List<string>();
		public static bool EchoLog;

		/// <summary>Forgets every object, timer, input and in-memory pref: a fresh player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) DestroyNow(go);
			s_Objects.Clear(); s_Destroys.Clear(); s_DelayedDestroys.Clear(); s_AwakeQueue.Clear();
			s_Coroutines.Clear(); s_Invokes.Clear(); s_PendingLoads.Clear();
			s_nDefer = 0; s_bBuildingPrefab = false; s_GUIClicked = s_GUITypedOver = null; GUIShown = new List<string>();
			MissingScene = null; QuitRequested = false; OpenedURLs.Clear(); Log.Clear(); Errors.Clear();
			Time.Reset(); Input.Reset(); PlayerPrefs.Reset(null);
			Random.seed = 1;
			Application.loadedLevelName = "";
			Screen.width = 480; Screen.height = 320;
		}

		// ---- objects and lifecycle ----

		internal static void Register(GameObject go) { if (!go.m_bPrefab) s_Objects.Add(go); }

		/// <summary>Builds a prefab: objects created inside are assets, outside the scene, until instantiated.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			bool bOld = s_bBuildingPrefab;
			s_bBuildingPrefab = true;
			try { return build(); }
			finally { s_bBuildingPrefab = bOld; }
		}

		internal static void QueueAwake(Component c)
		{
			if (c is Behaviour b && !b.m_GameObject.m_bPrefab) s_AwakeQueue.Add(b);
		}
		internal static bool IsDeferred(Behaviour b) { return s_nDefer > 0 && s_AwakeQueue.Contains(b); }
		internal static void FlushAwake()
		{
			if (s_nDefer > 0) return;
			while (s_AwakeQueue.Count > 0)
			{
				Behaviour[] a = s_AwakeQueue.ToArray();
				s_AwakeQueue.Clear();
				foreach (Behaviour b in a) b.OnActivityChanged();
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.m_bDestroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform t in go.transform.m_Children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.m_bDestroyed = true;
				s_Objects.Remove(go);
			}
			else if (o is Transform tr) DestroyNow(tr.gameObject);
			else if (o is Component c)
			{
				DestroyComponent(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else o.m_bDestroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				if (b.m_bOnEnableCalled) { b.m_bOnEnableCalled = false; Call(b, "OnDisable"); }
				if (b.m_bAwoken) Call(b, "OnDestroy");
				StopCoroutines(b);
				s_Invokes.RemoveAll(i => i.m_Target == (object)b);
			}
			c.m_bDestroyed = true;
		}

		// ---- messages ----

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static MethodInfo FindMethod(Type t, string name)
		{
			if (!s_Methods.TryGetValue(t, out Dictionary<string, MethodInfo> d)) s_Methods[t] = d = new Dictionary<string, MethodInfo>();
			if (d.TryGetValue(name, out MethodInfo m)) return m;
			for (Type x = t; x != null && m == null && x != typeof(MonoBehaviour); x = x.BaseType)
				foreach (MethodInfo mi in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; if (mi.GetParameters().Length == 0) break; }
			return d[name] = m;
		}

		/// <summary>The overload of a message that takes the value sent (or none).</summary>
		static MethodInfo FindMethod(Type t, string name, object value)
		{
			MethodInfo m = FindMethod(t, name);
			if (m == null || value == null) return m;
			for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
				foreach (MethodInfo mi in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] p = mi.GetParameters();
					if (mi.Name == name && p.Length == 1 && p[0].ParameterType.IsInstanceOfType(value)) return mi;
				}
			return m;
		}

		static object Invoke(MonoBehaviour b, MethodInfo m, object value)
		{
			try
			{
				ParameterInfo[] p = m.GetParameters();
				object[] args = p.Length == 0 ? null : new[] { value ?? (p[0].ParameterType.IsValueType ? Activator.CreateInstance(p[0].ParameterType) : null) };
				object r = m.Invoke(b, args);
				if (r is IEnumerator e) StartCoroutine(b, e);
				return r;
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
			catch (ArgumentException ex) { Debug.LogException(ex); }
			return null;
		}

		internal static void Call(Behaviour b, string method)
		{
			if (b is MonoBehaviour mb)
			{
				MethodInfo m = FindMethod(b.GetType(), method);
				if (m != null && m.GetParameters().Length == 0) Invoke(mb, m, null);
			}
		}
		internal static object CallReturn(MonoBehaviour b, string method, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), method);
			if (m == null) return null;
			try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
		}

		internal static bool Deliver(GameObject go, string method, object value)
		{
			if (!go || !go.m_bActive) return false;
			bool bFound = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour b) || !c) continue;
				MethodInfo m = FindMethod(b.GetType(), method, value);
				if (m == null) continue;
				bFound = true;
				Invoke(b, m, value);
			}
			return bFound;
		}

		/// <summary>Sends an engine message (e.g. OnApplicationPause) to every script of the scene.</summary>
		public static void Broadcast(string method, object value)
		{
			foreach (GameObject go in s_Objects.ToArray()) Deliver(go, method, value);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_Owner = owner };
			if (routine == null) { co.m_bDone = true; return co; }
			co.m_Method = routine.GetType().Name.Split('>')[0].TrimStart('<');
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine c in s_Coroutines) if (c.m_Owner == b) c.m_bDone = true;
			s_Coroutines.RemoveAll(c => c.m_Owner == b);
		}
		internal static void StopCoroutines(Behaviour b) { if (b is MonoBehaviour mb) StopCoroutines(mb); }

		static void Advance(Coroutine co)
		{
			co.m_Waiting = null; co.m_Async = null;
			co.m_fWakeTime = 0f; co.m_nWakeFrame = Time.frameCount + 1;
			while (co.m_Stack.Count > 0 && !co.m_bDone)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool bMore;
				try { bMore = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); bMore = false; co.m_Stack.Clear(); break; }
				if (!bMore) { co.m_Stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
				// Any other yielded value, WaitForEndOfFrame included, resumes the routine on the
				// next frame. In Unity, WaitForEndOfFrame resumes it at the end of the current
				// frame, after rendering.
				if (cur is WaitForSeconds w) co.m_fWakeTime = Time.time + w.m_fSeconds;
				else if (cur is Coroutine c) co.m_Waiting = c;
				else if (cur is AsyncOperation a) co.m_Async = a;
				return;
			}
			co.m_bDone = true;
			s_Coroutines.Remove(co);
		}

		// ---- frames ----

		/// <summary>Runs one frame of dt seconds (scaled by Time.timeScale for deltaTime).</summary>
		public static void Step(float dt)
		{
			Time.BeginFrame(dt);
			List<MonoBehaviour> live = LiveBehaviours();
			foreach (MonoBehaviour b in live)
				if (b.IsLive && !b.m_bStarted) { b.m_bStarted = true; Call(b, "Start"); }
			// No FixedUpdate is sent in this stub and there is no physics step. Unity calls
			// FixedUpdate at fixed time intervals ahead of Update.
			foreach (MonoBehaviour b in live) if (b.IsLive) Call(b, "Update");
			foreach (InvokeItem i in s_Invokes.ToArray())
			{
				if (i.m_fTime > Time.time || !s_Invokes.Contains(i)) continue;
				if (i.m_fRepeat >= 0f) i.m_fTime += Math.Max(i.m_fRepeat, 0.0001f); else s_Invokes.Remove(i);
				if (i.m_Target && i.m_Target.gameObject.m_bActive) CallReturn(i.m_Target, i.m_Method, null);
			}
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_bDone) continue;
				if (!co.m_Owner || !co.m_Owner.gameObject.m_bActive) { co.m_bDone = true; s_Coroutines.Remove(co); continue; }
				if (Time.frameCount < co.m_nWakeFrame || Time.time < co.m_fWakeTime) continue;
				if (co.m_Waiting != null && !co.m_Waiting.m_bDone) continue;
				if (co.m_Async != null && !co.m_Async.isDone) continue;
				Advance(co);
			}
			foreach (MonoBehaviour b in LiveBehaviours()) if (b.IsLive && b.m_bStarted) Call(b, "LateUpdate");
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go || !go.m_bActive) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (c && !(c is MonoBehaviour) && (!(c is Behaviour b) || b.enabled)) c.EngineUpdate();
			}
			s_GUIShown = new List<string>();
			// OnGUI is called once per frame here. Unity calls it several times per frame, once
			// for each GUI event such as layout, repaint and input.
			foreach (MonoBehaviour b in LiveBehaviours()) if (b.IsLive && b.m_bStarted) Call(b, "OnGUI");
			GUIShown = s_GUIShown;
			EndFrame();
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go || !go.m_bActive) continue;
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour b && b.IsLive) l.Add(b);
			}
			return l;
		}

		static void EndFrame()
		{
			foreach (KeyValuePair<Object, float> kv in s_DelayedDestroys.ToArray())
				if (kv.Value <= Time.time) { s_DelayedDestroys.Remove(kv); Object.Destroy(kv.Key); }
			while (s_Destroys.Count > 0)
			{
				Object[] a = s_Destroys.ToArray();
				s_Destroys.Clear();
				foreach (Object o in a) DestroyNow(o);
			}
			while (s_PendingLoads.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> kv = s_PendingLoads[0];
				s_PendingLoads.RemoveAt(0);
				LoadNow(kv.Key, kv.Value.m_bAdditive);
				// An asynchronous load completes at the end of the frame in which it was
				// requested. Unity spreads such a load over later frames.
				kv.Value.isDone = true;
			}
			s_GUIClicked = s_GUITypedOver = null;
			s_bGUITypeNext = false;
			Input.EndFrame();
		}

		/// <summary>Runs frames of dt seconds for the given time.</summary>
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (float t = 0f; t < seconds - 1e-5f && MissingScene == null && !QuitRequested; t += dt) Step(dt);
		}

		// ---- scenes ----

		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation { m_bAdditive = additive };
			s_PendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		/// <summary>Loads a scene now, as the player does at its start.</summary>
		public static void LoadLevel(string name) { LoadNow(name, false); }

		static void LoadNow(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in s_Objects.ToArray())
					if (go && go.transform.m_Parent == null && !go.m_bDontDestroy) DestroyNow(go);
				s_DelayedDestroys.RemoveAll(kv => !kv.Key);
				Application.loadedLevelName = name;
			}
			bool bOk = false;
			s_nDefer++;
			try { bOk = SceneBuilder != null && SceneBuilder(name); }
			finally { s_nDefer--; }
			// No OnLevelWasLoaded message is sent after the load. Unity sends it to the scripts
			// once a level has loaded.
			FlushAwake();
			if (!bOk) MissingScene = name;
		}

		// ---- input ----

		public static void SetMousePosition(Vector3 position) { Input.s_vMouse = position; }
		public static void SetMouseButton(int button, bool pressed) { Input.s_bMouse[button] = pressed; }
		public static void SetKey(KeyCode key, bool pressed) { if (pressed) Input.s_Keys.Add(key); else Input.s_Keys.Remove(key); }
		public static void SetAcceleration(Vector3 a) { Input.s_vAcceleration = a; }
		public static void SetTouches(params Touch[] touches) { Input.s_Touches = touches ?? new Touch[0]; }
		public static Touch MakeTouch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			return new Touch { m_nFingerId = fingerId, m_vPosition = position, m_vDelta = deltaPosition, m_ePhase = phase, m_nTapCount = 1 };
		}
		/// <summary>Puts an asset (e.g. a prefab) where Resources.Load finds it by path.</summary>
		public static void AddResource(string path, Object asset) { Resources.s_Assets[path] = asset; }

		/// <summary>Clicks the OnGUI control showing this text during the next frame.</summary>
		public static void ClickGUI(string text) { s_GUIClicked = text; }
		/// <summary>Types text into the OnGUI text field that follows the label with this text, during the next frame.</summary>
		public static void TypeGUI(string label, string typed) { s_GUITypedOver = label; s_GUITyped = typed; }
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal bool m_bAdditive;
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress is fixed at 0.5 until the load is done. Unity reports the load's actual
		/// progress.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0.5f; } }
	}
}
