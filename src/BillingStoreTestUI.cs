/*
 * Drives a debug screen for the billing store. Start finds the BillingStore object and points its
 * listener callbacks at this class. Buttons either list the configured product codes or request
 * those codes from the store, and the success callback builds one ItemButton per returned item so
 * that tapping it starts a purchase. Every message goes both to an on-screen Text and to the
 * console.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BillingStoreTestUI : MonoBehaviour {
	[SerializeField]
	private GameObject storeObject;	//BillingStore.csを持つ親オブジェクト
	private BillingStore store;		//BillingStore.csのスクリプト参照

	[SerializeField]
	private BillingStoreData data;	//アイテム情報が記載されたリスト

	[SerializeField]
	private GameObject prefabButton;	//ボタンのPrefab

	[SerializeField]
	private Button buttonShowExcelData;	//エクセルデータの一覧を表示する際に使用するボタン

	[SerializeField]
	private Button buttonGetStoreItem;	//ストアアイテムの情報を取得するボタン

	[SerializeField]
	private GameObject contentObject;	//表示コンテンツの親オブジェクト
	[SerializeField]
	private Text logText;				//ログを表示するテキスト

	//------------------------------------------------
	// Unity標準関数
	//------------------------------------------------

	// Use this for initialization
	void Awake() {
	}

	// Use this for initialization
	void Start() {
		//課金SDKの親が登録されていない場合は自動で検索します
		if (storeObject == null) {
			// The object is looked up by name only when none was set in the Inspector; if either
			// lookup fails, the component disables itself and skips handler registration.
			storeObject = GameObject.Find("BillingStore");
		}

		//親オブジェクトが見つからなかった場合は処理を終えます
		if (storeObject == null) {
			Debug.LogError("BillingStore Object is not found.");
			enabled = false;
			return;
		}

		//課金SDKの取得
		store = storeObject.GetComponent<BillingStore>();
		if (store == null) {
			Debug.LogError("BillingStore is not found.");
			enabled = false;
			return;
		}

		//各SDK処理における後処理定義を登録
		store.EventListener.OnRequestItemListSuccess = RequestItemListSuccess;
		store.EventListener.OnRequestItemListFailed = RequestItemListFailed;
		store.EventListener.OnRequestPurchaseSuccess = RequestPurchaseSuccess;
		store.EventListener.OnRequestPurchaseFailed = RequestPurchaseFailed;
	}

	// Update is called once per frame
	void Update() {
	}

	public void OnButtonClick_ShowExcelData() {
		//コンテンツの子要素を削除
		for (int i = 0; i < contentObject.transform.childCount; i++) {
			GameObject.DestroyObject(contentObject.transform.GetChild(i).gameObject);
		}

		ClearLogText();

		//ゲーム内に登録されている情報を表示
		AddLogText(string.Format("Read From ExcelData : Count = {0}", data.list.Count));
		// Creates one button per configured entry; a prefab instance lacking a child Text or a
		// Button is destroyed and skipped.
		foreach (var item in data.list) {
			//ボタンを生成
			GameObject buttonObject = GameObject.Instantiate(prefabButton) as GameObject;
			//名前
			Text buttonText = buttonObject.GetComponentInChildren<Text>();
			//ボタンコンポーネント
			Button button = buttonObject.GetComponent<Button>();
			//アイテム一覧更新処理
			if (buttonText == null || button == null) {
				//ボタンを生成できなかったので次へ
				GameObject.DestroyObject(buttonObject);
			} else {
				//ボタン表示テキストには【id : code】をいれる
				string text = string.Format("{0} : {1}", item.m_id, item.m_code);
				AddLogText(text);

				//テキストを作成
				buttonText.text = text;

				//ボタンのオブジェクトをコンテンツにひもづける
				buttonObject.transform.SetParent(contentObject.transform, false);
			}
		}
	}

	//------------------------------------------------
	// UI挙動
	//------------------------------------------------
	public void OnButtonClick_GetStoreItem() {
		//ストアからアイテム情報要求
		List<string> productIds = new List<string>();

		//ストアアイテム情報要求用のリストを作る
		foreach (var item in data.list) {
			// Requests follow data.list order, which is the order SortItemList later restores for
			// the returned items.
			productIds.Add(item.m_code);
		}

		//デバッグ用にこちらからはゲームで登録した商品一覧をいったん表示しておきたい
		foreach (string id in productIds) {
			Debug.Log(id);
			AddLogText(id);
		}

		//アイテム情報更新要求
		store.RequestItemList(productIds);

		//コンテンツの子要素を削除
		for (int i = 0; i < contentObject.transform.childCount; i++) {
			GameObject.DestroyObject(contentObject.transform.GetChild(i).gameObject);
		}

		// Results arrive later through RequestItemListSuccess or RequestItemListFailed, which
		// Start registered.
		AddLogText("Call - RequestItemList");
	}

	//------------------------------------------------
	// BillingStoreから返ってくる処理
	//------------------------------------------------
	private void RequestItemListSuccess(List<BillingStoreItem> list, List<BillingStoreItem> unConsumedList) {
		AddLogText("### RequestItemListSuccess ###");
		AddLogText("Count = " + list.Count);
		foreach (var item in list) {
			Debug.Log(item.ToString());
		}

		AddLogText(string.Format("ItemList : Count = {0}", list.Count));
		// Each returned item gets a button that also needs an ItemButton component, which receives
		// the store and productId so that a click can request that purchase.
		foreach (var item in list) {
			//ボタンを生成
			GameObject buttonObject = GameObject.Instantiate(prefabButton) as GameObject;
			//名前
			Text buttonText = buttonObject.GetComponentInChildren<Text>();
			//ボタンコンポーネント
			Button button = buttonObject.GetComponent<Button>();
			//初期化
			ItemButton itemButton = buttonObject.GetComponent<ItemButton>();
			//アイテム一覧更新処理
			if (buttonText == null || button == null || itemButton == null) {
				//ボタンを生成できなかったので次へ
				GameObject.DestroyObject(buttonObject);
			} else {
				//ボタン表示テキストは以下の通り
				string text = string.Format("{0} : ({1}) - {2} = ¥{3:#,#}-\n{4}", item.productId, item.type.ToString(), item.name, item.price, item.description);
				// The price uses the '#,#' format above, so 1234 shows as 1,234 and 0 prints as an
				// empty string.
				AddLogText(text);

				//テキストを作成処理
				buttonText.text = text;

				//商品情報を登録
				itemButton.SetBillingInfo(store, item.productId);

				//ボタンのオブジェクトをコンテンツにひもづける
				buttonObject.transform.SetParent(contentObject.transform, false);
			}
		}
	}

	//商品ボタンを押したら
	private void OnButtonClick_ListItem(GameObject obj) {
		AddLogText("### OnButtonClick_ListItem ###");

		//テキストにはボタン表示ごとに【 code : name】が入っている
		Text text = obj.GetComponentInChildren<Text>();
		AddLogText("Text = " + text.text);
	}

	//失敗時処理
	private void RequestItemListFailed(string error) {
		AddLogText("### RequestItemListFailed ###");

		//テキストに登録
		AddLogText(error);
	}

	private void RequestPurchaseSuccess(BillingStoreItem item) {
		AddLogText("### RequestPurchaseSuccess ###");

		//テキストに登録
		AddLogText(item.ToString());
	}

	private void RequestPurchaseFailed(string error) {
		AddLogText("### RequestPurchaseFailed ###");

		//テキストに登録
		AddLogText(error);
	}

	//画面の見えるところに話してことはすべて静止画面に表示しておく
	private void ClearLogText() {
		// Only OnButtonClick_ShowExcelData clears the log; every other path keeps appending to it.
		logText.text = string.Empty;
	}

	private void AddLogText(string str) {
		// Each entry is appended with a trailing newline and echoed to the console.
		logText.text += string.Format("{0}\n", str);
		Debug.Log(str);
	}
}
