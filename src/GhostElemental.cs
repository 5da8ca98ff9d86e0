/*
 * Flies a ghost between randomly chosen fly points, turning smoothly from its old heading toward
 * each new target.
 */
using UnityEngine;

public class GhostElemental : Guy {

	public Transform[] flyPoints;
	Vector3 oldDirection = Vector3.zero;
	Vector3 direction = Vector3.zero;
	float flyTimer;
	Transform target;
	// Use this for initialization
	void Start () {

		// flyPoints must already hold at least as many slots as the root has children; the loop
		// fills them and does not resize the array.
		Transform flyPointsRoot = GameObject.Find ("Background/ArchMageFlyPoints").transform;
		for (int i = 0; i < flyPointsRoot.childCount; i++) {
		
			flyPoints [i] = flyPointsRoot.GetChild (i);
		}

		base.Start ();
	}

	// Update is called once per frame
	new protected void Update () {
		base.Update ();
		if (!isAlive)
			return;
		// With no target yet, lastTarget is null, so the first pick is accepted.
		if (target == null) {
			oldDirection = direction;
			flyTimer = 0;
			Transform lastTarget = target;
			do {
				target = flyPoints [Random.Range (0, flyPoints.Length)];
			} while(target == lastTarget);
		} else {
			// The turn from the old heading to the new one takes 1/gameSpeed seconds; a new point,
			// different from the current one, is chosen within one unit.
			flyTimer = Mathf.Clamp (flyTimer + Time.deltaTime * Logic.gameSpeed, 0, 1);
			direction = Vector3.Lerp (oldDirection.normalized, (target.position - transform.position).normalized, flyTimer);
			GetComponent<Rigidbody2D> ().velocity = direction.normalized * 1.5f * Logic.gameSpeed;

			if ((V2 (transform.position) - V2 (target.position)).magnitude < 1) {
				oldDirection = direction;
				flyTimer = 0;
				Transform lastTarget = target;
				do {
					target = flyPoints [Random.Range (0, flyPoints.Length)];
				} while(target == lastTarget);
			}
		}


	}
}
