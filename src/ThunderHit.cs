using UnityEngine;

/// <summary>
/// Pooled hit flash; the End animation event returns it to the pool.
/// </summary>
public class ThunderHit : Logic {
	// Use this for initialization
	void Start (){
		base.Start();
	}

	// Update is called once per frame
	void Update () {

	}

	void End()
	{
		PoolManager.Instance.GiveBack(gameObject);
	}
}
