// Stand-in for the Tapjoy SDK (TapjoyUnity: Tapjoy, TJPlacement, TJActionRequest), the offer wall and ad currency
// service: plain. Connect succeeds; the currency balance changes only by AwardCurrency and SpendCurrency (spending
// more than the balance fails); placements have no content. Replies are raised at once, inside the call. The name of
// the last placement whose content request reached the service (connected) is kept, as the service would see it.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		const string CURRENCY_NAME = "Points";

		public static event Action OnConnectSuccess;
#pragma warning disable CS0067 // connecting here cannot fail; no offer is ever completed, so nothing is earned
		public static event Action OnConnectFailure;
		public static event Action<string, int> OnEarnedCurrency;
#pragma warning restore CS0067
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;
		public static event Action<string, int> OnAwardCurrencyResponse;
		public static event Action<string> OnAwardCurrencyResponseFailure;

		static bool s_connected;
		static int s_balance;

		internal static bool IsConnected { get { return s_connected; } }

		public static void Connect()
		{
			s_connected = true;
			if (OnConnectSuccess != null) OnConnectSuccess();
		}

		public static void GetCurrencyBalance()
		{
			if (!s_connected) { if (OnGetCurrencyBalanceResponseFailure != null) OnGetCurrencyBalanceResponseFailure("not connected"); return; }
			if (OnGetCurrencyBalanceResponse != null) OnGetCurrencyBalanceResponse(CURRENCY_NAME, s_balance);
		}

		public static void SpendCurrency(int amount)
		{
			string error = !s_connected ? "not connected" : amount < 0 ? "invalid amount" : amount > s_balance ? "balance too low" : null;
			if (error != null) { if (OnSpendCurrencyResponseFailure != null) OnSpendCurrencyResponseFailure(error); return; }
			s_balance -= amount;
			if (OnSpendCurrencyResponse != null) OnSpendCurrencyResponse(CURRENCY_NAME, s_balance);
		}

		public static void AwardCurrency(int amount)
		{
			string error = !s_connected ? "not connected" : amount < 0 ? "invalid amount" : null;
			if (error != null) { if (OnAwardCurrencyResponseFailure != null) OnAwardCurrencyResponseFailure(error); return; }
			s_balance += amount;
			if (OnAwardCurrencyResponse != null) OnAwardCurrencyResponse(CURRENCY_NAME, s_balance);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
		{
			Debug.Log(string.Format("[Tapjoy stand-in] event {0}/{1} {2} {3} {4}", category, name, parameter1, parameter2, value));
		}

		public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId)
		{
			Debug.Log(string.Format("[Tapjoy stand-in] purchase {0} {1} {2}", productId, price, currencyCode));
		}
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
#pragma warning disable CS0067 // no content here, so nothing is shown, dismissed or asked for
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;
#pragma warning restore CS0067

		readonly string m_name;

		public static string StandInLastRequested { get; private set; }

		TJPlacement(string i_name) { m_name = i_name; }

		public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(placementName); }

		public string GetName() { return m_name; }

		public bool IsContentAvailable() { return false; }

		public void RequestContent()
		{
			if (!Tapjoy.IsConnected) { if (OnRequestFailure != null) OnRequestFailure(this, "not connected"); return; }
			StandInLastRequested = m_name;
			if (OnRequestSuccess != null) OnRequestSuccess(this);
		}

		// Nothing to show: no content is ever available.
		public void ShowContent() { }
	}

	public class TJActionRequest
	{
		// No placement content asks for anything here, so nothing waits on the completion.
		public void Completed() { }
	}
}
