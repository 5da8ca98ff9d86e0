// Tutorials: the guided chains of a new player's first session, a rune tutorial, the mine tutorial,
// and the rule that only the highlighted button works during a step.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own game through TestGame.Start, so no state is shared between facts here.
/// </summary>
public class TutorialTests
{
	/// <summary>Waits for the step, checks its screen text shows, then taps its highlighted button.</summary>
	static void Step(string tutorial, string button)
	{
		// This waits at most 180 frames for the step. If it never comes, the next Assert fails
		// instead of the test hanging.
		for (int i = 0; i < 180 && mGUI.Instance.SpecialTutorial != tutorial; i++)
		{
			Host.Step();
		}
		Assert.Equal(tutorial, mGUI.Instance.SpecialTutorial);
		Assert.Equal(button, mGUI.Instance.TutorialButton);
		// One more frame passes before the step's screen text is looked for among the shown texts.
		Host.Step();
		Assert.Contains(GameObject.Find("TutorialScreen" + tutorial).GetComponentInChildren<TextMesh>().text, Host.ScreenTexts());
		// An empty button means the step has nothing to tap, so the caller ends it, as Info is
		// ended by tapping the background.
		if (button != "")
		{
			TestGame.Tap(button);
		}
	}

	/// <summary>Past the guided chains, on level 1, with only the named in-round tutorial left.</summary>
	static void StartRound(bool mana, bool mine)
	{
		TestGame.Start(tutorials: true);
		// The value "none" puts the game past the guided chains, so only the in-round tutorials
		// below can start.
		mGUI.Instance.tutorialInProgress = "none";
		mGUI.Instance.Level = 1;
		// A true flag marks that tutorial as done, so each wanted tutorial gets the negation of
		// its argument.
		DragonContoller.Instance.manaPotionTutorial = !mana;
		DragonContoller.Instance.lifePotionTutorial = true;
		DragonContoller.Instance.timeStopTutorial = true;
		DragonContoller.Instance.mineTutorial = !mine;
		TestGame.PlayNextLevel();
	}

	[Fact]
	public void FirstSessionGoesThroughPlayInfoThenMissionAndUpgradeChains()
	{
		TestGame.Start(tutorials: true);
		Step("Play1", "Play");
		Step("Play2", "PlayButton");
		Step("Info", "");
		// The Info step runs the game at a tenth of normal speed until the background tap.
		Assert.Equal(0.1f, Time.timeScale);
		TestGame.Tap("BackgroundSprite");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("", mGUI.Instance.SpecialTutorial);

		// Winning a round is what opens the mission chain.
		mGUI.Instance.EndOfRound(true);
		Step("Mission1", "EndButtonStop");
		Step("Mission2", "Missions");
		Step("Mission3", "Achi0");
		Step("Mission4", "ClaimSouls");
		TestGame.Tap("BackButton");
		Step("Upgrades2", "Upgrades");
		Step("Upgrades3", "UpgSel");
		Step("Upgrades4", "BuyButton");
		Step("UpgradesSecond3", "Tab4");
		Step("UpgradesSecond4", "UpgSel2");
		Step("UpgradesSecond5", "BuyButton");
		// Buying takes effect within a second: upgrade [0,1] and upgrade [4,3] each reach level 1.
		Host.Run(1);
		Assert.Equal(1, UpgradesPage.Instance.upgrades[0, 1].CurrentLevel);
		Assert.Equal(1, UpgradesPage.Instance.upgrades[4, 3].CurrentLevel);
		Assert.Equal("", mGUI.Instance.SpecialTutorial);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void OnlyTheHighlightedButtonWorksDuringAStep()
	{
		TestGame.Start(tutorials: true);
		Assert.Equal("Play1", mGUI.Instance.SpecialTutorial);
		// Neither of these is highlighted, so both taps are ignored and the step stays on Play1.
		TestGame.Tap("Upgrades");
		TestGame.Tap("Missions");
		Host.Run(0.5f);
		Assert.False(UpgradesPage.Instance.IsShown());
		Assert.False(AchievementsPage.Instance.IsShown());
		Assert.Equal("Play1", mGUI.Instance.SpecialTutorial);
		// The sound button still works during a step.
		TestGame.Tap("SoundButton");
		Assert.Contains("Sound: off", Host.ScreenTexts());
		Step("Play1", "Play");
		Step("Play2", "PlayButton");
	}

	[Fact]
	public void RuneTutorialPausesTheRoundUntilTheRuneIsUsedThenNeverReturns()
	{
		StartRound(mana: true, mine: false);
		var dragon = DragonContoller.Instance;
		// While the rune is on cooldown, zero mana does not start the tutorial.
		ItemsPanel.Instance.cooldownValues[1] = 5;
		dragon.mana = 0;
		Host.Run(0.5f);
		Assert.Equal("", mGUI.Instance.SpecialTutorial);

		ItemsPanel.Instance.cooldownValues[1] = 0;
		dragon.mana = 0;
		// Mana is read one frame after zeroing, and the pause must hold it at that value.
		Host.Step();
		float held = dragon.mana;
		Host.Run(2);
		Assert.Equal("ManaPotion", mGUI.Instance.SpecialTutorial);
		Assert.True(Logic.paused);
		Assert.Equal(held, dragon.mana);
		// Using the rune refills mana to its maximum and leaves one potion. It also unpauses the
		// round and marks the tutorial done.
		Step("ManaPotion", "ManaPotionButton");
		Assert.Equal(dragon.maxMana, dragon.mana);
		Assert.Equal(1, mGUI.Instance.ManaPotionsCount);
		Assert.False(Logic.paused);
		Assert.True(dragon.manaPotionTutorial);

		// The same trigger again does nothing, because manaPotionTutorial is now true.
		ItemsPanel.Instance.cooldownValues[1] = 0;
		dragon.mana = 0;
		Host.Run(1);
		Assert.Equal("", mGUI.Instance.SpecialTutorial);
		Assert.False(Logic.paused);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MineTutorialSlowsTheRoundUntilAMineIsLaid()
	{
		StartRound(mana: false, mine: true);
		Host.Run(3);
		Guy guy = Spawner.Instance.allGuys[0];
		// Moving the first unit to x -3.5 starts the Mines step on the next frame.
		guy.transform.position = new Vector3(-3.5f, guy.transform.position.y, guy.transform.position.z);
		Host.Step();
		Assert.Equal("Mines", mGUI.Instance.SpecialTutorial);
		Assert.Equal(0.1f, Time.timeScale);
		// The pause button is ignored while the step runs.
		TestGame.Tap("PauseButton");
		Assert.False(PauseScreen.Instance.IsShown());

		// Laying a mine with the top holder ends the step and restores full speed.
		TestGame.Fire("HolderTop", -4, -4.5f, 0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(DragonContoller.Instance.mineTutorial);
		Assert.Equal("", mGUI.Instance.SpecialTutorial);
		Assert.Empty(Host.Exceptions);
	}
}
