/*
 * Keeps the screen from dimming and starts in portrait, then follows the device. Update copies a
 * change of Input.deviceOrientation into a screen orientation, and Updateorientation applies it to
 * Screen.orientation. The two stored orientations are the state these steps share.
 */
using UnityEngine;

public class CameraData : MonoBehaviour {
	public Camera	_Camera;
	//-----------------------------------------
    [HideInInspector]
    public DeviceOrientation m_eDeviceCurrOrientation = DeviceOrientation.Portrait;
    public ScreenOrientation m_eScreenCurrOrientation = ScreenOrientation.Portrait;
    public DeviceOrientation m_eWindowsDeviceCurrOrientation = DeviceOrientation.Portrait;
	// Use this for initialization
	void Awake () {
	
	}

	void Start () 
	{
        iPhoneSettings.screenCanDarken = false;

        Screen.orientation = ScreenOrientation.Portrait;
        m_eScreenCurrOrientation = ScreenOrientation.Portrait;
        m_eDeviceCurrOrientation = DeviceOrientation.Portrait;

        Updateorientation();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // A change is taken only while the mouse button or touch is not held, so the screen does
        // not rotate mid-drag; the change is picked up on the first frame after release.
        if (m_eDeviceCurrOrientation != Input.deviceOrientation
            && Input.GetMouseButton(0) == false)
        {
            m_eDeviceCurrOrientation = Input.deviceOrientation;

            // FaceUp, FaceDown and Unknown are still stored as the device orientation, which stops
            // them retriggering, but they leave the screen orientation as it was.
            switch (m_eDeviceCurrOrientation)
            {
                case DeviceOrientation.LandscapeLeft:
                    m_eScreenCurrOrientation = ScreenOrientation.LandscapeLeft;
                    break;
                case DeviceOrientation.LandscapeRight:
                    m_eScreenCurrOrientation = ScreenOrientation.LandscapeRight;
                    break;
                case DeviceOrientation.Portrait:
                    m_eScreenCurrOrientation = ScreenOrientation.Portrait;
                    break;
                case DeviceOrientation.PortraitUpsideDown:
                    m_eScreenCurrOrientation = ScreenOrientation.PortraitUpsideDown;
                    break;
            }
            
            Updateorientation();
        }
	}
    private void    Updateorientation()
    {
        switch (m_eScreenCurrOrientation)
        {
            case ScreenOrientation.LandscapeLeft:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                break;
            case ScreenOrientation.LandscapeRight:
                Screen.orientation = ScreenOrientation.LandscapeRight;
                break;
            case ScreenOrientation.Portrait:
                Screen.orientation = ScreenOrientation.Portrait;
                break;
            case ScreenOrientation.PortraitUpsideDown:
                Screen.orientation = ScreenOrientation.PortraitUpsideDown;
                break;
            // Any other screen orientation, such as an automatic one, falls back to
            // LandscapeRight.
            default:
                Screen.orientation = ScreenOrientation.LandscapeRight;
                break;
        }
    }
}
