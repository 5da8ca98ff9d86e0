/*
 * A boss Guy that switches between ground and flight phases. On the ground, Update marks getBack
 * while it is left of xTargetPosition. Once it is within 0.5 of that x, Update starts FlyUp. FlyUp
 * grows the aura, lifts the boss to y 0 and steers it between the fly points. Every combo-th
 * attack switches on a special attack that sends it to flyPoints[0]. AuraBroken ends the flight
 * and sets a new ground target, and Landing applies fall damage and starts the soldier sounds.
 * ShowRay and HideRay switch a beam that drains one blocked head each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss : Guy {

	public bool flyMode;
	public bool ray;
	public GameObject FallDownSmoke;
	public GameObject GodRay;
	private Vector3 hitEffectPosition;
	public Transform[] flyPoints;
	public ClericAura aura;
	public int targetHead = -1;

	public float specialFactor = 1;
	private int combo = 4;

	private int specialAttackCounter = 0;

	public GameObject BossSword;

	public bool SpeedUpMode = false;

	public GameObject Shout;

	private Transform target;
	public bool attacking;

	void Start () {
		
		// flyPoints is indexed, not resized, so it must already hold at least as many slots as the
		// container has children.
		Transform obj = GameObject.Find ("Background/"+ name + "FlyPoints").transform ;

		for (int i = 0;i<obj.childCount;i++) {
			flyPoints [i] = obj.GetChild(i);
		}
		// Saved so Update can restore the hit effect's place after reparenting it.
		hitEffectPosition = GodRay.transform.FindChild ("HitEffect").transform.localPosition;
		// In challenge 4 or hardcore, combo drops by rotation: rotation 1 gives 3 attacks per
		// special. At 4 or more, every attack triggers the special.
		combo -=  Spawner.Instance.currentChallenge == 4 || mGUI.Instance.hardcore == true? Spawner.Instance.rotation : 0; 
		base.Start ();
	}
	private float flyTimer = 0;
	private Vector3 oldDirection = Vector3.zero;

	private Vector3 direction = Vector3.zero;

	public override void Attack() {
		if (specialAttack) {
			// During a special attack, attacks only go through within 3 units of flyPoints[0].
			// Setting attacking makes FlyUp brake to a stop.
			if ((transform.position-flyPoints [0].position).magnitude <= 3f) {
				attacking = true;
			} else {
				return;
			} 

		}
		base.Attack ();
		specialAttackCounter++;
		if (specialAttackCounter >= combo) {
			specialAttackCounter = 0;
			specialAttack = true;
			target = flyPoints [0];
			// Resetting oldDirection and flyTimer makes the heading blend smoothly toward the new
			// target.
			oldDirection = direction;
			flyTimer = 0;
		}
	}
		
	private IEnumerator FlyUp () {

		target = null;
		oldDirection = Vector3.zero;
		direction = Vector3.zero;
		
		flyTimer = 0;
		// Ends the sound loop that Landing started.
		StopCoroutine ("Soldiers");
		SpeedUpMode = false;


		flyMode = true;
		flying = true;
		dontMove = true;
		StartCoroutine("BossAuraRegeneration");
		yield return new WaitForSeconds (1f);
		animator.SetBool ("Balloon", true);
		GetComponent<Rigidbody2D> ().gravityScale = 0;
		// Rises 1 unit per second times gameSpeed.
		while (transform.position.y < 0) {
			transform.position = transform.position + new Vector3 (0, Time.deltaTime * Logic.gameSpeed, 0);
			yield return null;
		}
		GuardOnly = false;
		dontAttack = false;
		waitWithAttack = false;

		while (flyMode) {
			// A cleared target means a fresh pick. A special attack heads for flyPoints[0].
			// Otherwise a random point from index 1 up is chosen.
			if (!target) {

				oldDirection = direction;
				flyTimer = 0;

				if (specialAttack) {
					target = flyPoints [0];
				} else {
					Transform oldTarget = target;
					do {
						target = flyPoints [Random.Range (1, flyPoints.Length)];
					} while (target == oldTarget);
				}
			} else {
				flyTimer = Mathf.Clamp (flyTimer + Time.deltaTime * Logic.gameSpeed, 0f, 1f);
				// flyTimer reaches 1 in 1/gameSpeed seconds, blending the previous heading into
				// the heading toward the target.
				direction = Vector3.Lerp (oldDirection.normalized, (target.position - transform.position).normalized, flyTimer);

				float distance = (transform.position - target.position).magnitude;
				if (!attacking) {
				// Speed is 1.1 × gameSpeed from 0.5 units out. Nearer, it is distance × 2 clamped
				// to 0.05–1, so 0.3 units gives 0.66 at speed 1.
				GetComponent<Rigidbody2D> ().velocity = Mathf.Clamp (distance < 0.5f ? distance * 2 : 1f, 0.05f, 1f) * direction.normalized *1.1f * Logic.gameSpeed;
				} else {
					GetComponent<Rigidbody2D> ().velocity = Vector2.Lerp (GetComponent<Rigidbody2D> ().velocity, Vector2.zero, Time.deltaTime * 8);
				}

				// On arrival the boss picks another point from index 1 up, repeating until it
				// differs from the point just reached. This needs at least three fly points for
				// the loop to end.
				if ((transform.position - target.position).magnitude < 1f) {
					oldDirection = direction;
					if (attacking) {
						flyTimer = 0f;
					}
					if (specialAttack && !attacking) {
						timer = 0;
					}
					Transform oldTarget = target;
					do {
						target = flyPoints [Random.Range (1, flyPoints.Length)];
					} while (target == oldTarget);
				}
			}
			yield return null;
		}
		animator.SetBool ("FallDown", true);
		animator.SetBool ("Balloon", false);
		waitWithAttack = true;
		dontAttack = true;
		dontMove = true;
		aura.gameObject.SetActive (false);
		GetComponent<Rigidbody2D> ().gravityScale = 1;
	}

	public override void AuraBroken(ClericAura aura) {
		flyMode = false;

		GameObject obj = PoolManager.Instance.Get (this.Smoke);
		obj.transform.position = this.transform.position + new Vector3 (0, 0, -5);
		obj.transform.localScale = obj.transform.localScale * 1.5f;

		animator.SetBool ("FallDown", true);
		animator.SetBool ("Balloon", false);
		waitWithAttack = true;
		dontAttack = true;
		dontMove = true;
		aura.gameObject.SetActive (false);
		GetComponent<Rigidbody2D> ().gravityScale = 1;
		StopCoroutine ("FlyUp");
		// Sends the boss to the far side: x 7 if it fell left of 3, otherwise x -1.
		if (gameObject.transform.position.x < 3) {
			xTargetPosition = 10 - 3;
		} else {
			xTargetPosition = -1;
		}
	}

	public void Landing() {
		GameObject obj = PoolManager.Instance.Get (this.FallDownSmoke);
		obj.transform.position = this.transform.position + new Vector3 (0, 0, -10);
		obj.transform.localScale = obj.transform.localScale * 1.5f;
		// Each landing costs 5 × damageReduction life, clamped to 0..maxLife, and raises
		// specialFactor by 0.1.
		lifeFloat = Mathf.Clamp (lifeFloat - 5f * this.damageReduction, 0 , maxLife);
		specialFactor += 0.1f; 

		dontMove = false;
		SpeedUpMode = true;
		flying = false;
		StartCoroutine ("Soldiers");
	}

	/// <summary>
	/// Two variant-4 cues, then a variant-5 cue every 1.5 s until FlyUp stops it.
	/// </summary>
	private IEnumerator Soldiers() {
		mAudioManager.Instance.PlayVar (4);
		yield return new WaitForSeconds (0.5f);
		mAudioManager.Instance.PlayVar (4);
		yield return new WaitForSeconds (1f);
		while (true) {
			mAudioManager.Instance.PlayVar (5);
			yield return new WaitForSeconds (1.5f);
		}
	}

	void Update () {
		base.Update ();
		if (!isAlive)
			return;
		// isAlive turns false here, so the early return stops this from running on later frames.
		if (lifeFloat <= 0) {
			isAlive = false;
			StartCoroutine ("DieCorouting");
		
		} 
	

		if (!flyMode) {
			if (transform.position.x < xTargetPosition && !GuardOnly) {
				getBack = true;
			} else {
				getBack = false;
			}
		}

		if (GuardOnly || flyMode) {
			getBack = false;
		}

		if (!GuardOnly && !flyMode) {
			if (Mathf.Abs (transform.position.x - xTargetPosition) < 0.5f) {
				
				// StartCoroutine runs FlyUp until its first yield, which has already set flyMode.
				// So the next frame does not start it again.
				StartCoroutine ("FlyUp");

			}
		}

		Shout.SetActive (!GuardOnly && !flyMode);
		if (ray && targetHead >= 0) {
			GodRay.SetActive (true);
			Vector3 dir = GodRay.transform.position - (DragonContoller.Instance.Heads [targetHead].transform.position + new Vector3 (0.25f , 0, 0));
			dir.z = 0;
			Vector3 startPosition = GodRay.transform.position;
			startPosition.z = 0;
			// The beam's x scale is 2.9 × the distance to a point 0.25 right of the head; a 2-unit
			// gap gives 5.8.
			float distance = dir.magnitude * 2.9f;
			Debug.Log ("distance: " + distance);
			dir = dir.normalized;
			GodRay.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, (transform.position.x < 0 ? -180 : 180) -Guy.AngleSigned (dir, startPosition + new Vector3 (100, 0, 0), Vector3.forward)));

			Transform hit = GodRay.transform.FindChild ("HitEffect");
			GodRay.transform.localScale = new Vector3 (distance, 0.5f, 1);
			hit.gameObject.SetActive (true);
			// Setting the parent this way keeps world scale, so after reparenting the hit effect
			// stays 0.5 in size however far the beam stretches.
			hit.parent = null;
			hit.localScale = new Vector3 (0.5f, 0.5f, 1);
			hit.parent = GodRay.transform;
			hit.localRotation = Quaternion.identity;
			hitEffectPosition.z = -1;
			hit.localPosition = hitEffectPosition;
		
				// Drains 25 per second, scaled by gameSpeed, for as long as the ray stays on.
				DragonContoller.Instance.Damage (Time.deltaTime * Logic.gameSpeed * 25f, targetHead);


		} else {
			GodRay.SetActive (false);
		}
	}
		




	private IEnumerator DieCorouting () {
		mGUI.Instance.BossFade.fade = false;
	RemoveAura(true);
	Vector3 offset = new Vector3 (0, 0.5f, -10);
	// Five smokes at random offsets within ±0.5, each 0.25–0.5 s apart. A larger final smoke and
	// the explosion follow before Die.
	for (int i = 0; i < 5; i++) {
		GameObject obj = PoolManager.Instance.Get (this.Smoke);
		Vector3 random = new Vector3 (Random.Range (-0.5f, 0.5f), Random.Range (-0.5f, 0.5f), 0);
		obj.transform.position = this.transform.position + random + offset;
		obj.transform.localScale = obj.transform.localScale * 1.5f;

		mAudioManager.Instance.WeaponAttack(7);
			yield return new WaitForSeconds (Random.Range (0.25f, 0.5f));
	}
		GameObject final = PoolManager.Instance.Get (this.Smoke);
		final.transform.position = this.transform.position + offset;
		final.transform.localScale = final.transform.localScale * 2.5f;

		this.ExplodeInAllDirections (2.5f, false);
		Die ();
		mGUI.Instance.BossFade.fade= true;
	
	}

	private IEnumerator BossAuraRegeneration() {
		aura.gameObject.SetActive (true);
		while (aura.transform.localScale.x < 1) {
			// The scale grows by 4 × deltaTime of itself each frame, roughly exponentially: about
			// 0.58 s from 0.1 to 1. A zero scale never grows.
			aura.transform.localScale = aura.transform.localScale + aura.transform.localScale * Time.deltaTime * 4;
			yield return null;
		}
		aura.GetComponent<Collider2D> ().enabled = true;
		aura.lifes = aura.maxLifes;
	}

	public void ShowRay() {
		mAudioManager.Instance.DragonShot(0);
		ray = true;
		// Head 0–3 is blocked while the beam hits it.
		targetHead = Random.Range (0, 4);
		DragonContoller.Instance.BlockHead(targetHead);
	}

	public void HideRay() {
		ray = false;
		// The index is passed now because targetHead is cleared on the next line. The head
		// unblocks 1 s later.
		StartCoroutine ("ReleaseHead", targetHead);
		targetHead = -1;
		attacking = false;
	}

	private IEnumerator ReleaseHead (int head) {
		yield return new WaitForSeconds (1);
		DragonContoller.Instance.UnblockHead(head);
	}

}
