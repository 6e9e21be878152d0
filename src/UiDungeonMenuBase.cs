/*
 * Shared button handling for the dungeon menu UI classes. Subclasses fill m_buttonList in
 * SetupButton; callers then read clicks by index, enable or disable reactions and clear click
 * state through the methods here. A button's index in the list is its click id, so the order in
 * which a subclass adds buttons sets the ids its menu reacts to.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiDungeonMenuBase
{
    //---------------------------------------------
    // メンバ変数.
    //---------------------------------------------
    public GameObject m_gridObj;
    /// <summary>
    /// Set by subclasses that own a scrolling list; SetValidButtonReaction only touches scrolling
    /// when this is present.
    /// </summary>
    protected MenuListItem2 m_listItem2;

    // ボタンリスト.
    protected List<GameObject> m_buttonList = new List<GameObject>();
    //---------------------------------------------

    //---------------------------------------------
    // 関数.
    //---------------------------------------------
    public void StartIn()
    {
        this._StartIn();
    }
    protected virtual void _StartIn(){}

    public void StartOut()
    {
        this._StartOut();
    }
    protected virtual void _StartOut(){}

    /// <summary>
    /// Both report true without checking anything.
    /// </summary>
    public bool IsIn(){return true;}
    public bool IsOut(){return true;}

    public void SetVisible(bool i_bVisible)
    {

    }

    /// <summary>
    /// クリックされたボタンのID.
    /// </summary>
    public virtual int GetClickId()
    {
        // Returns the index of the first button whose IsClick is set, or -1 if none is; e.g. with
        // the close button, row 0 and row 1 in the list, a click on row 1 gives 2.
        int          clickId         = 0;
        int          validClickIndex = -1;
        List<GameObject> buttonList      = this.m_buttonList;

        // ボタンをチェック.
        foreach (GameObject button in buttonList)
        {
            if (button.GetComponent<CommonButton>().IsClick)
            {
                validClickIndex = clickId;
                break;
            }
            ++clickId;
        }

        return validClickIndex;
    }

    /// <summary>
    /// ボタン取得.
    /// </summary>
    public virtual CommonButton GetButton(int i_index)
    {
        // i_index must be within the list, and that GameObject must carry a CommonButton.
        return this.m_buttonList[i_index].GetComponent<CommonButton>();
    }

    /// <summary>
    /// 有効.無効.
    /// </summary>
    public virtual void SetValidButtonReaction(bool i_valid, bool i_enableScroll = false)
    {
        foreach(var button in this.m_buttonList)
        {
            button.GetComponent<CommonButton>().SetValidReaction(i_valid);
        }

        // Scrolling follows i_valid only when the caller asks for it and a list component is set.
        if(this.m_listItem2 != null && i_enableScroll)
        {
            this.m_listItem2.SetValidScroll (i_valid);
        }
    }

    /// <summary>
    /// ボタンのクリック情報をリセットする.
    /// </summary>
    public virtual void ResetButton()
    {
        foreach(var button in this.m_buttonList)
        {
            // Clears each button's click state so the same click is not read again on the next
            // frame.
            button.GetComponent<CommonButton>().ResetState();
        }
    }


    /// <summary>
    /// 有効.無効.
    /// </summary>
    public virtual void SetVisibleButton(bool i_bVisible)
    {
        foreach(var button in this.m_buttonList)
        {
            button.SetActive(i_bVisible);
        }
    }

    protected virtual List<GameObject> ButtonList
    {
        get
        {
            // Returns the same list object as m_buttonList, so subclasses that clear and add
            // through this property change what GetClickId scans.
            return this.m_buttonList;
        }
    }

    /// <summary>
    /// ボタンリストをクリア
    /// </summary>
    public virtual void ClearButtonList()
    {
        this.m_buttonList.Clear();
    }

    /// <summary>
    /// ボタンリストをセットアップ
    /// </summary>
    /// <param name="i_index">選択するボタンのインデックス</param>
    public virtual void SetupButton(int i_index = 0)
    {

    }
}
