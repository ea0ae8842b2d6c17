/*
 * Plays the level's opening camera move. Once enabled, Update moves this transform from _MoveFrom
 * to _MoveTo and the main camera's orthographicSize from _StartFov to 3.3 over _ShowTime seconds,
 * each shaped by its curve sampled at the elapsed fraction. Enable acts once per component. It
 * starts the animation with mouse input locked, fires the end events at once when _ShowTime is not
 * positive, or only sets the end pose when bEnable is false. When the animation ends, input is
 * unlocked and the wave, tower pop-up and status event are started.
 */
using UnityEngine;

//Script jest odpowiedzialny za zapoczatkowanie gry
//Najedz takze za wszystkie animacje kamery na poziomie
public class CameraStageEnter : MonoBehaviour 
{
	public AnimationCurve _AnimCurve;
	public AnimationCurve _AnimFov;
	
	public float _ShowTime = 2f;
	public Vector3 _MoveFrom = new Vector3(0f, 10f, -1.228408f);
	public Vector3 _MoveTo = new Vector3(0f, 10f, 1.1f);
	
	public float _StartFov = 1.5f;
	
	
	private float m_fAspect = 1.5f;
	
	private Vector3 m_vMoveDelta;
	private Transform m_COTransform;
	
	private float m_fTimer;
	private float m_fBasicFov;
	private float m_fDeltaFov;
	
	private bool m_bPlayed = false;
	
	//--------------------------------------------
	void Awake()
	{
		m_COTransform = this.transform;
		m_vMoveDelta = _MoveTo - _MoveFrom;
	
		// The forced 3.3 becomes the end size; with the default _StartFov this gives a delta of
		// 1.8.
		Camera.mainCamera.orthographicSize = 3.3f;
		m_fBasicFov = Camera.mainCamera.orthographicSize;
		m_fDeltaFov = m_fBasicFov - _StartFov;
		
		// Stays off until Enable turns it on.
		this.enabled = false;
	}
	
	void Update()
	{
		m_fTimer += Time.deltaTime;
		if(m_fTimer >= _ShowTime)
		{
			// Clamping makes the fraction exactly 1, so the final frame uses the curves' last
			// keys.
			m_fTimer = _ShowTime;
			// The level takes its screen bounds from the end pose, not from the last frame's.
			InitEnd();
			
			GameInput.instance.MouseInputLocked = false;
			GameStatus.instance.EvCameraZoomOutEnd();
			WaveManager.instance.ActivateWave();
			TowerPlaceManager.instance.ActivatePopUp();
			
			if(Screen.width == 1024 && Screen.height == 768)
				Level.instance.SetFilterMode(FilterMode.Point);
			
			this.enabled = false;
		}
		
		// With a linear curve at the halfway point, z = -1.228 + 2.328 × 0.5 ≈ -0.064.
		m_COTransform.position = _MoveFrom + m_vMoveDelta * _AnimCurve.Evaluate(m_fTimer / _ShowTime);
		Camera.mainCamera.orthographicSize = _StartFov + m_fDeltaFov * _AnimFov.Evaluate(m_fTimer / _ShowTime);
	}
	
	//START ---------------------------------------
	public void Enable(bool bEnable)
	{
		print("Enabled Camera Stage Enter");	
		
		// m_bPlayed makes every later call do nothing.
		if( !m_bPlayed ) {
			this.enabled = bEnable;
		
			if(bEnable) {
				//Show animacja
				if(_ShowTime > 0) {
					m_COTransform.position = _MoveFrom;
					Camera.mainCamera.orthographicSize = _StartFov;
					
					GameInput.instance.MouseInputLocked = true;
				}
				else {
					GameInput.instance.MouseInputLocked = false;
					GameStatus.instance.EvCameraZoomOutEnd();
					WaveManager.instance.ActivateWave();
					TowerPlaceManager.instance.ActivatePopUp();
					
					this.enabled = false;
				}
			}
			else{
				//Natychmiastowe ustawienie, w gotowa pozycje
				m_COTransform.position = _MoveTo;
				Camera.mainCamera.orthographicSize = m_fBasicFov;
			}
			
			m_bPlayed = true;
		}
	}
	
	public void InitEnd()
	{
		m_COTransform.position = _MoveTo;
		Camera.mainCamera.orthographicSize = m_fBasicFov;
	}
	
	public void InitBegining()
	{
		m_COTransform.position = _MoveFrom;
		Camera.mainCamera.orthographicSize = _StartFov;
	}
}
