// The start program: the host's part. It loads the scene, runs frames, feeds the steps given on the
// command line as input, prints the game's log as it comes and, at the end, the screen's texts.
// Steps: a number (run that many seconds), "x,y" (tap that world point), "Escape"/"F2" (a key),
// a name (tap the active object of that name), "A>B" (drag from A to B, each a name or a point),
// "down:A" (press and hold on A) and "up" (release where the pointer is). Half a second passes after
// each tap.
// The save (PlayerPrefs) lives in the file named by DRAGON_PREFS, by default dragon.prefs here.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	/// <summary>Seconds that pass after each tap, as between a player's taps (a page change takes 0.3 s).</summary>
	const float TapPause = 0.5f;

	public static int Main(string[] args)
	{
		Host.Reset(Environment.GetEnvironmentVariable("DRAGON_PREFS") ?? "dragon.prefs");
		Scene.Build();
		Host.Step();
		Vector2 pointer = Vector2.zero;
		foreach (var step in args)
		{
			if (Host.QuitRequested)
			{
				break;
			}
			Console.WriteLine("> " + step);
			float seconds;
			if (float.TryParse(step, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			{
				Host.Run(seconds);
			}
			else if (step == "Escape" || step == "F2")
			{
				Host.Key(step == "Escape" ? KeyCode.Escape : KeyCode.F2);
			}
			else if (step.StartsWith("down:"))
			{
				pointer = Point(step.Substring(5));
				Host.Press(pointer);
				Host.Step();
			}
			else if (step == "up")
			{
				Host.Release(pointer);
				Host.Step();
			}
			else if (step.Contains(">"))
			{
				var ends = step.Split('>');
				Host.Drag(Point(ends[0]), Point(ends[1]));
			}
			else if (step.Contains(",") && char.IsDigit(step[step.Length - 1]))
			{
				Host.Tap(Point(step));
				Host.Run(TapPause);
			}
			else if (Host.Tap(step))
			{
				Host.Run(TapPause);
			}
			else
			{
				Console.WriteLine("(no active object named " + step + ")");
			}
		}
		Console.WriteLine("== screen ==");
		foreach (var text in Host.ScreenTexts())
		{
			Console.WriteLine(text.Replace("\n", " "));
		}
		return Host.Exceptions.Count == 0 ? 0 : 1;
	}

	static Vector2 Point(string s)
	{
		if (s.Contains(","))
		{
			var xy = s.Split(',');
			return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
		}
		var p = Host.Where(s);
		if (p == null)
		{
			Console.WriteLine("(no active object named " + s + ")");
			return Vector2.zero;
		}
		return p.Value;
	}
}
