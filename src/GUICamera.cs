/*
 * Drives the in-game GUI layer: a bar of tower icons, the pause, end-game, tutorial, timer,
 * confirm and general dialogs, and click routing to GUI buttons. Awake publishes the single
 * instance, caches the screen's world-space corners and, when no Level exists yet, starts loading
 * the stage scene additively; Update then advances the loading bar until the load ends.
 * InitGuiForStage runs once, either from Start or from Update after loading, and fills the icon
 * bar from the level's tower list. The nested icon manager keeps every tower button, the basic set
 * and the currently shown set, and lays the shown ones out right-aligned against the cached
 * top-right corner. Static dialog events are subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Scripts/GUI/GUICamera")]
public class GUICamera : MonoBehaviour
{
    /*Class TowerIconManager*/
    #region

    private class TowerIconManager
    {
        /// <summary>
        /// Every tower button found under the icon parent, keyed by the tower prefab it offers;
        /// filled once by InitAllIcons.
        /// </summary>
        private Dictionary<GameObject, GUITowerButton> m_vAllIcons = new Dictionary<GameObject, GUITowerButton>();
        /// <summary>
        /// Icons the stage starts with, taken from the level's tower list; Restart falls back to
        /// exactly this set, and Save skips these.
        /// </summary>
        private List<GUITowerButton> m_vBasicIcons = new List<GUITowerButton>();
        /// <summary>
        /// Icons shown in the bar, in screen order from left to right; an icon's index here sets
        /// its x position.
        /// </summary>
        private List<GUITowerButton> m_vActiveIcons = new List<GUITowerButton>();

        public bool LockTowers
        {
            set
            {
                for (int nButton = 0; nButton < m_vActiveIcons.Count; nButton++)
                {
                    if (value)
                    {
                        print("Locked " + m_vActiveIcons[nButton].AvailableTower.name);
                    }
                    m_vActiveIcons[nButton].Locked = value;
                }
            }
        }

        public void LockTower(GameObject goTower, bool bLock)
        {
            for (int nButton = 0; nButton < m_vActiveIcons.Count; nButton++)
            {
                // Matches by prefab name, so any object carrying the same name as the prefab finds
                // the icon; only the first match changes.
                if (m_vActiveIcons[nButton].AvailableTower.name == goTower.name)
                {
                    if (bLock)
                    {
                        print("Locked " + m_vActiveIcons[nButton].AvailableTower.name);
                    }
                    m_vActiveIcons[nButton].Locked = bLock;
                    break;
                }
            }
        }

        public void BounceTower(GameObject goTower, bool bBounce)
        {
            for (int nButton = 0; nButton < m_vActiveIcons.Count; nButton++)
            {
                if (m_vActiveIcons[nButton].AvailableTower.name == goTower.name)
                {
                    m_vActiveIcons[nButton].EnableBounce = bBounce;
                    break;
                }
            }
        }

        public void InitAllIcons(GameObject goPatrentAllIcons)
        {
            GUITowerButton TowerButton;
            // Every child of the parent is expected to carry a GUITowerButton; Dictionary.Add
            // throws if two buttons offer the same tower prefab.
            for (int i = 0; i < goPatrentAllIcons.transform.childCount; ++i)
            {
                TowerButton = goPatrentAllIcons.transform.GetChild(i).GetComponent<GUITowerButton>();
                // Each button starts hidden until it is placed in the shown bar.
                TowerButton.gameObject.SetActiveRecursively(false);
                m_vAllIcons.Add(TowerButton.AvailableTower, TowerButton);
            }
        }

        /// <summary>
        /// Returns the live list itself, so a caller that changes it changes the bar's contents.
        /// </summary>
        public List<GUITowerButton> GetActiveTowers()
        {
            return m_vActiveIcons;
        }

        public GameObject GetActiveTower(string strTowerName)
        {
            for (int nButton = 0; nButton < m_vActiveIcons.Count; nButton++)
            {
                // Icons are matched by prefab name, not by reference. The first active icon with
                // that name wins.
                if (m_vActiveIcons[nButton].AvailableTower.name == strTowerName)
                {
                    return m_vActiveIcons[nButton].AvailableTower;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches all known icons, not just the shown ones; logs an error and returns null when
        /// the name is not found.
        /// </summary>
        public GameObject GetTowerPrefab(string strTowerName)
        {
            Dictionary<GameObject, GUITowerButton>.Enumerator it = m_vAllIcons.GetEnumerator();
            while(it.MoveNext())
            {
                if (it.Current.Value.AvailableTower.name == strTowerName)
                {
                    return it.Current.Value.AvailableTower;
                }
            }

            Debug.LogError("Nie znaleziono wiezy o podanej nazwie = " + strTowerName);
            return null;
        }

        public void AddBasicIcon(GameObject goIcon)
        {
            // The indexer throws KeyNotFoundException if the prefab has no button under the icon
            // parent.
            m_vBasicIcons.Add(m_vAllIcons[goIcon]);
            m_vActiveIcons.Add(m_vAllIcons[goIcon]);
        }

        /// <summary>
        /// Shows every active icon and places it from right to left. Example with the right edge at
        /// x = 160 and 3 icons: index 0 gets 160 - 150 + 0 - 10 = 0, index 2 gets 160 - 150 + 100 -
        /// 10 = 100, so the last icon always sits at right edge minus 60.
        /// </summary>
        public void InitIconsPos()
        {
            for (int nButton = 0; nButton < m_vActiveIcons.Count; nButton++)
            {
                GUITowerButton TowerButton = m_vActiveIcons[nButton];

                TowerButton.gameObject.SetActiveRecursively(true);
                TowerButton.SetVisible(true, false);
                TowerButton.SetEnabledTower(true);
                Vector3 vTowerIconPos = TowerButton.transform.position;
                vTowerIconPos.x = GUICamera.instance.RTWordToScreenPos.x - m_vActiveIcons.Count * GUICamera.ICON_SIZE +
                    nButton * GUICamera.ICON_SIZE - GUICamera.ICON_OFFSET_FROM_RIGHT;
                TowerButton.transform.position = vTowerIconPos;

            }
        }

        public void DisableIcon(GameObject goIcon)
        {
            // An icon that is not in the bar leaves it untouched.
            int nTempindex = m_vActiveIcons.IndexOf(m_vAllIcons[goIcon], 0, m_vActiveIcons.Count);
            if (nTempindex == -1)
                return;

            GUITowerButton TowerButton = m_vActiveIcons[nTempindex];
            TowerButton.SetEnabledTower(false);
            FadeInOutTowerIcon[] acFaders = TowerButton.gameObject.GetComponentsInChildren<FadeInOutTowerIcon>();

            for (int i = 0; i < acFaders.Length; i++)
            {
                acFaders[i].StartFadeOut();
            }

            // Removing the entry makes the count one smaller, which changes every earlier icon's
            // target.
            m_vActiveIcons.RemoveAt(nTempindex);

            Vector3 vTempFrom, vTempTo;
            MoveObjFromTo ScriptMoveObjFromTo;

            // Only icons left of the removed one move: each gains ICON_SIZE (50) because the count
            // fell by one. Icons to its right drop one index and the count also drops by one, so
            // their x stays the same and they need no animation.
            for (int i = 0; i < nTempindex; i++)
            {
                TowerButton = m_vActiveIcons[i];

                vTempFrom = TowerButton.transform.position;

                vTempTo = vTempFrom;
                vTempTo.x = GUICamera.instance.RTWordToScreenPos.x - m_vActiveIcons.Count * GUICamera.ICON_SIZE +
                    i * GUICamera.ICON_SIZE - GUICamera.ICON_OFFSET_FROM_RIGHT;

                // Each icon is expected to have a MoveObjFromTo child, which slides it from its
                // current spot to the new one.
                ScriptMoveObjFromTo = TowerButton.gameObject.GetComponentInChildren<MoveObjFromTo>();
                ScriptMoveObjFromTo.SetFromTo(vTempFrom, vTempTo);
                ScriptMoveObjFromTo.MoveForward();
            }
        }

        public void DisableIcon(string strGameObjTowerName)
        {
            for (int nIconIndex = 0; nIconIndex < m_vActiveIcons.Count; nIconIndex++)
            {
                if(m_vActiveIcons[nIconIndex].AvailableTower.name == strGameObjTowerName)
                {
                    DisableIcon(m_vActiveIcons[nIconIndex].AvailableTower);
                    return;
                }
            }
        }

        public void EnableIcon(string strGameObjTowerName)
        {
            // Looks in all icons, so a tower that is hidden can be brought back by name.
            Dictionary<GameObject, GUITowerButton>.Enumerator it = m_vAllIcons.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value.AvailableTower.name == strGameObjTowerName)
                {
                    EnableIcon(it.Current.Value.AvailableTower);
                    return;
                }
            }
        }

        public void EnableIcon(GameObject goIcon)
        {
            // A hidden icon is appended to the right end of the bar.
            int nTempindex = m_vActiveIcons.IndexOf(m_vAllIcons[goIcon], 0, m_vActiveIcons.Count);
            if (nTempindex == -1)
            {
                m_vActiveIcons.Add(m_vAllIcons[goIcon]);
                nTempindex = m_vActiveIcons.Count - 1;
            }

            Vector3 vTempFrom, vTempTo;


            GUITowerButton TowerButton = m_vActiveIcons[nTempindex];
            TowerButton.gameObject.SetActiveRecursively(true);
            TowerButton.SetEnabledTower(true);
            // The enabled icon jumps straight to its slot and fades in, while the others slide.
            vTempTo = TowerButton.transform.position;
            vTempTo.x = GUICamera.instance.RTWordToScreenPos.x - m_vActiveIcons.Count * GUICamera.ICON_SIZE +
                nTempindex * GUICamera.ICON_SIZE - GUICamera.ICON_OFFSET_FROM_RIGHT;
            TowerButton.transform.position = vTempTo;
            FadeInOutTowerIcon[] acFaders = TowerButton.gameObject.GetComponentsInChildren<FadeInOutTowerIcon>();

            for (int i = 0; i < acFaders.Length; i++)
            {
                acFaders[i].StartFadeIn();
            }

            MoveObjFromTo ScriptMoveObjFromTo;
            // Every icon except the last slides toward its new target: an appended icon raises the
            // count by one, so each earlier icon moves ICON_SIZE (50) to the left to make room on
            // the right.
            for (int i = 0; i < m_vActiveIcons.Count - 1; i++)
            {

                TowerButton = m_vActiveIcons[i];

                vTempFrom = TowerButton.transform.position;

                vTempTo = vTempFrom;
                vTempTo.x = GUICamera.instance.RTWordToScreenPos.x - m_vActiveIcons.Count * GUICamera.ICON_SIZE +
                    i * GUICamera.ICON_SIZE - GUICamera.ICON_OFFSET_FROM_RIGHT;

                ScriptMoveObjFromTo = TowerButton.gameObject.GetComponentInChildren<MoveObjFromTo>();
                ScriptMoveObjFromTo.SetFromTo(vTempFrom, vTempTo);
                ScriptMoveObjFromTo.MoveForward();
            }
        }

        public void Restart()
        {
            // Before the list is cleared, each shown icon's faders are shown again, its slide
            // animation stopped and the icon hidden, so the icon starts clean if it comes back.
            for (int nCurrIcon = 0; nCurrIcon < m_vActiveIcons.Count; nCurrIcon++)
            {
                FadeInOutTowerIcon[] acFaders = m_vActiveIcons[nCurrIcon].gameObject.GetComponentsInChildren<FadeInOutTowerIcon>();

                for (int i = 0; i < acFaders.Length; i++)
                {
                    if (acFaders[i].enabled)
                    {
                        acFaders[i].ShowObj();
                    }
                }
                m_vActiveIcons[nCurrIcon].gameObject.GetComponentInChildren<MoveObjFromTo>().enabled = false;
                m_vActiveIcons[nCurrIcon].gameObject.SetActiveRecursively(false);
            }
            m_vActiveIcons.Clear();

            // The bar returns to the stage's starting icons and is laid out again.
            for (int nCurrIcon = 0; nCurrIcon < m_vBasicIcons.Count; nCurrIcon++)
            {
                m_vActiveIcons.Add(m_vBasicIcons[nCurrIcon]);
            }

            InitIconsPos();
        }

        /// <summary>
        /// Stores only icons added beyond the basic set, under keys ActiTower0, ActiTower1 and so
        /// on, by the button's object name, with the count under NumActiTowers. Example: basic set
        /// A and bar A, B, C gives ActiTower0 = B, ActiTower1 = C and NumActiTowers = 2.
        /// </summary>
        public void Save()
        {
            int nCountCurrTower = 0;
            for (int nTowerIcon = 0; nTowerIcon < m_vActiveIcons.Count; nTowerIcon++)
            {
                if (!m_vBasicIcons.Contains(m_vActiveIcons[nTowerIcon]))
                {
                    SecurePrefs.SetString("ActiTower" + nCountCurrTower.ToString(), m_vActiveIcons[nTowerIcon].gameObject.name);
                    nCountCurrTower++;
                }
            }
            SecurePrefs.SetInt("NumActiTowers", nCountCurrTower);
        }

        /// <summary>
        /// Reads back what Save wrote and appends matching icons to the current bar; with a stored
        /// count of zero nothing changes and no layout runs.
        /// </summary>
        public void Load()
        {
            int nNumActiTowers = SecurePrefs.GetInt("NumActiTowers", 0);

            if (nNumActiTowers > 0)
            {
                List<string> TowersNames = new List<string>();
                for (int i = 0; i < nNumActiTowers; ++i)
                {
                    TowersNames.Add(SecurePrefs.GetString("ActiTower" + i.ToString(), string.Empty));
                }

                Dictionary<GameObject, GUITowerButton>.Enumerator it = m_vAllIcons.GetEnumerator();
                while (it.MoveNext())
                {

                    for (int nCurrentTower = 0; nCurrentTower < TowersNames.Count; nCurrentTower++)
                    {

                        // Matches the button's object name, the same name Save stored. Removing
                        // the matched name lets each stored name add at most one icon.
                        if (TowersNames[nCurrentTower] == it.Current.Value.name)
                        {
                            m_vActiveIcons.Add(it.Current.Value);
                            TowersNames.RemoveAt(nCurrentTower);
                            break;
                        }
                    }

                }
                InitIconsPos();
            }
        }
    }


    #endregion

    /*End Class TowerIconManager*/

    /*Class GUICamera*/
    #region

    public const int ICON_SIZE = 50;
    /// <summary>
    /// Together with ICON_SIZE and ICON_OFFSET_FROM_RIGHT, these constants set the icon bar's
    /// spacing and its gap from the right screen edge.
    /// </summary>
    public const int ICON_HALF_SIZE = ICON_SIZE / 2;
    public const int ICON_OFFSET_FROM_RIGHT = 10;

    /// <summary>
    /// Set in Awake to the most recently woken component; the icon manager reads the screen corner
    /// through it.
    /// </summary>
    public static GUICamera instance;
    public GameObject _TowerIcons;
    public Camera _GUICamera;
    public DialogPauseMenu _GODialogPause;
    public GameObject _GODialogEndGame;
    public DialogEndGame _CODialogEndGame;
    public DialogTutorial _GODialogTutorial;
    public DialogGeneral _CODialogGeneral;
    public DialogConfirm _CODialogConfirm;
    public GameObject _GOBtnPause;
    public DialogManager _DialogManager;
    public GUIButtonPlay _BtnSpeedUp;
    public GUIButtonPause _BtnPause;
    public DialogTimer _CODialogTimer;
    public DialogFadeInOut _Darken;
    public GUIButtonNewMonster _ButtonNewEnemy;

    /// <summary>
    /// Built with the component, but it stays empty until Awake fills it from _TowerIcons.
    /// </summary>
    private TowerIconManager m_COIconManager = new TowerIconManager();
    /// <summary>
    /// True while the stage scene loads additively; Update watches the load only while this is set.
    /// </summary>
    private bool m_bLoadingStage = false;
    /// <summary>
    /// When true, EvMouseLBBtnPressed ignores clicks; IsGuiButtonPressed does not check it.
    /// </summary>
    private bool m_bLockAllGUI = false;
    /// <summary>
    /// World positions of the screen's top-right and bottom-left corners, taken once from the GUI
    /// camera in Awake.
    /// </summary>
    private Vector3 m_vRTScreenWorldPos;
    private Vector3 m_vLBScreenWorldPos;
    private GameObject m_GOTextMoney;
    private AsyncOperation m_AsyncOperation;

    public Camera COGUICamera { get { return _GUICamera; } }
    public Vector3 RTWordToScreenPos { get { return m_vRTScreenWorldPos; } }
    public Vector3 LBWordToScreenPos { get { return m_vLBScreenWorldPos; } }

    public bool LockAllGUI { get { return m_bLockAllGUI; } set { m_bLockAllGUI = value; } }
    public bool LockBtnSpeedUp { get { return _BtnSpeedUp.Locked; } set { _BtnSpeedUp.Locked = value; } }
    public bool LockBtnPause { get { return _BtnPause.Locked; } set { _BtnPause.Locked = value; } }
    /// <summary>
    /// Write-only: it forwards to the icon manager, which sets the lock on every shown icon.
    /// </summary>
    public bool LockTowers { set { m_COIconManager.LockTowers = value; } }

    void Awake()
    {

        // A second copy only logs a message, then still takes over the instance.
        if (instance != null)
        {
            Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
        }

        instance = this;
        transform.position = Vector3.zero;
        _GODialogEndGame.active = false;

        // The corners are taken once here, so later changes in screen size do not move the icon
        // layout.
        m_vRTScreenWorldPos = _GUICamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
        m_vLBScreenWorldPos = _GUICamera.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
        // Without a Level in the scene, the stage whose name is stored in the prefs loads on top
        // of this one, and the loading bar starts at 0.2.
        if (!Level.instance)
        {
            m_AsyncOperation = Application.LoadLevelAdditiveAsync(SecurePrefs.GetString("LoadingStageName", string.Empty));
            m_bLoadingStage = true;
            GUILoadingScreen2.instance.LoadingProgress = 0.2f;
        }


        // Event handlers are added here and must be removed in OnDestroy, because static events
        // would otherwise still reference this destroyed component.
        m_COIconManager.InitAllIcons(_TowerIcons);
        GUILoadingScreen2.EvEndFadeOut += EvFadeOutEnd;
        DialogPauseMenu.EventBtnResumePressed += EvDlgPauseBtnResumePressed;
        DialogPauseMenu.EventBtnRestartPressed += EvDlgPauseBtnRestartPressed;
        DialogPauseMenu.EventBtnQuitPressed += EvDlgPauseBtnQuitPressed;
        DialogEndGame.EventBtnRestartPressed += EvDlgSummaryBtnRestartPressed;
    }

    void Start()
    {
        GUILoadingScreen2.instance.SetVisible();
        // With the stage already present, the GUI is set up at once and Update is turned off.
        if(!m_bLoadingStage)
        {
            StartCoroutine(InitGuiForStage());
            enabled = false;
        }
    }

    void Update()
    {
        if (m_bLoadingStage)
        {
            // Each frame the bar gains 0.05 while staying below 1: starting from 0.2 it stops
            // after 15 frames near 0.95 until the load ends.
            if (!m_AsyncOperation.isDone)
            {
                if (GUILoadingScreen2.instance.LoadingProgress + 0.05f < 1f)
                {
                    GUILoadingScreen2.instance.LoadingProgress += 0.05f;
                }
            }
            else
            {
                // Once the load ends, setup starts once and the component is turned off, so Update
                // cannot start it again.
                StartCoroutine(InitGuiForStage());
                enabled = false;
            }
        }
        else
        {
            enabled = false;
        }
    }

    void OnDrawGizmos()
    {
        // Draws a 320 by 480 rectangle centred on this object in the editor view.
        Gizmos.DrawLine(transform.position + new Vector3(-160f, -240f, 0), transform.position + new Vector3(-160f, 240f, 0));
        Gizmos.DrawLine(transform.position + new Vector3(-160f, -240f, 0), transform.position + new Vector3(160f, -240f, 0));
        Gizmos.DrawLine(transform.position + new Vector3(160f, 240f, 0), transform.position + new Vector3(160f, -240f, 0));
        Gizmos.DrawLine(transform.position + new Vector3(160f, 240f, 0), transform.position + new Vector3(-160f, 240f, 0));
    }

    public IEnumerator InitGuiForStage()
    {
        // Every tower the level offers becomes a basic icon and is shown before the menus are
        // reset.
        for (int i = 0; i < Level.instance.m_tAvailableTowers.Length; i++)
        {
            m_COIconManager.AddBasicIcon(Level.instance.m_tAvailableTowers[i]);
        }
        m_COIconManager.InitIconsPos();

        HideEndGameMenu();
        ShowPauseMenu(false);

        GUIMenuTowerBrain.instance.InitMenu();

        int nIsGameSaved = SecurePrefs.GetInt("IsSaveGame", 0);

        // A saved game loads only after the level says it can, checked once per frame; only then
        // does the loading screen fade out.
        if(nIsGameSaved == 1)
        {
            while (!Level.instance.CanLoadGame())
                yield return null;

            Level.instance.LoadGame();
        }

        // Fading out leads to EvFadeOutEnd, which passes the end of loading on to the level.
        GUILoadingScreen2.instance.LoadingProgress = 1f;
        GUILoadingScreen2.instance.ActivateFadeOut();
        yield return null;
    }

    public bool IsGuiButtonPressed()
    {
        // While the loading screen component is on, all input counts as handled by the GUI.
        if (GUILoadingScreen2.instance.enabled == true)
            return true;

        if (Input.GetMouseButtonDown(0))
        {
            return CheckRayHit(Input.mousePosition);
        }
        return false;
    }

    public void ShowPauseMenu(bool bVisible)
    {
        if (bVisible)
        {
            _DialogManager.ShowDialog(_GODialogPause.name);
            _GOBtnPause.SendMessage("HideButton");
        }
        else
        {
            _DialogManager.HideDialog(_GODialogPause.name);
            _GOBtnPause.SendMessage("ShowButton");
        }
    }

    public void ShowDialogTutorial(bool bVisible, MenuHelp.EUnlockHelp eEventId)
    {
        if (bVisible)
        {
            print("ShowDialogTutorial "+ bVisible);
            _DialogManager.ShowDialog(_GODialogTutorial.name);
            _GODialogTutorial.SetTutorialVisible(eEventId, bVisible);
        }
        else
        {
            _DialogManager.HideDialog(_GODialogTutorial.name);
        }
    }

    public void ShowDialogTimer(bool bVisible)
    {
        if (bVisible)
        {
            _DialogManager.ShowDialog(_CODialogTimer.name);
        }
        else
        {
            _DialogManager.HideDialog(_CODialogTimer.name);
        }
    }

    public void ShowButtonNewEnemy(bool bVisible, MenuHelp.EUnlockHelp eID)
    {
        _ButtonNewEnemy.UnlockID = eID;
        _ButtonNewEnemy.Visible = bVisible;
    }

    public void ShowDialogConfirm(bool bVisible, bool bRestart)
    {
        if (bVisible)
        {
            _DialogManager.ShowDialog(_CODialogConfirm.name);
            _CODialogConfirm.InitText(bRestart);
        }
        else
        {
            _DialogManager.HideDialog(_CODialogConfirm.name);
        }
    }

    public void SetTutorialVisible(MenuHelp.EUnlockHelp eEventId, bool bVisible)
    {
        _GODialogTutorial.SetTutorialVisible(eEventId, bVisible);
    }

    public bool IsPauseMenuVisible()
    {
        return _GODialogPause.Visible;
    }

    public void ShowEndGameMenu()
    {
        _GODialogEndGame.SetActiveRecursively(true);
        _DialogManager.ShowDialog(_GODialogEndGame.name);
        _Darken.Visible = true;
    }

    public void HideEndGameMenu()
    {
        _DialogManager.HideDialog(_GODialogEndGame.name);
        _GODialogEndGame.SetActiveRecursively(false);
        _GOBtnPause.SendMessage("ShowButton");
        _Darken.Visible = false;
    }

    public void ShowDialogGeneral(bool bVisible, string strText, DialogGeneral.EMessageType eMsgType)
    {
        if (bVisible)
        {
            _DialogManager.ShowDialog(_CODialogGeneral.name);
            _CODialogGeneral.SetText(strText, eMsgType);
        }
        else
        {
            // The text is set before the dialog is hidden as well as when it is shown.
            _CODialogGeneral.SetText(strText, eMsgType);
            _DialogManager.HideDialog(_CODialogGeneral.name);
        }
    }

    public void HideDialogGeneral()
    {
        // Passes the current text back, so hiding changes only the message type, which becomes
        // NONE.
        ShowDialogGeneral(false, _CODialogGeneral.GetText(), DialogGeneral.EMessageType.NONE);
    }

    public bool IsEndGameMenuVisible()
    {
        return _CODialogEndGame.Visible;
    }

    public void SaveGame()
    {
        m_COIconManager.Save();
    }

    public void SimulateBackPressed()
    {
        // Back closes the pause dialog if it is open, and opens it through the pause button
        // otherwise.
        if (_GODialogPause.Visible)
        {
            _GODialogPause.EvButtonResume();
        }
        else
        {
            _BtnPause.EvClick();
        }
    }

    public void Load()
    {
        m_COIconManager.Load();
    }

    public GameObject GetTowerPrefab(string strTowerName)
    {
        return m_COIconManager.GetTowerPrefab(strTowerName);
    }

    private bool CheckRayHit(Vector3 vTouchPos)
    {
        // Open dialogs get the click first; if one handles it, no button is raycast.
        if (_DialogManager.NumOpenedDialogs != 0 && _DialogManager.EvMouseButtonDown(vTouchPos))
        {
            return true;
        }
        // The ray comes from the second entry of Camera.allCameras, not from _GUICamera, so the
        // camera order decides which view is tested.
        Ray ray = Camera.allCameras[1].ScreenPointToRay(new Vector3(vTouchPos.x, vTouchPos.y, 0f));
        RaycastHit[] rayHits = Physics.RaycastAll(ray, Mathf.Infinity, 256);
        bool bButtonPressed = false;
        // Every active hit tagged GUIButton receives EvClick, so overlapping buttons can all fire
        // on one click; the result is true if any fired.
        for (int i = 0; i < rayHits.Length; i++)
        {
            RaycastHit rayHit = rayHits[i];
            if (rayHit.collider.gameObject.active && rayHit.collider.gameObject.tag == "GUIButton")
            {
                rayHit.collider.gameObject.SendMessage("EvClick");
                bButtonPressed = true;
            }
        }
        return bButtonPressed;
    }

    public void EvDlgPauseBtnResumePressed()
    {
        ShowPauseMenu(false);
    }

    public void EvDlgPauseBtnRestartPressed()
    {
        ShowPauseMenu(false);
        EvRestartStage();
    }

    public void EvDlgSummaryBtnRestartPressed()
    {
        HideEndGameMenu();
        EvRestartStage();
    }

    public void EvDlgPauseBtnQuitPressed()
    {
        // Quitting clears the saved-game flag and stores the stage name to load next before the
        // loading screen fades in.
        HideEndGameMenu();
        SecurePrefs.SetInt("IsSaveGame", 0);
        SecurePrefs.SetString("LoadingStageName", "Planeta");
        GUILoadingScreen2.instance.ActivateFadeIn();
    }

    void EvFadeOutEnd()
    {
        Level.instance.EvLoadingScreenFadeOutEnd();
    }

    public bool EvMouseLBBtnPressed(int nTouchIndex)
    {
        if (!m_bLockAllGUI)
        {
            return CheckRayHit(Input.mousePosition);
        }
        return false;
    }

    public void EvRestartStage()
    {
        // Icons always reset; the tower menu and stage restart only when a TowerBrain exists.
        m_COIconManager.Restart();
        if (TowerBrain.instance != null)
        {
            GUIMenuTowerBrain.instance.HideMenu();
            GUIMenuTowerBrain.instance.Restart();
            TowerBrain.instance.RestartStage();
        }
    }

    public void UnlockTower(GameObject goTower)
    {
        m_COIconManager.EnableIcon(goTower);
    }

    public void LockTower(GameObject goTower, bool bLock)
    {
        m_COIconManager.LockTower(goTower, bLock);
    }

    public void BounceTower(GameObject goTower, bool bBounce)
    {
        m_COIconManager.BounceTower(goTower, bBounce);
    }

    public void EvBuyTowerDropCoin()
    {
        // Buying this tower removes its icon from the bar by name, and selling it brings the icon
        // back, so only one can be placed at a time.
        m_COIconManager.DisableIcon("Tower Drop Coins");
    }

    public void EvSellTowerDropCoin()
    {
        m_COIconManager.EnableIcon("Tower Drop Coins");
    }

    public List<GUITowerButton> GetActiveTowers()
    {
        return m_COIconManager.GetActiveTowers();
    }

    public GameObject GetActiveTower(string strTowerName)
    {
        return m_COIconManager.GetActiveTower(strTowerName);
    }

    void OnDestroy()
    {
        // Each handler added in Awake is removed here.
        GUILoadingScreen2.EvEndFadeOut -= EvFadeOutEnd;
        DialogPauseMenu.EventBtnResumePressed -= EvDlgPauseBtnResumePressed;
        DialogPauseMenu.EventBtnRestartPressed -= EvDlgPauseBtnRestartPressed;
        DialogPauseMenu.EventBtnQuitPressed -= EvDlgPauseBtnQuitPressed;
        DialogEndGame.EventBtnRestartPressed -= EvDlgSummaryBtnRestartPressed;
    }

    #endregion
    /*End Class GUICamera*/
}
