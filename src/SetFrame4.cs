/*
 * Runs on animation events: each FrameN call moves a texture offset to pick one quarter of the
 * texture, the first three also play the die sound at a random pitch, and Blastoff spawns an
 * effect and plays sounds. It also freezes its Animation states while the game is paused or a
 * tutorial is shown, through static events hooked in Awake and removed in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// This is simple textcoord carousel. It's likely that it won't work well with other usage.
/// </summary>
public class SetFrame4 : MonoBehaviour
{
    public MeshRenderer _Renderer = null;
    /// <summary>
    /// Name of texture channel you want to change.
    /// </summary>
    public string _TextureChannel = "_MainTex";
    public GameObject _SpawnFX = null;

    public AudioSource _SfxBlast = null;
    public AudioSource _SfxDie = null;
    public SoundManager.ESoundID SfxDie;
	public float _MinPitch = 0.5f;
	public float _MaxPitch = 1.0f;

    /// <summary>
    /// Speeds saved at pause time, keyed by animation state name, and read back on resume; entries
    /// are never removed, so a later pause overwrites them.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, float> m_tAnimSpeeds = new System.Collections.Generic.Dictionary<string, float>();

    void Awake()
    {
        GameStatus.EventGamePaused += EvGamePaused;
        DialogTutorial.EventTutorialShowed += EvGamePaused;
    }

    void OnDestroy()
    {
        GameStatus.EventGamePaused -= EvGamePaused;
        DialogTutorial.EventTutorialShowed -= EvGamePaused;
    }

    #region Animation Events
    void Frame0()
    {
        // Renderer.material gives this renderer its own material instance, so other objects
        // sharing the material keep their offset; the four frames step through offsets 0 and 0.5
        // on each axis.
        _Renderer.material.SetTextureOffset(_TextureChannel, new Vector2(0, 0));
        if (_SfxDie)
        {
            _SfxDie.pitch = Random.Range(_MinPitch, _MaxPitch);
            _SfxDie.Play();
        }
        print("Playe Frame 0");
    }

    void Frame1()
    {
        _Renderer.material.SetTextureOffset(_TextureChannel, new Vector2(0.5f, 0));
        if (_SfxDie)
        {
            _SfxDie.pitch = Random.Range(_MinPitch, _MaxPitch);
            _SfxDie.Play();
        }
        print("Playe Frame 1");
    }

    void Frame2()
    {
        _Renderer.material.SetTextureOffset(_TextureChannel, new Vector2(0, 0.5f));
        if (_SfxDie)
        {
            _SfxDie.pitch = Random.Range(_MinPitch, _MaxPitch);
            _SfxDie.Play();
        }
        print("Playe Frame 2");
    }

    void Frame3()
    {
        _Renderer.material.SetTextureOffset(_TextureChannel, new Vector2(0.5f, 0.5f));
        print("Playe Frame 3");
    }

    void Blastoff()
    {
        print("Playe Blastoff ");
        // Instantiate with a single argument places the copy at the prefab's own position and
        // rotation.
        Instantiate(_SpawnFX);
        // The shared SoundManager sound plays as well as the local blast source.
        SoundManager.instance.PlaySound(SfxDie);
        if (_SfxBlast)
            _SfxBlast.Play();
    }
    #endregion

    void EvGamePaused(bool bPaused)
    {
        if (bPaused)
        {
            foreach (AnimationState state in animation)
            {
                // Each state keeps its own speed; a second pause finds the states stopped and keeps
                // the speeds saved by the first.
                if (state.speed != 0.0f)
                    m_tAnimSpeeds[state.name] = state.speed;
                state.speed = 0.0f;
            }
        }
        else
        {
            // Only states with a saved speed are restored; any other state keeps the zero speed
            // the pause gave it.
            foreach (AnimationState state in animation)
            {
                if (m_tAnimSpeeds.ContainsKey(state.name))
                    state.speed = m_tAnimSpeeds[state.name];
            }
        }
    }
}
