/*
 * Drives a cannon-armed ship enemy that can be frozen and brought down. Direct Slow hits raise
 * frozenEffect; Update thaws it on higher levels, tints the ice sprites by stage, keeps riders
 * pinned to their basket slots and runs the per-slot refill timers that OnGuyDisconnected starts.
 * Full freeze starts FallDown, which disables physics, detaches riders, flies the ship along
 * curves to a fixed point and starts the death animation and balloon explosions. AttackRoutine
 * turns the cannon toward a random dragon head, fires and recoils, while Reinit restores physics,
 * freeze and child poses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Ship : Guy {
  
	/// <summary>
	/// Parallel arrays of ice sprites, one per freeze stage; only the highest stage reached is
	/// shown, and FrozenBasket must be at least as long as FrozenBalloon.
	/// </summary>
	public GameObject[] FrozenBalloon;
	public GameObject[] FrozenBasket;
	public GameObject FrozenCanon;

  public Transform transformUnitSlot = null;
  public Transform[] joints;
  Vector3[] jointDefaultPositions;
	public GameObject CanonSmoke;
	/// <summary>
	/// Freeze amount from 0 (none) to 1 (fully frozen and falling); only a direct Slow raises it.
	/// </summary>
	public float frozenEffect = 0;
	public Color[] FrozenColors;
	public float miniWarmth;
	public GameObject Canon;
	// Use this for initialization

	void Start () {
		FrozenBar.SetValue(0.0f, true);

    int i=0;
    jointDefaultPositions = new Vector3[4];
    foreach(Transform joint in joints){
      jointDefaultPositions[i++] = joint.localPosition;
    }

    base.Start();
	}

	
  public override void Remove(){
    if(rolling){
      mAudioManager.Instance.ShipLoopEnable(false);
      rolling = false;
    }
    base.Remove();
  }

	public override void Reinit(GameObject obj){
    // Stops a pending FallDown or attack from the previous life before the state below is reset.
    StopAllCoroutines();

		FrozenBar.gameObject.SetActive(true);
		FrozenBar.SetValue (0.0f, true);
		transformUnitSlot = null;

		miniWarmth = 0;
		frozenEffect = 0;

    // FallDown turns simulation off, and both the refill countdown and AttackRoutine treat it as
    // off while falling, so it must be back on before reuse.
    GetComponent<Rigidbody2D>().simulated = true;
    base.Reinit(obj);

    // Copies the local pose of every grandchild from the template object, undoing cannon recoil
    // and other moves; obj needs the same child layout two levels deep.
    for(int i=0;i<gameObject.transform.childCount;i++){
      for(int j=0;j<gameObject.transform.GetChild(i).childCount;j++){
        gameObject.transform.GetChild(i).GetChild(j).transform.localRotation = obj.transform.GetChild(i).GetChild(j).transform.localRotation;
        gameObject.transform.GetChild(i).GetChild(j).transform.localPosition = obj.transform.GetChild(i).GetChild(j).transform.localPosition;
      }
    }
	}

  public override void OnGuyDisconnected(Guy guy, string slot, int index){
    if(slot == "FrontJoint"){
      // Each joint name maps to a fixed timer index (front 0, bottom 1, back 2, top 3), which
      // Update passes to FillShip once 10 seconds have run down.
      RefillTimers[0] = 10;
    }
    if(slot == "BottomJoint"){
      RefillTimers[1] = 10;
    }
    if(slot == "BackJoint"){
      RefillTimers[2] = 10;
    }
    if(slot == "TopJoint"){
      RefillTimers[3] = 10;
    }
    base.OnGuyDisconnected(guy, slot, index);
  }

	// Update is called once per frame
  private void Update () {
    if(isAlive){
      if(GetComponent<Rigidbody2D>().simulated)
        for(int i=0;i<RefillTimers.Length;i++){
          if(RefillTimers[i] > 0){
            // Counts down scaled by game speed and is clamped so it lands exactly on 0, which
            // makes the equality test below fire once; at speed 2 the refill takes 5 seconds.
            RefillTimers[i] = Mathf.Clamp(RefillTimers[i] - Time.deltaTime*Logic.gameSpeed, 0, 10.0f);
            if(RefillTimers[i] == 0){
              Spawner.Instance.FillShip(this, transformUnitSlot, i);
            }
          }
        }
      // Thaws only strictly between 0 and 1. At 1 the ship is already falling, and at 0 there is
      // nothing to thaw. On levels 34 to 50 the factor is 1, giving 0.01 per second at game speed 1;
      // on levels 17 to 33 it is 0. Below level 17 it is negative and the ice creeps up, held under 1
      // so that a direct hit (Slow) still fills it and starts the fall.
      if(frozenEffect < 1 && frozenEffect > 0)
        frozenEffect = Mathf.Clamp (frozenEffect - Time.deltaTime*Logic.gameSpeed*0.01f*(1-(50-mGUI.Instance.Level)/17), 0, 0.99f);

      FrozenBar.SetValue (frozenEffect, false);
      // Picks the highest stage i with frozenEffect above i*0.33 and shows only that stage's
      // balloon and basket; 0.5 gives stage 1 (above 0.33 but not 0.66), while exactly 0 gives -1
      // and hides all.
      int balloonLevel = -1;
      for (int i= 0; i < FrozenBalloon.Length; i++) {
        if(frozenEffect > i*0.33f)
          balloonLevel = i;
        FrozenBalloon [i].SetActive (balloonLevel == i);
        FrozenBasket [i].SetActive (balloonLevel == i);
      }
      for(int i=0;i<=balloonLevel;i++){
        // Lower stages count as full; the top stage uses its own progress, normalised and clamped
        // to 0.33–0.99. For 0.5, stage 0 gets 0.99 and stage 1 gets (0.5-0.33)/0.33, about 0.52.
        float stageProgress = 0.33f;
        if(i == balloonLevel)
          stageProgress = frozenEffect - i*0.33f;
        stageProgress = Mathf.Clamp(stageProgress/0.33f, 0.33f, 0.99f);
        
        // Shifting the index by 2-balloonLevel puts the top stage on FrozenColors[2], whose
        // clamped neighbour is itself; lower stages blend toward the next entry as progress drops,
        // and alpha is scaled by progress.
        Logic.c = Color.Lerp(FrozenColors[(i+(2-balloonLevel))],FrozenColors[Mathf.Clamp((i+(2-balloonLevel)+1),0,2)],1.0f-stageProgress);
        Logic.c.a*=stageProgress;
        FrozenBalloon [i].GetComponent<SpriteRenderer> ().color = Logic.c;
        FrozenBasket [i].GetComponent<SpriteRenderer> ().color = Logic.c;


        if(i == 0)
          FrozenCanon.GetComponent<SpriteRenderer> ().color = Logic.c;
      }
      FrozenCanon.SetActive (frozenEffect > 0.0f);
    }
    // Runs even when dead: each rider is placed at the basket child named by its slot, offset by
    // its joint anchor.
    foreach(KeyValuePair<string,Dictionary<int,Guy>> slots in riders){
      foreach(KeyValuePair<int,Guy> guy in slots.Value){
        guy.Value.transform.position = (Vector3)(Logic.V2(transform.FindChild("ShipBasket/"+guy.Value.slot).position) - guy.Value.joint.anchor);
      }
    }
    if(!rolling && isAlive && dontAttack){
      mAudioManager.Instance.ShipLoopEnable(true);
      rolling = true;
    }
    else if(rolling && !isAlive){
      mAudioManager.Instance.ShipLoopEnable(false);
      rolling = false;
    }
    base.Update();

  }

	public void LateUpdate(){
    base.LateUpdate();
	}

	/// <summary>
	/// Explosions do nothing to the ship; DirectImpact is empty as well and WarmUp always returns
	/// false, so Slow is the only way to freeze it.
	/// </summary>
	public override void Explode(float distance, float damage, bool force){ }

	public override void Slow(bool direct){
    if(direct){
      if(isAlive && frozenEffect < 1) {
        // Starting from 0, the 17th hit reaches 1.02 and is set to 1; the outer check means
        // FallDown starts only once.
        frozenEffect += 0.06f;
        if(frozenEffect >= 1) {
          frozenEffect = 1;
          StartCoroutine("FallDown");
        }

      }
    }
	}
    IEnumerator FallDown(){
		dontMove = true;
		GetComponent<Rigidbody2D>().simulated = false;
		
		float fallDownTime = 2.75f;
		float fallDownTimer = 0.0f;
		Vector3  FallDownPosition = new Vector3(0.628168f,-1.880074f,transform.position.z);
		Vector3 currentPosition = transform.position;
		Vector3 startPosition = transform.position;
		float FallDownAngle = 45.0f;
		float StartAngle = transform.eulerAngles.z;

    DetachGuys();
		// The fall runs on unscaled time over 2.75 seconds: position follows xCurve and yCurve
		// toward a fixed point and rotation follows rotationCurve toward 45 degrees, all on the
		// 0–1 fraction.
		while(fallDownTimer < fallDownTime){
      fallDownTimer = Mathf.Clamp (fallDownTimer + Time.deltaTime, 0.0f, fallDownTime);
      float fallDownFactor = fallDownTimer / fallDownTime;
      currentPosition.x = Mathf.Lerp (startPosition.x, FallDownPosition.x, xCurve.Evaluate (fallDownFactor));
      currentPosition.y = Mathf.Lerp (startPosition.y, FallDownPosition.y, yCurve.Evaluate (fallDownFactor));
      transform.position = currentPosition;

      transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (StartAngle,FallDownAngle,rotationCurve.Evaluate (fallDownFactor)));
      
			// The loop ends at 90% of the fall (about 2.48 s), so the last tenth of the curves is
			// never applied.
			if(fallDownFactor>0.9f) {
        animator.SetTrigger("Die");
        break;
			}
			yield return null;
		}	
    GameObject smoke = PoolManager.Instance.Get(Explosion);
    smoke.transform.position = transform.FindChild("ShipBasket/Canon").position;
    
    StartCoroutine("ShipBalloonExplosions");

    yield return new WaitForSeconds(2.0f);
	}

  public void DieShip(){
    FrozenBar.gameObject.SetActive(false);

    GameObject smoke = PoolManager.Instance.Get(Explosion);
    smoke.transform.position = transform.FindChild("ShipBasket").position + new Vector3(0,0,-9);
    smoke.transform.localScale = smoke.transform.localScale*2.0f;

    mAudioManager.Instance.WeaponAttack(7);
    ExplodeInAllDirections(0.5f, false, false);
  }

  IEnumerator ShipBalloonExplosions(){
    float min = 0.01f;
    float max = 0.05f;

    GameObject smoke = PoolManager.Instance.Get(Smoke);
    mAudioManager.Instance.WeaponAttack(7);
    smoke.transform.position = transform.FindChild("ShipLine1").position + new Vector3(0,0,-10);
    
    // The Timer enumerator is stepped by one MoveNext per frame, so each gap lasts at least one
    // frame.
    IEnumerator coroutine = Timer.Instance.WaitForSeconds(UnityEngine.Random.Range(min,max));
    while (coroutine.MoveNext()){ yield return null; }
    smoke = PoolManager.Instance.Get(Smoke);
    mAudioManager.Instance.WeaponAttack(7);
    smoke.transform.position = transform.FindChild("ShipLine2").position + new Vector3(0,0,-10);
    coroutine = Timer.Instance.WaitForSeconds(UnityEngine.Random.Range(min,max));
    while (coroutine.MoveNext()){ yield return null; }
    smoke = PoolManager.Instance.Get(Smoke);
    mAudioManager.Instance.WeaponAttack(7);
    smoke.transform.position = transform.FindChild("ShipLine3").position + new Vector3(0,0,-10);
    coroutine = Timer.Instance.WaitForSeconds(UnityEngine.Random.Range(min,max));
    while (coroutine.MoveNext()){ yield return null; }
    smoke = PoolManager.Instance.Get(Smoke);
    mAudioManager.Instance.WeaponAttack(7);
    smoke.transform.position = transform.FindChild("ShipLine4").position + new Vector3(0,0,-10);
    coroutine = Timer.Instance.WaitForSeconds(UnityEngine.Random.Range(min,max));
    while (coroutine.MoveNext()){ yield return null; }
    smoke = PoolManager.Instance.Get(Smoke);
    mAudioManager.Instance.WeaponAttack(7);
    smoke.transform.position = transform.FindChild("ShipLine5").position + new Vector3(0,0,-10);
    coroutine = Timer.Instance.WaitForSeconds(UnityEngine.Random.Range(min,max));
    while (coroutine.MoveNext()){ yield return null; }
    smoke = PoolManager.Instance.Get(Smoke);
    mAudioManager.Instance.WeaponAttack(7);
    smoke.transform.position = transform.FindChild("ShipLine2").position + new Vector3(0,0,-10);
    smoke.transform.localScale = smoke.transform.localScale*3;
    smoke = PoolManager.Instance.Get(Smoke);
    smoke.transform.position = transform.FindChild("ShipLine3").position + new Vector3(0,0,-10);
    smoke.transform.localScale = smoke.transform.localScale*3;
  }

	public override void DirectImpact(Vector3 pos, float fireballFlames, bool big){
	}
    
	
	public override bool WarmUp(float time, Vector2 pos){
    return false;
	}

  bool rolling;
  /// <summary>
  /// Seconds until each rider slot refills, by index 0 front, 1 bottom, 2 back, 3 top; 0 means
  /// idle.
  /// </summary>
  float[] RefillTimers = new float[] {0,0,0,0};

  public override void Attack(){
    if(isAlive)
      StartCoroutine("AttackRoutine");
  }

  IEnumerator AttackRoutine(){
    
    if(!GetComponent<Rigidbody2D>().simulated){
      timer = attackCooldown;
      yield break;
    }
    waitWithAttack = true;
    // Rotate around head
    int headIndex = UnityEngine.Random.Range(0,4);

    // Random.Range on ints excludes 4, so one of heads 0–3 is chosen, and Heads needs at least
    // four entries.
    Transform head = DragonContoller.Instance.Heads[headIndex].transform;

    Vector2 CanonDir = Canon.transform.rotation * Vector3.left;
    Vector2 HeadDir = head.position - Canon.transform.position;

    CanonDir = CanonDir.normalized;
    HeadDir = HeadDir.normalized;
    // The cannon's local left is its barrel. It turns at 45 degrees per second, not scaled by game
    // speed, until the y parts of the two unit directions differ by at most 0.05; only y is
    // compared.
    while(Mathf.Abs(CanonDir.y - HeadDir.y) > 0.05f){
      float angle = Canon.transform.rotation.eulerAngles.z;
      angle += (CanonDir.y > HeadDir.y ? Time.deltaTime : -Time.deltaTime) * 45.0f;

      Canon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
      yield return null;
      CanonDir = Canon.transform.rotation * Vector3.left;
      HeadDir = head.position - Canon.transform.position;

      CanonDir = CanonDir.normalized;
      HeadDir = HeadDir.normalized;
    }

    // WAITFORATTACKANIMATION
    yield return new WaitForSeconds(0.2f);

    // if ship is destroyed animation is not played but when the missle is being placed in the slot it's parent is ship so missle is placed in ruins
    if(!GetComponent<Rigidbody2D>().simulated){
      timer = attackCooldown;
      yield break;
    }

    if(!isAlive)
      yield break;

    GameObject smoke = PoolManager.Instance.Get(CanonSmoke);
    // Parenting to MissleSlot places the smoke 0.25 behind it in the slot's frame; unparenting
    // afterwards leaves the smoke in place instead of following the cannon.
    smoke.transform.parent = MissleSlot.transform;
    smoke.transform.localPosition = new Vector3(-0.25f,0,0);
    smoke.transform.rotation = Quaternion.identity;
    smoke.transform.parent = null;

    animator.SetTrigger("Attack");
    ReleaseMissleInternal (headIndex);

    mAudioManager.Instance.WeaponAttack(8);

    // Recoil moves 0.1 units along the cannon's right over 0.25 s at speed 1, shaped by
    // CanonCurve, then 0.1 back along its left linearly over 4 s.
    Vector3 impact = Canon.transform.rotation*Vector3.right;
    impact = impact.normalized * 0.1f;
    Vector3 startPosition = Canon.transform.localPosition;
    Vector3 endPosition = startPosition + impact;

    float timerCanon = 0.0f;
    while(timerCanon < 1.0f){
      timerCanon=Mathf.Clamp(timerCanon+Time.deltaTime*4.0f*Logic.gameSpeed, 0.0f, 1.0f);
      Canon.transform.localPosition = Vector3.Lerp(startPosition, endPosition, CanonCurve.Evaluate(timerCanon));
      yield return null;
    }

    impact = Canon.transform.rotation*Vector3.left;
    impact = impact.normalized * 0.1f;
    startPosition = Canon.transform.localPosition;
    endPosition = startPosition + impact;

    timerCanon = 0.0f;
    while(timerCanon < 1.0f){
      timerCanon=Mathf.Clamp(timerCanon+Time.deltaTime*0.25f*Logic.gameSpeed, 0.0f, 1.0f);
      Canon.transform.localPosition = Vector3.Lerp(startPosition, endPosition, timerCanon);
      yield return null;
    }

    // waitWithAttack is cleared only after the slow return, so at game speed 1 it stays set for
    // over 4.45 seconds plus the aiming time.
    waitWithAttack = false;
    timer = attackCooldown;

  }

  public AnimationCurve rotationCurve;
  public AnimationCurve xCurve;
  public AnimationCurve yCurve;

  public Transform anchorsAnchor;
}
