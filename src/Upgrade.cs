using UnityEngine;

/// <summary>
/// One upgrade of UpgradesPage: a value per level (level 0 first) and the souls price of each next
/// level (prices[i] buys level i + 1).
/// </summary>
public class Upgrade
{
	public string name;
	public float[] values;
	public int[] prices;
	public int CurrentLevel;

	public Upgrade(string name, float[] values, int[] prices)
	{
		this.name = name;
		this.values = values;
		this.prices = prices;
	}

	public int MaxLevel
	{
		get
		{
			return values.Length - 1;
		}
	}

	/// <summary>
	/// The value at a level; levels outside 0..MaxLevel give the nearest end.
	/// </summary>
	public float GetValue(int level)
	{
		return values[Mathf.Clamp(level, 0, MaxLevel)];
	}

	public float GetCurrentValue()
	{
		return GetValue(CurrentLevel);
	}

	/// <summary>
	/// Souls for the next level; 0 at the maximum.
	/// </summary>
	public int GetPrice()
	{
		return CurrentLevel < MaxLevel ? prices[CurrentLevel] : 0;
	}

	/// <summary>
	/// Not at the maximum, and with checkMoney also affordable with the current souls.
	/// </summary>
	public bool IsBuyable(bool checkMoney)
	{
		return CurrentLevel < MaxLevel && (!checkMoney || mGUI.Instance.Souls >= GetPrice());
	}
}
