using UnityEngine;

/// <summary>
/// Fades all sprites of its object. Added at runtime it waits delay seconds, fades out over time
/// seconds and destroys the object. With destroyWhenFaded off (the scene's BossFade) it fades
/// toward hidden while fade is set and toward shown while it is not.
/// </summary>
public class Fade : MonoBehaviour
{
	public float time = 1f;
	public float delay;
	public bool fade = true;
	public bool destroyWhenFaded = true;
	float alpha = 1f;

	void Start()
	{
		if (!destroyWhenFaded)
		{
			alpha = fade ? 0f : 1f;
			SetAlpha();
		}
	}

	void Update()
	{
		if (!destroyWhenFaded)
		{
			alpha = Mathf.Clamp(alpha + (fade ? -1f : 1f) * Time.deltaTime / time, 0f, 1f);
			SetAlpha();
			return;
		}
		if (delay > 0)
		{
			delay -= Time.deltaTime;
			return;
		}
		alpha -= Time.deltaTime / time;
		SetAlpha();
		if (alpha <= 0)
		{
			Destroy(gameObject);
		}
	}

	void SetAlpha()
	{
		foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
		{
			Color c = sprite.color;
			c.a = Mathf.Clamp(alpha, 0f, 1f);
			sprite.color = c;
		}
	}
}
