// The menu pages: level and challenge selection, shop, upgrades, missions and back navigation, then
// the rules they rest on (what can be bought, upgrade values, the save's sub-strings).
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static bool OnScreen(string part)
	{
		return Host.ScreenTexts().Any(t => t.Contains(part));
	}

	[Fact]
	public void PlayButtonPlaysTheNextCampaignLevel()
	{
		TestGame.Start();
		mGUI.Instance.Level = 3;
		TestGame.PlayNextLevel();
		Assert.True(Logic.gameStarted);
		Assert.False(mGUI.Instance.isChallenge);
		Assert.Equal(3, mGUI.Instance.CurrentLevel);
		Assert.Equal(3, mGUI.Instance.Energy);
		Assert.Contains("Level 4", Host.ScreenTexts());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AChallengeStartsWithItsIndex()
	{
		TestGame.Start();
		mGUI.Instance.Level = 12;
		TestGame.Tap("Play");
		Assert.True(OnScreen("Rush\nBest 0"));
		TestGame.Tap("Challenge2");
		Assert.True(Logic.gameStarted);
		Assert.True(mGUI.Instance.isChallenge);
		Assert.Equal(2, Spawner.Instance.currentChallenge);
		Assert.True(DragonContoller.Instance.rush);
		Assert.Contains("Rush", Host.ScreenTexts());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BuyingRunesInTheShopSpendsGemsAndAddsARuneOfEachKind()
	{
		TestGame.Start();
		mGUI.Instance.Gems = 15;
		TestGame.Tap("EnergyButton");
		Assert.True(ShopPage.Instance.IsShown());
		TestGame.Tap("ShopItem2");
		Assert.Equal(5, mGUI.Instance.Gems);
		Assert.Equal(3, mGUI.Instance.LifePotionsCount);
		Assert.Equal(3, mGUI.Instance.ManaPotionsCount);
		Assert.Equal(3, mGUI.Instance.TimeStopCount);
		Assert.True(OnScreen("Life 3  Mana 3  Time stop 3"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BuyingAnUpgradeSpendsSoulsAndRaisesTheDragonsValueAtTheNextRound()
	{
		TestGame.Start();
		mGUI.Instance.Level = 1;
		mGUI.Instance.Souls = 30;
		TestGame.Tap("Upgrades");
		TestGame.Tap("UpgSel");
		TestGame.Tap("BuyButton");
		Assert.Equal(5, mGUI.Instance.Souls);
		Assert.Equal(1, UpgradesPage.Instance.upgrades[0, 1].CurrentLevel);
		Assert.True(OnScreen("Flames  Lv 1/4"));
		TestGame.Tap("BackButton");
		TestGame.PlayNextLevel();
		Assert.Equal(1.5f, DragonContoller.Instance.fireballFlames);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ClaimingAFinishedMissionPaysItsSoulsOnce()
	{
		TestGame.Start();
		AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Campaign, 1);
		Assert.True(MainMenuPage.Instance.missionCounter.gameObject.activeSelf);
		TestGame.Tap("Missions");
		TestGame.Tap("Achi0");
		TestGame.Tap("ClaimSouls");
		Assert.Equal(50, mGUI.Instance.Souls);
		Assert.True(AchievementsPage.Instance.HasClaimed());
		Assert.False(Host.Tap("ClaimSouls"));
		TestGame.Tap("Achi0");
		Assert.False(MainPanel.Instance.panels[1].IsShowing());
		Assert.True(OnScreen("Win 1 level 1/1 +50 (claimed)"));
	}

	[Fact]
	public void BackReturnsToThePreviousPage()
	{
		TestGame.Start();
		TestGame.Tap("Play");
		TestGame.Tap("EnergyButton");
		Assert.True(ShopPage.Instance.IsShown());
		TestGame.Tap("BackButton");
		Assert.True(Scene.Pages[1].IsShown());
		Host.Key(KeyCode.Escape);
		Host.Run(0.5f);
		Assert.True(Scene.Pages[0].IsShown());
		Assert.False(Scene.Pages[1].IsShown());
		Assert.False(Host.QuitRequested);
	}

	[Fact]
	public void TheMusicAndSoundSwitchesSilenceTheirSourcesAndStayOff()
	{
		string prefs = TestGame.Start();
		Assert.True(mAudioManager.Instance.GetComponents<AudioSource>().Single(s => s.loop).isPlaying);
		TestGame.Tap("MusicButton");
		Assert.False(mAudioManager.Instance.GetComponents<AudioSource>().Single(s => s.loop).isPlaying);
		Assert.True(mAudioManager.Instance.soundOn);
		TestGame.Start(prefs);
		var sources = mAudioManager.Instance.GetComponents<AudioSource>();
		Assert.False(sources.Single(s => s.loop).isPlaying);
		Assert.Contains("Music: off", Host.ScreenTexts());
		TestGame.Tap("MusicButton");
		Assert.True(sources.Single(s => s.loop).isPlaying);
		Host.Run(1);
		mAudioManager.Instance.PlayGui(0);
		Assert.Equal(2, sources.Count(s => s.isPlaying));
		TestGame.Tap("SoundButton");
		Assert.False(mAudioManager.Instance.soundOn);
		Host.Run(1);
		mAudioManager.Instance.PlayGui(0);
		Assert.Single(sources, s => s.isPlaying);
	}

	[Fact]
	public void TheShopRefusesWhatCannotBeBoughtAndTakesNothing()
	{
		TestGame.Start();
		var gui = mGUI.Instance;
		gui.Gems = 25;
		gui.LifePotionsCount = gui.MaxItems;
		gui.ManaPotionsCount = gui.MaxItems;
		gui.TimeStopCount = gui.MaxItems - 1;
		TestGame.Tap("EnergyButton");
		TestGame.Tap("ShopItem2");
		Assert.Equal(15, gui.Gems);
		Assert.Equal(gui.MaxItems, gui.TimeStopCount);
		Assert.Equal(gui.MaxItems, gui.LifePotionsCount);
		TestGame.Tap("ShopItem2");
		Assert.Equal(15, gui.Gems);
		Assert.Contains("Already full", Host.ScreenTexts());
		TestGame.Tap("ShopItem1");
		Assert.Equal(4, gui.Energy);
		Assert.Contains("Not enough souls", Host.ScreenTexts());
		TestGame.Tap("ShopTab5");
		TestGame.Tap("ShopItem0");
		Assert.Equal(15, gui.Gems);
		Assert.Contains("Purchase not available", Host.ScreenTexts());
	}

	[Fact]
	public void AnUpgradeIsBuyableBelowItsMaxAndWithTheSouls()
	{
		TestGame.Start();
		var upgrade = UpgradesPage.Instance.upgrades[0, 3];
		Assert.True(upgrade.IsBuyable(false));
		Assert.False(upgrade.IsBuyable(true));
		TestGame.Tap("Upgrades");
		TestGame.Tap("UpgSel2");
		TestGame.Tap("BuyButton");
		Assert.Equal(0, upgrade.CurrentLevel);
		Assert.Contains("Not enough souls", Host.ScreenTexts());
		mGUI.Instance.Souls = 5000;
		TestGame.Tap("BuyButton");
		Assert.Equal(1, upgrade.CurrentLevel);
		Assert.False(upgrade.IsBuyable(false));
		TestGame.Tap("BuyButton");
		Assert.Equal(1, upgrade.CurrentLevel);
		Assert.Equal(3500, mGUI.Instance.Souls);
		Assert.Contains("Max level", Host.ScreenTexts());
	}

	[Fact]
	public void UpgradeValuesClampToTheirLevels()
	{
		TestGame.Start();
		var resupply = UpgradesPage.Instance.upgrades[4, 0];
		Assert.Equal(2, resupply.GetValue(-1));
		Assert.Equal(6, resupply.GetValue(99));
		resupply.CurrentLevel = 2;
		Assert.Equal(4, resupply.GetCurrentValue());
		Assert.Equal(1, UpgradesPage.Instance.upgrades[4, 1].GetValue(0));
	}

	[Fact]
	public void SaveSubStringsRoundTripAndHoldNoSeparator()
	{
		TestGame.Start();
		string[] fresh = SubStrings();
		UpgradesPage.Instance.upgrades[2, 3].CurrentLevel = 2;
		UpgradesPage.Instance.upgrades[4, 0].CurrentLevel = 4;
		AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Campaign, 1);
		AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Bombs, 7);
		TestGame.Tap("Missions");
		TestGame.Tap("Achi0");
		TestGame.Tap("ClaimSouls");
		ShopPage.Instance.SetItemsString("crown:1,cape:2");
		string[] used = SubStrings();
		foreach (var saved in new[] { fresh, used })
		{
			Assert.DoesNotContain(saved, s => s.Contains("#"));
			TestGame.Start();
			UpgradesPage.Instance.LoadUpgrades(saved[0]);
			AchievementsPage.Instance.SetAchievements(saved[1]);
			ShopPage.Instance.SetItemsString(saved[2]);
			Assert.Equal(saved, SubStrings());
		}
		Assert.True(AchievementsPage.Instance.HasClaimed());
		Assert.True(AchievementsPage.Instance.IsPartCompleted(3));
		Assert.Equal(6, UpgradesPage.Instance.upgrades[4, 0].GetCurrentValue());
	}

	static string[] SubStrings()
	{
		return new[] { UpgradesPage.Instance.GetUpgradesString(), AchievementsPage.Instance.GetAchievementsString(), ShopPage.Instance.GetItemsString() };
	}
}
