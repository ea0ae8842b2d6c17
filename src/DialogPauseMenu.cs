/*
 * Pause dialog that turns clicks on its buttons into sounds and static events.
 * TDialog.EvMouseClick hit-tests _Buttons and passes the hit collider's name to ButtonPressed,
 * which picks a handler by that name. Quit and restart first subscribe to
 * DialogConfirm.EventButtonPressed and ask GUICamera to show the confirm dialog. Their answer
 * handlers then unsubscribe, so each press is paired with one subscription. The music toggle keeps
 * the "MusicEnabled" pref and the visibility of _BtnMusicRenderer in step.
 */
using System;
using UnityEngine;

public class DialogPauseMenu : TDialog
{
	public delegate void delegateButtonPressed();
	public static event delegateButtonPressed EventBtnResumePressed;
	public static event delegateButtonPressed EventBtnQuitPressed;
	public static event delegateButtonPressed EventBtnRestartPressed;
	public static event delegateButtonPressed EventBtnMusicPressed;
	
	public AudioSource	_SfxBtnResumePressed;
	public AudioSource	_SfxBtnQuitPressed;
	public AudioSource	_SfxBtnRestartPressed;
	public AudioSource	_SfxBtnMusicPressed;
	
	public MeshRenderer	_BtnMusicRenderer;
	
	public override void Awake()
	{
		base.Awake();
		// A missing pref counts as 1. The renderer is shown only when the pref is not 1, matching
		// what EvButtonMusic sets on each toggle.
		int iMusicOn = PlayerPrefs.GetInt("MusicEnabled",1);
		if( iMusicOn == 1 )
			_BtnMusicRenderer.enabled = false;
		else
			_BtnMusicRenderer.enabled = true;
		
		// The last collider in _Buttons is left out of the hit list and its object is destroyed,
		// so n buttons become the first n-1. This needs at least one entry in _Buttons.
		Collider[] tColliders = new Collider[_Buttons.Length-1];
		for(int i=0;i<tColliders.Length;++i)
		{
			tColliders[i] = _Buttons[i];
		}
		Destroy(_Buttons[_Buttons.Length-1].gameObject);
		_Buttons = tColliders;
	}

	protected override void ButtonPressed(string strName)
	{
		print("Mouse button pressed on " + strName + " Parent -> " + transform.parent.name);
		// Collider names must match these strings exactly, and unmatched names do nothing.
		switch( strName )
		{
			case "ButtonMusic": EvButtonMusic(); break;
			case "ButtonQuit": EvButtonQuit(); break;
			case "ButtonReset": EvButtonRestart(); break;
			case "ButtonResume": EvButtonResume(); break;
			case "ButtonFullScrMac": EvButtonFullScreen(); break;
			default: break;
		}
	}
	
	public void EvButtonResume()
	{
		if( _SfxBtnResumePressed )
		{
			_SfxBtnResumePressed.Play();
		}
		if( EventBtnResumePressed != null )
		{
			EventBtnResumePressed();
		}
	}
	
	public void EvButtonFullScreen()
	{
		Screen.fullScreen = ! Screen.fullScreen;
	} 
	
	
	void     EvButtonQuit()
	{
		if( _SfxBtnQuitPressed )
		{
			_SfxBtnQuitPressed.Play();
		}
		// The handler stays subscribed until the confirm dialog answers, and EvBtnQuitConfirmed
		// removes it. Removing with a fresh delegate works because C# delegates compare equal by
		// target and method.
		DialogConfirm.EventButtonPressed += new DialogConfirm.delegateButton(EvBtnQuitConfirmed);
		GUICamera.instance.ShowDialogConfirm(true,false);
	}
	
	void EvBtnQuitConfirmed( EButtonType eButtonType )
	{
		if( _SfxBtnQuitPressed )
		{
			_SfxBtnQuitPressed.Play();
		}
		// The sound above plays for either answer, but only YES raises EventBtnQuitPressed.
		if( eButtonType == EButtonType.YES )
		{
			if( EventBtnQuitPressed != null )
			{
				EventBtnQuitPressed();
			}
			// On a bonus stage the level status is updated after the quit listeners have run.
			if( Level.instance.IsBonusStage )
				Level.instance.UpdateStageStatus();
		}
		DialogConfirm.EventButtonPressed -= new DialogConfirm.delegateButton(EvBtnQuitConfirmed);
	}
	
	
	void     EvButtonRestart()
	{
		if( _SfxBtnRestartPressed )
		{
			_SfxBtnRestartPressed.Play();
		}
		DialogConfirm.EventButtonPressed += new DialogConfirm.delegateButton(EvBtnRestartConfirmed);
		GUICamera.instance.ShowDialogConfirm(true,true);
	}
	
	void EvBtnRestartConfirmed( EButtonType eButtonType )
	{
		if( _SfxBtnRestartPressed )
		{
			_SfxBtnRestartPressed.Play();
		}
		if( eButtonType == EButtonType.YES )
		{
			if( EventBtnRestartPressed != null )
			{
				EventBtnRestartPressed();
			}
			// Listeners handle the restart first, and Console is hidden afterwards.
			Console.Visible = false; 
		}
		DialogConfirm.EventButtonPressed -= new DialogConfirm.delegateButton(EvBtnRestartConfirmed);
	}
	
	
	
	void     EvButtonMusic()
	{
		if( _SfxBtnMusicPressed )
		{
			_SfxBtnMusicPressed.Play();
		}
		if( EventBtnMusicPressed != null )
		{
			EventBtnMusicPressed();
		}		
		// While MusicManager reports a boss on stage, the sound and EventBtnMusicPressed still
		// fire, but the pref, the renderer and the music stay as they are.
		if( ! MusicManager.instance.BossOnStage )
		{
		int iMusicOn = PlayerPrefs.GetInt("MusicEnabled",1);
		// If the pref is 1, the renderer is shown, the pref becomes 0 and the music fades to
		// _Ambient. If the pref is 0, the renderer is hidden, the pref becomes 1 and the music
		// fades to COInitClip.
		if( iMusicOn == 1 )
		{
			_BtnMusicRenderer.enabled = true;
			PlayerPrefs.SetInt("MusicEnabled",0);
			MusicManager.instance.FadeOutFadeIn(MusicManager.instance._Ambient);
		}
		else
		{
			_BtnMusicRenderer.enabled = false;
			PlayerPrefs.SetInt("MusicEnabled",1);
			MusicManager.instance.FadeOutFadeIn(MusicManager.instance.COInitClip);
		}
		}
		
	}
	public override void EvEndShowing()
	{
		base.EvEndShowing();
	}
}
