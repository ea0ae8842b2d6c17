/*
 * Draws a draggable in-game debug window whose toggles and number fields drive static game flags,
 * cheats and the test bot. Awake registers the component as the static instance, copies inspector
 * flags into the statics, then loads saved bot settings from SecurePrefs, so a saved God Mode
 * replaces the inspector value; OnDestroy writes them back. Each OnGUI frame redraws the window,
 * copies toggles into the statics and, while the bot is enabled, pushes bot settings to GameStatus
 * and JellyBot2 and lists per-wave results. StartBot applies the saved speed and retry count and
 * needs both GameStatus and JellyBot2 instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Console : MonoBehaviour
{
	/// <summary>
	/// Private and not serialized, so it starts false; it gates the accelerometer row.
	/// </summary>
	private bool _ShowDebug;
	
	public bool _ShowConsole = true;
	public bool _AddExtraMoney;
	public bool _GodMode;
	public bool _ShowHelathBar;
	public bool _TakeCoins;
	public bool _EnableBot;
	public bool _BotPlayPerfect;
	public bool _BotSellTowers;
	public bool _CasualMode;
	public bool _BotConsoleVisible;
	
	/// <summary>
	/// A fixed id keeps the GUILayout window's identity across frames.
	/// </summary>
	const int windowId = 9999;
	
	public GUISkin _GUISkin;
	
	/// <summary>
	/// Starts at 10% and 15% of the screen, half its width; e.g. on 1920x1080 that is x 192, y 162,
	/// width 960. GUILayout.Window grows the 100-pixel height to fit the rows.
	/// </summary>
	Rect windowRect = new Rect(Screen.width * 0.1f, Screen.height * 0.15f, Screen.width * 0.5f, 100f); //startowe wymiary
	
	//Fields
	public static Console instance;
	
	//NIEBEZPIECZNE !!
	public static bool GodMode = false;
	/// <summary>
	/// Static mirrors of the instance toggles, refreshed in Awake and on every frame the console
	/// section is drawn.
	/// </summary>
	public static bool ShowHelathBar = true;
	public static bool TakeCoins = false;
	
	/// <summary>
	/// Bot options held only as statics; the window toggles them and SaveBotData stores them.
	/// </summary>
	public static bool UsePowerUps = false;
	public static bool SellWeakestTower = false;
	public static bool BuyUpgradeEvery50 = false;
	
	public static GUIContent casualMode = new GUIContent("Casual", "All money x2");
	
	public static GUIContent extraMoney = new GUIContent("Extra Coins", "+ 10000");
	public static GUIContent godMode = new GUIContent("God Mode", "Utrata krysztalow nie przerywa gry");
	public static GUIContent healthBar = new GUIContent("Show Helth Bar", "Pozaywanie wskaznika z zyciem potworkow");
	public static GUIContent takeCoins = new GUIContent("Take Coins", "Automatyczne zbieranie pieniazkow");
	public static GUIContent unlockAll = new GUIContent("Unlock All", "Odblokowywanie wszystkiego");
	public static GUIContent deleteSave = new GUIContent("Delete Save", "Kasowanie Save'a");
	public static GUIContent deleteAchievements = new GUIContent("Delete Achievements", "Kasowanie Achievementow");
	
	/// <summary>
	/// Being static, this caption, rewritten as the bot is switched on or off, keeps its text
	/// across scenes.
	/// </summary>
	public static GUIContent enableBot = new GUIContent("Enable Bot", "Wlaczanie bota");
	public static GUIContent botPlayPerfect = new GUIContent("Bot - Play Pefect", "Bog stara sie grac na perfect");
	public static GUIContent botSellTowers = new GUIContent("Bot - Sell Towers", "Bot sprzedaje wiezyczki gdy zniszczy wave");
	public static GUIContent botUsePowerUps = new GUIContent("Bot - Use power ups", "Bot uzywa power up'y");
	public static GUIContent botSellWeakestTower = new GUIContent("Bot - Sell Weakest Tower", "Bot sprzedaje najmniej wydajna wieze");
	public static GUIContent botBuyUpgradeEvey50 = new GUIContent("Bot - Buy/Upgrade every 50", "Bot Upgrade'uje/kupuje co 50");
	
	public static Vector3 m_vFixAccel;
	public static Vector3 m_vDeltaAcceleration;
	
	/// <summary>
	/// Awake does not reset these statics, so values typed in the window persist for the whole run.
	/// </summary>
	public static int m_nMinNumTries = 3000;
	public static int m_nMaxNumTries = 5000;
	
	/// <summary>
	/// Pushed to JellyBot2 as NumTriesBeforeReturn and to GameStatus as SpeedUp every frame while
	/// the bot panel shows.
	/// </summary>
	static int m_nLiczbaProbCofanie = 20;
	static int m_nPredkoscBota = 22;
	
	/// <summary>
	/// Loaded from the NumFinishedGame key in Awake and written back whenever its field parses.
	/// </summary>
	static int m_nLiczbaPrzejscGry = 0;
	
	//Metods
	void Awake ()
	{
		// A second console only logs a warning, then replaces the first as instance.
		if(instance != null)
			Debug.LogWarning("Jest wiecej niz jedna instancja Konsoli");
		
		instance = this;
		GodMode = _GodMode;
		ShowHelathBar = _ShowHelathBar;
		TakeCoins = _TakeCoins;

		m_nLiczbaPrzejscGry = SecurePrefs.GetInt("NumFinishedGame", 0);

		LoadBotData();
	}
	
	// Use this for initialization
	void Start ()
	{
		// Applied once here; the window toggle later adds or removes the same 10000.
		if(GameStatus.instance && _AddExtraMoney)
			GameStatus.instance.CurrentMoney += 10000;
		
		// Seeds the bot toggles from the bot component's own settings, replacing the values loaded
		// in Awake.
		if(GameStatus.instance	&& GameStatus.instance.COJellyBot )
		{
			_BotPlayPerfect = GameStatus.instance.COJellyBot._PlayPerfect;
			_BotSellTowers  = GameStatus.instance.COJellyBot._SellTowers;
		}
	}
	
	void OnGUI ()
	{
		if(!_ShowConsole && !_EnableBot && !_ShowDebug)
			return;
		
		if(_GUISkin)
			GUI.skin = _GUISkin;
		
		// The returned rect carries drags and the fitted height into the next frame.
		windowRect = GUILayout.Window (windowId  ,windowRect, MyConsole, "Console");
	}
	
	void MyConsole (int windowID)
	{
		if(_ShowDebug)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Curr Acc = " + Input.acceleration.ToString());
			
			GUILayout.Label("Fix Acc = " + m_vFixAccel.ToString());
			
			GUILayout.Label("Delta Vec = " + m_vDeltaAcceleration.ToString());
			
			GUILayout.Label("Oreintation = " + iPhoneInput.orientation);
			
			
			GUILayout.EndHorizontal();
			
			
		}
		if(_ShowConsole)
		{
		
			GUILayout.BeginHorizontal();
				_CasualMode = GUILayout.Toggle(_CasualMode, casualMode);
				bool bExtraMoney = GUILayout.Toggle(_AddExtraMoney, extraMoney);
				// The change is kept only when a stage is loaded; otherwise _AddExtraMoney stays
				// as it was and the toggle springs back next frame. Turning it on, then off, nets
				// no money change.
				if(bExtraMoney != _AddExtraMoney && Level.instance)
				{
					_AddExtraMoney = bExtraMoney;
					if(_AddExtraMoney)
						GameStatus.instance.CurrentMoney += 10000;
					else
						GameStatus.instance.CurrentMoney -= 10000;
				}
				_GodMode = GUILayout.Toggle(_GodMode, godMode);
				_ShowHelathBar = GUILayout.Toggle(_ShowHelathBar, healthBar);
				_TakeCoins = GUILayout.Toggle(_TakeCoins, takeCoins);
				
				GodMode = _GodMode;
				ShowHelathBar = _ShowHelathBar;
				TakeCoins = _TakeCoins;
				
			GUILayout.EndHorizontal();
			
		
			GUILayout.BeginVertical();
			GUILayout.Space(20);
			GUILayout.EndVertical();
			
			
			GUILayout.BeginHorizontal();
				// Clicks do nothing without a stage. Turning the bot off tells GameStatus at once;
				// turning it on only sets the flag, and the bot block at the end of this method
				// hands the settings over on the same frame.
				if(GUILayout.Button(enableBot))
				{
					if(Level.instance)
					{
						if(_EnableBot)
						{
							enableBot.text = "Enable Bot";
							_EnableBot = false;
							GameStatus.instance.EnableBot(_EnableBot, _BotPlayPerfect, _BotSellTowers);
						}
						else
						{
							enableBot.text = "Disable Bot";
							_EnableBot = true;
						}
					}
				}
			
				if(GUILayout.Button(unlockAll))
				{
					UnlockAllStages();
				}
				if(GUILayout.Button(deleteSave))
				{
					DeleteSave(string.Empty);
				}
				if(GUILayout.Button(deleteAchievements))
				{
					JDGameCenter.ResetAchievements();
					
				}
			GUILayout.EndHorizontal();
			
			GUILayout.BeginVertical();
			GUILayout.Space(30);
			GUILayout.EndVertical();
			
			GUILayout.BeginHorizontal();			
				// These toggles need no stage; their values reach GameStatus through the bot block
				// below.
				_BotPlayPerfect = GUILayout.Toggle(_BotPlayPerfect, botPlayPerfect);
				_BotSellTowers = GUILayout.Toggle(_BotSellTowers, botSellTowers);
				UsePowerUps = GUILayout.Toggle(UsePowerUps, botUsePowerUps);
			GUILayout.EndHorizontal();
			
			GUILayout.BeginVertical();
			GUILayout.Space(15);
			GUILayout.EndVertical();
			
			GUILayout.BeginHorizontal();			
				SellWeakestTower = GUILayout.Toggle(SellWeakestTower, botSellWeakestTower);
				BuyUpgradeEvery50 = GUILayout.Toggle(BuyUpgradeEvery50, botBuyUpgradeEvey50);
			GUILayout.EndHorizontal();
			
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Min Num Tries");
			
			// Text that is not a whole number, empty text included, is ignored.
			string szTemp = GUILayout.TextArea(m_nMinNumTries.ToString());
			int nTemp;
			if(int.TryParse(szTemp, out nTemp))
				m_nMinNumTries = nTemp;
			
			GUILayout.Label("Max Num Tries");
			szTemp = GUILayout.TextArea(m_nMaxNumTries.ToString());
			if(int.TryParse(szTemp, out nTemp))
				m_nMaxNumTries = nTemp;
			
			GUILayout.EndHorizontal();
			
			
			GUILayout.BeginHorizontal();
		
				GUILayout.Label("Cofanie Liczba Prob");
			
				szTemp = GUILayout.TextArea(m_nLiczbaProbCofanie.ToString());
				if(int.TryParse(szTemp, out nTemp))
					m_nLiczbaProbCofanie = nTemp;
				
				GUILayout.Label("Speed Up");
				
				szTemp = GUILayout.TextArea(m_nPredkoscBota.ToString());
				if(int.TryParse(szTemp, out nTemp))
					m_nPredkoscBota = nTemp;
				
				GUILayout.Label("Liczba Przejsc Gry");
				
				// The field shows the current value, so it parses on every drawn frame: the count
				// is written to SecurePrefs and the extra monsters recomputed each time, which
				// needs WaveManager.instance.
				szTemp = GUILayout.TextArea(m_nLiczbaPrzejscGry.ToString());
				if(int.TryParse(szTemp, out nTemp))
				{
					m_nLiczbaPrzejscGry = nTemp;
					SecurePrefs.SetInt("NumFinishedGame", m_nLiczbaPrzejscGry);
					WaveManager.instance.ExtraMonstersInWave = WaveManager.ExtraMonstersFor(m_nLiczbaPrzejscGry);
				}
			GUILayout.EndHorizontal();
		}
		if(_EnableBot)
		{
			// Called every frame while the bot is on, so bot options changed in the window take
			// effect at once; a scene without a stage has no game to hand them to.
			if(GameStatus.instance)
				GameStatus.instance.EnableBot(_EnableBot, _BotPlayPerfect, _BotSellTowers);
			GUILayout.BeginVertical();
			GUILayout.Space(15);
			GUILayout.EndVertical();
			// Results and the two number fields reach the bot only while a JellyBot2 instance
			// exists.
			if(JellyBot2.instance != null)
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label("Max Nr Wave Killed = " + JellyBot2.instance.MaxWaveKilled);
				GUILayout.Label("Calkowita Liczba prob = " + JellyBot2.instance.TotalNumTries);
				GUILayout.Label("Aktualna Liczba prob = " + JellyBot2.instance.CurrNumTries);
				GUILayout.EndHorizontal();
				
				JellyBot2.instance.NumTriesBeforeReturn = m_nLiczbaProbCofanie;
				GameStatus.instance.SpeedUp = m_nPredkoscBota;
				
				GUILayout.BeginHorizontal();
				
				List<int> lNumPerfects = JellyBot2.instance.NumPerfects;
				Dictionary<int, int> dRestarts = JellyBot2.instance.NumRestartStage;
				string szText = string.Empty;
				int nNumRestart  = 0;
				int nNumPerfect = 0;
				// Covers waves 0 through MaxWaveKilled inclusive, labelled from 1; waves with no
				// restart entry or beyond the perfects list show 0. Example: MaxWaveKilled 2 gives
				// three lines, Wave no 1 to 3.
				for(int i =0; i < JellyBot2.instance.MaxWaveKilled + 1; i++)
				{
					nNumRestart = 0;
					nNumPerfect = 0;
					if(dRestarts.ContainsKey(i))
						nNumRestart = dRestarts[i];
					
					if(lNumPerfects.Count > i)
						nNumPerfect = lNumPerfects[i];
					
						szText += "Wave no: " + (i+1).ToString() + "    perfect : " + nNumPerfect.ToString() + "     iteracje : " +nNumRestart.ToString() + "\n";
				}
				
				GUILayout.Label(szText);
				GUILayout.EndHorizontal();
			}
		}
		
		// Only the top 20 pixels act as the drag handle; the 10000 width spans any window.
		GUI.DragWindow (new Rect (0,0,10000,20));
	}
	
	/// <summary>
	/// With no console instance the getter reports false and the setter does nothing.
	/// </summary>
	public static bool Visible
	{
		get
		{
			if(instance != null)
				return instance._ShowConsole;
			
			return false;
		}
		set
		{
			if(instance != null)
				instance._ShowConsole = value;
		}
	}
	
	public static void DeleteSave(string strCurrStageName)
	{
		InitSaveGame.StaticClearSave();
	}
	/// <summary>
	/// Stages with no saved state, hidden or not available are made available; stages in any other
	/// state are left unchanged.
	/// </summary>
	public static void UnlockAllStages()
	{
		System.Collections.IDictionaryEnumerator enumerator = StagesNames.GetStageFileNamesEnumerator();
		int nPickedValue = 0;
		while(enumerator.MoveNext())
		{
			// Keys are each stage file name followed by State; -1 marks a missing key.
			nPickedValue = SecurePrefs.GetInt(enumerator.Value.ToString() + "State", -1);
			if(nPickedValue == -1 || nPickedValue == (int)PlanetStageIcon.EStageStatus.STAGE_STATE_HIDE || nPickedValue == (int)PlanetStageIcon.EStageStatus.STAGE_STATE_NOT_AVAILABLE)
			{
				SecurePrefs.SetInt(enumerator.Value.ToString() + "State", (int)PlanetStageIcon.EStageStatus.STAGE_STATE_AVAILABLE);
				MonoBehaviour.print(enumerator.Value.ToString() + "State");
			}
		}
		
	}
	
	/// <summary>
	/// Booleans are stored as 0 or 1. SpeedUp and NumBeforeReturn are written only when their
	/// objects exist, otherwise earlier saved values remain; they are read back in StartBot, not
	/// LoadBotData.
	/// </summary>
	public  void SaveBotData()
	{
		SecurePrefs.SetInt("_EnableBot", Convert.ToInt32(_EnableBot));
		SecurePrefs.SetInt("_GodMode", Convert.ToInt32(_GodMode));
		SecurePrefs.SetInt("_CasualMode", Convert.ToInt32(_CasualMode));
		SecurePrefs.SetInt("_BotPlayPerfect", Convert.ToInt32(_BotPlayPerfect));
		SecurePrefs.SetInt("_BotSellTowers", Convert.ToInt32(_BotSellTowers));
		SecurePrefs.SetInt("UsePowerUps", Convert.ToInt32(UsePowerUps));
		SecurePrefs.SetInt("SellWeakestTower", Convert.ToInt32(SellWeakestTower));
		SecurePrefs.SetInt("BuyUpgradeEvery50", Convert.ToInt32(BuyUpgradeEvery50));
		
		if(GameStatus.instance)
			SecurePrefs.SetInt("SpeedUp", GameStatus.instance.SpeedUp);
	
		if(JellyBot2.instance)
			SecurePrefs.SetInt("NumBeforeReturn", JellyBot2.instance.NumTriesBeforeReturn);
	}
	/// <summary>
	/// The bot button's caption follows the saved flag.
	/// </summary>
	public void LoadBotData()
	{
		// Missing keys read as 0, that is false, and any nonzero value reads as true.
		_EnableBot = Convert.ToBoolean(SecurePrefs.GetInt("_EnableBot", 0));
		enableBot.text = _EnableBot ? "Disable Bot" : "Enable Bot";
		_GodMode = Convert.ToBoolean(SecurePrefs.GetInt("_GodMode", 0));
		GodMode= _GodMode;
		_CasualMode = Convert.ToBoolean(SecurePrefs.GetInt("_CasualMode", 0));
		_BotPlayPerfect = Convert.ToBoolean(SecurePrefs.GetInt("_BotPlayPerfect", 0));
		_BotSellTowers = Convert.ToBoolean(SecurePrefs.GetInt("_BotSellTowers", 0));
		UsePowerUps = Convert.ToBoolean(SecurePrefs.GetInt("UsePowerUps", 0));
		SellWeakestTower = Convert.ToBoolean(SecurePrefs.GetInt("SellWeakestTower", 0));
		BuyUpgradeEvery50 = Convert.ToBoolean(SecurePrefs.GetInt("BuyUpgradeEvery50", 0));
	}
	void OnDestroy()
	{
		SaveBotData();
	}
	/// <summary>
	/// Needs GameStatus.instance and JellyBot2.instance; missing saved values default to speed 22
	/// and 0 tries before returning. The speed is also copied to LogicManager.speedUp.
	/// </summary>
	public void StartBot()
	{
		GameStatus.instance.EnableBot(_EnableBot, _BotPlayPerfect, _BotSellTowers);
		GameStatus.instance.SpeedUp = SecurePrefs.GetInt("SpeedUp", 22);
		MonoBehaviour.print("Odczytalem z bota " + GameStatus.instance.SpeedUp.ToString());
		
		LogicManager.speedUp = GameStatus.instance.SpeedUp;
		
		JellyBot2.instance.NumTriesBeforeReturn = SecurePrefs.GetInt("NumBeforeReturn", 0);
	}
}
