/*
 * Drives the dungeon screen's three menu icons (item, go-home, option) and the sub-menus they
 * open, as a small state machine stepped once per Update call. Setup finds the UI objects once,
 * sets up the sub-menus again on each call and fills a delegate table that Update indexes by the
 * current state. In the button-select state, a clicked icon disables the icons and opens its
 * sub-menu. The matching update method then runs that sub-menu each frame and returns to button
 * select once it reports closed. PlayHpAlert separately drives a warning animation on the item
 * icon from the player's HP ratio.
 */
using UnityEngine;

/// <summary>
/// ダンジョン時メニュー
/// </summary>
public class DungeonMenu
 {
	// ステート
	private delegate void UpdateState();

	/// <summary>
	/// Each state is also an index into m_updateState, so the member order must match the order of
	/// the delegates registered in Setup.
	/// </summary>
	private enum eState
	{
		MENU_BUTTON_SELECT = 0,
		MENU_ITEM,
		MENU_GOHOME,
		MENU_OPTION,
	}

	// ローカル変数
	private eState m_state;

	// ゲームオブジェクト
	/*	メニュー	*/
	private GameObject		m_uiMenuRoot;
	/// <summary>
	/// Status panel that is shown only while the item sub-menu is open.
	/// </summary>
	private UiDungeonMenuStatus m_uiDungeonMenuStatus;
	private GameObject		m_menuOpenButtonRoot;

	private GameObject		m_itemButtonObj;
	private GameObject		m_goHomeButtonObj;
	private GameObject		m_optionButtonObj;
	private CommonButton	m_itemButton;
	private CommonButton	m_goHomeButton;
	private CommonButton	m_optionButton;
	/// <summary>
	/// Red circle marker on the item icon. PlayHpAlert switches it on in either HP warning tier and
	/// off otherwise.
	/// </summary>
	private GameObject		m_itemButtonAlertObj;

	// 子クラス
	private DungeonMenuItem     m_dungeonMenuItem;
	private DungeonMenuOption   m_dungeonMenuOption;
	private DungeonMenuGoHome	m_dungeonMenuGoHome;

	// ステートの更新
	private UpdateState[] m_updateState;


	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup()
	{
		// Setup always returns to button select, even when called again on an existing instance.
		m_state = eState.MENU_BUTTON_SELECT;

		//--------------------------
		// パーツセットアップ
		//--------------------------
		if ( m_uiMenuRoot == null ) {
			// These scene lookups run only on the first Setup, and later calls keep the cached
			// objects. Setup therefore needs "Move/Menu", with its "Status" and "ButtonIcon"
			// children, to be present in the scene.
			m_uiMenuRoot = GameObject.Find ("Move/Menu");

			// ステータスセットアップ
			m_uiDungeonMenuStatus = new UiDungeonMenuStatus();
			m_uiDungeonMenuStatus.Setup( m_uiMenuRoot.transform.FindChild ("Status").gameObject);

			m_menuOpenButtonRoot	= m_uiMenuRoot.transform.FindChild( "ButtonIcon" ).gameObject;
			m_itemButtonObj			= m_menuOpenButtonRoot.transform.FindChild( "ButtonItem" ).gameObject;
			m_itemButtonAlertObj	= m_itemButtonObj.transform.FindChild( "RedCircle" ).gameObject;
			m_optionButtonObj		= m_menuOpenButtonRoot.transform.FindChild( "ButtonOption" ).gameObject;
			m_goHomeButtonObj		= m_menuOpenButtonRoot.transform.FindChild( "ButtonGohome" ).gameObject;
			m_itemButton			= m_itemButtonObj.transform.GetComponent<CommonButton>();
			m_goHomeButton			= m_goHomeButtonObj.transform.GetComponent<CommonButton>();
			m_optionButton			= m_optionButtonObj.transform.GetComponent<CommonButton>();

			//---------------------
			// 初期化
			//---------------------
			m_itemButtonAlertObj.SetActive( false );
			m_menuOpenButtonRoot.SetActive( true );
		}

		// Each sub-menu is created once, but its setup runs on every call. For the go-home menu,
		// that setup clears its open flag and both executed flags.
		if( m_dungeonMenuItem == null )
		{
			m_dungeonMenuItem = new DungeonMenuItem();
		}
		m_dungeonMenuItem.SetUp( this );

		if( m_dungeonMenuOption == null )
		{
			m_dungeonMenuOption = new DungeonMenuOption();
		}
		m_dungeonMenuOption.Setup();

		if( m_dungeonMenuGoHome == null )
		{
			m_dungeonMenuGoHome = new DungeonMenuGoHome();
		}
		m_dungeonMenuGoHome.Setup( m_menuOpenButtonRoot );

		// ボタン反応
		SetValidReaction( true );

		//---------------------
		// ステート更新登録
		//---------------------
		if( m_updateState == null )
		{
			// Order follows eState: index 0 is MENU_BUTTON_SELECT and index 3 is MENU_OPTION.
			m_updateState = new UpdateState[]{
				UpdateMenuButtonSelect,		// MENU_BUTTON_SELECT
				UpdateMenuItem,				// MENU_ITEM
				UpdateMenuGoHome,			// MENU_GOHOME
				UpdateMenuOption,			// MENU_OPTION
			};
		}
	}

	/// <summary>
	/// メニューボタン押した判定
	/// </summary>
	public bool IsMenuButtonPress()
	{
		bool ret = false;

		// True when any of the three icon buttons reports a press.
		ret |= m_itemButton.IsPress;
		ret |= m_goHomeButton.IsPress;
		ret |= m_optionButton.IsPress;

		return ret;
	}

	/// <summary>
	/// メニューオープン判定
	/// </summary>
	/// <returns>判定結果</returns>
	public bool IsOpen()
	{
		bool ret = false;

		// Any state other than button select counts as open, so IsOpen and IsClose always return
		// opposite values.
		ret = !( m_state == eState.MENU_BUTTON_SELECT );

		return ret;
	}

	/// <summary>
	/// メニュークローズ判定
	/// </summary>
	/// <returns>判定結果</returns>
	public bool IsClose()
	{
		bool ret = false;

		ret = ( m_state == eState.MENU_BUTTON_SELECT );

		return ret;
	}

	/// <summary>
	/// メニューを閉じる
	/// </summary>
	public void Close()
	{
		// Checks the sub-menus in the order item, option, go-home and stops at the first that is
		// still open. Afterwards the icons are re-enabled and the state is forced back to button
		// select in every case.
		if( !m_dungeonMenuItem.IsClose() )
		{
			m_dungeonMenuItem.Close();
			m_uiDungeonMenuStatus.SetVisible( false );
		}
		else if( !m_dungeonMenuOption.IsClose() )
		{
			m_dungeonMenuOption.Close();
		}
		else if( !m_dungeonMenuGoHome.IsClose() )
		{
			m_dungeonMenuGoHome.IsClose();
		}

		SetValidReaction( true );
		m_state = eState.MENU_BUTTON_SELECT;
	}

	/// <summary>
	/// アイテム利用判定
	/// </summary>
	/// <returns>判定結果</returns>
	public bool IsUseItem()
	{
		bool ret = false;

		ret = m_dungeonMenuItem.IsUseItem();

		return ret;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		// Calls the method for the current state. Setup must have run first, because the table is
		// null until then.
		m_updateState[ (int)m_state ]();
	}

	/// <summary>
	/// 更新 メニュー選択
	/// </summary>
	void UpdateMenuButtonSelect()
	{
		// Clicks are tested in the order item, go-home, option, so at most one sub-menu opens per
		// frame.
		if( m_itemButton.IsClick )
		{
			// アイテムメニューオープン
			SetValidReaction( false );
			m_dungeonMenuItem.Open();	// アイテムを最初に表示
			m_uiDungeonMenuStatus.SetVisible( true );
			m_uiDungeonMenuStatus.Update();
			
			m_state = eState.MENU_ITEM;
		}
		else if( m_goHomeButton.IsClick )
		{
			// 帰還メニューオープン
			SetValidReaction( false );
			m_dungeonMenuGoHome.Open();

			m_state = eState.MENU_GOHOME;
		}
		else if( m_optionButton.IsClick )
		{
			// オプションメニューオープン
			SetValidReaction( false );
			m_dungeonMenuOption.Open();

			m_state = eState.MENU_OPTION;
		}
	}

	/// <summary>
	/// 更新 アイテムメニュー
	/// </summary>
	void UpdateMenuItem()
	{
		// The sub-menu is updated before the closed check, so a close it performs this frame
		// returns to button select in the same frame.
		m_dungeonMenuItem.Update();
		if( m_dungeonMenuItem.IsClose() )
		{
			m_uiDungeonMenuStatus.SetVisible( false );
			SetValidReaction( true );	// 戻るがクローズ時に押されていた場合の考慮
			m_state = eState.MENU_BUTTON_SELECT;
		}
	}

	/// <summary>
	/// 更新 帰還メニュー
	/// </summary>
	void UpdateMenuGoHome()
	{
		m_dungeonMenuGoHome.Update();
		if( m_dungeonMenuGoHome.IsClose() )
		{
			// After a paid or free return has been confirmed, the icons stay disabled; otherwise
			// they are re-enabled. Both paths go back to button select and call End.
			if( m_dungeonMenuGoHome.IsGoHomePurchaseExec() ||
				m_dungeonMenuGoHome.IsGoHomeFreeExec() )
			{
				//	帰還が正常実行されたチェック
				SetValidReaction( false );
				m_state = eState.MENU_BUTTON_SELECT;
			}
			else
			{
				//	メニューは継続
				SetValidReaction( true );
				m_state = eState.MENU_BUTTON_SELECT;
			}

			m_dungeonMenuGoHome.End();
		}
	}

	/// <summary>
	/// 更新 オプションメニュー
	/// </summary>
	void UpdateMenuOption()
	{
		// Same pattern as the item menu, but without the status panel.
		m_dungeonMenuOption.Update();
		if( m_dungeonMenuOption.IsClose() )
		{
			SetValidReaction( true );
			m_state = eState.MENU_BUTTON_SELECT;
		}
	}




	/// <summary>
	/// ボタンリセット
	/// </summary>
	public void ResetButton()
	{
		// Clears the stored press and click state of each icon.
		m_itemButton.ResetState();
		m_goHomeButton.ResetState();
		m_optionButton.ResetState();
	}

	/// <summary>
	/// ボタン反応設定（小ボタンに渡す用）
	/// </summary>
	/// <param name="i_flag">反応設定</param>
	void SetValidReactionButton( bool i_flag )
	{
		m_itemButton.SetValidReaction( i_flag );
		m_goHomeButton.SetValidReaction( i_flag );
		m_optionButton.SetValidReaction( i_flag );
	}
	
	/// <summary>
	/// ボタン反応設定
	/// </summary>
	/// <param name="i_flag">反応設定</param>
	public void SetValidReaction( bool i_flag )
	{
		// The reset comes first so that a press or click recorded before the change does not carry
		// over into the new reaction setting.
		ResetButton();
		SetValidReactionButton( i_flag );
	}

	/// <summary>
	/// メニューのアイコンボタンすべての表示設定
	/// </summary>
	/// <param name="i_bVisible">trueで表示、falseで非表示</param>
	public void SetVisibleIconButtonAll( bool i_bVisible )
	{
		// Toggles only the three icon objects, not their root or the status panel.
		m_itemButtonObj.SetActive( i_bVisible );
		m_goHomeButtonObj.SetActive( i_bVisible );
		m_optionButtonObj.SetActive( i_bVisible );
	}

	/// <summary>
	/// HP瀕死時警告演出の再生
	/// </summary>
	public void PlayHpAlert()
	{
		// Two tiers are tested on the float ratio Hp / HpMax, for example 30 / 120 = 0.25. The
		// PLAYER_HP_ALERT_RATE tier is checked first, so the icon-only tier is reached only when
		// the ratio is above that rate and not above PLAYER_HP_ALERT_RATE_EAT_ICON.
		UserData userData = ga.SingletonMono<GameManager>.instance.UserData;

		//---------------------
		// ユーザーのHPが一定割合以下，HUDと同期
		//---------------------
		if( AppDefine.PLAYER_HP_ALERT_RATE >= (float)userData.Hp / (float)userData.HpMax )
		{
			//---------------
			// すでに演出再生中なら一度止めて再生
			// HPが減った場合は再生をとる
			//---------------
			if( m_itemButtonObj.animation.IsPlaying( "HpAlertItem" ) )
			{
				// Moving from the icon-only clip to the synced clip stops the old clip first. If
				// the synced clip is already playing, the method returns, so repeated calls do not
				// restart it.
				m_itemButtonObj.animation.Stop();
			}
			else if( m_itemButtonObj.animation.IsPlaying( "HpAlertItemSync" ) )
			{
				return;
			}

			m_itemButtonAlertObj.SetActive( true );

			// ループ再生にする
			m_itemButtonObj.animation.wrapMode = WrapMode.Loop;
			
			// 再生位置をHUD演出と同期
			m_itemButtonObj.animation[ "HpAlertItemSync" ].time = ga.SingletonMono<UiStatusBar>.instance.GetHpAleartTime();
			// Playback starts from the status bar's current alert time, so the icon and the HUD
			// warning stay in step.
			m_itemButtonObj.animation.Play( "HpAlertItemSync" );
		}
		//---------------------
		// ユーザーのHPが一定割合以下，アイコンの左上強調のみ
		//---------------------
		else if( AppDefine.PLAYER_HP_ALERT_RATE_EAT_ICON >= (float)userData.Hp / (float)userData.HpMax )
		{
			//---------------
			// すでに演出再生中なら一度止めて再生
			// HPが減った場合は再生をとる
			//---------------
			if( m_itemButtonObj.animation.IsPlaying( "HpAlertItemSync" ) )
			{
				// The reverse switch stops the synced clip, and a running icon-only clip is left
				// alone.
				m_itemButtonObj.animation.Stop();
			}
			else if( m_itemButtonObj.animation.IsPlaying( "HpAlertItem" ) )
			{
				return;
			}
			m_itemButtonAlertObj.SetActive( true );

			// ループ再生にする
			m_itemButtonObj.animation.wrapMode = WrapMode.Loop;
			
			// 再生位置を必ず頭出し
			m_itemButtonObj.animation[ "HpAlertItem" ].time = 0.0f;
			// The icon-only clip always starts from time zero.
			m_itemButtonObj.animation.Play( "HpAlertItem" );
		}
		//---------------------
		// 効果範囲外
		//---------------------
		else
		{
			// Above both thresholds, any playing animation on the icon is stopped and the marker
			// is hidden.
			if( m_itemButtonObj.animation.isPlaying )
			{
				m_itemButtonObj.animation.Stop();
			}
			m_itemButtonAlertObj.SetActive( false );
		}
	}

	/// <summary>
	/// @breif メニュー外枠ルートオブジェクト取得
	/// </summary>
	/// <returns>外枠オブジェクト</returns>
	public GameObject GetUiMenuRoot()
	{
		return m_uiMenuRoot;
	}

	/// <summary>
	/// @breif ステータスインスタンス取得
	/// </summary>
	/// <returns>ステータスインスタンス</returns>
	public UiDungeonMenuStatus GetUiDungeonMenuStatus()
	{
		return m_uiDungeonMenuStatus;
	}

	/// <summary>
	/// @breif 帰還メニューのインスタンスを返す
	/// </summary>
	public DungeonMenuGoHome GetDungeonMenuGoHome()
	{
		return m_dungeonMenuGoHome;
	}
}
