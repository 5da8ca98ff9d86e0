// The enemy units and their missiles, as prefabs registered in Scene.Prefabs under the names the
// Spawner spawns (one per kind), each with the children its script finds by name and the animation
// events its clips would send; the eight summon slots; the fly points under Background. Art is blank.
// Prefab fields that point at prefabs built later (Smoke, Explosion) are linked once the whole scene
// is built, by the UnitLinks object's Awake.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene
{
	static List<GameObject> unitPrefabs;
	static List<Action> unitLinks;

	/// <summary>Sets prefab fields that name prefabs built after the units.</summary>
	class UnitLinks : MonoBehaviour
	{
		void Awake()
		{
			foreach (Action link in unitLinks)
			{
				link();
			}
		}
	}

	/// <summary>Animator data of the Boss's fall clip: the clip ends by leaving the fall state, so a
	/// later SetBool("FallDown", true) plays it (and its Landing) again.</summary>
	class BossFall : MonoBehaviour
	{
		void FallEnded()
		{
			GetComponent<Animator>().SetBool("FallDown", false);
		}
	}

	static partial void BuildUnits()
	{
		unitPrefabs = new List<GameObject>();
		unitLinks = new List<Action>();
		Obj("UnitLinks").AddComponent<UnitLinks>();
		// Missiles (layer 19, which fireballs pass) fly through each other; they and the dragon heads
		// (layer 16) pass through units (layers 12 and 20), and so do the screen edges (layer 9): a
		// diving wasp leaves the screen on the left.
		Physics2D.IgnoreLayerCollision(19, 19);
		Physics2D.IgnoreLayerCollision(19, 12);
		Physics2D.IgnoreLayerCollision(19, 20);
		Physics2D.IgnoreLayerCollision(16, 12);
		Physics2D.IgnoreLayerCollision(16, 20);
		Physics2D.IgnoreLayerCollision(9, 12);
		Physics2D.IgnoreLayerCollision(9, 20);
		// Units do not push each other, and an aura (layer 20, no body) does not push its owner.
		Physics2D.IgnoreLayerCollision(12, 20);
		Physics2D.IgnoreLayerCollision(20, 20);

		string[] summons = { "SkeletonMelee", "SkeletonMelee2", "SkeletonRanged", "SkeletonRanged2", "GhostMelee", "GhostMelee2", "GhostRanged", "GhostRanged2" };
		for (int i = 0; i < summons.Length; i++)
		{
			Obj(summons[i], null, 3.5f + 1.2f * (i % 4), i < 4 ? -3.3f : 0.5f + 0.5f * (i % 4));
		}

		// Missiles.
		Missile<Stone>("Stone", 2);
		Missile<Stone>("Bomb", 3);

		// Foot units.
		Thrower(Unit<Guy>("Soldier", 12, 3, 1, 3f, 0.6f, 1f), "Stone", 3);
		Thrower(Unit<Guy>("Archer", 12, 3, 1, 4.5f, 0.6f, 1f), "Stone", 4);
		Melee(Unit<Guy>("SkeletonMelee", 12, 2, 1.2f, -3.5f, 0.6f, 1f));
		// A wasp's rider: it strikes once while the dive brings it near the dragon.
		Melee(Unit<Guy>("Lancer", 12, 2, 1.2f, -3.5f, 0.6f, 1f)).attackCooldown = 1f;
		Thrower(Unit<Guy>("SkeletonRanged", 12, 2, 1, 3.5f, 0.6f, 1f), "Stone", 3);
		Melee(Flyer(Unit<Guy>("GhostMelee", 20, 2, 1.2f, -3f, 0.6f, 0.8f), 1f));
		Thrower(Flyer(Unit<Guy>("GhostRanged", 20, 2, 1, 3f, 0.6f, 0.8f), 1.5f), "Stone", 3);

		BuildBomber();
		BuildWasp();
		BuildSpider();
		BuildGolem();
		BuildTrebuchet();
		BuildTower();
		BuildShip();
		BuildNecromancer();
		BuildMage();
		BuildElementals();
		BuildBosses();

		foreach (GameObject go in unitPrefabs)
		{
			Prefabs[go.name] = Host.Prefab(go);
		}
	}

	/// <summary>Runs set(prefab) once the whole scene is built, if a prefab of that name exists.</summary>
	static void Link(string prefab, Action<GameObject> set)
	{
		unitLinks.Add(() =>
		{
			GameObject p;
			if (Prefabs.TryGetValue(prefab, out p))
			{
				set(p);
			}
		});
	}

	/// <summary>A curve through (time, value) pairs.</summary>
	static AnimationCurve Curve(params float[] tv)
	{
		var keys = new Keyframe[tv.Length / 2];
		for (int i = 0; i < keys.Length; i++)
		{
			keys[i] = new Keyframe(tv[2 * i], tv[2 * i + 1]);
		}
		return new AnimationCurve(keys);
	}

	static GameObject Missile<T>(string name, float damage) where T : Missle
	{
		var go = Obj(name);
		go.layer = 19;
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Rigidbody2D>().gravityScale = 1;
		go.AddComponent<CircleCollider2D>().radius = 0.15f;
		var m = go.AddComponent<T>();
		m.damage = damage;
		m.BombcrushHolder = Obj("BombcrushHolder", go.transform).transform;
		Link("Smoke", p => m.Smoke = p);
		unitPrefabs.Add(go);
		return go;
	}

	/// <summary>A unit root: blank body sprite, Rigidbody2D, box collider of w x h, Animator and the
	/// Guy script T, with life, speed and walking target.</summary>
	static T Unit<T>(string name, int layer, float life, float speed, float target, float w, float h) where T : Guy
	{
		var go = Obj(name);
		go.layer = layer;
		Sprite("Body", go.transform);
		go.AddComponent<Rigidbody2D>().gravityScale = 1;
		go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		go.AddComponent<Animator>();
		var guy = go.AddComponent<T>();
		guy.maxLife = life;
		guy.speed = speed;
		guy.xTargetPosition = target;
		guy.destroyFireball = true;
		guy.destroyThunders = true;
		Link("Smoke", p => guy.Smoke = p);
		Link("Explosion", p => guy.Explosion = p);
		unitPrefabs.Add(go);
		return guy;
	}

	/// <summary>A flying unit: no gravity, spawned at height y.</summary>
	static T Flyer<T>(T guy, float y) where T : Guy
	{
		guy.flying = true;
		guy.GetComponent<Rigidbody2D>().gravityScale = 0;
		guy.transform.position = new Vector3(0, y, 0);
		return guy;
	}

	/// <summary>The "Attack" clip releases the missile at 0.4 s from a slot above the unit.</summary>
	static T Thrower<T>(T guy, string missile, float cooldown) where T : Guy
	{
		guy.attackCooldown = cooldown;
		if (guy.MissleSlot == null)
		{
			guy.MissleSlot = Obj("MissleSlot", guy.transform, -0.3f, 0.8f);
		}
		Throws(guy, missile);
		guy.GetComponent<Animator>().AddEvent("Attack", 0.4f, "ReleaseMissle");
		return guy;
	}

	/// <summary>The unit throws the named missile and deals the missile's damage.</summary>
	static void Throws(Guy guy, string missile)
	{
		Link(missile, p =>
		{
			guy.missle = p;
			guy.Damage = p.GetComponent<Missle>().damage;
		});
	}

	/// <summary>The "Attack" clip strikes a head at 0.3 s.</summary>
	static T Melee<T>(T guy) where T : Guy
	{
		guy.attackCooldown = 2;
		guy.GetComponent<Animator>().AddEvent("Attack", 0.3f, "MeleeAttack");
		return guy;
	}

	static GameObject[] Sprites(Transform parent, params string[] names)
	{
		var all = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			all[i] = Sprite(names[i], parent, 0.1f * i, 0).gameObject;
		}
		return all;
	}

	static void BuildBomber()
	{
		var bomber = Unit<Bomber>("Bomber", 12, 5, 0.8f, 5f, 1f, 1f);
		bomber.UseDieCoroutine = true;
		bomber.attackCooldown = 4;
		bomber.Canon = Sprite("Canon", bomber.transform, -0.4f, 0.3f).gameObject;
		bomber.MissleSlot = Obj("MissleSlot", bomber.Canon.transform, -0.7f, 0);
		bomber.CanonCurve = Curve(0, 0, 1, 1);
		Link("Bomb", p => bomber.missle = p);
		Link("Smoke", p => bomber.CanonSmoke = p);
	}

	static void BuildWasp()
	{
		var wasp = Flyer(Unit<Wasp>("Wasp", 20, 2, 1.2f, 3f, 0.8f, 0.6f), 1.5f);
		wasp.attackCooldown = 3;
		wasp.Damage = 2;
		wasp.thunderPiriorty = 1;
		wasp.xWaspTargetPosition = 2f;
		Sprites(wasp.transform, "WaspTail", "WaspBody", "WaspHead", "WaspHeadphones", "WaspLegs", "WaspWing", "WaspWing2");
		wasp.GetComponent<Animator>().AddEvent("Attack", 0.3f, "FinishAttack");
	}

	static void BuildSpider()
	{
		var spider = Unit<Spider>("Spider", 12, 3, 1.5f, 4f, 1f, 0.6f);
		spider.GuardOnly = true;
		spider.attackCooldown = 3;
		spider.anchorPoint = Obj("AnchorPoint", spider.transform, 0, 0.4f).transform;
		spider.GetComponent<Animator>().AddEvent("DodgeForward", 0.5f, "OnJumpFinished");
	}

	static void BuildGolem()
	{
		// A wall for fireball blasts: the units behind it are out of reach.
		var golem = Unit<Golem>("Golem", 20, 20, 0.5f, -1f, 1.4f, 2f);
		golem.ProtectFromFireballs = true;
		golem.UseDieCoroutine = true;
		golem.earlyAttack = 3;
		golem.attackCooldown = 4;
		golem.Damage = 3;
		golem.flyTimeFactor = 1;
		golem.MissleSlot = Sprite("HandFront", golem.transform, -0.8f, 0.6f).gameObject;
		Sprite("HandMain", golem.transform, 0.6f, 0.6f);
		golem.colors = new Color[] { Color.red, Color.cyan, Color.white, Color.yellow };
		golem.flames = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			golem.flames[i] = Obj("Flames" + i, golem.transform, 0, 1.1f);
			Sprite("Flame", golem.flames[i].transform);
			golem.flames[i].SetActive(i == 0);
		}
		golem.ExplodePositions = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			golem.ExplodePositions[i] = Obj("ExplodePosition" + i, golem.transform, -0.4f + 0.4f * i, 0.5f * i).transform;
		}
		golem.ExplodeCooldowns = new float[] { 0.2f, 0.2f, 0.2f };
		golem.flamesToColorize = new SpriteRenderer[] { golem.transform.FindChild("Body").GetComponent<SpriteRenderer>() };
		Link("Stone", p => golem.missle = p);
		var animator = golem.GetComponent<Animator>();
		animator.AddEvent("Attack", 0.5f, "AttackFront");
		animator.AddEvent("Attack", 1f, "AttackMain");
		animator.AddEvent("Attack", 1.5f, "FinishAttack");
	}

	static void BuildTrebuchet()
	{
		var trebuchet = Unit<Trebuchet>("Trebuchet", 20, 3, 0.6f, 6f, 1.6f, 1.4f);
		Thrower(trebuchet, "Stone", 5);
		trebuchet.MissleSlot.transform.localPosition = new Vector3(-0.6f, 1.2f, 0);
		Sprite("Arm", trebuchet.transform, 0, 0.5f);
		var hp = Sprite("HPBar", trebuchet.transform, 0, 1f);
		trebuchet.HPBar = hp.gameObject.AddComponent<SimpleProgressBar>();
		trebuchet.specialPos = new Vector3(0, 10, 0);
	}

	static void BuildTower()
	{
		var tower = Unit<Tower>("Tower", 20, 10, 0.6f, 5f, 1.2f, 2.4f);
		tower.UseDieCoroutine = true;
		tower.crushResistant = true;
		tower.attackCooldown = 1;
		tower.itemsToDropDown = Sprites(tower.transform, "Roof", "Wall", "Door");
		tower.wheels = Sprites(tower.transform, "Wheel1", "Wheel2");
		tower.explosions = new GameObject[0];
		tower.addRigidBodies = new GameObject[0];
		tower.doorRotationPoint = Obj("DoorRotationPoint", tower.transform, -0.5f, -0.8f).transform;
		tower.doorRotationPoint2 = Obj("DoorRotationPoint2", tower.transform, -0.5f, 0.4f).transform;
		tower.GetComponent<Animator>().AddEvent("Attack", 1f, "FinishOpening");
	}

	static void BuildShip()
	{
		var ship = Flyer(Unit<Ship>("Ship", 20, 10, 0.6f, 4f, 2f, 1.2f), 1.5f);
		ship.GetComponent<BoxCollider2D>().offset = new Vector2(0, 1f);
		ship.attackCooldown = 4;
		ship.destroyThunders = false;
		ship.destroyIceShard = true;
		ship.crushResistant = true;
		var basket = Sprite("ShipBasket", ship.transform, 0, 0).transform;
		string[] joints = { "FrontJoint", "BottomJoint", "BackJoint", "TopJoint" };
		float[] jx = { -0.8f, 0, 0.8f, 0 };
		float[] jy = { -0.6f, -0.9f, -0.6f, 0.3f };
		ship.joints = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			ship.joints[i] = Obj(joints[i], basket, jx[i], jy[i]).transform;
		}
		ship.Canon = Sprite("Canon", basket, -1f, 0).gameObject;
		ship.MissleSlot = Obj("MissleSlot", ship.Canon.transform, -0.5f, 0);
		for (int i = 1; i <= 5; i++)
		{
			Obj("ShipLine" + i, ship.transform, -1f + 0.5f * (i - 1), 0.5f);
		}
		ship.FrozenBalloon = new GameObject[3];
		ship.FrozenBasket = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			ship.FrozenBalloon[i] = Sprite("FrozenBalloon" + i, ship.transform, 0, 1f).gameObject;
			ship.FrozenBasket[i] = Sprite("FrozenBasket" + i, ship.transform, 0, 0).gameObject;
		}
		ship.FrozenCanon = Sprite("FrozenCanon", ship.transform, -1f, 0).gameObject;
		ship.FrozenColors = new Color[] { Color.white, Color.cyan, Color.blue };
		ship.FrozenBar = Sprite("FrozenBar", ship.transform, 0, 2f).gameObject.AddComponent<SimpleProgressBar>();
		ship.xCurve = Curve(0, 0, 1, 1);
		ship.yCurve = Curve(0, 0, 1, 1);
		ship.rotationCurve = Curve(0, 0, 1, 1);
		ship.CanonCurve = Curve(0, 0, 1, 1);
		Link("Smoke", p => ship.CanonSmoke = p);
		Throws(ship, "Stone");
		ship.GetComponent<Animator>().AddEvent("Die", 0.5f, "DieShip");
	}

	static void BuildNecromancer()
	{
		var necromancer = Unit<Necromancer>("Necromancer", 12, 6, 0.8f, 6f, 0.6f, 1.2f);
		necromancer.attackCooldown = 6;
		necromancer.smokePos = Obj("SmokePos", necromancer.transform, -0.3f, 0.8f).transform;
		necromancer.GetComponent<Animator>().AddEvent("Attack", 0.5f, "FinishAttack");
	}

	static void BuildMage()
	{
		var mage = Unit<Mage>("Mage", 12, 4, 0.8f, 5.5f, 0.6f, 1.2f);
		mage.attackCooldown = 10;
		mage.WeaponFlash = Sprite("WeaponFlash", mage.transform, -0.3f, 0.6f);
		mage.thunder = new Thunder[4];
		for (int i = 0; i < 4; i++)
		{
			var thunder = MakeThunder("MageThunder" + i, mage.transform, 0, null, null);
			thunder.transform.localPosition = new Vector3(-0.3f, 0.6f, 0);
			Link("ThunderHit", p => thunder.ThunderHit = p);
			Link("ThunderHitAoe", p => thunder.ThunderHitAoe = p);
			thunder.gameObject.SetActive(false);
			mage.thunder[i] = thunder;
		}
		mage.GetComponent<Animator>().AddEvent("Attack", 0.5f, "FinishAttack");
	}

	static void BuildElementals()
	{
		var elemental = Flyer(Unit<Elemental>("Elemental", 20, 2, 0, 10f, 0.6f, 0.8f), 2f);
		elemental.GetComponent<Rigidbody2D>().gravityScale = 1;
		elemental.gameObject.AddComponent<Missle>();
		elemental.MissleSlot = Sprite("HandMainSlot", elemental.transform, -0.3f, 0.1f).gameObject;
		Sprite("BodySlot", elemental.transform);
		Sprite("HandFrontSlot", elemental.transform, 0.3f, 0.1f);
		Sprite("HeadSlot", elemental.transform, 0, 0.4f);
		elemental.xPath = Curve(0, 0, 0.25f, 1, 0.5f, 0, 0.75f, -1, 1, 0);
		elemental.yPath = Curve(0, 0, 0.5f, 0.5f, 1, 0);
		Thrower(elemental, "Stone", 3);

		var ghost = Thrower(Flyer(Unit<GhostElemental>("GhostElemental", 20, 2, 0, 10f, 0.6f, 0.8f), 1.5f), "Stone", 4);
		ghost.flyPoints = new Transform[6];
		FlyPoints("ArchMage", 6);

		var portal = Obj("ElementalPortal", null, 0, 0);
		portal.AddComponent<SpriteRenderer>();
		var p = portal.AddComponent<ElementalPortal>();
		p.rotate = Sprite("PortalSpin", portal.transform).gameObject.AddComponent<Rotate>();
		p.particleBurst = Obj("PortalParticles", portal.transform).AddComponent<ParticleBurst>();
		p.smoke = Sprite("PortalSmoke", portal.transform).gameObject;
		p.smoke.SetActive(false);
		p.Colors = new Color[] { Color.cyan };
		p.curve = Curve(0, 0, 1, 1);
		p.curve2 = Curve(0, 1, 0.5f, 1.2f, 1, 1);
		unitPrefabs.Add(portal);
	}

	/// <summary>Background/&lt;name&gt;FlyPoints with count points over the right half of the sky.</summary>
	static void FlyPoints(string name, int count)
	{
		unitLinks.Add(() =>
		{
			GameObject background = GameObject.Find("Background") ?? Obj("Background");
			var points = Obj(name + "FlyPoints", background.transform);
			for (int i = 0; i < count; i++)
			{
				Obj("Point" + i, points.transform, 1f + 6f * ((i * 3) % count) / count, 0.5f + 3f * (i % 3) / 2f);
			}
		});
	}

	static void BuildBosses()
	{
		var boss = Thrower(Unit<Boss>("Boss", 12, 30, 1f, 5f, 1f, 1.6f), "Stone", 3);
		boss.UseDieCoroutine = true;
		boss.ProtectFromFireballs = true;
		boss.flyPoints = new Transform[5];
		FlyPoints("Boss", 5);
		boss.GodRay = Sprite("GodRay", boss.transform, -0.4f, 0.6f).gameObject;
		Sprite("HitEffect", boss.GodRay.transform, -1f, 0);
		boss.GodRay.SetActive(false);
		boss.Shout = Sprite("Shout", boss.transform, 0, 1.2f).gameObject;
		boss.BossSword = Sprite("BossSword", boss.transform, -0.5f, 0).gameObject;
		boss.aura = Aura(boss, 1.4f);
		boss.aura.gameObject.SetActive(false);
		Link("Smoke", p => boss.FallDownSmoke = p);
		var animator = boss.GetComponent<Animator>();
		animator.AddEvent("Special", 0.5f, "ShowRay");
		animator.AddEvent("Special", 1.5f, "HideRay");
		animator.AddEvent("FallDown", 1f, "Landing");
		animator.AddEvent("FallDown", 1f, "FallEnded");
		boss.gameObject.AddComponent<BossFall>();

		for (int i = 0; i < 3; i++)
		{
			var trinity = Boss(Flyer(Unit<HolyTrinity>("HolyTrinity" + i, 20, 20, 1f, 10f, 0.8f, 1.2f), 1.5f + i), 5);
			trinity.flyPoints = new Transform[5];
			trinity.Archer = i == 0;
			trinity.Soldier = i == 1;
			trinity.Cleric = i == 2;
			trinity.attackCooldown = 3;
			trinity.MissleSlot = Obj("MissleSlot", trinity.transform, -0.5f, 0.3f);
			Throws(trinity, "Stone");
			Aura(trinity, 1.2f);
			trinity.GetComponent<Animator>().AddEvent("Attack", 0.4f, i == 0 ? "ReleaseMissle" : i == 1 ? "MeleeAttack" : "FinishAttack");
		}

		var lich = Boss(Flyer(Unit<Lich>("Lich", 20, 30, 1f, 10f, 0.8f, 1.4f), 2f), 5);
		lich.flyPoints = new Transform[5];
		lich.attackCooldown = 4;
		lich.smokePos = Obj("SmokePos", lich.transform, -0.4f, 0.6f).transform;
		lich.GetComponent<Animator>().AddEvent("Attack", 0.5f, "FinishAttack");

		var madBomber = Thrower(Boss(Flyer(Unit<MadBomber>("MadBomber", 20, 30, 1f, 10f, 1f, 1f), 2f), 6), "Stone", 1);
		madBomber.flyPoints = new Transform[6];
	}

	/// <summary>A flying boss: its own body is its mount, it attacks from the start, and it moves
	/// between count points of Background/&lt;name&gt;FlyPoints.</summary>
	static T Boss<T>(T guy, int count) where T : Guy
	{
		guy.UseDieCoroutine = true;
		guy.dontAttack = false;
		guy.mount = guy.gameObject;
		FlyPoints(guy.name, count);
		return guy;
	}

	/// <summary>A ClericAura around the unit: layer 20 polygon it follows, blocking blasts.</summary>
	static ClericAura Aura(Guy owner, float size)
	{
		var go = Sprite(owner.name + "Aura", owner.transform).gameObject;
		go.layer = 20;
		go.transform.localScale = new Vector3(size, size, 1);
		var shape = go.AddComponent<PolygonCollider2D>();
		shape.points = new Vector2[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, 1), new Vector2(1, -1) };
		var aura = go.AddComponent<ClericAura>();
		aura.follow = owner.gameObject;
		aura.colors = new Color[] { Color.white, Color.cyan, Color.white, Color.blue };
		aura.autoControllLife = true;
		return aura;
	}
}
