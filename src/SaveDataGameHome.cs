/*
 * Holds the home save data and moves it between the live GameManager state and game_home.dat under
 * the persistent data path. Initialize must run first: it names the file and sizes the
 * composit-slot, quest, shop and serial-code arrays, which both reflect methods then index by
 * fixed counts. ReflectAppToSaveData copies live state into SaveData, and ReflectSaveDataToApp
 * copies SaveData back into the game. Save writes SaveData either on the calling thread or on a
 * new thread. The busy flag, work data and path that Save uses are static, so all instances share
 * them.
 */
using System;
using System.Threading;
using UnityEngine;
using ga;


/// <summary>
/// セーブデータクラス(ゲームホーム)
/// </summary>
public class SaveDataGameHome : SaveDataSaveBase<SaveGameHomeData>
{
	//--------------------------------------------------
	/// <summary>
	/// セーブ処理
	/// </summary>
	/// <remarks>
	/// 非同期でやるとおかしな事になる
	/// 原因は原因は恐らくアプリ側で使用しているメモリが壊されているという事
	/// そのため一部メモリはこのセーブ中に起こり得る事を防止するため、最初にこのセーブクラスに全てを保持させてからセーブ処理へ
	/// </remarks>
	/// <returns>none</returns>
	private static bool				s_is_data_saving 		= false;				///< 非同期セーブ中かどうか
	/// <summary>
	/// SaveImpl is static and a ThreadStart target takes no arguments, so Save hands over the data
	/// through this static.
	/// </summary>
	private static SaveGameHomeData	s_data_save				= new SaveGameHomeData();	///< 非同期セーブ用のワークメモリ
	private static string			s_data_path;									///< 非同期セーブ用のパス
	/// <summary>
	/// Returns at once while a threaded save is still running, so a second call is dropped rather
	/// than queued. The synchronous branch logs the elapsed real time in seconds to five decimals.
	/// </summary>
	public void Save( bool i_is_sync )		///< i_is_sync: 同期なら true
	{
		if ( s_is_data_saving )
		{
			return;
		}

		// Set before the branch so SaveImpl finds the data and path whichever way it is run.
		s_data_save = SaveData;
		s_data_path = GetPath() + FileName;

		if ( i_is_sync )
		{
			Debug.Log( "SaveDataGameHome Start" );
			float wk_start = Time.realtimeSinceStartup;
			SaveImpl();
			wk_start = Time.realtimeSinceStartup - wk_start;
			Debug.Log( "past time : " + wk_start.ToString( "0.00000" ) );
			Debug.Log( "SaveDataGameHome End" );
		}
		else
		{
			// The flag must be set before Start so that a call arriving while the thread runs sees
			// it and returns.
			s_is_data_saving = true;
			Thread wk_thread = new Thread( new ThreadStart( SaveImpl ) );
			wk_thread.Start();
		}
	}
	/// <summary>
	/// A failed write is only logged with its path. The flag is cleared on both success and
	/// failure, so a failed threaded save does not block later saves.
	/// </summary>
	private static void SaveImpl()
	{
		try
		{
			FileUtility.Write( s_data_save, s_data_path );
		}
		catch ( Exception e )
		{
			Debug.Log( "[E]Save:" + s_data_path );
		}
		s_is_data_saving = false;
	}


	//--------------------------------------------------
	/// <summary>
	/// 初期化するセーブデータを作成
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public override void InitSaveData()
	{
		// Resets the GameManager home data and copies that fresh state into SaveData. It then
		// refreshes the status bar and applies the mute settings from the current options, so
		// EnableBGM false mutes the BGM.
		GameManager gm = SingletonMono< GameManager >.instance;
		gm.InitGameHomeData();

		ReflectAppToSaveData();

		SingletonMono< UiStatusBar >.instance.UpdateStatus();
		
		SoundUtil.MuteBgm( !gm.Option.EnableBGM );
		SoundUtil.MuteSe( !gm.Option.EnableSE );
	}


	/// <summary>
	/// The saved composit and serial arrays are indexed up to AppDefine counts, so the live lists
	/// must hold at least that many entries.
	/// </summary>
	public void ReflectAppToSaveData( bool i_bSaveDungeon = false )
	{
		Debug.Log("APP To SD");
		UserData wk_data = SingletonMono< GameManager >.instance.UserData;

		SaveData.m_equipmentSlotNum	= wk_data.EquipmentSlotNum;		// 装備スロット数
		SaveData.m_equipmentHaveNum	= wk_data.EquipmentHaveMaxNum;	// 装備数

		// 合成データ
		for ( int i=0; i<AppDefine.COMPOSIT_SLOT_NUM; i++ )
		{
			SaveData.m_compositData[i].m_makeItemId		= wk_data.CompositSlotList[i].MakeItemId;		// 合成アイテムID
			SaveData.m_compositData[i].m_makeStartTime	= wk_data.CompositSlotList[i].MakeStartTime;	// 合成開始時間
			SaveData.m_compositData[i].m_slotState		= wk_data.CompositSlotList[i].SlotState;		// 合成スロットの状態
		}

		// 各合成状態
		for ( int i=0; i<SingletonMono<GameManager>.instance.ShopState.Length; i++ )
		{
			// Loops over the live array's length, so the saved array, sized to
			// SAVE_SHOP_BUY_ITEM_NUM in Initialize, must be at least that long.
			SaveData.m_shopState[i] = SingletonMono< GameManager >.instance.ShopState[i];
		}

		// クエスト進行データ
		QuestProgressData[] quest_progress_data = SingletonMono< GameManager >.instance.QuestProgressDataList;
		SaveQuestProgressData[] wk_quest_progress_data = SaveData.m_questProgressData;
		for ( int i=0; i<AppDefine.SAVE_QUEST_NUM; i++ )
		{
			// Live entries past the end of the list, or with id 0, are saved as all zeros.
			// Example: with SAVE_QUEST_NUM 10 and 3 live quests, saved slots 3 to 9 get id 0. The
			// loader stops at the first zero id, so any entry after a zero one is not restored.
			if ( (i < quest_progress_data.Length) && (quest_progress_data[i].Id != 0) )
			{
				wk_quest_progress_data[i].m_id			= quest_progress_data[i].Id;		// クエストID
				wk_quest_progress_data[i].m_state		= quest_progress_data[i].State;		// クエストの状態
				wk_quest_progress_data[i].m_progress	= quest_progress_data[i].Progress;	// クエスト進行度
			}
			else
			{
				wk_quest_progress_data[i].m_id			= 0;	// クエストID
				wk_quest_progress_data[i].m_state		= 0;	// クエストの状態
				wk_quest_progress_data[i].m_progress	= 0;	// クエスト進行度
			}
		}

		// シリアルコード
		for ( int i=0; i<AppDefine.SERIAL_CODE_NUM; i++ )
		{
			// Reads by position, so GameManager's SerialCodeState must hold at least
			// SERIAL_CODE_NUM entries.
			SerialCodeStateData wk_serial_state = SingletonMono< GameManager >.instance.SerialCodeState[i];
			SaveData.m_serialCode[i].m_id		= wk_serial_state.Id;
			SaveData.m_serialCode[i].m_state	= wk_serial_state.State;
		}

	}
	/// <summary>
	/// Writes a loaded SaveData back into GameManager, using the same fixed counts as
	/// ReflectAppToSaveData.
	/// </summary>
	public override void ReflectSaveDataToApp()
	{
		Debug.Log("SD To APP");
		UserData wk_data = SingletonMono< GameManager >.instance.UserData;


		wk_data.EquipmentSlotNum		= SaveData.m_equipmentSlotNum;	// 装備スロット数
		wk_data.EquipmentHaveMaxNum		= SaveData.m_equipmentHaveNum;	// 装備数

		// 合成データ
		for ( int i=0; i<AppDefine.COMPOSIT_SLOT_NUM; i++ )
		{
			wk_data.CompositSlotList[i].MakeItemId		= SaveData.m_compositData[i].m_makeItemId;		// 合成アイテムID
			wk_data.CompositSlotList[i].MakeStartTime	= SaveData.m_compositData[i].m_makeStartTime;	// 合成開始時間
			wk_data.CompositSlotList[i].SlotState		= SaveData.m_compositData[i].m_slotState;		// 合成スロットの状態
		}

		// 各合成状態
		SingletonMono<GameManager>.instance.ShopState = SaveData.m_shopState;
		for ( int i=0; i<SaveData.m_shopState.Length; i++ )
		{
			SingletonMono<GameManager>.instance.ShopState[i] = SaveData.m_shopState[i];
		}

		// クエスト進行データ
		QuestProgressData[] quest_progress_data = SingletonMono< GameManager >.instance.QuestProgressDataList;
		SaveQuestProgressData[] wk_quest_progress_data = SaveData.m_questProgressData;
		for ( int i=0; i<AppDefine.SAVE_QUEST_NUM; i++ )
		{
			// Stops at the first zero id. Live entries from that point on keep the values they
			// already had.
			if ( wk_quest_progress_data[i].m_id == 0 )
			{
				break;
			}
			quest_progress_data[i].Id		= wk_quest_progress_data[i].m_id;		// クエストID
			quest_progress_data[i].State	= wk_quest_progress_data[i].m_state;	// クエストの状態
			quest_progress_data[i].Progress	= wk_quest_progress_data[i].m_progress;	// クエスト進行度
		}

		// シリアルコード
		for ( int i=0; i<AppDefine.SERIAL_CODE_NUM; i++ )
		{
			// Each saved id is registered first, and then the state record for that same id is
			// fetched and given the saved state. Zero ids from unused slots go through the same
			// two calls.
			SingletonMono< GameManager >.instance.RegistSerialCodeState( SaveData.m_serialCode[i].m_id );
			SerialCodeStateData wk_serial_state = SingletonMono< GameManager >.instance.GetSerialCodeStateData( SaveData.m_serialCode[i].m_id );
			wk_serial_state.State = SaveData.m_serialCode[i].m_state;
		}

	}
	//--------------------------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public void Initialize()
	{
		// base.Initialize replaces SaveData with a new object, so every array below is allocated
		// after it. Every element is created so the reflect methods can index without null checks.
		// Shop entries start at SHOP_STATE_NONE, and serial codes start at id 0 and state 0.
		base.Initialize( "game_home.dat", new SaveGameHomeData() );

		SaveData.m_compositData = new SaveCompositData[ AppDefine.COMPOSIT_SLOT_NUM ];
		for(int i = 0; i < SaveData.m_compositData.Length; i++)    {    SaveData.m_compositData[i] = new SaveCompositData();    }

		SaveData.m_questProgressData = new SaveQuestProgressData[ AppDefine.SAVE_QUEST_NUM ];
		for(int i = 0; i < SaveData.m_questProgressData.Length; i++)    {    SaveData.m_questProgressData[i] = new SaveQuestProgressData();    }

		SaveData.m_shopState = new int[ AppDefine.SAVE_SHOP_BUY_ITEM_NUM ];
		for(int i = 0; i < SaveData.m_shopState.Length; i++)    {    SaveData.m_shopState[i] = AppDefine.SHOP_STATE_NONE;    }

		SaveData.m_serialCode = new SaveSerialCode[ AppDefine.SERIAL_CODE_NUM ];
		for(int i = 0; i < SaveData.m_serialCode.Length; i++)
		{
			SaveData.m_serialCode[i]		= new SaveSerialCode();
			SaveData.m_serialCode[i].m_id	= 0;
			SaveData.m_serialCode[i].m_state= 0;
		}
	}
}
