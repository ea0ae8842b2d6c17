// Stand-in for the Unity engine's object model (UnityEngine.Object): lifetime with Unity's null
// semantics, Instantiate as a deep copy of a GameObject tree, Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model: null checks that also treat destroyed objects as null,
	/// Destroy deferred to a queue, searches over registered objects, and Instantiate as a copy of
	/// a GameObject tree with Awake held back until the whole copy is built.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

	public class Object
	{
		static int s_nNextId = 1;
		internal bool m_bDestroyed;
		internal int m_nId = s_nNextId++;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_nId; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_bDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool bA = a, bB = b;
			if (!bA || !bB) return bA == bB;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && !this); }
		public override int GetHashCode() { return m_nId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t)
		{
			if (!o) return;
			if (t > 0f) Engine.s_DelayedDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + t));
			else if (!Engine.s_Destroys.Contains(o)) Engine.s_Destroys.Add(o);
		}
		public static void DestroyObject(Object o) { Destroy(o, 0f); }
		public static void DestroyObject(Object o, float t) { Destroy(o, t); }
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go) go.transform.root.gameObject.m_bDontDestroy = true;
		}

		public static Object FindObjectOfType(Type t)
		{
			Object[] a = FindObjectsOfType(t);
			return a.Length > 0 ? a[0] : null;
		}
		public static Object[] FindObjectsOfType(Type t)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject go in Engine.s_Objects.ToArray())
			{
				if (!go || !go.active) continue;
				if (t.IsAssignableFrom(typeof(GameObject))) { l.Add(go); continue; }
				foreach (Component c in go.m_Components)
					if (t.IsInstanceOfType(c) && c) l.Add(c);
			}
			return l.ToArray();
		}
		public static Object[] FindSceneObjectsOfType(Type t) { return FindObjectsOfType(t); }

		public static Object Instantiate(Object original) { return Instantiate(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate(original, new Tuple<Vector3, Quaternion>(position, rotation));
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		static Object Instantiate(Object original, Tuple<Vector3, Quaternion> place)
		{
			if (!original) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject goSrc = original as GameObject ?? (original as Component)?.gameObject;
			if (!goSrc)
			{
				// An object that is neither a GameObject nor a Component is copied shallowly here,
				// with every field shared with the original, whereas Unity copies such an object's
				// serialized data.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_nId = s_nNextId++;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Engine.s_nDefer++;
			GameObject goNew;
			try
			{
				goNew = CloneTree(goSrc, map);
				foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
					if (kv.Value is MonoBehaviour mb) CopySerialized(mb, kv.Key, map, 0);
					else if (kv.Value is Component c) RepointFields(c, kv.Key, map);
				goNew.name = goSrc.name + "(Clone)";
				goNew.transform.m_Parent = null;
				if (place != null)
				{
					goNew.transform.position = place.Item1;
					goNew.transform.rotation = place.Item2;
				}
				else
				{
					goNew.transform.localPosition = goSrc.transform.position;
					goNew.transform.localRotation = goSrc.transform.rotation;
					goNew.transform.localScale = goSrc.transform.lossyScale;
				}
			}
			finally { Engine.s_nDefer--; }
			Engine.FlushAwake();
			return original is Component ? (Object)map[original] : goNew;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, false);
			map[src] = go;
			go.m_Tag = src.m_Tag;
			go.layer = src.layer;
			go.m_bActive = src.m_bActive;
			go.hideFlags = src.hideFlags;
			foreach (Component c in src.m_Components)
			{
				if (!c) continue;
				// Scripts get a new instance (field initialisers run) into which their serialized
				// fields are copied later, as Unity does; engine components are copied whole.
				Component n = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : (Component)c.MemberwiseClone();
				if (c is Behaviour bc) ((Behaviour)n).m_bEnabled = bc.m_bEnabled;
				n.m_nId = s_nNextId++;
				n.m_GameObject = go;
				if (n is Transform t) { t.m_Children = new List<Transform>(); go.m_Transform = t; }
				if (n is Behaviour b) b.ResetLifecycle();
				go.m_Components.Add(n);
				map[c] = n;
			}
			Engine.Register(go);
			foreach (Transform ch in src.transform.m_Children.ToArray())
			{
				GameObject cgo = CloneTree(ch.gameObject, map);
				cgo.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cgo.transform);
			}
			foreach (Component n in go.m_Components) Engine.QueueAwake(n);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		internal static FieldInfo[] AllFields(Type t)
		{
			if (s_Fields.TryGetValue(t, out FieldInfo[] f)) return f;
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type x = t; x != null && x != typeof(Object); x = x.BaseType)
				foreach (FieldInfo fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (fi.Name != "m_GameObject" && fi.Name != "m_Parent" && fi.Name != "m_Children") l.Add(fi);
			return s_Fields[t] = l.ToArray();
		}

		static void RepointFields(object dst, object src, Dictionary<object, object> map)
		{
			foreach (FieldInfo fi in AllFields(dst.GetType()))
			{
				if (fi.IsInitOnly || fi.FieldType.IsPrimitive || fi.FieldType.IsEnum || fi.FieldType == typeof(string)) continue;
				object v = fi.GetValue(src);
				object nv = CopyValue(v, map, 0);
				if (!ReferenceEquals(nv, v)) fi.SetValue(dst, nv);
			}
		}

		static bool IsSerialized(FieldInfo fi)
		{
			return !fi.IsStatic && !fi.IsInitOnly && !fi.IsNotSerialized && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), false))
				&& IsSerializableType(fi.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			// Nested collections such as List<List<int>> or arrays of lists count as serializable
			// here, unlike Unity, which does not serialize nested collections.
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
			return t.IsSerializable || (t.Namespace == "UnityEngine" && t.IsValueType);
		}

		/// <summary>Copies the fields that Unity serializes (public or [SerializeField], of a
		/// serializable type) from src into dst, deep for serializable classes.</summary>
		static void CopySerialized(object dst, object src, Dictionary<object, object> map, int depth)
		{
			for (Type x = src.GetType(); x != null && x != typeof(MonoBehaviour) && x != typeof(object); x = x.BaseType)
				foreach (FieldInfo fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(fi)) fi.SetValue(dst, CopyValue(fi.GetValue(src), map, depth + 1));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || depth > 8) return v;
			if (v is Object)
				return map.TryGetValue(v, out object m) ? m : v;
			Type t = v.GetType();
			if (v is Array arr)
			{
				Type et = t.GetElementType();
				if (et.IsPrimitive || et.IsEnum || et == typeof(string)) return arr.Clone();
				Array na = (Array)arr.Clone();
				for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v, dst = (IList)Activator.CreateInstance(t);
				foreach (object o in src) dst.Add(CopyValue(o, map, depth + 1));
				return dst;
			}
			if (t.IsClass && IsSerializableType(t))
			{
				object n;
				try { n = Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
				CopySerialized(n, v, map, depth);
				return n;
			}
			if (t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Namespace == null)
			{
				object n = v;
				foreach (FieldInfo fi in AllFields(t))
					if (!fi.IsInitOnly) fi.SetValue(n, CopyValue(fi.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}
}
