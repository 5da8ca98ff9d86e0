/*
 * A boss that switches among four flame colours, each with its own damage resistance, and attacks
 * with either hand. Update forces it to hold position near the left edge, starts the death
 * sequence once life reaches zero, and starts a colour change every 10 game-speed-scaled seconds.
 * Each hand attack either throws a missile, when the target lies to the left, or deals melee
 * damage with smoke. Several coroutines share the static Logic.c as a scratch colour, so each one
 * reads, edits and writes it back within one step.
 */
using System.Collections;
using UnityEngine;

public class Golem : Guy
{
  public Color[] colors;
  public GameObject[] flames;
  public Transform[] ExplodePositions;
  public float[] ExplodeCooldowns;
  public SpriteRenderer[] flamesToColorize;
  private float colorTimer;
  private int color;

  private void Start()
  {
    base.Start();
  }

  public override void Attack()
  {
    // Movement is stopped before the base attack starts; FinishAttack may release it later.
    this.forcedSpeed = 0.0f;
    this.dontMove = true;
    base.Attack();
  }

  public IEnumerator DieCourotine()
  {
    // isAlive is cleared at once, so the death check in Update starts this coroutine only once.
    isAlive = false;

    dontMove = true;
    waitWithAttack = true;
    // ExplodeCooldowns is indexed in parallel with ExplodePositions and must be at least as long.
    for (int i = 0; i < this.ExplodePositions.Length; ++i)
    {
      GameObject smoke = PoolManager.Instance.Get(this.Smoke);
      mAudioManager.Instance.WeaponAttack(7);
      smoke.transform.position = this.ExplodePositions[i].position + new Vector3(0.0f, 0.0f, -10f);
      smoke.transform.localScale = this.ExplodePositions[i].localScale * 0.4f;
      yield return new WaitForSeconds(this.ExplodeCooldowns[i]);
    }
    this.ExplodeInAllDirections(0.5f, false, false);
    this.UseDieCoroutine = false;
  }

  private void Update()
  {
    // Once past x -2.3, the golem stops moving and its attack cooldown is capped at 2.5.
    if (this.transform.position.x < -2.3f && this.attackCooldown > 2.5f)
    {
      this.dontMove = true;
      this.attackCooldown = 2.5f;
      this.timer = Mathf.Clamp(this.timer, 0.0f, 2.5f);
      this.earlyAttack = -10f;
    }
    if (this.lifeFloat <= 0.0f && this.isAlive)
      this.StartCoroutine("DieCourotine");
    // colorTimer starts at 0, so the first colour change begins on the first frame; after that one
    // begins every 10 seconds at gameSpeed 1.
    this.colorTimer = Mathf.Clamp(this.colorTimer - Time.deltaTime * Logic.gameSpeed, 0.0f, 10f);
    if (this.colorTimer == 0.0f)
    {
      this.StartCoroutine("ChangeColor");
      this.colorTimer = 10f;
    }
    base.Update();
  }

  private IEnumerator ChangeColor()
  {
    int oldColor = this.color;
    while (this.color == oldColor)
      this.color = Random.Range(0, 4);
    this.flames[this.color].SetActive(true);
    SpriteRenderer[] renderersOld = this.flames[oldColor].GetComponentsInChildren<SpriteRenderer>();
    SpriteRenderer[] renderersNew = this.flames[this.color].GetComponentsInChildren<SpriteRenderer>();
    float fade = 0.0f;
    // The old flames fade out while the new ones fade in over one second.
    while (fade < 1.0f)
    {
      fade = Mathf.Clamp(fade + Time.deltaTime, 0.0f, 1f);
      foreach (SpriteRenderer spriteRenderer in renderersOld)
      {
        Logic.c = spriteRenderer.color;
        Logic.c.a = 1.0f - fade;
        spriteRenderer.color = Logic.c;
      }
      foreach (SpriteRenderer spriteRenderer in renderersNew)
      {
        Logic.c = spriteRenderer.color;
        Logic.c.a = fade;
        spriteRenderer.color = Logic.c;
      }
      foreach (SpriteRenderer spriteRenderer in this.flamesToColorize)
        spriteRenderer.color = Color.Lerp(this.colors[oldColor], this.colors[this.color], fade);
      yield return null;
    }
    this.flames[oldColor].SetActive(false);
    // Resistances change only after the fade ends: 0 resists fireball and flame, 1 ice, 2 death
    // ray, 3 thunder.
    this.iceResistant = false;
    this.thunderResistant = false;
    this.fireballResistant = false;
    this.flameResistant = false;
    this.deathRayResistant = false;
    switch (this.color)
    {
      case 0:
        this.fireballResistant = true;
        this.flameResistant = true;
        break;
      case 1:
        this.iceResistant = true;
        break;
      case 2:
        this.deathRayResistant = true;
        break;
      case 3:
        this.thunderResistant = true;
        break;
    }
  }

  public void AttackFront()
  {
    // A target to the left means the golem is out of melee range, so it throws.
    if (this.xTargetPosition < this.transform.position.x)
    {
      this.missleToRelease = true;
      this.MissleSlot = this.transform.Find("HandFront").gameObject;
      this.flyTimeFactor = 1f;
      // This picks missile 0 or 3 with even odds.
      this.ReleaseMissleInternal(Random.Range(0, 2) == 0 ? 0 : 3);
      Logic.c = this.transform.Find("HandFront").GetComponent<SpriteRenderer>().color;
      // The hand is hidden as if thrown, and FadeIn restores it after one second.
      Logic.c.a = 0.0f;
      this.transform.Find("HandFront").GetComponent<SpriteRenderer>().color = Logic.c;
      this.StartCoroutine("FadeIn", this.transform.Find("HandFront").GetComponent<SpriteRenderer>());
    }
    else
    {
      this.attackCooldown = 2.5f;
      mAudioManager.Instance.WeaponAttack(10);
      DragonContoller.Instance.Damage(this.Damage, 2);
      GameObject smoke = PoolManager.Instance.Get(this.Smoke);
      smoke.transform.position = this.transform.Find("HandFront").position + new Vector3(0.0f, 0.0f, -10f);
    }
  }

  public void AttackMain()
  {
    if (this.xTargetPosition < this.transform.position.x)
    {
      this.missleToRelease = true;
      this.MissleSlot = this.transform.Find("HandMain").gameObject;
      // The main hand uses 0.65 as its flight time factor, where the front hand uses 1.
      this.flyTimeFactor = 0.65f;
      this.ReleaseMissleInternal(2);
      Logic.c = this.transform.Find("HandMain").GetComponent<SpriteRenderer>().color;
      Logic.c.a = 0.0f;
      this.transform.Find("HandMain").GetComponent<SpriteRenderer>().color = Logic.c;
      this.StartCoroutine("FadeIn", this.transform.Find("HandMain").GetComponent<SpriteRenderer>());
    }
    else
    {
      this.attackCooldown = 2.5f;
      mAudioManager.Instance.WeaponAttack(10);
      DragonContoller.Instance.Damage(this.Damage, 2);
      GameObject smoke = PoolManager.Instance.Get(this.Smoke);
      smoke.transform.position = this.transform.Find("HandMain").position + new Vector3(0.0f, 0.0f, -10f);
    }
  }

  /// <summary>
  /// The alpha rises by one unit per second after a one-second wait.
  /// </summary>
  private IEnumerator FadeIn(SpriteRenderer sp)
  {
    yield return new WaitForSeconds(1f);
    while (sp.color.a < 1.0f)
    {
      Logic.c = sp.color;
      Logic.c.a = Mathf.Clamp(Logic.c.a + Time.deltaTime, 0.0f, 1f);
      sp.color = Logic.c;
      yield return null;
    }
  }

  public void FinishAttack()
  {
    // Movement resumes only while the golem is still to the right of its target.
    if (this.transform.position.x <= this.xTargetPosition)
      return;
    this.dontMove = false;
  }
}
