/*
 * Drives the go-home menu's three-button panel and its dialogs. Setup finds the panel under the
 * given root and hides it. OpenMenuList sets up the buttons, which also shows the panel, and fills
 * the dungeon name and floor labels, and CloseMenuList hides the panel and closes any dialog. Two
 * separate methods open a dialog asking to go again, one showing a cost and one without.
 */
using System.Collections.Generic;
using UnityEngine;
using ga;

public class UiDungeonMenuGoHome : UiDungeonMenuBase
{
    private GameObject m_root;

    public UiDungeonMenuGoHome()
    {

    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    public void Setup(GameObject i_rootObj)
    {
        // The panel is looked up only on the first call; later calls reuse it even if a different
        // root is passed.
        if(this.m_root == null)
        {
            this.m_root     = i_rootObj.transform.FindChild("ButtonList").gameObject;
        }

        this.SetVisibleUi (false);
    }

    /// <summary>
    /// Ui表示を設定.
    /// </summary>
    public void SetVisibleUi(bool i_bVisible)
    {
        this.m_root.SetActive (i_bVisible);
    }

    /// <summary>
    /// メニューリストを開く.
    /// </summary>
    public void OpenMenuList()
    {
        // The buttons are set up first, which also shows the panel, and then the labels are
        // filled.
        this.SetupButton(0);

        this.SetupText ();
    }

    /// <summary>
    /// メニューリストを閉じる.
    /// </summary>
    public void CloseMenuList()
    {
        this.SetVisibleUi (false);
        this.CloseWindowText ();
    }

    /// <summary>
    /// ボタンをセットアップ.
    /// </summary>
    /// <param name="i_index">選択しておくメニューボタンインデックス.</param>
    public override void SetupButton(int i_index = 0)
    {
        // Buttons are rebuilt in a fixed order, so the click ids are 0 for Button01, 1 for
        // Button02 and 2 for Button03.
        this.ButtonList.Clear();

        // リストの項目の設定.
        // 前への項目を設定
        this.ButtonList.Add(this.m_root.transform.FindChild("Button01").gameObject);

        // メニューの項目設定
        this.ButtonList.Add(this.m_root.transform.FindChild("Button02").gameObject);

        // キャンセルの項目設定.
        this.ButtonList.Add(this.m_root.transform.FindChild("Button03").gameObject);

        // ボタンを有効にする.
        this.SetValidButtonReaction (true, true);

        // 反応リセット.
        this.ResetButton();


        //表示.
        this.m_root.SetActive(true);
    }

    /// <summary>
    /// テキストのセットアップ.
    /// </summary>
    public void SetupText()
    {
        // Reads the current dungeon's generation data from GameManager for the name and floor
        // labels.
        DungeonDataInfo dungeonDataInfo = SingletonMono<GameManager>.instance.DungeonDataInfo;
        
        var dungeonData = dungeonDataInfo.GetDungeonGenerationData.DungeonData;

        TextDataManager textDataManager = SingletonMono<TextDataManager>.instance;

        this.m_root.transform.FindChild("TxtName")
            .gameObject.GetComponent<UILabel>().text      = dungeonData.m_dungeonName;

        // The floor number is formatted into the "d_0704" template.
        this.m_root.transform.FindChild("TxtFloor")
            .gameObject.GetComponent<UILabel>().text      = string.Format(textDataManager.GetTextData("d_0704").m_text, dungeonData.m_floorNum);
    }

    /// <summary>
    /// ダンジョンをもう一度買わせるときのテキストを設定.
    /// </summary>
    public void OpenWindowTextForPurchase(int i_cost)
    {
        // テキストデータリスト.
        List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();

        // テキストデータ.
        DialogWindow.TextData textData;
        // Both texts go into one entry named "Txt": the first text, a blank line, then the cost
        // sentence with i_cost formatted in.
        textData            = new DialogWindow.TextData();
        textData.ObjName    = "Txt";
        TextDataManager textDataManager = SingletonMono<TextDataManager>.instance;
        textData.Text       = textDataManager.GetTextData("d_0700").m_text + "\n\n";
        textData.Text      += string.Format(textDataManager.GetTextData("d_0701").m_text, i_cost);

        textDataList.Add(textData);

        // Opens a purchase-type dialog; the dialog's buttons are read by the caller.
        DialogWindowUtil.OpenWindow(DialogWindowManager.eType.S_PURCHASE, 
                                    textDataList, 0, "se_002B", "se_003");
    }

    /// <summary>
    /// ダンジョンをもう一度行かせるときのテキストを設定(費用無し).
    /// </summary>
    public void OpenWindowTextForFree()
    {
        // テキストデータリスト.
        List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();

        // テキストデータ.
        DialogWindow.TextData textData;
        // Uses the same single-entry layout as the purchase text, but with no cost and a yes/no
        // dialog.
        textData            = new DialogWindow.TextData();
        textData.ObjName    = "Txt";
        TextDataManager textDataManager = SingletonMono<TextDataManager>.instance;
        textData.Text       = textDataManager.GetTextData("d_0702").m_text + "\n\n";
        textData.Text      += textDataManager.GetTextData("d_0703").m_text;

        textDataList.Add(textData);

        DialogWindowUtil.OpenWindow(DialogWindowManager.eType.S_YES_NO, 
                                    textDataList, 0, "se_002B", "se_003");
    }

    /// <summary>
    /// ウィンドウテキストを閉じる.
    /// </summary>
    public void CloseWindowText()
    {
        // Closes whichever dialog DialogWindowUtil has open.
        DialogWindowUtil.CloseWindow();
    }
}
