using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Spawns the enemies of a round: a campaign level from the wave table (won when it is spawned
/// out and no unit is left), or a challenge's endless waves. Also spawns the units other units
/// bring in: ship and tower riders, summons and elementals.
/// </summary>
public class Spawner : Logic
{
	public static Spawner Instance;
	/// <summary>Unit prefabs, found by name.</summary>
	public GameObject[] units;
	public List<Guy> allGuys = new List<Guy>();
	/// <summary>0 survival, 1 zombies, 2 rush, 3 mad flappy, 4 boss rotation; -1 in the campaign.</summary>
	public int currentChallenge = -1;
	public float survivalTime;
	/// <summary>Souls the current challenge has paid so far.</summary>
	public int previousReward;
	/// <summary>Boss cycles completed in challenge 4; 1 in hard mode, else 0.</summary>
	public int rotation;
	public HolyTrinity[] holyTrinity = new HolyTrinity[3];
	public MadBomber madBomber;
	public GameObject flappyMosquito;
	public bool archMage;
	int spawned;
	int total;
	bool spawnedOut;
	Transform unitHolder;

	/// <summary>Campaign waves, one per level (zero-based): unit prefab name * count, spawned in this
	/// order, one every 3 - 0.03 * level seconds. Every tenth level ends with a boss.</summary>
	static string[] waves = {
		"Soldier*3",
		"Soldier*5",
		"Soldier*5,Archer*2",
		"Soldier*4,Archer*3,Soldier*2",
		"Soldier*4,Bomber*2,Archer*2",
		"Soldier*5,Wasp*2,Archer*2",
		"Soldier*4,Tower*1,Archer*3",
		"Soldier*4,Bomber*2,Spider*2",
		"Soldier*5,Ship*1,Archer*3",
		"Soldier*4,Archer*3,Boss*1",
		"Soldier*5,Trebuchet*1,Archer*3",
		"Soldier*4,Mage*1,Bomber*2",
		"Soldier*5,Golem*1,Archer*3",
		"Soldier*5,Wasp*3,Spider*2",
		"Soldier*4,Tower*1,Bomber*2,Mage*1",
		"Soldier*5,Ship*1,Wasp*2,Archer*2",
		"Soldier*4,Necromancer*1,Archer*3",
		"Soldier*5,Elemental*2,Mage*1,Archer*2",
		"Soldier*5,Golem*1,Trebuchet*1,Archer*2",
		"Soldier*4,Archer*3,HolyTrinity*1",
		"Soldier*6,ElementalPortal*1,Archer*3",
		"Soldier*5,Spider*3,Bomber*2",
		"Soldier*5,Ship*2,Wasp*2",
		"Soldier*6,Necromancer*1,Mage*1,Archer*2",
		"Soldier*5,Tower*2,Archer*3",
		"Soldier*5,GhostElemental*2,Archer*3",
		"Soldier*6,Golem*2,Bomber*2",
		"Soldier*5,Trebuchet*2,Wasp*3",
		"Soldier*6,ElementalPortal*1,Mage*2,Archer*2",
		"Soldier*4,Necromancer*1,Archer*2,Lich*1",
		"Soldier*7,Archer*4,Bomber*2",
		"Soldier*6,Spider*3,Wasp*3",
		"Soldier*6,Ship*2,Tower*1",
		"Soldier*6,Golem*2,Mage*2",
		"Soldier*7,Necromancer*2,Archer*3",
		"Soldier*6,Trebuchet*2,Bomber*3",
		"Soldier*6,GhostElemental*3,Elemental*2",
		"Soldier*7,ElementalPortal*1,Wasp*3,Archer*2",
		"Soldier*6,Tower*2,Ship*2",
		"Soldier*5,Bomber*2,Archer*2,MadBomber*1",
		"Soldier*8,Archer*4,Bomber*3",
		"Soldier*7,Spider*4,Golem*2",
		"Soldier*7,Ship*2,Wasp*4",
		"Soldier*7,Mage*2,Necromancer*2",
		"Soldier*8,Tower*2,Trebuchet*2",
		"Soldier*7,GhostElemental*3,ElementalPortal*1,Archer*2",
		"Soldier*8,Golem*3,Bomber*3",
		"Soldier*8,Ship*3,Spider*3",
		"Soldier*8,Necromancer*2,Mage*2,Wasp*3",
		"Soldier*6,Archer*4,Golem*1,Boss*1",
	};

	/// <summary>Units of the endless challenges 0-3; challenge 4 cycles the bosses.</summary>
	static string[][] challengeUnits = {
		new string[] { "Soldier", "Archer", "Bomber", "Wasp", "Spider" },
		new string[] { "Soldier", "Necromancer", "Archer" },
		new string[] { "Soldier", "Archer", "Bomber", "Spider" },
		new string[] { "Wasp", "Archer", "Soldier" },
	};
	static string[] bosses = { "Boss", "HolyTrinity", "Lich", "MadBomber" };
	static string[] shipJoints = { "FrontJoint", "BottomJoint", "BackJoint", "TopJoint" };

	/// <summary>Encodes currentChallenge for LevelDetailsPanel.GetChallengeName(-unmod - 1).</summary>
	public int currentChallengeUnmod
	{
		get
		{
			return -(currentChallenge + 1);
		}
	}

	void Awake()
	{
		Instance = this;
	}

	new void Start()
	{
		unitHolder = GameObject.Find("Background/UnitHolder").transform;
		base.Start();
	}

	public override void OnGameStart()
	{
		base.OnGameStart();
		StopAllCoroutines();
		spawned = 0;
		total = 1;
		spawnedOut = false;
		survivalTime = 0;
		previousReward = 0;
		MainPanel.Instance.SetLevelProgress(0);
		if (mGUI.Instance.isChallenge)
		{
			rotation = 0;
			Debug.Log("Round start: challenge " + currentChallenge);
			StartCoroutine(SpawnChallenge(currentChallenge));
		}
		else
		{
			rotation = mGUI.Instance.hardcore ? 1 : 0;
			StartCoroutine(SpawnLevel(mGUI.Instance.hardcore ? mGUI.Instance.HardcoreLevel : mGUI.Instance.CurrentLevel));
		}
	}

	public override void OnGameRestart()
	{
		base.OnGameRestart();
		StopAllCoroutines();
		foreach (Guy guy in allGuys.ToArray())
		{
			guy.Remove();
		}
		allGuys.Clear();
		currentChallenge = -1;
		survivalTime = 0;
		previousReward = 0;
		rotation = 0;
		holyTrinity = new HolyTrinity[3];
		madBomber = null;
		flappyMosquito = null;
		archMage = false;
		spawnedOut = false;
	}

	void Update()
	{
		if (!Logic.gameStarted || Logic.paused || mGUI.Instance.GameEnded)
		{
			return;
		}
		if (mGUI.Instance.isChallenge)
		{
			survivalTime += Time.deltaTime;
			// Challenges 0-3 pay 10 souls for every 10 seconds survived.
			if (currentChallenge != 4 && (int)(survivalTime / 10) * 10 > previousReward)
			{
				Pay(10);
			}
			return;
		}
		MainPanel.Instance.SetLevelProgress(Mathf.Clamp01((spawned - allGuys.Count) / (float)total));
		if (spawnedOut && allGuys.Count == 0 && FindObjectOfType(typeof(ElementalPortal)) == null)
		{
			mGUI.Instance.EndOfRound(true);
		}
	}

	/// <summary>Challenge rewards are credited here, since EndOfRound does not pay them.</summary>
	void Pay(int souls)
	{
		mGUI.Instance.Souls += souls;
		previousReward += souls;
	}

	IEnumerator SpawnLevel(int level)
	{
		List<string> names = new List<string>();
		foreach (string group in waves[Mathf.Clamp(level, 0, waves.Length - 1)].Split(','))
		{
			string[] kind = group.Split('*');
			for (int i = 0; i < int.Parse(kind[1]); i++)
			{
				names.Add(kind[0]);
			}
		}
		total = names.Count;
		archMage = names.Contains("GhostElemental");
		Debug.Log("Round start: level " + (level + 1) + ", " + total + " units");
		float interval = 3f - level * 0.03f;
		foreach (string name in names)
		{
			yield return new WaitForSeconds(interval);
			Spawn(name);
			spawned++;
		}
		spawnedOut = true;
	}

	IEnumerator SpawnChallenge(int challenge)
	{
		while (challenge == 4)
		{
			foreach (string boss in bosses)
			{
				yield return new WaitForSeconds(2f);
				Spawn(boss);
				// A new unit registers in its Start, a frame later.
				yield return null;
				while (allGuys.Count > 0)
				{
					yield return null;
				}
				Pay(100 * (rotation + 1));
			}
			rotation++;
		}
		string[] kinds = challengeUnits[challenge];
		while (true)
		{
			yield return new WaitForSeconds(challenge == 2 ? 1f : 2.5f);
			if (!mGUI.Instance.GameEnded && allGuys.Count < 8 + survivalTime / 30)
			{
				Spawn(kinds[Random.Range(0, kinds.Length)]);
			}
		}
	}

	GameObject Prefab(string name)
	{
		foreach (GameObject unit in units)
		{
			if (unit.name == name)
			{
				return unit;
			}
		}
		Debug.Log("No unit prefab " + name);
		return null;
	}

	/// <summary>A copy of the named prefab under Background/UnitHolder at position, named like the
	/// prefab (units are told apart by name). A Boss is always a new copy: it takes the rotation
	/// (challenge 4, hard mode) in its Start.</summary>
	GameObject Place(string name, Vector3 position)
	{
		GameObject prefab = Prefab(name);
		GameObject obj = name == "Boss" ? (GameObject)Instantiate(prefab) : PoolManager.Instance.Get(prefab);
		obj.name = prefab.name;
		obj.transform.parent = unitHolder;
		obj.transform.position = position;
		return obj;
	}

	/// <summary>One table entry at the right edge: ground units on the ground line, flyers at their
	/// prefab's height.</summary>
	public Guy Spawn(string name)
	{
		if (name == "HolyTrinity")
		{
			for (int i = 0; i < holyTrinity.Length; i++)
			{
				holyTrinity[i] = (HolyTrinity)Spawn("HolyTrinity" + i);
			}
			return holyTrinity[0];
		}
		if (name == "Elemental")
		{
			SpawnElemental(new Vector3(10.5f, 2f, 0), false, false);
			return null;
		}
		if (name == "ElementalPortal")
		{
			Place(name, new Vector3(Random.Range(2f, 6f), Random.Range(0f, 2f), 0));
			return null;
		}
		GameObject prefab = Prefab(name);
		Guy guy = Place(name, new Vector3(10.5f, prefab.GetComponent<Guy>().flying ? prefab.transform.position.y : -3.3f, 0)).GetComponent<Guy>();
		if (guy is MadBomber)
		{
			madBomber = (MadBomber)guy;
		}
		if (guy is Ship || guy is Tower || guy is Wasp || guy is Spider)
		{
			StartCoroutine(Fill(guy));
		}
		return guy;
	}

	/// <summary>Riders go in a frame later, once the carrier's own Start or Reinit has run: four on a
	/// ship, two on a tower, one on a wasp or spider.</summary>
	IEnumerator Fill(Guy carrier)
	{
		yield return null;
		if (carrier is Ship)
		{
			for (int i = 0; i < shipJoints.Length; i++)
			{
				FillShip((Ship)carrier, ((Ship)carrier).transformUnitSlot, i);
			}
		}
		else if (carrier is Wasp || carrier is Spider)
		{
			// The one rider of a wasp (a Lancer, with whom it still dives) or a spider (who strikes on
			// its jumps).
			Connect(carrier, Prefab(carrier is Wasp ? "Lancer" : "Soldier"), "WaspJoint", carrier.transform.position + new Vector3(0, carrier is Wasp ? -0.6f : 0, 0));
		}
		else
		{
			Tower tower = (Tower)carrier;
			Connect(tower, Prefab("Soldier"), "Middle", tower.transform.position + new Vector3(0, 0.5f, 0));
			Connect(tower, Prefab("Soldier"), "Bottom", tower.transform.position + new Vector3(0, -0.5f, 0));
			tower.filled = true;
		}
	}

	/// <summary>A rider for joint 0 Front, 1 Bottom, 2 Back or 3 Top of the ship: the matching
	/// prefab of unitSlot's ShipSlot, or an Archer when the ship has none.</summary>
	public void FillShip(Ship ship, Transform unitSlot, int jointIndex)
	{
		GameObject prefab = Prefab("Archer");
		if (unitSlot != null)
		{
			ShipSlot slots = unitSlot.GetComponent<ShipSlot>();
			prefab = new GameObject[] { slots.FrontSlot, slots.BottomSlot, slots.BackSlot, slots.TopSlot }[jointIndex];
		}
		if (prefab == null)
		{
			return;
		}
		string slot = shipJoints[jointIndex];
		Connect(ship, prefab, slot, ship.transform.FindChild("ShipBasket/" + slot).position);
	}

	/// <summary>Puts a copy of prefab on carrier's slot at position, held there by a joint to the
	/// carrier's body.</summary>
	void Connect(Guy carrier, GameObject prefab, string slot, Vector3 position)
	{
		Guy rider = Place(prefab.name, position).GetComponent<Guy>();
		rider.slot = slot;
		rider.joint = rider.GetComponent<DistanceJoint2D>();
		if (rider.joint == null)
		{
			rider.joint = rider.gameObject.AddComponent<DistanceJoint2D>();
		}
		rider.joint.anchor = Vector2.zero;
		rider.joint.connectedBody = carrier.GetComponent<Rigidbody2D>();
		rider.joint.connectedAnchor = carrier.transform.InverseTransformPoint(position);
		rider.dontMove = true;
		carrier.OnGuyConnected(rider, slot);
	}

	/// <summary>The summon the slot is named for ("SkeletonMelee2" spawns a SkeletonMelee), at the
	/// slot's position now (callers move the slot just for this call).</summary>
	public void SpawnSkeleton(Transform slot)
	{
		Place(slot.name.Replace("2", ""), slot.position);
	}

	/// <summary>Throws an Elemental from position to a hover point in the middle of the field and
	/// returns its type index (0; there is one kind).</summary>
	public int SpawnElemental(Vector3 position, bool fromMage, bool big)
	{
		GameObject obj = Place("Elemental", position);
		if (big)
		{
			obj.transform.localScale *= 1.5f;
		}
		float flightTime = 1f;
		Vector3 target = new Vector3(Random.Range(-3f, 3f), Random.Range(-1f, 2f), 0);
		Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
		body.gravityScale = 1;
		body.velocity = new Vector2((target.x - position.x) / flightTime, (target.y - position.y) / flightTime + 0.5f * 9.81f * flightTime);
		obj.GetComponent<Elemental>().Fired(flightTime);
		return 0;
	}

	/// <summary>Lives of an aura that sets its own from the game's progress.</summary>
	public float GetShieldLife()
	{
		return 3 + mGUI.Instance.Level / 10 + rotation;
	}
}
