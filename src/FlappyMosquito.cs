/*
 * Flaps on each click, with repeats every 0.175 seconds while held, and shows crash smoke below y
 * -2.75.
 */
using UnityEngine;

public class FlappyMosquito : MonoBehaviour {

	public ParticleBurst smokeCrash;
	public bool clicked;
	float timer;

	public AnimationCurve Curve;

	void Start(){
		smokeCrash.gameObject.SetActive (false);
	}

	void Update(){
		timer-=Time.deltaTime;

		// A fresh press flaps at once; holding waits for the timer.
		if (timer<=0 && Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) {
			if (transform.position.y < 6) {
				timer = 0.175f;
				GetComponent<Animator> ().SetTrigger ("Squeeze");
				clicked = true;
			}
		}

		// The smoke is toggled only when the height test changes.
		if (smokeCrash.gameObject.activeSelf != transform.position.y < -2.75f){
			smokeCrash.gameObject.SetActive( transform.position.y < -2.75f);
			if (transform.position.y < -2.75f) {
				StartCoroutine (smokeCrash.AutoBurst ());
			}
		}
	}
}
