/*
 * Draws the accessory equipment screen for EquipMain: the row of frame buttons, the stat panel,
 * the equip window with its scrolling item list, and the text dialogs for purchases and notices.
 * _Start finds the panels and wraps each frame button in a ButtonData; SetEquipButtonIcon sets its
 * Enable flag and SetupButton reads it. SetupButton swaps the clickable button list between the
 * home layout and the equip window, and that order fixes the click ids EquipMain decodes. List
 * rows are filled through callbacks passed to OpenEquipWindow, which call SetupEquipListItem or
 * SetupRemoveEquipListItem to draw a row and set whether its clicks count.
 */
using System.Collections.Generic;
using UnityEngine;
using ga;

public class UiEquip : UiHomeBase
{
    public GameObject[] m_mainButton = null;
    public GameObject[] m_equipButton = null;
    /// <summary>
    /// Click id of the first frame button in the home layout, equal to the number of main buttons.
    /// </summary>
    private int m_equipButtonStartIndex = 0;

    private GameObject m_equipWindowObj = null;
    private GameObject m_equippedEquipObj = null;

    private UiEquipStatus m_uiEquipStatus = new UiEquipStatus();

    private List<HomeUtil.ButtonData> m_equipButtonList = new List<HomeUtil.ButtonData>();

    /// <summary>
    /// Values taken by SetupButton's int argument: 0 for the home layout and 1 for the equip
    /// window.
    /// </summary>
    public enum eButtonSet
    {
        SELECT_HOME = 0,
        SELECT_EQUIP,
    }

    protected override void _Start()
    {
        StartBase();

        m_uiEquipStatus.SetRoot(m_root.transform.FindChild("Panel/Status").gameObject);

        m_equipWindowObj = m_root.transform.FindChild("Panel/WinMiddle").gameObject;
        m_equippedEquipObj = m_equipWindowObj.transform.FindChild("Equip").gameObject;

        // Every frame starts enabled; SetEquipButtonIcon later hides the frames beyond the first
        // locked one.
        foreach (var v in m_equipButton)
        {
            HomeUtil.ButtonData data = new HomeUtil.ButtonData();
            data.ButtonObj = v;
            data.Enable = true;
            m_equipButtonList.Add(data);
        }
    }

    protected override void _Update() { }

    /// <summary>
    /// Callbacks are set before ResetItemList so the list can call them while it builds rows. With
    /// i_bEquip, the row count gets one extra row for the remove entry.
    /// </summary>
    public void OpenEquipWindow(ItemData.Param i_equippedItemData, List<ItemData.Param> i_itemDataList, bool i_bEquip, MenuListItem2.OnSetupItem i_setup, MenuListItem2.OnUpdateItem i_update)
    {
        m_equipWindowObj.SetActive(true);
        // Draws the equipped item in the header, which may be null; TxtEmpty is shown instead when
        // the frame is empty.
        UiItemUtil.SetupItemData(m_equippedEquipObj, i_equippedItemData, 1, false, false, false);
        m_equippedEquipObj.transform.FindChild("TxtEmpty").gameObject.SetActive(!i_bEquip);

        m_listItem2.OnSetupItemCallback = i_setup;
        m_listItem2.OnUpdateItemCallback = i_update;

        if (i_bEquip)
        {
            m_listItem2.ResetItemList(i_itemDataList.Count + 1, true);
        }
        else
        {
            m_listItem2.ResetItemList(i_itemDataList.Count, true);
        }
    }

    /// <summary>
    /// Draws an owned item into list row i_itemIndex. An item already equipped, in any frame, is
    /// drawn as equipped and its button is set IsIgnore, so EquipMain keeps the window open when it
    /// is clicked.
    /// </summary>
    public void SetupEquipListItem(int i_itemIndex, UserData.ItemInfo i_data)
    {
        ItemData.Param itemData = SingletonMono<ItemDataManager>.instance.GetItemData(i_data.Id);
        bool bEquip = false;
        if (AppUtil.IsEquipped(i_data))
        {
            bEquip = true;
        }
        CommonButton btn = m_listItem2.ItemList[i_itemIndex].item.gameObject.GetComponent<CommonButton>();
        UiItemUtil.SetupItemData(m_listItem2.ItemList[i_itemIndex].item.gameObject, itemData, 1, false, false, bEquip);
        btn.IsIgnore = bEquip;
    }

    /// <summary>
    /// Maps a row object to the list position it currently shows, since rows are reused as the list
    /// scrolls.
    /// </summary>
    public int GetEquipListPositionIndex(int i_itemIndex)
    {
        return m_listItem2.ItemList[i_itemIndex].position_index;
    }

    public void SetupRemoveEquipListItem(int i_itemIndex)
    {
        SetupRemoveEqiupment(m_listItem2.ItemList[i_itemIndex].item.gameObject);
    }

    /// <summary>
    /// Both numbers are padded to three digits, so 12 of 30 shows as 012/030. A count above the
    /// limit is wrapped in red colour markup.
    /// </summary>
    public void SetEquipmentHaveNum(int i_num, int i_maxNum)
    {
        UILabel label = m_equipWindowObj.transform.FindChild("PanelFront/HaveNum/Label").GetComponent<UILabel>();

        if (i_num <= i_maxNum)
        {
            label.text = string.Format("{0:000}/{1:000}", i_num, i_maxNum);
        }
        else
        {
            label.text = string.Format("[ff0000]{0:000}/{1:000}[-]", i_num, i_maxNum);
        }
    }

    public void CloseEquipWindow()
    {
        m_equipWindowObj.SetActive(false);
    }

    /// <summary>
    /// Rebuilds ButtonList, whose order gives the click ids. The home set puts the main buttons
    /// first and then only the enabled frame buttons. The equip set hides the frames and lists
    /// ButtonX as id 0, followed by each list row.
    /// </summary>
    public override void SetupButton(int i_index = 0)
    {
        ButtonList.Clear();
        switch ((eButtonSet)i_index)
        {
            case eButtonSet.SELECT_HOME:
                m_equipButtonStartIndex = 0;
                foreach (var button in m_mainButton)
                {
                    ButtonList.Add(button);
                }
                m_equipButtonStartIndex += m_mainButton.Length;
                foreach (HomeUtil.ButtonData data in m_equipButtonList)
                {
                    if (data.Enable)
                    {
                        data.ButtonObj.SetActive(true);
                        ButtonList.Add(data.ButtonObj);
                    }
                }
                this.SetValidButtonReaction(true, false);
                ResetButton();
                break;
            case eButtonSet.SELECT_EQUIP:
                foreach (HomeUtil.ButtonData data in m_equipButtonList)
                {
                    data.ButtonObj.SetActive(false);
                }
                ButtonList.Add(m_equipWindowObj.transform.FindChild("ButtonX").gameObject);
                foreach (var info in m_listItem2.ItemList)
                {
                    ButtonList.Add(info.item.gameObject);
                }
                SetValidButtonReaction(true, true);
                ResetButton();
                break;
        }
    }


    public int EquipButtonStartIndex { get { return m_equipButtonStartIndex; } }

    /// <summary>
    /// Shows or hides frame i_index and records the choice in Enable. A visible frame shows its
    /// item, or, with no item, either the locked sprite or the empty marker with the normal
    /// sprites.
    /// </summary>
    public void SetEquipButtonIcon(int i_index, ItemData.Param i_data, bool i_bLocked, bool i_bVisible)
    {
        GameObject button = m_equipButtonList[i_index].ButtonObj;
        m_equipButtonList[i_index].Enable = i_bVisible;
        button.SetActive(i_bVisible);

        if (!i_bVisible) { return; }

        if (i_data != null)
        {
            UiItemUtil.SetVisible(button, true);
            UiItemUtil.SetupItemData(button, i_data, 0, false, false, false);
            button.transform.FindChild("TxtEmpty").gameObject.SetActive(false);
        }
        else
        {
            UIButton btn = button.GetComponent<UIButton>();
            UiItemUtil.SetVisible(button, false);
            if (i_bLocked)
            {
                string sprite = "big_btn_locked";
                btn.normalSprite = sprite;
                btn.hoverSprite = sprite;
                btn.pressedSprite = sprite;
            }
            else
            {
                button.transform.FindChild("TxtEmpty").gameObject.SetActive(true);
                btn.normalSprite = "big_btn_normal";
                btn.hoverSprite = "big_btn_on";
                btn.pressedSprite = "big_btn_on";
            }
        }
    }

    public void SetStatus(EquipMain.Status i_status)
    {
        m_uiEquipStatus.SetStatus(i_status);
    }

    public void OpenConfirmAddEquipmentHaveNumWindow(int i_nowMaxNum, int i_cost)
    {
        TextDataManager textManager = SingletonMono<TextDataManager>.instance;

        List<DialogWindow.TextData> texts = new List<DialogWindow.TextData>();
        DialogWindow.TextData textData = new DialogWindow.TextData();
        textData.ObjName = "Txt";
        // The text template is filled with the cost, the current limit, and the limit after adding
        // EQUIPMENT_HAVE_NUM_ADD_NUM.
        textData.Text = string.Format(textManager.GetTextData("h_0201").m_text, i_cost, i_nowMaxNum, i_nowMaxNum + AppDefine.EQUIPMENT_HAVE_NUM_ADD_NUM);
        texts.Add(textData);
        this.OpenWindow(DialogWindowManager.eType.S_PURCHASE, texts);
    }

    public void OpenNoticeAddEqupmentHaveNumWindow(int i_maxNum)
    {
        TextDataManager textManager = SingletonMono<TextDataManager>.instance;

        List<DialogWindow.TextData> texts = new List<DialogWindow.TextData>();
        DialogWindow.TextData textData = new DialogWindow.TextData();
        textData.ObjName = "Txt";
        textData.Text = string.Format(textManager.GetTextData("h_0202").m_text, i_maxNum);
        texts.Add(textData);
        this.OpenWindow(DialogWindowManager.eType.S_OK, texts);
    }

    public void OpenConfirmAddEquipmentSlotWindow(int i_cost)
    {
        TextDataManager textManager = SingletonMono<TextDataManager>.instance;

        List<DialogWindow.TextData> texts = new List<DialogWindow.TextData>();
        DialogWindow.TextData textData = new DialogWindow.TextData();
        textData.ObjName = "Txt";
        textData.Text = string.Format(textManager.GetTextData("h_0203").m_text, i_cost);
        texts.Add(textData);
        this.OpenWindow(DialogWindowManager.eType.S_PURCHASE, texts);
    }

    public void OpenNoticeAddEquipmentSlotWindow()
    {
        TextDataManager textManager = SingletonMono<TextDataManager>.instance;

        List<DialogWindow.TextData> texts = new List<DialogWindow.TextData>();
        DialogWindow.TextData textData = new DialogWindow.TextData();
        textData.ObjName = "Txt";
        textData.Text = textManager.GetTextData("h_0204").m_text;
        texts.Add(textData);
        this.OpenWindow(DialogWindowManager.eType.S_OK, texts);
    }

    public void OpenNoticeMaxEqupmentHaveNumWindow()
    {
        TextDataManager textManager = SingletonMono<TextDataManager>.instance;

        List<DialogWindow.TextData> texts = new List<DialogWindow.TextData>();
        DialogWindow.TextData textData = new DialogWindow.TextData();
        textData.ObjName = "Txt";
        textData.Text = textManager.GetTextData("h_0205").m_text;
        texts.Add(textData);
        this.OpenWindow(DialogWindowManager.eType.S_OK, texts);
    }

    /// <summary>
    /// Turns a row into the remove entry: it sets the row's label, hides the item icon parts and
    /// the six element icons IconEle01 to IconEle06, and clears IsIgnore, since a reused row may
    /// still carry that flag from an equipped item.
    /// </summary>
    private void SetupRemoveEqiupment(GameObject i_obj)
    {
        TextDataManager textManager = SingletonMono<TextDataManager>.instance;
        Transform t = i_obj.transform;

        t.FindChild("Remove").GetComponent<UILabel>().text = textManager.GetTextData("h_0206").m_text;
        t.FindChild("Icon").gameObject.SetActive(false);
        t.FindChild("IconBase").gameObject.SetActive(false);
        t.FindChild("IconName").gameObject.SetActive(false);
        t.FindChild("EMark").gameObject.SetActive(false);
        t.FindChild("ELine").gameObject.SetActive(false);
        for (int i = 0; i < 6; ++i)
        {
            GameObject eleObj = t.FindChild("IconEle0" + (i + 1)).gameObject;
            eleObj.SetActive(false);
        }
        i_obj.GetComponent<CommonButton>().IsIgnore = false;
    }

}
