/*
 * Trebuchet is a Guy that burns rather than exploding. Each frame its life drains in proportion to
 * its Fade children, and at zero life it keeps calling the base WarmUp. Its own WarmUp spawns
 * flames with small explosions at the given point, or 0.65 units toward specialPos when given
 * zero. It uses miniWarmth as an accumulator that refires at 1 or when no Fade children remain.
 * Update clears miniWarmth after 0.25 s without warming. Explode does nothing, ProcessFlame tints
 * children by warmth, and a rolling sound loop follows isAlive and dontAttack.
 */
using UnityEngine;

public class Trebuchet : Guy {
    public float miniWarmth;
    private float timeSinceWarm;
    private bool rolling;
    public Vector3 specialPos;
	// Use this for initialization
	void Start () {
        base.Start();
	}
	
	// Update is called once per frame
	void Update () {
        // Drain per second is Fade count × 0.05 × damageReduction × the larger of upgrades[0,1]'s
        // current value + 1 and its value at upgrades[2,3]'s next level + 1. For example, 2
        // flames, damageReduction 1 and a larger factor of 2 drain 0.2 life/s.
        lifeFloat -= GetComponentsInChildren<Fade>().Length * (Time.deltaTime * 0.05f * damageReduction * Mathf.Max(UpgradesPage.Instance.upgrades[0, 1].GetCurrentValue() + 1, UpgradesPage.Instance.upgrades[0, 1].GetValue(UpgradesPage.Instance.upgrades[2, 3].CurrentLevel + 1) + 1));
        lifeFloat = Mathf.Clamp(lifeFloat, 0, maxLife);

        if (lifeFloat == 0)
        {
            // Calls Guy's WarmUp directly at twice the frame time, skipping this class's
            // visibility and flame logic.
            base.WarmUp(Time.deltaTime * 2, Vector2.zero);
        }
        if (!rolling && isAlive && dontAttack)
        {
            mAudioManager.Instance.RollingLoopEnable(true);
            rolling = true;
        }
        else if (rolling)
        {
            if (!isAlive || !dontAttack)
            {
                mAudioManager.Instance.RollingLoopEnable(false);
                rolling = false;
            }
        }
        base.Update();
        timeSinceWarm += Time.deltaTime;
        // A 0.25 s gap without WarmUp resets miniWarmth to 0, so the next WarmUp spawns a flame at
        // once.
        if(timeSinceWarm >= 0.25f)
        {
            miniWarmth = 0f;
        }
	}

    public override void ExplodeInAllDirections(float distance, bool force, bool oneSound)
    {
        if (isAlive)
        {
            GameObject s = PoolManager.Instance.Get(Smoke);
            s.transform.position = transform.position;
            s.transform.localScale = s.transform.localScale * 2.25f;
            transform.position = transform.position + new Vector3(0.01f, 0f, 0f);
            
        }
        base.ExplodeInAllDirections(distance, force, oneSound);
    }

    /// <summary>
    /// Empty on purpose here: Explode calls have no effect on a trebuchet.
    /// </summary>
    public override void Explode(float distance, float damage, bool force)
    {
    }

    public override void ProcessFlame()
    {
        if (isAlive)
        {
            if (warmth > 0 || flamesDuration > 0)
            {
                // Flames last at most 1 s. While flamesPower is positive, life drops by deltaTime
                // × flamesPower × 0.05 × damageReduction.
                flamesDuration = Mathf.Clamp(flamesDuration - Time.deltaTime, 0f, 1f);
                if (flamesPower > 0)
                    lifeFloat -= (Time.deltaTime * flamesPower * 0.05f * damageReduction);
                warmth = Mathf.Clamp(warmth, 0f, 1f);
                for (int i = 0; i < transform.childCount; i++)
                {
                    SpriteRenderer item = transform.GetChild(i).GetComponent<SpriteRenderer>();
                    if (item != null)
                    {
                        // The HP bar keeps its color. Other children get warmth as the first C
                        // argument when white, else 1 - warmth for the second and third, e.g. 0.6
                        // at warmth 0.4.
                        if (HPBar == null || item.transform != HPBar.transform)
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
                }
            }
        }
        // Cleared on every call, alive or not.
        warmedThisFrame = false;
    }

    public override void Remove()
    {
        if (rolling)
        {
            mAudioManager.Instance.RollingLoopEnable(false);
            rolling = false;
        }
        base.Remove();
    }

    public override void DirectImpact(Vector3 pos, float fireballFlames, bool big)
    {
        GenerateFlame(new Vector2(pos.x, pos.y) + new Vector2(Random.Range(-0.075f, 0.075f), Random.Range(-0.075f, 0.075f)));
        if (big)
        {
            GenerateFlame(new Vector2(pos.x, pos.y) + new Vector2(Random.Range(-0.075f, 0.075f), Random.Range(-0.075f, 0.075f)));
            GenerateFlame(new Vector2(pos.x, pos.y) + new Vector2(Random.Range(-0.075f, 0.075f), Random.Range(-0.075f, 0.075f)));
        }
    }

    public override bool WarmUp(float time, Vector2 pos)
    {
        // Invisible or dead trebuchets ignore warming; the method returns false on every path.
        if (!GetComponentInChildren<SpriteRenderer>().isVisible)
            return false;
        if (!isAlive)
            return false;
        // A zero point means none was given, so flames go 0.65 units from the center toward
        // specialPos, e.g. (0.65, 0) when specialPos is straight right.
        if(pos == Vector2.zero)
        {
            var offset = Logic.V2(specialPos - transform.position);
            offset = offset.normalized * 0.65f;
            Logic.v3.Set(offset.x, offset.y, 0);
            pos = transform.position + Logic.v3;
        }
        // With time 0.3 per call and Fade children present, call 1 spawns and leaves 0.4, call 2
        // reaches 0.7, and call 3 reaches 1.0 and spawns again, resetting to 0.1.
        if (miniWarmth == 0f)
        {
            
            Logic.v2.Set(Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f));
            GenerateFlameWithSmallExplosion(pos + Logic.v2);
            miniWarmth = 0.1f;
        }
        miniWarmth += time;
        timeSinceWarm = 0f;
        if(miniWarmth >= 1f || (this.GetComponentsInChildren<Fade>().Length == 0))
        {
            Logic.v2.Set(Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f));
            GenerateFlameWithSmallExplosion(pos + Logic.v2);
            miniWarmth = 0.1f;
        }
        return false;
    }
}
