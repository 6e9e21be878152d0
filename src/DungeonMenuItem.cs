/*
 * Runs the in-dungeon item menu as a per-frame state machine. Update calls whichever state method
 * m_updateState holds, moving from picking an item in the scrolling list, to a use confirmation
 * dialog, to applying the item's effects and showing a result dialog, then back to picking or to
 * closed. SetUp must run before Open, because Open and the states use the UI objects, status UI
 * and text list that SetUp wires from the owning DungeonMenu. The usable-item list is rebuilt on
 * each Open and shared by the list-row callbacks and the use states, while the caller polls
 * IsClose and IsUseItem to react.
 */
using System;
using System.Collections.Generic;
using ga;

/// <summary>
/// ダンジョンメニューアイテム.
/// </summary>
public class DungeonMenuItem
{
    /// <summary>
    /// Pairs a held item's user-side entry, which carries its count, with its item parameters, so a
    /// list row and the use logic can read both from one object.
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

    // ダンジョンアイテムデータ.
    private DungeonItemData m_dungeonItemData;

    // ダンジョンアイテムデータリスト.
    private List<DungeonItemData> m_dungeonItemDataList = new List<DungeonItemData>();

    // 異常管理クラス.
    private AbnormalManager m_abnormalManager;

    // ダンジョンメニューアイテムUi.
    private UiDungeonMenuItem m_uiDungeonMenu;
    // ダンジョンメニューステータスUi.
    private UiDungeonMenuStatus m_uiDungeonMenuStatus;

    // クリックしたボタン.
    private CommonButton m_clickedButton;
    // リストのクリックインデックス.
    private int m_clickListIndex;

    // 使用しているダンジョンメニュー.
    private DungeonMenu m_dungeonMenu;

    // テキストデータリスト.
    private List<DialogWindow.TextData> m_textDataList;

    // 状態.
    private UpdateState m_updateState;
    // 閉じるか.
    private bool m_bClose;
    // アイテムを使ったか.
    private bool m_bUseItem;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public DungeonMenuItem()
    {

    }

    /// <summary>
    /// 毎フレーム処理.
    /// </summary>
    public void Update()
    {
        // Nothing runs until Open sets a state; after Close the state is an empty method, so calls
        // keep coming but have no effect.
        if(this.m_updateState != null)
        {
            this.m_updateState();
        }
    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    public void SetUp(DungeonMenu i_dungeonMenu)
    {
        // The UI object is created once and reused across SetUp calls, but its Setup is rerun with
        // the menu's root each time.
        this.m_dungeonMenu = i_dungeonMenu;

        if(this.m_uiDungeonMenu == null)
        {
            this.m_uiDungeonMenu = new UiDungeonMenuItem();
        }
        this.m_uiDungeonMenu.Setup(m_dungeonMenu.GetUiMenuRoot());

        this.m_uiDungeonMenuStatus = this.m_dungeonMenu.GetUiDungeonMenuStatus();

        // Kept so that a recovery item can end a status ailment in SetupDungeonItemEffectConfirm.
        this.m_abnormalManager = DungeonUtil.GetAbnormalManager();

        if(this.m_textDataList == null)
        {
            this.m_textDataList = new List<DialogWindow.TextData>();
        }
        // Cleared so that no dialog text from an earlier session is carried into the next one.
        this.m_textDataList.Clear();
    }

    // ダンジョンアイテムデータリストを作成.
    private void CreateDungeonItemDataList()
    {
        // Cleared first so that each Open reflects current counts; rows follow the order of
        // DungeonItemList.
        this.m_dungeonItemDataList.Clear ();

        // アイテム一覧.
        List <UserData.ItemInfo> itemList = SingletonMono<GameManager>.instance.UserData.DungeonItemList;

        foreach (UserData.ItemInfo item in itemList)
        {
            ItemData.Param itemParam = SingletonMono<ItemDataManager>.instance.GetItemData (item.Id);

            // Rune-category items and entries with a count of zero or less are left out; if
            // nothing remains, the window opens with no rows.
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
        // State and flags are reset so a reopened menu starts at item selection with no pending
        // use. The list must be built before OpenItemWindow, which takes its count and the row
        // callbacks, and SetupButton runs after it so it collects the rows the list holds after
        // that reset.
        this.m_updateState   = this.UpdateDungeonItemUse;
        this.m_bClose        = false;
        this.m_bUseItem      = false;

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
    /// 初期化時のリスト項目生成時callback.
    /// </summary>
    public void OnSetupItemList(UnityEngine.Transform i_Item, int i_ItemIndex)
    {
        // Called as the list lays out its rows; i_ItemIndex serves as both the data index and the
        // row slot.
        DungeonItemData haveItem = this.m_dungeonItemDataList[i_ItemIndex];

        this.m_uiDungeonMenu.SetupListItem(i_ItemIndex, haveItem);
    }
    /// <summary>
    /// 更新時のリスト項目生成時callback.
    /// </summary>
    public void OnUpdateItemList(UnityEngine.Transform i_Item, int i_ItemIndex, int i_PositionIndex)
    {
        // For reused rows the data comes from i_PositionIndex, the row's place in the whole list,
        // while i_ItemIndex picks which row object to fill; e.g. slot 2 showing position 7 is
        // filled from the eighth entry of m_dungeonItemDataList.
        DungeonItemData haveItem = this.m_dungeonItemDataList[i_PositionIndex];

        this.m_uiDungeonMenu.SetupListItem (i_ItemIndex, haveItem);
    }

    /// <summary>
    /// 状態：ダンジョンアイテム使用.
    /// </summary>
    private void UpdateDungeonItemUse()
    {
        // In UiDungeonMenuItem.SetupButton, button 0 is the close button and buttons 1 to n are
        // the list rows.
        int clickId = this.m_uiDungeonMenu.GetClickId();

        // ボタン何も押されていない.
        if(clickId == HomeDefine.INVALID_BUTTON_ID)
        {
            return;
        }

        // Converts a button id to a row slot by dropping the close button; e.g. clickId 3 gives
        // slot 2.
        this.m_clickListIndex = clickId - 1;

        // ボタン反応無効にする.
        this.m_uiDungeonMenu.SetValidButtonReaction (false, true);
        // Kept so that UpdateUsedItem can later update this row's count label without searching
        // the list.
        this.m_clickedButton   = this.m_uiDungeonMenu.GetButton(clickId);

        // The buttons stay disabled on the close path; the next Open re-enables them through
        // SetupButton.
        if(clickId == 0)
        {
            this.Close ();
        }else
        {
            // The slot is mapped to its position in the whole list, because rows are reused while
            // scrolling and a slot index alone would not match m_dungeonItemDataList.
            int i_itemIndex = this.m_uiDungeonMenu.GetListPositionIndex(m_clickListIndex);

            // Remembered for the confirm and effect steps, which both read this same entry.
            this.m_dungeonItemData = this.m_dungeonItemDataList[i_itemIndex];

            // ダンジョンアイテム画面.
            this.SetupDungeonItemUseConfirm ();

            // The state switches after the dialog is opened, so polling of its buttons starts on
            // the next frame.
            this.m_updateState = this.UpdateDungeonItemUseConfirm;
        }
    }

    /// <summary>
    /// 状態：ダンジョンアイテム使用確認.
    /// </summary>
    private void UpdateDungeonItemUseConfirm()
    {
        //ダイアログウィンドウ.
        DialogWindowManager.eButton clickButton = DialogWindowUtil.ClickWindow();

        // INVALID means no dialog button was pressed this frame, so the state keeps waiting.
        if (clickButton != DialogWindowManager.eButton.INVALID)
        {
            // Dialog reaction is turned off once a choice is read, so the same dialog cannot
            // deliver a second click while the next step runs.
            DialogWindowUtil.SetReactionButtonWindow(false);

            if (clickButton == DialogWindowManager.eButton.YES)
            {
                // Raised here and lowered on the next Update in UpdateDungeonItemUsed, so
                // IsUseItem reads true for the frames in between.
                this.m_bUseItem = true;

                // Effects are applied and the result text is built before UpdateUsedItem runs.
                // That call may clear m_dungeonItemData when the last item is consumed, and it
                // refreshes the status bar and menu status after the new values are set.
                this.SetupDungeonItemEffectConfirm();

                // 使用済みとしてアイテムの値をいじる.
                this.UpdateUsedItem();

                // The result dialog is opened by the next state, not here.
                this.m_updateState = this.UpdateDungeonItemUsed;
            }else
            {
                // Declining closes the dialog without using anything; SetupButton then re-enables
                // and resets the list buttons that UpdateDungeonItemUse disabled.
                DialogWindowUtil.CloseWindow();

                // 反応をもとに戻す.
                this.m_uiDungeonMenu.SetupButton(0);

                // まだアイテムを選択して使おうとする
                // ダンジョンアイテム使用状態へ戻る.
                this.m_updateState = this.UpdateDungeonItemUse;
            }
        }
    }

    /// <summary>
    /// 状態：ダンジョンアイテム使用完了.
    /// </summary>
    private void UpdateDungeonItemUsed()
    {
        // 使用完了ウィンドウ表示の判定をするタイミングをずらす為.
        // 使用完了ステートを挟む.
        this.m_bUseItem = false;

        // The state is switched before the dialog opens; the text shown is the list built by
        // SetupDungeonItemEffectConfirm on the previous frame.
        this.m_updateState = this.UpdateDungeonItemEffectConfirm;

        this.OpenWindowDungeonItemEffectConfirm();
    }

    /// <summary>
    /// 状態：ダンジョンアイテム効果確認.
    /// </summary>
    private void UpdateDungeonItemEffectConfirm()
    {
        //ダイアログウィンドウ.
        DialogWindowManager.eButton clickButton = DialogWindowUtil.ClickWindow();

        // YES returns to choosing another item with the buttons restored; any other button closes
        // the whole menu.
        if (clickButton != DialogWindowManager.eButton.INVALID)
        {
            DialogWindowUtil.SetReactionButtonWindow(false);

            if (clickButton == DialogWindowManager.eButton.YES)
            {
                DialogWindowUtil.SetReactionButtonWindow(false);

                // SetupButton is rerun because UpdateUsedItem may have reset the list, so the
                // button list is rebuilt from the current rows.
                DialogWindowUtil.CloseWindow();
                // 反応をもとに戻す.
                this.m_uiDungeonMenu.SetupButton(0);
                this.m_uiDungeonMenu.SetValidButtonReaction(true, true);

                this.m_updateState = this.UpdateDungeonItemUse;
            }else
            {
                this.Close ();
            }
        }
    }

    /// <summary>
    /// 状態：ダンジョンアイテム使用完了.
    /// </summary>
    private void UpdateDungeonItemEnd()
    {

    }
    /// <summary>
    /// 閉じる.
    /// </summary>
    public void Close()
    {
        // Closes any open dialog and the item window, clears the flags and text, and parks the
        // state in an empty method; Open must be called again to reuse the menu.
        DialogWindowUtil.CloseWindow();

        this.m_uiDungeonMenu.CloseItemWindow();

        this.m_bClose   = true;
        this.m_bUseItem = false;
        this.m_textDataList.Clear();

        this.m_updateState = this.UpdateDungeonItemEnd;
    }

    /// <summary>
    /// 閉じたか（呼び出し側で行動変えるため)
    /// </summary>
    public bool IsClose()
    {
        // Stays true from Close until the next Open.
        return this.m_bClose;
    }

    /// <summary>
    /// アイテムを使ったかのか(呼び出し側で判定を変える為)( 使用完了が後なので.)
    /// </summary>
    public bool IsUseItem()
    {
        return this.m_bUseItem;
    }

    /// <summary>
    /// ダンジョンアイテム使用確認設定
    /// </summary>
    private void SetupDungeonItemUseConfirm()
    {
        // 登録先.
        this.m_textDataList.Clear();

        // テキストデータ.
        DialogWindow.TextData textData;

        // Builds two dialog text entries, a title and a body, then opens the yes/no dialog. The
        // body lists only effects with a positive value, so an item with no effects shows just the
        // name line and the header.
        TextDataManager textDataManager = SingletonMono<TextDataManager>.instance;

        textData = new DialogWindow.TextData();
        textData.ObjName   = "TitTxt";
        textData.Text      = textDataManager.GetTextData("d_0000").m_text;
        this.m_textDataList.Add(textData);

        textData = new DialogWindow.TextData();
        textData.ObjName    = "TxtEat";
        ItemData.Param itemParam = this.m_dungeonItemData.ItemData;
        // m_eatSeId is a 1-based index into this key table and into eatSe below, so it must be 1
        // to 3; e.g. 2 selects "d_0002" and "se_043".
        string[] textDataKey = { "d_0001", "d_0002", "d_0003" };
        textData.Text       = string.Format(textDataManager.GetTextData(textDataKey[itemParam.m_eatSeId - 1]).m_text, itemParam.m_name);

        string lf = "\n";
        // Two line breaks leave a blank line between the name line and the effect header.
        textData.Text += lf + lf;

        textData.Text += textDataManager.GetTextData("d_0004").m_text + lf;

        if(itemParam.m_useData.m_recoveryHp > 0)
        {
            textData.Text += string.Format(textDataManager.GetTextData("d_0005").m_text, itemParam.m_useData.m_recoveryHp);
            textData.Text += lf;
        }
        if(itemParam.m_useData.m_recoveryTime > 0)
        {
            textData.Text += string.Format(textDataManager.GetTextData("d_0010").m_text, itemParam.m_useData.m_recoveryTime);
            textData.Text += lf;
        }
        if(itemParam.m_useData.m_recoveryStatusId > 0)
        {
            string abnormalString = AppUtil.GetStringAbnormalNameFromAbnormalId (itemParam.m_useData.m_recoveryStatusId);
            textData.Text += string.Format(textDataManager.GetTextData("d_0006").m_text, abnormalString);
            textData.Text += lf;
        }
        if (itemParam.m_useData.m_hp > 0)
        {
            textData.Text += string.Format(textDataManager.GetTextData("d_0007").m_text, itemParam.m_useData.m_hp);
            textData.Text += lf;
        }
        // Adds one line per rune colour with a positive attack value; index i is named by element
        // id ITEM_ID_RUNE_COLOR_RED + i.
        for (int i = 0; i < AppDefine.RUNE_COLOR_NUM; ++i)
        {
            if (itemParam.m_useData.m_atk[i] <= 0)
            {
                continue;
            }
            string elementString = AppUtil.GetStringElementNameFromElementId (AppDefine.ITEM_ID_RUNE_COLOR_RED + i);
            textData.Text += string.Format(textDataManager.GetTextData("d_0008").m_text, elementString, itemParam.m_useData.m_atk[i]);
            textData.Text += lf;
        }
        // The defence line comes last and gets no trailing line break.
        if (itemParam.m_useData.m_def > 0)
        {
            textData.Text += string.Format(textDataManager.GetTextData("d_0009").m_text, itemParam.m_useData.m_def);
        }

        this.m_textDataList.Add(textData);

        // The sound picked by m_eatSeId is passed to the dialog together with a second, fixed
        // sound.
        string[] eatSe = {"se_042", "se_043", "se_044",};
        DialogWindowUtil.OpenWindow(DialogWindowManager.eType.L_EAT_YES_NO,
                                    this.m_textDataList, 0, eatSe[itemParam.m_eatSeId - 1], "se_003");
    }   

    /// <summary>
    /// ダンジョンアイテム効果確認.
    /// </summary>
    private void SetupDungeonItemEffectConfirm()
    {
        // 登録先.
        this.m_textDataList.Clear();

        // テキストデータ.
        DialogWindow.TextData textData;

        // Builds the result text and applies each effect to the live user and dungeon data in the
        // same pass, so each text line matches a change made right there. The dialog itself is
        // opened later from the text list.
        TextDataManager textDataManager = SingletonMono<TextDataManager>.instance;

        textData = new DialogWindow.TextData();
        textData.ObjName   = "TitTxt";
        textData.Text      = textDataManager.GetTextData("d_0100").m_text;
        this.m_textDataList.Add(textData);

        textData = new DialogWindow.TextData();
        textData.ObjName    = "TxtEat";

        ItemData.Param itemParam = this.m_dungeonItemData.ItemData;
        UserData       userData  = SingletonMono<GameManager>.instance.UserData;

        string lf = "\n";
        // Uses the same 1-based m_eatSeId lookup as the use confirm, but with the result-text
        // keys.
        string[] textDataKey = { "d_0101", "d_0102", "d_0103" };
        textData.Text       = string.Format(textDataManager.GetTextData(textDataKey[itemParam.m_eatSeId - 1]).m_text, itemParam.m_name);
        textData.Text += lf + lf;

        // The item's explanation is formatted into one of two templates, chosen by whether its
        // mood id is the positive type.
        string moodCompleteString = (itemParam.m_moodId == DungeonDefine.MOOD_TYPE_POSITIVE)
            ? textDataManager.GetTextData("d_0109").m_text : textDataManager.GetTextData("d_0110").m_text;
        textData.Text += string.Format(moodCompleteString, itemParam.m_explanation);

        // Three line breaks separate the mood line from the effect lines.
        textData.Text += lf + lf + lf;

        if(itemParam.m_useData.m_recoveryHp > 0)
        {
            textData.Text += string.Format(textDataManager.GetTextData("d_0104").m_text, itemParam.m_useData.m_recoveryHp);
            textData.Text += lf;

            // 実際にHPを回復.
            userData.Hp += itemParam.m_useData.m_recoveryHp;

            // HP is capped at HpMax after healing; e.g. Hp 80, HpMax 100 and recovery 30 give 110,
            // which becomes 100.
            if(userData.Hp > userData.HpMax)
            {
                userData.Hp = userData.HpMax;
            }
        }
        if(itemParam.m_useData.m_recoveryTime > 0)
        {
            textData.Text += string.Format(textDataManager.GetTextData("d_0111").m_text, itemParam.m_useData.m_recoveryTime);
            textData.Text += lf;

            // ダンジョンターン時間を遅延.
            SingletonMono<GameManager>.instance.DungeonDataInfo.FloorTurnNum -= itemParam.m_useData.m_recoveryTime;

            // The floor turn count is floored at zero; e.g. 5 turns with a recovery time of 8 give
            // -3, which becomes 0.
            if(SingletonMono<GameManager>.instance.DungeonDataInfo.FloorTurnNum < 0)
            {
                SingletonMono<GameManager>.instance.DungeonDataInfo.FloorTurnNum = 0;
            }
        }
        // The abnormal state is ended through the manager taken in SetUp.
        if(itemParam.m_useData.m_recoveryStatusId > 0)
        {
            string abnormalString = AppUtil.GetStringAbnormalNameFromAbnormalId (itemParam.m_useData.m_recoveryStatusId);
            textData.Text += string.Format(textDataManager.GetTextData("d_0105").m_text, abnormalString);
            textData.Text += lf;

            // 回復効果があるので異常を終了.
            m_abnormalManager.EndAbnormal(itemParam.m_useData.m_recoveryStatusId);
        }
        if (itemParam.m_useData.m_hp > 0)
        {
            textData.Text += string.Format(textDataManager.GetTextData("d_0106").m_text, itemParam.m_useData.m_hp);
            textData.Text += lf;

            // Max HP and current HP rise by the same amount, so current HP stays the same distance
            // below the maximum and needs no cap.
            userData.HpMax += itemParam.m_useData.m_hp;
            userData.Hp     += itemParam.m_useData.m_hp;
        }
        // Each attack bonus goes to the rune data slot with the same index as the colour named in
        // the text.
        string elementString = string.Empty;
        for (int i = 0; i < AppDefine.RUNE_COLOR_NUM; ++i)
        {
            if (itemParam.m_useData.m_atk[i] <= 0)
            {
                continue;
            }
            elementString = AppUtil.GetStringElementNameFromElementId (AppDefine.ITEM_ID_RUNE_COLOR_RED + i);
            textData.Text += string.Format(textDataManager.GetTextData("d_0107").m_text, elementString, itemParam.m_useData.m_atk[i]);
            textData.Text += lf;

            // ルーンの攻撃力を増加.
            userData.RuneDataArray[i].Attack += itemParam.m_useData.m_atk[i];
        }
        if (itemParam.m_useData.m_def > 0)
        {
            textData.Text += string.Format(textDataManager.GetTextData("d_0108").m_text, itemParam.m_useData.m_def);

            // Defence is added directly, with no cap in this code.
            userData.Defence += itemParam.m_useData.m_def;
        }

        // Only the body is added here; the title added above stays first in the list.
        this.m_textDataList.Add(textData);
    }

    /// <summary>
    /// 使用したアイテムをユーザーデータから削除.
    /// </summary>
    private void UpdateUsedItem()
    {
        // ここで個数を減らす.
        UserData userData = SingletonMono<GameManager>.instance.UserData;

        // Removes one of the item; the HaveNum checked next is read from the ItemInfo object held
        // by the list entry.
        userData.SubItemDungeon(this.m_dungeonItemData.ItemData.m_id, 1);

        // 一個も無い場合は排除.
        if(this.m_dungeonItemData.ItemInfo.HaveNum == 0)
        {
            // When none remain, the entry is dropped, the reference is cleared and the whole list
            // is reset to the new count, since every later row moves up. Otherwise only the
            // clicked row's count label is updated, through the button saved at click time.
            this.m_dungeonItemDataList.Remove(this.m_dungeonItemData);
            this.m_dungeonItemData = null;

            // 開放するアイテムが多いので、リストを1回クリアして再度設定.
            this.m_uiDungeonMenu.ResetItemList(this.m_dungeonItemDataList.Count);
        }else
        {
            this.m_uiDungeonMenu.SetListItemHaveNum(this.m_clickedButton.gameObject, this.m_dungeonItemData.ItemInfo.HaveNum);
        }

        // ステータスバーの更新をここに.
        SingletonMono<UiStatusBar>.instance.UpdateStatus();

        // ダンジョンメニューステータスを更新.
        this.m_uiDungeonMenuStatus.Update();

        this.m_dungeonMenu.PlayHpAlert();
    }

    /// <summary>
    /// ダンジョンアイテム使用完了ウィンドウ.
    /// </summary>
    private void OpenWindowDungeonItemEffectConfirm()
    {
        // Shows the result text built by SetupDungeonItemEffectConfirm; this dialog's buttons are
        // read by UpdateDungeonItemEffectConfirm.
        DialogWindowUtil.OpenWindow(DialogWindowManager.eType.L_EAT_OKA_GOCHI,
                                    this.m_textDataList, 0, "se_002B", "se_003");
    }
}
