/*
 * Reads mouse and Escape input once per frame after Update and routes a left-button press by game
 * state: first to collectibles on physics layer 13, then to the GUI camera, and only in normal
 * play to towers on layer 14. A tower hit either forwards a click to a brain tower or selects a
 * pressable tower, calling its OnClick and remembering it so UnselectTower can later hide the
 * select menu. MouseInputLocked suspends all of this, Escape handling included.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Inne/CameraInput")]
// Script determines which objects the camera is focused on and sends commands to it's level manager.
public class GameInput : MonoBehaviour
{
    public const float TIME_TO_SHOW_TOWER_MENU = 0.2f;
    public static GameInput instance;
    GameObject m_GOLastTowerPressed = null;
    int m_nTouchId = 0;
    float m_fTimerTowerPressed = 0f;

    bool m_bMouseInputLocked = false;
    bool KILL_MONSTERS_BY_PRESS = false;

    void Awake()
    {
        if (instance != null)
            Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);

        instance = this;
    }

    void LateUpdate()
    {
        if (m_bMouseInputLocked) return;
		
		if ( Level.instance.StageState == Level.EGameState.MODE_NORMAL || Level.instance.StageState == Level.EGameState.PAUSE )
		{
			if ( Input.GetKeyUp( KeyCode.Escape ) )
			{
				GUICamera.instance.SimulateBackPressed();
			}
		}
		
        // Outside normal play a press reaches collectibles (only in END_GAME, see
        // CheckRayHitCoinsGems) or else the GUI; towers are never tested.
        if (Level.instance.StageState != Level.EGameState.MODE_NORMAL)
        {
            m_fTimerTowerPressed = 0f;
            if (Input.GetMouseButtonDown(0))
            {
                Ray coRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (!CheckRayHitCoinsGems(coRay))
                    GUICamera.instance.EvMouseLBBtnPressed(0);
            }
            if (Input.GetMouseButtonUp(0))
                m_fTimerTowerPressed = 0f;
            return;
        }

        // The state is MODE_NORMAL at this point, so only an ongoing tower drag blocks tower
        // picking.
        if (Level.instance.StageState != Level.EGameState.MODE_BUILD && !Level.instance.IsDragingTower())
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray coRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (!CheckRayHitCoinsGems(coRay))
                {
                    // Towers are tested only when the GUI reports it did not consume the press.
                    if (!GUICamera.instance.EvMouseLBBtnPressed(0))
                        CheckRayHitTowers(coRay, 0);
                }
                else
                    UnselectTower();
            }
        }
    }

    bool CheckRayHitCoinsGems(Ray coRay)
    {
        
        if (Level.instance.StageState == Level.EGameState.MODE_NORMAL || Level.instance.StageState == Level.EGameState.END_GAME)
        {
            RaycastHit[] tCoHits;
            // Every collider on layer 13 along the ray gets EvMouseLBClick with its world hit
            // point, not just the nearest one.
            tCoHits = Physics.RaycastAll(coRay, Mathf.Infinity, 1 << 13);

            for (int i = 0; i < tCoHits.Length; ++i)
                tCoHits[i].collider.gameObject.SendMessage("EvMouseLBClick", tCoHits[i].point);

			if ( tCoHits.Length > 0 )
				return true;
			return false;
        }
		return false;
    }

    bool CheckRayHitTowers(Ray coRay, int nTouchIndex)
    {
        RaycastHit[] tCoHits;
        tCoHits = Physics.RaycastAll(coRay, Mathf.Infinity, 1 << 14);
        bool bHitBrain = false;
        bool bHitTower = false;

        // Brain towers are recognised by tag; any such hit takes priority and skips tower
        // selection entirely.
        for (int i = 0; i < tCoHits.Length; ++i)
            if (tCoHits[i].collider.gameObject.tag == "BrainTower")
            {
                tCoHits[i].collider.gameObject.SendMessage("EvMouseLBClick", tCoHits[i].point);
                bHitBrain = true;
            }

        if (!bHitBrain)
        {
            if (tCoHits.Length == 0)
                UnselectTower();

            GUIMenuTowerBrain.instance.HideMenu();

            Tower towerCO;

            for (int i = 0; i < tCoHits.Length; ++i)
            {
                // Every non-brain collider on layer 14 must carry a Tower component, as the result
                // is used without a null check.
                towerCO = tCoHits[i].collider.gameObject.GetComponent<Tower>();
                if( towerCO.CanBePressed && !GUIMenuTowerSelect.instance.IsOverTower( towerCO ) )
                {
                    bHitTower = true;
                    UnselectTower();
                    // If several qualifying towers are hit, the last one in the RaycastAll result
                    // wins, and that array is not ordered by distance.
                    m_GOLastTowerPressed = tCoHits[i].collider.gameObject;
                    // The finger id is stored only when enough touches are active; with mouse
                    // input it keeps its previous value.
                    if (Input.touchCount > nTouchIndex)
                    {
                        m_nTouchId = Input.touches[nTouchIndex].fingerId;
                    }
                }
            }

            if (m_GOLastTowerPressed != null)
            {
                m_GOLastTowerPressed.GetComponent<Tower>().OnClick();
                bHitTower = true;
            }

        }
        else
        {
            UnselectTower();
        } 

        if (bHitTower || bHitBrain)
            return true;

        UnselectTower();
        return false;
    }

    bool CheckHitMonster(Vector3 vTouchPos)
    {
        // With the flag false, its initial value, the method does nothing and still returns true;
        // otherwise the first monster returned within 0.1 units of the touch point, projected to y
        // = 0, takes 100 damage.
        if (KILL_MONSTERS_BY_PRESS)
        {
            Debug.LogWarning("DO USUNIECIA W KONCOWEJ WERSJI");
            List<MonsterManager.CMonsterDistPair> tlPrtMon = new List<MonsterManager.CMonsterDistPair>();
            Vector3 vWorldPos = Camera.main.ScreenToWorldPoint(vTouchPos);
            vWorldPos.y = 0.0f;
            MonsterManager.instance.GetMonstersInRangeSorted(ref tlPrtMon, vWorldPos, 0.1f);
            if (tlPrtMon.Count > 0)
            {
                tlPrtMon[0].m_COObj.Hit(100.0f);
            }
        }
        return true;
    }

    void UnselectTower()
    {
        // Hides the select menu only when a tower is remembered, so repeated calls do nothing.
        if (m_GOLastTowerPressed)
        {
            GUIMenuTowerSelect.instance.HideMenu();
            m_GOLastTowerPressed = null;
        }
    }

    void OnDrawGizmos()
    {
    }

    public bool MouseInputLocked
    {
        get
        {
            return m_bMouseInputLocked;
        }

        set
        {
            m_bMouseInputLocked = value;
        }
    }



};
