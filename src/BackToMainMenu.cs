/*
 * Releasing Escape plays any child AudioSource, stores "MainMenu3D" under LoadingStageName, then
 * starts the loading screen's fade-in.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/BackToMainMenu")]
public class BackToMainMenu : MonoBehaviour
{
	private void Update ()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
			EvClick();
	}
	
    private void EvClick()
    {
		AudioSource coAudio = GetComponentInChildren<AudioSource>();
		if (coAudio)
			coAudio.Play();
        SecurePrefs.SetString("LoadingStageName", "MainMenu3D");
		GUILoadingScreen2.instance.ActivateFadeIn();
    }
}
