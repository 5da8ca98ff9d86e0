/*
 * A Guy variant whose attack fires a volley of three shots at randomly chosen dragon heads, all
 * inside one coroutine. Attack only starts that coroutine when the unit is alive, carries no
 * riders and is not already attacking. The coroutine holds waitWithAttack true while it runs. When
 * it finishes, it sets dontAttack and reloads timer with attackCooldown. Update runs a one-time
 * death effect once life reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bomber : Guy {

	public GameObject Canon;

	public GameObject CanonSmoke;


	private void Start () {

		base.Start ();
	}

	public override void Attack() {
		if (isAlive) {
			// AttackRoutine sets waitWithAttack on its first step, so repeated calls during a
			// volley start no second routine.
			if (riders.Count == 0 && !waitWithAttack) {
				StartCoroutine ("AttackRoutine");
			}
		}
	}

	private IEnumerator AttackRoutine() {
		
		waitWithAttack = true;
		for (int i = 0; i < 3; i++) {
			// The integer overload of Random.Range excludes the upper bound, so the index is 0 to
			// 3.
			int headIndex = Random.Range (0, 4);
			Transform head = DragonContoller.Instance.Heads [headIndex].transform;

			// The barrel points along the cannon's local left, so the aim direction comes from
			// rotating Vector3.left.
			Vector2 CanonDir = Canon.transform.rotation * Vector3.left;
			Vector2 HeadDir = head.position - Canon.transform.position;

			CanonDir = CanonDir.normalized;
			HeadDir = HeadDir.normalized;
			// Only the y parts of the two unit vectors are compared, with a 0.05 tolerance. The
			// cannon turns 45 degrees per second times gameSpeed toward the head. Both directions
			// are recomputed after each frame because the head can move.
			while (Mathf.Abs (CanonDir.y - HeadDir.y) > 0.05f) {
				float angle = Canon.transform.rotation.eulerAngles.z;
				angle += (CanonDir.y > HeadDir.y ? Time.deltaTime : -Time.deltaTime) * 45 * Logic.gameSpeed;
				Canon.transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));
				yield return null;
				CanonDir = Canon.transform.rotation * Vector3.left;
				HeadDir = head.position - Canon.transform.position;
				CanonDir = CanonDir.normalized;
				HeadDir = HeadDir.normalized;
			}

			yield return new WaitForSeconds (0.1f);
			// Leaving here also skips the state resets after the loop.
			if (!isAlive) {
				yield break;
			}
			// The smoke is parented to the slot so the local offset (-0.25, 0, 0) is applied in
			// slot space. It is then unparented so it stays put in the world.
			GameObject obj = PoolManager.Instance.Get (CanonSmoke);
			obj.transform.parent = MissleSlot.transform;
			obj.transform.localPosition = new Vector3 (-0.25f,0,0);
			obj.transform.rotation = Quaternion.identity;
			obj.transform.parent = null;

			mAudioManager.Instance.WeaponAttack (11);
			ReleaseMissleInternal (headIndex);



			// Recoil moves the cannon 0.1 units along its local right, opposite the barrel, at a
			// rate of 3 times gameSpeed shaped by CanonCurve (about 0.33 s at speed 1). The body
			// is then pushed with velocity (3, 0). The cannon returns linearly over about 2 s.
			Vector3 impact = Canon.transform.rotation * Vector3.right;
			impact = impact.normalized * 0.1f;
	

			Vector3 startPosition = Canon.transform.localPosition;
			Vector3 endPosition = startPosition + impact;
			float timerCanon = 0;

			while (timerCanon < 1f) {
				timerCanon =  Mathf.Clamp (timerCanon + Time.deltaTime * 3*Logic.gameSpeed , 0f, 1f);
				Canon.transform.localPosition = Vector3.Lerp (startPosition, endPosition, CanonCurve.Evaluate(timerCanon) ); 
				yield return null;

			}
			GetComponent<Rigidbody2D>().velocity = new Vector2 (3, 0);

			impact = Canon.transform.rotation * Vector3.left;
			impact = impact.normalized * 0.1f;


			startPosition = Canon.transform.localPosition;
			endPosition = startPosition + impact;
			timerCanon = 0;
			while (timerCanon < 1f) {
				timerCanon =  Mathf.Clamp (timerCanon + Time.deltaTime * 0.5f*Logic.gameSpeed , 0f, 1f);
				Canon.transform.localPosition = Vector3.Lerp (startPosition, endPosition, timerCanon);

				yield return null;

			}


		}
		dontAttack = true;
		waitWithAttack = false;
		timer = attackCooldown;

	}

	/// <summary>
	/// Does nothing when no missile prefab is set.
	/// </summary>
	protected override void ReleaseMissleInternal(int head) {
		if (missle != null) {
			GameObject missleObj = PoolManager.Instance.Get(missle);
			missleObj.transform.position = MissleSlot.transform.position;
			missleObj.transform.rotation = MissleSlot.transform.rotation;
			missleObj.transform.localScale = MissleSlot.transform.lossyScale;
			// The transform terms cancel, so dir is the head position minus the slot position. For
			// a slot at (1, 2) and a head at (4, 6), dir is (3, 4) and the velocity is (15, 20),
			// always speed 25, with gravity off so the path is straight.
			Vector2 target = Logic.V2(DragonContoller.Instance.Heads[head].transform.position);
			Vector3 dir = Vector3.zero;
			dir.x = target.x - transform.position.x - (MissleSlot.transform.position.x - transform.position.x);
			dir.y = target.y - transform.position.y - (MissleSlot.transform.position.y - transform.position.y);
			missleObj.GetComponent<Rigidbody2D> ().velocity = dir.normalized * 25;
			missleObj.GetComponent<Rigidbody2D> ().gravityScale = 0f;
				if (missleObj.GetComponent<Missle>()) {
					missleObj.GetComponent<Missle>().guyId = id;
				}
			}
		}

	private void Update () {
		// DieCourotine clears UseDieCoroutine, so the effect runs once.
		if (lifeFloat <= 0 && isAlive && UseDieCoroutine) {
			DieCourotine ();
		}
	
		base.Update ();
	}

	public void DieCourotine() {
		if (isAlive) {
			dontMove = true;
			waitWithAttack = true;


			// z -10 places the smoke in front of the sprite.
			GameObject obj = PoolManager.Instance.Get (this.Smoke);
			obj.transform.position = this.transform.position + new Vector3 (0, 0, -10);
			obj.transform.localScale = Vector3.one * 0.5f;

			mAudioManager.Instance.WeaponAttack (7);
			this.ExplodeInAllDirections (0.5f);
			UseDieCoroutine = false;
		}
	}
}
