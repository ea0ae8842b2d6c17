using UnityEngine;

/// <summary>
/// A tower icon of the build bar (a child of GUICamera._TowerIcons). Pressed, it starts dragging a
/// new tower of its kind, when the tower is enabled, not locked and affordable.
/// </summary>
[AddComponentMenu("Scripts/GUI/GUITowerButton")]
public class GUITowerButton : MonoBehaviour
{
	// The tower prefab, the same object as in Level.m_tAvailableTowers.
	public GameObject _AvailableTower;
	public MeshRenderer _MeshObjActive;
	public MeshRenderer _MeshObjNotActive;
	public TextMesh _TextPrice;
	// Extra scale at the top of a bounce, and the time of one bounce.
	public float _BounceScale = 0.2f;
	public float _BounceTime = 0.5f;

	private Tower m_COTower;
	private Transform m_COTransform;
	private Vector3 m_vInitScale;
	private bool m_bLocked = false;
	private bool m_bEnableBounce = false;
	private bool m_bEnabledTower = true;
	private float m_fBounceTimer;

	/*
	 * 	PUBLIC FUNCTIONS
	 */

	//-------------------------------------------------------------------------------------

	public GameObject AvailableTower
	{
		get
		{
			return _AvailableTower;
		}
	}

	//-------------------------------------------------------------------------------------

	/// <summary>
	/// A locked icon takes no press (tutorials lock the build bar).
	/// </summary>
	public bool Locked
	{
		get
		{
			return m_bLocked;
		}

		set
		{
			m_bLocked = value;
		}
	}

	//-------------------------------------------------------------------------------------

	/// <summary>
	/// The icon bounces while true, to show the player where to press.
	/// </summary>
	public bool EnableBounce
	{
		get
		{
			return m_bEnableBounce;
		}

		set
		{
			m_bEnableBounce = value;
			m_fBounceTimer = 0.0f;
			if( value == false )
			{
				m_COTransform.localScale = m_vInitScale;
			}
		}
	}

	//-------------------------------------------------------------------------------------

	/// <summary>
	/// Shows or hides the icon with its price, faded or at once.
	/// </summary>
	public void SetVisible( bool bVisible, bool bFade )
	{
		FadeInOutTowerIcon[] acFaders = GetComponentsInChildren<FadeInOutTowerIcon>( true );
		for( int i = 0; i < acFaders.Length; i++ )
		{
			if( bVisible )
			{
				if( bFade )
					acFaders[i].StartFadeIn();
				else
					acFaders[i].ShowObj();
			}
			else
			{
				if( bFade )
					acFaders[i].StartFadeOut();
				else
					acFaders[i].HideObj();
			}
		}
	}

	//-------------------------------------------------------------------------------------

	/// <summary>
	/// A disabled icon takes no press; GUICamera disables an icon that is going away.
	/// </summary>
	public void SetEnabledTower( bool bEnabled )
	{
		m_bEnabledTower = bEnabled;
		UpdateIcon();
	}

	/*
	 * 	PRIVATE FUNCTIONS
	 */

	//-------------------------------------------------------------------------------------

	void Awake()
	{
		m_COTransform = transform;
		m_vInitScale = m_COTransform.localScale;
		m_COTower = _AvailableTower.GetComponent<Tower>();
	}

	//-------------------------------------------------------------------------------------

	void Start()
	{
		_TextPrice.text = m_COTower.TowerCost[0].ToString();
	}

	//-------------------------------------------------------------------------------------

	void Update()
	{
		// Money changes all the time, so the icon is refreshed every frame.
		UpdateIcon();

		if( m_bEnableBounce == true )
		{
			m_fBounceTimer += Time.deltaTime;
			if( m_fBounceTimer >= _BounceTime )
			{
				m_fBounceTimer -= _BounceTime;
			}
			m_COTransform.localScale = m_vInitScale * ( 1.0f + _BounceScale * Mathf.Sin( Mathf.PI * m_fBounceTimer / _BounceTime ) );
		}
	}

	//-------------------------------------------------------------------------------------

	private bool CanBuild()
	{
		return m_bEnabledTower && !m_bLocked && GameStatus.instance.CurrentMoney >= m_COTower.TowerCost[0];
	}

	//-------------------------------------------------------------------------------------

	/// <summary>
	/// The active image while the tower can be built, the inactive one otherwise.
	/// </summary>
	private void UpdateIcon()
	{
		_MeshObjActive.enabled = CanBuild();
		_MeshObjNotActive.enabled = !_MeshObjActive.enabled;
	}

	//-------------------------------------------------------------------------------------

	private void EvClick()
	{
		if( Level.instance.StageState == Level.EGameState.MODE_NORMAL && CanBuild() )
		{
			// The new tower starts from the icon's place on the screen.
			Vector3 vScreenPos = GUICamera.instance.COGUICamera.WorldToScreenPoint( m_COTransform.position );
			Level.instance.CreateTowerToDrag( _AvailableTower, vScreenPos );
		}
	}
}
