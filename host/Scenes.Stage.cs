// The stage scenes (one shared layout for every stage file of StagesNames) and the GUI panel laid
// over them: the objects, components, fields, prefabs and animation clips that the stage scripts
// look up, with blank art. No game logic lives here.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void GUIpanel() { StageScene.BuildGUIpanel(); }

	static void Stage(string stageFile)
	{
		StageScene.BuildStage(stageFile);
		Tutorials(stageFile);
	}

	static class StageScene
	{
		// Layers the scripts test: GUI buttons and dialogs (GUICamera, DialogManager), the ground
		// under the coin mask (Level), coins, gems and power-ups (GameInput), towers and the brain
		// (GameInput). Monsters get a layer of their own so the screen lists them.
		const int LAYER_GUI = 8;
		const int LAYER_GROUND = 10;
		const int LAYER_MONSTERS = 12;
		const int LAYER_PICKUPS = 13;
		const int LAYER_TOWERS = 14;

		// The GUI panel lies in the plane z = GUI_Z, far from the stage (which lies around y = 0
		// within a few units of the origin), seen by an orthographic camera of one unit a pixel.
		const float GUI_Z = 1000f;
		const float ICON_Y = -130f;

		#region shared tower prefabs
		// The tower prefabs are one set for the stage and the GUI panel loaded with it: the icons'
		// AvailableTower and Level.m_tAvailableTowers must be the same objects.
		sealed class Towers
		{
			public GameObject Red, Blue, RedBlue, Slow, Tesla, Laser, Twin, General, DropCoins;
			public GameObject[] All;
		}

		static Towers s_Towers;

		/// <summary>The set made for the other half of the pair when it is loaded, else a new set.</summary>
		static Towers SharedTowers(bool bOtherHalfLoaded)
		{
			if (!bOtherHalfLoaded || s_Towers == null)
				s_Towers = BuildTowers();
			return s_Towers;
		}

		static Towers BuildTowers()
		{
			GameObject fxSell = FxSellPrefab();
			Towers towers = new Towers
			{
				Red = TowerPrefab("Tower Red", Tower.ETowerType.TOWER_RED, new[] { 40, 30, 40 },
					FxManager.EFxId.RED_FIRE, FxManager.EFxId.RED_HIT, fxSell),
				Blue = TowerPrefab("Tower Blue", Tower.ETowerType.TOWER_BLUE, new[] { 50, 35, 45 },
					FxManager.EFxId.BLUE_FIRE, FxManager.EFxId.BLUE_HIT, fxSell),
				RedBlue = TowerPrefab("Tower RedBlue", Tower.ETowerType.TOWER_RED_BLUE, new[] { 120, 60, 80 },
					FxManager.EFxId.RB_FIRE, FxManager.EFxId.RB_HIT, fxSell),
				Slow = TowerPrefab("Tower Slow", Tower.ETowerType.TOWER_SLOW, new[] { 60, 40, 50 },
					FxManager.EFxId.SLOW_FIRE, FxManager.EFxId.SLOW_HIT, fxSell),
				Tesla = TowerPrefab("Tower Tesla", Tower.ETowerType.TOWER_TESLA, new[] { 70, 50, 60 },
					FxManager.EFxId.TESLA_FIRE, FxManager.EFxId.NONE, fxSell),
				Laser = TowerPrefab("Tower Laser", Tower.ETowerType.TOWER_LASER, new[] { 70, 50, 60 },
					FxManager.EFxId.LASER_FIRE, FxManager.EFxId.NONE, fxSell),
				Twin = TowerPrefab("Tower Twin", Tower.ETowerType.TOWER_TWIN, new[] { 40, 30, 40 },
					FxManager.EFxId.TWIN_FIRE, FxManager.EFxId.NONE, fxSell),
				General = TowerPrefab("Tower General", Tower.ETowerType.TOWER_GENERAL, new[] { 60, 40, 50 },
					FxManager.EFxId.NONE, FxManager.EFxId.NONE, fxSell),
				// Its shots are coins: _Power is a coin's money, _FireRate the time between coins.
				DropCoins = TowerPrefab("Tower Drop Coins", Tower.ETowerType.TOWER_DROP_COINS, new[] { 50, 40, 50 },
					FxManager.EFxId.NONE, FxManager.EFxId.NONE, fxSell),
			};
			Tower slow = towers.Slow.GetComponent<Tower>();
			slow._SlowTime = 2f;
			slow._SlowValue = 0.5f;
			Tower coins = towers.DropCoins.GetComponent<Tower>();
			coins._Power = new[] { 10f, 15f, 20f };
			coins._FireRate = new[] { 4f, 3.5f, 3f };
			towers.All = new[] { towers.Red, towers.Blue, towers.RedBlue, towers.Slow, towers.Tesla, towers.Laser, towers.Twin, towers.General, towers.DropCoins };
			return towers;
		}

		static GameObject TowerPrefab(string name, Tower.ETowerType eType, int[] cost, FxManager.EFxId eFire, FxManager.EFxId eHit, GameObject fxSell)
		{
			return Engine.Prefab(() =>
			{
				GameObject go = Mesh(name, null, Vector3.zero, true);
				go.layer = LAYER_TOWERS;
				go.tag = "Tower";
				go.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.8f, 0.5f);

				float[] range = { 1.6f, 1.8f, 2.0f };
				GameObject goRange = Mesh("Range", go, Vector3.zero);
				goRange.transform.localScale = new Vector3(2f * range[0], 1f, 2f * range[0]);
				FadeInOutTowerRange coRange = goRange.AddComponent<FadeInOutTowerRange>();
				coRange._COMeshReneder = goRange.GetComponent<MeshRenderer>();

				Obj("Cannon", go, new Vector3(0f, 0.3f, 0f)).AddComponent<Cannon>();

				Tower t = go.AddComponent<Tower>();
				t._TowerType = eType;
				t.TowerCost = cost;
				t._Power = new[] { 4f, 6f, 8f };
				t._Range = range;
				t._FireRate = new[] { 0.5f, 0.45f, 0.4f };
				t._UpgradeTime = new[] { 0f, 3f, 4f };
				t._MonstersToUpgrade = new[] { 0, 3, 6 };
				t._FxFire = eFire;
				t._FxHit = eHit;
				t._FxUpgrade = FxManager.EFxId.TOWER_UPGRADE;
				t._FxSell = fxSell;
				return go;
			});
		}

		static GameObject FxSellPrefab()
		{
			return Engine.Prefab(() =>
			{
				GameObject go = Mesh("Fx TowerSell", null, Vector3.zero);
				FastGUITextureC quad = go.AddComponent<FastGUITextureC>();
				quad.Wymiary = new Vector2(0.5f, 0.5f);
				quad.Zaczepienie = FastGUITextureC.eZaczepienie.Center;
				go.AddComponent<FXTowerSell>();
				return go;
			});
		}
		#endregion

		#region small parts
		static AudioClip Sound(string name, float seconds)
		{
			return AudioClip.Create(name, Mathf.Max(1, (int)(seconds * 44100f)), 1, 44100, false, false);
		}

		/// <summary>An audio source that plays its clip only when told to.</summary>
		static AudioSource Sfx(GameObject go, string clip)
		{
			AudioSource a = go.AddComponent<AudioSource>();
			a.playOnAwake = false;
			a.clip = Sound(clip, 0.2f);
			return a;
		}

		static AnimationClip Clip(string name, float length, WrapMode wrap, string endEvent)
		{
			AnimationClip c = new AnimationClip { name = name, length = length, wrapMode = wrap };
			if (endEvent != null)
				c.AddEvent(new AnimationEvent { time = length, functionName = endEvent });
			return c;
		}

		/// <summary>An animation whose default clip plays when the scripts say so.</summary>
		static Animation Anim(GameObject go, params AnimationClip[] clips)
		{
			Animation a = go.AddComponent<Animation>();
			a.playAutomatically = false;
			foreach (AnimationClip c in clips) a.AddClip(c, c.name);
			if (clips.Length > 0) a.clip = clips[0];
			return a;
		}

		static AnimationCurve Linear() { return AnimationCurve.Linear(0f, 0f, 1f, 1f); }

		static AnimationCurve Bounce()
		{
			return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.15f), new Keyframe(1f, 1f));
		}

		/// <summary>A GUI button: a blank quad with a box collider of w x h pixels and a label.</summary>
		static GameObject GuiButton(string name, GameObject parent, Vector3 localPosition, float w, float h, bool bGUIButtonTag, string label)
		{
			GameObject go = Mesh(name, parent, localPosition);
			BoxCollider bc = go.AddComponent<BoxCollider>();
			bc.size = new Vector3(w, h, 1f);
			if (bGUIButtonTag) go.tag = "GUIButton";
			if (label != null) go.AddComponent<TextMesh>().text = label;
			return go;
		}

		static void SetLayer(GameObject go, int layer)
		{
			go.layer = layer;
			foreach (Transform t in go.transform) SetLayer(t.gameObject, layer);
		}

		/// <summary>A prefab of one blank particle emitter, silent until emitted.</summary>
		static GameObject ParticlePrefab(string name)
		{
			return Engine.Prefab(() =>
			{
				GameObject go = Obj(name);
				ParticleEmitter pe = go.AddComponent<ParticleEmitter>();
				pe.emit = false;
				pe.minEnergy = pe.maxEnergy = 0.5f;
				pe.minEmission = pe.maxEmission = 10f;
				go.AddComponent<ParticleAnimator>();
				return go;
			});
		}

		/// <summary>A dialog window showing and hiding by a fade, modal (it gets every press while focused).</summary>
		static DialogFadeInOut FadeInOut(TDialog dialog, float fTime)
		{
			DialogFadeInOut inOut = dialog.gameObject.AddComponent<DialogFadeInOut>();
			inOut._Renderers = new[] { dialog.GetComponent<MeshRenderer>() };
			inOut._FadeInOutTime = fTime;
			inOut._HideOnAwake = true;
			dialog._DialogInOut = inOut;
			dialog._IsModal = true;
			return inOut;
		}
		#endregion

		#region GUI panel
		public static void BuildGUIpanel()
		{
			Towers towers = SharedTowers(Level.instance != null);
			List<GameObject> roots = new List<GameObject>();

			// The GUI camera: Camera.allCameras[1] (after the stage's main camera, depth 0).
			GameObject goCam = Obj("GUI Camera", null, new Vector3(0f, 0f, GUI_Z - 20f));
			Camera cam = goCam.AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = Screen.height * 0.5f;
			cam.depth = 1f;
			cam.cullingMask = 1 << LAYER_GUI;
			roots.Add(goCam);

			#region dialogs
			GameObject dialogs = Obj("Dialogs", null, new Vector3(0f, 0f, GUI_Z - 5f));
			roots.Add(dialogs);

			GameObject goDarken = Mesh("Darken", dialogs, new Vector3(0f, 0f, 3f));
			goDarken.transform.localScale = new Vector3(Screen.width, Screen.height, 1f);
			DialogFadeInOut darken = goDarken.AddComponent<DialogFadeInOut>();
			darken._Renderers = new[] { goDarken.GetComponent<MeshRenderer>() };
			darken._MaxBlend = 0.6f;
			darken._HideOnAwake = true;

			// Pause menu: its last button is dropped by its Awake (the desktop full-screen switch).
			GameObject goPause = Mesh("DialogPause", dialogs, Vector3.zero);
			Text("TextPause", goPause, new Vector3(0f, 100f, -1f), "Pause");
			GameObject bResume = GuiButton("ButtonResume", goPause, new Vector3(0f, 60f, -1f), 140f, 32f, false, "Resume");
			GameObject bRestart = GuiButton("ButtonReset", goPause, new Vector3(0f, 20f, -1f), 140f, 32f, false, "Restart");
			GameObject bQuit = GuiButton("ButtonQuit", goPause, new Vector3(0f, -20f, -1f), 140f, 32f, false, "Quit");
			GameObject bMusic = GuiButton("ButtonMusic", goPause, new Vector3(0f, -60f, -1f), 140f, 32f, false, "Music");
			GameObject bFullScr = GuiButton("ButtonFullScrMac", goPause, new Vector3(100f, -60f, -1f), 40f, 32f, false, null);
			GameObject goMusicOff = Mesh("MusicOff", bMusic, new Vector3(50f, 0f, -1f));
			DialogPauseMenu pause = goPause.AddComponent<DialogPauseMenu>();
			pause._Buttons = new[] { bResume.collider, bRestart.collider, bQuit.collider, bMusic.collider, bFullScr.collider };
			pause._SfxBtnResumePressed = Sfx(bResume, "SfxResume");
			pause._SfxBtnRestartPressed = Sfx(bRestart, "SfxRestart");
			pause._SfxBtnQuitPressed = Sfx(bQuit, "SfxQuit");
			pause._SfxBtnMusicPressed = Sfx(bMusic, "SfxMusic");
			pause._BtnMusicRenderer = goMusicOff.GetComponent<MeshRenderer>();
			FadeInOut(pause, 0.3f);

			// Confirmation of Restart and Quit.
			GameObject goConfirm = Mesh("DialogConfirm", dialogs, new Vector3(0f, 0f, -2f));
			TextMesh textRestart = Text("TextRestart", goConfirm, new Vector3(0f, 40f, -1f), "Restart the stage?");
			TextMesh textQuit = Text("TextQuit", goConfirm, new Vector3(0f, 40f, -1f), "Quit to the map?");
			GameObject bYes = GuiButton("YES", goConfirm, new Vector3(-60f, -100f, -1f), 80f, 32f, false, "Yes");
			GameObject bNo = GuiButton("NO", goConfirm, new Vector3(60f, -100f, -1f), 80f, 32f, false, "No");
			DialogConfirm confirm = goConfirm.AddComponent<DialogConfirm>();
			confirm._TextRestart = textRestart;
			confirm._TextQuit = textQuit;
			confirm._Buttons = new[] { bYes.collider, bNo.collider };
			FadeInOut(confirm, 0.3f);

			// Messages of the tutorials; the window itself takes the tap that dismisses a message.
			GameObject goGeneral = Mesh("DialogGeneral", dialogs, new Vector3(0f, 90f, -1f));
			goGeneral.AddComponent<BoxCollider>().size = new Vector3(300f, 60f, 1f);
			GameObject goGeneralText = Mesh("TextGeneral", goGeneral, new Vector3(0f, 0f, -1f));
			TextMesh textGeneral = goGeneralText.AddComponent<TextMesh>();
			GameObject goOk = Mesh("ButtonOk", goGeneral, new Vector3(130f, -20f, -1f));
			GameObject goTalker = Mesh("General", goGeneral, new Vector3(-130f, 0f, -1f));
			DialogGeneral general = goGeneral.AddComponent<DialogGeneral>();
			general._Text = textGeneral;
			general._WindowCollider = goGeneral.collider;
			general._ButtonOk = goOk.GetComponent<MeshRenderer>();
			general._AnimGeneral = Anim(goTalker, Clip("GuiGenTalk", 1f, WrapMode.Loop, null), Clip("GuiGenWow", 1f, WrapMode.Once, null));
			general._TextScaleInOut = goGeneralText.AddComponent<DialogScaleInOut>();
			general._Buttons = new Collider[0];
			FadeInOut(general, 0.3f);

			// Help pages of new monsters (opened by the new monster button).
			GameObject goTutorial = Mesh("DialogTutorial", dialogs, new Vector3(0f, 0f, -1f));
			GameObject bEkran = GuiButton("Ekran", goTutorial, new Vector3(0f, 0f, -1f), 300f, 200f, false, null);
			GameObject goHelpImages = Obj("HelpImages", goTutorial, new Vector3(0f, 0f, -1f));
			DialogTutorial tutorial = goTutorial.AddComponent<DialogTutorial>();
			tutorial._Ekran = bEkran;
			tutorial._HelpImages = goHelpImages;
			tutorial._Tutorial = new DialogTutorial.TutorialData[0];
			tutorial._Buttons = new[] { bEkran.collider };
			HelpImages(tutorial);
			FadeInOut(tutorial, 0.3f);

			// Count-down of the timed bonus stages.
			GameObject goTimer = Mesh("DialogTimer", dialogs, new Vector3(0f, 130f, -1f));
			DialogTimer timer = goTimer.AddComponent<DialogTimer>();
			timer._TextMesh = Text("TextTimer", goTimer, new Vector3(0f, 0f, -1f), "00:00");
			timer._Buttons = new Collider[0];
			FadeInOut(timer, 0.3f);

			DialogEndGame endGame = BuildDialogEndGame(dialogs);
			// Achievements earned in the stage slide in from above the screen; JDAchievements is the stage's.
			AchievementPopup(dialogs, new Vector3(0f, 200f, -4f), new Vector3(0f, 120f, -4f));
			#endregion

			GameObject goDialogManager = Obj("DialogManager");
			DialogManager dialogManager = goDialogManager.AddComponent<DialogManager>();
			dialogManager._Camera = cam;
			dialogManager._Dialogs = new TDialog[] { pause, confirm, general, tutorial, timer, endGame };
			roots.Add(goDialogManager);

			#region tower icons and buttons
			// Icons of the build bar; GUICamera lays the active ones out from the right edge.
			GameObject goIcons = Obj("TowerIcons", null, new Vector3(0f, 0f, GUI_Z));
			foreach (GameObject tower in towers.All) TowerIcon(goIcons, "Icon " + tower.name, tower);
			roots.Add(goIcons);

			GameObject goButtons = Obj("Buttons", null, new Vector3(0f, 0f, GUI_Z));
			roots.Add(goButtons);

			// Pause (top right, placed by its Start).
			GameObject goBtnPause = GuiButton("ButtonPause", goButtons, Vector3.zero, 40f, 40f, true, "Pause");
			GUIButtonPause btnPause = goBtnPause.AddComponent<GUIButtonPause>();
			Sfx(goBtnPause, "SfxPause");

			// Play: starts the next wave early (top left, placed by its Start).
			GameObject goBtnPlay = GuiButton("ButtonPlay", goButtons, Vector3.zero, 40f, 40f, true, "Play");
			FastGUITextureC playQuad = goBtnPlay.AddComponent<FastGUITextureC>();
			playQuad.Wymiary = new Vector2(40f, 40f);
			playQuad.Zaczepienie = FastGUITextureC.eZaczepienie.Center;
			playQuad.UvStart = new Vector2(0f, 0f);
			playQuad.UvEnd = new Vector2(0.125f, 0.125f);
			Sfx(goBtnPlay, "SfxPlay");
			GUIButtonPlay btnPlay = goBtnPlay.AddComponent<GUIButtonPlay>();
			btnPlay._Renderer = goBtnPlay.GetComponent<MeshRenderer>();
			btnPlay._UvStartNormalSpeed = new Vector2(0.125f, 0f);
			btnPlay._UvEndNormalSpeed = new Vector2(0.25f, 0.125f);

			// New monster help (shown by the tutorials).
			GameObject goBtnNew = GuiButton("ButtonNewMonster", goButtons, new Vector3(-215f, 60f, 0f), 40f, 40f, true, "?");
			GUIButtonNewMonster btnNew = goBtnNew.AddComponent<GUIButtonNewMonster>();
			btnNew._InOut = goBtnNew.AddComponent<DialogScaleInOut>();

			// Waves left.
			GameObject goWaves = Obj("Waves", goButtons, new Vector3(-150f, 140f, 0f));
			Text("TextWavesLabel", goWaves, new Vector3(-30f, 0f, 0f), "Waves");
			goWaves.AddComponent<TextWavesNum>()._TextNumWaves = Text("TextWaves", goWaves, new Vector3(20f, 0f, 0f), "");

			// Money.
			GameObject goMoney = Obj("Money", goButtons, new Vector3(-40f, 140f, 0f));
			Text("TextMoneyLabel", goMoney, new Vector3(-30f, 0f, 0f), "Money");
			goMoney.AddComponent<TextMoney>()._TextMoney = Text("TextMoney", goMoney, new Vector3(20f, 0f, 0f), "");
			#endregion

			BuildTowerMenu(roots);
			BuildBrainMenu(roots, towers);

			// Power-ups caught wait in the slots until dragged out onto the stage.
			GameObject goPowerUps = Obj("PowerUpManager", null, new Vector3(0f, 0f, GUI_Z));
			GUIButtonPowerUp[] slots = new GUIButtonPowerUp[2];
			for (int i = 0; i < slots.Length; i++)
			{
				GameObject goSlot = GuiButton("PowerUpSlot" + (i + 1), goPowerUps, new Vector3(-215f, -60f - 50f * i, 0f), 40f, 40f, true, null);
				FastGUITextureC slotQuad = goSlot.AddComponent<FastGUITextureC>();
				slotQuad.Wymiary = new Vector2(40f, 40f);
				slotQuad.Zaczepienie = FastGUITextureC.eZaczepienie.Center;
				GameObject goHint = Mesh("Hint", goSlot, new Vector3(40f, 0f, -1f));
				goHint.AddComponent<TextMesh>().text = "Drag onto the stage";
				GUIButtonPowerUp slot = goSlot.AddComponent<GUIButtonPowerUp>();
				slot._COFastGUI = slotQuad;
				slot._AnimReturn = Linear();
				slot._Hint = goHint;
				slots[i] = slot;
			}
			PowerUpManager powerUps = goPowerUps.AddComponent<PowerUpManager>();
			powerUps._PowerUpSlots = slots;
			powerUps._FxEarthQuake = Engine.Prefab(() =>
			{
				GameObject go = Obj("Fx Earthquake");
				go.AddComponent<ParticleEmitter>().emit = false;
				return go;
			});
			roots.Add(goPowerUps);

			// Last, so that the dialogs and buttons above are awake when it sets them up.
			GameObject goGUI = Obj("GUICamera");
			GUICamera gui = goGUI.AddComponent<GUICamera>();
			gui._TowerIcons = goIcons;
			gui._GUICamera = cam;
			gui._GODialogPause = pause;
			gui._GODialogEndGame = endGame.gameObject;
			gui._CODialogEndGame = endGame;
			gui._GODialogTutorial = tutorial;
			gui._CODialogGeneral = general;
			gui._CODialogConfirm = confirm;
			gui._GOBtnPause = goBtnPause;
			gui._DialogManager = dialogManager;
			gui._BtnSpeedUp = btnPlay;
			gui._BtnPause = btnPause;
			gui._CODialogTimer = timer;
			gui._Darken = darken;
			gui._ButtonNewEnemy = btnNew;
			roots.Add(goGUI);

			foreach (GameObject root in roots) SetLayer(root, LAYER_GUI);
		}

		static void TowerIcon(GameObject parent, string name, GameObject tower)
		{
			// The icon's own quad is the active picture: the screen marks it hidden while the tower
			// can't be built.
			GameObject go = GuiButton(name, parent, new Vector3(0f, ICON_Y, 0f), 44f, 44f, true, null);
			GameObject goActive = go;
			GameObject goNotActive = Mesh("NotActive", go, new Vector3(0f, 0f, 0.5f));
			TextMesh price = Text("Price", go, new Vector3(0f, -18f, -1f));

			GUITowerButton button = go.AddComponent<GUITowerButton>();
			button._AvailableTower = tower;
			button._MeshObjActive = goActive.GetComponent<MeshRenderer>();
			button._MeshObjNotActive = goNotActive.GetComponent<MeshRenderer>();
			button._TextPrice = price;

			FadeInOutTowerIcon fader = go.AddComponent<FadeInOutTowerIcon>();
			fader._COFastGUI = new FastGUITextureC[0];
			fader._FadeOutAction = FadeInOutTowerIcon.EFadeOutAction.ACTIVE_FALSE;

			go.AddComponent<MoveObjFromTo>();
		}

		/// <summary>The upgrade and sell buttons shown over a tapped tower.</summary>
		static void BuildTowerMenu(List<GameObject> roots)
		{
			GameObject goMenu = Obj("TowerMenu", null, new Vector3(0f, 0f, GUI_Z));
			roots.Add(goMenu);

			// Upgrade: awake and started at load (its Start hides it), shown by a tap on a tower. Its
			// own quad is the active picture: the screen marks it hidden while the upgrade can't be
			// bought.
			GameObject goUp = GuiButton("ButtonUpgrade", goMenu, new Vector3(-30f, 30f, 0f), 44f, 44f, true, null);
			GameObject goUpActive = goUp;
			GameObject goUpNotActive = Mesh("UpgradeNotActive", goUp, new Vector3(0f, 0f, 0.5f));
			GameObject goUpProgress = Mesh("UpgradeProgress", goUp, Vector3.zero);
			GameObject goUpPrice = Text("TextUpgradePrice", goUp, new Vector3(0f, -16f, -1f)).gameObject;
			GameObject goUpRing = Mesh("UpgradeRing", goUp, new Vector3(0f, 0f, -1f));
			ProgressRing ring = goUpRing.AddComponent<ProgressRing>();
			ring._Mesh = goUpRing.GetComponent<MeshFilter>();
			GUIButtonUpgrade up = goUp.AddComponent<GUIButtonUpgrade>();
			up._MeshObjActive = goUpActive.GetComponent<MeshRenderer>();
			up._MeshObjNotActive = goUpNotActive.GetComponent<MeshRenderer>();
			up._MeshUpgradeProgress = goUpProgress.GetComponent<MeshRenderer>();
			up._TextUpgradePrice = goUpPrice;
			up._ProgressRing = ring;
			up._SfxClick = Sfx(goUp, "SfxUpgrade");
			up._IconUpgrade = IconUpgradePrefab();
			DialogBounceScaleInOut upScale = goUp.AddComponent<DialogBounceScaleInOut>();
			upScale._BounceAnim = Bounce();
			upScale._FadeInOutTime = 0.3f;
			upScale._HideOnAwake = false;
			up._ScaleShake = upScale;

			// Sell: hidden at load.
			GameObject goSell = GuiButton("ButtonSell", goMenu, new Vector3(30f, 30f, 0f), 44f, 44f, true, null);
			TextMesh sellPrice = Text("TextSellPrice", goSell, new Vector3(0f, -16f, -1f));
			GuiButtonSell sell = goSell.AddComponent<GuiButtonSell>();
			sell._TextSellPrice = sellPrice;
			sell._SfxClick = Sfx(goSell, "SfxSell");
			DialogBounceScaleInOut sellScale = goSell.AddComponent<DialogBounceScaleInOut>();
			sellScale._BounceAnim = Bounce();
			sellScale._FadeInOutTime = 0.3f;
			sellScale._HideOnAwake = true;
			sell._ScaleShake = sellScale;

			GUIMenuTowerSelect menu = goMenu.AddComponent<GUIMenuTowerSelect>();
			menu._BtnUpgrade = up;
			menu._BtnSell = sell;
			menu._TowerMenuSize = new Vector2(60f, 60f);
			menu._TowerOffset = new Vector2(10f, 10f);
			menu._iPodScale = 1f;
		}

		/// <summary>The floating icon of a tower that goes on upgrading after its menu closed.</summary>
		static GameObject IconUpgradePrefab()
		{
			return Engine.Prefab(() =>
			{
				GameObject go = Mesh("IconUpgrade", null, Vector3.zero);
				GameObject goActive = Mesh("IconActive", go, Vector3.zero);
				GameObject goNotActive = Mesh("IconNotActive", go, Vector3.zero);
				GameObject goProgress = Mesh("IconProgress", go, Vector3.zero);
				GameObject goPrice = Text("TextIconPrice", go, new Vector3(0f, -16f, -1f)).gameObject;
				GameObject goRing = Mesh("IconRing", go, new Vector3(0f, 0f, -1f));
				ProgressRing ring = goRing.AddComponent<ProgressRing>();
				ring._Mesh = goRing.GetComponent<MeshFilter>();
				GUIIconUpgrade icon = go.AddComponent<GUIIconUpgrade>();
				icon._ScaleShake = go.GetComponent<ScaleShake>();
				icon._TextUpgradePrice = goPrice;
				icon._MeshObjActive = goActive.GetComponent<MeshRenderer>();
				icon._MeshObjNotActive = goNotActive.GetComponent<MeshRenderer>();
				icon._MeshUpgradeProgress = goProgress.GetComponent<MeshRenderer>();
				icon._ProgressRing = ring;
				icon._SfxPressed = Sfx(go, "SfxIconUpgrade");
				SetLayer(go, LAYER_GUI);
				return go;
			});
		}

		/// <summary>The research buttons shown in a ring around the brain tower.</summary>
		static void BuildBrainMenu(List<GameObject> roots, Towers towers)
		{
			GameObject goMenu = Obj("TowerBrainMenu", null, new Vector3(0f, 0f, GUI_Z));
			roots.Add(goMenu);
			GameObject goThinking = Mesh("ThinkingIcon", goMenu, new Vector3(0f, 0f, -1f));
			goThinking.AddComponent<TextMesh>().text = "Researching";

			// One button for each tower that can be researched; the stage's brain says which show.
			for (int i = 2; i < towers.All.Length; i++)
			{
				GameObject tower = towers.All[i];
				GameObject goResearch = GuiButton("Research " + tower.name, goMenu, Vector3.zero, 44f, 44f, true, tower.name.Substring(6));
				GuiButtonBrainTower research = goResearch.AddComponent<GuiButtonBrainTower>();
				research._AvailableTower = tower;
				research._SfxClick = Sfx(goResearch, "SfxResearch");
				DialogBounceScaleInOut researchScale = goResearch.AddComponent<DialogBounceScaleInOut>();
				researchScale._BounceAnim = Bounce();
				researchScale._FadeInOutTime = 0.3f;
				researchScale._HideOnAwake = false;
				research._ScaleShake = researchScale;
			}

			goMenu.AddComponent<GUIMenuTowerBrain>()._ThinkingIcon = goThinking;
		}

		/// <summary>The summary of a won or lost stage.</summary>
		static DialogEndGame BuildDialogEndGame(GameObject dialogs)
		{
			GameObject go = Mesh("DialogEndGame", dialogs, new Vector3(0f, 0f, -3f));

			GameObject goWon = Mesh("BackgroundWon", go, new Vector3(0f, 0f, 1f));
			goWon.AddComponent<TextMesh>().text = "Stage complete";
			GameObject goLost = Mesh("BackgroundLost", go, new Vector3(0f, 0f, 1f));
			goLost.AddComponent<TextMesh>().text = "Stage lost";
			GameObject goFail = Mesh("FailIcon", go, new Vector3(0f, 40f, -1f));
			Anim(goFail, Clip("FailIconShake", 1f, WrapMode.Once, null));
			GameObject goPerfect = Mesh("PerfectIcon", go, new Vector3(100f, 90f, -1f));
			goPerfect.AddComponent<TextMesh>().text = "Perfect";
			Anim(goPerfect, Clip("PerfectIconShow", 0.5f, WrapMode.Once, null));
			GUICtrlAnim perfect = goPerfect.AddComponent<GUICtrlAnim>();
			GameObject goGlow = Mesh("Poswiata", go, new Vector3(0f, 0f, 0.5f));
			GameObject goFxWon = Obj("FxWon", go, new Vector3(0f, 0f, -1f));
			goFxWon.AddComponent<ParticleEmitter>().emit = false;

			GameObject goNewHiScore = Mesh("NewHiScore", go, new Vector3(100f, -50f, -1f));
			goNewHiScore.AddComponent<TextMesh>().text = "New hi-score!";
			DialogScaleInOut newHiScore = goNewHiScore.AddComponent<DialogScaleInOut>();

			GameObject goRank = Obj("StageRank", go, new Vector3(0f, -70f, -1f));
			GUILeaderboardRank rank = goRank.AddComponent<GUILeaderboardRank>();
			rank._TextMesh = Text("TextStageRank", goRank, Vector3.zero);
			rank._InitText = "Rank: ";

			// The points: names and values side by side, the total and the hi-score laid over them.
			GameObject goPoints = Obj("Points", go, new Vector3(0f, 20f, -1f));
			TextMesh textNamePoints = Text("TextNamePoints", goPoints, new Vector3(-60f, 0f, 0f));
			TextMesh textPoints = Text("TextPoints", goPoints, new Vector3(60f, 0f, 0f));
			TextMesh textNameTotal = Text("TextNameTotalPoints", goPoints, new Vector3(-60f, -40f, 0f));
			TextMesh textTotal = Text("TextTotalPoints", goPoints, new Vector3(60f, -40f, 0f));
			TextMesh textHiScore = Text("TextHiScore", goPoints, new Vector3(60f, -60f, 0f));

			// One crystal for each gem the stage starts with.
			GameObject goCrystals = Obj("Crystals", go, new Vector3(-110f, 80f, -1f));
			GameObject[] crystals = new GameObject[10];
			for (int i = 0; i < crystals.Length; i++)
			{
				crystals[i] = Mesh("Crystal" + (i + 1), goCrystals, new Vector3(22f * i, 0f, 0f));
				Sfx(crystals[i], "SfxCrystal");
			}

			GameObject bNext = GuiButton("ButtonNext", go, new Vector3(80f, -100f, -1f), 100f, 32f, false, "Next");
			GameObject bReset = GuiButton("ButtonReset", go, new Vector3(-80f, -100f, -1f), 100f, 32f, false, "Play again");

			GameObject goSfx = Obj("Sfx", go, Vector3.zero);
			GameObject goWinBackground = Obj("SfxWinBackground", go, Vector3.zero);
			AudioSource winLoop = goWinBackground.AddComponent<AudioSource>();
			winLoop.playOnAwake = false;
			winLoop.clip = Sound("WinBackground", 10f);
			SoundEffects winBackground = goWinBackground.AddComponent<SoundEffects>();

			DialogEndGame end = go.AddComponent<DialogEndGame>();
			// The pop-up ends by handing over the count-up and the buttons; a lost stage shakes.
			Anim(go, Clip("DlgEndGamePopUp", 0.5f, WrapMode.Once, "EvPopUpEnd"), Clip("DlgEndGameShake", 0.5f, WrapMode.Once, null));
			end._Buttons = new[] { bNext.collider, bReset.collider };
			end._IsModal = true;
			end._PerfectIcon = perfect;
			end._BackgroundWon = goWon;
			end._BackgroundLost = goLost;
			end._FailIcon = goFail;
			end._Poswiata = goGlow;
			end._FxWon = goFxWon;
			end._NewHiScore = newHiScore;
			end._StageRank = rank;
			end._SfxPerfectIcon = Sfx(goSfx, "SfxPerfect");
			end._SfxArcadePoints = Sfx(goSfx, "SfxArcadePoints");
			end._SfxWinBackground = winBackground;
			end._SfxButtonNextPressed = Sfx(bNext, "SfxNext");
			end._SfxButtonRestartPressed = Sfx(bReset, "SfxRestart");
			end._SfxNewHiScore = Sfx(goSfx, "SfxNewHiScore");
			end._SfxGlobalScore = Sfx(goSfx, "SfxGlobalScore");
			end._GemTexture = Blank("Gem");
			end._NewGemTexture = Blank("NewGem");
			end._ShowTimeBtwCrystals = 0.2f;
			end._AnimShowingPoints = Linear();
			end._TimeShowingPoints = 0.5f;
			end._TextHiScore = textHiScore;
			end._TextNamePoints = textNamePoints;
			end._TextPoints = textPoints;
			end._TextTotalPoints = textTotal;
			end._TextNameTotalPoints = textNameTotal;
			end._GreenCrystals = crystals;
			return end;
		}
		#endregion

		#region stage
		// The path of the monsters (left to right), the gems pool on its last straight stretch,
		// the tower places along it. Seen from above: x to the right, z up the screen.
		static readonly Vector3[] PATH =
		{
			new Vector3(-4.6f, 0f, 2.8f),
			new Vector3(-2.2f, 0f, 2.8f),
			new Vector3(-1.2f, 0f, 1.0f),
			new Vector3(1.2f, 0f, 1.0f),
			new Vector3(4.6f, 0f, 1.0f),
		};
		static readonly Vector3 POOL = new Vector3(2.4f, 0f, 1.0f);
		static readonly Vector3[] PLACES =
		{
			new Vector3(-3.4f, 0f, 2.0f),
			new Vector3(-0.8f, 0f, 2.4f),
			new Vector3(-2.6f, 0f, 1.0f),
			new Vector3(0.0f, 0f, 1.8f),
			new Vector3(0.0f, 0f, 0.2f),
			new Vector3(4.0f, 0f, 0.2f),
		};
		static readonly Vector3 BRAIN = new Vector3(-3.6f, 0f, 0.0f);
		// The first stage researching Slow, Tesla, Laser, Twin, General and Drop Coins (Towers.All[3..]).
		static readonly int[] RESEARCH_FROM = { 22, 32, 42, 51, 41, 23 };

		public static void BuildStage(string stageFile)
		{
			int nStageNr = StagesNames.GetStageNr(stageFile);
			Towers towers = SharedTowers(GUICamera.instance != null);

			// The main camera, looking down on the stage; its entry flies from _MoveFrom to _MoveTo.
			GameObject goCam = Obj("Main Camera", null, new Vector3(0f, 10f, 1.1f));
			goCam.tag = "MainCamera";
			goCam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			Camera cam = goCam.AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = 3.3f;
			cam.depth = 0f;
			cam.cullingMask = ~(1 << LAYER_GUI);
			CameraStageEnter enter = goCam.AddComponent<CameraStageEnter>();
			enter._AnimCurve = Linear();
			enter._AnimFov = Linear();
			enter._ShowTime = 2f;
			enter._MoveFrom = new Vector3(0f, 10f, -1.228408f);
			enter._MoveTo = new Vector3(0f, 10f, 1.1f);
			enter._StartFov = 1.5f;
			goCam.AddComponent<GameInput>();

			// The monsters' path: RNS over its node children.
			GameObject goPath = Obj("MonstersPath");
			for (int i = 0; i < PATH.Length; i++) Obj("Node" + (i + 1), goPath, PATH[i]);
			goPath.AddComponent<RNS>();

			#region level
			GameObject goLevel = Mesh("Level", null, Vector3.zero);
			UnityEngine.Mesh ground = new UnityEngine.Mesh();
			ground.name = "Stage";
			ground.vertices = new[] { new Vector3(-5f, 0f, -2.2f), new Vector3(5f, 0f, -2.2f), new Vector3(5f, 0f, 4.4f), new Vector3(-5f, 0f, 4.4f) };
			ground.triangles = new[] { 0, 2, 1, 0, 3, 2 };
			goLevel.GetComponent<MeshFilter>().sharedMesh = ground;
			goLevel.GetComponent<MeshRenderer>().material.mainTexture = Blank(stageFile);

			// The coin mask is read where a ray down from a coin meets the ground (layer 10).
			GameObject goGround = Obj("Ground", goLevel, new Vector3(0f, -0.5f, 1.1f));
			goGround.layer = LAYER_GROUND;
			goGround.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 6.6f);

			GameObject goPool = Obj("GemsPool", goLevel, POOL);
			GemsPool pool = goPool.AddComponent<GemsPool>();
			pool._GemPrefab = GemPrefab();
			pool.BSRadius = 0.5f;
			pool.PoolRadius = 0.5f;

			Level level = goLevel.AddComponent<Level>();
			level.initLife = 10;
			level.initMoney = 100;
			level.defaultWavePathIn = goPath;
			level.defaultWavePathOut = goPath;
			level.defaultMonstersPath = goPath;
			level.MaskForCoins = Blank("CoinMask");
			// Red and Blue are built everywhere; a tower stage (75-78) also builds the tower it teaches.
			GameObject[] taught = { towers.Tesla, towers.Laser, towers.Twin, towers.General };
			level.m_tAvailableTowers = nStageNr >= 75 ? new[] { towers.Red, towers.Blue, taught[nStageNr - 75] } : new[] { towers.Red, towers.Blue };
			level.Difficult = (Level.EDifficult)Mathf.Clamp(StagesNames.GetStageDifficult(nStageNr), 0, 2);
			Drag drag = goLevel.GetComponent<Drag>();
			drag.OffsetY = 0;
			drag._MoveTime = 0.2f;
			#endregion

			#region managers
			Obj("LogicManager").AddComponent<LogicManager>();
			Obj("MonsterManager").AddComponent<MonsterManager>();

			GameObject coinPrefab = CoinPrefab();
			GameObject goCoins = Obj("CoinsManager");
			CoinsManager coins = goCoins.AddComponent<CoinsManager>();
			coins._GOCoin = coinPrefab;
			coins._CoinValue = 10f;
			coins._CoinMaxValue = 100f;

			// Waves: red monsters, blue ones, then the boss; monsters of the first two carry
			// power-ups. The monsters are named by colour and kind as the game's are (the bot picks
			// its towers by these names), and the boss wave names its kind of monster too.
			GameObject goWaves = Obj("WaveManager");
			GameObject red = MonsterPrefab("Monster Red Normal", Monster.EMonsterType.MONSTER_RED, 0, FxManager.EFxId.MONSTER_RED_DIE, false);
			GameObject blue = MonsterPrefab("Monster Blue Normal", Monster.EMonsterType.MONSTER_BLUE, 4, FxManager.EFxId.MONSTER_BLUE_DIE, false);
			GameObject boss = MonsterPrefab("Monster Red Boss", Monster.EMonsterType.MONSTER_RED, 0, FxManager.EFxId.RED_BIG_DADDY_DIE, true);
			// From the third world on, the first wave is larger (its size then shows the finished games).
			Wave wave1 = WaveObj(goWaves, "Wave1", red, null, nStageNr > 30 && nStageNr < 70 ? 5 : 3, 6f);
			Wave wave2 = WaveObj(goWaves, "Wave2", blue, null, 3, 5f);
			CarryPowerUps(nStageNr, wave1, wave2);
			WaveObj(goWaves, "Wave3", red, boss, 0, 5f);
			goWaves.AddComponent<WaveManager>();

			GameObject goSounds = Obj("SoundManager");
			SoundManager sounds = goSounds.AddComponent<SoundManager>();
			List<SoundManager.SoundData> sfx = new List<SoundManager.SoundData>();
			foreach (SoundManager.ESoundID id in System.Enum.GetValues(typeof(SoundManager.ESoundID)))
				if (id != SoundManager.ESoundID.SILENCE)
					sfx.Add(new SoundManager.SoundData { _SoundId = id, _Sound = Sound(id.ToString(), 0.3f) });
			sounds._Sounds = sfx.ToArray();

			// Shadows of coins, gems and power-ups: an 8 x 8 sprite atlas.
			GameObject goSprites = Obj("SpriteManager", null, new Vector3(0f, 0.01f, 0f));
			goSprites.AddComponent<SpriteManager>();
			goSprites.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Sprites")) { mainTexture = Blank("Sprites") };

			Obj("TowerManager").AddComponent<TowerManager>();

			GameObject goPlaces = Obj("TowerPlaces");
			for (int i = 0; i < PLACES.Length; i++)
			{
				GameObject goPlace = Mesh("TowerPlace" + (i + 1), goPlaces, PLACES[i], true);
				goPlace.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.1f, 0.6f);
				goPlace.AddComponent<TowerPlace>()._Radius = 0.3f;
			}
			goPlaces.AddComponent<TowerPlaceManager>();

			GameObject goFx = Obj("FxManager");
			List<FxData> fxs = new List<FxData>();
			foreach (FxManager.EFxId id in System.Enum.GetValues(typeof(FxManager.EFxId)))
				if (id != FxManager.EFxId.NONE)
					fxs.Add(new FxData { _Fx = ParticlePrefab("Fx " + id), _FxId = id });
			goFx.AddComponent<FxManager>()._Fxs = fxs.ToArray();

			// Music: the stage's clip, or the ambient one when the player switched music off.
			GameObject goMusic = Obj("MusicManager");
			MusicManager music = goMusic.AddComponent<MusicManager>();
			AudioSource musicSource = goMusic.GetComponent<AudioSource>();
			musicSource.clip = Sound("Music " + stageFile, 60f);
			musicSource.playOnAwake = false;
			music._Ambient = Sound("Ambient", 60f);

			Obj("JDAchievements").AddComponent<JDAchievements>();

			// The developer console, closed; the monsters ask it whether to show their health bars.
			Console console = Obj("Console").AddComponent<Console>();
			console._ShowConsole = false;
			console._ShowHelathBar = false;
			#endregion

			// The brain tower: a tap opens the research menu.
			GameObject goBrain = Mesh("TowerBrain", null, BRAIN, true);
			goBrain.layer = LAYER_TOWERS;
			goBrain.tag = "BrainTower";
			goBrain.GetComponent<BoxCollider>().size = new Vector3(0.6f, 1f, 0.6f);
			GameObject goBrainHint = Mesh("BrainHint", goBrain, new Vector3(0f, 0.5f, 0.5f));
			goBrainHint.active = false;
			TowerBrain brain = goBrain.AddComponent<TowerBrain>();
			// The RedBlue is researched everywhere; each later tower from the campaign stage whose
			// Jellypedia entries bring it in.
			List<GameObject> research = new List<GameObject> { towers.RedBlue };
			for (int i = 0; i < RESEARCH_FROM.Length; i++)
				if (nStageNr >= RESEARCH_FROM[i] && nStageNr < 70) research.Add(towers.All[3 + i]);
			brain._AvailableTowers = research.ToArray();
			brain._ResearchTime = 5f;
			brain._Tutorial = goBrainHint;

			// The stage's name and number.
			Text("StageName", null, new Vector3(0f, 0.05f, 4.1f), StagesNames.GetStageName(nStageNr));
			Text("StageNumber", null, new Vector3(0f, 0.05f, 3.8f), nStageNr.ToString());
		}

		static Wave WaveObj(GameObject parent, string name, GameObject monster, GameObject boss, int num, float enteringTime)
		{
			Wave w = Obj(name, parent).AddComponent<Wave>();
			w.MonstersToSpawn = monster;
			w.MonstersBoss = boss;
			w.NumMonstersToSpawn = num;
			w._EnteringTime = enteringTime;
			w._TimeBetweenMonsters = 2f;
			w._MonsterMoney = 10f;
			w._BossMoney = 50f;
			w._PowerUps = new GameObject[0];
			return w;
		}

		static GameObject MonsterPrefab(string name, Monster.EMonsterType eType, int nSprite, FxManager.EFxId eFxDie, bool bBoss)
		{
			GameObject dying = bBoss ? Engine.Prefab(() =>
			{
				GameObject goDie = Obj("BossDying");
				Animation a = goDie.AddComponent<Animation>();
				AnimationClip c = Clip("BossDie", 1f, WrapMode.Once, null);
				a.AddClip(c, c.name);
				a.clip = c;
				return goDie;
			}) : null;

			return Engine.Prefab(() =>
			{
				GameObject go = Obj(name);
				go.layer = LAYER_MONSTERS;
				SphereCollider sc = go.AddComponent<SphereCollider>();
				sc.isTrigger = true;
				sc.radius = bBoss ? 0.4f : 0.25f;
				GameObject goBody = Mesh("Body", go, Vector3.zero);
				GameObject goSlow = Mesh("SlowCloud", go, new Vector3(0f, 0.01f, 0f));
				GameObject goBar = Mesh("HealthBar", go, new Vector3(0f, 0f, 0.21f));
				MonsterHealthbar bar = goBar.AddComponent<MonsterHealthbar>();

				Monster m;
				if (bBoss)
				{
					MonsterBoss b = go.AddComponent<MonsterBoss>();
					b._AnimDieing = dying;
					b._BossAnimation = Anim(goBody, Clip("BossWalk", 1f, WrapMode.Loop, null));
					b._BossAnimation.playAutomatically = true;
					b.TimeBtwEating = 1f;
					m = b;
				}
				else
					m = go.AddComponent<Monster>();

				m.MonsterType = eType;
				m.splineSpeed = bBoss ? 45f : 60f;
				m._MinSpeed = 10f;
				m.Armor = bBoss ? 60f : 10f;
				m.TimeScaleMonsterHit = 0.2f;
				m.MinScale = 0.5f;
				m.m_fRadius = bBoss ? 0.4f : 0.25f;
				m._SpriteId = nSprite;
				m._SpiteSlowId = 8;
				m._NumFrames = 2;
				m._TimeBtwFrames = 0.25f;
				m.SfxDie = SoundManager.ESoundID.SILENCE;
				m.SfxHit = SoundManager.ESoundID.SILENCE;
				m._FxDie = eFxDie;
				m._GOHealthBar = bar;
				m._COSlowMeshFilter = goSlow.GetComponent<MeshFilter>();
				m._GOSlowCloud = goSlow;
				m._GOMonster = goBody;
				return go;
			});
		}

		static GameObject CoinPrefab()
		{
			return Engine.Prefab(() =>
			{
				GameObject go = Mesh("Coin", null, Vector3.zero, true);
				go.layer = LAYER_PICKUPS;
				go.tag = "Coin";
				go.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
				Coin c = go.AddComponent<Coin>();
				c._MeshRenderer = go.GetComponent<MeshRenderer>();
				c.ActiveTime = 10f;
				c.BlinkingTime = 4f;
				c.FlyAmplitude = 0.5f;
				return go;
			});
		}

		static GameObject GemPrefab()
		{
			return Engine.Prefab(() =>
			{
				// No collider: one is added when the gem lies free on the stage.
				GameObject go = Mesh("Gem", null, Vector3.zero);
				go.layer = LAYER_PICKUPS;
				go.tag = "Gem";
				go.AddComponent<Gem>().SpriteId = 16;
				go.AddComponent<GemLikeCoin>();
				return go;
			});
		}
		#endregion

		#region power-ups
		// The stage where each power-up first comes (its Jellypedia entry is unlocked there): a
		// stage's monsters carry those met up to it. The money rain rides on every stage.
		static readonly KeyValuePair<int, PowerUpStage.EPowerUp>[] POWER_UPS_MET =
		{
			new KeyValuePair<int, PowerUpStage.EPowerUp>(21, PowerUpStage.EPowerUp.EARTHQUAKE),
			new KeyValuePair<int, PowerUpStage.EPowerUp>(22, PowerUpStage.EPowerUp.UPGRADE_ALL_TOWERS),
			new KeyValuePair<int, PowerUpStage.EPowerUp>(23, PowerUpStage.EPowerUp.METEOR_SHOWER),
			new KeyValuePair<int, PowerUpStage.EPowerUp>(41, PowerUpStage.EPowerUp.TORNADO),
			new KeyValuePair<int, PowerUpStage.EPowerUp>(41, PowerUpStage.EPowerUp.SLOW_CLOUD),
			new KeyValuePair<int, PowerUpStage.EPowerUp>(51, PowerUpStage.EPowerUp.MONSTER_CRASHER),
			new KeyValuePair<int, PowerUpStage.EPowerUp>(61, PowerUpStage.EPowerUp.STORM_CLOUD),
		};

		/// <summary>
		/// Pickups for the monsters of the first two waves: the newest power-ups the stage has met,
		/// three on the first wave and two more beside the money rain on the second. The bonus and
		/// tower stages (numbers from 70) hand out their own.
		/// </summary>
		static void CarryPowerUps(int nStageNr, Wave first, Wave second)
		{
			List<GameObject> carried = new List<GameObject>();
			for (int i = POWER_UPS_MET.Length - 1; i >= 0 && carried.Count < 5 && nStageNr < 70; i--)
				if (POWER_UPS_MET[i].Key <= nStageNr)
					carried.Add(PowerUpPrefab(POWER_UPS_MET[i].Value));
			int nFirst = Mathf.Min(3, carried.Count);
			first._PowerUps = carried.GetRange(0, nFirst).ToArray();
			carried.RemoveRange(0, nFirst);
			carried.Insert(0, PowerUpPrefab(PowerUpStage.EPowerUp.MONEY_RAIN));
			second._PowerUps = carried.ToArray();
		}

		/// <summary>
		/// A pickup of the kind, as a killed monster drops it: tappable on the pickups layer, it
		/// drifts down the stage after landing and is lost past the bottom of the screen.
		/// </summary>
		public static GameObject PowerUpPrefab(PowerUpStage.EPowerUp eKind)
		{
			return Engine.Prefab(() =>
			{
				GameObject go = Mesh("PowerUp", null, Vector3.zero, true);
				go.layer = LAYER_PICKUPS;
				go.tag = "PowerUp";
				go.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
				PowerUpStage p;
				switch (eKind)
				{
					case PowerUpStage.EPowerUp.EARTHQUAKE:
						p = go.AddComponent<PowerUpEarthquake>();
						((PowerUpEarthquake)p)._PowerUpData = new PowerUpEarthquake.PowerUpDataEarthquake
							{ _EarthquakeActiveTime = 2f, _EarthquakeAmplitude = 0.1f, _EarthquakePower = 6f };
						break;
					case PowerUpStage.EPowerUp.MONEY_RAIN:
						p = go.AddComponent<PowerUpMoneyRain>();
						((PowerUpMoneyRain)p)._PowerUpData = new PowerUpMoneyRain.PowerUpDataMoneyRain { _NumCoins = 3f, _ActiveTime = 2f, _WholeStage = true };
						break;
					case PowerUpStage.EPowerUp.UPGRADE_ALL_TOWERS:
						p = go.AddComponent<PowerUpUpgradeAllTowers>();
						break;
					case PowerUpStage.EPowerUp.METEOR_SHOWER:
						p = go.AddComponent<PowerUpMeteorShower>();
						((PowerUpMeteorShower)p)._PowerUpData = new PowerUpMeteorShower.PowerUpDataMeteorShower
							{ _Meteor = MeteorPrefab(), _NumMeteors = 4f, _ActiveTime = 2f, _ShootRange = 0.4f };
						break;
					case PowerUpStage.EPowerUp.SLOW_CLOUD:
						p = go.AddComponent<PowerUpSlowCloud>();
						((PowerUpSlowCloud)p)._PowerUpData = new PowerUpSlowCloud.PowerUpDataSlowClound { _SlowCloud = SlowCloudPrefab() };
						break;
					case PowerUpStage.EPowerUp.STORM_CLOUD:
						p = go.AddComponent<PowerUpStormCloud>();
						((PowerUpStormCloud)p)._PowerUpData = new PowerUpStormCloud.PowerUpDataStormClound { _StormCloud = StormCloudPrefab() };
						break;
					case PowerUpStage.EPowerUp.MONSTER_CRASHER:
						// Its path is the carrier's, set when the monster drops it.
						p = go.AddComponent<PowerUpMonsterCrasher>();
						((PowerUpMonsterCrasher)p)._PowerUpData = new PowerUpMonsterCrasher.PowerUpDataMonsterCrasher { _MonsterCrasher = MonsterCrasherPrefab() };
						break;
					default:
						p = go.AddComponent<PowerUpTornado>();
						((PowerUpTornado)p)._PowerUpData = new PowerUpTornado.PowerUpDataTornado { _Tornado = TornadoPrefab() };
						break;
				}
				go.name = "PowerUp " + p.GetType().Name.Substring("PowerUp".Length);
				p._SpriteId = 40 + (int)eKind - 1;
				p.FlyAmplitude = 0.3f;
				p.FallDist = 0.5f;
				ScaleObjToZero toZero = go.GetComponent<ScaleObjToZero>();
				toZero.ScaleTime = 0.5f;
				toZero.ScaleSprite = true;
				return go;
			});
		}

		/// <summary>The shower's meteor, as Resources holds it for a saved shower.</summary>
		static GameObject MeteorPrefab()
		{
			GameObject flames = ParticlePrefab("Fx Meteor Flames");
			return Resource(Engine.Prefab(() =>
			{
				GameObject go = Mesh("Meteor", null, Vector3.zero);
				PowerUpMeteor m = go.AddComponent<PowerUpMeteor>();
				m._FlyTime = 0.5f;
				m._FxFlames = flames;
				m._MeteorRange = 0.6f;
				m._MeteorPower = 8f;
				m._FadeTime = 0.5f;
				return go;
			}));
		}

		/// <summary>The slow cloud: the manager reads its slow from it; its first child is the icon.</summary>
		static GameObject SlowCloudPrefab()
		{
			return Resource(Engine.Prefab(() =>
			{
				GameObject go = Mesh("Slow Cloud", null, Vector3.zero);
				Obj("Icon", go).AddComponent<ParticleEmitter>().emit = false;
				SphereCollider sc = go.AddComponent<SphereCollider>();
				sc.isTrigger = true;
				sc.radius = 1f;
				SlowCloud s = go.AddComponent<SlowCloud>();
				s._ActiveTime = 6f;
				s._SlowValue = 0.5f;
				s._SlowValueActiveTime = 3f;
				return go;
			}));
		}

		/// <summary>The storm cloud: flies in, strikes, and its finish animation ends it.</summary>
		static GameObject StormCloudPrefab()
		{
			return Resource(Engine.Prefab(() =>
			{
				GameObject go = Mesh("Storm Cloud", null, Vector3.zero);
				Sfx(go, "SfxThunder");
				GameObject goLightning = Obj("Lightning", go, new Vector3(0f, -0.5f, 0f));
				ParticleEmitter lightning = goLightning.AddComponent<ParticleEmitter>();
				lightning.emit = false;
				StormCloud s = go.AddComponent<StormCloud>();
				s._ActiveTime = 4f;
				s._StormPower = 6f;
				s._BSRadius = 0.8f;
				s._TimeBtwLightnings = 0.5f;
				s._TimeAnimShowing = 0.5f;
				s._AnimShowing = Linear();
				s._FxStorm = lightning;
				Anim(go, Clip("StormCloudFinish", 0.5f, WrapMode.Once, "EvEndAnimation"));
				return go;
			}));
		}

		/// <summary>The tornado: throws the monsters it meets, and its finish animation ends it.</summary>
		static GameObject TornadoPrefab()
		{
			return Resource(Engine.Prefab(() =>
			{
				GameObject go = Mesh("Tornado", null, Vector3.zero);
				Tornado t = go.AddComponent<Tornado>();
				t._ActiveTime = 4f;
				t._BSRadius = 0.5f;
				Anim(go, Clip("TornadoFinish", 0.5f, WrapMode.Once, "EvEndAnimation"));
				return go;
			}));
		}

		/// <summary>The monster crasher: rolls back along a path; its "Dead" clip holds its last frame.</summary>
		static GameObject MonsterCrasherPrefab()
		{
			return Resource(Engine.Prefab(() =>
			{
				GameObject go = Mesh("Monster Crasher", null, Vector3.zero);
				AudioSource rolling = go.AddComponent<AudioSource>();
				rolling.clip = Sound("SfxCrasher", 2f);
				rolling.loop = true;
				MonsterCrasher c = go.AddComponent<MonsterCrasher>();
				c._SplineSpeed = 150f;
				c._BSRange = 0.3f;
				c._Health = 30f;
				Animation a = Anim(go, Clip("Roll", 1f, WrapMode.Loop, null), Clip("Dead", 0.5f, WrapMode.ClampForever, null));
				a.playAutomatically = true;
				return go;
			}));
		}

		/// <summary>Puts a prefab where Resources.Load finds it by its name, as a saved power-up does.</summary>
		static GameObject Resource(GameObject prefab)
		{
			Engine.AddResource(prefab.name, prefab);
			return prefab;
		}
		#endregion
	}
}
