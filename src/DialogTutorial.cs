using System;
using UnityEngine;

/// <summary>
/// Tutorial overlay: switches the stage into TUTORIAL state and shows the help image matching an
/// unlock id; a click on "Ekran" closes it.
/// </summary>
public class DialogTutorial : TDialog 
{
	public delegate void delegateButtonPressed();
	public static event delegateButtonPressed EventBtnOkPressed;
	public static event delegateButtonPressed EventDialogEndHidng;
	
	[System.Serializable]
	public class TutorialData
	{
		public GameObject	_TutorialObject;
		public MenuHelp.EUnlockHelp	_TutorialID;
	}
	public GameObject	_Ekran;
	public GameObject	_HelpImages;
	public TutorialData[]	_Tutorial;
	
	public delegate void delegateBool( bool bEnabled );
	public static event delegateBool EventTutorialShowed;
	
	protected override void ButtonPressed(string strName)
	{
		print("Mouse button pressed on " + strName + " Parent -> " + transform.parent.name);
		switch( strName )
		{
			case "Ekran": EvBtnOkPressed(); break;
			default: break;
		}
	}
	
	protected void EvBtnOkPressed()
	{
		Visible = false;
		if( EventBtnOkPressed != null )
		{
			EventBtnOkPressed();
		}
	}
	
	public override void EvEndHiding()
	{
		base.EvEndHiding();
		if( EventDialogEndHidng != null )
		{
			EventDialogEndHidng();
		}
		// The stage returns to normal play only once hiding has finished, not when OK is pressed.
		Level.instance.StageState = Level.EGameState.MODE_NORMAL;
		if( EventTutorialShowed != null )
		{
			EventTutorialShowed(false);
		}
	}
	
	public void SetTutorialVisible( MenuHelp.EUnlockHelp eEventId, bool bVisible )
	{
		if( bVisible )
		{
			Level.instance.StageState = Level.EGameState.TUTORIAL;
			if( EventTutorialShowed != null )
			{
				EventTutorialShowed(true);
			}	
		}
		
		// All help images are hidden first, so at most the entries matching the id show
		// afterwards.
		_HelpImages.SetActiveRecursively(false);
		
		for( int i = 0; i < _Tutorial.Length; ++i )
		{
			// With bVisible false nothing is re-enabled, so this call only hides the images.
			if( _Tutorial[i]._TutorialID == eEventId && bVisible )
			{
				_Tutorial[i]._TutorialObject.SetActiveRecursively(bVisible);					
			}
		}
		
		
	}
	
	[ContextMenu ("Init Help Images")]	
	public void InitHelpImages()
	{
		_Tutorial = new TutorialData[_HelpImages.transform.childCount];
		for( int c_b=0;c_b<_HelpImages.transform.childCount;++c_b)
		{
			_Tutorial[c_b] = new TutorialData();
			_Tutorial[c_b]._TutorialObject = _HelpImages.transform.GetChild(c_b).gameObject;
			// Ids follow the child order under _HelpImages: child index c_b becomes enum value
			// c_b, so reordering the children changes the mapping.
			_Tutorial[c_b]._TutorialID = (MenuHelp.EUnlockHelp)c_b;
		}
	}
}
