/*
 * Tutorial overlay dialog. SetTutorialVisible deactivates the help images, activates the _Tutorial
 * entries that match the requested id, and switches the level to TUTORIAL with
 * EventTutorialShowed(true). A click on the collider named "Ekran" starts hiding and raises
 * EventBtnOkPressed. When hiding ends, EvEndHiding restores MODE_NORMAL and raises
 * EventTutorialShowed(false). InitHelpImages is an editor context-menu helper that rebuilds
 * _Tutorial from the children of _HelpImages.
 */
using System;
using UnityEngine;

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
		// Hiding starts here, but the level stays in TUTORIAL until EvEndHiding runs at the end of
		// hiding.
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
		// EventDialogEndHidng listeners run before the state switches back to MODE_NORMAL.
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
		
		// The whole _HelpImages tree is deactivated on every call. With bVisible false nothing is
		// reactivated and the level state is left as it is.
		_HelpImages.SetActiveRecursively(false);
		
		for( int i = 0; i < _Tutorial.Length; ++i )
		{
			// Every entry sharing the id is activated, not just the first.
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
		for( int i=0;i<_HelpImages.transform.childCount;++i)
		{
			_Tutorial[i] = new TutorialData();
			_Tutorial[i]._TutorialObject = _HelpImages.transform.GetChild(i).gameObject;
			// Ids follow the child order under _HelpImages: child index i becomes enum value i,
			// so reordering the children changes the mapping.
			_Tutorial[i]._TutorialID = (MenuHelp.EUnlockHelp)i;
		}
	}
}
