/*
 * Builds one textured quad mesh from Pozycja, Wymiary, Zaczepienie and the UV rectangle
 * UvStart–UvEnd. Build allocates the arrays and the mesh, then calls UpdateSize and UpdateUVs.
 * Later those two can be called alone to move or re-crop the quad, and UpdateColor tints all four
 * vertices; all three need Build to have run first. Outside play mode the mesh is rebuilt whenever
 * gizmos are drawn, so inspector edits show at once.
 */
using UnityEngine;

	[ RequireComponent( typeof( MeshFilter ) ) ]
	[ RequireComponent( typeof( MeshRenderer ) ) ]
[AddComponentMenu ("Scripts/GUI/FastGUITextureC")]
public class FastGUITextureC : MonoBehaviour 
{	
	
	public enum eZaczepienie
	{
		LewyGorny,
		PrawyGorny,
		LewyDolny,
		PrawyDolny,
		Center
	}
	
	public	Vector2		UvStart = new Vector2();
	public	Vector2		UvEnd = new Vector2();
	public	Vector2		Pozycja = new Vector2();
	public	Vector2		Wymiary = new Vector2();
	public	eZaczepienie	Zaczepienie;
	
	
	private Vector3[] 	newVertices;
	private Color[]		newColor;
	private Vector3[] 	newNormals;
	private int[] 		newTriangles;
	private Vector2[] 	newUVs;
	private Mesh		mesh;

	private float 		org_pos;
	
	void Awake( )
	{
		Build();	
	}
	
	public void Build()
	{
		newVertices = new Vector3[4];
		newNormals	= new Vector3[4];
		newColor	= new Color[]{	new Color(1,1,1,1),
									new Color(1,1,1,1),
									new Color(1,1,1,1),
									new Color(1,1,1,1),
								};
		newUVs		= new Vector2[4];
		newTriangles= new int[6];
		

		// Vertices run top-left, top-right, bottom-right, bottom-left, so triangles (0,1,3) and
		// (1,2,3) split the quad along the 1–3 diagonal.
		newTriangles[0] = 0;
		newTriangles[1] = 1;
		newTriangles[2] = 3;

		newTriangles[3] = 1;
		newTriangles[4] = 2;
		newTriangles[5] = 3;
		
		
		// The mesh is created once and kept across rebuilds, and Clear empties it before new data
		// is written.
		if( !mesh )
		{
			mesh = new Mesh();
			GetComponent<MeshFilter>().mesh = mesh;
		}
		
		
		
		mesh.Clear();
		
		UpdateSize();
		
		// The normals are left as zero vectors.
		mesh.normals = newNormals;
		mesh.colors = newColor;
		UpdateUVs();
		
		mesh.subMeshCount = 1;
		mesh.SetTriangles(newTriangles, 0);
		mesh.RecalculateBounds();
		
		
	}
	
	public void		UpdateUVs()
	{
		// V is flipped with 1 - y, so UvStart/UvEnd are measured from the top of the texture.
		// Example: UvStart (0,0) and UvEnd (0.5,0.25) put vertex 0 at (0,1) and vertex 2 at
		// (0.5,0.75).
		newUVs[0] = new Vector2	( UvStart.x, 1 - UvStart.y);	
		newUVs[1] = new Vector2	( UvEnd.x, 1 - UvStart.y);	
		newUVs[2] = new Vector2	( UvEnd.x, 1 - UvEnd.y);	
		newUVs[3] = new Vector2	( UvStart.x, 1 - UvEnd.y);		
		mesh.uv = newUVs;
	}
	
	public void		UpdateSize()
	{
		// The quad extends right and downward (negative y) from its origin.
		newVertices[0] = new Vector3(0, 0, 0);
		newVertices[1] = new Vector3(Wymiary.x, 0, 0);
		newVertices[2] = new Vector3(Wymiary.x, -Wymiary.y, 0);
		newVertices[3] = new Vector3(0, -Wymiary.y, 0);
		
		Vector2	vCenter = Pozycja;
		
		// Zaczepienie decides which point of the quad lands on Pozycja, and LewyGorny falls to
		// default with vertex 0 there. Example: Wymiary (100,50), Pozycja (0,0) and Center move
		// the origin to (-50,25), so x spans -50..50 and y spans 25..-25.
		switch( Zaczepienie )
		{
			case eZaczepienie.Center:
			{
				vCenter.x -= Wymiary.x / 2;
				vCenter.y += Wymiary.y / 2;
				break;
			}
			case eZaczepienie.PrawyGorny:
			{
				vCenter.x -=  Wymiary.x;
				break;
			}
			case eZaczepienie.LewyDolny:
			{
				vCenter.y +=  Wymiary.y;
				break;
			}
			case eZaczepienie.PrawyDolny:
			{
				vCenter.x -=  Wymiary.x;
				vCenter.y +=  Wymiary.y;
				break;
			}
			default: break;
		}	
		
		newVertices[0].x += vCenter.x; newVertices[0].y +=  vCenter.y;
		newVertices[1].x += vCenter.x; newVertices[1].y +=  vCenter.y;
		newVertices[2].x += vCenter.x; newVertices[2].y +=  vCenter.y;
		newVertices[3].x += vCenter.x; newVertices[3].y +=  vCenter.y;
		
		mesh.vertices = newVertices;
	}
	
	public void 	UpdateColor( Color coColor )
	{
		for( int i = 0; i < 4 ; ++ i )
		newColor[i] = coColor;
		mesh.colors = newColor;
	}
		
	
	void OnDrawGizmos()
	{
		if( !Application.isPlaying )
		{
			Build();

		}
	}
}
