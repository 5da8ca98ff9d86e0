using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's dragon: four heads sharing one life. Pressing a ready head button (Holders) holds
/// that head; releasing fires it toward the pointer: head 0 a fireball, head 1 ice shards, head 2
/// a thunder bolt. A release below the ground line lays that head's mine instead. Head 3 has no
/// weapon. Weapon values come from the upgrades at the start of each round.
/// </summary>
public class DragonContoller : Logic
{
	public static DragonContoller Instance;

	public GameObject[] Heads;
	public GameObject[] Holders;
	public Animator animator;
	public GameObject fireballPrefab;
	public GameObject iceShardPrefab;
	/// <summary>The head-2 bolt, a master Thunder resting at its head.</summary>
	public Thunder thunder;
	/// <summary>FireMine, IceMine and ThunderMine prefabs, by head.</summary>
	public GameObject[] minePrefabs;
	public float[] manaCost = { 20, 15, 25 };
	public float thunderJumpCost = 5;
	public float fireballSpeed = 14;
	public float groundLine = -3.8f;

	public bool alive;
	public float life;
	public float maxLife;
	public float mana;
	public float maxMana;
	public float manaRegen;
	public float reloadTime;
	public float runePower;
	public float minePower;
	public float[] cooldowns = new float[4];
	public bool[] blocked = new bool[4];
	public int headHolded = -1;
	public float totalGameTime;
	public bool unblockLastHead;
	int lastBlockedHead = -1;
	GameObject[] activeMines = new GameObject[3];
	List<Fireball> fireballs = new List<Fireball>();

	public int fireballNapalm;
	public float fireballFlames;
	public float flameRadius;
	public bool fireballExplodindNapalm;
	public int iceShardCount;
	public float iceRadius;
	public float iceMaxTargets;
	public bool iceRicochet;
	public bool autoCrush;
	public int ThunderCount;
	public int ThundersCounters;
	public float thunderRange;
	public int ThunderMaxTargets;
	public bool ThunderFork;
	public bool TreatGroundAsFlying;

	public bool rush;
	public bool zombies;
	public bool madFlappy;
	/// <summary>The mad flappy set (the flyer carrying the dragon, the bonus heart, the prompt),
	/// copied for each mad flappy round and dropped on restart.</summary>
	public GameObject madFlappyPrefab;
	GameObject madFlappyGame;
	TapToFly tapToFly;
	Vector3 startPosition;

	public bool manaPotionTutorial;
	public bool lifePotionTutorial;
	public bool timeStopTutorial;
	public bool mineTutorial;

	/// <summary>Equipped wearable itemId per slot ("" for an empty slot).</summary>
	public string[] items = new string[0];

	void Awake()
	{
		Instance = this;
	}

	float UpgradeValue(int tab, int index)
	{
		return UpgradesPage.Instance.upgrades[tab, index].GetCurrentValue();
	}

	public override void OnGameStart()
	{
		base.OnGameStart();
		fireballNapalm = (int)UpgradeValue(0, 0);
		fireballFlames = UpgradeValue(0, 1);
		flameRadius = UpgradeValue(0, 2);
		fireballExplodindNapalm = UpgradeValue(0, 3) >= 1;
		iceShardCount = (int)UpgradeValue(1, 0);
		iceRadius = UpgradeValue(1, 1);
		iceMaxTargets = UpgradeValue(1, 2);
		iceRicochet = UpgradesPage.Instance.upgrades[1, 3].CurrentLevel >= 1;
		autoCrush = UpgradesPage.Instance.upgrades[1, 3].CurrentLevel >= 2;
		ThunderCount = (int)UpgradeValue(2, 0);
		ThundersCounters = ThunderCount;
		thunderRange = UpgradeValue(2, 1);
		ThunderMaxTargets = (int)UpgradeValue(2, 2);
		ThunderFork = UpgradesPage.Instance.upgrades[2, 3].CurrentLevel >= 1;
		TreatGroundAsFlying = UpgradesPage.Instance.upgrades[2, 3].CurrentLevel >= 2;
		maxLife = UpgradeValue(3, 0);
		maxMana = UpgradeValue(3, 1);
		manaRegen = UpgradeValue(3, 2);
		reloadTime = UpgradeValue(3, 3);
		runePower = UpgradeValue(4, 2);
		minePower = UpgradeValue(4, 3);
		ResetRound();
		animator.SetBool("Sleep", mGUI.Instance.Level == 0);
	}

	public override void OnGameRestart()
	{
		base.OnGameRestart();
		ResetRound();
		if (madFlappyGame)
		{
			Destroy(madFlappyGame);
			transform.position = startPosition;
		}
		rush = false;
		zombies = false;
		madFlappy = false;
		GameObject.Find("Background").transform.FindChild("BackgroundSprite2").gameObject.SetActive(false);
	}

	void ResetRound()
	{
		alive = true;
		life = maxLife;
		mana = maxMana;
		totalGameTime = 0;
		headHolded = -1;
		for (int i = 0; i < Holders.Length; i++)
		{
			cooldowns[i] = 0;
			blocked[i] = false;
			Holder holder = Holders[i].GetComponent<Holder>();
			holder.ForceOff = 0;
			holder.ForceOn = 0;
			holder.Blocked = false;
			holder.Cooldown = false;
			holder.NoMana = false;
		}
		for (int i = 0; i < activeMines.Length; i++)
		{
			if (activeMines[i] != null)
			{
				activeMines[i].SetActive(false);
				activeMines[i] = null;
			}
		}
		fireballs.Clear();
	}

	void Update()
	{
		if (unblockLastHead)
		{
			unblockLastHead = false;
			if (lastBlockedHead >= 0)
			{
				UnblockHead(lastBlockedHead);
			}
		}
		if (madFlappy && Spawner.Instance.flappyMosquito)
		{
			transform.position = new Vector3(startPosition.x, Spawner.Instance.flappyMosquito.transform.position.y, startPosition.z);
			if (Input.GetMouseButtonDown(0))
			{
				tapToFly.Show(false);
			}
		}
		if (!Logic.gameStarted || Logic.paused || !alive || mGUI.Instance.GameEnded)
		{
			return;
		}
		totalGameTime += Time.deltaTime;
		mana = Mathf.Min(maxMana, mana + manaRegen * Time.deltaTime);
		for (int i = 0; i < Holders.Length; i++)
		{
			cooldowns[i] = Mathf.Max(0, cooldowns[i] - Time.deltaTime);
			Holder holder = Holders[i].GetComponent<Holder>();
			holder.Blocked = blocked[i];
			holder.Cooldown = cooldowns[i] > 0;
			holder.NoMana = i < 3 && mana < manaCost[i];
		}
		CheckTutorials();

		Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		pointer.z = 0;
		if (Input.GetMouseButtonDown(0))
		{
			Collider2D pressed = Physics2D.OverlapPoint(pointer);
			for (int i = 0; i < 3; i++)
			{
				if (pressed != null && pressed.gameObject == Holders[i] && Holders[i].GetComponent<Holder>().IsReady())
				{
					headHolded = i;
				}
			}
		}
		if (headHolded >= 0 && Input.GetMouseButtonUp(0))
		{
			int head = headHolded;
			ReleaseHead(head);
			Fire(head, pointer);
		}
	}

	/// <summary>Fires head toward target, or lays its mine when target is below the ground line. A
	/// release on the head itself fires nothing.</summary>
	void Fire(int head, Vector3 target)
	{
		Vector3 from = Heads[head].transform.position;
		from.z = 0;
		if ((target - from).magnitude < 1f || blocked[head] || mana < manaCost[head])
		{
			return;
		}
		bool mine = target.y < groundLine;
		if (mine && activeMines[head] != null)
		{
			return;
		}
		mana -= manaCost[head];
		cooldowns[head] = reloadTime;
		foreach (Guy guy in Spawner.Instance.allGuys.ToArray())
		{
			if (guy.isAlive)
			{
				guy.OnSpellCasted(target);
			}
		}
		IceShard.affected.Clear();
		Fireball.affected.Clear();
		mAudioManager.Instance.DragonShot(head == 2 ? 3 : 0);
		animator.SetTrigger("Attack" + head);
		if (mine)
		{
			LayMine(head, target.x);
			return;
		}
		Vector3 dir = (target - from).normalized;
		if (head == 0)
		{
			GameObject fireball = PoolManager.Instance.Get(fireballPrefab);
			fireball.transform.position = from + dir * 0.8f;
			fireballs.Add(fireball.GetComponent<Fireball>());
			fireball.GetComponent<Fireball>().Init(dir * fireballSpeed, fireballNapalm, fireballFlames);
		}
		else if (head == 1)
		{
			// One shard, plus one per ice-shard upgrade level, fanned 6 degrees apart.
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - iceShardCount * 3f;
			for (int i = 0; i <= iceShardCount; i++)
			{
				GameObject shard = PoolManager.Instance.Get(iceShardPrefab);
				shard.transform.position = from + dir * 0.8f;
				shard.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle + i * 6f));
				shard.GetComponent<IceShard>().Init();
			}
		}
		else
		{
			ShootThunder(target);
		}
	}

	/// <summary>The bolt goes to the nearest live target it can hit within 2 units of the pointer,
	/// or to the pointer itself.</summary>
	void ShootThunder(Vector3 target)
	{
		Guy best = null;
		float bestDistance = 2f;
		foreach (Guy guy in Spawner.Instance.allGuys)
		{
			float distance = (V2(guy.transform.position) - V2(target)).magnitude;
			if (guy.isAlive && (guy.flying || TreatGroundAsFlying) && guy.destroyThunders && guy.IsOnScreen() && distance < bestDistance)
			{
				best = guy;
				bestDistance = distance;
			}
		}
		Vector3 aimPoint = best != null ? best.transform.position : target;
		aimPoint.z = 0;
		thunder.gameObject.SetActive(true);
		thunder.Init();
		thunder.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -5));
		Vector3 dir = aimPoint - thunder.transform.position;
		thunder.transform.rotation = Quaternion.Euler(new Vector3(0, 0, thunder.transform.rotation.eulerAngles.z + AngleSigned(thunder.transform.rotation * Vector3.right, dir, Vector3.forward)));
		thunder.thundersHitCount = ThunderCount + 1;
		thunder.fork = ThunderFork;
		thunder.TreatGroundAsFlying = TreatGroundAsFlying;
		thunder.Shot(aimPoint, best != null ? best.id : -1);
	}

	void LayMine(int head, float x)
	{
		GameObject mine = PoolManager.Instance.Get(minePrefabs[head]);
		mine.transform.position = new Vector3(x, groundLine + 0.3f, 0);
		activeMines[head] = mine;
		// Mine power shortens the arming time.
		float arming = 3f / minePower;
		if (mine.GetComponent<FireMine>())
		{
			mine.GetComponent<FireMine>().triggetTime = arming;
		}
		if (mine.GetComponent<IceMine>())
		{
			mine.GetComponent<IceMine>().triggetTime = arming;
		}
		if (mine.GetComponent<ThunderMine>())
		{
			mine.GetComponent<ThunderMine>().triggetTime = arming;
		}
		mineTutorial = true;
		if (mGUI.Instance.SpecialTutorial == "Mines")
		{
			mGUI.Instance.showTutorial = false;
			mGUI.Instance.showFinger = false;
			Logic.ForceSlowDown(false);
		}
	}

	public void DeactivateMine(GameObject mine)
	{
		for (int i = 0; i < activeMines.Length; i++)
		{
			if (activeMines[i] == mine)
			{
				activeMines[i] = null;
			}
		}
	}

	public void ClearFireball(Fireball fireball)
	{
		fireballs.Remove(fireball);
	}

	/// <summary>Rune tutorials start at the first moment they fit, one at a time, for runes the
	/// player owns and can use (no cooldown: the tutorial pauses the round until the rune is used);
	/// the mine tutorial when a ground unit gets close, until the player has laid a mine.</summary>
	void CheckTutorials()
	{
		mGUI gui = mGUI.Instance;
		if (gui.SpecialTutorial != "" || gui.showTutorial)
		{
			return;
		}
		bool runes = Spawner.Instance.currentChallenge != 3;
		float[] runeCooldowns = ItemsPanel.Instance.cooldownValues;
		if (!manaPotionTutorial && runes && gui.ManaPotionsCount > 0 && runeCooldowns[1] == 0 && mana < maxMana * 0.25f)
		{
			StartTutorial("ManaPotion", "ManaPotionButton");
		}
		else if (!lifePotionTutorial && runes && !zombies && gui.LifePotionsCount > 0 && runeCooldowns[0] == 0 && life < maxLife * 0.5f)
		{
			StartTutorial("LifePotion", "LifePotionButton");
		}
		else if (!timeStopTutorial && runes && gui.TimeStopCount > 0 && runeCooldowns[2] == 0 && Spawner.Instance.allGuys.Count >= 6)
		{
			StartTutorial("TimeStop", "TimeStopButton");
		}
		else if (!mineTutorial)
		{
			foreach (Guy guy in Spawner.Instance.allGuys)
			{
				if (guy.isAlive && !guy.flying && guy.transform.position.x < -3f)
				{
					StartTutorial("Mines", "");
					break;
				}
			}
		}
	}

	void StartTutorial(string name, string button)
	{
		mAudioManager.Instance.PlayGui(8);
		mGUI.Instance.SpecialTutorial = name;
		mGUI.Instance.TutorialButton = button;
		mGUI.Instance.showTutorial = true;
		mGUI.Instance.showFinger = true;
	}

	public void ReleaseHead(int head)
	{
		if (headHolded == head)
		{
			headHolded = -1;
		}
	}

	public void ReleaseCurrentHead()
	{
		if (headHolded >= 0)
		{
			ReleaseHead(headHolded);
		}
	}

	public void BlockHead(int head)
	{
		blocked[head] = true;
		lastBlockedHead = head;
		Holders[head].GetComponent<Holder>().Blocked = true;
		ReleaseHead(head);
	}

	public void UnblockHead(int head)
	{
		blocked[head] = false;
		Holders[head].GetComponent<Holder>().Blocked = false;
	}

	/// <summary>Shared life: any head's hit lowers it; at 0 the round is lost.</summary>
	public void Damage(float damage, int head)
	{
		if (!alive)
		{
			return;
		}
		life -= damage;
		animator.SetTrigger("Hit" + head);
		if (life <= 0)
		{
			life = 0;
			alive = false;
			ReleaseCurrentHead();
			Debug.Log("Dragon died");
			mGUI.Instance.EndOfRound(false);
		}
	}

	public void BonusHealth()
	{
		life = Mathf.Min(maxLife, life + maxLife * 0.2f);
	}

	/// <summary>Each extra thunder jump costs mana.</summary>
	public void EatEnergy()
	{
		mana = Mathf.Max(0, mana - thunderJumpCost);
	}

	public void WakeUpDragon()
	{
		animator.SetBool("Sleep", false);
	}

	/// <summary>Heals half the life times the rune power; refused at full life.</summary>
	public bool UseLifePotion()
	{
		if (!alive || !Logic.gameStarted || life >= maxLife)
		{
			return false;
		}
		life = Mathf.Min(maxLife, life + maxLife * 0.5f * runePower);
		return true;
	}

	public bool UseManaPotion()
	{
		if (!alive || !Logic.gameStarted || mana >= maxMana)
		{
			return false;
		}
		mana = maxMana;
		return true;
	}

	/// <summary>The slow-down itself is Logic.GameSlowDown, which mGUI calls next.</summary>
	public bool UseTimeStop()
	{
		return alive && Logic.gameStarted;
	}

	public void PrepareForRush()
	{
		rush = true;
		GameObject.Find("Background").transform.FindChild("BackgroundSprite2").gameObject.SetActive(true);
	}

	public void PrepareForZombies()
	{
		zombies = true;
	}

	/// <summary>The dragon is flown by the flappy mosquito: it keeps the flyer's height.</summary>
	public void PrepareForMadFlappy()
	{
		madFlappy = true;
		GameObject.Find("Background").transform.FindChild("BackgroundSprite2").gameObject.SetActive(true);
		startPosition = transform.position;
		madFlappyGame = (GameObject)Instantiate(madFlappyPrefab);
		Spawner.Instance.flappyMosquito = madFlappyGame.GetComponentInChildren<FlappyMosquito>().gameObject;
		tapToFly = madFlappyGame.GetComponentInChildren<TapToFly>();
		tapToFly.Show(true);
	}

	public string GetItemsString()
	{
		return string.Join(",", items);
	}

	public void SetItems(string items)
	{
		this.items = items.Length == 0 ? new string[0] : items.Split(',');
	}

	public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
	{
		return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
	}
}
