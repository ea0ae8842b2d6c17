/*
 * Polls a condition once per simulated frame for up to the given seconds of game time, stopping
 * early once the Player has ended. It checks the condition once more after the loop, so a change
 * on the last frame still counts.
 */
using System;
using UnityEngine;

/// <summary>Runs frames until a condition holds.</summary>
public static class Play
{
	public static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !Player.Ended; t += Player.FRAME)
		{
			if (done()) return true;
			Player.Frame();
		}
		return done();
	}

	public static bool UntilLoaded(string scene, float seconds)
	{
		return Until(() => Application.loadedLevelName == scene, seconds);
	}
}
