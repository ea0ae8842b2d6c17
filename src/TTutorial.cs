/*
 * Base tutorial with empty virtual hooks for subclasses to override, plus helpers that turn
 * power-ups and research names into tutorial events. By default it never waits for a first tower
 * and EnableTutorial refuses every event.
 */
using UnityEngine;

public class TTutorial : MonoBehaviour {
    /// <summary>
    /// NOTHING is the result for any input the helpers do not map.
    /// </summary>
    public enum ETutorialEvent {
        TAKE_METEOR,
        TAKE_TORNADO,
        TAKE_STORM,
        TAKE_SLOW_CLOUD,
        TAKE_SHOWER_COIN,
        TAKE_UPGRADE_ALL_TOWERS,
        TAKE_EARTHQUAKE,
        TAKE_MONSTER_KILLER,
        TAKE_COIN,
        CATCH_POWER_UP,
        END_RESEARCH_TOWER_SLOW,
        END_RESEARCH_TOWER_MONEY,
        END_RESEARCH_TOWER_TESLA,
        END_RESEARCH_TOWER_TWIN,
        END_RESEARCH_TOWER_LASER,
        END_RESEARCH_TOWER_GENERAL,
        START_STAGE,
        NOTHING,
    }

    public virtual bool IsWaitForFirstTower { get { return false; } }

    public virtual void Awake() { }

    public virtual void Start() { }

    public virtual void Update() { }

    public virtual bool EnableTutorial( ETutorialEvent TutorialEvent ) { return false; }

    public virtual void OnGUI() { }

    public virtual void RestartStage() { }

    /// <summary>
    /// Maps each of the eight handled power-ups to its TAKE event; any other value logs an error
    /// and returns NOTHING.
    /// </summary>
    protected ETutorialEvent GetPowerUpEvent( PowerUpStage.EPowerUp ePowerUp )
    {
        switch( ePowerUp )
        {
            case PowerUpStage.EPowerUp.EARTHQUAKE:      return ETutorialEvent.TAKE_EARTHQUAKE;
            case PowerUpStage.EPowerUp.MONEY_RAIN:      return ETutorialEvent.TAKE_SHOWER_COIN;
            case PowerUpStage.EPowerUp.UPGRADE_ALL_TOWERS: return ETutorialEvent.TAKE_UPGRADE_ALL_TOWERS;
            case PowerUpStage.EPowerUp.METEOR_SHOWER:   return ETutorialEvent.TAKE_METEOR;
            case PowerUpStage.EPowerUp.SLOW_CLOUD:      return ETutorialEvent.TAKE_SLOW_CLOUD;
			case PowerUpStage.EPowerUp.STORM_CLOUD:     return ETutorialEvent.TAKE_STORM;
			case PowerUpStage.EPowerUp.MONSTER_CRASHER: return ETutorialEvent.TAKE_MONSTER_KILLER;
			case PowerUpStage.EPowerUp.TORNADO:			return ETutorialEvent.TAKE_TORNADO;
            default:
                Debug.LogError( "Nie obsluzono Power Up - " + ePowerUp );
                break;
        }
        return ETutorialEvent.NOTHING;
    }

    /// <summary>
    /// Matches exact research names, case included, so "Tower Drop Coins" gives the money tower
    /// event. Any other name logs an error and returns NOTHING.
    /// </summary>
    protected ETutorialEvent GetReasearchEvent( string strName )
    {
        switch( strName )
        {
            case "Tower Twin": return ETutorialEvent.END_RESEARCH_TOWER_TWIN;
            case "Tower Tesla": return ETutorialEvent.END_RESEARCH_TOWER_TESLA;
            case "Tower Slow": return ETutorialEvent.END_RESEARCH_TOWER_SLOW;
            case "Tower Laser": return ETutorialEvent.END_RESEARCH_TOWER_LASER;
            case "Tower General": return ETutorialEvent.END_RESEARCH_TOWER_GENERAL;
            case "Tower Drop Coins": return ETutorialEvent.END_RESEARCH_TOWER_MONEY;
        }
        Debug.LogError( "Nie uwzgledniono tej nazwy w brainie = " + strName );
        return ETutorialEvent.NOTHING;
    }
}
