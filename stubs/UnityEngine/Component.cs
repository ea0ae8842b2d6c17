// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: the script lifecycle
// (Awake, OnEnable, Start, OnDisable, OnDestroy), Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag(string t) { return m_GameObject.CompareTag(t); }

		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public Animation animation { get { return m_GameObject.animation; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public GUITexture guiTexture { get { return m_GameObject.guiTexture; } }
		public ParticleEmitter particleEmitter { get { return m_GameObject.particleEmitter; } }

		public Component GetComponent(Type t) { return m_GameObject.GetComponent(t); }
		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string t) { return m_GameObject.GetComponent(t); }
		public Component[] GetComponents(Type t) { return m_GameObject.GetComponents(t); }
		public T[] GetComponents<T>() where T : Component { return m_GameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type t) { return m_GameObject.GetComponentInChildren(t); }
		public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type t) { return m_GameObject.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_GameObject.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string method) { m_GameObject.SendMessage(method); }
		public void SendMessage(string method, object value) { m_GameObject.SendMessage(method, value); }
		public void SendMessage(string method, SendMessageOptions options) { m_GameObject.SendMessage(method, options); }
		public void SendMessage(string method, object value, SendMessageOptions options) { m_GameObject.SendMessage(method, value, options); }

		/// <summary>Per-frame work of an engine component (animation, audio); runs after LateUpdate
		/// while the object is active.</summary>
		internal virtual void EngineUpdate() { }
	}

	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;
		internal bool m_bAwoken, m_bStarted, m_bOnEnableCalled;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value) return;
				m_bEnabled = value;
				OnActivityChanged();
			}
		}

		internal bool IsLive { get { return m_bEnabled && !m_bDestroyed && m_GameObject.m_bActive && m_bAwoken; } }

		internal void ResetLifecycle() { m_bAwoken = m_bStarted = m_bOnEnableCalled = false; }

		/// <summary>Keeps Awake/OnEnable/OnDisable in step with the object's activity and enabled state.</summary>
		internal void OnActivityChanged()
		{
			if (m_bDestroyed || m_GameObject.m_bPrefab || Engine.IsDeferred(this)) return;
			if (m_GameObject.m_bActive && !m_bAwoken)
			{
				m_bAwoken = true;
				Engine.Call(this, "Awake");
			}
			bool bLive = m_bEnabled && m_GameObject.m_bActive && m_bAwoken && !m_bDestroyed;
			if (bLive && !m_bOnEnableCalled)
			{
				m_bOnEnableCalled = true;
				Engine.Call(this, "OnEnable");
			}
			else if (!bLive && m_bOnEnableCalled)
			{
				m_bOnEnableCalled = false;
				Engine.Call(this, "OnDisable");
				if (!m_GameObject.m_bActive) Engine.StopCoroutines(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string method, float time) { Engine.s_Invokes.Add(new Engine.InvokeItem { m_Target = this, m_Method = method, m_fTime = Time.time + time, m_fRepeat = -1 }); }
		public void InvokeRepeating(string method, float time, float repeatRate) { Engine.s_Invokes.Add(new Engine.InvokeItem { m_Target = this, m_Method = method, m_fTime = Time.time + time, m_fRepeat = repeatRate }); }
		public void CancelInvoke() { Engine.s_Invokes.RemoveAll(i => i.m_Target == (object)this); }
		public void CancelInvoke(string method) { Engine.s_Invokes.RemoveAll(i => i.m_Target == (object)this && i.m_Method == method); }
		public bool IsInvoking(string method) { return Engine.s_Invokes.Exists(i => i.m_Target == (object)this && i.m_Method == method); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine((IEnumerator)Engine.CallReturn(this, method, null)); }
		public Coroutine StartCoroutine(string method, object value) { return StartCoroutine((IEnumerator)Engine.CallReturn(this, method, value)); }
		public void StopCoroutine(string method) { Engine.s_Coroutines.RemoveAll(c => c.m_Owner == this && c.m_Method == method); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;
		public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_Method;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal float m_fWakeTime;
		internal int m_nWakeFrame;
		internal Coroutine m_Waiting;
		internal AsyncOperation m_Async;
		internal bool m_bDone;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
		public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
	}
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
