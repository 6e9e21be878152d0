/*
 * Handles the item window the same way as the in-dungeon version, but is typed for the continue
 * menu's item data. It has no heading label, and a "Black" background object is shown and hidden
 * together with the window. Setup finds the parts and closes the window, OpenItemWindow hands the
 * callbacks and row count to the list component, and SetupButton puts the close button first, then
 * the rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UiDungeonMenuItemForContinue : UiDungeonMenuBase
{
    // アイテムウィンドウ.
    private GameObject m_itemWindow;

    /// <summary>
    /// Background object that is shown and hidden together with the item window.
    /// </summary>
    private GameObject m_backGround;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public UiDungeonMenuItemForContinue()
    {

    }

    public void Setup(GameObject i_rootObj)
    {
        this.m_itemWindow = i_rootObj.transform.FindChild("WinItem").gameObject;
        this.m_itemWindow.SetActive(false);

        this.m_gridObj = this.m_itemWindow.transform.FindChild("Scroll View/Grid").gameObject;
        if(this.m_gridObj != null)
        {
            this.m_listItem2 = this.m_gridObj.GetComponent<MenuListItem2>();
        }

        m_backGround = i_rootObj.transform.FindChild("Black").gameObject;
        m_backGround.SetActive(false);

        // Runs last because it needs both m_listItem2 and m_backGround to be set.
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
            // The close button is added first, so it has id 0 and rows take ids 1 upward.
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
    public void SetupListItem(int i_index, DungeonMenuItemForContinue.DungeonItemData i_dungeonItemData)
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
    public void OpenItemWindow(List<DungeonMenuItemForContinue.DungeonItemData> i_dungeonItemDataList,
                               MenuListItem2.OnSetupItem i_setup,
                               MenuListItem2.OnUpdateItem i_update)
    {
        this.m_itemWindow.SetActive(true);
        // The background is shown together with the window, and the callbacks are set before the
        // reset to the item count.
        this.m_backGround.SetActive (true);
        this.m_listItem2.OnSetupItemCallback  = i_setup;
        this.m_listItem2.OnUpdateItemCallback = i_update;
        this.m_listItem2.ResetItemList(i_dungeonItemDataList.Count, true);
    }


    /// <summary>
    /// アイテムの保有数を設定.
    /// </summary>
    public void SetListItemHaveNum(GameObject i_obj, int i_haveNum)
    {
        UiItemUtil.SetHaveNum (i_obj, i_haveNum, true, false);
    }


    /// <summary>
    /// リストをリセット
    /// </summary>
    public void ResetItemList(int i_num)
    {
        this.m_listItem2.ResetItemList (i_num, false);
    }

    /// <summary>
    /// アイテムウィンドウを閉じる.
    /// </summary>
    public void CloseItemWindow()
    {
        // The list is emptied to zero rows, then the window and background are hidden together.
        this.m_listItem2.ResetItemList (0, true);
        this.m_itemWindow.SetActive(false);
        this.m_backGround.SetActive (false);
    }
}
