/*
 * Spawns a fixed number of elementals from a portal that grows in, fires them one at a time and
 * then shrinks away. Start runs the Activate coroutine, which scales the portal up from zero over
 * one second and then sets activated so Update can begin spawning. Every 1.5 seconds Update spawns
 * an elemental, tints the portal with that elemental's colour, bursts particles and spins the ring
 * fast, then runs a one-second pulse. After the last spawn, Deactivate shrinks the portal and
 * destroys it, as does a game restart.
 */
using UnityEngine;
using System.Collections;

public class ElementalPortal : Logic {
	public int count = 4;
	public Rotate rotate;
	public ParticleBurst particleBurst;
	int lastElemental = -1;
	public GameObject smoke;
	public Color[] Colors;
	float pulseTimer = 1;

	public bool big;

	Vector3 scale;

	float timer;
	bool activated;

	public AnimationCurve curve;
	public AnimationCurve curve2;

	void Start(){
		StartCoroutine ("Activate");
		base.Start ();

	}
	public override void OnGameRestart ()
	{
		base.OnGameRestart ();
		Destroy (gameObject);
	}
	IEnumerator Activate(){

	
		// The target scale is read before the scale is zeroed, and is doubled when the spawner is
		// in arch-mage mode.
		scale = Spawner.Instance.archMage ? transform.localScale * 2 : transform.localScale; 
		transform.localScale = Vector3.zero;
		float timer = 0;

		while(timer<1){
			timer = Mathf.Clamp (timer+Time.deltaTime,0,1);
			transform.localScale = scale*curve.Evaluate (timer);
			yield return null;
		}
		activated = true;

	}

	void Update(){
		if (activated && count > 0) {

			// timer starts at 0, so the first elemental spawns on the first frame after
			// activation, and then one every 1.5 seconds.
			timer = Mathf.Clamp(timer - Time.deltaTime,0,5f);
			if (timer <= 0) {
				float jitter = 0.01f;
				particleBurst.transform.localPosition = new Vector3 (Random.Range (-jitter, jitter), Random.Range (-jitter, jitter), -1);

				mAudioManager.Instance.WeaponAttack (3);
				// The returned index also selects from Colors, so Colors needs an entry for every
				// index the spawner can return; clearing big makes only the first spawn big.
				lastElemental = Spawner.Instance.SpawnElemental (particleBurst.transform.position, false, big);
				big = false;
				particleBurst.Burst (Colors [lastElemental]);
				rotate.GetComponent<SpriteRenderer> ().color = Colors [lastElemental];
				smoke.SetActive (true);
				// The spin jumps to -7 and the Lerp at the end of Update eases it back toward
				// -1.75.
				rotate.speed = -7;
				timer = 1.5f;
				count--;
				if (count == 0) {
					
					StartCoroutine (Deactivate ()); 
				} else {
					pulseTimer = 0;
				}
			}
			
		}
		// pulseTimer starts at 1, so no pulse runs (and lastElemental is never -1 here) before the
		// first spawn.
		if (pulseTimer < 1) {
			pulseTimer = Mathf.Clamp(pulseTimer+Time.deltaTime,0,1);
		
			transform.localScale = scale*curve2.Evaluate (pulseTimer);
			rotate.GetComponent<SpriteRenderer> ().color = Color.Lerp (Colors [lastElemental], Color.white, pulseTimer);
		}
		rotate.speed = Mathf.Lerp (rotate.speed, -1.75f, Time.deltaTime * 4);
	}
	IEnumerator Deactivate(){
	
		scale = transform.localScale;
		float timer = 0;
		yield return new WaitForSeconds (0.1f);
		while(timer<1){
			timer = Mathf.Clamp (timer+Time.deltaTime,0,1);
			// Running the curve from 1 down to 0 plays the grow-in backwards from the current
			// scale.
			transform.localScale = scale*curve.Evaluate (1-timer);
			yield return null;
		}
		activated = true;
		Destroy (gameObject);

	}
}
