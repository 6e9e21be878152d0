/*
 * Base class for home-screen panels. It shows and hides a root object through that object's
 * FadeAnim. It also holds a list of button objects that subclasses fill in SetupButton, and the
 * click, enable, reset and visibility helpers walk that list by index. Requests for the scroll
 * text and the dialog window are passed on to shared singletons. StartBase must run before the
 * list, scroll-text or window helpers are used, because it resolves m_listItem2, its default copy
 * and m_scrollText.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// MonoBehaviour機能ベース
/// </summary>
public class UiHomeBase : BaseMonoBehaviour
{
	public GameObject m_root;		// ルート
	/// <summary>
	/// Path below m_root to the MenuListItem2 object; if left empty, StartBase looks up no list and
	/// m_listItem2 stays null.
	/// </summary>
	public string m_gridObjPath = string.Empty;
	protected MenuListItem2 m_listItem2;
	protected UiScrollText   m_scrollText;
	/// <summary>
	/// A button's position in this list is the ID that GetClickId returns and that GetButton takes.
	/// </summary>
	protected List<GameObject> m_buttonList = new List<GameObject>();


	/// <summary>
	/// 開始
	/// </summary>
	protected override void _Start()
	{
	}


	/// <summary>
	/// 開始共通処理
	/// </summary>
	protected void StartBase()
	{
		if(!m_gridObjPath.Equals(string.Empty))
		{
			m_listItem2 = m_root.transform.FindChild(m_gridObjPath).GetComponent<MenuListItem2>();
			if(m_listItem2 != null)
			{
				m_listItem2.Initialize();
				// Kept so that ResetMenuListItem2 can restore this list after SetMenuListItem2 has
				// pointed m_listItem2 at another one.
				m_defaultListItem2 = m_listItem2;
			}
		}
		// Looked up by an absolute scene path rather than under m_root, so every panel finds the
		// same scroll text object.
		m_scrollText = GameObject.Find("UiHome/ScrollText").GetComponent<UiScrollText>();
	}


	/// <summary>
	/// 更新
	/// </summary>
	protected override void _Update()
	{
	}


	/// <summary>
	/// 画面イン開始
	/// </summary>
	public void StartIn()
	{
		// 表示
		m_root.SetActive(true);

		// アニメ開始
		m_root.GetComponent<FadeAnim>().PlayIn();

		// The root is activated before PlayIn so the fade runs on an active object; the subclass
		// hook runs after the fade has begun.
		_StartIn();
	}


	/// <summary>
	/// StartInで呼ばれる
	/// </summary>
	protected virtual void _StartIn()
	{
	}


	/// <summary>
	/// 画面アウト開始
	/// </summary>
	public void StartOut()
	{
		// The subclass hook runs before the fade-out starts; m_root is not deactivated here.
		_StartOut();

		// アニメ開始
		m_root.GetComponent<FadeAnim>().PlayOut();
	}


	/// <summary>
	/// StartOutで呼ばれる
	/// </summary>
	protected virtual void _StartOut()
	{
	}


	/// <summary>
	/// 画面イン？
	/// </summary>
	public bool IsIn()
	{
		// True while the root's fade animation is still playing.
		return m_root.GetComponent<FadeAnim>().IsPlaying();
	}


	/// <summary>
	/// 画面アウト？
	/// </summary>
	public bool IsOut()
	{
		return m_root.GetComponent<FadeAnim>().IsPlaying();
	}


	/// <summary>
	/// 表示
	/// </summary>
	public void SetVisible(bool i_bVisible)
	{
		m_root.SetActive(i_bVisible);
	}


	#region ボタン系処理
	/// <summary>
	/// クリックされたID取得関数.
	/// </summary>
	public virtual int GetClickId()
	{
		int index = 0;
		// -1 means no button reports a click, which is also the result for an empty list. Example:
		// with three buttons where only the second has IsClick set, the loop breaks at index 1 and
		// returns 1.
		int clickedId = -1;

		// ButtonListからCommonButton取得
		List<GameObject> buttonList = m_buttonList;
		foreach(GameObject buttonInfo in buttonList)
		{
			if(buttonInfo.GetComponent<CommonButton>().IsClick)
			{
				clickedId = index;
				break;
			}

			index++;
		}

		return clickedId;
	}


	/// <summary>
	/// ボタンの取得
	/// </summary>
	public virtual CommonButton GetButton(int i_index)
	{
		// ButtonListからCommonButton取得
		List<GameObject> buttonList = m_buttonList;
		// An index that is negative or at least Count returns null instead of throwing.
		if(i_index < 0 || buttonList.Count <= i_index) return null;

		return buttonList[i_index].GetComponent<CommonButton>();
	}


	/// <summary>
	/// 有効無効の設定
	/// </summary>
	public virtual void SetValidButtonReaction(bool i_valid, bool i_enableScroll=false) 
	{
		List<GameObject> buttonList = m_buttonList;
		foreach(GameObject buttonInfo in buttonList)
		{
			CommonButton cmnButton = buttonInfo.GetComponent<CommonButton>();
			cmnButton.SetValidReaction(i_valid);
		}

		// List scrolling is changed only when i_enableScroll is true; otherwise its current scroll
		// state is left as it is.
		if(m_listItem2 != null && i_enableScroll)
		{ m_listItem2.SetValidScroll(i_valid); }
	}


	/// <summary>
	/// 初期化
	/// </summary>
	public virtual void ResetButton()
	{
		List<GameObject> buttonList = m_buttonList;
		foreach (GameObject buttonInfo in buttonList)
		{
			CommonButton button = buttonInfo.GetComponent<CommonButton>();
			button.ResetState();
		}
	}


	/// <summary>
	/// 表示非表示
	/// </summary>
	public virtual void SetVisibleButton(bool i_bVisible)
	{
		List<GameObject> buttonList = m_buttonList;
		foreach(GameObject buttonInfo in buttonList)
		{
			buttonInfo.SetActive(i_bVisible);
		}
	}


	/// <summary>
	/// ボタンリスト
	/// </summary>
	protected virtual List<GameObject> ButtonList{ get{ return m_buttonList; } }


	/// <summary>
	/// ボタンリストのクリア
	/// </summary>
	public virtual void ClearButtonList()
	{
		m_buttonList.Clear();
	}


	/// <summary>
	/// ボタンリストの作成
	/// </summary>
	public virtual void SetupButton(int i_index=0)
	{
	}
	#endregion

	#region リスト系
	private MenuListItem2 m_defaultListItem2;


	/// <summary>
	/// The list helpers act on this list until ResetMenuListItem2 is called.
	/// </summary>
	public void SetMenuListItem2(MenuListItem2 i_menuList){ m_listItem2 = i_menuList; }
	public void ResetMenuListItem2(){ m_listItem2 = m_defaultListItem2; }
	#endregion

	#region スクロールテキスト
	/// <summary>
	/// スクロールテキストの再生
	/// </summary>
	public void PlayScrollText(string i_stringId)
	{
		// テキストデータ
		TextData.Param textData = ga.SingletonMono<TextDataManager>.instance.GetTextData(i_stringId);
		string schTxt = string.Empty;
		// If the ID is not found, the text stays empty and the scroll text still plays with
		// nothing shown.
		if(textData != null)
		{ schTxt = textData.m_text; }
		m_scrollText.SetText(schTxt);
		m_scrollText.Play();
	}

	/// <summary>
	/// スクロールテキストの停止
	/// </summary>
	public void PauseScrollText()
	{
		m_scrollText.Pause();
	}

	/// <summary>
	/// スクロールテキストの再開
	/// </summary>
	public void ResumeScrollText()
	{
		m_scrollText.Resume();
	}
	#endregion



	#region HomeMenu表示関連
	// HomeMenu参照データ
	public HomeButton HomeButton
	{
		get{ return (m_homeButton); }
		set{ m_homeButton = value; }
	}
	private HomeButton m_homeButton;
	#endregion

	#region ウインドウ
	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	public void OpenWindow(DialogWindowManager.eType i_type, List<DialogWindow.TextData> i_textData, string webViewUrl = null)
	{
		ga.SingletonMono<DialogWindowManager>.instance.Open(i_type, i_textData, "se_002B", "se_003", webViewUrl);
		// Window buttons are made responsive each time a window opens.
		SetReactionButtonWindow(true);
	}


	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	public void CloseWindow()
	{
		ga.SingletonMono<DialogWindowManager>.instance.Close();
	}


	/// <summary>
	/// ウィンドウのクリックチェック
	/// </summary>
	public DialogWindowManager.eButton ClickWindow()
	{
		return ga.SingletonMono<DialogWindowManager>.instance.GetClickButton();
	}


	/// <summary>
	/// ウィンドウのボタン取得
	/// </summary>
	public CommonButton GetButtonWindow(DialogWindowManager.eButton i_button)
	{
		return ga.SingletonMono<DialogWindowManager>.instance.GetButton(i_button);
	}


	// ウインドウのボタンの反応のＯＮ／ＯＦＦ
	public void SetReactionButtonWindow(bool i_bValid)
	{
		ga.SingletonMono<DialogWindowManager>.instance.SetValidReactionButton(i_bValid);
	}


	// ウインドウのボタン状態リセット
	public void ResetStateButtonWindow()
	{
		ga.SingletonMono<DialogWindowManager>.instance.ResetStateButton();
	}
	#endregion
}
