/*
 * Builds a strip mesh of _KonarLiczbaQuadow quads and bends it each frame into a swaying, tapering
 * tentacle. Awake allocates two vertices per row (quads + 1 rows), fixed triangle indices and UVs,
 * and hands the mesh to the MeshFilter. Update then recomputes only the vertex positions through
 * InitGalaz. There each row steps from the previous row's midpoint along a direction turned by a
 * time-driven angle that grows toward the tip. The row's half-width is scaled by _AnimationCurve.
 * The mesh is destroyed with the object.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Macka : MonoBehaviour 
{
    public AnimationCurve _AnimationCurve;
    public float _KonarSzerokosc = 2.0f;
    public float _KonarWysokosc = 4.0f;
    public int _KonarLiczbaQuadow = 6;
	
	private MeshFilter m_COMeshFilter;
    private Vector3[] m_tVertices;
    private Color[] m_tColor;
    private Vector3[] m_tNormals;
    private int[] m_tTriangles;
    private Vector2[] m_tUVs;

	private Mesh m_COMesh;
    private float m_fQuadHeight;
    private int m_nNumVerticesPerBranch;
	
 	// Use this for initialization
	void Awake () 
    {
        m_fQuadHeight = _KonarWysokosc / _KonarLiczbaQuadow;
        // For example, 6 quads need 7 rows, which is 14 vertices.
        m_nNumVerticesPerBranch = 2 + 2 * _KonarLiczbaQuadow;
        
        m_COMeshFilter = GetComponent<MeshFilter>();
        
		m_COMesh = new Mesh();
        m_tVertices = new Vector3[m_nNumVerticesPerBranch];
		m_tNormals = new Vector3[m_nNumVerticesPerBranch];
        m_tColor = new Color[m_nNumVerticesPerBranch];
        m_tUVs = new Vector2[m_nNumVerticesPerBranch];

        m_tTriangles = new int[_KonarLiczbaQuadow * 3 * 2];
        
        int l_index = 0 ;
        int l_nFirstIndex = 0 ;
        
        for (int i = 0; i < _KonarLiczbaQuadow; i++)
        {
            l_index = 6 * i ;
            l_nFirstIndex = 2 * i;
            
            // Quad i uses vertices 2i to 2i+3 as two triangles; for i = 0 these are 2,1,0 and
            // 1,2,3.
            m_tTriangles[l_index] = l_nFirstIndex + 2;
            m_tTriangles[l_index+1] = l_nFirstIndex + 1;
            m_tTriangles[l_index+2] = l_nFirstIndex + 0;
            
            m_tTriangles[l_index+3] = l_nFirstIndex + 1;
            m_tTriangles[l_index+4] = l_nFirstIndex + 2;
            m_tTriangles[l_index+5] = l_nFirstIndex + 3;
        }
        
        // UVs are set only once; normals and colors keep their default zero values.
        InitUV(0);
        
        m_COMesh.vertices = m_tVertices;
        m_COMesh.normals = m_tNormals;
        m_COMesh.uv = m_tUVs;
        m_COMesh.colors = m_tColor;
        
        m_COMesh.subMeshCount = 1;
        m_COMesh.SetTriangles(m_tTriangles, 0);
        m_COMesh.RecalculateBounds();

        m_COMeshFilter.mesh = m_COMesh;
	}

	void OnDestroy()
	{
		// The mesh was made in Awake, so it goes with the object.
		Destroy(m_COMesh);
	}
	
	// Use this for initialization
	void Start ()
    {
 
	}
	
	// Update is called once per frame
	void Update () 
    {
        Vector3 l_nextVect = new Vector3(0,m_fQuadHeight, 0);

		Vector3 l_vLineWidth = Vector3.left * _KonarSzerokosc;

		// Vertices are local to the mesh, so the ribbon starts at the object's own origin.
		Vector3 l_vLeft = l_vLineWidth;
		Vector3 l_vRight = -l_vLineWidth;
		
        // The strip starts at the mesh origin with half-width _KonarSzerokosc on each side, and
        // the bend grows 20% per row.
        InitGalaz(0, l_vLeft, l_vRight, l_nextVect, l_vLineWidth, 0, 0.2f);
	}
    
    private void InitUV(int startIndex)
    {

		// v advances 4 / quads per row, so the texture repeats four times along the strip: with 6
		// quads the step is about 0.667 and the last row reaches 4.0. u is 0 on one side and 1 on
		// the other.
		float fInvNumQuadsPerBranch =	4.0f / _KonarLiczbaQuadow;
		
		int l_nIndex = startIndex ;
        for (int i = 0; i < _KonarLiczbaQuadow; i++)
        {
            l_nIndex = startIndex + (i * 2);

			m_tUVs[l_nIndex].y = i*fInvNumQuadsPerBranch;
			
			m_tUVs[l_nIndex + 1].x = 1.0f;
			m_tUVs[l_nIndex + 1].y = m_tUVs[l_nIndex].y;
            
			m_tUVs[l_nIndex + 2].y = m_tUVs[l_nIndex+1].y+fInvNumQuadsPerBranch;
			
			m_tUVs[l_nIndex + 3].x = 1.0f;
			m_tUVs[l_nIndex + 3].y = m_tUVs[l_nIndex+2].y;
        }
    }
	
	private void InitGalaz( int nStartIndex, Vector3 p1, Vector3 p2, Vector3 nextVect, Vector3 leftVec, int nGalazIndex, float fSpeed)
	{
		Vector3 pt1;

		// The base bend angle swings between -45 and 45 degrees over time.
		float t = Mathf.Sin(Time.time)*45.0f;

		int l_Index = nStartIndex;
		float div = 0.0f;
		m_tVertices[l_Index] = p1;
        m_tVertices[l_Index + 1] = p2;

        for (int i = 0; i < _KonarLiczbaQuadow; i++)
        {
            l_Index = nStartIndex + i*2;
			// div reaches 1 at the last row, so the curve is read from near 1 at the base down to
			// 0 at the tip.
			div += 1.0f/_KonarLiczbaQuadow;
			
            // Each row is centered one step beyond the midpoint of the row before it.
            pt1 = (p1+p2) * 0.5f + nextVect;

            m_tVertices[l_Index+2] = pt1+leftVec*_AnimationCurve.Evaluate(1.0f-div);
            m_tVertices[l_Index+3] = pt1-leftVec*_AnimationCurve.Evaluate(1.0f-div);

            p1 = m_tVertices[l_Index+2];
            p2 = m_tVertices[l_Index+3];

            // Turning both the step and the width vector about z keeps each row across the strip
            // while the bends add up.
            nextVect = Quaternion.Euler(0.0f, 0.0f, t) * nextVect;
            leftVec = Quaternion.Euler(0.0f, 0.0f, t) * leftVec;
			
			// The angle grows 20% per row: t = 10 gives 10, 12 and 14.4 degrees, so the tip curls
			// tighter.
			t += t*fSpeed;
        }
        
		m_COMesh.vertices = m_tVertices;
    }

}
