using UnityEngine;

/// <summary>
/// Marks which unit kinds may use this slot, and from which level.
/// </summary>
public class Slot : MonoBehaviour {

	public bool clericSlot;
	public bool mageSlot;
	public bool necromancerSlot;
	public int unlockLevel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
