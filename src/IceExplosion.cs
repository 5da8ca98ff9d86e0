/*
 * Pooled ice burst: Init moves it to z = -10, plays a sound and, unless units are ignored, slows
 * Guy units within radius 1, found directly or through a child collider's parent Guy, skipping any
 * unit inside a ClericAura. TriggerFinish returns it to the pool with the animation frozen, and
 * Reinit resumes the animation.
 */
using UnityEngine;

public class IceExplosion : Logic {
	void Start () {
		base.Start ();
	}

	void Update () {
	}

	void TriggerFinish() {
		PoolManager.Instance.GiveBack(gameObject);
		GetComponent<Animator>().speed = 0f;
	}

	public override void Reinit(GameObject obj) {
		GetComponent<Animator>().speed = 1f;
	}

	public void Init() {
		Init (false);
	}

	public void Init(bool ignoreUnits) {
		transform.position = new Vector3(transform.position.x, transform.position.y, -10);
		mAudioManager.Instance.DeathSound(3);
		if (!ignoreUnits) {
			CheckCollisions ();
		}
	}

	private void CheckCollisions() {
		Collider2D[] cols = Physics2D.OverlapCircleAll (new Vector2(transform.position.x, transform.position.y), 1f);
		ClericAura[] auras = FindObjectsOfType<ClericAura>();
		// The cap is truncated, so 2.9 targets allows 2; aura-protected units do not use it up,
		// and the remaining colliders are left untouched once it reaches 0.
		int count = (int) DragonContoller.Instance.iceMaxTargets;
		foreach (Collider2D col in cols) {
			if(count <= 0) {
				return;
			}

			if (col.gameObject.layer==12 || col.gameObject.layer==20) {
				if(col.gameObject.activeInHierarchy) {
					if(col.GetComponent<Guy>()) {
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
						col.GetComponent<Guy>().Slow(false);
						count--;
					} else {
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
							col.transform.parent.GetComponent<Guy>().Slow(false);
							count--;
						}
					}
				}
			}
		}
	}
}
