/*
 * On macOS players only, the object persists across scenes and switches fullscreen off every
 * frame; elsewhere it destroys itself.
 */
using UnityEngine;

public class AntiFullScreen : MonoBehaviour
{
	void Start()
	{		
		if(Application.platform != RuntimePlatform.OSXPlayer)
		{
			Destroy(gameObject);
			return;
		}
			
		DontDestroyOnLoad(gameObject);
	}
		
	void Update()
	{
		if(Screen.fullScreen == true)
		{
			Screen.fullScreen = false;
		}
	}
}
