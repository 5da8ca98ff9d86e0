using UnityEngine;

/// <summary>
/// Shop item data for a wearable slot, priced in gems and souls.
/// </summary>
public class Wearable : MonoBehaviour {

	public int slot;
	public string itemName = string.Empty;
	public int count = 1;
	public string itemId = string.Empty;
	public int gemPrice;
	public int soulsPrice;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
