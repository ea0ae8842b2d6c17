/*
 * Upgrade button for the selected tower, shown and hidden through a scale animation. onClickTower
 * stores the tower and turns on per-frame updates. While the tower is active these updates refresh
 * the icons, progress ring and price; while it is upgrading they show the upgrade progress. A
 * click on the active icon buys the upgrade and asks the tower menu to unselect. Unselecting an
 * upgrading tower spawns a GUIIconUpgrade in its place and deactivates this button; otherwise the
 * button just hides. The static instance is set in Awake, which logs when an earlier instance is
 * overwritten.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/GUIButtonUpgrade")]
public class GUIButtonUpgrade : MonoBehaviour
{
    public DialogScaleInOut _ScaleShake;
    public GameObject _IconUpgrade;
    public AudioSource _SfxClick;
    public GameObject _TextUpgradePrice;
    public MeshRenderer _MeshObjActive;
    public MeshRenderer _MeshObjNotActive;
    public MeshRenderer _MeshUpgradeProgress;
    public ProgressRing _ProgressRing;

    /// <summary>
    /// Shared instance; a second Awake logs and then overwrites it.
    /// </summary>
    public static GUIButtonUpgrade instance;

    private Tower m_COTower;
    /// <summary>
    /// Set by onClickTower and cleared by a plain unselect or a sale. Update does nothing while it
    /// is false.
    /// </summary>
    private bool m_bUpdateStatus;
    private MeshRenderer m_COMeshUpgradePrice;
    private TextMesh m_COTextUpgradePrice;
    private bool m_bLocked = false;

    /*
     * 	PUBLIC FUNCTIONS
     */

    //-------------------------------------------------------------------------------------

    public Tower COTower
    {
        get
        {
            return m_COTower;
        }

        set
        {
            m_COTower = value;
        }
    }

    //-------------------------------------------------------------------------------------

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
    /*
     * 	PRIVATE FUNCTIONS
     */

    //-------------------------------------------------------------------------------------

    void Awake()
    {
        if( instance != null )
            Debug.Log( "Error:  Already an instance of a manager.  Should only be one", this );

        instance = this;
        _ScaleShake._EvShowingEnd += new DialogInOut.delegateInOutEnd( EvEndShowing );
        
    }

    //-------------------------------------------------------------------------------------

    void Start()
    {
        if( transform.GetChildCount() == 0 )
        {
            Debug.Log( "Tower button nie ma dziecka z obrazkiem nieaktywnej wiezy" );
        }

        // Every renderer starts off and the scale animation starts hidden, so nothing is drawn
        // until a tower is selected.
        _ProgressRing.Percent = 0.0f;
        m_COTextUpgradePrice = _TextUpgradePrice.GetComponent<TextMesh>();
        m_COMeshUpgradePrice = _TextUpgradePrice.GetComponent<MeshRenderer>();
        _ProgressRing.enabled = false;
        _MeshObjActive.enabled = false;
        _MeshObjNotActive.enabled = false;
        _MeshUpgradeProgress.enabled = false;
        m_COMeshUpgradePrice.enabled = false;

        // When hiding ends, every renderer is turned off; InitIcon calls the same handler while
        // the button is locked.
        _ScaleShake._EvHidingEnd += new DialogInOut.delegateInOutEnd( EventEndHiding );
        _ScaleShake.SetVisible( false );
    }

    //-------------------------------------------------------------------------------------

    void Update()
    {
        // Locked pauses the updates but leaves m_bUpdateStatus set, so unlocking resumes them for
        // the same tower.
        if( m_bUpdateStatus && !Locked )
        {
            if( m_COTower.TowerState == Tower.ETowerState.TOWER_ACTIVE )
            {
                InitIcon();
            }
            else if( m_COTower.TowerState == Tower.ETowerState.TOWER_UPGRADING )
            {
                UpdateUpgradeProgress();
            }
        }
    }

    //-------------------------------------------------------------------------------------

    private void EvClick()
    {
        // The click counts only if the icon is shown as affordable, the tower is in the active
        // state and the scale animation reports active.
        if( _MeshObjActive.enabled == true && 
            m_COTower.TowerState == Tower.ETowerState.TOWER_ACTIVE &&
            _ScaleShake.IsActive == true )
        {
            _SfxClick.Play();
            m_COTower.BuyUpgrade();
            GUIMenuTowerSelect.instance.onUnselectTower( m_COTower );
        }
    }

    /*
     * 	EVENTS
     */

    //-------------------------------------------------------------------------------------

    public void onClickTower( Tower tower )
    {
        m_bUpdateStatus = true;
        m_COTower = tower;
        InitIcon();

        _ScaleShake.Reset();
        _ScaleShake.Visible = true;
    }

    //-------------------------------------------------------------------------------------

    public void onUnselectTower()
    {
        if( m_COTower == null )
        {
            return;
        }

        if( m_COTower.TowerState == Tower.ETowerState.TOWER_UPGRADING )
        {
            GameObject coIcon = Instantiate( _IconUpgrade ) as GameObject;
            // The spawned icon is offset 5 units along world z from the button.
            coIcon.transform.position = transform.position + 5.0f * Vector3.forward;
            // The icon is created without a parent, so the scale is combined from this button and
            // its parent. For example, 1.2 on the button under a 0.5 parent gives 0.6.
            Vector3 vScale = transform.localScale;
            vScale.x *= transform.parent.localScale.x;
            vScale.y *= transform.parent.localScale.y;
            vScale.z *= transform.parent.localScale.z;
            coIcon.transform.localScale = vScale;
            GUIIconUpgrade coGUIIcon = coIcon.GetComponent<GUIIconUpgrade>();
            coGUIIcon.onClickTower( m_COTower );

            _ScaleShake.Reset();

            // Deactivates this button and all its children without the hide animation;
            // m_bUpdateStatus stays true.
            gameObject.SetActiveRecursively( false );
        }
        else
        {
            m_bUpdateStatus = false;
            _ScaleShake.Visible = false;
        }
    }

    //-------------------------------------------------------------------------------------

    public void CreateUpgradeIcon( Tower coTower )
    {
        GameObject coIcon = Instantiate( _IconUpgrade ) as GameObject;
        coIcon.transform.position = transform.position + 5.0f * Vector3.forward;
        // Unlike onUnselectTower, this starts from Vector3.one, so only the parent's scale is
        // applied.
        Vector3 vScale = Vector3.one;
        vScale.x *= transform.parent.localScale.x;
        vScale.y *= transform.parent.localScale.y;
        vScale.z *= transform.parent.localScale.z;
        coIcon.transform.localScale = vScale;
        GUIIconUpgrade coGUIIcon = coIcon.GetComponent<GUIIconUpgrade>();
        coGUIIcon.onClickTower( coTower );

        _ScaleShake.Reset();
    }

    //-------------------------------------------------------------------------------------

    public void onSellTower( Tower tower )
    {
        m_bUpdateStatus = false;
        _ScaleShake.Visible = false;
    }

    //-------------------------------------------------------------------------------------

    private void InitIcon()
    {
        // The active look needs an unlocked button, an upgradeable tower and enough money. For
        // example, 90 money against a cost of 100 shows the inactive icon.
        if( m_bLocked == false && m_COTower.IsUpgradeable && GameStatus.instance.CurrentMoney >= m_COTower.UpgradeCost )
        {
            _MeshObjActive.enabled = true;
        }
        else
        {
            _MeshObjActive.enabled = false;
        }

        if( Locked == false )
        {

            // The ring shows the complement: a MonstersPercentToUpgrade of 0.25 fills it to 0.75.
            _ProgressRing.Percent = 1.0f - m_COTower.MonstersPercentToUpgrade;
            _ProgressRing.enabled = true;
            _MeshUpgradeProgress.enabled = true;

            // Exactly one of the active and inactive icons is drawn.
            _MeshObjNotActive.enabled = !_MeshObjActive.enabled;
            m_COMeshUpgradePrice.enabled = true;
            if( m_COTower.IsUpgradeable )
            {
                m_COTextUpgradePrice.text = m_COTower.UpgradeCost.ToString();
            }
            else
            {
                // A tower that is not upgradeable shows MAX in place of a cost.
                m_COTextUpgradePrice.text = "MAX";
            }
        }
        else
        {
            // While locked, the hide handler is reused to turn every renderer off.
            EventEndHiding();
        }
    }

    //-------------------------------------------------------------------------------------

    public void UpdateUpgradeProgress()
    {
        _MeshObjActive.enabled = true;
        _ProgressRing.enabled = true;
        _MeshUpgradeProgress.enabled = true;

        // Here the ring shows PercentToUpgrade directly, not its complement as in InitIcon.
        _ProgressRing.Percent = m_COTower.PercentToUpgrade;
        _ProgressRing.enabled = true;
    }

    //-------------------------------------------------------------------------------------

    private void EventEndHiding()
    {
        _MeshObjActive.enabled = false;
        _MeshObjNotActive.enabled = false;
        m_COMeshUpgradePrice.enabled = false;
        _MeshUpgradeProgress.enabled = false;
        _ProgressRing.enabled = false;
    }

    //-------------------------------------------------------------------------------------

    protected void EvEndShowing()
    {
        SoundManager.instance.PlaySound( SoundManager.ESoundID.STAGE_TOWER_MENU_SHOW );
    }

    //-------------------------------------------------------------------------------------

    public void Restart()
    {
        // Only unselects when a tower has been stored; the reference itself is kept afterwards.
        if( m_COTower != null )
        {
            onUnselectTower();
        }
    }
}
