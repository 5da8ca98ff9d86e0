using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DragonContoller : MonoBehaviour
{
	public bool alive;
	public Animator animator;
	public bool autoCrush;
	public bool fireballExplodindNapalm;
	public float fireballFlames;
	public int fireballNapalm;
	public float flameRadius;
	public int headHolded;
	public GameObject[] Heads;
	public GameObject[] Holders;
	public float iceMaxTargets;
	public float iceRadius;
	public bool iceRicochet;
	public int iceShardCount;
	public bool lifePotionTutorial;
	public bool madFlappy;
	public bool manaPotionTutorial;
	public bool mineTutorial;
	public bool rush;
	public int ThunderCount;
	public bool ThunderFork;
	public int ThunderMaxTargets;
	public float thunderRange;
	public int ThundersCounters;
	public bool timeStopTutorial;
	public float totalGameTime;
	public bool TreatGroundAsFlying;
	public bool unblockLastHead;
	public bool zombies;
	public static DragonContoller Instance;
	public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n) { return default; }
	public void BlockHead(int head) { }
	public void BonusHealth() { }
	public void ClearFireball(Fireball fireball) { }
	public void Damage(float damage, int head) { }
	public void DeactivateMine(GameObject mine) { }
	public void EatEnergy() { }
	public string GetItemsString() { return default; }
	public void PrepareForMadFlappy() { }
	public void PrepareForRush() { }
	public void PrepareForZombies() { }
	public void ReleaseCurrentHead() { }
	public void ReleaseHead(int head) { }
	public void SetItems(string items) { }
	public void UnblockHead(int head) { }
	public bool UseLifePotion() { return default; }
	public bool UseManaPotion() { return default; }
	public bool UseTimeStop() { return default; }
	public void WakeUpDragon() { }
}
