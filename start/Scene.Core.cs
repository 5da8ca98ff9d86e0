// The core of the scene: camera, background and battlefield (ground, screen edges, unit holder),
// the dragon with its four heads and head buttons, the game services (Timer, PoolManager, audio,
// cutscenes, spawner, multikill) and the mGUI object with its fields.
using System.Linq;
using UnityEngine;

public static partial class Scene
{
	static partial void BuildCore()
	{
		Obj("Main Camera", null, 0, 0, -10).AddComponent<Camera>().orthographicSize = 5.4f;

		// Other parts may already have put things (fly points, summon slots) under Background.
		GameObject background = GameObject.Find("Background");
		if (background == null)
		{
			background = Obj("Background");
		}
		// Behind everything (z 10), so buttons in front win a press; a trigger, so it pushes nothing.
		var backgroundSprite = Sprite("BackgroundSprite", background.transform, 0, 0, 10);
		var backgroundArea = backgroundSprite.gameObject.AddComponent<BoxCollider2D>();
		backgroundArea.size = new Vector2(19.2f, 10.8f);
		backgroundArea.isTrigger = true;
		// Shaker sits one level down: it copies its shake to its grandparent's "BackgroundSprite2".
		Shaker(backgroundSprite.transform);
		var backgroundSprite2 = Sprite("BackgroundSprite2", background.transform, 0, 0, 10);
		Shaker(backgroundSprite2.transform);
		backgroundSprite2.gameObject.SetActive(false);
		Obj("UnitHolder", background.transform);
		var light = Sprite("Light", background.transform, 0, 0, -5);
		light.color = new Color(1, 1, 1, 0);

		// Ground with its top on the ground line; screen edges (layer 9, which units pass) that take
		// missiles out of play.
		Obj("TerrainPhysics", null, 0, -5.8f).AddComponent<BoxCollider2D>().size = new Vector2(40, 4);
		foreach (var edge in new[] { new[] { -12.5f, 0, 1, 30 }, new[] { 14f, 0, 1, 30 }, new[] { 0, 8.5f, 30, 1 } })
		{
			var wall = Obj("OutOfScreen", null, edge[0], edge[1]);
			wall.layer = 9;
			wall.AddComponent<BoxCollider2D>().size = new Vector2(edge[2], edge[3]);
		}

		new GameObject("Timer").AddComponent<Timer>();
		new GameObject("PoolManager").AddComponent<PoolManager>();
		new GameObject("AudioManager").AddComponent<mAudioManager>();
		var cutscenes = new GameObject("Cutscenes").AddComponent<Cutscenes>();
		cutscenes.levels = new[] { 9 };
		cutscenes.lightSprite = light;
		new GameObject("Spawner").AddComponent<Spawner>().units = Prefabs.Values.ToArray();
		var multikill = Obj("MultikillPanel", null, 0, 2.6f).AddComponent<MultikillPanel>();
		multikill.text = Text("MultikillText", multikill.transform, 0, 0);

		BuildDragon();

		var gui = new GameObject("GUI").AddComponent<mGUI>();
		gui.Pages = Pages;
		gui.TapToContinue = TapToContinue;
		gui.Play = PlayText;
		gui.Upgrades = UpgradesText;
		gui.PlayHardObject = PlayHardObject;
		gui.particlesOnBuy = Obj("ParticlesOnBuy").AddComponent<ParticleBurst>();
		gui.BossFade = Obj("BossFade", null, 0, 0, -8).AddComponent<Fade>();
		gui.BossFade.destroyWhenFaded = false;
		Sprite("BossFadeSprite", gui.BossFade.transform).color = Color.black;
		gui.TutorialScreen = Obj("TutorialScreen");
		gui.ConsumableSmoke = Obj("ConsumableSmoke");
		gui.ConsumableSmoke.SetActive(false);
		gui.difficultyInfo = Obj("DifficultyInfo");
		gui.difficultyInfo.SetActive(false);
		gui.Gold = new Color(1, 0.84f, 0);
		gui.textColor = Color.white;
		gui.MaxItems = 6;
	}

	static void Shaker(Transform parent)
	{
		var shaker = Obj("Shake", parent).AddComponent<Shaker>();
		shaker.curves = new[] { new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 1), new Keyframe(0.5f, -0.6f), new Keyframe(0.75f, 0.3f), new Keyframe(1, 0)) };
	}

	/// <summary>The dragon on the left: heads 0 Top, 1 Back, 2 Bottom, 3 Front, each a collider that
	/// missiles hit (layer 16, which fireballs pass), and on each a head button "Holder" + head name,
	/// a trigger in front of everything. The thunder bolt rests at the Bottom head.</summary>
	static void BuildDragon()
	{
		var dragon = Obj("Dragon", null, -7, 0);
		var controller = dragon.AddComponent<DragonContoller>();
		controller.animator = dragon.AddComponent<Animator>();
		string[] names = { "Top", "Back", "Bottom", "Front" };
		Vector2[] places = { new Vector2(-7, 2.4f), new Vector2(-8.4f, 1), new Vector2(-7.6f, -1.2f), new Vector2(-6.2f, -2.4f) };
		controller.Heads = new GameObject[4];
		controller.Holders = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			var head = Obj(names[i], dragon.transform);
			head.transform.position = places[i];
			head.layer = 16;
			head.AddComponent<SpriteRenderer>();
			head.AddComponent<CircleCollider2D>().radius = 0.5f;
			controller.Heads[i] = head;

			var holder = Obj("Holder" + names[i], dragon.transform);
			holder.transform.position = new Vector3(places[i].x, places[i].y, -2);
			holder.AddComponent<SpriteRenderer>();
			var button = holder.AddComponent<CircleCollider2D>();
			button.radius = 0.7f;
			button.isTrigger = true;
			holder.AddComponent<Holder>().colors = new[] { Color.white, Color.gray, Color.red, new Color(0.2f, 0.2f, 0.6f), new Color(0.6f, 0.2f, 0.8f) };
			controller.Holders[i] = holder;
		}
		controller.thunder = MakeThunder("Thunder", dragon.transform, 4, Prefabs["ThunderHit"], Prefabs["ThunderHitAoe"]);
		controller.thunder.transform.position = places[2];
		controller.thunder.master = true;
		controller.thunder.gameObject.SetActive(false);
		controller.fireballPrefab = Prefabs["Fireball"];
		controller.iceShardPrefab = Prefabs["IceShard"];
		controller.minePrefabs = new[] { Prefabs["FireMine"], Prefabs["IceMine"], Prefabs["ThunderMine"] };
	}
}
