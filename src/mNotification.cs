using UnityEngine;

/// <summary>
/// On-screen messages: Show puts up the level or challenge banner, ShowError a short toast
/// (errors and rune messages). Each stays for showTime seconds of real time.
/// </summary>
public class mNotification : MonoBehaviour
{
	public static mNotification Instance;
	public TextMesh banner;
	public TextMesh toast;
	public float showTime = 2.0f;
	private float bannerTimer;
	private float toastTimer;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		bannerTimer = Mathf.Max(0, bannerTimer - Time.unscaledDeltaTime);
		toastTimer = Mathf.Max(0, toastTimer - Time.unscaledDeltaTime);
		banner.gameObject.SetActive(bannerTimer > 0);
		toast.gameObject.SetActive(toastTimer > 0);
	}

	public void Show(string text)
	{
		banner.text = text;
		bannerTimer = showTime;
		banner.gameObject.SetActive(true);
	}

	public void ShowError(string text)
	{
		ShowError(text, Color.red);
	}

	public void ShowError(string text, Color color)
	{
		toast.text = text;
		toast.color = color;
		toastTimer = showTime;
		toast.gameObject.SetActive(true);
	}

	/// <summary>True while the banner is up.</summary>
	public bool IsShowing()
	{
		return bannerTimer > 0;
	}
}
