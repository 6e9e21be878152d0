/*
 * Drives the game's shared modal dialogs as a single scene-wide component. On Start it looks up
 * the small, middle, large and web-view windows under the common UI panel and caches their
 * sub-panels. Open picks one of those windows by dialog type, switches its sub-panels, fills a
 * SetupData with button and text entries, and records in m_buttonResult which child object stands
 * for each logical eButton. The button queries, the reaction toggles, and the shop, slider, entry
 * and effect setters all act on m_uiWindow, the window chosen by the latest Open, so they only
 * make sense after an Open of a matching type. OpenEx instead takes a PanelWindowS object from
 * ResourceManager and leaves the shared state alone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ga;

/** ダイアログ用ウィンドウのマネージャー.<br>
  * @history 2013/10/21 Add comment.
  */
public class DialogWindowManager : SingletonMono<DialogWindowManager>
{
	#region 定数
    /// <summary>
    /// Open uses this as its default click sound, and CreateButtonData attaches it to confirm-side
    /// buttons. OpenEx spells the same literal out rather than referring to this constant.
    /// </summary>
    public const string DefaultClickSeCode = "se_002B"; //!< デフォルトの選択音.
    /// <summary>
    /// Open uses this as its default cancel sound, given to cancel-side buttons and to every
    /// ButtonX that Open registers.
    /// </summary>
    public const string DefaultCencelSeCode = "se_003"; //!< デフォルトのキャンセル音.
	#endregion

	#region enum
	/** ボタン種類.
	  */
	public enum eButton
	{
		/// <summary>
		/// These are the logical buttons that callers see. Each Open case maps a subset of them to
		/// child object names in m_buttonResult. INVALID is what GetClickButton returns when the
		/// clicked object matches none of them.
		/// </summary>
		YES,
		NO,
		C,
		CLOSE,
        MONSTER_DETAIL,
		OPEN_KEYBOARD,
		ITEM_LIST,
		INVALID,
	};

	/** エフェクト種類.
	  */
	public enum eS_Effect
	{
		/// <summary>
		/// Selects one of the small window's effects. StartEffectWindowS maps RARE, S_RARE and
		/// LEGEND to effect indices 0, 1 and 2.
		/// </summary>
		RARE,
		S_RARE,
		LEGEND,
		NUM,
	};

	/** ダイアログの種類.
	  */
	public enum eType
	{
		/// <summary>
		/// The prefix gives the window Open uses: S_ means the small window, L_ the large, M_ the
		/// middle, and WEBVIEW the web-view window. INVALID is the starting value of
		/// m_lastWindowType, so the first Open with a real type always runs Close.
		/// </summary>
		S_YES_NO,		//!< スモール, はい/いいえ.
		S_PURCHASE,		//!< スモール.
		S_PURCHASE_NOT_ENOUGH, //!< スモール.
		S_OK,			//!< スモール, OK.
		S_OK_ONLY,		//!< スモール.
		S_NO_BUTTON,	//!< スモール.
		L_YES_NO,		//!< ラージ.
		L_OK,			//!< ラージ.
		L_OK_NONE_TITLE,//!< ラージ.
		L_MONSTER,		//!< ラージ.
        L_MONSTER_IMAGE,//!< ラージ.エネミー大画像表示.
		L_EAT_YES_NO,	//!< ラージ.
		L_EAT_OKA_GOCHI,//!< ラージ.
		M_SHOP,			//!< ミドル//ショップ変更.
		M_QUEST,		//!< ミドル//受注.
		M_QUEST_RECIEVE_REWARD,	//!< ミドル//報酬取得確認.
		M_NAME_ENTRY,	//!< ミドル//名前入力.
		M_SERIAL_CODE_ENTRY,//!< ミドル//シリアルコード入力.
		M_CONTINUE,		//!< ミドル//コンティニュー.
		WEBVIEW,		//!< WEBVIEW
		NUM,
		INVALID,
	};
	#endregion

	#region Private変数
	/// <summary>
	/// This is the root panel found in Start, and every window below is a child of it.
	/// </summary>
	GameObject m_windowObj;			//!< ダイアログ用GameObject.
	/// <summary>
	/// Set by the Open switch and not cleared by Close. It is null only before the first Open,
	/// which IsOpen checks for.
	/// </summary>
	DialogWindow m_uiWindow;		//!< 表示中の(していた）ダイアログ.
	DialogWindow m_uiWindowS;		//!< Smallダイアログ.
	DialogWindow m_uiWindowL;		//!< Largeダイアログ.
	DialogWindow m_uiWindowM;		//!< Mideleダイアログ.
	DialogWindowWebView m_uiWindowWebView;	//!< Webviewダイアログ.
    GameObject m_uiShop;            //!< ミドルダイアログ内ショップ.
    GameObject m_uiQuest;			//!< ミドルダイアログ内クエスト.
    GameObject m_uiNameEntry;		//!< ミドルダイアログ内名前入力.
    GameObject m_uiMonsterDetail;	//!< ラージダイアログ内モンスター詳細.
    GameObject m_uiMonsterImageDetail;	//!< ラージダイアログ内モンスター大画像.
    GameObject m_uiMonsterImageAtlasObj;    //!< ラージダイアログ内モンスター大画像.
    GameObject m_uiMonsterIconAtlasObj;     //!< ラージダイアログ内モンスター小画像.
	GameObject m_uiContinue;		//!< ミドルダイアログ内コンティニュー.
	/// <summary>
	/// Assigned only when M_SHOP is opened, so SetSliderValue and GetSliderValue need that to have
	/// happened first.
	/// </summary>
	UISlider m_slider;				//!< スライダーアイテム数変更用.

	/// <summary>
	/// Maps each logical button of the current dialog to its child object name; after S_YES_NO it
	/// holds NO→ButtonL, YES→ButtonR and CLOSE→ButtonX. Open and Close both clear it, because
	/// Dictionary.Add throws on a duplicate key and a reopen without a clear would fail.
	/// </summary>
	Dictionary<eButton, string> m_buttonResult = new Dictionary<eButton, string>();	//!< ボタン情報(マネージャー用ボタンenumで返す用).

	/// <summary>
	/// A value of -1 means no effect is running. StartEffectWindowS sets it to 0, 1 or 2, and
	/// StopEffectWindowS puts it back to -1.
	/// </summary>
	int m_effectIndex = -1;
    /// <summary>
    /// Only set to false inside this class, by Close and by a same-type reopen. Setting it to true
    /// is left to callers through IsOpenErrWindow.
    /// </summary>
    bool m_bOpenErrWindow;          //!< エラーウインドウが表示されているかどうか.
    /// <summary>
    /// SetMonsterIcon and SetMonsterImage set this to false once their asset has loaded. Raising it
    /// to true is left to callers through the property.
    /// </summary>
    bool m_bLoadingMonsterImage;    //!< モンスター選択ウインドウ開いてアセットバンドル取得完了しているか.
	/// <summary>
	/// Open compares against this to choose between a light reset and a full Close. Close does not
	/// reset it, so reopening the last type after a Close still takes the light path.
	/// </summary>
	eType m_lastWindowType = eType.INVALID;	//!< 最後に開いたダイアログの種類.
	#endregion

	#region プロパティ
	/** IsOpenErrWindow プロパティ.<br>
	  * @memo 指定セット.
	  * @history 2016/02/29 Add comment.
	  */
	public bool IsOpenErrWindow {
		get{ return m_bOpenErrWindow; }
		set{ m_bOpenErrWindow = value; }
	}

	/** IsLoadingMonsterImage プロパティ.<br>
	  * @memo 指定セット.
	  * @history 2016/03/02 Add comment.
	  */
	public bool IsLoadingMonsterImage {
		get{ return m_bLoadingMonsterImage; }
		set{ m_bLoadingMonsterImage = value; }
	}

	#endregion

	#region Public関数
	/** ダイアログを開く.
	  * @param i_ean_type ダイアログ毎に用意されている種類.
	  * @param i_textData ダイアログに表示するテキスト(Dictionaryから代入される.).
	  * @param i_clickSeCode クリック音.
	  * @param i_cancelSeCode キャンセル音.
	  * @history 2013/11/08 Add comment.
	  */
	public void Open(eType i_type, List<DialogWindow.TextData> i_textDataList, string i_clickSeCode = DefaultClickSeCode, string i_cancelSeCode = DefaultCencelSeCode, string webViewUrl = null)
	{
		// Same type as last time means the same window object is reused. Only the button map and
		// the error flag are reset, and the window is not closed; ResetState and Open at the end
		// reinitialise it.
		if( i_type == this.m_lastWindowType ){
			if (m_buttonResult!=null) {
				m_buttonResult.Clear ();
			}
			m_bOpenErrWindow = false;
		}else{
			// A different type closes whatever window was last shown, which also clears the map
			// and the error flag.
			Close();
		}
		m_lastWindowType = i_type;

		DialogWindow.SetupData setupData = new DialogWindow.SetupData();
		DialogWindow.ButtonData buttonData = null;

		// Each case switches the window's sub-panels, registers the buttons it uses in both
		// setupData and m_buttonResult, and sets m_uiWindow. Buttons a case does not list stay out
		// of the map, so GetButton returns null for them.
		switch( i_type )
		{
		case eType.S_YES_NO:
			SetTypeWindowS(i_type);
			{// buttonL
				// In every case, cancel-side buttons get i_cancelSeCode and confirm-side buttons
				// get i_clickSeCode.
				buttonData = CreateButtonData("ButtonL", "TxtL", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.NO, buttonData.ObjName);
			}
			{// buttonR
				buttonData = CreateButtonData("ButtonR", "TxtR", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.YES, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			{// buttonA非表示
				// TxtApple is shared by all small-window types and only the purchase types fill
				// it, so the other types hide it to keep earlier purchase text off screen.
				m_uiWindowS.transform.FindChild("Button/TxtApple").gameObject.SetActive(false);
			}
			m_uiWindow = m_uiWindowS;
			break;
		case eType.S_PURCHASE:
			SetTypeWindowS(i_type);
			{// buttonBuy
				buttonData = CreateButtonData("ButtonBuy", "TxtBuy", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.YES, buttonData.ObjName);
			}
			{// buttonL
				buttonData = CreateButtonData("ButtonL", "TxtL", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.NO, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			{// buttonA表示
				GameObject txtObj = m_uiWindowS.transform.FindChild("Button/TxtApple").gameObject;
				// The label text is read from TextDataManager by key on each open, so it follows
				// whatever text data is loaded.
				txtObj.transform.GetComponent<UILabel>().text = SingletonMono<TextDataManager>.instance.GetTextData("c_0409").m_text;
				txtObj.SetActive(true);
			}
			m_uiWindow = m_uiWindowS;
			break;
		case eType.S_PURCHASE_NOT_ENOUGH:
			SetTypeWindowS(i_type);
			{// buttonBuy
				buttonData = CreateButtonData("ButtonBuy", "TxtBuy", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.YES, buttonData.ObjName);
			}
			{// buttonL
				buttonData = CreateButtonData("ButtonL", "TxtL", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.NO, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			{// buttonA表示
				GameObject txtObj = m_uiWindowS.transform.FindChild("Button/TxtApple").gameObject;
				// Same layout as S_PURCHASE; only the text key written to TxtApple differs.
				txtObj.transform.GetComponent<UILabel>().text = SingletonMono<TextDataManager>.instance.GetTextData("c_0410").m_text;
				txtObj.SetActive(true);
			}
			m_uiWindow = m_uiWindowS;
			break;
		case eType.S_OK:
			SetTypeWindowS(i_type);
			{// buttonC
				buttonData = CreateButtonData("ButtonC", "TxtC", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.C, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			{// buttonA非表示
				m_uiWindowS.transform.FindChild("Button/TxtApple").gameObject.SetActive(false);
			}
			m_uiWindow = m_uiWindowS;
			break;
		case eType.S_OK_ONLY:
			// There is no ButtonX here, so the dialog is dismissed only through ButtonC.
			// SetTypeWindowS also hides the Black object for this type.
			SetTypeWindowS(i_type);
			{// buttonC
				buttonData = CreateButtonData("ButtonC", "TxtC", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.C, buttonData.ObjName);
			}
			{// buttonA非表示
				m_uiWindowS.transform.FindChild("Button/TxtApple").gameObject.SetActive(false);
			}
			m_uiWindow = m_uiWindowS;
			break;
		case eType.S_NO_BUTTON:
			// No buttons are registered, so GetClickButton can only return INVALID and
			// IsValidReactionButton returns false.
			SetTypeWindowS(i_type);
			m_uiWindow = m_uiWindowS;
			break;
		case eType.L_YES_NO:
			SetTypeWindowL(eType.L_YES_NO);
			{// buttonL
				buttonData = CreateButtonData("ButtonL", "TxtL", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.NO, buttonData.ObjName);
			}
			{// buttonR
				buttonData = CreateButtonData("ButtonR", "TxtR", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.YES, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			m_uiWindow = m_uiWindowL;
			break;
		case eType.L_OK:
			SetTypeWindowL(eType.L_OK);
			{// buttonC
				buttonData = CreateButtonData("ButtonC", "TxtC", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.C, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			m_uiWindow = m_uiWindowL;
			break;
		case eType.L_OK_NONE_TITLE:
			SetTypeWindowL(eType.L_OK_NONE_TITLE);
			{// buttonC
				buttonData = CreateButtonData("ButtonC", "TxtC", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.C, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			m_uiWindow = m_uiWindowL;
			break;
		case eType.L_MONSTER:
			SetTypeWindowL(eType.L_MONSTER);
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			{// buttonC
				// The registration order here differs from the yes/no types. GetClickButton
				// matches by name, so the order has no effect on the result.
				buttonData = CreateButtonData("ButtonC", "TxtC", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.C, buttonData.ObjName);
			}
			{// buttonBase
                // MonsterBase is the area that holds MonsterIcon, which SetMonsterIcon fills. It
                // is also registered as a button, and a tap on it reports MONSTER_DETAIL.
                buttonData = CreateButtonData("MonsterBase", "TxtC", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add( eButton.MONSTER_DETAIL, buttonData.ObjName);
			}
			m_uiWindow = m_uiWindowL;
			break;
        case eType.L_MONSTER_IMAGE:
            SetTypeWindowL(eType.L_MONSTER_IMAGE);
            //モンスター大画像表示ウインドウは[×][もどる]ボタン両方で閉じる
            {// buttonX
                buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
                setupData.ButtonDataList.Add(buttonData);
                m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
            }
            {// buttonC
                buttonData = CreateButtonData("ButtonC", "TxtC", i_clickSeCode);
                setupData.ButtonDataList.Add(buttonData);
                m_buttonResult.Add(eButton.C, buttonData.ObjName);
            }
            m_uiWindow = m_uiWindowL;
            break;
		case eType.L_EAT_YES_NO:
			SetTypeWindowL(eType.L_EAT_YES_NO);
			{// buttonL
				buttonData = CreateButtonData("ButtonL", "TxtL", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.NO, buttonData.ObjName);
			}
			{// buttonR
				buttonData = CreateButtonData("ButtonR", "TxtR", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.YES, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			m_uiWindow = m_uiWindowL;
			break;
		case eType.L_EAT_OKA_GOCHI:
			SetTypeWindowL(eType.L_EAT_OKA_GOCHI);
			{// buttonL
				// The label object names differ from the plain yes/no case, so this dialog's texts
				// go to their own labels.
				buttonData = CreateButtonData("ButtonL", "TxtEetL", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.NO, buttonData.ObjName);
			}
			{// buttonR
				buttonData = CreateButtonData("ButtonR", "TxtEatR", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.YES, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			m_uiWindow = m_uiWindowL;
			break;
		case eType.M_SHOP:
			SetTypeWindowM(eType.M_SHOP);
			{// buttonL
				buttonData = CreateButtonData("ButtonL", "TxtL", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.NO, buttonData.ObjName);
			}
			{// buttonR
				buttonData = CreateButtonData("ButtonR", "TxtR", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.YES, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			// The slider is looked up again on every shop open and cached for SetSliderValue and
			// GetSliderValue.
			m_slider = m_uiShop.transform.FindChild("Slider").GetComponent<UISlider>();
			m_uiWindowM.transform.FindChild("Button/TxtApple").gameObject.SetActive(false);
			m_uiWindow = m_uiWindowM;
			break;
		case eType.M_QUEST:
			SetTypeWindowM(eType.M_QUEST);
			{// buttonC
				buttonData = CreateButtonData("ButtonC", "TxtC", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.C, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			{// 非表示.
				m_uiWindowM.transform.FindChild("Button/TxtApple").gameObject.SetActive(false);
			}
			m_uiWindow = m_uiWindowM;
			break;
		case eType.M_QUEST_RECIEVE_REWARD:
			// Reuses the quest panel layout, while the reward buttons write to their own label
			// names TxtQuestR and TxtQuestL.
			SetTypeWindowM(eType.M_QUEST);
			{// buttonR
				buttonData = CreateButtonData("ButtonR", "TxtQuestR", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.YES, buttonData.ObjName);
			}
			{// buttonL
				buttonData = CreateButtonData("ButtonL", "TxtQuestL", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.NO, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			{// 非表示.
				m_uiWindowM.transform.FindChild("Button/TxtApple").gameObject.SetActive(false);
			}
			m_uiWindow = m_uiWindowM;
			break;
		case eType.M_NAME_ENTRY:
			SetTypeWindowM(eType.M_NAME_ENTRY);
			{// buttonC
				buttonData = CreateButtonData("ButtonC", "TxtC", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.C, buttonData.ObjName);
			}
			{// Entry
				// The entry field is registered as a button, so a tap on it reports OPEN_KEYBOARD.
				// SetEntryInputString writes the typed text back into EntryTxt.
				buttonData = CreateButtonData("EntrySpace", "EntryTxt", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.OPEN_KEYBOARD, buttonData.ObjName);
			}
			{// 非表示
				m_uiWindowM.transform.FindChild("Button/TxtApple").gameObject.SetActive(false);
			}
			m_uiWindow = m_uiWindowM;
			break;
		case eType.M_SERIAL_CODE_ENTRY:
			// Shares the Entry panel with M_NAME_ENTRY but adds ButtonX so the dialog can be
			// cancelled.
			SetTypeWindowM(eType.M_SERIAL_CODE_ENTRY);
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			{// buttonC
				buttonData = CreateButtonData("ButtonC", "TxtC", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.C, buttonData.ObjName);
			}
			{// Entry
				buttonData = CreateButtonData("EntrySpace", "EntryTxt", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.OPEN_KEYBOARD, buttonData.ObjName);
			}
			{// 非表示
				m_uiWindowM.transform.FindChild("Button/TxtApple").gameObject.SetActive(false);
			}
			m_uiWindow = m_uiWindowM;
			break;
		case eType.M_CONTINUE:
			SetTypeWindowM(eType.M_CONTINUE);
			{// buttonBuy
				buttonData = CreateButtonData("ButtonBuy", "TxtBuy", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.YES, buttonData.ObjName);
			}
			{// buttonL
				buttonData = CreateButtonData("ButtonL", "TxtL", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.NO, buttonData.ObjName);
			}
			{// buttonX
				buttonData = CreateButtonData("ButtonX", "TxtC", i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			{// アイテムボタン追加.
				// A fourth button that reports ITEM_LIST, registered alongside the purchase-style
				// buttons.
				buttonData = CreateButtonData("ButtonItem", "TxtItem", i_clickSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.ITEM_LIST, buttonData.ObjName);
			}
			{// buttonA表示
				GameObject txtObj = m_uiWindowM.transform.FindChild("Button/TxtApple").gameObject;
				txtObj.transform.GetComponent<UILabel>().text = SingletonMono<TextDataManager>.instance.GetTextData("c_0409").m_text;
				txtObj.SetActive(true);
			}
			m_uiWindow = m_uiWindowM;
			break;
		case eType.WEBVIEW:
			// The web-view window needs no sub-panel setup. Its single close button has a null
			// label name, which CreateButtonData passes through as is.
			SetTypeWindowW();
			{// buttonX
				buttonData = CreateButtonData("ButtonX", null, i_cancelSeCode);
				setupData.ButtonDataList.Add(buttonData);
				m_buttonResult.Add(eButton.CLOSE, buttonData.ObjName);
			}
			// The DialogWindowWebView is stored in the DialogWindow field, so every later query
			// goes to it through the DialogWindow members.
			m_uiWindow = m_uiWindowWebView;
			break;
		}

		// テキスト.
		foreach( DialogWindow.TextData textData in i_textDataList )
		{
			setupData.TextDataList.Add( textData );
		}

		// webview
		setupData.WebViewUrl = webViewUrl;

		// ResetState runs before Open so the window is reset even on a same-type reopen, where
		// Close was skipped.
		m_uiWindow.ResetState();
		m_uiWindow.Open(setupData);
	}
	/** ダイアログを開く.<br>
	  * @memo 生成したダイアログのGameObjectを返す.
	  * @param i_ean_type ダイアログ毎に用意されている種類.
	  * @param i_textData ダイアログに表示するテキスト(Dictionaryから代入される.).
	  * @param i_depth ダイアログのDepth.
	  * @param i_clickSeCode クリック音.
	  * @param i_cancelSeCode キャンセル音.
	  * @history 2014/03/13 Add comment.
	  * @history 2014/03/19 Copy.
	  */
	public GameObject OpenEx(eType i_type, List<DialogWindow.TextData> i_textDataList, int i_depth = 900, string i_clickSeCode = "se_002B", string i_cancelSeCode = "se_003") {
		GameObject obj = null;
		DialogWindow win = null;
		GameObject windowObj = GameObject.Find( "CommonObject/UiCommon" );

		DialogWindow.SetupData setupData = new DialogWindow.SetupData( );
		DialogWindow.ButtonData buttonData = null;

		switch( i_type ) {
		case eType.S_YES_NO:
			break;
		case eType.S_PURCHASE:
			break;
		case eType.S_PURCHASE_NOT_ENOUGH:
			break;
		case eType.S_OK:
			obj = SingletonMono<ResourceManager>.instance.Load( "PanelWindowS" ) as GameObject;
			obj.transform.parent = windowObj.transform;
			win = obj.transform.FindChild( "WindowSmall" ).GetComponent<DialogWindow>( );
			{// buttonC
				buttonData = CreateButtonData( "ButtonC", "TxtC", i_clickSeCode );
				setupData.ButtonDataList.Add( buttonData );
			}
			{// buttonX
				buttonData = CreateButtonData( "ButtonX", "TxtC", i_cancelSeCode );
				setupData.ButtonDataList.Add( buttonData );
			}
			{// buttonA非表示
				// TxtApple is hidden on the loaded window's own child, not on m_uiWindowS.
				win.transform.FindChild( "Button/TxtApple" ).gameObject.SetActive( false );
			}
			break;
		case eType.S_OK_ONLY:
			break;
		case eType.S_NO_BUTTON:
			break;
		case eType.L_YES_NO:
			break;
		case eType.L_OK:
			break;
		case eType.L_OK_NONE_TITLE:
			break;
		case eType.L_MONSTER:
			break;
		case eType.L_MONSTER_IMAGE:
			break;
		case eType.L_EAT_YES_NO:
			break;
		case eType.L_EAT_OKA_GOCHI:
			break;
		case eType.M_SHOP:
			break;
		case eType.M_QUEST:
			break;
		case eType.M_QUEST_RECIEVE_REWARD:
			break;
		case eType.M_NAME_ENTRY:
			break;
		case eType.M_SERIAL_CODE_ENTRY:
			break;
		}

		// テキスト.
		foreach( DialogWindow.TextData textData in i_textDataList ) {
			setupData.TextDataList.Add( textData );
		}

		win.ResetState( );
		win.Open( setupData );

		// Depth is set on the returned object's UIPanel, so this dialog sorts against other panels
		// by i_depth.
		obj.GetComponent<UIPanel>().depth = i_depth;

		return obj;
	}
	/** ダイアログを閉じる.
	  * @history 2013/11/08 Add comment.
	  */
	public void Close()
	{
		// The map is cleared first so names left from the previous dialog cannot match a later
		// click.
		if (m_buttonResult!=null) {
			m_buttonResult.Clear ();
		}

        // m_uiWindow is null only before the first Open.
        if( m_uiWindow != null )
            m_uiWindow.Close();

        m_bOpenErrWindow = false;
	}

	/** クリックされたボタンを参照する.
	  * @return クリックされたボタンの種類.
	  * @history 2013/11/08 Add comment.
	  */
	public eButton GetClickButton()
	{
		// This is a reverse lookup: the current window reports the clicked object's name, and the
		// map is searched for the logical button bound to it. In S_YES_NO a click on ButtonR
		// returns YES. A name not in the map, including null, gives INVALID.
		string buttonName = m_uiWindow.GetClickButtonName();

		foreach(eButton keyButton in m_buttonResult.Keys)
		{
			if( m_buttonResult[keyButton].Equals(buttonName) )
			{
				return keyButton;
			}
		}

		return eButton.INVALID;
	}

	/** ボタンを参照する.
	  * @memo 該当ボタンが存在しない場合、Nullを返す.
	  * @param i_button ボタンの種類.
	  * @return ボタン.
	  * @history 2013/11/08 Add comment.
	  */
	public CommonButton GetButton(eButton i_button)
	{
		// A button that is not registered in the map for the current dialog returns null.
		// Callers must check for null.
		if( !m_buttonResult.ContainsKey(i_button) )
			return null;	// 素直に返し値使ってくだされ.

		// Looks up the object name for the logical button, then asks the current window for the
		// CommonButton with that name.
		return m_uiWindow.GetButtonFromName(m_buttonResult[i_button]);
	}

	/** ボタンの反応を有効にする.
	  * @param bValid trueで有効.falseで無効.
	  * @history 2013/11/08 Add comment.
	  */
	public void SetValidReactionButton(bool i_bValid)
	{
		// Applies to every registered button of the current dialog. With an empty map, as for
		// S_NO_BUTTON, it does nothing.
		foreach(eButton keyButton in m_buttonResult.Keys)
		{
			m_uiWindow.GetButtonFromName(m_buttonResult[keyButton]).SetValidReaction(i_bValid);
		}
	}
	/** ボタンの反応が有効かどうかを返す.
	  * @return 反応が有効ならばtrue.
	  * @history 2013/11/08 Add comment.
	  */
	public bool IsValidReactionButton()
	{
		bool valid = false;

		// 一個確認して、全部同じはずなので抜ける
		foreach(eButton keyButton in m_buttonResult.Keys)
		{
			valid = m_uiWindow.GetButtonFromName(m_buttonResult[keyButton]).IsValidReaction();
			break;
		}

		// With an empty map the loop body never runs, so false is returned.
		return valid;
	}

	/** ボタンの状態をリセットする.
	  * @history 2014/01/15 Add comment.
	  */
	public void ResetStateButton() {
		// Resets each registered button, and children that were not registered are left as they
		// are.
		foreach( eButton keyButton in m_buttonResult.Keys ) {
			m_uiWindow.GetButtonFromName( m_buttonResult[keyButton] ).ResetState( );
		}
	}

	/** モンスターアイコンを指定.
	  * @param i_iconName アイコン名.
	  * @history 2014/04/07 Add.
	  */ 
	public IEnumerator SetMonsterIcon( string i_iconName, int i_enemyId ) {
		// DestroyMonsterIcon first unloads every monster asset, and the icon stays hidden until
		// the new asset is in the pool.
		GameObject iconObj = m_uiMonsterDetail.transform.FindChild( "MonsterBase/MonsterIcon" ).gameObject;
		DestroyMonsterIcon( );
		iconObj.SetActive( false );
		// Waits for the download coroutine to finish before reading the pool. This method must
		// itself be run through StartCoroutine, since a plain call only creates the iterator.
		yield return StartCoroutine(SingletonMono<AssetBundleManager>.instance.DownloadAndLoadAssetForMonster( i_enemyId ));
		Object assetObj = SingletonMono<AssetBundleManager>.instance.GetAssetFromPoolForMonster ( i_enemyId);
		iconObj.SetActive( true );
		AppUtil.ChangeAtlas( iconObj, assetObj );
		// The sprite name is taken from the asset object's own name.
		AppUtil.ChangeSprite( iconObj, assetObj.name );
		IsLoadingMonsterImage = false;		// モンスター画像取得終了.
	}

	public void DestroyMonsterIcon() {
		// Unloads all monster assets, not only the icon's, so it also drops a large image loaded
		// by SetMonsterImage; DestroyMonsterImage does the same.
		SingletonMono<AssetBundleManager>.instance.UnloadForMonsterAll();
	}

	/** モンスター大画像を指定.
	  * @param i_iconName アイコン名.
	  * @history 2014/04/24 Add.
	  * @history 2014/07/17 アセットバンドルから取得に対応.
	  */ 
	public IEnumerator SetMonsterImage( string i_iconName, int i_enemyId ) {
		// Follows the same sequence as SetMonsterIcon, but on the MonsterGraphic panel. Here the
		// panel is shown again before the asset is read from the pool.
		DestroyMonsterImage( );
		m_uiMonsterImageDetail.SetActive( false );
		yield return StartCoroutine(SingletonMono<AssetBundleManager>.instance.DownloadAndLoadAssetForMonster( i_enemyId ));
		m_uiMonsterImageDetail.SetActive( true );
		Object assetObj = SingletonMono<AssetBundleManager>.instance.GetAssetFromPoolForMonster (i_enemyId );
		AppUtil.ChangeAtlas( m_uiMonsterImageDetail, assetObj );
		AppUtil.ChangeSprite( m_uiMonsterImageDetail, assetObj.name );
		IsLoadingMonsterImage = false;		// モンスター画像取得終了.
	}

	public void DestroyMonsterImage() {
		SingletonMono<AssetBundleManager>.instance.UnloadForMonsterAll();
	}

	/** スライダーの現在値を設定.
	  * @history 2014/03/30 Add comment.
	  */
	public void SetSliderValue(float i_value)
	{
		// Needs M_SHOP to have been opened, since m_slider is only assigned there.
		m_slider.value = i_value;
	}
	/** スライダーの現在値を取得.
	  * @return スライダーの現在値.
	  * @history 2014/03/30 Add comment.
	  */
	public float GetSliderValue()
	{
		return m_slider.value;
	}
	/** ショップの最大数でテキスト表示.
	  * @param i_max .
	  * @history 2014/03/31 Add comment.
	  */
	public void SetShopItemMax(int i_max)
	{
        TextDataManager textDataManager = SingletonMono<TextDataManager>.instance;
		DialogWindow.TextData textData = new DialogWindow.TextData();
		textData.ObjName = "ShopTxtMax";
		// Formats the count into the h_0408 template and writes it to the ShopTxtMax label.
		// SetShopItemNum uses the same template for ShopTxtNumber.
		textData.Text = string.Format(textDataManager.GetTextData("h_0408").m_text, i_max);
		m_uiWindow.SetText(textData);
	}
	/** ショップのアイテム数でテキスト表示.
	  * @param i_number .
	  * @history 2014/03/31 Add comment.
	  */
	public void SetShopItemNum(int i_num)
	{
        TextDataManager textDataManager = SingletonMono<TextDataManager>.instance;
		DialogWindow.TextData textData = new DialogWindow.TextData();
		textData.ObjName = "ShopTxtNumber";
		// The same template as SetShopItemMax, sent to a different label.
		textData.Text = string.Format(textDataManager.GetTextData("h_0408").m_text, i_num);
		m_uiWindow.SetText(textData);
	}
	/** ショップの値段
	  * @param i_price .
	  * @param i_bBuy .
	  * @history 2014/03/31 Add comment.
	  */
	public void SetShopPrice(int i_price, bool i_bBuy, bool i_bEnoughMoney = true)
	{
		TextDataManager textDataManager = SingletonMono<TextDataManager>.instance;
		DialogWindow.TextData textData = new DialogWindow.TextData();
		textData.ObjName = "ShopTxtGold";
		// There are three outcomes. If i_bBuy is true and money is enough, h_0404 is used; if
		// i_bBuy is true and money is short, the h_0412 text overwrites it; if i_bBuy is false,
		// h_0409 is used and i_bEnoughMoney is ignored. For example, SetShopPrice(500, true,
		// false) writes the h_0412 text formatted with 500.
		if (i_bBuy) {
			textData.Text = string.Format (textDataManager.GetTextData ("h_0404").m_text, i_price);
			// 所持金不足.
			if (!i_bEnoughMoney) {
				textData.Text = string.Format (textDataManager.GetTextData ("h_0412").m_text, i_price);
			}

		} else {
			textData.Text = string.Format (textDataManager.GetTextData ("h_0409").m_text, i_price);
		}
		m_uiWindow.SetText(textData);
	}
	/** 名前入力文字列をセット.
	  * @param i_inputString 入力文字列
	  * @history 2014/04/19 Add comment.
	  */
	public void SetEntryInputString(string i_inputString)
	{
		// The name and serial entry types share the Entry panel, so this one label serves both.
		// The string is written directly to the label and not stored here.
		m_uiNameEntry.transform.FindChild( "EntrySpace/EntryTxt" ).GetComponent<UILabel>().text = i_inputString;
	}
	/** エフェクトを開始.
	  * @param i_effect エフェクトの種類.
	  * @history 2014/05/19 Add comment.
	  */
	public void StartEffectWindowS(eS_Effect i_effect)
	{
		// The chosen index is kept in m_effectIndex so StopEffectWindowS can later stop the same
		// effect.
		switch( i_effect){
		case eS_Effect.RARE:    m_effectIndex = 0;	break;
		case eS_Effect.S_RARE:  m_effectIndex = 1;	break;
		case eS_Effect.LEGEND:	m_effectIndex = 2;	break;
		}
		m_uiWindow.StartEffect(m_effectIndex);
	}
	/** エフェクトを停止.
	  * @history 2014/05/19 Add comment.
	  */
	public void StopEffectWindowS()
	{
		// If nothing was started, or it was already stopped, return without touching the window.
		if( m_effectIndex == -1 ){
			return;
		}

		// 他のウインドウタイプで見ても仕方ない
		m_uiWindow.StopEffect(m_effectIndex, true);
		// Resetting here makes a second stop call a no-op.
		m_effectIndex = -1;
	}

	/** ダイアログが開いているかどうか.<br>
	  * @return ダイアログがひらいているかどうか.
	  * @history 2014/06/27 Add comment.
	  */
	public bool IsOpen(){
		// 一つでも母体がない場合は見ない
		if( m_uiWindow == null ){
			return false;
		}

		// After Close, m_uiWindow is still set, so the answer comes from the window's own state.
		return m_uiWindow.IsOpen();
	}
	#endregion

	#region Private関数
	/** ダイアログの設定.ウエブビュー用.<br>
	  * @history 2016/01/26 Add.
	  */
	void SetTypeWindowW()
	{

	}

	/** ダイアログの設定.ラージ用.<br>
	  * @memo 中身とメッセージ表示エリアを変更.
	  * @param i_type ダイアログの種類.
	  * @history 2014/02/11 Add comment.
	  */
	void SetTypeWindowL(eType i_type)
	{
		// Every L_ type sets the same seven objects, so switching types never leaves a part of the
		// previous layout visible. L_OK_NONE_TITLE, for example, is L_OK with TitTxt and TitLine
		// hidden.
		switch( i_type )
		{
		case eType.L_YES_NO:
		case eType.L_OK:
			m_uiMonsterDetail.SetActive( false );
			m_uiMonsterImageDetail.SetActive( false );
			m_uiWindowL.transform.FindChild("Txt").gameObject.SetActive( true );
			m_uiWindowL.transform.FindChild("TxtEat").gameObject.SetActive( false );
			m_uiWindowL.transform.FindChild("TitTxt").gameObject.SetActive( true );
			m_uiWindowL.transform.FindChild("TitLine").gameObject.SetActive( true );
			m_uiWindowL.transform.FindChild("Icon").gameObject.SetActive( false );
			break;
		case eType.L_OK_NONE_TITLE:
			m_uiMonsterDetail.SetActive( false );
			m_uiMonsterImageDetail.SetActive( false );
			m_uiWindowL.transform.FindChild("Txt").gameObject.SetActive( true );
			m_uiWindowL.transform.FindChild("TxtEat").gameObject.SetActive( false );
			m_uiWindowL.transform.FindChild("TitTxt").gameObject.SetActive( false );
			m_uiWindowL.transform.FindChild("TitLine").gameObject.SetActive( false );
			m_uiWindowL.transform.FindChild("Icon").gameObject.SetActive( false );
			break;
		case eType.L_MONSTER:
			// Only this type shows the monster detail panel, and the plain text area is hidden.
			m_uiMonsterDetail.SetActive( true );
			m_uiMonsterImageDetail.SetActive( false );
			m_uiWindowL.transform.FindChild("Txt").gameObject.SetActive( false );
			m_uiWindowL.transform.FindChild("TxtEat").gameObject.SetActive( false );
			m_uiWindowL.transform.FindChild("TitTxt").gameObject.SetActive( true );
			m_uiWindowL.transform.FindChild("TitLine").gameObject.SetActive( true );
			m_uiWindowL.transform.FindChild("Icon").gameObject.SetActive( false );
			break;
		case eType.L_MONSTER_IMAGE:
            m_uiMonsterDetail.SetActive(false);
            // The large image fills the window, so text, title, line and icon are all hidden.
            m_uiMonsterImageDetail.SetActive(true);
			m_uiWindowL.transform.FindChild("Txt").gameObject.SetActive( false );
			m_uiWindowL.transform.FindChild("TxtEat").gameObject.SetActive( false );
			m_uiWindowL.transform.FindChild("TitTxt").gameObject.SetActive( false );
			m_uiWindowL.transform.FindChild("TitLine").gameObject.SetActive( false );
			m_uiWindowL.transform.FindChild("Icon").gameObject.SetActive( false );
			break;
		case eType.L_EAT_YES_NO:
		case eType.L_EAT_OKA_GOCHI:
			// The eat types use TxtEat in place of Txt and are the only ones that show Icon.
			m_uiMonsterDetail.SetActive( false );
			m_uiMonsterImageDetail.SetActive( false );
			m_uiWindowL.transform.FindChild("Txt").gameObject.SetActive( false );
			m_uiWindowL.transform.FindChild("TxtEat").gameObject.SetActive( true );
			m_uiWindowL.transform.FindChild("TitTxt").gameObject.SetActive( true );
			m_uiWindowL.transform.FindChild("TitLine").gameObject.SetActive( true );
			m_uiWindowL.transform.FindChild("Icon").gameObject.SetActive( true );
			break;
		}
	}

	/** ダイアログの設定.ミドル用.<br>
	  * @memo 中身とメッセージ表示エリアを変更.
	  * @param i_type ダイアログの種類.
	  * @history 2014/03/04 Add comment.
	  */
	void SetTypeWindowM(eType i_type)
	{
		// For each listed type, exactly one of the four middle-window panels is left active. Open
		// passes M_QUEST for the reward dialog, and both quest labels lead to the same panel
		// anyway.
		switch( i_type )
		{
		case eType.M_SHOP:
			m_uiShop.	SetActive( true );
			m_uiQuest.	SetActive( false );
			m_uiNameEntry.SetActive( false );
			m_uiContinue.SetActive( false );
			break;
		case eType.M_QUEST:
		case eType.M_QUEST_RECIEVE_REWARD:
			m_uiShop.	SetActive( false );
			m_uiQuest.	SetActive( true );
			m_uiNameEntry.SetActive( false );
			m_uiContinue.SetActive( false );
			break;
		case eType.M_NAME_ENTRY:
		case eType.M_SERIAL_CODE_ENTRY:
			m_uiShop.	SetActive( false );
			m_uiQuest.	SetActive( false );
			m_uiNameEntry.SetActive( true );
			m_uiContinue.SetActive( false );
			break;
		case eType.M_CONTINUE:
			m_uiShop.	SetActive( false );
			m_uiQuest.	SetActive( false );
			m_uiNameEntry.SetActive( false );
			m_uiContinue.SetActive( true );
			break;
		}
	}

	/** ダイアログの設定.スモール用.<br>
	  * @memo ボタンの表示非表示.
	  * @param i_type ダイアログの種類.
	  * @history 2014/02/11 Add comment.
	  * @history 2014/03/31 Del inactive TxBalloon&Bk.
	  */
	void SetTypeWindowS(eType i_type)
	{
		// S_YES_NO, S_PURCHASE, S_PURCHASE_NOT_ENOUGH and S_OK fall to default, which shows both
		// Black and Button.
		switch( i_type )
		{
		case eType.S_NO_BUTTON:
			// S_NO_BUTTON hides the whole Button group as well as Black.
			m_uiWindowS.transform.FindChild("Black").gameObject.SetActive( false );
			m_uiWindowS.transform.FindChild("Button").gameObject.SetActive( false );
			break;
		case eType.S_OK_ONLY:
			m_uiWindowS.transform.FindChild("Black").gameObject.SetActive( false );
			m_uiWindowS.transform.FindChild("Button").gameObject.SetActive( true );
			break;
		default:
			m_uiWindowS.transform.FindChild("Black").gameObject.SetActive( true );
			m_uiWindowS.transform.FindChild("Button").gameObject.SetActive( true );
			break;
		}
	}
	/** Buttonデータ作成.
	  * @param i_btnObj Buttonのオブジェクト名.
	  * @param i_txtObj Buttonが持つLabelのオブジェクト名.
	  * @param i_seCode ボタンを押したとき流すSE.
	  * @history 2014/01/07 Add comment.
	  */
	DialogWindow.ButtonData CreateButtonData(string i_btnObj, string i_textObj,string i_seCode="")
	{
		// This is a plain data holder; nothing is checked, and a null text name is passed through
		// as in the WEBVIEW case.
		DialogWindow.ButtonData button = new DialogWindow.ButtonData();
		button.ObjName = i_btnObj;
		button.TextObjName = i_textObj;
		button.SeCode = i_seCode;
		return button;
	}

	/** 初期化.
	  * @history 2014/03/04 Add comment.
	  */
	void Start()
	{
		// Start runs once when the component starts, so an Open before then finds these fields
		// null. The paths must match the scene, because a missed FindChild returns null and the
		// GetComponent or gameObject access after it throws.
		m_windowObj		= GameObject.Find( "CommonObject/UiCommon/PanelWindow" );
		m_uiWindowS		= m_windowObj.transform.FindChild( "WindowSmall" ).GetComponent<DialogWindow>();
		m_uiWindowL		= m_windowObj.transform.FindChild( "WindowLarge" ).GetComponent<DialogWindow>();
		m_uiWindowM		= m_windowObj.transform.FindChild( "WindowMiddle" ).GetComponent<DialogWindow>();
		m_uiWindowWebView 	= m_windowObj.transform.FindChild( "WindowWebView" ).GetComponent<DialogWindowWebView>();
		// Both large-window monster panels start hidden, and SetTypeWindowL turns them on per
		// type.
		m_uiMonsterDetail = m_uiWindowL.transform.FindChild( "Monster" ).gameObject;
		m_uiMonsterDetail.SetActive( false );
		m_uiMonsterImageDetail = m_uiWindowL.transform.FindChild( "MonsterGraphic" ).gameObject;
		m_uiMonsterImageDetail.SetActive( false );
		// The middle-window panels are cached here and switched by SetTypeWindowM.
		m_uiShop		= m_uiWindowM.transform.FindChild( "Shop" ).gameObject;
		m_uiQuest		= m_uiWindowM.transform.FindChild( "Quest" ).gameObject;
		m_uiNameEntry	= m_uiWindowM.transform.FindChild( "Entry" ).gameObject;
		m_uiContinue 	= m_uiWindowM.transform.FindChild( "Continue" ).gameObject;
	}
	#endregion
}
