/*
 * Draws a strip mesh laid along the points of _Path and reveals or hides it by sliding its texture
 * offset. Start caches the path children's world positions and builds the mesh. It shapes the
 * strip once and then disables itself until ShowMacka is set. The ShowMacka setter starts SHOWING
 * or HIDING and re-enables the component. Update then advances a timer and maps it through
 * _ShowTimeCurve to a path position from 0 to 1. The texture offset follows as -1 + position.
 * While showing or active, every second path child also bobs on a sine and the vertices are
 * rebuilt along the moved path.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Macka2Selector : MonoBehaviour
{
    public AnimationCurve _ShowTimeCurve;
	public AnimationCurve _ShapeCurve;
    public float _KonarSzerokosc = 2.0f;
    public int _KonarLiczbaQuadow = 6;
    public RNS _Path;
    public float _BounceAmplitude = 0.075f;
    public float _BounceSpeedShowing = 2.0f;
    public float _BounceSpeedHiding = 20.0f;
    public float _ShowTime = 2.0f;
    public float _HideTime = 0.2f;

    private float m_fDeltaSpline = 1.0f;
    /// <summary>
    /// These are the rest world positions of the path children; waving offsets are added to them,
    /// not to the current positions.
    /// </summary>
    private List<Vector3> m_vPathPos = new List<Vector3>();

    private Vector3 m_vStartPos;
    private Transform m_COTransform;
    /// <summary>
    /// Runs from 0 to _ShowTime while showing and back from _HideTime to 0 while hiding.
    /// </summary>
    private float m_fTimer;
    private float m_fCurrentAplitude;
    private float m_fDeltaAmplitude;
    private float m_fCurrentHeight;
    private float m_fBounceSpeed;

    private enum EState
    {
        HIDE = 0,
        SHOWING = 1,
        ACTIVE = 2,
        HIDING = 3,
    }

    private EState m_eState;

    private MeshFilter m_COMeshFilter;
    private Vector3[] m_tVertices;
    private Color[] m_tColor;
    private Vector3[] m_tNormals;
    private int[] m_tTriangles;
    private Vector2[] m_tUVs;

    private Mesh m_COMesh;
    private float m_fQuadHeight;
    private int m_nNumVerticesPerBranch;
    private int m_nActiveQuad;
    /// <summary>
    /// The reveal fraction from 0 to 1 that drives the texture offset.
    /// </summary>
    private float m_fCurrentSplinePos;
    private Vector3 m_vCurrentPos;
    private Vector3 m_vLineWidth;
    private float m_fSinTimer;
    
 	// Use this for initialization
    void Start()
    {
        for (int i = 0; i < _Path.transform.childCount; i++)
        {
            m_vPathPos.Add(_Path.transform.GetChild(i).position);
        }

        // Phases are spread so the children span 8π, which is four sine cycles; with 8 children
        // each is π apart.
        m_fDeltaAmplitude = (Mathf.PI * 8) / _Path.transform.childCount;

        m_vLineWidth = new Vector3(0, _KonarSzerokosc, 0);
        m_vStartPos = _Path.GetPosition(0.0f);

        // The strip has quads + 1 rows spaced evenly by path parameter, for example 1/4 with 4
        // quads.
        m_fDeltaSpline = 1.0f / _KonarLiczbaQuadow;
        m_COTransform = transform;
        m_fQuadHeight = _Path.MaxDistance / _KonarLiczbaQuadow;

        m_nNumVerticesPerBranch = 2 + 2 * _KonarLiczbaQuadow;

        m_COMeshFilter = GetComponent<MeshFilter>();

        m_COMesh = new Mesh();
        m_tVertices = new Vector3[m_nNumVerticesPerBranch];
        m_tNormals = new Vector3[m_nNumVerticesPerBranch];
        m_tColor = new Color[m_nNumVerticesPerBranch];
        m_tUVs = new Vector2[m_nNumVerticesPerBranch];

        m_tTriangles = new int[_KonarLiczbaQuadow * 3 * 2];

        int l_index = 0;
        int l_nFirstIndex = 0;

        // Quad i uses vertices 2i to 2i+3 as two triangles, for example 2,1,0 and 1,2,3 for i = 0.
        for (int i = 0; i < _KonarLiczbaQuadow; i++)
        {
            l_index = 6 * i;
            l_nFirstIndex = 2 * i;

            m_tTriangles[l_index] = l_nFirstIndex + 2;
            m_tTriangles[l_index + 1] = l_nFirstIndex + 1;
            m_tTriangles[l_index + 2] = l_nFirstIndex + 0;

            m_tTriangles[l_index + 3] = l_nFirstIndex + 1;
            m_tTriangles[l_index + 4] = l_nFirstIndex + 2;
            m_tTriangles[l_index + 5] = l_nFirstIndex + 3;
        }

        InitUV(0);

        m_COMesh.vertices = m_tVertices;
        m_COMesh.normals = m_tNormals;
        m_COMesh.uv = m_tUVs;
        m_COMesh.colors = m_tColor;

        m_COMesh.subMeshCount = 1;
        m_COMesh.SetTriangles(m_tTriangles, 0);
        m_COMesh.RecalculateBounds();

        m_COMeshFilter.mesh = m_COMesh;

        // The component stays disabled until ShowMacka turns it on. The two calls below shape the
        // strip and set the offset to -1 for a reveal fraction of 0.
        enabled = false;

        UpdateVertex2();
        UpdateOffset();
    }
    
    public bool ShowMacka
    {
        get
        {
            // SHOWING counts as shown and HIDING as hidden, so the getter reports the direction
            // the strip is moving in.
            if (m_eState == EState.HIDE || m_eState == EState.HIDING)
            {
                return false;
            }

            return true;
        }

        set
        {
            if (value)
            {
                if (m_eState == EState.HIDE || m_eState == EState.HIDING)
                {
                    m_eState = EState.SHOWING;
                    this.enabled = true;
                    m_fBounceSpeed = _BounceSpeedShowing;
                    // This keeps the same fraction when a hide is reversed: with _HideTime 0.2 and
                    // _ShowTime 2, a timer of 0.1 becomes 1.0. From HIDE the timer is 0, so
                    // showing starts from the beginning.
                    m_fTimer = _ShowTime * (m_fTimer / _HideTime);
                }
            }
            
            if (value == false)
            {
                if (m_eState == EState.ACTIVE || m_eState == EState.SHOWING)
                {
                    m_eState = EState.HIDING;
                    this.enabled = true;
                    m_fBounceSpeed = _BounceSpeedHiding;
                    // This is the reverse rescale: a show timer of 1.5 out of 2 becomes 0.15 out
                    // of 0.2, and from ACTIVE it becomes the full _HideTime.
                    m_fTimer = _HideTime * (m_fTimer / _ShowTime);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_eState)
        {
            case EState.HIDE:
                {
                    // Stops further Update calls until ShowMacka re-enables the component.
                    this.enabled = false;
                    break;
                }
            
            case EState.SHOWING:
                {                                        
                    // The path is moved first so the reveal sample and the rebuilt vertices both
                    // use this frame's wave.
                    UpdateWaving();
                    UpdateShowing();
                    UpdateVertex2();
                    UpdateOffset();
                    
                    break;
                }

            case EState.ACTIVE:
                {
                    UpdateWaving();
                    // ACTIVE keeps waving and reshaping, but the offset stays where SHOWING left
                    // it, at full reveal.
                    UpdateVertex2();
                    
                    break;
                }

            case EState.HIDING:
                {
                    // While hiding, the vertices are not rebuilt, so the shape freezes and only
                    // the texture slides back.
                    UpdateHiding();
                    UpdateOffset();
                    
                    break;
                }
        }
    }

    public void UpdateShowing()
    {
        m_fTimer += Time.deltaTime;

        if (m_fTimer < _ShowTime)
        {
            // The curve input is the elapsed fraction from 0 to 1, and its output is used directly
            // as the path parameter.
            m_fCurrentSplinePos = _ShowTimeCurve.Evaluate(m_fTimer / _ShowTime);
            m_vCurrentPos = _Path.GetPosition(m_fCurrentSplinePos);
        }
        else
        {
            // At the end of the show the timer is clamped to _ShowTime, which the hide rescale
            // relies on.
            m_fTimer = _ShowTime;
            m_fCurrentSplinePos = 1.0f;
            m_vCurrentPos = _Path.GetPosition(m_fCurrentSplinePos);
            m_eState = EState.ACTIVE;
        }

        m_nActiveQuad = (int)(m_fCurrentSplinePos / m_fDeltaSpline);
    }

    private void UpdateWaving()
    {
        m_fSinTimer += Time.deltaTime;

        // Only every second child counting back from the last moves (7, 5, 3, 1 of 8), and child 0
        // never does.
        for (int i = _Path.transform.childCount - 1; i >=1; i-=2)
        {
            _Path.transform.GetChild(i).transform.position = m_vPathPos[i] + Vector3.up * Mathf.Sin(m_fSinTimer + m_fDeltaAmplitude * i) * _BounceAmplitude;
        }

        // This is called after the children move, before this frame's GetPosition sampling.
        _Path.Init();
    }

    public void UpdateHiding()
    {
        if (m_fTimer > 0.0f)
        {
            m_fTimer -= Time.deltaTime;
            if (m_fTimer <= 0.0f)
            {
                m_fTimer = 0.0f;
            }

            // Hiding reads the same show curve with timer / _HideTime, so the reveal runs
            // backwards along it.
            m_fCurrentSplinePos = _ShowTimeCurve.Evaluate(m_fTimer / _HideTime);
            m_vCurrentPos = _Path.GetPosition(m_fCurrentSplinePos);
        }
        else
        {
            m_fCurrentSplinePos = 0.0f;
            m_vCurrentPos = _Path.GetPosition(m_fCurrentSplinePos);
            // Reaching zero finishes the hide and disables the component in the same frame.
            m_eState = EState.HIDE;
            this.enabled = false;
        }

        m_nActiveQuad = (int)(m_fCurrentSplinePos / m_fDeltaSpline);
    }
    
    private void InitUV(int startIndex)
    {
        // u falls from 1 at the base to 0 at the tip (1, 0.75 … 0 for 4 quads), and v is 0 on one
        // edge and 1 on the other.
        float fInvNumQuadsPerBranch = 1.0f / _KonarLiczbaQuadow;

        int l_nIndex = startIndex;
        for (int i = 0; i < _KonarLiczbaQuadow; i++)
        {
            l_nIndex = startIndex + (i * 2);

            m_tUVs[l_nIndex].x = 1 - i * fInvNumQuadsPerBranch;

            m_tUVs[l_nIndex + 1].y = 1.0f;
            m_tUVs[l_nIndex + 1].x = (m_tUVs[l_nIndex].x);

            m_tUVs[l_nIndex + 2].x = (m_tUVs[l_nIndex + 1].x) - fInvNumQuadsPerBranch;

            m_tUVs[l_nIndex + 3].y = 1.0f;
            m_tUVs[l_nIndex + 3].x = (m_tUVs[l_nIndex + 2].x);
        }
    }

    void UpdateOffset()
    {
        // Reading renderer.material gives this object its own material instance, so the offset
        // does not touch other objects sharing the material.
        gameObject.renderer.material.SetTextureOffset("_MainTex", new Vector2(-1 + m_fCurrentSplinePos, 0));
    }

    void UpdateVertex2()
    {
        {
            Vector3 l_vSplinePoint;
            Vector3 l_vSplinePointDerivate;            
            // Only the object's position is subtracted to make the vertices local, so its rotation
            // and scale are not undone.
            Vector3 l_vOffsetPos = m_COTransform.position;
            int nBranchStart = 0;
            int l_nStartIndex = nBranchStart;
            l_vSplinePoint = _Path.GetPosition(0.0f);
            // The tangent is a finite difference 0.001 ahead. Crossing it with forward gives an
            // in-plane perpendicular, which is normalized and scaled to half-width.
            l_vSplinePointDerivate = _Path.GetPosition(0.001f) - l_vSplinePoint;

            l_vSplinePointDerivate = Vector3.Cross(l_vSplinePointDerivate, Vector3.forward);
            l_vSplinePointDerivate.Normalize();


            m_vLineWidth = l_vSplinePointDerivate * _KonarSzerokosc;


            m_tVertices[l_nStartIndex] = _Path.GetPosition(0.0f) - m_vLineWidth - l_vOffsetPos;
            m_tVertices[l_nStartIndex + 1] = _Path.GetPosition(0.0f) + m_vLineWidth - l_vOffsetPos;

            for (int i = 0; i < _KonarLiczbaQuadow; i++)
            {
                l_nStartIndex = nBranchStart + i * 2;
                // Row i+1 sits at parameter (i+1)/quads, so the last row lands exactly on 1.0.
                l_vSplinePoint = _Path.GetPosition(m_fDeltaSpline * (i + 1));
                // A backward difference keeps the sample inside 0..1 at the far end.
                l_vSplinePointDerivate = l_vSplinePoint - _Path.GetPosition(m_fDeltaSpline * (i + 1) - 0.001f);
                
                l_vSplinePointDerivate = Vector3.Cross(l_vSplinePointDerivate, Vector3.forward);
                l_vSplinePointDerivate.Normalize();

                m_vLineWidth = l_vSplinePointDerivate * _KonarSzerokosc;

                l_vSplinePoint -= l_vOffsetPos;

                m_tVertices[l_nStartIndex + 2] = l_vSplinePoint - m_vLineWidth;
                m_tVertices[l_nStartIndex + 3] = l_vSplinePoint + m_vLineWidth;
            }

            m_COMesh.vertices = m_tVertices;
        }
    }

    public void RestartPos()
    {
        int nBranchStart = 0;
        int l_nStartIndex = nBranchStart;
        Vector3 l_vPointPos;

        l_vPointPos = m_vStartPos + m_vLineWidth;
        Vector3 l_vMinPointPos = m_vStartPos + m_vLineWidth;
        m_tVertices[l_nStartIndex] = l_vMinPointPos;        
        m_tVertices[l_nStartIndex + 1] = l_vPointPos;

        for (int i = 0; i < _KonarLiczbaQuadow; i++)
        {
            l_nStartIndex = nBranchStart + i * 2;
            m_tVertices[l_nStartIndex + 2] = l_vMinPointPos;            
            m_tVertices[l_nStartIndex + 3] = l_vPointPos;
        }
    }

    private void UpdateVertex()
    {
        Vector3 l_nextVect = new Vector3(0, m_fCurrentHeight, 0);

        Vector3 l_vLineWidth = Vector3.left * _KonarSzerokosc;

        Vector3 l_vLeft = l_vLineWidth;
        Vector3 l_vRight = - l_vLineWidth;

        InitGalaz(0, l_vLeft, l_vRight, l_nextVect, l_vLineWidth, 0, 0.2f);
    }

    private void InitGalaz(int nStartIndex, Vector3 p1, Vector3 p2, Vector3 nextVect, Vector3 leftVec, int nGalazIndex, float fSpeed)
    {
        Vector3 pt1;

        float t = Mathf.Sin(Time.time * m_fBounceSpeed) * m_fCurrentAplitude;

        int l_Index = nStartIndex;
        float div = 0.0f;
        m_tVertices[l_Index] = p1;
        m_tVertices[l_Index + 1] = p2;

        for (int i = 0; i < _KonarLiczbaQuadow; i++)
        {
            l_Index = nStartIndex + i * 2;
            div += 1.0f / _KonarLiczbaQuadow;

            pt1 = (p1 + p2) * 0.5f + nextVect;

            m_tVertices[l_Index + 2] = pt1 + leftVec * _ShapeCurve.Evaluate(1.0f - div);
            m_tVertices[l_Index + 3] = pt1 - leftVec * _ShapeCurve.Evaluate(1.0f - div);

            p1 = m_tVertices[l_Index + 2];
            p2 = m_tVertices[l_Index + 3];

            nextVect = Quaternion.Euler(0.0f, 0.0f, t) * nextVect;
            leftVec = Quaternion.Euler(0.0f, 0.0f, t) * leftVec;

            t += t * fSpeed;
        }

        m_COMesh.vertices = m_tVertices;
    }
}
