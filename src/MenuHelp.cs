/*
 * Runs the help pages: HelpImages sit in a row DistanceBtwPictures apart on local x, and the
 * current page slides to x = 0. The screen waits disabled until EventBtnHelpPressed, when Restart
 * lays out the row and shows only the first image. The first click after the camera arrives
 * reveals the rest; later clicks hit Go Back, Next, Prev or the drag area. Dragging moves the last
 * image and re-places the others from it; on release the page is chosen from the drag direction,
 * and while not dragging the current page eases to 0 with the row following.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/GUI/MenuHelp")]
public class MenuHelp : MonoBehaviour
{
	/// <summary>
	/// Last horizontal mouse direction seen during a drag; it decides which way the page snaps on
	/// release.
	/// </summary>
	private enum EDragDir
	{
		NO_DRAG,
		DRAG_LEFT,
		DRAG_RIGHT
	};
	
	public TextMesh _PageNumber;
    public GameObject[] HelpImages;
	
	public AudioSource _SfxNextPrev;
    private MainMenuCameraScript m_COCameraScrypt;
    private bool m_bDragObj = false;
	public ArrowFlasher _ArrowBack;
    public float ScrollSpeed = 1f;
    public float DistanceBtwPictures = 3f;
    public float MouseSensibility = 0.01f;
	
    private Vector3 m_vLastMousePos = new Vector3();
    private Vector3 m_vTmp = new Vector3();
    /// <summary>
    /// m_nLastHelpIndex is the image a drag moves directly; m_fMaxPosX is the right-hand clamp for
    /// its x.
    /// </summary>
    private int m_nLastHelpIndex = 0;
    private float m_fMaxPosX = 0;
    /// <summary>
    /// True after Restart; the first click is then swallowed until the camera passes 0.98, and it
    /// reveals the hidden images.
    /// </summary>
    private bool m_bShowImgOnClick = true;
	
    private int m_nActiveImg = 0;
	
    private GameObject m_GOGoBack;
    private GameObject m_GONextImg;
    private GameObject m_GOPrevImg;
    private MenuMonsterEye m_COMonsterEye;
    private EDragDir m_eDragDir = EDragDir.NO_DRAG;
	
	/// <summary>
	/// HELP_UNLOCK_NOTHING is -1, so MONSTER_RED_FAST is 0 and the values count up by one to
	/// TOWER_GENERAL = 23.
	/// </summary>
	public enum EUnlockHelp
	{
        HELP_UNLOCK_NOTHING = -1,
        MONSTER_RED_FAST,
        MONSTER_RED_NORMAL,
        MONSTER_RED_SLOW,
        MONSTER_BLUE_FAST,
        MONSTER_BLUE_NORMAL,
        MONSTER_BLUE_SLOW,
        BONUS_COIN,
        BONUS_UPGRADE,
        BONUS_QUAKE,
        BONUS_SLOW,
        BONUS_TORNADO,
        BONUS_METEOR,
        BONUS_STORM,
        BONUS_BUKA,
        TOWER_R,
        TOWER_RB,
        TOWER_B,
        TOWER_BRAIN,
        TOWER_SLOW,
        TOWER_MONEY,
        TOWER_TESLA,
        TOWER_TWIN,
        TOWER_LASER,
        TOWER_GENERAL
    };
	
	private bool m_bActive;
	
	/// <summary>
	/// Inspector ScrollSpeed; Restart quarters ScrollSpeed for the intro slide, and the first click
	/// restores it.
	/// </summary>
	private float m_fDefaultScrollSpeed;

    // Use this for initialization
    private void Start()
    {
        m_COCameraScrypt = Camera.main.GetComponent<MainMenuCameraScript>();

        m_GOGoBack = transform.FindChild("GoBack").gameObject;
        m_GONextImg = transform.FindChild("NextImg").gameObject;
        m_GOPrevImg = transform.FindChild("PrevImg").gameObject;
        m_COMonsterEye = (transform.FindChild("EyeOfTheBird").gameObject).GetComponent<MenuMonsterEye>();

		// Lays out the row only with more than one image. For example, with the first image at x 0
		// and spacing 3, the others go to 3, 6 and so on. With one image or none, the last index
		// and max x stay 0.
		if(HelpImages.Length > 1)
		{
        	m_vTmp = HelpImages[0].transform.localPosition;
    	    for (int i = 1; i < HelpImages.Length; ++i)
	        {
    	        m_vTmp.x += DistanceBtwPictures;
        	    HelpImages[i].transform.localPosition = m_vTmp;
           	 	HelpImages[i].SetActiveRecursively(false);
        	}
        
       	 	m_nLastHelpIndex = HelpImages.Length - 1;
        	m_fMaxPosX = HelpImages[HelpImages.Length - 1].transform.localPosition.x;
		}
		
		m_fDefaultScrollSpeed = ScrollSpeed;
		
		_PageNumber.text = "(1/" + HelpImages.Length + ")";
		
        enabled = false;
		
		MainMenuCameraScript.EventBtnHelpPressed += new MainMenuCameraScript.delegateVoid(EvButtonHelpPressed);
    }

    void OnDestroy()
    {
        MainMenuCameraScript.EventBtnHelpPressed -= new MainMenuCameraScript.delegateVoid(EvButtonHelpPressed);
    }

    // Update is called once per frame
    private void Update()
    {
        if (HelpImages.Length == 0)
       	 	return;
		
		// Becomes active once the camera has passed 0.9 on the help path.
		if(!m_bActive && m_COCameraScrypt.Position > 0.9f)
		{
			m_bActive = true;
		}
		
        // Prev is hidden on the first page and Next on the last.
        if (m_nActiveImg == 0 && m_GOPrevImg.active)
            m_GOPrevImg.SetActiveRecursively(false);
        else if (m_nActiveImg > 0 && !m_GOPrevImg.active)
            m_GOPrevImg.SetActiveRecursively(true);

        if (m_nActiveImg == HelpImages.Length - 1 && m_GONextImg.active)
            m_GONextImg.SetActiveRecursively(false);
        else if (m_nActiveImg < HelpImages.Length - 1 && !m_GONextImg.active)
            m_GONextImg.SetActiveRecursively(true);

        if (m_bDragObj && Input.GetMouseButtonUp(0))
        {
            // After a leftward drag, it finds the last image at x ≤ 0 and advances one page if
            // that image has moved at least a third of the spacing. With spacing 3, image 1 at
            // −1.2 and image 2 at 1.8, the loop stops at 1, and 1.2 ≥ 1 moves to page 2, shown as
            // "(3/3)".
            if (m_eDragDir == EDragDir.DRAG_LEFT)
            {
                m_nActiveImg = 0;
                while (m_nActiveImg+1 < HelpImages.Length && 
                    HelpImages[m_nActiveImg + 1].transform.localPosition.x <= 0)
                {
                    ++m_nActiveImg;
                }
                if (m_nActiveImg+1 < HelpImages.Length)
                {
                    if (Mathf.Abs(HelpImages[m_nActiveImg].transform.localPosition.x) >= DistanceBtwPictures / 3f)
                    {
                        ++m_nActiveImg;
                        m_COMonsterEye.LookAt(315.0f);
                    }
                }
				_PageNumber.text = "(" + (m_nActiveImg+1).ToString() + "/" + HelpImages.Length + ")";
            }
            else if(m_eDragDir == EDragDir.DRAG_RIGHT)
            {
                // Mirror of the left case: it finds the first image at x ≥ 0 from the right and
                // steps back one if that image is a third of the spacing off centre.
                m_nActiveImg = HelpImages.Length - 1;
                while (m_nActiveImg-1 >= 0 &&
                    HelpImages[m_nActiveImg - 1].transform.localPosition.x >= 0)
                {
                    --m_nActiveImg;
                }
                if (m_nActiveImg-1 >= 0)
                {
                    if (Mathf.Abs(HelpImages[m_nActiveImg].transform.localPosition.x) >= DistanceBtwPictures / 3f)
                    {
                        --m_nActiveImg;
                        m_COMonsterEye.LookAt(225.0f);
                    }
                }
				_PageNumber.text = "(" + (m_nActiveImg+1).ToString() + "/" + HelpImages.Length + ")";
            }
            m_bDragObj = false;
        }
		
		if(m_bActive && Input.GetKeyUp(KeyCode.Escape))
		{
			m_COCameraScrypt.HelpDialog_GoBack();
			m_bActive = false;
			enabled = false;
			_ArrowBack.Disable();
		}

        if (m_bActive && Input.GetMouseButtonDown(0))
        {
            if (m_bShowImgOnClick)
            {
	            if(m_COCameraScrypt.Position > 0.98f)
				{
                    m_bShowImgOnClick = false;
                    for (int i = 1; i < HelpImages.Length; ++i)
                        HelpImages[i].SetActiveRecursively(true);
                    ScrollSpeed = m_fDefaultScrollSpeed;
				}
				else
				{
                    return;
               	}
            }

			m_vLastMousePos = Input.mousePosition;
			m_eDragDir = EDragDir.NO_DRAG;
			
            RaycastHit hit;
			if(m_GOGoBack.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				AudioSource audioSourc = m_GOGoBack.GetComponentInChildren<AudioSource>();
				if (audioSourc){
					audioSourc.Play();
				}

               	// Hides every image except the current one before leaving.
               	for (int i = m_nActiveImg + 1; i < HelpImages.Length; ++i)
              		HelpImages[i].SetActiveRecursively(false);
              	for (int i = m_nActiveImg - 1; i >= 0; --i)
                  	HelpImages[i].SetActiveRecursively(false);

              	m_COCameraScrypt.HelpDialog_GoBack();
				m_bActive = false;
				enabled = false;
				_ArrowBack.Disable();
			}
			else if (m_GONextImg.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				if (m_nActiveImg+1 < HelpImages.Length)
				{
					++m_nActiveImg;
					m_COMonsterEye.LookAt(315.0f);
					_SfxNextPrev.Play();
					_PageNumber.text = "(" + (m_nActiveImg+1).ToString() + "/" + HelpImages.Length + ")";
				}
			}
			else if (m_GOPrevImg.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
               	if (m_nActiveImg-1 >= 0)
               	{
                   	--m_nActiveImg;
                   	m_COMonsterEye.LookAt(225.0f);
					_SfxNextPrev.Play();
					_PageNumber.text = "(" + (m_nActiveImg+1).ToString() + "/" + HelpImages.Length + ")";
               	}
			}				
			else if (collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				m_bDragObj = true;
			}
        }

        if (m_bDragObj && Input.GetMouseButton(0))
        {
            // The mouse delta, scaled by MouseSensibility, shifts only the last image, clamped
            // between −spacing/3 and m_fMaxPosX. All earlier images are then re-placed one spacing
            // apart to its left. For example, 0.01 × 50 px leftward gives −0.5.
            Vector3 vDelta = (Input.mousePosition - m_vLastMousePos) * MouseSensibility;
            if (vDelta.magnitude > 0)
            {
                float fDeltaX = vDelta.x;
                vDelta = HelpImages[m_nLastHelpIndex].transform.localPosition;
                vDelta.x += fDeltaX;
                vDelta.x = Mathf.Clamp(vDelta.x, -DistanceBtwPictures / 3f, m_fMaxPosX);
                HelpImages[m_nLastHelpIndex].transform.localPosition = vDelta;

                Vector3 vNextImgPos = new Vector3();
                vNextImgPos = HelpImages[m_nLastHelpIndex].transform.localPosition;
                for (int i = m_nLastHelpIndex - 1; i >= 0; --i)
                {
                    vNextImgPos.x -= DistanceBtwPictures;
                    HelpImages[i].transform.localPosition = vNextImgPos;
                }
            }
            if (Input.mousePosition.x > m_vLastMousePos.x)
            {
                m_eDragDir = EDragDir.DRAG_RIGHT;
            }
            else if (Input.mousePosition.x < m_vLastMousePos.x)
            {
                m_eDragDir = EDragDir.DRAG_LEFT;
            }
            m_vLastMousePos = Input.mousePosition;
        }

        if (m_bActive && !m_bDragObj)
        {
            m_vTmp = HelpImages[m_nActiveImg].transform.localPosition;
            // ScrollSpeed is the fraction of the remaining distance covered each frame: 1 snaps at
            // once, and 0.25 closes a quarter per frame. Neighbours are re-placed on both sides
            // from the eased page.
            m_vTmp.x = Mathf.Lerp(m_vTmp.x, 0.0f, ScrollSpeed);
            HelpImages[m_nActiveImg].transform.localPosition = m_vTmp;

            m_vTmp = HelpImages[m_nActiveImg].transform.localPosition;
            for (int i = m_nActiveImg + 1; i < HelpImages.Length; ++i)
            {
                m_vTmp.x += DistanceBtwPictures;
                HelpImages[i].transform.localPosition = m_vTmp;
            }
            m_vTmp = HelpImages[m_nActiveImg].transform.localPosition;
            for (int i = m_nActiveImg - 1; i >= 0; --i)
            {
                m_vTmp.x -= DistanceBtwPictures;
                HelpImages[i].transform.localPosition = m_vTmp;
            }
        }
    }

    private void Restart()
    {
		if(HelpImages.Length > 1)
		{
        	// The chained assignment zeroes the current image and m_vTmp. Image 0 is then placed
        	// at the origin and the rest one spacing apart, hidden.
        	m_vTmp = HelpImages[m_nActiveImg].transform.localPosition = Vector3.zero;
        	HelpImages[0].transform.localPosition = m_vTmp;
       	 	HelpImages[0].SetActiveRecursively(true);
        	m_nActiveImg = 0;

        	for (int i = 1; i < HelpImages.Length; ++i)
        	{
            	m_vTmp.x += DistanceBtwPictures;
            	HelpImages[i].transform.localPosition = m_vTmp;
            	HelpImages[i].SetActiveRecursively(false);
        	}

        	m_nLastHelpIndex = HelpImages.Length - 1;
        	// Adds a third of the spacing beyond the last image. With 3 images and spacing 3 this
        	// gives 6 + 1 = 7.
        	m_fMaxPosX = HelpImages[HelpImages.Length - 1].transform.localPosition.x + DistanceBtwPictures / 3f;
				
        	m_bShowImgOnClick = true;
        	// Image 0 is then moved to x = spacing so it slides in from the right at a quarter of
        	// the scroll speed.
        	m_vTmp.x = DistanceBtwPictures;
        	HelpImages[0].transform.localPosition = m_vTmp;
			
        	m_GONextImg.SetActiveRecursively(true);
        	m_GOPrevImg.SetActiveRecursively(false);
        	
			ScrollSpeed = m_fDefaultScrollSpeed/4f;
			
			_PageNumber.text = "(1/" + HelpImages.Length + ")";
		}
		else
		{
			// With a single image, there is nothing to page to.
			m_GONextImg.SetActiveRecursively(false);
        	m_GOPrevImg.SetActiveRecursively(false);
		}
    }
	
	#region Events
	/// <summary>
	/// Stays inactive until Update sees the camera past 0.9, then rebuilds the row.
	/// </summary>
	private void EvButtonHelpPressed()
	{
		enabled = true;
		m_bActive = false;
		_ArrowBack.Enable();
		
		Restart();
	}
	#endregion
	
    /// <summary>
    /// Coroutine that only waits the given number of seconds.
    /// </summary>
    private IEnumerator WaitSecs(float secs)
    {
        yield return new WaitForSeconds(secs);
    }
}
