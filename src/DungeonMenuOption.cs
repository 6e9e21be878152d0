/*
 * Runs the in-dungeon options window. Setup creates the UI and leaves the state CLOSE, Open shows
 * the window filled from GameManager's OptionData, and Update reads one click per frame. Buttons 0
 * and 1 close the window, while 2 to 5 each flip one option flag and redraw the window; the caller
 * polls IsClose.
 */
using UnityEngine;
using ga;

public class DungeonMenuOption
{
    //---------------------------------------------
    // 定数/列列挙.
    //---------------------------------------------
    // 状態.
    private enum eState
    {
        OPEN,   //オープン.
        CLOSE,  //クローズ.
    }
    //---------------------------------------------

    //---------------------------------------------
    // メンバ変数.
    //---------------------------------------------
    private eState m_state;

    private UiDungeonMenuOption   m_uiOption;   // ダンジョンメニューオプションUi

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public DungeonMenuOption()
    {

    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    public void Setup()
    {
        if(this.m_uiOption == null)
        {
            this.m_uiOption = new UiDungeonMenuOption();
        }

        this.m_uiOption.Setup();
        // 状態初期化.
        this.m_state = eState.CLOSE;
    }

    /// <summary>
    /// 開く.
    /// </summary>
    public void Open()
    {
        this.m_state = eState.OPEN;

        OptionData option = SingletonMono<GameManager>.instance.Option;

        this.m_uiOption.OpenOptionWindow(option);

        // 最初のボタンをセットアップ.
        this.m_uiOption.SetupButton(0);
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    public void Close()
    {
        this.m_state = eState.CLOSE;

        this.m_uiOption.CloseOptionWindow ();
    }


    /// <summary>
    /// 更新.
    /// </summary>
    public void Update()
    {
        int clickId = this.m_uiOption.GetClickId ();

        // Returns early when nothing was clicked, so the ResetButton call at the end runs only
        // after a press.
        if(clickId <= HomeDefine.INVALID_BUTTON_ID)
        {
            return;
        }

        if(clickId == 0 || clickId == 1)
        {
            this.m_state = eState.CLOSE;

            this.Close ();
        }else
        {
            // Flags change on GameManager's OptionData object, and the window is reopened with it
            // so the change shows. An id above 5 changes nothing but still redraws.
            OptionData option = SingletonMono<GameManager>.instance.Option;

            if(clickId == 2)
            {
                option.EnablePerspectiveCamera = !option.EnablePerspectiveCamera;
            }else
            if(clickId == 3)
            {
                option.EnableBGM = !option.EnableBGM;
                // Sound is muted when the flag is off; e.g. turning BGM off sets EnableBGM to
                // false and calls MuteBgm(true).
                SoundUtil.MuteBgm(!option.EnableBGM);
            }else
            if(clickId == 4)
            {
                option.EnableSE = !option.EnableSE;
                SoundUtil.MuteSe(!option.EnableSE);
            }else
            if(clickId == 5)
            {
                option.EnableStoryRead = !option.EnableStoryRead;
            }

            // ウィンドウを再度開く.
            this.m_uiOption.OpenOptionWindow (option);
        }

        // 今回のクリックのリセット処理.
        this.m_uiOption.ResetButton ();
    }

    /// <summary>
    /// 閉じたか.
    /// </summary>
    public bool IsClose()
    {
        // True after Setup and after Close, and false only between Open and a closing click.
        return this.m_state == eState.CLOSE;
    }
}
