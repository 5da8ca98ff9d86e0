/*
 * Implements a placed mine that arms after triggetTime seconds. Its indicator turns from yellow to
 * green when it arms. When an armed mine touches a guy, it fires its Thunder at the best flying
 * target nearby and then deactivates. A mine carried past x = -9.67 is deactivated and reported to
 * DragonContoller.
 */
using UnityEngine;

public class ThunderMine : MonoBehaviour {

	public Color green;
	public Color yellow;

	public Thunder thunder;
	
	Vector2 v2;
	Vector3 v3;

	public float triggetTime = 3f;

	// Use this for initialization
	void Start (){
		
	}

	// Update is called once per frame
	void Update () {
		if (triggetTime > 0) {
			triggetTime -= Time.deltaTime;
			// On the frame it arms, the body is moved 0.01 units to the right.
			if (triggetTime <= 0) {
				transform.FindChild ("CircleVerySmall").GetComponent<SpriteRenderer> ().color = green;
				GetComponent<Rigidbody2D> ().MovePosition (GetComponent<Rigidbody2D> ().position + new Vector2 (0.01f, 0));
				
			} else {
				transform.FindChild ("CircleVerySmall").GetComponent<SpriteRenderer> ().color = yellow;
			}
		}
		if (transform.position.x < -9.67) {
			gameObject.SetActive (false);
			DragonContoller.Instance.DeactivateMine (gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D collision){
		// Firing also resets triggetTime to 3, so a reactivated mine has to arm again.
		if (triggetTime <= 0) {
			if (collision.GetComponent<Guy> () || collision.GetComponentInParent<Guy> ()) {
				Shoot ();
				gameObject.SetActive (false);
				triggetTime = 3;
			}
		}
	}

	/// <summary>
	/// Covers guys that were already inside the trigger when the mine armed, because
	/// OnTriggerEnter2D does not fire again for them.
	/// </summary>
	void OnTriggerStay2D(Collider2D collision){
	
		if (triggetTime <= 0) {
			if (collision.GetComponent<Guy> () || collision.GetComponentInParent<Guy> ()) {
				Shoot ();
				gameObject.SetActive (false);
				triggetTime = 3;
			}
		}
	}

	void Shoot(){
		GameObject.Find ("Background/BackgroundSprite").GetComponentInChildren<Shaker> ().Shake (1);
		DragonContoller.Instance.DeactivateMine (gameObject);
		Vector3 startingPosition = transform.position;
		v2.Set (startingPosition.x,startingPosition.y);
		// Searches a radius of 1.25 around the mine for targets.
		Collider2D[] colliders = Physics2D.OverlapCircleAll (v2, 1.25f);
		int id = -1;
		int piriority = 0;
		Vector3 aimPoint = Vector3.zero;
		startingPosition.z = 0;
		foreach (Collider2D coll in colliders) {
			Collider2D collision = coll;
			if(collision.gameObject.GetComponent<ClericAura>() != null)
			{
				collision = collision.gameObject.GetComponent<ClericAura>().follow.GetComponentInParent<Guy>().GetComponent<Collider2D>();
			}
			// Candidates must be thunder-vulnerable, on screen, and flying unless the controller
			// treats ground as flying.
			if(collision.gameObject.GetComponent<Guy>() == null || !collision.gameObject.GetComponent<Guy>().destroyThunders || !collision.gameObject.GetComponent<Guy>().IsOnScreen() || (!collision.gameObject.GetComponent<Guy>().flying && !DragonContoller.Instance.TreatGroundAsFlying))
				continue;
			// A zero aimPoint means no target has been chosen yet, so the first valid candidate is
			// taken as is.
			if(aimPoint == Vector3.zero)
			{
				if((collision.gameObject.name=="Mantis" || collision.gameObject.GetComponent<Spider>() || collision.gameObject.GetComponent<Wasp>()) && collision.gameObject.GetComponent<Guy>().GetWaspRider() != null)
				{
					id = collision.gameObject.GetComponent<Guy>().GetWaspRider().id;
				}
				else
				{
					id = collision.gameObject.GetComponent<Guy>().id;
				}
				aimPoint = collision.transform.position;
				aimPoint.z = 0;
				piriority = collision.gameObject.GetComponent<Guy>().thunderPiriorty;
				continue;
			}
			Vector3 newTarget = collision.transform.position;
			newTarget.z = 0;
			// A higher thunderPiriorty always wins; on equal priority, the closer candidate wins.
			// For example, with the current choice at priority 2 and distance 1, a priority 2
			// candidate at 0.5 replaces it, a priority 1 candidate never does, and a priority 3
			// candidate always does.
			if(collision.gameObject.GetComponent<Guy>().thunderPiriorty <= piriority)
			{
				if(collision.gameObject.GetComponent<Guy>().thunderPiriorty != piriority || (newTarget-startingPosition).magnitude >= (aimPoint-startingPosition).magnitude)
				{
					continue;
				}
			}
			piriority = collision.gameObject.GetComponent<Guy>().thunderPiriorty;
			aimPoint = newTarget;
			if((collision.gameObject.name=="Mantis" || collision.gameObject.GetComponent<Spider>() || collision.gameObject.GetComponent<Wasp>()) && collision.gameObject.GetComponent<Guy>().GetWaspRider() != null)
			{
				id = collision.gameObject.GetComponent<Guy>().GetWaspRider().id;
			}
			else
			{
				id = collision.gameObject.GetComponent<Guy>().id;
			}
		}
		v3.Set(0,0,-5);
		thunder.gameObject.SetActive(true);
		thunder.Init();
		// Resets the bolt to its -5 degree rest angle before aiming, so the signed-angle turn
		// starts from a known pose.
		thunder.transform.localRotation = Quaternion.Euler(v3);
		if(aimPoint != Vector3.zero)
		{
			// With no target, the bolt is fired at the mine's own position with id -1.
			startingPosition = aimPoint;
			Vector3 dir =  aimPoint-thunder.transform.position;
			v3.Set(0,0,thunder.transform.rotation.eulerAngles.z+DragonContoller.AngleSigned(thunder.transform.rotation*Vector3.right,dir,Vector3.forward));
			thunder.transform.rotation = Quaternion.Euler(v3);
		}
		// The +1 counts the mine's own bolt in addition to ThunderCount chained bolts.
		thunder.thundersHitCount = DragonContoller.Instance.ThunderCount+1;
		thunder.fork = DragonContoller.Instance.ThunderFork;
		thunder.TreatGroundAsFlying = DragonContoller.Instance.TreatGroundAsFlying;
		thunder.Shot(startingPosition,id);
	}
}
