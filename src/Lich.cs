/*
 * Runs a flying boss that summons undead instead of shooting. Each Attack starts a coroutine that
 * waits for the FinishAttack signal and then spawns skeletons or ghosts from a shared set of slot
 * objects. How many it summons depends on the lowest health it has reached, the hardcore or
 * challenge rotation, and how crowded the field already is. Movement and parking match the other
 * flying bosses. On death, outside challenges it kills every guy in turn, and in challenges only
 * those named LichGuard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Lich : Guy
{
	private bool finishAttack;
	public Transform smokePos;
	public Transform[] flyPoints;
	private float flyTimer;
	private Transform target;
	public bool immortal = false;

	/// <summary>
	/// Tracks the minimum health seen so far, so healing does not shrink later summon waves.
	/// </summary>
	private float lowestHealth;

	/// <summary>
	/// The list is static and shared by every Lich. Start fills it only while it is empty, so later
	/// instances reuse the objects the first one found.
	/// </summary>
	public static List<GameObject> slots = new List<GameObject>();
	
	private Vector3 parkedPosition = Vector3.zero;
	private Vector3 parkedMountPosition = Vector3.zero;

	private Vector3 oldDirection = Vector3.zero;
	private Vector3 direction = Vector3.zero;

	private int cooldown = 3;

	private void Start()
	{
		Transform flyPointsRoot = GameObject.Find("Background/" + gameObject.name+"FlyPoints").transform;
		for(int i = 0; i < flyPointsRoot.childCount; i++)
		{
			flyPoints[i] = flyPointsRoot.GetChild(i);
		}

		if(slots.Count == 0)
		{
			slots.Add(GameObject.Find("SkeletonMelee"));
			slots.Add(GameObject.Find("SkeletonMelee2"));
			slots.Add(GameObject.Find("SkeletonRanged"));
			slots.Add(GameObject.Find("SkeletonRanged2"));
			slots.Add(GameObject.Find("GhostMelee"));
			slots.Add(GameObject.Find("GhostMelee2"));
			slots.Add(GameObject.Find("GhostRanged"));
			slots.Add(GameObject.Find("GhostRanged2"));
		}
		base.Start();

		lowestHealth = maxLife;
	}

	public override void Attack()
	{
		if(isAlive)
		{
			// After the first 3 calls, attackCooldown is held at 1 s. Once cooldown falls below -2
			// (integer Random.Range leaves out its max), it resets to 3 or 4 with a 4 s pause.
			// AttackRoutine starts on every call while the Lich is alive.
			cooldown--;
			
			if(cooldown <= 0)
			{
				attackCooldown = Random.Range(1f, 1f);
				if(cooldown < -Random.Range(2, 3))
				{
					cooldown = Random.Range(3, 5);
					attackCooldown = 4;
				}
				
			}
			StartCoroutine("AttackRoutine");
		}
	}
	
	private IEnumerator AttackRoutine()
	{
		animator.SetTrigger("Attack");
		finishAttack = false;
		// The animation's FinishAttack sets finishAttack, and until then the coroutine yields each
		// frame with waitWithAttack raised.
		waitWithAttack = true;
		while(!finishAttack)
			yield return null;
		
		if(isAlive)
		{
			mAudioManager.Instance.WeaponAttack(3);
			lowestHealth = Mathf.Min(lowestHealth, lifeFloat);
			int min = 1;
			// Example at half of the lowest health, outside hardcore: Clamp(3,1,5)=3, so the count
			// is drawn from 1 to 3 by a normal distribution. In hardcore or challenge 4, the lower
			// clamp rises to rotation+1.
			int summonCount = (int)RandomFromDistribution.RandomRangeNormalDistribution(min, min-1+Mathf.Clamp(6f * (1-lowestHealth/maxLife), Spawner.Instance.currentChallenge == 4 || mGUI.Instance.hardcore ? Spawner.Instance.rotation+1 : 1, 5), RandomFromDistribution.ConfidenceLevel_e._60);
			float factor = Mathf.Clamp(lowestHealth/maxLife, Mathf.Clamp(Spawner.Instance.currentChallenge == 4 || mGUI.Instance.hardcore ? Spawner.Instance.rotation * 0.33f : 0, 0, 1), 1);
			// factor is the lowest-health ratio with a floor that depends on rotation. At half
			// health, more than 15 guys on the field (15/30=0.5) cuts the wave to one summon.
			if(Spawner.Instance.allGuys.Count/30f > 1-factor)
				summonCount = min;
			mAudioManager.Instance.PlayVar(22 + Random.Range(0, 2));
			for(int i = 0; i < summonCount; i++)
			{
				Transform slot = slots[(int)RandomFromDistribution.RandomRangeNormalDistribution(0, slots.Count, RandomFromDistribution.ConfidenceLevel_e._60)].transform;
				Vector3 pos = slot.transform.position;
				if(slot.name == "GhostRanged" || slot.name == "GhostRanged2")
				{
					// The slot is nudged by a random offset for its type so that summons do not
					// stack. Its original position is restored once the spawn has happened.
					slot.transform.position = slot.transform.position + new Vector3(Random.Range(-2.5f, +1.5f), Random.Range(-1.5f, 0.5f), 0);
				}
				else if(slot.name == "GhostMelee" || slot.name == "GhostMelee2")
				{
					slot.transform.position = slot.transform.position + new Vector3(Random.Range(-0.25f, 1f), Random.Range(-0.75f, 0.5f), 0);
				}
				else if(slot.name == "SkeletonMelee" || slot.name == "SkeletonMelee2")
				{
					slot.transform.position = slot.transform.position + new Vector3(Random.Range(-0.5f, +1), 0, 0);
				}
				else if(slot.name == "SkeletonRanged" || slot.name == "SkeletonRanged2")
				{
					slot.transform.position = slot.transform.position + new Vector3(Random.Range(-0.5f, +2), 0, 0);
				}

				GameObject o = PoolManager.Instance.Get(Smoke);
				o.transform.position = slot.transform.position + new Vector3(0f, 0f, -1f);
				mAudioManager.Instance.WeaponAttack(9);
				Spawner.Instance.SpawnSkeleton(slot);
				slot.transform.position = pos;
			}

			GameObject finalSmoke = PoolManager.Instance.Get(Smoke);
			finalSmoke.transform.position = smokePos.position + new Vector3(0f, 0f, -1f);
		}
		
		waitWithAttack = false;
	}

	private void FinishAttack()
	{
		finishAttack = true;
	}

	protected void LateUpdate()
	{
		base.LateUpdate();
		if(dontMove && parkedPosition != Vector3.zero &&  parkedMountPosition != Vector3.zero)
		{
			transform.position = parkedPosition;
			mount.transform.position = parkedMountPosition;
		}
	}

	protected void Update()
	{
		base.Update();
		if(!isAlive)
			return;
		
		if(lifeFloat <= 0)
		{
			// An immortal Lich is held at 1 life and never starts dying.
			if(immortal)
				lifeFloat = 1;
			else
			{
				isAlive = false;
				StartCoroutine("DieCorouting");
			}
		}

		if(!target && !dontMove)
		{
			oldDirection = direction;
			flyTimer = 0;

			Transform t = target;
			do
			{
				target = flyPoints[Random.Range(0, flyPoints.Length)];
			}
			while(target == t);
		}
		else
		{

			if(dontMove)
			{
				target = flyPoints[0];
				xTargetPosition = flyPoints[0].transform.position.x + 1f;
			}
			

			flyTimer = Mathf.Clamp(flyTimer+Time.deltaTime*Logic.gameSpeed, 0, 1);
			direction = Vector3.Lerp(oldDirection.normalized, (target.position-transform.position).normalized, flyTimer);
			float distance = (transform.position-target.position).magnitude;
			
			if(mount)
			mount.GetComponent<Rigidbody2D>().velocity = (Mathf.Clamp(distance < 0.5f ? distance*2f : 1f, 0.05f, 1f)*direction.normalized*1.1f) * Logic.gameSpeed * (Cutscenes.Instance.working ? 1.75f : 1f);

			if(dontMove && distance < 0.5f)
			{
				if(parkedPosition == Vector3.zero && parkedMountPosition == Vector3.zero)
				{
					parkedPosition = transform.position;
					parkedMountPosition = mount.transform.position;
				}
				mount.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				return;
			}

			
			if((transform.position-target.position).magnitude < 1)
			{
				oldDirection = direction;
				if(!dontMove)
				flyTimer = 0;
				Transform t = target;
				do
				{
					target = flyPoints[Random.Range(0, flyPoints.Length)];
				}
				while(target == t);
			}

		}
	}

	private IEnumerator DieCorouting()
	{
		mGUI.Instance.BossFade.fade = false;
		
		Vector3 offset = new Vector3(-0.25f, -0.5f, -10f);
		
		for(int i = 0; i < 5; i++)
		{
			GameObject o = PoolManager.Instance.Get(Smoke);
			Vector3 rand = new Vector3(Random.Range(-0.35f, 0.35f), Random.Range(-0.35f, 0.35f), 0);
			o.transform.position = transform.position + rand + offset;
			o.transform.localScale = o.transform.localScale * 1.25f;
			mAudioManager.Instance.WeaponAttack(7);
			yield return new WaitForSeconds(Random.Range(0.2f, 0.3f));
		}
		GameObject finalSmoke = PoolManager.Instance.Get(Smoke);
		finalSmoke.transform.position = transform.position + offset;
		finalSmoke.transform.localScale = finalSmoke.transform.localScale * 1.75f;
		ExplodeInAllDirections(2.5f, false, false);
		
		Die();

		yield return null;

		if(!mGUI.Instance.isChallenge)
		{
		int lastCount = Spawner.Instance.allGuys.Count;
		// ForceNiceDeath can shrink allGuys, so the index steps back whenever the count changes,
		// and no entry is skipped. The short waits spread the deaths over time.
		for(int i = 0; i < Spawner.Instance.allGuys.Count; i++)
		{
			Spawner.Instance.allGuys[i].ForceNiceDeath();
			if(lastCount != Spawner.Instance.allGuys.Count)
				i--;
			lastCount = Spawner.Instance.allGuys.Count;
			yield return new WaitForSeconds(Random.Range(0.025f, 0.05f));
		}
		}
		if(mGUI.Instance.isChallenge)
		{			
			int lastCount = Spawner.Instance.allGuys.Count;
			for(int i = 0; i < Spawner.Instance.allGuys.Count; i++)
			{
				// Challenge runs kill only guards, with no delay between them.
				if(Spawner.Instance.allGuys[i].name == "LichGuard")
				{
				Spawner.Instance.allGuys[i].ForceNiceDeath();
				if(lastCount != Spawner.Instance.allGuys.Count)
				i--;
				lastCount = Spawner.Instance.allGuys.Count;
				}
			}
		}
		
		mGUI.Instance.BossFade.fade = true;
	}
}
