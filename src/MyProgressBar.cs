/*
 * Draws a flat bar of two quads in the XY plane, hanging down from the origin: a full-size
 * background and a fill whose width is Value times Wymiary.x. Awake builds it once, Update
 * rebuilds only when Value changes, and OnDrawGizmos rebuilds so the editor shows it. The mesh is
 * made on the first Build, handed to the MeshFilter and reused after that.
 */
using UnityEngine;
 
[AddComponentMenu("Scripts/GUI/MyProgressBar")]
[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
public class MyProgressBar : MonoBehaviour
{
	/// <summary>
	/// Fill texture corners, measured from the top: Build turns y into v as 1 minus y, so y 0.5 to
	/// 1 picks the lower half of the texture.
	/// </summary>
	private Vector2 UvStart = new Vector2();
	private Vector2 UvEnd = new Vector2();
	public Vector2 Wymiary = new Vector2();
	public float Value = 1.0f;
	
	const int m_nNumVertices = 8;
	
	Vector3[] newVertices ;
	Vector3[] newNormals ;
	int[] newTriangles ;
	Vector2[] newUVs ;
 
	Mesh mesh;
	
	private float org_pos;
	private float m_fPrevValue;
 
	void Awake ()
	{
		m_fPrevValue = Value;
		UvStart.x = 0.0f;
		UvStart.y = 0.5f;
		
		UvEnd.x = 1.0f;
		UvEnd.y = 1.0f;
		Build();
	}
	
	void Update () 
	{
		if (Value != m_fPrevValue)
		{
			m_fPrevValue = Value;
			Build();
		}
	}

	void OnDestroy()
	{
		// The mesh was made here at runtime, so it goes with the bar.
		Destroy(mesh);
	}
	void Build ()
	{
		// Clamping writes back, so a Value of 1.5 set from outside reads as 1 afterwards.
		Value = Mathf.Clamp (Value, 0.0f, 1.0f);

		newVertices = new Vector3[m_nNumVertices];
		newNormals = new Vector3[m_nNumVertices];
		newUVs = new Vector2[m_nNumVertices];
		newTriangles = new int[12];
		
		newVertices[0] = new Vector3 (0.0f  , 0.0f, 0.0f);
		newVertices[1] = new Vector3 (Wymiary.x, 0.0f, 0.0f);
		newVertices[2] = new Vector3 (Wymiary.x , -Wymiary.y, 0);
		newVertices[3] = new Vector3 (0.0f, -Wymiary.y, 0.0f);
 
		newVertices[4] = new Vector3 (0.0f  , 0.0f, 0.0f);
		// Example: Wymiary (2, 0.5) and Value 0.25 put the fill's right edge at x 0.5. u still
		// runs 0 to 1, so the texture is squeezed into the fill, not cropped.
		newVertices[5] = new Vector3 (Wymiary.x * Value, 0.0f, 0.0f);
		newVertices[6] = new Vector3 (Wymiary.x * Value, -Wymiary.y, 0);
		newVertices[7] = new Vector3 (0.0f, -Wymiary.y, 0.0f);

		newUVs[0] = new Vector2 (0.0f, 1.0f);
		newUVs[1] = new Vector2 (1.0f, 1.0f);
		newUVs[2] = new Vector2 (1.0f, 0.5f);
		newUVs[3] = new Vector2 (0.0f, 0.5f);

		newUVs[4] = new Vector2 (UvStart.x, 1.0f - UvStart.y);
		newUVs[5] = new Vector2 (UvEnd.x, 1.0f - UvStart.y);
		newUVs[6] = new Vector2 (UvEnd.x, 1.0f - UvEnd.y);
		newUVs[7] = new Vector2 (UvStart.x, 1.0f - UvEnd.y);
		
		newTriangles[0] = 0;
		newTriangles[1] = 1;
		newTriangles[2] = 3;
		newTriangles[3] = 1;
		newTriangles[4] = 2;
		newTriangles[5] = 3;
		
		newTriangles[6] = 4;
		newTriangles[7] = 5;
		newTriangles[8] = 7;
		newTriangles[9] = 5;
		newTriangles[10] = 6;
		newTriangles[11] = 7;

		if (mesh == null) {
			mesh = new Mesh(); 
			GetComponent<MeshFilter>().mesh = mesh;
		}
			
		mesh.Clear();		
		mesh.vertices = newVertices;
		mesh.normals = newNormals;
		mesh.uv = newUVs;
		mesh.subMeshCount = 1;
 
		mesh.SetTriangles (newTriangles, 0);
		mesh.RecalculateBounds();	
	}
	
	
	void OnDrawGizmos ()
	{
		Build();
		return;
	}
}
