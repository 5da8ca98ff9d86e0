/*
 * Summons undead for an enemy caster. Attack starts a coroutine that plays the attack animation,
 * waits until FinishAttack sets a flag, then spawns `level` units at randomly picked scene slots,
 * with smoke and sound. The slot list is static, so it is filled by name lookup once and shared by
 * every instance; Start and Reinit both fill it only while it is empty. The caster is held in
 * place and its attack timer parked while the routine runs, and both are restored at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Necromancer : Guy {

  public static List<GameObject> slots = new List<GameObject>();
  bool finishAttack = false;
  public Transform smokePos;
  public int level = 1;
	// Use this for initialization
	void Start () {

    if(slots.Count == 0){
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
	}

  public override void Reinit(GameObject obj){
    if(slots.Count == 0){
      slots.Add(GameObject.Find("SkeletonMelee"));
      slots.Add(GameObject.Find("SkeletonMelee2"));
      slots.Add(GameObject.Find("SkeletonRanged"));
      slots.Add(GameObject.Find("SkeletonRanged2"));
      slots.Add(GameObject.Find("GhostMelee"));
      slots.Add(GameObject.Find("GhostMelee2"));
      slots.Add(GameObject.Find("GhostRanged"));
      slots.Add(GameObject.Find("GhostRanged2"));
    }
    finishAttack = false;
    level = 1;
    base.Reinit(obj);
  }
	
	public override void Attack(){
    if(isAlive)
      if(freezeTimer<=0)
        StartCoroutine("AttackRoutine");
	}

	IEnumerator AttackRoutine(){
    // WAITFORATTACKANIMATION

    bool previousDontMove = dontMove;

    animator.SetTrigger("Attack");
    finishAttack = false;
    timer = 10.0f; // so that we dont redo animation
    waitWithAttack = true;
    dontMove = true;

    // FinishAttack is the only place in this class that sets the flag, so the routine stalls here
    // until it is called; Reinit clears it again.
    while(!finishAttack)
      yield return null;

    mAudioManager.Instance.WeaponAttack(3);
    yield return new WaitForSeconds(0.1f);

    // Random.Range on ints excludes the upper bound, so this plays clip 22 or 23.
    mAudioManager.Instance.PlayVar(22+Random.Range(0,2));
    int i=0;
    
    while(i<level){

      // Slots are drawn with replacement, so with level 3 the same slot can be used more than
      // once.
      int randomSlot = Random.Range(0, slots.Count);
      Transform slot = slots[randomSlot].transform;
      Vector3 pos = slot.transform.position;
      // The slot is nudged by a random offset sized per unit type so spawns do not land on exactly
      // the same spot, and the saved position is restored after spawning so offsets never
      // accumulate.
      if(slot.name == "GhostRanged" || slot.name == "GhostRanged2")
        slot.transform.position += new Vector3(Random.Range(-2.5f,1.5f),Random.Range(-1.5f,0.5f),0);
      else if(slot.name == "GhostMelee" || slot.name == "GhostMelee2")
        slot.transform.position += new Vector3(Random.Range(-0.25f,1.0f),Random.Range(-0.75f,0.5f),0);
      else if(slot.name == "SkeletonMelee" || slot.name == "SkeletonMelee2")
        slot.transform.position += new Vector3(Random.Range(-0.5f,1.0f),0,0);
      else if(slot.name == "SkeletonRanged" || slot.name == "SkeletonRanged2")
        slot.transform.position += new Vector3(Random.Range(-0.5f,2.0f),0,0);
      GameObject smoke = PoolManager.Instance.Get(Smoke);
      smoke.transform.position = slot.transform.position + new Vector3(0,0,-1);
      mAudioManager.Instance.WeaponAttack(9);
      Spawner.Instance.SpawnSkeleton(slot);
      slot.transform.position = pos;
      i++;
    }

    GameObject smoke2 = PoolManager.Instance.Get(Smoke);
    smoke2.transform.position = smokePos.position + new Vector3(0,0,-1);
    smoke2.transform.localScale = smoke2.transform.localScale*0.4f;

    // Restores whatever movement lock was held before the attack, rather than forcing it off.
    dontMove = previousDontMove;
    waitWithAttack = false;
    timer = attackCooldown;
	}

  void FinishAttack(){
    finishAttack = true;
  }
}
