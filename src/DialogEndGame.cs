/*
 * Runs the end-of-stage dialog as a frame-driven state machine. Setting Visible to true resets
 * every counter and label, picks the won or lost layout and disables the component until
 * EvPopUpEnd re-enables it. Update then reveals one green crystal per interval and shows the
 * perfect icon when it was earned. It next counts the time, monster, gem and coins-and-towers
 * scores up along an animation curve before showing the hi-score. A click during any stage after
 * the crystals jumps straight to the final figures; buttons only react after EvPopUpEnd.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Dialogs/DialogEndGame")]
public class DialogEndGame : TDialog
{
    public delegate void delegateVoid();

    /// <summary>
    /// Declaration order is not run order: the Update* methods go from UPDATE_GEMS to
    /// UPDATE_PERFECT_ICON, then the time, monsters, gems and towers tallies, then UPDATE_HISCORE,
    /// UPDATE_GLOBAL_RANK and finally NOTHING.
    /// </summary>
    private enum EState
    {
        NOTHING, UPDATE_GEMS, UPDATE_PERFECT_ICON, UPDATE_POINTS_TIME, UPDATE_POINTS_MONSTERS, UPDATE_POINTS_TOWERS, UPDATE_POINTS_GEMS,UPDATE_POINTS_COINS,UPDATE_HISCORE, UPDATE_GLOBAL_RANK
    }

    public GUICtrlAnim _PerfectIcon;
    
    public GameObject _BackgroundWon;    
    public GameObject _BackgroundLost;
    public GameObject _FailIcon;


    public GameObject _Poswiata;
    public GameObject _FxWon;
    public DialogScaleInOut _NewHiScore;
    public GUILeaderboardRank _StageRank;

    public AudioSource _SfxPerfectIcon;
    public AudioSource _SfxArcadePoints;
    public SoundEffects _SfxWinBackground;
    public AudioSource _SfxButtonNextPressed;
    public AudioSource _SfxButtonRestartPressed;
 

    public Texture2D _GemTexture;
    public Texture2D _NewGemTexture;

    /// <summary>
    /// Seconds between two crystal reveals, and also the delay before the perfect icon appears,
    /// since both stages read m_fTimer.
    /// </summary>
    public float _ShowTimeBtwCrystals=0.5f;
    /// <summary>
    /// Maps the elapsed fraction (0 to 1) of _TimeShowingPoints to the fraction of each score
    /// shown; _TimeShowingPoints is the length of each tally step and of the hi-score and rank
    /// pauses.
    /// </summary>
    public AnimationCurve _AnimShowingPoints;
    public float _TimeShowingPoints=0.5f;

    public AudioSource _SfxNewHiScore;
    public AudioSource _SfxGlobalScore;

    public TextMesh _TextHiScore;
    public TextMesh _TextNamePoints;
    public TextMesh _TextPoints;
    public TextMesh _TextTotalPoints;
    public TextMesh _TextNameTotalPoints;
  
    public GameObject[] _GreenCrystals;
    
    /// <summary>
    /// Hi-score on screen: it starts at PrevHiScore and only rises, so UpdateHiScorePoints plays
    /// the new hi-score effects at most once per showing.
    /// </summary>
    private int m_nHiScore;
    
    /// <summary>
    /// Timer for the crystal and perfect-icon stages; m_fTimerShowingPoints times the tally,
    /// hi-score and rank stages and is reset to zero at each hand-over.
    /// </summary>
    private float m_fTimer;
    private int m_nCurrentCrystal;

    private Vector3 m_vInitScale;
    /// <summary>
    /// Number of crystals, counted back from the current life, that get _NewGemTexture.
    /// </summary>
    private int m_nJustUnlockedGems;
    private float m_fTimerShowingPoints;
   

    //Estado interno	
    private EState m_eCurrentState;

    //Aactualizar puntuación
    private int m_nCurrentPointsTime;
    private int m_nCurrentPointsMonsters;
    private int m_nCurrentPointsTowers;
    private int m_nCurrentPointsGems; 
    private int m_nCurrentPointsCoins;
    private int m_nCurrentPointsTotal;

    /// <summary>
    /// True when the score panel is hidden (lost stage or Stage1.0); the flow then stops after the
    /// perfect-icon stage and the hi-score is left unchanged.
    /// </summary>
    private bool m_bShowingPointsDisabled;
    /// <summary>
    /// Gates ButtonPressed: cleared whenever Visible is set and raised only in EvPopUpEnd.
    /// </summary>
    private bool m_bEndShowing;

    /// <summary>
    /// Static, so listeners subscribe once for every instance; it is raised from EvBtnResetPressed.
    /// </summary>
    public static event DialogEndGame.delegateVoid EventBtnRestartPressed;

    public override void Awake()
    {
        base.Awake();

        // Cached so each showing can restore the scale before the pop-up animation plays.
        m_vInitScale = transform.localScale;
    }

	// Update is called once per frame
    private void Update()
    {
        // Runs only while the component is enabled, which the Visible setter turns off until
        // EvPopUpEnd.
        switch (m_eCurrentState)
        {
            case EState.NOTHING: break;
            case EState.UPDATE_GEMS: UpdateGems(); break;
            case EState.UPDATE_PERFECT_ICON: UpdatePerfectIcon(); break;
            case EState.UPDATE_POINTS_TIME: UpdatePointsTime(); break;
            case EState.UPDATE_POINTS_MONSTERS: UpdatePointsMonsters(); break;
            case EState.UPDATE_POINTS_GEMS: UpdatePointsGems(); break;
            case EState.UPDATE_POINTS_TOWERS: UpdatePointsTowers(); break;
            case EState.UPDATE_POINTS_COINS: UpdatePointsCoins(); break;
            case EState.UPDATE_HISCORE: UpdatePointsHiscore(); break;
            case EState.UPDATE_GLOBAL_RANK: UpdateStagelRank(); break;
            
        }
        // Skip: a click during any stage after the crystals, including UPDATE_PERFECT_ICON, writes
        // the final values straight from GameStatus, shows the hi-score line and ends in NOTHING.
        if (Input.GetMouseButtonDown(0) && m_eCurrentState!=EState.NOTHING && m_eCurrentState!=EState.UPDATE_GEMS)
        {
            
            _TextHiScore.gameObject.SetActiveRecursively(true);
            
            m_nCurrentPointsTime = GameStatus.instance.TimePoints;
            m_nCurrentPointsMonsters = GameStatus.instance.MonstersPoints;
            m_nCurrentPointsGems = GameStatus.instance.GemsPoints;
            // Towers and coins are shown as one Coins & Towers figure, as in UpdatePointsTowers.
            m_nCurrentPointsTowers = GameStatus.instance.TowersPoints + GameStatus.instance.CoinsPoints;
            m_nCurrentPointsTotal = m_nCurrentPointsTime +  m_nCurrentPointsMonsters + m_nCurrentPointsGems +  m_nCurrentPointsTowers;

            _TextPoints.text = m_nCurrentPointsTime.ToString() + "\n" + m_nCurrentPointsMonsters.ToString() + "\n" + m_nCurrentPointsGems.ToString() + "\n" + m_nCurrentPointsTowers.ToString() + "\n";

            m_fTimerShowingPoints = 0f;
            _SfxArcadePoints.Stop();
            // Same text UpdateStagelRank writes, so skipping and waiting end with identical
            // labels.
            _TextNamePoints.text = "Time Bonus:\nMonsters:\nGems:\nCoins & Towers:\n-----------------------\n\n\nHi-Score:\n";
            _TextTotalPoints.text = m_nCurrentPointsTotal.ToString();
            _TextNameTotalPoints.text = "Total Score:";
            // Calling it again after the hi-score stage changes nothing, because m_nHiScore
            // already holds the new value.
            UpdateHiScorePoints();
            CheckFailAnim();
            m_eCurrentState = EState.NOTHING;
        }
    }

    private void UpdateGems()
    {
        // Reveals crystals while slots and lives remain, and bonus stages move on at once.
        // Example: with 5 slots and CurrentLife 3, indices 0 to 2 appear and the next frame moves
        // on.
        if (m_nCurrentCrystal<_GreenCrystals.Length && m_nCurrentCrystal<GameStatus.instance.CurrentLife && !Level.instance.IsBonusStage)
        {
            m_fTimer += Time.deltaTime;
            if (m_fTimer >= _ShowTimeBtwCrystals)
            {
                m_fTimer = 0f;
                _GreenCrystals[m_nCurrentCrystal].SetActiveRecursively(true);
                _GreenCrystals[m_nCurrentCrystal].GetComponent<AudioSource>().Play();
				// The last m_nJustUnlockedGems lit crystals get the new-gem texture. Example:
				// CurrentLife 3 with 1 just unlocked gives 3 - 1 = 2, so index 2 is new while 0
				// and 1 are normal.
				if (m_nCurrentCrystal >= GameStatus.instance.CurrentLife - m_nJustUnlockedGems)
				{	
					_GreenCrystals[m_nCurrentCrystal].renderer.material.SetTexture("_MainTex", _NewGemTexture);	
				} 
				else
				{
					_GreenCrystals[m_nCurrentCrystal].renderer.material.SetTexture("_MainTex", _GemTexture);			
				}                 
                m_nCurrentCrystal++;
            }
        }
        else
        {
            // Also reached on the first frame when no crystal is due, such as after a lost stage
            // with CurrentLife 0.
            m_eCurrentState = EState.UPDATE_PERFECT_ICON;
        }
    }

    private void UpdatePerfectIcon()
    {
        // _PerfectIcon.enabled is set true by the Visible setter only on a perfect win, so
        // otherwise this stage passes through on its first frame. m_fTimer is not reset here, so
        // the delay counts from the last crystal reveal.
        if (!_PerfectIcon.gameObject.active && _PerfectIcon.enabled)
        {
            m_fTimer += Time.deltaTime;
            if (m_fTimer >= _ShowTimeBtwCrystals)
            {
                _PerfectIcon.gameObject.SetActiveRecursively(true);
            }
        }
        else
        {
            // The arcade sound loops for the whole tally and is stopped when the towers step ends
            // or on a skip.
            if (!m_bShowingPointsDisabled)
            {
                m_eCurrentState = EState.UPDATE_POINTS_TIME;
    
                _TextNamePoints.text = "Time Bonus:";
                _SfxArcadePoints.loop = true;
                _SfxArcadePoints.Play();
            }
            else
            {
                // Without the score panel the flow ends here; after a lost stage CheckFailAnim
                // shows the fail icon.
                m_eCurrentState = EState.NOTHING;
                CheckFailAnim();
            }

        }
    }

    private void UpdatePointsTime()
    {
        m_fTimerShowingPoints += Time.deltaTime;
        if (m_fTimerShowingPoints < _TimeShowingPoints)
        {
            // Each step shows the target times the curve value at the elapsed fraction, truncated
            // to int. Example: TimePoints 1000, _TimeShowingPoints 0.5, 0.25 s elapsed and a curve
            // value of 0.5 give 500.
            m_nCurrentPointsTime = (int)(GameStatus.instance.TimePoints * _AnimShowingPoints.Evaluate(m_fTimerShowingPoints / _TimeShowingPoints));
            _TextPoints.text = m_nCurrentPointsTime.ToString();
        }
        else
        {
            // At the end the exact target is written, so truncation or a curve ending below 1
            // never leaves a short figure, and the timer is reset for the next step.
            m_nCurrentPointsTime = GameStatus.instance.TimePoints;
            m_fTimerShowingPoints = 0f;
            m_eCurrentState = EState.UPDATE_POINTS_MONSTERS;

            // Each step adds the next label line; the monsters value is still 0 from the Visible
            // reset.
            _TextNamePoints.text = "Time Bonus:\nMonsters:";
            _TextPoints.text = m_nCurrentPointsTime.ToString() + "\n" + m_nCurrentPointsMonsters.ToString();
        }
        // Running total of the finished and current steps; it is only drawn once the towers step
        // ends.
        m_nCurrentPointsTotal = m_nCurrentPointsTime; 
    }

    private void UpdatePointsMonsters()
    {
        m_fTimerShowingPoints += Time.deltaTime;
        if (m_fTimerShowingPoints < _TimeShowingPoints)
        {
            m_nCurrentPointsMonsters = (int)(GameStatus.instance.MonstersPoints * _AnimShowingPoints.Evaluate(m_fTimerShowingPoints / _TimeShowingPoints));
            _TextPoints.text = m_nCurrentPointsTime.ToString() + "\n" + m_nCurrentPointsMonsters.ToString();
            
        }
        else
        {
            // Same pattern as UpdatePointsTime, here for monster points.
            m_nCurrentPointsMonsters = GameStatus.instance.MonstersPoints;
            m_fTimerShowingPoints = 0f;
            m_eCurrentState = EState.UPDATE_POINTS_GEMS;

            _TextNamePoints.text = "Time Bonus:\nMonsters:\nGems:";
            _TextPoints.text = m_nCurrentPointsTime.ToString() + "\n" + m_nCurrentPointsMonsters.ToString() + "\n" + m_nCurrentPointsGems.ToString();
              
        }
        m_nCurrentPointsTotal = m_nCurrentPointsTime + m_nCurrentPointsMonsters; 
    }

    private void UpdatePointsGems()
    {
        m_fTimerShowingPoints += Time.deltaTime;
        if (m_fTimerShowingPoints < _TimeShowingPoints)
        {
            m_nCurrentPointsGems = (int)(GameStatus.instance.GemsPoints * _AnimShowingPoints.Evaluate(m_fTimerShowingPoints / _TimeShowingPoints));

            _TextPoints.text = m_nCurrentPointsTime.ToString() + "\n" + m_nCurrentPointsMonsters.ToString() + "\n" + m_nCurrentPointsGems.ToString();
            
        }
        else
        {
            m_nCurrentPointsGems = GameStatus.instance.GemsPoints;
            m_fTimerShowingPoints = 0f;
            m_eCurrentState = EState.UPDATE_POINTS_TOWERS;

            _TextNamePoints.text = "Time Bonus:\nMonsters:\nGems:\nCoins & Towers:";
            _TextPoints.text = m_nCurrentPointsTime.ToString() + "\n" + m_nCurrentPointsMonsters.ToString() + "\n" + m_nCurrentPointsGems.ToString() + "\n" + m_nCurrentPointsTowers.ToString();
            
        }
        m_nCurrentPointsTotal = m_nCurrentPointsTime + m_nCurrentPointsMonsters + m_nCurrentPointsGems; 
    }

    private void UpdatePointsTowers()
    {
        m_fTimerShowingPoints += Time.deltaTime;
        if (m_fTimerShowingPoints < _TimeShowingPoints)
        {
            // Towers and coins count up together as one figure.
            m_nCurrentPointsTowers = (int)((GameStatus.instance.TowersPoints+GameStatus.instance.CoinsPoints) * _AnimShowingPoints.Evaluate(m_fTimerShowingPoints / _TimeShowingPoints));
            
            _TextPoints.text = m_nCurrentPointsTime.ToString() + "\n" + m_nCurrentPointsMonsters.ToString() + "\n" + m_nCurrentPointsGems.ToString() + "\n" + m_nCurrentPointsTowers.ToString();
                        
        }
        else
        {
            m_nCurrentPointsTowers = GameStatus.instance.TowersPoints+GameStatus.instance.CoinsPoints;
            m_fTimerShowingPoints = 0f;
            m_eCurrentState = EState.UPDATE_HISCORE;
            _SfxArcadePoints.Stop();
            
            // All four final figures summed, e.g. 1000 + 400 + 300 + 250 = 1950, drawn in
            // _TextTotalPoints.
            m_nCurrentPointsTotal = m_nCurrentPointsTime + m_nCurrentPointsMonsters + m_nCurrentPointsGems + m_nCurrentPointsTowers;
            _TextNamePoints.text = "Time Bonus:\nMonsters:\nGems:\nCoins & Towers:\n-----------------------\n\n\n";
            _TextPoints.text = m_nCurrentPointsTime.ToString() + "\n" + m_nCurrentPointsMonsters.ToString() + "\n" + m_nCurrentPointsGems.ToString() + "\n" + m_nCurrentPointsTowers.ToString() + "\n";               
            _TextTotalPoints.text = m_nCurrentPointsTotal.ToString();
            _TextNameTotalPoints.text = "Total Score:";
            _SfxGlobalScore.Play();
                        
        }	
    }

    private void UpdatePointsCoins()
    {
        m_fTimerShowingPoints += Time.deltaTime;
        if (m_fTimerShowingPoints < _TimeShowingPoints)
        {
            m_nCurrentPointsCoins = (int)(GameStatus.instance.CoinsPoints * _AnimShowingPoints.Evaluate(m_fTimerShowingPoints / _TimeShowingPoints));
            m_nCurrentPointsTotal = m_nCurrentPointsTime + m_nCurrentPointsMonsters + m_nCurrentPointsGems + m_nCurrentPointsTowers + m_nCurrentPointsCoins;
            _TextPoints.text = m_nCurrentPointsTime.ToString() + "\n" + m_nCurrentPointsMonsters.ToString() + "\n" + m_nCurrentPointsGems.ToString() + "\n" + m_nCurrentPointsTowers.ToString() + "\n" + m_nCurrentPointsCoins.ToString();
        }
        else
        {
            m_nCurrentPointsCoins = GameStatus.instance.CoinsPoints;
            m_fTimerShowingPoints = 0f;
            m_eCurrentState = EState.UPDATE_HISCORE;
            _SfxArcadePoints.Stop();

            m_nCurrentPointsTotal = m_nCurrentPointsTime + m_nCurrentPointsMonsters + m_nCurrentPointsGems + m_nCurrentPointsTowers + m_nCurrentPointsCoins;
            
            _TextNamePoints.text = "Time Bonus:\nMonsters:\nGems:\nTowers:\nCoins:\n-----------------------\nTotal Score:";
            _TextPoints.text = m_nCurrentPointsTime.ToString() + "\n" + m_nCurrentPointsMonsters.ToString() + "\n" + m_nCurrentPointsGems.ToString() + "\n" + m_nCurrentPointsTowers.ToString() + "\n" + m_nCurrentPointsCoins.ToString() + "\n\n" + m_nCurrentPointsTotal.ToString();

            _SfxGlobalScore.Play();
        }	
    }

    /// <summary>
    /// Pauses for one _TimeShowingPoints after the total, then the hi-score line appears.
    /// </summary>
    private void UpdatePointsHiscore()
    {
        m_fTimerShowingPoints += Time.deltaTime;
        if (m_fTimerShowingPoints >= _TimeShowingPoints)
        {
            m_eCurrentState = EState.UPDATE_GLOBAL_RANK;
            m_fTimerShowingPoints = 0f;

            _TextHiScore.gameObject.SetActiveRecursively(true);
            _TextNamePoints.text = "Time Bonus:\nMonsters:\nGems:\nCoins & Towers:\n-----------------------\n\n\nHi-Score:";

            // Only at this point is a new hi-score announced.
            UpdateHiScorePoints();
        }        
    }

    /// <summary>
    /// Another pause of one _TimeShowingPoints before the flow ends in NOTHING and the fail check
    /// runs.
    /// </summary>
    private void UpdateStagelRank()
    {
        m_fTimerShowingPoints += Time.deltaTime;
        if (m_fTimerShowingPoints >= _TimeShowingPoints)
        {
            m_eCurrentState = EState.NOTHING;
            m_fTimerShowingPoints = 0f;
            _TextNamePoints.text = "Time Bonus:\nMonsters:\nGems:\nCoins & Towers:\n-----------------------\n\n\nHi-Score:\n";
            CheckFailAnim();
        }
    }

    private void UpdateHiScorePoints()
    {
		if (m_bShowingPointsDisabled == false)
		{
	        int hiscore = GameStatus.instance.HiScore;
	        // Compares against m_nHiScore, which starts at PrevHiScore; an equal score shows no
	        // badge.
	        if (hiscore > m_nHiScore)
	        {
	            m_nHiScore = hiscore;
	            _TextHiScore.text = m_nHiScore.ToString();
	            _NewHiScore.Visible = true;
	            _SfxNewHiScore.Play();
	        }
		}
    }

    private void CheckFailAnim()
    {
        // The active check stops a second call from restarting the fail animation.
        if (GameStatus.instance.CurrentLife == 0 && !_FailIcon.active)
        {
            _FailIcon.SetActiveRecursively(true);
            _FailIcon.animation.Rewind();
            _FailIcon.animation.Play();
        }
    }

    #region Metody
    public override bool Visible
    {
        get
        {
            // Reports the GameObject's own active flag.
            return gameObject.active;
        }
        set
        {
            // Buttons stay blocked until EvPopUpEnd, both on a new showing and while hiding.
            m_bEndShowing = false;
            if (value)
            {
                m_fTimerShowingPoints = 0f;
                // Starting at the full interval makes the first crystal appear on the first
                // enabled frame.
                m_fTimer = _ShowTimeBtwCrystals;
                m_eCurrentState = EState.UPDATE_GEMS;
                m_nCurrentPointsTime = 0;
                m_nCurrentPointsMonsters = 0;
                m_nCurrentPointsTowers = 0;
                m_nCurrentPointsGems = 0;
                m_nCurrentPointsCoins = 0;
                m_nCurrentPointsTotal = 0;
                _TextNameTotalPoints.text = string.Empty;
                _TextTotalPoints.text = string.Empty;

                // The old hi-score is shown first so UpdateHiScorePoints can raise it to HiScore
                // later.
                m_nHiScore = GameStatus.instance.PrevHiScore;
                _TextHiScore.text = m_nHiScore.ToString();
                _TextPoints.text = string.Empty;
                _TextNamePoints.text = string.Empty;
                m_nJustUnlockedGems = GameStatus.instance.JustUnlockedGems;

			    MusicManager.instance.FadeOut();

                // Update stays off during the pop-up animation; EvPopUpEnd turns it back on.
                enabled = false;
                transform.localScale = m_vInitScale;
                animation.Rewind("DlgEndGamePopUp");
                animation.Play("DlgEndGamePopUp");

                // Every crystal starts hidden, and UpdateGems lights them again one by one.
                if (_GreenCrystals.Length > 0)
                {
                    for (int i = 0; i < _GreenCrystals.Length; i++)
                    {
                        _GreenCrystals[i].SetActiveRecursively(false);
                    }
                }

                // Cleared on every showing; only the perfect branch below sets it again, which is
                // what lets UpdatePerfectIcon show the icon.
                _PerfectIcon.enabled = false;
                m_nCurrentCrystal = 0;
                

                if (GameStatus.instance.CurrentLife > 0)
                {
                    // Not perfect when a life was lost or on a bonus stage; with all initLife
                    // lives left on a normal stage the perfect icon is armed and the glow shown.
                    if (GameStatus.instance.CurrentLife < Level.instance.initLife || Level.instance.IsBonusStage)
                    {

                        _BackgroundWon.SetActiveRecursively(true);
                        _PerfectIcon.gameObject.SetActiveRecursively(false);
                        _Poswiata.SetActiveRecursively(false);
                        
                    }
                    else
                    {
                        _BackgroundWon.SetActiveRecursively(true);
                        _PerfectIcon.gameObject.SetActiveRecursively(false);
                        _PerfectIcon.enabled = true;
                        _Poswiata.SetActiveRecursively(true);
                    }
                    _FxWon.SetActiveRecursively(false);
                    _NewHiScore.SetVisible(false);
                    _BackgroundLost.SetActiveRecursively(false);

                    _SfxWinBackground.FadeIn();

                    // Stage1.0 gets no score panel, so its flow stops after the perfect icon.
                    if (Level.instance.StageName == "Stage1.0")
                    {
                        m_bShowingPointsDisabled = true;
                        _TextPoints.transform.parent.gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        _TextPoints.transform.parent.gameObject.SetActiveRecursively(true);
                        m_bShowingPointsDisabled = false;
                    }

                    // The hi-score text stays hidden until UpdatePointsHiscore or a skip shows it.
                    _TextHiScore.gameObject.SetActiveRecursively(false);
                    _StageRank.gameObject.SetActiveRecursively(false);
                }
                else
                {
                    _BackgroundWon.SetActiveRecursively(false);
                    _PerfectIcon.gameObject.SetActiveRecursively(false);
                    _BackgroundLost.SetActiveRecursively(true);
                    _NewHiScore.SetVisible(false);
                    // Lost stage: with no score panel the flow ends after the perfect stage and
                    // CheckFailAnim plays the fail icon.
                    m_bShowingPointsDisabled = true;


                    _TextPoints.transform.parent.gameObject.SetActiveRecursively(false);
                    _TextHiScore.gameObject.SetActiveRecursively(false);
                    _StageRank.gameObject.SetActiveRecursively(false);
                    // Rewinding and then stopping leaves the shake animation at its start; the
                    // fail icon is hidden until CheckFailAnim.
                    animation.Rewind("DlgEndGameShake");
                    animation.Stop("DlgEndGameShake");
                    _FailIcon.SetActiveRecursively(false);			
                           
                }

                // When COJellyBot is set, the next stage is requested at once, without waiting
                // for EvPopUpEnd to let the buttons take presses.
                if (GameStatus.instance.COJellyBot != null)
                {
                    EvBtnNextPressed();
                }
            }
            else //hiding
            {
                // Matches the fade-in done only on the won branch.
                if (GameStatus.instance.CurrentLife > 0)
                {   
                    _SfxWinBackground.FadeOut();   
                }
            }
        }
    }
    #endregion
    #region Fotodialog



    public void EvPopUpEnd()
    {
        // Lets Update run the flow and lets ButtonPressed accept presses.
        enabled = true;
        m_bEndShowing = true;
        // The win effect is shown only on a won stage.
        if (GameStatus.instance.CurrentLife > 0)
        {
            _FxWon.SetActiveRecursively(true);
        }
    }

    protected override void ButtonPressed(string strName)
    {
        // Presses before EvPopUpEnd, or after Visible is set again, are ignored.
        if (m_bEndShowing == true)
        {
            print("Mouse button pressed on " + strName + " Parent -> " + transform.parent.name);

            switch (strName)
            {
                case "ButtonNext": EvBtnNextPressed(); break;
                case "ButtonReset": EvBtnResetPressed(); break;
            }
        }
    }

    private void EvBtnNextPressed()
    {
        _SfxButtonNextPressed.Play();
        Level.instance.StartNextStage();
    }

    /// <summary>
    /// The listeners (Level among them) restart the stage.
    /// </summary>
    private void EvBtnResetPressed()
    {
        _SfxButtonRestartPressed.Play();

        // The null check covers the case with no subscribers, where invoking the event would
        // throw.
        if (EventBtnRestartPressed != null)
        {
            EventBtnRestartPressed();
        }
    }

    #endregion
}
