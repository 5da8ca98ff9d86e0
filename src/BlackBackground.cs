using UnityEngine;

/// <summary>
/// Full-screen black sprite. While Fade is set it darkens the screen (and mGUI lets only a few
/// buttons through); cleared, it clears again, after the delay given to SetDelay.
/// </summary>
public class BlackBackground : MonoBehaviour
{
	public static BlackBackground Instance;
	public bool Fade;
	public SpriteRenderer sprite;
	/// <summary>Alpha units per second.</summary>
	public float speed = 2f;

	private float delay;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Holds the screen dark for this many more seconds once Fade is cleared.
	/// </summary>
	public void SetDelay(float delay)
	{
		this.delay = delay;
	}

	void Update()
	{
		float dt = Time.unscaledDeltaTime;
		Color c = sprite.color;
		if (Fade)
		{
			c.a = Mathf.Min(1f, c.a + dt * speed);
		}
		else if (delay > 0)
		{
			delay -= dt;
		}
		else
		{
			c.a = Mathf.Max(0f, c.a - dt * speed);
		}
		sprite.color = c;
	}
}
