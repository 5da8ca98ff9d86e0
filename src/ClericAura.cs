/*
 * A shield that trails a followed object and keeps a life count. It shows a health bar and a color
 * tied to that count, and runs a looping shield sound while life remains. At zero it notifies the
 * owning Guy through AuraBroken, bursts particles and disables its collider. Regen refills it from
 * the spawner's settings.
 */
using UnityEngine;

public class ClericAura : MonoBehaviour {

	public GameObject follow;

	public Color[] colors;

	[HideInInspector]
	public float lifes = 3;
	[HideInInspector]
	public float maxLifes = 3;

	public SimpleProgressBar hpBar;

	public bool autoControllLife;

	public bool useDamage = false;

	private bool sound  = false;

	void Start () {
		if (autoControllLife) {
			lifes = Spawner.Instance.GetShieldLife();
		}
		maxLifes = lifes;
		// Detached so it can lag behind follow through LateUpdate instead of moving rigidly with
		// it.
		transform.parent = null;
		originalScale = transform.localScale.x;
	}
	public float originalScale = 1;

	void LateUpdate() {
		// Each frame it closes 10 × deltaTime of the remaining gap and cancels any rotation.
		transform.position = Vector3.Lerp (transform.position, follow.transform.position, Time.deltaTime * 10);
		transform.rotation = Quaternion.identity;

	}
	void Update () {
		lifes = Mathf.Clamp (lifes,0, maxLifes);
		// The bar shows only while the shield is damaged.
		if (hpBar && lifes != maxLifes) {
			hpBar.gameObject.SetActive (true);
			hpBar.SetValue (lifes/maxLifes, false);
		} else if (hpBar) {
			hpBar.gameObject.SetActive (false);
		}
		if (lifes > 0) {
			if (!sound) {
				mAudioManager.Instance.ShieldLoopEnable (true);
				sound = true;
			}
			if (hpBar)
			GetComponent<SpriteRenderer> ().color = Color.Lerp (colors [1], colors [3], lifes / maxLifes);
		} else {
			if (mAudioManager.Instance && sound) {
				mAudioManager.Instance.ShieldLoopEnable (false);
				sound = false;
			}
		}

	}

	public void Damage(float damage) {
		if (lifes > 0) {
			// With useDamage the amount is subtracted; otherwise every hit costs exactly one life,
			// so a 3-life shield takes 3 hits.
			if (useDamage) {
				lifes -= damage;
			} else {
				lifes--;
			}
			if (lifes <= 0) {
				if (mAudioManager.Instance && sound) {
					mAudioManager.Instance.ShieldLoopEnable (false);
					sound = false;
				}
				mAudioManager.Instance.PlayVar(3);

				// GetComponentInParent searches the followed object and then its ancestors.
				follow.transform.GetComponentInParent<Guy>().AuraBroken(this);
				mGUI.Instance.particlesOnBuy.transform.position = transform.position;
				mGUI.Instance.particlesOnBuy.color = GetComponent<SpriteRenderer> ().color;
				mGUI.Instance.particlesOnBuy.color.a = 1;
				mGUI.Instance.particlesOnBuy.scale = 2f;
				mGUI.Instance.particlesOnBuy.Burst();
				// The burst uses scale 2, after which the shared emitter goes back to 1.25.
				mGUI.Instance.particlesOnBuy.scale = 1.25f;
				GetComponent<Collider2D> ().enabled = false;
			}
		}
	}

	public void Regen() {
		if (autoControllLife) {
			lifes = Spawner.Instance.GetShieldLife();
		} else {
			// In challenge 4 the value is rotation × 10; otherwise it refills to the current
			// maximum. Either way it becomes the new maximum.
			lifes = Spawner.Instance.currentChallenge == 4 ? Spawner.Instance.rotation * 10 : maxLifes;
		}
		maxLifes = lifes;
	}

	private void OnDisable() {
		// The sound flag keeps the loop from being switched off twice.
		if (sound) {
			if (mAudioManager.Instance && sound) {
				mAudioManager.Instance.ShieldLoopEnable (false);
				
			}
			sound = false;
		}
	}

	private void OnDestroy() {
		if (sound) {
			if (mAudioManager.Instance && sound) {
				mAudioManager.Instance.ShieldLoopEnable (false);
				
			}
			sound = false;
		}
	}
}
