/*
 * Manages the item window's UI. Setup finds the window, its scrolling grid and its heading label
 * under the given root and closes the window. OpenItemWindow hands the list component the row
 * callbacks and the row count, and SetupButton then collects the close button and the current rows
 * as buttons. Row contents are filled through SetupListItem, which DungeonMenuItem calls from
 * those callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ga;

public class UiDungeonMenuItem : UiDungeonMenuBase
{
    // アイテムウィンドウ.
    private GameObject  m_itemWindow;
    // セクション見出し.
    private UILabel m_sectionHeadings;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public UiDungeonMenuItem()
    {

    }

    public void Setup(GameObject i_rootObj)
    {
        // The window is hidden as soon as it is found.
        this.m_itemWindow = i_rootObj.transform.FindChild("WinItem").gameObject;
        this.m_itemWindow.SetActive(false);

        this.m_gridObj = this.m_itemWindow.transform.FindChild("Scroll View/Grid").gameObject;
        if(this.m_gridObj != null)
        {
            this.m_listItem2 = this.m_gridObj.GetComponent<MenuListItem2>();
        }

        this.m_sectionHeadings = this.m_itemWindow.transform.FindChild("IndexOrnament/TxtIndex").GetComponent<UILabel>();

        // Runs last because it needs m_listItem2 to be set.
        this.CloseItemWindow ();
    }

    /// <summary>
    /// ボタンのセットアップ.
    /// </summary>
    public override void SetupButton(int i_index = 0)
    {
        // ボタンリストの設定
        this.ButtonList.Clear();

        // 閉じるボタンは最初.
        this.ButtonList.Add(this.m_itemWindow.transform.FindChild("ButtonX").gameObject);

        // リストのボタン.
        foreach (MenuListItem2.ItemInfo item in this.m_listItem2.ItemList)
        {
            // The close button goes in first, so rows take ids 1 upward, matching the clickId - 1
            // conversion in DungeonMenuItem.
            this.ButtonList.Add(item.item.gameObject);
        }

        // ボタンを有効にする.
        this.SetValidButtonReaction (true, true);

        // 反応リセット.
        this.ResetButton();
    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    public void SetupListItem(int i_index, DungeonMenuItem.DungeonItemData i_dungeonItemData)
    {
        // Fills row slot i_index with the item's parameters and held count.
        UiItemUtil.SetupItemData(this.m_listItem2.ItemList[i_index].item.gameObject, 
                                 i_dungeonItemData.ItemData,
                                 i_dungeonItemData.ItemInfo.HaveNum,
                                 false, false, false);
    }

    /// <summary>
    /// リストのポジションのインデックスを取得.
    /// </summary>
    public int GetListPositionIndex(int i_itemIndex)
    {
        // Returns which entry of the full data list row slot i_itemIndex is currently showing.
        return this.m_listItem2.ItemList[i_itemIndex].position_index;
    }


    /// <summary>
    /// アイテムウィンドウを開く.
    /// </summary>
    public void OpenItemWindow(List<DungeonMenuItem.DungeonItemData> i_dungeonItemDataList,
                               MenuListItem2.OnSetupItem i_setup,
                               MenuListItem2.OnUpdateItem i_update)
    {
        this.m_itemWindow.SetActive(true);

        this.m_sectionHeadings.text = SingletonMono<TextDataManager>.instance.GetTextData("d_0400").m_text;

        // The callbacks are assigned before the list is reset to the item count, so they are in
        // place for the rows that the reset lays out.
        this.m_listItem2.OnSetupItemCallback  = i_setup;
        this.m_listItem2.OnUpdateItemCallback = i_update;
        this.m_listItem2.ResetItemList(i_dungeonItemDataList.Count, true);
    }


    /// <summary>
    /// アイテムの保有数を設定.
    /// </summary>
    public void SetListItemHaveNum(GameObject i_obj, int i_haveNum)
    {
        // Updates only the count label on one row object.
        UiItemUtil.SetHaveNum (i_obj, i_haveNum, true, false);
    }


    /// <summary>
    /// リストをリセット
    /// </summary>
    public void ResetItemList(int i_num)
    {
        // Used after an item runs out, to lay the list out again with the smaller count.
        this.m_listItem2.ResetItemList (i_num, false);
    }

    /// <summary>
    /// アイテムウィンドウを閉じる.
    /// </summary>
    public void CloseItemWindow()
    {
        // The list is emptied to zero rows before hiding, so no stale rows are left for the next
        // Open.
        this.m_listItem2.ResetItemList (0, true);
        this.m_itemWindow.SetActive(false);
    }
}
