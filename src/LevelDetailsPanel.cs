using UnityEngine;

/// <summary>
/// Names of the boss levels (every tenth level) and of the five challenges.
/// </summary>
public class LevelDetailsPanel : MonoBehaviour
{
	public static LevelDetailsPanel Instance;

	private string[] names = new string[] { "The Siege", "The Iron Tide", "The Haunted March", "The Storm Court", "The Last Stand" };
	private string[] challengeNames = new string[] { "Survival", "Zombies", "Rush", "Mad Flappy", "Boss Rotation" };

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The name of a level index; levels 9, 19 ... 49 (the tenth, twentieth ...) have their own.
	/// </summary>
	public string GetName(int level)
	{
		if ((level + 1) % 10 == 0)
		{
			return names[Mathf.Clamp(level / 10, 0, names.Length - 1)];
		}
		return "Level " + (level + 1);
	}

	public string GetChallengeName(int index)
	{
		return challengeNames[index];
	}
}
