/*
 * Turns mouse input into camera panning, tower and pickup clicks, and smooth zoom on the main
 * orthographic camera. LateUpdate reads the mouse each frame: a press raycasts through
 * CheckRayHit, a held drag moves the target position m_vDestPos through DragCamera, and a held
 * tower press calls Tower.OnClick after 0.1 s. Update then eases the real camera position and
 * orthographicSize toward their targets, and CheckCameraPosRestrictions pushes the view back
 * inside the level's screen bounds whenever either one moved. Start reads Level.instance, so the
 * level must exist by then.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Inne/CameraInput")]
public class CameraInput : MonoBehaviour
{	
	/// <summary>
	/// Set in Awake; a later instance replaces an earlier one after logging.
	/// </summary>
	public static CameraInput instance;
	
	/// <summary>
	/// Time of the last counted press; CheckDoubleClick treats a second press within 0.3 s as a
	/// double click.
	/// </summary>
	private float m_fLastTimePressed = 0f, m_fTimeToDoubleClick = 0.3f;
	/// <summary>
	/// Starting orthographicSize, which is the widest view; CameraMaxZoom is the smaller, closer
	/// size.
	/// </summary>
	private float m_fCameraMinZoom; 								//Zoom kamery, wyrazony funkcja OrthographicSize
	public float CameraMaxZoom = 2.5f;
	private float m_fMaxDeltaZoom;
	private float m_fCurrCameraZoom;
	/// <summary>
	/// Target size that Update eases m_fCurrCameraZoom toward.
	/// </summary>
	private float m_fDestCameraZoom;
	
	public Vector2 TowerMenuSize;
	public float DragSensiblity = 0.8f;
	
	private Vector3 m_vLastMouseScreenPos;
	
	/// <summary>
	/// Tower hit by the latest press, or null.
	/// </summary>
	private GameObject m_GOLastTowerPressed = null;
	private bool m_bDragingEnabled = false;
	
	private Vector3 m_vLeftTopBoundingBox;
	private Vector3 m_vRightBottomBoundingBox;
	
	private bool m_bCameraFar = true;
	
	/// <summary>
	/// Target camera position that Update eases toward.
	/// </summary>
	private Vector3 m_vDestPos;
	public float ZoomTime = 0.1f;
	
	private float m_fTimerTowerPressed = 0f;
	
	private Vector3 m_vTmpVec = default(Vector3);
	
	void Awake ()
	{
		if (instance != null) { 
			Debug.Log ("Error:  Already an instance of a manager.  Should only be one", this);
		} 
		
	    instance = this;
		
		print("CameraInput = "+this.name);
	}
	
	//Inicjalizacja
	void Start()
	{
		m_fCameraMinZoom = Camera.main.orthographicSize;
		m_fCurrCameraZoom = m_fCameraMinZoom;
		m_fDestCameraZoom = m_fCurrCameraZoom;
		
		// Starting one window in the past keeps an early first press from counting as a double
		// click, since Time.time + 0.3 is never below 0.3.
		m_fLastTimePressed = -m_fTimeToDoubleClick;
		
		// For example, a starting size of 3.3 gives 0.8.
		m_fMaxDeltaZoom = m_fCameraMinZoom - CameraMaxZoom;
		
		if(m_fMaxDeltaZoom <= 0)
			Debug.LogError("Kamera ma zerowy zoom");
		
		m_vLeftTopBoundingBox = Level.instance.LeftTopScreenBound;
		m_vRightBottomBoundingBox = Level.instance.RightBottomScreenBound;
		
		m_vDestPos = Camera.main.transform.position;
	}
	
	void Update()
	{
		if( (LogicManager.speedUp == 0) || (Level.instance.StageState == Level.EGameState.END_GAME) ) {
			//Wyzerujmy
			m_fLastTimePressed = -m_fTimeToDoubleClick;
		}
		
		bool bIsChanged = false;
		
		// Each frame moves a tenth of the remaining gap, e.g. 3.3 toward 2.5 gives 3.22, and stops
		// once within 0.01.
		if(Mathf.Abs(m_fCurrCameraZoom - m_fDestCameraZoom) > 0.01f) {
			m_fCurrCameraZoom = Mathf.Lerp(m_fCurrCameraZoom, m_fDestCameraZoom, 0.1f);
			Camera.main.orthographicSize = m_fCurrCameraZoom;
			bIsChanged = true;
		}
		
		
		m_vTmpVec = Camera.main.transform.position;
		if(Mathf.Abs(m_vDestPos.x - m_vTmpVec.x) > 0.01f || Mathf.Abs(m_vDestPos.z - m_vTmpVec.z) > 0.01f) {
			m_vTmpVec.x = Mathf.Lerp(m_vTmpVec.x, m_vDestPos.x, 0.15f);
			m_vTmpVec.z = Mathf.Lerp(m_vTmpVec.z, m_vDestPos.z, 0.15f);
			Camera.main.transform.position = m_vTmpVec;
			bIsChanged = true;
		}
		
		//Sprawdzanie czy przesunelismy nie za daleko (poza zakres)
		if(bIsChanged){
			CheckCameraPosRestrictions();
		}
	}
	
	//Obsluga myszy
	void LateUpdate()
	{
		if(GameInput.instance.MouseInputLocked)
			return;
		
		// While paused or outside normal play, drag and tower-hold state are cleared, and
		// IsGuiButtonPressed is still called on a press without using its result.
		if((LogicManager.speedUp == 0) || (Level.instance.StageState != Level.EGameState.MODE_NORMAL)) {
			m_fTimerTowerPressed = 0f;
			m_bDragingEnabled = false;
			
			if(Input.GetMouseButtonDown(0))
				GUICamera.instance.IsGuiButtonPressed();
			return;
		}
				
		if(Input.GetMouseButtonUp(0)) {
			m_bDragingEnabled = false;
			m_fTimerTowerPressed = 0f;
		}
		
		if(Input.GetMouseButtonDown(0) && !GUICamera.instance.IsGuiButtonPressed())
		{
			//Sprwdzanie czy nie kliknelismy na tower lub tryb budowania dzialka
			m_bDragingEnabled = CheckRayHit(Input.mousePosition);
		}
		else if(Input.GetMouseButton(0) && m_bDragingEnabled)
		{
			// The target is clamped by moving the camera there for a moment, running the bounds
			// check, keeping the clamped result and putting the camera back, so the view does not
			// jump.
			if(!m_GOLastTowerPressed && !Level.instance.IsDragingTower()) {
				//Przesuwanie kamery
				DragCamera();
				
				m_vTmpVec = Camera.main.transform.position; //Zapamietanie aktualnej pozycji
				Camera.main.transform.position = m_vDestPos;
				CheckCameraPosRestrictions();
				m_vDestPos = Camera.main.transform.position;			//Pamientanie docelowej pozycji
				Camera.main.transform.position = m_vTmpVec; 				//Przywrocenie aktualnej pozycji
			
			}
			else if(m_GOLastTowerPressed && m_fTimerTowerPressed < 0.1f) {
				m_fTimerTowerPressed += Time.deltaTime;
				
				if(m_fTimerTowerPressed >= 0.1f)
					m_GOLastTowerPressed.GetComponent<Tower>().OnClick();
			}
		}
		
		// Stored every frame, so DragCamera measures movement since the previous frame.
		m_vLastMouseScreenPos = Input.mousePosition;
	}
	
	//Metoda odpowiedzialna za zoomowanie za pomoca 2 palcow
	private void Update2FingerZoom(float delta)
	{	
		m_fDestCameraZoom += delta;
		// The clamp keeps the target between CameraMaxZoom and the starting size; onDoubleClick
		// reads m_bCameraFar to pick its next target.
		m_fDestCameraZoom = Mathf.Clamp(m_fDestCameraZoom, CameraMaxZoom, m_fCameraMinZoom);
		
		if(delta > 0)
			m_bCameraFar = false;
		else if(delta < 0)
			m_bCameraFar = true;
	}
	
	//Metoda sprawdza, czy nie przekroczylismy przypadkiem zakresu granic rozgrywki, jesli tak -> to przesuwa kamere
	private void CheckCameraPosRestrictions()
	{
		// Viewport (0,0) and (1,1) are opposite screen corners; RightBottomBoundingBox acts as the
		// lower x/z limit for the first and LeftTopBoundingBox as the upper limit for the second.
		Vector3 vLeftTop = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, camera.farClipPlane));
		Vector3 vRightBottom = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, camera.farClipPlane));
		
		vLeftTop.y = 0;
		vRightBottom.y = 0;
		
		Vector3 vDragOffset = new Vector3();
		
		//------ LEWA GORA ROGU EKRANU -----------------
		if(vLeftTop.x < m_vRightBottomBoundingBox.x) { 					//Dalismy za prawo
			// For example, a corner at x = -5 against a limit of -4 gives an offset of +1.
			vDragOffset.x = m_vRightBottomBoundingBox.x - vLeftTop.x;
		}
		if(vLeftTop.z < m_vRightBottomBoundingBox.z){ 					//Poszlismy przesadzic w dol
			vDragOffset.z = m_vRightBottomBoundingBox.z - vLeftTop.z;
		}
		
		//------ PRAWY DOL ROGU EKRANU ---------------
		if(vRightBottom.x > m_vLeftTopBoundingBox.x) {					//Dalismy za lewo
			vDragOffset.x += m_vLeftTopBoundingBox.x - vRightBottom.x;
		}
		if(vRightBottom.z > m_vLeftTopBoundingBox.z) {					//Poszlismy przesadzic w gore
			vDragOffset.z += m_vLeftTopBoundingBox.z - vRightBottom.z;
		}
			
		//-------------------------------------------------------------
		Camera.main.transform.position += vDragOffset;
	}
	
	private void DragCamera()
	{
		Vector3 v1 = Camera.main.ScreenToWorldPoint(m_vLastMouseScreenPos);
		Vector3 v2 = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		// The world delta is scaled by DragSensiblity and subtracted so the scene follows the finger,
		// e.g. a 1-unit finger move with 0.8 moves the target 0.8 the other way.
		Vector3 v = v2 - v1;
		v.y = 0;
		v *= DragSensiblity;
		
		m_vDestPos -= v;
	}
	
	private bool CheckRayHit(Vector3 vTouchPos)
	{
		print("CheckRayHit - CameraInput");
		
		int eRetID = 0; // 0 - NIC
		
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(vTouchPos.x, vTouchPos.y, 0) );
		RaycastHit[] tabHit = Physics.RaycastAll(ray);
		
		// Coins and gems each get EvMouseLBClick with the hit point.
		for(int i=0; i<tabHit.Length; i++) {
			RaycastHit r = tabHit[i];
			
			if(r.collider.gameObject.tag == "Coin" || r.collider.gameObject.tag == "Gem") {
				r.collider.gameObject.SendMessage("EvMouseLBClick", r.point);
				eRetID = 1;
			}
		}
		
		// Towers count only when no coin or gem was hit; with several towers, the last one in the
		// hit array is kept.
		if(eRetID == 0) {
			for(int i=0; i<tabHit.Length; i++) {
				RaycastHit r = tabHit[i];
				
				if(r.collider.gameObject.tag == "Tower") {
					eRetID = 2;
					
					//Klikniecie na Tower'a
					UnselectTower();
						
					m_GOLastTowerPressed = r.collider.gameObject;
				}
			}
		}
		
		if(eRetID != 2) {
			UnselectTower(); //Wywole gdy nie kliknelismy w Tower'a
		}

		// True for empty ground or a tower, so the hold can drag or time a tower press; a
		// collected pickup blocks both.
		if(eRetID == 0 || eRetID == 2)
			return true;
		return false;
	}

	private void UnselectTower()
	{
		if(m_GOLastTowerPressed){
			GUIMenuTowerSelect.instance.HideMenu();
			m_GOLastTowerPressed = null;
		}
	}
	
	private bool CheckDoubleClick()
	{
		if(Time.time - m_fLastTimePressed < m_fTimeToDoubleClick) {
			onDoubleClick();
			return true;
		}
		
		m_fLastTimePressed = Time.time;
		return false;
	}
	
	private void onDoubleClick()
	{
		// Resetting stops a third quick press from counting as another double click.
		m_fLastTimePressed = -m_fTimeToDoubleClick;
		
		//Mozna przeskoczyc na miejsce klikniecia
		m_vDestPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		m_vDestPos.y = 0;
		
		// Switches the target between the two zoom extremes.
		if(m_bCameraFar)
			m_fDestCameraZoom = CameraMaxZoom;
		else
			m_fDestCameraZoom = m_fCameraMinZoom;
		
		m_bCameraFar = !m_bCameraFar;
	}
	
	public void onClickTower(Tower tower)
	{
		//Corrigeujemy pozycje menu ze wzgledu na granicznie pozycje
		Vector3 vPos = new Vector3();
		Vector3 vPosDelta = new Vector3();
		
		vPos = Camera.main.WorldToScreenPoint(tower.gameObject.transform.position);
		
		// Measures how far the tower's screen point lies inside a TowerMenuSize margin; e.g. width
		// 1024, margin 200 and x 900 give 76, then x = 512 + 76 = 588.
		if(vPos.x > Screen.width - TowerMenuSize.x) { //W prawa strone
			vPosDelta.x = (vPos.x - (Screen.width - TowerMenuSize.x));
		}
		else if(vPos.x < TowerMenuSize.x){ //W lewa strone
			vPosDelta.x = (vPos.x - (TowerMenuSize.x));
		}
		
		if(vPos.y > Screen.height - TowerMenuSize.y) { //W gore
			vPosDelta.y = (vPos.y - (Screen.height - TowerMenuSize.y));
		}
		else if(vPos.y < TowerMenuSize.y){ //W dol
			vPosDelta.y = (vPos.y - (TowerMenuSize.y));
		}
		vPos.x = Screen.width/2f + vPosDelta.x;
		vPos.y = Screen.height/2f + vPosDelta.y;
		vPos = Camera.main.ScreenToWorldPoint(vPos);
	}
	
}
