using UnityEngine;

/// <summary>
/// Sits on the planet's parent, beside the EnterPlanet animation that StageSelector plays there,
/// and hands the clip's events on to the StageSelector.
/// </summary>
[AddComponentMenu("Scripts/Planet/PlanetEnterAnimEvents")]
public class PlanetEnterAnimEvents : MonoBehaviour
{
	void EvAnimationStartGameEnded()			{ StageSelector.instance.EvAnimationStartGameEnded(); }
	void EvAnimStartGameEnableSpaceShip()		{ StageSelector.instance.EvAnimStartGameEnableSpaceShip(); }
	void EvAnimStartGameEnableParachuter()		{ StageSelector.instance.EvAnimStartGameEnableParachuter(); }
	void EvAnimStartGameEnableParachuterLanded()	{ StageSelector.instance.EvAnimStartGameEnableParachuterLanded(); }
}
