using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The shop. Sub-pages ("ShopTab0", "ShopTab4", "ShopTab5"): 0 energy and runes, 4 souls packs
/// (for gems), 5 gem packs (for money). Each item is a button with a Wearable: its itemId says what
/// it gives ("energy", "runes", "souls", "gems"; any other id is an owned item), count how much,
/// gemPrice and soulsPrice what it costs. Items are bought on release, so a scroll drag buys
/// nothing.
/// </summary>
public class ShopPage : Page
{
	public static ShopPage Instance;
	/// <summary>Sub-page contents by sub-page number (null where there is none).</summary>
	public GameObject[] subPages;
	public TextMesh statusText;

	private int subPage;
	private int item = -1;
	private Dictionary<string, int> owned = new Dictionary<string, int>();

	void Awake()
	{
		Instance = this;
		SetPage(0, -1);
	}

	/// <summary>
	/// Opens a sub-page and highlights one of its items (-1 none).
	/// </summary>
	public void SetPage(int subPage, int item)
	{
		this.subPage = subPage;
		this.item = item;
		for (int i = 0; i < subPages.Length; i++)
		{
			if (subPages[i] != null)
			{
				subPages[i].SetActive(i == subPage);
			}
		}
	}

	public override void Show(bool show)
	{
		base.Show(show);
		if (!show)
		{
			SetPage(0, -1);
		}
	}

	public override void ProcessUp(Transform command)
	{
		Wearable wearable = command.GetComponent<Wearable>();
		if (wearable != null)
		{
			Buy(wearable);
		}
		else if (command.name.StartsWith("ShopTab"))
		{
			SetPage(int.Parse(command.name.Substring(7)), -1);
		}
		else
		{
			base.ProcessUp(command);
		}
	}

	private void Buy(Wearable wearable)
	{
		mGUI gui = mGUI.Instance;
		if (wearable.itemId == "gems")
		{
			Debug.Log("Purchase not available");
			mNotification.Instance.ShowError("Purchase not available");
			mAudioManager.Instance.PlayGui(10);
			return;
		}
		if (gui.Gems < wearable.gemPrice || gui.Souls < wearable.soulsPrice)
		{
			mNotification.Instance.ShowError(gui.Gems < wearable.gemPrice ? "Not enough gems" : "Not enough souls");
			mAudioManager.Instance.PlayGui(10);
			return;
		}
		if (!Give(wearable))
		{
			mNotification.Instance.ShowError("Already full");
			mAudioManager.Instance.PlayGui(10);
			return;
		}
		if (wearable.soulsPrice > 0)
		{
			gui.Souls -= wearable.soulsPrice;
		}
		if (wearable.gemPrice > 0)
		{
			gui.Gems -= wearable.gemPrice;
		}
		mAudioManager.Instance.PlayGui(5);
		gui.particlesOnBuy.transform.position = wearable.transform.position;
		gui.particlesOnBuy.color = Color.yellow;
		gui.particlesOnBuy.Burst();
		gui.SaveSettings();
	}

	/// <summary>
	/// Adds what the item gives; false when there is no room for it.
	/// </summary>
	private bool Give(Wearable wearable)
	{
		mGUI gui = mGUI.Instance;
		if (wearable.itemId == "energy")
		{
			if (gui.Energy >= 6)
			{
				return false;
			}
			gui.Energy = Mathf.Min(6, gui.Energy + wearable.count);
			gui.ResendLocalNotifications();
		}
		else if (wearable.itemId == "runes")
		{
			if (gui.LifePotionsCount >= gui.MaxItems && gui.ManaPotionsCount >= gui.MaxItems && gui.TimeStopCount >= gui.MaxItems)
			{
				return false;
			}
			gui.LifePotionsCount = Mathf.Min(gui.MaxItems, gui.LifePotionsCount + wearable.count);
			gui.ManaPotionsCount = Mathf.Min(gui.MaxItems, gui.ManaPotionsCount + wearable.count);
			gui.TimeStopCount = Mathf.Min(gui.MaxItems, gui.TimeStopCount + wearable.count);
		}
		else if (wearable.itemId == "souls")
		{
			gui.Souls += wearable.count;
		}
		else
		{
			int count;
			owned.TryGetValue(wearable.itemId, out count);
			owned[wearable.itemId] = count + wearable.count;
		}
		return true;
	}

	/// <summary>
	/// Owned items as "itemId:count" joined by ","; "" when none.
	/// </summary>
	public string GetItemsString()
	{
		string result = "";
		foreach (KeyValuePair<string, int> pair in owned)
		{
			result += (result.Length == 0 ? "" : ",") + pair.Key + ":" + pair.Value;
		}
		return result;
	}

	public void SetItemsString(string items)
	{
		owned.Clear();
		foreach (string pair in items.Split(','))
		{
			string[] kv = pair.Split(':');
			int count;
			if (kv.Length == 2 && kv[0].Length > 0 && int.TryParse(kv[1], out count))
			{
				owned[kv[0]] = count;
			}
		}
	}

	void Update()
	{
		if (!IsShown())
		{
			return;
		}
		mGUI gui = mGUI.Instance;
		statusText.text = "Energy " + gui.Energy + "/6  Life " + gui.LifePotionsCount + "  Mana " + gui.ManaPotionsCount + "  Time stop " + gui.TimeStopCount;
		Transform sub = subPages[subPage].transform;
		for (int i = 0; i < sub.childCount; i++)
		{
			Wearable wearable = sub.GetChild(i).GetComponent<Wearable>();
			if (wearable != null)
			{
				wearable.GetComponentInChildren<TextMesh>().text = (i == item ? "> " : "") + wearable.itemName + (wearable.gemPrice > 0 ? "  " + wearable.gemPrice + " gems" : "") + (wearable.soulsPrice > 0 ? "  " + wearable.soulsPrice + " souls" : "");
			}
		}
	}
}
