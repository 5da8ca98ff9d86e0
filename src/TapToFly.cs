/*
 * Fades a text and a sprite in or out together through alpha, one unit per second of
 * Timer.deltaTime, and deactivates the object once fully faded out.
 */
using UnityEngine;

public class TapToFly : MonoBehaviour 
{
	public TextMesh text;
	public SpriteRenderer sprite;
	Color c;
	float timer = 0;
	bool shown = false;

	void Start() 
	{

	}

	void Update() 
	{
		// change color
		if (shown)
		{
			timer = Mathf.Clamp(timer+Timer.deltaTime,0f,1f);
		}
		else
		{
			timer = Mathf.Clamp(timer-Timer.deltaTime,0f,1f);
		}
		c= text.color;
		c.a = timer;
		text.color = c;
		
		c = sprite.color;
		c.a = timer;
		sprite.color = c;
		
		if (timer == 0f && !shown)
		{
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Activating first lets Update run so the fade-in can start.
	/// </summary>
	public void Show(bool show)
	{
		if (show)
		{
			gameObject.SetActive(true);
		}
		shown = show;
	}
}
