using UnityEngine;

/// <summary>
/// Blinks the TextMesh on this object: its alpha rises from 0 to 1 over a second and falls back
/// over the next, on unscaled time. Setting timer to 0 hides it and starts the blink again.
/// </summary>
public class Blinker : MonoBehaviour
{
	public float timer;
	private TextMesh text;

	void Awake()
	{
		text = GetComponent<TextMesh>();
	}

	void Update()
	{
		timer += Time.unscaledDeltaTime;
		Color c = text.color;
		c.a = 1f - Mathf.Abs(timer % 2f - 1f);
		text.color = c;
	}
}
