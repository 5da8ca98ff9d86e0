using UnityEngine;

/// <summary>
/// A message panel closed by "OkButton" (handled by mGUI); shown when the offer wall is not
/// available.
/// </summary>
public class OkPanel : Panel
{
	public static OkPanel Instance;

	void Awake()
	{
		Instance = this;
	}
}
