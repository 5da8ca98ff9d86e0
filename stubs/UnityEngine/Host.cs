// Stand-in for the Unity engine: the host side (not Unity API). The start program and the tests
// load a scene with it, step frames, feed the pointer and keys, and read the screen as text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Frame step in seconds (1/60).</summary>
		public const float FrameTime = 1f / 60f;
		/// <summary>Set by Application.Quit; the host loop stops.</summary>
		public static bool QuitRequested;
		/// <summary>Where Debug.Log lines go (default: Console.WriteLine).</summary>
		public static Action<string> Log = Console.WriteLine;

		/// <summary>Destroys every object, resets time, input, random seed and quit flag, and points
		/// PlayerPrefs at the given file (loaded if it exists).</summary>
		public static void Reset(string prefsFile, int seed = 1) { }
		/// <summary>Runs build with lifecycle messages held back, then sends Awake and OnEnable to every
		/// active object in creation order, as Unity does when a scene loads. Start comes on the first frame.</summary>
		public static void LoadScene(Action build) { }
		/// <summary>Marks a GameObject (and its children) as a prefab asset: not in the scene, never
		/// updated or found; Instantiate makes live copies of it.</summary>
		public static GameObject Prefab(GameObject go) { return go; }
		/// <summary>One frame of FrameTime seconds.</summary>
		public static void Step() { }
		public static void Run(float seconds) { }
		/// <summary>Pointer: press (held from this frame on), move, release.</summary>
		public static void Press(Vector2 worldPoint) { }
		public static void Move(Vector2 worldPoint) { }
		public static void Release(Vector2 worldPoint) { }
		/// <summary>Press then release at a world point, a frame apart, then one more frame.</summary>
		public static void Tap(Vector2 worldPoint) { }
		/// <summary>Tap the centre of the active object of that name (the first found); false if none.</summary>
		public static bool Tap(string objectName) { return false; }
		/// <summary>World position of the active object of that name, or null.</summary>
		public static Vector2? Where(string objectName) { return null; }
		/// <summary>Press on a, move to b over a few frames while held, release on b.</summary>
		public static void Drag(Vector2 a, Vector2 b) { }
		public static void Key(KeyCode key) { }
		/// <summary>Texts of the active TextMeshes, top to bottom then left to right.</summary>
		public static List<string> ScreenTexts() { return new List<string>(); }
	}
}
