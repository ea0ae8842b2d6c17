using UnityEngine;

/// <summary>
/// Rounded non-uniform spline whose nodes are this object's children, in order. GetPosition(t)
/// walks the curve by arc length in world space, t 0 at the first node and 1 at the last; call
/// Init after moving nodes. Each node also carries a camera pose for camera paths: its world Y
/// rotation is the view angle (GetAngle) and its local X scale the orthographic size
/// (GetOrtographic), both eased along the path from node to node.
/// </summary>
[AddComponentMenu("Scripts/BSpline/RNS")]
public class RNS : MonoBehaviour
{
	#region PRIVATE
	private Transform	m_COTransform;

	private int			m_nChildren = -1;	// child count the spline was built from
	private FastRNS		m_Spline = new FastRNS();
	private float[]		m_fAngles;			// node Y angles, unwrapped so each step is the short turn
	private float[]		m_fOrthos;
	#endregion

	#region PROPERTIES
	/// <summary>
	/// Arc length of the whole path in world units.
	/// </summary>
	public float MaxDistance
	{
		get
		{
			CheckBuilt();
			return m_Spline.Length;
		}
	}
	#endregion

	#region UNITY
	void Awake()
	{
		m_COTransform = transform;
		Init();
	}
	#endregion

	#region PUBLIC
	/// <summary>
	/// Rebuilds the spline from the children's current transforms. With no children the object
	/// itself is the only node.
	/// </summary>
	public void Init()
	{
		if (m_COTransform == null)
			m_COTransform = transform;

		m_nChildren = m_COTransform.childCount;
		int nNodes = Mathf.Max(m_nChildren, 1);
		m_Spline.Init(nNodes);
		m_fAngles = new float[nNodes];
		m_fOrthos = new float[nNodes];

		for (int i = 0; i < nNodes; i++)
		{
			Transform node = m_nChildren > 0 ? m_COTransform.GetChild(i) : m_COTransform;
			m_Spline.moveNode(i, node.position);
			// World Y angle, since the camera's rotation is set in world space.
			float fAngle = node.eulerAngles.y;
			m_fAngles[i] = i == 0 ? fAngle : m_fAngles[i - 1] + Mathf.DeltaAngle(m_fAngles[i - 1], fAngle);
			// Nodes are scaled uniformly; X is read.
			m_fOrthos[i] = node.localScale.x;
		}

		m_Spline.BuildSpline();
	}

	/// <summary>
	/// World point at fraction fT of the arc length. Past either end the curve goes on straight
	/// along its end tangent, so a step just beyond 1 still gives a direction.
	/// </summary>
	public Vector3 GetPosition(float fT)
	{
		CheckBuilt();
		return m_Spline.GetPosition(fT);
	}

	/// <summary>
	/// Y angle in degrees at fraction fT, turning the short way between nodes; the end values
	/// hold outside 0..1.
	/// </summary>
	public float GetAngle(float fT)
	{
		CheckBuilt();
		return GetValue(m_fAngles, fT);
	}

	/// <summary>
	/// Orthographic size at fraction fT; the end values hold outside 0..1.
	/// </summary>
	public float GetOrtographic(float fT)
	{
		CheckBuilt();
		return GetValue(m_fOrthos, fT);
	}
	#endregion

	#region PRIVATE_METHODS
	// Builds on first use, and again when nodes were added or removed since.
	private void CheckBuilt()
	{
		if (m_COTransform == null || m_nChildren != m_COTransform.childCount)
			Init();
	}

	// Value of a per node channel at fraction fT of the arc length, eased in and out at each node.
	private float GetValue(float[] fValues, float fT)
	{
		float fDist = Mathf.Clamp01(fT) * m_Spline.Length;
		for (int i = 0; i < fValues.Length - 1; i++)
		{
			float fEnd = m_Spline.NodeDistance(i + 1);
			if (fDist <= fEnd || i == fValues.Length - 2)
			{
				float fStart = m_Spline.NodeDistance(i);
				float fS = fEnd > fStart ? (fDist - fStart) / (fEnd - fStart) : 1.0f;
				return Mathf.Lerp(fValues[i], fValues[i + 1], Mathf.SmoothStep(0.0f, 1.0f, fS));
			}
		}
		return fValues[0];
	}
	#endregion
}
