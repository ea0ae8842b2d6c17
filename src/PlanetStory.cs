/*
 * Relays the end of its fade-in and fade-out animations to PlanetStoryPlayer unless _SendInfo is
 * off.
 */
using UnityEngine;

public class PlanetStory : MonoBehaviour {

	public bool _SendInfo = true;
	
	public void EvAnimEndFadeIn()
	{
		if(_SendInfo)
		{
			PlanetStoryPlayer.instance.EvAnimEndScaleIn();
		}
	}
	
	public void EvAnimEndFadeOut()
	{
		if(_SendInfo)
		{
			PlanetStoryPlayer.instance.EvAnimEndScaleOut();
		}
	}
}
