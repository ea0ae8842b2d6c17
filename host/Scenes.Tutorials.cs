// The tutorial pieces of each stage, added to the shared stage layout as the stage's number implies.
using UnityEngine;

public static partial class Scenes
{
	static void Tutorials(string stageFile)
	{
	}
}
