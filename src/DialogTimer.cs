/*
 * Counts down the seconds given to SetTimer and shows them in _TextMesh as "00:SS", rounded up.
 * Counting holds while Level is in PAUSE, and the component disables itself at zero.
 */
using UnityEngine;

public class DialogTimer : TDialog 
{	
	public	TextMesh		_TextMesh;
	
	private	float			m_fTimer;
	public bool	Enable
	{ 
		get{ return enabled; }
		set{ enabled = value; }
	}
	
	public override void Awake()
	{
		base.Awake();
		// It starts disabled, so Enable must be set for Update to count.
		enabled = false;
	}
	
	void Update()
	{
		if(	Level.instance.StageState == Level.EGameState.PAUSE )
			return;
		
		if( m_fTimer > 0.0f )
		{
			m_fTimer -= Time.deltaTime;
			if( m_fTimer < 0.0f )
			{
				m_fTimer = 0.0f;
				enabled = false;
			}
			// Example: 4.2 s left shows "00:05" because of CeilToInt. SetTimer truncates instead,
			// so passing 4.9 first shows "00:04".
			_TextMesh.text = "00:" + Mathf.CeilToInt( m_fTimer ).ToString("D2");
		}
	}
	
	public void SetTimer( float fSeconds )
	{
		_TextMesh.text = "00:" + ((int)fSeconds).ToString("D2");
		m_fTimer = fSeconds;
	}
}
