using UnityEngine;

/// <summary>
/// Base of the menu panels. The component sits on an object that stays active (so Awake sets the
/// singletons) and shows the panel by activating its content child, which holds the buttons and
/// texts.
/// </summary>
public class Panel : MonoBehaviour
{
	public GameObject content;

	public virtual void Show(bool show)
	{
		content.SetActive(show);
	}

	public virtual bool IsShown()
	{
		return content.activeSelf;
	}

	public virtual bool IsShowing()
	{
		return content.activeSelf;
	}
}
