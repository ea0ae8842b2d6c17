/*
 * Back button for the progress screen. Start fades out the loading screen. Escape, or a left click
 * on _Collider while the loading screen is in HIDE, picks the next scene from the
 * "ProgressMainMenu" pref and starts the fade-in.
 */
using UnityEngine;

public class GUIBtnProgressBack : MonoBehaviour 
{
	public	Collider	_Collider;
	
	void Start()
	{
		// The scene arrives behind the loading screen, which must fade out to show it.
		GUILoadingScreen2.instance.ActivateFadeOut();
	}
	
	void Update()
	{
		// Escape is not gated on the loading screen state the way clicks are.
		if( Input.GetKeyUp(KeyCode.Escape) )
		{
			EvPressed();
		}
		else if( Input.GetMouseButtonDown(0) && GUILoadingScreen2.instance.ScreenState == GUILoadingScreen2.EScreenState.HIDE )
		{
			Ray		tRay = Camera.mainCamera.ScreenPointToRay( Input.mousePosition );
			RaycastHit	tHit;
			if( _Collider.Raycast( tRay, out tHit, Mathf.Infinity ) )
			{
				EvPressed();
			}
		}
	}
	
	void EvPressed()
	{
		// A pref of 0, or a missing pref, leads to "Planeta". Any other value leads to
		// "MainMenu3D".
		if(  SecurePrefs.GetInt("ProgressMainMenu",0) == 0 )
		{
			SecurePrefs.SetString("LoadingStageName", "Planeta" );
		}
		else
		{
			SecurePrefs.SetString("LoadingStageName", "MainMenu3D" );
		}
		GUILoadingScreen2.instance.ActivateFadeIn();
	}
}
