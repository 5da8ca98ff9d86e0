using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AchievementsPage : Page
{
	public enum ACH {
		Bombs,
		Campaign,
		Consumables,
		GatherSouls,
		Return,
	}
	public bool loaded;
	public static AchievementsPage Instance;
	public void AddAchievementState(AchievementsPage.ACH achievement, int amount) { }
	public void CheatAchi() { }
	public string GetAchievementsString() { return default; }
	public bool HasClaimed() { return default; }
	public bool IsPartCompleted(int part) { return default; }
	public void RerollQuests(bool force) { }
	public void SetAchievements(string data) { }
	public bool ShouldBlink() { return default; }
}
