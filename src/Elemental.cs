/*
 * A Guy that arrives as a projectile and later hovers. Fired waits the given time, then stops its
 * fall. It re-enables its collider, turns upright in 0.1 s and drifts along the xPath/yPath curves
 * around the point where it stopped. Reinit resets the animator, the Missle component and the
 * color, so a pooled copy can be reused. Shock flickers the sprite and jitters its body parts,
 * then drops them one by one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Elemental : Guy {


	protected void Start () {
		base.Start ();
	}

	public AnimationCurve xPath;
	public AnimationCurve yPath;
	private Vector3 rootPosition;
	private float elementalMoveTimer = 0;

	public void Fired(float time) {
		StartCoroutine ("ShowSentence", time);
	}

	public override void Reinit(GameObject obj) {
		elementalMoveTimer = 0;
		animator.SetBool ("Elemental", false);
		animator.SetBool ("FallDown", false);
		GetComponent<Missle> ().enabled = true;
		base.Reinit (obj);
		Colorize (Color.white);
	}

	private IEnumerator ShowSentence(float time) {
		// No collisions or attacks while it is in flight; both return once it hovers.
		DisableCollider ();
		dontMove = true;
		dontAttack = true;
		animator = GetComponent<Animator> ();
		animator.SetBool ("Elemental", true);
		animator.SetBool ("FallDown", true);
		float timeToRotate = 0.1f;
		yield return StartCoroutine (Timer.Instance.WaitForSeconds (time));
		GetComponent<Rigidbody2D> ().gravityScale = 0f;
		// The hover path is centered on this point.
		rootPosition = transform.position;
		GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
		GetComponent<Missle> ().fading = true;
		Vector3 euler = transform.eulerAngles;
		float timer = 0;
		animator.SetBool ("FallDown", false);
		GetComponent<Missle> ().enabled = false;
		EnableCollider ();
		while (timer < 1f) {
			// The rotation takes 0.1 s of unscaled time, ignoring gameSpeed.
			timer = Mathf.Clamp (timer + Time.deltaTime / timeToRotate, 0f , 1f);
			transform.eulerAngles = Vector3.Lerp (euler, Vector3.zero, timer);
			yield return null;
		}
		dontAttack = false;

	}

	protected override void ProcessMove() {
		if (!isAlive)
			return;
		
		
		// Zero gravity is the signal that hovering has begun. ShowSentence and Shock both set it.
		if (GetComponent<Rigidbody2D>().gravityScale == 0) {
			// At gameSpeed 1 with no freeze, one loop takes 1 / 0.15 ≈ 6.7 s; freeze 0.5 doubles
			// that. Curve values are doubled into world offsets.
			elementalMoveTimer = Mathf.Clamp (elementalMoveTimer + Time.deltaTime * Logic.gameSpeed * (1-freeze) * 0.15f,0f,1f);
			transform.position = rootPosition + new Vector3 (xPath.Evaluate(elementalMoveTimer) * 2f, yPath.Evaluate(elementalMoveTimer) *2, 0);
			if (elementalMoveTimer == 1f) {
				elementalMoveTimer = 0;
			}
		}
	}


	protected override IEnumerator Shock() {
		float dropDownDelay = 0.05f;
		bool white = true;
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		GetComponent<Rigidbody2D>().gravityScale = 0;
		// Ten flicker steps 0.05 s apart alternate white and black. Each step moves four body
		// slots in a random direction by 1–5 × deltaTime.
		for (int i = 0; i < 10; i++) {
			Colorize (white ? Color.white : Color.black);
			white = !white;
				float minFactor = 1f;
				float maxFactor = 5f;
				// Logic.v3 is a shared vector reused for each slot's offset.
				Logic.v3.Set(Random.Range(-1f,1f), Random.Range(-1f,1f),0);
				transform.FindChild("HandMainSlot").transform.position = transform.FindChild("HandMainSlot").transform.position + Logic.v3 * Random.Range (minFactor,maxFactor) * Time.deltaTime;
			Logic.v3.Set(Random.Range(-1f,1f), Random.Range(-1f,1f),0);
				transform.FindChild("BodySlot").transform.position = transform.FindChild("BodySlot").transform.position + Logic.v3 * Random.Range (minFactor,maxFactor) * Time.deltaTime;
			Logic.v3.Set(Random.Range(-1f,1f), Random.Range(-1f,1f),0);
				transform.FindChild("HandFrontSlot").transform.position = transform.FindChild("HandFrontSlot").transform.position + Logic.v3 * Random.Range (minFactor,maxFactor) * Time.deltaTime;
			Logic.v3.Set(Random.Range(-1f,1f), Random.Range(-1f,1f),0);
				transform.FindChild("HeadSlot").transform.position = transform.FindChild("HeadSlot").transform.position + Logic.v3 * Random.Range (minFactor,maxFactor) * Time.deltaTime;
			yield return new WaitForSeconds (0.05f);
		}
		this.C (0.25f, 0.25f, 0.25f, 1f);
		Colorize (Logic.c);
		// The hands drop first, then the body at 90 and the head at -90, each 0.05 s after the
		// last.
		DropDown (transform.FindChild ("HandMainSlot"), 0);
		DropDown (transform.FindChild ("HandFrontSlot"), 0);
		yield return new WaitForSeconds (dropDownDelay);
		DropDown (transform.FindChild ("BodySlot"), 90f);
		yield return new WaitForSeconds (dropDownDelay);
		DropDown (transform.FindChild ("HeadSlot"), -90f);
	}
}
