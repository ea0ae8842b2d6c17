/*
 * When _uiCameraHolder is assigned, Awake takes its camera and enables it; otherwise _uiCamera
 * stays null.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/SuperGUI")]

public class SuperGUI : MonoBehaviour
{
	private Camera _uiCamera;
	public GameObject _uiCameraHolder;
	
	private float _xOffset;
	private float _yOffset;
	
	private Vector2 _screenResolution;

	public int DrawDepth = 100;

	public const int MAX_UI_LAYERS = 10;

	void Awake()
	{
		if(_uiCameraHolder)
		{
			_uiCamera = _uiCameraHolder.camera;
			_uiCamera.enabled = true;
		}
	}
}
