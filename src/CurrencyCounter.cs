using UnityEngine;

/// <summary>
/// A currency display. The shown value counts toward finalValue (in about a second at most);
/// SetValue snaps to a value.
/// </summary>
public class CurrencyCounter : MonoBehaviour
{
	public int finalValue;
	public TextMesh text;

	private float value;

	public void SetValue(int value)
	{
		finalValue = value;
		this.value = value;
		text.text = value.ToString();
	}

	void Update()
	{
		if ((int)value != finalValue)
		{
			float speed = Mathf.Max(Mathf.Abs(finalValue - value) * 3f, 30f);
			value = Mathf.MoveTowards(value, finalValue, speed * Time.unscaledDeltaTime);
		}
		text.text = ((int)value).ToString();
	}
}
