/*
 * Explodes on its first collision after each pooled reuse: it plays a sound, spawns a small pooled
 * explosion and removes itself, and boom blocks any repeats.
 */
using UnityEngine;

public class MagicBall : Missle
{
	public GameObject explosionPrefab;
	private bool boom;

	public override void Reinit(GameObject prefab)
	{
		boom = false;
		base.Reinit(prefab);
	}

	public override void OnCollisionEnter2D(Collision2D collision)
	{
		if(!boom)
		{
			mAudioManager.Instance.WeaponAttack(3);
			
			GameObject o = PoolManager.Instance.Get(explosionPrefab);
			o.transform.position = transform.position;
			o.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			boom = true;
			Remove();
		}
	}
}
