/*
 * Starts a clip on an AudioSource, and can fade its volume to zero over a given duration, then run
 * a callback.
 */
using UnityEngine;
using System.Collections;

public static class AudioSourceExtensions
{
    /**
     * Directly playes the clip
     */
    public static void playClip(this AudioSource audioSource, AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }

    /**
     * Plays the sound fading it out over duration
     */
    public static IEnumerator fadeOutClip(this AudioSource audioSource, float fDuration, AudioClip clip, System.Action onComplete)
    {
        audioSource.playClip(clip);

        float startVolume = audioSource.volume;

        // Each step lowers the volume by the frame's share of the starting volume, so startVolume
        // 1, fDuration 2 and deltaTime 0.02 remove 0.01 per frame; a starting volume of zero skips
        // the loop and calls onComplete at once.
        while (audioSource.volume > 0)
        {
            audioSource.volume -= Time.deltaTime * startVolume / fDuration;

            yield return null;
        }

        if (onComplete != null)
            onComplete();
    }
}
