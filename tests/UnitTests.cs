// Each enemy kind in a running round: a level started from the menu with its own waves stopped, the
// unit spawned by the Spawner straight onto the field. Then the rules they rest on: the death
// protocol, rider refill and aura damage.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a fresh instance for each test and calls Dispose after it, so every test starts
/// with an empty log and leaves Host.Log as it found it.
/// </summary>
public class UnitTests : IDisposable
{
	/// <summary>
	/// Every line sent to Host.Log after Round redirects it. Lines written during TestGame.Start
	/// come before the redirect and are not kept.
	/// </summary>
	readonly List<string> log = new List<string>();
	/// <summary>
	/// Holds the Host.Log delegate from construction time so Dispose can restore it.
	/// </summary>
	readonly Action<string> print = Host.Log;
	DragonContoller dragon;

	public void Dispose()
	{
		Host.Log = print;
	}

	/// <summary>
	/// The order matters: the game starts, then logging is captured, then the static summoning
	/// slots are cleared so no earlier test leaves them filled, then the level is chosen and
	/// played. Stopping the Spawner's coroutines last ends the level's own waves, so only units a
	/// test spawns are on the field.
	/// </summary>
	void Round(int level = 12)
	{
		TestGame.Start();
		Host.Log = log.Add;
		Necromancer.slots.Clear();
		Lich.slots.Clear();
		mGUI.Instance.Level = level;
		TestGame.PlayNextLevel();
		Spawner.Instance.StopAllCoroutines();
		dragon = DragonContoller.Instance;
	}

	/// <summary>
	/// Keeps the y the Spawner chose and moves only x. If the prefab's unit is not a T, the cast
	/// throws.
	/// </summary>
	static T Spawn<T>(string name, float x) where T : Guy
	{
		Guy guy = Spawner.Instance.Spawn(name);
		guy.transform.position = new Vector3(x, guy.transform.position.y, 0);
		return (T)guy;
	}

	/// <summary>A round with the three HolyTrinity bosses on the field.</summary>
	HolyTrinity[] Trinity()
	{
		Round();
		Spawner.Instance.Spawn("HolyTrinity");
		// One second lets the three bosses come onto the field, so the Spawner's holyTrinity array
		// holds them at indices 0 to 2.
		Host.Run(1);
		return Spawner.Instance.holyTrinity;
	}

	int Logged(string line)
	{
		// Counts exact matches only, so "Bomber died" does not match "Bomber died twice".
		return log.Count(l => l == line);
	}

	static int Missiles(Guy thrower)
	{
		// Missiles that are fading are left out, so only missiles still in flight count.
		return UnityEngine.Object.FindObjectsOfType<Missle>().Count(m => m.guyId == thrower.id && !m.fading);
	}

	static void RunUntil(Func<bool> done)
	{
		// The 1200-step cap stops a condition that never comes true from hanging the test. The
		// loop just ends and the asserts that follow fail.
		for (int i = 0; i < 1200 && !done(); i++)
		{
			Host.Step();
		}
	}

	[Fact]
	public void BomberAimsThreeShotsAtHeadsWithKnockBack()
	{
		Round();
		var bomber = Spawn<Bomber>("Bomber", 5.2f);
		// Waits for the bomber to start its attack before recording life and position, so the
		// first hit measured belongs to this volley.
		RunUntil(() => bomber.waitWithAttack);
		float life = dragon.life;
		float x = bomber.transform.position.x;
		RunUntil(() => dragon.life < life);
		Host.Run(0.2f);
		// The shot's knock-back pushes the bomber more than 0.3 to the right within 0.2 s of the
		// hit.
		Assert.True(bomber.transform.position.x > x + 0.3f);
		// The barrel takes 2 s to return before the next shot.
		Host.Run(1.5f);
		// 1.7 s after the first hit, the first volley has cost 3 life.
		Assert.Equal(life - 3, dragon.life);
		RunUntil(() => !bomber.waitWithAttack);
		Host.Run(0.6f);
		// Once the barrel is back and 0.6 s has passed, the total loss is 9.
		Assert.Equal(life - 9, dragon.life);
		Assert.Equal(1, Logged("Bomber attacks"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ShipFiresItsCannonCarriesArchersAndCrashesOnThe17thIceHit()
	{
		Round(8);
		var ship = Spawn<Ship>("Ship", 4.2f);
		Host.Run(6);
		// After 6 s on level 8 the ship carries four riders.
		Assert.Equal(4, ship.riders.Count);
		// One cannon ball and three of the archers' stones.
		Assert.Equal(dragon.maxLife - 8, dragon.life);
		// The cannon eases back from its recoil for 4 s.
		Assert.True(ship.Canon.transform.localPosition.x > -0.99f);
		// Sixteen ice hits, one short of the seventeenth that crashes it.
		for (int i = 0; i < 16; i++)
		{
			ship.Slow(true);
		}
		// At this level the ice creeps up by itself; only a hit may fill it.
		Host.Run(4.5f);
		Assert.True(ship.isAlive);
		TestGame.Fire("HolderBack", 4, 2.5f, 4);
		Assert.Equal(1, Logged("Ship died"));
		Assert.Empty(ship.riders);
		// The four archers are released onto the field and can move.
		Assert.Equal(4, Spawner.Instance.allGuys.Count(g => g.name == "Archer" && !g.dontMove));
	}

	[Fact]
	public void TowerRollsOpensReleasesItsRidersAndBreaksOnceEmpty()
	{
		Round();
		var tower = Spawn<Tower>("Tower", 5.5f);
		Host.Run(4);
		// After 4 s only the "Middle" slot is still held; the two soldiers have already left the
		// tower.
		Assert.Equal(new[] { "Middle" }, tower.riders.Keys);
		var soldiers = Spawner.Instance.allGuys.Where(g => g != tower).ToList();
		Assert.Equal(2, soldiers.Count);
		Assert.All(soldiers, s => Assert.True(s.transform.position.x < 4.5f));
		soldiers.ForEach(s => s.Explode(0, 99, true));
		Host.Run(2);
		Assert.Equal(1, Logged("Tower died"));
		// The kill panel counts the two soldiers.
		Assert.Equal(2, MultikillPanel.Instance.killCount);
	}

	[Fact]
	public void TrebuchetBurnsDownFromItsFireSpots()
	{
		Round();
		var trebuchet = Spawn<Trebuchet>("Trebuchet", 6.2f);
		Host.Run(1);
		TestGame.Fire("HolderTop", 6, -3.1f);
		// The first fireball sets a fire spot, which carries a Fade component.
		Assert.NotEmpty(trebuchet.GetComponentsInChildren<Fade>());
		TestGame.Fire("HolderTop", 6, -3.1f);
		TestGame.Fire("HolderTop", 6, -3.1f);
		Host.Run(5);
		Assert.Equal(1, Logged("Trebuchet died"));
	}

	[Fact]
	public void WaspDivesAtAHeadWithItsLancerAndABoltShocksItApart()
	{
		Round();
		var wasp = Spawn<Wasp>("Wasp", 3.2f);
		Host.Run(6);
		// The wasp's rider is taken after the 6 s dive, when the lancer has struck once for 3
		// life.
		Guy lancer = wasp.GetWaspRider();
		Assert.Equal("Lancer", lancer.name);
		Assert.Equal(dragon.maxLife - 3, dragon.life);
		Assert.Equal(1, Logged("Lancer attacks"));
		wasp.Electify(99, false);
		Host.Run(0.6f);
		// Within 0.6 s of the shock the wasp loses its "WaspLegs" child. The death is logged 0.5 s
		// after that.
		Assert.Null(wasp.transform.Find("WaspLegs"));
		Host.Run(0.5f);
		Assert.Equal(1, Logged("Wasp died"));
		// The lancer survives the wasp's death and moves on its own.
		Assert.True(lancer.isAlive && !lancer.dontMove);
	}

	[Fact]
	public void SpiderRiderStrikesOnItsJumpsAndTheSpiderDodgesSpells()
	{
		Round();
		var spider = Spawn<Spider>("Spider", 4.3f);
		Host.Run(4.5f);
		Assert.NotNull(spider.GetWaspRider());
		Assert.Equal(dragon.maxLife - 2, dragon.life);
		TestGame.Fire("HolderTop", 1, -3.3f, 1);
		// The fireball at x 1 makes the spider pick 5.5 as its target x, and it stays right of 4.5
		// instead of moving in.
		Assert.Equal(5.5f, spider.xTargetPosition, 3);
		Assert.True(spider.transform.position.x > 4.5f);
	}

	[Fact]
	public void GolemChangesResistancesEvery10sThrowsAndDiesInStages()
	{
		Round();
		var golem = Spawn<Golem>("Golem", 2.2f);
		// Joins the four resistance flags into one string, so a single compare catches a change in
		// any of them.
		Func<string> resists = () => "" + golem.fireballResistant + golem.iceResistant + golem.deathRayResistant + golem.thunderResistant;
		Host.Run(1.5f);
		string first = resists();
		// The reads at 1.5 s and 12 s fall on either side of one 10 s change.
		Host.Run(10.5f);
		Assert.NotEqual(first, resists());
		Assert.True(dragon.life < dragon.maxLife);
		golem.Explode(0, 99, true);
		Host.Run(0.3f);
		// Still active 0.3 s after the lethal blast because it dies in stages. The death is logged
		// within a further second.
		Assert.True(golem.gameObject.activeSelf);
		Host.Run(1);
		Assert.Equal(1, Logged("Golem died"));
	}

	[Fact]
	public void MageStunsAHeadWithThunderAndLeavesAnElemental()
	{
		Round();
		var mage = Spawn<Mage>("Mage", 5.7f);
		Host.Run(1);
		// Shortening the timer makes the mage start its thunder without waiting out its own delay.
		mage.timer = 0.1f;
		Host.Run(1.5f);
		Assert.Equal(dragon.maxLife - 3, dragon.life);
		// Exactly one head is blocked by the stun.
		Assert.Single(dragon.blocked, true);
		mage.Explode(0, 99, true);
		Assert.False(mage.isAlive);
		Host.Step();
		// One step after the mage's death the stun is lifted from every head, and an Elemental is
		// left behind.
		Assert.DoesNotContain(true, dragon.blocked);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(Elemental)));
	}

	[Fact]
	public void AMageShockedToDeathBetweenItsBoltsEndsItsStrike()
	{
		Round();
		var mage = Spawn<Mage>("Mage", 5.7f);
		Host.Run(1);
		mage.timer = 0.1f;
		// At 0.65 s into the strike no bolt has landed yet, so the dragon is still at full life.
		Host.Run(0.65f);
		Assert.Equal(dragon.maxLife, dragon.life);
		// With life set to 1, a shock of 1 kills the mage between bolts. The dragon stays at full
		// life for the next second.
		mage.lifeFloat = 1;
		mage.Electify(1, true);
		Host.Run(1);
		Assert.Equal(1, Logged("Mage died"));
		Assert.Equal(dragon.maxLife, dragon.life);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void NecromancerAndLichSummonTheDeadAndTheLichsDeathClearsTheField()
	{
		Round();
		var necromancer = Spawn<Necromancer>("Necromancer", 6.2f);
		var lich = Spawn<Lich>("Lich", 8);
		Host.Run(8);
		// After 8 s the two casters have raised at least two skeletons or ghosts between them.
		Assert.True(Spawner.Instance.allGuys.Count(g => g.name.StartsWith("Skeleton") || g.name.StartsWith("Ghost")) >= 2);
		lich.Explode(0, 99, true);
		Host.Run(3);
		// The lich's death removes every unit, including the necromancer, whose death is logged
		// once.
		Assert.Empty(Spawner.Instance.allGuys);
		Assert.Equal(1, Logged("Necromancer died"));
	}

	[Fact]
	public void ElementalsComeThroughThePortalToHoverAndTheGhostDriftsAmongItsFlyPoints()
	{
		Round();
		Spawner.Instance.Spawn("ElementalPortal");
		var ghost = Spawn<GhostElemental>("GhostElemental", 6);
		Host.Run(8);
		var elementals = UnityEngine.Object.FindObjectsOfType<Elemental>();
		Assert.Equal(4, elementals.Length);
		// Each elemental has stopped flying as a missile and can attack, which is what hovering
		// means here.
		Assert.All(elementals, e => Assert.False(e.GetComponent<Missle>().enabled || e.dontAttack));
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(ElementalPortal)));
		Assert.InRange(ghost.transform.position.x, 0, 8);
		// The ghost drifts at a speed of 1.5 while staying between x 0 and 8.
		Assert.Equal(1.5f, ghost.GetComponent<Rigidbody2D>().velocity.magnitude, 2);
	}

	[Fact]
	public void BossFliesUnderItsAuraRaysAHeadAndFallsEachTimeTheAuraBreaks()
	{
		Round();
		var boss = Spawn<Boss>("Boss", 5.3f);
		Host.Run(4);
		Assert.True(boss.flying && boss.aura.gameObject.activeSelf);
		// Forcing the special attack makes the boss fire its ray. The two waits cover the ray from
		// start to end.
		boss.specialAttack = true;
		RunUntil(() => boss.ray);
		RunUntil(() => !boss.ray);
		Assert.True(dragon.life < dragon.maxLife - 20);
		for (int fall = 1; fall <= 2; fall++)
		{
			// Waits until the aura is back up with lives before breaking it again.
			RunUntil(() => boss.aura.GetComponent<Collider2D>().enabled && boss.aura.lifes > 0);
			while (boss.aura.lifes > 0)
			{
				boss.aura.Damage(1);
			}
			Host.Run(1.2f);
			// Each fall costs 5 life: 25 after the first and 20 after the second.
			Assert.Equal(30 - 5 * fall, boss.lifeFloat);
			Assert.False(boss.flying);
		}
	}

	[Fact]
	public void HolyTrinityVolleysGrowAsPartnersDieAndTheClericsDeathStripsTheAuras()
	{
		var trinity = Trinity();
		// Picks the aura that follows the middle boss.
		ClericAura aura = UnityEngine.Object.FindObjectsOfType<ClericAura>().Single(a => a.follow == trinity[1].gameObject);
		// Measures how many new missiles one melee attack of the middle boss adds.
		Func<int> volley = () => { int before = Missiles(trinity[1]); trinity[1].MeleeAttack(); return Missiles(trinity[1]) - before; };
		Assert.Equal(1, volley());
		trinity[0].Explode(0, 99, true);
		Host.Step();
		// With one partner dead, the volley grows from 1 missile to 2.
		Assert.Equal(2, volley());
		trinity[2].Explode(0, 99, true);
		Host.Run(2);
		// After the third boss dies, the middle boss's aura is blocked and hidden.
		Assert.True(trinity[1].blockAura);
		Assert.False(aura.gameObject.activeSelf);
	}

	[Fact]
	public void TheClericsVolleyOfThreeAllReachTheHeadsWithItsDamage()
	{
		var trinity = Trinity();
		trinity[0].Explode(0, 99, true);
		trinity[1].Explode(0, 99, true);
		// Holds the last boss's attacks so the field can clear before the measured volley.
		trinity[2].waitWithAttack = true;
		Host.Run(3);
		RunUntil(() => Missiles(trinity[2]) == 0);
		trinity[2].Damage = 4;
		float life = dragon.life;
		trinity[2].FinishAttack();
		Assert.Equal(3, Missiles(trinity[2]));
		Host.Run(2);
		// Three missiles at 4 damage each cost 12 life.
		Assert.Equal(life - 12, dragon.life);
	}

	[Fact]
	public void MadBomberFiresVolleysAndATapCrushesAMissile()
	{
		Round();
		var bomber = Spawn<MadBomber>("MadBomber", 9);
		// The first missile triggers the crush tutorial.
		RunUntil(() => mGUI.Instance.showTutorial);
		Assert.Equal("MissleCrusher", mGUI.Instance.SpecialTutorial);
		Missle stone = null;
		// Assigns the first live missile of this bomber inside the condition, so the loop ends
		// holding it.
		RunUntil(() => (stone = UnityEngine.Object.FindObjectsOfType<Missle>().FirstOrDefault(m => m.guyId == bomber.id && !m.fading)) != null);
		Host.Tap(stone.transform.position);
		Assert.Equal(1, log.Count(l => l.EndsWith(" crushed")));
		Assert.False(mGUI.Instance.showTutorial);
		// One tap crushes it, hides the tutorial and clears the bomber's first-crush flag.
		Assert.False(bomber.firstCrush);
		Host.Run(2);
		Assert.Equal(5, Logged("MadBomber attacks"));
		Host.Run(2.5f);
		// No further volleys are logged in the next 2.5 s, while the bomber keeps advancing left
		// of 8.
		Assert.Equal(5, Logged("MadBomber attacks"));
		Assert.True(dragon.life < dragon.maxLife);
		Assert.True(bomber.transform.position.x < 8);
	}

	[Fact]
	public void AUnitThatRunsItsOwnDeathLivesOnAtZeroLifeUntilItEndsAndEveryUnitDiesOnce()
	{
		Round();
		var bomber = Spawn<Bomber>("Bomber", 6);
		var mage = Spawn<Mage>("Mage", 7);
		Host.Run(0.5f);
		bomber.Explode(0, 99, true);
		// The bomber runs its own death: it stays alive at zero life. The mage dies at once.
		Assert.True(bomber.isAlive && bomber.lifeFloat <= 0);
		mage.Explode(0, 99, true);
		Assert.False(mage.isAlive);
		Host.Run(0.5f);
		// Die is called a second time on both units. Each must still log its death once, and the
		// kill panel counts two.
		bomber.Die();
		mage.Die();
		Assert.False(bomber.gameObject.activeSelf);
		Assert.Equal(1, Logged("Bomber died"));
		Assert.Equal(1, Logged("Mage died"));
		Assert.Equal(2, MultikillPanel.Instance.killCount);
	}

	[Fact]
	public void AShipRefillsARidersSlotTenSecondsAfterTheRiderFalls()
	{
		Round();
		var ship = Spawn<Ship>("Ship", 4.2f);
		Host.Run(1);
		// Kills the first rider in the front slot.
		ship.riders["FrontJoint"][0].Explode(0, 99, true);
		Host.Run(9.5f);
		// After 9.5 s the slot is still empty; by 10.5 s it has been refilled.
		Assert.Equal(3, ship.riders.Count);
		Host.Run(1);
		Assert.Equal(4, ship.riders.Count);
	}

	[Fact]
	public void AnAuraLosesALifePerHitOrTheDamageAndRegrowsUnlessBlocked()
	{
		var trinity = Trinity();
		var auras = trinity.Select(t => UnityEngine.Object.FindObjectsOfType<ClericAura>().Single(a => a.follow == t.gameObject)).ToArray();
		float lifes = auras[0].lifes;
		// By default a hit takes one life whatever its damage. With useDamage set, it takes the
		// damage itself: 0.25 here.
		auras[0].Damage(0.25f);
		Assert.Equal(lifes - 1, auras[0].lifes);
		auras[0].useDamage = true;
		auras[0].Damage(0.25f);
		Assert.Equal(lifes - 1.25f, auras[0].lifes);
		// Blocks regrowth on the second aura only.
		trinity[1].blockAura = true;
		foreach (var aura in auras.Take(2))
		{
			// A hit of 99 is followed by single hits until the aura has no lives left, so both
			// auras end at zero with their colliders off.
			aura.Damage(99);
			while (aura.lifes > 0)
			{
				aura.Damage(1);
			}
			Assert.False(aura.GetComponent<Collider2D>().enabled);
		}
		Host.Run(7);
		// After 7 s the unblocked aura is full again and its collider is back on, while the
		// blocked one stays at zero.
		Assert.Equal(auras[0].maxLifes, auras[0].lifes);
		Assert.True(auras[0].GetComponent<Collider2D>().enabled);
		Assert.Equal(0, auras[1].lifes);
	}

	[Fact]
	public void ABrokenAuraDoesNotRegrowOnceItsOwnerIsDead()
	{
		Guy archer = Trinity()[0];
		ClericAura aura = UnityEngine.Object.FindObjectsOfType<ClericAura>().Single(a => a.follow == archer.gameObject);
		while (aura.lifes > 0)
		{
			aura.Damage(1);
		}
		archer.Explode(0, 99, true);
		Host.Run(6);
		// After 6 s the archer is still active, and its broken aura has not come back.
		Assert.True(archer.gameObject.activeSelf);
		Assert.False(aura.GetComponent<Collider2D>().enabled);
	}
}
