using UnityEngine;

/// <summary>
/// Confirmation dialog with YES and NO buttons.
/// Shows either the restart or the quit text and reports the pressed button.
/// </summary>
public class DialogConfirm : TDialog
{
	public TextMesh _TextRestart;
	public TextMesh _TextQuit;

	public delegate void delegateButton(TDialog.EButtonType eButton);
	public static event delegateButton EventButtonPressed;
	
	public delegate void delegateVoid();
	public static event delegateVoid EventEndHiding;

	protected override void ButtonPressed(string strName)
	{
		switch (strName)
		{
			// Listeners are told before hiding starts, and the dialog hides after either answer.
			case "YES":		if (EventButtonPressed != null) EventButtonPressed(TDialog.EButtonType.YES);		Visible = false;	break;
			case "NO":		if (EventButtonPressed != null) EventButtonPressed(TDialog.EButtonType.NO);		Visible = false;	break;
		}
	}
	
	/// <summary>
	/// Only one of the two texts is active, picked by bRestart; a text that is not assigned is
	/// skipped.
	/// </summary>
	public void InitText (bool bRestart)
	{
		if (_TextRestart)
			_TextRestart.gameObject.active = bRestart;
		
		if (_TextQuit)
			_TextQuit.gameObject.active = !bRestart;
	}

	public override void EvEndHiding ()
	{
		// Static listeners are told after the base handling has run.
		base.EvEndHiding();
		
		if (EventEndHiding != null)
			EventEndHiding();
	}
}
