using UnityEngine;

/// <summary>
/// Scrolls the main texture of the object's material by _Speed (texture widths per second) while
/// the component is enabled.
/// </summary>
[AddComponentMenu("Scripts/Inne/MoveMaterialOffset")]
public class MoveMaterialOffset : MonoBehaviour
{
	public Vector2 _Speed = new Vector2(0.5f, 0.0f);
	
	private Material	m_COMaterial;
	
	#region Unity
	void Awake()
	{
		Renderer coRenderer = renderer;
		if( !coRenderer )
			coRenderer = GetComponentInChildren<Renderer>();
		
		if( coRenderer )
		{
			// Reading material gives this object its own copy, so objects sharing the asset stay still.
			m_COMaterial = coRenderer.material;
		}
		else
		{
			Debug.LogWarning("MoveMaterialOffset: no renderer on " + name, this);
		}
	}
	
	void Update()
	{
		if( m_COMaterial == null )
			return;
		
		// The texture repeats, so the offset is kept within 0..1 to stay precise.
		Vector2 vOffset = m_COMaterial.mainTextureOffset + _Speed * Time.deltaTime;
		vOffset.x = Mathf.Repeat( vOffset.x, 1.0f );
		vOffset.y = Mathf.Repeat( vOffset.y, 1.0f );
		m_COMaterial.mainTextureOffset = vOffset;
	}
	#endregion
}
