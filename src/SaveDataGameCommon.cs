/*
 * Copies game-wide progress between the GameManager singleton and a SaveGameCommonData object, and
 * writes that object to game_common.dat. The progress covers currencies, reward points, the last
 * cleared dungeon, age certification, per-dungeon clear state and owned items. Initialize must run
 * first, because it allocates the fixed-size clear and item arrays that both reflect methods index
 * into. Save puts the data object and file path into static fields, then writes them on the
 * calling thread or on a new thread. A static busy flag makes any Save return at once while an
 * asynchronous write is still running. InitSaveData resets the app-side data, copies it into the
 * save object and refreshes the status bar.
 */
using System;
using UnityEngine;

/// <summary>
/// セーブ用データ【共通】
/// </summary>
public class SaveDataGameCommon : SaveDataSaveBase<SaveGameCommonData>
{
	/// <summary>
	/// Set only by an asynchronous Save and cleared by SaveImpl once its write ends, whether or not
	/// it threw; while it is set, Save does nothing.
	/// </summary>
	private static bool s_is_data_saving = false;
	
	/// <summary>
	/// These are static because SaveImpl takes no arguments and is the thread entry point, so it
	/// can read only what Save left here.
	/// </summary>
	private static SaveGameCommonData s_data_save = new SaveGameCommonData ();
	private static string s_data_path;
	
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
		
		// Both statics are set before the sync/async branch, because SaveImpl reads nothing else.
		s_data_save = this.SaveData;
		s_data_path = GetPath () + FileName;
		
		if (i_is_sync) {
			// デバッグ用のログ
			Debug.Log ("SaveDataGameCommon Start");
			// Measures the synchronous write with Time.realtimeSinceStartup and logs the elapsed
			// seconds to five decimals, for example 0.01234.
			float t = Time.realtimeSinceStartup;
			SaveImpl ();
			t = Time.realtimeSinceStartup - t;
			Debug.Log ("past time : " + t.ToString ("0.00000"));
			Debug.Log ("SaveDataGameCommon End");
		} else {
			// The flag is raised before the thread starts, so a Save that arrives during the write
			// is ignored; a synchronous Save never sets it.
			s_is_data_saving = true;
			System.Threading.Thread thread = new System.Threading.Thread (SaveImpl);
			thread.Start ();
		}
	}
	private static void SaveImpl ()
	{
		// A failed write is logged with its path and swallowed, and the flag is cleared either
		// way, so a later Save can try again.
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
		// The app data is reset first, so the copy that follows stores the reset values.
		gameManager.InitGameCommonData ();

		// APP->SaveData
		this.ReflectAppToSaveData ();
		
		// ステータスバーの更新も初期化に合わせて指示する
		ga.SingletonMono<UiStatusBar>.instance.UpdateStatus ();
	}

	/// <summary>
	/// アプリデータからセーブデータへの情報反映
	/// </summary>
	public override void ReflectAppToSaveData ()
	{
		Debug.Log ("APP To SD: SaveDataGameCommon");
		UserData userData = ga.SingletonMono<GameManager>.instance.UserData;

		this.SaveData.m_virtualMoney = userData.VirtualMoney;
		this.SaveData.m_gameMoney = userData.GameMoney;
		this.SaveData.m_tjRewardPoint = ga.SingletonMono<GameManager>.instance.TjRewardPoint;
		this.SaveData.m_overHaveItemSaleAmount = ga.SingletonMono<GameManager>.instance.OverHaveItemSaleAmount;
		
		this.SaveData.m_lastClearDungeonId = ga.SingletonMono<GameManager>.instance.LastClearDungeonId;
		
		AgeCertificationData ageCertification = ga.SingletonMono<GameManager>.instance.AgeCertification;
		this.SaveData.m_ageCertification.m_ageRange = ageCertification.AgeRange;
		this.SaveData.m_ageCertification.m_startTime = ageCertification.StartTime;
		this.SaveData.m_ageCertification.m_useRealMoney = ageCertification.UseRealMoney;		

		DungeonClearData[] dungeonClearDatas = ga.SingletonMono<GameManager>.instance.DungeonClearData;
		// This loop walks the app's clear array, so m_clearParam, sized AppDefine.SAVE_DUNGEON_NUM
		// in Initialize, needs at least as many entries.
		for(int i = 0; i < dungeonClearDatas.Length; i++){
			this.SaveData.m_clearParam[i].m_state = dungeonClearDatas[i].State;
			this.SaveData.m_clearParam[i].m_clearCount = dungeonClearDatas[i].ClearCount;
		}

		// 総数分、初期化
		for(int i = 0; i < this.SaveData.m_itemHaveData.Length; i++){
			// Blanking every slot first stops items from an earlier save surviving; with 3 owned
			// items, slots 0 to 2 are filled and the rest stay at id 0, which ReflectSaveDataToApp
			// skips.
			this.SaveData.m_itemHaveData[i].m_id = 0;
			this.SaveData.m_itemHaveData[i].m_haveNum = 0;
			this.SaveData.m_itemHaveData[i].m_state = AppDefine.ITEM_STATE_NONE;
		}
		// 取得したデータ分、格納
		int index = 0;
		// Items are stored in list order from slot 0, so the item list must not be longer than
		// m_itemHaveData.
		foreach(UserData.ItemInfo itemInfo in userData.ItemList){
			this.SaveData.m_itemHaveData[index].m_id = itemInfo.Id;
			this.SaveData.m_itemHaveData[index].m_haveNum = itemInfo.HaveNum;
			this.SaveData.m_itemHaveData[index].m_state = itemInfo.State;
			index++;
		}
	}

	/// <summary>
	/// セーブデータからアプリデータへの情報反映
	/// </summary>
	public override void ReflectSaveDataToApp ()
	{
		Debug.Log ("SD To APP: SaveDataGameCommon");
		UserData userData = ga.SingletonMono<GameManager>.instance.UserData;
		DungeonDataInfo dungeonDataInfo = ga.SingletonMono<GameManager>.instance.DungeonDataInfo;
		
		userData.GameMoney = this.SaveData.m_gameMoney;
		userData.VirtualMoney = this.SaveData.m_virtualMoney;
		ga.SingletonMono<GameManager>.instance.TjRewardPoint = this.SaveData.m_tjRewardPoint;
		ga.SingletonMono<GameManager>.instance.OverHaveItemSaleAmount = this.SaveData.m_overHaveItemSaleAmount;
		
		ga.SingletonMono<GameManager>.instance.LastClearDungeonId = this.SaveData.m_lastClearDungeonId;
		
		AgeCertificationData ageCertification = ga.SingletonMono<GameManager>.instance.AgeCertification;
		ageCertification.AgeRange = this.SaveData.m_ageCertification.m_ageRange;
		ageCertification.StartTime = this.SaveData.m_ageCertification.m_startTime;
		ageCertification.UseRealMoney = this.SaveData.m_ageCertification.m_useRealMoney;

		DungeonClearData[] dungeonClearDatas = ga.SingletonMono<GameManager>.instance.DungeonClearData;
		// Index i is shared by the app array and m_clearParam, so each dungeon's entry must keep
		// its position between save and load.
		for(int i = 0; i < dungeonClearDatas.Length; i++){
			dungeonClearDatas[i].State = this.SaveData.m_clearParam[i].m_state;
			dungeonClearDatas[i].ClearCount = this.SaveData.m_clearParam[i].m_clearCount;
		}

		//ユーザーが持っているアイテム
		foreach(SaveItemHaveData itemHaveData in this.SaveData.m_itemHaveData){
			if(0 < itemHaveData.m_id){	// 初期値のままならIDが0なので、初期値以外のものを格納する
				userData.ReplaceItemHaveNum(itemHaveData.m_id, itemHaveData.m_haveNum, itemHaveData.m_state, false);

				// 装備しているアイテム
				if (AppUtil.IsEquipped(itemHaveData.m_state))
				{
					// The code treats equip states as consecutive from ITEM_STATE_EQUIP_SLOT1, so
					// the state minus that value is the zero-based slot; a state one above SLOT1
					// puts the item id in EquipItemIdList[1].
					int slotIndex = itemHaveData.m_state - AppDefine.ITEM_STATE_EQUIP_SLOT1;
					userData.EquipItemIdList[slotIndex] = itemHaveData.m_id;
				}
			}
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Initialize()
	{
		// Hands the base the file name and a fresh data object, then zeroes the scalars and
		// allocates every nested object and array, so the reflect methods can write into any slot
		// without null checks.
		base.Initialize ("game_common.dat", new SaveGameCommonData ());
		this.SaveData.m_virtualMoney = 0;
		this.SaveData.m_gameMoney = 0;
		this.SaveData.m_tjRewardPoint = 0;
		this.SaveData.m_overHaveItemSaleAmount = 0;
		
		this.SaveData.m_lastClearDungeonId = 0;
		
		this.SaveData.m_ageCertification = new SaveAgeCertification ();
		
		this.SaveData.m_clearParam = new SaveDungeonClearData[AppDefine.SAVE_DUNGEON_NUM];
		for(int i = 0; i < this.SaveData.m_clearParam.Length; i++){
			this.SaveData.m_clearParam[i] = new SaveDungeonClearData ();
		}

		this.SaveData.m_itemHaveData = new SaveItemHaveData[AppDefine.LIMIT_FRAME_ITEM_HAVE_NUM];
		for(int i = 0; i < this.SaveData.m_itemHaveData.Length; i++){
			this.SaveData.m_itemHaveData[i] = new SaveItemHaveData ();
		}
	}
}
