// The menus: MainPanel (counters, energy, back and action buttons, menu buttons), the six pages in
// the order of mGUI.PAGE, the settings switches and the overlays (yes/no, ok, info, black
// background). Page and panel contents start inactive, so only what is open can be tapped. Buttons
// sit at z -1 (overlay buttons at z -2), each at its own place: the top bar at y 4.8, page buttons
// in the middle, overlay buttons in the free band at y -3.2, the action button at (7.4, -3).
using UnityEngine;

public static partial class Scene
{
	/// <summary>
	/// Assigns the static PlayText, UpgradesText, PlayHardObject and Pages as it goes, so anything
	/// that reads them has to run after this method. BuildTutorials looks up the buttons Play,
	/// PlayButton, Missions, Achi0, ActionButton, Upgrades, UpgSel, Tab4, UpgSel2 and BuyButton by
	/// name under "Menus", so renaming any of them or the root breaks those tutorial steps.
	/// </summary>
	static partial void BuildMenus()
	{
		var root = Obj("Menus").transform;

		// A button with a Clickable and its label (the label object is named name + "Text").
		GameObject Btn(string name, Transform parent, float x, float y, float w, float h, string label, Panel panel = null, float z = -1)
		{
			// The panel may be null, as for the menu buttons; the Clickable then has no
			// controlling panel.
			var go = Button(name, parent, x, y, w, h, z);
			go.AddComponent<Clickable>().ControllingPanel = panel;
			// Label below reads child 0, so this text must stay the first child added to the
			// button.
			Text(name + "Text", go.transform, 0, 0, label);
			return go;
		}
		TextMesh Label(GameObject button)
		{
			// Only valid for buttons made by Btn; for any other object, child 0 is not this label.
			return button.transform.GetChild(0).GetComponent<TextMesh>();
		}
		T Part<T>(string name) where T : MonoBehaviour
		{
			return Obj(name, root).AddComponent<T>();
		}
		GameObject Content(Component owner)
		{
			// Only this child is deactivated. The owner object and its component stay active, so
			// whatever opens the page has to activate this child.
			var content = Obj("Content", owner.transform);
			content.SetActive(false);
			return content;
		}

		// MainPanel
		var mainPanel = Part<MainPanel>("MainPanel");
		var backPanel = Obj("BackPanel", mainPanel.transform).AddComponent<Panel>();
		backPanel.content = Content(backPanel);
		var backButton = Btn("BackButton", backPanel.content.transform, -8.7f, 4.8f, 1.4f, 0.7f, "Back", backPanel);
		var actionPanel = Obj("ActionPanel", mainPanel.transform).AddComponent<Panel>();
		actionPanel.content = Content(actionPanel);
		var actionButton = Btn("ActionButton", actionPanel.content.transform, 7.4f, -3f, 3f, 0.8f, "", actionPanel);
		// The two arrays are kept index for index: 0 is the back panel and its button, 1 is the
		// action panel and its button.
		mainPanel.panels = new Panel[] { backPanel, actionPanel };
		mainPanel.buttons = new GameObject[] { backButton, actionButton };
		// The action button is built with an empty label; its text is set later through
		// actionText.
		mainPanel.actionText = Label(actionButton);
		Text("SoulsLabel", mainPanel.transform, -7.5f, 4.8f, "Souls");
		var souls = Text("SoulsCount", mainPanel.transform, -6.7f, 4.8f, "0");
		Text("GemsLabel", mainPanel.transform, -5f, 4.8f, "Gems");
		var gems = Text("GemsCount", mainPanel.transform, -4.2f, 4.8f, "0");
		// Souls is index 0 and gems is index 1, and the two text assignments below follow that
		// order.
		mainPanel.currencies = new CurrencyCounter[] { souls.gameObject.AddComponent<CurrencyCounter>(), gems.gameObject.AddComponent<CurrencyCounter>() };
		mainPanel.currencies[0].text = souls;
		mainPanel.currencies[1].text = gems;
		mainPanel.energyBalls = new GameObject[6];
		// Balls sit 0.45 apart starting at x -2.6, so ball 5 ends at -2.6 + 0.45 * 5 = -0.35, left
		// of the energy "+" button at 0.3.
		for (int i = 0; i < 6; i++)
		{
			mainPanel.energyBalls[i] = Sprite("EnergyBall" + i, mainPanel.transform, -2.6f + 0.45f * i, 4.8f).gameObject;
		}
		mainPanel.energyText = Text("EnergyText", mainPanel.transform, -1.5f, 4.25f);
		mainPanel.gameProgress = Text("GameProgress", mainPanel.transform, -7.5f, 4.25f, "Campaign 0/50");
		mainPanel.levelProgress = Text("LevelProgress", mainPanel.transform, 3f, 4.25f, "Progress 0%");
		// Groups the purchase and platform buttons so that they can be shown or hidden together;
		// MenuCogs is parented to mainPanel directly, so it is not affected.
		var menuButtons = Obj("MenuButtons", mainPanel.transform);
		mainPanel.menuButtons = menuButtons;
		Btn("SoulsButton", menuButtons.transform, -5.9f, 4.8f, 0.6f, 0.7f, "+");
		Btn("GemsButton", menuButtons.transform, -3.4f, 4.8f, 0.6f, 0.7f, "+");
		Btn("EnergyButton", menuButtons.transform, 0.3f, 4.8f, 0.6f, 0.7f, "+");
		Btn("FreeGemsButton", menuButtons.transform, 1.7f, 4.8f, 1.8f, 0.7f, "Free gems");
		Btn("GooglePlayButton", menuButtons.transform, 3.7f, 4.8f, 1.8f, 0.7f, "Google Play");
		Btn("MenuCogs", mainPanel.transform, 5f, 4.8f, 0.6f, 0.7f, "Cogs");

		// Settings switches
		var settings = Part<SettingsPanel>("SettingsPanel");
		settings.content = Content(settings);
		// Each switch keeps only its label, so its text can change as the setting flips.
		settings.musicText = Label(Btn("MusicButton", settings.content.transform, 6.1f, 4.8f, 1.4f, 0.7f, "Music", settings));
		settings.soundText = Label(Btn("SoundButton", settings.content.transform, 7.6f, 4.8f, 1.4f, 0.7f, "Sound", settings));

		// [0] Main page
		var mainPage = Part<MainMenuPage>("MainMenuPage");
		// c is reused for each page's content object below.
		var c = mainPage.content = Content(mainPage);
		Text("MainTitle", c.transform, 0, 3.4f, "Main menu");
		PlayText = Label(Btn("Play", c.transform, 0, 2.2f, 3.2f, 1f, "Play"));
		UpgradesText = Label(Btn("Upgrades", c.transform, 0, 1f, 3.2f, 0.8f, "Upgrades"));
		Btn("Missions", c.transform, 0, -0.1f, 3.2f, 0.8f, "Missions");
		// Sits up and to the right of the Missions button, whose y is -0.1.
		mainPage.missionCounter = Text("MissionCounter", c.transform, 2f, 0.2f);
		Btn("Credits", c.transform, 0, -1.2f, 3.2f, 0.8f, "Credits");
		Btn("ExitButton", c.transform, 0, -2.3f, 3.2f, 0.8f, "Exit");
		Btn("RateUsButton", c.transform, -4.5f, 1f, 2.4f, 0.8f, "Rate us");
		// Built with Button rather than Btn, so it has no Clickable and no label; FunnyEye gets
		// the Eye sprite as the part it moves.
		var eye = Button("FunnyEye", c.transform, 4.5f, 1f, 1.2f, 1.2f);
		eye.AddComponent<FunnyEye>().eye = Sprite("Eye", eye.transform).transform;

		// [1] Level selection, hard levels and challenges
		var levels = Part<ChallengePage>("LevelSelectionPage");
		// The level page object carries both the ChallengePage and the LevelDetailsPanel.
		levels.gameObject.AddComponent<LevelDetailsPanel>();
		c = levels.content = Content(levels);
		levels.levelText = Text("LevelText", c.transform, -3f, 3.3f);
		Btn("PlayButton", c.transform, -3f, 2.3f, 3.2f, 0.9f, "Play");
		levels.playHardButton = Btn("PlayHardButton", c.transform, 3f, 2.3f, 3.2f, 0.9f, "Play hard");
		// Parented to the Play hard button, one unit above it, so it shows and hides together with
		// that button.
		levels.hardText = Text("HardText", levels.playHardButton.transform, 0, 1f);
		// Placed under the page content rather than under the button, so it can stay visible while
		// the Play hard button is hidden.
		PlayHardObject = Text("HardUnlocked", c.transform, 3f, 1.4f, "Hard levels unlocked!").gameObject;
		levels.challengeTexts = new TextMesh[5];
		// Five challenge buttons sit at x -4.8, -2.4, 0, 2.4 and 4.8, with their record texts 1.1
		// below. Only the texts are kept.
		for (int i = 0; i < 5; i++)
		{
			Btn("Challenge" + i, c.transform, -4.8f + 2.4f * i, -0.2f, 2.2f, 1f, "Challenge");
			levels.challengeTexts[i] = Text("Record" + i, c.transform, -4.8f + 2.4f * i, -1.3f);
		}

		// [2] Shop
		var shop = Part<ShopPage>("ShopPage");
		c = shop.content = Content(shop);
		Btn("ShopTab0", c.transform, -3.5f, 3.3f, 2.8f, 0.7f, "Energy & runes");
		// The tab numbers 0, 4 and 5 match the subPages slots that are filled below.
		Btn("ShopTab4", c.transform, 0, 3.3f, 2.8f, 0.7f, "Souls");
		Btn("ShopTab5", c.transform, 3.5f, 3.3f, 2.8f, 0.7f, "Gems");
		var list = Obj("List", c.transform);
		// The ScrollList on the shop object scrolls the List object, which holds every sub-page.
		var scroll = shop.gameObject.AddComponent<ScrollList>();
		scroll.list = list.transform;
		// Six slots, but only indices 0, 4 and 5 are filled below; indices 1 to 3 stay null.
		shop.subPages = new GameObject[6];
		void Item(int sub, int index, string itemId, string itemName, int count, int gemPrice, int soulsPrice)
		{
			// Parents the item to subPages[sub], so that slot must already exist. Items step down
			// by 1.1 from y 2.1: index 0, 1 and 2 sit at 2.1, 1.0 and -0.1.
			var item = Button("ShopItem" + index, shop.subPages[sub].transform, 0, 2.1f - 1.1f * index, 7f, 0.9f);
			item.AddComponent<ScrollListButton>();
			item.AddComponent<Selectable>();
			var w = item.AddComponent<Wearable>();
			w.slot = -1;
			w.itemId = itemId;
			w.itemName = itemName;
			w.count = count;
			w.gemPrice = gemPrice;
			w.soulsPrice = soulsPrice;
			Text("ShopItem" + index + "Text", item.transform, 0, 0, itemName);
		}
		// Must run before the Item calls, which parent their buttons to these objects.
		foreach (int sub in new int[] { 0, 4, 5 })
		{
			shop.subPages[sub] = Obj("Sub" + sub, list.transform);
		}
		// The arguments after the name are count, gem price and souls price. For example, "Energy
		// refill" gives 6 for 10 gems, and "Energy +1" gives 1 for 200 souls.
		Item(0, 0, "energy", "Energy refill", 6, 10, 0);
		Item(0, 1, "energy", "Energy +1", 1, 0, 200);
		Item(0, 2, "runes", "Runes +1 each", 1, 10, 0);
		Item(4, 0, "souls", "500 souls", 500, 5, 0);
		Item(4, 1, "souls", "1200 souls", 1200, 10, 0);
		Item(4, 2, "souls", "3000 souls", 3000, 20, 0);
		// All three gem packs have both prices at 0.
		Item(5, 0, "gems", "50 gems ($0.99)", 50, 0, 0);
		Item(5, 1, "gems", "150 gems ($2.99)", 150, 0, 0);
		Item(5, 2, "gems", "500 gems ($7.99)", 500, 0, 0);
		shop.statusText = Text("ShopStatus", c.transform, 0, -1.4f);

		// [3] Upgrades
		var upgrades = Part<UpgradesPage>("UpgradesPage");
		c = upgrades.content = Content(upgrades);
		upgrades.tabTexts = new TextMesh[5];
		// Five tabs share the x layout of the challenge row; their placeholder labels are replaced
		// through tabTexts.
		for (int i = 0; i < 5; i++)
		{
			upgrades.tabTexts[i] = Label(Btn("Tab" + i, c.transform, -4.8f + 2.4f * i, 3.3f, 2.2f, 0.7f, "Tab"));
		}
		string[] selectors = { "UpgMain", "UpgSel", "UpgSel1", "UpgSel2" };
		upgrades.selectorTexts = new TextMesh[4];
		// Four selectors stacked 1 apart from y 2.2 down to -0.8, with empty labels that are
		// filled through selectorTexts.
		for (int i = 0; i < 4; i++)
		{
			upgrades.selectorTexts[i] = Label(Btn(selectors[i], c.transform, -2.2f, 2.2f - i, 5.6f, 0.8f, ""));
		}
		upgrades.infoText = Text("UpgInfo", c.transform, 4f, 1.2f);
		upgrades.buyText = Label(Btn("BuyButton", c.transform, 4f, 0, 2.6f, 0.8f, "Buy"));

		// [4] Missions: achievements and daily quests
		var achievements = Part<AchievementsPage>("AchievementsPage");
		c = achievements.content = Content(achievements);
		achievements.achievementTexts = new TextMesh[11];
		for (int i = 0; i < 11; i++)
		{
			// Entries 0 to 5 form the left column at x -2.8, from y 3.3 down to -1.7. Entries 6 to
			// 10 restart at 3.3 (i % 6) in the right column at x 2.4, ending at -0.7.
			var entry = Button("Achi" + i, c.transform, i < 6 ? -2.8f : 2.4f, 3.3f - (i % 6), 4.8f, 0.8f);
			// Built with Button and a Selectable rather than a Clickable, as are the quest entries
			// below.
			entry.AddComponent<Selectable>();
			achievements.achievementTexts[i] = Text("Achi" + i + "Text", entry.transform, 0, 0);
		}
		Text("QuestsTitle", c.transform, 7.1f, 3.8f, "Daily quests");
		achievements.questTexts = new TextMesh[3];
		for (int i = 0; i < 3; i++)
		{
			var entry = Button("Quest" + i, c.transform, 7.1f, 3.1f - i, 3.6f, 0.8f);
			entry.AddComponent<Selectable>();
			achievements.questTexts[i] = Text("Quest" + i + "Text", entry.transform, 0, 0);
		}
		// Only the component is added; it gets no content or fields here.
		Part<StatsPanel>("StatsPanel");

		// [5] Credits, with the debug corner
		var credits = Part<Page>("CreditsPage");
		c = credits.content = Content(credits);
		Text("CreditsTitle", c.transform, 0, 3f, "Credits");
		Text("CreditsLine", c.transform, 0, 2.2f, "Thanks for playing!");
		Btn("FakeFacebookButton", c.transform, -4f, -0.4f, 2.4f, 0.7f, "Like us");
		Btn("PreviewButton", c.transform, -4f, -1.2f, 2.4f, 0.7f, "Trailer");
		string[] cheats = { "CheatLevelsUp", "CheatLevelsDown", "HardLevelUp", "HardLevelDown", "CheatAchi", "CheatMax", "CheatUpg", "CheatReset", "CheatSignOut" };
		for (int i = 0; i < cheats.Length; i++)
		{
			// A 3 x 3 grid: column i % 3 puts x at 2.5, 4.6 or 6.7, and row i / 3 puts y at -0.4,
			// -1.2 or -2.0. Each label is the button's own name.
			Btn(cheats[i], c.transform, 2.5f + 2.1f * (i % 3), -0.4f - 0.8f * (i / 3), 2f, 0.7f, cheats[i]);
		}

		// Each page's position in this array is its index; reordering it changes which page sits
		// at each index.
		Pages = new Page[] { mainPage, levels, shop, upgrades, achievements, credits };

		// Overlays
		var yesNo = Part<YesNoPanel>("YesNoPanel");
		yesNo.content = Content(yesNo);
		yesNo.text = Text("YesNoText", yesNo.content.transform, 0, -2.5f);
		// The yes and no buttons both report to yesNo and sit at z -2, in front of the page
		// buttons at -1.
		Btn("YesButton", yesNo.content.transform, -1.5f, -3.2f, 2f, 0.8f, "Yes", yesNo, -2);
		Btn("NoButton", yesNo.content.transform, 1.5f, -3.2f, 2f, 0.8f, "No", yesNo, -2);
		var ok = Part<OkPanel>("OkPanel");
		ok.content = Content(ok);
		Text("OkText", ok.content.transform, 0, -2.5f, "Free gems are not available right now.");
		Btn("OkButton", ok.content.transform, 0, -3.2f, 2f, 0.8f, "OK", ok, -2);
		var info = Part<InfoPanel>("InfoPanel");
		info.content = Content(info);
		Text("InfoText", info.content.transform, 0, -2.5f, "Info");
		Btn("CrossInfoPanel", info.content.transform, 3.5f, -3.2f, 0.8f, 0.8f, "X", info, -2);
		var black = Part<BlackBackground>("BlackBackground");
		// The panel keeps the sprite, not the object, so it can change its colour.
		black.sprite = Sprite("BlackSprite", black.transform, 0, 0, -1.5f);
		// Starts with alpha 0, fully transparent, so it hides nothing until its alpha is raised.
		black.sprite.color = new Color(0, 0, 0, 0);
	}
}
