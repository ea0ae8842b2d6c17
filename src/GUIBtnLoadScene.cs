/*
 * Scene-switch button. While the loading screen is in HIDE, a left click that hits _Collider
 * stores _StageName under "LoadingStageName" and starts the loading screen's fade-in, which is
 * expected to load that scene.
 */
using UnityEngine;

public class GUIBtnLoadScene : MonoBehaviour 
{
	public	string		_StageName;
	public	Collider	_Collider;
	
	
	void Update()
	{
		if( Input.GetMouseButtonDown(0) && GUILoadingScreen2.instance.ScreenState == GUILoadingScreen2.EScreenState.HIDE )
		{
			Ray		tRay = Camera.mainCamera.ScreenPointToRay( Input.mousePosition );
			RaycastHit	tHit;
			if( _Collider.Raycast( tRay, out tHit, Mathf.Infinity ) )
			{
				SecurePrefs.SetString("LoadingStageName", _StageName);
				GUILoadingScreen2.instance.ActivateFadeIn();
			}
		}
	}
}
