/*
 * Owns one instance of each save-data class and handles saving when the app quits or is paused.
 * Start initializes all five in a fixed order, and other code reaches them through the read-only
 * properties. When EnableQuitSave is true, quitting or pausing copies live state into the system
 * and common data, and into either the home or the dungeon data depending on the current scene
 * name. It then writes those files synchronously. The version data is initialized here, but these
 * handlers neither reflect nor save it.
 */
using UnityEngine;
using ga;


/// <summary>
/// セーブデータ管理クラス
/// </summary>
/// <remarks>
/// ゲーム全体で使用するセーブデータクラスたちを保持
/// </remarks>
public class SaveDataManager : SingletonMono<SaveDataManager>
{
	// 元のセーブデータクラスたち
	private SaveDataVersion		m_saveDataVersion		= new SaveDataVersion();	///< バージョン管理
	private SaveDataSystem		m_saveDataSystem		= new SaveDataSystem();		///< システム
	private SaveDataGameCommon	m_saveDataGameCommon	= new SaveDataGameCommon();	///< ゲーム_共通
	private SaveDataGameHome	m_saveDataGameHome		= new SaveDataGameHome();	///< ゲーム_ホーム
	private SaveDataGameDungeon	m_saveDataGameDungeon	= new SaveDataGameDungeon();	///< ゲーム_ダンジョン

	/// <summary>
	/// Starts false, so nothing is saved on quit or pause until other code sets EnableQuitSave.
	/// </summary>
	private bool m_bEnableQuitSave = false;
	/// <summary>
	/// Passed to GameHome.ReflectAppToSaveData when quitting or pausing in the home scene.
	/// </summary>
	private bool m_bEnableDungeonQuitSave = false;

	/// <summary>
	/// ダンジョン途中で終了した際にセーブが必要かどうか
	/// </summary>
	/// <value>if set to <c>true</c> セーブする.</value>
	public bool EnableDungeonQuitSave {
		get { return m_bEnableDungeonQuitSave; }
		set { m_bEnableDungeonQuitSave = value; }
	}
	/// <summary>
	/// 終了時にセーブ処理を有効にするかどうか
	/// </summary>
	/// <value>if set to <c>true</c> セーブする.</value>
	public bool EnableQuitSave {
		get { return m_bEnableQuitSave; }
		set { m_bEnableQuitSave = value; }
	}

	public SaveDataVersion	Version			{ get { return m_saveDataVersion; } }	///< バージョン管理
	public SaveDataSystem		SystemData		{ get { return m_saveDataSystem; } }	///< システム
	public SaveDataGameCommon	GameCommon		{ get { return m_saveDataGameCommon; } }///< ゲーム_共通
	public SaveDataGameHome		GameHome		{ get { return m_saveDataGameHome; } }	///< ゲーム_ホーム
	public SaveDataGameDungeon	GameDungeon		{ get { return m_saveDataGameDungeon; } }///< ゲーム_ダンジョン

	// セーブデータのヘルパー
	public SaveDungeonData SaveDungeonData						{ get { return m_saveDataGameDungeon.SaveDungeonData; } }	///< セーブされたダンジョンデータ
													///< ゲーム_ダンジョンセーブデータのマッピング情報取得
	public SaveDungeonMapData GetMapData( int i_x, int i_y )	{ return m_saveDataGameDungeon.GetMapData( i_x, i_y ); }

	/// <summary>
	/// Every reflect runs before any Save, so all the files come from the same moment of live
	/// state. Any scene other than Home, Title and Boot included, takes the dungeon branch.
	/// </summary>
	void OnApplicationQuit()
	{
		if ( !m_bEnableQuitSave )
		{
			return;
		}

		bool is_home = (SingletonMono< SceneManager >.instance.CurrentSceneName == SceneManager.SCENE_HOME);

		SystemData.ReflectAppToSaveData();
		GameCommon.ReflectAppToSaveData();
		if ( is_home )
		{
			GameHome.ReflectAppToSaveData( m_bEnableDungeonQuitSave );
		}
		else
		{
			GameDungeon.ReflectAppToSaveData();
		}

		SystemData.Save( true );
		GameCommon.Save( true );
		if ( SingletonMono< SceneManager >.instance.CurrentSceneName == SceneManager.SCENE_HOME )
		{
			GameHome.Save( true );
		}
		else
		{
			GameDungeon.Save( true );
		}
	}
	//--------------------------------------------------
	/// <summary>
	/// アプリケーションのポーズ中に行うセーブ処理
	/// </summary>
	/// <remarks>
	/// 現状は同期処理(スレッド処理をするとバグった(恐らくアプリ側で使用しているメモリが壊された)ため)
	/// </remarks>
	/// <returns>none</returns>
	/// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
	void OnApplicationPause(bool pauseStatus)
	{
		// Same guard and the same reflect-then-save order as OnApplicationQuit. A resume, with
		// pauseStatus false, does nothing.
		if ( !m_bEnableQuitSave )
		{
			return;
		}

		if ( pauseStatus )
		{
			bool is_home = (SingletonMono< SceneManager >.instance.CurrentSceneName == SceneManager.SCENE_HOME);

			SystemData.ReflectAppToSaveData();
			GameCommon.ReflectAppToSaveData();
			if ( is_home )
			{
				GameHome.ReflectAppToSaveData( m_bEnableDungeonQuitSave );
			}
			else
			{
				GameDungeon.ReflectAppToSaveData();
			}

			SystemData.Save( true );
			GameCommon.Save( true );
			if ( is_home )
			{
				GameHome.Save( true );
			}
			else
			{
				GameDungeon.Save( true );
			}
		}
	}
	//--------------------------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <remarks>
	/// 各セーブデータクラスを初期化
	/// </remarks>
	/// <returns>none</returns>
	void Start()
	{
		// Each Initialize replaces that class's SaveData with fresh defaults, so it has to run
		// before any Load, reflect or Save on that class.
		Version.Initialize();
		SystemData.Initialize();
		GameCommon.Initialize();
		GameHome.Initialize();
		GameDungeon.Initialize();
	}
}
