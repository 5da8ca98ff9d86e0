/*
 * Mine that counts triggetTime down, yellow while disarmed and green once armed, then fires on the
 * first Guy collider, or child of a Guy, touching it, including one already inside when it arms.
 * It also deactivates past x = -9.67. Shoot clears the shared IceShard hit counts, reports the
 * mine to DragonContoller and fans out ice shards.
 */
using UnityEngine;

public class IceMine : MonoBehaviour {
	public Color green;
	public Color yellow;
	public GameObject iceShard;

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
				Shoot();
				gameObject.SetActive(false);
				triggetTime = 3f;
			}
		}
	}

	void OnTriggerStay2D(Collider2D collision) {
		if(triggetTime <= 0f) {
			if(collision.GetComponent<Guy>() || collision.GetComponentInParent<Guy>()) {
				Shoot();
				gameObject.SetActive(false);
				triggetTime = 3f;
			}
		}
	}

	void Shoot() {
		GameObject.Find("Background/BackgroundSprite").GetComponentInChildren<Shaker>().Shake(1f);
		IceShard.affected.Clear();
		DragonContoller.Instance.DeactivateMine(gameObject);
		float arc = 360f;
		float angle = Random.Range(0f, 360f);
		// Shards are spread evenly from a random start angle; with iceShardCount 2 there are 4
		// shards, 90 degrees apart.
		int shardCount = 2 + DragonContoller.Instance.iceShardCount;
		for(int i = 0; i < shardCount; i++) {
			GameObject proj = PoolManager.Instance.Get(iceShard);
			// Parenting first gives each shard the mine's position and a rotation of angle
			// relative to the mine; the shard is then detached and its scale reset to 1.
			proj.transform.parent = transform;

			proj.transform.localPosition = Vector3.zero;
			proj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
			float scale = 1;

			proj.transform.parent = null;
			proj.transform.localScale = new Vector3(scale, scale, 1);

			proj.GetComponent<IceShard>().Init();
			angle += arc / shardCount;
		}
	}
}
