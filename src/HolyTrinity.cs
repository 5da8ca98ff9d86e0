/*
 * Drives one member of a three-part flying boss, with Archer, Soldier and Cleric flags marking
 * which one it is. Each Attack counts down a shot budget, and the fight gets harder as siblings in
 * Spawner.Instance.holyTrinity die: damage, volley size and cooldowns all scale with that dead
 * count. Update steers the mount between random fly points, or parks it at flyPoints[0] while
 * dontMove is set, and LateUpdate then pins both bodies there. When life reaches zero, a coroutine
 * plays smoke puffs, dies, and for the Cleric also strips the shared aura from every member.
 */
using UnityEngine;
using System.Collections;

public class HolyTrinity : Guy
{
	public Transform[] flyPoints;
	public bool Archer;
	public bool Soldier;
	public bool Cleric;

	private float flyTimer;
	private Transform target;
	private bool releasedThisFrame;

	private Vector3 parkedPosition = Vector3.zero;
	private Vector3 parkedMountPosition = Vector3.zero;

	private Vector3 oldDirection = Vector3.zero;
	private Vector3 direction = Vector3.zero;

	private int cooldown = 3;

	private void Start()
	{
		// Each member finds its own path through the scene object Background/<object
		// name>FlyPoints, and the flyPoints array set in the inspector must have at least as many
		// slots as that object has children.
		Transform flyPointsRoot = GameObject.Find("Background/" + gameObject.name+"FlyPoints").transform;
		for(int i = 0; i < flyPointsRoot.childCount; i++)
		{
			flyPoints[i] = flyPointsRoot.GetChild(i);
		}
		base.Start();
	}

	public override void Attack()
	{
		if(!isAlive)
			return;
		base.Attack();
		cooldown--;
		
		// The member first waits out its budget of 3 calls, then fires fast at a fixed 0.5 s, and
		// rests once cooldown drops below minus (2+deads), since integer Random.Range leaves out
		// its max. Example with one sibling dead and no floor: Damage is 3, the rest comes when
		// cooldown reaches -4, cooldown resets to 3-1=2 and attackCooldown becomes 1.
		if(cooldown <= 0)
		{
			int deads = 0;
			for(int i = 0; i < Spawner.Instance.holyTrinity.Length; i++)
				deads += (Spawner.Instance.holyTrinity[i].isAlive ? 0 : 1);
			// In challenge 4 or hardcore, the dead count cannot fall below the current rotation,
			// so later rotations play as if siblings were already dead. The count is capped at 3.
			deads = Mathf.Clamp(deads, Spawner.Instance.currentChallenge == 4 || mGUI.Instance.hardcore ? Spawner.Instance.rotation : 0, 3);

			Damage = (deads + 2);

			attackCooldown = Random.Range(0.5f, 0.5f);

			if(cooldown < -Random.Range(2+deads, 3+deads))
			{
				cooldown = Random.Range(3, 4) - deads;
				attackCooldown = (3 - (deads+1));
			}

		}

	}

	public override void MeleeAttack()
	{
		if(!isAlive)
			return;
		
		int deads = 0;
		for(int i = 0; i < Spawner.Instance.holyTrinity.Length; i++)
			deads += (Spawner.Instance.holyTrinity[i].isAlive ? 0 : 1);
		deads = Mathf.Clamp(deads, Spawner.Instance.currentChallenge == 4 || mGUI.Instance.hardcore ? Spawner.Instance.rotation : 0, 3);

		// The volley grows as health falls. Example at a quarter of health outside hardcore:
		// 4*0.75=3 stays within [1,3], the float range from 1 to 3 truncates to 1 or 2, and deads
		// is added to that. At full health the volley is 1 plus deads.
		int missileCount = (int)Random.Range(1f, Mathf.Clamp (4f * (1f-lifeFloat/maxLife),  1f, Spawner.Instance.currentChallenge == 4 || mGUI.Instance.hardcore ? 4f : 3)) + deads;

		int rand = Random.Range(0, 4);

		for(int i = 0; i < missileCount; i++)
		{
			// Head indexes wrap modulo 4, so a volley of up to 4 aims at consecutive distinct heads.
			ReleaseMissleInternal((rand+missileCount+i)%4);
		}
	}

	public void FinishAttack()
	{
		if(!isAlive)
			return;
		
		int deads = 0;
		for(int i = 0; i < Spawner.Instance.holyTrinity.Length; i++)
			deads += (Spawner.Instance.holyTrinity[i].isAlive ? 0 : 1);
		deads = Mathf.Clamp(deads, Spawner.Instance.currentChallenge == 4 || mGUI.Instance.hardcore ? Spawner.Instance.rotation : 0, 3);

		int missileCount = (int)Random.Range(1f, Mathf.Clamp (4f * (1f-lifeFloat/maxLife),  1f, Spawner.Instance.currentChallenge == 4 || mGUI.Instance.hardcore ? 4f : 3)) + deads;

		int rand = Random.Range(0, 4);
		
		for(int i = 0; i < missileCount; i++)
		{
			ReleaseMissleInternal((rand+missileCount+i)%4);
		}

	}

	protected override void ReleaseMissle()
	{
		if(!isAlive)
			return;
		// Update clears releasedThisFrame every frame, which limits this path to one volley per frame.
		if(!releasedThisFrame)
			releasedThisFrame = true;
		else
			return;
		
		int deads = 0;
		for(int i = 0; i < Spawner.Instance.holyTrinity.Length; i++)
			deads += (Spawner.Instance.holyTrinity[i].isAlive ? 0 : 1);

		int missileCount = (int)Random.Range(1f, Mathf.Clamp (4f * (1f-lifeFloat/maxLife),  1f, Spawner.Instance.currentChallenge == 4 || mGUI.Instance.hardcore ? 4f : 3)) + deads;
		int rand = Random.Range(0, 4);

		for(int i = 0; i < missileCount; i++)
		{
			ReleaseMissleInternal((rand+missileCount+i)%4);
		}
	}

	protected override void ProcessMove()
	{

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
		releasedThisFrame = false;

		if(!isAlive)
			return;

		base.Update();

		if(lifeFloat <= 0)
		{
			isAlive = false;
			StartCoroutine("DieCorouting");
		}

		if(!target && !dontMove)
		{
			oldDirection = direction;
			flyTimer = 0;

			Transform t = target;
			// The do-while picks a point different from the current one, so it needs at least two
			// distinct fly points to end.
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

			// Speed eases off within 0.5 units of the target. For example, distance 0.2 gives
			// 0.4*1.1=0.44, with 0.05*1.1 as the floor, and the speed runs 1.75 times faster
			// during cutscenes.
			if(mount)
				mount.GetComponent<Rigidbody2D>().velocity = (Mathf.Clamp(distance < 0.5f ? distance*2f : 1f, 0.05f, 1f)*direction.normalized*1.1f)*Logic.gameSpeed* (Cutscenes.Instance.working ? 1.75f : 1f);

			if(dontMove && distance < 0.5f)
			{
				// Vector3.zero means "not parked yet", so the parking spot is recorded only on the
				// first arrival.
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

		if(Cleric)
		{
			// Each aura found is hit for 999 and shrunk to zero scale. On every non-null member,
			// blockAura is set and AuraRegeneration is stopped, which keeps the aura from being
			// regrown.
			ClericAura[] auras = FindObjectsOfType<ClericAura>();
			foreach(ClericAura aura in auras)
			{
				aura.Damage(999);
				for(int i = 0; i < Spawner.Instance.holyTrinity.Length; i++)
				{
					if(Spawner.Instance.holyTrinity[i] != null)
					{
						Spawner.Instance.holyTrinity[i].blockAura = true;
						Spawner.Instance.holyTrinity[i].StopCoroutine("AuraRegeneration");
						Spawner.Instance.holyTrinity[i].RemoveAura(true);
					}
				}
				aura.transform.localScale = Vector3.zero;
			}

		}

		mGUI.Instance.BossFade.fade = true;
	}
}
