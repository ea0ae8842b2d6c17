// The main menu (MainMenu3D) and the planet map (Planeta): the objects, components, fields and
// animation clips that their scripts look up, with blank art. No game logic lives here.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	#region menu helpers
	/// <summary>A straight 0..1 curve.</summary>
	static AnimationCurve MenuLinear() { return AnimationCurve.Linear(0f, 0f, 1f, 1f); }

	/// <summary>An audio source with a short blank clip that only plays when asked.</summary>
	static AudioSource MenuSfxOn(GameObject go, string clipName)
	{
		AudioSource a = go.AddComponent<AudioSource>();
		a.playOnAwake = false;
		// 22050 samples at 44100 Hz on one channel make half a second of silence. With playOnAwake
		// off, the source stays quiet until a script calls Play.
		a.clip = AudioClip.Create(clipName, 22050, 1, 44100, false, false);
		return a;
	}

	static AudioSource MenuSfx(string name, GameObject parent)
	{
		// The sound gets a child object of its own, and the clip takes the same name as that
		// object.
		return MenuSfxOn(Obj(name, parent), name);
	}

	/// <summary>A clip of the given length, with an event at its end when named.</summary>
	static AnimationClip MenuClip(string name, float length, string endEvent = null)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length };
		// The event sits at the clip's last moment, so the named message goes to the object's
		// scripts when the clip finishes.
		if (endEvent != null)
			clip.AddEvent(new AnimationEvent { time = length, functionName = endEvent });
		return clip;
	}

	/// <summary>An Animation holding the clips; the default clip, when given, is what Play() plays.</summary>
	static Animation MenuAnimation(GameObject go, AnimationClip defaultClip, params AnimationClip[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		// Nothing starts on its own. Each clip is stored under its own name so that Play with that
		// name finds it, and the default clip is set only when one is given.
		anim.playAutomatically = false;
		foreach (AnimationClip clip in clips) anim.AddClip(clip, clip.name);
		if (defaultClip != null) anim.clip = defaultClip;
		return anim;
	}

	/// <summary>A camera path: one node per pose (x, y, z position, w the Y angle), all of the given orthographic size.</summary>
	static RNS MenuCameraPath(string name, GameObject parent, float size, params Vector4[] nodes)
	{
		GameObject go = Obj(name, parent);
		for (int i = 0; i < nodes.Length; i++)
		{
			// Node i is named after the path plus "Node" and i, for example PathToHelpNode1. w
			// turns it about Y in degrees, and the orthographic size rides in its scale on all
			// three axes.
			GameObject node = Obj(name + "Node" + i, go, new Vector3(nodes[i].x, nodes[i].y, nodes[i].z));
			node.transform.localRotation = Quaternion.Euler(0f, nodes[i].w, 0f);
			node.transform.localScale = new Vector3(size, size, size);
		}
		// RNS is added after the nodes exist, so they are already its children when it is
		// attached.
		return go.AddComponent<RNS>();
	}

	/// <summary>
	/// The object must carry a BoxCollider. Any other collider type makes the cast throw, and no
	/// collider at all gives a null reference.
	/// </summary>
	static void MenuBoxSize(GameObject go, Vector3 size) { ((BoxCollider)go.collider).size = size; }

	/// <summary>A menu panel's button: a collider, its press sound, a label and the plane_xy_GLOW glow.</summary>
	static GameObject MenuButton(string name, GameObject panel, Vector3 localPosition, string caption, Vector3 size)
	{
		GameObject button = Mesh(name, panel, localPosition, true);
		MenuBoxSize(button, size);
		MenuSfxOn(button, name);
		// For a camera looking along +z, the glow sits 0.05 behind the button and the label 0.05
		// in front of it. The press sound is named after the button.
		Mesh("plane_xy_GLOW", button, new Vector3(0f, 0f, 0.05f)).AddComponent<FadeInOutItem>();
		Text("Label", button, new Vector3(0f, 0f, -0.05f), caption);
		return button;
	}

	/// <summary>A flashing arrow under a back button.</summary>
	static ArrowFlasher MenuArrow(GameObject button)
	{
		GameObject arrow = Mesh("Arrow", button, new Vector3(0.8f, 0f, -0.05f));
		ArrowFlasher flasher = arrow.AddComponent<ArrowFlasher>();
		flasher._Renderer = arrow.GetComponent<MeshRenderer>();
		flasher._MinTime = 0.2f;
		flasher._MaxTime = 0.8f;
		return flasher;
	}

	/// <summary>The achievements of the scene and their pop-up, which rides along with the camera.</summary>
	static void MenuAchievements(Camera camera)
	{
		Obj("JDAchievements").AddComponent<JDAchievements>();
		// The pop-up is a child of the camera, so it keeps its place on screen as the camera
		// moves. It slides from (0, 7, 5) down to (0, 3.5, 5).
		AchievementPopup(camera.gameObject, new Vector3(0f, 7f, 5f), new Vector3(0f, 3.5f, 5f));
	}

	/// <summary>The pop-up of a new achievement, one text page each, sliding in from the first point to the second.</summary>
	static void AchievementPopup(GameObject parent, Vector3 from, Vector3 to)
	{
		GameObject popup = Obj("DialogNewAchievement", parent, to);
		DialogNewAchievement dialog = popup.AddComponent<DialogNewAchievement>();
		DialogLocalMoveFromTo move = popup.AddComponent<DialogLocalMoveFromTo>();
		move._PositionFrom = from;
		move._PositionTo = to;
		move._Anim = MenuLinear();
		move._MoveTime = 0.3f;
		dialog._DialogInOut = move;
		dialog._ActiveTime = 2f;
		dialog._SfxAchUnlocked = MenuSfxOn(popup, "AchievementUnlocked");

		GameObject pages = Obj("Pages", popup);
		List<GameObject> achievements = new List<GameObject>();
		// The id table matches Player.Start's list of Game Center achievements: 7 E, 9 M, 4 H and
		// 5 S ids give 25 pages in that order. _Achievements[i] is the page of the i-th id.
		foreach (KeyValuePair<string, int> kind in new[] { new KeyValuePair<string, int>("E", 7), new KeyValuePair<string, int>("M", 9),
			new KeyValuePair<string, int>("H", 4), new KeyValuePair<string, int>("S", 5) })
			for (int i = 1; i <= kind.Value; i++)
			{
				string id = "JD_" + kind.Key + i.ToString("D2");
				achievements.Add(Text(id, pages, Vector3.zero, "Achievement unlocked: " + id).gameObject);
			}
		dialog._Pages = pages;
		dialog._Achievements = achievements.ToArray();
	}
	#endregion

	#region MainMenu3D
	/// <summary>The 3D main menu: the camera glides along RNS paths from the main panel (looking +z)
	/// to help (+x) and credits (-x); the Jellypedia wall drops in front of the main panel.</summary>
	static void MainMenu3D()
	{
		// The camera comes first: its Update must see Escape before help or credits release the menu.
		Camera camera = OrthoCamera("Main Camera");
		MainMenuCameraScript menu = camera.gameObject.AddComponent<MainMenuCameraScript>();
		// The debug console, which the HiScore button shows and hides.
		Obj("Console").AddComponent<Console>()._ShowConsole = false;
		menu.Speed = 0.05f;
		menu._AnimMove = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		GameObject paths = Obj("CameraPaths");
		// The main pose puts the camera at (0, 0, -10) with no turn, facing the main panel at z =
		// 0. PathToMain's two nodes are both this pose.
		Vector4 mainPose = new Vector4(0f, 0f, -10f, 0f);
		menu.PathToMain = MenuCameraPath("PathToMain", paths, 5f, mainPose, mainPose);
		// Help's path ends at (10, 0, 0), turned 90 degrees to look along +x at the help panel at
		// x = 20. Credits mirror it at (-10, 0, 0) and -90 degrees, and options rise to y = 20.
		menu.PathToHelp = MenuCameraPath("PathToHelp", paths, 5f, mainPose, new Vector4(10f, 0f, 0f, 90f));
		menu.PathToAbout = MenuCameraPath("PathToAbout", paths, 5f, mainPose, new Vector4(-10f, 0f, 0f, -90f));
		menu.PathToOptions = MenuCameraPath("PathToOptions", paths, 5f, mainPose, new Vector4(0f, 20f, -10f, 0f));

		MenuAchievements(camera);

		// Main panel, facing the camera at z = 0.
		GameObject main = Obj("DialogMain");
		menu.MainDialog = main.AddComponent<GUIDialog3DScript>();
		// Buttons are 0.8 high and 0.9 apart, which leaves 0.1 between boxes, and they run from y
		// = 3.6 down to -2.7. Their names, digits included, are what a tap targets.
		Vector3 size = new Vector3(3f, 0.8f, 0.2f);
		menu._StartGameButton = MenuButton("1.Start Game", main, new Vector3(0f, 3.6f, 0f), "Start Game", size);
		menu._BtnHiScore = MenuButton("2.HiScore", main, new Vector3(0f, 2.7f, 0f), "HiScore", size);
		menu._BtnCredits = MenuButton("3.Credits", main, new Vector3(0f, 1.8f, 0f), "Credits", size);
		MenuButton("4.Help", main, new Vector3(0f, 0.9f, 0f), "Help", size);
		menu._BtnMoreGames = MenuButton("5.More Games", main, new Vector3(0f, 0f, 0f), "More Games", size);
		MenuButton("7.GameProgress", main, new Vector3(0f, -0.9f, 0f), "Game Progress", size);
		menu._BtnAchievements = MenuButton("8. Achievements", main, new Vector3(0f, -1.8f, 0f), "Achievements", size);
		menu._BtnExitGame = MenuButton("9.Exit (Mac)", main, new Vector3(0f, -2.7f, 0f), "Exit", size);
		MenuButton("6.IDcopyright", main, new Vector3(5.5f, -4.4f, 0f), "Copyright", new Vector3(3f, 0.6f, 0.2f));

		// GameProgress and GlobalRank are free-standing texts at the top left, at x = -5. The rank
		// text's TextMesh and its opening words go to the GUILeaderboardRank on the same object.
		menu._GameProgress = Text("GameProgress", null, new Vector3(-5f, 4.2f, 0f), "Game progress: ");
		TextMesh rankText = Text("GlobalRank", null, new Vector3(-5f, 3.5f, 0f));
		menu._GlobalRank = rankText.gameObject.AddComponent<GUILeaderboardRank>();
		menu._GlobalRank._TextMesh = rankText;
		menu._GlobalRank._InitText = "Global rank: ";

		// Exit's confirmation, to the left of the buttons so that none lies behind YES or NO.
		DialogManager manager = Obj("DialogManager").AddComponent<DialogManager>();
		manager._Camera = camera;
		GameObject confirmGo = Mesh("DialogConfirm", null, new Vector3(-5f, 0f, -3f), true);
		MenuBoxSize(confirmGo, new Vector3(4f, 3f, 0.1f));
		confirmGo.layer = 8;
		DialogConfirm confirm = confirmGo.AddComponent<DialogConfirm>();
		confirm._IsModal = true;
		confirm._TextQuit = Text("TextQuit", confirmGo, new Vector3(0f, 0.7f, -0.1f), "Do you really want to quit?");
		GameObject yes = Mesh("YES", confirmGo, new Vector3(-1f, -0.7f, -0.1f), true);
		Text("Label", yes, new Vector3(0f, 0f, -0.05f), "Yes");
		GameObject no = Mesh("NO", confirmGo, new Vector3(1f, -0.7f, -0.1f), true);
		Text("Label", no, new Vector3(0f, 0f, -0.05f), "No");
		confirm._Buttons = new Collider[] { yes.collider, no.collider };
		manager._Dialogs = new TDialog[] { confirm };
		// Deactivated last, after the text, YES and NO are built, so SetActiveRecursively hides
		// them all together and the confirmation starts hidden.
		confirmGo.SetActiveRecursively(false);
		menu._DialogManager = manager;

		// Fade out of the title screen, shown only when the menu comes from it.
		GameObject fromTitle = Obj("FromTitleScreen");
		GUITexture image = Obj("TitleImage", fromTitle).AddComponent<GUITexture>();
		image.texture = Blank("Title2");
		GUITexture background = Obj("TitleBackground", fromTitle).AddComponent<GUITexture>();
		background.texture = Blank("TitleBackground");
		FromTitileScreen fade = fromTitle.AddComponent<FromTitileScreen>();
		fade._GUITextureImage = image;
		fade._GUITextureBgrnd = background;
		fade.TitleImage = image.texture;
		fade.TitleBackground = background.texture;
		// Switched off once wired, together with both GUITextures.
		fromTitle.SetActiveRecursively(false);
		menu._FromTitleScreen = fromTitle;

		// Help, seen from (10, 0, 0) looking +x.
		GameObject help = Obj("DialogHelp", null, new Vector3(20f, 0f, 0f));
		// A 90 degree Y turn maps the panel's local -z to world -x, toward the camera at x = 10,
		// so children at negative local z sit in front of it. The 14 by 9 box spans the whole
		// panel.
		help.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
		help.AddComponent<BoxCollider>().size = new Vector3(14f, 9f, 0.1f);
		menu.HelpDialog = help.AddComponent<GUIDialog3DScript>();
		GameObject helpBack = Mesh("GoBack", help, new Vector3(-6f, 4f, -0.3f), true);
		MenuSfxOn(helpBack, "HelpGoBack");
		GameObject next = Mesh("NextImg", help, new Vector3(6.2f, 0f, -0.3f), true);
		GameObject prev = Mesh("PrevImg", help, new Vector3(-6.2f, 0f, -0.3f), true);
		// Next and previous get tall 1 by 2 boxes at the panel's sides, 6.2 out from the centre.
		MenuBoxSize(next, new Vector3(1f, 2f, 0.2f));
		MenuBoxSize(prev, new Vector3(1f, 2f, 0.2f));
		MenuMonsterEye eye = Mesh("EyeOfTheBird", help, new Vector3(5.5f, 3.8f, -0.2f)).AddComponent<MenuMonsterEye>();
		eye._Radius = 0.2f;
		eye._EyeMoveTime = 0.3f;
		MenuHelp helpScript = help.AddComponent<MenuHelp>();
		helpScript._PageNumber = Text("PageNumber", help, new Vector3(0f, -4.2f, -0.2f));
		helpScript._SfxNextPrev = MenuSfx("SfxNextPrev", help);
		helpScript._ArrowBack = MenuArrow(helpBack);
		helpScript.DistanceBtwPictures = 16f;
		helpScript.MouseSensibility = 0.05f;
		helpScript.ScrollSpeed = 0.3f;
		GameObject[] images = new GameObject[6];
		for (int i = 0; i < images.Length; i++)
		{
			// All six images share one local spot and the scale 11 by 7.5. DistanceBtwPictures is
			// set to 16 for MenuHelp.
			images[i] = Mesh("HelpImage" + (i + 1), help, new Vector3(0f, 0f, -0.1f));
			images[i].transform.localScale = new Vector3(11f, 7.5f, 1f);
		}
		helpScript.HelpImages = images;

		// Credits, seen from (-10, 0, 0) looking -x.
		GameObject about = Obj("DialogAbout", null, new Vector3(-20f, 0f, 0f));
		// The -90 degree turn maps local -z to world +x, toward the camera at x = -10.
		about.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
		menu.AboutDialog = about.AddComponent<GUIDialog3DScript>();
		GameObject aboutBack = Mesh("GoBack", about, new Vector3(-6f, 4f, -0.3f), true);
		MenuSfxOn(aboutBack, "CreditsGoBack");
		GameObject credits = Mesh("Credits", about, new Vector3(0f, -0.3f, -0.1f), true);
		MenuBoxSize(credits, new Vector3(12f, 8.4f, 0.1f));
		MenuCreditsNorrivio creditsScript = credits.AddComponent<MenuCreditsNorrivio>();
		// KineticScroll is looked up, not added, after MenuCreditsNorrivio goes on. It is found
		// only if adding that script brought one along; otherwise scroll is null and the settings
		// below throw.
		KineticScroll scroll = credits.GetComponent<KineticScroll>();
		GameObject creditsText = Text("CreditsText", credits, new Vector3(0f, 0f, -0.1f),
			"Credits").gameObject;
		// The credits text has its own 10 by 8 box inside the 12 by 8.4 area, and it is the Target
		// the scroll moves, with MaxScroll 8.
		creditsText.AddComponent<BoxCollider>().size = new Vector3(10f, 8f, 0.1f);
		scroll.Target = creditsText.transform;
		scroll.MaxScroll = 8f;
		scroll.Sensetivity = 5f;
		scroll.ReturnSpeed = 2f;
		scroll.Friction = 2f;
		creditsScript._KineticScroll = scroll;
		creditsScript.AutoScrollSpeed = 0.5f;
		creditsScript._ButtonGoBack = aboutBack;
		creditsScript._CameraScrypt = menu;
		creditsScript._ArrowBack = MenuArrow(aboutBack);
		creditsScript._Emitter = Obj("Stars", about, new Vector3(0f, 0f, 0.5f)).AddComponent<ParticleEmitter>();
		GameObject creditsBack = Mesh("CreditsBackground", about, new Vector3(0f, 0f, 0.3f));
		creditsBack.transform.localScale = new Vector3(14f, 9f, 1f);
		creditsScript._MoveTexture = creditsBack.AddComponent<UVMoverC>();
		// _SpeedUV moves the background's texture along v only.
		creditsScript._MoveTexture._SpeedUV = new Vector2(0f, 0.05f);

		// Options, above the main panel; nothing in the menu leads there but its panel is hooked up.
		GameObject options = Obj("DialogOptions", null, new Vector3(0f, 20f, 0f));
		menu.OptionsDialog = options.AddComponent<GUIDialog3DScript>();
		MenuSfxOn(Mesh("GoBack", options, new Vector3(-6f, 4f, -0.3f), true), "OptionsGoBack");

		// Jellypedia: a cord right of the buttons drops the wall of icons in front of the main panel.
		GameObject jelly = Obj("Jellypedia", null, new Vector3(0f, 0f, -2f));
		GameObject cord = Mesh("Sznurek", jelly, Vector3.zero, true);
		MenuBoxSize(cord, new Vector3(0.6f, 2.5f, 0.2f));
		DialogMoveFromTo cordMove = cord.AddComponent<DialogMoveFromTo>();
		cordMove._HideOnAwake = false;
		// The cord moves between y = 8 and y = 1.5 at x = 6.2, right of the buttons' edge at x =
		// 1.5. Unlike the wall, it is not hidden on awake.
		cordMove._PositionFrom = new Vector3(6.2f, 8f, -1f);
		cordMove._PositionTo = new Vector3(6.2f, 1.5f, -1f);
		cordMove._Anim = MenuLinear();
		// The pull clip lasts 0.5 s with no end event and no default clip, so it plays only when
		// asked for by name.
		Animation cordAnim = MenuAnimation(cord, null, MenuClip("sznurek_pull", 0.5f));
		menu._JellypediaLine = cordMove;

		GameObject wall = Mesh("Wall", jelly, Vector3.zero);
		DialogMoveFromToLinear wallMove = wall.AddComponent<DialogMoveFromToLinear>();
		wallMove._HideOnAwake = true;
		// The wall starts hidden and drops from y = 12 to y = 0, both at z = -2.
		wallMove._PositionFrom = new Vector3(0f, 12f, -2f);
		wallMove._PositionTo = new Vector3(0f, 0f, -2f);
		wallMove._Anim = MenuLinear();
		GameObject highlight = Mesh("HL", wall, new Vector3(0f, 0f, -0.05f));
		GameObject pages = Obj("Pages", jelly);

		string[] entries = { "Icon0_TowRed", "Icon1_TowRB", "Icon2_MonRN", "Icon3_BonSlow", "Icon4_TowSlow", "Icon5_TowBlue",
			"Icon6_MonRF", "Icon7_BonGold", "Icon8_BonUpgrade", "Icon9_MonRS", "Icon10_TowTesla", "Icon11_TowTwin",
			"Icon12_BonTornado", "Icon13_BonCloudillac", "Icon14_BonEarthquake", "Icon15_BonMeteors", "Icon16_BonBuka", "Icon17_MonBS",
			"Icon18_MonBF", "Icon19_MonBN", "Icon20_TowLaser", "Icon21_TowGen", "Icon22_TowBrain", "Icon23_TowPig" };
		DialogJellypedia.JellypediaData[] icons = new DialogJellypedia.JellypediaData[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			// Icons fill six columns 2 apart and four rows 1.5 apart; i = 7, for example, is
			// column 1, row 1, at (-3, 0.9). Every icon gets layer 16 and the GUIButton tag.
			GameObject icon = Mesh(entries[i], wall, new Vector3(-5f + (i % 6) * 2f, 2.4f - (i / 6) * 1.5f, -0.1f), true);
			MenuBoxSize(icon, new Vector3(1.2f, 1.2f, 0.2f));
			icon.layer = 16;
			icon.tag = "GUIButton";
			// The page text is the name after the first underscore, so Icon3_BonSlow shows
			// "Jellypedia: BonSlow". icons[i] pairs each icon with its page in the order of
			// entries.
			TextMesh page = Text("Page " + entries[i], pages, new Vector3(0f, -3.8f, -0.2f), "Jellypedia: " + entries[i].Substring(entries[i].IndexOf('_') + 1));
			DialogFadeInOut pageFade = page.gameObject.AddComponent<DialogFadeInOut>();
			pageFade._Renderers = new MeshRenderer[] { page.GetComponent<MeshRenderer>() };
			pageFade._FadeInOutTime = 0.3f;
			icons[i] = new DialogJellypedia.JellypediaData { _Icon = icon, _Page = pageFade };
		}

		DialogJellypedia jellypedia = jelly.AddComponent<DialogJellypedia>();
		jellypedia._DialogInOut = wallMove;
		jellypedia._Line = cord.collider;
		jellypedia._HL = highlight;
		jellypedia._Wall = wall;
		jellypedia._Pages = pages;
		jellypedia._MainMenu = menu;
		jellypedia._LineMoveFromTo = cordMove;
		jellypedia._LineAnimation = cordAnim;
		jellypedia._WallMoveFromTo = wallMove;
		jellypedia._Icons = icons;

		// Decorations with scripts.
		GameObject sleepyhead = Mesh("Spioch", null, new Vector3(-6f, -3.8f, -0.5f), true);
		AnimationSpioch snore = sleepyhead.AddComponent<AnimationSpioch>();
		snore._FramesX = 4;
		// A 4 by 2 sheet gives eight frames of 0.1 s each, and the pause between runs is set to 2
		// to 5.
		snore._FramesY = 2;
		snore._FrameTime = 0.1f;
		snore._MinPauseTime = 2f;
		snore._MaxPauseTime = 5f;
		// The sleepyhead is built with a collider, so SpiochAchievement sits on an object that can
		// take a tap.
		sleepyhead.AddComponent<SpiochAchievement>();

		SpaceKiwiMove kiwi = Mesh("SpaceKiwi", null, new Vector3(-9f, 4.5f, 3f)).AddComponent<SpaceKiwiMove>();
		kiwi._MoveDistance = 20f;
		kiwi._Speed = 0.1f;

		Macka tentacle = Mesh("Macka", null, new Vector3(6f, -4.5f, 1f)).AddComponent<Macka>();
		tentacle._AnimationCurve = AnimationCurve.Linear(0f, 0.2f, 1f, 1f);
		tentacle._KonarSzerokosc = 0.3f;
		tentacle._KonarWysokosc = 2f;

		// The backdrop sits furthest back, at z = 5, scaled 16 by 11.
		Mesh("Background", null, new Vector3(0f, 0f, 5f)).transform.localScale = new Vector3(16f, 11f, 1f);
	}
	#endregion

	#region Planeta
	// Stages in the order they lie along the planet's spiral, from the front: the first ones face
	// the camera at the planet's rest rotation.
	static readonly string[] s_MenuPlanetStages = {
		"Stage1.0", "Stage1.1", "Stage1.2", "BonusStage_Money", "Stage1.3", "Stage2.1", "TowerStage_Tesla", "Stage2.2", "Stage2.3",
		"BonusStage_Tornado", "Stage3.1", "Stage3.2", "TowerStage_Laser", "Stage3.3", "Stage4.1", "BonusStage_Storm", "Stage4.2",
		"Stage4.3", "TowerStage_Twin", "Stage5.1", "Stage5.2", "BonusStage_Meteor", "Stage5.3", "Stage6.1", "TowerStage_General",
		"Stage6.2", "Stage6.3" };

	// What finishing each stage opens.
	static readonly Dictionary<string, string[]> s_MenuPlanetUnlocks = new Dictionary<string, string[]>
	{
		{ "Stage1.0", new[] { "Stage1.1" } },
		{ "Stage1.1", new[] { "Stage1.2", "BonusStage_Money" } },
		{ "Stage1.2", new[] { "Stage1.3" } },
		{ "Stage1.3", new[] { "Stage2.1", "TowerStage_Tesla" } },
		{ "Stage2.1", new[] { "Stage2.2", "BonusStage_Tornado" } },
		{ "Stage2.2", new[] { "Stage2.3" } },
		{ "Stage2.3", new[] { "Stage3.1", "TowerStage_Laser" } },
		{ "Stage3.1", new[] { "Stage3.2", "BonusStage_Storm" } },
		{ "Stage3.2", new[] { "Stage3.3" } },
		{ "Stage3.3", new[] { "Stage4.1", "TowerStage_Twin" } },
		{ "Stage4.1", new[] { "Stage4.2", "BonusStage_Meteor" } },
		{ "Stage4.2", new[] { "Stage4.3" } },
		{ "Stage4.3", new[] { "Stage5.1", "TowerStage_General" } },
		{ "Stage5.1", new[] { "Stage5.2" } },
		{ "Stage5.2", new[] { "Stage5.3" } },
		{ "Stage5.3", new[] { "Stage6.1" } },
		{ "Stage6.1", new[] { "Stage6.2" } },
		{ "Stage6.2", new[] { "Stage6.3" } },
	};

	// Perfect stages needed before a side stage opens.
	static readonly Dictionary<string, int> s_MenuPlanetPerfects = new Dictionary<string, int>
	{
		{ "BonusStage_Money", 1 }, { "TowerStage_Tesla", 2 }, { "BonusStage_Tornado", 3 }, { "TowerStage_Laser", 4 },
		{ "BonusStage_Storm", 5 }, { "TowerStage_Twin", 6 }, { "BonusStage_Meteor", 7 }, { "TowerStage_General", 8 },
	};

	// Stages whose unlocking plays a story card.
	static readonly string[] s_MenuPlanetStories = { "Stage1.1", "Stage2.1", "Stage3.1", "Stage4.1", "Stage5.1", "Stage6.1" };

	/// <summary>
	/// Each story card is built by the lambda handed to Engine.Prefab: a text scaled 8 by 5 with
	/// PlanetStory, plus two 0.5 s clips whose last moment sends EvAnimEndFadeIn or
	/// EvAnimEndFadeOut to the card.
	/// </summary>
	static GameObject MenuStoryCard(string name, string text)
	{
		return Engine.Prefab(() =>
		{
			GameObject card = Text(name, null, Vector3.zero, text).gameObject;
			card.transform.localScale = new Vector3(8f, 5f, 1f);
			card.AddComponent<PlanetStory>();
			MenuAnimation(card, null, MenuClip("PlanetStoryFadeIn", 0.5f, "EvAnimEndFadeIn"), MenuClip("PlanetStoryFadeOut", 0.5f, "EvAnimEndFadeOut"));
			return card;
		});
	}

	/// <summary>The planet map: a planet turning under an orthographic camera, a PlanetStageIcon per
	/// stage on its surface, the start-stage panel on the right and the planet's buttons in the corners.</summary>
	static void Planeta()
	{
		Camera camera = OrthoCamera("Main Camera");
		MenuAchievements(camera);

		Camera bgrCamera = OrthoCamera("BgrCamera", null, "Untagged");
		// Depth -1 puts the background camera before the main one in draw order. It starts
		// switched off, and CinematicScreen gets it below.
		bgrCamera.depth = -1f;
		bgrCamera.gameObject.SetActiveRecursively(false);

		PlanetNebula nebula = Mesh("Nebula", null, new Vector3(0f, 0f, 10f)).AddComponent<PlanetNebula>();
		nebula.transform.localScale = new Vector3(20f, 20f, 1f);
		nebula.RotateZSpeed = 0.05f;

		// The planet and the intro's clip, which the planet's parent plays.
		GameObject holder = Obj("PlanetHolder");
		Animation enter = holder.AddComponent<Animation>();
		holder.AddComponent<PlanetEnterAnimEvents>();
		enter.playAutomatically = false;
		// The 9 s intro fires its events at 1, 4 and 6 s and ends with EvAnimationStartGameEnded.
		// playAutomatically is off, so it waits to be played by name.
		AnimationClip enterClip = MenuClip("EnterPlanet", 9f, "EvAnimationStartGameEnded");
		enterClip.AddEvent(new AnimationEvent { time = 1f, functionName = "EvAnimStartGameEnableSpaceShip" });
		enterClip.AddEvent(new AnimationEvent { time = 4f, functionName = "EvAnimStartGameEnableParachuter" });
		enterClip.AddEvent(new AnimationEvent { time = 6f, functionName = "EvAnimStartGameEnableParachuterLanded" });
		enter.AddClip(enterClip, "EnterPlanet");

		GameObject planet = Mesh("Planet", holder, Vector3.zero);
		// Drags hit this radius 3 sphere, and the icons sit just outside it at 3.2.
		planet.AddComponent<SphereCollider>().radius = 3f;
		MenuSfxOn(planet, "PlanetSpin");
		DragRotateC drag = planet.AddComponent<DragRotateC>();
		// rigidbody is read after DragRotateC is added, so it exists only if that script brought
		// one along. An angular drag of 2 makes a flung planet slow down.
		planet.rigidbody.angularDrag = 2f;
		CinematicScreen cinematic = planet.AddComponent<CinematicScreen>();
		cinematic._BgrCamera = bgrCamera;

		GameObject obelisk = Obj("ObeliskHolder", planet);
		Mesh("Obelisk", obelisk, new Vector3(0f, 3.3f, 0f));

		GameObject diploglob = Mesh("Diploglob", planet, new Vector3(0f, 3.1f, -0.5f));
		AnimationClip take = MenuClip("Take 001", 2f);
		take.wrapMode = WrapMode.Loop;
		Animation diploAnim = MenuAnimation(diploglob, null, take);
		// Unlike the other animations here, the Diploglob's loop plays by itself, with the 2 s
		// clip as its default.
		diploAnim.playAutomatically = true;
		diploAnim.clip = take;

		GameObject parachuter = Mesh("PlanetParachuter", holder, new Vector3(1f, 4f, -4f));
		GameObject spaceKiwi = Mesh("SpaceShipKiwi", holder, new Vector3(-5f, 3f, -4f));
		spaceKiwi.AddComponent<MoveMaterialOffset>();

		// The sprite set each icon copies its look from; the sprite is what a tap hits.
		GameObject stageIcon = Engine.Prefab(() =>
		{
			GameObject root = Obj("StageIcon");
			// Each icon look is its own sprite at the same spot, tagged PlanetIcon with a 0.45
			// sphere, so each look can take a tap on its own.
			foreach (string look in new[] { "ico01_completed", "ico02_available", "ico03_notavailable", "ico04_perfect", "ico05_wait_for_perfect", "ico06_tutorial" })
			{
				GameObject sprite = Mesh(look, root, Vector3.zero);
				sprite.tag = "PlanetIcon";
				sprite.AddComponent<SphereCollider>().radius = 0.45f;
				MenuAnimation(sprite, MenuClip("IconPopUp", 0.6f));
				// The pop-up holds until the stage selector calls it up (Delay = 0) or gives it a delay
				// of its own, so unlocked icons pop one after another.
				GUICtrlAnim popUp = sprite.AddComponent<GUICtrlAnim>();
				popUp.Delay = float.MaxValue;
				popUp.enabled = false;
				sprite.AddComponent<StageSelIcon>();
			}
			return root;
		});

		// A PlanetStageIcon per stage, spread from the front of the planet over a spiral.
		Dictionary<string, PlanetStageIcon> byName = new Dictionary<string, PlanetStageIcon>();
		PlanetStageIcon[] icons = new PlanetStageIcon[s_MenuPlanetStages.Length];
		int n = s_MenuPlanetStages.Length;
		for (int i = 0; i < n; i++)
		{
			string file = s_MenuPlanetStages[i];
			// Points spread evenly over a sphere: cosTheta steps down from 1 - 1/n to -(1 - 1/n),
			// and phi turns by the golden angle in radians each step. With n = 27, stage 0 gets
			// cosTheta of about 0.963 and so z of about -0.963, the front side, while the last
			// stage gets z of about 0.963.
			float cosTheta = 1f - 2f * (i + 0.5f) / n;
			float sinTheta = Mathf.Sqrt(1f - cosTheta * cosTheta);
			float phi = i * 2.39996f;
			Vector3 dir = new Vector3(sinTheta * Mathf.Cos(phi), sinTheta * Mathf.Sin(phi), -cosTheta);

			GameObject go = Obj(file, planet, dir * 3.2f);
			PlanetStageIcon icon = go.AddComponent<PlanetStageIcon>();
			icon.StageIcon = stageIcon;
			icon.StageNumber = StagesNames.GetStageNr(file);
			// Side stages take their perfect count from s_MenuPlanetPerfects, and every other
			// stage needs 0.
			icon._NumPerfectsToUnlock = s_MenuPlanetPerfects.TryGetValue(file, out int perfects) ? perfects : 0;
			// _ObeliskRotation is the turn that takes up onto the icon's direction, in Euler
			// degrees.
			icon._ObeliskRotation = Quaternion.FromToRotation(Vector3.up, dir).eulerAngles;
			icon._Minimap = Blank("Minimap " + file);
			// Stage1.0 and every bonus and tower stage count as tutorial. Only the six stages in
			// s_MenuPlanetStories get a story card.
			icon._IsTutorial = file == "Stage1.0" || file.StartsWith("BonusStage") || file.StartsWith("TowerStage");
			if (System.Array.IndexOf(s_MenuPlanetStories, file) >= 0)
				icon._Story = MenuStoryCard("Story " + file, "Story: " + StagesNames.GetStageName(icon.StageNumber));
			// The path mesh lies at 3.02, between the planet's surface and the icon, and it starts
			// inactive.
			GameObject path = Mesh("Path " + file, planet, dir * 3.02f);
			path.active = false;
			icon._Path = path.GetComponent<MeshRenderer>();
			icons[i] = icon;
			byName[file] = icon;
		}
		// Each unlock is wired both ways: the stage gets the objects it opens, and each opened
		// stage gets its opener. A stage named twice keeps the last opener, and a name missing
		// from s_MenuPlanetStages throws KeyNotFoundException.
		foreach (KeyValuePair<string, string[]> unlock in s_MenuPlanetUnlocks)
		{
			List<GameObject> next = new List<GameObject>();
			foreach (string file in unlock.Value)
			{
				next.Add(byName[file].gameObject);
				byName[file]._UnlockedByStage = byName[unlock.Key];
			}
			byName[unlock.Key]._UnlockStages = next.ToArray();
		}
		foreach (PlanetStageIcon icon in icons)
			if (icon._UnlockStages == null) icon._UnlockStages = new GameObject[0];

		GameObject startHere = Text("TextStartHere", null, new Vector3(0f, 0f, -4f), "Start here").gameObject;
		DialogBounceScaleInOut startHereScale = startHere.AddComponent<DialogBounceScaleInOut>();
		startHereScale._BounceAnim = MenuLinear();
		startHereScale._FadeInOutTime = 0.3f;

		PlanetIconManager manager = Obj("IconManager").AddComponent<PlanetIconManager>();
		manager._Icons = icons;
		manager._Obelisk = obelisk;
		manager._TextStartHere = startHere;
		// The path material uses the built-in Diffuse shader and is named PathOn.
		manager._PathOn = new Material(Shader.Find("Diffuse")) { name = "PathOn" };

		// The planet's buttons.
		GameObject back = Mesh("BackToMainMenu", null, new Vector3(-6.3f, 4.2f, -5f), true);
		back.tag = "PlanetButton";
		MenuSfxOn(back, "BackToMainMenu");
		Text("Label", back, new Vector3(0f, 0f, -0.05f), "Menu");
		back.AddComponent<BackToMainMenu>();

		GameObject saveAll = Text("DialogSaveAllCrystals", null, new Vector3(0f, 0f, -6f), "Find all the gems to launch the ending").gameObject;
		DialogBounceScaleInOut saveAllScale = saveAll.AddComponent<DialogBounceScaleInOut>();
		saveAllScale._BounceAnim = MenuLinear();
		saveAllScale._FadeInOutTime = 0.3f;

		GameObject launch = Mesh("ButtonLaunchEndGame", null, new Vector3(6.3f, 4.2f, -5f), true);
		launch.tag = "PlanetButton";
		MenuSfxOn(launch, "LaunchEndGame");
		BtnLaunchEndGame launchScript = launch.AddComponent<BtnLaunchEndGame>();
		launchScript._Text = Text("LaunchText", launch, new Vector3(0f, 0f, -0.05f));
		launchScript._DialogAnim = saveAllScale;
		launchScript._SfxStoryShow = MenuSfx("SfxStoryShow", launch);
		launchScript._SfxStoryHide = MenuSfx("SfxStoryHide", launch);
		launchScript._SfxStoryClick = MenuSfx("SfxStoryClick", launch);

		// The start-stage panel, right of the planet.
		GameObject panel = Obj("StartStageDialog", null, new Vector3(5.2f, -0.5f, -5f));
		MenuAnimation(panel, null, MenuClip("ButStartStageFadeIn", 0.4f, "EvEndAnimationFadeIn"),
			MenuClip("ButStartStageFadeOut", 0.3f, "EvEndAnimationFadeOut"));
		StartStageButton start = panel.AddComponent<StartStageButton>();
		start._COTxtStageName = Text("StageName", panel, new Vector3(0f, 3.2f, 0f));
		start._COStrTxtHiScore = Text("HiScoreLabel", panel, new Vector3(0f, 2.5f, 0f), "Hi-Score:");
		start._COTxtHiScore = Text("HiScore", panel, new Vector3(0f, 2f, 0f));
		// The hi-score caption and value start inactive. So does the blinking copy of the start
		// button, which sits 0.1 in front of it.
		start._COStrTxtHiScore.gameObject.active = false;
		start._COTxtHiScore.gameObject.active = false;
		TextMesh stageRank = Text("StageRank", panel, new Vector3(0f, 1.4f, 0f));
		start._GameCenterRank = stageRank.gameObject.AddComponent<GUILeaderboardRank>();
		start._GameCenterRank._TextMesh = stageRank;
		start._GameCenterRank._InitText = "Rank: ";
		start._GOMiniMap = Mesh("MiniMap", panel, new Vector3(0f, 0f, 0f));
		start._TextureStageLocked = Blank("MinimapLocked");

		GameObject startButton = Mesh("ButtonStartStage", panel, new Vector3(0f, -2.6f, 0f), true);
		MenuBoxSize(startButton, new Vector3(2.4f, 1f, 0.2f));
		startButton.tag = "PlanetButton";
		Text("Label", startButton, new Vector3(0f, 0f, -0.05f), "Start");
		start._ButtonStartStage = startButton.AddComponent<DialogFadeInOut>();
		start._ButtonStartStage._Renderers = new MeshRenderer[] { startButton.GetComponent<MeshRenderer>() };
		start._ButtonStartStage._FadeInOutTime = 0.3f;
		start._ButtonStartStageBlink = Mesh("ButtonStartStageBlink", panel, new Vector3(0f, -2.6f, -0.1f));
		start._ButtonStartStageBlink.active = false;

		// The stage-to-unlock and perfects-needed texts share the local spot (0, -2.2), each with
		// its own 0.3 s DialogFadeInOut. Each value text sits 0.6 below its caption.
		TextMesh stageToUnlock = Text("TextStageToUnlock", panel, new Vector3(0f, -2.2f, 0f), "Finish first:");
		start._COTxtStageNameToUnlock = Text("StageNameToUnlock", stageToUnlock.gameObject, new Vector3(0f, -0.6f, 0f));
		start._TextStageToUnlock = stageToUnlock.gameObject.AddComponent<DialogFadeInOut>();
		start._TextStageToUnlock._Renderers = new MeshRenderer[] { stageToUnlock.GetComponent<MeshRenderer>() };
		start._TextStageToUnlock._FadeInOutTime = 0.3f;

		TextMesh perfectsToUnlock = Text("TextNumPerfectToUnlock", panel, new Vector3(0f, -2.2f, 0f), "Perfect stages still needed:");
		start._COTxtNumPerfectsToUnlock = Text("NumPerfectsToUnlock", perfectsToUnlock.gameObject, new Vector3(0f, -0.6f, 0f));
		start._TextNumPerfectToUnlock = perfectsToUnlock.gameObject.AddComponent<DialogFadeInOut>();
		start._TextNumPerfectToUnlock._Renderers = new MeshRenderer[] { perfectsToUnlock.GetComponent<MeshRenderer>() };
		start._TextNumPerfectToUnlock._FadeInOutTime = 0.3f;

		start._SfxShow = MenuSfx("SfxShow", panel);
		start._SfxHide = MenuSfx("SfxHide", panel);
		start._SfxClick = MenuSfx("SfxClick", panel);
		start._SfxStartStage = MenuSfx("SfxStartStage", panel);

		// The tentacle that reaches from the panel to the planet while a stage is chosen.
		GameObject macka = Mesh("MackaSelector", null, new Vector3(0f, 0f, -4.5f));
		Macka2Selector selector = macka.AddComponent<Macka2Selector>();
		GameObject mackaPath = Obj("MackaPath", macka);
		for (int i = 0; i < 6; i++)
			Obj("MackaNode" + i, mackaPath, new Vector3(4f - i * 0.7f, -1.2f + i * 0.24f, 0f));
		selector._Path = mackaPath.AddComponent<RNS>();
		selector._ShowTimeCurve = MenuLinear();
		selector._ShapeCurve = AnimationCurve.Linear(0f, 0.2f, 1f, 1f);
		selector._KonarSzerokosc = 0.2f;
		start._MackaSelectora = selector;

		// Story cards play in front of everything.
		PlanetStoryPlayer stories = Obj("PlanetStoryPlayer", null, new Vector3(0f, 0f, -7f)).AddComponent<PlanetStoryPlayer>();
		stories._SfxStoryShow = MenuSfx("SfxStoryShow", stories.gameObject);
		stories._SfxStoryHide = MenuSfx("SfxStoryHide", stories.gameObject);
		stories._SfxStoryClick = MenuSfx("SfxStoryClick", stories.gameObject);

		// The selector, on the planet itself.
		StageSelector stageSelector = planet.AddComponent<StageSelector>();
		stageSelector._ClickRotation = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		stageSelector.FxIconSelected = Engine.Prefab(() =>
		{
			GameObject fx = Obj("FxIconSelected");
			Obj("Sparks", fx).AddComponent<ParticleEmitter>();
			return fx;
		});
		stageSelector._SpaceShipKiwi = spaceKiwi;
		stageSelector._PlanetParachuter = parachuter;
		stageSelector._BackToMainMenu = back;
		stageSelector._ButtonLaunchEndGame = launch;
		stageSelector._Diploglob = diploglob;
		stageSelector._IconManager = manager;
		stageSelector._PlanetDragRotate = drag;
		stageSelector._StartStageDialog = start;
		stageSelector._DialogSaveAllCrystals = saveAllScale;
		GameObject sounds = Obj("PlanetSounds");
		stageSelector._SfxParachuter = MenuSfx("SfxParachuter", sounds);
		stageSelector._SfxChalwaKiwi = MenuSfx("SfxChalwaKiwi", sounds);
		stageSelector._SfxEnterPlanet = MenuSfx("SfxEnterPlanet", sounds);
		stageSelector._SfxPlanetHello = MenuSfx("SfxPlanetHello", sounds);
		stageSelector._SfxIconSelected = MenuSfx("SfxIconSelected", sounds);
		stageSelector._SfxIconNotActive = MenuSfx("SfxIconNotActive", sounds);
		stageSelector._SfxIconAppear = MenuSfx("SfxIconAppear", sounds);
		// The two intro cards are made the same way as the stage stories.
		stageSelector._IntroStory = new GameObject[] {
			MenuStoryCard("StoryIntro1", "Story: the Jellies land on their planet"),
			MenuStoryCard("StoryIntro2", "Story: defend the planet's gems") };
	}
	#endregion
}
