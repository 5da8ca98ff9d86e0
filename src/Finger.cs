using UnityEngine;

/// <summary>
/// The pointing hand of a tutorial screen. Work is called every frame: it fades the hand in or out
/// and, while shown, taps it up and down over its start position. When its screen appears it logs
/// the screen and its text.
/// </summary>
public class Finger : MonoBehaviour
{
	public float speed = 4f;

	private SpriteRenderer sprite;
	private Vector3 start;
	private float alpha;
	private float timer;

	void Awake()
	{
		sprite = GetComponent<SpriteRenderer>();
		start = transform.localPosition;
	}

	void OnEnable()
	{
		Debug.Log(transform.parent.name + ": " + transform.parent.GetComponentInChildren<TextMesh>().text);
	}

	public void Work(bool show)
	{
		float dt = Time.unscaledDeltaTime;
		alpha = Mathf.Clamp01(alpha + dt * speed * (show ? 1 : -1));
		timer += dt;
		transform.localPosition = start + new Vector3(0, Mathf.Abs(Mathf.Sin(timer * 4f)) * 0.2f, 0);
		if (sprite != null)
		{
			Color c = sprite.color;
			c.a = alpha;
			sprite.color = c;
		}
	}
}
