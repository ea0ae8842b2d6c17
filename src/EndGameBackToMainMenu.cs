/*
 * Back button on the end-credits screen. It stays invisible until _Credits has scrolled past
 * _MinScroll. After that, Escape or a click on this object's collider stores "MainMenu3D" under
 * "LoadingStageName" and starts the loading screen's fade-in.
 */
using UnityEngine;

[AddComponentMenu ("Scripts/GUI/BackToMainMenu")]
public class EndGameBackToMainMenu : MonoBehaviour 
{
	public MeshRenderer _MeshRenderer;
	public KineticScroll	_Credits;
	public float	_MinScroll = 20.0f;
	
	void Awake()
	{
		_MeshRenderer.enabled = false;	
	}
	
	void Update()
	{
		RaycastHit	tHitRecord;
		if(Input.GetKeyUp(KeyCode.Escape) || ( Input.GetMouseButtonDown(0) && collider.Raycast( Camera.main.ScreenPointToRay(Input.mousePosition), out tHitRecord, Mathf.Infinity ) ))
		{
			EvClick();
		}
		if( ! _MeshRenderer.enabled && _Credits.CurrentScroll > _MinScroll )
		{
			_MeshRenderer.enabled = true;	
		}
	}
	void EvClick()
	{
		// The renderer state also acts as the arming flag, so presses before the reveal do
		// nothing.
		if( _MeshRenderer.enabled )
		{
			print("Mesh renderer = " + _MeshRenderer.enabled);
			AudioSource	tAudioSource = GetComponentInChildren<AudioSource>();
			if( tAudioSource )
			{
				tAudioSource.Play();
			}
			SecurePrefs.SetString("LoadingStageName", "MainMenu3D" );
			GUILoadingScreen2.instance.ActivateFadeIn();
		}
	}
}
