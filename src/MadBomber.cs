/*
 * Runs a flying bomber boss. It fires bursts of missiles at the heads, grows its volleys as health
 * drops, and shows a one-time tutorial on its first volley outside challenge mode. Update wanders
 * between random fly points. While dontMove is set, it flies to flyPoints[4], parks there, and
 * LateUpdate pins it in place with timer held at zero. Its death coroutine stops vertical drift
 * and plays the shared smoke-and-explode sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MadBomber : Guy
{
	public Transform[] flyPoints;

	private float flyTimer;
	private Transform target;

	private Vector3 parkedPosition = Vector3.zero;
	private Vector3 parkedMountPosition = Vector3.zero;

	private Vector3 oldDirection = Vector3.zero;
	private Vector3 direction = Vector3.zero;

	public bool firstCrush = true;

	private int shotCount;

	private bool tutorialShown;

	private void Start()
	{
		// Challenge runs skip the tutorial and the firstCrush state.
		if(mGUI.Instance.isChallenge)
		{
			tutorialShown = true;
			firstCrush = false;
		}
		Transform flyPointsRoot = GameObject.Find("Background/" + gameObject.name+"FlyPoints").transform;
		for(int i = 0; i < flyPointsRoot.childCount; i++)
		{
			flyPoints[i] = flyPointsRoot.GetChild(i);
		}
		base.Start();
		
		// The inherited timer is halved after base setup.
		timer *= 0.5f;
	}

	public override void Attack()
	{
		base.Attack();
		// Fires quick 0.3 s shots until shotCount passes 2+rotation, then pauses 4 s. At rotation 0
		// that means four quick shots, then the pause.
		if(shotCount > 2 + Spawner.Instance.rotation)
		{
			shotCount = 0;
			attackCooldown = Random.Range(4f, 4f);
		}
		else
		{
			attackCooldown = Random.Range(0.3f, 0.3f);
			shotCount++;
		}
	}

	private IEnumerator LateTutorial()
	{
		yield return new WaitForSeconds(0.25f);
		mGUI.Instance.SpecialTutorial = "MissleCrusher";
		mGUI.Instance.showTutorial = true;
	}

	protected override void ReleaseMissle()
	{

		if(!tutorialShown)
		{
			tutorialShown = true;
			StartCoroutine("LateTutorial");
		}


		float lifePercent = Mathf.Clamp(lifeFloat/maxLife, 0, 1);

		// Volley size scales with missing health, with a floor on that fraction set by the
		// rotation in hardcore or challenge 4. Example at 40% health, normal: 0.6*5=3 gives a
		// range of 1 to 3, which truncates to 1 or 2. At rotation 3 in hardcore the floor is 0.99,
		// so 4.95 clamps to 4 even at full health.
		int missileCount = (int)Random.Range(1f, Mathf.Clamp (5f * Mathf.Clamp(1f-lifePercent, Spawner.Instance.currentChallenge == 4 || mGUI.Instance.hardcore ? Spawner.Instance.rotation * 0.33f : 0, 1),  1f, 4f));

		int rand = Random.Range(0, 4);

		for(int i = 0; i < missileCount; i++)
			ReleaseMissleInternal((rand+missileCount+i)%4);
	}

	protected void LateUpdate()
	{
		base.LateUpdate();
		if(dontMove && parkedPosition != Vector3.zero &&  parkedMountPosition != Vector3.zero)
		{
			transform.position = parkedPosition;
			mount.transform.position = parkedMountPosition;
			// Holding timer at 0 freezes it while the bomber is parked.
			timer = 0;
		}
	}

	protected void Update()
	{
		base.Update();
		if(!isAlive)
			return;

		if(lifeFloat <= 0 && isAlive)
		{
			isAlive = false;
			StartCoroutine("DieCorouting");
		}

		if(!target  && !dontMove)
		{
			oldDirection = direction;
			flyTimer = 0;

			Transform previousTarget = target;
			do
			{
				target = flyPoints[Random.Range(0, flyPoints.Length)];
			}
			while(target == previousTarget);
		}
		else
		{

			if(dontMove)
			{
				
				// Parks at flyPoints[4]. The arrival branch below also reads flyPoints[5], so at least
				// six points are required.
				target = flyPoints[4];
				xTargetPosition = flyPoints[4].transform.position.x + 1f;
				timer = 0;
			}


			flyTimer = Mathf.Clamp(flyTimer+Time.deltaTime*Logic.gameSpeed, 0, 1);
			direction = Vector3.Lerp(oldDirection.normalized, (target.position-transform.position).normalized, flyTimer);

			float distance = (transform.position-target.position).magnitude;

			if(mount)
				mount.GetComponent<Rigidbody2D>().velocity = (Mathf.Clamp(distance < 0.5f ? distance*2f : 1f, 0.05f, 1f)*direction.normalized*1.1f)*Logic.gameSpeed * (Cutscenes.Instance.working ? 1.75f : 1f);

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
				Transform previousTarget = target;

				// Arriving at the parking point always leads on to flyPoints[5] rather than a
				// random point.
				if(previousTarget == flyPoints[4])
				{
					target = flyPoints[5];
				}
				else
				{
					do
					{
						target = flyPoints[Random.Range(0, flyPoints.Length)];
					}
					while(target == previousTarget);
				}
						
			}

		}
	}

	private IEnumerator DieCorouting()
	{
		mGUI.Instance.BossFade.fade = false;
		// Vertical speed is cleared so that the mount does not drift up or down while the death
		// effects play.
		mount.GetComponent<Rigidbody2D>().velocity = new Vector2(mount.GetComponent<Rigidbody2D>().velocity.x, 0);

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

		mGUI.Instance.BossFade.fade = true;
	}
}
