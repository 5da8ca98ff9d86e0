/*
 * Mine that arms after triggetTime seconds, yellow while counting down and green once armed, then
 * detonates on the first Guy collider, or child of a Guy, that touches it. Detonation drives the
 * attached Fireball: the shared hit counts are cleared, and the fireball is briefly activated,
 * given no velocity and the controller's napalm and flame levels, exploded and hidden again. The
 * mine then deactivates, resets its timer to 3 and reports itself to DragonContoller, as it also
 * does after drifting past x = -9.67.
 */
using UnityEngine;

public class FireMine : MonoBehaviour {
	public Color green;
	public Color yellow;
	public Fireball fireball;

	public float triggetTime = 3f;

	void Start () {
		
	}

	void Update () {
		if(triggetTime > 0f) {
			triggetTime -= Time.deltaTime;

			if(triggetTime <= 0f) {
				transform.FindChild("CircleVerySmall").GetComponent<SpriteRenderer>().color = green;
				GetComponent<Rigidbody2D>().MovePosition(GetComponent<Rigidbody2D>().position + new Vector2(0.01f, 0f));
			} else {
				transform.FindChild("CircleVerySmall").GetComponent<SpriteRenderer>().color = yellow;
			}
		}
		if(transform.position.x < -9.67) {
			gameObject.SetActive(false);
			DragonContoller.Instance.DeactivateMine(gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D collision) {
		if(triggetTime <= 0f) {
			if(collision.GetComponent<Guy>() || collision.GetComponentInParent<Guy>()) {
				GameObject.Find("Background/BackgroundSprite").GetComponentInChildren<Shaker>().Shake(1f);
				Fireball.affected.Clear();
				fireball.gameObject.SetActive(true);
				fireball.Init(Vector3.zero, DragonContoller.Instance.fireballNapalm, DragonContoller.Instance.fireballFlames); 
				fireball.Explode();
				fireball.gameObject.SetActive(false);
				gameObject.SetActive(false);
				triggetTime = 3f;
				DragonContoller.Instance.DeactivateMine(gameObject);
			}
		}
	}

	/// <summary>
	/// The stay callback catches a unit that is already overlapping when the mine arms, since its
	/// enter event fired while the mine was still disarmed.
	/// </summary>
	void OnTriggerStay2D(Collider2D collision) {
		if(triggetTime <= 0f) {
			if(collision.GetComponent<Guy>() || collision.GetComponentInParent<Guy>()) {
				GameObject.Find("Background/BackgroundSprite").GetComponentInChildren<Shaker>().Shake(1f);
				Fireball.affected.Clear();
				fireball.gameObject.SetActive(true);
				fireball.Init(Vector3.zero, DragonContoller.Instance.fireballNapalm, DragonContoller.Instance.fireballFlames); 
				fireball.Explode();
				fireball.gameObject.SetActive(false);
				gameObject.SetActive(false);
				triggetTime = 3f;
				DragonContoller.Instance.DeactivateMine(gameObject);
			}
		}
	}
}
