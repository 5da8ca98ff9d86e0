/*
 * Dragon projectile, big or mini, handed out by PoolManager and tracked by DragonContoller. Init
 * sets its napalm count, flame power and velocity, and Update turns it to face its motion and
 * records that motion for Ricochet. A collision spawns a pooled Explosion, direct hits, smoke,
 * ground flames and mini fireballs according to the controller's upgrades, then returns the
 * projectile to the pool or bounces it once. The static affected table counts hits per object
 * across all fireballs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fireball : Logic {
	public GameObject explosionPrefab;
	public GameObject smokePrefab;
	public GameObject flame;
	public GameObject miniFireball;

	private GameObject collidedBefore;
	private Vector2 dir;
	public static Dictionary<GameObject, int> affected = new Dictionary<GameObject, int>();


	void Start () {
		base.Start ();
	}

	/// <summary>
	/// Each call for the same object counts one more hit and returns a smaller factor: 1 on the
	/// first, 0.5 on the second, then 0 from the third on.
	/// </summary>
	public static float GetIceDamageFactor(GameObject obj) {
		float factor = 1;
		if(affected.ContainsKey(obj)) {
			factor = Mathf.Clamp(factor - affected[obj] * 0.5f, 0f, 1f);
			affected[obj] ++;
		} else {
			affected[obj] = 1;
		}
		return factor;
	}

	public override void Reinit(GameObject obj) {
		collidedBefore = null;
		lifes = 1;
		timeOut = 0.1f;
		big = true;
		transform.localScale = obj.transform.localScale;
		transform.localRotation = obj.transform.localRotation;
		transform.position = obj.transform.position;
	}

	public virtual void Update() {
		if(GetComponent<Rigidbody2D>() != null) {
			if(GetComponent<Rigidbody2D>().velocity.y > 0) {
				// Vector3.Angle is unsigned (0 to 180), so the sign comes from vertical speed: a
				// velocity of (1, -1) gives 45 degrees, turned to -45.
				v3.Set(0, 0, Vector3.Angle(new Vector3(GetComponent<Rigidbody2D>().velocity.x, GetComponent<Rigidbody2D>().velocity.y, 0), Vector3.right));
				transform.rotation = Quaternion.Euler(v3);
			} else {
				v3.Set(0, 0, -Vector3.Angle(new Vector3(GetComponent<Rigidbody2D>().velocity.x, GetComponent<Rigidbody2D>().velocity.y, 0), Vector3.right));
				transform.rotation = Quaternion.Euler(v3);
			}
			dir = GetComponent<Rigidbody2D>().velocity;
		}
	}

	float flames = 0;

	int napalm = 0;

	public void Init(Vector3 direction, int fireballNapalm, float fireballFlames) {
		flames = fireballFlames;
		napalm = fireballNapalm;

		v3.Set (transform.position.x, transform.position.y, -10);
		transform.position = v3;
		GetComponent<Rigidbody2D>().velocity = direction;
	}

	public override void OnGameRestart() {
		base.OnGameRestart ();
		PoolManager.Instance.GiveBack(gameObject);
		DragonContoller.Instance.ClearFireball (this);
	}

	int lifes = 1;
	float timeOut = 0.1f;
	public bool big = true;

	public void OnCollisionEnter2D(Collision2D coll) {
		if (collidedBefore == coll.gameObject) {
			return;
		}
		// Layer 12 colliders are passed through unless their parent Guy has destroyFireball set;
		// layers 16 and 19 are always passed through.
		if((coll.gameObject.layer == 12 && !coll.gameObject.GetComponentInParent<Guy>(true).destroyFireball) || coll.gameObject.layer == 19 || coll.gameObject.layer == 16) {
			return;
		}
		if (coll.gameObject.name == "OutOfScreen") {
			PoolManager.Instance.GiveBack(gameObject);
			DragonContoller.Instance.ClearFireball (this);
		} else {
			// Remembered until OnCollisionExit2D so that repeated enter events from the same
			// object are ignored.
			collidedBefore = coll.gameObject;

			if(big && napalm > 0) {
				GenerateMiniFireballs();
			}
			if(big || DragonContoller.Instance.fireballExplodindNapalm) {
				GameObject explosion = PoolManager.Instance.Get(explosionPrefab);
				explosion.transform.position = transform.position;
				// Blast damage is 5 for a big fireball and 1 for a mini, scaled to 0.4 of
				// flameRadius.
				explosion.GetComponent<Explosion>().Init(false, big ? 5 : 1);
				explosion.transform.localScale *= 0.4f * DragonContoller.Instance.flameRadius;

				if(coll.gameObject.layer == 20) {
					if((coll.gameObject.GetComponent<Guy>() != null)) {
						coll.gameObject.GetComponent<Guy>().DirectImpact(coll.contacts[0].point, DragonContoller.Instance.fireballFlames, big);
					} else if(coll.gameObject.GetComponent<ClericAura>() != null) {
						// In this branch a mini only arrives with the exploding-napalm upgrade, so
						// the aura takes 1 from a big fireball and 0.5 from a mini.
						coll.gameObject.GetComponent<ClericAura>().Damage(big ? 1 : (DragonContoller.Instance.fireballExplodindNapalm ? 0.5f : 0.25f));
					}
				}
			} else {
				// A mini without the upgrade makes no blast; only a Trebuchet, through its Guy, or
				// a ClericAura, which takes 0.25, is hurt.
				if(coll.gameObject.GetComponent<Trebuchet>()) {
					coll.gameObject.GetComponent<Guy>().DirectImpact(coll.contacts[0].point, DragonContoller.Instance.fireballFlames, big);
				} else if(coll.gameObject.GetComponent<ClericAura>() != null) {
					coll.gameObject.GetComponent<ClericAura>().Damage(big ? 1 : (DragonContoller.Instance.fireballExplodindNapalm ? 0.5f : 0.25f));
				}
			}

			GameObject smoke = PoolManager.Instance.Get(smokePrefab);
			v3.Set(0, 0, -1);
			smoke.transform.position = transform.position + v3;
			smoke.transform.localScale *= (big ? 1 : 0.5f) * DragonContoller.Instance.flameRadius;

			// Ground flames and the screen shake happen on the terrain or anywhere below y =
			// -3.33.
			if(coll.gameObject.name == "TerrainPhysics" || transform.position.y < -3.33f) {
				if(flames > 0) {
					CreateFlames(coll.contacts[0].point);
				}
				GameObject.Find("Background/BackgroundSprite").GetComponentInChildren<Shaker>().Shake(1f);
			}

			// lifes starts at 1, so a big fireball with the upgrade bounces once and is returned
			// on its next hit; every other fireball is returned on its first hit.
			if(lifes == 0 || !big || !DragonContoller.Instance.fireballExplodindNapalm) {
				PoolManager.Instance.GiveBack(gameObject);
				DragonContoller.Instance.ClearFireball(this);
			} else {
				lifes--;
				Ricochet(coll.contacts[0]);
			}
		}
	}

	public void OnCollisionStay2D(Collision2D collision) {
		// timeOut is only reset by Reinit, so 0.1 seconds of contact in total, summed over any
		// collisions, ends the fireball.
		timeOut -= Time.deltaTime;
		if(timeOut <= 0) {
			PoolManager.Instance.GiveBack(gameObject);
			DragonContoller.Instance.ClearFireball (this);
		}
	}

	public void OnCollisionExit2D(Collision2D collision) {
		if(collision.gameObject == collidedBefore) {
			collidedBefore = null;
		}
	}

	public void Explode() {
		GameObject explosion = PoolManager.Instance.Get(explosionPrefab);
		explosion.transform.position = transform.position;
		explosion.transform.localScale *= DragonContoller.Instance.flameRadius;
		// Unlike the collision blast, this one uses the full flameRadius scale, and a mini without
		// the upgrade deals 0 damage.
		explosion.GetComponent<Explosion> ().Init (false, big ? 5 : (DragonContoller.Instance.fireballExplodindNapalm ? 1 : 0));

		GameObject smoke = PoolManager.Instance.Get(smokePrefab);
		v3.Set(0, 0, -1);
		smoke.transform.position = transform.position + v3;
		smoke.transform.localScale *= (big ? 1 : 0.5f) * DragonContoller.Instance.flameRadius;

		if(flames > 0) {
			v3.Set (0, 0.1f, 0);
			CreateFlames(transform.position - v3);
		}

		if(big && napalm > 0) {
			GenerateMiniFireballs();
		}
	}

	public void CreateFlames(Vector2 position) {
		float dx = big ? -0.2f : -0f;
		// A big fireball lays three flames at dx -0.2, 0 and 0.2 and a mini lays one at dx 0; with
		// flameRadius 1 the offsets become -0.3, 0 and 0.3, and the outer two flames are 0.8 the
		// size of the centre one.
		for(int i = 0; i < (big ? 3 : 1); i++) {
			GameObject flameObject = (GameObject) Instantiate(flame);

			v3.Set(position.x + dx * 1.5f * DragonContoller.Instance.flameRadius, -3.8f, 0);
			flameObject.transform.position = v3;
			
			float scale = Random.Range(0.15f, 0.25f) * Mathf.Clamp(DragonContoller.Instance.flameRadius, 0f, 1.5f) * 1.5f;
			v3.Set((1-Mathf.Abs(dx)) * scale, (1-Mathf.Abs(dx)) * scale, 1);
			flameObject.transform.localScale = v3;
			
			flameObject.AddComponent<Fade>();
			flameObject.GetComponent<Fade>().time = 0.5f;
			// The Fade delay and the FlameGround duration match, for example 2.5 seconds at
			// flameRadius 1; the flame prefab must already carry a FlameGround.
			flameObject.GetComponent<Fade>().delay = 0.5f + 2f * DragonContoller.Instance.flameRadius;
			flameObject.GetComponent<FlameGround>().power = DragonContoller.Instance.fireballFlames;
			flameObject.GetComponent<FlameGround>().duration = 0.5f + 2f * DragonContoller.Instance.flameRadius;
			
			flameObject.transform.parent = GameObject.Find ("Background/UnitHolder").transform;
			dx += 0.2f;
		}
	}

	public void BumpExplode() {
		GameObject explosion = PoolManager.Instance.Get (explosionPrefab);
		explosion.transform.position = transform.position;
		explosion.GetComponent<Explosion>().Init(false, big ? 5 : (DragonContoller.Instance.fireballExplodindNapalm ? 1 : 0));
		GenerateMiniFireballs();

		v2.Set (GetComponent<Rigidbody2D> ().velocity.x, 4);
		GetComponent<Rigidbody2D> ().velocity = v2;
	}

	public void GenerateMiniFireballs() {
		List<float> firstVelocitiesX = new List<float> ();
		firstVelocitiesX.Add (-0.5f);
		firstVelocitiesX.Add (-0.25f);
		firstVelocitiesX.Add (0);
		firstVelocitiesX.Add (0.25f);
		firstVelocitiesX.Add (0.5f);

		// Each mini takes one of the five base x speeds and removes it, so no two in one burst
		// share one. It is launched at twice (base ±0.1, 2 to 2.5): a base of 0.25 gives x from
		// 0.3 to 0.7 and y from 4 to 5.
		for(int i = 0; i < napalm; i++) {
			GameObject fireball = PoolManager.Instance.Get(miniFireball);
			fireball.layer = 21;
			v3.Set(0, 0.25f, 0);
			fireball.transform.position = transform.position + v3;
			fireball.transform.localScale =  fireball.transform.localScale * 0.5f;
			fireball.GetComponent<Collider2D>().enabled = true;
			fireball.GetComponent<Animator>().enabled = true;
			fireball.GetComponent<Fireball>().big = false;

			int index = Random.Range(0, firstVelocitiesX.Count);
			float xVel = firstVelocitiesX[index];
			firstVelocitiesX.RemoveAt(index);

			v3.Set(xVel + Random.Range(-0.1f, 0.1f), 2 + Random.Range(0, 0.5f), 0);
			// Minis get napalm 0 and big false, so they never spawn further minis.
			fireball.GetComponent<Fireball>().Init(v3 * 2f, 0, flames);
		}
	}

	public void Cancel() {
		DragonContoller.Instance.ClearFireball (this);
		PoolManager.Instance.GiveBack (gameObject);

		GameObject explosion = PoolManager.Instance.Get(explosionPrefab);
		explosion.transform.position = transform.position;
		explosion.GetComponent<Explosion>().Init();

		GameObject smoke = PoolManager.Instance.Get(smokePrefab);
		v3.Set(0, 0, -1);
		smoke.transform.position = transform.position + v3;
	}

	private void Ricochet(ContactPoint2D contact) {
		Vector3 normal = contact.normal;
		Vector3 direction = Vector3.Reflect((Vector3)dir.normalized, normal).normalized;

		// Bounces flatter than y 0.4 are lifted to (±0.6, 0.4) normalised, about 34 degrees; a
		// shallow hit reflected to (0.98, 0.2) leaves at about (4.99, 3.33) after scaling by 6.
		if(direction.y < 0.4f) {
			direction.y = 0.4f;
			direction.x = direction.x < 0f ? -0.6f : 0.6f;
			direction = direction.normalized;
		}
		
		GetComponent<Rigidbody2D>().velocity = direction * 6f;
	}
}
