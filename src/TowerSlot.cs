using UnityEngine;

/// <summary>
/// Holds slot transforms set in the inspector; no behaviour of its own.
/// </summary>
public class TowerSlot : MonoBehaviour {
    public Transform TopSlot;
    public Transform MidSlot;
    public Transform BottomSlot;
    public Transform BackSlot;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
