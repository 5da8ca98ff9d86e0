/*
 * Ground flame that starts the flames sound on Start, warms each Guy entering its trigger with the
 * set power and duration, and stops that sound when destroyed if the audio manager still exists.
 */
using UnityEngine;

public class FlameGround : MonoBehaviour {
	public float power = 1f;
	public float duration = 2f;

	private int soundId = -1;

	void Start() {
		soundId = mAudioManager.Instance.Flames();
	}

	void OnTriggerEnter2D(Collider2D coll) {
		Guy guy = coll.GetComponent<Guy>();
		if(guy) {
			guy.WarmUpFlame(power, duration);
		}
	}

	public void OnDestroy() {
		if(mAudioManager.Instance != null) {
			mAudioManager.Instance.Stop(soundId);
		}
	}
}
