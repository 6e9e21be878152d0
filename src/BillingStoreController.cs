/**
 * BillingStoreController.cs
 * 
 * 課金アイテム管理クラス管理クラス.
 * 課金種別ごとの処理を行うベースクラスおよび継承クラスを配置しています
 */

using UnityEngine;

/// <summary>
/// BillingStore.Awake attaches the Android subclass and forwards its item-list, purchase and
/// consume requests to these methods.
/// </summary>
public abstract class BillingStoreController : MonoBehaviour {
	//課金クラスを管理している親オブジェクトの参照
	protected BillingStore store;

	//初期化処理
	void Start() {
	}

	//更新処理
	void Update() {
	}

	public abstract void RequestItemList(string[] producrIdList);

	public abstract void RequestPurchase(string productId);

	public abstract void RequestConsume(string productId);
}
