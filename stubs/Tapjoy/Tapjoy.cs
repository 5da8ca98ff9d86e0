// Stand-in for the Tapjoy offer-wall SDK (TapjoyUnity): no network here. It connects at once, keeps a
// points balance that starts at 0 and that only a test's own AwardCurrency call credits, and answers
// balance and spend requests through the static events, as the SDK does.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public delegate void OnEarnedCurrencyHandler(string currencyName, int amount);
		public delegate void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance);
		public delegate void OnGetCurrencyBalanceResponseFailureHandler(string errorMessage);
		public delegate void OnSpendCurrencyResponseHandler(string currencyName, int balance);
		public delegate void OnSpendCurrencyResponseFailureHandler(string errorMessage);

		public static event OnEarnedCurrencyHandler OnEarnedCurrency;
		public static event OnGetCurrencyBalanceResponseHandler OnGetCurrencyBalanceResponse;
		public static event OnGetCurrencyBalanceResponseFailureHandler OnGetCurrencyBalanceResponseFailure;
		public static event OnSpendCurrencyResponseHandler OnSpendCurrencyResponse;
		public static event OnSpendCurrencyResponseFailureHandler OnSpendCurrencyResponseFailure;

		const string Currency = "Gems";
		static int balance;
		static bool connected;

		public static bool IsConnected { get { return connected; } }

		public static void Connect()
		{
			connected = true;
			var callbacks = UnityEngine.Object.FindObjectOfType(typeof(TapjoyRuntimeCallbacks)) as TapjoyRuntimeCallbacks;
			Debug.Log("Tapjoy: connected, user id '" + (callbacks != null ? callbacks.GetFyberUserId() : "") + "'");
		}

		public static void GetCurrencyBalance()
		{
			if (!connected)
			{
				if (OnGetCurrencyBalanceResponseFailure != null) OnGetCurrencyBalanceResponseFailure("not connected");
				return;
			}
			Debug.Log("Tapjoy: balance " + balance);
			if (OnGetCurrencyBalanceResponse != null) OnGetCurrencyBalanceResponse(Currency, balance);
		}

		public static void SpendCurrency(int amount)
		{
			if (!connected || amount > balance)
			{
				Debug.Log("Tapjoy: spend of " + amount + " refused");
				if (OnSpendCurrencyResponseFailure != null) OnSpendCurrencyResponseFailure("balance too low");
				return;
			}
			balance -= amount;
			Debug.Log("Tapjoy: spent " + amount);
			if (OnSpendCurrencyResponse != null) OnSpendCurrencyResponse(Currency, balance);
		}

		/// <summary>A fresh SDK: not connected, balance 0, no listeners. Its state is static and outlives a
		/// scene, so tests call this before starting one.</summary>
		public static void Reset()
		{
			balance = 0;
			connected = false;
			OnEarnedCurrency = null;
			OnGetCurrencyBalanceResponse = null;
			OnGetCurrencyBalanceResponseFailure = null;
			OnSpendCurrencyResponse = null;
			OnSpendCurrencyResponseFailure = null;
		}

		/// <summary>Credits points as the offer wall would; only tests call it.</summary>
		public static void AwardCurrency(int amount)
		{
			balance += amount;
			if (OnEarnedCurrency != null) OnEarnedCurrency(Currency, amount);
		}
	}

	/// <summary>A placement (the offer wall): content is ready after RequestContent.</summary>
	public class TJPlacement
	{
		public delegate void OnContentShowHandler(TJPlacement placement);
		public delegate void OnContentDismissHandler(TJPlacement placement);
		public static event OnContentShowHandler OnContentShow;
		public static event OnContentDismissHandler OnContentDismiss;

		public string Name;
		bool ready;

		public static TJPlacement CreatePlacement(string placementName)
		{
			return new TJPlacement { Name = placementName };
		}

		public void RequestContent()
		{
			ready = Tapjoy.IsConnected;
		}

		public bool IsContentReady()
		{
			return ready;
		}

		public void ShowContent()
		{
			if (!ready) return;
			Debug.Log("Tapjoy: showing " + Name);
			ready = false;
			if (OnContentShow != null) OnContentShow(this);
			if (OnContentDismiss != null) OnContentDismiss(this);
		}
	}

	/// <summary>The scene's callbacks object, asked for the user id when connecting.</summary>
	public class TapjoyRuntimeCallbacks : MonoBehaviour
	{
		public virtual string GetFyberUserId()
		{
			return string.Empty;
		}
	}
}

namespace TapjoyUnity.Internal
{
	public static class ApiBindingAndroid
	{
		public static bool Installed;

		public static void Install()
		{
			Installed = true;
			Debug.Log("Tapjoy: Android binding installed");
		}
	}
}
