using UnityEngine;

/// <summary>
/// A currency display. The shown value counts toward finalValue (three times the gap per second,
/// at least 30 a second); SetValue snaps to a value.
/// </summary>
public class CurrencyCounter : MonoBehaviour
{
	public int finalValue;
	public TextMesh text;

	/// <summary>Double, so counts in the millions (the cheat) still step by less than one.</summary>
	private double value;

	public void SetValue(int value)
	{
		finalValue = value;
		this.value = value;
		text.text = value.ToString();
	}

	void Update()
	{
		double diff = finalValue - value;
		double step = System.Math.Max(System.Math.Abs(diff) * 3, 30) * Time.unscaledDeltaTime;
		value = System.Math.Abs(diff) <= step ? finalValue : value + System.Math.Sign(diff) * step;
		text.text = ((int)value).ToString();
	}
}
