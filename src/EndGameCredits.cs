/*
 * Rolls the credits by advancing the KineticScroll's CurrentScroll by AutoScrollSpeed per second
 * while the left mouse button is up, wrapping to zero at MaxScroll. Start fades out the loading
 * screen and turns scrolling on.
 */
using UnityEngine;
using System.Collections;


[RequireComponent (typeof (KineticScroll))]
[AddComponentMenu ("Scripts/GUI/End Game Credits")]
public class EndGameCredits : MonoBehaviour 
{
	private bool 	m_bDragObj;
	private bool 	m_bActive;
	
	private KineticScroll	m_COKineticScroll;
	
	public float	AutoScrollSpeed = 0.05f;
	
	void Awake()
	{
		m_COKineticScroll = gameObject.GetComponentInChildren<KineticScroll>();
	}
	
	void Start()
	{
		// The credits arrive behind the loading screen; they roll as it fades out.
		GUILoadingScreen2.instance.ActivateFadeOut();
		OnActivate();
	}
	
	void Update()
	{
		// m_bDragObj is set by a press that hits this collider and cleared on release.
		if( m_bDragObj && Input.GetMouseButtonUp(0 ) )
		{
			m_bDragObj = false;
		}
		
		RaycastHit	tHitRecord;
		if( m_bActive && Input.GetMouseButtonDown(0) && collider.Raycast( Camera.main.ScreenPointToRay(Input.mousePosition), out tHitRecord, Mathf.Infinity ) )
		{
			m_bDragObj = true;
		}
		
		// Auto-scroll pauses while the button is held. With AutoScrollSpeed 0.05, one second adds
		// 0.05 to CurrentScroll.
		if( m_bActive && ! Input.GetMouseButton(0) )
		{
			m_COKineticScroll.CurrentScroll += AutoScrollSpeed * Time.deltaTime;
			// Reaching MaxScroll restarts the roll from the top.
			if( m_COKineticScroll.CurrentScroll >= m_COKineticScroll.MaxScroll )
			{
				m_COKineticScroll.CurrentScroll = 0;
			}
		}
		
	}
	
	void Restart()
	{
		m_COKineticScroll.CurrentScroll = 0;
	}
	
	void OnActivate()
	{
		m_bActive = true;
		Restart();
	}
	
    IEnumerator WaitSecs(float secs) 
	{
        yield return new WaitForSeconds(secs);
    }	
}
