// Stand-in for the Unity engine's physics: sphere/box colliders, layer-masked ray casts, rigidbody state.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Ray casts are resolved against sphere and box colliders. Physics.RaycastAll walks every live
	/// collider whose layer is in the mask and asks each one for its own intersection in world or
	/// local space. It then sorts the hits, and the single-hit Raycast takes the first of them.
	/// Rigidbody only spins its transform.
	/// </summary>
	public struct RaycastHit
	{
		internal Vector3 m_Point, m_Normal;
		internal float m_fDistance;
		internal Vector2 m_UV;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_fDistance; } set { m_fDistance = value; } }
		/// <summary>Box: u, v across the top (+y) face along local x and z; sphere: longitude, latitude.</summary>
		public Vector2 textureCoord { get { return m_UV; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Bounds bounds { get { return WorldBounds(); } }

		/// <summary>Casts against this collider only; a ray starting inside it hits nothing (as in Unity).</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default(RaycastHit);
			return IsLive && Intersect(ray, distance, out hitInfo);
		}

		internal bool IsLive { get { return this && enabled && gameObject.active && !gameObject.m_bPrefab; } }
		internal virtual bool Intersect(Ray ray, float maxDistance, out RaycastHit hit) { hit = default(RaycastHit); return false; }
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
		}
		internal override Bounds WorldBounds() { float r = WorldRadius(); return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * r, 2f * r)); }

		internal override bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 c = transform.TransformPoint(center), oc = ray.origin - c, d = ray.direction;
			float r = WorldRadius(), b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r;
			if (cc <= 0f || d.sqrMagnitude == 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t < 0f || t > maxDistance) return false;
			hit.m_Point = ray.GetPoint(t);
			hit.m_Normal = (hit.m_Point - c).normalized;
			hit.m_fDistance = t;
			hit.m_Collider = this;
			Vector3 n = transform.InverseTransformDirection(hit.m_Normal);
			// Unity fills textureCoord only for mesh colliders and gives Vector2.zero on others,
			// but this stub returns longitude and latitude here and top-face coordinates for
			// boxes.
			hit.m_UV = new Vector2(0.5f + Mathf.Atan2(n.x, n.z) / (2f * Mathf.PI), 0.5f + Mathf.Asin(Mathf.Clamp(n.y, -1f, 1f)) / Mathf.PI);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds WorldBounds() { return Renderer.TransformBounds(new Bounds(center, size), transform); }

		/// <summary>Slab test in the collider's local space, so rotation and scale count.</summary>
		internal override bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Transform t = transform;
			Vector3 lo = t.InverseTransformPoint(ray.origin), ld = t.InverseTransformPoint(ray.origin + ray.direction) - lo;
			Vector3 ext = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f, min = center - ext, max = center + ext;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity, fSign = 0f;
			int nAxis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(ld[i]) < 1e-12f)
				{
					if (lo[i] < min[i] || lo[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - lo[i]) / ld[i], t2 = (max[i] - lo[i]) / ld[i];
				if (t1 > t2) { float f = t1; t1 = t2; t2 = f; }
				if (t1 > tNear) { tNear = t1; nAxis = i; fSign = ld[i] > 0f ? -1f : 1f; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar) return false;
			}
			if (nAxis < 0 || tNear < 0f || tNear > maxDistance) return false;
			Vector3 s = t.lossyScale, n = Vector3.zero;
			n[nAxis] = fSign / (s[nAxis] != 0f ? s[nAxis] : 1f);
			Vector3 lp = lo + ld * tNear;
			hit.m_Point = ray.GetPoint(tNear);
			hit.m_Normal = (t.rotation * n).normalized;
			hit.m_fDistance = tNear;
			hit.m_Collider = this;
			hit.m_UV = new Vector2(ext.x > 0f ? Mathf.Clamp01((lp.x - min.x) / (2f * ext.x)) : 0f, ext.z > 0f ? Mathf.Clamp01((lp.z - min.z) / (2f * ext.z)) : 0f);
			return true;
		}
	}

	public static class Physics
	{
		// Unity's default mask: every layer but 2, "Ignore Raycast".
		const int kDefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, kDefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] a = RaycastAll(ray, distance, layerMask);
			hitInfo = a.Length > 0 ? a[0] : default(RaycastHit);
			return a.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, kDefaultRaycastLayers); }
		/// <summary>Hits on enabled colliders (triggers too) of active objects in the mask, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> l = new List<RaycastHit>();
			if (ray.direction.sqrMagnitude == 0f) return l.ToArray();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.IsLive && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Intersect(ray, distance, out RaycastHit h)) l.Add(h);
			}
			// Unity leaves the order of RaycastAll results undefined, but this stub sorts them
			// nearest first, and the single-hit Raycast relies on that order.
			return l.OrderBy(h => h.distance).ToArray();
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float angularDrag { get; set; } = 0.05f;
		public float maxAngularVelocity { get; set; } = 7f;

		/// <summary>A non-kinematic body turns by its angular velocity (clamped to maxAngularVelocity)
		/// slowed by angularDrag; it does not move or fall.</summary>
		internal override void EngineUpdate()
		{
			// Stepped once per rendered frame with Time.deltaTime, unlike Unity, which steps
			// bodies at Time.fixedDeltaTime.
			float dt = Time.deltaTime;
			if (isKinematic || dt <= 0f) return;
			Vector3 w = angularVelocity;
			if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
			w *= Mathf.Clamp01(1f - angularDrag * dt);
			angularVelocity = w;
			float fSpeed = w.magnitude;
			if (fSpeed > 0f) transform.rotation = Quaternion.AngleAxis(fSpeed * dt * Mathf.Rad2Deg, w / fSpeed) * transform.rotation;
		}
	}
}
