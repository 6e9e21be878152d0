/*
 * Runs the virtual-money shop screen. It shows a scrolling list of entries through MenuListItem2
 * and fills each entry according to its type. It also opens an age-check dialog and two notice
 * dialogs. Two button sets take turns: the age-check dialog buttons, and the gem list (its close
 * button plus the list items). SetupAgeCertificationButton and SetupGemListButton each enable one
 * set, disable the other and rebuild m_btnObjList, whose order gives the indices returned by
 * GetAgeCertificationClickButtonIndex. Open must run before either setup call, and
 * OpenAgeCertificationWindow must run before SetupAgeCertificationButton, because those calls
 * dereference the cached list and dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バーチャルマネーショップ画面UIクラス.
/// </summary>
public class UiVirtualMoneyShop : BaseMonoBehaviour
{
	/// <summary>
	/// Found and initialized on the first Open only, then reused by every later call that touches
	/// the list.
	/// </summary>
	private MenuListItem2		m_listItem2		= null;
	/// <summary>
	/// Cached by the first OpenAgeCertificationWindow. SetupAgeCertificationButton and
	/// CloseAgeCeritificationWindow use it without a null check, so they rely on that call having
	/// run.
	/// </summary>
	private DialogWindow		m_dialogWindow	= null;
	/// <summary>
	/// Holds the buttons of whichever set was last prepared, in index order. It is shared by click
	/// lookup, ResetBtn, SetReactionBtn and the BtnObjList property.
	/// </summary>
	private List<GameObject>	m_btnObjList	= new List<GameObject>();

	/// <summary>
	/// 開始.
	/// </summary>
	protected override void _Start()
	{
	}

	/// <summary>
	/// 更新.
	/// </summary>
	protected override void _Update()
	{
	}

	/// <summary>
	/// 年齢認証ウィンドウの表示.
	/// </summary>
	public void OpenAgeCertificationWindow()
	{
		// The child lookup is done once and the component is kept for later opens.
		if( m_dialogWindow == null){
			m_dialogWindow = gameObject.transform.FindChild("PanelWindow/WindowMiddle").GetComponent<DialogWindow>();
		}

		DialogWindow.SetupData setupData = new DialogWindow.SetupData();

		// Each entry names a child button object and the label inside it that carries its text.
		// Four buttons are registered here.
		List<DialogWindow.ButtonData> buttonDataList = setupData.ButtonDataList;
		DialogWindow.ButtonData buttonData = null;

		buttonData = new DialogWindow.ButtonData();
		buttonData.ObjName = "Button15";
		buttonData.TextObjName = "TxtC";
		buttonDataList.Add(buttonData);

		buttonData = new DialogWindow.ButtonData();
		buttonData.ObjName = "Button19";
		buttonData.TextObjName = "TxtR";
		buttonDataList.Add(buttonData);

		buttonData = new DialogWindow.ButtonData();
		buttonData.ObjName = "Button20";
		buttonData.TextObjName = "TxtL";
		buttonDataList.Add(buttonData);

		buttonData = new DialogWindow.ButtonData();
		buttonData.ObjName = "ButtonX";
		buttonData.TextObjName = "TxtC";
		buttonDataList.Add(buttonData);

		// Both age-limited tiers reuse the c_0415 template and fill it with their own range
		// constant. The third tier uses c_0416 with no argument.
		TextDataManager textDataManager = ga.SingletonMono<TextDataManager>.instance;

		List<DialogWindow.TextData> textDataList = setupData.TextDataList;
		DialogWindow.TextData textData = null;

		textData = new DialogWindow.TextData();
		textData.ObjName = "AgeTxt15";
		textData.Text = String.Format(textDataManager.GetTextData("c_0415").m_text, AppDefine.AGE_CERTIFICATION_MONEY_RANGE_00_15);
		textDataList.Add(textData);

		textData = new DialogWindow.TextData();
		textData.ObjName = "AgeTxt19";
		textData.Text = String.Format(textDataManager.GetTextData("c_0415").m_text, AppDefine.AGE_CERTIFICATION_MONEY_RANGE_16_19);
		textDataList.Add(textData);

		textData = new DialogWindow.TextData();
		textData.ObjName = "AgeTxt20";
		textData.Text = String.Format(textDataManager.GetTextData("c_0416").m_text);
		textDataList.Add(textData);

		// The dialog's previous state is cleared before it is opened with the new setup.
		m_dialogWindow.ResetState();
		m_dialogWindow.Open(setupData);
	}

	/// <summary>
	/// 年齢認証ウィンドウの操作ボタンを設定.
	/// </summary>
	public void SetupAgeCertificationButton()
	{
		// The list is disabled first, so list buttons and scrolling do not react while the dialog
		// is on top.
		SetReactionGemListButton(false);
		SetReactionAgeCertificationButton(true);

		// The list is rebuilt in the order ButtonX, Button15, Button19, Button20, so their indices
		// are 0 to 3. This differs from the order used in the dialog setup. For example, a click
		// on Button19 makes GetAgeCertificationClickButtonIndex return 2.
		m_btnObjList.Clear();

		m_btnObjList.Add(m_dialogWindow.GetButtonFromName("ButtonX").gameObject);
		m_btnObjList.Add(m_dialogWindow.GetButtonFromName("Button15").gameObject);
		m_btnObjList.Add(m_dialogWindow.GetButtonFromName("Button19").gameObject);
		m_btnObjList.Add(m_dialogWindow.GetButtonFromName("Button20").gameObject);

		m_dialogWindow.ResetState();
	}
	
	/// <summary>
	/// 年齢認証ウィンドウの操作ボタンの反応可能無効化.
	/// </summary>
	/// <param name="i_bReaction">反応可能フラグ</param>
	private void SetReactionAgeCertificationButton(bool i_bReaction)
	{
		// Returns early if the age window was never opened, so SetupGemListButton can call this
		// before any dialog exists.
		if( m_dialogWindow == null){
			return;
		}

		string[] btnNameArray = { "ButtonX", "Button15", "Button19", "Button20" };

		for( int i = 0; i < btnNameArray.Length; i++){
			GameObject obj = m_dialogWindow.GetButtonFromName(btnNameArray[i]).gameObject;
			// Hidden buttons are skipped and keep their current reaction setting.
			if( ! obj.activeSelf){
				continue;
			}
			obj.GetComponent<CommonButton>().SetValidReaction(i_bReaction);
		}
	}

	/// <summary>
	/// 年齢認証ウィンドウでクリックされたボタンのインデックスを取得.
	/// </summary>
	/// <returns>クリックされたボタンのインデックス</returns>
	public int GetAgeCertificationClickButtonIndex()
	{
		// Returns -1 when no button reports a click. If several report one, the lowest index wins.
		int index = -1;

		for( int i = 0; i < m_btnObjList.Count; i++){
			if( m_btnObjList[i].GetComponent<CommonButton>().IsClick){
				index = i;
				break;
			}
		}

		return index;
	}

	/// <summary>
	/// 年齢認証ウィンドウの非表示.
	/// </summary>
	public void CloseAgeCeritificationWindow()
	{
		m_dialogWindow.Close();
	}

	/// <summary>
	/// IAPリスト機能付画面の表示.
	/// </summary>
	/// <param name="i_vmDataList">アイテムデータの参照</param>
	/// <param name="i_setup">リスト項目をセットアップするデレゲート</param>
	/// <param name="i_update">リスト項目を更新するデレゲート</param>
	public void Open( List<VirtualMoneyShopController.VmData> i_vmDataList, MenuListItem2.OnSetupItem i_setup, MenuListItem2.OnUpdateItem i_update)
	{
		gameObject.SetActive(true);

		// List setup runs once. Later opens only swap the callbacks and rebuild the items.
		if( m_listItem2 == null){
			// リスト関係の初期化.
			m_listItem2 = gameObject.transform.FindChild("PanelUi/WinMiddle/Scroll View/Grid").GetComponent<MenuListItem2>();
			m_listItem2.Initialize();
		}

		// リストのセットアップ設定.
		m_listItem2.OnSetupItemCallback = i_setup;
		// The callbacks are replaced on every Open, so the delegates of the current caller are the
		// ones used for the rebuilt items.
		m_listItem2.OnUpdateItemCallback = i_update;

		// アイテムリストのセットアップ.
		m_listItem2.ResetItemList(i_vmDataList.Count, true);
	}

	/// <summary>
	/// ジェムリストのボタンデータをセットアップ.
	/// </summary>
	public void SetupGemListButton()
	{
		// Mirrors SetupAgeCertificationButton: the list reacts and the dialog buttons do not.
		SetReactionGemListButton(true);
		SetReactionAgeCertificationButton(false);

		m_btnObjList.Clear();

		// The close button is index 0 and the list items follow in ItemList order. List item i
		// therefore maps to button index i + 1.
		m_btnObjList.Add(gameObject.transform.FindChild("PanelUi/WinMiddle/ButtonX").gameObject);

		foreach( MenuListItem2.ItemInfo info in m_listItem2.ItemList){
			m_btnObjList.Add(info.item.gameObject);
		}
	}

	/// <summary>
	/// 項目の反応可能を切り替える.
	/// </summary>
	/// <param name="i_bReaction">反応可能フラグ</param>
	private void SetReactionGemListButton( bool i_bReaction)
	{
		// The close button is always toggled, while list items are toggled only when active.
		// Scrolling follows the same flag.
		gameObject.transform.FindChild("PanelUi/WinMiddle/ButtonX").gameObject.GetComponent<CommonButton>().SetValidReaction(i_bReaction);

		foreach( MenuListItem2.ItemInfo info in m_listItem2.ItemList){
			GameObject obj = info.item.gameObject;
			if( ! obj.activeSelf){
				continue;
			}

			obj.GetComponent<CommonButton>().SetValidReaction(i_bReaction);
		}

		m_listItem2.SetValidScroll(i_bReaction);
	}

	/// <summary>
	/// リスト項目をセットアップ.
	/// </summary>
	/// <param name="i_obj">リスト項目のゲームオブジェクト</param>
	/// <param name="i_data">アイテムのデータ</param>
	/// <param name="i_base">割引時の差分表示用アイテムデータ</param>
	public void SetupItem( GameObject i_obj, VirtualMoneyShopController.VmData i_data, VirtualMoneyShopController.VmData i_base = null)
	{
		// Every named child must exist under the item, because each lookup is dereferenced right
		// away.
		GameObject iconObj	= i_obj.transform.FindChild("Icon").gameObject;
		GameObject iconBase	= i_obj.transform.FindChild("IconBase").gameObject;
		GameObject iconName	= i_obj.transform.FindChild("IconName").gameObject;
		GameObject priceObj	= i_obj.transform.FindChild("TxtGold").gameObject;
		GameObject dealObj	= i_obj.transform.FindChild("TxtDetail").gameObject;
		GameObject tradeObj	= i_obj.transform.FindChild("TxtTrade").gameObject;
		TextDataManager textDataManager = ga.SingletonMono<TextDataManager>.instance;

		// TYPE_BUY shows the icon, name and price labels. TYPE_TRADE and TYPE_SETTLEMENT hide all
		// of these and show only the trade label with fixed text. Any other type leaves the object
		// unchanged.
		if( i_data.Type == VirtualMoneyShopController.VmData.TYPE_BUY){
			iconObj.SetActive(true);
			iconBase.SetActive(true);
			iconName.SetActive(true);
			priceObj.SetActive(true);
			dealObj.SetActive(true);
			priceObj.SetActive(true);
			tradeObj.SetActive(false);

			iconObj.GetComponent<UISprite>().spriteName = "icon_gem";

			// 購入アイテム名.
			iconName.GetComponent<UILabel>().text = string.Format( textDataManager.GetTextData("c_0401").m_text, i_data.Num);
			// 購入アイテム価格名.
			priceObj.GetComponent<UILabel>().text = string.Format( textDataManager.GetTextData("c_0402").m_text, i_data.PaymentAmount);

			// 増加名.
			if( i_data.Deal > 0){
				dealObj.SetActive(true);
				dealObj.GetComponent<UILabel>().text = string.Format( textDataManager.GetTextData("c_0405").m_text, i_data.Deal);
			}else{
				dealObj.SetActive(false);
			}
		}else if( i_data.Type == VirtualMoneyShopController.VmData.TYPE_TRADE){
			iconObj.SetActive(false);
			iconBase.SetActive(false);
			iconName.SetActive(false);
			priceObj.SetActive(false);
			dealObj.SetActive(false);
			priceObj.SetActive(false);
			tradeObj.SetActive(true);

			tradeObj.GetComponent<UILabel>().text = textDataManager.GetTextData("c_0413").m_text;
		}else if( i_data.Type == VirtualMoneyShopController.VmData.TYPE_SETTLEMENT){
			iconObj.SetActive(false);
			iconBase.SetActive(false);
			iconName.SetActive(false);
			priceObj.SetActive(false);
			dealObj.SetActive(false);
			priceObj.SetActive(false);
			tradeObj.SetActive(true);

			tradeObj.GetComponent<UILabel>().text = textDataManager.GetTextData("c_0414").m_text;
		}
	}

	/// <summary>
	/// 終了.
	/// </summary>
	public void Close()
	{
		// Resets the list to zero items before hiding, so the next Open rebuilds it from scratch.
		m_listItem2.ResetItemList(0, true);

		gameObject.SetActive(false);
	}

	/// <summary>
	/// 指定したインデックスのポジションインデックスを取得.
	/// </summary>
	/// <returns>ポジションインデックス</returns>
	/// <param name="i_index">リストのインデックス</param>
	public int GetPositionIndex( int i_index)
	{
		// Maps a list index to the item's position index. i_index must be within ItemList.
		return m_listItem2.ItemList[i_index].position_index;
	}

	/// <summary>
	/// 取扱上限バーチャルマネーのお知らせウィンドウを表示.
	/// </summary>
	public void OpenNoticeOverUsableRealMoneyWindow()
	{
		TextDataManager textDataManager = ga.SingletonMono<TextDataManager>.instance;
		// The notice dialogs go through the shared DialogWindowManager rather than m_dialogWindow.
		// The matching Close method closes that manager's window.
		DialogWindowManager dialogWindowManager = ga.SingletonMono<DialogWindowManager>.instance;

		List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();
		
		DialogWindow.TextData textData = null;

		textData = new DialogWindow.TextData();

		textData = new DialogWindow.TextData();
		textData.ObjName = "Txt";
		textData.Text = textDataManager.GetTextData("c_0411").m_text;
		textDataList.Add(textData);

		// Opens a single-OK dialog with the given sound names and no callback.
		dialogWindowManager.Open( DialogWindowManager.eType.S_OK, textDataList, "se_002B", "se_003", null);
	}

	/// <summary>
	/// 取扱上限バーチャルマネーのお知らせウィンドウを閉じる.
	/// </summary>
	public void CloseNoticeOverUsableRealMoneyWindow()
	{
		DialogWindowManager dialogWindowManager = ga.SingletonMono<DialogWindowManager>.instance;

		dialogWindowManager.Close();
	}

	/// <summary>
	/// 所持上限バーチャルマネーのお知らせウィンドウを表示.
	/// </summary>
	public void OpenNoticeOverVirtualMoneyWindow()
	{
		TextDataManager textDataManager = ga.SingletonMono<TextDataManager>.instance;
		DialogWindowManager dialogWindowManager = ga.SingletonMono<DialogWindowManager>.instance;

		List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();
		
		DialogWindow.TextData textData = null;

		textData = new DialogWindow.TextData();

		textData = new DialogWindow.TextData();
		textData.ObjName = "Txt";
		textData.Text = textDataManager.GetTextData("c_0412").m_text;
		textDataList.Add(textData);

		dialogWindowManager.Open( DialogWindowManager.eType.S_OK, textDataList, "se_002B", "se_003", null);
	}

	/// <summary>
	/// 所持上限バーチャルマネーのお知らせウィンドウを閉じる.
	/// </summary>
	public void CloseNoticeOverVirtualMoneyWindow()
	{
		DialogWindowManager dialogWindowManager = ga.SingletonMono<DialogWindowManager>.instance;

		dialogWindowManager.Close();
	}

	/// <summary>
	/// 操作ボタンのデータ.
	/// </summary>
	public List<GameObject> BtnObjList
	{
		// Returns the live list, so a caller sees it change when the button set is switched.
		get { return m_btnObjList;	}
	}

	/// <summary>
	/// ボタンの選択状態を初期化.
	/// </summary>
	public void ResetBtn()
	{
		// Clears the state of every button in the current set.
		foreach( GameObject obj in m_btnObjList){
			obj.GetComponent<CommonButton>().ResetState();
		}
	}

	/// <summary>
	/// ボタンを操作可能無効化.
	/// </summary>
	/// <param name="i_bReaction">操作可能フラグ</param>
	public void SetReactionBtn( bool i_bReaction, bool i_useList = true)
	{
		// Toggles every button in the current set. When i_useList is true and the list exists, it
		// also toggles the BoxCollider two levels above the grid and list scrolling.
		foreach( GameObject obj in m_btnObjList){
			obj.GetComponent<CommonButton>().SetValidReaction(i_bReaction);
		}

		if( i_useList && m_listItem2 != null){
			m_listItem2.transform.parent.parent.GetComponent<BoxCollider>().enabled = i_bReaction;
			m_listItem2.SetValidScroll(i_bReaction);
		}
	}
}
