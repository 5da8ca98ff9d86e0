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

	/// <summary>
	/// Writes the color back unchanged, so alpha is kept as it is.
	/// </summary>
	void Show()
	{
		Color c = GetComponent<SpriteRenderer>().color;
		GetComponent<SpriteRenderer>().color = c;
	}
}
