using UnityEngine;

/// <summary>
/// Rounded non-uniform spline whose nodes are this object's children, in order. GetPosition(t)
/// walks the curve by arc length in world space, t 0 at the first node and 1 at the last; call
/// Init after moving nodes. Each node also carries a camera pose for camera paths: its world Y
/// rotation is the view angle (GetAngle) and its local X scale the orthographic size
/// (GetOrtographic), both eased along the path like the position.
/// </summary>
[AddComponentMenu("Scripts/BSpline/RNS")]
public class RNS : MonoBehaviour
{
	#region CONSTS
	// Arc length samples per segment.
	private const int SAMPLES_PER_SEGMENT = 16;
	#endregion

	#region PRIVATE
	private Transform	m_COTransform;

	private int			m_nChildren = -1;	// child count the spline was built from
	private int			m_nNodes;
	private Vector3[]	m_vNodes;			// node world positions
	private Vector3[]	m_vVelocities;		// node tangents, about unit length
	private float[]		m_fChords;			// straight distance from node i to node i + 1
	private float[]		m_fDistances;		// arc length from the start at each sample
	private float		m_fLength;

	private float[]		m_fAngles;			// node Y angles, unwrapped so each step is the short turn
	private float[]		m_fAngleSlopes;
	private float[]		m_fOrthos;
	private float[]		m_fOrthoSlopes;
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
			return m_fLength;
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
		m_nNodes = Mathf.Max(m_nChildren, 1);
		if (m_vNodes == null || m_vNodes.Length != m_nNodes)
		{
			m_vNodes = new Vector3[m_nNodes];
			m_vVelocities = new Vector3[m_nNodes];
			m_fChords = new float[Mathf.Max(m_nNodes - 1, 0)];
			m_fDistances = new float[Mathf.Max(m_nNodes - 1, 0) * SAMPLES_PER_SEGMENT + 1];
			m_fAngles = new float[m_nNodes];
			m_fAngleSlopes = new float[m_nNodes];
			m_fOrthos = new float[m_nNodes];
			m_fOrthoSlopes = new float[m_nNodes];
		}

		for (int i = 0; i < m_nNodes; i++)
		{
			Transform node = m_nChildren > 0 ? m_COTransform.GetChild(i) : m_COTransform;
			m_vNodes[i] = node.position;
			// World Y angle, since the camera's rotation is set in world space.
			float fAngle = node.eulerAngles.y;
			m_fAngles[i] = i == 0 ? fAngle : m_fAngles[i - 1] + Mathf.DeltaAngle(m_fAngles[i - 1], fAngle);
			// Nodes are scaled uniformly; X is read.
			m_fOrthos[i] = node.localScale.x;
		}

		BuildSpline();
		BuildSlopes(m_fAngles, m_fAngleSlopes);
		BuildSlopes(m_fOrthos, m_fOrthoSlopes);
	}

	/// <summary>
	/// World point at fraction fT of the arc length. Past either end the curve goes on straight
	/// along its end tangent, so a step just beyond 1 still gives a direction.
	/// </summary>
	public Vector3 GetPosition(float fT)
	{
		CheckBuilt();
		if (m_nNodes == 1 || m_fLength <= 0.0f)
			return m_vNodes[0];

		float fDist = fT * m_fLength;
		if (fDist <= 0.0f)
			return m_vNodes[0] + EndDirection(0) * fDist;
		if (fDist >= m_fLength)
			return m_vNodes[m_nNodes - 1] + EndDirection(m_nNodes - 1) * (fDist - m_fLength);

		int nSegment;
		float fU;
		FindSegment(fDist, out nSegment, out fU);
		return SegmentPoint(nSegment, fU);
	}

	/// <summary>
	/// Y angle in degrees at fraction fT, turning the short way between nodes; the end values
	/// hold outside 0..1.
	/// </summary>
	public float GetAngle(float fT)
	{
		CheckBuilt();
		return GetValue(m_fAngles, m_fAngleSlopes, fT);
	}

	/// <summary>
	/// Orthographic size at fraction fT; the end values hold outside 0..1.
	/// </summary>
	public float GetOrtographic(float fT)
	{
		CheckBuilt();
		return GetValue(m_fOrthos, m_fOrthoSlopes, fT);
	}
	#endregion

	#region PRIVATE_METHODS
	// Builds on first use, and again when nodes were added or removed since.
	private void CheckBuilt()
	{
		if (m_COTransform == null || m_nChildren != m_COTransform.childCount)
			Init();
	}

	// Tangents and the arc length table from m_vNodes.
	private void BuildSpline()
	{
		m_fLength = 0.0f;
		m_fDistances[0] = 0.0f;
		if (m_nNodes < 2)
			return;

		for (int i = 0; i < m_nNodes - 1; i++)
			m_fChords[i] = (m_vNodes[i + 1] - m_vNodes[i]).magnitude;

		if (m_nNodes == 2)
		{
			// A single segment is a straight line.
			m_vVelocities[0] = m_vVelocities[1] = (m_vNodes[1] - m_vNodes[0]).normalized;
		}
		else
		{
			// Inner nodes: the tangent splits the angle between the directions to both neighbours.
			for (int i = 1; i < m_nNodes - 1; i++)
			{
				Vector3 vNext = (m_vNodes[i + 1] - m_vNodes[i]).normalized;
				Vector3 vPrev = (m_vNodes[i - 1] - m_vNodes[i]).normalized;
				m_vVelocities[i] = (vNext - vPrev).normalized;
			}

			// End nodes: tangents that leave the curve without bending at the ends.
			m_vVelocities[0] = EndVelocity(m_vNodes[1] - m_vNodes[0], m_fChords[0], m_vVelocities[1]);
			int nLast = m_nNodes - 1;
			m_vVelocities[nLast] = EndVelocity(m_vNodes[nLast] - m_vNodes[nLast - 1], m_fChords[nLast - 1], m_vVelocities[nLast - 1]);
		}

		int nSample = 0;
		Vector3 vPrevPoint = m_vNodes[0];
		for (int i = 0; i < m_nNodes - 1; i++)
		{
			for (int k = 1; k <= SAMPLES_PER_SEGMENT; k++)
			{
				Vector3 vPoint = SegmentPoint(i, (float)k / SAMPLES_PER_SEGMENT);
				m_fDistances[nSample + 1] = m_fDistances[nSample] + (vPoint - vPrevPoint).magnitude;
				vPrevPoint = vPoint;
				nSample++;
			}
		}
		m_fLength = m_fDistances[nSample];
	}

	// Slopes (per unit of arc length) at each node for a smooth curve through fValues that does
	// not overshoot between nodes.
	private void BuildSlopes(float[] fValues, float[] fSlopes)
	{
		if (m_nNodes < 2)
		{
			fSlopes[0] = 0.0f;
			return;
		}

		for (int i = 1; i < m_nNodes - 1; i++)
		{
			float fLen0 = SegmentLength(i - 1);
			float fLen1 = SegmentLength(i);
			float fDelta0 = fLen0 > 0.0f ? (fValues[i] - fValues[i - 1]) / fLen0 : 0.0f;
			float fDelta1 = fLen1 > 0.0f ? (fValues[i + 1] - fValues[i]) / fLen1 : 0.0f;
			if (fDelta0 * fDelta1 <= 0.0f)
			{
				// A peak, a dip or a flat stretch: level off at the node.
				fSlopes[i] = 0.0f;
				continue;
			}
			float fSlope = (fLen1 * fDelta0 + fLen0 * fDelta1) / (fLen0 + fLen1);
			fSlopes[i] = LimitSlope(fSlope, Mathf.Min(Mathf.Abs(fDelta0), Mathf.Abs(fDelta1)));
		}

		int nLast = m_nNodes - 1;
		fSlopes[0] = EndSlope(fValues[1] - fValues[0], SegmentLength(0), m_nNodes == 2 ? float.NaN : fSlopes[1]);
		fSlopes[nLast] = EndSlope(fValues[nLast] - fValues[nLast - 1], SegmentLength(nLast - 1), m_nNodes == 2 ? float.NaN : fSlopes[nLast - 1]);
	}

	// Slope at an end node with no curvature there, kept on the side of the segment's rise.
	private static float EndSlope(float fRise, float fLen, float fNeighbourSlope)
	{
		if (fLen <= 0.0f)
			return 0.0f;
		float fDelta = fRise / fLen;
		if (float.IsNaN(fNeighbourSlope))
			return fDelta;
		float fSlope = (3.0f * fDelta - fNeighbourSlope) * 0.5f;
		if (fSlope * fDelta <= 0.0f)
			return 0.0f;
		return LimitSlope(fSlope, Mathf.Abs(fDelta));
	}

	// Caps a slope at three times the gentler neighbouring rise, which keeps the cubic monotonic.
	private static float LimitSlope(float fSlope, float fMaxDelta)
	{
		float fMax = 3.0f * fMaxDelta;
		return Mathf.Clamp(fSlope, -fMax, fMax);
	}

	// Value of a per node channel at fraction fT, eased by arc length.
	private float GetValue(float[] fValues, float[] fSlopes, float fT)
	{
		if (m_nNodes == 1 || m_fLength <= 0.0f || fT <= 0.0f)
			return fValues[0];
		if (fT >= 1.0f)
			return fValues[m_nNodes - 1];

		int nSegment;
		float fU;
		FindSegment(fT * m_fLength, out nSegment, out fU);

		// Fraction of the segment's arc length covered, which is where the value is eased by.
		float fSegLen = SegmentLength(nSegment);
		float fS = fSegLen > 0.0f ? (fT * m_fLength - m_fDistances[nSegment * SAMPLES_PER_SEGMENT]) / fSegLen : 0.0f;
		fS = Mathf.Clamp01(fS);

		float fS2 = fS * fS;
		float fS3 = fS2 * fS;
		return fValues[nSegment] * (2.0f * fS3 - 3.0f * fS2 + 1.0f)
			+ fSlopes[nSegment] * fSegLen * (fS3 - 2.0f * fS2 + fS)
			+ fValues[nSegment + 1] * (-2.0f * fS3 + 3.0f * fS2)
			+ fSlopes[nSegment + 1] * fSegLen * (fS3 - fS2);
	}

	// Arc length of segment nSegment.
	private float SegmentLength(int nSegment)
	{
		return m_fDistances[(nSegment + 1) * SAMPLES_PER_SEGMENT] - m_fDistances[nSegment * SAMPLES_PER_SEGMENT];
	}

	// Segment and its curve parameter at arc length fDist (0 < fDist < m_fLength).
	private void FindSegment(float fDist, out int nSegment, out float fU)
	{
		// Last sample at or before fDist.
		int nLow = 0;
		int nHigh = m_fDistances.Length - 1;
		while (nHigh - nLow > 1)
		{
			int nMid = (nLow + nHigh) >> 1;
			if (m_fDistances[nMid] <= fDist)
				nLow = nMid;
			else
				nHigh = nMid;
		}

		float fSpan = m_fDistances[nLow + 1] - m_fDistances[nLow];
		float fFrac = fSpan > 0.0f ? (fDist - m_fDistances[nLow]) / fSpan : 0.0f;
		nSegment = nLow / SAMPLES_PER_SEGMENT;
		fU = ((nLow % SAMPLES_PER_SEGMENT) + fFrac) / SAMPLES_PER_SEGMENT;
		fU = RefineU(nSegment, nLow % SAMPLES_PER_SEGMENT, fDist - m_fDistances[nLow], fU);
	}

	// Corrects the linear guess fU inside sample nSample of a segment so that the point lies
	// fAlong from the sample's start along the curve (Newton steps on the chord, which matches
	// the arc over so short a stretch).
	private float RefineU(int nSegment, int nSample, float fAlong, float fU)
	{
		float fU0 = (float)nSample / SAMPLES_PER_SEGMENT;
		float fU1 = (float)(nSample + 1) / SAMPLES_PER_SEGMENT;
		Vector3 vStart = SegmentPoint(nSegment, fU0);
		for (int n = 0; n < 2; n++)
		{
			float fSpeed = SegmentDerivative(nSegment, fU).magnitude;
			if (fSpeed <= 0.0f)
				break;
			fU = Mathf.Clamp(fU + (fAlong - (SegmentPoint(nSegment, fU) - vStart).magnitude) / fSpeed, fU0, fU1);
		}
		return fU;
	}

	// Cubic Hermite on segment nSegment, fU in 0..1; tangents are scaled by the segment's length.
	private Vector3 SegmentPoint(int nSegment, float fU)
	{
		float fU2 = fU * fU;
		float fU3 = fU2 * fU;
		float fChord = m_fChords[nSegment];
		return m_vNodes[nSegment] * (2.0f * fU3 - 3.0f * fU2 + 1.0f)
			+ m_vVelocities[nSegment] * (fChord * (fU3 - 2.0f * fU2 + fU))
			+ m_vNodes[nSegment + 1] * (-2.0f * fU3 + 3.0f * fU2)
			+ m_vVelocities[nSegment + 1] * (fChord * (fU3 - fU2));
	}

	// Derivative of SegmentPoint with respect to fU.
	private Vector3 SegmentDerivative(int nSegment, float fU)
	{
		float fU2 = fU * fU;
		float fChord = m_fChords[nSegment];
		return (m_vNodes[nSegment + 1] - m_vNodes[nSegment]) * (6.0f * fU - 6.0f * fU2)
			+ m_vVelocities[nSegment] * (fChord * (3.0f * fU2 - 4.0f * fU + 1.0f))
			+ m_vVelocities[nSegment + 1] * (fChord * (3.0f * fU2 - 2.0f * fU));
	}

	// Tangent at an end node with no curvature there, from the chord to its neighbour and the
	// neighbour's tangent.
	private static Vector3 EndVelocity(Vector3 vChord, float fChord, Vector3 vNeighbourVelocity)
	{
		if (fChord <= 0.0f)
			return Vector3.zero;
		return (vChord * (3.0f / fChord) - vNeighbourVelocity) * 0.5f;
	}

	// Unit direction of travel at an end node, for positions past the ends.
	private Vector3 EndDirection(int nIndex)
	{
		Vector3 vDir = m_vVelocities[nIndex].normalized;
		if (vDir == Vector3.zero)
			vDir = (m_vNodes[m_nNodes - 1] - m_vNodes[0]).normalized;
		return vDir;
	}
	#endregion
}
