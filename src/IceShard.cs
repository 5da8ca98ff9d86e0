/*
 * Moves a pooled ice projectile in a straight line and turns its sprite to face its velocity each
 * frame. OnCollisionEnter2D resolves hits: it damages auras, slows enemies, spawns an IceExplosion
 * at the contact, and then either bounces the shard using its remaining lifes or hands it back to
 * PoolManager. Reinit clears the per-shot state when the pool reuses the object. Init must be
 * called after the shard is rotated, because dir stays zero until then and the shard would not
 * move.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceShard : Logic {

	Vector2 dir = Vector2.zero;
	float timeOut = 0.1f;
	GameObject collidedBefore;
	public GameObject IceExplosion;
	/// <summary>
	/// Static, so it is shared by every shard: it counts the ice hits each object has taken, and
	/// GetIceDamageFactor reads and updates it.
	/// </summary>
	public static Dictionary<GameObject,int> affected = new Dictionary<GameObject, int>();
	bool trigered = false;
	public int lifes;

	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	public override void Reinit(GameObject obj)
	{
		timeOut = 0.1f;
		collidedBefore = null;
		trigered = false;
		dir = Vector2.zero;
		lifes = 0;
		transform.localScale = obj.transform.localScale;
		transform.localRotation = obj.transform.localRotation;
		transform.position = obj.transform.position;
	}

	// Update is called once per frame
	void Update () {

		// Speed grows with scale. At scale 0.5 the speed is 15; at 0.3 it is 15 - 0.2*2.5 = 14.5;
		// at 0.7 it is 15.5.
		GetComponent<Rigidbody2D>().velocity = dir*(15-(0.5f-transform.localScale.x)*2.5f);
		// Vector3.Angle is unsigned, so the two directions of travel are measured from opposite
		// axes; rightward motion is measured from down and offset by 180 degrees.
		if(GetComponent<Rigidbody2D>().velocity.x > 0)
		{
			v3.Set(0,0,180+Vector3.Angle(new Vector3(GetComponent<Rigidbody2D>().velocity.x,GetComponent<Rigidbody2D>().velocity.y,0),Vector3.down));
		}
		else
		{
			v3.Set(0,0,Vector3.Angle(new Vector3(GetComponent<Rigidbody2D>().velocity.x,GetComponent<Rigidbody2D>().velocity.y,0),Vector3.up));
		}
		transform.rotation = Quaternion.Euler(v3);
	}

	public static float GetIceDamageFactor(GameObject obj)
	{
		float dmg = 1f;

		if (affected.ContainsKey(obj)) {
			// The first hit on an object returns 1 and stores 1. The second hit returns 0.5 and
			// the third returns 0, and the clamp keeps every later hit at 0.
			dmg = Mathf.Clamp(dmg - affected[obj]*0.5f,0,1);
			affected[obj]++;
		}
		else
		{
			affected[obj] = 1;
		}

		return dmg;
	}

	public void Init(){
		Vector3 dirn= transform.rotation*Vector3.right;
		v2.Set(dirn.x,dirn.y);
		dir = v2;
		lifes = DragonContoller.Instance.iceRicochet ? 1 : 0;
	}

	void OnCollisionEnter2D(Collision2D collision) {

		if (trigered) {
			return;
		}
		// Ignores the object hit last, so a shard that is still touching it after a ricochet does
		// not hit it twice.
		if (collidedBefore == collision.gameObject) {
			return;
		}
		if (collision.gameObject.name == "OutOfScreen")
		{
			trigered = true;
			PoolManager.Instance.GiveBack(gameObject);
			return;
		}
		collidedBefore = collision.gameObject;
		if (collision.gameObject.layer == 12 || collision.gameObject.layer == 20) {

			if (collision.gameObject.GetComponent<Guy>() != null || collision.gameObject.GetComponent<ClericAura>()) {

				if (collision.gameObject.GetComponent<ClericAura>()) {
					float dmg = GetIceDamageFactor(collision.gameObject);
					collision.gameObject.GetComponent<ClericAura>().Damage(dmg);
				}

				if (collision.gameObject.GetComponent<Guy>()) {

					collision.gameObject.GetComponent<Guy>().Slow(true);

				}

				if (DragonContoller.Instance.autoCrush && collision.gameObject.GetComponent<Guy>() && !collision.gameObject.GetComponent<Guy>().crushResistant) {
					collision.gameObject.GetComponent<Guy>().ExplodeIce(Vector3.right,false);
				}

				// Only auras and guys with destroyIceShard use up a life. Other guys on these
				// layers let the shard pass through without an explosion.
				if (collision.gameObject.GetComponent<ClericAura>() || (collision.gameObject.GetComponent<Guy>() && collision.gameObject.GetComponent<Guy>().destroyIceShard)) {

					if (lifes == 0) {
						trigered = true;
						PoolManager.Instance.GiveBack(gameObject);
					}
					else {
						lifes--;

						if(DragonContoller.Instance.iceRicochet)
						{
							Ricochet(collision.contacts [0]);
						}
					}
					Boom(collision.contacts [0].point);
				}

				return;
			}
		}

		// Any other surface explodes the shard, then uses a life to bounce or sends the shard back
		// to the pool.
		Boom(collision.contacts [0].point);

		if (lifes == 0) {
			trigered = true;
			PoolManager.Instance.GiveBack(gameObject);
		}
		else {
			lifes--;
			if(DragonContoller.Instance.iceRicochet)
			{
				Ricochet(collision.contacts [0]);
			}
		}
	}

	public override void OnGameRestart()
	{
		base.OnGameRestart();
		trigered = true;
		PoolManager.Instance.GiveBack(gameObject);
	}

	void OnCollisionStay2D(Collision2D collision) {

		if (trigered) {
			return;
		}

		// Counts down while contact continues, so a shard pressed against a body is pooled after
		// 0.1 s. Only Reinit restores the timer.
		timeOut-=Time.deltaTime;
		if (timeOut <= 0) {
			trigered = true;
			PoolManager.Instance.GiveBack(gameObject);
		}
	}

	void Boom(Vector2 collisionPoint)
	{
		GameObject obj = PoolManager.Instance.Get(IceExplosion);
		obj.transform.position = collisionPoint;
		obj.GetComponent<IceExplosion>().Init(false);
		obj.transform.rotation = transform.rotation;
		v3.Set(0.15f,0.15f,1);
		// For example, an iceRadius of 2 gives an explosion scale of 0.3 on x and y.
		obj.transform.localScale = v3*DragonContoller.Instance.iceRadius;
	}

	void Ricochet(ContactPoint2D contact)
	{
		// Normalizing keeps dir a unit vector, so Update's speed formula is unchanged after the
		// bounce.
		dir = Vector3.Reflect(dir,contact.normal).normalized;
	}
}
