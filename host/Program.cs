// The start: does the engine player's part for the game's scripts. Loads TitleScreen (or the scene
// named on the command line), runs frames and takes input lines from standard input or a file.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "TitleScreen", input = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--input" && i + 1 < args.Length) input = args[++i];
			else scene = args[i];
		}
		Player.Start(scene, Path.Combine(Directory.GetCurrentDirectory(), "player.prefs"));
		Engine.EchoLog = Environment.GetEnvironmentVariable("HOST_LOG") == "1";
		TextReader reader = input != null ? new StreamReader(input) : System.Console.In;
		System.Console.WriteLine("loaded " + Application.loadedLevelName);
		string line;
		while (!Player.Ended && (line = reader.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			try { System.Console.Write(Player.Command(line)); }
			catch (Exception e) { System.Console.WriteLine("error: " + e.Message); }
		}
		Engine.Broadcast("OnApplicationQuit", null);
		System.Console.Write(Player.EndReport());
		return 0;
	}
}
