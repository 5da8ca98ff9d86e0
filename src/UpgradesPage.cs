using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UpgradesPage : Page
{
	public Upgrade[,] upgrades;
	public Vector2 upgradeSelected;
	public static UpgradesPage Instance;
	public void ChangePage(int tab) { }
	public void CreateUpgradesIfNedded() { }
	public string GetUpgradesString() { return default; }
	public bool IsShown() { return default; }
	public void LoadUpgrades(string data) { }
	public void Unlock() { }
}
