using UnityEngine;

/// <summary>
/// Added at run time: Activate fades the renderers of the object and its children in, from alpha
/// 0 to each material's own alpha over _FadeTime seconds, then removes itself.
/// </summary>
[AddComponentMenu("Scripts/Inne/FadeIn")]
public class FadeIn : MonoBehaviour
{
	public float _FadeTime = 0.5f;
	
	private Material[]	m_COMaterials;
	private Color[]		m_vColors;
	private float		m_fTimer;
	
	#region Unity
	void Awake()
	{
		// Nothing to fade until Activate.
		enabled = false;
	}
	
	void Update()
	{
		m_fTimer += Time.deltaTime;
		
		// The last step lands exactly on the original colours.
		if( _FadeTime <= 0.0f || m_fTimer >= _FadeTime )
		{
			SetBlend( 1.0f );
			enabled = false;
			Destroy( this );
			return;
		}
		
		SetBlend( m_fTimer / _FadeTime );
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// Takes the renderers now under the object (active ones), makes them transparent and starts
	/// the fade.
	/// </summary>
	public void Activate()
	{
		Renderer[] tRenderers = GetComponentsInChildren<Renderer>();
		m_COMaterials = new Material[tRenderers.Length];
		m_vColors = new Color[tRenderers.Length];
		for( int i = 0; i < tRenderers.Length; ++i )
		{
			// Reading material gives the renderer its own copy, so shared materials are not faded.
			m_COMaterials[i] = tRenderers[i].material;
			m_vColors[i] = m_COMaterials[i].GetColor("_Color");
		}
		
		m_fTimer = 0.0f;
		SetBlend( 0.0f );
		enabled = true;
	}
	
	/// <summary>
	/// fBlend 0 is transparent, 1 the original alpha; RGB stays as authored.
	/// </summary>
	private void SetBlend( float fBlend )
	{
		for( int i = 0; i < m_COMaterials.Length; ++i )
		{
			if( m_COMaterials[i] == null )
				continue;
			
			Color vColor = m_vColors[i];
			vColor.a = m_vColors[i].a * fBlend;
			m_COMaterials[i].SetColor("_Color", vColor);
		}
	}
	#endregion
}
