// The dragon's weapon and effect prefabs: fireballs, ice shards, thunder bolts, the three mines, and
// the pooled effects (explosion, smoke, ice explosion, thunder hits, burning ground) with the
// animation events their scripts wait for. Blank art.
using UnityEngine;

public static partial class Scene
{
	static partial void BuildWeapons()
	{
		// The dragon's fireballs and ice shards (layer 8) and napalm minis (21) fly through each other:
		// shards of one volley and minis of one blast start from the same point.
		Physics2D.IgnoreLayerCollision(8, 8);
		Physics2D.IgnoreLayerCollision(8, 21);
		Physics2D.IgnoreLayerCollision(21, 21);
		var explosion = Effect("Explosion", "TriggerFinish", 0.4f);
		explosion.AddComponent<Explosion>();
		var smoke = Effect("Smoke", "TriggerFinish", 0.5f);
		smoke.AddComponent<Smoke>();
		var iceExplosion = Effect("IceExplosion", "TriggerFinish", 0.4f);
		iceExplosion.AddComponent<IceExplosion>();
		var thunderHit = Effect("ThunderHit", "End", 0.3f);
		thunderHit.AddComponent<ThunderHit>();
		var thunderHitAoe = Effect("ThunderHitAoe", "End", 0.3f);
		thunderHitAoe.AddComponent<ThunderHit>();

		// Burning ground: its trigger warms units that walk in; Fireball adds the Fade that ends it.
		var flame = Obj("flame");
		flame.AddComponent<SpriteRenderer>();
		var flameArea = flame.AddComponent<BoxCollider2D>();
		flameArea.size = new Vector2(3, 4);
		flameArea.isTrigger = true;
		flame.AddComponent<FlameGround>();
		Register(flame);

		var miniFireball = MakeFireball("MiniFireball", null, explosion, smoke, flame, null);
		miniFireball.layer = 21;
		miniFireball.GetComponent<Rigidbody2D>().gravityScale = 1;
		Register(miniFireball);
		Register(MakeFireball("Fireball", null, explosion, smoke, flame, miniFireball));

		var iceShard = Obj("IceShard");
		iceShard.layer = 8;
		iceShard.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		iceShard.AddComponent<SpriteRenderer>();
		iceShard.AddComponent<Rigidbody2D>().gravityScale = 0;
		iceShard.AddComponent<CircleCollider2D>().radius = 0.3f;
		iceShard.AddComponent<IceShard>().IceExplosion = iceExplosion;
		Register(iceShard);

		var thunder = MakeThunder("Thunder", null, 4, thunderHit, thunderHitAoe);
		thunder.master = true;
		Register(thunder.gameObject);

		var fireMine = Mine("FireMine").AddComponent<FireMine>();
		fireMine.green = Color.green;
		fireMine.yellow = Color.yellow;
		fireMine.fireball = MakeFireball("Fireball", fireMine.transform, explosion, smoke, flame, miniFireball).GetComponent<Fireball>();
		fireMine.fireball.gameObject.SetActive(false);
		Register(fireMine.gameObject);

		var iceMine = Mine("IceMine").AddComponent<IceMine>();
		iceMine.green = Color.green;
		iceMine.yellow = Color.yellow;
		iceMine.iceShard = iceShard;
		Register(iceMine.gameObject);

		var thunderMine = Mine("ThunderMine").AddComponent<ThunderMine>();
		thunderMine.green = Color.green;
		thunderMine.yellow = Color.yellow;
		thunderMine.thunder = MakeThunder("Thunder", thunderMine.transform, 4, thunderHit, thunderHitAoe);
		thunderMine.thunder.master = true;
		thunderMine.thunder.gameObject.SetActive(false);
		Register(thunderMine.gameObject);
	}

	/// <summary>Makes go a prefab asset and lists it in Prefabs under its name.</summary>
	static void Register(GameObject go)
	{
		Prefabs[go.name] = Host.Prefab(go);
	}

	/// <summary>A pooled effect whose animation calls method after seconds, each time it is enabled.</summary>
	static GameObject Effect(string name, string method, float seconds)
	{
		var go = Obj(name);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Animator>().AddEvent("", seconds, method);
		Prefabs[name] = Host.Prefab(go);
		return go;
	}

	static GameObject MakeFireball(string name, Transform parent, GameObject explosion, GameObject smoke, GameObject flame, GameObject miniFireball)
	{
		var go = Obj(name, parent);
		go.layer = 8;
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Animator>();
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		go.AddComponent<CircleCollider2D>().radius = 0.25f;
		var fireball = go.AddComponent<Fireball>();
		fireball.explosionPrefab = explosion;
		fireball.smokePrefab = smoke;
		fireball.flame = flame;
		fireball.miniFireball = miniFireball;
		return go;
	}

	/// <summary>A thunder bolt: seven animated pieces, then (depth above 0) the next jump "Thunder" and
	/// the side branch "ThunderFork". The pieces come first, so they are the bolt's own animators.</summary>
	public static Thunder MakeThunder(string name, Transform parent, int depth, GameObject hit, GameObject hitAoe)
	{
		var go = Obj(name, parent);
		go.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -5));
		for (int i = 0; i < 7; i++)
		{
			var part = Obj("Part" + i, go.transform);
			part.AddComponent<SpriteRenderer>();
			part.AddComponent<Animator>().AddEvent("Animate", 0.25f, "Hide");
			part.AddComponent<ThunderPart>();
		}
		var thunder = go.AddComponent<Thunder>();
		thunder.ThunderHit = hit;
		thunder.ThunderHitAoe = hitAoe;
		thunder.offset = 0.02f;
		if (depth > 0)
		{
			MakeThunder("Thunder", go.transform, depth - 1, hit, hitAoe).gameObject.SetActive(false);
			MakeThunder("ThunderFork", go.transform, 0, hit, hitAoe).gameObject.SetActive(false);
		}
		return thunder;
	}

	/// <summary>A mine body: a still trigger with the arming light "CircleVerySmall".</summary>
	static GameObject Mine(string name)
	{
		var go = Obj(name);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		var area = go.AddComponent<CircleCollider2D>();
		area.radius = 0.4f;
		area.isTrigger = true;
		Sprite("CircleVerySmall", go.transform).transform.localScale = new Vector3(0.3f, 0.3f, 1);
		return go;
	}
}
