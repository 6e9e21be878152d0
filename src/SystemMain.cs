/*
 * Runs the system menu screen as a state machine of Setup/Update method pairs. Each change of
 * state goes to ChangeWaitButton together with the button that triggered it. _Start builds the six
 * menu titles and finds the UiSystem. _Activate snapshots and sorts the monster list, builds the
 * menu list and enters the select state. From there a row leads to one of four places: name
 * change, one of three web view windows gated on NetworkUtil.isConnected, the option window, or
 * the picture book. The picture book's detail and image-detail views use m_UpdateMonsterBook and
 * m_SetupMonsterBook to carry the return target through close-wait states that poll image loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ga;

/// <summary>
/// システムメイン
/// </summary>
public class SystemMain : HomeMainBase
{
	//=========================================================================
	// enum
	//=========================================================================
	/// <summary>
	/// システムメニュー
	/// </summary>
	private enum eMenu
	{
		/// <summary>
		/// These values double as row indices. UpdateSelect compares the clicked row's position
		/// index with them, so this order must match the order in which _Start adds titles to
		/// m_sysMenuList.
		/// </summary>
		PICTURE_BOOK = 0,	// 図鑑
		OPTION,				// オプション
		CHANGE_NAME,		// 名前変更
		HELP,				// ヘルプ
		USER_POLICY,		// 利用規約
		CONTACT_US			// お問い合わせ
	}

	//=========================================================================
	// class
	//=========================================================================
	public class MenuData
	{
		private string m_title;

		public MenuData( string i_title )
		{
			m_title = i_title;
		}

		public string Title
		{
			get{ return m_title; }
		}
	}

	//=========================================================================
	// member
	//=========================================================================
	private List<MenuData> m_sysMenuList = new List<MenuData>();
	/// <summary>
	/// Position index of the chosen menu row. SetupSelect resets it to
	/// HomeDefine.INVALID_BUTTON_ID, and OnApplicationPause reads it to decide whether the name
	/// entry keyboard needs keeping.
	/// </summary>
	private int m_selectedSysMenuId = HomeDefine.INVALID_BUTTON_ID;

	// メニュー処理用
	private NameEntry	m_nameEntry				= new NameEntry();

	// 図鑑用
	private List<MonsterData.Param> m_monsterDataList = new List<MonsterData.Param>();
	/// <summary>
	/// Index into the sorted m_monsterDataList of the entry whose detail or image detail is shown.
	/// UpdatePictureBook sets it before either view opens.
	/// </summary>
	private int m_monsterSelectIndex;

	// 演出がらみ
	private UpdateState m_ReturnToTitle;

	/// <summary>
	/// Return target for the close-wait states: the update to switch to, and the setup they call
	/// directly before switching. Whichever detail view is being closed writes both.
	/// </summary>
	private UpdateState m_UpdateMonsterBook;
	private UpdateState m_SetupMonsterBook;

	/// <summary>
	/// Setup callback for a list item: fills the slot from the sorted monster list at i_ItemIndex,
	/// which is also passed on as the displayed number.
	/// </summary>
	public void OnSetupItemMonsterList( Transform i_Item , int i_ItemIndex )
	{
		MonsterData.Param	item = m_monsterDataList[ i_ItemIndex ];

		UiSystem	uiSystem = (UiSystem)m_ui;
		uiSystem.SetupMonsterListItem( i_Item , i_ItemIndex , item );
	}

	/// <summary>
	/// Update callback for a reused slot: data and number both come from i_PositionIndex. A slot
	/// scrolled to position 12 therefore shows the thirteenth monster in book order, labelled 13.
	/// </summary>
	public void OnUpdateItemMonsterList( Transform i_Item , int i_ItemIndex , int i_PositionIndex )   	
	{
		MonsterData.Param	item = m_monsterDataList[ i_PositionIndex ];

		UiSystem	uiSystem = (UiSystem)m_ui;
		uiSystem.SetupMonsterListItem( i_Item , i_PositionIndex , item );
	}

	/// <summary>
	/// Same pattern for the system menu rows, with m_sysMenuList as the data.
	/// </summary>
	public void OnSetupItemSystemMenuList( Transform i_Item , int i_ItemIndex )
	{
		MenuData	item = m_sysMenuList[ i_ItemIndex ];

		UiSystem	uiSystem = (UiSystem)m_ui;
		uiSystem.SetupSystemMenuListItem( i_Item , item );
	}

	public void OnUpdateItemSystemMenuList( Transform i_Item , int i_ItemIndex , int i_PositionIndex )   	
	{
		MenuData item = m_sysMenuList[ i_PositionIndex ];

		UiSystem	uiSystem = (UiSystem)m_ui;
		uiSystem.SetupSystemMenuListItem( i_Item , item );
	}

	protected override void _Start()
	{
		var textDataMgr = SingletonMono<TextDataManager>.instance;

		// Titles are added in the same order as eMenu, so row 0 is PICTURE_BOOK and row 5 is
		// CONTACT_US.
		m_sysMenuList.Add( new MenuData( textDataMgr.GetTextData( "h_0501" ).m_text ) );
		m_sysMenuList.Add( new MenuData( textDataMgr.GetTextData( "h_0502" ).m_text ) );
		m_sysMenuList.Add( new MenuData( textDataMgr.GetTextData( "h_0517" ).m_text ) );
		m_sysMenuList.Add( new MenuData( textDataMgr.GetTextData( "h_0503" ).m_text ) );
		m_sysMenuList.Add( new MenuData( textDataMgr.GetTextData( "h_0504" ).m_text ) );
		m_sysMenuList.Add( new MenuData( textDataMgr.GetTextData( "h_0505" ).m_text ) );

		// m_ui is fetched here and cast to UiSystem everywhere else, so that component must sit on
		// this same GameObject.
		m_ui = gameObject.GetComponent<UiSystem>();
	}

	protected override void _OnDestroy()
	{
	}

	/// <summary>
	/// タイトル選択状態
	/// </summary>
	private void SetupSelect()
	{
		// Entry setup for the menu state, and the state every sub-state returns through. Clearing
		// the selection here stops OnApplicationPause from touching the keyboard after a name
		// change.
		m_selectedSysMenuId = HomeDefine.INVALID_BUTTON_ID;

		var ui = (UiSystem)m_ui;

		// 絵本を全部閉じる
		ui.CloseOptionWindow();
		ui.CloseMonsterList();

		// ボタンを初期化
		ui.SetupButton( 0 );

		ui.HomeButton.SetValidButtonReaction( true );

		// フリック判定リセット
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}
	
	private void UpdateSelect()
	{
		var ui = (UiSystem)m_ui;

		int clickId = ui.GetClickId();
		if ( clickId > HomeDefine.INVALID_BUTTON_ID ){
			// The click id is mapped to the row's position index, which is what the eMenu
			// comparisons below expect.
			m_selectedSysMenuId = ui.GetSystemMenuListPositionIndex( clickId );

			ui.SetValidButtonReaction( false , true );
		
			m_clickedButton = ui.GetButton( clickId );

			// 名前
			if ( m_selectedSysMenuId == (int)eMenu.CHANGE_NAME ){
				// Name change, help, policy and contact disable the home button before leaving;
				// option and picture book leave it as it is.
				m_homeButton.SetValidButtonReaction( false );
				ChangeWaitButton( m_clickedButton , UpdateChangeName , SetupChangeName );
			// ヘルプ
			}else if ( m_selectedSysMenuId == (int)eMenu.HELP ){
				// The three web view entries open only when online. Offline, they go to the
				// not-connected error state instead.
				if ( NetworkUtil.isConnected ){
					m_homeButton.SetValidButtonReaction( false );
					ChangeWaitButton( m_clickedButton , UpdateHelp , SetupHelp );
				}else{
					// Before entering the error state, UpdateSelect and SetupSelect are stored as
					// the failure pair in m_nwUpdateData.
					m_nwUpdateData.FailedUpdate	= UpdateSelect;
					m_nwUpdateData.FailedSetup	= SetupSelect;
					ChangeWaitButton( m_clickedButton , UpdateErrorNotConnectDevice , SetupErrorNotConnectDevice );
				}
			// 利用規約
			}else if ( m_selectedSysMenuId == (int)eMenu.USER_POLICY ){
				if ( NetworkUtil.isConnected ){
					m_homeButton.SetValidButtonReaction( false );
					ChangeWaitButton( m_clickedButton , UpdateUserPolicy , SetupUserPolicy );
				}else{
					m_nwUpdateData.FailedUpdate	= UpdateSelect;
					m_nwUpdateData.FailedSetup	= SetupSelect;
					ChangeWaitButton( m_clickedButton , UpdateErrorNotConnectDevice , SetupErrorNotConnectDevice );
				}
			// お問い合わせ
			}else if ( m_selectedSysMenuId == (int)eMenu.CONTACT_US ){
				if ( NetworkUtil.isConnected ){
					m_homeButton.SetValidButtonReaction( false );
					ChangeWaitButton( m_clickedButton , UpdateContactUs , SetupContactUs );
				}else{
					m_nwUpdateData.FailedUpdate	= UpdateSelect;
					m_nwUpdateData.FailedSetup	= SetupSelect;
					ChangeWaitButton( m_clickedButton , UpdateErrorNotConnectDevice , SetupErrorNotConnectDevice );
				}
			// オプション
			}else if ( m_selectedSysMenuId == (int)eMenu.OPTION ){
				ChangeWaitButton( m_clickedButton , UpdateOption , SetupOption );
			// 図鑑
			}else if ( m_selectedSysMenuId == (int)eMenu.PICTURE_BOOK ){
				ChangeWaitButton( m_clickedButton , UpdatePictureBook , SetupPictureBook );
			}
		}
	}

	private void SetupPictureBook()
	{
		var ui = (UiSystem)m_ui;

		// Opens the list with both item callbacks. SetupPictureBookKeep is the variant used when
		// coming back from a detail view.
		ui.OpenMonsterList( m_monsterDataList ,
							new MenuListItem2.OnSetupItem( OnSetupItemMonsterList ) ,
							new MenuListItem2.OnUpdateItem( OnUpdateItemMonsterList ) );

		// ボタンを初期化
		ui.SetupButton( 2 );

		m_homeButton.SetValidButtonReaction( true );

		// フリック判定リセット
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	/// <summary>
	/// Return path from a monster detail. RestoreMonsterList rebuilds the items without passing
	/// callbacks, so the ones installed by SetupPictureBook stay in place.
	/// </summary>
	private void SetupPictureBookKeep()
	{
		var ui = (UiSystem)m_ui;

		ui.RestoreMonsterList( m_monsterDataList );

		ui.SetupButton( 2 );
		m_homeButton.SetValidButtonReaction( true );

		// フリック判定リセット
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	private void UpdatePictureBook()
	{
		// When UiTouchChecker.IsInValidClick is true, the window closes and the state goes
		// straight back to the menu.
		if( SingletonMono<UiTouchChecker>.instance.IsInValidClick() ){
			m_ui.CloseWindow();
			ChangeWaitButton( m_clickedButton , UpdateSelect , SetupSelect );
			return;
		}

		var ui = (UiSystem)m_ui;

		int clickId = ui.GetClickId();
		if ( clickId > HomeDefine.INVALID_BUTTON_ID ){
			ui.SetValidButtonReaction( false , true );
		
			m_clickedButton = ui.GetButton( clickId );

			// 戻る
			if ( clickId == 0 ){
				ChangeWaitButton( m_clickedButton , UpdateSelect , SetupSelect );
			// 作品
			}else{
				// SetupMonsterListItem sets IsIgnore for monsters without picture book data.
				// Clicking one of them only re-enables and resets the buttons.
				if ( m_clickedButton.IsIgnore == false ){
					m_monsterSelectIndex = ui.GetMonsterListPositionIndex( clickId - 1 );
					ChangeWaitButton( m_clickedButton , UpdateMonsterDetail , SetupMonsterDetail );
				}else{
					ui.SetValidButtonReaction( true , true );
					ui.ResetButton();
				}
			}
		}
	}

	private void SetupMonsterDetail()
	{
		var ui = (UiSystem)m_ui;

		// Any image detail is closed first, because this setup is also the return target when
		// leaving the image detail view.
		ui.CloseMonsterImageDetail();
		ui.OpenMonsterDetail( m_monsterDataList[ m_monsterSelectIndex ] );

		m_homeButton.SetValidButtonReaction( false );
	}

	private void UpdateMonsterDetail()
	{
		var ui = (UiSystem)m_ui;
		// An invalid click and the C or CLOSE buttons all return to the picture book through
		// UpdateMonsterDetailCloseWait, with SetupPictureBookKeep as the setup to run.
		if( SingletonMono<UiTouchChecker>.instance.IsInValidClick() ){
			m_UpdateMonsterBook = UpdatePictureBook;
			m_SetupMonsterBook  = SetupPictureBookKeep;
			ChangeWaitButton( m_clickedButton , UpdateMonsterDetailCloseWait , null );
			return;
		}

		DialogWindowManager.eButton eButton = ui.ClickWindow();
		// くろす
		if (eButton == DialogWindowManager.eButton.C || eButton == DialogWindowManager.eButton.CLOSE) {
			m_clickedButton = ui.GetButtonWindow(eButton);

			m_UpdateMonsterBook = UpdatePictureBook;
			m_SetupMonsterBook  = SetupPictureBookKeep;
			ChangeWaitButton(m_clickedButton, UpdateMonsterDetailCloseWait, null);
		}
		// きゃらくり中にクリック
		else if (eButton == DialogWindowManager.eButton.MONSTER_DETAIL) {
			m_clickedButton = ui.GetButtonWindow(eButton);

			m_UpdateMonsterBook = UpdateMonsterImageDetail;
			m_SetupMonsterBook = SetupMonsterImageDetail;
			ChangeWaitButton(m_clickedButton, UpdateMonsterDetailCloseWaitToImageDetail, null);
		}
	}

	private void UpdateMonsterDetailCloseWait()
	{
		// キャラ絵読み込み中は進まない
		if( SingletonMono<DialogWindowManager>.instance.IsLoadingMonsterImage ){
			return;
		}

		SingletonMono<UiTouchChecker>.instance.ResetState();

		var ui = (UiSystem)m_ui;
		ui.CloseMonsterDetail();
		ui.CloseWindow();

		// The return setup is called directly here, so the following ChangeWaitButton receives
		// null as its setup.
		m_SetupMonsterBook();

		ChangeWaitButton( m_clickedButton , m_UpdateMonsterBook , null );
	}

	// monsterImageからmonsterDetailへ遷移
	private void UpdateMonsterDetailCloseWaitToImageDetail()
	{
		// キャラ絵読み込み中は進まない
		if (SingletonMono<DialogWindowManager>.instance.IsLoadingMonsterImage) {
			return;
		}

		SingletonMono<UiTouchChecker>.instance.ResetState();

		var ui = (UiSystem)m_ui;
		// Unlike UpdateMonsterDetailCloseWait, this closes only the detail and not the window, and
		// m_SetupMonsterBook is SetupMonsterImageDetail here.
		ui.CloseMonsterDetail();

		m_SetupMonsterBook();

		ChangeWaitButton( m_clickedButton , m_UpdateMonsterBook , null );
	}

	private void SetupMonsterImageDetail()
	{
		var ui = (UiSystem)m_ui;
		ui.OpenMonsterImageDetail( m_monsterDataList[ m_monsterSelectIndex ] );

		m_homeButton.SetValidButtonReaction( false );
	}

	private void UpdateMonsterImageDetail()
	{
		var ui = (UiSystem)m_ui;
		// The image detail closes back to the monster detail: both an invalid click and C/CLOSE
		// set SetupMonsterDetail as the return setup.
		if( SingletonMono<UiTouchChecker>.instance.IsInValidClick() ){
			m_UpdateMonsterBook = UpdateMonsterDetail;
			m_SetupMonsterBook  = SetupMonsterDetail;
			ChangeWaitButton( m_clickedButton , UpdateMonsteImageDetailCloseWait , null );
			return;
		}
		DialogWindowManager.eButton eButton = ui.ClickWindow();

		// くろす
		if (eButton == DialogWindowManager.eButton.C || eButton == DialogWindowManager.eButton.CLOSE) {
			m_clickedButton = ui.GetButtonWindow(eButton);

			m_UpdateMonsterBook = UpdateMonsterDetail;
			m_SetupMonsterBook = SetupMonsterDetail;
			ChangeWaitButton(m_clickedButton, UpdateMonsteImageDetailCloseWait, null);
		}
	}

	private void UpdateMonsteImageDetailCloseWait()
	{
		// キャラ絵読み込み中は進まない
		if (SingletonMono<DialogWindowManager>.instance.IsLoadingMonsterImage) {
			return;
		}

		SingletonMono<UiTouchChecker>.instance.ResetState();

		var ui = (UiSystem)m_ui;
		// Once loading ends, the image view closes and SetupMonsterDetail reopens the detail for
		// the same m_monsterSelectIndex.
		ui.CloseMonsterImageDetail();

		m_SetupMonsterBook();

		ChangeWaitButton(m_clickedButton, m_UpdateMonsterBook, null);
	}

	private void SetupOption()
	{
		var ui = (UiSystem)m_ui;
		OptionData option = SingletonMono<GameManager>.instance.Option;
		ui.OpenOptionWindow( option );

		// ボタンを初期化
		ui.SetupButton( 1 );

		// フリック判定リセット
		SingletonMono<UiTouchChecker>.instance.ResetState();

	}
	/// <summary>
	/// Option state. Close and OK both return to the menu with no further handling, because each
	/// toggle below is applied at the moment it is clicked.
	/// </summary>
	private void UpdateOption()
	{
		var ui = (UiSystem)m_ui;
		if( SingletonMono<UiTouchChecker>.instance.IsInValidClick() ){
			// An invalid click returns to the menu with no triggering button.
			ui.SetValidButtonReaction( false , false );
			ChangeWaitButton( null , UpdateSelect , SetupSelect );
			return;
		}

		int clickId = ui.GetClickId();
		if ( clickId > HomeDefine.INVALID_BUTTON_ID ){
			m_selectedSysMenuId = clickId;

			m_clickedButton = ui.GetButton( clickId );
			
			// くろーず
			if ( clickId == (int)UiOptionWindow.eButton.CLOSE || clickId == (int)UiOptionWindow.eButton.OK ){
				ChangeWaitButton( m_clickedButton , UpdateSelect , SetupSelect );
			// オプション
			}else{
				OptionData option = SingletonMono<GameManager>.instance.Option;
				// フリック逆
				if ( clickId == (int)UiOptionWindow.eButton.FLICK_REVERSE ){
					// The flick button flips EnablePerspectiveCamera. BGM and SE also mute or
					// unmute sound at once, muting when their flag becomes false.
					option.EnablePerspectiveCamera = !option.EnablePerspectiveCamera;
				// BGM
				}else if ( clickId == (int)UiOptionWindow.eButton.BGM ){
					option.EnableBGM = !option.EnableBGM;
					SoundUtil.MuteBgm( !option.EnableBGM );
				// SE
				}else if ( clickId == (int)UiOptionWindow.eButton.SE ){
					option.EnableSE = !option.EnableSE;
					SoundUtil.MuteSe( !option.EnableSE );
				// 続き読み
				}else if ( clickId == (int)UiOptionWindow.eButton.STORY_READ ){
					option.EnableStoryRead = !option.EnableStoryRead;
				}
				
				// Reopening with the updated option redraws every toggle's sprites and texts;
				// ResetButton then readies the buttons for the next click.
				ui.OpenOptionWindow( option );
				ui.ResetButton();
			}
		}
	}

	private void SetupChangeName()
	{
		m_nameEntry.IsFirstInput = false;

		// ゆーざー名
		m_nameEntry.StartEntry( false , true );
	}

	/// <summary>
	/// Name entry runs inside this update until IsEnd. The status bar is then refreshed and the
	/// state returns to the menu.
	/// </summary>
	private void UpdateChangeName()
	{
		m_nameEntry.UpdateMain();
		if ( m_nameEntry.IsEnd ){
			SingletonMono<UiStatusBar>.instance.UpdateStatus();

			m_homeButton.SetValidButtonReaction( true );

			ChangeWaitButton( null , UpdateSelect , SetupSelect );
		}
	}

	private void SetupHelp()
	{
		// HomeCtrl.EnableAdGetPoint stays false while the web view is open, and
		// _UpdateDialogWindow sets it back once the window closes. The text list is passed empty;
		// only the path is used.
		HomeCtrl.EnableAdGetPoint = false;
		List<DialogWindow.TextData> textList = new List<DialogWindow.TextData>();
		string path = AppUtil.GetPathWebView( SingletonMono<TextDataManager>.instance.GetTextData( "c_9900" ).m_text );
		m_ui.OpenWindow( DialogWindowManager.eType.WEBVIEW , textList , path );

		// フリック判定リセット
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	/// <summary>
	/// Help, policy and contact all share this close handling.
	/// </summary>
	private void UpdateHelp()
	{
		_UpdateDialogWindow();
	}
		
	private void SetupUserPolicy()
	{
		HomeCtrl.EnableAdGetPoint = false;
		List<DialogWindow.TextData> textList = new List<DialogWindow.TextData>();
		string path = AppUtil.GetPathWebView( SingletonMono<TextDataManager>.instance.GetTextData( "c_9901" ).m_text );
		m_ui.OpenWindow( DialogWindowManager.eType.WEBVIEW , textList , path );

		// フリック判定リセット
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	private void UpdateUserPolicy()
	{
		_UpdateDialogWindow();
	}


	private void SetupContactUs()
	{
		HomeCtrl.EnableAdGetPoint = false;
		List<DialogWindow.TextData> textList = new List<DialogWindow.TextData>();
		string path = AppUtil.GetPathWebView( SingletonMono<TextDataManager>.instance.GetTextData( "c_9902" ).m_text );
		m_ui.OpenWindow( DialogWindowManager.eType.WEBVIEW , textList , path );

		// フリック判定リセット
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	private void UpdateContactUs()
	{
		_UpdateDialogWindow();
	}

	//===========================================================================
	// 演出がらみ
	//===========================================================================
	private void SetupFadeOut()
	{
		SoundUtil.StopBgm();
		FadePanel fade = SingletonMono<FadePanel>.instance;
		fade.StartFadeOut( 1.0f );
	}
	private void UpdateFadeOut()
	{
		// Waits until FadePanel.IsFade is false, then shows the loading dialog and hands over to
		// whatever m_ReturnToTitle holds.
		if( SingletonMono<FadePanel>.instance.IsFade() ){
			return;
		}

		SingletonMono<WaitDialogWindow>.instance.StartLoading();
		m_updateState = m_ReturnToTitle;
	}

	private void UpdateReturnToTitle()
	{
		SaveDataManager saveDataMgr = SingletonMono<SaveDataManager>.instance;

		// All three save blocks take the app state through ReflectAppToSaveData before any of them
		// is saved. EnableQuitSave is turned off only after saving.
		saveDataMgr.SystemData.ReflectAppToSaveData();
		saveDataMgr.GameCommon.ReflectAppToSaveData();
		saveDataMgr.GameHome.ReflectAppToSaveData( false );

		saveDataMgr.SystemData.Save( true );
		saveDataMgr.GameCommon.Save( true );
		saveDataMgr.GameHome.Save( true );
		saveDataMgr.EnableQuitSave = false;

		SingletonMono<UiStatusBar>.instance.SetVisible( false );

		// After the scene change request, m_updateState moves to the empty UpdateTemp, so this
		// one-shot state does not run again on later frames.
		SingletonMono<SceneManager>.instance.ChangeScene( SceneManager.SCENE_TITLE );

		// もう使わない為処理をポケーしておく
		m_updateState = UpdateTemp;
	}

	/// <summary>
	/// Same exit as UpdateReturnToTitle, but nothing is reflected or saved.
	/// </summary>
	private void UpdateDeleteSaveDataReturnToTitle()
	{
		SingletonMono<SaveDataManager>.instance.EnableQuitSave = false;

		SingletonMono<UiStatusBar>.instance.SetVisible( false );

		SingletonMono<SceneManager>.instance.ChangeScene( SceneManager.SCENE_TITLE );

		// もう使わない為処理をポケーしておく
		m_updateState = UpdateTemp;
	}

	// もう使わない為処理をポケーしておく
	private void UpdateTemp()
	{
	}

	//===========================================================================
	// ポップアップウィンドウ周り
	//===========================================================================
	protected override void _Activate()
	{
		m_ui.PlayScrollText( "h_0500" );

		// 図鑑の中身バックアップ
		m_monsterDataList.Clear();
		// The list is copied on each activation, so sorting reorders only this copy and never
		// MonsterDataManager's own list.
		MonsterDataManager monsterDataMgr = SingletonMono<MonsterDataManager>.instance;
		foreach( var monsterData in monsterDataMgr.MonsterDataList ){
			m_monsterDataList.Add( monsterData );
		}

		// 図鑑順でリストアップ
		m_monsterDataList.Sort(
			( MonsterData.Param a , MonsterData.Param b )
			=> {
				// Sorts ascending by m_bookNumber. For book numbers 7 and 3 the comparison gives
				// 4, so 3 sorts first.
				return a.m_bookNumber - b.m_bookNumber;
			}
		);

		UiSystem	uiSystem = (UiSystem)m_ui;
		uiSystem.CreateSystemMenuList( m_sysMenuList ,
									   new MenuListItem2.OnSetupItem( OnSetupItemSystemMenuList ) ,
									   new MenuListItem2.OnUpdateItem( OnUpdateItemSystemMenuList ) );

		// SetupSelect is called directly here, and m_updateState is set without going through
		// ChangeWaitButton.
		SetupSelect();
		m_updateState = UpdateSelect;
	}

	protected override void _Deactive()
	{
		// Tears down the menu list, buttons and both detail views that _Activate and the
		// sub-states may have built.
		UiSystem	uiSystem = (UiSystem)m_ui;
		uiSystem.ClearButtonList();
		uiSystem.DestroySystemMenuList();
		uiSystem.ResetMenuListItem2();
		uiSystem.CloseMonsterDetail();
		uiSystem.CloseMonsterImageDetail();
	}

	private void _UpdateDialogWindow()
	{
		// Runs each frame while a web view is up. Once DialogWindowManager reports it closed, the
		// ad flag is restored, the clicked window button is read, the window is closed, and the
		// menu and home buttons are re-enabled before returning to select.
		if ( SingletonMono<DialogWindowManager>.instance.IsOpen() == false ){
			HomeCtrl.EnableAdGetPoint = true;
			DialogWindowManager.eButton clickId = m_ui.ClickWindow();
			m_clickedButton = m_ui.GetButtonWindow( clickId );
			m_ui.CloseWindow();
			
			m_ui.SetValidButtonReaction( true , false );
			m_homeButton.SetValidButtonReaction( true );

			ChangeWaitButton( m_clickedButton , UpdateSelect , SetupSelect );
		}
	}

	// バックグラウンドに入った時とかのコールバック
	private void OnApplicationPause( bool pauseStatus )
	{
		// ネーム変更だったらキーボード操作上書き
		if ( m_selectedSysMenuId == (int)eMenu.CHANGE_NAME ){
			// Unity calls this on pause and resume. During name change, the keyboard is kept on
			// pause and restored on resume.
			if ( pauseStatus ){
				m_nameEntry.KeepKeyboard();
			}else{
				m_nameEntry.RestoreKeyboard();
			}
		}
	}
}
