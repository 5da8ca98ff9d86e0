using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of every enemy: life and death, walking to xTargetPosition, the attack timer, missiles,
/// damage by element, riders and auras.
/// </summary>
public class Guy : Logic
{
	public Animator animator;
	public float speed = 1;
	public float maxLife = 3;
	public float lifeFloat;
	public bool isAlive;
	public int id;
	public float xTargetPosition;
	public float xWaspTargetPosition;
	public bool getBack;
	public bool dontMove;
	public float forcedSpeed = -1;
	public bool GuardOnly;
	public bool flying;
	public float heightSpeed;
	public float originalHeight;
	public GameObject mount;

	public float attackCooldown = 3;
	public float timer;
	public bool dontAttack = true;
	public bool waitWithAttack;
	public float earlyAttack;
	public bool specialAttack;
	public float Damage = 1;
	public GameObject missle;
	public GameObject MissleSlot;
	public bool missleToRelease;
	public float flyTimeFactor = 1;
	public AnimationCurve CanonCurve;

	/// <summary>The subclass runs its own death: damage then leaves isAlive true at 0 life.</summary>
	public bool UseDieCoroutine;
	public bool TreatAsKill = true;
	public string reason;
	public float damageReduction = 1;

	public bool fireballResistant;
	public bool flameResistant;
	public bool iceResistant;
	public bool thunderResistant;
	public bool deathRayResistant;
	public bool crushResistant;
	public bool ProtectFromFireballs;
	public bool destroyFireball;
	public bool destroyIceShard;
	public bool destroyThunders;
	public int thunderPiriorty;

	public float freeze;
	public float freezeTimer;
	public float warmth;
	public bool warmedThisFrame;
	public bool white;
	public float flamesPower;
	public float flamesDuration;

	public bool blockAura;

	public Dictionary<string, Dictionary<int, Guy>> riders;
	public string slot;
	public DistanceJoint2D joint;

	public GameObject Smoke;
	public GameObject Explosion;
	public SimpleProgressBar HPBar;
	public SimpleProgressBar FrozenBar;

	static int lastId;
	bool dead;
	bool shocking;
	int lastChain = int.MinValue;
	Guy carrier;
	int riderIndex;
	ClericAura aura;
	List<Transform> droppedParts;
	List<Transform> droppedParents;
	List<Vector3> droppedPositions;
	List<Quaternion> droppedRotations;

	public new void Start()
	{
		base.Start();
		if (!animator)
		{
			animator = GetComponentInChildren<Animator>();
		}
		if (riders == null)
		{
			riders = new Dictionary<string, Dictionary<int, Guy>>();
		}
		lifeFloat = maxLife;
		isAlive = true;
		dead = false;
		id = ++lastId;
		timer = attackCooldown;
		if (!Spawner.Instance.allGuys.Contains(this))
		{
			Spawner.Instance.allGuys.Add(this);
		}
	}

	public override void Reinit(GameObject prefab)
	{
		base.Reinit(prefab);
		UndoDropDowns();
		foreach (Fade f in GetComponentsInChildren<Fade>())
		{
			Destroy(f.gameObject);
		}
		ReinitVariables(prefab);
		riders = new Dictionary<string, Dictionary<int, Guy>>();
		carrier = null;
		dead = false;
		shocking = false;
		lastChain = int.MinValue;
		lifeFloat = maxLife;
		isAlive = true;
		id = ++lastId;
		timer = attackCooldown;
		EnableCollider();
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		rb.velocity = Vector2.zero;
		rb.gravityScale = prefab.GetComponent<Rigidbody2D>().gravityScale;
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		SpriteRenderer[] prefabSprites = prefab.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < sprites.Length && i < prefabSprites.Length; i++)
		{
			sprites[i].color = prefabSprites[i].color;
		}
		if (aura && prefab.GetComponentInChildren<ClericAura>())
		{
			aura.gameObject.SetActive(true);
			aura.transform.localScale = Vector3.one * aura.originalScale;
			aura.GetComponent<Collider2D>().enabled = true;
			aura.Regen();
		}
		if (!Spawner.Instance.allGuys.Contains(this))
		{
			Spawner.Instance.allGuys.Add(this);
		}
	}

	/// <summary>Copies the per-life values from the prefab's Guy.</summary>
	public virtual void ReinitVariables(GameObject prefab)
	{
		Guy p = prefab.GetComponent<Guy>();
		speed = p.speed;
		maxLife = p.maxLife;
		xTargetPosition = p.xTargetPosition;
		xWaspTargetPosition = p.xWaspTargetPosition;
		getBack = p.getBack;
		dontMove = p.dontMove;
		forcedSpeed = p.forcedSpeed;
		GuardOnly = p.GuardOnly;
		flying = p.flying;
		heightSpeed = p.heightSpeed;
		originalHeight = p.originalHeight;
		attackCooldown = p.attackCooldown;
		dontAttack = p.dontAttack;
		waitWithAttack = p.waitWithAttack;
		earlyAttack = p.earlyAttack;
		specialAttack = p.specialAttack;
		Damage = p.Damage;
		missleToRelease = false;
		flyTimeFactor = p.flyTimeFactor;
		UseDieCoroutine = p.UseDieCoroutine;
		TreatAsKill = p.TreatAsKill;
		reason = p.reason;
		damageReduction = p.damageReduction;
		fireballResistant = p.fireballResistant;
		flameResistant = p.flameResistant;
		iceResistant = p.iceResistant;
		thunderResistant = p.thunderResistant;
		deathRayResistant = p.deathRayResistant;
		crushResistant = p.crushResistant;
		freeze = 0;
		freezeTimer = 0;
		warmth = 0;
		warmedThisFrame = false;
		flamesPower = 0;
		flamesDuration = 0;
		blockAura = p.blockAura;
	}

	public override void OnGameRestart()
	{
		base.OnGameRestart();
		Remove();
	}

	public override void Remove()
	{
		Spawner.Instance.allGuys.Remove(this);
		if (carrier)
		{
			carrier.OnGuyDisconnected(this, slot, riderIndex);
			carrier = null;
		}
		DetachGuys();
		UndoDropDowns();
		if (FindAura())
		{
			aura.gameObject.SetActive(false);
		}
		base.Remove();
	}

	public void Update()
	{
		if (HPBar)
		{
			HPBar.SetValue(Mathf.Clamp01(lifeFloat / maxLife), false);
		}
		if (isAlive && lifeFloat <= 0 && !UseDieCoroutine)
		{
			Kill();
		}
		if (!isAlive)
		{
			if (!UseDieCoroutine && !shocking)
			{
				Die();
			}
			return;
		}
		if (freezeTimer > 0)
		{
			freezeTimer -= Time.deltaTime * gameSpeed;
		}
		else
		{
			freeze = Mathf.Clamp01(freeze - Time.deltaTime * gameSpeed * 0.5f);
		}
		ProcessMove();
		if (!dontAttack && !waitWithAttack)
		{
			timer -= Time.deltaTime * gameSpeed;
			if (timer <= 0)
			{
				timer = attackCooldown;
				Debug.Log(name + " attacks");
				Attack();
			}
		}
	}

	public void LateUpdate()
	{
		ProcessFlame();
	}

	/// <summary>
	/// Walks left (right with getBack) to xTargetPosition at speed x gameSpeed x (1-freeze). Being
	/// there clears dontAttack; a rider its carrier holds attacks only while its carrier has it
	/// there. forcedSpeed, when 0 or more, sets the speed at once for one frame.
	/// </summary>
	protected virtual void ProcessMove()
	{
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		Vector2 v = rb.velocity;
		if (forcedSpeed >= 0)
		{
			v.x = -forcedSpeed;
			forcedSpeed = -1;
			rb.velocity = v;
		}
		float x = transform.position.x;
		float dir = 0;
		if (getBack)
		{
			dir = x < xTargetPosition ? 1 : 0;
		}
		else
		{
			dir = x > xTargetPosition ? -1 : 0;
		}
		bool there = dir == 0 || (earlyAttack > 0 && x - xTargetPosition <= earlyAttack);
		if (dontMove && carrier)
		{
			dontAttack = !there;
		}
		else if (there && !dontMove)
		{
			dontAttack = false;
		}
		if (dontMove)
		{
			return;
		}
		v.x = Mathf.MoveTowards(v.x, dir * speed * gameSpeed * (1 - freeze), 10 * Time.deltaTime);
		if (heightSpeed > 0)
		{
			v.y = (originalHeight - transform.position.y) * heightSpeed;
		}
		rb.velocity = v;
	}

	/// <summary>Plays the attack ("Special" once when specialAttack is set).</summary>
	public virtual void Attack()
	{
		if (specialAttack)
		{
			specialAttack = false;
			animator.SetTrigger("Special");
		}
		else
		{
			animator.SetTrigger("Attack");
		}
	}

	/// <summary>Animation event: hits a random head.</summary>
	public virtual void MeleeAttack()
	{
		DragonContoller.Instance.Damage(Damage, Random.Range(0, 4));
	}

	/// <summary>Animation event: throws one missile at a random head.</summary>
	protected virtual void ReleaseMissle()
	{
		ReleaseMissleInternal(Random.Range(0, 4));
	}

	/// <summary>Throws `missle` from MissleSlot on an arc that reaches the head in about
	/// flyTimeFactor seconds; it deals this unit's Damage.</summary>
	protected virtual void ReleaseMissleInternal(int head)
	{
		missleToRelease = false;
		GameObject m = PoolManager.Instance.Get(missle);
		m.transform.position = MissleSlot.transform.position;
		Rigidbody2D rb = m.GetComponent<Rigidbody2D>();
		Vector3 d = DragonContoller.Instance.Heads[head].transform.position - MissleSlot.transform.position;
		float t = flyTimeFactor;
		float g = 9.81f * rb.gravityScale;
		rb.velocity = new Vector2(d.x / t, d.y / t + 0.5f * g * t);
		Missle missile = m.GetComponent<Missle>();
		missile.guyId = id;
		missile.damage = Damage;
	}

	protected virtual void ReleaseMount()
	{
	}

	/// <summary>A wasp's sting has no after-effect on the wasp.</summary>
	public void SlowDown()
	{
	}

	public virtual void OnSpellCasted(Vector3 pos)
	{
	}

	// ---- life and death ----

	void Hurt(float amount)
	{
		lifeFloat -= amount * damageReduction;
		if (lifeFloat <= 0 && !UseDieCoroutine)
		{
			Kill();
		}
	}

	void Crush()
	{
		lifeFloat = Mathf.Min(lifeFloat, 0);
		if (!UseDieCoroutine)
		{
			Kill();
		}
	}

	void Kill()
	{
		isAlive = false;
		if (!shocking)
		{
			Die();
		}
	}

	/// <summary>Ends the unit: kill credit, smoke, then out of play. Runs once per life.</summary>
	public virtual void Die()
	{
		if (dead)
		{
			return;
		}
		Debug.Log(name + " died");
		GameObject s = PoolManager.Instance.Get(Smoke);
		s.transform.position = transform.position + new Vector3(0, 0, -1);
		Finish();
		if (UseDieCoroutine)
		{
			StartCoroutine(RemoveAfterDeath());
		}
		else
		{
			Remove();
		}
	}

	/// <summary>Removes the unit at once, counting it as a kill when TreatAsKill.</summary>
	public void DestroyKill()
	{
		if (dead)
		{
			return;
		}
		Finish();
		Remove();
	}

	/// <summary>A quiet death: no kill credit.</summary>
	public void ForceNiceDeath()
	{
		TreatAsKill = false;
		UseDieCoroutine = false;
		Die();
	}

	void Finish()
	{
		dead = true;
		isAlive = false;
		Spawner.Instance.allGuys.Remove(this);
		if (TreatAsKill)
		{
			MultikillPanel.Instance.AddKill();
		}
	}

	IEnumerator RemoveAfterDeath()
	{
		yield return new WaitForSeconds(5f);
		Remove();
	}

	/// <summary>Kills the unit if alive (to 0 life under UseDieCoroutine); also called on units
	/// already dying.</summary>
	public virtual void ExplodeInAllDirections(float distance, bool force = false, bool oneSound = false)
	{
		if (oneSound)
		{
			mAudioManager.Instance.WeaponAttack(7);
		}
		if (isAlive)
		{
			Crush();
		}
	}

	// ---- damage by element ----

	/// <summary>Blast damage; distance is the unit's signed x offset from the blast and sets the push.</summary>
	public virtual void Explode(float distance, float damage, bool force)
	{
		if (!isAlive || (fireballResistant && !force))
		{
			return;
		}
		Hurt(damage);
		if (isAlive && !dontMove)
		{
			Rigidbody2D rb = GetComponent<Rigidbody2D>();
			rb.velocity = new Vector2(distance < 0 ? -2 : 2, rb.velocity.y);
		}
	}

	public virtual void DirectImpact(Vector3 pos, float fireballFlames, bool big)
	{
		WarmUpFlame(fireballFlames, big ? 2 : 1);
	}

	/// <summary>Thunder damage, once per chain; a killing bolt plays Shock before Die.</summary>
	public virtual void Electify(int id, bool force)
	{
		if (!isAlive || (thunderResistant && !force) || lastChain == id)
		{
			return;
		}
		lastChain = id;
		lifeFloat -= 5 * damageReduction;
		if (lifeFloat <= 0 && !UseDieCoroutine)
		{
			isAlive = false;
			StartCoroutine(ShockDeath());
		}
	}

	IEnumerator ShockDeath()
	{
		shocking = true;
		yield return StartCoroutine(Shock());
		shocking = false;
		Die();
	}

	/// <summary>The electrocution death: the unit flickers.</summary>
	protected virtual IEnumerator Shock()
	{
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		rb.velocity = Vector2.zero;
		for (int i = 0; i < 10; i++)
		{
			Colorize(i % 2 == 0 ? Color.yellow : Color.black);
			yield return new WaitForSeconds(0.05f);
		}
	}

	/// <summary>Ice: freeze 0..1 slows the unit; it thaws once freezeTimer runs out.</summary>
	public virtual void Slow(bool direct)
	{
		if (!isAlive || iceResistant)
		{
			return;
		}
		freeze = Mathf.Clamp01(freeze + (direct ? 0.5f : 0.25f));
		freezeTimer = direct ? 3 : 2;
		Debug.Log(name + " slowed");
	}

	/// <summary>Ice crush: shatters a fully frozen unit.</summary>
	public virtual void ExplodeIce(Vector3 dir, bool force)
	{
		if (!isAlive || (iceResistant && !force) || freeze < 1)
		{
			return;
		}
		Crush();
	}

	/// <summary>Raises warmth; true once the unit is hot enough to catch fire.</summary>
	public virtual bool WarmUp(float time, Vector2 pos)
	{
		if (!isAlive || flameResistant)
		{
			return false;
		}
		warmth = Mathf.Clamp01(warmth + time);
		warmedThisFrame = true;
		if (warmth >= 1)
		{
			WarmUpFlame(1, 1);
			return true;
		}
		return false;
	}

	public void WarmUpFlame(float power, float duration)
	{
		if (!isAlive || flameResistant)
		{
			return;
		}
		flamesPower = power;
		flamesDuration = Mathf.Max(flamesDuration, duration);
	}

	/// <summary>Burns while flamesDuration lasts, cools when not warmed, tints the sprites by warmth.</summary>
	public virtual void ProcessFlame()
	{
		if (isAlive && (warmth > 0 || flamesDuration > 0))
		{
			if (!warmedThisFrame)
			{
				warmth = Mathf.Clamp01(warmth - Time.deltaTime);
			}
			for (int i = 0; i < transform.childCount; i++)
			{
				SpriteRenderer item = transform.GetChild(i).GetComponent<SpriteRenderer>();
				if (item != null && (HPBar == null || item.transform != HPBar.transform))
				{
					if (white)
					{
						C(warmth, item.color.g, item.color.b, item.color.a);
					}
					else
					{
						C(item.color.r, 1 - warmth, 1 - warmth, item.color.a);
					}
					item.color = Logic.c;
				}
			}
			if (flamesDuration > 0)
			{
				flamesDuration = Mathf.Max(flamesDuration - Time.deltaTime, 0);
				Hurt(Time.deltaTime * flamesPower * 0.05f);
			}
		}
		warmedThisFrame = false;
	}

	/// <summary>A small burning spot on the unit (a child with a Fade) at a world point.</summary>
	public void GenerateFlame(Vector2 pos)
	{
		GameObject flame = new GameObject("Flame");
		flame.AddComponent<SpriteRenderer>();
		flame.transform.parent = transform;
		flame.transform.position = new Vector3(pos.x, pos.y, transform.position.z - 0.1f);
		Fade f = flame.AddComponent<Fade>();
		f.delay = 3;
		f.time = 1;
	}

	public void GenerateFlameWithSmallExplosion(Vector2 pos)
	{
		GenerateFlame(pos);
		GameObject e = PoolManager.Instance.Get(Explosion);
		e.transform.position = new Vector3(pos.x, pos.y, transform.position.z - 1);
		e.transform.localScale = e.transform.localScale * 0.25f;
	}

	// ---- riders ----

	/// <summary>Stores a rider in a slot and returns its index (the first free from 0).</summary>
	public virtual int OnGuyConnected(Guy guy, string slot)
	{
		if (riders == null)
		{
			riders = new Dictionary<string, Dictionary<int, Guy>>();
		}
		if (!riders.ContainsKey(slot))
		{
			riders[slot] = new Dictionary<int, Guy>();
		}
		int index = 0;
		while (riders[slot].ContainsKey(index))
		{
			index++;
		}
		riders[slot][index] = guy;
		guy.slot = slot;
		guy.carrier = this;
		guy.riderIndex = index;
		if (!guy.joint)
		{
			guy.joint = guy.GetComponent<DistanceJoint2D>();
		}
		return index;
	}

	/// <summary>Drops a rider entry (an emptied slot goes); the last one gone releases the carrier.</summary>
	public virtual void OnGuyDisconnected(Guy guy, string slot, int index)
	{
		if (riders.ContainsKey(slot))
		{
			riders[slot].Remove(index);
			if (riders[slot].Count == 0)
			{
				riders.Remove(slot);
			}
		}
		if (riders.Count == 0)
		{
			ReleaseMount();
		}
	}

	public Guy GetWaspRider()
	{
		if (riders != null)
		{
			foreach (Dictionary<int, Guy> s in riders.Values)
			{
				foreach (Guy g in s.Values)
				{
					return g;
				}
			}
		}
		return null;
	}

	/// <summary>The rider leaves its carrier and walks on; the carrier's riders are left to the carrier.</summary>
	public void Detach()
	{
		UnmountTower();
		if (joint)
		{
			Destroy(joint);
		}
		joint = null;
		carrier = null;
		dontMove = false;
		GetComponent<Rigidbody2D>().gravityScale = 1;
	}

	/// <summary>Frees every rider (falling ship, carrier out of play).</summary>
	public void DetachGuys()
	{
		if (riders == null)
		{
			return;
		}
		List<Guy> all = new List<Guy>();
		foreach (Dictionary<int, Guy> s in riders.Values)
		{
			all.AddRange(s.Values);
		}
		riders.Clear();
		foreach (Guy g in all)
		{
			g.Detach();
		}
	}

	/// <summary>The rider stops moving with its carrier (it stays among the carrier's riders).</summary>
	public void UnmountTower()
	{
		transform.parent = carrier ? carrier.transform.parent : null;
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		rb.simulated = true;
		rb.velocity = Vector2.zero;
	}

	// ---- aura ----

	ClericAura FindAura()
	{
		if (!aura)
		{
			foreach (ClericAura a in FindObjectsOfType<ClericAura>())
			{
				if (a.follow && a.follow.transform.GetComponentInParent<Guy>() == this)
				{
					aura = a;
				}
			}
		}
		return aura;
	}

	public virtual void AuraBroken(ClericAura a)
	{
		aura = a;
		if (!blockAura)
		{
			StartCoroutine("AuraRegeneration");
		}
	}

	/// <summary>Regrows and refills a broken aura after 5 s unless blockAura or its owner is dead.</summary>
	protected IEnumerator AuraRegeneration()
	{
		yield return new WaitForSeconds(5f);
		ClericAura a = FindAura();
		if (blockAura || !a || !isAlive)
		{
			yield break;
		}
		a.gameObject.SetActive(true);
		a.transform.localScale = Vector3.one * a.originalScale * 0.1f;
		while (a.transform.localScale.x < a.originalScale)
		{
			a.transform.localScale = Vector3.one * Mathf.Min(a.transform.localScale.x + Time.deltaTime * a.originalScale, a.originalScale);
			yield return null;
		}
		a.GetComponent<Collider2D>().enabled = true;
		a.Regen();
	}

	/// <summary>Hides the aura; block keeps it from regrowing.</summary>
	public void RemoveAura(bool block)
	{
		if (block)
		{
			blockAura = true;
		}
		StopCoroutine("AuraRegeneration");
		ClericAura a = FindAura();
		if (a)
		{
			a.gameObject.SetActive(false);
		}
	}

	// ---- looks ----

	public void Colorize(Color color)
	{
		foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>())
		{
			s.color = color;
		}
	}

	public void DropDown(Transform part, float angle)
	{
		DropDown(part, part, angle);
	}

	/// <summary>Detaches a part, turns it by angle about pivot and lets it fall; Reinit puts it back.</summary>
	public void DropDown(Transform part, Transform pivot, float angle)
	{
		if (droppedParts == null)
		{
			droppedParts = new List<Transform>();
			droppedParents = new List<Transform>();
			droppedPositions = new List<Vector3>();
			droppedRotations = new List<Quaternion>();
		}
		droppedParts.Add(part);
		droppedParents.Add(part.parent);
		droppedPositions.Add(part.localPosition);
		droppedRotations.Add(part.localRotation);
		Vector3 p = pivot.position;
		part.parent = null;
		part.position = p + Quaternion.Euler(new Vector3(0, 0, angle)) * (part.position - p);
		part.eulerAngles = new Vector3(0, 0, part.eulerAngles.z + angle);
		if (!part.GetComponent<Rigidbody2D>())
		{
			part.gameObject.AddComponent<Rigidbody2D>();
		}
	}

	void UndoDropDowns()
	{
		if (droppedParts == null)
		{
			return;
		}
		for (int i = 0; i < droppedParts.Count; i++)
		{
			Transform part = droppedParts[i];
			Rigidbody2D rb = part.GetComponent<Rigidbody2D>();
			if (rb)
			{
				Destroy(rb);
			}
			part.parent = droppedParents[i];
			part.localPosition = droppedPositions[i];
			part.localRotation = droppedRotations[i];
		}
		droppedParts = null;
	}

	public void DisableCollider()
	{
		GetComponent<Collider2D>().enabled = false;
	}

	public void EnableCollider()
	{
		GetComponent<Collider2D>().enabled = true;
	}

	// ---- queries ----

	public static Guy GetGuy(int id)
	{
		foreach (Guy g in Spawner.Instance.allGuys)
		{
			if (g.id == id)
			{
				return g;
			}
		}
		return null;
	}

	public bool IsOnScreen()
	{
		return Mathf.Abs(transform.position.x) <= 9.6f && Mathf.Abs(transform.position.y) <= 5.4f;
	}

	public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
	{
		return Thunder.AngleSigned(v1, v2, n);
	}
}
