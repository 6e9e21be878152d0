/**
 * BillingStoreItem.cs
 * 
 * 課金アイテムクラス.
 * 課金アイテムに登録する情報を管理する
 */

using UnityEngine;

/// <summary>
/// Plain data carrier filled from the store reply; sortIndex and deal are set afterwards by
/// BillingStore.
/// </summary>
public class BillingStoreItem {
	public enum ItemType {
		Consumable,
		NonConsumable,
		Unknown
	}

	//ソートインデックス
	public int sortIndex = 0;

	//消費型 or 非消費型
	public ItemType type;
	//商品ID
	//	Android	: 半角アルファベット＆アンダーバー＆ドットが使える。最大４９文字。
	//	iOS		: 半角英数（小文字）＆アンダーバー＆ドットが使える。最大７５文字。
	public string productId;

	//商品価格（数値、日本円の場合は「１２３４＝１２３４円」）
	public int price = 0;		//トランザクションは数値。文字列は test only

	//商品名（数字、英字、「’」を使うと購入済みのものは「無効」になる。審査待ち状態も「無効」になる）
	public string name;	//apple : 空文字ＮＧ

	//商品説明
	public string description;

	//お得額
	public int deal = 0;

	/// <summary>
	/// The deal text appears only when deal is positive, so zero or negative deals print nothing.
	/// </summary>
	public override string ToString() {
		string dealStr = string.Empty;
		if (deal > 0) {
			dealStr = string.Format("{0}個お得", deal);
		}

		return string.Format("{0} - {1} : ({2}) \"{3}\" = ¥{4:#,#}- {5}\n\t{6}", sortIndex, productId, type.ToString(), name, price, dealStr, description);
	}
}
