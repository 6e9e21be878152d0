/*
 * Wraps an options window found at a fixed scene path. Setup creates the window once, binds it and
 * closes it, while Open and Close pass straight through. SetupButton copies the window's buttons
 * into the base button list, so their order becomes the click ids that DungeonMenuOption reacts
 * to.
 */
using UnityEngine;

public class UiDungeonMenuOption : UiDungeonMenuBase
{
    // オプションウィンドウのUi処理.
    UiOptionWindow m_uiOptWindow;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public UiDungeonMenuOption()
    {

    }

    public void Setup()
    {
        if(this.m_uiOptWindow == null)
        {
            this.m_uiOptWindow = new UiOptionWindow();
        }
        // Binding reruns on each call, and the window is then closed so the panel starts hidden.
        this.m_uiOptWindow.Setup("Move/Menu/WinOption");
        // 未使用も処理内で呼んでいるが、明示的に開くことが無い.
        this.m_uiOptWindow.Close ();
    }


    /// <summary>
    /// ボタンのセットアップ.
    /// </summary>
    public override void SetupButton(int i_index = 0)
    {
        // ボタンリストの設定
        this.ButtonList.Clear();

        foreach (GameObject obj in this.m_uiOptWindow.ButtonList)
        {
            // The buttons are added in the window's own order, so the first one has click id 0.
            this.ButtonList.Add(obj);
        }

        // ボタンを有効にする.
        this.SetValidButtonReaction (true, true);

        // 反応リセット.
        this.ResetButton();
    }

    /// <summary>
    /// オプションウィンドウを開く.
    /// </summary>
    public void OpenOptionWindow(OptionData i_option)
    {
        this.m_uiOptWindow.Open (i_option);
    }

    /// <summary>
    /// オプションウィンドウを閉じる.
    /// </summary>
    public void CloseOptionWindow()
    {
        this.m_uiOptWindow.Close ();
    }
}
