/*
 * Runs the shop screen's UI: SetupButton builds the list of selectable buttons for the main menu,
 * a second menu, and the buy and sell lists. The list rows in m_listItem2 are filled through
 * callbacks supplied by the caller, and the confirm and notice dialogs open through the base class
 * OpenWindow and the DialogWindowManager singleton. _Start must run before any other member,
 * because it finds m_shopWindowObj and m_sectionHeadings and hides the window. The two enable
 * flags are shared state, read by SetupButton, SetActiveBackGroundOnly and SetupSelectMenu2Text.
 */
using System.Collections.Generic; //ジェネリック設計の機能。こいつがないといろいろ困るらしい
using UnityEngine;

//UIマネージャ
public class UiShop : UiHomeBase
{
	/// <summary>
	/// SetupButton casts its int index to this enum; SELECT_VM has no case there, so that index
	/// leaves ButtonList cleared and empty.
	/// </summary>
	public enum eButtonSet
	{
		SELECT_MENU = 0,
		SELECT_BUY,
		SELECT_SELL,
		SELECT_VM,
		SELECT_MENU2,
	};
	
	/// <summary>
	/// SetupSelectMenuText indexes elements 0 to 3, so the array needs at least four entries;
	/// element 0 also carries the RedMark child and its animation.
	/// </summary>
	public GameObject[] m_mainButton = null;
	
	/// <summary>
	/// Null until _Start runs; the list rows and the ButtonX close button live under this object.
	/// </summary>
	private GameObject m_shopWindowObj = null;
	private UILabel m_sectionHeadings;
	
	/// <summary>
	/// Controls the element named Button04 in the main menu and in SetActiveBackGroundOnly, while
	/// m_bEnableOfferWallButton controls the same button in the second menu and the labels of
	/// buttons 2 and 3.
	/// </summary>
	private bool m_bEnableFreeGemButton = true;
	private bool m_bEnableOfferWallButton = true;

	protected override void _Start()
	{
		StartBase();
		m_shopWindowObj = m_root.transform.FindChild("Panel/WinMiddle").gameObject;
		m_sectionHeadings = m_shopWindowObj.transform.FindChild("IndexOrnament/TxtIndex").GetComponent<UILabel>();
		
		// The window starts hidden and is shown only by OpenShopWindowBuy or OpenShopWindowSell.
		CloseShopWindow();
	}
	
	protected override void _Update()
	{
	}
	
	public override void SetupButton(int i_index=0)
	{
		// Clearing first keeps buttons from an earlier set out of the cursor order of the new one.
		ButtonList.Clear();
		
		switch((eButtonSet)i_index){
		case eButtonSet.SELECT_MENU:
			SetupSelectMenuText();
			foreach(GameObject _go in m_mainButton){
				// In the main menu Button04 shows its Present child; when the free gem flag is
				// off, the button is deactivated and left out of ButtonList by the continue, so
				// the cursor cannot land on it.
				if(_go.name.Equals("Button04")){
					_go.transform.FindChild("Present").gameObject.SetActive(true);
					if(!m_bEnableFreeGemButton){
						_go.SetActive(m_bEnableFreeGemButton);
						continue;
					}
				}
				ButtonList.Add(_go);
			}
			SetVisibleButton(true);
			SetValidButtonReaction(true, false);
			ResetButton();
			// 新規のラインナップが追加されていたら
			if(ga.SingletonMono<GameManager>.instance.IsShopAddNewLineup()){
				SetVisibleNewMarkBuy(true,HomeButton.GetRedMarkAnimTime());
			}
			else{
				SetVisibleNewMarkBuy(false,0.0f);
			}
			break;
		case eButtonSet.SELECT_BUY:
			// ButtonX is added first, so index 0 is the close button and list row i sits at i + 1;
			// with three rows ButtonList holds four entries.
			ButtonList.Add(m_shopWindowObj.transform.FindChild("ButtonX").gameObject);
			foreach(MenuListItem2.ItemInfo _itemInfo in m_listItem2.ItemList){
				ButtonList.Add(_itemInfo.item.gameObject);
			}
			SetValidButtonReaction(true, true);
			ResetButton();
			break;
		case eButtonSet.SELECT_SELL:
			ButtonList.Add(m_shopWindowObj.transform.FindChild("ButtonX").gameObject);
			foreach(MenuListItem2.ItemInfo _itemInfo in m_listItem2.ItemList){
				ButtonList.Add(_itemInfo.item.gameObject);
			}
			SetValidButtonReaction(true, true);
			ResetButton();
			break;
		case eButtonSet.SELECT_MENU2:
			SetupSelectMenu2Text();
			foreach(GameObject _go in m_mainButton){
				// Unlike the main menu, here Button04 is hidden when the offer wall flag is off,
				// and its Present child is turned off when it stays.
				if(_go.name.Equals("Button04")){
					if(!m_bEnableOfferWallButton){
						_go.SetActive(m_bEnableOfferWallButton);
						continue;
					}
					_go.transform.FindChild("Present").gameObject.SetActive(false);
				}
				ButtonList.Add(_go);
			}
			SetVisibleButton(true);
			SetValidButtonReaction(true, false);
			ResetButton();
			// The new lineup mark is always hidden in this menu, whatever the lineup state.
			SetVisibleNewMarkBuy(false, 0.0f);
			break;
		}
	}
	
	/// <summary>
	/// Hiding only deactivates the RedMark object; showing it sets the animation to loop, plays it
	/// and then jumps it to i_time.
	/// </summary>
	public void SetVisibleNewMarkBuy(bool i_bVisible, float i_time=0.0f)
	{
		GameObject _obj = m_mainButton[0].transform.FindChild("RedMark").gameObject;
		_obj.SetActive(i_bVisible);
		if(i_bVisible){
			AnimationState state = m_mainButton[0].animation["HomeButtonRedMark"];
			state.wrapMode = WrapMode.Loop;
			m_mainButton[0].animation.Play("HomeButtonRedMark");
			m_mainButton[0].animation["HomeButtonRedMark"].time = i_time;
		}
	}
	
	/// <summary>
	/// Sets the heading, stores both callbacks and then resets the list to i_buyDataList.Count
	/// rows, so the callbacks are in place before the rows are rebuilt.
	/// </summary>
	public void OpenShopWindowBuy(List<ShopMain.BuyData> i_buyDataList, int i_haveMoney, List<UserData.ItemInfo> i_itemInfoList, 
								MenuListItem2.OnSetupItem i_setup, MenuListItem2.OnUpdateItem i_update)
	{
		TextDataManager _textManager = ga.SingletonMono<TextDataManager>.instance;
		m_shopWindowObj.SetActive(true);
		m_sectionHeadings.text = _textManager.GetTextData("h_0401").m_text;
		m_listItem2.OnSetupItemCallback = i_setup;
		m_listItem2.OnUpdateItemCallback = i_update;
		m_listItem2.ResetItemList(i_buyDataList.Count, true);
	}
	
	/// <summary>
	/// The owned count comes from matching i_itemInfoList by item id; when the item is not found it
	/// stays 0. i_index is the row in m_listItem2.ItemList.
	/// </summary>
	public void SetupShopListItemBuy(int i_index, ShopMain.BuyData i_buyData,int i_haveMoney, List<UserData.ItemInfo> i_itemInfoList, float i_time)
	{
		int _itemNum = 0;
		UserData.ItemInfo _item = i_itemInfoList.Find((UserData.ItemInfo p) => p.Id == i_buyData.ShopData.m_itemId);
		if(_item != null){
			_itemNum = _item.HaveNum;
		}
		
		GameObject go = m_listItem2.ItemList[i_index].item.gameObject;
		UiItemUtil.SetupShopItemData(go, i_buyData.ShopData, i_haveMoney, _itemNum, i_buyData.New, i_time);
	}
	
	public void RestoreShopListBuy(List<ShopMain.BuyData> i_buyDataList, int i_haveMoney, List<UserData.ItemInfo> i_itemInfoList)
	{
		// Only the count is used here, and the reset passes false instead of the true that
		// OpenShopWindowBuy passes; the callbacks set earlier stay assigned.
		m_listItem2.ResetItemList(i_buyDataList.Count, false);
	}
	
	/// <summary>
	/// Same steps as the buy window, with the sell heading text and i_sellDataList.Count rows.
	/// </summary>
	public void OpenShopWindowSell(List<ShopMain.SellData> i_sellDataList, 
								MenuListItem2.OnSetupItem i_setup, MenuListItem2.OnUpdateItem i_update)
	{
		TextDataManager _textManager = ga.SingletonMono<TextDataManager>.instance;
		m_shopWindowObj.SetActive(true);
		m_sectionHeadings.text = _textManager.GetTextData("h_0402").m_text;
		m_listItem2.OnSetupItemCallback = i_setup;
		m_listItem2.OnUpdateItemCallback = i_update;
		m_listItem2.ResetItemList(i_sellDataList.Count, true);
	}
	
	public void SetupShopListItemSell(int i_index, ShopMain.SellData i_sellData)
	{
		GameObject go = m_listItem2.ItemList[i_index].item.gameObject;
		// The owned count comes straight from the sell entry's ItemInfo, with no lookup.
		UiItemUtil.SetupItemDataSell(go, i_sellData.ItemData, i_sellData.ItemInfo.HaveNum, false);
	}
	
	public void CloseShopWindow()
	{
		m_shopWindowObj.SetActive(false);
	}
	
	/// <summary>
	/// i_itemIndex is a row index into m_listItem2.ItemList, as in the other row methods.
	/// </summary>
	public void SetHaveNum(int i_itemIndex, int i_num)
	{
		GameObject go = m_listItem2.ItemList[i_itemIndex].item.gameObject;
		UiItemUtil.SetHaveNum(go, i_num, true, false);
	}
	
	/// <summary>
	/// The buy and sell versions read the same list in the same way, so for a given index they
	/// return the same position_index.
	/// </summary>
	public int GetBuyListPositionIndex(int i_itemIndex)
	{
		MenuListItem2.ItemInfo _itemInfo = m_listItem2.ItemList[i_itemIndex];
		return _itemInfo.position_index;
	}
	
	public int GetSellListPositionIndex(int i_itemIndex)
	{
		MenuListItem2.ItemInfo _itemInfo = m_listItem2.ItemList[i_itemIndex];
		return _itemInfo.position_index;
	}
	
	/// <summary>
	/// The argument is the new row count, not the index of the row to remove; the list is rebuilt
	/// to that size.
	/// </summary>
	public void RemoveItemFromList(int i_listItemNum)
	{
		m_listItem2.ResetItemList(i_listItemNum, false);
	}
	
	/// <summary>
	/// Opens the quantity dialog with the goods name, the allowed maximum, the current quantity
	/// with its unit price, and the slider at 0.
	/// </summary>
	public void OpenConfirmShopWindowBuy(ShopData.Param i_shopData, int i_tradeNum, int i_tradeMaxNum)
	{
		TextDataManager _textManager = ga.SingletonMono<TextDataManager>.instance;
		
		DialogWindow.TextData _textData;
		List<DialogWindow.TextData> _textDataList = new List<DialogWindow.TextData>();
		_textData = new DialogWindow.TextData();
		_textData.ObjName = "ShopTxt";
		_textData.Text = string.Format(_textManager.GetTextData("h_0403").m_text, i_shopData.m_goodsName);
		_textDataList.Add(_textData);
		
		OpenWindow(DialogWindowManager.eType.M_SHOP, _textDataList, null);
		
		SetConfirmMaxNum(i_tradeMaxNum);
		SetConfirmNumAndPrice(i_tradeNum, i_shopData.m_price, true);
		SetSlider( 0.0f );
		// Turning off the shop window's BoxCollider stops it from taking touches under the dialog
		// until CloseShopWindowBuy turns it back on.
		m_shopWindowObj.GetComponent<BoxCollider>().enabled = false;
	}
	
	public void OpenNoticeWindowBuy(ShopData.Param i_shopData, int i_tradeNum)
	{
		TextDataManager _textManager = ga.SingletonMono<TextDataManager>.instance;
		
		DialogWindow.TextData _textData;
		List<DialogWindow.TextData> _textDataList = new List<DialogWindow.TextData>();
		_textData = new DialogWindow.TextData();
		_textData.ObjName = "Txt";
		_textData.Text = string.Format(_textManager.GetTextData("h_0405").m_text, i_shopData.m_goodsName, i_tradeNum);
		_textDataList.Add(_textData);
		OpenWindow(DialogWindowManager.eType.S_OK, _textDataList, null);
		m_shopWindowObj.GetComponent<BoxCollider>().enabled = false;
	}
	
	public void OpenNotEnoughGameMoneyNoticeBuy(ShopData.Param i_shopData, int i_tradeNum)
	{
		TextDataManager _textManager = ga.SingletonMono<TextDataManager>.instance;
		
		DialogWindow.TextData _textData;
		List<DialogWindow.TextData> _textDataList = new List<DialogWindow.TextData>();
		_textData = new DialogWindow.TextData();
		_textData.ObjName = "Txt";
		// The shown amount is the total cost, unit price times quantity; a price of 150 for 3
		// items shows 450.
		_textData.Text = string.Format(_textManager.GetTextData("h_0406").m_text, i_shopData.m_goodsName, i_shopData.m_price*i_tradeNum);
		_textDataList.Add(_textData);
		OpenWindow(DialogWindowManager.eType.S_OK, _textDataList, null);
		m_shopWindowObj.GetComponent<BoxCollider>().enabled = false;
	}
	
	public void OpenOverItemNumNoticeBuy(ShopData.Param i_shopData)
	{
		TextDataManager _textManager = ga.SingletonMono<TextDataManager>.instance;
		
		DialogWindow.TextData _textData;
		List<DialogWindow.TextData> _textDataList = new List<DialogWindow.TextData>();
		_textData = new DialogWindow.TextData();
		_textData.ObjName = "Txt";
		_textData.Text = string.Format(_textManager.GetTextData("h_0411").m_text, i_shopData.m_goodsName);
		_textDataList.Add(_textData);
		OpenWindow(DialogWindowManager.eType.S_OK, _textDataList, null);
		m_shopWindowObj.GetComponent<BoxCollider>().enabled = false;
	}
	
	/// <summary>
	/// Closes the dialog and gives touch input back to the shop window, undoing what the Open
	/// methods above turned off.
	/// </summary>
	public void CloseShopWindowBuy()
	{
		CloseWindow();
		m_shopWindowObj.GetComponent<BoxCollider>().enabled = true;
	}
	
	public void OpenConfirmShopWindowSell(ShopMain.SellData i_sellData, int i_tradeNum, int i_tradeMaxNum)
	{
		TextDataManager _textManager = ga.SingletonMono<TextDataManager>.instance;
		
		DialogWindow.TextData _textData;
		List<DialogWindow.TextData> _textDataList = new List<DialogWindow.TextData>();
		_textData = new DialogWindow.TextData();
		_textData.ObjName = "ShopTxt";
		_textData.Text = string.Format(_textManager.GetTextData("h_0407").m_text, i_sellData.ItemData.m_name);
		_textDataList.Add(_textData);
		
		OpenWindow(DialogWindowManager.eType.M_SHOP, _textDataList, null);
		SetConfirmMaxNum(i_tradeMaxNum);
		SetConfirmNumAndPrice(i_tradeNum, i_sellData.ItemData.m_price, false);
		// The sell slider starts at 1.0, where the buy slider starts at 0.
		SetSlider( 1.0f );
		m_shopWindowObj.GetComponent<BoxCollider>().enabled = false;
	}
	
	public void OpenNoticeWindowSell(ShopMain.SellData i_sellData, int i_tradeNum)
	{
		TextDataManager _textManager = ga.SingletonMono<TextDataManager>.instance;
		
		DialogWindow.TextData _textData;
		List<DialogWindow.TextData> _textDataList = new List<DialogWindow.TextData>();
		_textData = new DialogWindow.TextData();
		_textData.ObjName = "Txt";
		_textData.Text = string.Format(_textManager.GetTextData("h_0410").m_text, i_sellData.ItemData.m_name, i_tradeNum);
		_textDataList.Add(_textData);
		OpenWindow(DialogWindowManager.eType.S_OK, _textDataList, null);
		m_shopWindowObj.GetComponent<BoxCollider>().enabled = false;
	}
	
	public void CloseShopWindowSell()
	{
		CloseWindow();
		m_shopWindowObj.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Passes the maximum straight to DialogWindowManager.
	/// </summary>
	public void SetConfirmMaxNum(int i_max)
	{
		DialogWindowManager _dialogManager = ga.SingletonMono<DialogWindowManager>.instance;
		_dialogManager.SetShopItemMax(i_max);
	}

	/// <summary>
	/// Buying shows the unit price as given; selling converts it through AppUtil.GetSellPrice with
	/// a count of 1, so the dialog gets the sell price for one item while the quantity is set
	/// separately. i_bEnough is passed through unchanged.
	/// </summary>
	public void SetConfirmNumAndPrice(int i_num, int i_price, bool i_bBuy=true, bool i_bEnough=true)
	{
		DialogWindowManager _dialogManager = ga.SingletonMono<DialogWindowManager>.instance;
		
		_dialogManager.SetShopItemNum(i_num);
		
		int _price = i_price;
		if(!i_bBuy){
			_price = AppUtil.GetSellPrice(i_price, 1);
		}
		
		_dialogManager.SetShopPrice(_price, i_bBuy, i_bEnough);
	}
	
	public float GetSliderValue()
	{
		DialogWindowManager _dialogManager = ga.SingletonMono<DialogWindowManager>.instance;
		return _dialogManager.GetSliderValue();
	}
	
	public void SetSlider(float i_value)
	{
		DialogWindowManager _dialogManager = ga.SingletonMono<DialogWindowManager>.instance;
		_dialogManager.SetSliderValue(i_value);
	}
	
	/// <summary>
	/// With true, every child of Panel is hidden and then only the background, index and buttons 1
	/// to 3 are shown again. With false, every child is shown and the WinMiddle window is hidden.
	/// In both cases Button04 follows the free gem flag.
	/// </summary>
	public void SetActiveBackGroundOnly(bool i_bOnly)
	{
		Transform _trans = m_root.transform.FindChild("Panel");
		if(i_bOnly){
			for(int i=0;i<_trans.childCount;i++){
				_trans.GetChild(i).gameObject.SetActive(false);
			}
			_trans.FindChild("BackGround").gameObject.SetActive(true);
			_trans.FindChild("Index").gameObject.SetActive(true);
			_trans.FindChild("Button01").gameObject.SetActive(true);
			_trans.FindChild("Button02").gameObject.SetActive(true);
			_trans.FindChild("Button03").gameObject.SetActive(true);
			_trans.FindChild("Button04").gameObject.SetActive(m_bEnableFreeGemButton);
		}
		else{
			for(int i=0;i<_trans.childCount;i++){
				_trans.GetChild(i).gameObject.SetActive(true);
			}
			_trans.FindChild("daughter").gameObject.SetActive(true);
			_trans.FindChild("WinMiddle").gameObject.SetActive(false);
			_trans.FindChild("Button04").gameObject.SetActive(m_bEnableFreeGemButton);
		}
	}
	
	/// <summary>
	/// Plays the root animation and the fade-in together; callers can poll IsPlayingInAnmDaughter
	/// to find when the fade ends.
	/// </summary>
	public void PlayInAnmDaughter()
	{
		m_root.animation.Play("DoughterInShop");
		m_root.transform.FindChild("Panel/daughter").GetComponent<FadeAnim>().PlayIn();
	}

	public bool IsPlayingInAnmDaughter()
	{
		return m_root.transform.FindChild("Panel/daughter").GetComponent<FadeAnim>().IsPlaying();
	}
	
	/// <summary>
	/// The free gem flag takes effect at once on Button04, while the offer wall flag below is only
	/// stored and takes effect at the next SetupButton or SetupSelectMenu2Text call.
	/// </summary>
	public void SetEnableFreeGemButton(bool i_bEnable)
	{
		m_bEnableFreeGemButton = i_bEnable;
		Transform _trans = m_root.transform.FindChild("Panel");
		_trans.FindChild("Button04").gameObject.SetActive(m_bEnableFreeGemButton);
	}
	
	public void SetEnableOfferWallButton(bool i_bEnable)
	{
		m_bEnableOfferWallButton = i_bEnable;
	}
	
	/// <summary>
	/// Labels are found by child name on m_mainButton elements 0 to 3, and their text comes from
	/// TextDataManager.
	/// </summary>
	public void SetupSelectMenuText()
	{
		TextDataManager _textManager = ga.SingletonMono<TextDataManager>.instance;
		m_mainButton[0].transform.FindChild("TxtBuy").GetComponent<UILabel>().text = _textManager.GetTextData("h_0413").m_text;
		m_mainButton[1].transform.FindChild("TxtSell").GetComponent<UILabel>().text = _textManager.GetTextData("h_0414").m_text;
		m_mainButton[2].transform.FindChild("TxtGem").GetComponent<UILabel>().text = _textManager.GetTextData("h_0415").m_text;
		m_mainButton[3].transform.FindChild("TxtFreeGem").GetComponent<UILabel>().text = _textManager.GetTextData("h_0416").m_text;
	}
	
	public void SetupSelectMenu2Text()
	{
		TextDataManager _textManager = ga.SingletonMono<TextDataManager>.instance;
		m_mainButton[0].transform.FindChild("TxtBuy").GetComponent<UILabel>().text = _textManager.GetTextData("h_0417").m_text;
		m_mainButton[1].transform.FindChild("TxtSell").GetComponent<UILabel>().text = _textManager.GetTextData("h_0418").m_text;
		// With the offer wall off, the text otherwise shown on button 3 moves to button 2, and the
		// label of button 3 is not rewritten.
		if(m_bEnableOfferWallButton){
			m_mainButton[2].transform.FindChild("TxtGem").GetComponent<UILabel>().text = _textManager.GetTextData("h_0419").m_text;
			m_mainButton[3].transform.FindChild("TxtFreeGem").GetComponent<UILabel>().text = _textManager.GetTextData("h_0420").m_text;
		}else{
			m_mainButton[2].transform.FindChild("TxtGem").GetComponent<UILabel>().text = _textManager.GetTextData("h_0420").m_text;
		}
	}
	
	public bool IsVisibleOfferWallButton()
	{
		return m_bEnableOfferWallButton;
	}
	
	/// <summary>
	/// A single OK dialog with text from the text table; unlike the buy and sell notices, it leaves
	/// the shop window's BoxCollider as it is.
	/// </summary>
	public void OpenErrorAdvertise()
	{
		TextDataManager _textManager = ga.SingletonMono<TextDataManager>.instance;
		
		DialogWindow.TextData _textData;
		List<DialogWindow.TextData> _textDataList = new List<DialogWindow.TextData>();
		_textData = new DialogWindow.TextData();
		_textData.ObjName = "Txt";
		_textData.Text = string.Format(_textManager.GetTextData("h_0421").m_text);
		_textDataList.Add(_textData);
		OpenWindow(DialogWindowManager.eType.S_OK, _textDataList, null);
	}
}
