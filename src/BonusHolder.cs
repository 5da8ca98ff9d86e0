/*
 * Shows a bonus pickup now and then. AutoShow waits until the dragon controller exists with
 * madFlappy set. It then loops, waiting a random delay that grows with play time before each Show.
 * Show resets the movers and starts a timed hide, and Hide cancels that timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusHolder : MonoBehaviour {

	public Mover vertical;

	public Mover horizontal;

	public GameObject Bonus;

	void Start () {
		Bonus.SetActive (false);
		StartCoroutine ("AutoShow");
	}

	IEnumerator AutoShow() {
		while (!DragonContoller.Instance || !DragonContoller.Instance.madFlappy) {
			yield return null;
		}
		while (true) {
			if (DragonContoller.Instance) {
				// With totalGameTime 60 the factor is 2, so the wait is 30–45 s plus 60–90 s, that
				// is 90–135 s.
				yield return new WaitForSeconds (Random.Range (30f,45f) + Random.Range (30f,45f) * (DragonContoller.Instance.totalGameTime / 30));
				Show ();
			} else {
				yield return null;
			}
		}
	}

	void Update () {
		
	}

	public void Show() {
		vertical.transform.position = new Vector3 (-12, 0, 0);
		vertical.timer = Random.Range (0f, 1f);
		horizontal.timer = 0;
		Bonus.SetActive (true);
		// The pickup hides on its own after 1 / timerFactor seconds, for example 5 s when
		// timerFactor is 0.2.
		StartCoroutine ("KillDelay", 1f / horizontal.timerFactor);
	}

	public void Hide() {
		StopCoroutine ("KillDelay");
		Bonus.SetActive (false);
	}

	IEnumerator KillDelay (float time) {
		yield return new WaitForSeconds (time);
		Bonus.SetActive (false);
	}
}
