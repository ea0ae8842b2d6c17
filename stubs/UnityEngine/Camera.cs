// Stand-in for the Unity engine's Camera: viewport rect and real orthographic/perspective projection.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		float m_fAspect = -1f;

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;

		/// <summary>Viewport rect, clamped to 0..1 like Unity's.</summary>
		public Rect rect
		{
			get { return m_Rect; }
			set
			{
				float x0 = Mathf.Clamp01(value.xMin), y0 = Mathf.Clamp01(value.yMin);
				m_Rect = new Rect(x0, y0, Mathf.Max(0f, Mathf.Clamp01(value.xMax) - x0), Mathf.Max(0f, Mathf.Clamp01(value.yMax) - y0));
			}
		}
		public Rect pixelRect
		{
			get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		/// <summary>Width over height of the camera's pixel rect unless set.</summary>
		public float aspect
		{
			get
			{
				if (m_fAspect > 0f) return m_fAspect;
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { m_fAspect = value; }
		}

		/// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Live()) if (c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		/// <summary>Enabled cameras of active objects, by depth (creation order among equals).</summary>
		public static Camera[] allCameras { get { return Live().OrderBy(c => c.depth).ToArray(); } }

		static List<Camera> Live()
		{
			List<Camera> l = new List<Camera>();
			foreach (Object o in FindObjectsOfType(typeof(Camera)))
			{
				Camera c = (Camera)o;
				if (c.enabled && !c.gameObject.m_bPrefab) l.Add(c);
			}
			return l;
		}

		// Half width and half height of the view at a depth along the camera's forward axis.
		void HalfExtents(float fDepth, out float fHalfW, out float fHalfH)
		{
			fHalfH = orthographic ? orthographicSize : fDepth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			fHalfW = fHalfH * aspect;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			HalfExtents(v.z, out float fHalfW, out float fHalfH);
			return new Vector3(0.5f + v.x / (2f * fHalfW), 0.5f + v.y / (2f * fHalfH), v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			HalfExtents(position.z, out float fHalfW, out float fHalfH);
			Vector3 v = new Vector3((position.x - 0.5f) * 2f * fHalfW, (position.y - 0.5f) * 2f * fHalfH, position.z);
			return transform.position + transform.rotation * v;
		}
		/// <summary>A ray from the near plane through the viewport point.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 vOrigin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic) return new Ray(vOrigin, transform.forward);
			HalfExtents(1f, out float fHalfW, out float fHalfH);
			return new Ray(vOrigin, transform.rotation * new Vector3((position.x - 0.5f) * 2f * fHalfW, (position.y - 0.5f) * 2f * fHalfH, 1f));
		}

		Vector3 ScreenToViewport(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}
		Vector3 ViewportToScreen(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z);
		}

		/// <summary>Screen pixels to world; z is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewport(position)); }
		/// <summary>World to screen pixels; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreen(WorldToViewportPoint(position)); }
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewport(position)); }
	}
}
