/*
 * Checks the save records end to end. SaveWorld sets the master data and replays the record
 * loading of a fresh start; the first test fills game state, saves it through application pauses,
 * checks that the files show no plain type names or values, then restarts the engine and reads
 * every record back. The other tests cover a stale system version being reset on boot, failed
 * loads that leave the record untouched, asynchronous saves dropped while another runs, and which
 * records a pause or quit writes in each scene. All of them share GameManager.instance,
 * SaveDataManager.instance and the save folder m_saveDir.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// What the save records need around them: the master data rows they size and reflect against
/// (normally from asset bundles), and the record loading that TitleMain.AssetDataLoad does after the
/// game data is in.
/// </summary>
internal static class SaveWorld
{
	/// <summary>
	/// The floor size sets both the dungeon floor rows and the map array the first test saves; the
	/// two item ids are registered as master rows so that AddItem and GetItemInfo can find them.
	/// </summary>
	internal const int FLOOR_W = 6, FLOOR_H = 5, ITEM_POTION = 20, ITEM_SWORD = 100;

	/// <summary>
	/// Gives the managers their rows: rune items, the potion and the sword, a player with 100 HP
	/// and defence 3, two dungeons of five floors sized FLOOR_W by FLOOR_H, and six shop rows.
	/// StartProgram runs it after Boot and before LoadGameRecords.
	/// </summary>
	internal static void SetMasterData()
	{
		ItemData items = new ItemData();
		// Every id from the red to the purple rune id, both ends included, becomes a rune item.
		for (int id = AppDefine.ITEM_ID_RUNE_COLOR_RED; id <= AppDefine.ITEM_ID_RUNE_COLOR_PERPLE; id++) items.list.Add(SceneKit.Item(id, AppDefine.ITEM_CATEGORY_RUNE));
		items.list.Add(SceneKit.Item(ITEM_POTION, 2));
		items.list.Add(SceneKit.Item(ITEM_SWORD, AppDefine.ITEM_CATEGORY_WEAPON));
		ItemDataManager.instance.SetItemData(items);

		SceneKit.Player(100, 3);

		DungeonData dungeons = new DungeonData();
		DungeonFloorData floors = new DungeonFloorData();
		for (int id = 1; id <= 2; id++)
		{
			dungeons.list.Add(new DungeonData.Param { m_id = id, m_floorNum = 5 });
			floors.list.Add(new DungeonFloorData.Param { m_id = id, m_dungeonId = id, m_floorBegin = 1, m_floorEnd = 5, m_floorWidth = FLOOR_W, m_floorHeight = FLOOR_H });
		}
		DungeonDataManager.instance.SetDungeonData(dungeons);
		DungeonDataManager.instance.SetDungeonFloorData(floors);

		ShopData shop = new ShopData();
		// Six rows, all selling the potion in order 1 to 6; the round-trip test reads six shop
		// states back.
		for (int i = 1; i <= 6; i++) shop.list.Add(new ShopData.Param { m_id = i, m_itemId = ITEM_POTION, m_order = i });
		ShopDataManager.instance.SetShopData(shop);
	}

	/// <summary>The record part of TitleMain.AssetDataLoad: each game record is reset, then loaded when its version is valid and the file exists, else saved.</summary>
	internal static void LoadGameRecords()
	{
		SaveDataManager sdm = SaveDataManager.instance;
		// CreateData builds the game data before each record's InitSaveData fills in its defaults.
		GameManager.instance.CreateData();
		// Versions 1 to 3 index the common, home and dungeon entries of the version array; entry 0
		// belongs to the system record, which Boot handles.
		Load(1, sdm.GameCommon.InitSaveData, sdm.GameCommon.Load, sdm.GameCommon.ReflectSaveDataToApp, sdm.GameCommon.IsExist, sdm.GameCommon.Save);
		Load(2, sdm.GameHome.InitSaveData, sdm.GameHome.Load, sdm.GameHome.ReflectSaveDataToApp, sdm.GameHome.IsExist, sdm.GameHome.Save);
		Load(3, sdm.GameDungeon.InitSaveData, sdm.GameDungeon.Load, sdm.GameDungeon.ReflectSaveDataToApp, sdm.GameDungeon.IsExist, sdm.GameDungeon.Save);
	}

	/// <summary>
	/// Resets the record to its defaults first. If its version entry is valid, the record is loaded
	/// and reflected when the file exists, and otherwise saved with its defaults. If the entry is
	/// invalid, the entry is restamped, the record is reset again, and both the version file and
	/// the record are saved. An entry that was never written counts as valid, so a first start
	/// without files just saves defaults.
	/// </summary>
	static void Load(int i_version, Action i_init, Func<bool> i_load, Action i_reflect, Func<bool> i_exist, Action<bool> i_save)
	{
		SaveDataVersion sdv = SaveDataManager.instance.Version;
		i_init();
		if (sdv.IsValidSaveDataVersion(i_version))
		{
			// Asserting the load turns an unreadable existing file into a test failure instead of
			// a silent fall back to defaults.
			if (i_exist()) { Assert.True(i_load()); i_reflect(); }
			else i_save(true);
		}
		else
		{
			// The version file is saved after the entry is restamped, so the next start finds this
			// record valid.
			sdv.InitSaveData(i_version);
			i_init();
			sdv.Save(true);
			i_save(true);
		}
	}

	/// <summary>Boots (BootMain: version and system records) and loads the game records, as a fresh program start does.</summary>
	internal static void StartProgram()
	{
		// Even a start that has save data is expected to land on Title.
		Assert.Equal(SceneManager.SCENE_TITLE, BootTests.Boot());
		SetMasterData();
		SceneKit.StatusBar(null);		// the record loads refresh it
		LoadGameRecords();
	}

	/// <summary>
	/// A plain byte-by-byte search for the UTF-8 bytes of the text. For example, "ab" in {x, a, b}
	/// fails at i = 0 and matches at i = 1, where j reaches 2. An empty text always matches.
	/// </summary>
	internal static bool Contains(byte[] i_data, string i_text)
	{
		byte[] find = Encoding.UTF8.GetBytes(i_text);
		for (int i = 0; i + find.Length <= i_data.Length; i++)
		{
			int j = 0;
			while (j < find.Length && i_data[i + j] == find[j]) j++;
			if (j == find.Length) return true;
		}
		return false;
	}
}

public class SaveDataTests : EngineTest
{
	/// <summary>
	/// Starts the change and runs frames until SceneManager reports the level loaded; the pause
	/// handlers then see the new scene.
	/// </summary>
	static void GoScene(string i_scene)
	{
		SceneManager.instance.ChangeScene(i_scene);
		StepUntil(() => SceneManager.instance.IsDoneLoadLevel());
	}

	[Fact]
	public void SaveData_EveryRecordWrittenEncryptedAndReadBack()
	{
		SaveWorld.StartProgram();
		GameManager gm = GameManager.instance;
		UserData user = gm.UserData;
		SaveDataManager sdm = SaveDataManager.instance;

		// system
		user.Name = "ルナ";
		user.AssetBundleVersion = 7;
		gm.SecretKey = "secret-key";
		gm.AnswerKey = "answer-key";
		gm.IsInitialStartupGame = false;
		gm.Option.EnableBGM = false;
		gm.Option.EnableStoryRead = true;
		// game common
		user.GameMoney = 1234;
		user.VirtualMoney = 56;
		gm.TjRewardPoint = 9;
		gm.OverHaveItemSaleAmount = 300;
		gm.LastClearDungeonId = 2;
		gm.AgeCertification.AgeRange = AppDefine.AGE_CERTIFICATION_RANGE_16_19;
		// The time is kept as a raw long and compared as one after reload.
		gm.AgeCertification.StartTime = 636000000000L;
		gm.AgeCertification.UseRealMoney = 800;
		gm.DungeonClearData[1].State = AppDefine.DUNGEON_STATE_OPEN;
		gm.DungeonClearData[1].ClearCount = 4;
		user.AddItem(user.ItemList, SaveWorld.ITEM_POTION, 3);
		user.AddItem(user.ItemList, SaveWorld.ITEM_SWORD, 1);
		// The equip state and the slot's item id are set together; both are checked after the
		// restart.
		user.GetItemInfo(user.ItemList, SaveWorld.ITEM_SWORD).State = AppDefine.ITEM_STATE_EQUIP_SLOT2;
		user.EquipItemIdList[1] = SaveWorld.ITEM_SWORD;
		// After the restart the rune count is read back through the item list under the green rune
		// id.
		user.RuneDataArray[2].ItemInfo.HaveNum = 17;
		// game home
		user.EquipmentSlotNum = 3;
		user.EquipmentHaveMaxNum = 30;
		user.CompositSlotList[1].SlotState = AppDefine.COMPOSIT_SLOT_STATE_USE;
		user.CompositSlotList[1].MakeItemId = SaveWorld.ITEM_SWORD;
		user.CompositSlotList[1].MakeStartTime = 1400000000L;
		gm.ShopState[5] = AppDefine.SHOP_STATE_ADD_NEW_LINEUP;
		gm.QuestProgressDataList[0].Id = 11;
		gm.QuestProgressDataList[0].State = AppDefine.QUEST_STATE_PROGRESS;
		gm.QuestProgressDataList[0].Progress = 3;
		// The serial code must be registered before GetSerialCodeStateData returns an entry whose
		// state can be set.
		gm.RegistSerialCodeState(1001);
		gm.GetSerialCodeStateData(1001).State = AppDefine.SERIAL_CODE_STATE_REWARD_RECIEVED;
		// game dungeon: picture book, scenario, run status, floor (map, rooms, stairs, boxes, enemies), battle, result
		gm.MonsterPictureBookData[0].Id = 40;
		gm.MonsterPictureBookData[0].DefeatNum = 2;
		gm.MonsterPictureBookData[0].ItemDropNum[2] = 1;
		gm.ScenarioDataLight[0].DungeonId = 1;
		gm.ScenarioDataLight[0].FloorNum = 3;
		gm.ScenarioDataLight[0].Condition = 2;
		gm.IsCreateDungeonFloor = true;
		DungeonDataInfo dd = gm.DungeonDataInfo;
		dd.DungeonId = 2;
		dd.FloorNum = 3;
		dd.TurnNum = 40;
		dd.FloorTurnNum = 6;
		dd.FeverNum = 1;
		dd.BattleNum = 5;
		dd.RareDropRateUp = 1;
		user.Hp = 61;
		user.HpMax = 90;
		user.Defence = 8;
		user.Position.X = 2;
		user.Position.Y = 4;
		user.Direction = UserData.eDirection.SOURTH;
		user.RuneDataArray[4].Attack = 12;
		user.AddItemDungeon(SaveWorld.ITEM_POTION, 2);
		user.AbnormalInfo.State = 2;
		user.AbnormalInfo.ContinueTurnArray[1] = 3;
		// Each cell gets a value derived from its position: Id cycles from 1 to 5 with x + y,
		// SideLeft is x % 3, and the mask is set on the diagonal. For example, cell (2, 4) gets Id
		// 1 + 6 % 5 = 2, SideLeft 2 and no mask. The same formula checks each cell through
		// GetMapData after reload.
		MapData[,] map = new MapData[SaveWorld.FLOOR_W, SaveWorld.FLOOR_H];
		for (int x = 0; x < SaveWorld.FLOOR_W; x++)
			for (int y = 0; y < SaveWorld.FLOOR_H; y++)
				map[x, y] = new MapData { Id = (DungeonDefine.eMap2dId)(1 + (x + y) % 5), SideLeft = (DungeonDefine.eMap3dId)(x % 3), IsVisibleNormalMask = x == y };
		dd.Map.MapData = map;
		dd.Map.RoomData = new RoomDataInfo();
		dd.Map.RoomData.DataList.Add(new RoomDataInfo.Data { Rect = new Rect(1, 1, 3, 2), IsMonsterHouse = true });
		dd.Map.StairsData = new StairsDataInfo { Position = new PositionData(4, 3) };
		TreasureBoxDataInfo box = new TreasureBoxDataInfo { IsOpen = true, Position = new PositionData(1, 2) };
		box.ItemDataList.Add(new TreasureBoxDataInfo.ItemData { m_itemId = SaveWorld.ITEM_POTION, m_itemNum = 2 });
		dd.Map.TresureBoxDataList = new List<TreasureBoxDataInfo> { box };
		// The random move AI is expected back as AI_TYPE_RANDOM, the boss flag as true and the
		// dead flag as false.
		EnemyData enemy = new EnemyData { BaseParam = new MonsterData.Param { m_id = 40, m_hpMax = 30 }, HP = 12, WeakPointFrameNum = 3, IsBoss = true, Position = new PositionData(3, 1), MoveAI = new MoveAIRandom() };
		enemy.DropItem.Id = SaveWorld.ITEM_POTION;
		enemy.DropItem.HaveNum = 1;
		dd.Map.EnemyDataList = new List<EnemyData> { enemy };
		BattleHistory history = new BattleHistory();
		// The deck and the counts 2 and 1 come back as the history's deck, hit count and graze
		// count.
		history.Set(new List<int> { 1, 3, 2 }, 2, 1);
		// Decks of two and three cards come back padded with zeros to four entries, for example
		// {2, 5} becomes {2, 5, 0, 0}.
		dd.BattleData = new BattleData { m_bBattle = true, m_state = 4, m_step = 2, m_param1 = 7, m_bPreemptiveAttack = true, m_battleTurnNum = 2,
			m_userDeck = new List<int> { 2, 5 }, m_enemyDeck = new List<int> { 1, 4, 3 }, m_battleHistoryList = new List<BattleHistory> { history } };
		dd.ResultData.State = DungeonResultData.eResultState.SAFETY_EXIT;

		// The app suspends in Home (system, common, home saved), later in the dungeon (system, common, dungeon).
		GoScene(SceneManager.SCENE_HOME);
		// The Home pause runs with the dungeon quit save off, and the dungeon pause with it on.
		// EnableQuitSave must be on for a pause to save at all, as the last test shows.
		sdm.EnableDungeonQuitSave = false;
		sdm.EnableQuitSave = true;
		Engine.SendToAll("OnApplicationPause", true);
		// Because the last save happens in the dungeon, LastSceneName comes back as the dungeon
		// scene.
		GoScene(SceneManager.SCENE_DUNGEON);
		sdm.EnableDungeonQuitSave = true;
		Engine.SendToAll("OnApplicationPause", true);

		// Files are encrypted: neither the serialized type names nor the values' text are in them.
		string[] files = { "version.dat", "system.dat", "game_common.dat", "game_home.dat", "game_dungeon.dat" };
		string[] types = { "SaveVersionDataArray", "SaveSystemData", "SaveGameCommonData", "SaveGameHomeData", "SaveGameDungeonData" };
		// Files and type names pair up by index; each file must lack the name of its own
		// serialized type.
		for (int i = 0; i < files.Length; i++)
		{
			byte[] bytes = File.ReadAllBytes(Path.Combine(m_saveDir, files[i]));
			Assert.False(SaveWorld.Contains(bytes, types[i]), files[i]);
		}
		// The version text, the Base64 form of the name (the system record keeps the name that
		// way) and the secret key must not appear in plain form either.
		Assert.False(SaveWorld.Contains(File.ReadAllBytes(Path.Combine(m_saveDir, "version.dat")), "1.0.0"));
		Assert.False(SaveWorld.Contains(File.ReadAllBytes(Path.Combine(m_saveDir, "system.dat")), Base64.Encode("ルナ")));
		Assert.False(SaveWorld.Contains(File.ReadAllBytes(Path.Combine(m_saveDir, "system.dat")), "secret-key"));

		// A fresh program reads every record back.
		Engine.Reset();
		// After Engine.Reset, every value asserted below has to come from the files written above.
		SaveWorld.StartProgram();
		gm = GameManager.instance;
		user = gm.UserData;
		sdm = SaveDataManager.instance;
		// All four version entries are valid again, because both saves stamped the current
		// versions.
		for (int i = 0; i < 4; i++) Assert.True(sdm.Version.IsValidSaveDataVersion(i));
		// Version characters are padded with '\0', so they are trimmed before the compare.
		Assert.Equal("1.0.0", new string(sdm.Version.SaveData.m_versionArray[3].m_version).TrimEnd('\0'));
		// system
		Assert.Equal("ルナ", user.Name);
		Assert.Equal(7, user.AssetBundleVersion);
		Assert.Equal(("secret-key", "answer-key"), (gm.SecretKey, gm.AnswerKey));
		Assert.False(gm.IsInitialStartupGame);
		Assert.Equal(SceneManager.SCENE_DUNGEON, gm.LastSceneName);
		// EnableSE and EnablePerspectiveCamera were never set; they must come back as true and
		// false.
		Assert.Equal((false, true, false, true), (gm.Option.EnableBGM, gm.Option.EnableSE, gm.Option.EnablePerspectiveCamera, gm.Option.EnableStoryRead));
		// game common
		Assert.Equal((1234, 56, 9, 300, 2), (user.GameMoney, user.VirtualMoney, gm.TjRewardPoint, gm.OverHaveItemSaleAmount, gm.LastClearDungeonId));
		Assert.Equal((AppDefine.AGE_CERTIFICATION_RANGE_16_19, 636000000000L, 800), (gm.AgeCertification.AgeRange, gm.AgeCertification.StartTime, gm.AgeCertification.UseRealMoney));
		Assert.Equal((AppDefine.DUNGEON_STATE_OPEN, 4), (gm.DungeonClearData[1].State, gm.DungeonClearData[1].ClearCount));
		Assert.Equal(3, user.GetItemInfo(user.ItemList, SaveWorld.ITEM_POTION).HaveNum);
		Assert.Equal(AppDefine.ITEM_STATE_EQUIP_SLOT2, user.GetItemInfo(user.ItemList, SaveWorld.ITEM_SWORD).State);
		Assert.Equal(SaveWorld.ITEM_SWORD, user.EquipItemIdList[1]);
		Assert.Equal(17, user.GetItemInfo(user.ItemList, AppDefine.ITEM_ID_RUNE_COLOR_GREEN).HaveNum);
		// game home
		Assert.Equal((3, 30), (user.EquipmentSlotNum, user.EquipmentHaveMaxNum));
		Assert.Equal((AppDefine.COMPOSIT_SLOT_STATE_USE, SaveWorld.ITEM_SWORD, 1400000000L), (user.CompositSlotList[1].SlotState, user.CompositSlotList[1].MakeItemId, user.CompositSlotList[1].MakeStartTime));
		// Only index 5 was set. The expectation takes ADD_NEW_LINEUP as 1 and the untouched states
		// as 2.
		Assert.Equal(new[] { 2, 2, 2, 2, 2, 1 }, gm.ShopState[0..6]);
		Assert.Equal((11, AppDefine.QUEST_STATE_PROGRESS, 3), (gm.QuestProgressDataList[0].Id, gm.QuestProgressDataList[0].State, gm.QuestProgressDataList[0].Progress));
		Assert.NotNull(gm.GetSerialCodeStateData(1001));
		Assert.Equal(AppDefine.SERIAL_CODE_STATE_REWARD_RECIEVED, gm.GetSerialCodeStateData(1001).State);
		// game dungeon, reflected to the app
		Assert.Equal((40, 2, 1), (gm.MonsterPictureBookData[0].Id, gm.MonsterPictureBookData[0].DefeatNum, gm.MonsterPictureBookData[0].ItemDropNum[2]));
		Assert.Equal((1, 3, 2), (gm.ScenarioDataLight[0].DungeonId, gm.ScenarioDataLight[0].FloorNum, gm.ScenarioDataLight[0].Condition));
		Assert.True(gm.IsCreateDungeonFloor);
		dd = gm.DungeonDataInfo;
		Assert.Equal((2, 3, 40, 6, 1, 5, 1), (dd.DungeonId, dd.FloorNum, dd.TurnNum, dd.FloorTurnNum, dd.FeverNum, dd.BattleNum, dd.RareDropRateUp));
		Assert.Equal((61, 90, 8, 12), (user.Hp, user.HpMax, user.Defence, user.RuneDataArray[4].Attack));
		Assert.Equal((2, 3), (user.AbnormalInfo.State, user.AbnormalInfo.ContinueTurnArray[1]));
		Assert.Equal(2, user.GetItemInfo(user.DungeonItemList, SaveWorld.ITEM_POTION).HaveNum);
		// game dungeon, read from the record on resume (MapDataFactory, DungeonBattleMain, DungeonResult)
		SaveDungeonData s = sdm.SaveDungeonData;
		// The direction SOURTH is saved as 2.
		Assert.Equal((2, 4, 2), (s.m_posX, s.m_posY, s.m_direction));
		Assert.Equal((SaveWorld.FLOOR_W, SaveWorld.FLOOR_H), (s.m_mapXNum, s.m_mapYNum));
		for (int x = 0; x < SaveWorld.FLOOR_W; x++)
			for (int y = 0; y < SaveWorld.FLOOR_H; y++)
				Assert.Equal((1 + (x + y) % 5, x % 3, x == y), (sdm.GetMapData(x, y).m_Id2d, sdm.GetMapData(x, y).m_SideLeft3d, sdm.GetMapData(x, y).m_bVisibleNormalMask));
		Assert.Equal((1, 1f, 1f, 3f, 2f, true), (s.m_roomDataNum, s.m_roomData[0].m_rect.m_x, s.m_roomData[0].m_rect.m_y, s.m_roomData[0].m_rect.m_w, s.m_roomData[0].m_rect.m_h, s.m_roomData[0].m_bMonsterHouse));
		Assert.Equal((4, 3), (s.m_stairData.m_posX, s.m_stairData.m_posY));
		Assert.Equal((1, true, 1, 2, SaveWorld.ITEM_POTION, 2), (s.m_treasureBoxDataNum, s.m_treasureBoxData[0].m_bOpen, s.m_treasureBoxData[0].m_posX, s.m_treasureBoxData[0].m_posY, s.m_treasureBoxData[0].m_itemData[0].m_itemId, s.m_treasureBoxData[0].m_itemData[0].m_itemNum));
		SaveDungeonEnemyData e = s.m_enemyData[0];
		Assert.Equal((1, 40, 12, 30, 3, 1, 3, true, false), (s.m_enemyDataNum, e.m_monsterId, e.m_hp, e.m_hpMax, e.m_posX, e.m_posY, e.m_weakPointNum, e.m_bBoss, e.m_bDead));
		Assert.Equal((SaveWorld.ITEM_POTION, 1, DungeonDefine.AI_TYPE_RANDOM), (e.m_dropItemData.m_itemId, e.m_dropItemData.m_itemNum, e.m_moveTypeId));
		SaveDungeonBattleData b = s.m_battleData;
		Assert.Equal((true, 4, 2, 7, true, false, 2), (b.m_bBattle, b.m_state, b.m_step, b.m_param1, b.m_bPreemptiveAttack, b.m_isHitAll, b.m_battleTurnNum));
		Assert.Equal(new[] { 2, 5, 0, 0 }, b.m_userDeck);
		Assert.Equal(new[] { 1, 4, 3, 0 }, b.m_enemyDeck);
		Assert.Equal((1, 2, 1), (b.m_battleHistoryNum, b.m_battleHistoryList[0].m_hitNum, b.m_battleHistoryList[0].m_grazeNum));
		Assert.Equal(new[] { 1, 3, 2, 0 }, b.m_battleHistoryList[0].m_deck);
		Assert.Equal((int)DungeonResultData.eResultState.SAFETY_EXIT, s.m_resultData.m_state);
	}

	/// <summary>
	/// Saved text sits in fixed char arrays padded with '\0'; this trims the padding.
	/// </summary>
	static string Text(char[] i_chars) { return new string(i_chars).TrimEnd('\0'); }

	[Fact]
	public void Version_InvalidSystemVersionResetsRecordsOnBoot()
	{
		// The rule: saved characters up to the first '\0' must match the current version, length included.
		SaveDataVersion version = new SaveDataVersion();
		// A freshly initialized version array counts as valid, which is what lets a first start
		// load without a reset.
		version.Initialize();
		Assert.True(version.IsValidSaveDataVersion(0));		// never written
		version.InitSaveData(0);
		Assert.True(version.IsValidSaveDataVersion(0));
		version.SaveData.m_versionArray[0].m_version = "1.0".ToCharArray();
		Assert.False(version.IsValidSaveDataVersion(0));		// a shorter, older version
		version.SaveData.m_versionArray[0].m_version = "1.0.0.1".ToCharArray();
		Assert.False(version.IsValidSaveDataVersion(0));
		version.SaveData.m_versionArray[0].m_version = "0.9.0".ToCharArray();
		Assert.False(version.IsValidSaveDataVersion(0));

		// A saved game whose system record is of an older version.
		SceneKit.StatusBar(null);
		// Writes a system record with a changed name, then marks entries 0 and 2 as old and saves
		// the version file synchronously.
		BootTests.Boot();
		GameManager.instance.UserData.Name = "Runa";
		SaveDataManager.instance.SystemData.ReflectAppToSaveData();
		SaveDataManager.instance.SystemData.Save(true);
		SaveDataManager.instance.Version.SaveData.m_versionArray[0].m_version = "0.9.0".ToCharArray();
		SaveDataManager.instance.Version.SaveData.m_versionArray[2].m_version = "0.9.0".ToCharArray();
		SaveDataManager.instance.Version.Save(true);

		// Boot resets the system record to defaults and saves it with the version stamped anew.
		Engine.Reset();
		SceneKit.StatusBar(null);
		Assert.Equal(SceneManager.SCENE_TITLE, BootTests.Boot());
		Assert.Equal(AppDefine.PLAYER_DEFAULT_NAME, GameManager.instance.UserData.Name);
		Assert.True(GameManager.instance.IsInitialStartupGame);
		SaveVersionDataArray onDisk = (SaveVersionDataArray)FileUtility.Read(Path.Combine(m_saveDir, "version.dat"));
		Assert.Equal(AppDefine.SAVEDATA_SYSTEM_VERSION, Text(onDisk.m_versionArray[0].m_version));
		// Boot checks only the system entry; the game record entries are restamped by
		// LoadGameRecords, which this test does not run.
		Assert.Equal("0.9.0", Text(onDisk.m_versionArray[2].m_version));	// only the system entry is stamped
		SaveSystemData system = (SaveSystemData)FileUtility.Read(Path.Combine(m_saveDir, "system.dat"));
		// The name is stored as Base64 in a padded char array, so it is trimmed, then decoded.
		Assert.Equal(AppDefine.PLAYER_DEFAULT_NAME, Base64.Decode(Text(system.m_playerNameBase64)));
	}

	[Fact]
	public void Load_MissingCorruptOrOtherRecordFileFailsAndKeepsData()
	{
		// A valid common record file is written first so that it can be copied over system.dat as
		// a file of the wrong record type.
		SaveDataGameCommon common = new SaveDataGameCommon();
		common.Initialize();
		common.SaveData.m_gameMoney = 500;
		common.Save(true);
		SaveDataSystem system = new SaveDataSystem();
		system.Initialize();
		SaveSystemData before = system.SaveData;
		string path = Path.Combine(m_saveDir, "system.dat");

		Assert.False(system.Load());	// missing
		File.WriteAllBytes(path, Encoding.ASCII.GetBytes("not an encrypted save file at all"));
		Assert.False(system.Load());	// corrupt
		File.Copy(Path.Combine(m_saveDir, "game_common.dat"), path, true);
		Assert.False(system.Load());	// another record's file
		// Each failed load leaves the same SaveData object in place, not a partly filled one.
		Assert.Same(before, system.SaveData);

		// The failed reads leave nothing open: the record saves and loads again.
		system.SaveData.m_assetBundleVersion = 3;
		system.Save(true);
		// A blank SaveData makes the next successful Load prove that it refilled the record from
		// disk.
		system.SaveData = new SaveSystemData();
		Assert.True(system.Load());
		Assert.Equal(3, system.SaveData.m_assetBundleVersion);
	}

	/// <summary>Holds the first "failed to write" log line of another thread until released.</summary>
	sealed class GateWriter : StringWriter
	{
		/// <summary>
		/// Reached tells the test that the background thread is inside its failure log line;
		/// Release lets it go. The ten-second cap keeps a failing test from hanging.
		/// </summary>
		internal readonly ManualResetEventSlim Reached = new ManualResetEventSlim(), Release = new ManualResetEventSlim();
		/// <summary>
		/// Records the creating thread so that only log lines from other threads are held.
		/// </summary>
		readonly int m_testThread = Environment.CurrentManagedThreadId;
		/// <summary>
		/// Every line, held or not, is dropped rather than written to the StringWriter.
		/// </summary>
		public override void WriteLine(string value)
		{
			if (value != null && value.Contains("failed to write") && Environment.CurrentManagedThreadId != m_testThread)
			{
				Reached.Set();
				Release.Wait(TimeSpan.FromSeconds(10));
			}
		}
	}

	[Fact]
	public void AsyncSave_DropsSavesWhileOneRuns_AndFailedWriteFreesTheNext()
	{
		SaveDataGameCommon common = new SaveDataGameCommon();
		common.Initialize();
		// The background write fails (the file name is taken by a folder) and is held in its log line.
		Directory.CreateDirectory(Path.Combine(m_saveDir, "game_common.dat"));
		string other = Path.Combine(m_saveDir, "other");
		Directory.CreateDirectory(other);
		TextWriter console = Console.Out;
		GateWriter gate = new GateWriter();
		Console.SetOut(gate);
		try
		{
			common.Save(false);
			// Waits until the failed asynchronous save is held inside its log line, so it is still
			// counted as running.
			Assert.True(gate.Reached.Wait(TimeSpan.FromSeconds(10)));
			// Saves are expected in the other folder from here on, so a file appearing there shows
			// that a save ran.
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", other);
			// While the held save runs, both the synchronous and the asynchronous save are
			// dropped, so no file appears.
			common.Save(true);
			common.Save(false);
			Assert.False(File.Exists(Path.Combine(other, "game_common.dat")));
			gate.Release.Set();
			// After the release, the running save ends only once its log line returns, so
			// synchronous saves are retried every 10 ms, up to 500 times, until one lands.
			for (int i = 0; i < 500 && !File.Exists(Path.Combine(other, "game_common.dat")); i++)
			{
				Thread.Sleep(10);
				common.Save(true);
			}
			Assert.True(File.Exists(Path.Combine(other, "game_common.dat")));
		}
		finally
		{
			// Releasing again in finally keeps a held thread from waiting out its cap if an assert
			// failed; the console is restored either way.
			gate.Release.Set();
			Console.SetOut(console);
		}
	}

	[Fact]
	public void PauseAndQuitSave_OnlyWhenEnabledOnPause_HomeOrDungeonRecordByScene()
	{
		SaveWorld.StartProgram();
		string[] files = { "system.dat", "game_common.dat", "game_home.dat", "game_dungeon.dat" };
		// Deletes all four files, sends the message with true, and reports whether both the system
		// and the common record were written.
		Func<string, bool> written = i_message =>
		{
			foreach (string f in files) File.Delete(Path.Combine(m_saveDir, f));
			Engine.SendToAll(i_message, true);
			return File.Exists(Path.Combine(m_saveDir, files[0])) && File.Exists(Path.Combine(m_saveDir, files[1]));
		};
		// Gives "home", "dungeon", both joined, or an empty string, depending on which scene
		// records exist.
		Func<string> which = () => (File.Exists(Path.Combine(m_saveDir, files[2])) ? "home" : "") + (File.Exists(Path.Combine(m_saveDir, files[3])) ? "dungeon" : "");
		SaveDataManager sdm = SaveDataManager.instance;

		// After StartProgram, EnableQuitSave is still off, so neither message saves.
		Assert.False(written("OnApplicationPause"));	// not enabled yet
		Assert.False(written("OnApplicationQuit"));
		sdm.EnableQuitSave = true;
		foreach (string f in files) File.Delete(Path.Combine(m_saveDir, f));
		// A pause with false is a resume.
		Engine.SendToAll("OnApplicationPause", false);	// resuming saves nothing
		Assert.Equal("", which());
		Assert.False(File.Exists(Path.Combine(m_saveDir, files[0])));

		Assert.True(written("OnApplicationPause"));	// Title: every scene but Home saves the dungeon record
		Assert.Equal("dungeon", which());
		GoScene(SceneManager.SCENE_HOME);
		Assert.True(written("OnApplicationPause"));
		Assert.Equal("home", which());
		// A quit in Home writes the home record, just as a pause there does.
		Assert.True(written("OnApplicationQuit"));
		Assert.Equal("home", which());
		GoScene(SceneManager.SCENE_DUNGEON);
		Assert.True(written("OnApplicationQuit"));
		Assert.Equal("dungeon", which());
	}
}
