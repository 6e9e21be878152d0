using UnityEngine;
using System;
using System.Collections.Generic;

/**
 *	@file	BillingStoreListener_Android.cs
 *	@brief	アイテム課金ストアのAndroid側リスナー
 *	@date	2014/12/16
 */

#if (UNITY_ANDROID && !UNITY_EDITOR) || UNITY_EDITOR
/**
 *	アイテム課金ストアのAndroid側リスナー
 */
public class BillingStoreListener_Android : BillingStoreListener
{
	/**
	 * 開始
	 * @param	なし
	 * @return	なし
	 */
	void OnEnable()
	{
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }
 
	/**
	 * 終了
	 * @param	なし
	 * @return	なし
	 */
    void OnDisable()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	/**
	 * ストア取得
	 * @param	なし
	 * @return	なし
	 */
	void Start()
	{
	    // ストアを取得
	    store = GetComponent<BillingStore>();
	}

	/**
	 * ストア接続(成功)
	 * @param	なし
	 * @return	なし
	 */
    void billingSupportedEvent()
	{
        Debug.Log("[Invoke] billingSupportedEvent");
	}
	
	/**
	 * ストア接続(失敗)
	 * @param[in]	error	エラー内容
	 * @return	なし
	 */
    void billingNotSupportedEvent(string error)
	{
        Debug.LogWarning("[Invoke] billingNotSupportedEvent : " + error);
	}
	
	/**
	 * ストアリスト取得成功
	 * @param[in]	purchases	プレミアム所有品
	 * @param[in]	skus		取得品
	 * @return	なし
	 */
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Debug.Log(string.Format("[Invoke] queryInventorySucceededEvent. Total Purchases = {0}, Total Skus = {1}", purchases.Count, skus.Count));
		if (Debug.isDebugBuild)
		{
			Prime31.Utils.logObject(purchases);
			Prime31.Utils.logObject(skus);
		}

		// アイテムリスト取得コールバック
		BillingStoreItem item;
		foreach (GoogleSkuInfo sku in skus)
		{
			item = new BillingStoreItem();
			item.productId = sku.productId;
			item.type = ConvertType(sku.type);
			item.price = ConvertPrice(sku.price);
			item.name = sku.title;
			item.description = sku.description;
			store.itemList.Add(item);
		}
		
		// 課金済み未消費のアイテム
		foreach (GooglePurchase purchase in purchases)
		{
			item = store.FindItem(purchase.productId);
			if (item.type == BillingStoreItem.ItemType.Consumable)
			{
				// 未消費
				store.unConsumedItemList.Add(item);
			}
		}
		
		// ソート
		store.SortItemList();
		
		// 割引率を計算
		store.CalcDealNum();

		// 成功時コールバック
		if (OnRequestItemListSuccess != null) 
		{
			OnRequestItemListSuccess(store.itemList, store.unConsumedItemList);
		}

		// 終了
		store.stateRequestItemList = BillingStore.State.Done;
	}
	
	/**
	 * ストアリスト取得失敗
	 * @param[in]	error	エラー
	 * @return	なし
	 */
	void queryInventoryFailedEvent(string error)
	{
		Debug.LogWarning("[Invoke] queryInventoryFailedEvent : " + error);

		// 失敗時コールバック
		if (OnRequestItemListFailed != null) 
		{
			OnRequestItemListFailed(error);
		}

		// エラー
		store.stateRequestItemList = BillingStore.State.Error;
	}

	/**
	 * 課金完了(検証待ち)
	 * @param[in]	purchaseData	購入データ
	 * @param[in]	signature		署名
	 * @return	なし
	 */
	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		Debug.Log("[Invoke] purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
	}
    
	/**
	 * 課金要求成功
	 * @param[in]	purchase	プレミアム所有品
	 * @return	なし
	 */
	void purchaseSucceededEvent(GooglePurchase purchase)
	{
        Debug.Log("[Invoke] purchaseSucceededEvent : " + purchase);

		// アイテム情報から課金アイテムを取得
		BillingStoreItem item = store.FindItem(purchase.productId);
		if (item.type == BillingStoreItem.ItemType.Consumable) {
			// アイテムを消費
            GoogleIAB.consumeProduct(purchase.productId);
			store.stateRequestPurchase = BillingStore.State.Consume;

		} else {
			// 成功時コールバック
			if (OnRequestPurchaseSuccess != null) 
			{
				OnRequestPurchaseSuccess(item);
			}
			store.stateRequestPurchase = BillingStore.State.Done;
		}
	}

	/**
	 * 課金要求失敗
	 * @param[in]	error		エラー内容
	 * @param[in]	response	レスポンス番号
	 * @return	なし
	 */
	void purchaseFailedEvent(string error, int response)
	{
        Debug.LogWarning("[Invoke] purchaseFailedEvent : " + error + ", response : " + response);

		// 失敗時コールバック
		if (OnRequestPurchaseFailed != null) 
		{
			OnRequestPurchaseFailed(error);
		}

		// キャンセルの場合とエラーの場合
		if (response == -1005)
		{
			store.stateRequestPurchase = BillingStore.State.Cancel;
		} else {
			store.stateRequestPurchase = BillingStore.State.Error;
		}
	}
	
	/**
	 * アイテム消費成功時
	 * @param[in]	purchase	プレミアム所有品
	 * @return	なし
	 */
	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
        Debug.Log("[Invoke] consumePurchaseSucceededEvent : " + purchase);
		
		// アイテム情報から課金アイテムを取得
		BillingStoreItem item = store.FindItem(purchase.productId);
		
		// tapjoyの課金を成功を記録
		TapjoyManager tr = ga.SingletonMono<TapjoyManager>.instance;
		tr.RequestTrackPurchase(item.productId, item.price);
		
		// 成功時コールバック
		if (OnRequestPurchaseSuccess != null) 
		{
			OnRequestPurchaseSuccess(item);
		}

		// 終了
		store.stateRequestPurchase = BillingStore.State.Done;
	}
	
	/**
	 * アイテム消費失敗時
	 * @param[in]	error	エラー内容
	 * @return	なし
	 */
	void consumePurchaseFailedEvent(string error)
	{
        Debug.LogWarning("[Invoke] consumePurchaseFailedEvent : " + error);

		// 失敗時コールバック
		if (OnRequestPurchaseFailed != null) 
		{
			OnRequestPurchaseFailed(error);
		}

		// エラー
		store.stateRequestPurchase = BillingStore.State.Error;
	}

	/**
	 * アイテムタイプの変換
	 * @param[in]	str	種類
	 * @return	アイテム種類
	 */
	static BillingStoreItem.ItemType ConvertType(string str)
	{
		BillingStoreItem.ItemType ret = BillingStoreItem.ItemType.Unknown;
		switch (str)
		{
			case "inapp"	: ret = BillingStoreItem.ItemType.Consumable;		break;
			case "Non-Consumable"	: ret = BillingStoreItem.ItemType.NonConsumable;		break;
		}
		return ret;
	}

	/**
	 * 値段の変換
	 * @param[in]	i_str	価格(通貨文字列)
	 * @return	価格
	 */
	static int ConvertPrice(string i_str)
	{
		// システムの文字列解析では一部通貨記号を消せないので先に処理
		string str = i_str;
		str = str.Replace(",", string.Empty);
		str = str.Replace("￥", string.Empty);
		str = str.Replace("¥", string.Empty);
		return int.Parse(str);	// int.Parseが安定しないので先に通貨を除去しておく
	}
}
#endif // (UNITY_ANDROID && !UNITY_EDITOR) || UNITY_EDITOR
