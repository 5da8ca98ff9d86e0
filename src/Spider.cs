/*
 * Spider is a Guy that carries one rider through a DistanceJoint2D and sidesteps nearby spells
 * while guarding. A spell within 4.5 units along x moves its target x away from the cast for 4
 * seconds, and Update then puts the saved target back. UpdateRider runs in both Update and
 * LateUpdate so the rider's joint anchor and position follow the anchorPoint transform.
 * OnGuyConnected and OnGuyDisconnected set and clear the joint that UpdateRider reads.
 */
using UnityEngine;

public class Spider : Guy {

    private DistanceJoint2D riderJoint;
    public Transform anchorPoint;
    private Vector3 baseAnchor = Vector3.zero;

    public bool justDie;

    private float offset = 4.5f;

    public float origXTargetPosition;

    private float castedTime = 0f;

    // Use this for initialization
    void Start () {
        // Saves the target that OnSpellCasted overrides, so the countdown in Update can restore
        // it.
        origXTargetPosition = xTargetPosition;
	    base.Start();
	}
	
	// Update is called once per frame
	void Update () {
        if (castedTime > 0f)
        {
            // The clamp makes the countdown land on exactly 0, so the equality test fires once;
            // with 0.01 s left and a 0.016 s frame it becomes 0, not -0.006.
            castedTime = Mathf.Clamp(castedTime - Time.deltaTime, 0f, 10f);
            if (castedTime == 0f)
            {
                xTargetPosition = origXTargetPosition;
                getBack = transform.position.x < xTargetPosition;
            }
        }
        UpdateRider();
        base.Update();
	}

    public override void Attack()
    {
        animator.SetTrigger("DodgeForward");
        base.Attack();
    }

    void LateUpdate()
    {
        UpdateRider();
        base.LateUpdate();
    }

    public override void ReinitVariables(GameObject obj)
    {
        base.ReinitVariables(obj);
        castedTime = 0f;
    }

    public void UpdateRider()
    {
        if (riderJoint != null)
        {
            // The base anchor is shifted by the offset from anchorPoint to the spider's origin; if
            // anchorPoint sits 0.3 below the origin, 0.3 is added to y.
            Vector3 newAnchor = baseAnchor + (transform.position - anchorPoint.position);

            // The rider is moved by the old anchor minus the new one, so it shifts opposite to the
            // anchor change before the anchor is replaced.
            riderJoint.transform.position = riderJoint.transform.position + (new Vector3(riderJoint.anchor.x, riderJoint.anchor.y, 0f) - newAnchor);
            riderJoint.anchor = newAnchor;
        }
    }

    public override void OnSpellCasted(Vector3 pos)
    {
        // Only guarding spiders dodge, and not while their rider is named Lancer.
        if (!GuardOnly || (GetWaspRider() && GetWaspRider().name == "Lancer"))
            return;
        float diff = transform.position.x - pos.x;
        if (Mathf.Abs(diff) > offset)
            return;
        castedTime = 4f;
        // Example: spider at x 2, spell at 0 gives diff 2, so the target becomes 4.5. If the
        // original target lies more than 4.5 from the spell, the original is kept, and the result
        // is clamped to -4..9.6.
        if (diff > 0)
        {
            xTargetPosition = pos.x + offset;
            if (Mathf.Abs(pos.x - origXTargetPosition) > offset)
                xTargetPosition = origXTargetPosition;
        }
        else
        {
            xTargetPosition = pos.x - offset;
            if (Mathf.Abs(origXTargetPosition - pos.x) > offset)
                xTargetPosition = origXTargetPosition;
        }
        xTargetPosition = Mathf.Clamp(xTargetPosition, -4f, 9.6f);
        getBack = transform.position.x < xTargetPosition;
        base.OnSpellCasted(pos);
    }

    public override int OnGuyConnected(Guy guy, string slot)
    {
        riderJoint = guy.GetComponent<DistanceJoint2D>();
        baseAnchor = riderJoint.anchor;
        return base.OnGuyConnected(guy, slot);
    }

    public override void OnGuyDisconnected(Guy guy, string slot, int index)
    {
        riderJoint = null;
        baseAnchor = Vector3.zero;
        base.OnGuyDisconnected(guy, slot, index);
    }

    public void OnJumpFinished()
    {
        // When any rider is present, the first rider in the WaspJoint slot makes a melee attack.
        if (riders.Count > 0)
            riders["WaspJoint"][0].MeleeAttack();
    }
}
