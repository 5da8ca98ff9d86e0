using UnityEngine;

/// <summary>
/// Vertical drag list (the shop's items). A touch that moves more than dragDistance while held
/// becomes a scroll: the list follows the pointer and the release is not a tap (scrolledList).
/// </summary>
public class ScrollList : MonoBehaviour
{
	public static ScrollList Instance;
	/// <summary>The list is on screen.</summary>
	public bool Shown;
	/// <summary>The current or last touch became a drag.</summary>
	public bool scrolledList;
	public Transform list;
	/// <summary>How far the list can be pulled up from its start (0: everything fits).</summary>
	public float maxScroll;
	public float dragDistance = 0.3f;

	private float startY;
	private float pressY;
	private float pressListY;

	void Awake()
	{
		Instance = this;
		startY = list.localPosition.y;
	}

	void Update()
	{
		Shown = list.gameObject.activeInHierarchy;
		if (!Shown)
		{
			return;
		}
		float y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
		if (Input.GetMouseButtonDown(0))
		{
			scrolledList = false;
			pressY = y;
			pressListY = list.localPosition.y;
		}
		else if (Input.GetMouseButton(0))
		{
			if (Mathf.Abs(y - pressY) > dragDistance)
			{
				scrolledList = true;
			}
			if (scrolledList)
			{
				Vector3 p = list.localPosition;
				p.y = Mathf.Clamp(pressListY + y - pressY, startY, startY + maxScroll);
				list.localPosition = p;
			}
		}
	}
}
