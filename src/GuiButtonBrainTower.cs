using UnityEngine;

/// <summary>
/// A research button of the brain menu: one tower to invent. Pressed, it starts the research in
/// TowerBrain and stays aside with the thinking icon until the tower is invented, then goes.
/// </summary>
[AddComponentMenu("Scripts/GUI/GuiButtonBrainTower")]
public class GuiButtonBrainTower : MonoBehaviour
{
	// The tower prefab this button invents, the same object as its GUITowerButton's AvailableTower.
	public GameObject _AvailableTower;
	public DialogScaleInOut _ScaleShake;
	public AudioSource _SfxClick;

	private bool m_bWasPressed = false;

	/*
	 * 	PUBLIC FUNCTIONS
	 */

	//-------------------------------------------------------------------------------------

	public GameObject AvailableTower
	{
		get
		{
			return _AvailableTower;
		}
	}

	//-------------------------------------------------------------------------------------

	/// <summary>
	/// True once its research has started; the button is then out of the menu's ring.
	/// </summary>
	public bool WasPressed
	{
		get
		{
			return m_bWasPressed;
		}
	}

	//-------------------------------------------------------------------------------------

	public void InitButton()
	{
		m_bWasPressed = false;
		_ScaleShake.SetVisible( false );
	}

	/*
	 * 	PRIVATE FUNCTIONS
	 */

	//-------------------------------------------------------------------------------------

	private void EvClick()
	{
		if( m_bWasPressed == false &&
			_ScaleShake.IsActive == true &&
			Level.instance.StageState == Level.EGameState.MODE_NORMAL &&
			TowerBrain.instance.IsResearching == false )
		{
			_SfxClick.Play();
			TowerBrain.instance.StartResearch( this );
		}
	}

	/*
	 * 	EVENTS
	 */

	//-------------------------------------------------------------------------------------

	public void onClickTower()
	{
		_ScaleShake.Visible = true;
	}

	//-------------------------------------------------------------------------------------

	public void onUnselectTower()
	{
		// The button under research stays on screen with the thinking icon.
		if( m_bWasPressed == false )
		{
			_ScaleShake.Visible = false;
		}
	}

	//-------------------------------------------------------------------------------------

	public void EvResearchStarted()
	{
		m_bWasPressed = true;
	}

	//-------------------------------------------------------------------------------------

	public void EvResearchCompleted()
	{
		// The thinking icon goes back to the menu before the button hides.
		GUIMenuTowerBrain.instance.UnparentThinkingIcon();
		GUIMenuTowerBrain.instance._ThinkingIcon.active = false;

		_ScaleShake.Visible = false;
	}

	//-------------------------------------------------------------------------------------

	/// <summary>
	/// A loaded game where this tower was already invented: the button stays hidden.
	/// </summary>
	public void EvResearchLoaded()
	{
		m_bWasPressed = true;
		_ScaleShake.SetVisible( false );
	}

	//-------------------------------------------------------------------------------------

	public void Restart()
	{
		m_bWasPressed = false;
		_ScaleShake.SetVisible( false );
	}
}
