// The challenges from the level selection (each with its set-up, ended by the dragon's death or the
// stop button, scored and recorded), a hard level won, and the rules they rest on.
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the game end to end through the test host: each test starts from a save, taps controls by
/// name, runs simulated seconds, then checks game state and the texts on screen. The helpers share
/// the static Spawner and dragon instances, so PlayChallenge comes first, Die ends a run with the
/// end screen up, and ShowRecords, which taps the end screen's stop button, is called only after a
/// run has ended.
/// </summary>
public class ChallengeTests
{
	static Spawner Spawner => Spawner.Instance;
	static DragonContoller Dragon => DragonContoller.Instance;

	/// <summary>A save past level 3 (challenges cost energy and get their set-up), then the
	/// challenge's button on the level selection.</summary>
	static string PlayChallenge(int challenge, string prefs = null)
	{
		// Start returns the prefs it used, and PlayChallenge hands them back so that a test can
		// later restart from the same save.
		prefs = TestGame.Start(prefs);
		mGUI.Instance.Level = 3;
		TestGame.Tap("Play");
		TestGame.Tap("Challenge" + challenge);
		Assert.True(mGUI.Instance.isChallenge);
		Assert.Equal(challenge, Spawner.currentChallenge);
		return prefs;
	}

	/// <summary>The dragon dies; the end screen comes a second later and counts the reward up in one.</summary>
	static void Die()
	{
		Dragon.Damage(10000, 0);
		Host.Run(2.2f);
		Assert.True(mGUI.Instance.GameEnded);
		Assert.True(EndScreenPanel.Instance.Shown);
	}

	static void KillAll()
	{
		foreach (Guy guy in Spawner.allGuys.ToArray())
		{
			// Only zeroes lifeFloat; each caller then runs simulated time so that the game itself
			// handles the units left at zero life.
			guy.lifeFloat = 0;
		}
	}

	/// <summary>Back to the level selection, where each challenge shows its record.</summary>
	static void ShowRecords()
	{
		TestGame.Tap("EndButtonStop");
		Host.Run(2);
		TestGame.Tap("Play");
	}

	[Fact]
	public void SurvivalIsScoredByTimeSurvivedAndPaysSoulsAsItGoes()
	{
		PlayChallenge(0);
		Dragon.life = Dragon.maxLife / 2;
		TestGame.Tap("LifePotionButton");
		Assert.True(Dragon.life > Dragon.maxLife / 2, "life runes work in survival");
		TestGame.Tap("CrossSocialReward");
		// CrossSocialReward is tapped first; after 11.5 seconds survival has paid 10 souls, seen
		// both as previousReward and in the balance.
		Host.Run(11.5f);
		Assert.NotEmpty(Spawner.allGuys);
		Assert.Equal(10, Spawner.previousReward);
		Assert.Equal(10, mGUI.Instance.Souls);
		Die();
		float time = Spawner.survivalTime;
		// 11.5 seconds ran before the death and 2.2 after, so a time of 12 to 13, rather than
		// about 13.7, shows the clock stops soon after death.
		Assert.InRange(time, 12, 13);
		string score = mGUI.Instance.GetFullTime(time, false);
		Assert.Contains(score, Host.ScreenTexts());
		Assert.Equal(10, mGUI.Instance.Souls);
		ShowRecords();
		Assert.Contains("Survival\nBest " + score, Host.ScreenTexts());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ZombiesRefusesLifeRunesAndScoresByTime()
	{
		PlayChallenge(1);
		Assert.True(Dragon.zombies);
		Dragon.life = Dragon.maxLife / 2;
		TestGame.Tap("LifePotionButton");
		// The rune is refused: life stays at half and two potions are left.
		Assert.Equal(Dragon.maxLife / 2, Dragon.life);
		Assert.Equal(2, mGUI.Instance.LifePotionsCount);
		Host.Run(3);
		Die();
		Assert.Contains(mGUI.Instance.GetFullTime(Spawner.survivalTime, false), Host.ScreenTexts());
		Assert.Equal(mGUI.Instance.GetFullTime(Spawner.survivalTime, false), mGUI.Instance.GetRecordString(1));
		ShowRecords();
		Assert.False(Dragon.zombies);
	}

	[Fact]
	public void RushShowsTheSecondBackgroundThatShakesAlongAndScoresWholeSeconds()
	{
		PlayChallenge(2);
		Assert.True(Dragon.rush);
		GameObject second = GameObject.Find("Background/BackgroundSprite2");
		Assert.NotNull(second);
		Host.Run(4);
		Assert.True(Spawner.allGuys.Count >= 3);
		Transform shake = second.transform.Find("Shake");
		Vector3 rest = shake.localPosition;
		GameObject.Find("Background/BackgroundSprite").GetComponentInChildren<Shaker>().Shake(1);
		Host.Run(0.2f);
		Assert.NotEqual(rest, shake.localPosition);
		Die();
		// Rush scores whole seconds by truncation, so 6.9 seconds shows as 6.
		string score = ((int)Spawner.survivalTime).ToString();
		Assert.Equal(score, mGUI.Instance.GetScoreString());
		Assert.Contains(score, Host.ScreenTexts());
		ShowRecords();
		Assert.Contains("Rush\nBest " + score, Host.ScreenTexts());
		Assert.Null(GameObject.Find("Background/BackgroundSprite2"));
		Assert.False(Dragon.rush);
	}

	[Fact]
	public void MadFlappyFliesTheDragonByTapsAndTheStopButtonScoresIt()
	{
		PlayChallenge(3);
		Assert.True(Dragon.madFlappy);
		Assert.False(ItemsPanel.Instance.IsShown());
		GameObject flyer = Spawner.flappyMosquito;
		Assert.NotNull(flyer.GetComponent<FlappyMosquito>());
		Assert.Contains("Tap to fly", Host.ScreenTexts());
		Host.Run(1);
		float low = flyer.transform.position.y;
		Assert.True(low < -1, "the flyer falls between flaps");
		Host.Tap(new Vector2(0, 0));
		Host.Run(0.2f);
		Assert.True(flyer.transform.position.y > low + 0.5f, "a tap lifts the flyer");
		Assert.True(Mathf.Abs(flyer.transform.position.y - Dragon.transform.position.y) < 0.2f, "the dragon keeps the flyer's height");
		Host.Run(1.2f);
		Assert.DoesNotContain("Tap to fly", Host.ScreenTexts());

		// This challenge ends through the pause menu's stop button rather than a death.
		TestGame.Tap("PauseButton");
		TestGame.Tap("PauseButtonStop");
		Host.Run(1.5f);
		Assert.True(mGUI.Instance.GameEnded);
		Assert.Contains(((int)Spawner.survivalTime).ToString(), Host.ScreenTexts());
		Assert.Equal(((int)Spawner.survivalTime).ToString(), mGUI.Instance.GetRecordString(3));
		ShowRecords();
		Assert.False(Dragon.madFlappy);
		// A destroyed GameObject converts to false, so this checks that the flyer was destroyed;
		// the spawner's reference is cleared as well.
		Assert.False(flyer);
		Assert.Null(Spawner.flappyMosquito);
		Assert.Equal(0f, Dragon.transform.position.y);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BossRotationPaysPerBossCountsCyclesAndStoresTheReward()
	{
		PlayChallenge(4);
		// At most 60 rounds of 0.5 seconds, killing every unit each round, until the first boss
		// rotation is counted.
		for (int i = 0; i < 60 && Spawner.rotation == 0; i++)
		{
			KillAll();
			Host.Tap("CrossSocialReward");
			Host.Run(0.5f);
		}
		Assert.Equal(1, Spawner.rotation);
		// Four bosses at 100 souls each give 400, both as previousReward and in the balance.
		Assert.Equal(100 * 4, Spawner.previousReward);
		Assert.Equal(100 * 4, mGUI.Instance.Souls);
		Host.Run(2.5f);
		// Reads the private combo field of the first unit, which must be a Boss; after one
		// rotation it holds 4 - 1 = 3.
		object combo = typeof(Boss).GetField("combo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Spawner.allGuys[0]);
		Assert.Equal(4 - 1, combo);
		Die();
		Assert.Contains("400", Host.ScreenTexts());
		Assert.Equal("400", mGUI.Instance.GetRecordString(4));
		Assert.Equal(400, mGUI.Instance.Souls);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AHardLevelWonPaysDoubleAndRaisesTheHardLevel()
	{
		TestGame.Start();
		mGUI.Instance.Level = 12;
		TestGame.Tap("Play");
		Assert.True(Scene.PlayHardObject.activeInHierarchy);
		mGUI.Instance.HardcoreLevel = 0;
		TestGame.Tap("PlayHardButton");
		Assert.True(mGUI.Instance.hardcore);
		Assert.Contains("Level 1 - Hard", Host.ScreenTexts());
		Assert.Equal(1, Spawner.rotation);
		// At most 30 rounds of 0.5 seconds, killing all units, until the game ends.
		for (int i = 0; i < 30 && !mGUI.Instance.GameEnded; i++)
		{
			KillAll();
			Host.Run(0.5f);
		}
		Host.Run(1.5f);
		Assert.Contains("Victory", Host.ScreenTexts());
		// Winning raises the hard level to 1 and leaves the normal level at 12; the 50 souls are
		// twice 25.
		Assert.Equal(1, mGUI.Instance.HardcoreLevel);
		Assert.Equal(12, mGUI.Instance.Level);
		Assert.Equal(2 * 25, mGUI.Instance.Souls);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheRecordIsKeptUnlessBeatenAndIsSaved()
	{
		string prefs = PlayChallenge(0);
		Host.Run(3);
		Die();
		string record = mGUI.Instance.GetRecordString(0);
		TestGame.Tap("EndButtonRestart");
		Host.Run(2);
		Assert.True(Logic.gameStarted);
		Assert.Equal(0, Spawner.currentChallenge);
		Assert.True(Spawner.survivalTime < 1);
		Die();
		// The second run, ended at once, is shorter and leaves the record unchanged.
		Assert.Equal(record, mGUI.Instance.GetRecordString(0));
		TestGame.Start(prefs);
		Assert.Equal(record, mGUI.Instance.GetRecordString(0));
	}

	[Fact]
	public void TheBonusHeartHealsWhenTheFlyerTouchesItAndHidesButAUnitPassesIt()
	{
		PlayChallenge(3);
		GameObject flyer = Spawner.flappyMosquito;
		BonusHolder holder = Object.FindObjectOfType<BonusHolder>();
		Assert.False(holder.Bonus.activeSelf);
		Dragon.life = 10;
		holder.Show();
		Host.Step();
		Assert.True(holder.Bonus.activeSelf);
		// A soldier on the heart neither heals the dragon nor hides the heart.
		Spawner.Spawn("Soldier").transform.position = holder.Bonus.transform.position;
		Host.Step();
		Assert.Equal(10, Dragon.life);
		Assert.True(holder.Bonus.activeSelf);
		flyer.transform.position = holder.Bonus.transform.position;
		Host.Step();
		// The flyer on the heart heals 20 % of maxLife: with a maxLife of 100, life goes from 10
		// to 30. The 3 is the decimal precision of the comparison.
		Assert.Equal(10 + Dragon.maxLife * 0.2f, Dragon.life, 3);
		Assert.False(holder.Bonus.activeSelf);
		Assert.Empty(Host.Exceptions);
	}
}
