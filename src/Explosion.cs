/*
 * Pooled blast effect: Init plays a sound and, unless units are ignored, damages Guy units near
 * its position once, and TriggerFinish returns it to the pool. Hits are limited to a horizontal
 * band that fireball-protecting units can narrow, and units inside any ClericAura collider are
 * skipped. AddAchievement must be set before Init for kills to count, and Reinit restores the
 * defaults for reuse.
 */
using UnityEngine;

public class Explosion : Logic {
	private float damage = 1f;
	public bool AddAchievement = false;

	void Start() {
		base.Start ();
	}

	void Update() {
	}

	void TriggerFinish() {
		PoolManager.Instance.GiveBack(gameObject);
		// Freezes the animation so the pooled object stays idle; Reinit sets the speed back to 1.
		GetComponent<Animator>().speed = 0f;
	}

	public override void Reinit(GameObject obj) {
		damage = 1f;
		AddAchievement = false;
		GetComponent<Animator>().speed = 1f;
	}

	public void Init() {
		Init (false, 1f);
	}

	public void Init(bool ignoreUnits, float damage) {
		this.damage = damage;
		mAudioManager.Instance.WeaponAttack(7);
		if(!ignoreUnits) {
			CheckCollisions();
		}
	}

	private void CheckCollisions() {
		v2.Set (transform.position.x, transform.position.y);
		Collider2D[] cols = Physics2D.OverlapCircleAll(v2, 0.75f);
		// The band starts one unit either side of the centre: at x = 2 with a protector at 2.5,
		// limitRight becomes 2.5, and units at 2.5 or beyond are not hit, the protector included.
		float limitRight = transform.position.x + 1;
		float limitLeft = transform.position.x - 1;
		foreach(Collider2D col in cols) {
			// Protectors are active layer-20 Guy units with ProtectFromFireballs that are not a
			// Tower, Ship or Trebuchet; only those right of centre shrink the right limit.
			if(col.GetComponent<Guy>() && col.GetComponent<Guy>().ProtectFromFireballs &&
				col.gameObject.layer == 20 && col.gameObject.activeInHierarchy) {
				if(col.transform.position.x > transform.position.x &&
					!col.GetComponent<Tower>() &&
					!col.GetComponent<Ship>() &&
					!col.GetComponent<Trebuchet>()) {
					limitRight = Mathf.Min(col.transform.position.x, limitRight);
				}
			}
		}

		// Same test mirrored: the nearest protector left of centre raises limitLeft.
		foreach(Collider2D col in cols) {
			if(col.GetComponent<Guy>() && col.GetComponent<Guy>().ProtectFromFireballs &&
				col.gameObject.layer == 20 && col.gameObject.activeInHierarchy) {
				if(col.transform.position.x < transform.position.x &&
					!col.GetComponent<Tower>() &&
					!col.GetComponent<Ship>() &&
					!col.GetComponent<Trebuchet>()) {
					limitLeft = Mathf.Max(col.transform.position.x, limitLeft);
				}
			}
		}

		// Gathered once per blast and reused for every collider checked below.
		ClericAura[] auras = FindObjectsOfType<ClericAura>();

		foreach(Collider2D col in cols) {
			if(col.gameObject.layer == 12 || col.gameObject.layer == 20) {
				if(col.gameObject.activeInHierarchy) {
					if(col.transform.position.x < limitRight) {
						if(col.transform.position.x > limitLeft) {
							if(col.GetComponent<Guy>()) {
								bool ignore = false;
								// A unit whose position lies inside any aura collider is skipped
								// entirely.
								foreach(ClericAura aura in auras) {
									if(aura.GetComponent<Collider2D>().OverlapPoint(col.transform.position)) {
										ignore = true;
									} else {
									}
								}
								if(ignore) {
									continue;
								}

								// Read before Explode so that only kills caused by this blast add
								// to the Bombs achievement.
								bool wasAlive = col.GetComponent<Guy>().isAlive;
								// The first argument is the signed horizontal offset from the
								// blast centre, negative for units on the left.
								col.GetComponent<Guy>().Explode(col.transform.position.x - transform.position.x, damage, false);
								if(wasAlive && !col.GetComponent<Guy>().isAlive && AddAchievement) {
									AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Bombs, 1);
								}
							} else {
								// Colliders without their own Guy still count when their parent
								// has one; the aura test and the offset both use the child
								// collider's position.
								if(col.transform.parent && col.transform.parent.GetComponent<Guy>()) {
									bool ignore = false;
									foreach(ClericAura aura in auras) {
										if(aura.GetComponent<Collider2D>().OverlapPoint(col.transform.position)) {
											ignore = true;
										} else {
										}
									}
									if(ignore) {
										continue;
									}

									bool wasAlive = col.transform.parent.GetComponent<Guy>().isAlive;
									col.transform.parent.GetComponent<Guy>().Explode(col.transform.position.x - transform.position.x, damage, false);

									if(wasAlive && !col.transform.parent.GetComponent<Guy>().isAlive && AddAchievement) {
										AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Bombs, 1);
									}
								}
							}
						}
					}
				}
			}
		}
	}

}
