using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage's sprite atlas: a grid of _Columns x _Rows cells in one texture, sprite ids counted
/// along the rows from the bottom-left cell. Sprites drawn during LogicManager.EventLogicDraw
/// (the shadows) are shown that frame as quads lying on the ground, all in this object's mesh.
/// </summary>
[AddComponentMenu("Scripts/Managers/SpriteManager")]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class SpriteManager : MonoBehaviour
{
	public static SpriteManager instance;
	
	public int		_Columns = 8;
	public int		_Rows = 8;
	/// <summary>
	/// Side of a sprite's quad in world units at scale 1.
	/// </summary>
	public float	_SpriteSize = 1.0f;
	
	private Vector2[][]		m_tUV;
	private Transform		m_COTransform;
	private Mesh			m_Mesh;
	private bool			m_bDrawn = false;
	
	// Quads queued since the last mesh rebuild.
	private List<Vector3>	m_lVertices = new List<Vector3>();
	private List<Vector2>	m_lUV = new List<Vector2>();
	private List<Color>		m_lColors = new List<Color>();
	
	// Corners of a quad of side 1, in the order of the UVs of GetUV.
	private static readonly Vector3[] m_tCorners = new Vector3[]
	{
		new Vector3(-0.5f, 0.0f, -0.5f),
		new Vector3( 0.5f, 0.0f, -0.5f),
		new Vector3( 0.5f, 0.0f,  0.5f),
		new Vector3(-0.5f, 0.0f,  0.5f),
	};
	
	#region Unity
	void Awake()
	{
		if (instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		
		instance = this;
		
		m_COTransform = transform;
		m_Mesh = GetComponent<MeshFilter>().mesh;
		
		InitUV();
	}
	
	void Start()
	{
		LogicManager.EventLogicDraw += EvLogicDraw;
	}
	
	void LateUpdate()
	{
		// Rebuilt only on frames the logic drew, so a paused stage keeps its last sprites.
		if (m_bDrawn)
		{
			m_bDrawn = false;
			BuildMesh();
		}
	}
	
	void OnDestroy()
	{
		LogicManager.EventLogicDraw -= EvLogicDraw;
		Destroy(m_Mesh);
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// The four UVs of the sprite's cell: bottom-left, bottom-right, top-right, top-left.
	/// The array is shared: assign it, don't change it.
	/// </summary>
	public Vector2[] GetUV(int nSpriteId)
	{
		return m_tUV[nSpriteId];
	}
	
	/// <summary>
	/// Queues the sprite at its full size for this frame's draw.
	/// </summary>
	public void DrawSpriteT(Vector3 vPos, float fAlpha, int nSpriteId)
	{
		DrawSpriteTS(vPos, 1.0f, fAlpha, nSpriteId);
	}
	
	/// <summary>
	/// Queues the sprite, scaled, for this frame's draw: a quad on the ground centred at vPos,
	/// its vertex colour white with alpha fAlpha.
	/// </summary>
	public void DrawSpriteTS(Vector3 vPos, float fScale, float fAlpha, int nSpriteId)
	{
		float fSize = _SpriteSize * fScale;
		Vector2[] tUV = m_tUV[nSpriteId];
		Color vColor = new Color(1.0f, 1.0f, 1.0f, fAlpha);
		
		for (int i = 0; i < 4; ++i)
		{
			m_lVertices.Add(m_COTransform.InverseTransformPoint(vPos + m_tCorners[i] * fSize));
			m_lUV.Add(tUV[i]);
			m_lColors.Add(vColor);
		}
	}
	
	void EvLogicDraw()
	{
		m_bDrawn = true;
	}
	
	/// <summary>
	/// UVs of every cell of the grid, by sprite id.
	/// </summary>
	void InitUV()
	{
		float fCellU = 1.0f / _Columns;
		float fCellV = 1.0f / _Rows;
		
		m_tUV = new Vector2[_Columns * _Rows][];
		for (int nId = 0; nId < m_tUV.Length; ++nId)
		{
			float fU = (nId % _Columns) * fCellU;
			float fV = (nId / _Columns) * fCellV;
			
			m_tUV[nId] = new Vector2[]
			{
				new Vector2(fU, fV),
				new Vector2(fU + fCellU, fV),
				new Vector2(fU + fCellU, fV + fCellV),
				new Vector2(fU, fV + fCellV),
			};
		}
	}
	
	/// <summary>
	/// Puts the queued quads into the mesh and empties the queue.
	/// </summary>
	void BuildMesh()
	{
		int nNumQuads = m_lVertices.Count / 4;
		int[] tTriangles = new int[nNumQuads * 6];
		for (int i = 0; i < nNumQuads; ++i)
		{
			// Two triangles facing up, wound clockwise as seen from above.
			int nVertex = i * 4;
			int nIndex = i * 6;
			tTriangles[nIndex]		= nVertex;
			tTriangles[nIndex + 1]	= nVertex + 2;
			tTriangles[nIndex + 2]	= nVertex + 1;
			tTriangles[nIndex + 3]	= nVertex;
			tTriangles[nIndex + 4]	= nVertex + 3;
			tTriangles[nIndex + 5]	= nVertex + 2;
		}
		
		m_Mesh.Clear();
		m_Mesh.vertices = m_lVertices.ToArray();
		m_Mesh.uv = m_lUV.ToArray();
		m_Mesh.colors = m_lColors.ToArray();
		m_Mesh.triangles = tTriangles;
		
		m_lVertices.Clear();
		m_lUV.Clear();
		m_lColors.Clear();
	}
	#endregion
}
