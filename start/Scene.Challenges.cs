// The challenges' own objects: the mad flappy set, a prefab the dragon copies for each mad flappy
// round: the flappy mosquito that carries the dragon, the bonus heart on its two Mover paths, and the
// "Tap to fly" prompt. (The rush and mad flappy background, BackgroundSprite2, is in Scene.Core.)
using UnityEngine;

public static partial class Scene
{
	static partial void BuildChallenges()
	{
		var set = Obj("MadFlappy");

		// The flyer at the dragon's centre, on the heads' layer (weapons and units pass it). Its Wasp
		// is disabled: it takes the Squeeze kick and is the Guy the heart looks for, nothing more.
		var flyer = Obj("FlappyMosquito", set.transform, -7, 0);
		flyer.layer = 16;
		Sprite("Body", flyer.transform);
		flyer.AddComponent<Rigidbody2D>().gravityScale = 2;
		flyer.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.5f);
		flyer.AddComponent<Animator>().AddEvent("Squeeze", 0, "SquezeStart");
		var wasp = flyer.AddComponent<Wasp>();
		wasp.enabled = false;
		wasp.squeezePower = 6;
		flyer.AddComponent<FlappyMosquito>().smokeCrash = Obj("SmokeCrash", flyer.transform, 0, -0.3f).AddComponent<ParticleBurst>();

		// The heart: Vertical bobs it up and down from the left edge, Horizontal carries it across the
		// screen in 8 s, one pass per Show. Its layer (22) meets only the flyer's.
		var holder = Obj("BonusHolder", set.transform).AddComponent<BonusHolder>();
		holder.vertical = Obj("Vertical", holder.transform, -12, 0).AddComponent<Mover>();
		holder.vertical.timerFactor = 0.25f;
		holder.vertical.yCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 2), new Keyframe(0.75f, -2), new Keyframe(1, 0));
		holder.horizontal = Obj("Horizontal", holder.vertical.transform).AddComponent<Mover>();
		holder.horizontal.timerFactor = 0.125f;
		holder.horizontal.xCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 24));
		var heart = Sprite("Bonus", holder.horizontal.transform);
		heart.color = Color.red;
		heart.gameObject.layer = 22;
		for (int layer = 0; layer < 32; layer++)
		{
			if (layer != 16)
			{
				Physics2D.IgnoreLayerCollision(22, layer);
			}
		}
		var pickup = heart.gameObject.AddComponent<CircleCollider2D>();
		pickup.radius = 0.5f;
		pickup.isTrigger = true;
		heart.gameObject.AddComponent<BonusHealth>();
		holder.Bonus = heart.gameObject;

		var prompt = Obj("TapToFly", set.transform, 0, 1.5f, -3).AddComponent<TapToFly>();
		prompt.sprite = Sprite("TapToFlySprite", prompt.transform);
		prompt.text = Text("TapToFlyText", prompt.transform, 0, 0, "Tap to fly");

		GameObject.Find("Dragon").GetComponent<DragonContoller>().madFlappyPrefab = Host.Prefab(set);
	}
}
