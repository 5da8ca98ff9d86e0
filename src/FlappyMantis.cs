/*
 * Drives a rigidbody up and down from mouse input, ignored while the GUI reports a last click.
 * Holding the button pulls power toward maxPower, scaled down by the Guy freeze value; releasing
 * pulls it toward -9.375. Vertical velocity eases toward power times (1 - freeze). A looping sound
 * plays while the button is held.
 */
using UnityEngine;

public class FlappyMantis : MonoBehaviour {

	int sound = -1;
	
	public float power = 1;
	float maxPower = 7.5f;

	void Update () {

		GetComponent<Animator> ().SetBool ("FallDown", mGUI.Instance.lastClicked.Length <= 0 && Input.GetMouseButton (0));
		GetComponent<Animator> ().SetFloat ("Speed",transform.position.y<-3 && !GetComponent<Animator> ().GetBool ("FallDown") ? -1 : 0);
		if ( mGUI.Instance.lastClicked.Length <= 0 && Input.GetMouseButton(0)) {
			if (transform.position.y < 3.5f) {
				// This kicks power to full only when the body is almost still and power is low, so
				// it can lift off.
				if (Mathf.Abs (GetComponent<Rigidbody2D> ().velocity.y) < 0.01f && power < 1.5f) {
					power = maxPower;
				}
			}
		}

		if ( mGUI.Instance.lastClicked.Length <= 0 && Input.GetMouseButton(0)) {
			if (transform.position.y > 3.75f) {
				// Above y 3.75 the hold turns into a downward push.
				power = -5;
			}
		}


		GetComponent<Rigidbody2D> ().velocity  = new Vector2(0, Mathf.Lerp (GetComponent<Rigidbody2D> ().velocity.y,power*(1-GetComponent<Guy>().freeze),Time.deltaTime*14));

		power = Mathf.Lerp (power, mGUI.Instance.lastClicked.Length <= 0 && Input.GetMouseButton(0) ? Mathf.Lerp (maxPower,0,GetComponent<Guy> ().freeze) : -maxPower*1.25f, Time.deltaTime*4);

		if (mGUI.Instance.lastClicked.Length <= 0 && Input.GetMouseButtonDown (0) && sound == -1) {
			sound = mAudioManager.Instance.PlayVar (10);
			mAudioManager.Instance.GetSound (sound).loop = true;
		}
		// && binds tighter than ||, so this branch runs whenever lastClicked is non-empty,
		// whatever sound holds.
		if (mGUI.Instance.lastClicked.Length>0 || !Input.GetMouseButton (0) && sound != -1) {
			mAudioManager.Instance.Stop (sound);
			sound = -1;
		}
	}
}
