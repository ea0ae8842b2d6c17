/*
 * At the end of its animation, plays the dialog shake two levels up and the fail sound.
 */
using UnityEngine;

public class TextFail : MonoBehaviour
{
	public AudioSource _SfxFail;
	
    void Awake()
    {

    }

    public void EvAnimationEnd()
    {
        transform.parent.parent.animation.Play("DlgEndGameShake");
        _SfxFail.Play();
    }
}
