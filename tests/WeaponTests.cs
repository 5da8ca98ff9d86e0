// The dragon's weapons and mines on real units in a running round: fireball, ice shard, thunder and
// the three mines, then the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// No cleanup runs here. Each test starts its own round through StartRound.
/// </summary>
public class WeaponTests
{
	/// <summary>A running level-2 round whose upgrades are at the given levels ([tab, index, level]...).</summary>
	static void StartRound(params int[] upgrades)
	{
		// Upgrades are set before PlayNextLevel so the round starts with them. Level 1 is chosen
		// so the next level is 2.
		TestGame.Start();
		mGUI.Instance.Level = 1;
		// Reads the arguments in triples. A length that is not a multiple of three reads past the
		// end and throws; StartRound(2, 3, 1) sets upgrades[2, 3] to level 1.
		for (int i = 0; i < upgrades.Length; i += 3)
		{
			UpgradesPage.Instance.upgrades[upgrades[i], upgrades[i + 1]].CurrentLevel = upgrades[i + 2];
		}
		TestGame.PlayNextLevel();
		Assert.True(Logic.gameStarted);
	}

	/// <summary>A unit of the named prefab at a point, as the Spawner places one.</summary>
	static Guy Place(string name, float x, float y)
	{
		// Takes the unit from the pool rather than the Spawner. The name is set so log lines and
		// name checks match the prefab.
		GameObject go = PoolManager.Instance.Get(Scene.Prefabs[name]);
		go.name = name;
		go.transform.position = new Vector3(x, y, 0);
		return go.GetComponent<Guy>();
	}

	static int Active<T>() where T : Component
	{
		// Unity's FindObjectsOfType leaves out inactive objects, so pooled objects that have been
		// put back are not counted.
		return Object.FindObjectsOfType<T>().Length;
	}

	/// <summary>The golem's x walls the blast; the second shot, with the golem gone, shows the unit
	/// behind it is in reach.</summary>
	[Fact]
	public void FireballKillsTheUnitItHitsButNotTheOneBehindAProtector()
	{
		StartRound();
		Guy hit = Place("Soldier", -2f, -3.3f);
		// The golem stands at x -1.58, between the hit unit at -2 and the one behind at -1.52.
		Guy golem = Place("Golem", -1.58f, -2.8f);
		Guy behind = Place("Soldier", -1.52f, -3.3f);
		TestGame.Fire("HolderTop", -2f, -3.3f);
		Assert.False(hit.isAlive);
		Assert.True(golem.isAlive);
		Assert.Equal(behind.maxLife, behind.lifeFloat);
		// No explosion is left active right after the shot.
		Assert.Equal(0, Active<Explosion>());
		golem.Remove();
		// The second fireball, fired with the golem removed, reaches the unit behind.
		Place("Soldier", -2f, -3.3f);
		TestGame.Fire("HolderTop", -2f, -3.3f);
		Assert.False(behind.isAlive);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void FireballOnTheGroundShakesTheScreenAndLeavesFlamesThatBurnAUnitWalkingInThenFade()
	{
		StartRound();
		Guy skeleton = Place("SkeletonMelee", 0.5f, -3.3f);
		TestGame.Fire("HolderTop", -1.5f, -3.8f, 0.8f);
		Assert.NotEqual(Vector3.zero, GameObject.Find("Background/BackgroundSprite").GetComponentInChildren<Shaker>().transform.localPosition);
		Host.Run(0.4f);
		// The ground hit leaves three flame patches, which burn the skeleton as it walks in from x
		// 0.5.
		Assert.Equal(3, Active<FlameGround>());
		Assert.True(skeleton.flamesDuration > 0);
		Assert.True(skeleton.lifeFloat < skeleton.maxLife);
		Host.Run(3f);
		Assert.Equal(0, Active<FlameGround>());
		// Once the flames are gone, just one looping audio source is left.
		Assert.Single(mAudioManager.Instance.GetComponents<AudioSource>(), s => s.loop);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void NapalmUpgradeSetsTheMinisAndExplodingNapalmBouncesTheFireballOnce()
	{
		// Fireball upgrade [0, 0] at level 3 and [0, 3] at level 1.
		// WeaponValuesComeFromTheUpgrades maps these to fireballNapalm and
		// fireballExplodindNapalm.
		StartRound(0, 0, 3, 0, 3, 1);
		TestGame.Fire("HolderTop", -2f, -3.8f, 0.5f);
		Assert.Equal(3, Object.FindObjectsOfType<Fireball>().Count(f => !f.big));
		Fireball bounced = Object.FindObjectsOfType<Fireball>().Single(f => f.big);
		// The big fireball bounces back up, and the three small ones are gone within a second.
		Assert.True(bounced.GetComponent<Rigidbody2D>().velocity.y > 0);
		Host.Run(1f);
		Assert.Equal(0, Object.FindObjectsOfType<Fireball>().Count(f => !f.big));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void IceShardSlowsThePlainUnitsItPassesAndStopsOnAShip()
	{
		StartRound();
		Guy first = Place("Soldier", 0f, -3.3f);
		Guy second = Place("Soldier", 0.6f, -3.3f);
		TestGame.Fire("HolderBack", 0f, -3.3f);
		Assert.True(first.freeze > 0 && first.freezeTimer > 0);
		// The shard slows both soldiers it passes, at x 0 and 0.6.
		Assert.True(second.freeze > 0 && second.freezeTimer > 0);
		Place("Ship", 0f, 1.5f);
		Guy behindShip = Place("GhostRanged", 3f, 3f);
		// The ship at y 1.5 takes the shard, so the ghost at (3, 3) is never slowed.
		TestGame.Fire("HolderBack", 0f, 2.5f);
		Assert.Equal(0, behindShip.freeze);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void IceExplosionSlowsAtMostIceMaxTargetsUnitsWithinOne()
	{
		StartRound();
		// Five soldiers stand from x -0.4 to 0.4, 0.2 apart, all within 1 of the blast centre.
		Guy[] near = Enumerable.Range(0, 5).Select(i => Place("Soldier", -0.4f + 0.2f * i, -3.3f)).ToArray();
		Guy far = Place("Soldier", 2f, -3.3f);
		// One step lets the new units take part before the blast is set off by hand.
		Host.Step();
		GameObject ice = PoolManager.Instance.Get(Scene.Prefabs["IceExplosion"]);
		ice.transform.position = new Vector3(0, -3.3f, 0);
		ice.GetComponent<IceExplosion>().Init();
		// Only three of the five are slowed, the base ice target limit. The soldier at x 2 is out
		// of range.
		Assert.Equal(3, near.Count(g => g.freeze > 0));
		Assert.Equal(0, far.freeze);
	}

	[Fact]
	public void RepeatHitsFallOffUntilTheNextVolley()
	{
		StartRound();
		GameObject aura = new GameObject("Aura");
		// Repeat hits on the same object fall from 1 to 0.5 to 0 for the ice shard.
		Assert.Equal(new[] { 1f, 0.5f, 0f }, new[] { IceShard.GetIceDamageFactor(aura), IceShard.GetIceDamageFactor(aura), IceShard.GetIceDamageFactor(aura) });
		// The fireball starts at 1 after three shard calls, so each weapon keeps its own count.
		Assert.Equal(new[] { 1f, 0.5f }, new[] { Fireball.GetIceDamageFactor(aura), Fireball.GetIceDamageFactor(aura) });
		TestGame.Fire("HolderBack", 0f, 0f, 0.1f);
		// A new shot resets both weapons' factors to 1.
		Assert.Equal(1f, IceShard.GetIceDamageFactor(aura));
		Assert.Equal(1f, Fireball.GetIceDamageFactor(aura));
	}

	[Fact]
	public void ThunderStrikesAFlyingTargetAndChainsToASecondPayingForTheJump()
	{
		StartRound();
		// With mana regeneration off, the remaining mana shows exactly the cast cost plus one
		// chain jump.
		DragonContoller.Instance.manaRegen = 0;
		Guy target = Place("GhostRanged", 0f, 1.5f);
		Guy second = Place("GhostRanged", 1.5f, 1.5f);
		Guy ground = Place("Soldier", 1f, -3.3f);
		TestGame.Fire("HolderBottom", 0f, 1.5f, 0.15f);
		// The strike flashes the light, pushing its red channel above 1.
		Assert.True(Cutscenes.Instance.lightColor.r > 1);
		Host.Run(1f);
		Assert.False(target.isAlive);
		Assert.False(second.isAlive);
		// The soldier on the ground is not hit.
		Assert.Equal(ground.maxLife, ground.lifeFloat);
		DragonContoller d = DragonContoller.Instance;
		Assert.Equal(d.maxMana - d.manaCost[2] - d.thunderJumpCost, d.mana);
		Assert.Equal(0, Active<ThunderHit>());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ThunderForkStrikesTheRunnerUpWhileTheChainTakesTheNearest()
	{
		StartRound(2, 3, 1);
		Place("GhostRanged", 0f, 1.5f);
		Guy nearest = Place("GhostRanged", 1.5f, 1.5f);
		// The nearest second ghost is 1.5 away; the runner-up is about 1.80 away (1.5 across, 1
		// up).
		Guy runnerUp = Place("GhostRanged", -1.5f, 2.5f);
		TestGame.Fire("HolderBottom", 0f, 1.5f);
		Assert.False(nearest.isAlive);
		Assert.False(runnerUp.isAlive);
	}

	[Fact]
	public void AurasShieldUnitsFromBlastsAndStopBoltsAndShards()
	{
		StartRound();
		Guy cleric = Place("HolyTrinity2", 0f, -2.5f);
		Guy inside = Place("Soldier", 0.2f, -3.3f);
		Host.Step();
		ClericAura aura = Object.FindObjectsOfType<ClericAura>().Single();
		float lifes = aura.lifes;
		GameObject blast = PoolManager.Instance.Get(Scene.Prefabs["Explosion"]);
		blast.transform.position = new Vector3(0, -3.3f, 0);
		// A blast of 5 right beside the soldier leaves it alive, because the soldier is inside the
		// cleric's aura.
		blast.GetComponent<Explosion>().Init(false, 5);
		Assert.True(inside.isAlive);
		TestGame.Fire("HolderBottom", cleric.transform.position.x, cleric.transform.position.y);
		Assert.Equal(cleric.maxLife, cleric.lifeFloat);
		// A bolt at the cleric leaves it unhurt and takes one aura life. A shard takes another.
		Assert.Equal(lifes - 1, aura.lifes);
		TestGame.Fire("HolderBack", cleric.transform.position.x, cleric.transform.position.y, 0.8f);
		Assert.Equal(lifes - 2, aura.lifes);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void EachMineArmsAfterThreeSecondsAndFiresOnContact()
	{
		// Thunder upgrade [2, 3] at level 2, which WeaponValuesComeFromTheUpgrades maps to
		// ThunderFork and TreatGroundAsFlying. The three holders here each lay a mine.
		StartRound(2, 3, 2);
		TestGame.Fire("HolderTop", -4f, -4.5f, 0.1f);
		TestGame.Fire("HolderBack", 0f, -4.5f, 0.1f);
		TestGame.Fire("HolderBottom", 4f, -4.5f, 0.1f);
		// Each mine carries one small light: yellow while arming, green once armed after 3 s.
		SpriteRenderer[] lights = Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.name == "CircleVerySmall").ToArray();
		Assert.Equal(3, lights.Length);
		Assert.All(lights, l => Assert.Equal(Color.yellow, l.color));
		Host.Run(3f);
		Assert.All(lights, l => Assert.Equal(Color.green, l.color));
		Guy burnt = Place("Soldier", -4f, -3.3f);
		Guy frozen = Place("Soldier", 0f, -3.3f);
		Guy shocked = Place("Soldier", 4f, -3.3f);
		Host.Run(1f);
		Assert.False(burnt.isAlive);
		Assert.True(frozen.freeze > 0);
		Assert.False(shocked.isAlive);
		// Every mine is used up by its contact.
		Assert.Equal(0, Active<FireMine>() + Active<IceMine>() + Active<ThunderMine>());
		TestGame.Fire("HolderTop", -4f, -4.5f, 0.1f);
		FireMine again = Object.FindObjectOfType<FireMine>();
		// A mine moved out to x -9.7 is inactive after one step.
		again.transform.position = new Vector3(-9.7f, -3.5f, 0);
		Host.Step();
		Assert.False(again.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void WeaponValuesComeFromTheUpgrades()
	{
		// Triples by tab: 0 is fireball, 1 is ice, 2 is thunder. For example, [0, 0] at 5 gives
		// fireballNapalm 5, and [1, 0] at 3 gives iceShardCount 3.
		StartRound(0, 0, 5, 0, 1, 4, 0, 2, 4, 0, 3, 1,
			1, 0, 3, 1, 1, 3, 1, 2, 3, 1, 3, 2,
			2, 0, 3, 2, 1, 3, 2, 2, 3, 2, 3, 2);
		DragonContoller d = DragonContoller.Instance;
		// The boxed values are compared with Equals, so each literal's type must match the field's
		// type: 3 and 3f are not equal.
		Assert.Equal(new object[] { 5, 3f, 1.5f, true }, new object[] { d.fireballNapalm, d.fireballFlames, d.flameRadius, d.fireballExplodindNapalm });
		Assert.Equal(new object[] { 3, 1.75f, 6f, true, true }, new object[] { d.iceShardCount, d.iceRadius, d.iceMaxTargets, d.iceRicochet, d.autoCrush });
		Assert.Equal(new object[] { 4, 4, 1.6f, 4, true, true }, new object[] { d.ThunderCount, d.ThundersCounters, d.thunderRange, d.ThunderMaxTargets, d.ThunderFork, d.TreatGroundAsFlying });
	}
}
