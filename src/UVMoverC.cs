using UnityEngine;

public class UVMoverC : MonoBehaviour {
	
	public Vector2 _SpeedUV;
	
	private Mesh m_COMesh;
	private Vector3[] m_Vertices;
	private Vector2[] m_UV;
	
	// Use this for initialization
	void Start () {
		// Reading mesh gives this object its own mesh copy, so scrolling never affects other
		// objects sharing the asset.
		m_COMesh = GetComponent<MeshFilter>().mesh;
		m_Vertices = m_COMesh.vertices;
		m_UV = m_COMesh.uv;
	}
	
	// Update is called once per frame
	void Update () {
		for(int p = 0 ; p < m_Vertices.Length ; p++ ) {
			m_UV[p] += _SpeedUV * Time.deltaTime;
		}

		// The uv property hands out a copy, so the changed array must be assigned back.
		m_COMesh.uv = m_UV;
	}
}
