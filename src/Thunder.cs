/*
 * Draws a lightning bolt from a row of child segment animators toward a target. It electrifies the
 * struck guy and nearby flyers, then chains or forks into child Thunder objects named "Thunder"
 * and "ThunderFork". Init caches the parent, the animators and the rest position once, and it must
 * run before Shot because ShotSequence reads animators. Shot detaches the bolt and starts the
 * ShotSequence coroutine. At the end the coroutine reattaches the bolt to its cached parent,
 * restores its pose and deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Thunder : MonoBehaviour {

	public float thundersDistance = 4;
	public int thundersHitCount = 3;
	public GameObject ThunderHit;
	public GameObject ThunderHitAoe;
	public float offset;
	public bool fork = true;
	public bool TreatGroundAsFlying = false;
	public int id;

	public float thunderMinRange = 0.4f;
	public float thunderMaxRange = 0.6f;

	Vector3 startPos;

	public bool master;

	Animator[] animators;
	Vector3 target;
	Transform parent;

	bool inited = false;

	int targetId = -1;

	/// <summary>
	/// Static counter shared by all bolts; each master Shot takes the next value as its id.
	/// </summary>
	public static int _id = 0;

	// Use this for initialization
	void Start () {

	}
		
	/// <summary>
	/// The inited guard keeps startPos from being overwritten by a later call while the bolt is
	/// moved away from its rest pose.
	/// </summary>
	public void Init()
	{
		if (!inited) {
			parent = transform.parent;
			animators = GetComponentsInChildren<Animator> (true);
			animators [0].transform.localPosition = Vector3.zero;
			startPos = transform.localPosition;
			inited = true;
		}
	}

	// Update is called once per frame
	void Update () {

	}

	IEnumerator ShotSequence()
	{
		if (transform.FindChild ("Thunder")) {
			transform.FindChild ("Thunder").gameObject.SetActive(false);
		}
		if (transform.FindChild ("ThunderFork")) {
			transform.FindChild ("ThunderFork").gameObject.SetActive(false);
		}

		Vector3 startingPosition = animators[0].transform.position;
		float distance = (transform.position-target).magnitude; 
		// Segment count and length are chosen so the segments span the whole distance. With a
		// distance of 10 and thundersDistance 4, thunders is int(3.5) = 3 and scale is about
		// 0.833, so each segment advances 3.33 and the three together cover 10.
		int thunders = (int)(distance/thundersDistance+1);
		float scale = distance/thundersDistance/thunders;

		float angle = Random.Range(5f,10f)*(Random.Range(0,2) == 0 ? -1 : 1);

		// Hides the unused segments from index thunders up to 6.
		for (int i=thunders;i < 7;i++) {
			Color c = animators [i].GetComponent <SpriteRenderer>().color;
			c.a = 0;
			animators [i].GetComponent <SpriteRenderer>().color = c;
		}

		for (int i=0;i < thunders;i++) {
			animators [i].transform.position = startingPosition;
			Color c = animators [i].GetComponent <SpriteRenderer>().color;
			c.a = 1;
			animators [i].GetComponent <SpriteRenderer>().color = c;
			animators [i].transform.localScale = new Vector3(scale,0.25f,1);
			// The tilt flips sign every segment, so neighbouring segments lean opposite ways and
			// their sideways drift largely cancels. With an odd count, the first segment stays
			// straight so the rest pair up.
			animators [i].transform.rotation = Quaternion.Euler(new Vector3(0,0,animators[i].transform.parent.rotation.eulerAngles.z + (thunders > 1 && (i > 0 || thunders % 2 == 0) ? angle : 0)));
			angle*=-1;
			animators[i].SetTrigger("Animate");
			// The offset delay staggers the segments so the bolt appears to grow, and each new
			// segment starts where the previous one ended.
			yield return new WaitForSeconds(offset);
			startingPosition+=animators[i].transform.rotation*Vector3.right*thundersDistance*scale;
		}

		{
			GameObject Hit = PoolManager.Instance.Get (ThunderHit);
			Hit.transform.position = startingPosition;
			Hit.transform.localScale = Vector3.one * 0.5f;
		}

		if (DragonContoller.Instance.ThunderMaxTargets > 1) {
			GameObject HitAoe = PoolManager.Instance.Get (ThunderHitAoe);
			HitAoe.transform.position = startingPosition;
		}

		yield return new WaitForSeconds (0.05f);

		Guy guy = Guy.GetGuy(targetId);

		// Sets how many more chained bolts may follow this one, capped by the controller's
		// ThundersCounters.
		int thundersLeft = Mathf.Min(thundersHitCount-1,DragonContoller.Instance.ThundersCounters);

		ClericAura damagedAura = null;
		bool targetInAura = false;
		ClericAura[] auras = FindObjectsOfType<ClericAura>();
		foreach (ClericAura aura in auras) {
			// Uses the first aura whose polygon contains the target. That aura takes the damage
			// only if the guy it follows is flying or ground counts as flying. Any containing aura
			// blocks direct electrification.
			if(aura.GetComponent<PolygonCollider2D>().OverlapPoint(target))
			{
				if(aura.follow.GetComponentInParent<Guy>().flying || TreatGroundAsFlying)
				{
					damagedAura = aura;
				}
				targetInAura = true;
				break;
			}
		}

		List<Guy> guys = new List<Guy>();

		if (DragonContoller.Instance.ThunderMaxTargets > 1) {
			if(!targetInAura)
			{
				// The splash radius is 1 around a flying primary target and 0.2 otherwise. It
				// collects other living, on-screen, thunder-vulnerable flyers, excluding the
				// primary target.
				Collider2D[] collidersForAoe = Physics2D.OverlapCircleAll (new Vector2(startingPosition.x,startingPosition.y),guy != null && (guy.flying || TreatGroundAsFlying) ? 1f : 0.2f);
				foreach (Collider2D coll in collidersForAoe) {
					if(coll.GetComponent<Guy>() != null && (coll.GetComponent<Guy>().flying || TreatGroundAsFlying) && coll.GetComponent<Guy>().id != targetId && coll.GetComponent<Guy>().isAlive && coll.gameObject.GetComponent<Guy>().destroyThunders && coll.gameObject.GetComponent<Guy>().IsOnScreen())
					{
						guys.Add(coll.GetComponent<Guy>());
					}
				}
			}
		}

		int firstId = -1;
		int secondId = -1;

		Vector3 firstTarget = Vector3.zero;
		Vector3 secondTarget = Vector3.zero;

		Collider2D[] colliders = Physics2D.OverlapCircleAll (new Vector2(startingPosition.x,startingPosition.y), 2.5f*DragonContoller.Instance.thunderRange);
		if (!targetInAura) {
			if(guy != null)
			{
				guy.Electify(id, false);
				mAudioManager.Instance.Sparks();
				// Up to ThunderMaxTargets splash victims are electrified, taken from the front of
				// the list; this happens only when the primary guy still exists.
				int maxI = Mathf.Min(guys.Count,DragonContoller.Instance.ThunderMaxTargets);
				for(int i=0;i<maxI;i++)
				{
					guys[0].Electify(id, false);
					guys.RemoveAt(0);
				}
			}
		}
		// Keeps the nearest and second nearest valid flyer to the target point within 2.5 *
		// thunderRange. A closer newcomer pushes the old first choice down to second.
		foreach (Collider2D coll2 in colliders) {
			Collider2D coll = coll2;
			GameObject t = null;
			// For these enemies with a rider, the rider becomes the candidate.
			if((coll.gameObject.name=="Mantis" || coll.gameObject.GetComponent<Spider>() || coll.gameObject.GetComponent<Wasp>()) && coll.gameObject.GetComponent<Guy>().GetWaspRider() != null)
			{
				t = coll.gameObject.GetComponent<Guy>().GetWaspRider().gameObject;
			}
			else
			{
				t = coll.gameObject;
			}
			if(t.GetComponent<ClericAura>() != null)
			{
				coll = t.GetComponent<ClericAura>().follow.GetComponentInParent<Guy>().GetComponent<Collider2D>();
			}
			if(t.GetComponent<Guy>() == null || t.GetComponent<Guy>().id == targetId || (!t.GetComponent<Guy>().flying && !TreatGroundAsFlying) || !t.GetComponent<Guy>().isAlive || !t.gameObject.GetComponent<Guy>().destroyThunders || !t.gameObject.GetComponent<Guy>().IsOnScreen())
				continue;
			bool inDamagedAura = false;
			foreach (ClericAura aura in auras) {
				if(aura.GetComponent<PolygonCollider2D>().OverlapPoint(coll.transform.position) && damagedAura == aura)
				{
					inDamagedAura = true;
					break;
				}
			}
			if(inDamagedAura)
				continue;
			if(firstId == -1)
			{
				firstId = t.gameObject.GetComponent<Guy>().id;
				firstTarget = t.transform.position;
				firstTarget.z = 0;
				continue;
			}
			else
			{
				Vector3 newTarget = coll.transform.position;
				newTarget.z = 0;
				if((newTarget-target).magnitude < (firstTarget-target).magnitude)
				{
					secondTarget = firstTarget;
					secondId = firstId;
					firstTarget = newTarget;
					firstId = t.GetComponent<Guy>().id;
					continue;
				}
				if(secondId == -1 || (newTarget-target).magnitude < (secondTarget-target).magnitude)
				{
					secondTarget = newTarget;
					secondId = t.GetComponent<Guy>().id;
				}
			}
		}
		// Chains to the nearest candidate by turning the child through the signed angle between
		// its right axis and the aim direction. Passing thundersLeft as its hit count means
		// thundersHitCount 3 yields this bolt plus two more, ending when thundersLeft reaches 0.
		if (firstId != -1 && transform.FindChild ("Thunder") != null && thundersLeft > 0) {
			transform.FindChild("Thunder").position = startingPosition;
			Vector3 aimPoint = firstTarget;
			Vector3 dir =  aimPoint-startingPosition;
			transform.FindChild("Thunder").rotation = Quaternion.Euler(new Vector3(0,0,transform.FindChild("Thunder").rotation.eulerAngles.z+AngleSigned(transform.FindChild("Thunder").rotation*Vector3.right,dir,new Vector3(0,0,1))));
			transform.FindChild ("Thunder").gameObject.SetActive(true);
			transform.FindChild ("Thunder").GetComponent <Thunder>().Init();
			transform.FindChild ("Thunder").GetComponent <Thunder>().thundersHitCount = thundersLeft;
			transform.FindChild ("Thunder").GetComponent <Thunder>().fork = fork;
			transform.FindChild ("Thunder").GetComponent <Thunder>().TreatGroundAsFlying = TreatGroundAsFlying;
			transform.FindChild ("Thunder").GetComponent <Thunder>().Shot(aimPoint,firstId);
			DragonContoller.Instance.EatEnergy();
		}
		// When no chain remains, the fork hits the nearest candidate; otherwise it takes the
		// second nearest. A fork gets hit count 0 and fork false, so it can neither chain nor fork
		// again.
		if (thundersLeft <= 0 && fork && firstId != -1 &&  transform.FindChild ("ThunderFork")) {
			transform.FindChild("ThunderFork").position = startingPosition;
			Vector3 aimPoint = firstTarget;
			Vector3 dir =  aimPoint-startingPosition;
			transform.FindChild("ThunderFork").rotation = Quaternion.Euler(new Vector3(0,0,transform.FindChild("ThunderFork").rotation.eulerAngles.z+AngleSigned(transform.FindChild("ThunderFork").rotation*Vector3.right,dir,new Vector3(0,0,1))));
			transform.FindChild ("ThunderFork").gameObject.SetActive(true);
			transform.FindChild ("ThunderFork").GetComponent <Thunder>().Init();
			transform.FindChild ("ThunderFork").GetComponent <Thunder>().thundersHitCount = 0;
			transform.FindChild ("ThunderFork").GetComponent <Thunder>().fork = false;
			transform.FindChild ("ThunderFork").GetComponent <Thunder>().TreatGroundAsFlying = TreatGroundAsFlying;
			transform.FindChild ("ThunderFork").GetComponent <Thunder>().Shot(aimPoint,firstId);
		}
		else if (fork && secondId != -1 && transform.FindChild ("ThunderFork")) {
			transform.FindChild("ThunderFork").position = startingPosition;
			Vector3 aimPoint = secondTarget;
			Vector3 dir =  aimPoint-startingPosition;
			transform.FindChild("ThunderFork").rotation = Quaternion.Euler(new Vector3(0,0,transform.FindChild("ThunderFork").rotation.eulerAngles.z+AngleSigned(transform.FindChild("ThunderFork").rotation*Vector3.right,dir,new Vector3(0,0,1))));
			transform.FindChild ("ThunderFork").gameObject.SetActive(true);
			transform.FindChild ("ThunderFork").GetComponent <Thunder>().Init();
			transform.FindChild ("ThunderFork").GetComponent <Thunder>().thundersHitCount = 0;
			transform.FindChild ("ThunderFork").GetComponent <Thunder>().fork = false;
			transform.FindChild ("ThunderFork").GetComponent <Thunder>().TreatGroundAsFlying = TreatGroundAsFlying;
			transform.FindChild ("ThunderFork").GetComponent <Thunder>().Shot(aimPoint,secondId);
		}
		if (damagedAura) {
			// The aura takes double damage when the controller's ThunderFork is set.
			damagedAura.Damage(1f*(DragonContoller.Instance.ThunderFork ? 2 : 1));
		}

		// After 0.45 s the bolt is reset to its cached parent and rest pose and then deactivated,
		// ready for the next Shot.
		yield return new WaitForSeconds(0.45f);
		targetId = -1;
		transform.parent = parent;
		transform.localPosition = startPos;
		transform.localRotation = Quaternion.Euler(new Vector3(0,0,-5));
		gameObject.SetActive(false);
	}

	public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
	{
		// Signed angle in degrees from v1 to v2 around axis n. For v1 right, v2 up and n =
		// (0,0,1), the cross product is (0,0,1), so atan2(1, 0) gives 90.
		return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
	}
	public void Shot(Vector3 target, int id)
	{
		this.target = target;
		// Zeroing z keeps the distance and angle measurements in the 2D plane.
		this.target.z = 0;
		// Unparenting keeps the bolt fixed in world space while the sequence runs.
		transform.parent = null;
		targetId = id;
		gameObject.SetActive(true);
		// Only a master bolt takes a new id and sets the stronger light override.
		if (master) {
			Cutscenes.Instance.SetLightOverride(Color.white*2f);
			_id++;
			this.id = _id;
		}
		else
		{
			Cutscenes.Instance.SetLightOverride(Color.white*1.25f);
		}
		StartCoroutine ("ShotSequence");
	}

	/// <summary>
	/// Lays out the segments like ShotSequence but with a fixed 15 degree tilt, no delays, no
	/// animation triggers and no hiding of unused segments.
	/// </summary>
	public void Test(Vector3 target){
		Vector3 startingPosition = animators[0].transform.position;
		float distance = (transform.position-target).magnitude; 
		int thunders = (int)(distance/thundersDistance+1);
		float scale = distance/thundersDistance/thunders;
		
		float angle = 15f;
		
		for (int i=0;i < thunders;i++) {
			animators [i].transform.position = startingPosition;
			Color c = animators [i].GetComponent <SpriteRenderer>().color;
			c.a = 1;
			animators [i].GetComponent <SpriteRenderer>().color = c;
			animators [i].transform.localScale = new Vector3(scale,0.25f,1);
			animators [i].transform.rotation = Quaternion.Euler(new Vector3(0,0,animators[i].transform.parent.rotation.eulerAngles.z + (thunders > 1 && (i > 0 || thunders % 2 == 0) ? angle : 0)));
			angle*=-1;
			startingPosition+=animators[i].transform.rotation*Vector3.right*thundersDistance*scale;
		}
	}

	public void Untest(){
		for (int i=0;i < animators.Length;i++) {
			animators[i].SetBool("Test",false);
		}
	}
}
