// The game's scene and prefabs, laid out in code (there are no Unity scene files here): every object the
// scripts find by name or path and every object a public field must point at, with blank art. The parts
// live in Scene.*.cs; Build loads them as one scene. Used by the start program and by the tests.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene
{
	/// <summary>Pages in the order of mGUI.PAGE; set by BuildMenus.</summary>
	public static Page[] Pages;
	/// <summary>Set by BuildMenus: the main page's Play and Upgrades labels, the hard-mode entry.</summary>
	public static TextMesh PlayText, UpgradesText;
	public static GameObject PlayHardObject;
	/// <summary>Set by BuildPanels.</summary>
	public static Blinker TapToContinue;
	/// <summary>Unit and effect prefabs by name; set by BuildUnits and BuildWeapons.</summary>
	public static Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

	public static void Build()
	{
		Prefabs = new Dictionary<string, GameObject>();
		Host.LoadScene(() =>
		{
			BuildPanels();
			BuildMenus();
			BuildUnits();
			BuildWeapons();
			BuildCore();
			BuildTutorials();
			BuildChallenges();
		});
	}

	static partial void BuildPanels();
	static partial void BuildMenus();
	static partial void BuildUnits();
	static partial void BuildWeapons();
	static partial void BuildCore();
	static partial void BuildTutorials();
	static partial void BuildChallenges();

	/// <summary>An empty object at a local position.</summary>
	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>A blank sprite.</summary>
	public static SpriteRenderer Sprite(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		return Obj(name, parent, x, y, z).AddComponent<SpriteRenderer>();
	}

	/// <summary>A pressable object: blank sprite and a box collider of w x h units.</summary>
	public static GameObject Button(string name, Transform parent, float x, float y, float w = 1.2f, float h = 0.6f, float z = -1)
	{
		var go = Obj(name, parent, x, y, z);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		return go;
	}

	/// <summary>A text on screen.</summary>
	public static TextMesh Text(string name, Transform parent, float x, float y, string text = "")
	{
		var t = Obj(name, parent, x, y).AddComponent<TextMesh>();
		t.text = text;
		t.color = Color.white;
		return t;
	}
}
