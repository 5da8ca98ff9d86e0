/*
 * Wasp is a flying Guy that dives at a random dragon head. Attack starts AttackRoutine only when
 * alive, not frozen, and riderless or carrying a Lancer. The routine steers toward the head, hits
 * it once within range, flies on until x reaches -12, then reappears at (2.5, 7.5) and sinks to
 * its starting height. A static isPlaying flag lets only one living wasp per frame advance the
 * buzz timer, and LateUpdate clears it and pins riders by their joint anchors. ReleaseMountBomb
 * sends the wasp up-left and destroys it at once, or after 2.5 s if it has riders. Shock cancels
 * the dive, jitters the wasp and drops its parts.
 */
using UnityEngine;
using System.Collections;

public class Wasp : Guy 
{
    public float squeezePower = 10f;
    private bool finishAttack = false;
    private bool first = false;
    private float soundTimer = 2.5f;
    private Vector2 flyVelocity = Vector2.zero;

    void Start()
    {
        // Speed is raised by a quarter before base.Start runs.
        speed *= 1.25f;
        base.Start();
    }

    /// <summary>
    /// Shared by every wasp: the first living wasp to update in a frame sets it, the others skip
    /// the sound step, and any LateUpdate clears it.
    /// </summary>
    static bool isPlaying = false;
	// Update is called once per frame
	void Update () {
	    // A nonzero flyVelocity, set by ReleaseMountBomb, overrides physics velocity every frame.
	    if(flyVelocity != Vector2.zero)
        {
            GetComponent<Rigidbody2D>().velocity = flyVelocity;
        }
        if(isAlive && !isPlaying)
        {
            isPlaying = true;
            // Every 2.5 s it alternates sound 18 and 17, starting with 18 because first begins
            // false.
            soundTimer -= Time.deltaTime;
            if(soundTimer <= 0f)
            {
                soundTimer += 2.5f;
                mAudioManager.Instance.PlayVar(first ? 17 : 18);
                first = !first;
            }
        }
        base.Update();
	}

    public void LateUpdate()
    {
        isPlaying = false;
        foreach(var slotRiders in riders)
        {
            foreach(var rider in slotRiders.Value)
            {
                // Each rider is placed at the wasp's position minus its joint anchor, e.g. wasp
                // (1, 2) and anchor (0, 0.5) give (1, 1.5).
                rider.Value.transform.position = Logic.V2(this.transform.position) - rider.Value.joint.anchor ;
            }
        }
        base.LateUpdate();
    }

    public override void Reinit(GameObject obj)
    {
        base.Reinit(obj);
        flyVelocity = Vector2.zero;
        finishAttack = false;
        // Applies the same 1.25 factor as Start, after base.Reinit has run.
        speed *= 1.25f;
    }

    public void ReleaseMountBomb()
    {
        if (isAlive)
        {
            // The wasp heads off up-left at (-3, 3), about 4.24 units/s, and stops steering toward
            // a target.
            xTargetPosition = -10f;
            dontMove = true;
            Logic.v2.Set(-3f, 3f);
            flyVelocity = Logic.v2;
        }
        // With riders aboard, destruction waits 2.5 s in UnmountDestroy; otherwise the wasp is
        // destroyed at once and is not counted as a kill.
        if (riders.Count > 0)
        {
            StartCoroutine("UnmountDestroy");
        }
        else
        {
            Debug.Log("3");
            TreatAsKill = false;
            reason = "ReleaseMount";
            DestroyKill();
            GetComponent<Rigidbody2D>().simulated = true;
        }
    }

    private IEnumerator UnmountDestroy()
    {
        yield return new WaitForSeconds(2.5f);
        reason = "UnmountDestroy";
        DestroyKill();
    }

    public override void Attack()
    {
        if (isAlive)
        {
            // Only the first WaspJoint rider is checked; freezeTimer must have run out.
            if (riders.Count == 0 || riders["WaspJoint"][0].name == "Lancer")
            {
                if (freezeTimer <= 0f)
                {
                    StartCoroutine("AttackRoutine");
                }
            }
        }
    }

    private IEnumerator AttackRoutine()
    {
        finishAttack = false;
        // These flags hold the wasp in the routine; the end of the routine clears them and sets
        // timer to 1.
        timer = 10f;
        waitWithAttack = true;
        dontMove = true;
        // The dive speed starts at 5 and grows 20 per second, capping at 10 after 0.25 s.
        float diveSpeed = 5f;
        Vector3 startingPosition = transform.position;
        // The integer range picks head 0 to 3.
        int head = Random.Range(0, 4);
        Vector3 target = DragonContoller.Instance.Heads[head].transform.position;
        Vector3 direction = (target - transform.position).normalized;
        // The direction is taken before the 2-unit raise, so the wasp aims at the head itself
        // while the hit is measured against a point above it.
        Logic.v3.Set(0, 2, 0);
        target += Logic.v3;
        bool attackStarted = false;
        // The loop ends only when x reaches -12 or less, re-aiming velocity each frame.
        while (transform.position.x > -12f)
        {
            if (!finishAttack)
                Logic.v2.Set(direction.x, direction.y);
            else
                Logic.v2.Set(-0.5f, 0.5f);
            GetComponent<Rigidbody2D>().velocity = Logic.v2 * diveSpeed;
            // The head is damaged once per dive, the first frame the wasp is within 4 units of the
            // raised target.
            if ((target - transform.position).magnitude < 4f && attackStarted == false)
            {
                animator.SetTrigger("Attack");
                attackStarted = true;
                DragonContoller.Instance.Damage(Damage, head);
                SlowDown();
                mAudioManager.Instance.PlayVar(2);
            }
            diveSpeed = Mathf.Clamp(diveSpeed + Time.deltaTime * 20f, 0f, 10f);
            yield return null;

        }
        // The wasp jumps to (2.5, 7.5), keeping its starting z, then sinks at 2 units/s until it
        // is at or below its starting height.
        Logic.v3.Set(2.5f, 7.5f, startingPosition.z);
        transform.position = Logic.v3;
        while (transform.position.y > startingPosition.y)
        {
            Logic.v2.Set(0f, -1f);
            GetComponent<Rigidbody2D>().velocity = Logic.v2 * 2f;
            yield return null;
        }
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        dontAttack = true;
        dontMove = false;
        waitWithAttack = false;
        timer = 1f;

    }

    protected override void ReleaseMount()
    {
        if(isAlive)
        {
            // Only the target changes, and only while alive.
            xTargetPosition = xWaspTargetPosition;
        }
    }

    void FinishAttack()
    {
        finishAttack = true;
    }

    protected override IEnumerator Shock()
    {
        // The dive is stopped so its loop cannot keep overwriting velocity.
        StopCoroutine("AttackRoutine");
        GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity * 0.5f;
        float dropDownDelay = 0.05f;
        bool yellow = true;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().gravityScale = 0f;
        // Ten steps 0.05 s apart flash Color.yellow against the color from C(0.3, 0.6, 0.8, 1).
        // Each step nudges every part by a random direction times 1 to 5 times deltaTime.
        for (int i = 0; i < 10; i++)
        {
            
            C(0.3f, 0.6f, 0.8f, 1f);
            Colorize(yellow ? Color.yellow : Logic.c);
            yellow = !yellow;
            float minFactor = 1f;
            float maxFactor = 5f;
            Logic.v3.Set(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f);
            transform.FindChild("WaspTail").transform.position = transform.FindChild("WaspTail").transform.position + Logic.v3 * UnityEngine.Random.Range(minFactor, maxFactor) * Time.deltaTime;
            Logic.v3.Set(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f);
            transform.FindChild("WaspBody").transform.position = transform.FindChild("WaspBody").transform.position + Logic.v3 * UnityEngine.Random.Range(minFactor, maxFactor) * Time.deltaTime;
            Logic.v3.Set(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f);
            transform.FindChild("WaspHead").transform.position = transform.FindChild("WaspHead").transform.position + Logic.v3 * UnityEngine.Random.Range(minFactor, maxFactor) * Time.deltaTime;
            Logic.v3.Set(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f);
            transform.FindChild("WaspHeadphones").transform.position = transform.FindChild("WaspHeadphones").transform.position + Logic.v3 * UnityEngine.Random.Range(minFactor, maxFactor) * Time.deltaTime;
            Logic.v3.Set(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f);
            transform.FindChild("WaspLegs").transform.position = transform.FindChild("WaspLegs").transform.position + Logic.v3 * UnityEngine.Random.Range(minFactor, maxFactor) * Time.deltaTime;
            Logic.v3.Set(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f);
            transform.FindChild("WaspWing").transform.position = transform.FindChild("WaspWing").transform.position + Logic.v3 * UnityEngine.Random.Range(minFactor, maxFactor) * Time.deltaTime;
            Logic.v3.Set(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f);
            transform.FindChild("WaspWing2").transform.position = transform.FindChild("WaspWing2").transform.position + Logic.v3 * UnityEngine.Random.Range(minFactor, maxFactor) * Time.deltaTime;

            yield return new WaitForSeconds(0.05f);
        }
        if (animator != null)
        {
            animator.enabled = false;
        }
        // The wasp goes grey, then parts drop 0.05 s apart; the Banner drops only if present.
        C(0.25f, 0.25f, 0.25f, 1f);
        Colorize(Logic.c);
        DropDown(transform.FindChild("WaspLegs"), 0);
        yield return new WaitForSeconds(dropDownDelay);
        DropDown(transform.FindChild("WaspTail"), transform.FindChild("WaspTail"), 90);
        yield return new WaitForSeconds(dropDownDelay);
        DropDown(transform.FindChild("WaspBody"), transform.FindChild("WaspBody"), 90);
        yield return new WaitForSeconds(dropDownDelay);
        if (transform.FindChild("Banner"))
        {
            DropDown(transform.FindChild("Banner"), transform.FindChild("Banner"), -90f);
            yield return new WaitForSeconds(dropDownDelay);
        }
        DropDown(transform.FindChild("WaspHead"), transform.FindChild("WaspHead"), -90f);
        yield return new WaitForSeconds(dropDownDelay);
        DropDown(transform.FindChild("WaspHeadphones"), transform.FindChild("WaspHeadphones"), -90f);
        yield return new WaitForSeconds(dropDownDelay);
        DropDown(transform.FindChild("WaspWing2"), -90f);
        yield return new WaitForSeconds(dropDownDelay);
        DropDown(transform.FindChild("WaspWing"), -90f);
    }

    public void SquezeStart()
    {

        // Needs a FlappyMosquito whose clicked flag is set. The push is upward at squeezePower ×
        // (1 - freeze), e.g. 10 × 0.7 = 7, and clearing clicked makes one tap give one push.
        if (GetComponent<FlappyMosquito>() && GetComponent<FlappyMosquito>().clicked)
        {
            GetComponent<Rigidbody2D>().velocity = new UnityEngine.Vector2(0, squeezePower * (1f - freeze));
            GetComponent<FlappyMosquito>().clicked = false;
        }
    }

    public void SquezeEnd()
    {
    }








}
