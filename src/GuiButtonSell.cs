using UnityEngine;

/// <summary>
/// The sell button of the tower menu: shows what the selected tower sells for and sells it when
/// pressed.
/// </summary>
[AddComponentMenu("Scripts/GUI/GuiButtonSell")]
public class GuiButtonSell : MonoBehaviour
{
	public DialogScaleInOut _ScaleShake;
	public AudioSource _SfxClick;
	public TextMesh _TextSellPrice;

	private Tower m_COTower;

	/*
	 * 	PRIVATE FUNCTIONS
	 */

	//-------------------------------------------------------------------------------------

	private void EvClick()
	{
		if( m_COTower != null && _ScaleShake.IsActive == true )
		{
			_SfxClick.Play();
			// The tower closes the menu through GUIMenuTowerSelect.onSellTower.
			m_COTower.SellTower();
		}
	}

	//-------------------------------------------------------------------------------------

	/// <summary>
	/// The money the tower gives back, as GameStatus.EvSellTower pays it: the sell percent of its
	/// total cost, rounded to tens.
	/// </summary>
	private int GetSellPrice( Tower coTower )
	{
		int nCalculateValue = (int)( coTower.TotalCost * GameStatus.instance.GetPercentSellTower() );
		int nSubValue = nCalculateValue % 10;
		if( nSubValue >= 5 )
		{
			return nCalculateValue + 10 - nSubValue;
		}
		return nCalculateValue - nSubValue;
	}

	/*
	 * 	EVENTS
	 */

	//-------------------------------------------------------------------------------------

	public void onClickTower( Tower tower )
	{
		m_COTower = tower;
		_TextSellPrice.text = GetSellPrice( tower ).ToString();

		_ScaleShake.Visible = true;
	}

	//-------------------------------------------------------------------------------------

	public void onSellTower( Tower tower )
	{
		m_COTower = null;
		_ScaleShake.Visible = false;
	}

	//-------------------------------------------------------------------------------------

	public void onUnselectTower()
	{
		m_COTower = null;
		_ScaleShake.Visible = false;
	}

	//-------------------------------------------------------------------------------------

	public void Restart()
	{
		m_COTower = null;
		_ScaleShake.SetVisible( false );
	}
}
