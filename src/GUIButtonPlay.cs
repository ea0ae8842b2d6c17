/*
 * Play button at the top-left corner that starts wave emission early and switches between two icon
 * UV sets. It starts locked. It unlocks when wave 0 is activated or when a wave other than the
 * last one ends emitting. It locks again when a wave starts emitting or after a click. In a bonus
 * stage, which is read when the camera zoom-out ends, these wave events leave the lock alone.
 * Start disables the script, so LateUpdate runs only after other code re-enables it, and then only
 * once.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/GUIButtonPlay")]
public class GUIButtonPlay : MonoBehaviour
{
    public Vector2 _UvStartNormalSpeed;
    public Vector2 _UvEndNormalSpeed;
    public MeshRenderer _Renderer;

    /// <summary>
    /// Assigned in Awake; the last instance to wake is the one stored.
    /// </summary>
    static public GUIButtonPlay instance;

    private AudioSource m_COAudio;
    /// <summary>
    /// UVs held by the FastGUITextureC at Awake. LateUpdate and SetNormalSpeed restore them.
    /// </summary>
    private Vector2 m_vUvStartSpeedUp;
    private Vector2 m_vUvEndSpeedUp;
    private FastGUITextureC m_COFastGUI;

    private bool m_bLocked = false;
    private bool m_bBonusStage = false;

    /*
     *  PUBLIC FUNCTIONS
     */

    //-------------------------------------------------------------------------------------

    public bool Locked
    {
        get
        {
            return m_bLocked;
        }

        set
        {
            m_bLocked = value;
            // The renderer follows the lock, so a locked button is never drawn.
            _Renderer.enabled = !value;
        }
    }

    //-------------------------------------------------------------------------------------

    public bool BonusStage
    {
        get
        {
            return m_bBonusStage;
        }

        set
        {
            m_bBonusStage = value;
        }
    }

    /*
     *	FUNCTIONS
     */
    //-------------------------------------------------------------------------------------
    void Awake()
    {
        m_COAudio = GetComponent<AudioSource>();

        m_COFastGUI = GetComponent<FastGUITextureC>();
        m_vUvStartSpeedUp = m_COFastGUI.UvStart;
        m_vUvEndSpeedUp = m_COFastGUI.UvEnd;

        Wave.EventWaveStartedEmiting += new Wave.delegateEvWave( EvWaveStartedEmitting );
        Wave.EventWaveEndedEmiting += new Wave.delegateEvWave( EvWaveEndedEmitting );
        GameStatus.EventWaveActivated += new GameStatus.delegateEvWave( EvWaveActivated );
        GameStatus.EventCameraZoomOutEnded += new GameStatus.delegateEvVoid( EvCameraZoomEnded );
        GUIButtonPause.EventButtonPressed += new GUIButtonPause.delegateVoid( EvButtonPausePressed );

        // The button stays locked until a wave event unlocks it.
        Locked = true;
        instance = this;
    }

    //-------------------------------------------------------------------------------------
    void Start()
    {
        Vector3 vPos = transform.position;
        vPos.x = GUICamera.instance.LBWordToScreenPos.x + GUICamera.ICON_HALF_SIZE;
        vPos.y = GUICamera.instance.RTWordToScreenPos.y - GUICamera.ICON_HALF_SIZE;

        transform.position = vPos;

        // Stops LateUpdate from running every frame; it runs again only after some other code sets
        // enabled back to true.
        enabled = false;
    }

    //-------------------------------------------------------------------------------------

    private void EvClick()
    {
        if( m_bLocked == false && Level.instance.StageState == Level.EGameState.MODE_NORMAL )
        {
            WaveManager.instance.StartEmittingNow();

            // Locking at once makes further clicks no-ops until a wave event unlocks the button.
            Locked = true;

            m_COAudio.Play();
        }
    }

    //-------------------------------------------------------------------------------------

    private void LateUpdate()
    {
        if( Level.instance.StageState == Level.EGameState.MODE_NORMAL )
        {
            // When ButtonPlayPressed is true the _Uv*NormalSpeed rectangle is used, otherwise the
            // UVs cached in Awake.
            if( GameStatus.instance.ButtonPlayPressed() )
            {
                m_COFastGUI.UvStart = _UvStartNormalSpeed;
                m_COFastGUI.UvEnd = _UvEndNormalSpeed;
                m_COFastGUI.UpdateUVs();
            }
            else
            {
                m_COFastGUI.UvStart = m_vUvStartSpeedUp;
                m_COFastGUI.UvEnd = m_vUvEndSpeedUp;
                m_COFastGUI.UpdateUVs();
            }
        }

        // One-shot behaviour: each re-enable gives exactly one UV refresh.
        enabled = false;
    }

    //-------------------------------------------------------------------------------------

    public void SetNormalSpeed()
    {
        m_COFastGUI.UvStart = m_vUvStartSpeedUp;
        m_COFastGUI.UvEnd = m_vUvEndSpeedUp;
        m_COFastGUI.UpdateUVs();
    }

    /*
     *	EVENTS
     */

    //-------------------------------------------------------------------------------------

    public void EvWaveStartedEmitting( Wave coWave )
    {
        if( m_bBonusStage == false )
        {
            Locked = true;
        }
    }

    //-------------------------------------------------------------------------------------

    public void EvWaveEndedEmitting( Wave coWave )
    {
        if( m_bBonusStage == false &&
            coWave.WaveID < WaveManager.instance.NumWaves - 1 )
        {
            Locked = false;
        }
    }

    //-------------------------------------------------------------------------------------

    public void EvWaveActivated( Wave coWave )
    {
        if( coWave.WaveID == 0 && m_bBonusStage == false )
        {
            Locked = false;
        }
    }

    //-------------------------------------------------------------------------------------

    private void EvCameraZoomEnded()
    {
        // Refreshed on every zoom-out end, so later wave events use the current level's bonus
        // state.
        m_bBonusStage = Level.instance.IsBonusStage;
    }

    //-------------------------------------------------------------------------------------

    private void EvButtonPausePressed()
    {
        SetNormalSpeed();
    }

    void OnDestroy()
    {
        // The events are static and would otherwise keep calling handlers on a destroyed button.
        Wave.EventWaveStartedEmiting -= new Wave.delegateEvWave( EvWaveStartedEmitting );
        Wave.EventWaveEndedEmiting -= new Wave.delegateEvWave( EvWaveEndedEmitting );
        GameStatus.EventWaveActivated -= new GameStatus.delegateEvWave( EvWaveActivated );
        GameStatus.EventCameraZoomOutEnded -= new GameStatus.delegateEvVoid( EvCameraZoomEnded );
        GUIButtonPause.EventButtonPressed -= new GUIButtonPause.delegateVoid( EvButtonPausePressed );
    }
}
