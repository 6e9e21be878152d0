/**
 * BillingStore.cs
 * 
 * 課金アイテム閲覧クラス.
 * ストアから課金アイテムを検索・取得した結果を管理するクラス
 */

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Wraps the billing controller and listener: callers send requests through it and then poll the
/// two State fields, which gate new requests; within this class only ClearState writes them.
/// </summary>
public class BillingStore : MonoBehaviour {
	public enum State {
		Idle,
		Process,
		Consume,
		Done,
		Cancel,
		Error
	}

	//お問い合わせ処理用リスナー
	private BillingStoreListener eventListener;
	//課金処理用コントラオーラ
	private BillingStoreController controller;

	//［内部データ］
	//商品情報の問い合わせリスト保持
	[HideInInspector]
	public List<string> codeList = new List<string>();
	//更新リストの参照保持
	[HideInInspector]
	public List<BillingStoreItem> itemList = new List<BillingStoreItem>();
	//未消費リストの参照保持
	[HideInInspector]
	public List<BillingStoreItem> unConsumedItemList = new List<BillingStoreItem>();

	//商品一覧要求Stateの保持
	[HideInInspector]
	public State stateRequestItemList = State.Idle;
	//商品購入Stateの保持
	[HideInInspector]
	public State stateRequestPurchase = State.Idle;

	//[Property]
	public BillingStoreListener EventListener { get { return eventListener; } }

	/// <summary>
	/// Keeps the object across scene loads and adds the Android controller and listener regardless
	/// of the platform value logged above.
	/// </summary>
	void Awake() {
		Debug.Log("Platform = " + Application.platform.ToString());
		DontDestroyOnLoad(gameObject);

		Debug.Log("# UNITY_ANDROID");
		controller = gameObject.AddComponent<BillingStoreController_Android>();
		eventListener = gameObject.AddComponent<BillingStoreListener_Android>();
	}

	void OnEnable() {

	}

	void OnDisable() {

	}

	void Start() {
	}

	void OnDestroy() {
		Debug.Log("Destroy");
		Destroy(controller);
		controller = null;

		Destroy(eventListener);
		eventListener = null;
	}

	void OnApplicationQuit() {
	}

	void Update() {

	}

	public void RequestItemList(List<string> list) {
		// A new list request is allowed only from Idle or Done; Process, Consume, Cancel and Error
		// block it until ClearStateRequestItemList resets the state to Idle.
		if (!IsEnableRequest(stateRequestItemList)) {
			Debug.Log("!(EnableRequestItemList)");
			return;
		}

		//更新配列の初期化
		itemList.Clear();
		// Both result lists are emptied before the request so items from an earlier query are not
		// mixed in, and codeList keeps a copy of the requested order for SortItemList.
		unConsumedItemList.Clear();

		//商品コードリストの記憶
		codeList = new List<string>(list);

		//アイテム一覧要求処理
		controller.RequestItemList(list.ToArray());
	}

	public bool IsEndRequestItemList() {
		return IsEndRequest(stateRequestItemList);
	}

	public bool IsErrorRequestItemList() {
		return IsErrorRequest(stateRequestItemList);
	}

	public void ClearStateRequestItemList() {
		ClearState(ref stateRequestItemList);
	}

	public void RequestPurchase(string productId) {
		//購入が可能な状態か
		if (!IsEnableRequest(stateRequestPurchase)) {
			Debug.LogWarning("RequestPurchase - warning : state is " + stateRequestPurchase.ToString());
			return;
		}

		//課金要求処理
		Debug.Log("RequestPurchase - request : " + productId);
		controller.RequestPurchase(productId);
	}

	public void RequestConsume(string productId) {
		//消費要求処理
		Debug.Log("RequestConsume - request : " + productId);
		// Unlike list and purchase requests, consumption is forwarded without checking any State
		// field.
		controller.RequestConsume(productId);

	}

	public bool IsEndRequestPurchase() {
		return IsEndRequest(stateRequestPurchase);
	}

	public bool IsErrorRequestPurchase() {
		return IsErrorRequest(stateRequestPurchase);
	}

	public bool IsCancelRequestPurchase() {
		return IsCancelRequest(stateRequestPurchase);
	}

	public bool IsConsumeRequestPurchase() {
		if (stateRequestPurchase == State.Consume) {
			return true;
		}

		return false;
	}

	public void ClearStateRequestPurchase() {
		ClearState(ref stateRequestPurchase);
	}

	private static bool IsEnableRequest(State state) {
		switch (state) {
			case State.Idle:
			case State.Done:
				return true;
		}

		return false;
	}

	/// <summary>
	/// Done, Cancel and Error all count as finished, so once this returns true, IsErrorRequest and
	/// IsCancelRequest tell the outcomes apart.
	/// </summary>
	private static bool IsEndRequest(State state) {
		switch (state) {
			case State.Done:
			case State.Cancel:
			case State.Error:
				return true;
		}

		return false;
	}

	private static bool IsCancelRequest(State state) {
		if (state == State.Cancel) {
			return true;
		}

		return false;
	}

	private static bool IsErrorRequest(State state) {
		if (state == State.Error) {
			return true;
		}

		return false;
	}

	private static void ClearState(ref State state) {
		state = State.Idle;
	}

	public void SortItemList() {
		//登録リストに渡した順番でソートインデックスを作成
		int cnt = itemList.Count;
		// Each item's sortIndex becomes the position of its productId in codeList; for example,
		// codeList [a, b, c] gives item c index 2, and items the request did not list get -1 and
		// are dropped before the ascending sort.
		for (int i = 0; i < cnt; ++i) {
			itemList[i].sortIndex = codeList.FindIndex((string p) => { return p == itemList[i].productId; });
		}

		//インデックスが-1のものを削除
		itemList.RemoveAll((BillingStoreItem p) => p.sortIndex == -1);

		//ソート
		itemList.Sort((BillingStoreItem l, BillingStoreItem r) => { return l.sortIndex - r.sortIndex; });
	}

	/// <summary>
	/// For each item after the first, computes how many extra gems it gives compared with the first
	/// item's quantity scaled by price; lists of zero or one item are left unchanged, and the first
	/// item's deal is never touched.
	/// </summary>
	public static void CalcDealNum(List<BillingStoreItem> list) {
		int cnt = list.Count;
		//要素が1個より小さい場合は計算処理を行いません
		if (cnt <= 1) {
			return;
		}

		//先頭要素の価格・数量を所得
		int basePrice = list[0].price;
		int baseNum = BillingStore.GetGemNumFromProductId(list[0].productId);

		//２番目以降の要素の差分を取る
		for (int i = 1; i < cnt; ++i) {
			//数量がgemでない場合は、お得額を0にして次へ
			int num = BillingStore.GetGemNumFromProductId(list[i].productId);
			if (num == 0) {
				list[i].deal = 0;
				continue;
			}
			float rate = (float)list[i].price / basePrice;
			// Example: first item 120 for 10 gems, this item 600 for 55 gems; rate is 5.0, the
			// baseline is RoundToInt(50) = 50, so deal is 5.
			list[i].deal = num - Mathf.RoundToInt(baseNum * rate);
		}
	}

	public void CalcDealNum() {
		BillingStore.CalcDealNum(itemList);
	}

	/// <summary>
	/// Returns the numeric suffix after the fixed prefix, or 0 when the prefix is absent; Replace
	/// removes every occurrence, and int.Parse throws if what remains is not an integer.
	/// </summary>
	public static int GetGemNumFromProductId(string productId) {
		string baseString = "jp.co.tordevex.magix.productid_";
		if (!productId.Contains(baseString)) {
			return 0;
		}

		return int.Parse(productId.Replace(baseString, string.Empty));
	}

	/// <summary>
	/// Returns null when no item with that ID is in the list; FindUnConsumedItem behaves the same
	/// way on the unconsumed list.
	/// </summary>
	public BillingStoreItem FindItem(string productId) {
		//購入可能リストから指定されたIDのものを探し出す
		BillingStoreItem item = itemList.Find((BillingStoreItem p) => p.productId == productId);

		return item;
	}

	public BillingStoreItem FindUnConsumedItem(string productId) {
		//未消費リストから指定されたIDのものを探し出す
		BillingStoreItem item = unConsumedItemList.Find((BillingStoreItem p) => p.productId == productId);

		return item;
	}
}
