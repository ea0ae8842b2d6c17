/*
 * Builds and animates a procedural mesh running from the PunktA transform toward the PunktB point,
 * which lives for a random short time each time it is enabled. Setting Enable true lays IloscZgiec
 * control points on the straight line between the two and gives each a horizontal drift direction.
 * Each Update then pins the first point to PunktA, feeds all points into the Spine spline, samples
 * it into SectionsNumber cross-sections and writes their vertices into one shared Mesh, and then
 * drifts the inner points. With Resolution above 1 each section is a ring, giving a tube;
 * otherwise each is a two-vertex span, giving a flat ribbon.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]

public class PiorunJelly : MonoBehaviour
{
 public int Resolution = 1;
 public float Grubosc = 1;
 public int IloscZgiec = 4;
 public Transform PunktA;
 public Vector3 PunktB;
 public float RandomTimeMin = 0.2f;
 public float RandomTimeMax = 0.6f;
 public float RandomMoveSpeed = 1;
 public int SectionsNumber = 10;
 private int vertices_needed;
 private int vertices_no;
 private int triangles_no;
 private int active_sections_no;
 private Vector3[] vertices;
 private Vector3[] normals;
 private Vector2[] UVs;
 private int[] triangles;
 private bool updateUV=true;
 private bool updateTriangles=true;
 private Mesh mesh;
 private MeshFilter mesh_filter_component;
 private float spine_step;
 public AnimationCurve Radius;
 public FastRNS Spine;
 private Vector3[] Ctrls;
 private float timer;
 [HideInInspector]
 public int ID;
 private int prev_palec_no;
 private Vector3[] bujaki;
 [HideInInspector]
 public MeshRenderer m_COMeshRenderer;
 public bool Enable
 {
  get{return enabled;}
  // Turning on rebuilds the control points and restarts a random lifetime; turning off only hides
  // the renderer, which Update shows again on the next enabled frame.
  set{enabled=value;
		if(value){Losuj(); timer=Random.Range(RandomTimeMin,RandomTimeMax);}
		else{m_COMeshRenderer.enabled=false;}
		}
 }
 void Awake()
 {
  // At least 3 control points, because Losuj divides by IloscZgiec-1 and Update drifts only points
  // 1 to IloscZgiec-2, so 3 leaves one drifting point.
  IloscZgiec=Mathf.Clamp(IloscZgiec,3,1000);
  m_COMeshRenderer=GetComponent<MeshRenderer>();
  // Vertices are computed in world space from PunktA and the spline, so the object is detached and
  // reset to an identity transform to make mesh coordinates equal world coordinates.
  transform.parent=null; transform.position=Vector3.zero;transform.rotation=Quaternion.identity;transform.localScale=Vector3.one;
  Ctrls=new Vector3[IloscZgiec];
  bujaki=new Vector3[IloscZgiec];
  for(int n=0;n!=IloscZgiec;n++)
  {
   bujaki[n]=new Vector3(0,0,0);
  }
  // Each ring repeats its first vertex at 360 degrees so the seam can take u=1, hence Resolution+1
  // vertices per section.
  vertices_needed=(SectionsNumber+1)*(Resolution+1);
  vertices=new Vector3[vertices_needed];
  UVs=new Vector2[vertices_needed];

  // Two triangles of three indices per ring segment per gap between sections: SectionsNumber 10
  // and Resolution 4 give 9*4*6 = 216 indices.
  triangles=new int[(SectionsNumber-1)*(Resolution)*2*3];
  mesh=new Mesh();
  // Index layout depends only on SectionsNumber and Resolution, so it is built once here and
  // uploaded on the first BuildBranch.
  buildTriangles();
 }
 void Start()
 {
  mesh_filter_component=(MeshFilter)GetComponent(typeof(MeshFilter));
  mesh_filter_component.mesh=mesh;
  Spine.Init(IloscZgiec);
  // The component stays idle with its renderer off until Enable is set true.
  Enable=false;
 }
 void Losuj()
 {
  for(int n=0;n!=IloscZgiec;n++)
  {
   // Evenly spaced from PunktA to PunktB: with 4 points the fractions are 0, 1/3, 2/3 and 1.
   Ctrls[n]=Vector3.Lerp(PunktA.position,PunktB,(float)n/(IloscZgiec-1));
   bujaki[n]=Random.onUnitSphere;
   bujaki[n]*=1;
   // Zeroing y keeps the drift horizontal, so the direction's length drops to at most 1.
   bujaki[n].y=0;
  }
 }
 void Update()
 {
	 
  timer-=Time.deltaTime;
  if(timer>0)
  {
   Ctrls[0]=PunktA.position;
   AnimateAndDraw();
   // Drift is applied per frame, not per second, and grows along the chain: with IloscZgiec 4,
   // points 1 and 2 move by 0.25 and 0.5 of RandomMoveSpeed*0.03. The end points never drift, so
   // the last stays at PunktB, and because this runs after drawing each frame shows the previous
   // positions.
   for(int n=1;n!=IloscZgiec-1;n++) Ctrls[n]+=bujaki[n]*RandomMoveSpeed*0.03f*((float)n/IloscZgiec);
  }
  else
  {
   Enable=false;
  }

  
  if(Enable)
  {
   if(m_COMeshRenderer.enabled==false)
   {
    // Turned on here, after this frame's mesh has been rebuilt.
    m_COMeshRenderer.enabled=true;
   }
  }
  
 }
 void AnimateAndDraw()
 {
  for(int n=0;n!=IloscZgiec;n++)
  {
   Spine.moveNode(n,Ctrls[n]);
  }
  Spine.BuildSpline();
  BuildBranch();
 }
 public void BuildBranch()
 {
  GenerateSections();
  mesh.vertices=vertices;
  // UVs and triangles do not change, so they are sent only on the first build; addSection also
  // stops writing UVs once the flag is cleared.
  if(updateUV){updateUV=false;  mesh.uv=UVs;}
  if(updateTriangles){updateTriangles=false; mesh.SetTriangles(triangles,0);}
 }
 public float GetRadiusAtPoint(float unit_pos)
 {
  return Radius.Evaluate(unit_pos);
 }
 public Vector3 GetDirAtPoint(float unit_pos)
 {
  Vector3 tempPos=Spine.GetPosition(unit_pos);
  Vector3 tempPos2=Spine.GetPosition(unit_pos+0.05f);
  Vector3 tempDir=(tempPos2-tempPos).normalized;
  Vector3 test=tempDir;
  // The tangent comes from a 0.05 step ahead, is tilted 30 to 60 degrees about world forward, then
  // spun about the tangent by (unit_pos*5 ± 0.4)*450 degrees, so the result differs on every call.
  test=(Quaternion.AngleAxis(50+Random.Range(-20f,10f),Vector3.forward))*test;
  test=(Quaternion.AngleAxis((unit_pos*5+Random.Range(-0.4f,0.4f))*450,tempDir))*test;
  return test;
 }
 void GenerateSections()
 {
  float next_step=0;
  vertices_no=0;
  triangles_no=0;
  // Sections sit at unit positions 0, step, 2*step up to 1; SectionsNumber 10 gives a step of 1/9.
  spine_step=1f/(SectionsNumber-1);
  Vector3 dir;
  Vector3 tempPos=Spine.GetPosition(next_step);
  Vector3 tempPos2=Spine.GetPosition(next_step+spine_step);
  float tempR=Radius.Evaluate(next_step);
  dir=tempPos2-tempPos;
  // Only this first direction has z removed; later ones are the full chord between consecutive
  // samples.
  dir.z=0;
  dir.Normalize();
  addSection(tempPos,dir,tempR,next_step);
  for(int n=0;n!=SectionsNumber-1;n++)
  {
   next_step+=spine_step;
   tempPos2=Spine.GetPosition(next_step);
   tempR=Radius.Evaluate(next_step);
   dir=tempPos2-tempPos;
   dir.Normalize();
   addSection(tempPos2,dir,tempR,next_step);
   tempPos=tempPos2;
  }
 }
 void addSection(Vector3 position,Vector3 slope,float radius,float unit_pos)
 {
  Vector3 temp_vert;
  Vector2 temp_uv=new Vector2();
  temp_vert=new Vector3(0,0,0);
  Quaternion rotation=new Quaternion();
  if(Resolution>1)
  {
  // The ring is built in the XZ plane around up and turned here to face along the slope.
  rotation.SetFromToRotation(Vector3.up,slope);
   for(int n=0;n!=Resolution+1;n++)
   {
    float a=n;
    a/=Resolution;
   temp_vert.x=Mathf.Cos(a*3.1415926f*2)*radius*Grubosc;
   temp_vert.y=0;
   temp_vert.z=Mathf.Sin(a*3.1415926f*2)*radius*Grubosc;
   temp_vert=rotation*temp_vert;
   temp_vert+=position;
   vertices[vertices_no]=temp_vert;
    if(updateUV)
    {
        // u runs from 0 to 1 around the ring and v is the position along the spine.
        temp_uv.x=a*1;
        temp_uv.y=unit_pos;
        UVs[vertices_no]=temp_uv;
    }
   vertices_no++;
   }
  }
  else
  {
   // Ribbon mode puts the two vertices either side of the point, along the slope turned 90 degrees
   // in the XZ plane.
   slope.y=0;
   temp_vert.x=-slope.z*radius*Grubosc;
   temp_vert.y=0;
   temp_vert.z=slope.x*radius*Grubosc;
   temp_vert+=position;
   vertices[vertices_no]=temp_vert;
    if(updateUV)
    {
        temp_uv.x=0;
        temp_uv.y=unit_pos;
        UVs[vertices_no]=temp_uv;
    }
   vertices_no++;
   temp_vert.x=slope.z*radius*Grubosc;
   temp_vert.y=0;
   temp_vert.z=-slope.x*radius*Grubosc;
   temp_vert+=position;
   vertices[vertices_no]=temp_vert;
    if(updateUV)
    {
        temp_uv.x=1;
        temp_uv.y=unit_pos;
        UVs[vertices_no]=temp_uv;
    }
   vertices_no++;
  }
 }
 void buildTriangles()
 {
  int start_on=0;
  int l,l_next,l_up;
  if(Resolution>1)
  {
   for(int s=0;s!=SectionsNumber-1;s++)
   {
    for(int n=0;n!=Resolution;n++)
    {
     l=n;
     // Here n+1 never reaches Resolution+1, so the modulo does not wrap, and n+1+Resolution is
     // vertex n of the next ring; Resolution 4, n 0 gives triangles (5,1,0) and (1,5,6).
     l_next=(n+1)%(Resolution+1);
     l_up=l_next+Resolution;
     triangles[triangles_no++]=start_on+l_up;
     triangles[triangles_no++]=start_on+l_next;
     triangles[triangles_no++]=start_on+l;

     l=(n+1)%(Resolution+1);
     l_next=l+Resolution;
     l_up=l_next+1;
     triangles[triangles_no++]=start_on+l;     
     triangles[triangles_no++]=start_on+l_next;
     triangles[triangles_no++]=start_on+l_up;
    }
    start_on+=Resolution+1;
   }
  }
  else
  {
   for(int s=0;s!=SectionsNumber-1;s++)
   {
    // With Resolution 1 each section has two vertices, giving triangles (2,1,0) and (1,2,3)
    // relative to start_on.
    l=0;
    l_next=(1)%(Resolution+1);
    l_up=l_next+Resolution;
    triangles[triangles_no++]=start_on+l_up;
    triangles[triangles_no++]=start_on+l_next;
    triangles[triangles_no++]=start_on+l;

    l=(1)%(Resolution+1);
    l_next=l+Resolution;
    l_up=l_next+1;
    triangles[triangles_no++]=start_on+l;     
    triangles[triangles_no++]=start_on+l_next;
    triangles[triangles_no++]=start_on+l_up;
    start_on+=Resolution+1;
   }
  }
 }

 
}
