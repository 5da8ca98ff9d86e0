using UnityEngine;

/// <summary>
/// An information panel closed by "CrossInfoPanel" (handled by mGUI).
/// </summary>
public class InfoPanel : Panel
{
	public static InfoPanel Instance;

	void Awake()
	{
		Instance = this;
	}
}
