/*
 * Tower is a Guy that carries riders in named slots and falls apart once it is filled but empty.
 * While alive and unused, Update starts Crush, which waits a second, disables the collider, marks
 * the tower dead, gives the listed parts rigidbodies and drops each item with smoke and a sound.
 * Attack starts the animator only on its first call. FinishOpening stops the animator, frees
 * Middle riders to move on their own and detaches Bottom riders. A rolling sound loop follows
 * isAlive and dontAttack. Reinit restores pooled state and strips the added rigidbodies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tower : Guy {
    public GameObject[] itemsToDropDown;
    public GameObject[] explosions;
    public Transform doorRotationPoint;
    public Transform doorRotationPoint2;
    public GameObject[] addRigidBodies;
    public bool filled;
    public GameObject[] wheels;
    private bool rolling;
    private bool first = true;

	// Use this for initialization
	void Start () {
        base.Start();
        animator.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
        if (!IsUsed() && isAlive)
        {
            // Crush may be started on several frames during its one-second wait, since isAlive
            // stays true until then; the isAlive check inside Crush lets only the first one break
            // the tower.
            StartCoroutine(Crush());
        }
        if (isAlive)
        {
            foreach(var wheel in wheels)
            {
                // Wheels turn -180 degrees per second per unit of x velocity, e.g. -360 degrees/s
                // at velocity 2.
                wheel.transform.Rotate(new Vector3(0f, 0f, -180f) *  Time.deltaTime * this.GetComponent<Rigidbody2D>().velocity.x);
            }
        }
        // The rolling flag makes the loop sound switch only on changes, on while alive and not
        // attacking, off otherwise.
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
	}

    public override void Remove()
    {
        // Stops the loop sound before removal so it does not keep playing.
        if (rolling)
        {
            mAudioManager.Instance.RollingLoopEnable(false);
            rolling = false;
        }
        base.Remove();
    }

    public bool IsUsed()
    {
        // An unfilled tower counts as used, so only a filled tower with zero riders crushes.
        return !filled || riders.Count > 0;
    }

    public override void Attack()
    {
        // first lets base.Attack run only once per spawn; Reinit sets it back.
        if(first)
        {
            first = false;
            this.animator.enabled = true;
            base.Attack();
        }
        
    }


    public override void Reinit(GameObject obj)
    {
        first = true;
        this.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        this.animator.enabled = false;
        filled = false;
        foreach (var part in addRigidBodies)
        {
            // Removes the rigidbodies Crush added so reused parts stay static.
            Destroy(part.GetComponent<Rigidbody2D>());
        }
        base.Reinit(obj);
    }

    public void FinishOpening()
    {
        animator.enabled = false;
        
        // Middle riders lose their joint, get zero gravity and a target 1.25 left of where they
        // stand.
        if(riders.ContainsKey("Middle"))
        {
            foreach (KeyValuePair<int, Guy> rider in riders["Middle"])
            {
                Destroy(rider.Value.joint);
                rider.Value.UnmountTower();
                rider.Value.heightSpeed = 1f;
                rider.Value.originalHeight = (rider.Value.transform.position.y);
                rider.Value.joint = null;
                rider.Value.dontMove = false;
                rider.Value.GetComponent<Rigidbody2D>().gravityScale = 0;
                rider.Value.xTargetPosition = rider.Value.transform.position.x - 1.25f;
            }
        }
        if(riders.ContainsKey("Bottom"))
        {
            foreach (KeyValuePair<int, Guy> rider in riders["Bottom"])
            {
                rider.Value.Detach();
            }
            // The Bottom slot is removed so its detached riders no longer count in riders.
            riders.Remove("Bottom");
        }
    }

    private IEnumerator Crush()
    {
        yield return new WaitForSeconds(1.0f);
        DisableCollider();
        if (isAlive)
        {
            TreatAsKill = false;
            isAlive = false;
            animator.enabled = false;
            foreach(var part in addRigidBodies)
            {
                part.AddComponent<Rigidbody2D>();
            }
            // Items drop 0.1 s apart, with smoke and a sound 0.05 s before each drop.
            for (int i = 0; i < itemsToDropDown.Length; i++)
            {
                GameObject item = itemsToDropDown[i];
                GameObject smoke = PoolManager.Instance.Get(Smoke);
                smoke.transform.position = item.transform.position;
                mAudioManager.Instance.WeaponAttack(7);
                yield return new WaitForSeconds(0.05f);
                DropDown(item.transform, UnityEngine.Random.Range(-45f, 45f));
                yield return new WaitForSeconds(0.05f);
            }
            UseDieCoroutine = false;
        }
    }

}
