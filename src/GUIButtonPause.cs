/*
 * Pause button placed at the top-right screen corner in Start. A click in normal game mode while
 * its mesh is shown opens the pause menu, sets LogicManager.speedUp to 1, plays the click sound
 * and raises EventButtonPressed.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/GUIButtonPause")]
public class GUIButtonPause : MonoBehaviour
{
    public delegate void delegateVoid();
    /// <summary>
    /// Static; GUIButtonPlay subscribes to it and restores its cached icon UVs when the game is
    /// paused.
    /// </summary>
    public static event delegateVoid EventButtonPressed;

    private MeshRenderer m_COMeshObj;
    private AudioSource m_COAudio;

    private bool m_bLocked = false;

    public bool Locked
    {
        get
        {
            return m_bLocked;
        }

        set
        {
            m_bLocked = value;
        }
    }

    //-------------------------------------------------------------------------------------

    void Awake()
    {
        m_COMeshObj = GetComponent<MeshRenderer>();
        m_COAudio = GetComponent<AudioSource>();
    }

    //-------------------------------------------------------------------------------------

    void Start()
    {
        Vector3 vPos = transform.position;
        // Subtracting half an icon keeps the whole button inside the corner instead of centring it
        // on the corner point.
        vPos.x = GUICamera.instance.RTWordToScreenPos.x - GUICamera.ICON_HALF_SIZE;
        vPos.y = GUICamera.instance.RTWordToScreenPos.y - GUICamera.ICON_HALF_SIZE;

        transform.position = vPos;
    }

    //-------------------------------------------------------------------------------------

    public void EvClick()
    {
        if( m_bLocked == false && Level.instance.StageState == Level.EGameState.MODE_NORMAL )
        {
            // While HideButton has turned the renderer off, clicks are ignored, so the renderer
            // flag also acts as an enable switch.
            if( m_COMeshObj.enabled == true )
            {
                Level.instance.EnablePauseMenu( true );
                GUICamera.instance.ShowPauseMenu( true );
                LogicManager.speedUp = 1;

                m_COAudio.Play();

                if( EventButtonPressed != null )
                {
                    EventButtonPressed();
                }
            }
        }
    }

    //-------------------------------------------------------------------------------------

    private void HideButton()
    {
        m_COMeshObj.enabled = false;
    }

    //-------------------------------------------------------------------------------------

    private void ShowButton()
    {
        m_COMeshObj.enabled = true;
    }
}
