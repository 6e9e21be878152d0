/*
 * Drives the dungeon select screen as a state machine: each frame the base class runs whichever
 * method is stored in m_updateState, and every step hands off by assigning the next one. _Activate
 * builds m_dungeonDataList from the clear states and the dungeon table, and UpdateSelect maps a
 * clicked list item to an entry. After a Yes/No confirmation, an asset bundle check runs, then an
 * optional server time request, then a fade-out. ChangeScene then saves and loads either the
 * dungeon or the title scene. m_dungeonData, m_bGotoDungeon and m_windowButton carry the choice
 * between these steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ga;

public class DungeonSelectMain : HomeMainBase
{
	// ダンジョンデータ
	public class SelectDungeonData
	{
		public int Id {
			get{ return m_id; }
			set{ m_id = value; }
		}

		public string Name {
			get{ return m_name; }
			set{ m_name = value; }
		}

		public int FloorNum {
			get{ return m_floorNum; }
			set{ m_floorNum = value; }
		}

		public int ClearCount {
			get{ return m_clearCount; }
			set{ m_clearCount = value; }
		}

		public int ElementStartMaxHaveNum {
			get{ return m_elementStartMaxHaveNum; }
			set{ m_elementStartMaxHaveNum = value; }
		}

		public int Rank {
			get{ return m_rank; }
			set{ m_rank = value; }
		}

		public bool New {
			get{ return m_bNew; }
			set{ m_bNew = value; }
		}

		public bool RateUp {
			get{ return m_bRateUp; }
			set{ m_bRateUp = value; }
		}

		private int m_id;				// ダンジョンID
		private string m_name;		// 名称
		private int m_floorNum;		// フロア数
		private int m_clearCount;	// クリア数
		private int m_elementStartMaxHaveNum;	// エレメント開始時の最大所持数
		private int m_rank;			// フロア数でのランク
		private bool m_bNew;		// 新規ダンジョンかどうか
		private bool m_bRateUp;		// レアリティアップかどうか
	}
	/// <summary>
	/// Entry picked in UpdateSelect. The confirm dialog and ChangeScene read it, so it must be set
	/// before either runs.
	/// </summary>
	private SelectDungeonData m_dungeonData;
	/// <summary>
	/// Chooses the target scene in ChangeScene. It is false after new asset data is found and true
	/// after the time step.
	/// </summary>
	private bool m_bGotoDungeon;

	private AssetBundleDownLoader m_assetBundleLoader;
	private float m_waitTimeCounter;

	private DayOfWeekTimer m_dayOfWeekTimer;

	private List<SelectDungeonData> m_dungeonDataList = new List<SelectDungeonData>();

	/// <summary>
	/// Last dialog button read in UpdateConfirm, and consumed later by ConfirmResult after the
	/// button wait.
	/// </summary>
	DialogWindowManager.eButton m_windowButton = DialogWindowManager.eButton.INVALID;
	//--------------------------------------------------------------
	// ダンジョンアイテムコールバック
	//--------------------------------------------------------------
	public void OnSetupItemDungeonList( Transform i_Item, int i_ItemIndex )
	{
		// Uses the item index both as the data row and as the UI slot, unlike the update callback
		// below.
		SelectDungeonData data = m_dungeonDataList[ i_ItemIndex ];
		UiDungeonSelect ui = (UiDungeonSelect)m_ui;

		ui.SetupDungeonListItem( i_ItemIndex, data, m_workTimer );
	}

	public void OnUpdateItemDungeonList( Transform i_Item, int i_ItemIndex, int i_PositionIndex )
	{
		// The list recycles its item objects, so the data row comes from the position index while
		// the UI object comes from the item index.
		SelectDungeonData data = m_dungeonDataList[ i_PositionIndex ];
		UiDungeonSelect ui = (UiDungeonSelect)m_ui;

		ui.SetupDungeonListItem( i_ItemIndex, data, m_workTimer );
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	protected override void _Start()
	{
		m_ui = this.gameObject.GetComponent<UiDungeonSelect>();
		// _Activate calls Play on this timer, so it has to be fetched here first.
		m_dayOfWeekTimer = this.gameObject.GetComponent<DayOfWeekTimer>();
	}

	protected override void _OnDestroy()
	{
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// UI操作セットアップ
	void SetupSelectKeep()
	{
		// Undoes everything UpdateSelect disables, so the screen returns to its plain selection
		// state.
		m_homeCtrl.EnableAdGetPoint = true;

		UiDungeonSelect uiDungon = (UiDungeonSelect)m_ui;

		uiDungon.SetValidButtonReaction( true, true );
		m_ui.CloseWindow();
		m_homeButton.SetValidButtonReaction( true );
	}

	// UI操作
	void UpdateSelect()
	{
		// Runs every frame, so the rate-up badges follow a change of weekday while the screen
		// stays open.
		UpdateRateUpIcon();

		UiDungeonSelect ui = (UiDungeonSelect)m_ui;
        
		int status = ui.GetClickId();
		if( status > HomeDefine.INVALID_BUTTON_ID )
		{
			// Click ids are button indices, which SetupButton makes equal to list item indices.
			// They are converted to a position before indexing the sorted data list.
			int index = ui.GetDungeonListPostionIndex( status );
			m_dungeonData = m_dungeonDataList[ index ];
			ui.SetValidButtonReaction( false, true );
			ui.ResetButton();
			m_clickedButton = ui.GetButton( status );
			m_homeButton.SetValidButtonReaction( false );

			m_homeCtrl.EnableAdGetPoint = false;

			// Passes the next update state and its setup method. The same pattern, with
			// UpdateSelect and SetupSelectKeep, returns here after a No.
			ChangeWaitButton( m_clickedButton, UpdateConfirm, SetupConfirm );
		}
	}

	// ダンジョンリストのレアアップ表示の更新
	void UpdateRateUpIcon()
	{
		// 今日のレアアップ
		UiDungeonSelect ui = (UiDungeonSelect)m_ui;
		int rareIndex = m_dayOfWeekTimer.GetDayOfWeekIndex();
		List<DungeonData.Param> dataList = DungeonDataManager.instance.DungeonDataList;
		foreach( var data in m_dungeonDataList )
		{
			// Matches by Id rather than by list index, because m_dungeonDataList is sorted and has
			// closed dungeons removed.
			DungeonData.Param param = dataList.Find( delegate( DungeonData.Param p ) { return p.m_id == data.Id; } );
			// Only a value of exactly 1 for today's index counts as rate-up. Any other value
			// clears the badge.
			data.RateUp = param.m_dropUpRateDataArray[ rareIndex ] == 1 ? true : false;
		}
		ui.SetupDungeonListItemForRateUpIcon( m_dungeonDataList, m_workTimer );

	}

	// 確認画面操作セットアップ
	void SetupConfirm()
	{
		UiDungeonSelect ui = (UiDungeonSelect)m_ui;
		ui.OpenDungeonConfirmWindow( m_dungeonData );
		ui.SetReactionButtonWindow( true );

		// Clears the touch checker so the IsInValidClick test in UpdateConfirm starts from a fresh
		// state.
		UiTouchChecker.instance.ResetState();
	}

	// 確認画面操作
	void UpdateConfirm()
	{
		// An invalid click cancels the dialog directly, restoring the same state that
		// SetupSelectKeep sets.
		if( UiTouchChecker.instance.IsInValidClick() )
		{
			UiDungeonSelect ui = (UiDungeonSelect)m_ui;
			ui.SetValidButtonReaction( true, true );
			m_ui.CloseWindow();
			m_homeButton.SetValidButtonReaction( true );

			m_homeCtrl.EnableAdGetPoint = true;

			m_updateState = UpdateSelect;
		}
		else
		{
			m_windowButton = m_ui.ClickWindow();
			if( m_windowButton != DialogWindowManager.eButton.INVALID )
			{
				m_clickedButton = m_ui.GetButtonWindow( m_windowButton );
				m_ui.SetReactionButtonWindow( false );
				m_ui.ResetStateButtonWindow( );
				// No update state is passed here, because ConfirmResult sets m_updateState itself.
				ChangeWaitButton( m_clickedButton, null, ConfirmResult );
			}
		}
	}

	// 確認結果処理
	void ConfirmResult()
	{
		// Close and No both return to selection. Yes starts the asset check.
		if( m_windowButton == DialogWindowManager.eButton.CLOSE || m_windowButton == DialogWindowManager.eButton.NO )
		{
			ChangeWaitButton( m_clickedButton, UpdateSelect, SetupSelectKeep ); 
		}
		// はい
		else if( m_windowButton == DialogWindowManager.eButton.YES )
		{
			m_ui.CloseWindow();

			// AssetBundleのダウンロードをチェック
			m_assetBundleLoader = this.gameObject.GetComponent<AssetBundleDownLoader>();
			// The result is polled each frame by UpdateCheckNewAssetVersion.
			m_assetBundleLoader.DownloadAssetBundle( true );
			m_updateState = UpdateCheckNewAssetVersion;
		}
	}
	// 新しいAssetBundleが無いかどうかのチェック
	void UpdateCheckNewAssetVersion()
	{
		// ダウンロードが終わるまでまつ
		if( m_assetBundleLoader.IsDownload() == true )
		{
			return;
		}

		// エラーならもっかいここから
		if( m_assetBundleLoader.IsError() == true )
		{
			// On a download error the player is put back at selection and may choose again.
			SetupSelectKeep();
			m_updateState = UpdateSelect;
		}
		// 新しいファイルがある場合はゲーム終了
		else if( m_assetBundleLoader.IsNewData() == true )
		{
			WaitDialogWindow.instance.StopConnecting();

			UiDungeonSelect ui = (UiDungeonSelect)m_ui;
			ui.OpenNoticeReturnTitleWindow();

			UiTouchChecker.instance.ResetState();
			// Makes ChangeScene load the title scene after the notice is dismissed.
			m_bGotoDungeon = false;

			m_updateState = UpdateReturnTitle;
		}
		else
		{
			// ここから最新時間を取得にいく
			SetupGetTime();	
		}
	}

	// フェイドアウトするまでちょっと待つ
	void UpdateWaitFadeOut()
	{
		m_waitTimeCounter += Time.deltaTime;
		// Waits half a second in total, summed over frames. For example, at 0.1 s per frame the
		// fade starts on the fifth frame.
		if( m_waitTimeCounter < 0.5f )
		{
			return;
		}

		SoundUtil.StopBgm();
		FadePanel.instance.StartFadeOut( 1.0f );
		m_updateState = UpdateFadeOut;
	}

	// タイトルに戻るかクリック
	void UpdateReturnTitle()
	{
		// Close, C or an invalid click all lead to the same fade-out and title change.
		if( m_ui.ClickWindow() == DialogWindowManager.eButton.CLOSE || m_ui.ClickWindow() == DialogWindowManager.eButton.C || UiTouchChecker.instance.IsInValidClick() )
		{
			SoundUtil.StopBgm();
			FadePanel.instance.StartFadeOut( 1.0f );
			m_updateState = UpdateFadeOut;
		}
	}

	void UpdateFadeOut()
	{
		if( FadePanel.instance.IsFade() )
		{
			return;
		}

		// Runs only once the fade has finished, so loading starts behind a dark screen.
		WaitDialogWindow.instance.StartLoading();
        
		m_ui.CloseWindow();
        
		m_updateState = UpdateChangeScene;
	}

	// シーン切り替え開始
	void UpdateChangeScene()
	{
		ChangeScene();

		// Moves to the empty wait state so ChangeScene is called exactly once.
		m_updateState = UpdateChangeWait;
	}

	// 切り替え待ち
	void UpdateChangeWait()
	{
	}

	protected override void _Activate()
	{
		SelectDungeonData data = null;

		// Rebuilt on every activation, so flags such as New reflect the current clear data.
		m_dungeonDataList.Clear();
        
		m_dayOfWeekTimer.Play( HomeCtrl.IsGetTime, HomeCtrl.NowTime );
		int rareIndex = m_dayOfWeekTimer.GetDayOfWeekIndex();

		var clearData = GameManager.instance.DungeonClearData;
		for( int i = 0; i < clearData.Length; ++i )
		{
			// クローズなら何もしない
			if( clearData[ i ].State == AppDefine.DUNGEON_STATE_CLOSE )
			{
				continue;
			}

			bool bNew = false;

			if( clearData[ i ].State == AppDefine.DUNGEON_STATE_OPEN_NEW )
			{
				bNew = true;
			}

			// Assumes that DungeonClearData and DungeonDataList share the same order, since both
			// are indexed by i.
			DungeonData.Param param = DungeonDataManager.instance.DungeonDataList[ i ];

			data = new SelectDungeonData();
			data.Id = param.m_id;
			data.Name = param.m_dungeonName;
			data.FloorNum = param.m_floorNum;
			data.ElementStartMaxHaveNum = param.m_elementStartMaxHaveNum;
			data.ClearCount = clearData[ i ].ClearCount;
			data.New = bNew;
			
			data.RateUp = param.m_dropUpRateDataArray[ rareIndex ] == 1 ? true : false;
			
			m_dungeonDataList.Add( data );
		}

		// ダンジョンIDで降順ソート
		m_dungeonDataList.Sort( (a, b) => { return b.Id - a.Id; } );

		m_ui.PlayScrollText( "h_0100" );

		UiDungeonSelect ui = (UiDungeonSelect)m_ui;
		// Items are filled lazily through the two callbacks above, and SetupButton must follow so
		// ButtonList matches the created items.
		ui.CreateDugeonList( m_dungeonDataList, OnSetupItemDungeonList, OnUpdateItemDungeonList );

		ui.SetupButton();

		m_updateState = UpdateSelect;
	}

	protected override void _Deactive()
	{
		UiDungeonSelect ui = (UiDungeonSelect)m_ui;

		ui.DestroyDungeonList();
		ui.ClearButtonList();
	}

	// シーン切り替え
	void ChangeScene()
	{
		ListenDataManager.instance.ClearValidListenDataList();

		// セーブ
		SaveDataManager data = SaveDataManager.instance;
		// Each save section is reflected from app state first, then saved. Quit-time saving is
		// then disabled, since the data was just written.
		data.SystemData.ReflectAppToSaveData();
		data.GameCommon.ReflectAppToSaveData();
		data.GameHome.ReflectAppToSaveData( false );
		data.SystemData.Save( true );
		data.GameCommon.Save( true );
		data.GameHome.Save( true );
		data.EnableQuitSave = false;
		
		GameManager gm = GameManager.instance;
		
		if( m_bGotoDungeon )
		{
			DungeonDataInfo ddi = gm.DungeonDataInfo;
			ddi.DungeonId = m_dungeonData.Id;
			// A dungeon is always entered from floor 1.
			ddi.FloorNum = 1;
			// The day-of-week rate-up is applied only when the system time request succeeded.
			// Otherwise the rate-up is 0. The timer is restarted from HomeCtrl's time so the index
			// reflects the current day.
			if(ApiManager.instance.GetApiSystemTime.state==BaseAPIVege.State.SUCCESS){
				m_dayOfWeekTimer.Stop();
				m_dayOfWeekTimer.Play(HomeCtrl.IsGetTime, HomeCtrl.NowTime);
				DungeonData.Param param = DungeonDataManager.instance.DungeonDataList.Find( delegate( DungeonData.Param p ) { return p.m_id == ddi.DungeonId; } );
				// Unlike the badge, this stores the raw array value rather than a true/false test
				// against 1.
				ddi.RareDropRateUp = param.m_dropUpRateDataArray[ m_dayOfWeekTimer.GetDayOfWeekIndex() ];
			}else{
				ddi.RareDropRateUp = 0;
			}
			SceneManager.instance.ChangeScene( SceneManager.SCENE_DUNGEON );
		}
		else
		{
			UiStatusBar.instance.SetVisible( false );
			SceneManager.instance.ChangeScene( SceneManager.SCENE_TITLE );
		}
	}

	void SetupGetTime()
	{
		// 通信をここから開始する
		if( NetworkUtil.isConnected == true )
		{
			WaitDialogWindow.instance.StartConnecting();
			StartCoroutine( ApiManager.instance.GetApiSystemTime.request() );
			m_updateState = UpdateGetTime;
		}
		else
		{
			m_bGotoDungeon = true;
			m_waitTimeCounter = 0.0f;
			m_updateState = UpdateWaitFadeOut;
		}
	}

	// 現在日時を取得する
	void UpdateGetTime()
	{
		SystemTimeAPI api = ApiManager.instance.GetApiSystemTime;

		// 通信が終わるまで繰り返し
		if( api.isDone == false )
		{
			return;
		}

		WaitDialogWindow.instance.StopConnecting();

		// Proceeds to the dungeon whether or not the request succeeded. ChangeScene checks the
		// result state.
		m_bGotoDungeon = true;
		m_waitTimeCounter = 0.0f;
		m_updateState = UpdateWaitFadeOut;
	}
}
