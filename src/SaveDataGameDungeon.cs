/*
 * Saves and restores in-dungeon state in a SaveGameDungeonData object written to game_dungeon.dat.
 * That state is the monster book, scenario progress, and the current run's counters, player stats,
 * carried items, status effects, floor layout, treasure boxes, rooms, stairs, enemies, battle and
 * result. Initialize and SetupDungeonData build the fixed-size arrays that the copy routines index
 * directly, so they must run before any reflect call. ReflectAppToSaveData reads from the
 * GameManager singleton and hands the run data to ReflectAppToSaveDungeonData.
 * ReflectSaveDataToApp copies back the book, scenarios, counters, stats and items; the floor,
 * enemy and battle fields stay reachable through SaveDungeonData and GetMapData. Save uses the
 * same static busy flag and worker-thread scheme as the common save.
 */
using System;
using UnityEngine;

/// <summary>
/// セーブ用データ【ダンジョン】
/// </summary>
public class SaveDataGameDungeon : SaveDataSaveBase<SaveGameDungeonData>
{
	/// <summary>
	/// These statics belong to this class alone, so a dungeon save does not wait for a common save
	/// and the two can run at the same time.
	/// </summary>
	private static bool s_is_data_saving = false;
	
	private static SaveGameDungeonData s_data_save = new SaveGameDungeonData ();
	private static string s_data_path;
	
	/// <summary>
	/// ダンジョンデータ取得
	/// </summary>
	/// <value>The saveDungeonData.</value>
	public SaveDungeonData	SaveDungeonData {
		// Returns the m_dungeonData object that SetupDungeonData allocates and the reflect methods
		// fill.
		get { return this.SaveData.m_dungeonData; }
	}
	
	/// <summary>
	/// マップデータ取得
	/// </summary>
	/// <returns>The map data.</returns>
	/// <param name="i_x">The x coordinate.</param>
	/// <param name="i_y">The y coordinate.</param>
	public SaveDungeonMapData	GetMapData (int i_x, int i_y)
	{
		// Map cells sit row by row in a flat array at x + y * m_mapXNum, so on a floor 30 wide,
		// cell (2, 1) is index 32. m_mapXNum is the width saved for the current floor, not the
		// allocated DUNGEON_MAP_WIDTH, and it matches the stride used when the cells were written.
		return this.SaveData.m_dungeonData.m_mapData [i_x + i_y * this.SaveData.m_dungeonData.m_mapXNum];
	}
	
	/// <summary>
	/// セーブ処理
	/// </summary>
	///<param name='i_is_sync'>
	/// 同期か非同期か
	/// true で同期、 false で非同期
	///</param>
	public void Save (bool i_is_sync)
	{
		if (s_is_data_saving) {
			return;
		}
		
		// SaveImpl reads only these two statics, so they are set before choosing sync or async.
		s_data_save = this.SaveData;
		s_data_path = GetPath () + FileName;
		
		if (i_is_sync) {
			// デバッグ用のログ
			Debug.Log ("SaveDataGameDungeon Start");
			float t = Time.realtimeSinceStartup;
			SaveImpl ();
			t = Time.realtimeSinceStartup - t;
			Debug.Log ("past time : " + t.ToString ("0.00000"));
			Debug.Log ("SaveDataGameDungeon End");
		} else {
			// Raised before the worker starts; only an asynchronous save sets it, and SaveImpl
			// clears it.
			s_is_data_saving = true;
			System.Threading.Thread thread = new System.Threading.Thread (SaveImpl);
			thread.Start ();
		}
	}
	private static void SaveImpl ()
	{
		// Errors are logged with the path and dropped, and the flag is cleared afterwards either
		// way.
		try {
			FileUtility.Write (s_data_save, s_data_path);
		} catch (System.Exception) {
			Debug.Log ("[E]Save:" + s_data_path);
		}
		
		s_is_data_saving = false;
	}

	/// <summary>
	/// セーブ初期化処理
	/// </summary>
	public override void InitSaveData ()
	{
		// APP内データ初期化
		GameManager gameManager = ga.SingletonMono<GameManager>.instance;
		// The order matters: reset the app data, copy it in, then InitDungeonUserStatus. That last
		// step must come after the copy, which would otherwise replace its false floor flag with
		// IsCreateDungeonFloor.
		gameManager.InitGameDungeonData ();

		// APP->SaveData
		this.ReflectAppToSaveData ();
		
		// ダンジョンに影響を受けるユーザー状態を初期化
		this.InitDungeonUserStatus ();
		
		// ステータスバーの更新も初期化に合わせて指示する
		ga.SingletonMono<UiStatusBar>.instance.UpdateStatus ();
	}

	/// <summary>
	/// アプリデータからセーブデータへの情報反映
	/// </summary>
	public override void ReflectAppToSaveData ()
	{
		Debug.Log ("APP To SD: SaveDataGameDungeon");
		// The saved flag mirrors whether the app has finished generating the current floor.
		this.SaveData.m_bDungeonCreateFloor = ga.SingletonMono<GameManager>.instance.IsCreateDungeonFloor;
		
		// モンスター図鑑データ
		for (int i = 0; i < AppDefine.SAVE_MONSTER_NUM; i++) {
			MonsterPictureBookData monsterPictureBookData = ga.SingletonMono<GameManager>.instance.MonsterPictureBookData [i];
			this.SaveData.m_monsterBookData [i].m_id = monsterPictureBookData.Id;
			this.SaveData.m_monsterBookData [i].m_defeatNum = monsterPictureBookData.DefeatNum;
			
			for (int j = 0; j < AppDefine.MONSTER_DROP_ITEM_PATTERN_NUM; j++) {
				this.SaveData.m_monsterBookData [i].m_itemDropNum [j] = monsterPictureBookData.ItemDropNum [j];
			}
		}
		
		// シナリオデータ
		ScenarioDataLight[] scenarioDataLights = ga.SingletonMono<GameManager>.instance.ScenarioDataLight;
		SaveScenarioData[] saveScenarioDatas = this.SaveData.m_scenarioData;
		// All SAVE_SCENARIO_NUM slots are copied, including unused ones; on load, a dungeon id of
		// 0 marks the end.
		for (int i = 0; i < AppDefine.SAVE_SCENARIO_NUM; i++) {
			ScenarioDataLight scenarioDataLight = scenarioDataLights [i];
			SaveScenarioData saveScenarioData = saveScenarioDatas [i];
			saveScenarioData.m_dungeonId = scenarioDataLight.DungeonId;
			saveScenarioData.m_floorNum = scenarioDataLight.FloorNum;
			saveScenarioData.m_condition = scenarioDataLight.Condition;
		}
		
		// ダンジョンに関する基本データ
		ReflectAppToSaveDungeonData ();
	}

	/// <summary>
	/// セーブデータからアプリデータへの情報反映
	/// </summary>
	public override void ReflectSaveDataToApp ()
	{
		Debug.Log ("SD To APP: SaveDataGameDungeon");
		ga.SingletonMono<GameManager>.instance.IsCreateDungeonFloor = this.SaveData.m_bDungeonCreateFloor;

		// モンスター図鑑データ
		int bookIndex = 0;
		MonsterPictureBookData[] monsterPictureBookDatas = ga.SingletonMono<GameManager>.instance.MonsterPictureBookData;
		for (int i = 0; i < AppDefine.SAVE_MONSTER_NUM; i++) {
			SaveMonsterPictureBookData saveMonsterPictureBookData = this.SaveData.m_monsterBookData [i];
			// 図鑑データがなければ、初期値のままスキップする
			if (saveMonsterPictureBookData.m_defeatNum <= 0) {
				continue;
			}
			monsterPictureBookDatas[bookIndex].DefeatNum = saveMonsterPictureBookData.m_defeatNum;
			monsterPictureBookDatas[bookIndex].Id = saveMonsterPictureBookData.m_id;
			for(int j = 0; j < AppDefine.MONSTER_DROP_ITEM_PATTERN_NUM; j++){
				monsterPictureBookDatas[bookIndex].ItemDropNum[j] = saveMonsterPictureBookData.m_itemDropNum[j];
			}
			bookIndex++;
		}
		
		// シナリオデータ
		ScenarioDataLight[] scenarioDataLights = ga.SingletonMono<GameManager>.instance.ScenarioDataLight;
		SaveScenarioData[] saveScenarioDatas = this.SaveData.m_scenarioData;
		for (int i = 0; i < AppDefine.SAVE_SCENARIO_NUM; i++) {
			SaveScenarioData saveScenarioData = saveScenarioDatas [i];
			// 未使用の枠以降は格納しない
			if (0 == saveScenarioData.m_dungeonId) {
				break;
			}
			ScenarioDataLight scenarioDataLight = scenarioDataLights [i];
			scenarioDataLight.DungeonId = saveScenarioData.m_dungeonId;
			scenarioDataLight.FloorNum = saveScenarioData.m_floorNum;
			scenarioDataLight.Condition = saveScenarioData.m_condition;
		}
		
		// ダンジョンデータ
		DungeonDataInfo dungeonDataInfo = ga.SingletonMono<GameManager>.instance.DungeonDataInfo;
		// Restores the run counters. The player position, direction and floor contents saved by
		// ReflectAppToSaveDungeonData are not set back here.
		dungeonDataInfo.DungeonId = this.SaveData.m_dungeonData.m_id;
		dungeonDataInfo.FloorNum = this.SaveData.m_dungeonData.m_floorNum;
		dungeonDataInfo.FeverNum = this.SaveData.m_dungeonData.m_feverNum;
		dungeonDataInfo.BattleNum = this.SaveData.m_dungeonData.m_battleNum;
		dungeonDataInfo.TurnNum = this.SaveData.m_dungeonData.m_turnNum;
		dungeonDataInfo.FloorTurnNum = this.SaveData.m_dungeonData.m_floorTurnNum;
		dungeonDataInfo.RareDropRateUp = this.SaveData.m_dungeonData.m_rareDropRateUp;
		
		// ユーザーステータス
		UserData userData = ga.SingletonMono<GameManager>.instance.UserData;
		userData.Hp = this.SaveData.m_dungeonData.m_hp;
		userData.HpMax = this.SaveData.m_dungeonData.m_maxHp;
		userData.Defence = this.SaveData.m_dungeonData.m_defence;
		userData.AbnormalInfo.State = this.SaveData.m_dungeonData.m_abnormalData.m_state;
		// Copies one turn count per saved status-effect slot, so the app's ContinueTurnArray must
		// be at least ABNORMAL_STATE_ID_NUM long, the length SetupDungeonData gives the saved
		// array.
		for (int i = 0; i < this.SaveData.m_dungeonData.m_abnormalData.m_continueTurnArray.Length; i++) {
			userData.AbnormalInfo.ContinueTurnArray [i] = this.SaveData.m_dungeonData.m_abnormalData.m_continueTurnArray [i];
		}
		for (int i = 0; i < AppDefine.RUNE_COLOR_NUM; i++) {
			userData.RuneDataArray [i].Attack = this.SaveData.m_dungeonData.m_attackPower [i];
		}
		
		// ダンジョン内アイテム
		userData.DungeonItemList.Clear ();
		for (int i = 0; i < this.SaveData.m_dungeonData.m_itemHaveData.Length; i++) {
			SaveItemHaveData itemHaveData = this.SaveData.m_dungeonData.m_itemHaveData [i];
			if (AppUtil.IsRuneFromItemId (itemHaveData.m_id) || 0 < itemHaveData.m_haveNum) {
				userData.AddItemDungeon (itemHaveData.m_id, itemHaveData.m_haveNum);
			}
		}
	}
	/// <summary>
	/// ダンジョンデータ保存
	/// </summary>
	void ReflectAppToSaveDungeonData ()
	{
		// Always writes the run counters, player stats and carried items. It writes the floor
		// (boxes, stairs, map cells, rooms, enemies) only when a map exists, the battle block only
		// while a battle is running, and the result state last.
		UserData appUserData = ga.SingletonMono<GameManager>.instance.UserData;
		DungeonDataInfo appDungeonDataInfo = ga.SingletonMono<GameManager>.instance.DungeonDataInfo;

		this.SaveData.m_dungeonData.m_id = appDungeonDataInfo.DungeonId;
		this.SaveData.m_dungeonData.m_floorNum = appDungeonDataInfo.FloorNum;
		this.SaveData.m_dungeonData.m_feverNum = appDungeonDataInfo.FeverNum;
		this.SaveData.m_dungeonData.m_battleNum = appDungeonDataInfo.BattleNum;
		this.SaveData.m_dungeonData.m_turnNum = appDungeonDataInfo.TurnNum;
		this.SaveData.m_dungeonData.m_floorTurnNum = appDungeonDataInfo.FloorTurnNum;
		this.SaveData.m_dungeonData.m_rareDropRateUp = appDungeonDataInfo.RareDropRateUp;
		
		this.SaveData.m_dungeonData.m_hp = appUserData.Hp;
		this.SaveData.m_dungeonData.m_maxHp = appUserData.HpMax;
		this.SaveData.m_dungeonData.m_defence = appUserData.Defence;
		this.SaveData.m_dungeonData.m_posX = appUserData.Position.X;
		this.SaveData.m_dungeonData.m_posY = appUserData.Position.Y;
		this.SaveData.m_dungeonData.m_direction = (int)appUserData.Direction;
		for (int i = 0; i < AppDefine.RUNE_COLOR_NUM; i++) {
			this.SaveData.m_dungeonData.m_attackPower [i] = appUserData.RuneDataArray [i].Attack;
		}
		
		// Every item slot is written: slots below the list count get that item, and later slots
		// get id 0 and count 0. With 2 carried items, slots 2 onward are zeroed, so nothing from
		// an earlier save remains.
		int dungeonItemLength = appUserData.DungeonItemList.Count;
		for (int i = 0; i < this.SaveData.m_dungeonData.m_itemHaveData.Length; i++) {
			int id = 0;
			int haveNum = 0;
			if (i < dungeonItemLength) {
				UserData.ItemInfo itemInfo = appUserData.DungeonItemList [i];
				id = itemInfo.Id;
				haveNum = itemInfo.HaveNum;
			}
			this.SaveData.m_dungeonData.m_itemHaveData [i].m_id = id;
			this.SaveData.m_dungeonData.m_itemHaveData [i].m_haveNum = haveNum;
		}
		
		this.SaveData.m_dungeonData.m_abnormalData.m_state = appUserData.AbnormalInfo.State;
		for (int i = 0; i < this.SaveData.m_dungeonData.m_abnormalData.m_continueTurnArray.Length; i++) {
			this.SaveData.m_dungeonData.m_abnormalData.m_continueTurnArray [i] = appUserData.AbnormalInfo.ContinueTurnArray [i];
		}

		// A null Map.MapData means no floor has been generated, so the whole floor section is
		// skipped and the floor data saved earlier stays as it was.
		bool bCreatedMap = (null != appDungeonDataInfo.Map.MapData);
		// 操作マップデータ
		if (bCreatedMap) {
			this.SaveData.m_dungeonData.m_treasureBoxDataNum = appDungeonDataInfo.Map.TresureBoxDataList.Count;
			// Boxes are copied up to the array length set in SetupDungeonData; past that, an error
			// is logged and the remaining boxes are not saved.
			for (int i = 0; i < appDungeonDataInfo.Map.TresureBoxDataList.Count; i++) {
				if (i >= this.SaveData.m_dungeonData.m_treasureBoxData.Length) {
					Debug.Log ("[E]TreasureBoxData Is Over");
					break;
				}
				TreasureBoxDataInfo treasureBoxDataInfo = appDungeonDataInfo.Map.TresureBoxDataList [i];
				SaveDungeonTreasureBoxData saveDungeonTreasureBoxData = this.SaveData.m_dungeonData.m_treasureBoxData [i];
				saveDungeonTreasureBoxData.m_bOpen = treasureBoxDataInfo.IsOpen;
				saveDungeonTreasureBoxData.m_posX = treasureBoxDataInfo.Position.X;
				saveDungeonTreasureBoxData.m_posY = treasureBoxDataInfo.Position.Y;
				
				// Each box holds up to three items, the size SetupDungeonData allocates; any extra
				// items are logged and dropped.
				int itemIndex = 0;
				foreach (TreasureBoxDataInfo.ItemData itemData in treasureBoxDataInfo.ItemDataList) {
					if (itemIndex >= saveDungeonTreasureBoxData.m_itemData.Length) {
						Debug.Log ("[E]TreasureBoxData ItemData Is Over");
						break;
					}
					saveDungeonTreasureBoxData.m_itemData [itemIndex].m_itemId = itemData.m_itemId;
					saveDungeonTreasureBoxData.m_itemData [itemIndex].m_itemNum = itemData.m_itemNum;
					itemIndex++;
				}
			}
			
			SaveDungeonStairData saveDungeonStairData = this.SaveData.m_dungeonData.m_stairData;
			saveDungeonStairData.m_posX = appDungeonDataInfo.Map.StairsData.Position.X;
			saveDungeonStairData.m_posY = appDungeonDataInfo.Map.StairsData.Position.Y;
			
			// The width and height come from the floor definition for the current dungeon and
			// floor, and are saved so GetMapData uses the same row stride. Their product must not
			// exceed the flat array length allocated in SetupDungeonData.
			DungeonFloorData.Param dungeonFloorDataParam = ga.SingletonMono<DungeonDataManager>.instance.GetDungeonFloorData (appDungeonDataInfo.DungeonId, appDungeonDataInfo.FloorNum);
			int mapXNum = dungeonFloorDataParam.m_floorWidth;
			int mapYNum = dungeonFloorDataParam.m_floorHeight;
			
			this.SaveData.m_dungeonData.m_mapXNum = mapXNum;
			this.SaveData.m_dungeonData.m_mapYNum = mapYNum;
			
			for (int y = 0; y < mapYNum; y++) {
				for (int x = 0; x < mapXNum; x++) {
					// Flat index x + y * mapXNum: with width 30, cell (4, 2) maps to 64. The tile
					// ids and side values are stored as ints.
					SaveDungeonMapData saveMapData = this.SaveData.m_dungeonData.m_mapData [x + y * mapXNum];
					MapData mapData = appDungeonDataInfo.Map.MapData [x, y];
					saveMapData.m_Id2d = (int)mapData.Id;
					saveMapData.m_SideBottom3d = (int)mapData.SideBottom;
					saveMapData.m_SideLeft3d = (int)mapData.SideLeft;
					saveMapData.m_sideRight3d = (int)mapData.SideRight;
					saveMapData.m_SideTop3d = (int)mapData.SideTop;
					saveMapData.m_bVisibleNormalMask = mapData.IsVisibleNormalMask;
				}
			}

			int roomDataNum = appDungeonDataInfo.Map.RoomData.DataList.Count;
			this.SaveData.m_dungeonData.m_roomDataNum = roomDataNum;
			// At most 20 rooms fit, the count SetupDungeonData allocates; further rooms are logged
			// and dropped.
			for(int i = 0; i < roomDataNum; i++){
				if(i >= this.SaveData.m_dungeonData.m_roomData.Length){
					Debug.Log ("[E]RoomData Is Over");
					break;
				}
				SaveDungeonRoomData saveDungeonRoomData = this.SaveData.m_dungeonData.m_roomData [i];
				RoomDataInfo.Data roomDataInfoData = appDungeonDataInfo.Map.RoomData.DataList [i];
				saveDungeonRoomData.m_bMonsterHouse = roomDataInfoData.IsMonsterHouse;
				saveDungeonRoomData.m_rect.m_x = roomDataInfoData.Rect.x;
				saveDungeonRoomData.m_rect.m_y = roomDataInfoData.Rect.y;
				saveDungeonRoomData.m_rect.m_w = roomDataInfoData.Rect.width;
				saveDungeonRoomData.m_rect.m_h = roomDataInfoData.Rect.height;
			}

			// モンスター
			this.SaveData.m_dungeonData.m_enemyDataNum = appDungeonDataInfo.Map.EnemyDataList.Count;
			// Dead enemies are saved as well, with their flag, along with HP, position, weak
			// points, boss flag, drop item and move type, up to the enemyData length.
			for (int i = 0; i < appDungeonDataInfo.Map.EnemyDataList.Count; i++) {
				if (i >= this.SaveData.m_dungeonData.m_enemyData.Length) {
					Debug.Log ("[E]EnemyData Is Over");					
					break;
				}
				SaveDungeonEnemyData saveDungeonEnemyData = this.SaveData.m_dungeonData.m_enemyData [i];
				EnemyData enemyData = appDungeonDataInfo.Map.EnemyDataList [i];
				saveDungeonEnemyData.m_monsterId = enemyData.BaseParam.m_id;
				saveDungeonEnemyData.m_hp = enemyData.HP;
				saveDungeonEnemyData.m_hpMax = enemyData.BaseParam.m_hpMax;
				saveDungeonEnemyData.m_posX = enemyData.Position.X;
				saveDungeonEnemyData.m_posY = enemyData.Position.Y;
				saveDungeonEnemyData.m_weakPointNum = enemyData.WeakPointFrameNum;
				saveDungeonEnemyData.m_bDead = enemyData.IsDead;
				saveDungeonEnemyData.m_bBoss = enemyData.IsBoss;
				saveDungeonEnemyData.m_dropItemData.m_itemId = enemyData.DropItem.Id;
				saveDungeonEnemyData.m_dropItemData.m_itemNum = enemyData.DropItem.HaveNum;
				saveDungeonEnemyData.m_moveTypeId = enemyData.MoveAI.MoveTypeId;
			}
		}
		
		// バトルデータ
		SaveDungeonBattleData	battleData = this.SaveData.m_dungeonData.m_battleData;
		BattleData 				appBattleData = appDungeonDataInfo.BattleData;
		battleData.m_bBattle = appBattleData.m_bBattle;
		
		// バトル中
		if (battleData.m_bBattle) {
			battleData.m_state = appBattleData.m_state;
			battleData.m_step = appBattleData.m_step;
			battleData.m_param1 = appBattleData.m_param1;
			battleData.m_bPreemptiveAttack = appBattleData.m_bPreemptiveAttack;
			battleData.m_isHitAll = appBattleData.m_isHitAll;
			battleData.m_battleTurnNum = appBattleData.m_battleTurnNum;

			// 0クリアのために先に初期化しておく
			Array.Clear(battleData.m_userDeck, 0, AppDefine.MONSTER_RUNE_FRAME_NUM);
			Array.Clear(battleData.m_enemyDeck, 0, AppDefine.MONSTER_RUNE_FRAME_NUM);
			// After the clear, only the first Count entries are copied, so the unused tail stays
			// 0. A 3-entry deck leaves every later frame slot at 0, and neither list may exceed
			// MONSTER_RUNE_FRAME_NUM.
			for (int i = 0; i < appBattleData.m_userDeck.Count; i++) {
				battleData.m_userDeck[i] = appBattleData.m_userDeck[i];
			}
			for (int i = 0; i < appBattleData.m_enemyDeck.Count; i++) {
				battleData.m_enemyDeck[i] = appBattleData.m_enemyDeck[i];
			}
			
			// バトル毎のデッキ、判定データ
			battleData.m_battleHistoryNum = appBattleData.m_battleHistoryList.Count;
			for (int i = 0; i < battleData.m_battleHistoryNum; i++) {
				BattleHistory appBattleHistory = appBattleData.m_battleHistoryList [i];
				SaveDungeonBattleHistory battleHistory = battleData.m_battleHistoryList [i];
				battleHistory.m_grazeNum = appBattleHistory.GetGrazeNum;
				battleHistory.m_hitNum = appBattleHistory.GetHitNum;
				for (int j = 0; j < appBattleHistory.GetDeck.Count; j++) {
					battleHistory.m_deck [j] = appBattleHistory.GetDeck [j];
				}
			}

			// Logging only: dumps the saved decks and the history, printing four deck entries per
			// turn.
			Debug.Log("@@@ saveBattleData:" + "[state]" + battleData.m_state + "[step]" + battleData.m_step + "[param1]" + battleData.m_param1 + "[bPreemptive]" + battleData.m_bPreemptiveAttack + "[isHitAll]" + battleData.m_isHitAll + "[battleTurn]" + battleData.m_battleTurnNum);
			string debugLogString = "@@@ input:";
			for(int i = 0; i < appBattleData.m_userDeck.Count; i++){
				debugLogString += battleData.m_userDeck[i];
			}
			debugLogString += " weak:";
			for(int i = 0; i < appBattleData.m_enemyDeck.Count; i++){
				debugLogString += battleData.m_enemyDeck[i];
			}
			debugLogString += " historyNum:" + battleData.m_battleHistoryNum;
			debugLogString += "\n---history---\n";
			for (int i = 0; i < battleData.m_battleHistoryNum; i++) {
				SaveDungeonBattleHistory battleHistory = battleData.m_battleHistoryList [i];
				debugLogString += string.Format ("{0}: h:{1} g:{2} input:", i + 1, battleHistory.m_hitNum, battleHistory.m_grazeNum);
				for (int j = 0; j < 4; j++) {
					debugLogString += battleHistory.m_deck [j];
				}
				debugLogString += "\n";
			}
			debugLogString += "-----";
			Debug.Log(debugLogString);
		}

		// リザルト
		DungeonResultData	appResultData = appDungeonDataInfo.ResultData;
		SaveDungeonResultData	resultData	= this.SaveData.m_dungeonData.m_resultData;
		// The result state is saved as an int on every call, inside or outside a battle.
		resultData.m_state = (int)appResultData.State;
		Debug.Log("@@@ ResultState:" + resultData.m_state);
		
	}

	void ResetSaveDungeonData ()
	{
		// Zeroes the run counters, player stats, carried items and status effects in the save
		// object; the floor, enemies, boxes, battle and result data are left unchanged.
		this.SaveData.m_dungeonData.m_id = 0;
		this.SaveData.m_dungeonData.m_floorNum = 0;
		this.SaveData.m_dungeonData.m_feverNum = 0;
		this.SaveData.m_dungeonData.m_battleNum = 0;
		this.SaveData.m_dungeonData.m_turnNum = 0;
		this.SaveData.m_dungeonData.m_floorTurnNum = 0;
		this.SaveData.m_dungeonData.m_rareDropRateUp = 0;
		
		this.SaveData.m_dungeonData.m_hp = 0;
		this.SaveData.m_dungeonData.m_maxHp = 0;
		this.SaveData.m_dungeonData.m_defence = 0;
		for (int i = 0; i < AppDefine.RUNE_COLOR_NUM; i++) {
			this.SaveData.m_dungeonData.m_attackPower [i] = 0;
		}
		
		for (int i = 0; i < this.SaveData.m_dungeonData.m_itemHaveData.Length; i++) {
			this.SaveData.m_dungeonData.m_itemHaveData [i].m_id = 0;
			this.SaveData.m_dungeonData.m_itemHaveData [i].m_haveNum = 0;
		}
		
		this.SaveData.m_dungeonData.m_abnormalData.m_state = 0;
		for (int i = 0; i < this.SaveData.m_dungeonData.m_abnormalData.m_continueTurnArray.Length; i++) {
			this.SaveData.m_dungeonData.m_abnormalData.m_continueTurnArray [i] = 0;
		}
	}
	
	/// <summary>
	/// ダンジョンに影響を受けるユーザー状態を初期化
	/// </summary>
	void InitDungeonUserStatus ()
	{
		// Marks the floor as not yet generated and seeds the saved HP, max HP, defence and rune
		// attack from the current user values.
		UserData userData = ga.SingletonMono<GameManager>.instance.UserData;

		// ダンジョン生成は未了状態（持ち越し）へ			
		this.SaveData.m_bDungeonCreateFloor = false;
		
		this.SaveData.m_dungeonData.m_hp = userData.Hp;
		this.SaveData.m_dungeonData.m_maxHp = userData.HpMax;
		this.SaveData.m_dungeonData.m_defence = userData.Defence;
		for (int i = 0; i < AppDefine.RUNE_COLOR_NUM; i++) {
			this.SaveData.m_dungeonData.m_attackPower [i] = userData.RuneDataArray [i].Attack;
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Initialize()
	{
		// Allocates the monster book with a drop-count array per entry, the scenario slots and,
		// through SetupDungeonData, every nested run object, so later code can write into any slot
		// directly.
		base.Initialize ("game_dungeon.dat",new SaveGameDungeonData ());
		this.SaveData.m_bDungeonCreateFloor = false;
		this.SaveData.m_monsterBookData = new SaveMonsterPictureBookData[AppDefine.SAVE_MONSTER_NUM];
		for (int i = 0; i < this.SaveData.m_monsterBookData.Length; i++) {
			this.SaveData.m_monsterBookData [i] = new SaveMonsterPictureBookData ();
			this.SaveData.m_monsterBookData[i].m_itemDropNum = new int[AppDefine.MONSTER_DROP_ITEM_PATTERN_NUM];
		}
		
		SetupDungeonData ();
		
		// シナリオデータ
		this.SaveData.m_scenarioData = new SaveScenarioData[AppDefine.SAVE_SCENARIO_NUM];
		for (int i = 0; i < this.SaveData.m_scenarioData.Length; i++) {
			this.SaveData.m_scenarioData [i] = new SaveScenarioData ();
		}
	}
	
	/// <summary>
	/// ダンジョンデータのセットアップ
	/// </summary>
	void SetupDungeonData ()
	{
		// ダンジョン基本データ
		this.SaveData.m_dungeonData = new SaveDungeonData ();
		
		// ユーザーステータス
		this.SaveData.m_dungeonData.m_attackPower = new int[AppDefine.RUNE_COLOR_NUM];
		// アイテム情報
		this.SaveData.m_dungeonData.m_itemHaveData = new SaveItemHaveData[AppDefine.LIMIT_FRAME_ITEM_HAVE_NUM];
		for (int i = 0; i < this.SaveData.m_dungeonData.m_itemHaveData.Length; i++) {
			this.SaveData.m_dungeonData.m_itemHaveData [i] = new SaveItemHaveData ();
		}
		
		// 状態異常
		this.SaveData.m_dungeonData.m_abnormalData = new SaveDungeonAbnormalData ();
		// One remaining-turn counter per status-effect id.
		this.SaveData.m_dungeonData.m_abnormalData.m_continueTurnArray = new int[AppDefine.ABNORMAL_STATE_ID_NUM];

		// フロア操作データ
		int enemyNum = AppDefine.SAVE_FLOOR_TREASURE_BOX_NUM;
		// モンスター情報
		this.SaveData.m_dungeonData.m_enemyData = new SaveDungeonEnemyData[enemyNum];
		for (int i = 0; i < enemyNum; i++) {
			this.SaveData.m_dungeonData.m_enemyData [i] = new SaveDungeonEnemyData ();
			this.SaveData.m_dungeonData.m_enemyData [i].m_dropItemData = new SaveDungeonItemData ();
		}
		
		// マップ
		int mapXNum = DungeonDefine.DUNGEON_MAP_WIDTH;
		int mapYNum = DungeonDefine.DUNGEON_MAP_HIGHT;
		this.SaveData.m_dungeonData.m_mapData = new SaveDungeonMapData[mapXNum * mapYNum];
		for (int y = 0; y < mapYNum; y++) {
			for (int x = 0; x < mapXNum; x++) {
				this.SaveData.m_dungeonData.m_mapData [x + y * mapXNum] = new SaveDungeonMapData ();
			}
		}
		
		// 宝箱
		int treasureBoxNum = AppDefine.SAVE_FLOOR_TREASURE_BOX_NUM;
		// Three items per box; ReflectAppToSaveDungeonData logs and drops any beyond this.
		int treasureBoxItemNum = 3;
		this.SaveData.m_dungeonData.m_treasureBoxData = new SaveDungeonTreasureBoxData[treasureBoxNum];
		for (int i = 0; i < treasureBoxNum; i++) {
			this.SaveData.m_dungeonData.m_treasureBoxData [i] = new SaveDungeonTreasureBoxData ();
			this.SaveData.m_dungeonData.m_treasureBoxData [i].m_itemData = new SaveDungeonItemData[treasureBoxItemNum];
			for (int j = 0; j < treasureBoxItemNum; j++) {
				this.SaveData.m_dungeonData.m_treasureBoxData [i].m_itemData [j] = new SaveDungeonItemData ();
			}
		}
		
		// 部屋
		int roomNum = 20;
		this.SaveData.m_dungeonData.m_roomData = new SaveDungeonRoomData[roomNum];
		for (int i = 0; i < roomNum; i++) {
			this.SaveData.m_dungeonData.m_roomData[i] = new SaveDungeonRoomData();
			this.SaveData.m_dungeonData.m_roomData[i].m_rect = new SaveRect();
		}

		// 階段
		this.SaveData.m_dungeonData.m_stairData = new SaveDungeonStairData ();
		
		// バトルデータ
		this.SaveData.m_dungeonData.m_battleData = new SaveDungeonBattleData ();
		SaveDungeonBattleData battleData = this.SaveData.m_dungeonData.m_battleData;
		int ruleNum = AppDefine.MONSTER_RUNE_FRAME_NUM;
		battleData.m_userDeck	 = new int[ruleNum];
		battleData.m_enemyDeck	 = new int[ruleNum];
		Array.Clear (battleData.m_userDeck, 0, ruleNum);
		Array.Clear (battleData.m_enemyDeck, 0, ruleNum);
		// One history slot per battle turn up to BATTLE_TURN_LIMIT, each with a zeroed deck of
		// MONSTER_RUNE_FRAME_NUM entries.
		battleData.m_battleHistoryList = new SaveDungeonBattleHistory[DungeonDefine.BATTLE_TURN_LIMIT];
		for (int i = 0; i < DungeonDefine.BATTLE_TURN_LIMIT; i++) {
			battleData.m_battleHistoryList [i] = new SaveDungeonBattleHistory ();
			battleData.m_battleHistoryList [i].m_deck = new int[ruleNum];
			Array.Clear (battleData.m_battleHistoryList [i].m_deck, 0, ruleNum);
		}
		battleData.m_battleHistoryNum = 0;
		battleData.m_battleTurnNum = 0;
		battleData.m_bBattle = false;
		battleData.m_bPreemptiveAttack = false;
		battleData.m_state = 0;
		battleData.m_step = 0;
		battleData.m_param1 = 0;
		battleData.m_isHitAll = false;
		
		// リザルトデータ
		this.SaveData.m_dungeonData.m_resultData = new SaveDungeonResultData ();
		this.SaveData.m_dungeonData.m_resultData.m_state = 0;
	}
}
