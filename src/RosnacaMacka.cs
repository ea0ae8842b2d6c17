using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class RosnacaMacka : MonoBehaviour
{
	public Transform PunktA;
	public Transform PunktB;
	
	/// Thickness of the branch
	public float Grubosc = 1.0f;
	
	/// Number of sections: A single section spans between two spine points
	public int SectionsNumber = 10;
	int Resolution = 7;
	
	int vertices_needed;
	int vertices_no = 0;
	int triangles_no = 0;
	int active_sections_no;
	
	Vector3[] vertices;
	Vector3[] normals;
	Vector2[] UVs;
	int[] triangles;

	Mesh mesh;
	MeshFilter mesh_filter_component;
	
	/// Curve that defines the radius of the branch at certain points
	public AnimationCurve Radius;

	public FastRNS Spine;
	
	Vector3[] Ctrls;
	int IloscZgiec;
	float timer;

	[HideInInspector]
	public int ID;
	private int prev_palec_no;
	
	private bool updateUV = true;
	private bool updateTriangles = true;

	public MeshRenderer m_COMeshRenderer;

	public float Grow;
	Vector3[] Rands;

	void Awake()
	{
		m_COMeshRenderer = GetComponent<MeshRenderer>();

		/// create necessary spine points
		IloscZgiec= 4;
		Rands = new Vector3[IloscZgiec];
		for(int i =0; i!=IloscZgiec; i++)
		{
			Rands[i] = Random.insideUnitSphere * 0.5f;
		}
		// The first two and last control points stay exact so the tube is fixed at both ends; only
		// the inner ones wobble.
		Rands[0] = Vector3.zero;
		Rands[1] = Vector3.zero;
		Rands[IloscZgiec-1] = Vector3.zero;

		Ctrls = new Vector3[IloscZgiec];
		
		/// needed verts = n*f where n is number of sections, f is number of sides of the polygon that makes the tube
		/// +1 sections because we need to create double verts when we close the circle
		vertices_needed = (SectionsNumber + 1) * (Resolution + 1 );

		/// create buffers with maximal size
		vertices = new Vector3[vertices_needed];
		UVs = new Vector2[vertices_needed];
		
		/// n - 1 indicates that we can create quads between each pair of each n sections.
		/// each quad is two triangles so its 6 index values, Res is number of sides of the tube poly
		triangles = new int[(SectionsNumber -1 ) * Resolution * 2 * 3];
		
		//create mesh
		mesh = new Mesh();

		// Topology never changes, so indices are built once and uploaded on the first BuildBranch.
		buildTriangles();
	}

	void Start ()
	{	
		mesh_filter_component = (MeshFilter)GetComponent(typeof(MeshFilter));
		mesh_filter_component.mesh = mesh;

		Spine.Init(IloscZgiec);

		Losuj();
	}

	void Losuj()
	{
		for(int i = 0; i!=IloscZgiec;i++)
		{
			// Spread evenly from PunktA to PunktB; run every frame so the tube follows the moving
			// ends.
			Ctrls[i] = Vector3.Lerp(PunktA.position,PunktB.position, (float)i/(float)(IloscZgiec-1));
			Ctrls[i] += Rands[i];
		}
	}
	
	void Update()
	{
		Losuj();
		AnimateAndDraw();
	}

	void AnimateAndDraw()
	{
		for(int i=0; i!=IloscZgiec; i++)
		{
			Spine.moveNode(i, Ctrls[i]);
		}

		Spine.BuildSpline();

		BuildBranch();
	}
	
	/// this one will generate section mesh and will check if section vertices is enough
	/// to build meshes for new sections all depends how many are active
	public void BuildBranch()
	{
		GenerateSections();
		mesh.vertices = vertices;
		mesh.uv = UVs;
		
		if (updateTriangles)
		{
			updateTriangles = false;
			mesh.SetTriangles(triangles, 0);
		}
	}
	
	public float GetRadiusAtPoint(float unit_pos)
	{
		return (Radius.Evaluate(unit_pos));
	}
	
	public Vector3 GetDirAtPoint(float unit_pos)
	{
		Vector3 pos_a = Spine.GetPosition(unit_pos);
		Vector3 pos_b = Spine.GetPosition(unit_pos + 0.05f);
		
		Vector3 dir = (pos_b - pos_a).normalized;

		Vector3 wynik = dir;
		wynik = Quaternion.AngleAxis(50+Random.Range(-20f,10f),Vector3.forward) * wynik;
		wynik = Quaternion.AngleAxis((unit_pos*5 + Random.Range(-0.4f,0.4f)) * 450, dir) * wynik;
		return wynik;
	}
	
	void GenerateSections()
	{
		float unit_pos = 0;
		float unit_pos_p = 0;
		
		vertices_no = 0;
		triangles_no = 0;
		
		// SectionsNumber must be at least 2, or this divides by zero.
		float unit_step = (1.0f / (SectionsNumber - 1)) ;
		// Grow scales how far along the spine the sections reach; 1 spans the whole spine.
		float unit_step_p = unit_step * Grow;
	
		Vector3 slope;
		
		Vector3 section_pos = Spine.GetPosition(unit_pos);
		Vector3 section_pos_p = Spine.GetPosition(unit_pos + unit_step_p);
		
		float section_radius = Radius.Evaluate(unit_pos);
		
		slope = section_pos_p - section_pos;
		// Only the first slope is flattened in z; the later ones are not.
		slope.z = 0;
		slope.Normalize();

		addSection(section_pos, slope, section_radius,unit_pos);

		for (int i = 0; i != SectionsNumber-1; i++)
		{
			unit_pos += unit_step;
			unit_pos_p += unit_step_p;

			section_pos_p = Spine.GetPosition(unit_pos_p);
			section_radius = Radius.Evaluate(unit_pos);

			slope = section_pos_p - section_pos;
			slope.Normalize();

			// Later rings are placed at the grown spine position, but the radius is read at the
			// ungrown one.
			addSection(section_pos_p, slope, section_radius,unit_pos_p);
			section_pos = section_pos_p;
		}
	}
	
	void addSection(Vector3 position, Vector3 slope, float radius, float unit_pos)
	{
		Vector3 extruderPoint = new Vector3(0, 0, 0);
		Vector2 uv = new Vector2();
		
		/// first find rotation of section circle
		Quaternion rotation = new Quaternion();
		// Rings are built in the XZ plane and turned so their normal runs along the slope.
		rotation.SetFromToRotation(Vector3.up, slope);
		
		///rotate base circle not by spine direction but by spine slope/dir
		///this will allow us to create Y axis pointed perspective
		///for circles so we can connect them and rotate by spine
		///dir to create tube with circles orthogonal to dir
		
		for (int j = 0; j != Resolution+1; j++)
		{
			// j runs to Resolution inclusive, so the last vertex repeats the first position with u
			// = 1.
			float unit = j;
			unit /= Resolution;
		
			/// pseudo circle parameters in hmm polar coordinates + radius scaled
			extruderPoint.x = Mathf.Cos(unit * Mathf.PI * 2.0f) * radius * Grubosc;
			extruderPoint.y = 0;
			extruderPoint.z = Mathf.Sin(unit * Mathf.PI * 2.0f) * radius * Grubosc;
			
			extruderPoint = rotation * extruderPoint;
			extruderPoint += position;
			
			vertices[vertices_no] = extruderPoint;
			
			if (updateUV)
			{
				/// set UVs (0,0) is left,down  or bottom left
				/// unit now is X and U is in fact V since later on model will get rotated
				uv.x = unit * 1.0f;
				uv.y = unit_pos;
				UVs[vertices_no] = uv;
			}
			vertices_no++;
		}
	}
	
	void buildTriangles()
	{
		int vertex_base = 0;
		int a, b, c;
		
		for (int i = 0; i != SectionsNumber-1; i++)
		{
			for (int j = 0; j != Resolution; j++)
			{
				a = j;
				// Adding Resolution to j + 1 lands on vertex j in the next ring (stride Resolution
				// + 1); the modulo never wraps, since j + 1 ≤ Resolution.
				b = (j + 1) % (Resolution + 1);
				c = b + Resolution;
				triangles[triangles_no++] = vertex_base + c;
				triangles[triangles_no++] = vertex_base + b;
				triangles[triangles_no++] = vertex_base + a;
				
				a = (j + 1) % (Resolution + 1);
				b = a + Resolution;
				c = b + 1;
				triangles[triangles_no++] = vertex_base + a;
				triangles[triangles_no++] = vertex_base + b;
				triangles[triangles_no++] = vertex_base + c;
			}
			vertex_base += Resolution + 1;
		}
	}
}
