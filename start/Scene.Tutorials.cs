// The tutorial screens under mGUI's TutorialScreen: one inactive child "TutorialScreen" + name per
// special tutorial mGUI, the dragon and the Mad Bomber start, each with a dim "Back" sprite, the
// text of the step and a Finger on what the step asks the player to tap or drag. The screens have
// no colliders, so a tap goes through them to the highlighted button. No level gets a per-level
// screen ("TutorialScreen" + Level): nothing in the code shows one, since every tutorial that sets
// showTutorial also names a special tutorial.
using UnityEngine;

public static partial class Scene
{
	static partial void BuildTutorials()
	{
		var screens = GameObject.Find("TutorialScreen").transform;
		screens.localPosition = new Vector3(0, 0, -4);

		Vector3 At(string root, string name)
		{
			return Deep(GameObject.Find(root).transform, name).position;
		}
		void Step(string name, string text, Vector3 finger)
		{
			var screen = Obj("TutorialScreen" + name, screens);
			screen.SetActive(false);
			Sprite("Back", screen.transform).color = new Color(0, 0, 0, 0);
			Text("TutorialText", screen.transform, 0, -3.6f, text);
			var hand = Sprite("Finger", screen.transform);
			hand.transform.position = new Vector3(finger.x + 0.4f, finger.y - 0.5f, -5);
			hand.gameObject.AddComponent<Finger>();
		}

		Step("Play1", "Tap Play to start your first battle", At("Menus", "Play"));
		Step("Play2", "Tap Play to start the level", At("Menus", "PlayButton"));
		Step("Info", "Drag from a dragon head to an enemy to shoot it", At("Dragon", "HolderTop"));
		var info = screens.Find("TutorialScreenInfo");
		TapToContinue.transform.SetParent(info, false);
		TapToContinue.transform.localPosition = new Vector3(0, -4.2f, 0);
		TapToContinue.gameObject.SetActive(true);

		Step("Mission1", "You completed a mission! Tap Menu", At("EndScreen", "EndButtonStop"));
		Step("Mission2", "Tap Missions to see it", At("Menus", "Missions"));
		Step("Mission3", "Tap the completed mission", At("Menus", "Achi0"));
		Step("Mission4", "Tap Claim to collect your souls", At("Menus", "ActionButton"));

		Step("Upgrades1", "You have souls to spend! Tap Menu", At("EndScreen", "EndButtonStop"));
		Step("Upgrades2", "Tap Upgrades", At("Menus", "Upgrades"));
		Step("Upgrades3", "Tap Flames", At("Menus", "UpgSel"));
		Step("Upgrades4", "Tap Buy to make your flames stronger", At("Menus", "BuyButton"));
		Step("UpgradesSecond1", "You can buy another upgrade! Tap Menu", At("EndScreen", "EndButtonStop"));
		Step("UpgradesSecond2", "Tap Upgrades", At("Menus", "Upgrades"));
		Step("UpgradesSecond3", "Tap Runes", At("Menus", "Tab4"));
		Step("UpgradesSecond4", "Tap Mine power", At("Menus", "UpgSel2"));
		Step("UpgradesSecond5", "Tap Buy to make your mines stronger", At("Menus", "BuyButton"));

		Step("ManaPotion", "Low on mana! Tap the mana rune to refill it", At("ItemsPanel", "ManaPotionButton"));
		Step("LifePotion", "Your dragon is hurt! Tap the life rune to heal it", At("ItemsPanel", "LifePotionButton"));
		Step("TimeStop", "So many enemies! Tap the time rune to slow them down", At("ItemsPanel", "TimeStopButton"));
		Step("Mines", "Drag a head below the ground to lay a mine", new Vector3(-4, -4.4f, 0));
		Step("MissleCrusher", "Bombs! Crush them before they hit your heads", new Vector3(2, 1, 0));
	}

	/// <summary>The first object named name in t's hierarchy, active or not.</summary>
	static Transform Deep(Transform t, string name)
	{
		if (t.name == name)
		{
			return t;
		}
		for (int i = 0; i < t.childCount; i++)
		{
			var found = Deep(t.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
