// The scenes' builders: each creates in code the GameObjects and components that the game's
// scripts look up in that scene, with blank art. No game logic lives here.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>
	{
		{ "TitleScreen", TitleScreen },
	};

	public static bool Build(string name)
	{
		if (!s_Builders.TryGetValue(name, out Action build)) return false;
		build();
		return true;
	}

	#region helpers
	/// <summary>A new object, under a parent when given.</summary>
	public static GameObject Obj(string name, GameObject parent = null, Vector3 localPosition = default(Vector3))
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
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
}
