/*
 * Shows the player's usable dungeon items in a scrolling list for viewing only, driven by a
 * per-frame state delegate like the in-dungeon item menu. Setup wires the UI, and Open rebuilds
 * the list from the dungeon item list, skipping rune items and empty stacks, and opens the window.
 * Update then waits for the close button, the only click that leads anywhere. The caller polls
 * IsClose.
 */
using System.Collections.Generic;
using UnityEngine;
using ga;

/// <summary>
/// ダンジョンメニューアイテム.
/// </summary>
public class DungeonMenuItemForContinue
{
    /// <summary>
    /// The same pairing of user entry and item parameters, as its own type because
    /// UiDungeonMenuItemForContinue.SetupListItem takes this one.
    /// </summary>
    public class DungeonItemData
    {
        UserData.ItemInfo    m_itemInfo;
        public UserData.ItemInfo ItemInfo {
            get {
                return this.m_itemInfo;
            }
            set {
                this.m_itemInfo = value;
            }
        }

        ItemData.Param m_itemData;
        public ItemData.Param ItemData {
            get {
                return this.m_itemData;
            }
            set {
                this.m_itemData = value;
            }
        }
    }

    // アップデートステートデリゲート.
    private delegate void UpdateState();

    // ダンジョンアイテムデータリスト.
    private List<DungeonItemData> m_dungeonItemDataList = new List<DungeonItemData>();

    // ダンジョンメニューアイテムUi.
    private UiDungeonMenuItemForContinue m_uiDungeonMenu;

    // 状態.
    private UpdateState m_updateState;
    // 閉じるか.
    private bool m_bClose;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public DungeonMenuItemForContinue()
    {

    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    public void Setup(GameObject i_rootObj)
    {
        // The UI object is created once; its Setup runs with the given root on every call.
        if(this.m_uiDungeonMenu == null)
        {
            this.m_uiDungeonMenu = new UiDungeonMenuItemForContinue();
        }
        this.m_uiDungeonMenu.Setup(i_rootObj);
    }

    // ダンジョンアイテムデータリストを作成.
    private void CreateDungeonItemDataList()
    {
        // Rebuilt on each Open so the counts shown are current.
        this.m_dungeonItemDataList.Clear ();

        // アイテム一覧.
        List <UserData.ItemInfo> itemList = SingletonMono<GameManager>.instance.UserData.DungeonItemList;

        foreach (UserData.ItemInfo item in itemList)
        {
            ItemData.Param itemParam = SingletonMono<ItemDataManager>.instance.GetItemData (item.Id);

            if (itemParam.m_categoryId == AppDefine.ITEM_CATEGORY_RUNE)
            {
                continue;
            }

            if (item.HaveNum <= 0)
            {
                continue;
            }

            DungeonItemData haveItem = new DungeonItemData ();

            haveItem.ItemInfo = item;
            haveItem.ItemData = itemParam;

            this.m_dungeonItemDataList.Add (haveItem);
        }
    }

    /// <summary>
    /// 開く.
    /// </summary>
    public void Open()
    {
        // Starts in the selection state with the closed flag lowered. The list must be built
        // before OpenItemWindow, which takes its count.
        this.m_updateState   = this.UpdateDungeonItemUse;
        this.m_bClose        = false;

        // ダンジョンアイテムデータリスト作成.
        this.CreateDungeonItemDataList();

        // 持っているアイテムを表示.
        this.m_uiDungeonMenu.OpenItemWindow (this.m_dungeonItemDataList, this.OnSetupItemList, this.OnUpdateItemList);

        // ボタンをセットアップ
        this.m_uiDungeonMenu.SetupButton(0);

        // アイテムデータが無い場合終了ウィンドウを出しているので閉じる.
        DialogWindowUtil.CloseWindow();
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    public void Close()
    {
        // Leaves the state in an empty method, so Update has no effect until Open runs again.
        DialogWindowUtil.CloseWindow();

        this.m_uiDungeonMenu.CloseItemWindow();

        this.m_bClose   = true;

        this.m_updateState = this.UpdateDungeonItemEnd;
    }

    /// <summary>
    /// 閉じたか（呼び出し側で行動変えるため)
    /// </summary>
    public bool IsClose()
    {
        return this.m_bClose;
    }


    /// <summary>
    /// 初期化時のリスト項目生成時callback.
    /// </summary>
    public void OnSetupItemList(UnityEngine.Transform i_Item, int i_ItemIndex)
    {
        DungeonItemData haveItem = this.m_dungeonItemDataList[i_ItemIndex];

        this.m_uiDungeonMenu.SetupListItem(i_ItemIndex, haveItem);
    }
    /// <summary>
    /// 更新時のリスト項目生成時callback.
    /// </summary>
    public void OnUpdateItemList(UnityEngine.Transform i_Item, int i_ItemIndex, int i_PositionIndex)
    {
        // The data comes from the row's position in the full list, while i_ItemIndex picks the
        // reused row object to fill.
        DungeonItemData haveItem = this.m_dungeonItemDataList[i_PositionIndex];

        this.m_uiDungeonMenu.SetupListItem (i_ItemIndex, haveItem);
    }


    /// <summary>
    /// 毎フレーム処理.
    /// </summary>
    public void Update()
    {
        if(this.m_updateState != null)
        {
            this.m_updateState();
        }
    }


    /// <summary>
    /// 状態：ダンジョンアイテム使用.
    /// </summary>
    private void UpdateDungeonItemUse()
    {
        int clickId = this.m_uiDungeonMenu.GetClickId();

        // ボタン何も押されていない.
        if(clickId == HomeDefine.INVALID_BUTTON_ID)
        {
            return;
        }

        // Click state is reset for every button, so tapping a row is consumed and does nothing;
        // only id 0, the close button that SetupButton places first, closes the menu.
        this.m_uiDungeonMenu.ResetButton ();

        if(clickId == 0)
        {
            // ボタン反応無効にする.
            this.m_uiDungeonMenu.SetValidButtonReaction (false, true);

            this.Close ();
        }
    }

    /// <summary>
    /// 状態：ダンジョンアイテム使用完了.
    /// </summary>
    private void UpdateDungeonItemEnd()
    {

    }
}
