/*
 * Holds the upgrade table and runs the shop screen for it. Awake builds the table of levels and
 * prices. ProcessUp routes each tapped object by its name to a selector choice, a tab change, a
 * purchase or the base Page. Buy spends souls and raises a level, then saves through mGUI.
 * GetUpgradesString and LoadUpgrades turn the twenty levels into a comma list and back, and Update
 * redraws every text each frame while the page is shown, from the shared tab and upgradeSelected.
 */
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// The upgrades page: five tabs ("Tab0".."Tab4") of four upgrades, upgrades[tab, index]. The four
/// selectors of the open tab are named by their role in the tab: "UpgMain" for index 0 (the tab's
/// main stat) and "UpgSel", "UpgSel1", "UpgSel2" for indexes 1, 2 and 3. "BuyButton" buys the next
/// level of the selected upgrade for souls.
/// </summary>
public class UpgradesPage : Page
{
	public static UpgradesPage Instance;
	public Upgrade[,] upgrades;
	/// <summary>(tab, index) of the selected upgrade.</summary>
	public Vector2 upgradeSelected;
	/// <summary>Texts of the four selectors, by index.</summary>
	public TextMesh[] selectorTexts;
	public TextMesh[] tabTexts;
	public TextMesh infoText;
	public TextMesh buyText;

	private int tab;
	private static string[] selectorNames = new string[] { "UpgMain", "UpgSel", "UpgSel1", "UpgSel2" };
	private static string[] tabNames = new string[] { "Fire", "Ice", "Thunder", "Dragon", "Runes" };

	void Awake()
	{
		Instance = this;
		CreateUpgradesIfNedded();
	}

	public void CreateUpgradesIfNedded()
	{
		// Returning here keeps levels that are already set, such as loaded ones, from being reset
		// to 0 by a second build.
		if (upgrades != null)
		{
			return;
		}
		upgrades = new Upgrade[5, 4];
		// Each prices array is one shorter than its values: Napalm has 6 values, so MaxLevel is 5,
		// and prices[0] = 100 buys level 1.
		upgrades[0, 0] = new Upgrade("Napalm", new float[] { 0, 1, 2, 3, 4, 5 }, new int[] { 100, 250, 500, 1000, 2000 });
		upgrades[0, 1] = new Upgrade("Flames", new float[] { 1, 1.5f, 2, 2.5f, 3 }, new int[] { 25, 150, 400, 800 });
		upgrades[0, 2] = new Upgrade("Flame radius", new float[] { 1, 1.125f, 1.25f, 1.375f, 1.5f }, new int[] { 100, 300, 600, 1200 });
		upgrades[0, 3] = new Upgrade("Exploding napalm", new float[] { 0, 1 }, new int[] { 1500 });
		upgrades[1, 0] = new Upgrade("Ice shards", new float[] { 0, 1, 2, 3 }, new int[] { 150, 500, 1500 });
		upgrades[1, 1] = new Upgrade("Ice radius", new float[] { 1, 1.25f, 1.5f, 1.75f }, new int[] { 100, 300, 800 });
		upgrades[1, 2] = new Upgrade("Ice targets", new float[] { 3, 4, 5, 6 }, new int[] { 100, 300, 800 });
		upgrades[1, 3] = new Upgrade("Ice ricochet", new float[] { 0, 1, 2 }, new int[] { 800, 2000 });
		upgrades[2, 0] = new Upgrade("Thunder jumps", new float[] { 1, 2, 3, 4 }, new int[] { 150, 500, 1500 });
		upgrades[2, 1] = new Upgrade("Thunder range", new float[] { 1, 1.2f, 1.4f, 1.6f }, new int[] { 100, 300, 800 });
		upgrades[2, 2] = new Upgrade("Thunder targets", new float[] { 1, 2, 3, 4 }, new int[] { 100, 300, 800 });
		upgrades[2, 3] = new Upgrade("Thunder fork", new float[] { 0, 1, 2 }, new int[] { 800, 2000 });
		upgrades[3, 0] = new Upgrade("Dragon life", new float[] { 100, 125, 150, 175, 200 }, new int[] { 100, 250, 500, 1000 });
		upgrades[3, 1] = new Upgrade("Mana", new float[] { 100, 125, 150, 175, 200 }, new int[] { 100, 250, 500, 1000 });
		upgrades[3, 2] = new Upgrade("Mana regen", new float[] { 10, 12.5f, 15, 17.5f, 20 }, new int[] { 100, 250, 500, 1000 });
		upgrades[3, 3] = new Upgrade("Reload", new float[] { 1, 0.9f, 0.8f, 0.7f, 0.6f }, new int[] { 150, 400, 800, 1600 });
		upgrades[4, 0] = new Upgrade("Resupply", new float[] { 2, 3, 4, 5, 6 }, new int[] { 200, 500, 1000, 2000 });
		upgrades[4, 1] = new Upgrade("Soul bonus", new float[] { 1, 1.25f, 1.5f, 1.75f, 2 }, new int[] { 300, 800, 1600, 3200 });
		upgrades[4, 2] = new Upgrade("Rune power", new float[] { 1, 1.25f, 1.5f, 1.75f, 2 }, new int[] { 150, 400, 800, 1600 });
		upgrades[4, 3] = new Upgrade("Mine power", new float[] { 1, 1.25f, 1.5f, 1.75f, 2 }, new int[] { 50, 300, 800, 1600 });
	}

	/// <summary>
	/// Opens a tab and selects its main upgrade.
	/// </summary>
	public void ChangePage(int tab)
	{
		this.tab = tab;
		// Selecting index 0 of the new tab keeps upgradeSelected.x equal to tab, so Update's "> "
		// marker and the info text show the same upgrade.
		upgradeSelected = new Vector2(tab, 0);
	}

	public override void ProcessUp(Transform command)
	{
		// The index is the name's position in selectorNames, so "UpgSel1" selects index 2 of the
		// open tab.
		int index = Array.IndexOf(selectorNames, command.name);
		if (index >= 0)
		{
			upgradeSelected = new Vector2(tab, index);
		}
		else if (command.name.StartsWith("Tab"))
		{
			// Expects names like "Tab3": the text after "Tab" is parsed as the tab number, here 3.
			ChangePage(int.Parse(command.name.Substring(3)));
		}
		else if (command.name == "BuyButton")
		{
			Buy(command);
		}
		else
		{
			base.ProcessUp(command);
		}
	}

	private void Buy(Transform button)
	{
		// upgradeSelected stores floats, so they are cast back to ints to index the table.
		Upgrade upgrade = upgrades[(int)upgradeSelected.x, (int)upgradeSelected.y];
		// IsBuyable(true) fails either at the maximum level or when souls are short. The second
		// call without the money check tells the two apart for the message.
		if (!upgrade.IsBuyable(true))
		{
			mAudioManager.Instance.PlayGui(10);
			mNotification.Instance.ShowError(upgrade.IsBuyable(false) ? "Not enough souls" : "Max level");
			return;
		}
		// The price is read before the level goes up. Flames at level 2 costs prices[2] = 400 and
		// then becomes level 3.
		mGUI.Instance.Souls -= upgrade.GetPrice();
		upgrade.CurrentLevel++;
		mAudioManager.Instance.PlayGui(5);
		mGUI.Instance.particlesOnBuy.transform.position = button.position;
		mGUI.Instance.particlesOnBuy.color = Color.yellow;
		mGUI.Instance.particlesOnBuy.Burst();
		mGUI.Instance.SaveSettings();
	}

	/// <summary>
	/// Levels in row-major order joined by ",".
	/// </summary>
	public string GetUpgradesString()
	{
		string result = "";
		for (int i = 0; i < 5; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				// A comma goes before every entry but the first, giving 20 levels such as "0,0,…"
				// for a fresh table.
				result += (result.Length == 0 ? "" : ",") + upgrades[i, j].CurrentLevel;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads GetUpgradesString's levels; missing or unreadable entries stay 0.
	/// </summary>
	public void LoadUpgrades(string data)
	{
		CreateUpgradesIfNedded();
		string[] levels = data.Split(',');
		// upgrades.Length counts all 20 cells. i / 4 and i % 4 undo the row-major order, so i = 6
		// is [1, 2], "Ice targets".
		for (int i = 0; i < upgrades.Length; i++)
		{
			int level = 0;
			if (i < levels.Length)
			{
				// A failed parse leaves level at 0.
				int.TryParse(levels[i], out level);
			}
			Upgrade upgrade = upgrades[i / 4, i % 4];
			// Clamping keeps stored levels in range: 9 for "Exploding napalm" becomes 1, and a
			// negative value becomes 0.
			upgrade.CurrentLevel = Mathf.Clamp(level, 0, upgrade.MaxLevel);
		}
	}

	/// <summary>
	/// Cheat: every upgrade to its maximum.
	/// </summary>
	public void Unlock()
	{
		foreach (Upgrade upgrade in upgrades)
		{
			upgrade.CurrentLevel = upgrade.MaxLevel;
		}
		mGUI.Instance.SaveSettings();
	}

	void Update()
	{
		if (!IsShown())
		{
			return;
		}
		for (int i = 0; i < tabNames.Length; i++)
		{
			tabTexts[i].text = (i == tab ? "> " : "") + tabNames[i];
		}
		for (int i = 0; i < selectorNames.Length; i++)
		{
			Upgrade upgrade = upgrades[tab, i];
			// The marker appears only when the selection lies in the open tab. The price is shown
			// until the maximum level, then "max".
			selectorTexts[i].text = (upgradeSelected.x == tab && upgradeSelected.y == i ? "> " : "") + upgrade.name + "  Lv " + upgrade.CurrentLevel + "/" + upgrade.MaxLevel + "  " + (upgrade.IsBuyable(false) ? upgrade.GetPrice() + " souls" : "max");
		}
		Upgrade selected = upgrades[(int)upgradeSelected.x, (int)upgradeSelected.y];
		// Shows the current value and, below the maximum, the next one. "Reload" at level 1 reads
		// "Reload 0.9 -> 0.8". The invariant culture keeps "." as the separator.
		infoText.text = selected.name + " " + selected.GetCurrentValue().ToString("0.##", CultureInfo.InvariantCulture) + (selected.IsBuyable(false) ? " -> " + selected.GetValue(selected.CurrentLevel + 1).ToString("0.##", CultureInfo.InvariantCulture) : "");
		buyText.text = selected.IsBuyable(false) ? "Buy " + selected.GetPrice() : "Max";
	}
}
