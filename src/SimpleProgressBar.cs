using UnityEngine;

/// <summary>
/// A bar that shows a 0..1 value by its x scale, easing toward a new value unless told to jump.
/// </summary>
public class SimpleProgressBar : MonoBehaviour
{
	public float value;
	float target;
	float fullScale = 1f;

	void Awake()
	{
		fullScale = transform.localScale.x;
	}

	public void SetValue(float value, bool immediate)
	{
		target = value;
		if (immediate)
		{
			this.value = value;
			Apply();
		}
	}

	void Update()
	{
		value = Mathf.Lerp(value, target, Time.deltaTime * 5f);
		Apply();
	}

	void Apply()
	{
		Vector3 scale = transform.localScale;
		scale.x = fullScale * value;
		transform.localScale = scale;
	}
}
