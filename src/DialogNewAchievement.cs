/*
 * Shows a banner for each achievement awarded through JDAchievements, one at a time. An award that
 * arrives while the banner is visible, or while others are waiting, is queued. Each fully shown
 * banner hides after _ActiveTime seconds, and its hiding end shows the next queued id in award
 * order, or deactivates the object when none remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogNewAchievement : TDialog 
{
	public AudioSource	_SfxAchUnlocked;
	public GameObject	_Pages;
    public GameObject[] _Achievements;
	public float _ActiveTime = 2.0f;
	
	private float _Timer = 0.0f;	
	
	private List<string> _UnlockedAch = new List<string>();
	
	// Use this for initialization
	public override void Awake () 
	{
		base.Awake();
		JDAchievements.EventAchievementAwarded += EvAchAwarded;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(IsActive)
		{
			_Timer += Time.deltaTime;
			// Time counts only while the banner is fully shown, so the show and hide moves are not
			// included; the reset readies the timer for the next banner.
			if(_Timer >= _ActiveTime)
			{
				_Timer = 0.0f;
				Visible = false;
			}
		}
	}
	
	protected void EvAchAwarded( string strId )
	{
		if(!Visible && _UnlockedAch.Count == 0)
		{
			Visible = true;
			SetAch(strId);
		}
		else {
			_UnlockedAch.Add( strId );
		}
	}
	protected void SetAch( string strId )
	{
		for (int i = 0; i < _Achievements.Length; ++i)
		{
			// Only entries whose name differs are deactivated; the matching one is left as it is.
			if( _Achievements[i].name != strId )
			{
				_Achievements[i].SetActiveRecursively( false );
			}
		}
	}
	
	public override void EvEndShowing()
    {
		base.EvEndShowing();
		_SfxAchUnlocked.Play();
	}
	
	public override void EvEndHiding()
    {
		base.EvEndHiding();
		if(_UnlockedAch.Count > 0)
		{
			Visible = true;
			SetAch( _UnlockedAch[0] );
			_UnlockedAch.RemoveAt(0);
		}
		else 
        {
			gameObject.SetActiveRecursively( false );
		}
	}
	public override void OnDestroy()
    {
		base.OnDestroy();
		// The event is static, so the handler is removed to stop calls into a destroyed dialog.
		JDAchievements.EventAchievementAwarded -= EvAchAwarded;
	}

	[ContextMenu("Init")]
	public void Init()
	{
		_Achievements = new GameObject[_Pages.transform.childCount];
	    for (int i = 0; i < _Achievements.Length; ++i)
	    {
		    _Achievements[i] = _Pages.transform.GetChild(i).gameObject;
	    }
	}
}
