using UnityEngine;

/// <summary>
/// Seven stored percentages, saved and loaded by mGUI.
/// </summary>
public class StatsPanel : MonoBehaviour
{
	public static StatsPanel Instance;
	public int[] percents = new int[7];

	void Awake()
	{
		Instance = this;
	}

	public void SetPercent(int index, int percent)
	{
		percents[index] = percent;
	}
}
