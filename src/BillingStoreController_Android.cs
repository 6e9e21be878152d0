using UnityEngine;
/**
 *	@file	BillingStoreController_Android.cs
 *	@brief	アイテム課金ストアのAndroid側コントローラー
 *	@date	2014/12/16
 */

#if (UNITY_ANDROID && !UNITY_EDITOR) || UNITY_EDITOR
/**
 *	アイテム課金ストアのAndroid側コントローラー
 */
public class BillingStoreController_Android : BillingStoreController {
	// ライセンスキー
	const string PUBLIC_KEY = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	
	/**
	 * 開始
	 * @param	なし
	 * @return	なし
	 */
	void Start()
	{
	    Debug.Log("[Start]");
		
		// ストアを取得
		store = GetComponent<BillingStore>();
		
		// ストアに接続
	    GoogleIAB.init(PUBLIC_KEY);
		
		// 署名を自動で検証する
	    GoogleIAB.setAutoVerifySignatures(true);

		// デバッグログを有効にする
	    if (Debug.isDebugBuild)
	    {
	        GoogleIAB.enableLogging(true);
	    }
	}
	
	/**
	 * アプリケーション終了時
	 * @param	なし
	 * @return	なし
	 */
	void OnApplicationQuit()
	{
		Debug.Log("[OnApplicationQuit]");

		// ストアから切断
		GoogleIAB.unbindService();
	}
	
	/**
	 * 更新
	 * @param	なし
	 * @return	なし
	 */
	void Update() {
	}
	
	/**
	 * ストアリスト取得要求
	 * @param[in]	productIdList	製品IDリスト		
	 * @return	なし
	 */
	public override void RequestItemList(string[] productIdList)
	{
		// ストアのリスト取得を要求
		GoogleIAB.queryInventory(productIdList);
		store.stateRequestItemList = BillingStore.State.Process;
	}

	/**
	 * 課金要求
	 * @param[in]	productId	製品ID
	 * @return	なし
	 */
	public override void RequestPurchase(string productId)
	{
		// 課金を要求
		GoogleIAB.purchaseProduct(productId);
		store.stateRequestPurchase = BillingStore.State.Process;
	}

	/**
	 * 消費要求
	 * @param[in]	productId	製品ID
	 * @return	なし
	 */
	public override void RequestConsume(string productId)
	{
		// 消費を要求
		GoogleIAB.consumeProduct(productId);
		store.stateRequestPurchase = BillingStore.State.Consume;
	}
}
#endif // (UNITY_ANDROID && !UNITY_EDITOR) || UNITY_EDITOR
