// Test helper: starts the game the way the start program does (fresh scene, a save file of its own)
// and drives it through the host calls.
using System.IO;
using UnityEngine;
using Xunit;

static class TestGame
{
	/// <summary>A fresh scene on the given save (a new empty one by default), run past mGUI.Start.
	/// With tutorials false, the guided chains and rune/mine tutorials are marked done.</summary>
	public static string Start(string prefs = null, bool tutorials = false)
	{
		prefs = prefs ?? Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".prefs");
		Host.Reset(prefs);
		Scene.Build();
		if (!tutorials)
		{
			mGUI.Instance.tutorialInProgress = "none";
		}
		Host.Step();
		if (!tutorials)
		{
			DragonContoller.Instance.lifePotionTutorial = true;
			DragonContoller.Instance.manaPotionTutorial = true;
			DragonContoller.Instance.timeStopTutorial = true;
			DragonContoller.Instance.mineTutorial = true;
		}
		Host.Run(0.5f);
		return prefs;
	}

	/// <summary>Taps the named object as a player would, then lets half a second pass.</summary>
	public static void Tap(string name)
	{
		Assert.True(Host.Tap(name), "no active object " + name);
		Host.Run(0.5f);
	}

	/// <summary>From the main page: Play, then PlayButton on the level selection.</summary>
	public static void PlayNextLevel()
	{
		Tap("Play");
		Tap("PlayButton");
	}

	/// <summary>Drags from a head's holder to a world point (fires it there), then waits.</summary>
	public static void Fire(string holder, float x, float y, float wait = 1.2f)
	{
		Host.Drag(Host.Where(holder).Value, new Vector2(x, y));
		Host.Run(wait);
	}
}
