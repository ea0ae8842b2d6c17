/*
 * Shows the wave counter: the total number of waves at start and on restart, and the waves still
 * left whenever a wave starts emitting or the loading screen finishes fading out.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/TextWavesNum")]
public class TextWavesNum : MonoBehaviour
{
    public UnityEngine.TextMesh _TextNumWaves;
    
	// Use this for initialization
	void Start ()
    {
        _TextNumWaves.text = WaveManager.instance.NumWaves.ToString();

        // These are static events, so OnDestroy removes the same handlers to stop them from
        // reaching a destroyed component.
        Wave.EventWaveStartedEmiting += EvWaveActivated;
        Level.EventGameRestart       += EvGameRestart;
        GUILoadingScreen2.EvEndFadeOut += EvLoadingScreenFadeOutEnd;
	}

    // A resumed stage has its waves loaded by the time the loading screen is gone.
    void    EvLoadingScreenFadeOutEnd()
    {
        // The wave argument is never read, so null is passed.
        EvWaveActivated(null);
    }

    void    EvWaveActivated(Wave coWave)
    {
        // When no waves are left, the counter shows an exclamation mark instead of a number.
        if (WaveManager.instance.NumWavesLeft > 0)
            _TextNumWaves.text = WaveManager.instance.NumWavesLeft.ToString();
        else
        {
            _TextNumWaves.text = " !";
        }
    }

    void    EvGameRestart()
    {
        _TextNumWaves.text = WaveManager.instance.NumWaves.ToString();
    }
    // Zdjęcie delegatow
    void OnDestroy()
    {
        Wave.EventWaveStartedEmiting -= EvWaveActivated;
        Level.EventGameRestart       -= EvGameRestart;
        GUILoadingScreen2.EvEndFadeOut -= EvLoadingScreenFadeOutEnd;
    }
}
