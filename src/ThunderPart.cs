using UnityEngine;

/// <summary>
/// Sprite piece of a lightning bolt; Hide and Show are called as animation events.
/// </summary>
public class ThunderPart : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Hide()
	{
		Color c = GetComponent <SpriteRenderer>().color;
		c.a = 0;
		GetComponent <SpriteRenderer>().color = c;
	}

	void Show()
	{
		Color c = GetComponent<SpriteRenderer>().color;
		c.a = 1;
		GetComponent<SpriteRenderer>().color = c;
	}
}
