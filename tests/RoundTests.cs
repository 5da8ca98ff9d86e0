// A campaign round from the main menu: win, loss, pause, restart, next, exit and the runes.
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
	/// <summary>Level 0 from a fresh save, the in-game info screen closed.</summary>
	static void StartLevelZero()
	{
		TestGame.Start();
		TestGame.PlayNextLevel();
		TestGame.Tap("BackgroundSprite");
	}

	static void LoseRound()
	{
		DragonContoller.Instance.life = 1;
		Host.Run(25);
	}

	[Fact]
	public void GameStartsAtTheMainMenu()
	{
		TestGame.Start(tutorials: true);
		Assert.True(Scene.Pages[0].IsShown());
		Assert.Contains("Play", Host.ScreenTexts());
		Assert.Equal(mAudioManager.MusicType.menu, mAudioManager.Instance.musicType);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void FiringAtTheLevelsUnitsWinsIt()
	{
		StartLevelZero();
		Assert.True(Logic.gameStarted);
		Host.Run(14);
		for (int i = 0; i < 3; i++)
		{
			TestGame.Fire("HolderTop", 3, -3.8f, 1.5f);
		}
		Host.Run(3);
		Assert.Equal(1, mGUI.Instance.Level);
		Assert.Equal(25, mGUI.Instance.Souls);
		Assert.True(EndScreenPanel.Instance.Shown);
		Assert.Contains("Victory", Host.ScreenTexts());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheDragonDyingLosesTheRound()
	{
		StartLevelZero();
		LoseRound();
		Assert.False(DragonContoller.Instance.alive);
		Assert.True(mGUI.Instance.GameEnded);
		Assert.Equal(0, mGUI.Instance.Level);
		Assert.Equal(0, mGUI.Instance.Souls);
		Assert.Contains("Defeat", Host.ScreenTexts());
	}

	[Fact]
	public void PauseStopsTimeAndResumeRestartsIt()
	{
		StartLevelZero();
		TestGame.Tap("PauseButton");
		Assert.Equal(0, Time.timeScale);
		Assert.True(PauseScreen.Instance.IsShown());
		TestGame.Tap("PauseButtonPlayNext");
		Assert.Equal(1, Time.timeScale);
		Assert.False(PauseScreen.Instance.IsShown());
		Assert.True(Logic.gameStarted);
	}

	[Fact]
	public void RestartReplaysTheSameLevel()
	{
		StartLevelZero();
		LoseRound();
		TestGame.Tap("EndButtonRestart");
		Host.Run(4);
		Assert.True(Logic.gameStarted);
		Assert.False(mGUI.Instance.GameEnded);
		Assert.Equal(0, mGUI.Instance.CurrentLevel);
		Assert.True(DragonContoller.Instance.alive);
		Assert.Equal(2, mGUI.Instance.LevelTries);
	}

	[Fact]
	public void NextGoesToTheLevelSelectionAndStopToTheMainMenu()
	{
		StartLevelZero();
		LoseRound();
		TestGame.Tap("EndButtonPlayNext");
		Host.Run(2);
		Assert.False(Logic.gameStarted);
		Assert.True(Scene.Pages[1].IsShown());

		TestGame.Tap("PlayButton");
		LoseRound();
		TestGame.Tap("EndButtonStop");
		Host.Run(2);
		Assert.False(Logic.gameStarted);
		Assert.True(Scene.Pages[0].IsShown());
		Assert.Empty(DragonContoller.FindObjectsOfType<Guy>());
	}

	[Fact]
	public void EachRuneWorksOnceThenCoolsDown()
	{
		StartLevelZero();
		var gui = mGUI.Instance;
		DragonContoller.Instance.life = 10;
		DragonContoller.Instance.mana = 0;
		TestGame.Tap("LifePotionButton");
		TestGame.Tap("CrossSocialReward");
		TestGame.Tap("ManaPotionButton");
		TestGame.Tap("TimeStopButton");
		Assert.Equal(new[] { 1, 1, 1 }, new[] { gui.LifePotionsCount, gui.ManaPotionsCount, gui.TimeStopCount });
		Assert.True(DragonContoller.Instance.life > 10);
		Assert.Equal(DragonContoller.Instance.maxMana, DragonContoller.Instance.mana, 0);
		Assert.True(Logic.slowDown);

		TestGame.Tap("LifePotionButton");
		Assert.Equal(1, gui.LifePotionsCount);
		Host.Run(31);
		Assert.Equal(0, ItemsPanel.Instance.cooldownValues[0]);
		Assert.False(Logic.slowDown);
	}

	[Fact]
	public void AnAchievementCompletedInARoundIsOfferedForSharingAndTheCrossResumes()
	{
		StartLevelZero();
		DragonContoller.Instance.mana = 0;
		TestGame.Tap("ManaPotionButton");
		Assert.True(SocialRewardPanel.Instance.IsShowing());
		Assert.Contains("Use 1 rune", Host.ScreenTexts());
		Assert.True(Logic.paused);
		var log = new System.Collections.Generic.List<string>();
		var print = Host.Log;
		Host.Log = log.Add;
		TestGame.Tap("TwitterButton");
		Host.Log = print;
		Assert.Contains(log, l => l.StartsWith("Application.OpenURL: https://twitter.com/intent/tweet"));
		TestGame.Tap("CrossSocialReward");
		Assert.False(SocialRewardPanel.Instance.IsShowing());
		Assert.False(Logic.paused);
	}

	[Fact]
	public void APooledUnitIsReinitialisedOnReuse()
	{
		StartLevelZero();
		var prefab = Scene.Prefabs["Soldier"];
		var first = PoolManager.Instance.Get(prefab).GetComponent<Guy>();
		Host.Step();
		first.Explode(0, 1000, true);
		Assert.False(first.gameObject.activeSelf);
		var again = PoolManager.Instance.Get(prefab).GetComponent<Guy>();
		Assert.Same(first, again);
		Assert.True(again.isAlive);
		Assert.Equal(again.maxLife, again.lifeFloat);
	}
}
