/*
 * Runs the shop screen as a state machine of paired Setup and Update methods, where each Setup
 * runs once on entry and each Update is polled until it calls ChangeWaitButton with the next pair.
 * _Activate builds the buy and sell lists and starts at the fade-in wait, then the daughter
 * animation, then a two-page menu. The buy path goes list, confirm with a quantity slider, then
 * notice, where money is taken and items are added. The sell path does the same, crediting money
 * and removing items. The second page runs ad and offer-wall requests through
 * HomeCtrl.TapjoyController. The selected entry, trade count and slider maximum live in fields, so
 * each state relies on the one before it having set them.
 */
using System.Collections.Generic;
using UnityEngine;
using ga;

public class ShopMain : HomeMainBase {
    /// <summary>
    /// Shop entry chosen in UpdateSelectBuy; the confirm, notice and AddItem steps that follow all
    /// read it.
    /// </summary>
    private ShopData.Param m_shopData;
    private List<BuyData> m_buyDataList = new List<BuyData>();
    private List<SellData> m_sellDataList = new List<SellData>();
    /// <summary>
    /// Sell entry chosen in UpdateSelectSell. It is cleared when the sell confirm or notice is
    /// left, and both of those Update methods dereference it, so it must be set before they run.
    /// </summary>
    private SellData m_sellData;
    /// <summary>
    /// Index of the chosen entry in m_sellDataList, after the UI maps the slot to a position; used
    /// by RemoveAt after a sale.
    /// </summary>
    private int m_selectedItemIndex;
    /// <summary>
    /// Visible list slot of the chosen entry (button ID minus 1), used by the UI to refresh the
    /// held count shown in that slot.
    /// </summary>
    private int m_listItemIndex;
    /// <summary>
    /// Quantity currently traded. For buying it counts packs of ShopData.m_num; for selling it
    /// counts single items. UpdateSliderBar never lets it fall below 1.
    /// </summary>
    private int m_tradeNum;
    private int m_maxTradeNum;
    /// <summary>
    /// Where the not-enough-money notice returns to. The caller sets this field and
    /// m_shopNextUpdater just before entering that notice: either the buy list or the buy confirm.
    /// </summary>
    private UpdateState m_shopNextSetup;
    private UpdateState m_shopNextUpdater;
    private static readonly int PAGE_STATE_FIRST = 0;
    private static readonly int PAGE_STATE_SECOND = 1;
    /// <summary>
    /// Menu page shown. UpdateSelectMenu gives the same button IDs different meanings on each page.
    /// </summary>
    private int m_pageState;
    /// <summary>
    /// List callback passed to OpenShopWindowBuy. It indexes m_buyDataList with the slot index
    /// directly and redraws the slot against the player's current money and items.
    /// </summary>
    public void OnSetupItemBuyList(Transform i_Item, int i_ItemIndex) {
        var buyData = m_buyDataList[i_ItemIndex];
        var ui = (UiShop)m_ui;
        var userData = SingletonMono<GameManager>.instance.UserData;
        var money = userData.GameMoney;
        var itemList = userData.ItemList;
        ui.SetupShopListItemBuy(i_ItemIndex, buyData, money, itemList, m_workTimer);
    }

    /// <summary>
    /// Reads the entry at i_PositionIndex but passes i_ItemIndex to the UI, so a slot can show
    /// whichever list entry the UI has scrolled to it.
    /// </summary>
    public void OnUpdateItemBuyList(Transform i_Item, int i_ItemIndex, int i_PositionIndex) {
        var buyData = m_buyDataList[i_PositionIndex];
        var ui = (UiShop)m_ui;
        var userData = SingletonMono<GameManager>.instance.UserData;
        var money = userData.GameMoney;
        var itemList = userData.ItemList;
        ui.SetupShopListItemBuy(i_ItemIndex, buyData, money, itemList, m_workTimer);
    }

    public void OnSetupItemSellList(Transform i_Item, int i_ItemIndex) {
        var sellData = m_sellDataList[i_ItemIndex];
        var ui = (UiShop)m_ui;
        ui.SetupShopListItemSell(i_ItemIndex, sellData);
    }

    /// <summary>
    /// Same split as the buy callback: the data is taken at i_PositionIndex and drawn into slot
    /// i_ItemIndex.
    /// </summary>
    public void OnUpdateItemSellList(Transform i_Item, int i_ItemIndex, int i_PositionIndex) {
        var sellData = m_sellDataList[i_PositionIndex];
        var ui = (UiShop)m_ui;
        ui.SetupShopListItemSell(i_ItemIndex, sellData);
    }

    protected override void _Start() {
        // Every other method casts m_ui to UiShop, so the component found here must be a UiShop.
        this.m_ui = gameObject.GetComponent<UiShop>();
    }

    protected override void _OnDestroy() {
    }

    private void SetupWaitFadeIn() {
    }

    /// <summary>
    /// Polled each frame until the UI reports its entry has finished, then starts the daughter
    /// animation state.
    /// </summary>
    private void UpdateWaitFadeIn() {
        var ui = (UiShop)m_ui;
        if (!ui.IsIn()) {
            ChangeWaitButton(null, this.UpdateInDaughter, this.SetupInDaughter);
        }
    }

    private void SetupInDaughter() {
        var ui = (UiShop)m_ui;
        // Turns off the background-only mode that _Activate switched on, before the daughter intro
        // plays.
        ui.SetActiveBackGroundOnly(false);
        ui.PlayInAnmDaughter();
    }

    private void UpdateInDaughter() {
        var ui = (UiShop)m_ui;
        if (!ui.IsPlayingInAnmDaughter()) {
            ChangeWaitButton(null, this.UpdateSelectMenu, this.SetupSelectMenu);
        }
    }

    /// <summary>
    /// Button set 0 is the first menu page. This is also the return target for most flows and for
    /// _Deactive, so it closes any open shop and dialog windows.
    /// </summary>
    private void SetupSelectMenu() {
        HomeCtrl.EnableAdGetPoint = true;
        m_ui.SetupButton(0);
        m_ui.HomeButton.SetValidButtonReaction(true);
        var ui = (UiShop)m_ui;
        ui.CloseShopWindow();
        ui.CloseWindow();
    }

    /// <summary>
    /// Button set 4 is the second menu page. Its callers set m_pageState to PAGE_STATE_SECOND or
    /// already have it, and the two must stay in step.
    /// </summary>
    private void SetupSelectMenu2() {
        HomeCtrl.EnableAdGetPoint = true;
        m_ui.SetupButton(4);
        m_ui.HomeButton.SetValidButtonReaction(true);
        var ui = (UiShop)m_ui;
        ui.CloseShopWindow();
        ui.CloseWindow();
    }

    /// <summary>
    /// First page: 0 goes to buy, 1 to sell, 2 to the virtual money shop, 3 to the second page.
    /// Second page: 0 shows an interstitial, 1 a direct-play ad, 2 the offer wall (or back to the
    /// first page when that button is hidden), 3 back to the first page.
    /// </summary>
    private void UpdateSelectMenu() {
        int ID = m_ui.GetClickId();
        if (ID > HomeDefine.INVALID_BUTTON_ID) {
            m_clickedButton = m_ui.GetButton(ID);
            m_ui.SetValidButtonReaction(false, false);
            if (m_pageState == PAGE_STATE_FIRST) {
                if (ID == 0) {
                    ChangeWaitButton(m_clickedButton, this.UpdateSelectBuy, this.SetupSelectBuyFirst);
                } else if (ID == 1) {
                    ChangeWaitButton(m_clickedButton, this.UpdateSelectSell, this.SetupSelectSellFirst);
                } else if (ID == 2) {
                    ChangeWaitButton(m_clickedButton, this.UpdateShopVmShop, this.SetupShopVmShop);
                } else if (ID == 3) {
                    m_pageState = PAGE_STATE_SECOND;
                    ChangeWaitButton(null, this.UpdateSelectMenu, this.SetupSelectMenu2);
                }
            }
            else if (m_pageState == PAGE_STATE_SECOND) {
                if (ID == 0) {
                    // With no connection, the error state is entered instead of the request.
                    // m_nwUpdateData records the second page as the state to return to on failure.
                    if (!NetworkUtil.isConnected) {
                        m_nwUpdateData.FailedSetup = this.SetupSelectMenu2;
                        m_nwUpdateData.FailedUpdate = this.UpdateSelectMenu;
                        ChangeWaitButton(m_clickedButton, this.UpdateErrorNotConnectDevice, this.SetupErrorNotConnectDevice);
                    }
                    else {
                        // The request goes out before the state change, and UpdateInterStaicial
                        // then waits on the controller's IsUpdatePlacement flag.
                        this.RequestInterStaicial();
                        ChangeWaitButton(m_clickedButton, this.UpdateInterStaicial, this.SetupInterStaicial);
                    }
                }
                if (ID == 1) {
                    if (!NetworkUtil.isConnected) {
                        m_nwUpdateData.FailedSetup = this.SetupSelectMenu2;
                        m_nwUpdateData.FailedUpdate = this.UpdateSelectMenu;
                        ChangeWaitButton(m_clickedButton, this.UpdateErrorNotConnectDevice, this.SetupErrorNotConnectDevice);
                    }
                    else {
                        this.RequestDirectPlay();
                        ChangeWaitButton(m_clickedButton, this.UpdateDirectPlay, this.SetupDirectPlay);
                    }
                } else if (ID == 2) {
                    var ui = (UiShop)m_ui;
                    // When the offer-wall button is not visible, ID 2 acts like the back button.
                    if (ui.IsVisibleOfferWallButton()) {
                        if (!NetworkUtil.isConnected) {
                            m_nwUpdateData.FailedSetup = this.SetupSelectMenu2;
                            m_nwUpdateData.FailedUpdate = this.UpdateSelectMenu;
                            ChangeWaitButton(m_clickedButton, this.UpdateErrorNotConnectDevice, this.SetupErrorNotConnectDevice);
                        }
                        else {
                            this.RequestOfferWall();
                            ChangeWaitButton(m_clickedButton, this.UpdateOfferWall, this.SetupOfferWall);
                        }
                    }
                    else {
                        m_pageState = PAGE_STATE_FIRST;
                        ChangeWaitButton(null, this.UpdateSelectMenu, this.SetupSelectMenu);
                    }
                } else if (ID == 3) {
                    m_pageState = PAGE_STATE_FIRST;
                    ChangeWaitButton(null, this.UpdateSelectMenu, this.SetupSelectMenu);
                }
            }
        }
    }

    /// <summary>
    /// CreateShopDataList reads ShopState before the loop turns ADD_NEW_LINEUP into ADDED_LINEUP.
    /// Because of that order, entries are still marked New during this visit, and the home button's
    /// notice mark 3 and the buy new mark are cleared only afterwards.
    /// </summary>
    private void SetupSelectBuyFirst() {
        m_workTimer = 0.0f;
        var ui = (UiShop)m_ui;
        CreateShopDataList();
        if (SingletonMono<GameManager>.instance.IsShopAddNewLineup()) {
            var shopStates = SingletonMono<GameManager>.instance.ShopState;
            for (int i = 0; i < shopStates.Length; i++) {
                if (shopStates[i] == AppDefine.SHOP_STATE_ADD_NEW_LINEUP) {
                    shopStates[i] = AppDefine.SHOP_STATE_ADDED_LINEUP;
                }
            }
            m_ui.HomeButton.SetVisibleNoticeMark(3, false);
            ui.SetVisibleNewMarkBuy(false, 0.0f);
        }
        m_ui.SetVisibleButton(false);
        SetupSelectBuy();
    }

    /// <summary>
    /// First opening of the buy list, with button set 1. The touch checker is reset so a click left
    /// over from the menu does not count as an invalid click in UpdateSelectBuy.
    /// </summary>
    private void SetupSelectBuy() {
        m_tradeNum = 1;
        var userData = SingletonMono<GameManager>.instance.UserData;
        var ui = (UiShop)m_ui;
        ui.OpenShopWindowBuy(m_buyDataList, userData.GameMoney, userData.ItemList, this.OnSetupItemBuyList, this.OnUpdateItemBuyList);
        m_ui.SetupButton(1);
        m_homeButton.SetValidButtonReaction(true);
        ui.CloseWindow();
        SingletonMono<UiTouchChecker>.instance.ResetState();
    }

    /// <summary>
    /// Return path from buy dialogs. It closes the confirm window and refreshes the existing list
    /// with the current money and items. It does not rebuild m_buyDataList.
    /// </summary>
    private void SetupSelectBuyKeep() {
        m_tradeNum = 1;
        var ui = (UiShop)m_ui;
        var userData = SingletonMono<GameManager>.instance.UserData;
        ui.CloseWindow();
        ui.CloseShopWindowBuy();
        ui.RestoreShopListBuy(m_buyDataList, userData.GameMoney, userData.ItemList);
        ui.SetupButton(1);
        m_homeButton.SetValidButtonReaction(true);
        SingletonMono<UiTouchChecker>.instance.ResetState();
    }
    
    /// <summary>
    /// An invalid click or button 0 goes back to the menu. Any other ID is a slot number plus 1,
    /// which GetBuyListPositionIndex maps to an index in m_buyDataList.
    /// </summary>
    private void UpdateSelectBuy() {
        var ui = (UiShop)m_ui;
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick()) {
            ui.SetValidButtonReaction(false, true);
            ChangeWaitButton(null, this.UpdateSelectMenu, this.SetupSelectMenu);
        }
        else {
            int ID = ui.GetClickId();
            if (ID > HomeDefine.INVALID_BUTTON_ID) {
                m_clickedButton = ui.GetButton(ID);
                ui.SetValidButtonReaction(false, true);
                if (ID == 0) {
                    ChangeWaitButton(m_clickedButton, this.UpdateSelectMenu, this.SetupSelectMenu);
                }
                else {
                    var userData = SingletonMono<GameManager>.instance.UserData;
                    m_listItemIndex = ID - 1;
                    var position = ui.GetBuyListPositionIndex(ID - 1);
                    m_shopData = m_buyDataList[position].ShopData;

                    int itemID = m_shopData.m_itemId;
                    int orgPrice = m_shopData.m_price;
                    var myuser = SingletonMono<GameManager>.instance.UserData;
                    var itemInfo = myuser.GetItemInfo(myuser.ItemList, m_shopData.m_itemId);
                    // Only items already held can overflow here. For example, with a limit of 99,
                    // holding 95 and buying packs of 10 gives 105, so the over-limit notice is
                    // shown instead.
                    if (itemInfo != null && itemInfo.HaveNum + m_shopData.m_num > AppDefine.LIMIT_STOCK_ITEM_NUM) {
                        ChangeWaitButton(m_clickedButton, this.UpdateOverItemNumBuy, this.SetupOverItemNumBuy);
                    }
                    else if (AppUtil.CalcItemBuyPrice(itemID, orgPrice) > userData.GameMoney) {
                        m_shopNextUpdater = this.UpdateSelectBuy;
                        m_shopNextSetup = this.SetupSelectBuyKeep;
                        ChangeWaitButton(m_clickedButton, this.UpdateNotEnoughGameMoneyNoticeBuy, this.SetupNotEnoughGameMoneyNoticeBuy);
                    }
                    else {
                        ChangeWaitButton(m_clickedButton, this.UpdateConfirmBuy, this.SetupConfirmBuy);
                    }
                }
            }
        }
    }

    private void SetupConfirmBuy() {
        var userData = SingletonMono<GameManager>.instance.UserData;
        var itemInfo = userData.GetItemInfo(userData.ItemList, m_shopData.m_itemId);
        m_tradeNum = 1;
        if (itemInfo != null) {
            // Rounds down: with a limit of 99, 90 held and packs of 4, (99-90)/4 = 2.25 gives 2
            // packs, so the packs always fit in the remaining stock room, e.g. 9/2 = 4.5 gives 4
            // packs of 2 = 8.
            m_maxTradeNum = (int)(((float)AppDefine.LIMIT_STOCK_ITEM_NUM - (float)itemInfo.HaveNum) / (float)m_shopData.m_num);
            // Keeps at least one pack selectable even when the remaining room is smaller than one
            // pack.
            if (m_maxTradeNum <= 0) {
                m_maxTradeNum = 1;
            }
        }
        else {
            // Nothing held yet, so the whole stock limit is available, split into packs of m_num
            // and rounded down.
            m_maxTradeNum = (int)((float)AppDefine.LIMIT_STOCK_ITEM_NUM / (float)m_shopData.m_num);
        }
        // Caps the slider at 10 packs, whatever the stock room allows.
        int MaxBuy = 10;
        if (m_maxTradeNum > MaxBuy) {
            m_maxTradeNum = MaxBuy;
        }
        // Lowers the maximum until that many packs are affordable, stopping at 1. For example,
        // with a pack price of 300 and 1000 money, 10 drops to 3, since 3 × 300 = 900.
        while (m_maxTradeNum > 1) {
            int calcPrice = AppUtil.CalcItemBuyPrice(m_shopData.m_itemId, m_shopData.m_price) * m_maxTradeNum;
            if (userData.GameMoney < calcPrice) {
                m_maxTradeNum--;
            }
            else {
                break;
            }
        }
        var ui = (UiShop)m_ui;
        ui.OpenConfirmShopWindowBuy(m_shopData, m_tradeNum, m_maxTradeNum);
        m_homeButton.SetValidButtonReaction(false);
    }

    /// <summary>
    /// Each frame, the slider value is read into m_tradeNum and money is checked. On YES without
    /// enough money, the notice returns to SetupConfirmBuy, which recomputes the maximum.
    /// </summary>
    private void UpdateConfirmBuy() {
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick()) {
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(null, this.UpdateSelectBuy, this.SetupSelectBuyKeep);
        }
        else {
            int calcPrice = AppUtil.CalcItemBuyPrice(m_shopData.m_itemId, m_shopData.m_price);
            bool bEnough = UpdateSliderBar(calcPrice, true, true);
            DialogWindowManager.eButton ID = m_ui.ClickWindow();
            if (ID != DialogWindowManager.eButton.INVALID) {
                m_clickedButton = m_ui.GetButtonWindow(ID);
                m_ui.SetReactionButtonWindow(false);
                if (ID == DialogWindowManager.eButton.YES) {
                    if (!bEnough) {
                        m_shopNextUpdater = this.UpdateConfirmBuy;
                        m_shopNextSetup = this.SetupConfirmBuy;
                        ChangeWaitButton(m_clickedButton, this.UpdateNotEnoughGameMoneyNoticeBuy, this.SetupNotEnoughGameMoneyNoticeBuy);
                    }
                    else {
                        ChangeWaitButton(m_clickedButton, this.UpdateNoticeBuy, this.SetupNoticeBuy);
                    }
                }
                else {
                    ChangeWaitButton(m_clickedButton, this.UpdateSelectBuy, this.SetupSelectBuyKeep);
                }
            }
        }
    }

    /// <summary>
    /// The purchase is applied here, on entering the notice state, so it happens once per confirmed
    /// buy. UpdateNoticeBuy only waits for dismissal.
    /// </summary>
    private void SetupNoticeBuy() {
        var ui = (UiShop)m_ui;
        ui.CloseShopWindowBuy();
        ui.OpenNoticeWindowBuy(m_shopData, m_tradeNum);
        m_homeButton.SetValidButtonReaction(false);
        // Must run after m_tradeNum is final and before the notice is dismissed, because AddItem
        // reads both m_tradeNum and m_shopData.
        this.AddItem();
        SoundUtil.RequestSe("se_031", false);
    }

    private void UpdateNoticeBuy() {
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick()) {
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(null, this.UpdateSelectBuy, this.SetupSelectBuyKeep);
        }
        else {
            var ID = m_ui.ClickWindow();
            if (ID != DialogWindowManager.eButton.INVALID) {
                m_clickedButton = m_ui.GetButtonWindow(ID);
                m_ui.SetReactionButtonWindow(false);
                ChangeWaitButton(m_clickedButton, this.UpdateSelectBuy, this.SetupSelectBuyKeep);
            }
        }
    }

    /// <summary>
    /// Takes price × m_tradeNum from money and adds m_num × m_tradeNum items. For example, 3 packs
    /// of 5 at a price of 200 costs 600 and adds 15 items.
    /// </summary>
    private void AddItem() {
        var userData = SingletonMono<GameManager>.instance.UserData;
        int calcPrice = AppUtil.CalcItemBuyPrice(m_shopData.m_itemId, m_shopData.m_price);
        userData.GameMoney -= calcPrice * m_tradeNum;
        userData.AddItem(userData.ItemList, m_shopData.m_itemId, m_shopData.m_num * m_tradeNum, true);
        SingletonMono<UiStatusBar>.instance.SetMoney(userData.GameMoney);

        // Rebuilt so a newly bought item appears in the sell list.
        this.CreateSellItemDataList();

        userData.ResetStatus();

        // Array position is the rune color index passed to SetRuneHaveNum. RUNE_COLOR_NUM bounds
        // the loop, so it must not exceed these five entries.
        int[] runeItemId = {
            AppDefine.ITEM_ID_RUNE_COLOR_RED,
            AppDefine.ITEM_ID_RUNE_COLOR_BLUE,
            AppDefine.ITEM_ID_RUNE_COLOR_GREEN,
            AppDefine.ITEM_ID_RUNE_COLOR_YELLOW,
            AppDefine.ITEM_ID_RUNE_COLOR_PERPLE
        };
        // Only a rune purchase refreshes the status bar's rune count. The count is read from the
        // item list after the add.
        for (int i=0; i<AppDefine.RUNE_COLOR_NUM; i++) {
            if (m_shopData.m_itemId == runeItemId[i]) {
                SingletonMono<UiStatusBar>.instance.SetRuneHaveNum(i, userData.ItemList.Find(c => c.Id == runeItemId[i]).HaveNum);
                break;
            }
        }
        // Quest progress is recomputed after every purchase, and the home screen quest display is
        // then rebuilt.
        SingletonMono<GameManager>.instance.UpdateQuestProgress();
        SingletonMono<GameManager>.instance.UpdateStateClearQuest();
        SingletonMono<GameManager>.instance.UpdateNewQuestData();
        HomeCtrl.SetupQuest();
    }

    private void SetupNotEnoughGameMoneyNoticeBuy() {
        var ui = (UiShop)m_ui;
        ui.OpenNotEnoughGameMoneyNoticeBuy(m_shopData, m_tradeNum);
        m_homeButton.SetValidButtonReaction(false);
    }

    /// <summary>
    /// Both an invalid click and any dialog button go to the state stored in m_shopNextUpdater and
    /// m_shopNextSetup. Entering without setting them would leave stale targets.
    /// </summary>
    private void UpdateNotEnoughGameMoneyNoticeBuy() {
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick()) {
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(null, m_shopNextUpdater, m_shopNextSetup);
        }
        else {
            var ID = m_ui.ClickWindow();
            if (ID != DialogWindowManager.eButton.INVALID) {
                m_clickedButton = m_ui.GetButtonWindow(ID);
                m_ui.SetReactionButtonWindow(false);
                ChangeWaitButton(m_clickedButton, m_shopNextUpdater, m_shopNextSetup);
            }
        }
    }

    private void SetupOverItemNumBuy() {
        var ui = (UiShop)m_ui;
        ui.OpenOverItemNumNoticeBuy(m_shopData);
        m_homeButton.SetValidButtonReaction(false);
    }

    /// <summary>
    /// Any dismissal returns to the buy list through the keep path, leaving the list's contents as
    /// they were.
    /// </summary>
    private void UpdateOverItemNumBuy() {
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick()) {
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(null, this.UpdateSelectBuy, this.SetupSelectBuyKeep);
        }
        else {
            var ID = m_ui.ClickWindow();
            if (ID != DialogWindowManager.eButton.INVALID) {
                m_clickedButton = m_ui.GetButtonWindow(ID);
                m_ui.SetReactionButtonWindow(false);
                ChangeWaitButton(m_clickedButton, this.UpdateSelectBuy, this.SetupSelectBuyKeep);
            }
        }
    }

    private void SetupSelectSellFirst() {
        m_ui.SetVisibleButton(false);
        SetupSelectSell();
    }

    /// <summary>
    /// The sell list shown is m_sellDataList as last built by _Activate or AddItem and trimmed by
    /// SetupNoticeSell. Entering sell does not rebuild it.
    /// </summary>
    private void SetupSelectSell() {
        var ui = (UiShop)m_ui;
        ui.OpenShopWindowSell(m_sellDataList, this.OnSetupItemSellList, this.OnUpdateItemSellList);
        m_ui.SetupButton(2);
        m_homeButton.SetValidButtonReaction(true);
        m_ui.CloseWindow();
        SingletonMono<UiTouchChecker>.instance.ResetState();
    }

    /// <summary>
    /// Return path from sell dialogs. The UI list was already trimmed by UpdateNoticeSell, so only
    /// windows and buttons are reset here.
    /// </summary>
    private void SetupSelectSellKeep() {
        var ui = (UiShop)m_ui;
        m_ui.SetupButton(2);
        m_homeButton.SetValidButtonReaction(true);
        ui.CloseShopWindowSell();
        m_ui.CloseWindow();
        SingletonMono<UiTouchChecker>.instance.ResetState();
    }

    /// <summary>
    /// Button 0 goes back to the menu. Any other ID is a slot number plus 1. The mapped position is
    /// kept for removal, and the slot index is kept for refreshing the count.
    /// </summary>
    private void UpdateSelectSell() {
        var ui = (UiShop)m_ui;
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick()) {
            ui.SetValidButtonReaction(false, true);
            ChangeWaitButton(null, this.UpdateSelectMenu, this.SetupSelectMenu);
        }
        else {
            int ID = m_ui.GetClickId();
            if (ID != HomeDefine.INVALID_BUTTON_ID) {
                ui.SetValidButtonReaction(false, true);
                m_clickedButton = m_ui.GetButton(ID);
                if (ID == 0) {
                    ChangeWaitButton(m_clickedButton, this.UpdateSelectMenu, this.SetupSelectMenu);
                }
                else {
                    m_listItemIndex = ID - 1;
                    var position = ui.GetSellListPositionIndex(ID - 1);
                    m_sellData = m_sellDataList[position];
                    m_selectedItemIndex = position;
                    ChangeWaitButton(m_clickedButton, this.UpdateConfirmSell, this.SetupConfirmSell);
                }
            }
        }
    }

    /// <summary>
    /// Defaults to selling everything held. For example, with 7 held the slider maximum and the
    /// starting quantity are both 7.
    /// </summary>
    private void SetupConfirmSell() {
        m_maxTradeNum = m_sellData.ItemInfo.HaveNum;
        m_tradeNum = m_maxTradeNum;
        var ui = (UiShop)m_ui;
        ui.OpenConfirmShopWindowSell(m_sellData, m_tradeNum, m_maxTradeNum);
        m_homeButton.SetValidButtonReaction(false);
    }

    private void UpdateConfirmSell() {
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick()) {
            m_sellData = null;
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(null, this.UpdateSelectSell, this.SetupSelectSellKeep);
        }
        else {
            // Passes the unit price without a money check, so the dialog always shows the sale as
            // possible.
            UpdateSliderBar(m_sellData.ItemData.m_price, false, false);
            DialogWindowManager.eButton ID = m_ui.ClickWindow();
            if (ID != DialogWindowManager.eButton.INVALID) {
                m_clickedButton = m_ui.GetButtonWindow(ID);
                m_ui.SetReactionButtonWindow(false);
                if (ID == DialogWindowManager.eButton.YES) {
                    ChangeWaitButton(m_clickedButton, this.UpdateNoticeSell, this.SetupNoticeSell);
                }
                else {
                    m_sellData = null;
                    ChangeWaitButton(m_clickedButton, this.UpdateSelectSell, this.SetupSelectSellKeep);
                }
            }
        }
    }

    /// <summary>
    /// The sale is applied on entry: money is credited through GetSellPrice and the items are
    /// removed from the user's list. Equipment entries, and stackable entries whose count reaches
    /// zero, are removed from m_sellDataList. Otherwise the slot's shown count is updated.
    /// </summary>
    private void SetupNoticeSell() {
        var ui = (UiShop)m_ui;
        ui.CloseShopWindowSell();
        ui.OpenNoticeWindowSell(m_sellData, m_tradeNum);
        m_homeButton.SetValidButtonReaction(false);

        var userData = SingletonMono<GameManager>.instance.UserData;
        userData.GameMoney += AppUtil.GetSellPrice(m_sellData.ItemData.m_price, m_tradeNum);
        userData.SubItem(userData.ItemList, m_sellData.ItemInfo, m_tradeNum);
        if (!AppUtil.IsEquipmentItem(m_sellData.ItemInfo.Category)) {
            // HaveNum is read after SubItem, so it reflects the count left after this sale.
            if (m_sellData.ItemInfo.HaveNum > 0) {
                ui.SetHaveNum(m_listItemIndex, m_sellData.ItemInfo.HaveNum);
            }
            else {
                m_sellDataList.RemoveAt(m_selectedItemIndex);
            }
        }
        else {
            m_sellDataList.RemoveAt(m_selectedItemIndex);
        }
        SingletonMono<UiStatusBar>.instance.SetMoney(userData.GameMoney);
        SoundUtil.RequestSe("se_032", false);

        SingletonMono<GameManager>.instance.UpdateQuestProgress();
        SingletonMono<GameManager>.instance.UpdateStateClearQuest();
        SingletonMono<GameManager>.instance.UpdateNewQuestData();
        HomeCtrl.SetupQuest();
    }

    /// <summary>
    /// Removes the matching UI row under the same condition SetupNoticeSell used to remove the data
    /// entry, passing the list's new Count so the UI and data list stay the same length. m_sellData
    /// is cleared only after these checks read it.
    /// </summary>
    private void UpdateNoticeSell() {
        var ui = (UiShop)m_ui;
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick()) {
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(null, this.UpdateSelectSell, this.SetupSelectSellKeep);
            if (!AppUtil.IsEquipmentItem(m_sellData.ItemInfo.Category)) {
                if (m_sellData.ItemInfo.HaveNum <= 0) {
                    ui.RemoveItemFromList(m_sellDataList.Count);
                }
            }
            else {
                ui.RemoveItemFromList(m_sellDataList.Count);
            }
            m_sellData = null;
        }
        else {
            var ID = m_ui.ClickWindow();
            if (ID != DialogWindowManager.eButton.INVALID) {
                m_clickedButton = m_ui.GetButtonWindow(ID);
                ui.SetReactionButtonWindow(false);
                if (!AppUtil.IsEquipmentItem(m_sellData.ItemInfo.Category)) {
                    if (m_sellData.ItemInfo.HaveNum <= 0) {
                        ui.RemoveItemFromList(m_sellDataList.Count);
                    }
                }
                else {
                    ui.RemoveItemFromList(m_sellDataList.Count);
                }
                m_sellData = null;
                ChangeWaitButton(m_clickedButton, this.UpdateSelectSell, this.SetupSelectSellKeep);
            }
        }
    }

    private void SetupInvalidReactionButton() {
        m_homeButton.SetValidButtonReaction(false);
    }

    private void SetupValidReactionButton() {
        m_homeButton.SetValidButtonReaction(true);
    }

    /// <summary>
    /// The ad point flag is turned off while the virtual money shop is open. The first menu page
    /// turns it back on when the shop is left.
    /// </summary>
    private void SetupShopVmShop() {
        HomeCtrl.EnableAdGetPoint = false;
        this.SetupVmShop();
    }

    private void UpdateShopVmShop() {
        // The base class's shop update runs with the first menu page as its exit state.
        this.UpdateVmShop(this.UpdateSelectMenu, this.SetupSelectMenu);
    }

    // オファーウォール
    private void RequestOfferWall() {
        // All button reactions are turned off before the request, so no menu input is taken while
        // the placement loads.
        HomeCtrl.EnableAdGetPoint = false;
        m_ui.SetValidButtonReaction(false, false);
        m_ui.HomeButton.SetValidButtonReaction(false);
        HomeCtrl.TapjoyController.RequestShowOffers(0);
    }

    // オファーウォール
    private void SetupOfferWall() {
    }

    // オファーウォール
    private void UpdateOfferWall() {
        // Waits while the controller reports IsUpdatePlacement, then reconnects and returns to the
        // second page.
        var tj = HomeCtrl.TapjoyController;
        if (!tj.IsUpdatePlacement) {
            HomeCtrl.ConnectTapjoy();
            ChangeWaitButton(null, this.UpdateSelectMenu, this.SetupSelectMenu2);
        }
    }

    // ネイティブ広告
    private void RequestDirectPlay() {
        HomeCtrl.EnableAdGetPoint = false;
        m_ui.SetValidButtonReaction(false, false);
        m_ui.HomeButton.SetValidButtonReaction(false);
        HomeCtrl.TapjoyController.RequestShopPlacementDirectPlay(0);
    }

    // ネイティブ広告
    private void SetupDirectPlay() {
    }

    // ネイティブ広告
    private void UpdateDirectPlay() {
        var tj = HomeCtrl.TapjoyController;
        if (!tj.IsUpdatePlacement) {
            // When no content came back, an error dialog is shown instead of returning directly.
            if (tj.IsExistContents) {
                HomeCtrl.ConnectTapjoy();
                ChangeWaitButton(null, this.UpdateSelectMenu, this.SetupSelectMenu2);
            }
            else {
                ChangeWaitButton(null, this.UpdateErrorAdvertise, this.SetupErrorAdvertise);
            }
        }
    }

    // インターステシャル
    private void RequestInterStaicial() {
        HomeCtrl.EnableAdGetPoint = false;
        m_ui.SetValidButtonReaction(false, false);
        m_ui.HomeButton.SetValidButtonReaction(false);
        HomeCtrl.TapjoyController.RequestShopPlacementInterStaicial(0);
    }

    // インターステシャル
    private void SetupInterStaicial() {
    }

    // インターステシャル
    private void UpdateInterStaicial() {
        var tj = HomeCtrl.TapjoyController;
        if (!tj.IsUpdatePlacement) {
            if (tj.IsExistContents) {
                HomeCtrl.ConnectTapjoy();
                ChangeWaitButton(null, this.UpdateSelectMenu, this.SetupSelectMenu2);
            }
            else {
                ChangeWaitButton(null, this.UpdateErrorAdvertise, this.SetupErrorAdvertise);
            }
        }
    }

    /// <summary>
    /// Both paths reconnect before returning to the second page, just as a successful ad does.
    /// </summary>
    private void UpdateErrorAdvertise() {
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick()) {
            HomeCtrl.ConnectTapjoy();
            ChangeWaitButton(null, this.UpdateSelectMenu, this.SetupSelectMenu2);
        }
        else {
            var ID = m_ui.ClickWindow();
            if (ID != DialogWindowManager.eButton.INVALID) {
                m_clickedButton = m_ui.GetButtonWindow(ID);
                m_ui.SetReactionButtonWindow(false);
                HomeCtrl.ConnectTapjoy();
                ChangeWaitButton(m_clickedButton, this.UpdateSelectMenu, this.SetupSelectMenu2);
            }
        }
    }

    private void SetupErrorAdvertise() {
        var ui = (UiShop)m_ui;
        ui.OpenErrorAdvertise();
        // Reset so a stale touch state does not close the error dialog at once.
        SingletonMono<UiTouchChecker>.instance.ResetState();
    }

    /// <summary>
    /// Open dungeons are recorded as index plus 1. This keeps List.Find's default of 0 meaning "not
    /// found". For example, with dungeons 0 and 2 open the list is {1,3}: an entry unlocked by 3 is
    /// included, while one unlocked by 2, or by 0, is left out.
    /// </summary>
    private void CreateShopDataList() {
        int clearedDungeonCount = SingletonMono<GameManager>.instance.DungeonClearData.Length;
        List<int> openDungeonList = new List<int>();
        for (int i = 0; i < clearedDungeonCount; i++) {
            if (SingletonMono<GameManager>.instance.DungeonClearData[i].State == AppDefine.DUNGEON_STATE_OPEN || SingletonMono<GameManager>.instance.DungeonClearData[i].State == AppDefine.DUNGEON_STATE_OPEN_NEW) {
                openDungeonList.Add(i + 1);
            }
        }
        m_buyDataList.Clear();
        var sm = SingletonMono<ShopDataManager>.instance;
        List<ShopData.Param> shopDataList = sm.GetList();
        // Advances for every shop entry, whether or not it is included, so ShopState is indexed by
        // position in the manager's full list.
        int shopState = 0;
        foreach (var shopData in shopDataList) {
            int idx = openDungeonList.Find((int p) => { return p == shopData.m_unlock; });
            if (idx > 0) {
                BuyData buyData = new BuyData();
                buyData.ShopData = shopData;
                if (SingletonMono<GameManager>.instance.ShopState[shopState] == AppDefine.SHOP_STATE_ADD_NEW_LINEUP) {
                    buyData.New = true;
                }
                else {
                    buyData.New = false;
                }
                m_buyDataList.Add(buyData);
            }
            shopState++;
        }
        // Sorted in ascending m_order, using a subtraction comparator.
        m_buyDataList.Sort((BuyData a, BuyData b) => a.ShopData.m_order - b.ShopData.m_order);
    }

    /// <summary>
    /// Lists every held item with a count above zero, except runes and anything AppUtil reports as
    /// equipped, in the order of the user's item list.
    /// </summary>
    private void CreateSellItemDataList() {
        m_sellDataList.Clear();
        var userData = SingletonMono<GameManager>.instance.UserData;
        var userItemList = userData.ItemList;
        foreach (UserData.ItemInfo item in userItemList) {
            if (item.HaveNum <= 0) {
                continue;
            }
            var itemData = SingletonMono<ItemDataManager>.instance.GetItemData(item.Id);
            if (itemData.m_categoryId == AppDefine.ITEM_CATEGORY_RUNE) {
                continue;
            }
            SellData sellData = new SellData();
            sellData.ItemInfo = item;
            sellData.ItemData = itemData;
            m_sellDataList.Add(sellData);
        }
        m_sellDataList.RemoveAll(sellData => AppUtil.IsEquipped(sellData.ItemInfo));
    }

    /// <summary>
    /// Builds both lists up front: the buy list decides the new mark, whose timing follows the home
    /// button's red mark animation. m_updateState is set directly, so no Setup runs for the fade-in
    /// wait.
    /// </summary>
    protected override void _Activate() {
        var ui = (UiShop)m_ui;

        ui.SetActiveBackGroundOnly(true);

        this.CreateShopDataList();
        if (SingletonMono<GameManager>.instance.IsShopAddNewLineup()) {
            ui.SetVisibleNewMarkBuy(true, m_homeButton.GetRedMarkAnimTime());
        }
        else {
            ui.SetVisibleNewMarkBuy(false, 0);
        }

        this.CreateSellItemDataList();

        ui.PlayScrollText("h_0400");
        ui.SetEnableFreeGemButton(true);
        ui.SetEnableOfferWallButton(HomeUtil.IsEnableTapjoy(m_homeCtrl));

        // Always opens on the first menu page.
        m_pageState = PAGE_STATE_FIRST;
        m_updateState = this.UpdateWaitFadeIn;
    }
    /// <summary>
    /// Clears the sell selection and resets to the first-page menu so the screen reopens cleanly.
    /// It also closes the virtual money shop in case it was left open.
    /// </summary>
    protected override void _Deactive() {
        m_sellData = null;
        SetupSelectMenu();
        m_ui.ClearButtonList();
        SingletonMono<VirtualMoneyShopController>.instance.Close();
        
    }
    /// <summary>
    /// Maps the slider value, scaled by 100000, to the nearest trade count. It returns whether
    /// money covers price × count, or true when no check is asked for, and shows the count and
    /// total in the dialog.
    /// </summary>
    private bool UpdateSliderBar(int i_price, bool i_bBuy, bool i_bCehckEnough) {
        var ui = (UiShop)m_ui;
        int value = (int)(ui.GetSliderValue() * 100000);
        if (value <= 0) {
            m_tradeNum = 1;
        }
        else {
            // Rounds to nearest. For example, with a maximum of 10, a slider at 0.34 gives
            // (340000+50000)/100000 = 3, and a slider at 0.36 gives 4.
            m_tradeNum = (m_maxTradeNum * value + 50000) / 100000;
        }
        // Small slider values can round to 0. For example, with a maximum of 10, a slider at 0.04
        // gives 90000/100000 = 0, which is raised to 1 here.
        if (m_tradeNum <= 0) {
            m_tradeNum = 1;
        }
        bool bEnough = true;
        if (i_bCehckEnough) {
            var userData = SingletonMono<GameManager>.instance.UserData;
            bEnough = userData.GameMoney >= (i_price * m_tradeNum);
        }
        ui.SetConfirmNumAndPrice(m_tradeNum, i_price * m_tradeNum,
            i_bBuy, bEnough);
        return bEnough;
    }

    /// <summary>
    /// One row of the buy list: the shop entry and whether it is marked as new.
    /// </summary>
    public class BuyData {
        private ShopData.Param m_shopData;
        private bool m_bNew;

        public ShopData.Param ShopData
        {
            get { return m_shopData; }
            set { m_shopData = value; }
        }

        public bool New
        {
            get { return m_bNew; }
            set { m_bNew = value; }
        }
    }

    /// <summary>
    /// One row of the sell list: the user's held item record paired with its item data.
    /// SetupNoticeSell reads the held count from this record after selling.
    /// </summary>
    public class SellData {
        private UserData.ItemInfo m_itemInfo;
        private ItemData.Param m_itemData;

        public UserData.ItemInfo ItemInfo
        {
            get { return m_itemInfo; }
            set { m_itemInfo = value; }
        }

        public ItemData.Param ItemData
        {
            get { return m_itemData; }
            set { m_itemData = value; }
        }
    }
}
