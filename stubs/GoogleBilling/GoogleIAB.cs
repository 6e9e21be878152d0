// Stand-in for the Google Play in-app billing plugin (Prime31: GoogleIAB calls, GoogleIABManager events): plain,
// answers unpaid. Every queried product is listed as consumable ("inapp") at the price StandInSetPrice gave
// (else 0 yen) and owned only if paid; a purchase ends in purchaseFailedEvent (cancelled, -1005) unless a test
// itself called StandInPayNext for that product. Replies come from the engine's frame loop, never inside the call,
// as the callers set their waiting state after each request.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	public static void init(string publicKey) { GoogleIABManager.Init(publicKey); }
	public static void unbindService() { GoogleIABManager.s_bound = false; }
	public static void setAutoVerifySignatures(bool shouldVerify) { GoogleIABManager.s_autoVerify = shouldVerify; }
	public static void enableLogging(bool shouldEnable) { GoogleIABManager.s_logging = shouldEnable; }
	public static void queryInventory(string[] skus) { GoogleIABManager.QueryInventory(skus); }
	public static void purchaseProduct(string sku) { GoogleIABManager.Purchase(sku); }
	public static void consumeProduct(string sku) { GoogleIABManager.Consume(sku); }

	// Stand-in only, for tests (never called by src/ or host/): the next purchase of this product is paid.
	public static void StandInPayNext(string productId) { GoogleIABManager.s_payNext.Add(productId); }
	// Stand-in only, for tests: the store's listed price in yen.
	public static void StandInSetPrice(string productId, int yen) { GoogleIABManager.s_prices[productId] = yen; }
}

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	const int RESPONSE_CANCELLED = -1005;
	const int RESPONSE_UNAVAILABLE = 3;
	const int RESPONSE_ALREADY_OWNED = 7;

	internal static bool s_bound, s_autoVerify, s_logging;
	internal static readonly HashSet<string> s_payNext = new HashSet<string>();
	internal static readonly Dictionary<string, int> s_prices = new Dictionary<string, int>();
	// The store's record: paid and not yet consumed (kept across runs, as on a real account).
	static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();
	static GoogleIABManager s_runner;
	readonly Queue<Action> m_replies = new Queue<Action>();

	internal static void Init(string publicKey)
	{
		s_bound = !string.IsNullOrEmpty(publicKey);
		if (s_bound) Post(() => { if (billingSupportedEvent != null) billingSupportedEvent(); });
		else Post(() => { if (billingNotSupportedEvent != null) billingNotSupportedEvent("no public key"); });
	}

	static void Log(string i_text) { if (s_logging) Debug.Log("[GoogleIAB stand-in] " + i_text); }

	internal static void QueryInventory(string[] skus)
	{
		Log("queryInventory " + string.Join(",", skus));
		if (!s_bound) { Post(() => { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent("billing service not set up"); }); return; }
		List<GooglePurchase> purchases = s_owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			int yen;
			s_prices.TryGetValue(sku, out yen);
			infos.Add(new GoogleSkuInfo { productId = sku, title = sku, description = string.Empty, type = "inapp", price = "¥" + yen });
		}
		Post(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, infos); });
	}

	internal static void Purchase(string sku)
	{
		Log("purchaseProduct " + sku);
		if (!s_bound) { Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent("billing service not set up", RESPONSE_UNAVAILABLE); }); return; }
		if (s_owned.Exists(p => p.productId == sku)) { Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent("Item already owned.", RESPONSE_ALREADY_OWNED); }); return; }
		if (!s_payNext.Remove(sku)) { Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent("User cancelled.", RESPONSE_CANCELLED); }); return; }
		GooglePurchase purchase = new GooglePurchase { productId = sku };
		s_owned.Add(purchase);
		Post(() =>
		{
			if (!s_autoVerify && purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(purchase.ToString(), string.Empty);
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
		});
	}

	internal static void Consume(string sku)
	{
		Log("consumeProduct " + sku);
		GooglePurchase purchase = s_bound ? s_owned.Find(p => p.productId == sku) : null;
		Post(() =>
		{
			// Consumed when the reply is delivered: a reply lost with the app leaves the purchase to settle later.
			if (s_owned.Remove(purchase)) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
			else if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent("item not owned: " + sku);
		});
	}

	// Replies are delivered by a kept manager object's Update.
	static void Post(Action i_reply)
	{
		if (s_runner == null)
		{
			GameObject go = new GameObject("GoogleIABManager");
			DontDestroyOnLoad(go);
			s_runner = go.AddComponent<GoogleIABManager>();
		}
		s_runner.m_replies.Enqueue(i_reply);
	}

	void Update()
	{
		// Replies posted while delivering wait for the next frame.
		for (int n = m_replies.Count; n > 0; n--) m_replies.Dequeue()();
	}
}
