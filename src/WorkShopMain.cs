using UnityEngine;
using ga;

/// <summary>
/// Workshop screen: items are made in timed slots. Each step is a Setup/Update pair switched via
/// ChangeWaitButton; every dialog path returns to UpdateSelectSlot/SetupSelectSlot.
/// </summary>
public class WorkShopMain : HomeMainBase {

	// Purchase cost ids (PurchaseCostDataManager)
	private static readonly string COST_ID_TIME_SKIP = "h_0301";
	private static readonly string COST_ID_COMPOSIT_SLOT = "h_0302";

	private int m_slotIndex;
	private ItemData.Param m_makeItem;
	private int m_makeCondition;
	// Open virtual money purchase: its cost, the setup reopening its dialog, and the step once paid.
	private int m_purchaseCost;
	private UpdateState m_purchaseSetup;
	private UpdateState m_paidUpdate;
	private UpdateState m_paidSetup;

	/// <summary>
	/// What one slot view shows: the slot and the item being made in it (null when none).
	/// </summary>
	public class SlotData {
		private CompositSlotInfo m_slotInfo;
		private ItemData.Param m_makeItem;

		public CompositSlotInfo SlotInfo { get { return m_slotInfo; } set { m_slotInfo = value; } }
		public ItemData.Param MakeItem { get { return m_makeItem; } set { m_makeItem = value; } }
	}

	public void OnSetupMakeItemList(Transform i_Item, int i_ItemIndex)
	{
		UserData userData = SingletonMono<GameManager>.instance.UserData;
		ItemData.Param itemData = SingletonMono<ItemDataManager>.instance.CompoistList[i_ItemIndex];
		((UiWorkShop)m_ui).SetupMakeListItem(i_ItemIndex, itemData, userData.ItemList);
	}

	public void OnUpdateMakeItemList(Transform i_Item, int i_ItemIndex, int i_PositionIndex)
	{
		// Recycled rows: i_ItemIndex is the UI row, i_PositionIndex the index into the data list.
		UserData userData = SingletonMono<GameManager>.instance.UserData;
		ItemData.Param itemData = SingletonMono<ItemDataManager>.instance.CompoistList[i_PositionIndex];
		((UiWorkShop)m_ui).SetupMakeListItem(i_ItemIndex, itemData, userData.ItemList);
	}

	protected override void _Start()
	{
		m_ui = gameObject.GetComponent<UiWorkShop>();
	}

	protected override void _Activate()
	{
		UiWorkShop ui = (UiWorkShop)m_ui;
		// Ad points stay off in the workshop, as HomeController asks on entering it.
		m_homeCtrl.EnableAdGetPoint = false;
		ui.SetActiveBackGroundOnly(true);
		ui.PlayScrollText("h_0300");
		if (HomeUtil.IsEnableTapjoy(m_homeCtrl)) {
			m_homeCtrl.TapjoyController.RequestWorkShopSkipTime(0);
		}
		m_updateState = UpdateWaitFadeIn;
	}

	protected override void _Deactive()
	{
		SingletonMono<VirtualMoneyShopController>.instance.Close();
		((UiWorkShop)m_ui).RemoveCompositTimeSkipButton();
		m_ui.ClearButtonList();
	}

	private void UpdateWaitFadeIn()
	{
		if (!m_ui.IsIn()) {
			ChangeWaitButton(null, UpdateInAnm, SetupInAnm);
		}
	}

	private void SetupInAnm()
	{
		UiWorkShop ui = (UiWorkShop)m_ui;
		ui.SetActiveBackGroundOnly(false);
		// Showing every panel child also shows the list window and the effect; hide them again.
		ui.CloseMakeItemListWindow();
		ui.SetActiveTimeSkipEffect(false);
		ui.SetVisibleDougher(true);
		ui.SetUseCompositTimeSkipButton(true);
		SetupSlotView();
		ui.PlayInAnm();
	}

	private void UpdateInAnm()
	{
		if (!((UiWorkShop)m_ui).IsPlayingInAnm()) {
			ChangeWaitButton(null, UpdateSelectSlot, SetupSelectSlot);
		}
	}

	private void SetupSelectSlot()
	{
		UiWorkShop ui = (UiWorkShop)m_ui;
		m_homeCtrl.EnableAdGetPoint = false;
		m_ui.CloseWindow();
		ui.CloseMakeItemListWindow();
		SetupSlotView();
		// The player is looking at the slots; HomeController lights the mark again after leaving.
		int markIndex = (int)HomeDefine.eState.WORK_SHOP;
		if (m_homeButton.IsVisibleNoticeMark(markIndex)) {
			m_homeButton.SetVisibleNoticeMark(markIndex, false);
		}
		ui.SetupButton((int)UiWorkShop.eButtonSet.SELECT_COMPOSIT_SLOT);
		m_homeButton.SetValidButtonReaction(true);
		m_workTimer = 0.0f;
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	/// <summary>
	/// Button ids: the time skip button first when shown, then one per visible slot in slot order.
	/// </summary>
	private void UpdateSelectSlot()
	{
		UiWorkShop ui = (UiWorkShop)m_ui;
		UserData userData = SingletonMono<GameManager>.instance.UserData;
		CompositSlotInfo[] slots = userData.CompositSlotList;
		long nowTime = m_homeCtrl.PassedTime();
		bool bRedraw = m_workTimer >= 1.0f;
		bool bFinish = false;
		if (bRedraw) {
			m_workTimer = 0.0f;
		}
		for (int i = 0; i < slots.Length; ++i) {
			if (slots[i].SlotState != AppDefine.COMPOSIT_SLOT_STATE_USE) {
				continue;
			}
			// Same rule as HomeController.CheckCompositFinish, which skips this tab.
			if (m_homeCtrl.IsGetTime && HomeUtil.IsCompositFinishFromTime(slots[i], nowTime)) {
				slots[i].SlotState = AppDefine.COMPOSIT_SLOT_STATE_FINISH_NEW;
				bFinish = true;
			} else if (bRedraw) {
				SetSlotView(i);
			}
		}
		if (bFinish) {
			m_ui.SetValidButtonReaction(false, false);
			ChangeWaitButton(null, UpdateSelectSlot, SetupSelectSlot);
			return;
		}

		int id = m_ui.GetClickId();
		if (id <= HomeDefine.INVALID_BUTTON_ID) {
			return;
		}
		m_clickedButton = m_ui.GetButton(id);
		m_ui.SetValidButtonReaction(false, false);
		m_homeButton.SetValidButtonReaction(false);

		int slotStart = ui.m_expressButton.activeSelf ? 1 : 0;
		if (id < slotStart) {
			if (System.Array.Exists(slots, p => p.SlotState == AppDefine.COMPOSIT_SLOT_STATE_USE)) {
				ChangeWaitButton(m_clickedButton, UpdatePurchaseConfirm, SetupConfirmTimeSkip);
			} else {
				ChangeWaitButton(m_clickedButton, UpdateNoticeToSelectSlot, SetupUnableTimeSkip);
			}
			return;
		}

		m_slotIndex = id - slotStart;
		int state = slots[m_slotIndex].SlotState;
		if (state == AppDefine.COMPOSIT_SLOT_STATE_EMPTY) {
			ChangeWaitButton(m_clickedButton, UpdateMakeList, SetupMakeList);
		} else if (state == AppDefine.COMPOSIT_SLOT_STATE_LOCKED) {
			ChangeWaitButton(m_clickedButton, UpdatePurchaseConfirm, SetupConfirmPurchaseSlot);
		} else if (IsFinishState(state)) {
			ItemData.Param item = SingletonMono<ItemDataManager>.instance.GetItemData(slots[m_slotIndex].MakeItemId);
			// A finished accessory needs room under the equipment limit before it can be taken.
			if (AppUtil.IsEquipmentItem(item.m_categoryId) && userData.EquipmentHaveNum >= userData.EquipmentHaveMaxNum) {
				if (userData.EquipmentHaveMaxNum + AppDefine.EQUIPMENT_HAVE_NUM_ADD_NUM <= AppDefine.EQUIPMENT_HAVE_NUM_MAX_NUM) {
					ChangeWaitButton(m_clickedButton, UpdateNotEnoughEquipHaveNum, SetupNotEnoughEquipHaveNum);
				} else {
					ChangeWaitButton(m_clickedButton, UpdateNoticeToSelectSlot, SetupOverEquipHaveNum);
				}
			} else {
				ChangeWaitButton(m_clickedButton, UpdateNoticeToSelectSlot, SetupCompleteMake);
			}
		} else {
			// A slot still making has nothing to choose.
			ChangeWaitButton(m_clickedButton, UpdateSelectSlot, SetupSelectSlot);
		}
	}

	private void SetupMakeList()
	{
		UserData userData = SingletonMono<GameManager>.instance.UserData;
		((UiWorkShop)m_ui).OpenMakeItemListWindow(SingletonMono<ItemDataManager>.instance.CompoistList, userData.ItemList, OnSetupMakeItemList, OnUpdateMakeItemList);
		SetupMakeListKeep();
	}

	private void SetupMakeListKeep()
	{
		m_ui.CloseWindow();
		m_ui.SetupButton((int)UiWorkShop.eButtonSet.SELECT_MAKE_ITEM);
		m_homeButton.SetValidButtonReaction(true);
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	/// <summary>
	/// Id 0 is the close button; list rows start at id 1.
	/// </summary>
	private void UpdateMakeList()
	{
		if (SingletonMono<UiTouchChecker>.instance.IsInValidClick()) {
			m_ui.SetValidButtonReaction(false, true);
			ChangeWaitButton(null, UpdateSelectSlot, SetupSelectSlot);
			return;
		}

		int id = m_ui.GetClickId();
		if (id <= HomeDefine.INVALID_BUTTON_ID) {
			return;
		}
		m_clickedButton = m_ui.GetButton(id);
		m_ui.SetValidButtonReaction(false, true);
		if (id == 0) {
			ChangeWaitButton(m_clickedButton, UpdateSelectSlot, SetupSelectSlot);
		} else {
			int position = ((UiWorkShop)m_ui).GetMakeListPositionIndex(id - 1);
			m_makeItem = SingletonMono<ItemDataManager>.instance.CompoistList[position];
			ChangeWaitButton(m_clickedButton, UpdateConfirmMake, SetupConfirmMake);
		}
	}

	private void SetupConfirmMake()
	{
		UserData userData = SingletonMono<GameManager>.instance.UserData;
		m_makeCondition = HomeUtil.EnableMakeItem(m_makeItem, userData.ItemList);
		((UiWorkShop)m_ui).OpenMakeItemConfirmWindow(m_makeItem, userData.ItemList, m_makeCondition);
		m_homeButton.SetValidButtonReaction(false);
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	/// <summary>
	/// Short of money or materials the dialog has only OK, so every answer returns to the list.
	/// </summary>
	private void UpdateConfirmMake()
	{
		DialogWindowManager.eButton id = GetClickWindow();
		if (id == DialogWindowManager.eButton.YES && m_makeCondition == HomeDefine.MAKE_CONDITION_BIT_OK) {
			ChangeWaitButton(m_clickedButton, UpdateSelectSlot, SetupStartMake);
		} else if (id != DialogWindowManager.eButton.INVALID) {
			ChangeWaitButton(m_clickedButton, UpdateMakeList, SetupMakeListKeep);
		}
	}

	/// <summary>
	/// Spends the price and materials and starts the slot's timer at the current time.
	/// </summary>
	private void SetupStartMake()
	{
		UserData userData = SingletonMono<GameManager>.instance.UserData;
		if (HomeUtil.EnableMakeItem(m_makeItem, userData.ItemList) == HomeDefine.MAKE_CONDITION_BIT_OK) {
			userData.GameMoney -= m_makeItem.m_price;
			foreach (ItemData.Material mat in m_makeItem.m_materialData) {
				if (mat.m_num > 0) {
					userData.SubItem(userData.ItemList, mat.m_id, mat.m_num);
				}
			}
			CompositSlotInfo slot = userData.CompositSlotList[m_slotIndex];
			slot.MakeItemId = m_makeItem.m_id;
			slot.MakeStartTime = m_homeCtrl.PassedTime();
			slot.SlotState = AppDefine.COMPOSIT_SLOT_STATE_USE;
			SingletonMono<UiStatusBar>.instance.SetMoney(userData.GameMoney);
			SaveGame();
		}
		m_makeItem = null;
		SetupSelectSlot();
	}

	/// <summary>
	/// Takes the finished item into the item list and empties the slot.
	/// </summary>
	private void SetupCompleteMake()
	{
		UserData userData = SingletonMono<GameManager>.instance.UserData;
		CompositSlotInfo slot = userData.CompositSlotList[m_slotIndex];
		ItemData.Param item = SingletonMono<ItemDataManager>.instance.GetItemData(slot.MakeItemId);
		userData.AddItem(userData.ItemList, item.m_id);
		slot.MakeItemId = 0;
		slot.MakeStartTime = 0;
		slot.SlotState = AppDefine.COMPOSIT_SLOT_STATE_EMPTY;

		// Quest steps in the same order as the shop after a trade.
		GameManager gm = SingletonMono<GameManager>.instance;
		gm.UpdateQuestProgress();
		gm.UpdateStateClearQuest();
		gm.UpdateNewQuestData();
		m_homeCtrl.SetupQuest();
		SaveGame();

		((UiWorkShop)m_ui).OpenCompleteMakeItemNoticeWindow(item);
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	private void SetupUnableTimeSkip()
	{
		((UiWorkShop)m_ui).OpenNoticeUnableTimeSkipNoCompositWindow();
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	private void SetupOverEquipHaveNum()
	{
		((UiWorkShop)m_ui).OpenNoticeOverEqiupHaveNumWindow();
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	private void UpdateNoticeToSelectSlot()
	{
		if (GetClickWindow() != DialogWindowManager.eButton.INVALID) {
			ChangeWaitButton(m_clickedButton, UpdateSelectSlot, SetupSelectSlot);
		}
	}

	private void SetupNotEnoughEquipHaveNum()
	{
		((UiWorkShop)m_ui).OpenNoticeNotEnaughEqiupHaveNumWindow();
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	private void UpdateNotEnoughEquipHaveNum()
	{
		DialogWindowManager.eButton id = GetClickWindow();
		if (id == DialogWindowManager.eButton.YES) {
			ChangeWaitButton(m_clickedButton, UpdatePurchaseConfirm, SetupConfirmAddEquipHaveNum);
		} else if (id != DialogWindowManager.eButton.INVALID) {
			ChangeWaitButton(m_clickedButton, UpdateSelectSlot, SetupSelectSlot);
		}
	}

	private void SetupConfirmTimeSkip()
	{
		SetupPurchase(GetCost(COST_ID_TIME_SKIP), SetupConfirmTimeSkip, UpdateTimeSkipIn, SetupTimeSkipIn);
		((UiWorkShop)m_ui).OpenSkipTimeConfirmWindow(m_purchaseCost);
	}

	private void SetupConfirmPurchaseSlot()
	{
		SetupPurchase(GetCost(COST_ID_COMPOSIT_SLOT), SetupConfirmPurchaseSlot, UpdateNoticeToSelectSlot, SetupNoticePurchaseSlot);
		((UiWorkShop)m_ui).OpenPurchaseCompositSlotConfirmWindow(m_purchaseCost);
	}

	private void SetupConfirmAddEquipHaveNum()
	{
		UserData userData = SingletonMono<GameManager>.instance.UserData;
		SetupPurchase(HomeUtil.GetAddEqiupHaveNumCost(), SetupConfirmAddEquipHaveNum, UpdateNoticeAddEquipHaveNum, SetupNoticeAddEquipHaveNum);
		((UiWorkShop)m_ui).OpenConfirmAddEqiupHaveNumWindow(userData.EquipmentHaveMaxNum, m_purchaseCost);
	}

	private void SetupPurchase(int i_cost, UpdateState i_setup, UpdateState i_paidUpdate, UpdateState i_paidSetup)
	{
		m_purchaseCost = i_cost;
		m_purchaseSetup = i_setup;
		m_paidUpdate = i_paidUpdate;
		m_paidSetup = i_paidSetup;
		m_homeButton.SetValidButtonReaction(false);
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	/// <summary>
	/// Shared by every virtual money purchase. Money is checked on YES and spent only in the paid
	/// step; a tap outside the dialog asks whether to leave the purchase.
	/// </summary>
	private void UpdatePurchaseConfirm()
	{
		if (SingletonMono<UiTouchChecker>.instance.IsInValidClick()) {
			m_ui.SetReactionButtonWindow(false);
			ChangeWaitButton(null, UpdateExitConfirmInPurchase, SetupExitConfirmInPurchase);
			return;
		}

		DialogWindowManager.eButton id = GetClickWindow();
		if (id == DialogWindowManager.eButton.YES) {
			if (VirtualMoneyUtil.IsEnough(m_purchaseCost)) {
				ChangeWaitButton(m_clickedButton, m_paidUpdate, m_paidSetup);
			} else {
				ChangeWaitButton(m_clickedButton, UpdateNotEnoughVirtualMoney, SetupNotEnoughVirtualMoney);
			}
		} else if (id != DialogWindowManager.eButton.INVALID) {
			ChangeWaitButton(m_clickedButton, UpdateSelectSlot, SetupSelectSlot);
		}
	}

	private void SetupExitConfirmInPurchase()
	{
		((UiWorkShop)m_ui).OpenExitConfirmInPurchaseWindow();
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	private void UpdateExitConfirmInPurchase()
	{
		DialogWindowManager.eButton id = GetClickWindow();
		if (id == DialogWindowManager.eButton.YES) {
			ChangeWaitButton(m_clickedButton, UpdateSelectSlot, SetupSelectSlot);
		} else if (id != DialogWindowManager.eButton.INVALID) {
			ChangeWaitButton(m_clickedButton, UpdatePurchaseConfirm, m_purchaseSetup);
		}
	}

	private void SetupNotEnoughVirtualMoney()
	{
		VirtualMoneyUtil.OpenNotEnoughWindow(true);
		m_ui.SetReactionButtonWindow(true);
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	/// <summary>
	/// YES opens the virtual money shop, which returns to the slots when it closes.
	/// </summary>
	private void UpdateNotEnoughVirtualMoney()
	{
		DialogWindowManager.eButton id = GetClickWindow();
		if (id == DialogWindowManager.eButton.YES) {
			m_ui.CloseWindow();
			ChangeWaitButton(m_clickedButton, UpdateWorkShopVmShop, SetupWorkShopVmShop);
		} else if (id != DialogWindowManager.eButton.INVALID) {
			ChangeWaitButton(m_clickedButton, UpdateSelectSlot, SetupSelectSlot);
		}
	}

	private void SetupWorkShopVmShop()
	{
		SetupVmShop();
	}

	private void UpdateWorkShopVmShop()
	{
		UpdateVmShop(UpdateSelectSlot, SetupSelectSlot);
	}

	/// <summary>
	/// Pays and finishes every slot in use at once (FINISH_VERIFIED needs no time check).
	/// </summary>
	private void SetupTimeSkipIn()
	{
		UiWorkShop ui = (UiWorkShop)m_ui;
		VirtualMoneyUtil.Sub(m_purchaseCost);
		foreach (CompositSlotInfo slot in SingletonMono<GameManager>.instance.UserData.CompositSlotList) {
			if (slot.SlotState == AppDefine.COMPOSIT_SLOT_STATE_USE) {
				slot.SlotState = AppDefine.COMPOSIT_SLOT_STATE_FINISH_VERIFIED;
			}
		}
		SaveGame();
		m_ui.CloseWindow();
		ui.SetVisibleDougher(false);
		ui.PlayTimeSkipEffect(UiWorkShop.eTimeSkipEffect.IN);
	}

	private void UpdateTimeSkipIn()
	{
		if (!((UiWorkShop)m_ui).IsPlayingTimeSkipEffect()) {
			ChangeWaitButton(null, UpdateTimeSkipOut, SetupTimeSkipOut);
		}
	}

	private void SetupTimeSkipOut()
	{
		SetupSlotView();
		((UiWorkShop)m_ui).PlayTimeSkipEffect(UiWorkShop.eTimeSkipEffect.OUT);
	}

	private void UpdateTimeSkipOut()
	{
		UiWorkShop ui = (UiWorkShop)m_ui;
		if (!ui.IsPlayingTimeSkipEffect()) {
			ui.SetActiveTimeSkipEffect(false);
			ui.SetVisibleDougher(true);
			ChangeWaitButton(null, UpdateSelectSlot, SetupSelectSlot);
		}
	}

	private void SetupNoticePurchaseSlot()
	{
		VirtualMoneyUtil.Sub(m_purchaseCost);
		SingletonMono<GameManager>.instance.UserData.CompositSlotList[m_slotIndex].SlotState = AppDefine.COMPOSIT_SLOT_STATE_EMPTY;
		SaveGame();
		((UiWorkShop)m_ui).OpenPurchaseCompositSlotNoticeWindow();
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	private void SetupNoticeAddEquipHaveNum()
	{
		UserData userData = SingletonMono<GameManager>.instance.UserData;
		VirtualMoneyUtil.Sub(m_purchaseCost);
		userData.EquipmentHaveMaxNum += AppDefine.EQUIPMENT_HAVE_NUM_ADD_NUM;
		SaveGame();
		((UiWorkShop)m_ui).OpenNoticeAddEqupmentHaveNumWindow(userData.EquipmentHaveMaxNum);
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	private void UpdateNoticeAddEquipHaveNum()
	{
		// With room made, the finished item is taken next.
		if (GetClickWindow() != DialogWindowManager.eButton.INVALID) {
			ChangeWaitButton(m_clickedButton, UpdateNoticeToSelectSlot, SetupCompleteMake);
		}
	}

	/// <summary>
	/// The dialog button pressed this frame (INVALID if none); a tap outside the dialog counts as
	/// CLOSE with no button to wait for.
	/// </summary>
	private DialogWindowManager.eButton GetClickWindow()
	{
		if (SingletonMono<UiTouchChecker>.instance.IsInValidClick()) {
			m_clickedButton = null;
			m_ui.SetReactionButtonWindow(false);
			return DialogWindowManager.eButton.CLOSE;
		}
		DialogWindowManager.eButton id = m_ui.ClickWindow();
		if (id != DialogWindowManager.eButton.INVALID) {
			m_clickedButton = m_ui.GetButtonWindow(id);
			m_ui.SetReactionButtonWindow(false);
		}
		return id;
	}

	/// <summary>
	/// Draws every slot; a newly finished slot counts as seen (FINISH) once drawn.
	/// </summary>
	private void SetupSlotView()
	{
		CompositSlotInfo[] slots = SingletonMono<GameManager>.instance.UserData.CompositSlotList;
		for (int i = 0; i < slots.Length; ++i) {
			if (slots[i].SlotState == AppDefine.COMPOSIT_SLOT_STATE_FINISH_NEW) {
				slots[i].SlotState = AppDefine.COMPOSIT_SLOT_STATE_FINISH;
			}
			SetSlotView(i);
		}
	}

	/// <summary>
	/// Open slots and the first locked one (for sale) are shown; later locked slots are hidden.
	/// </summary>
	private void SetSlotView(int i_index)
	{
		UserData userData = SingletonMono<GameManager>.instance.UserData;
		SlotData slotData = new SlotData();
		slotData.SlotInfo = userData.CompositSlotList[i_index];
		slotData.MakeItem = SingletonMono<ItemDataManager>.instance.GetItemData(slotData.SlotInfo.MakeItemId);
		((UiWorkShop)m_ui).SetSlotData(i_index, slotData, m_homeCtrl.PassedTime(), i_index <= userData.GetUsableCompositSlotNum());
	}

	private static bool IsFinishState(int i_state)
	{
		return i_state == AppDefine.COMPOSIT_SLOT_STATE_FINISH ||
			i_state == AppDefine.COMPOSIT_SLOT_STATE_FINISH_NEW ||
			i_state == AppDefine.COMPOSIT_SLOT_STATE_FINISH_VERIFIED;
	}

	private static int GetCost(string i_costId)
	{
		return SingletonMono<PurchaseCostDataManager>.instance.GetData(i_costId).m_cost;
	}

	/// <summary>
	/// Saved like the other home screens: app data reflected into the save data, then written.
	/// </summary>
	private void SaveGame()
	{
		SaveDataManager sdm = SingletonMono<SaveDataManager>.instance;
		sdm.GameCommon.ReflectAppToSaveData();
		sdm.GameHome.ReflectAppToSaveData(false);
		sdm.GameCommon.Save(true);
		sdm.GameHome.Save(true);
	}
}
