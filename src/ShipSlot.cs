using UnityEngine;

/// <summary>
/// Holds the front, back, bottom and top rider slot objects.
/// </summary>
public class ShipSlot : MonoBehaviour {

	public GameObject FrontSlot;
	public GameObject BackSlot;
	public GameObject BottomSlot;
	public GameObject TopSlot;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
