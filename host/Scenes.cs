// The scenes' builders: each creates in code the GameObjects and components that the game's
// scripts look up in that scene, with blank art. No game logic lives here.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Scenes with their own layout. Any other name goes to the stage check in Build, so a name
	/// listed here is never built as a stage, even if StagesNames also holds it.
	/// </summary>
	static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>
	{
		{ "TitleScreen", TitleScreen },
		{ "LoadingScreen", LoadingScreen },
		{ "Progress", Progress },
		{ "EndGame", EndGame },
		{ "MainMenu3D", MainMenu3D },
		{ "Planeta", Planeta },
		{ "GUIpanel", GUIpanel },
	};

	/// <summary>
	/// Returns false for a name that is neither listed above nor a stage file name, and then builds
	/// nothing, not even the persistent objects.
	/// </summary>
	public static bool Build(string name)
	{
		Action build;
		if (!s_Builders.TryGetValue(name, out build))
		{
			// Every stage of the game shares one layout.
			if (!IsStage(name)) return false;
			// The lambda keeps name, so Stage receives the scene's own file name.
			build = () => Stage(name);
		}
		// The loading screen and Game Center live from the first scene on, kept across loads.
		if (!GUILoadingScreen2.instance) Persistent();
		build();
		return true;
	}

	#region helpers
	/// <summary>
	/// Walks every value of the stage enumerator and compares its text with name exactly, case
	/// included. If the enumerator is empty, every unlisted name is unknown.
	/// </summary>
	static bool IsStage(string name)
	{
		System.Collections.IDictionaryEnumerator stages = StagesNames.GetStageFileNamesEnumerator();
		while (stages.MoveNext())
			if (stages.Value.ToString() == name) return true;
		return false;
	}

	/// <summary>A new object, under a parent when given.</summary>
	public static GameObject Obj(string name, GameObject parent = null, Vector3 localPosition = default(Vector3))
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		// Set after parenting, so the position is relative to the parent. Without a parent it is a
		// world position.
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>An object with a blank mesh renderer (and a box collider when tappable).</summary>
	public static GameObject Mesh(string name, GameObject parent, Vector3 localPosition, bool tappable = false)
	{
		GameObject go = Obj(name, parent, localPosition);
		go.AddComponent<MeshFilter>();
		// Each call makes its own material from the Diffuse shader.
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		if (tappable) go.AddComponent<BoxCollider>();
		return go;
	}

	public static TextMesh Text(string name, GameObject parent, Vector3 localPosition, string text = "")
	{
		// Built on Mesh, so the text object also carries a MeshFilter and a MeshRenderer.
		GameObject go = Mesh(name, parent, localPosition);
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	/// <summary>An orthographic camera looking along +z from z = -10.</summary>
	public static Camera OrthoCamera(string name, GameObject parent = null, string tag = "MainCamera", float size = 5f)
	{
		GameObject go = Obj(name, parent, new Vector3(0f, 0f, -10f));
		go.tag = tag;
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = size;
		return cam;
	}

	/// <summary>A blank texture standing in for the art.</summary>
	public static Texture2D Blank(string name)
	{
		Texture2D t = new Texture2D(4, 4);
		t.name = name;
		return t;
	}
	#endregion

	static void TitleScreen()
	{
		GameObject go = Obj("TitleScreen");
		GUITexture gui = go.AddComponent<GUITexture>();
		TitileScreen title = go.AddComponent<TitileScreen>();
		title._GUITexture = gui;
		title.TitleImages = new Texture[] { Blank("Title1"), Blank("Title2") };
		go.AddComponent<InitSaveGame>();
	}

	static void Persistent()
	{
		GameObject root = Obj("GUILoadingScreen");
		GUILoadingScreen2 loading = root.AddComponent<GUILoadingScreen2>();
		// Tagged "Untagged" so it is not taken for the scene's main camera. Depth 10 draws it
		// after cameras of lower depth, over the scene.
		loading._Camera = OrthoCamera("LoadingCamera", root, "Untagged");
		loading._Camera.depth = 10f;
		loading._Screen = Mesh("Screen", root, new Vector3(0f, 0f, 1f));
		// The background sits one unit further along z than the screen, so it is behind the screen
		// for a camera looking along +z.
		loading._Background = Mesh("Background", loading._Screen, new Vector3(0f, 0f, 1f));
		loading._ProgressBar = Mesh("ProgressBar", loading._Screen, new Vector3(0f, -3f, 0f));
		// The fill is four times as wide as its bar along x.
		Mesh("ProgressFill", loading._ProgressBar, Vector3.zero).transform.localScale = new Vector3(4f, 1f, 1f);
		loading._StrGameTip = Text("GameTip", loading._Screen, new Vector3(0f, 2f, 0f));
		loading._GameTips = new[] { "Tip" };

		Obj("JDGameCenter").AddComponent<JDGameCenter>();
	}

	static void LoadingScreen()
	{
		OrthoCamera("Main Camera");
		Obj("LoadingTexts").AddComponent<LoadingTexts>();
	}

	static void Progress()
	{
		OrthoCamera("Main Camera");
		int i = 0;
		System.Collections.IDictionaryEnumerator stages = StagesNames.GetStageFileNamesEnumerator();
		while (stages.MoveNext())
		{
			string file = stages.Value.ToString();
			// Six buttons per row, 2.4 apart starting at x = -6, with rows 1.6 apart going down
			// from y = 3.5. For example, the eighth stage (i = 7) is column 1 of row 1 and lands
			// at (-3.6, 1.9).
			GameObject button = Mesh(file, null, new Vector3(-6f + (i % 6) * 2.4f, 3.5f - (i / 6) * 1.6f, 0f), true);
			GUIBtnLoadScene load = button.AddComponent<GUIBtnLoadScene>();
			load._StageName = file;
			// This is the BoxCollider that the tappable Mesh call added.
			load._Collider = button.collider;
			i++;
		}
		GameObject back = Mesh("Back", null, new Vector3(-6f, -4f, 0f), true);
		back.AddComponent<GUIBtnProgressBack>()._Collider = back.collider;
	}

	static void EndGame()
	{
		OrthoCamera("Main Camera");
		GameObject credits = Mesh("Credits", null, Vector3.zero, true);
		credits.transform.localScale = new Vector3(14f, 10f, 1f);
		EndGameCredits rolling = credits.AddComponent<EndGameCredits>();
		rolling.AutoScrollSpeed = 2f;
		// KineticScroll is never added here. It must already be on the object once EndGameCredits
		// is added; otherwise scroll is null and the assignments below throw.
		KineticScroll scroll = credits.GetComponent<KineticScroll>();
		GameObject text = Text("CreditsText", credits, Vector3.zero, "Credits").gameObject;
		text.AddComponent<BoxCollider>();
		scroll.Target = text.transform;
		scroll.MaxScroll = 40f;
		scroll.Sensetivity = 1f;
		scroll.ReturnSpeed = 1f;
		scroll.Friction = 1f;

		GameObject back = Mesh("BackToMainMenu", null, new Vector3(6f, -4f, 0f), true);
		back.AddComponent<AudioSource>();
		EndGameBackToMainMenu backScript = back.AddComponent<EndGameBackToMainMenu>();
		backScript._MeshRenderer = back.GetComponent<MeshRenderer>();
		// The back button gets the same scroll component that moves the credits.
		backScript._Credits = scroll;
	}
}
