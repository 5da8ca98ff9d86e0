using UnityEngine;

/// <summary>
/// Pooled effect whose animation end event either removes it or just hides it.
/// </summary>
public class Smoke : Logic {

	public bool destroy = true;

	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	public override void Reinit(GameObject obj)
	{
		transform.localScale = obj.transform.localScale;
		transform.localRotation = obj.transform.localRotation;
		transform.position = obj.transform.position;
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Animation event; destroy chooses between Remove and plain deactivation.
	/// </summary>
	void TriggerFinish()
	{
		if (destroy) {
			Remove();
		} else {
			gameObject.SetActive(false);
		}
	}
}
