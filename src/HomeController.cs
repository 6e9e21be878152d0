/*
 * Drives the home scene as a chain of per-frame steps held in m_updater. The chain waits for the
 * scene to load, fetches server time when online, then wires up the six home screens and fades in.
 * It then reports auto-sold overflow items, requests a Tapjoy placement, and settles into
 * UpdateState. UpdateState follows HomeButton's state, playing the old screen's out transition and
 * the new screen's in transition. Tapjoy point refreshes are requested after the announcement,
 * after each screen change and on app resume. Finished points become virtual money, shown in a
 * dialog while the current screen is paused. Server time gates both Tapjoy and the
 * composite-finish check.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using ga;

public class HomeController : BaseMonoBehaviour
{
	/// <summary>
	/// One step of the scene flow; each step returns early until its condition holds, then assigns
	/// the next step.
	/// </summary>
	private delegate void Updater();

	protected HomeButton	m_homeButton;
	protected HomeMainBase m_homePrev = null;
	
	private TapjoyController m_tapjoyCtrl = null;
	/// <summary>
	/// True from a ConnectTapjoy request until UpdateState consumes its result, so only one point
	/// refresh is pending at a time.
	/// </summary>
	private bool m_updateTapjoyCtrl = false;
	/// <summary>
	/// Written by the screens through EnableAdGetPoint; finished points are paid out only while
	/// this is true.
	/// </summary>
	private bool m_enableAdPoint = false;

	protected HomeDefine.eState m_state = HomeDefine.START_STATE;
	/// <summary>
	/// Indexed by (int)eState and filled in UpdateStartHome.
	/// </summary>
	protected HomeMainBase[] m_home = new HomeMainBase[(int)HomeDefine.eState.NUM];

	private Updater m_updater = null;
	private DateTime m_nowTime = new DateTime();
	/// <summary>
	/// Set by the NowTime setter; CheckCompositFinish does nothing while it is false.
	/// </summary>
	private bool m_bGetNowTime = false;
	/// <summary>
	/// Set only after a successful time fetch at startup; CheckDate returns false without it.
	/// </summary>
	private bool m_bGetNowTimeFirst = false;
	private float m_waitConnectTimer = 0f;
	
	/// <summary>
	/// Set in UpdateStartHome and read by GotoUpdateAnnouncement to pick the placement.
	/// </summary>
	private bool	m_bOpenAddEquipementSlotAnnounce = false;
	
	protected override void  _Start() 
	{
		Debug.Log(string.Concat("SceneName:", Application.loadedLevelName));

		m_updater = UpdateInit;
	}
	
	protected override void _Update()
	{
		m_updater();
	}
	
	/// <summary>
	/// Returns device system time from AppUtil, not NowTime; CheckCompositFinish compares it with
	/// slot start times.
	/// </summary>
	public long PassedTime()
	{
		return AppUtil.GetNowSystemTime();
	}
	
	// NowTime プロパティ
	public DateTime NowTime {
		get { return m_nowTime; }
		set { m_nowTime = value; m_bGetNowTime = true; }
	}

	public bool IsGetTime {
		get { return m_bGetNowTime; }
		set { m_bGetNowTime = value; }
	}

	public bool IsGetTimeFirst {
		get { return m_bGetNowTimeFirst; }
		set { m_bGetNowTimeFirst = value; }
	}

	public bool EnableAdGetPoint { set { m_enableAdPoint = value; } }
	public TapjoyController TapjoyController { get { return m_tapjoyCtrl; } }

	private void UpdateInit()
	{
		if (!SceneManager.instance.IsDoneLoadLevel()) {
			return;
		}

		WaitDialogWindow.instance.StopLoading();
				
		// Offline skips the fetch, leaving both time flags false, so Tapjoy placements and
		// composite checks stay off.
		if (NetworkUtil.isConnected) {
			WaitDialogWindow.instance.StartConnecting();
			StartCoroutine(ApiManager.instance.GetApiSystemTime.request());
			m_updater = UpdateGetTime;
		} else {
			m_updater = UpdateStartHome;
		}
		
	}
	
	private void UpdateGetTime()
	{
		m_waitConnectTimer += Time.deltaTime;
		// Keeps the connecting indicator up for at least CONNECT_WAIT_TIME_MIN, even when the
		// response arrives sooner.
		if (m_waitConnectTimer < AppDefine.CONNECT_WAIT_TIME_MIN) {
			return;
		}
		
		SystemTimeAPI api = ApiManager.instance.GetApiSystemTime;
		
		if(!api.isDone) {
			return;
		}
		
		WaitDialogWindow.instance.StopConnecting();
		// On error the flow still continues to the home screen, only without time.
		if(!api.isError) {
			IsGetTimeFirst = true;
			NowTime = api.GetDateTime;
		}
		m_updater = UpdateStartHome;
	}

	private void UpdateStartHome()
	{
		GameManager gm = GameManager.instance;

		UserData me = GameManager.instance.UserData;

		int dungeonNum = gm.DungeonClearData.Length;	// ダンジョンの数
		// Only dungeons in neither open state are checked. Example: dungeon number 5 is closed,
		// the dungeon named by its m_checkAppearId has one clear, and the user has one equipment
		// slot. It becomes OPEN_NEW, the slot announce flag is set, and its shops get new-lineup
		// marks.
		for ( int n = 0; n < dungeonNum; ++n) {
			// オープンの時はじめ直前のダンジョンで新規で追加されるショップを探す			
			if (gm.DungeonClearData[n].State == AppDefine.DUNGEON_STATE_OPEN ) {
				continue;
			}
			if (gm.DungeonClearData[n].State == AppDefine.DUNGEON_STATE_OPEN_NEW ) {
				continue;
			}
			

			// 新規ステートに遷移させるかチェックする

			DungeonData.Param param = DungeonDataManager.instance.GetDungeonData(n + 1);
			int checkId = param.m_checkAppearId;
			// checkId is the 1-based number of the dungeon whose clears open dungeon n+1.
			int clearCnt = gm.DungeonClearData[checkId -1 ].ClearCount;
			if (clearCnt <= 0) {
				continue;
			}

			if ((n + 1) == 5) {
				if (me.EquipmentSlotNum < 2) { m_bOpenAddEquipementSlotAnnounce = true; }
			} else if ((n + 1) == 12) {
				if (me.EquipmentSlotNum < 3) { m_bOpenAddEquipementSlotAnnounce = true; }
			} else if ((n + 1) == 24) {
				if (me.EquipmentSlotNum < 4) { m_bOpenAddEquipementSlotAnnounce = true; }
			}			

			gm.DungeonClearData[n].State = AppDefine.DUNGEON_STATE_OPEN_NEW;
			
			int [] shopIds = HomeUtil.GetShopAddLineup(n+1);
			foreach (int id in shopIds) {
				// GetShopAddLineup pads with zeros, so a 0 entry gives -1 and ends the list.
				int shopIndex = id -1;
				if (shopIndex < 0) {
					break;
				}
				// Shops already in ADDED_LINEUP keep their state.
				if ( gm.ShopState[shopIndex] == AppDefine.SHOP_STATE_ADDED_LINEUP ) {
					continue;
				}
				gm.ShopState[shopIndex] = AppDefine.SHOP_STATE_ADD_NEW_LINEUP;
			}


		}
		gm.UpdateNewQuestData();
		gm.UpdateQuestProgress();
		gm.UpdateStateClearQuest();
		gm.UpdateNewQuestData();
		
		gm.LastClearDungeonId = 0;
		me.ResetStatus();
		
		SaveDataManager sdm = SaveDataManager.instance;
		sdm.EnableDungeonQuitSave = false;
		sdm.EnableQuitSave = true;

		GameManager.instance.LastSceneName = SceneManager.SCENE_HOME;		

		UiStatusBar statusBar = UiStatusBar.instance;
		statusBar.SetVisible(true);
		statusBar.SetTime(0,0);		// クエスト更新の為
		statusBar.UpdateStatus();
		
		// 他の部分の作成 ===============================================================
		GameObject homeObj = GameObject.Find("HomeMain");
		m_homeButton = homeObj.GetComponent<HomeButton>();
		m_home[ (int)HomeDefine.eState.HOME			] = homeObj.GetComponentInChildren<HomeMain>();
		m_home[ (int)HomeDefine.eState.EQUIP		] = homeObj.GetComponentInChildren<EquipMain>();
		m_home[ (int)HomeDefine.eState.DUNGEON_SELECT] = homeObj.GetComponentInChildren<DungeonSelectMain>();
		m_home[ (int)HomeDefine.eState.WORK_SHOP	] = homeObj.GetComponentInChildren<WorkShopMain>();
		m_home[ (int)HomeDefine.eState.SHOP			] = homeObj.GetComponentInChildren<ShopMain>();
		m_home[ (int)HomeDefine.eState.SYSTEM		] = homeObj.GetComponentInChildren<SystemMain>();

		// Each screen gets the shared HomeButton and this controller, then starts hidden; HomeCtrl
		// must be set first, because SetActive(true) writes EnableAdGetPoint through it.
		for(int n = 0; n < (int)HomeDefine.eState.NUM ; ++n) {
			m_home[n].Ui.HomeButton = m_homeButton;
			m_home[n].HomeCtrl = gameObject.GetComponent<HomeController>();
			m_home[n].SetActive(false);
		}

		// Only the start screen is shown, and its buttons stay disabled until
		// UpdateTapjoyAnnouncement.
		m_home[(int)HomeDefine.START_STATE].SetActive(true);
		m_home[(int)HomeDefine.START_STATE].Ui.SetValidButtonReaction(false, true);
		m_homeButton.SetButtonSprite((int)HomeDefine.START_STATE);
		m_homeButton.SetValidButtonReaction(false);

		// ショップの新規チェック
		for ( int n = 0; n < dungeonNum; ++n) {
			// Notice mark 1 flags a newly opened dungeon, 3 a new shop lineup, 0 a cleared quest
			// (SetupQuest) and 2 a finished composite.
			if (gm.DungeonClearData[n].State == AppDefine.DUNGEON_STATE_OPEN_NEW ) {
				m_homeButton.SetVisibleNoticeMark(1, true);
			}
		}
		if (gm.IsShopAddNewLineup()) {
			m_homeButton.SetVisibleNoticeMark(3, true);
		}

		// クエストが有るかを探す
		SetupQuest();

		// 合成の完成状況チェック
		CheckCompositFinish();


		// リスン用のリスト
		int index = 1;
		// Takes the highest 1-based number among open dungeons, or 1 if none. Example: dungeons 1
		// to 3 open and 4 closed gives 3.
		for ( int n = 0; n < dungeonNum; ++n) {
			if (gm.DungeonClearData[n].State == AppDefine.DUNGEON_STATE_OPEN ) {
				index = (n + 1);
			} else if (gm.DungeonClearData[n].State == AppDefine.DUNGEON_STATE_OPEN_NEW ) {
				index = (n + 1);
			}
		}
		ListenDataManager.instance.CreateValidListenDataList(index);


		SoundUtil.RequestHomeBgm();
		
		FadePanel.instance.StartFadeIn(1.0f);
		
		// Created once and kept for the scene's lifetime.
		if (m_tapjoyCtrl == null) {
			m_tapjoyCtrl = new TapjoyController();
		}
		
		m_updater = UpdateWaitFadeIn;
	}
	
	private void UpdateWaitFadeIn()
	{
		if (FadePanel.instance.IsFade()) {
			return;
		}

		m_updater = UpdateCheckOverNumItem;
	}

	private void UpdateCheckOverNumItem()
	{
		if (FadePanel.instance.IsFade()) {
			return;
		}

		GameManager gm = GameManager.instance;
		if (gm.OverHaveItemSaleAmount > 0) {
			
			int price = gm.OverHaveItemSaleAmount;
			// Cleared before the dialog opens, so the amount is shown and credited once. Example:
			// 300 gives a message formatted with 300 and adds 300 to GameMoney.
			gm.OverHaveItemSaleAmount = 0;


			TextDataManager tdm = TextDataManager.instance;
			List<DialogWindow.TextData> textList = new List<DialogWindow.TextData>();
			DialogWindow.TextData data = new DialogWindow.TextData();
			data.ObjName = "Txt";
			data.Text = string.Format(tdm.GetTextData("h_1000").m_text, price);		// オーバーしたアイテムを売りました
			textList.Add(data);
			DialogWindowManager.instance.Open( DialogWindowManager.eType.S_OK, textList, "se_002B", "se_003", null);

			gm.UserData.GameMoney += price;
			UiStatusBar.instance.UpdateStatus();
			// Clears earlier touch state, so a stale touch does not close the dialog at once.
			UiTouchChecker.instance.ResetState();
			m_updater = UpdateNoticeOverNumItem;
			return;
		}


		GotoUpdateAnnouncement();
	}

	private void UpdateNoticeOverNumItem()
	{
		bool bNext = false;
		// Either an IsInValidClick report or the C or CLOSE button ends the notice.
		if (UiTouchChecker.instance.IsInValidClick()) {
			bNext = true;
			UiTouchChecker.instance.ResetState();
		} else{
	
			DialogWindowManager.eButton button = DialogWindowManager.instance.GetClickButton();
			if (button == DialogWindowManager.eButton.C || button == DialogWindowManager.eButton.CLOSE) {
				bNext = true;
			}
		}
		
		if (bNext) {
			DialogWindowManager.instance.Close();
			GotoUpdateAnnouncement();
			return;		
		}
	}
	
	private void UpdateTapjoyAnnouncement()
	{
		m_tapjoyCtrl.UpdateTapjoy();
		// Waits for the placement request to finish before enabling the home buttons.
		if (m_tapjoyCtrl.IsUpdatePlacement) {
			return;
		}
			
		// Connect previous
		ConnectTapjoy();
		
		m_home[(int)HomeDefine.START_STATE].Ui.SetValidButtonReaction(true, true);
		m_homeButton.SetValidButtonReaction(true);

		m_updater = UpdateState;
	}

	private void UpdateWaitIn()
	{

		// Waits while the new screen reports IsIn or the old one reports IsOut, then hides the old
		// screen.
		if ( m_home[(int)m_state].IsIn() == false && m_homePrev.IsOut() == false ) {
			m_homePrev.SetActive(false);
			
			// Connect previous
			ConnectTapjoy();
			
			m_updater = UpdateState;
		}
	}

	private void UpdateState()
	{
		// Switching to WORK_SHOP turns off payout before this frame's point check.
		if ( m_state != m_homeButton.State ) {
			if (m_homeButton.State == HomeDefine.eState.WORK_SHOP) {
				m_enableAdPoint = false;
			}
		}
		
		m_tapjoyCtrl.UpdateTapjoy();
		// Pays out only when allowed, with a refresh pending and the controller no longer
		// updating.
		if ( m_enableAdPoint && m_updateTapjoyCtrl == true && m_tapjoyCtrl.IsUpdate == false ) {
			// Cleared whether or not points arrived, so the next ConnectTapjoy can request again.
			m_updateTapjoyCtrl = false;
			if ( m_tapjoyCtrl.TotalPoint != 0 ) {
				
				int point = m_tapjoyCtrl.TotalPoint;
				Debug.Log("TOTAL POINT:" + m_tapjoyCtrl.TotalPoint);
				VirtualMoneyUtil.Add(point);
				m_tapjoyCtrl.TotalPoint = 0;				
				
				m_tapjoyCtrl.OpenGetAdPointWindow(point, 1);
				// Pauses the current screen so its steps and buttons stop while the point window
				// is open.
				m_home[(int)m_state].PreStartGetAdPoint();

				m_updater = UpdateNoticeGetPoint;
				return;
			}
		}
			
		// The composite check is skipped while the work shop screen is current.
		if ( m_state != HomeDefine.eState.WORK_SHOP ) { 
			CheckCompositFinish();
		}


		// A new HomeButton state starts a transition and hands control to UpdateWaitIn until it
		// ends.
		if ( m_state != m_homeButton.State ) {
			m_homePrev = m_home[(int)m_state];
			m_state = m_homeButton.State;

			m_homePrev.StartOut();
			m_home[(int)m_state].SetActive(true);
			m_home[(int)m_state].StartIn();
			m_updater = UpdateWaitIn;
		}
	}

	private void UpdateNoticeGetPoint()
	{
		// Waits for the player to close the point window before resuming the screen.
		if (m_tapjoyCtrl.IsOpen()) {
			return;
		}
		
		m_tapjoyCtrl.CloseGetAdPointWindow();

		m_home[(int)m_state].EndGetAdPoint();
		m_updater = UpdateState;
	}
	
	private void CheckCompositFinish()
	{
		// Once mark 2 is visible the scan is skipped, so slot states are no longer advanced here.
		if (m_homeButton.IsVisibleNoticeMark(2)) {
			return;
		}

		if (!IsGetTime) {
			return;
		}
		
		long nowTime = PassedTime();
		GameManager gm = GameManager.instance;
		
	   	int num = gm.UserData.CompositSlotList.Length;
	    for ( int n = 0; n < num; ++n ) {

			CompositSlotInfo info =  gm.UserData.CompositSlotList[n];
			// A USE slot whose create time has passed becomes FINISH_NEW; any finished state shows
			// mark 2.
			if ( info.SlotState == AppDefine.COMPOSIT_SLOT_STATE_USE ) {
				if( HomeUtil.IsCompositFinishFromTime(info, nowTime ) == true) {
					info.SlotState = AppDefine.COMPOSIT_SLOT_STATE_FINISH_NEW;
					m_homeButton.SetVisibleNoticeMark(2, true);
				}
			} else if ( info.SlotState == AppDefine.COMPOSIT_SLOT_STATE_FINISH ||
                        info.SlotState == AppDefine.COMPOSIT_SLOT_STATE_FINISH_VERIFIED ||
                        info.SlotState == AppDefine.COMPOSIT_SLOT_STATE_FINISH_NEW  
			          )
	    	{
				m_homeButton.SetVisibleNoticeMark(2, true);
			}
		}

	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Acts only on resume, and only after UpdateStartHome has created the controller.
		if ( pauseStatus == true ) {
			return;
		}
		if (m_tapjoyCtrl == null) {
			return;
		}

		ConnectTapjoy();
	}
	
	public void ConnectTapjoy()
	{
		if (m_updateTapjoyCtrl == true) {
			return;
		}
		if (m_tapjoyCtrl.IsUpdate == false) {
			m_updateTapjoyCtrl = true;
			m_tapjoyCtrl.RequestUpdatePoint(0);
			Debug.Log("Start UpdateTapjoyPoint");
		}
	}

	public void SetupQuest()
	{
		GameManager gm = GameManager.instance;
		foreach( QuestProgressData progData in gm.QuestProgressDataList ) {
			// Stops at the first cleared quest, since one is enough to show mark 0.
			if ( progData.State == AppDefine.QUEST_STATE_CLEAR_NEW || progData.State == AppDefine.QUEST_STATE_CLEAR) {
				m_homeButton.SetVisibleNoticeMark(0, true);
				break;
			}
		}
	}

	private void GotoUpdateAnnouncement() {
		// The slot announcement takes priority over the failed-dungeon placement, which takes
		// priority over the free-gem one. Nothing is requested when no time was fetched or the
		// date is outside the window.
		if (HomeUtil.IsEnableTapjoy(this)) {
			if (m_bOpenAddEquipementSlotAnnounce) {
				m_tapjoyCtrl.RequestHomePlacementAddEquipmentSlot(0);
			} else if (GameManager.instance.IsFailedDungeon) {
				m_tapjoyCtrl.RequestHomePlacementContinue(0);
			} else {
				m_tapjoyCtrl.RequestHomePlacementFreeGem(0);
			}
		}

		// Cleared on both paths, so a failed dungeon is considered only on this arrival.
		GameManager.instance.IsFailedDungeon = false;
		m_updater = UpdateTapjoyAnnouncement;
	}


	void OnGUI()
	{
	}

}
