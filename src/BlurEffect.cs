/*
 * Renders each camera frame through the FullScreenDistort shader, with Distort bound as _Distort,
 * using one material shared by all instances; Start disables the component where image effects or
 * that shader are unsupported.
 */
using UnityEngine;

/**
 * 
 * \ingroup CommonUnityPlatform
 * @{
 */

[ExecuteInEditMode]
public class BlurEffect : MonoBehaviour {
	
	public Texture					Distort;
	
	static Material 				m_BlurMaterial = null;
	
	protected static Material blur_material {
		get {
			if( m_BlurMaterial == null ) {
				m_BlurMaterial = new Material( Shader.Find("FullScreenDistort") );
				m_BlurMaterial.hideFlags 			= HideFlags.HideAndDontSave;		
				m_BlurMaterial.shader.hideFlags 	= HideFlags.HideAndDontSave;
			}
			return m_BlurMaterial;
		}
	}

	protected void OnDisable() {
		// Destroying the shared material affects every instance; the getter's null check builds a
		// fresh one on next use.
		if( m_BlurMaterial ) {
			DestroyImmediate( m_BlurMaterial );
		}
	}
	
	protected void Start() {
		if( !SystemInfo.supportsImageEffects ) {
			enabled = false;
			return;
		}
				
		if( !blur_material.shader.isSupported ) {
			enabled = false;
			return;
		}				
	}

	private void OnRenderImage (RenderTexture source, RenderTexture destination) {
		blur_material.SetTexture("_Distort", Distort);

		Graphics.Blit (source, destination, blur_material );
	}
}
//! @}
