using UnityEngine;

/// <summary>
/// Rounded non-uniform spline through points set from code, cheap enough to rebuild every frame:
/// Init once with the node count, then moveNode each node and BuildSpline. GetPosition(t) walks
/// the curve by arc length, t 0 at the first node and 1 at the last. A plain serializable class,
/// so a public FastRNS field is created with its owner.
/// </summary>
[System.Serializable]
public class FastRNS
{
	#region CONSTS
	// Arc length samples per segment; enough for the short bolts and branches built with it.
	private const int SAMPLES_PER_SEGMENT = 8;
	#endregion

	#region PRIVATE
	private int			m_nNodes;
	private Vector3[]	m_vNodes;			// node positions
	private Vector3[]	m_vVelocities;		// node tangents, about unit length
	private float[]		m_fChords;			// straight distance from node i to node i + 1
	private float[]		m_fDistances;		// arc length from the start at each sample
	private float		m_fLength;
	#endregion

	#region PUBLIC
	/// <summary>
	/// Allocates room for nNodeCount nodes, all at the origin until moved.
	/// </summary>
	public void Init(int nNodeCount)
	{
		m_nNodes = Mathf.Max(nNodeCount, 0);
		m_vNodes = new Vector3[m_nNodes];
		m_vVelocities = new Vector3[m_nNodes];
		m_fChords = new float[Mathf.Max(m_nNodes - 1, 0)];
		m_fDistances = new float[Mathf.Max(m_nNodes - 1, 0) * SAMPLES_PER_SEGMENT + 1];
		m_fLength = 0.0f;
	}

	public void moveNode(int nIndex, Vector3 vPos)
	{
		m_vNodes[nIndex] = vPos;
	}

	/// <summary>
	/// Recomputes tangents and the arc length table from the current node positions.
	/// </summary>
	public void BuildSpline()
	{
		if (m_nNodes < 2)
		{
			m_fLength = 0.0f;
			return;
		}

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

		// Cumulative arc length, sampled along each segment.
		m_fDistances[0] = 0.0f;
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

	/// <summary>
	/// Point at fraction fT of the arc length. Past either end the curve goes on straight along
	/// its end tangent, so a step just beyond 1 still gives a direction.
	/// </summary>
	public Vector3 GetPosition(float fT)
	{
		if (m_nNodes == 0)
			return Vector3.zero;
		if (m_nNodes == 1 || m_fLength <= 0.0f)
			return m_vNodes[0];

		float fDist = fT * m_fLength;
		if (fDist <= 0.0f)
			return m_vNodes[0] + EndDirection(0) * fDist;
		if (fDist >= m_fLength)
			return m_vNodes[m_nNodes - 1] + EndDirection(m_nNodes - 1) * (fDist - m_fLength);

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
		int nSegment = nLow / SAMPLES_PER_SEGMENT;
		float fU = ((nLow % SAMPLES_PER_SEGMENT) + fFrac) / SAMPLES_PER_SEGMENT;
		return SegmentPoint(nSegment, RefineU(nSegment, nLow % SAMPLES_PER_SEGMENT, fDist - m_fDistances[nLow], fU));
	}
	/// <summary>
	/// Arc length of the whole curve.
	/// </summary>
	internal float Length
	{
		get { return m_fLength; }
	}

	/// <summary>
	/// Arc length from the start to node nIndex.
	/// </summary>
	internal float NodeDistance(int nIndex)
	{
		return m_fDistances[nIndex * SAMPLES_PER_SEGMENT];
	}
	#endregion

	#region PRIVATE_METHODS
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
