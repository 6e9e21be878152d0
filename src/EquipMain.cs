/*
 * Runs the accessory equipment screen as a state machine: each ChangeWaitButton call names the
 * next update and setup pair, and _Activate starts it in UpdateHome after building the owned
 * accessory list and the two purchase costs. From the home state the player can open a frame to
 * equip or remove an accessory, buy the next locked frame, or raise the accessory carry limit.
 * Each purchase goes through a confirm window, a funds check and a notice window, and then returns
 * to SetupHome. Changes are written straight into the GameManager's UserData, and the UiEquip
 * component draws the screen and its list rows.
 */
using System.Collections.Generic;
using UnityEngine;
using ga;

public class EquipMain : HomeMainBase
{
    /// <summary>
    /// Frame picked on the home screen, from 0 to LIMIT_FRAME_EQUIP_NUM - 1. UpdateHome sets it,
    /// and SetupEquipment and UpdateEquipment read it.
    /// </summary>
    private int m_equipFrameIndex;
    /// <summary>
    /// True when the opened frame already holds an item. In that case the list gets an extra remove
    /// row at position 0, and every item position is shifted up by one.
    /// </summary>
    private bool m_bEquipped;
    /// <summary>
    /// Cost of buying the next frame, taken from GetEqiupSlotCost and refreshed after each frame
    /// purchase.
    /// </summary>
    private int m_addEqiupSlotCost;
    /// <summary>
    /// Cost of raising the carry limit, fetched once in _Activate.
    /// </summary>
    private int m_addEqiupHaveNumCost;
    /// <summary>
    /// Holds one entry per owned unit of each accessory, so an item with HaveNum 3 appears three
    /// times as the same object. _Activate fills it and _Deactive clears it.
    /// </summary>
    private List<UserData.ItemInfo> m_equipItemList = new List<UserData.ItemInfo>();
    /// <summary>
    /// Copy of m_equipItemList taken when the equip window opens; list positions index into it.
    /// </summary>
    private List<UserData.ItemInfo> m_selectEquipItemList = new List<UserData.ItemInfo>();

    public EquipMain()
    {
    }

    /// <summary>
    /// List callback for the first fill of a row, where the row index equals its position. With a
    /// frame already equipped, row 0 is the remove entry and row n shows item n - 1.
    /// </summary>
    public void OnSetupItemEquipList(Transform i_Item, int i_ItemIndex)
    {
        UiEquip uiScript = (UiEquip)m_ui;
        if (m_bEquipped)
        {
            if (i_ItemIndex == 0)
            {
                uiScript.SetupRemoveEquipListItem(i_ItemIndex);
            }
            else
            {
                UserData.ItemInfo i_itemInfo = m_selectEquipItemList[i_ItemIndex - 1];
                uiScript.SetupEquipListItem(i_ItemIndex, i_itemInfo);
            }
        }
        else
        {
            UserData.ItemInfo i_itemInfo = m_selectEquipItemList[i_ItemIndex];
            uiScript.SetupEquipListItem(i_ItemIndex, i_itemInfo);
        }
    }

    /// <summary>
    /// List callback for a recycled row. i_ItemIndex names the reused row object and
    /// i_PositionIndex the list position it now shows, so data is read by position. For example,
    /// with a frame equipped, position 4 shows m_selectEquipItemList[3].
    /// </summary>
    public void OnUpdateItemEquipList(Transform i_Item, int i_ItemIndex, int i_PositionIndex)
    {
        UiEquip uiScript = (UiEquip)m_ui;
        if (m_bEquipped)
        {
            if (i_PositionIndex == 0)
            {
                // The remove entry is drawn on the reused row, i_ItemIndex, whatever its index.
                uiScript.SetupRemoveEquipListItem(i_ItemIndex);
            }
            else
            {
                UserData.ItemInfo i_itemInfo = m_selectEquipItemList[i_PositionIndex - 1];
                uiScript.SetupEquipListItem(i_ItemIndex, i_itemInfo);
            }
        }
        else
        {
            UserData.ItemInfo i_itemInfo = m_selectEquipItemList[i_PositionIndex];
            uiScript.SetupEquipListItem(i_ItemIndex, i_itemInfo);
        }
    }


    /// <summary>
    /// Snapshot of the player's stats passed to UiEquip.SetStatus: HP, defence, attack per rune
    /// colour and one abnormal-state prevention value per state id.
    /// </summary>
    public class Status
    {
        private int m_hp;
        private int m_def;
        /// <summary>
        /// Fixed at RUNE_COLOR_NUM entries. The getter hands out the array itself, so callers fill
        /// it in place.
        /// </summary>
        private int[] m_atk = new int[AppDefine.RUNE_COLOR_NUM];
        private int[] m_abnormal = new int[AppDefine.ABNORMAL_STATE_ID_NUM];

        public Status()
        {
        }

        public int Hp
        {
            get { return m_hp; }
            set { m_hp = value; }
        }
        public int[] Atk
        {
            get { return m_atk; }
        }
        public int Def
        {
            get { return m_def; }
            set { m_def = value; }
        }
        public int[] Abnormal
        {
            get { return m_abnormal; }
            set { m_abnormal = value; }
        }
    }

    /// <summary>
    /// Every later cast of m_ui to UiEquip depends on this component sitting on the same
    /// GameObject.
    /// </summary>
    protected override void _Start()
    {
        // Make UI.
        m_ui = gameObject.GetComponent<UiEquip>();
    }

    protected override void _OnDestroy()
    {
    }

    /// <summary>
    /// Returns the screen to its home layout: closes both windows, redraws each frame button and
    /// the stat panel, and registers the main and frame buttons.
    /// </summary>
    private void SetupHome()
    {
        m_equipFrameIndex = 0;

        UiEquip uiScript = (UiEquip)m_ui;
        uiScript.CloseWindow();
        uiScript.CloseEquipWindow();

        UserData userData = SingletonMono<GameManager>.instance.UserData;
        bool isLocked = false;
        // Frames below EquipmentSlotNum are open. The first frame at or past it is shown locked as
        // the next purchase, and later frames are hidden. For example, with 2 slots, frames 0 and
        // 1 are open, frame 2 is locked and frames 3 and up are hidden.
        for (int i = 0; i < AppDefine.LIMIT_FRAME_EQUIP_NUM; ++i)
        {
            if (i < userData.EquipmentSlotNum)
            {
                isLocked = false;
            }
            else
            {
                isLocked = true;
            }

            ItemData.Param itemData = SingletonMono<ItemDataManager>.instance.GetItemData(userData.EquipItemIdList[i]);
            uiScript.SetEquipButtonIcon(i, itemData, isLocked, i < userData.EquipmentSlotNum + 1 ? true : false);
        }

        // Called after the icons are set, because SetupButton adds only the frames that
        // SetEquipButtonIcon left enabled.
        uiScript.SetupButton(0);

        // Make status.
        Status status = new Status();
        status.Hp = userData.HpMax;
        status.Def = userData.Defence;
        for (int i = 0; i < AppDefine.RUNE_COLOR_NUM; i++)
        {
            status.Atk[i] = userData.RuneDataArray[i].Attack;
        }
        for (int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; i++)
        {
            status.Abnormal[i] = userData.GetAbnormalPreventParam(i);
        }
        uiScript.SetStatus(status);

        m_homeButton.SetValidButtonReaction(true);
    }

    /// <summary>
    /// Polls for a click on the home layout and chooses the next state. Button reactions are turned
    /// off first so no second click lands during the transition.
    /// </summary>
    private void UpdateHome()
    {
        UiEquip uiScript = (UiEquip)m_ui;
        int id = uiScript.GetClickId();
        if (id > HomeDefine.INVALID_BUTTON_ID)
        {
            uiScript.SetValidButtonReaction(false, false);
            m_clickedButton = uiScript.GetButton(id);

            UserData userData = SingletonMono<GameManager>.instance.UserData;
            // Frame buttons follow the main buttons in the button list, so frame k has click id
            // startIndex + k. This holds because the visible frames are always a leading run.
            int startIndex = uiScript.EquipButtonStartIndex;
            for (int i = 0; i < AppDefine.LIMIT_FRAME_EQUIP_NUM; ++i)
            {
                if (id == i + startIndex)
                {
                    m_equipFrameIndex = i;
                    // An open frame leads to the equip list; the locked frame leads to the
                    // purchase confirm, with the home button disabled.
                    if (m_equipFrameIndex < userData.EquipmentSlotNum)
                    {
                        ChangeWaitButton(m_clickedButton, UpdateEquipment, SetupEquipment);
                    }
                    else
                    {
                        ChangeWaitButton(m_clickedButton, UpdateAddEquipmentSlot, SetupAddEquipmentSlot);
                        m_homeButton.SetValidButtonReaction(false);
                    }
                }
            }

            if (id == 0) // アクセサリー所持数拡張
            {
                // The limit is raised only while the new total stays within
                // EQUIPMENT_HAVE_NUM_MAX_NUM; otherwise a notice is shown and nothing is bought.
                int addHaveNum = userData.EquipmentHaveMaxNum + AppDefine.EQUIPMENT_HAVE_NUM_ADD_NUM;

                if (addHaveNum <= AppDefine.EQUIPMENT_HAVE_NUM_MAX_NUM)
                {
                    ChangeWaitButton(m_clickedButton, UpdateAddEquipmentHaveNum, SetupAddEquipmentHaveNum);
                }
                else
                {
                    ChangeWaitButton(m_clickedButton, UpdateMaxEquipmentHaveNum, SetupMaxEquipmentHaveNum);
                }
                m_homeButton.SetValidButtonReaction(false);
            }
        }
    }

    /// <summary>
    /// Shows the purchase confirm with the current limit and the cost, and resets the touch checker
    /// before the window takes input.
    /// </summary>
    private void SetupAddEquipmentHaveNum()
    {
        UserData userData = SingletonMono<GameManager>.instance.UserData;
        UiEquip uiScript = (UiEquip)m_ui;
        uiScript.OpenConfirmAddEquipmentHaveNumWindow(userData.EquipmentHaveMaxNum, m_addEqiupHaveNumCost);
        SingletonMono<UiTouchChecker>.instance.ResetState();
    }

    /// <summary>
    /// A click outside the window cancels straight back to home, with no button to wait on. NO and
    /// CLOSE also cancel, while YES moves on to the notice only if enough virtual money is held.
    /// </summary>
    private void UpdateAddEquipmentHaveNum()
    {
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick())
        {
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(null, UpdateHome, SetupHome);
            return;
        }

        DialogWindowManager.eButton id = m_ui.ClickWindow();
        if (id == DialogWindowManager.eButton.NO || id == DialogWindowManager.eButton.CLOSE)
        {
            // No
            m_clickedButton = m_ui.GetButtonWindow(id);
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(m_clickedButton, UpdateHome, SetupHome);
        }
        else if (id == DialogWindowManager.eButton.YES)
        {
            // Yes
            m_clickedButton = m_ui.GetButtonWindow(id);
            m_ui.SetReactionButtonWindow(false);
            if (VirtualMoneyUtil.IsEnough(m_addEqiupHaveNumCost))
            {
                // さらに確認
                ChangeWaitButton(m_clickedButton, UpdateNoticeAddEquipmentHaveNum, SetupNoticeAddEquipmentHaveNum);
            }
            else
            {
                // お金が無いのでダメ
                ChangeWaitButton(m_clickedButton, UpdateNotEnoughVirtualMoney, SetupNotEnoughVirtualMoney);
            }
        }
    }

    /// <summary>
    /// The purchase is applied on entering the notice state: the money is subtracted, the limit
    /// rises by EQUIPMENT_HAVE_NUM_ADD_NUM, and the count label is redrawn before the notice opens.
    /// </summary>
    private void SetupNoticeAddEquipmentHaveNum()
    {
        UserData userData = SingletonMono<GameManager>.instance.UserData;
        UiEquip uiScript = (UiEquip)m_ui;

        VirtualMoneyUtil.Sub(m_addEqiupHaveNumCost);
        userData.EquipmentHaveMaxNum += AppDefine.EQUIPMENT_HAVE_NUM_ADD_NUM;
        uiScript.SetEquipmentHaveNum(userData.EquipmentHaveNum, userData.EquipmentHaveMaxNum);
        uiScript.OpenNoticeAddEqupmentHaveNumWindow(userData.EquipmentHaveMaxNum);
        SingletonMono<UiTouchChecker>.instance.ResetState();
    }

    /// <summary>
    /// Only the OK button (C) or CLOSE leaves the notice, and both return to home.
    /// </summary>
    private void UpdateNoticeAddEquipmentHaveNum()
    {
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick())
        {
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(null, UpdateHome, SetupHome);
            return;
        }

        DialogWindowManager.eButton id = m_ui.ClickWindow();
        if (id == DialogWindowManager.eButton.C || id == DialogWindowManager.eButton.CLOSE)
        {
            // OK
            m_clickedButton = m_ui.GetButtonWindow(id);
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(m_clickedButton, UpdateHome, SetupHome);
        }
    }

    /// <summary>
    /// Shown when raising the limit would pass EQUIPMENT_HAVE_NUM_MAX_NUM; nothing is charged.
    /// </summary>
    private void SetupMaxEquipmentHaveNum()
    {
        UiEquip uiScript = (UiEquip)m_ui;
        uiScript.OpenNoticeMaxEqupmentHaveNumWindow();
        SingletonMono<UiTouchChecker>.instance.ResetState();
    }

    private void UpdateMaxEquipmentHaveNum()
    {
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick())
        {
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(null, UpdateHome, SetupHome);
            return;
        }

        DialogWindowManager.eButton id = m_ui.ClickWindow();
        if (id == DialogWindowManager.eButton.C || id == DialogWindowManager.eButton.CLOSE)
        {
            // OK
            m_clickedButton = m_ui.GetButtonWindow(id);
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(m_clickedButton, UpdateHome, SetupHome);
        }
    }

    /// <summary>
    /// Builds the equip list for m_equipFrameIndex. It copies the owned units into
    /// m_selectEquipItemList with matching item data, records whether the frame holds an item, and
    /// opens the window with the two row callbacks above.
    /// </summary>
    private void SetupEquipment()
    {
        UiEquip uiScript = (UiEquip)m_ui;

        List<ItemData.Param> dataList = new List<ItemData.Param>();
        m_selectEquipItemList.Clear();
        int[] currentEqiupListId = SingletonMono<GameManager>.instance.UserData.EquipItemIdList;

        for (int i = 0; i < m_equipItemList.Count; ++i)
        {
            dataList.Add(SingletonMono<ItemDataManager>.instance.GetItemData(m_equipItemList[i].Id));
            m_selectEquipItemList.Add(m_equipItemList[i]);
        }

        // A null lookup result for the frame's id clears m_bEquipped, so no remove row is added.
        int equippedItemId = currentEqiupListId[m_equipFrameIndex];
        ItemData.Param equippedParam = SingletonMono<ItemDataManager>.instance.GetItemData(equippedItemId);

        m_bEquipped = true;
        if (equippedParam == null)
        {
            m_bEquipped = false;
        }

        uiScript.OpenEquipWindow(equippedParam, dataList, m_bEquipped, OnSetupItemEquipList, OnUpdateItemEquipList);
        // Switches the button list to the close button plus one entry per list row.
        uiScript.SetupButton(1);

        SingletonMono<UiTouchChecker>.instance.ResetState();
    }

    /// <summary>
    /// Re-enters the equip state without rebuilding the list. It is used after a click on a row
    /// that cannot be chosen.
    /// </summary>
    private void SetupEquipmentKeep()
    {
        UiEquip uiScript = (UiEquip)m_ui;
        uiScript.SetupButton(1);
        m_homeButton.SetValidButtonReaction(true);
        SingletonMono<UiTouchChecker>.instance.ResetState();
    }

    /// <summary>
    /// Handles clicks in the equip window: id 0 is the close button and id n is list row n - 1,
    /// read through the position that row currently shows.
    /// </summary>
    private void UpdateEquipment()
    {
        UiEquip uiScript = (UiEquip)m_ui;

        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick())
        {
            uiScript.SetValidButtonReaction(false, true);
            ChangeWaitButton(null, UpdateHome, SetupHome);
            return;
        }

        int id = m_ui.GetClickId();
        if (id > HomeDefine.INVALID_BUTTON_ID)
        {
            m_clickedButton = uiScript.GetButton(id);
            uiScript.SetValidButtonReaction(false, true);

            if (id == 0)
            {
                ChangeWaitButton(m_clickedButton, UpdateHome, SetupHome);
            }
            else if (!m_clickedButton.IsIgnore)
            {
                int equipPositionIndex = uiScript.GetEquipListPositionIndex(id - 1);

                // ItemIdを入れ替える.
                UserData userData = SingletonMono<GameManager>.instance.UserData;
                // The frame is emptied first; if the remove row was picked, it stays empty.
                userData.EquipItemIdList[m_equipFrameIndex] = 0;

                // リストの中で装着しているアイテムの装着状態を初期化する
                for (int i = 0; i < m_selectEquipItemList.Count; ++i)
                {
                    UserData.ItemInfo item = m_selectEquipItemList[i];
                    // Only the first match is reset. Since each unit of an item is the same
                    // object, that one change clears the mark on all of its copies.
                    if (item.State == AppDefine.ITEM_STATE_EQUIP_SLOT1 + m_equipFrameIndex)
                    {
                        item.State = AppDefine.ITEM_STATE_NONE;
                        break;
                    }
                }

                if (m_bEquipped)
                {
                    // Position 0 is the remove row, so only later positions equip an item, shifted
                    // back by one; for example, position 3 equips m_selectEquipItemList[2].
                    if (equipPositionIndex > 0)
                    {
                        userData.EquipItemIdList[m_equipFrameIndex] = m_selectEquipItemList[equipPositionIndex - 1].Id;
                        // The state stores the frame as ITEM_STATE_EQUIP_SLOT1 plus the frame
                        // index, which is what the reset loop above matches on.
                        m_selectEquipItemList[equipPositionIndex - 1].State = AppDefine.ITEM_STATE_EQUIP_SLOT1 + m_equipFrameIndex;
                        SoundUtil.RequestSe("se_035", false);   //#Ucv-se_035#装備#装備しているアクセサリーを変更時
                    }
                }
                else
                {
                    userData.EquipItemIdList[m_equipFrameIndex] = m_selectEquipItemList[equipPositionIndex].Id;
                    m_selectEquipItemList[equipPositionIndex].State = AppDefine.ITEM_STATE_EQUIP_SLOT1 + m_equipFrameIndex;
                    SoundUtil.RequestSe("se_035", false);   //#Ucv-se_035#装備#装備しているアクセサリーを変更時
                }

                // Stats are recomputed after the change, and the status bar is refreshed before
                // returning home.
                userData.ResetStatus();

                SingletonMono<UiStatusBar>.instance.UpdateStatus();
                ChangeWaitButton(m_clickedButton, UpdateHome, SetupHome);
            }
            else
            {
                // A row flagged IsIgnore, which is an item already equipped, keeps the window open
                // and only re-registers the buttons.
                ChangeWaitButton(m_clickedButton, UpdateEquipment, SetupEquipmentKeep);
            }
        }
    }

    private void SetupAddEquipmentSlot()
    {
        UiEquip uiScript = (UiEquip)m_ui;
        uiScript.OpenConfirmAddEquipmentSlotWindow(m_addEqiupSlotCost);
        SingletonMono<UiTouchChecker>.instance.ResetState();
    }

    /// <summary>
    /// Same confirm handling as UpdateAddEquipmentHaveNum, with the funds check made against the
    /// frame cost.
    /// </summary>
    private void UpdateAddEquipmentSlot()
    {
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick())
        {
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(null, UpdateHome, SetupHome);
            return;
        }

        DialogWindowManager.eButton id = m_ui.ClickWindow();
        if (id == DialogWindowManager.eButton.NO || id == DialogWindowManager.eButton.CLOSE)
        {
            // No
            m_clickedButton = m_ui.GetButtonWindow(id);
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(m_clickedButton, UpdateHome, SetupHome);
        }
        else if (id == DialogWindowManager.eButton.YES)
        {
            // Yes
            m_clickedButton = m_ui.GetButtonWindow(id);
            m_ui.SetReactionButtonWindow(false);
            if (VirtualMoneyUtil.IsEnough(m_addEqiupSlotCost))
            {
                // さらに確認
                ChangeWaitButton(m_clickedButton, UpdateNoticeAddEquipmentSlot, SetupNoticeAddEquipmentSlot);
            }
            else
            {
                // お金が無いのでダメ
                ChangeWaitButton(m_clickedButton, UpdateNotEnoughVirtualMoney, SetupNotEnoughVirtualMoney);
            }
        }
    }

    /// <summary>
    /// The frame is bought on entering the notice state: the money is subtracted, EquipmentSlotNum
    /// rises by one, and the cost of the following frame is fetched at once so the next confirm
    /// shows it.
    /// </summary>
    private void SetupNoticeAddEquipmentSlot()
    {
        UserData userData = SingletonMono<GameManager>.instance.UserData;
        UiEquip uiScript = (UiEquip)m_ui;
        SoundUtil.RequestSe("se_047", false);   //#Ucv-se_047#アクセサリー装備#装備枠拡張時

        VirtualMoneyUtil.Sub(m_addEqiupSlotCost);
        userData.EquipmentSlotNum++;
        m_addEqiupSlotCost = GetEqiupSlotCost(userData.EquipmentSlotNum);
        uiScript.OpenNoticeAddEquipmentSlotWindow();
        SingletonMono<UiTouchChecker>.instance.ResetState();
    }

    private void UpdateNoticeAddEquipmentSlot()
    {
        if (SingletonMono<UiTouchChecker>.instance.IsInValidClick())
        {
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(null, UpdateHome, SetupHome);
            return;
        }

        DialogWindowManager.eButton id = m_ui.ClickWindow();
        if (id == DialogWindowManager.eButton.C || id == DialogWindowManager.eButton.CLOSE)
        {
            // OK
            m_clickedButton = m_ui.GetButtonWindow(id);
            m_ui.SetReactionButtonWindow(false);
            ChangeWaitButton(m_clickedButton, UpdateHome, SetupHome);
        }
    }

    private void SetupNotEnoughVirtualMoney()
    {
        VirtualMoneyUtil.OpenNotEnoughWindow(true);
        SingletonMono<UiTouchChecker>.instance.ResetState();
    }

    /// <summary>
    /// Here an outside click is treated like NO. YES closes the dialog and opens the virtual money
    /// shop.
    /// </summary>
    private void UpdateNotEnoughVirtualMoney()
    {
        bool isInvalid = SingletonMono<UiTouchChecker>.instance.IsInValidClick();

        DialogWindowManager.eButton id = m_ui.ClickWindow();
        if (id == DialogWindowManager.eButton.NO || id == DialogWindowManager.eButton.CLOSE || isInvalid)
        {
            // No
            m_clickedButton = m_ui.GetButtonWindow(id);
            ChangeWaitButton(m_clickedButton, UpdateHome, SetupHome);
        }
        else if (id == DialogWindowManager.eButton.YES)
        {
            // Yes
            m_ui.CloseWindow();
            ChangeWaitButton(m_clickedButton, UpdateEquipVmShop, SetupEquipVmShop);
        }
    }

    private void SetupEquipVmShop()
    {
        SetupVmShop();
    }

    private void UpdateEquipVmShop()
    {
        // The shop returns to the home state when it finishes.
        UpdateVmShop(UpdateHome, SetupHome);
    }



    /// <summary>
    /// Returns the cost of the next frame, given how many frames are already owned. A count of 0 or
    /// below, or one at LIMIT_FRAME_EQUIP_NUM or above, returns 0, so entry 0 of the key table is
    /// never read. For example, with 2 slots owned the key is cost[2], the third entry.
    /// </summary>
    private int GetEqiupSlotCost(int i_slotIndex)
    {
        if ((i_slotIndex <= 0) || (i_slotIndex >= AppDefine.LIMIT_FRAME_EQUIP_NUM))
        {
            return 0;
        }

        string[] cost = new string[]
        {
            string.Empty,
            "h_0200",
            "h_0201",
            "h_0202",
            "h_0203",
        };

        return SingletonMono<PurchaseCostDataManager>.instance.GetData(cost[i_slotIndex]).m_cost;
    }

    /// <summary>
    /// Builds the screen state. It appends each owned unit of every equipment item, loads both
    /// costs, fills the count label and the home layout, and then starts the state machine in
    /// UpdateHome.
    /// </summary>
    protected override void _Activate()
    {
        // アクセサリーだけをリストアップ
        List<UserData.ItemInfo> userItemList = SingletonMono<GameManager>.instance.UserData.ItemList;
        for (int i = 0; i < userItemList.Count; ++i)
        {
            if (AppUtil.IsEquipmentItem(userItemList[i].Category))
            {
                // Each unit gets its own entry, so the equip window shows one row per unit.
                for (int j = 0; j < userItemList[i].HaveNum; ++j)
                {
                    m_equipItemList.Add(userItemList[i]);
                }
            }
        }

        UserData userData = SingletonMono<GameManager>.instance.UserData;
        m_addEqiupHaveNumCost = HomeUtil.GetAddEqiupHaveNumCost();
        m_addEqiupSlotCost = GetEqiupSlotCost(userData.EquipmentSlotNum);

        UiEquip uiScript = (UiEquip)m_ui;
        uiScript.PlayScrollText("h_0200");
        uiScript.SetEquipmentHaveNum(userData.EquipmentHaveNum, userData.EquipmentHaveMaxNum);
        SetupHome();

        m_updateState = UpdateHome;
    }

    /// <summary>
    /// Clearing m_equipItemList matters because _Activate appends to it; without the clear, items
    /// would repeat on the next activation.
    /// </summary>
    protected override void _Deactive()
    {
        SingletonMono<VirtualMoneyShopController>.instance.Close();
        m_equipItemList.Clear();
        m_ui.ClearButtonList();
    }
}
