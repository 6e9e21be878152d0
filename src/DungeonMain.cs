/*
 * Runs one dungeon scene as a per-frame state machine: _Start builds a table of update handlers,
 * and _Update calls the one whose position equals the current m_state value. Handlers move the
 * flow forward through the Go* methods, which prepare a helper and set the next state. The flow
 * runs from setup and map creation through fade-in, player movement, treasure, battle, stairs,
 * scenario and turn-limit events, continue, result and reward, and ends with the change back to
 * the home scene. The helper objects made in UpdateInit are kept across re-entries and shared by
 * all handlers, while the game, save and input singletons carry the dungeon's progress from state
 * to state. Quit-time saving is switched off while setup runs and switched back on once the floor
 * has been restored.
 */
using UnityEngine;
using ga;

/// <summary>
/// ダンジョン
/// </summary>
public class DungeonMain : BaseMonoBehaviour {

	/// <summary>
	/// 状態
	/// </summary>
	private	DungeonMain.eState m_state;
	
	/// <summary>
	/// 移動状態
	/// </summary>
	private	DungeonMain.eMoveState			m_moveState;
	
	/// <summary>
	/// メニュー状態
	/// </summary>
	private	DungeonMain.eMenuState			m_menuState;

	/// <summary>
	/// Root object of the dungeon UI, found by name in _Start and passed to the Setup of each
	/// UI-owning helper in UpdateInit; GameObject.Find leaves it null if no object has that name.
	/// </summary>
	private GameObject      m_uiRootObj;
	
	/// <summary>
	/// 移動済みオブジェクト
	/// </summary>
	private bool m_isMovedObject;

	/// <summary>
	/// アクション
	/// </summary>
	private bool m_isAction;

	/// <summary>
	/// 移動
	/// </summary>
	private bool m_isMove;
	
	/// <summary>
	/// ダンジョンクリア
	/// </summary>
	private bool m_isClearDungeon;

	/// <summary>
	/// ダンジョンマネージャー
	/// </summary>
	private DungeonManager			m_dungeonManager;
	
	/// <summary>
	/// ダンジョンバトル
	/// </summary>
	private DungeonBattleMain		m_dungeonBattle;
	
	/// <summary>
	/// ダンジョンメニュー
	/// </summary>
	private DungeonMenu				m_dungeonMenu;

	/// <summary>
	/// アブノーマルマネージャー
	/// </summary>
	private AbnormalManager			m_abnormalManager;
	
	/// <summary>
	/// ダンジョンコンティニュー
	/// </summary>
	private DungeonContinue			m_dungeonContinue;

	/// <summary>
	/// ダンジョン成果
	/// </summary>
	private	DungeonResult			m_dungeonResult;

	/// <summary>
	/// ダンジョン報酬
	/// </summary>
	private	DungeonReward			m_dungeonReward;

	/// <summary>
	/// ダンジョン宝箱
	/// </summary>
	private DungeonTreasureBox		m_dungeonTreasureBox;

	/// <summary>
	/// UIダンジョン
	/// </summary>
	private UiDungeon				m_uiDungeon;
	
	/// <summary>
	/// ダンジョンフロアターン
	/// </summary>
	private DungeonFloorTurn		m_dungeonFloorTurn;

	/// <summary>
	/// 更新処理
	/// </summary>
	private delegate void UpdateDelegate();
	/// <summary>
	/// Handler table indexed by (int)m_state, so its entries must stay in the same order as the
	/// eState values; a new state needs its handler added at the matching position.
	/// </summary>
	private UpdateDelegate[] m_update;


	/// <summary>
	/// 初期化
	/// </summary>
	protected override void _Start() {

		// Looked up here, before any handler runs, because UpdateInit hands it to the helpers'
		// Setup calls.
		m_uiRootObj = GameObject.Find( "UiDungeon" );

		GameObject obj = GameObject.Find( "Camera3d" );
		Camera3d camera3d = obj.GetComponent<Camera3d>();
		// Puts the scene camera into its dungeon mode before the first frame.
		camera3d.SetDungeonCamera();
		
		// 入力情報を消去
		InputManager im = SingletonMono<InputManager>.instance;
		// Clearing here keeps a tap or flick still pending from the previous scene from being read
		// as the first move.
		im.inputData.clear();

		// The table is built only once; if _Start runs again the existing delegates are reused,
		// but the flags and state below are still reset.
		if( m_update == null ) {
			m_update = new UpdateDelegate[]{
				UpdateInit,
				UpdateMakeOnce,
				UpdateMake,
				UpdateFadeIn,
				UpdateMove,
				UpdateTreasureBox,
				UpdateBattle,
				UpdateStairs,
				UpdateResult,
				UpdateReward,
				UpdateFadeOutResult,
				UpdateMenu,
				UpdateContinue,
				UpdateScenario,
				UpdateFloorTimeOut,
				UpdateFloorTimeAlert,
				UpdateWaitChangeScene,
			};
		}
		m_isAction				= false;
		m_isMovedObject			= false;
		m_isClearDungeon		= false;
		// Starting at INIT makes the first frames wait for the level load; m_isClearDungeon stays
		// false until GoResult receives CLEAR.
		m_state					= eState.INIT;
	}
	
	
	/// <summary>
	/// 終了
	/// </summary>
	protected override void _OnDestroy() {
		Debug.Log( "DungeonMain::_OnDestroy()" );
	}
	
	
	/// <summary>
	/// 更新
	/// </summary>
	protected override void _Update() {

		// Guards frames that arrive before _Start has built the table.
		if( m_update == null ) {
			return;
		}
		
		// A handler may change m_state, and the newly selected handler first runs on the next
		// frame.
		m_update[ (int)m_state ]();
		
		DungeonDataInfo info = SingletonMono<GameManager>.instance.DungeonDataInfo;
		// Shows the remaining floor turns every frame: with a limit of 50 and 12 used, the bar
		// shows 38 of 50. It runs after the handler so a turn counted this frame appears at once.
		SingletonMono<UiStatusBar>.instance.SetTime( info.FloorTurnMax - info.FloorTurnNum, info.FloorTurnMax );
	}

	/// <summary>
	/// 初期化更新
	/// </summary>
	private void UpdateInit() {

		// Setup waits here, frame after frame, until the scene manager reports that the level has
		// finished loading.
		if( !SingletonMono<SceneManager>.instance.IsDoneLoadLevel() ) {
			return;
		}

		Debug.Log( "@@@ dungeon suspend save invalid." );
		SaveDataManager sdm = SingletonMono<SaveDataManager>.instance;
		// Quit-time saves stay off while the floor is being built; UpdateMakeOnce turns them back
		// on after restoring it.
		sdm.EnableDungeonQuitSave = false;
		sdm.EnableQuitSave        = false;

		// Each helper is created only while null, so a second pass through INIT reuses the same
		// objects, but its Setup still runs every time to bind it to the current UI root.
		if( m_uiDungeon == null ) {
			m_uiDungeon = new UiDungeon();
		}
		m_uiDungeon.Setup( m_uiRootObj );

		if( m_dungeonManager == null ) {
			m_dungeonManager = new DungeonManager();
		}
		m_dungeonManager.Setup();

		if( m_abnormalManager == null ) {
			m_abnormalManager = DungeonUtil.GetAbnormalManager();
		}
		// Takes the DungeonManager, so the manager's Setup has to run first.
		m_abnormalManager.Setup( m_dungeonManager, m_uiRootObj );
		
		if( m_dungeonContinue == null ) {
			m_dungeonContinue = new DungeonContinue();
		}
		m_dungeonContinue.Setup( m_uiRootObj );
		
		if( m_dungeonResult == null ) {
			m_dungeonResult = new DungeonResult();
		}
		m_dungeonResult.Setup( m_uiRootObj );
		
		if( m_dungeonReward == null ) {
			m_dungeonReward = new DungeonReward();
			// Initialize runs only when the reward helper is first created, unlike the Setup calls
			// that repeat.
			m_dungeonReward.Initialize();
		}

		if( m_dungeonTreasureBox == null ) {
			m_dungeonTreasureBox = new DungeonTreasureBox();
		}
		
		if( m_dungeonFloorTurn == null ) {
			m_dungeonFloorTurn = new DungeonFloorTurn();
		}
		// Arms the floor-turn alert for the first floor; UpdateStairs and UpdateContinue arm it
		// again later.
		m_dungeonFloorTurn.SetAlert( true );

		if( m_dungeonMenu == null ) {
			m_dungeonMenu = new DungeonMenu();
		}
		m_dungeonMenu.Setup();
		m_dungeonMenu.PlayHpAlert();
		if( DungeonUtil.IsFirstTutorialDungeon() ) {
			m_dungeonMenu.SetVisibleIconButtonAll( false );
		}
		else {
			m_dungeonMenu.SetVisibleIconButtonAll( true );
		}
		// Menu input stays off until UpdateFadeIn sees the fade finish.
		m_dungeonMenu.SetValidReaction( false );

		if( m_dungeonBattle == null ) {
			// The battle controller is a component on this same GameObject rather than a new
			// object. Its Setup receives the helpers prepared above, so it has to come after them.
			m_dungeonBattle = GetComponent<DungeonBattleMain>();
		}
		m_dungeonBattle.Setup( m_uiRootObj, m_uiDungeon, m_dungeonContinue, m_dungeonMenu, m_dungeonResult, m_dungeonFloorTurn );

		// A player who already carries an abnormal status gets its screen filter from the start.
		if( DungeonPlayerUtil.CheckAbnormal() ) {
			m_abnormalManager.SetupUIRoot();
			m_abnormalManager.PlayFilter();
		}

		// Dungeon progress info is reset only after every helper is ready and before MAKE_ONE
		// builds the map.
		SingletonMono<GameManager>.instance.DungeonDataInfo.Reset();
		
		m_state = eState.MAKE_ONE;
	}
	
	/// <summary>
	/// ワンタイム作成更新
	/// </summary>
	private void UpdateMakeOnce() {
		
		// This handler runs once per scene entry; later floors go through UpdateMake. The
		// save-data flag decides whether the map comes from the saved layout and whether a saved
		// result or battle is resumed below.
		bool isUsedSaveData = DungeonUtil.IsUsedSaveData();

		// ダンジョンマップ作成
		m_dungeonManager.CreateMap( m_uiDungeon.GetUiMiniMapRootObj(), isUsedSaveData );
		m_uiDungeon.UpdateFloorLabel();
		
		// ユーザデータを設定
		GameManager gameManager = SingletonMono<GameManager>.instance;
		SingletonMono<WaitDialogWindow>.instance.StopLoading();
		UserData userData = gameManager.UserData;

		int elementStartMaxHaveNum = SingletonMono<DungeonDataManager>.instance.GetDungeonData( gameManager.DungeonDataInfo.DungeonId ).m_elementStartMaxHaveNum;
		// LastSceneName is read here, before SaveDungeonData overwrites it with the current scene.
		// A fresh game start or an arrival from another scene passes true; re-entering from the
		// dungeon scene itself passes false.
		if ( gameManager.IsInitialStartupGame || !gameManager.LastSceneName.Equals(SceneManager.SCENE_DUNGEON)) {
			userData.ResetStatusDungeon( elementStartMaxHaveNum, true );	// ゲーム開始、ダンジョンで再開始したときにルーンの全数を決める
		}
		else {
			userData.ResetStatusDungeon( elementStartMaxHaveNum, false );
		}

		SingletonMono<UiStatusBar>.instance.SetVisible( true );
		SingletonMono<UiStatusBar>.instance.UpdateStatus();

		for( int i = 0; i < AppDefine.RUNE_COLOR_NUM; i++ ) {
			// A rune colour with no item info leaves its status bar count untouched.
			if( userData.RuneDataArray[i].ItemInfo == null) {
				continue;
			}
			int haveNum = userData.RuneDataArray[i].ItemInfo.HaveNum;
			SingletonMono<UiStatusBar>.instance.SetRuneHaveNum( i, haveNum );
		}

		// ゲーム開始時にゲームが作成された場合はあとの処理でHP、ステータスの調整をするのでここで最初に作ったフラグを折る
		if( gameManager.IsInitialStartupGame ) {
			gameManager.IsInitialStartupGame = false;
		}

		// セーブデータを使用しているか
		bool isResult		= false;
		bool isBattle		= false;
		if( isUsedSaveData ) {
			// A saved result state other than 0 means the save was taken during the result
			// sequence. That case takes priority, and any saved battle is then ignored.
			isResult = !( SingletonMono<SaveDataManager>.instance.SaveDungeonData.m_resultData.m_state == 0 );
			isBattle = SingletonMono<SaveDataManager>.instance.SaveDungeonData.m_battleData.m_bBattle;
		}
		
		// Marks the dungeon as opened, may send the tutorial floor event, and records the current
		// scene as the last scene.
		this.SaveDungeonData();		// セーブ
				
		// データを取得
		DungeonDataInfo dungeonDataInfo = SingletonMono<GameManager>.instance.DungeonDataInfo;
		
		if( isResult ) {
			Debug.Log( "@@@ use result savedata" );
			// ダンジョン成果
			m_dungeonResult.Load();
			GoResult( dungeonDataInfo.ResultData.State );
			isBattle				= false;
		}
		else
		if( isBattle ) {
			Debug.Log( "@@@ use battle savedata" );
			// After an app version update the saved battle is not restored. The enemy is counted
			// as defeated and play returns to MOVE, and isBattle is cleared so the fade-in at the
			// end still starts.
			if( SingletonMono<GameManager>.instance.IsAppVersionUpdate ) {
				// バージョンアップ後、敵を倒したことにする
				BattleEndForce();
				isBattle			= false;
			}
			else {
				// Restoring a saved battle uses the BattleStart overload without the first-strike
				// flag, and the fade-in at the end is skipped for this path.
				GoBattle( false, isBattle );	// ダンジョンバトルからの復帰
			}
		}

		// On a normal entry a player saved as dead goes straight to continue. Otherwise
		// CheckCollision may send play to stairs, treasure, battle or a turn-limit event; only
		// when it finds nothing is the floor-in scenario queued and FADE_IN chosen.
		if( !isResult && !isBattle ) {
			
			if( DungeonPlayerUtil.IsDeadPlayer() ) {
				GoContinue();
			} else {
				
				SoundUtil.RequestDungeonBgm();
				
				// シナリオ、宝箱、アイテム、ボス、
				// 階段出たところ、敵出たところ、
				// アブノーマル、タイムアウト、アラート
				if( !CheckCollision() ) {
					m_abnormalManager.SetupMove();
					SetupScenario( DungeonDefine.SCENARIO_CONDITION_DUNGEON_FLOOR_IN );
					m_state = eState.FADE_IN;
				}
			}

		}

		// ダンジョン生成後かどうかのフラグ
		gameManager.IsAppVersionUpdate		= false;
		// IsAppVersionUpdate is cleared after use, so the forced battle end applies to this entry
		// only.
		gameManager.IsCreateDungeonFloor	= true;

		//ゲームからの復帰が完了したので、管理データからセーブ
		Debug.Log( "@@@ dungeon suspend save valid." );
		SaveDataManager sdm2 = SingletonMono<SaveDataManager>.instance;
		// With the floor restored, quit saves are re-enabled and all three save blocks are
		// refreshed from app state and written.
		sdm2.EnableDungeonQuitSave = true;
		sdm2.EnableQuitSave        = true;
		sdm2.SystemData.ReflectAppToSaveData ();	// 強制終了場合もあるのでこのタイミングでセーブ
		sdm2.GameCommon.ReflectAppToSaveData ();
		sdm2.GameDungeon.ReflectAppToSaveData ();
		sdm2.SystemData.Save (true);
		sdm2.GameCommon.Save (true);
		sdm2.GameDungeon.Save (true);
		
		if( !isBattle ) {
			// フェードイン開始
			SingletonMono<FadePanel>.instance.StartFadeIn( 1.0f );
		}
	}
	
	/// <summary>
	/// 作成更新
	/// </summary>
	private void UpdateMake() {
		
		// ダンジョンマップ作成
		m_dungeonManager.CreateMap( m_uiDungeon.GetUiMiniMapRootObj(), false );
		// Builds each later floor after a stairs transition. It always generates a fresh map
		// without save data, leaves user status and the quit-save switches alone, and always ends
		// in FADE_IN.
		m_uiDungeon.UpdateFloorLabel();
		
		this.SaveDungeonData();		// セーブ
		
		m_abnormalManager.SetupMove();
		
		// Only queues the floor-in scenario; UpdateFadeIn later checks IsExec to choose between
		// SCENARIO and MOVE.
		SetupScenario( DungeonDefine.SCENARIO_CONDITION_DUNGEON_FLOOR_IN );

		SoundUtil.RequestDungeonBgm();
		
		// ダンジョン生成後かどうかのフラグ
		SingletonMono<GameManager>.instance.IsCreateDungeonFloor = true;

		//ゲームからの復帰が完了したので、管理データからセーブ
		SaveDataManager sdm = SingletonMono<SaveDataManager>.instance;
		sdm.SystemData.ReflectAppToSaveData ();	// 強制終了場合もあるのでこのタイミングでセーブ
		sdm.GameCommon.ReflectAppToSaveData ();
		sdm.GameDungeon.ReflectAppToSaveData ();
		sdm.SystemData.Save (true);
		sdm.GameCommon.Save (true);
		sdm.GameDungeon.Save (true);
		
		// フェードイン開始
		SingletonMono<FadePanel>.instance.StartFadeIn( 1.0f );

		m_state = eState.FADE_IN;
	}

	/// <summary>
	/// 現在のダンジョンの保存
	/// </summary>
	private void SaveDungeonData() {

		GameManager gameManager = SingletonMono<GameManager>.instance;
		int id = gameManager.DungeonDataInfo.DungeonId;
		
		// クリアデータ（新しいダンジョンを開放する）
		DungeonClearData dungeonClearData = gameManager.DungeonClearData[ id - 1 ];
		// The clear data array is indexed by id minus one, so dungeon 3 uses element 2. A dungeon
		// still flagged as newly opened becomes plain opened once entered.
		if( dungeonClearData.State == AppDefine.DUNGEON_STATE_OPEN_NEW ) {
			dungeonClearData.State = AppDefine.DUNGEON_STATE_OPEN;
		}

		// チュートリアルなら計測する
		if( DungeonUtil.IsTutorialDungeon() ) { 

			int index = AppDefine.DUNGEON_TUTORIAL_DUNGEON_ID-1;
			// The tutorial floor event is sent only while the tutorial dungeon's clear count is 0;
			// its id is the floor number after "Floor", so floor 2 gives "Floor2".
			if( SingletonMono<GameManager>.instance.DungeonClearData[ index ].ClearCount == 0 ) {
				string eventId = string.Format( "Floor{0}", SingletonMono<GameManager>.instance.DungeonDataInfo.FloorNum );
				SingletonMono<TapjoyManager>.instance.RequestTrackEvent( AppDefine.CUSTOM_EVENT_CATEGORY_TUTORIAL, eventId, null );
			}
		}

		// ロード先シーン保存
		gameManager.LastSceneName = SingletonMono<SceneManager>.instance.CurrentSceneName;
	}

	/// <summary>
	/// フェードイン更新
	/// </summary>
	private void UpdateFadeIn() {
		
		// フェード処理が完了するまで何もしない
		if( SingletonMono<FadePanel>.instance.IsFade() ) {
			return;
		}
		
		// The menu responds only after the fade ends, and a queued scenario takes precedence over
		// movement.
		m_dungeonMenu.SetValidReaction( true );

		if( SingletonMono<ScenarioManager>.instance.IsExec() ) {
			GoScenario();
		}
		else {
			GoMove();
		}
	}
	
	/// <summary>
	/// 移動更新
	/// </summary>
	private void UpdateMove() {
		
		// The 3D objects advance every frame in MOVE whatever the sub-state, which is what lets
		// MOVE_WAIT see their motion end.
		m_dungeonManager.GetMap3dObject().UpdateMove3dObject();

		switch( m_moveState ) {
		case eMoveState.MOVE:		InputMove();		break;
		case eMoveState.MOVE_WAIT:	InputMoveWait();	break;
		}
	}

	/// <summary>
	/// 入力を監視し、移動をさせる
	/// </summary>
	private void InputMove() {
		
		InputManager im = SingletonMono<InputManager>.instance;
		
		DungeonDefine.eDirectionFlick directionFlick;
		// When this returns true, either the menu has opened and the state is already MENU, or the
		// menu button is held; in both cases no move is read this frame.
		if( CheckIconButton() ) {
			return;
		}

		InputData input = im.inputData;
		
		// カメラの視点設定で、フリック方向を反転。

		if( input.tapCount >= 1 || ( input.isRepeat && !input.isFlickDistance && !DungeonPlayerUtil.CheckAbnormal() ) ) {

			// 移動しない（その場でターンだけ終了）
			directionFlick = DungeonDefine.eDirectionFlick.NONE;
			// A tap, or a held repeat that is not a flick while no abnormal status is active, ends
			// the turn in place with NONE. The manager reports through the ref flags whether a
			// turn was spent.
			m_dungeonManager.UpdateMove( directionFlick, ref m_isAction, ref m_isMove );
			m_isMovedObject = m_dungeonManager.GetMap3dObject().IsMove3dObject();

		}
		else if( input.isUp && input.isFlickDistance ) {

			// Measures the flick from touch start to release and compares squared components, so a
			// tie counts as horizontal: a move of (30, -10) gives 900 >= 100, which is horizontal.
			Vector3 move = input.position - input.touchStartPosition;
			if( Mathf.Abs( move.x * move.x ) >= Mathf.Abs( move.y * move.y ) ) {

				// 水平方向
				if( SingletonMono<GameManager>.instance.Option.EnablePerspectiveCamera ) {
					// With the perspective camera horizontal swipes are mirrored: x >= 0 maps to
					// LEFT, otherwise RIGHT.
					directionFlick = (move.x >= 0) ? DungeonDefine.eDirectionFlick.LEFT : DungeonDefine.eDirectionFlick.RIGHT;
				}
				else {
					directionFlick = (move.x >= 0) ? DungeonDefine.eDirectionFlick.RIGHT : DungeonDefine.eDirectionFlick.LEFT;
				}

				m_dungeonManager.UpdateMove( directionFlick, ref m_isAction, ref m_isMove );
				m_isMovedObject = m_dungeonManager.GetMap3dObject().IsMove3dObject();
			}
			else 
			if( move.y < 0 ) {

				// 垂直方向
				directionFlick = DungeonDefine.eDirectionFlick.DOWN;
				// Only downward vertical flicks (y < 0) move the player; an upward flick calls
				// nothing.
				m_dungeonManager.UpdateMove( directionFlick, ref m_isAction, ref m_isMove );
				m_isMovedObject = m_dungeonManager.GetMap3dObject().IsMove3dObject();
			}
		}

		// 行動した
		if( m_isAction ) {
			// Each action uses up one dungeon turn and one floor turn; the floor counter feeds the
			// status bar in _Update and the turn-limit checks.
			SingletonMono<GameManager>.instance.DungeonDataInfo.TurnNum++;
			SingletonMono<GameManager>.instance.DungeonDataInfo.FloorTurnNum++;
			m_abnormalManager.SetVisibleTextExpAll( false );
			m_abnormalManager.SetVisibleTextActionAll( true );
		}

		// オブジェクト移動中はボタン入力を受け付けない
		if( m_isMovedObject ) {
			// MOVE_WAIT blocks further input until InputMoveWait sees every moving object stop.
			m_moveState = eMoveState.MOVE_WAIT;
		}
	}

	/// <summary>
	/// Polls the menu on each movement frame and returns true when the input must not be read as
	/// movement. If the menu has opened, it switches to MENU in its SELECT sub-state and hides the
	/// mini-map and experience texts first. If the menu button is only held, it returns true
	/// without changing state.
	/// </summary>
	private bool CheckIconButton() {

		// メニューをopenした
		m_dungeonMenu.Update();
		if( m_dungeonMenu.IsOpen() ) {
			m_uiDungeon.SetActiveMiniMap( false );
			m_state = eState.MENU;
			m_menuState = eMenuState.SELECT;
			m_abnormalManager.SetVisibleTextExpAll( false );
			return true;
		}

		// メニューボタンが押されているなら、リターン
		if( m_dungeonMenu.IsMenuButtonPress() ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// オブジェクトの移動をまち、移動後の処理を行う
	/// </summary>
	private void InputMoveWait() {

		// オブジェクトが動いているうちは何もしない
		if( m_dungeonManager.GetMap3dObject().IsMove3dObject() ) {
			return;
		}

		// GoMove resets the sub-state to MOVE before the after-turn steps, so any Go* call further
		// down replaces that choice.
		m_isMovedObject = false;
		GoMove();					// 移動をつくる（移動後についてもボタン処理完了まで何もしない)

		if( m_isAction ) {
			// After an action, enemies act, the action flag is cleared and abnormal effects tick.
			// Then death, the HP alert and collisions are checked in that order, so a death goes
			// to continue before any collision is considered.
			m_abnormalManager.SetVisibleTextExpAll( true );
			m_abnormalManager.SetVisibleTextActionAll( false );
			
			// 敵の移動
			m_dungeonManager.EnemyPop();
			
			// アクションをリセット
			m_isAction = false;
			
			// アブノーマルの更新
			m_abnormalManager.UpdateAbnormal();
			
			if( DungeonPlayerUtil.IsDeadPlayer() ) {
				// 死んだ
				GoContinue();
				return;
			}
			
			// 自動回復チェック
			m_dungeonMenu.PlayHpAlert();	

			// 行動時のオブジェクトとの衝突
			if( CheckCollision() ) {
				return;
			}
		}

		// リピート移動
		if( SingletonMono<InputManager>.instance.inputData.isRepeat ) {
			// While repeat is held, the next move is read in this same frame rather than the next
			// one.
			InputMove();
			return;
		}		
	}

	/// <summary>
	/// 行動した後の衝突判定
	/// </summary>
	private bool CheckCollision() {

		// プレイヤーが階段だった
		if( m_dungeonManager.IsOnStairs() ) {
			// Stairs outrank every other collision. The floor-out scenario is queued; if one
			// exists it plays first, and UpdateScenario then calls GoStairs.
			SetupScenario( DungeonDefine.SCENARIO_CONDITION_DUNGEON_FLOOR_OUT );
			if( SingletonMono<ScenarioManager>.instance.IsExec() ) {
				GoScenario();
			}
			else {
				GoStairs();
			}
			return true;
		}
		
		// プレイヤーが宝箱だった
		if( m_dungeonManager.IsOnTreasureBox() ) {
			GoTreasureBox();
			return true;
		}
		
		// プレイヤーが敵だった
		if( m_dungeonManager.IsOnEnemy() && !DungeonUtil.IsOverFloorTurn() ) {
			// Touching an enemy starts a battle only while the floor turn limit has not been
			// passed; past the limit the time-out below takes over.
			GoBattle( false, false );
			return true;
		}

		// ターンオーバー
		if( DungeonUtil.IsOverFloorTurn() ) {
			GoFloorTimeOut();
			return true;
		}
		
		// ターンアラート
		if( DungeonUtil.IsAlertFloorTurn() && m_dungeonFloorTurn.IsVisibleAlert() ) {
			// The alert fires only while IsVisibleAlert also holds. Every path that returns true
			// has already changed m_state, while false leaves the choice to the caller.
			GoFloorTimeAlert();
			return true;
		}

		return false;
	}

	/// <summary>
	/// メニュー更新
	/// </summary>
	private void UpdateMenu() {
		
		// The menu is polled every frame in MENU. Item use walks SELECT, then USED_ITEM to wait
		// for objects, then USED_ITEM_ABNORMAL to spend the turn, and sometimes
		// USED_ITEM_BATTLE_CONFIRM.
		m_dungeonMenu.Update();
		
		switch( m_menuState ) {
		case eMenuState.SELECT:
			if( m_dungeonMenu.IsClose() ) {
				// A paid return home ends as SAFETY_EXIT and a free one as FORCE_EXIT, and
				// FORCE_EXIT later drops the items found in the dungeon. Closing the menu any
				// other way clears input and resumes movement.
				if( m_dungeonMenu.GetDungeonMenuGoHome().IsGoHomePurchaseExec() ) {
					GoResult( DungeonResultData.eResultState.SAFETY_EXIT );
				}
				else
				if( m_dungeonMenu.GetDungeonMenuGoHome().IsGoHomeFreeExec() ) {
					GoResult( DungeonResultData.eResultState.FORCE_EXIT );
				}
				else {
					SingletonMono<InputManager>.instance.inputData.clear();
					m_uiDungeon.SetActiveMiniMap( true );
					m_abnormalManager.SetVisibleTextExpAll( true );
					GoMove();
				}
			}
			else 
			if( m_dungeonMenu.IsUseItem() ) {
			
				// Re-arms the alert when it is neither visible nor inside the alert range.
				if( !m_dungeonFloorTurn.IsVisibleAlert() && !DungeonUtil.IsAlertFloorTurn() ) {
					m_dungeonFloorTurn.SetAlert( true );
				}
			
				// Using an item lets enemies move. The menu is closed early when the coming turn
				// will bring a battle, an abnormal tick, a time-out or an alert.
				m_dungeonManager.UpdateMoveEnemy();
				m_abnormalManager.SetVisibleTextActionAll( true );
				if( m_dungeonManager.IsOnEnemy() || 
					DungeonPlayerUtil.CheckAbnormal() || 
					DungeonUtil.IsOverFloorTurn() || 
					(DungeonUtil.IsAlertFloorTurn() && m_dungeonFloorTurn.IsVisibleAlert()) ) {
					m_dungeonMenu.Close();
				}
				m_menuState = eMenuState.USED_ITEM;
			}
			break;
		case eMenuState.USED_ITEM:
			m_dungeonManager.GetMap3dObject().UpdateMove3dObject();
			if( m_dungeonManager.GetMap3dObject().IsMove3dObject() ) {
				return;
			}
			m_abnormalManager.SetVisibleTextActionAll( false );
			m_menuState = eMenuState.USED_ITEM_ABNORMAL;
			break;
		case eMenuState.USED_ITEM_ABNORMAL:
			// An item use costs a turn just like a move, followed by the same death, HP alert and
			// time-out checks as InputMoveWait.
			SingletonMono<GameManager>.instance.DungeonDataInfo.TurnNum++;
			SingletonMono<GameManager>.instance.DungeonDataInfo.FloorTurnNum++;
			m_abnormalManager.UpdateAbnormal();
			if( DungeonPlayerUtil.IsDeadPlayer() ) {
				m_dungeonMenu.Close();
				GoContinue();
				return;
			}
			m_dungeonMenu.PlayHpAlert();
			if( DungeonUtil.IsOverFloorTurn() ) {
				m_dungeonMenu.Close();
				GoFloorTimeOut();
				return;
			}
			else
			if( m_dungeonManager.IsOnEnemy() ) {
				// Standing on an enemy after the item opens a confirmation dialog, and closing it
				// leads to a battle where the player strikes first.
				m_dungeonMenu.SetValidReaction( false );
				OpenDialogWindowItemUseBattle();
				m_menuState = eMenuState.USED_ITEM_BATTLE_CONFIRM;
			}
			else {
				if( DungeonUtil.IsAlertFloorTurn() && m_dungeonFloorTurn.IsVisibleAlert() ) {
					m_dungeonMenu.Close();
					GoFloorTimeAlert();
					return;
				}
				// With nothing triggered, play returns to SELECT with the menu still open for
				// another choice.
				m_menuState = eMenuState.SELECT;
			}
			break;
		case eMenuState.USED_ITEM_BATTLE_CONFIRM:
			DialogWindowManager.eButton button = DialogWindowUtil.ClickWindow();
			// INVALID means no button was pressed this frame. Only CLOSE or C start the battle;
			// any other button leaves the sub-state as it is.
			if( button == DialogWindowManager.eButton.INVALID ) {
				return;
			}
			else
			if( button == DialogWindowManager.eButton.CLOSE || button == DialogWindowManager.eButton.C ) {
				DialogWindowUtil.CloseWindow();
				GoBattle( true, false );
			}
			break;
		}
	}

	/// <summary>
	/// ダイアログウィンドウ（アイテム使用（プレイヤーの先制攻撃になる））を開く
	/// </summary>
	private void OpenDialogWindowItemUseBattle() {
		
		System.Collections.Generic.List< DialogWindow.TextData > textDatas = new System.Collections.Generic.List<DialogWindow.TextData>();
		DialogWindow.TextData textData = new DialogWindow.TextData();
		textData.ObjName = "Txt";
		// Builds a one-line dialog: the text under key d_1001 goes into the object named Txt,
		// shown as an S_OK window.
		textData.Text = SingletonMono<TextDataManager>.instance.GetTextData( "d_1001" ).m_text;
		textDatas.Add( textData );
		DialogWindowUtil.OpenWindow( DialogWindowManager.eType.S_OK, textDatas, 0, "se_002B", "se_003" );
	}

	/// <summary>
	/// 宝箱（フロア破壊後）の更新
	/// </summary>
	private void UpdateTreasureBox() {

		m_dungeonTreasureBox.Update();
		// The treasure presentation runs until IsTreasureBox turns false. Then the manager's
		// current box is opened and the mini-map, menu and input are restored.
		if( m_dungeonTreasureBox.IsTreasureBox() ) {
			return;
		}
		
		m_dungeonManager.OpenTreasureBox( m_dungeonManager.GetTreasureBoxData() );
		
		m_uiDungeon.SetActiveMiniMap( true );
		
		m_dungeonMenu.SetValidReaction( true );
		
		SingletonMono<InputManager>.instance.inputData.clear();

		// Unlike CheckCollision, the alert here depends only on IsAlertFloorTurn and not on
		// IsVisibleAlert.
		if( DungeonUtil.IsOverFloorTurn() ) {
			GoFloorTimeOut();
		}
		else
		if( DungeonUtil.IsAlertFloorTurn() ) {
			GoFloorTimeAlert();
		}
		else {
			GoMove();
		}
	}

	/// <summary>
	/// バトルの更新
	/// </summary>
	private void UpdateBattle() {
		
		if( !m_dungeonBattle.IsEndBattle() ) {
			return;
		}
		
		m_dungeonBattle.BattleEnd();
		// Enemy lists are pruned once the battle ends. Input is cleared so the touch that closed
		// the battle is not read as a move.
		m_dungeonManager.RemoveEnemyDataExList();
		m_dungeonManager.RemoveEnemyDataList();
		
		// 入力情報を流す
		InputManager im = SingletonMono<InputManager>.instance;
		im.inputData.clear();
		
		m_abnormalManager.SetupMove();
		
		// 移動へ
		GoMove();
	}

	/// <summary>
	/// バトル強制終了
	/// </summary>
	private void BattleEndForce() {

		// Does the same cleanup as UpdateBattle, but ends the battle at once with the enemy
		// counted as defeated. UpdateMakeOnce uses it instead of restoring a saved battle after an
		// app update.
		EnemyData enemyData = m_dungeonManager.GetBattleEnemyData();
		
		// 倒したことにして終了
		m_dungeonBattle.BattleEndForce( enemyData );
		
		m_dungeonManager.RemoveEnemyDataExList();
		m_dungeonManager.RemoveEnemyDataList();
		
		InputManager im = SingletonMono<InputManager>.instance;
		im.inputData.clear();
		
		m_abnormalManager.SetupMove();
		
		GoMove();
	}
	
	/// <summary>
	/// 階段更新
	/// </summary>
	private void UpdateStairs() {
		
		// フェード処理が完了するまで何もしない
		if( SingletonMono<FadePanel>.instance.IsFade() ) {
			return;
		}
		
		// 階層が上がる
		SingletonMono<GameManager>.instance.DungeonDataInfo.FloorNum++;
		// The new floor starts with zero floor turns and the alert re-armed, and MAKE then
		// generates the map for the already incremented FloorNum.
		SingletonMono<GameManager>.instance.DungeonDataInfo.FloorTurnNum = 0;
		m_dungeonFloorTurn.SetAlert( true );
		
		// 階に入っていない
		SingletonMono<GameManager>.instance.IsCreateDungeonFloor = false;

		m_state = eState.MAKE;
	}
	
	/// <summary>
	/// 成果更新
	/// </summary>
	private void UpdateResult() {
		
		m_dungeonResult.Update();
		// The result presentation runs until IsResult turns false. The reward screen follows only
		// when CheckReward passes; otherwise play fades out straight to the scene change.
		if( m_dungeonResult.IsResult() ) {
			return;
		}
		
		if( CheckReward() ) {
			m_dungeonResult.ResultEnd();
			GoReward();
		}
		else {
			// フェードアウト開始
			SingletonMono<FadePanel>.instance.StartFadeOut( 1.0f );
			m_state = eState.FADE_OUT_RESULT;
		}
	}
	
	/// <summary>
	/// 報酬確認
	/// </summary>
	private bool CheckReward() {
		
		// クリアしていないなら、false
		if( !m_isClearDungeon ) {
			// Rewards are offered only for a cleared dungeon whose CalcRewardNum is positive; zero
			// or less skips the reward screen.
			return false;
		}
		
		if( m_dungeonReward.CalcRewardNum() <= 0 ) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// 報酬更新
	/// </summary>
	private void UpdateReward() {
		
		m_dungeonReward.Update();
		if( !m_dungeonReward.IsReward() ) {
			
			// The reward screen ends in the same fade-out as a result without rewards.
			m_dungeonReward.RewardEnd();
			
			// フェードアウト開始
			SingletonMono<FadePanel>.instance.StartFadeOut( 1.0f );
			m_state = eState.FADE_OUT_RESULT;
		}
	}
	
	/// <summary>
	/// フェードアウト成果更新
	/// </summary>
	private void UpdateFadeOutResult() {
		
		// フェード処理が完了するまで何もしない
		if( SingletonMono<FadePanel>.instance.IsFade() ) {
			return;
		}
		
		// 先にローディング開始（重いアイコンがある場合のため、ここで開始する）
		SingletonMono<WaitDialogWindow>.instance.StartLoading();
		
		GameManager gameManager = SingletonMono<GameManager>.instance;
		
		// ユーザデータの更新
		UserData userData = gameManager.UserData;
		userData.AddRuneDataArrayToItemList();	// 現在のルーンをアイテムにする(ステータスリセットとDungeonItemListの計算で使用する。)
		
		userData.ResetStatus();	// ダンジョンで使用したダメージなしにしてリセット(DungeonItemListの計算で使用する。)
		
		// アブノーマルの終了
		m_abnormalManager.EndAbnormal( AppDefine.ABNORMAL_STATE_ID_ALL );

		DungeonResultData.eResultState resultState = gameManager.DungeonDataInfo.ResultData.m_state;
		// Only FORCE_EXIT and CONTINUE empty the found-item list; other results keep it for the
		// merge below.
		if( resultState == DungeonResultData.eResultState.FORCE_EXIT || resultState == DungeonResultData.eResultState.CONTINUE ) {
			userData.DungeonItemList.Clear();  // 敗退と継続の場合にこのクリアでアイテムつくらなくしている
		}
		
		// 拾える報酬があるならそれらの反映 
		m_dungeonReward.ReflectReward();

		// ユーザデータに反映
		gameManager.OverHaveItemSaleAmount = 0;
		System.Collections.Generic.List< UserData.ItemInfo > dungeonItemList = userData.DungeonItemList;	// ダンジョンでゲットしたアイテム
		System.Collections.Generic.List< UserData.ItemInfo > itemList = userData.ItemList;				// 既にもっているアイテム		
		foreach( UserData.ItemInfo dungeonItem in dungeonItemList ) {
			
			// ルーンじゃない（ルーンはuserData.AddRuneDataArrayToItemList()で追加済み）
			if( !AppUtil.IsRuneFromItemId( dungeonItem.Id ) ) {
				
				UserData.ItemInfo userItem = userData.GetItemInfo( itemList, dungeonItem.Id );
				if( userItem != null ) {
					
					// 超過アイテム獲得によるお金
					int overNum = (userItem.HaveNum + dungeonItem.HaveNum ) - AppDefine.LIMIT_STOCK_ITEM_NUM;
					if( overNum > 0 ) {
						ItemData.Param itemData = SingletonMono<ItemDataManager>.instance.GetItemData( dungeonItem.Id );
						gameManager.OverHaveItemSaleAmount += AppUtil.GetSellPrice( itemData.m_price, overNum );
					}
				}
				
				// アイテムの追加
				userData.AddItem( itemList, dungeonItem.Id, dungeonItem.HaveNum, true );
			}
		}
		// Emptied after the merge, including the rune entries skipped above.
		dungeonItemList.Clear();

		// Hpなどの反映
		SingletonMono<UiStatusBar>.instance.UpdateStatus();
		
		// クリアデータ
		if( m_isClearDungeon ) {
			DungeonDataInfo dungeonDataInfo = gameManager.DungeonDataInfo;
			// The first clear sends a tracking event whose id is zero-padded to three digits, so
			// dungeon 7 becomes "Dungeon007". The count is checked before it is incremented.
			if( gameManager.DungeonClearData[ dungeonDataInfo.DungeonId - 1 ].ClearCount == 0 ) {
				string eventId = string.Format( "Dungeon{0:D3}", dungeonDataInfo.DungeonId );
				SingletonMono<TapjoyManager>.instance.RequestTrackEvent( AppDefine.CUSTOM_EVENT_CATEGORY_DUNGEON_CLEAR, eventId, null );
			}
			gameManager.DungeonClearData[ dungeonDataInfo.DungeonId - 1 ].ClearCount++;
			gameManager.LastClearDungeonId = dungeonDataInfo.DungeonId;
		}
		
		// シーン
		gameManager.IsFailedDungeon = !m_isClearDungeon;
		SingletonMono<SceneManager>.instance.CurrentSceneName = SceneManager.SCENE_HOME;
		SingletonMono<SceneManager>.instance.NextSceneName = SceneManager.SCENE_HOME;

		// セーブ
		SaveDataManager sdm = SingletonMono<SaveDataManager>.instance;
		sdm.SystemData.ReflectAppToSaveData ();
		sdm.GameCommon.ReflectAppToSaveData ();
		sdm.GameDungeon.ReflectAppToSaveData ();
		sdm.SystemData.Save (true);
		sdm.GameCommon.Save (true);
		sdm.GameDungeon.Save (true);
		
		SingletonMono<SceneManager>.instance.ChangeScene();

		m_state = eState.WAIT_CHANGE_SCENE;
	}
	
	/// <summary>
	/// コンティニュー更新
	/// </summary>
	private void UpdateContinue() {
		
		m_dungeonContinue.Update();
		if( m_dungeonContinue.IsContinue() ) {
			return;
		}
		
		Debug.Log( "continue end" );
		
		if( m_dungeonContinue.IsContinueExec() ) {
			UserData userData = SingletonMono<GameManager>.instance.UserData;
			// Accepting the continue restores full HP, resets floor turns to 0, re-arms the alert,
			// ends every abnormal status and restarts the BGM. GoMove is then followed by
			// CheckCollision, which may switch at once to battle, stairs or another event.
			// Declining ends with a CONTINUE result.
			userData.Hp = userData.HpMax;
			SingletonMono<GameManager>.instance.DungeonDataInfo.FloorTurnNum = 0;
			m_dungeonFloorTurn.SetAlert( true );
			m_abnormalManager.EndAbnormal( AppDefine.ABNORMAL_STATE_ID_ALL );
			SingletonMono<UiStatusBar>.instance.UpdateStatus();
			m_dungeonMenu.PlayHpAlert();
			SoundUtil.RequestDungeonBgm();
			m_dungeonMenu.SetValidReaction( true );
			SingletonMono<InputManager>.instance.inputData.clear();
			GoMove();
			CheckCollision();
		}
		else {
			GoResult( DungeonResultData.eResultState.CONTINUE );
		}
		
		// ContinueEnd runs for either choice, after the next state has been picked.
		m_dungeonContinue.ContinueEnd();
	}
	
	/// <summary>
	/// 移動へ
	/// </summary>
	private void GoMove() {
		// Resets the movement sub-state too, so every path back to movement starts from reading
		// input.
		m_state = eState.MOVE;
		m_moveState = eMoveState.MOVE;
	}
	
	/// <summary>
	/// バトルへ
	/// </summary>
	/// <param name="i_preemptiveAttack">
    /// その時の条件で、プレイヤー側から先制する場合は trueを指定する。（アイテム使用など）
	/// </param>
	/// <param name="i_bUseSaveData">セーブデータからの復帰なら true</param>
	private void GoBattle( bool i_preemptiveAttack = false, bool i_bUseSaveData = false ) {

		EnemyData enemyData = m_dungeonManager.GetBattleEnemyData();
		// Without an enemy the call only logs and returns, so m_state keeps its earlier value.
		if( enemyData == null ) {
			Debug.Log( "敵のデータがない" );
			return;
		}
		
		if (!i_bUseSaveData) {
			// The player acts first when the caller asks for it, as after the item-use dialog, or
			// when the SLOW abnormal status is active.
			bool isPlayerStart = 
					i_preemptiveAttack ||
					DungeonPlayerUtil.CheckAbnormal( AppDefine.ABNORMAL_STATE_ID_SLOW );
			m_dungeonBattle.BattleStart( enemyData, isPlayerStart );
		}
		else {
			m_dungeonBattle.BattleStart( enemyData );
		}
		m_dungeonManager.SetBattleEnemyData( enemyData );
		
		m_state = eState.BATTLE;
	}

	/// <summary>
	/// 宝箱へ
	/// </summary>
	private void GoTreasureBox() {
		
		TreasureBoxDataInfo treasureBoxDataInfo = m_dungeonManager.GetTreasureBoxData();
		// Without box data it only logs, and the state stays as it was.
		if( treasureBoxDataInfo == null ) {
			Debug.Log( "宝箱のデータがない" );
			return;
		}
		
		m_uiDungeon.SetActiveMiniMap( false );
		m_dungeonMenu.SetValidReaction( false );
		m_dungeonTreasureBox.TreasureBoxStart( treasureBoxDataInfo );
		
		m_state = eState.TREASURE_BOX;
	}

	/// <summary>
	/// 階段へ
	/// </summary>
	private void GoStairs() {
		
		DungeonDataInfo d = SingletonMono<GameManager>.instance.DungeonDataInfo;

		m_dungeonMenu.SetValidReaction( false );

		// The dungeon is cleared when the next floor would pass the floor count. With 5 floors,
		// stairs on floor 5 give 6 > 5 and a CLEAR result, while on floor 4 play fades out into
		// STAIRS.
		if( d.FloorNum + 1 > d.GetDungeonGenerationData.DungeonData.m_floorNum ) {
			GoResult( DungeonResultData.eResultState.CLEAR );
		}
		else {
			SoundUtil.RequestSe( "se_010", false );
			// フェードアウト開始
			SingletonMono<FadePanel>.instance.StartFadeOut( 1.0f );
			m_state = eState.STAIRS;
		}
	}

	/// <summary>
	/// シナリオのセットアップ
	/// </summary>
	private void SetupScenario( int i_conditionType ) {

		DungeonDataInfo d = SingletonMono<GameManager>.instance.DungeonDataInfo;
		ScenarioManager sm = SingletonMono<ScenarioManager>.instance;
		// Starts the scenario matching this dungeon, floor and condition, and turns dialog
		// reactions off until GoScenario turns them on. Callers check IsExec to learn whether one
		// started.
		sm.ScenarioStart( d.DungeonId, d.FloorNum, i_conditionType );
		DialogWindowUtil.SetReactionButtonWindow( false );
	}

	/// <summary>
	/// シナリオ開始へ
	/// </summary>
	private void GoScenario() {

		m_dungeonMenu.SetValidReaction( false );
		DialogWindowUtil.SetReactionButtonWindow( true );
		m_state = eState.SCENARIO;
	}

	/// <summary>
	/// シナリオ更新
	/// </summary>
	private void UpdateScenario() {

		ScenarioManager sm = SingletonMono<ScenarioManager>.instance;
		sm.UpdateScenarioWindow();
		if( sm.IsExec() ) {
			return;
		}
		
		SingletonMono<InputManager>.instance.inputData.clear();
		m_dungeonMenu.SetValidReaction( true );
		// The scenario's condition picks what comes next: floor-in returns to movement, and
		// anything else, such as the floor-out queued on stairs, goes to GoStairs, which may clear
		// the dungeon.
		if( sm.GetData().m_condition == DungeonDefine.SCENARIO_CONDITION_DUNGEON_FLOOR_IN ) {
			GoMove();
		}
		else {
			GoStairs();
		}
	}

	/// <summary>
	/// フロアタイマーアウトの更新
	/// </summary>
	private void UpdateFloorTimeOut() {
	
		m_dungeonFloorTurn.Update();
		if( m_dungeonFloorTurn.IsExec() ) {
			return;
		}
		
		SingletonMono<InputManager>.instance.inputData.clear();
		// A turn time-out ends at the continue screen, just as a death does.
		GoContinue();
	}
	
	/// <summary>
	/// フロアタイマーアラートの更新
	/// </summary>
	private void UpdateFloorTimeAlert() {
		
		m_dungeonFloorTurn.Update();
		if( m_dungeonFloorTurn.IsExec() ) {
			return;
		}
		
		m_dungeonMenu.SetValidReaction( true );
		SingletonMono<InputManager>.instance.inputData.clear();
		// Once the alert has played, play returns to movement.
		GoMove();
	}
	
	/// <summary>
	/// 新しいシーンの切り替えの更新
	/// </summary>
	private void UpdateWaitChangeScene() {
		// do nothing
	}

	/// <summary>
	/// コンティニューへ
	/// </summary>
	private void GoContinue() {
		
		m_dungeonMenu.SetValidReaction( false );
		// The continue screen stops the BGM, and UpdateContinue restarts it only if the player
		// continues.
		m_dungeonContinue.ContinueStart();
		
		SoundUtil.StopBgm();
		
		m_state = eState.CONTINUE;
	}
	
	/// <summary>
	/// 成果へ
	/// </summary>
	/// <param name="i_resultState">成果の状態</param>
	private void GoResult( DungeonResultData.eResultState i_resultState ) {
		
		if( i_resultState == DungeonResultData.eResultState.CLEAR ) {
			// The only place that sets m_isClearDungeon; CheckReward and UpdateFadeOutResult
			// depend on it.
			m_isClearDungeon = true;
		}
		
		m_dungeonMenu.SetValidReaction( false );
		m_dungeonMenu.SetVisibleIconButtonAll( false );
		m_dungeonResult.ResultStart( i_resultState );
		// Abnormal statuses end as the result starts, whatever the outcome; UpdateFadeOutResult
		// ends them once more before the scene change.
		m_abnormalManager.EndAbnormal( AppDefine.ABNORMAL_STATE_ID_ALL );
		
		m_state = eState.RESULT;
	}
	
	/// <summary>
	/// 報酬へ
	/// </summary>
	private void GoReward() {
		
		m_dungeonReward.RewardStart();
		m_state = eState.REWARD;
	}

	/// <summary>
	/// フロアタイマーアウトへ
	/// </summary>
	private void GoFloorTimeOut() {
		
		m_dungeonMenu.SetValidReaction( false );
		// Menu input stays off until UpdateFloorTimeOut hands over to continue.
		m_dungeonFloorTurn.Start( DungeonFloorTurn.eType.TIMEOUT );
		m_state = eState.FLOOR_TIME_OUT;
	}
	
	/// <summary>
	/// フロアタイマーアラートへ
	/// </summary>
	private void GoFloorTimeAlert() {
		
		m_dungeonMenu.SetValidReaction( false );
		// Menu input stays off until UpdateFloorTimeAlert turns it back on.
		m_dungeonFloorTurn.Start( DungeonFloorTurn.eType.ALERT );
		m_state = eState.FLOOR_TIME_ALERT;
	}

	/// <summary>
	/// スクリーン描画
	/// </summary>
	private void OnGUI() {
	}

	/// <summary>
	/// メニュー状態
	/// </summary>
	private enum eMenuState {
		/// <summary>
		/// Sub-states of MENU, advanced by UpdateMenu while it handles item use.
		/// </summary>
		SELECT						= 0,
		USED_ITEM					= 1,
		USED_ITEM_ABNORMAL			= 2,
		USED_ITEM_BATTLE_CONFIRM	= 3,
	}

	/// <summary>
	/// 移動状態
	/// </summary>
	private enum eMoveState {
		/// <summary>
		/// Sub-states of MOVE: reading input, or waiting for moving objects to stop.
		/// </summary>
		MOVE		= 0,
		MOVE_WAIT	= 1,
	}

	/// <summary>
	/// 状態
	/// </summary>
	private enum eState {
		/// <summary>
		/// Each value is also a position in m_update, so these numbers must match the order of the
		/// handlers in _Start.
		/// </summary>
		INIT				= 0,
		MAKE_ONE			= 1,
		MAKE				= 2,
		FADE_IN				= 3,
		MOVE				= 4,
		TREASURE_BOX		= 5,
		BATTLE				= 6,
		STAIRS				= 7,
		RESULT				= 8,
		REWARD				= 9,
		FADE_OUT_RESULT		= 10,
		MENU				= 11,
		CONTINUE			= 12,
		SCENARIO			= 13,
		FLOOR_TIME_OUT		= 14,
		FLOOR_TIME_ALERT	= 15,
		WAIT_CHANGE_SCENE	= 16,
	}
}
