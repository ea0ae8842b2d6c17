/*
 * Shows help alerts that introduce new enemies and power-ups while the stage is being played.
 * Awake subscribes to static events for wave activation, the start of wave emission, power-up
 * pickup, the dialog OK button and game restart, and OnDestroy removes the same handlers. Each
 * handler looks for configured entries that match the event and passes their help id to
 * GUICamera.instance.ShowButtonNewEnemy. Power-up entries keep a done flag, so each one fires once
 * until RestartStage clears the flags and hides the button.
 */
using UnityEngine;
using System;

/// <summary>
/// Script for controlling the first stage where the new enemies popup during your playing to alert what they can do
/// </summary>
[AddComponentMenu("Scripts/GUI/Tutorial")]
public class Tutorial : TTutorial
{

    #region VARIABLES
    //Number of wave where the game have to popup the new alert that there is a new enemy
    public TutorialWaveData[] _TutorialWaveActivated;

    public TutorialWaveData[] _TutorialWaveEmitting;

    public TutorialPowerUpData[] _TutorialCatchPowerup;
    #endregion

    #region Awake | Start | Update
    public override void Awake()
    {
        // Disabling the component stops Unity's per-frame callbacks, but the handlers still run
        // because they are attached straight to static events.
        enabled = false;

        DialogTutorial.EventBtnOkPressed += EvDlgTutorialBtnOkPressed;
        GameStatus.EventWaveActivated += EvWaveActivated;
        Wave.EventWaveStartedEmiting += EvWaveEmitting;
        PowerUpManager.EventPowerUpCatched += EvCatchedPowerup;
        Level.EventGameRestart += RestartStage;
    }

	#endregion

	public void EvDlgTutorialBtnOkPressed()
    {
    }

    #region Events
    private void EvWaveActivated(Wave coWave)
    {
        for (int i = 0; i < _TutorialWaveActivated.Length; i++)
        {
            // Wave entries have no done flag, so every matching entry fires each time that WaveID
            // is activated. For example, two entries with _WaveIndex 3 make two calls, and the
            // later entry's help id is passed last.
            if (_TutorialWaveActivated[i]._WaveIndex == coWave.WaveID)
            {
               GUICamera.instance.ShowButtonNewEnemy(true, _TutorialWaveActivated[i]._HelpID);
            }
        }
    }

    private void EvWaveEmitting(Wave coWave)
    {
        for (int i = 0; i < _TutorialWaveEmitting.Length; i++)
        {
            if (_TutorialWaveEmitting[i]._WaveIndex == coWave.WaveID)
            {
                GUICamera.instance.ShowButtonNewEnemy(true, _TutorialWaveEmitting[i]._HelpID);
            }
        }
    }

    private void EvCatchedPowerup(PowerUpStage.EPowerUp ePowerUp)
    {
        for (int i = 0; i < _TutorialCatchPowerup.Length; i++)
        {
            // The done flag lets a power-up's alert appear only the first time it is caught. If
            // Shield is caught twice, the second catch finds m_bDone true and shows nothing.
            if (_TutorialCatchPowerup[i]._PowerUpID == ePowerUp && !_TutorialCatchPowerup[i].m_bDone)
            {
                GUICamera.instance.ShowButtonNewEnemy(true, _TutorialCatchPowerup[i]._HelpID);
                _TutorialCatchPowerup[i].m_bDone = true;
            }
        }
    }
	#endregion

	private void OnDestroy()
	{
		DialogTutorial.EventBtnOkPressed -= EvDlgTutorialBtnOkPressed;
		GameStatus.EventWaveActivated -= EvWaveActivated;
		Wave.EventWaveStartedEmiting -= EvWaveEmitting;
		PowerUpManager.EventPowerUpCatched -= EvCatchedPowerup;
		Level.EventGameRestart -= RestartStage;
	}

    public override void RestartStage()
    {
        
        // Passing false with HELP_UNLOCK_NOTHING hides any alert that is still showing before the
        // flags are reset.
        GUICamera.instance.ShowButtonNewEnemy(false, MenuHelp.EUnlockHelp.HELP_UNLOCK_NOTHING);
        for (int i = 0; i < _TutorialCatchPowerup.Length; i++)
            _TutorialCatchPowerup[i].m_bDone = false;
    }

    #region Classes
    [System.Serializable]
    public class TutorialWaveData
    {
        //Wave id for showing the alert
        public int _WaveIndex;

        public MenuHelp.EUnlockHelp _HelpID = MenuHelp.EUnlockHelp.HELP_UNLOCK_NOTHING;
    }


    [System.Serializable]
    public class TutorialPowerUpData
    {
        public PowerUpStage.EPowerUp _PowerUpID;

        /// <summary>
        /// The flag is still a public serialized field, but it is hidden in the Inspector because
        /// only this runtime code sets it.
        /// </summary>
        [HideInInspector]
        public bool m_bDone;

        public MenuHelp.EUnlockHelp _HelpID = MenuHelp.EUnlockHelp.HELP_UNLOCK_NOTHING;
    }
    #endregion
}
