/*
 * When a collider that carries a Guy enters this trigger, it gives the dragon bonus health, bursts
 * the mosquito's crash smoke, plays GUI sound 13 and has the parent BonusHolder hide the pickup.
 */
using UnityEngine;

public class BonusHealth : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.GetComponent<Guy> ()) {
			DragonContoller.Instance.BonusHealth ();
			Spawner.Instance.flappyMosquito.GetComponent<FlappyMosquito> ().smokeCrash.gameObject.SetActive (true);
			Spawner.Instance.flappyMosquito.GetComponent<FlappyMosquito> ().smokeCrash.Burst ();
			Spawner.Instance.flappyMosquito.GetComponent<FlappyMosquito> ().smokeCrash.gameObject.SetActive (false);
			mAudioManager.Instance.PlayGui (13);
			GetComponentInParent <BonusHolder> ().Hide();
		}
	}
}
