/*
 * Runs a caster enemy that strikes the dragon's heads with lightning. Attack only triggers the
 * animation. The FinishAttack coroutine then fires one or more Thunder bolts at a chosen head,
 * damages and blocks it, and unblocks it 2 s later. Update moves the blocked head elsewhere every
 * 5 s once a volley has finished. Each damage path wraps its base call, so death through any of
 * them unblocks the head and spawns an elemental.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mage : Guy
{
	public SpriteRenderer WeaponFlash;
	public Thunder[] thunder;
	private bool finishAttack;
	private bool superAttack;

	private float disableTime = 5;

	private int blockedHead = -1;

	private float headTimer = 5;

	private void Start()
	{
		// The first attack waits twice disableTime, which is 10 s.
		attackCooldown = disableTime*2;
		base.Start();
	}

	private void Update()
	{
		base.Update();

		if(!isAlive)
			return;

		if(blockedHead != -1)
		{
			headTimer -= Time.deltaTime;
			// The timer keeps running during a volley, but the head changes only after
			// finishAttack, so a volley never switches targets halfway. The new head is always
			// different from the old one.
			if(headTimer <= 0 && finishAttack)
			{
				DragonContoller.Instance.UnblockHead(blockedHead);
				int previousHead = blockedHead;
				while(previousHead == blockedHead)
				{
					blockedHead = Random.Range(0, 4);
				}
				headTimer = 5;
			}
		}
	}

	public override void Reinit(GameObject obj)
	{
		base.Reinit(obj);
	}

	public void customDeath()
	{
		StopCoroutine("FinishAttack");

		if(blockedHead != -1)
		{
			DragonContoller.Instance.UnblockHead(blockedHead);
		}

		blockedHead = -1;

		GameObject o = PoolManager.Instance.Get(Smoke);
		o.transform.position = transform.position + new Vector3(0f, 0f, -1f);

		Spawner.Instance.SpawnElemental(transform.position, true, false);


	}

	public override void Explode(float distance, float damage, bool force)
	{
		if(isAlive)
		{
			base.Explode(distance, damage, force);
			
			// Checking isAlive both before and after the base call means customDeath runs only on
			// the hit that kills.
			if(!isAlive)
			{
				customDeath();
			}
		}
	}
	
	public override void ExplodeIce(Vector3 dir, bool force)
	{
		if(isAlive)
		{
			base.ExplodeIce(dir, force);
			
			if(!isAlive)
			{
				customDeath();
			}
		}
	}
	
	public override void ExplodeInAllDirections(float distance, bool force, bool oneSound)
	{
		if(isAlive)
		{
			base.ExplodeInAllDirections(distance, force, oneSound);
			if(!isAlive)
			{
				customDeath();
			}
		}
	}
	
	public override void Electify(int id, bool force)
	{
		if(isAlive)
		{
			base.Electify(id, force);
			if(!isAlive)
			{
				customDeath();
			}
		}
	}

	

	public override void Attack()
	{
		attackCooldown = 1.75f;
		StopCoroutine("FinishAttack");
		AttackRoutine();
	}

	private void AttackRoutine()
	{
		finishAttack = false;
		animator.SetTrigger("Attack");
	}

	private IEnumerator FinishAttack()
	{
		DragonContoller dc = DragonContoller.Instance;
		if(blockedHead == -1)
		{
			blockedHead = Random.Range(0, 4);
		}

		// A superAttack fires more bolts at lower health. Example at half life: 6*0.5=3 bolts,
		// each doing 3+1.5*0.5=3.75 damage. thunder needs 4 entries.
		int boltCount = superAttack ? (int)Mathf.Clamp(6 * (1-lifeFloat/maxLife), 1, 4) : 1;
		for(int i = 0; i < boltCount; i++)
		{
			mAudioManager.Instance.DragonShot(3);

			Vector3 headPosition = dc.Heads[blockedHead].transform.position;

			thunder[i].gameObject.SetActive(true);

			thunder[i].Init();

			thunder[i].thundersHitCount = 0;
			thunder[i].fork = false;
			thunder[i].TreatGroundAsFlying = false;

			thunder[i].transform.rotation =	Quaternion.Euler(new Vector3(0, 0, (headPosition.y > thunder[i].transform.position.y ? 1 : -1))*
			                                                 Vector3.Angle((headPosition-thunder[i].transform.position),Vector3.right));

			thunder[i].Shot(headPosition, -666);
			
			yield return new WaitForSeconds(0.25f);

			dc.Damage(3f + 1.5f*(1-lifeFloat/maxLife), blockedHead);
			dc.BlockHead(blockedHead);
		}

		// Bolts left over from a larger earlier volley are hidden.
		for(int i = boltCount; i < 4; i++)
		{
			thunder[i].gameObject.SetActive(false);
		}

		superAttack = false;
		finishAttack = true;

		yield return new WaitForSeconds(2f);
		dc.UnblockHead(blockedHead);
	
	}

	public override void Die ()
	{
		if(blockedHead != -1)
		{
			DragonContoller.Instance.UnblockHead(blockedHead);
		}

		blockedHead = -1;

		base.Die ();
	}
}
