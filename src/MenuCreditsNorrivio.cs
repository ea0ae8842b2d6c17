/*
 * Runs the credits screen. It stays disabled until MainMenuCameraScript raises
 * EventBtnCreditsPressed, then resets the scroll, shows the back arrow and starts the particle and
 * texture effects. While it is active and the camera is near the credits end, it auto-scrolls the
 * KineticScroll. Escape or the back button calls the camera's HelpDialog_GoBack and stops the
 * effects.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/MenuCredits Norrivio")]
[RequireComponent(typeof(KineticScroll))]
public class MenuCreditsNorrivio : MonoBehaviour {
	
	public ArrowFlasher _ArrowBack;
	public KineticScroll _KineticScroll;
	
	
	public float AutoScrollSpeed = 0.05f;
	
	public GameObject _ButtonGoBack;
	
	public MainMenuCameraScript _CameraScrypt;
	
	public ParticleEmitter _Emitter;
	public UVMoverC _MoveTexture;
	
	private bool m_bDragObj = false;
	
	private bool m_bActive = false;
	
	// Use this for initialization
	void Start () {
		// Update stays off until the credits event enables it.
		enabled = false;
		
		_Emitter.emit = false;
		_MoveTexture.enabled = false;
		
		MainMenuCameraScript.EventBtnCreditsPressed += new MainMenuCameraScript.delegateVoid(EvButtonCreditsPressed);
	}
	
	void OnDestroy()
	{
		MainMenuCameraScript.EventBtnCreditsPressed -= new MainMenuCameraScript.delegateVoid(EvButtonCreditsPressed);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(m_bDragObj && Input.GetMouseButtonUp(0))
		{
			m_bDragObj = false;
		}
		
		if(m_bActive && Input.GetKeyUp(KeyCode.Escape))
		{
			EvBtnBackPressed();
		}
		
		// Clicks count once the camera's Position reaches 0.9; a hit on this object's own collider
		// marks a drag.
		if(m_bActive && Input.GetMouseButtonDown(0) && _CameraScrypt.Position >= 0.9f)
		{
			RaycastHit hit;	
			
			if(_ButtonGoBack.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),
				out hit, Mathf.Infinity))
			{
				AudioSource audioSourc = _ButtonGoBack.GetComponentInChildren<AudioSource>();
				if (audioSourc){
					audioSourc.Play();
				}
				
				EvBtnBackPressed();
			}
			else if(collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), 
				out hit, Mathf.Infinity))
			{
				m_bDragObj = true;
			}
		}
		
		// Auto-scroll runs only with the mouse up and Position at 0.96 or more, at AutoScrollSpeed
		// per second. Reaching MaxScroll reports watched credits and wraps the scroll to 0.
		if(m_bActive && !Input.GetMouseButton(0) && _CameraScrypt.Position >= 0.96f)
		{
			_KineticScroll.CurrentScroll+=AutoScrollSpeed*Time.deltaTime;
			if(_KineticScroll.CurrentScroll>=_KineticScroll.MaxScroll)
			{
				JDAchievements.instance.EvWatchedCredits();
				_KineticScroll.CurrentScroll=0f;
			}
		}
	}
	
	private void Restart()
	{
		_KineticScroll.CurrentScroll=0f;
	}
	
	#region Events
	private void EvBtnBackPressed()
	{
		_CameraScrypt.HelpDialog_GoBack();
		m_bActive = false;
		_ArrowBack.Disable();
		
		_Emitter.emit = false;
		_MoveTexture.enabled = false;
	}
	
	private void EvButtonCreditsPressed()
	{
		enabled = true;
		m_bActive = true;
		Restart();
		_ArrowBack.Enable();
		
		_Emitter.emit = true;
		_MoveTexture.enabled = true;
	}
	#endregion
}
