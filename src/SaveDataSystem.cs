/*
 * Holds the system save data and moves it between GameManager and system.dat: player name, app and
 * asset-bundle versions, last scene, startup flags, two key strings and option switches. Strings
 * are kept as char arrays. ReflectAppToSaveData stores each one as its characters, and
 * ReflectSaveDataToApp reads each back only up to its first '\0'. The player name is the
 * exception: it is stored in Base64 form and decoded without that trim. Save uses the same static
 * busy flag and work data as the other save classes and writes either on the calling thread or on
 * a new one.
 */
using System;
using System.Threading;
using UnityEngine;
using ga;


/// <summary>
/// セーブデータクラス(システム)
/// </summary>
/// <remarks>
/// バグが発生しているため、スレッド処理でのセーブをスキップしている
/// 原因はおそらくメモリ関連の部分(メモリが壊されているetc.)
/// そのため、メモリが関係している部分が壊れない対処も実施しているはずだが、行うと処理が低速化した
/// </remarks>
public class SaveDataSystem : SaveDataSaveBase< SaveSystemData >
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
	/// Static, so every instance shares this data and the busy flag above.
	/// </summary>
	private static SaveSystemData	s_data_save				= new SaveSystemData();	///< 非同期セーブ用のワークメモリ
	private static string			s_data_path;									///< 非同期セーブ用のパス
	/// <summary>
	/// A call made while a threaded save is running is dropped.
	/// </summary>
	public void Save( bool i_is_sync )		///< i_is_sync: 同期なら true
	{
		if ( s_is_data_saving )
		{
			return;
		}

		s_data_save = SaveData;
		s_data_path = GetPath() + FileName;

		if ( i_is_sync )
		{
			Debug.Log( "SaveDataSystem Start" );
			float wk_start = Time.realtimeSinceStartup;
			SaveImpl();
			wk_start = Time.realtimeSinceStartup - wk_start;
			Debug.Log( "past time : " + wk_start.ToString( "0.00000" ) );
			Debug.Log( "SaveDataSystem End" );
		}
		else
		{
			s_is_data_saving = true;
			Thread wk_thread = new Thread( new ThreadStart( SaveImpl ) );
			wk_thread.Start();
		}
	}
	/// <summary>
	/// Clears the flag after both success and failure; a failure is only logged with its path.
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
		// 格納している変数の初期化のみ
		GameManager gm = SingletonMono< GameManager >.instance;
		// Puts GameManager into first-run defaults: the default player name, asset-bundle version
		// 0, Dungeon as the last scene, both startup flags true, the current app version and empty
		// keys. It then resets the options and copies the whole state into SaveData.
		UserData wk = gm.UserData;

		// アプリ側で管理している情報
		wk.Name					= AppDefine.PLAYER_DEFAULT_NAME;// プレイヤー名
		wk.AssetBundleVersion	= 0;

		string scene_name = SceneManager.SCENE_DUNGEON;
		// ReflectAppToSaveData below overwrites m_sceneName with the current scene name, so only
		// gm.LastSceneName keeps Dungeon.
		SaveData.m_sceneName	= scene_name.ToCharArray();		// セーブシーン
		gm.LastSceneName = scene_name;

		SaveData.m_bInitialStartupGame	= true;
		gm.IsInitialStartupGame	= SaveData.m_bInitialStartupGame;		// 初回起動かどうか

		SaveData.m_bAppVersionUpdate	= true;
		gm.IsAppVersionUpdate	= SaveData.m_bAppVersionUpdate;			// アプリのバージョンアップを行ったかどうか
		gm.CurrentAppVersion	= AppDefine.APP_VERSION;				// アプリのバージョン

		gm.SecretKey			= string.Empty;
		gm.AnswerKey			= string.Empty;

		gm.InitOptionData();

		ReflectAppToSaveData();
	}
	public override void ReflectAppToSaveData()
	{
		GameManager gm = SingletonMono< GameManager >.instance;
		UserData wk = gm.UserData;

		// ToCharArray gives an array exactly as long as the string, which replaces the fixed
		// zero-filled buffer from Initialize.
		SaveData.m_appVersion			= gm.CurrentAppVersion.ToCharArray();
		SaveData.m_assetBundleVersion	= wk.AssetBundleVersion;
		SaveData.m_bInitialStartupGame	= gm.IsInitialStartupGame;
		SaveData.m_sceneName			= SingletonMono< SceneManager >.instance.CurrentSceneName.ToCharArray();

		// プレイヤー名はBase64形式で保存(UTF-8を保存できないそうなので)
		string player_name64			= Base64.Encode( wk.Name );
		// ReflectSaveDataToApp decodes this whole array with no '\0' trim, unlike the other
		// strings.
		SaveData.m_playerNameBase64		= player_name64.ToCharArray();

		SaveData.m_assetBundleVersion	= wk.AssetBundleVersion;
		SaveData.m_bInitialStartupGame	= SingletonMono< GameManager >.instance.IsInitialStartupGame;
		SaveData.m_bAppVersionUpdate	= gm.IsAppVersionUpdate;

		SaveData.m_secretKey			= gm.SecretKey.ToCharArray();
		SaveData.m_answerKey			= gm.AnswerKey.ToCharArray();

		OptionData wk_option			= SingletonMono< GameManager >.instance.Option;
		SaveData.m_option.m_enableBGM				= wk_option.EnableBGM;
		SaveData.m_option.m_enableSE				= wk_option.EnableSE;
		SaveData.m_option.m_enablePerspectiveCamera	= wk_option.EnablePerspectiveCamera;
		SaveData.m_option.m_enableStoryRead			= wk_option.EnableStoryRead;
	}
	public override void ReflectSaveDataToApp()
	{
		GameManager gm = SingletonMono< GameManager >.instance;
		UserData wk = gm.UserData;

		// Base64形式になっているプレイヤー名をデコードして格納
		string player_name64		= Base64.Decode( new string( SaveData.m_playerNameBase64 ) );
		wk.Name						= new string( player_name64.ToCharArray(), 0, player_name64.Length );

		wk.AssetBundleVersion		= SaveData.m_assetBundleVersion;

		int valid_length			= 0;		// 文字列の有効な長さ

		// Example: a 16-char buffer holding "Home" followed by zeros gives valid_length 4 and
		// LastSceneName "Home".
		valid_length				= GetCharArrayValidLength( SaveData.m_sceneName );
		gm.LastSceneName			= new string( SaveData.m_sceneName, 0, valid_length );

		gm.IsInitialStartupGame		= SaveData.m_bInitialStartupGame;
		gm.IsAppVersionUpdate		= SaveData.m_bAppVersionUpdate;

		valid_length				= GetCharArrayValidLength( SaveData.m_appVersion );
		gm.CurrentAppVersion		= new string( SaveData.m_appVersion, 0, valid_length );

		valid_length				= GetCharArrayValidLength( SaveData.m_secretKey );
		gm.SecretKey				= new string( SaveData.m_secretKey, 0, valid_length );
		valid_length				= GetCharArrayValidLength( SaveData.m_answerKey );
		gm.AnswerKey				= new string( SaveData.m_answerKey, 0, valid_length );


		OptionData wk_option		= SingletonMono< GameManager >.instance.Option;
		wk_option.EnableBGM					= SaveData.m_option.m_enableBGM;
		wk_option.EnableSE					= SaveData.m_option.m_enableSE;
		wk_option.EnablePerspectiveCamera	= SaveData.m_option.m_enablePerspectiveCamera;
		wk_option.EnableStoryRead			= SaveData.m_option.m_enableStoryRead;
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
		// base.Initialize replaces SaveData, so every buffer is allocated after it. The char
		// buffers are zero-filled at fixed sizes of 64, 16, 16, 192 and 192.
		base.Initialize( "system.dat", new SaveSystemData() );


		SaveData.m_playerNameBase64 = new char[64];
		Array.Clear( SaveData.m_playerNameBase64, 0, 64 );

		SaveData.m_appVersion = new char[16];
		Array.Clear( SaveData.m_appVersion, 0, 16 );

		SaveData.m_sceneName	= new char[16];
		Array.Clear( SaveData.m_sceneName, 0, 16 );
		SaveData.m_assetBundleVersion = 0;

		SaveData.m_secretKey = new char[192];
		Array.Clear( SaveData.m_secretKey, 0, 192 );
		SaveData.m_answerKey = new char[192];
		Array.Clear( SaveData.m_answerKey, 0, 192 );

		SaveData.m_option = new SaveOptionData();
	}
}
