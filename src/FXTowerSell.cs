/*
 * A sell effect that stretches upward, fades out, and destroys itself after ActiveTime seconds.
 * Start shifts it left by half of the FastGUITextureC's Wymiary width and makes one white vertex
 * colour per mesh vertex. Each Update adds MaxScale/ActiveTime per second to the y scale and sets
 * every vertex alpha to the time left over ActiveTime.
 */
using UnityEngine;

[RequireComponent( typeof(FastGUITextureC) ) ]
[AddComponentMenu("Scripts/Inne/FXTowerSell")]
public class FXTowerSell : MonoBehaviour
{
	public float MaxScale = 0.1f;
	public float ActiveTime = 2.0f;

	private float		m_fDeltaScale;
	private Vector3		m_vBaseScale = new Vector3();
	private FastGUITextureC	m_COFastGUI;
	private Color[]		m_tColors;
	private Mesh		m_COMesh;
	private float		m_fTimer;
	private Transform	m_COTransform;
	// Use this for initialization
	void Start ()
	{
		m_COTransform = transform;

		// For example, MaxScale 0.1 over 2 s adds 0.05 per second, and after 1 s the alpha is 0.5.
		m_fDeltaScale = MaxScale / ActiveTime;
		m_vBaseScale = m_COTransform.localScale;

		m_COFastGUI = GetComponentInChildren<FastGUITextureC>();
		float	halfOfWidth = m_COFastGUI.Wymiary.x / 2.0f;
		m_COTransform.position = m_COTransform.position - new Vector3(halfOfWidth, 0, 0);
		
		m_COMesh =GetComponentInChildren<MeshFilter>().mesh;
		
		m_fTimer = ActiveTime;
		m_tColors = new Color[m_COMesh.vertices.Length];
		for( int i = 0; i < m_tColors.Length; i++)
		{
			m_tColors[i] = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_fTimer -= Time.deltaTime;
		
		if( m_fTimer > 0 )
		{
			m_vBaseScale.y += m_fDeltaScale * Time.deltaTime;
			m_COTransform.localScale = m_vBaseScale;
			SetBlend( m_fTimer / ActiveTime  );
		}
		else
		{
			Destroy( gameObject );
		}
	}
	
	private void	SetBlend( float fBlend )
	{
		for( int i = 0; i < m_tColors.Length; i++ )
		{
			m_tColors[i].a = fBlend;
		}
		m_COMesh.colors = m_tColors;
	}
}
