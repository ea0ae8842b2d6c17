/*
 * Gives editor code two broadcasts that ask scene MonoBehaviours to apply or store aspect data by
 * sending SetAspectData or SaveAspectData through SendMessage.
 */
using UnityEngine;

/**
 * 
 * \ingroup CommonUnity
 * @{
 */

public class UnitySettings : MonoBehaviour {

	public CameraData 	_Camera;
	
	public void EditorSetAspectData() {
		object[] objScenes = GameObject.FindSceneObjectsOfType(typeof(MonoBehaviour));
	    foreach (MonoBehaviour objScene in objScenes)
	    {
			// DontRequireReceiver lets objects without that method pass silently instead of
			// logging an error.
			objScene.SendMessage("SetAspectData", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void EditorSaveAspectData() {
		object[] objScenes = GameObject.FindSceneObjectsOfType(typeof(MonoBehaviour));
	    foreach (MonoBehaviour objScene in objScenes)
	    {
			objScene.SendMessage("SaveAspectData", SendMessageOptions.DontRequireReceiver);
		}
	}
}
//! @}
