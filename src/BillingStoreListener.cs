/**
 * BillingStoreListener.cs
 * 
 * 課金アイテム管理クラス管理クラス.
 * 課金種別ごとの処理を行うベースクラスおよび継承クラスを配置しています
 */

using UnityEngine;
using System.Collections.Generic;

public class BillingStoreListener : MonoBehaviour
{
	/// <summary>
	/// Nothing in this class assigns this reference.
	/// </summary>
	protected BillingStore store;

	//各課金要求が成功した場合に飛んでくるデリゲートクラス名の指定
	//要求したアイテム一覧
	public delegate void delegateRequestItemListSuccess(List<BillingStoreItem> list, List<BillingStoreItem> unConsumedList);
	//要求アイテムが失敗した場合のエラー文
	public delegate void delegateRequestItemListFailed(string error);

	/// <summary>
	/// Purchase callbacks get the bought item on success and an error string on failure or cancel.
	/// </summary>
	public delegate void delegateRequestPurchaseSuccess(BillingStoreItem item);
	public delegate void delegateRequestPurchaseFailed(string error);
	public delegate void delegateRequestPurchaseCancel(string error);


	//アイテム一覧要求成功時のリスナー登録
	public delegateRequestItemListSuccess OnRequestItemListSuccess;

	//アイテム一覧要求失敗時のリスナー登録
	public delegateRequestItemListFailed OnRequestItemListFailed;

	/// <summary>
	/// Each handler is a single delegate field that a caller sets directly, as
	/// BillingStoreTestUI.Start does.
	/// </summary>
	public delegateRequestPurchaseSuccess OnRequestPurchaseSuccess;
	public delegateRequestPurchaseFailed OnRequestPurchaseFailed;
	public delegateRequestPurchaseCancel OnRequestPurchaseCancel;
}
